using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

using CommonUtils.OsCommandLine;
using CommonUtils.OsDebugLog;
using BRIVIRIO.CmdParser.Data;
using BRIVIRIO.Common.Config.Data;
using BRIVIRIO.ReturnCodes;

namespace BRIVIRIO.CmdParser
{
    /// <summary>
    /// Interface for parsing method for pre install utility program.
    /// </summary>
    interface IPreInstallUtilityCmdParser
    {
        /// <summary>
        /// Parse list of arguments.
        /// </summary>
        /// <param name="args">List of arguments to be parsed.</param>
        /// <returns></returns>
        PreInstallUtilityCommandData Parse(string[] args);
    }

    /// <summary>
    /// Wrapper for parsing command line arguments for PreInstallUtility application.
    /// </summary>
    class PreInstallUtilityCmdParser : IPreInstallUtilityCmdParser
    {
        /// <summary>
        /// Command line parser class.
        /// </summary>
        private ICommandLineParser m_commandLineParser;

        /// <summary>
        /// Path of bundle directory command description
        /// </summary>
        private const string CMD_BUNDLE_DIR_DESC = "Path of bundle directory";

        /// <summary>
        /// Path of bundle directory command id
        /// </summary>
        private const string CMD_BUNDLE_DIR_ID = "bundleDirPath";

        /// <summary>
        /// Path of bundle directory command parameter
        /// </summary>
        private const string CMD_BUNDLE_DIR_PARAMS = "bd" + "|" + "bundledirpath";

        /// <summary>
        /// Path of bundle cache directory command description
        /// </summary>
        private const string CMD_BUNDLE_CACHE_DIR_DESC = "Path of bundle cache directory";

        /// <summary>
        /// Path of bundle cache directory command id
        /// </summary>
        private const string CMD_BUNDLE_CACHE_DIR_ID = "bundleCachePath";

        /// <summary>
        /// Path of bundle cache directory command parameter
        /// </summary>
        private const string CMD_BUNDLE_CACHE_DIR_PARAMS = "bc" + "|" + "bundlecachepath";

        /// <summary>
        /// Bundle processor architecture command description
        /// </summary>
        private const string CMD_BUNDLE_PROC_ARCH_DESC = "Bundle processor architecture";

        /// <summary>
        /// Bundle processor architecture command id
        /// </summary>
        private const string CMD_BUNDLE_PROC_ARCH_ID = "bundleProcArch";

        /// <summary>
        /// Bundle processor architecture command parameter
        /// </summary>
        private const string CMD_BUNDLE_PROC_ARCH_PARAMS = "bpa" + "|" + "bundleprocarch";

        /// <summary>
        /// Bundle provider key command description
        /// </summary>
        private const string CMD_BUNDLE_PROVIDER_KEY_DESC = "Bundle provider key";

        /// <summary>
        /// Bundle provider key command id
        /// </summary>
        private const string CMD_BUNDLE_PROVIDER_KEY_ID = "bundleProviderKey";

        /// <summary>
        /// Bundle provider key command parameter
        /// </summary>
        private const string CMD_BUNDLE_PROVIDER_KEY_PARAMS = "bpk" + "|" + "bundleproviderkey";

        /// <summary>
        /// Extension INF files command description
        /// </summary>
        private const string CMD_EXT_INF_FILES_DESC = "A list of extension INF files";

        /// <summary>
        /// Extension INF files command id
        /// </summary>
        private const string CMD_EXT_INF_FILES_ID = "extensioninfs";

        /// <summary>
        /// Extension INF files command parameter
        /// </summary>
        private const string CMD_EXT_INF_FILES_PARAMS = "ei" + "|" + "extensioninfs";

        /// <summary>
        /// Display bundle in Apps&Features command description
        /// </summary>
        private const string CMD_BUNDLE_DISP_IN_APPS_DESC = "Display bundle in Apps & Features";

        /// <summary>
        /// Display bundle in Apps&Features command id
        /// </summary>
        private const string CMD_BUNDLE_DISP_IN_APPS_ID = "bundleDisplayInApps";

        /// <summary>
        /// Display bundle in Apps&Features command parameter
        /// </summary>
        private const string CMD_BUNDLE_DISP_IN_APPS_PARAMS = "bdia" + "|" + "bundledisplayinapps";

