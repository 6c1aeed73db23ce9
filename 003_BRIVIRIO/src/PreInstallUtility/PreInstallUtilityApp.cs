/*
 * Runs the utility once. It parses the arguments, points the shared logger at the requested log
 * file, then either shows help or builds the context and runs PreInstallUtility, and maps the
 * result to an exit code. Any exception from parsing, setup or the run, such as a missing required
 * argument or a registry failure, is logged and turned into Error (1).
 */
using CommonUtils.OsCommandLine;
using CommonUtils.OsDebugLog;
using CommonUtils.OsFiles;
using CommonUtils.OsRegistry;
using BRIVIRIO.PreInstallUtility.Context;
using BRIVIRIO.PreInstallUtility.CmdParser;
using BRIVIRIO.PreInstallUtility.CmdParser.Data;
using BRIVIRIO.PreInstallUtility.ReturnCodes;
using System;
using System.IO;

namespace BRIVIRIO.PreInstallUtility
{
    public class PreInstallUtilityApp
    {
        // Command Line Parser
        private readonly ICommandLineParser _commandLineParser;

        // Instance of the Logger to use for this run
        private readonly ILogger<LogLevel> _logger;

        /// <summary>
        /// Passed on unchanged to PreInstallUtility through the context.
        /// </summary>
        private readonly IFileSystem _fileSystem;

        public PreInstallUtilityApp(ICommandLineParser commandLineParser,
            ILogger<LogLevel> logger,
            IFileSystem fileSystem)
        {
            _commandLineParser = commandLineParser;
            _logger = logger;
            _fileSystem = fileSystem;
        }

        public int Run(string[] args)
        {
            PreInstallUtilityReturnCode returnCode;

            try
            {
                // With no arguments nothing is parsed or logged and the exit code is 0.
                if (args.Length == 0)
                {
                    return (int)PreInstallUtilityReturnCode.Success;
                }

                var preInstallUtilityCmdParser = new PreInstallUtilityCmdParser(_commandLineParser);
                // Parse throws when a required value is absent or empty, or when the architecture
                // is not an integer, unless help was requested; the catch below turns any of these
                // into Error.
                var preInstallUtilityCommandData = preInstallUtilityCmdParser.Parse(args);

                ((Logger)Logger.Instance).LogFilePath = preInstallUtilityCommandData.LogPath;
                // The log path and level are set on Logger.Instance before the entries below;
                // Program passes that same instance as _logger.
                Logger.Instance.Level = LogLevel.Info;

                _logger.Log(LogLevel.Info, "Current Directory: " + Directory.GetCurrentDirectory());

                // In help mode the parser fills no other values, so the run ends here with Success
                // after printing help.
                if (preInstallUtilityCommandData.ShowHelp)
                {
                    _commandLineParser.Help();
                    return (int)PreInstallUtilityReturnCode.Success;
                }

                _logger.Level = LogLevel.Info;
                _logger.Log(LogLevel.Info, "Main(" + string.Join(", ", args) + ")");
                _logger.Log(LogLevel.Info, $"{nameof(preInstallUtilityCommandData)}: {preInstallUtilityCommandData}");

                // Set context
                var preInstallUtilityContext = new PreInstallUtilityContext
                {
                    FileSystem = _fileSystem,
                    RegistryKeyWrapperProvider = new RegistryKeyWrapperProvider(),
                    PreInstallUtilityCommandData = preInstallUtilityCommandData,
                };

                _logger.Log(LogLevel.Info, "BundleDir: " + preInstallUtilityCommandData.BundleDir);
                _logger.Log(LogLevel.Info, "BundleCacheDir: " + preInstallUtilityCommandData.BundleCacheDir);

                var preInstallUtility = new PreInstallUtility(preInstallUtilityContext);

                returnCode = preInstallUtility.Run();

                // Only Success maps to 0; the code is returned after this branch either way.
                if (returnCode != PreInstallUtilityReturnCode.Success)
                {
                    _logger.Log(LogLevel.Error, $"PreInstallUtilityApp: Utility returned error code: {(int)returnCode} ({returnCode})");
                }
                else
                {
                    _logger.Log(LogLevel.Info, $"PreInstallUtilityApp: Utility completed successfully.");
                }
            }
            catch (Exception exception)
            {
                _logger.Log(LogLevel.Error, exception);

                returnCode = PreInstallUtilityReturnCode.Error;
            }

            // returnCode is assigned on every path that reaches here, either by the run or by the
            // catch.
            return (int)returnCode;
        }
    }
}
