/*
 * Carries the file system, registry provider and parsed command data that PreInstallUtility's
 * constructor copies into its fields; each must be set first.
 */
using CommonUtils.OsFiles;
using CommonUtils.OsRegistry;

using BRIVIRIO.PreInstallUtility.CmdParser.Data;

namespace BRIVIRIO.PreInstallUtility.Context
{
    public class PreInstallUtilityContext
    {       
        // Dependency
        public IFileSystem FileSystem { get; set; }

        // Dependency
        public IRegistryKeyWrapperProvider RegistryKeyWrapperProvider { get; set; }

        // Dependency
        public PreInstallUtilityCommandData PreInstallUtilityCommandData { get; set; }
    }
}
