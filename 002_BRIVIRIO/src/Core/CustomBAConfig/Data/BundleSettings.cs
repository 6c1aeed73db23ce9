/*
 * Holds the parsed setup flags and adapter list. The constructor starts UnsupportedAdapterList
 * empty, so it is non-null even when no parser assigns it.
 */
using System.Collections.Generic;

namespace BRIVIRIO.Core.CustomBAConfig.Data
{
    /// <summary>
    /// Settings read from the Bundle Settings file.
    /// </summary>
    public class BundleSettings
    {
        public const string BUNDLE_SETTINGS_FILE = "setup.xml";

        public SetupFlagsBase SetupFlags { get; set; }

        public List<string> UnsupportedAdapterList { get; set; }

        public BundleSettings()
        {
            UnsupportedAdapterList = new List<string>();
        }
    }
}