        /// <summary>
        /// Log file path command description
        /// </summary>
        private const string CMD_LOG_PATH_DESC = "Path to log file";

        /// <summary>
        /// Log file path command id
        /// </summary>
        private const string CMD_LOG_PATH_ID = "logPath";

        /// <summary>
        /// Log file path command parameter
        /// </summary>
        private const string CMD_LOG_PATH_PARAMS = "l" + "|" + "logpath";

        /// <summary>
        /// Help command description
        /// </summary>
        private const string CMD_HELP_DESC = "Show this help message";

        /// <summary>
        /// Help command id
        /// </summary>
        private const string CMD_HELP_ID = "help";

        /// <summary>
        /// Help command parameter
        /// </summary>
        private const string CMD_HELP_PARAMS = "h" + "|" + "help";

        /// <summary>
        /// Program Description
        /// </summary>
        private const string PROGRAM_DESC = "This program provides a pre install actions for BRIVIRIO.";

        /// <summary>
        /// Program Name
        /// </summary>
        private const string PROGRAM_NAME = "PreInstallUtility App";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commandLineParser">command line parser</param>
        public PreInstallUtilityCmdParser(ICommandLineParser commandLineParser)
        {
            m_commandLineParser = commandLineParser;
        }

        /// <summary>
        /// Parses arguments and return a PreInstallUtilityCommandData object
        /// </summary>
        /// <param name="args">arguments</param>
        /// <returns></returns>
        public PreInstallUtilityCommandData Parse(string[] args)
        {
            // Get version info
            var assembly = Assembly.GetExecutingAssembly();
            // Version info is read from the running executable's file and passed to the parser for
            // its help output.
            if (assembly == null)
            {
                throw new ArgumentNullException("assembly");
            }

            var fileVersionInfo = FileVersionInfo.GetVersionInfo(assembly.Location);
            var programVersion = fileVersionInfo.FileVersion;

            m_commandLineParser.InitCommandLineParser(
                PROGRAM_NAME,
                PROGRAM_DESC,
                programVersion);

            // Parameters must be registered before Parse, or the parser has no ids to match the
            // arguments against.
            AddParameters();

            var returnState = m_commandLineParser.Parse(args, false);
            // A parse failure is only logged here. Parsing goes on, and a missing required value
            // then throws in its getter below.
            if (returnState != CommandLineParserReturnCode.Success)
            {
                Logger.Instance.Log(LogLevel.Error, "Failed to parse arguments, error code: " + returnState.ToString());
            }

            var preInstallUtilityCommandData = new PreInstallUtilityCommandData();
            preInstallUtilityCommandData.ShowHelp = GetShowHelp();
            // When help is set, all other fields keep their defaults. In that case
            // DisplayInAppsOption stays at the enum default and the paths stay null.
            if (!preInstallUtilityCommandData.ShowHelp)
            {
                // Each getter throws on a missing required value, so the first absent argument in
                // this order is the one reported.
                preInstallUtilityCommandData.BundleDir = GetBundleDir();
                preInstallUtilityCommandData.BundleCacheDir = GetBundleCacheDir();
                preInstallUtilityCommandData.BundleProcessorArchitecture = GetBundleProcArch();
                preInstallUtilityCommandData.BundleProviderKey = GetBundleProviderKey();
                preInstallUtilityCommandData.ExtensionInfFiles = GetExtensionInfFiles();
                preInstallUtilityCommandData.DisplayInAppsOption = GetDisplayInAppsOption();
                // The log path is read last, so a missing log path is only reported after every
                // other value has been checked.
                preInstallUtilityCommandData.LogPath = GetLogPath();
            }

            return preInstallUtilityCommandData;
        }

        /// <summary>
        /// Get help command
        /// </summary>
        /// <returns></returns>
        private bool GetShowHelp()
        {
            return IsSwitchSet(CMD_HELP_ID);
        }

        /// <summary>
        /// Get log path from command line.
        /// </summary>
        /// <returns>Log path</returns>
        private string GetLogPath()
        {
            // Required. An absent switch yields an empty string from GetValue, and that empty
            // string is turned into an exception here.
            var logPathValue = GetValue(CMD_LOG_PATH_ID);
            if (string.IsNullOrEmpty(logPathValue))
            {
                throw new ArgumentNullException("logPathValue");
            }

            return logPathValue;
        }

