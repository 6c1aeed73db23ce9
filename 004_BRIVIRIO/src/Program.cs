/*
 * Runs the PnP installer end to end. Main parses the arguments and exits with Success after
 * printing help when asked. Otherwise it points the logger at the requested log file, builds a
 * Program around real PnP device and OS system objects, and calls RunPnPInstaller. RunPnPInstaller
 * sends Install and Repair through RunInstall and Uninstall through RunUninstall, then refreshes
 * devices after a successful run outside dry mode and applies the ignore-reboot flag to the
 * result. Any exception reaching Main is logged there and becomes a Failed exit code.
 */
using System;
using System.Threading;
using CommonUtils.OsCommandLine;
using CommonUtils.OsDebugLog;
using CommonUtils.OsFiles;
using CommonUtils.OsSystem;
using CommonUtils.OsSystem.PnP;
using CommonUtils.OsSystem.PnP.Context;
using CommonUtils.OsSystem.PnP.ReturnCodes;
using CommonUtils.Testing;
using BRIVIRIO.CmdParser;
using BRIVIRIO.CmdParser.Data;

namespace BRIVIRIO;

/// <summary>
///     Main program for PnP Installer "installer"
/// </summary>
/// <remarks>
///     This is the main class for this process.
///     It is designed to be instantiated and become so-called "main object",
///     from which initialization work, operations, etc are operated.
/// </remarks>
internal class Program
{
    private readonly IPnPInstaller m_pnpInstaller;
    private readonly PnPInstallerCommandData m_pnpInstallerCommandData;
    private readonly IFileSystem m_fileSystem;

    /// <summary>
    /// Milliseconds passed to Thread.Sleep after a device refresh.
    /// </summary>
    private const int PNP_DELAY = 1000;

    /// <summary>
    /// Wraps the injected file system, PnP device and OS system in a context for the PnPInstaller
    /// that performs the INF operations; the parsed command data is kept as it is.
    /// </summary>
    public Program(IFileSystem fileSystem, IPnPDevice pnpDevice, IOsSystem osSystem, PnPInstallerCommandData pnpInstallerCommandData)
    {
        var pnpInstallerContext = new PnPInstallerContext()
        {
            FileSystem = fileSystem,
            PnPDevice = pnpDevice,
            OsSystem = osSystem,
        };
        m_pnpInstaller = new PnPInstaller(pnpInstallerContext);
        m_pnpInstallerCommandData = pnpInstallerCommandData;
        m_fileSystem = pnpInstallerContext.FileSystem;
    }

    /// <summary>
    /// The result starts as Failed and is overwritten by the chosen mode's handler. Any other mode
    /// value throws, which Main reports as Failed. A refresh failure only logs a warning and leaves
    /// the returned code unchanged.
    /// </summary>
    public virtual PnPInstallerReturnCodes RunPnPInstaller()
    {
        Logger.Instance.Log(LogLevel.Verbose, nameof(RunPnPInstaller) + "()");
        PnPInstallerReturnCodes returnCode = PnPInstallerReturnCodes.Failed;

        if (m_pnpInstallerCommandData.InstallationMode == InstallationModes.Install || m_pnpInstallerCommandData.InstallationMode == InstallationModes.Repair)
        {
            returnCode = RunInstall();
        }
        else if (m_pnpInstallerCommandData.InstallationMode == InstallationModes.Uninstall)
        {
            returnCode = RunUninstall();
        }
        else
        {
            throw new ArgumentException($"Invalid installation mode: {m_pnpInstallerCommandData.InstallationMode}");
        }

        if (!m_pnpInstallerCommandData.DryMode)
        {
            // The refresh and the settle delay run only after Success or SuccessRestartRequired,
            // and never in dry mode.
            if (returnCode == PnPInstallerReturnCodes.Success || returnCode == PnPInstallerReturnCodes.SuccessRestartRequired)
            {
                if (m_pnpInstaller.RefreshDevices() != PnPInstallerReturnCodes.Success)
                {
                    Logger.Instance.Log(LogLevel.Warning, "Refresh devices failed");
                }

                // Delay to let things settle
                Thread.Sleep(PNP_DELAY);
            }
        }

        // Ignore-reboot is applied after the refresh, so it changes only the reported code:
        // SuccessRestartRequired becomes Success, and failures pass through unchanged.
        if (m_pnpInstallerCommandData.IgnoreReboot && returnCode == PnPInstallerReturnCodes.SuccessRestartRequired)
        {
            returnCode = PnPInstallerReturnCodes.Success;
        }

        Logger.Instance.Log(LogLevel.Info, $"Finished running {nameof(PnPInstaller)}");
        return returnCode;
    }

