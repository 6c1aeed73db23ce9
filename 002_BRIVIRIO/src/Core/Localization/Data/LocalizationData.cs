/*
 * Holds one culture's merged id-to-text table plus its culture id and license path, as filled by
 * LocalizationParser.Parse.
 */
using System.Collections.Generic;

namespace BRIVIRIO.Core.Localization.Data
{
    public class LocalizationData
    {
        public string CultureId { get; set; }
        public Dictionary<string, string> LocalizationStrings { get; set; }
        public string LicenseFilePath { get; set; }
    }
}
