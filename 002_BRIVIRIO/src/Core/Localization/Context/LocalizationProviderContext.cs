/*
 * LocalizationProvider's constructor dereferences LocalizationData, so it must be set.
 */
using BRIVIRIO.Core.Localization.Data;

namespace BRIVIRIO.Core.Localization.Context
{
    public record LocalizationProviderContext
    {
        public LocalizationData? LocalizationData { get; init; }
    }
}