        /// <summary>
        /// Get bundle dir from the command line
        /// </summary>
        /// <returns></returns>
        private string GetBundleDir()
        {
            var bundleDirValue = GetValue(CMD_BUNDLE_DIR_ID);
            if(string.IsNullOrEmpty(bundleDirValue))
            {
                throw new ArgumentNullException("bundleDirValue");
            }

            return bundleDirValue;
        }

        /// <summary>
        /// Get bundle cache dir from the command line
        /// </summary>
        /// <returns></returns>
        private string GetBundleCacheDir()
        {
            var bundleCacheDirValue = GetValue(CMD_BUNDLE_CACHE_DIR_ID);
            if (string.IsNullOrEmpty(bundleCacheDirValue))
            {
                throw new ArgumentNullException("bundleCacheDirValue");
            }

            return bundleCacheDirValue;
        }

        /// <summary>
        /// Get bundle processor architecture from the command line
        /// </summary>
        /// <returns></returns>
        private int GetBundleProcArch()
        {
            var bundleProcArchValue = GetValue(CMD_BUNDLE_PROC_ARCH_ID);
            if (string.IsNullOrEmpty(bundleProcArchValue))
            {
                throw new ArgumentNullException("bundleProcArchValue");
            }

            // The value is not range checked here. Non-numeric or overflowing text throws
            // FormatException or OverflowException, while any integer passes and is checked later
            // against 0 and 9.
            return int.Parse(bundleProcArchValue);
        }

        /// <summary>
        /// Get bundle provider key from the command line
        /// </summary>
        /// <returns></returns>
        private string GetBundleProviderKey()
        {
            var bundleProviderKeyValue = GetValue(CMD_BUNDLE_PROVIDER_KEY_ID);
            if (string.IsNullOrEmpty(bundleProviderKeyValue))
            {
                throw new ArgumentNullException("bundleProviderKeyValue");
            }

            return bundleProviderKeyValue;
        }

        /// <summary>
        /// Get extension inf files in a list from the command line
        /// </summary>
        /// <returns></returns>
        private List<string> GetExtensionInfFiles()
        {
            var extInfFiles = GetValue(CMD_EXT_INF_FILES_ID);
            if (!string.IsNullOrEmpty(extInfFiles))
            {
                // The list is split on commas and single quotes are trimmed from each end of every
                // item. For example, "'a\x.inf','b.inf'" gives "a\x.inf" and "b.inf". Spaces are
                // not trimmed, so "a.inf, b.inf" keeps a leading space on the second item.
                return extInfFiles.Split(',').ToList().Select(x => x.Trim('\'')).ToList();
            }

            // Null rather than an empty list means "no extensions". The copy loop checks for null
            // before iterating.
            return null;
        }

        /// <summary>
        /// Get display in Apps&Features option from command line
        /// </summary>
        /// <returns></returns>
        private DisplayInAppsOptions GetDisplayInAppsOption()
        {
            var dispInAppsValue = GetValue(CMD_BUNDLE_DISP_IN_APPS_ID);
            if(string.IsNullOrEmpty(dispInAppsValue))
            {
                throw new ArgumentNullException("bundleDispInAppsValue");
            }

            // Matching ignores case. Enum.Parse also accepts a numeric string or a comma list of
            // names, and unknown text throws ArgumentException.
            return (DisplayInAppsOptions)Enum.Parse(typeof(DisplayInAppsOptions), dispInAppsValue, true);
        }

        /// <summary>
        /// Checks if value is set on command line
        /// </summary>
        /// <param name="cmdArgument"></param>
        /// <returns></returns>
        private bool IsSwitchSet(string cmdArgument)
        {
            bool isSwitchSet;
            // A parser failure here is an exception, unlike Parse, whose failure is only logged.
            var returnState = m_commandLineParser.IsSwitchSet(cmdArgument, out isSwitchSet);
            if (returnState != CommandLineParserReturnCode.Success)
            {
                throw new ArgumentException("Failed to check if " + cmdArgument + " switch is set");
            }

            return isSwitchSet;
        }

