using CommonUtils.OsFiles;
using CommonUtils.OsRegistry;
using BRIVIRIO.CmdParser.Data;

namespace BRIVIRIO.Context
{
    /// <summary>
    /// Context for the PreInstallUtility
    /// </summary>
    class PreInstallUtilityContext
    {
        /// <summary>
        /// File system access.
        /// </summary>
        public IFileSystem FileSystem { get; set; }

        /// <summary>
        /// Registry key wrapper provider.
        /// </summary>
        public IRegistryKeyWrapperProvider RegistryKeyWrapperProvider { get; set; }

        /// <summary>
        /// Command Data for PreInstallUtility
        /// </summary>
        public PreInstallUtilityCommandData PreInstallUtilityCommandData { get; set; }
    }
}
