using CommonUtils.OsCommandLine;
using CommonUtils.OsDebugLog;
using BRIVIRIO.Common.Config.Data;
using BRIVIRIO.PreInstallUtility.CmdParser.Data;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace BRIVIRIO.PreInstallUtility.CmdParser
{
    /// <summary>
    /// Turns raw arguments into a command data object.
    /// </summary>
    public interface IPreInstallUtilityCmdParser
    {
        /// <summary>
        /// Throws when a required value is missing or cannot be read; an unknown option is only
        /// logged.
        /// </summary>
        PreInstallUtilityCommandData Parse(string[] args);
    }

    /// <summary>
    /// Registers the options with the shared parser, then reads them back into a
    /// PreInstallUtilityCommandData.
    /// </summary>
    public class PreInstallUtilityCmdParser: IPreInstallUtilityCmdParser
    {
        // Dependency
        private ICommandLineParser _commandLineParser;

        // Command line info string constant for Bundle Dir parse
        private const string CMD_BUNDLE_DIR_DESC = "Path of bundle directory";
        
        // Command line identifier string constant for Bundle Dir parse
        private const string CMD_BUNDLE_DIR_ID = "bundleDirPath";
        
        // Command line parameters string constant for Bundle Dir parse
        private const string CMD_BUNDLE_DIR_PARAMS = "bd|bundledirpath";

        // Command line info string constant for Bundle Cache Dir parse
        private const string CMD_BUNDLE_CACHE_DIR_DESC = "Path of bundle cache directory";

        // Command line identifier string constant for Bundle Cache Dir parse
        private const string CMD_BUNDLE_CACHE_DIR_ID = "bundleCachePath";

        // Command line parameters string constant for Bundle Cache Dir parse
        private const string CMD_BUNDLE_CACHE_DIR_PARAMS = "bc|bundlecachepath";

        // Command line info string constant for Processor Architecture parse
        private const string CMD_BUNDLE_PROC_ARCH_DESC = "Bundle processor architecture";
        
        // Command line identifier string constant for Processor Architecture parse
        private const string CMD_BUNDLE_PROC_ARCH_ID = "bundleProcArch";
        
        // Command line parameters string constant for Processor Architecture parse
        private const string CMD_BUNDLE_PROC_ARCH_PARAMS = "bpa|bundleprocarch";

        // Command line info string constant for Provider key parse
        private const string CMD_BUNDLE_PROVIDER_KEY_DESC = "Bundle provider key";
        
        // Command line identifier string constant for Provider key parse
        private const string CMD_BUNDLE_PROVIDER_KEY_ID = "bundleProviderKey";
        
        // Command line parameters string constant for Provider key parse
        private const string CMD_BUNDLE_PROVIDER_KEY_PARAMS = "bpk|bundleproviderkey";

        // Command line info string constant for Extension INF Files parse
        private const string CMD_EXT_INF_FILES_DESC = "A list of extension INF files";
        
        // Command line identifier string constant for Extension INF Files parse
        private const string CMD_EXT_INF_FILES_ID = "extensioninfs";
        
        // Command line parameters string constant for Extension INF Files parse
        private const string CMD_EXT_INF_FILES_PARAMS = "ei|extensioninfs";

        // Command line info string constant for Extension extra files parse
        private const string CMD_EXT_EXTRA_FILES_DESC = "A list of extra files";
        
        // Command line identifier string constant for Extension extra files parse
        private const string CMD_EXT_EXTRA_FILES_ID = "extrafiles";
        
        // Command line parameters string constant for Extension extra files parse
        private const string CMD_EXT_EXTRA_FILES_PARAMS = "ef|extrafiles";

        // Command line info string constant for Bundle DisplayInApps parse
        private const string CMD_BUNDLE_DISP_IN_APPS_DESC = "Display bundle in Apps & Features";

        // Command line identifier string constant for Bundle DisplayInApps parse
        private const string CMD_BUNDLE_DISP_IN_APPS_ID = "bundleDisplayInApps";

        // Command line parameters string constant for Bundle DisplayInApps parse
        private const string CMD_BUNDLE_DISP_IN_APPS_PARAMS = "bdia|bundledisplayinapps";

        // Command line info string constant for Log Path parse
        private const string CMD_LOG_PATH_DESC = "Path to log file";

        // Command line identifier string constant for Log Path parse
        private const string CMD_LOG_PATH_ID = "logPath";

        // Command line parameters string constant for Log Path parse
        private const string CMD_LOG_PATH_PARAMS = "l|logpath";

        // Command line info string constant for Help parse
        private const string CMD_HELP_DESC = "Show this help message";
        
        // Command line identifier string constant for Help parse
        private const string CMD_HELP_ID = "help";

        // Command line parameters string constant for Help parse
        private const string CMD_HELP_PARAMS = "h|help";

        // Program description string constant
        private const string PROGRAM_DESC = "This program provides a pre install actions for BRIVIRIO.";

        // Program name string constant
        private const string PROGRAM_NAME = "PreInstallUtility App";

        /// <summary>
        /// The parser passed in is set up on each Parse call.
        /// </summary>
        public PreInstallUtilityCmdParser(ICommandLineParser commandLineParser)
        {
            _commandLineParser = commandLineParser;
        }

        /// <summary>
        /// Options must be added before Parse runs, and values can only be read after it.
        /// </summary>
        public PreInstallUtilityCommandData Parse(string[] args)
        {            
            // The file version of the running executable is passed to the parser along with the
            // program name and description.
            var versionStr = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;

            _commandLineParser.InitCommandLineParser(PROGRAM_NAME, PROGRAM_DESC, versionStr);

            AddParameters();

            var returnCode = _commandLineParser.Parse(args);

            // A parse error is only logged; later checks for required values decide whether the
            // run fails.
            if(returnCode != CommandLineParserReturnCode.Success)
            {
                Logger.Instance.Log(LogLevel.Error, "Failed to parse arguments, error code: " + returnCode);
            }

            // Create PreInstallUtilityCommandData
            var preInstallUtilityCommandData = new PreInstallUtilityCommandData()
            {
                ShowHelp = GetShowHelp()
            };

            // Add parameters only if showHelp is false
            if (!preInstallUtilityCommandData.ShowHelp)
            {
                // Everything except the two file lists is required, and a missing value throws
                // ArgumentNullException.
                preInstallUtilityCommandData.BundleDir = GetBundleDir();
                preInstallUtilityCommandData.BundleCacheDir = GetBundleCacheDir();
                preInstallUtilityCommandData.BundleProcessorArchitecture = GetBundleProcArch();
                preInstallUtilityCommandData.BundleProviderKey = GetBundleProviderKey();
                preInstallUtilityCommandData.ExtensionInfFiles = GetExtensionInfFiles();
                preInstallUtilityCommandData.ExtraFiles = GetExtraFiles();
                preInstallUtilityCommandData.DisplayInAppsOption = GetDisplayInAppsOption();
                preInstallUtilityCommandData.LogPath = GetLogPath();
            }

            // With help set, only ShowHelp has a value and all the other members keep their
            // defaults.
            return preInstallUtilityCommandData;
        }

        /// <summary>
        /// Get the show help.
        /// </summary>
        private bool GetShowHelp()
        {
            // A switch takes no value; it is either present or not.
            return _commandLineParser.IsSwitchSet(CMD_HELP_ID);
        }

        /// <summary>
        /// This function will retrieve the log path.
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        private string GetLogPath()
        {
            var logPath = _commandLineParser.GetValue(CMD_LOG_PATH_ID);

            if (string.IsNullOrEmpty(logPath))
            {
                // A log file is required for every run that is not a help request.
                throw new ArgumentNullException("logPathValue");
            }

            return logPath;
        }

        /// <summary>
        /// This function will retrieve the "Bundle Dir" argument.
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        private string GetBundleDir()
        {
            var bundleDir = _commandLineParser.GetValue(CMD_BUNDLE_DIR_ID);

            if (string.IsNullOrEmpty(bundleDir))
            {
                throw new ArgumentNullException("bundleDirValue");
            }

            return bundleDir;
        }

        /// <summary>
        /// This function will retrieve the "Bundle Cache Dir" argument.
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        private string GetBundleCacheDir()
        {
            var bundleCacheDir = _commandLineParser.GetValue(CMD_BUNDLE_CACHE_DIR_ID);

            if (string.IsNullOrEmpty(bundleCacheDir))
            {
                throw new ArgumentNullException("bundleCacheDirValue");
            }

            return bundleCacheDir;
        }

        /// <summary>
        /// This function will retrieve the "Processor Architecture" argument.
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        private int GetBundleProcArch()
        {
            var bundleProcArchValue = _commandLineParser.GetValue(CMD_BUNDLE_PROC_ARCH_ID);

            if (string.IsNullOrEmpty(bundleProcArchValue))
            {
                throw new ArgumentNullException("bundleProcArchValue");
            }

            // Must be an integer; text such as "x64" throws a FormatException. The utility accepts
            // only 0 and 9.
            return int.Parse(bundleProcArchValue);
        }

        /// <summary>
        /// This function will retrieve the "Provider key" argument.
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        private string GetBundleProviderKey()
        {
            var bundleProviderKeyValue = _commandLineParser.GetValue(CMD_BUNDLE_PROVIDER_KEY_ID);

            if (string.IsNullOrEmpty(bundleProviderKeyValue))
            {
                // Names the subkey under the uninstall root that is changed.
                throw new ArgumentNullException("bundleProviderKeyValue");
            }

            return bundleProviderKeyValue;
        }

        /// <summary>
        /// This function will retrieve the "Extension INF Files" argument and split the value into an IEnumerable
        /// </summary>
        private List<string> GetExtensionInfFiles()
        {
            // Optional: returns null when the option is missing or empty, and the utility then
            // skips INF copying.
            if (_commandLineParser.IsValueSet(CMD_EXT_INF_FILES_ID))
            {
                var extensionInfFiles = _commandLineParser.GetValue(CMD_EXT_INF_FILES_ID);

                if (!string.IsNullOrEmpty(extensionInfFiles))
                {
                    // Splits on commas and strips single quotes, so "'a.inf','b.inf'" gives a.inf
                    // and b.inf. Spaces are kept, and a trailing comma leaves an empty name.
                    return extensionInfFiles.Split(',').ToList().Select(x => x.Trim('\'')).ToList();
                }
            }

            return null;
        }

        /// <summary>
        /// This function will retrieve the "Extension extra Files" argument and split the value into an IEnumerable
        /// </summary>
        private List<string> GetExtraFiles()
        {
            // Optional, with the same null result and splitting rules as the INF list.
            if (_commandLineParser.IsValueSet(CMD_EXT_EXTRA_FILES_ID))
            {
                var extraFiles = _commandLineParser.GetValue(CMD_EXT_EXTRA_FILES_ID);

                if (!string.IsNullOrEmpty(extraFiles))
                {
                    return extraFiles.Split(',').ToList().Select(x => x.Trim('\'')).ToList();
                }
            }

            return null;
        }

        /// <summary>
        /// This function will retrieve the bundle DisplayInApps argument.
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        private DisplayInAppsOptions GetDisplayInAppsOption()
        {
            // Required, even though the value Default makes the utility skip the registry change.
            var bundleDispInAppsValue = _commandLineParser.GetValue(CMD_BUNDLE_DISP_IN_APPS_ID);

            if (string.IsNullOrEmpty(bundleDispInAppsValue))
            {
                throw new ArgumentNullException("bundleDispInAppsValue");
            }
            else
            {
                // Names are matched without regard to case, and a name that does not match throws
                // ArgumentException.
                return (DisplayInAppsOptions)Enum.Parse(typeof(DisplayInAppsOptions), bundleDispInAppsValue, true);
            }
        }

        /// <summary>
        /// This function will add the parameters.
        /// </summary>
        private void AddParameters ()
        {
            // Each option is added under an id used later for lookup and a list of aliases, short
            // form first.
            if (_commandLineParser.AddValue(CMD_BUNDLE_DIR_ID, CMD_BUNDLE_DIR_PARAMS, CMD_BUNDLE_DIR_DESC) != CommandLineParserReturnCode.Success)
            {
                throw new AddParameterException(CMD_BUNDLE_DIR_ID);
            }

            if (_commandLineParser.AddValue(CMD_BUNDLE_CACHE_DIR_ID, CMD_BUNDLE_CACHE_DIR_PARAMS, CMD_BUNDLE_CACHE_DIR_DESC) != CommandLineParserReturnCode.Success)
            {
                throw new AddParameterException(CMD_BUNDLE_CACHE_DIR_ID);
            }

            if (_commandLineParser.AddValue(CMD_BUNDLE_PROC_ARCH_ID, CMD_BUNDLE_PROC_ARCH_PARAMS, CMD_BUNDLE_PROC_ARCH_DESC) != CommandLineParserReturnCode.Success)
            {
                throw new AddParameterException(CMD_BUNDLE_PROC_ARCH_ID);
            }

            if (_commandLineParser.AddValue(CMD_BUNDLE_PROVIDER_KEY_ID, CMD_BUNDLE_PROVIDER_KEY_PARAMS, CMD_BUNDLE_PROVIDER_KEY_DESC) != CommandLineParserReturnCode.Success)
            {
                throw new AddParameterException(CMD_BUNDLE_PROVIDER_KEY_ID);
            }

            if (_commandLineParser.AddValue(CMD_EXT_INF_FILES_ID, CMD_EXT_INF_FILES_PARAMS, CMD_EXT_INF_FILES_DESC) != CommandLineParserReturnCode.Success)
            {
                throw new AddParameterException(CMD_EXT_INF_FILES_ID);
            }

            if (_commandLineParser.AddValue(CMD_EXT_EXTRA_FILES_ID, CMD_EXT_EXTRA_FILES_PARAMS, CMD_EXT_EXTRA_FILES_DESC) != CommandLineParserReturnCode.Success)
            {
                throw new AddParameterException(CMD_EXT_EXTRA_FILES_ID);
            }

            if (_commandLineParser.AddValue(CMD_BUNDLE_DISP_IN_APPS_ID, CMD_BUNDLE_DISP_IN_APPS_PARAMS, CMD_BUNDLE_DISP_IN_APPS_DESC) != CommandLineParserReturnCode.Success)
            {
                throw new AddParameterException(CMD_BUNDLE_DISP_IN_APPS_ID);
            }

            if (_commandLineParser.AddValue(CMD_LOG_PATH_ID, CMD_LOG_PATH_PARAMS, CMD_LOG_PATH_DESC) != CommandLineParserReturnCode.Success)
            {
                throw new AddParameterException(CMD_LOG_PATH_ID);
            }

            // Help is a switch rather than a value, so it takes no argument.
            if (_commandLineParser.AddSwitch(CMD_HELP_ID, CMD_HELP_PARAMS, CMD_HELP_DESC) != CommandLineParserReturnCode.Success)
            {
                throw new AddParameterException(CMD_HELP_ID);
            }
        }
    }
}