        /// <summary>
        /// Returns value of switch on command line
        /// </summary>
        /// <param name="cmdArgument">switch</param>
        /// <returns></returns>
        private string GetValue(string cmdArgument)
        {
            bool isValueSet;
            // The presence check comes first so that an absent optional argument gives an empty
            // string instead of an error from GetValue.
            var returnState = m_commandLineParser.IsValueSet(cmdArgument, out isValueSet);
            if (returnState != CommandLineParserReturnCode.Success)
            {
                throw new ArgumentException("Failed to check if " + cmdArgument + " value is set");
            }

            // Empty means "not supplied". Callers treat empty as missing, so an explicitly empty
            // value can never be passed through.
            if (!isValueSet)
            {
                return string.Empty;
            }

            string value;
            returnState = m_commandLineParser.GetValue(cmdArgument, out value);
            if (returnState != CommandLineParserReturnCode.Success)
            {
                throw new ArgumentException("Failed to get " + cmdArgument + " value");
            }

            // An argument that is present but has no text is an error even for optional values
            // such as the extension INF list.
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentNullException("value");
            }

            return value;
        }

        /// <summary>
        /// Add the command line parameters.
        /// </summary>
        /// <exception cref="AddParameterException">When a parameter fails to add.</exception>
        private void AddParameters()
        {
            // Each id registered here must match the id later used in GetValue. The second string
            // lists the short and long names separated by '|'.
            var returnState = m_commandLineParser.AddValue(CMD_BUNDLE_DIR_ID, CMD_BUNDLE_DIR_PARAMS, CMD_BUNDLE_DIR_DESC);
            if (returnState != CommandLineParserReturnCode.Success)
            {
                throw new AddParameterException(CMD_BUNDLE_DIR_ID);
            }

            returnState = m_commandLineParser.AddValue(CMD_BUNDLE_CACHE_DIR_ID, CMD_BUNDLE_CACHE_DIR_PARAMS, CMD_BUNDLE_CACHE_DIR_DESC);
            if (returnState != CommandLineParserReturnCode.Success)
            {
                throw new AddParameterException(CMD_BUNDLE_CACHE_DIR_ID);
            }

            returnState = m_commandLineParser.AddValue(CMD_BUNDLE_PROC_ARCH_ID, CMD_BUNDLE_PROC_ARCH_PARAMS, CMD_BUNDLE_PROC_ARCH_DESC);
            if (returnState != CommandLineParserReturnCode.Success)
            {
                throw new AddParameterException(CMD_BUNDLE_PROC_ARCH_ID);
            }

            returnState = m_commandLineParser.AddValue(CMD_BUNDLE_PROVIDER_KEY_ID, CMD_BUNDLE_PROVIDER_KEY_PARAMS, CMD_BUNDLE_PROVIDER_KEY_DESC);
            if (returnState != CommandLineParserReturnCode.Success)
            {
                throw new AddParameterException(CMD_BUNDLE_PROVIDER_KEY_ID);
            }

            returnState = m_commandLineParser.AddValue(CMD_EXT_INF_FILES_ID, CMD_EXT_INF_FILES_PARAMS, CMD_EXT_INF_FILES_DESC);
            if (returnState != CommandLineParserReturnCode.Success)
            {
                throw new AddParameterException(CMD_EXT_INF_FILES_ID);
            }

            returnState = m_commandLineParser.AddValue(CMD_BUNDLE_DISP_IN_APPS_ID, CMD_BUNDLE_DISP_IN_APPS_PARAMS, CMD_BUNDLE_DISP_IN_APPS_DESC);
            if (returnState != CommandLineParserReturnCode.Success)
            {
                throw new AddParameterException(CMD_BUNDLE_DISP_IN_APPS_ID);
            }

            returnState = m_commandLineParser.AddValue(CMD_LOG_PATH_ID, CMD_LOG_PATH_PARAMS, CMD_LOG_PATH_DESC);
            if (returnState != CommandLineParserReturnCode.Success)
            {
                throw new AddParameterException(CMD_LOG_PATH_ID);
            }

            // Help is the only switch with no value. It is read through IsSwitchSet, not GetValue.
            returnState = m_commandLineParser.AddSwitch(CMD_HELP_ID, CMD_HELP_PARAMS, CMD_HELP_DESC);
            if (returnState != CommandLineParserReturnCode.Success)
            {
                throw new AddParameterException(CMD_HELP_ID);
            }
        }
    }
}
