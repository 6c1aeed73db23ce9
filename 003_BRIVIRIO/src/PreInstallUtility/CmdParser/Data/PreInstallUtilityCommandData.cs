/*
 * Holds the values parsed from the pre-install command line and formats them for the log. The
 * parser sets ShowHelp first and fills the other properties only when help is not requested. In
 * help mode those keep their defaults: null strings and lists, zero architecture and the enum's
 * default value.
 */
using BRIVIRIO.Common.Config.Data;
using System.Collections.Generic;

namespace BRIVIRIO.PreInstallUtility.CmdParser.Data
{
    public class PreInstallUtilityCommandData
    {
        public string BundleDir { get; set; }
        public string BundleCacheDir { get; set; }
        /// <summary>
        /// Compared with 0 (x86) and 9 (x64) when the uninstall registry key is chosen; any other
        /// value makes that step throw.
        /// </summary>
        public int BundleProcessorArchitecture { get; set; }
        public string BundleProviderKey { get; set; }
        /// <summary>
        /// Null when the option is absent or empty; otherwise the comma-split names with single
        /// quotes trimmed from each end.
        /// </summary>
        public List<string> ExtensionInfFiles { get; set; }
        public List<string> ExtraFiles { get; set; }
        public DisplayInAppsOptions DisplayInAppsOption { get; set; }
        public string LogPath { get; set; }
        public bool ShowHelp { get; set; }

        /// <summary>
        /// Returns a string that represents the current object, for the log of parsed arguments.
        /// </summary>
        public override string ToString()
        {
            // Null lists print as empty text rather than reaching string.Join; null strings also
            // print as empty through concatenation.
            return "PreInstallUtilityCommandData: " + "\n"
                + "BundleDir = " + BundleDir + ", \n"
                + "BundleCacheDir = " + BundleCacheDir + ", \n"
                + string.Format("{0} = {1}, \n", "BundleProcessorArchitecture", BundleProcessorArchitecture)
                + "BundleProviderKey = " + BundleProviderKey + ", \n"
                + "ExtensionInfFiles = " + (ExtensionInfFiles == null ? "" : string.Join(", ", ExtensionInfFiles)) + ", \n"
                + "ExtraFiles = " + (ExtraFiles == null ? "" : string.Join(", ", ExtraFiles)) + ", \n"
                + string.Format("{0} = {1}, \n", "DisplayInAppsOption", DisplayInAppsOption)
                + "LogPath = " + LogPath + ", \n"
                + string.Format("{0} = {1}", "ShowHelp", ShowHelp);
        }
    }
}
