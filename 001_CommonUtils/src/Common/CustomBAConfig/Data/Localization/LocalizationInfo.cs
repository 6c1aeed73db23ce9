using System.Collections.Generic;

namespace BRIVIRIO.Common.CustomBAConfig.Data.Localization
{
    public class LocalizationInfo
    {
        /// <summary>
        /// Lower-case id of the locale used when the user's language has no match.
        /// </summary>
        public string DefaultCultureId { get; set; }

        /// <summary>
        /// Locales keyed by their lower-case id.
        /// </summary>
        public IDictionary<string, LocaleInfo> Locales { get; set; }

        /// <summary>
        /// Licences keyed by lower-case culture id; null when the bundle has no licence.
        /// </summary>
        public IDictionary<string, LicenseInfo> Licenses { get; set; }
    }
}