    /// <summary>
    /// With clean install, related INFs are uninstalled first. Any result other than Success or
    /// SuccessRestartRequired is returned at once, and the install is skipped. A restart request
    /// from either step survives: an uninstall returning SuccessRestartRequired plus an install
    /// returning Success gives SuccessRestartRequired. In dry mode neither installer call is made.
    /// </summary>
    private PnPInstallerReturnCodes RunInstall()
    {
        Logger.Instance.Log(LogLevel.Verbose, nameof(RunInstall) + "()");
        PnPInstallerReturnCodes returnCode = PnPInstallerReturnCodes.Failed;
        // Starts at Success so that, without a clean install, only the install result decides the
        // restart flag.
        PnPInstallerReturnCodes uninstallReturnCode = PnPInstallerReturnCodes.Success;

        if (m_pnpInstallerCommandData.CleanInstall && !m_pnpInstallerCommandData.DryMode)
        {
            uninstallReturnCode = m_pnpInstaller.UninstallRelatedInfs(m_pnpInstallerCommandData.InfFiles);
            if(uninstallReturnCode != PnPInstallerReturnCodes.Success && uninstallReturnCode != PnPInstallerReturnCodes.SuccessRestartRequired)
            {
                return uninstallReturnCode;
            }
        }

        if (!m_pnpInstallerCommandData.DryMode)
        {
            PnPInstallerReturnCodes installReturnCode = m_pnpInstaller.InstallInfs(m_pnpInstallerCommandData.InfFiles);
            if(installReturnCode != PnPInstallerReturnCodes.Success && installReturnCode != PnPInstallerReturnCodes.SuccessRestartRequired)
            {
                return installReturnCode;
            }

            if(uninstallReturnCode == PnPInstallerReturnCodes.SuccessRestartRequired || installReturnCode == PnPInstallerReturnCodes.SuccessRestartRequired)
            {
                returnCode = PnPInstallerReturnCodes.SuccessRestartRequired;
            }
            else
            {
                returnCode = PnPInstallerReturnCodes.Success;
            }
        }

        Logger.Instance.Log(LogLevel.Info, $"Finished running install");
        return returnCode;
    }

    /// <summary>
    /// Passes the installer's uninstall result straight through; dry mode skips the call.
    /// </summary>
    private PnPInstallerReturnCodes RunUninstall()
    {
        Logger.Instance.Log(LogLevel.Verbose, nameof(RunUninstall) + "()");

        PnPInstallerReturnCodes returnCode = PnPInstallerReturnCodes.Failed;
        if (!m_pnpInstallerCommandData.DryMode)
        {
            returnCode = m_pnpInstaller.UninstallInfs(m_pnpInstallerCommandData.InfFiles);
        }

        Logger.Instance.Log(LogLevel.Info, $"Finished running uninstall");
        return returnCode;
    }

    [ExcludeFromCodeCoverage]
    private static int Main(string[] args)
    {
        PnPInstallerReturnCodes returnCode;
        try
        {
            var commandLineParser = new CommandLineParser();
            var fileSystem = new FileSystem(new DirectoryInfoWrapper());
            var pnpInstallerCmdParser = new PnPInstallerCmdParser(commandLineParser,fileSystem);
            PnPInstallerCommandData pnpInstallerCommandData = pnpInstallerCmdParser.Parse(args);
            // Help is handled before LogPath is used, which matters because LogPath is left unset
            // when help is requested.
            if (pnpInstallerCommandData.ShowHelp)
            {
                commandLineParser.Help();
                return (int)PnPInstallerReturnCodes.Success;
            }


            ((Logger)Logger.Instance).LogFilePath = pnpInstallerCommandData.LogPath;
            Logger.Instance.Level = LogLevel.Debug;

            Logger.Instance.Log(LogLevel.Debug, "Main(" + string.Join(", ", args) + ")");
            Logger.Instance.Log(LogLevel.Debug, $"{nameof(pnpInstallerCommandData)}: {pnpInstallerCommandData}");

            IPnPDevice pnpDevice = new PnPDevice();
            IOsSystem osSystem = new OsSystem();
            var program = new Program(fileSystem, pnpDevice, osSystem, pnpInstallerCommandData);
            returnCode = program.RunPnPInstaller();
        }
        catch (Exception exception)
        {
            // Exceptions from parsing also land here, such as a missing required option, no
            // installation mode or a rejected registration, and this can happen before the log
            // file path has been assigned.
            Logger.Instance.Log(LogLevel.Error, exception);
            returnCode = PnPInstallerReturnCodes.Failed;
        }

        return (int)returnCode;
    }
}
