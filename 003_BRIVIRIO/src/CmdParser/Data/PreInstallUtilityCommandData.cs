using System.Collections.Generic;
using System.Security.Policy;
using BRIVIRIO.Common.Config.Data;

namespace BRIVIRIO.CmdParser.Data
{
    /// <summary>
    /// Container for the evaluated subcommands.
    /// </summary>
    class PreInstallUtilityCommandData
    {
        /// <summary>
        /// Path of the bundle directory
        /// </summary>
        public string BundleDir { get; set; }

        /// <summary>
        /// Path of the bundle cache directory
        /// </summary>
        public string BundleCacheDir { get; set; }

        /// <summary>
        /// Processor architecture of the bundle
        /// </summary>
        public int BundleProcessorArchitecture { get; set; }

        /// <summary>
        /// Provider key of the bundle
        /// </summary>
        public string BundleProviderKey { get; set; }
        
        /// <summary>
        /// List of extension INF files in the bundle
        /// </summary>
        public List<string> ExtensionInfFiles { get; set; }

        /// <summary>
        /// DisplayInAppsOption
        /// </summary>
        public DisplayInAppsOptions DisplayInAppsOption { get; set; }

        /// <summary>
        /// Path to log file.
        /// </summary>
        public string LogPath { get; set; }

        /// <summary>
        /// Set as true if help is to be displayed.
        /// </summary>
        public bool ShowHelp { get; set; }
        
        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            // Used for the debug log of parsed arguments. ExtensionInfFiles is not included, so
            // the INF list does not appear in that log line.
            return "PreInstallUtilityCommandData: " + "\n"
                + "BundleDir = " + BundleDir + ", \n"
                + "BundleCacheDir = " + BundleCacheDir + ", \n"
                + string.Format("{0} = {1}, \n", "BundleProcessorArchitecture", BundleProcessorArchitecture)
                + "BundleProviderKey = " + BundleProviderKey + ", \n"
                + string.Format("{0} = {1}, \n", "DisplayInAppsOption", DisplayInAppsOption)
                + "LogPath = " + LogPath + ", \n"
                + string.Format("{0} = {1}", "ShowHelp", ShowHelp);
        }
    }
}
