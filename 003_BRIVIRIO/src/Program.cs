/*
 * Entry point of the pre-install utility. With no arguments it exits at once. Otherwise it parses
 * the arguments with PreInstallUtilityCmdParser over a CommandLineParser and either prints help or
 * runs the work. To run the work, it sends logging to the given log path, builds a context with
 * the real file system and registry provider, and hands that context to PreInstallUtility. Any
 * exception is logged and turned into Error. The enum is returned as the process exit code:
 * Success is 0 and Error is 1.
 */
using System;
using System.Diagnostics;

using CommonUtils.OsDebugLog;
using CommonUtils.Testing;
using CommonUtils.OsCommandLine;
using CommonUtils.OsFiles;
using CommonUtils.OsRegistry;
using BRIVIRIO.CmdParser;
using BRIVIRIO.CmdParser.Data;
using BRIVIRIO.Context;
using BRIVIRIO.ReturnCodes;

namespace BRIVIRIO
{
    /// <summary>
    /// Main program class.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Wrapper method for running the PreInstallUtility program
        /// </summary>
        /// <param name="preInstallUtilityContext">context for PreInstallUtility program</param>
        /// <returns></returns>
        private static PreInstallUtilityReturnCodes RunPreInstallUtility(PreInstallUtilityContext preInstallUtilityContext)
        {

            var preInstallUtility = new PreInstallUtility(preInstallUtilityContext);
            return preInstallUtility.Run();
        }

        /// <summary>
        /// Main entry point.
        /// </summary>
        /// <param name="args"> List of command line arguments.</param>
        [ExcludeFromCodeCoverage]
        static int Main(string[] args)
        {
            var returnCode = PreInstallUtilityReturnCodes.Error;
            try
            {
                if (args.Length == 0)
                {
                    // Nothing is parsed, logged or copied when the argument list is empty.
                    return (int)PreInstallUtilityReturnCodes.Success;
                }

                var commandLineParser = new CommandLineParser();
                var preInstallUtilityCmdParser = new PreInstallUtilityCmdParser(commandLineParser);
                // Throws when a required value is missing or when the architecture or display
                // option fails to parse; the catch below reports that as Error.
                var preInstallUtilityCommandData = preInstallUtilityCmdParser.Parse(args);
                if (preInstallUtilityCommandData.ShowHelp)
                {
                    // Help is printed before any log path is set, since no other values are read
                    // once help is requested.
                    commandLineParser.Help();
                    return (int)PreInstallUtilityReturnCodes.Success;
                }

                ((Logger)(Logger.Instance)).LogFilePath = preInstallUtilityCommandData.LogPath;
                // These lines run after LogFilePath has been assigned, so the entries below go to
                // the file named by the log path option.
                Logger.Instance.Level = LogLevel.Debug;
                Logger.Instance.Log(LogLevel.Debug, "Main(" + string.Join(", ", args) + ")");
                Logger.Instance.Log(LogLevel.Debug, string.Format("{0}: {1}", "preInstallUtilityCommandData", preInstallUtilityCommandData));

                // Create pre install utility context
                var preInstallUtilityContext = new PreInstallUtilityContext()
                    {
                        FileSystem = new FileSystem(new DirectoryInfoWrapper()),
                        RegistryKeyWrapperProvider = new RegistryKeyWrapperProvider(),
                        PreInstallUtilityCommandData = preInstallUtilityCommandData
                    };

                returnCode = RunPreInstallUtility(preInstallUtilityContext);

                returnCode = PreInstallUtilityReturnCodes.Success;
            }
            catch (Exception ex)
            {
                // A failure during parsing is logged before any log path has been set.
                Logger.Instance.Log(LogLevel.Error, ex);
                returnCode = PreInstallUtilityReturnCodes.Error;
            }

            return (int)returnCode;
        }
    }
}
