/*
 * Init-only record that groups the parsed bundle, its definition, its settings and a localization
 * provider. Being a record, two instances compare equal member by member.
 */
using BRIVIRIO.Core.BootstrapperApplication.Data;
using BRIVIRIO.Core.CustomBAConfig.Data;
using BRIVIRIO.Core.Localization;
using BRIVIRIO.Common.Config.Data;

namespace BRIVIRIO.Core.Context
{
    /// <summary>
    /// Class that contains BA install related data.
    /// </summary>
    public record InstallDataContext
    {
        public BABundle Bundle { get; init; }

        public BundleDefinitionBase BundleDefinition { get; init; }

        public BundleSettings BundleSettings { get; init; }

        public ILocalizationProvider LocalizationProvider { get; init; }
    }
}
