/*
 * Builds LocalizationData from the inputs carried by a LocalizationParserContext.
 */
using BRIVIRIO.Core.Localization.Context;
using BRIVIRIO.Core.Localization.Data;

namespace BRIVIRIO.Core.Localization
{
    public interface ILocalizationParser
    {
        LocalizationData Parse(LocalizationParserContext localizationParserContext);
    }
}
