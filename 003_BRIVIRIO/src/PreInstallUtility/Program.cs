/*
 * Wires the concrete command-line parser, shared logger and file system into PreInstallUtilityApp
 * and returns its 0 or 1 result as the exit code.
 */
using CommonUtils.Testing;
using CommonUtils.OsCommandLine;
using CommonUtils.OsDebugLog;
using CommonUtils.OsFiles;

namespace BRIVIRIO.PreInstallUtility
{
    public class Program
    {
        [ExcludeFromCodeCoverage]
        static int Main(string[] args)
        {
            var preInstallUtilityApp = new PreInstallUtilityApp(new CommandLineParser(), Logger.Instance, new FileSystem(new DirectoryInfoWrapper()));
            
            return preInstallUtilityApp.Run(args);
        }        
    }
}
