/*
 * Turns the installer's raw arguments into a PnPInstallerCommandData object through an injected
 * command-line parser. Parse first initialises that parser with the program name, description and
 * file version, then registers every switch and value option, and only then parses the arguments.
 * Afterwards each Get helper reads one option back by its ID constant. A missing package ID,
 * bundle cache path, log path, files list or installation mode raises an exception, while a
 * general parse failure is only logged. File entries that are not found as given are resolved
 * against the bundle cache directory through the injected file system.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using CommonUtils.OsCommandLine;
using CommonUtils.OsDebugLog;
using CommonUtils.OsFiles;
using BRIVIRIO.CmdParser.Data;

namespace BRIVIRIO.CmdParser;
internal class PnPInstallerCmdParser : IPnPInstallerCmdParser
{
    /// <summary>
    /// Options are registered on this instance, the arguments are parsed into it, and every later
    /// lookup queries it, so lookups depend on Parse having done the first two steps.
    /// </summary>
    private readonly ICommandLineParser m_commandLineParser;
    /// <summary>
    /// Used only in GetInfFiles, to test whether a listed entry exists as given before it is
    /// rebased onto the bundle cache directory.
    /// </summary>
    private readonly IFileSystem m_fileSystem;

    // ReSharper disable InconsistentNaming
    private const string CMD_BUNDLE_CACHE_DIR_DESC = "Path of bundle cache directory";
    /// <summary>
    /// Each option has three constants: DESC is its help text, ID is the key used to register it
    /// and later look it up, and PARAMS lists its command-line names separated by '|', such as bc
    /// and bundlecachepath.
    /// </summary>
    private const string CMD_BUNDLE_CACHE_DIR_ID = "bundleCachePath";
    private const string CMD_BUNDLE_CACHE_DIR_PARAMS = "bc|bundlecachepath";
    private const string CMD_CLEAN_INSTALL_DESC = "Run clean install of INF";
    private const string CMD_CLEAN_INSTALL_ID = "cleaninstall";
    private const string CMD_CLEAN_INSTALL_PARAMS = "ci|cleaninstall";
    private const string CMD_DRY_MODE_DESC = "Don't install/uninstall INFs";
    private const string CMD_DRY_MODE_ID = "drymode";
    private const string CMD_DRY_MODE_PARAMS = "dry|drymode";
    private const string CMD_FILES_DESC = "INF files / Directories that contain INFs / ZIPs that contain INFs";
    private const string CMD_FILES_ID = "files"; //One or more comma seperated, directories, ZIPs or INF files
    private const string CMD_FILES_PARAMS = "f|files";
    private const string CMD_HELP_DESC = "Show this help message";
    private const string CMD_HELP_ID = "help";
    private const string CMD_HELP_PARAMS = "h|help";
    private const string CMD_IGNORE_REBOOT_DESC = "Don't return reboot request if needed";
    private const string CMD_IGNORE_REBOOT_ID = "ignorereboot";
    /// <summary>
    /// The ignore-reboot switch has a single name, its own ID, with no short alias.
    /// </summary>
    private const string CMD_IGNORE_REBOOT_PARAMS = $"{CMD_IGNORE_REBOOT_ID}";
    private const string CMD_INSTALL_DESC = "Install INF";
    private const string CMD_INSTALL_ID = "install";
    private const string CMD_INSTALL_PARAMS = "i|install";
    private const string CMD_LOG_PATH_DESC = "Path to log file";
    private const string CMD_LOG_PATH_ID = "logPath";
    private const string CMD_LOG_PATH_PARAMS = "l|logpath";
    private const string CMD_PACKAGE_ID_DESC = "Package ID";
    private const string CMD_PACKAGE_ID_ID = "packageId";
    private const string CMD_PACKAGE_ID_PARAMS = "pi|packageid";
    private const string CMD_REPAIR_DESC = "Repair INF";
    private const string CMD_REPAIR_ID = "repair";
    private const string CMD_REPAIR_PARAMS = "r|repair";
    private const string CMD_UNINSTALL_DESC = "Uninstall INF";
    private const string CMD_UNINSTALL_ID = "uninstall";
    private const string CMD_UNINSTALL_PARAMS = "u|uninstall";

    /// <summary>
    /// PROGRAM_NAME and PROGRAM_DESC are passed to InitCommandLineParser, together with the
    /// assembly file version, at the start of every Parse call.
    /// </summary>
    private const string PROGRAM_DESC = $"This program is a wrapper for pnputil, it can install, uninstall or repair an INF installation.";
    private const string PROGRAM_NAME = "PnPInstaller";
    // ReSharper restore InconsistentNaming

    public PnPInstallerCmdParser(ICommandLineParser commandLineParser, IFileSystem fileSystem)
    {
        m_commandLineParser = commandLineParser;
        m_fileSystem = fileSystem;
    }

    /// <summary>
    /// Works in a fixed order: initialise the parser, register all options, parse, then read values
    /// back. A non-success parse result is only logged, so reading continues and a missing required
    /// value surfaces later as an exception from its getter. When help is requested nothing else is
    /// read, so the help switch alone succeeds without the otherwise required options.
    /// </summary>
    public virtual PnPInstallerCommandData Parse(string[] args)
    {
        Assembly? assembly = Assembly.GetExecutingAssembly() ?? throw new ArgumentNullException(nameof(assembly));
        // FileVersion is read from the version resource of the assembly file on disk and may be
        // null; it is passed on as it is.
        var version = FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion;
        m_commandLineParser.InitCommandLineParser(PROGRAM_NAME, PROGRAM_DESC, version);
        AddParameters();
        CommandLineParserReturnCode parserReturnCode = m_commandLineParser.Parse(args, false);
        if (parserReturnCode != CommandLineParserReturnCode.Success)
        {
            // This entry is written before Main assigns the log file path from the parsed data.
            Logger.Instance.Log(LogLevel.Error, "Failed to parse arguments, error code: " + parserReturnCode);
        }

        // Help is read first and gates every other getter; when help is shown the remaining fields
        // keep their defaults.
        var pnPInstallerCommandData = new PnPInstallerCommandData() { ShowHelp = GetShowHelp() };
        if(!pnPInstallerCommandData.ShowHelp)
        {
            pnPInstallerCommandData.PackageId = GetPackageId();
            // The bundle cache directory must be read before the file list, because GetInfFiles
            // rebases entries onto it.
            pnPInstallerCommandData.BundleCacheDir = GetBundleCacheDir();
            pnPInstallerCommandData.InstallationMode = GetInstallationMode();
            pnPInstallerCommandData.LogPath = GetLogPath();
            pnPInstallerCommandData.InfFiles = GetInfFiles(pnPInstallerCommandData.BundleCacheDir);
            pnPInstallerCommandData.CleanInstall = GetCleanInstall();
            pnPInstallerCommandData.DryMode = GetDryMode();
            pnPInstallerCommandData.IgnoreReboot = GetIgnoreReboot();
        }
        return pnPInstallerCommandData;
    }

    /// <summary>
    /// GetValue yields an empty string when the option is absent, and that case is turned into
    /// ArgumentNullException here.
    /// </summary>
    private string GetBundleCacheDir()
    {
        string? bundleCacheDirValue = GetValue(CMD_BUNDLE_CACHE_DIR_ID);
        if (string.IsNullOrEmpty(bundleCacheDirValue))
        {
            throw new ArgumentNullException(nameof(bundleCacheDirValue));
        }

        return bundleCacheDirValue;
    }

    private bool GetShowHelp()
    {
        return IsSwitchSet(CMD_HELP_ID);
    }

    private bool GetIgnoreReboot()
    {
        return IsSwitchSet(CMD_IGNORE_REBOOT_ID);
    }

    private bool GetDryMode()
    {
        return IsSwitchSet(CMD_DRY_MODE_ID);
    }

    private bool GetCleanInstall()
    {
        return IsSwitchSet(CMD_CLEAN_INSTALL_ID);
    }

    /// <summary>
    /// Splits the files value on commas, strips single quotes from both ends of each part, and
    /// rebases onto bundleCacheDir any part the file system does not report as an existing file.
    /// Example: with bundleCacheDir C:\cache and value 'a.inf',drivers.zip, the parts become a.inf
    /// and drivers.zip; if neither is reported as existing, the result is C:\cache\a.inf and
    /// C:\cache\drivers.zip. Path.Combine returns a rooted part unchanged, so absolute paths stay
    /// as given. Order and duplicates from the command line are kept.
    /// </summary>
    private List<string> GetInfFiles(string bundleCacheDir)
    {
        string? infFilesString = GetValue(CMD_FILES_ID);
        if (string.IsNullOrEmpty(infFilesString))
        {
            throw new ArgumentNullException(nameof(infFilesString));
        }

        var splitByComma = infFilesString.Split(',').ToList();
        // Trim('\'') removes only single quotes at the ends, so spaces after a comma are kept:
        // "a.inf, b.inf" yields " b.inf" as the second entry.
        var removeQuotes = splitByComma.Select(x => x.Trim('\'')).ToList();
        for (int i = 0; i < removeQuotes.Count; i++)
        {
            if (!m_fileSystem.FileExists(removeQuotes[i]))
            {
                removeQuotes[i] = Path.Combine(bundleCacheDir, removeQuotes[i]);
            }
        }

        return removeQuotes;
    }

    private string GetLogPath()
    {
        string? logPathValue = GetValue(CMD_LOG_PATH_ID);
        if (string.IsNullOrEmpty(logPathValue))
        {
            throw new ArgumentNullException(nameof(logPathValue));
        }

        return logPathValue;
    }

    private string GetPackageId()
    {
        string? packageIdValue = GetValue(CMD_PACKAGE_ID_ID);
        if (string.IsNullOrEmpty(packageIdValue))
        {
            throw new ArgumentNullException(nameof(packageIdValue));
        }

        return packageIdValue;
    }

    /// <summary>
    /// All three switches are queried before deciding, so a lookup failure on any of them throws
    /// even when install is set. Precedence is install, then repair, then uninstall, so passing
    /// both -i and -u yields Install. With none set it throws ArgumentException, which Main turns
    /// into a Failed return code.
    /// </summary>
    private InstallationModes GetInstallationMode()
    {
        var installFlagSet = IsSwitchSet(CMD_INSTALL_ID);
        var repairFlagSet = IsSwitchSet(CMD_REPAIR_ID);
        var uninstallFlagSet = IsSwitchSet(CMD_UNINSTALL_ID);
        if (installFlagSet)
        {
            return InstallationModes.Install;
        }
        else if (repairFlagSet)
        {
            return InstallationModes.Repair;
        }
        else if (uninstallFlagSet)
        {
            return InstallationModes.Uninstall;
        }

        throw new ArgumentException($"No installation mode was set");
    }

    /// <summary>
    /// Converts the parser's status codes into exceptions: a non-success status throws
    /// ArgumentException instead of being read as "not set".
    /// </summary>
    private bool IsSwitchSet(string cmdArgument)
    {
        CommandLineParserReturnCode parserReturnCode = m_commandLineParser.IsSwitchSet(cmdArgument, out bool result);
        if (parserReturnCode != CommandLineParserReturnCode.Success)
        {
            throw new ArgumentException($"Failed to check if {cmdArgument} switch is set");
        }

        return result;
    }

    /// <summary>
    /// Reads a value in two steps. IsValueSet comes first and returns string.Empty when the option
    /// was not given; only then is GetValue called. A non-success status from either call throws
    /// ArgumentException. An option that is set but yields a null or empty value throws
    /// ArgumentNullException, so callers see an empty string only for an absent option.
    /// </summary>
    private string GetValue(string cmdArgument)
    {
        CommandLineParserReturnCode parserReturnCode = m_commandLineParser.IsValueSet(cmdArgument, out bool result);
        if (parserReturnCode != CommandLineParserReturnCode.Success)
        {
            throw new ArgumentException($"Failed to check if {cmdArgument} value is set");
        }
        if (!result)
        {
            return string.Empty;
        }

        parserReturnCode = m_commandLineParser.GetValue(cmdArgument, out string? value);
        if (parserReturnCode != CommandLineParserReturnCode.Success)
        {
            throw new ArgumentException($"Failed to get {cmdArgument} value");
        }

        if (string.IsNullOrEmpty(value))
        {
            throw new ArgumentNullException(nameof(value));
        }
        return value!;
    }

    /// <summary>
    /// Parse calls this after InitCommandLineParser and before parsing the arguments. Each helper
    /// throws AddParameterException carrying the option ID when the parser rejects the
    /// registration, and that exception leaves Parse.
    /// </summary>
    private void AddParameters()
    {
        // Install, repair, uninstall, clean-install, dry-mode, ignore-reboot and help are
        // registered with AddSwitch and read through IsSwitchSet. Files, log path, package ID and
        // bundle cache are registered with AddValue and read through GetValue.
        AddInstallParameter();
        AddRepairParameter();
        AddUninstallParameter();
        AddCleanInstallParameter();
        AddFilesParameter();
        AddLogPathParameter();
        AddPackageIdParameter();
        AddBundleCacheDirParameter();
        AddDryModeParameter();
        AddIgnoreRebootParameter();
        AddHelpParameter();
    }

    private void AddInstallParameter()
    {
        CommandLineParserReturnCode parserReturnCode = m_commandLineParser.AddSwitch(CMD_INSTALL_ID, CMD_INSTALL_PARAMS, CMD_INSTALL_DESC);
        if (parserReturnCode != CommandLineParserReturnCode.Success)
        {
            throw new AddParameterException(CMD_INSTALL_ID);
        }
    }

    private void AddRepairParameter()
    {
        CommandLineParserReturnCode parserReturnCode = m_commandLineParser.AddSwitch(CMD_REPAIR_ID, CMD_REPAIR_PARAMS, CMD_REPAIR_DESC);
        if (parserReturnCode != CommandLineParserReturnCode.Success)
        {
            throw new AddParameterException(CMD_REPAIR_ID);
        }
    }

    private void AddUninstallParameter()
    {
        CommandLineParserReturnCode parserReturnCode = m_commandLineParser.AddSwitch(CMD_UNINSTALL_ID, CMD_UNINSTALL_PARAMS, CMD_UNINSTALL_DESC);
        if (parserReturnCode != CommandLineParserReturnCode.Success)
        {
            throw new AddParameterException(CMD_UNINSTALL_ID);
        }
    }

    private void AddHelpParameter()
    {
        CommandLineParserReturnCode parserReturnCode = m_commandLineParser.AddSwitch(CMD_HELP_ID, CMD_HELP_PARAMS, CMD_HELP_DESC);
        if (parserReturnCode != CommandLineParserReturnCode.Success)
        {
            throw new AddParameterException(CMD_HELP_ID);
        }
    }

    private void AddIgnoreRebootParameter()
    {
        CommandLineParserReturnCode parserReturnCode = m_commandLineParser.AddSwitch(CMD_IGNORE_REBOOT_ID, CMD_IGNORE_REBOOT_PARAMS, CMD_IGNORE_REBOOT_DESC);
        if (parserReturnCode != CommandLineParserReturnCode.Success)
        {
            throw new AddParameterException(CMD_IGNORE_REBOOT_ID);
        }
    }

    private void AddDryModeParameter()
    {
        CommandLineParserReturnCode parserReturnCode = m_commandLineParser.AddSwitch(CMD_DRY_MODE_ID, CMD_DRY_MODE_PARAMS, CMD_DRY_MODE_DESC);
        if (parserReturnCode != CommandLineParserReturnCode.Success)
        {
            throw new AddParameterException(CMD_DRY_MODE_ID);
        }
    }

    private void AddBundleCacheDirParameter()
    {
        CommandLineParserReturnCode parserReturnCode = m_commandLineParser.AddValue(CMD_BUNDLE_CACHE_DIR_ID, CMD_BUNDLE_CACHE_DIR_PARAMS, CMD_BUNDLE_CACHE_DIR_DESC);
        if(parserReturnCode != CommandLineParserReturnCode.Success)
        {
            throw new AddParameterException(CMD_BUNDLE_CACHE_DIR_ID);
        }
    }

    private void AddPackageIdParameter()
    {
        CommandLineParserReturnCode parserReturnCode = m_commandLineParser.AddValue(CMD_PACKAGE_ID_ID, CMD_PACKAGE_ID_PARAMS, CMD_PACKAGE_ID_DESC);
        if(parserReturnCode != CommandLineParserReturnCode.Success)
        {
            throw new AddParameterException(CMD_PACKAGE_ID_ID);
        }
    }

    private void AddLogPathParameter()
    {
        CommandLineParserReturnCode parserReturnCode = m_commandLineParser.AddValue(CMD_LOG_PATH_ID, CMD_LOG_PATH_PARAMS, CMD_LOG_PATH_DESC);
        if(parserReturnCode != CommandLineParserReturnCode.Success)
        {
            throw new AddParameterException(CMD_LOG_PATH_ID);
        }
    }

    private void AddFilesParameter()
    {
        CommandLineParserReturnCode parserReturnCode = m_commandLineParser.AddValue(CMD_FILES_ID, CMD_FILES_PARAMS, CMD_FILES_DESC);
        if (parserReturnCode != CommandLineParserReturnCode.Success)
        {
            throw new AddParameterException(CMD_FILES_ID);
        }
    }

    private void AddCleanInstallParameter()
    {
        CommandLineParserReturnCode parserReturnCode = m_commandLineParser.AddSwitch(CMD_CLEAN_INSTALL_ID, CMD_CLEAN_INSTALL_PARAMS, CMD_CLEAN_INSTALL_DESC);
        if (parserReturnCode != CommandLineParserReturnCode.Success)
        {
            throw new AddParameterException(CMD_CLEAN_INSTALL_ID);
        }
    }

}
