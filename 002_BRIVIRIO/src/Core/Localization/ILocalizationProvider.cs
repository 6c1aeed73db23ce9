/*
 * Serves localized text for one culture, together with its license file path and a right-to-left
 * flag.
 */
using System.Collections.Generic;

namespace BRIVIRIO.Core.Localization
{
    public interface ILocalizationProvider
    {
        string CultureId { get; }
        Dictionary<string, string> LocalizationStrings { get; }
        string LicenseFilePath { get; }
        bool IsRtlLanguage { get; }

        string GetString(string stringId);

        /// <summary>
        /// Overload whose parameters arrive as a list of string pairs.
        /// </summary>
        string GetString(string stringId, List<System.Tuple<string, string>> parameters);
    }
}
