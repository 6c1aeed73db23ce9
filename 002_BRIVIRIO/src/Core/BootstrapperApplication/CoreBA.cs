using CommonUtils.OsExecute;
using CommonUtils.OsFiles;
using CommonUtils.OsFiles.XmlDocumentWrapper;
using CommonUtils.OsSystem;
using CommonUtils.OsSystem.EventWaitHandleWrapper;
using CommonUtils.OsSystem.MutexWrapper;
using CommonUtils.OsSystem.PnP;
using CommonUtils.OsSystem.ResetEventWrapper;
using CommonUtils.OsSystem.UWP;
using CommonUtils.OsSystem.Wpf;
using CommonUtils.Win32Api;
using CommonUtils.Wpf;
using CommonUtils.OsCommandLine;
using BRIVIRIO.Common.Config;
using BRIVIRIO.Common.Config.Data;
using BRIVIRIO.Common.CustomBAConfig.Data;
using BRIVIRIO.Common.CustomBAConfig.Data.Localization;
using BRIVIRIO.Core.BootstrapperApplication.Data;
using BRIVIRIO.Core.BurnVariables;
using BRIVIRIO.Core.BurnVariables.Context;
using BRIVIRIO.Core.CommandLine;
using BRIVIRIO.Core.Context;
using BRIVIRIO.Core.CustomBAConfig;
using BRIVIRIO.Core.CustomBAConfig.Data;
using BRIVIRIO.Core.InstallStages;
using BRIVIRIO.Core.Localization;
using BRIVIRIO.Core.Localization.Context;
using BRIVIRIO.Core.Localization.Data;
using BRIVIRIO.Core.ReturnCodes;
using BRIVIRIO.MVVM.Model;
using BRIVIRIO.MVVM.Model.Context;
using BRIVIRIO.MVVM.Model.Data;
using BRIVIRIO.MVVM.View;
using BRIVIRIO.MVVM.ViewModel;
using System;
using OsSystem = CommonUtils.OsSystem.OsSystem;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using WixToolset.BootstrapperApplicationApi;
using ILogger = CommonUtils.OsDebugLog.ILogger<CommonUtils.OsDebugLog.LogLevel>;
using Logger = CommonUtils.OsDebugLog.Logger;
using LogLevel = CommonUtils.OsDebugLog.LogLevel;
using System.IO;

namespace BRIVIRIO.Core.BootstrapperApplication;

/// <summary>
/// InstallDevKit Core CustomBA.
/// </summary>
public class CoreBA : WixToolset.BootstrapperApplicationApi.BootstrapperApplication, IInteractionService
{
    #region COMMAND LINE OPTIONS
    /// <summary>
    /// Gets the boot strapper engine.
    /// </summary>
    protected IEngine Engine { get; set; }


    /// <summary>
    /// Gets the boot strapper command.
    /// </summary>
    protected IBootstrapperCommand Command { get; set; }


    /// <summary>
    /// Gets a value indicating whether the bundle is the primary bundle.
    /// </summary>
    public bool IsPrimaryBundle { get; set; }
    #endregion

    #region Burn Variables
    /// <summary>
    /// Burn Variable Provider.
    /// </summary>
    protected IBurnVariableProvider _burnVariableProvider;
    #endregion

    #region Api/Services
    /// <summary>
    /// BA Command.
    /// </summary>
    protected ICoreBACommand _coreBACommand;
    #endregion

    #region Services and Static Utilities/Helpers
    /// <summary>
    /// CoreBA install stage for detection process.
    /// </summary>
    protected DetectStageBase _detectStage;


    /// <summary>
    /// CoreBA install stage for plan process.
    /// </summary>
    protected PlanStageBase _planStage;


    /// <summary>
    /// CoreBA install stage for cache process.
    /// </summary>
    protected CacheStage _cacheStage;


    /// <summary>
    /// CoreBA install stage for apply process.
    /// </summary>
    protected ApplyStage _applyStage;


    /// <summary>
    /// Wix Install Events for Bootstrapper Engine events.
    /// </summary>
    protected InstallEvents _installEvents;


    /// <summary>
    /// CoreBA Installer Model.
    /// </summary>
    protected IInstallerModel _installerModel;


    /// <summary>
    /// BA Data Parser.
    /// </summary>
    protected IBADataParser _baDataParser;


    /// <summary>
    /// Bundle Definition Parser.
    /// </summary>
    protected IBundleDefinitionParserBase _bundleDefinitionParser;


    /// <summary>
    /// Bundle Settings Parser.
    /// </summary>
    protected IBundleSettingsParserBase _bundleSettingsParser;


    /// <summary>
    /// File System Object.
    /// </summary>
    protected IFileSystem _fileSystem;


    /// <summary>
    /// Custom UWP AppInstaller Wrapper.
    /// </summary>
    protected IAppInstallerWrapper _appInstallerWrapper;


    /// <summary>
    /// Mutex Wrapper Provider.
    /// </summary>
    protected IMutexWrapperProvider _mutexWrapperProvider;


    /// <summary>
    /// Wix Mutex Wrapper.
    /// </summary>
    protected IMutexWrapper _installerMutexWrapper;


    /// <summary>
    /// WPF Window Wrapper Provider.
    /// </summary>
    protected IWpfWindowWrapperProvider _wpfWindowWrapperProvider;


    /// <summary>
    /// WPF Window Wrapper.
    /// </summary>
    protected IWpfWindowWrapper _installerWindowWrapper;


    /// <summary>
    /// XML Document Wrapper Provider.
    /// </summary>
    protected IXmlDocumentWrapperProvider _xmlDocumentWrapperProvider;


    /// <summary>
    /// LocalizationParser.
    /// </summary>
    protected ILocalizationParser _localizationParser;


    /// <summary>
    /// OsSystem.
    /// </summary>
    protected IOsSystem _osSystem;


    /// <summary>
    /// OsExecute.
    /// </summary>
    protected IOsExecute _osExecute;


    /// <summary>
    /// Wpf Wrapper.
    /// </summary>
    protected IWpfWrapper _wpfWrapper;


    /// <summary>
    /// PnP Wrapper.
    /// </summary>
    protected IPnPDevice _pnpDevice;


    /// <summary>
    /// Win32 API.
    /// </summary>
    protected IWin32ApiWrapper _win32ApiWrapper;


    /// <summary>
    /// Registry Key Wrapper Provider.
    /// </summary>
    protected CommonUtils.OsRegistry.IRegistryKeyWrapperProvider _registryKeyWrapperProvider;


    /// <summary>
    /// Event Wait Handle Wrapper Provider.
    /// </summary>
    protected IEventWaitHandleWrapperProvider _eventWaitHandleWrapperProvider;


    /// <summary>
    /// Event Wait Handle Wrapper.
    /// </summary>
    protected IEventWaitHandleWrapper _eventWaitHandleWrapper;
    #endregion

    #region Constants
    /// <summary>
    /// InstallDevKit Core Bootstrapper Application Lock name.
    /// Used for the system wide lock.
    /// </summary>
    private const string BRIVIRIO_CORE_BA_LOCK_NAME = "Global\\BRIVIRIO_CORE_BA_LOCK";


    /// <summary>
    /// InstallDevKit Core Bootstrapper Application Run Event name.
    /// Used for the system wide lock.
    /// </summary>
    private const string BRIVIRIO_CORE_BA_RUN_EVENT_NAME = "BRIVIRIO_CORE_BA_RUN_EVENT";


    /// <summary>
    /// Search flag restricting DLL loading to the System32 directory.
    /// </summary>
    private const uint LOAD_LIBRARY_SEARCH_SYSTEM32 = 0x00000800;


    #region File Path Constants
    /// <summary>
    /// Name of Bundle Definition XML file.
    /// </summary>
    private const string BUNDLE_DEFINITION_FILE = "BundleDefinition.xml";


    /// <summary>
    /// Path of Bundle Definition XML Schema file.
    /// </summary>
    private const string BUNDLE_DEFINITION_XML_SCHEMA_FILE = "Config\\Data\\Schema\\BundleDefinitionSchema.xsd";


    /// <summary>
    /// Path of Bundle Settings XML Schema file.
    /// </summary>
    private const string BUNDLE_SETTINGS_XML_SCHEMA_FILE = "Core\\CustomBAConfig\\Data\\Schema\\BundleSettingsSchema.xsd";
    

    /// <summary>
    /// Path of Localization XML Schema file.
    /// </summary>
    private const string LOCALIZATION_XML_SCHEMA_FILE = "Core\\Localization\\Data\\Schema\\LocalizationSchema.xsd";
    #endregion

    #region .NET Framework Constants
    private const string NET_FRAMEWORK_NDP_V4_FULL_REG_KEY = "SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full";
    private const string NET_FRAMEWORK_RELEASE_VALUE_NAME = "Release";
    private const int NET_FRAMEWORK_48_RELEASE = 528040;
    #endregion
    #endregion

    #region Variables
    /// <summary>
    /// WPF UI Dispatcher.
    /// </summary>
    private Dispatcher _uiDispatcher;


    /// <summary>
    /// WPF UI Thread.
    /// </summary>
    private Thread _uiThread;


    /// <summary>
    /// Event for when the UI thread has started.
    /// </summary>
    private ManualResetEventWrapper _uiThreadStartedEventWrapper;


    /// <summary>
    /// Event for manual reset for the final end of the bootstrapper application.
    /// </summary>
    private ManualResetEventWrapper _baManualResetEventWrapper;


    /// <summary>
    /// Event for manual reset for managing cancel attempts during exit.
    /// </summary>
    private ManualResetEventWrapper _cancelManualResetEventWrapper;


    /// <summary>
    /// Path of Bundle Settings XML Schema file.
    /// </summary>
    protected string _bundleSettingsSchemaFilePath;
    #endregion

    #region BA Interface Member Variables
    /// <inheritdoc />
    public nint WindowHandle => _installerWindowWrapper.WindowHandle;
    #endregion



    #region Constructors
    /// <summary>
    /// Constructs the CoreBA.
    /// </summary>
    public CoreBA() : base() { }
    #endregion



    #region Public Methods
    /// <summary>
    /// Attempts to acquire lock on UI application.
    /// This prevents duplicate CoreBA UI application processes system wide.
    /// </summary>
    /// <returns>True if successfully acquired lock.</returns>
    public bool AcquireBAMutex(int numOfAttempts = 2, int delayBetweenAttempts = 2000)
    {
        Logger.Instance.Log(LogLevel.Verbose, $"{nameof(AcquireBAMutex)}({ numOfAttempts}, { delayBetweenAttempts})");

        bool hasHandle = false;
        // Opens the named Global mutex without taking initial ownership; ownership comes only from
        // a successful WaitOne.
        _installerMutexWrapper = _mutexWrapperProvider.GetMutexWrapper(false, BRIVIRIO_CORE_BA_LOCK_NAME);

        for (int i = 0; i < numOfAttempts; i++)
        {
            try
            {
                // WaitOne(0) polls without blocking. An exception on one attempt is logged and
                // counted as a failed attempt, not as a fatal error.
                hasHandle = _installerMutexWrapper.WaitOne(0).Value;
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogLevel.Error, $"Exception on lock attempt #{i + 1}: {ex}");
            }
            if (hasHandle)
            {
                break;
            }
            // Also sleeps after the last failed attempt, so two failures cost about four seconds
            // in total.
            Thread.Sleep(delayBetweenAttempts);
        }

        return hasHandle;
    }


    /// <summary>
    /// Releases CoreBA UI application lock.
    /// </summary>
    public void ReleaseBAMutex()
    {
        Logger.Instance.Log(LogLevel.Verbose, $"{nameof(ReleaseBAMutex)}()");
        try
        {
            // Called only when the mutex was acquired; a release failure is logged and ignored so
            // shutdown can go on.
            _installerMutexWrapper.ReleaseMutex();
        }
        catch (Exception ex)
        {
            Logger.Instance.Log(LogLevel.Error, $"Exception when trying to release BA mutex: {ex}");
        }
    }


    /// <summary>
    /// Closes the installer.
    /// </summary>
    public void CloseInstaller()
    {
        Logger.Instance.Log(LogLevel.Verbose, $"{nameof(CloseInstaller)}()");

        // The UI is closed first so the dispatcher stops before Run is released to shut down.
        CloseUIThread();
        CloseBAThread();
    }


    /// <summary>
    /// Shuts down BootstrapperApplication thread.
    /// </summary>
    public void CloseBAThread()
    {
        // Releases the final wait in Run so the engine thread can continue to shutdown.
        _baManualResetEventWrapper.Set();
    }


    /// <summary>
    /// Shuts down UI thread.
    /// </summary>
    public void CloseUIThread()
    {
        // The dispatcher is cleared after shutdown, so later RunOnUIThread calls become no-ops
        // instead of posting to a stopped dispatcher. Calling this twice is harmless.
        _uiDispatcher?.InvokeShutdown();
        _uiDispatcher = null;
    }


    /// <summary>
    /// Attaches the specified action to the UI dispatcher.
    /// </summary>
    /// <param name="action">Action to perform on the other thread.</param>
    public void RunOnUIThread(Action action) => _uiDispatcher?.Invoke(action);


    /// <summary>
    /// Shows the installer window.
    /// </summary>
    public void ShowInstallerWindow()
    {
        Logger.Instance.Log(LogLevel.Verbose, $"{nameof(ShowInstallerWindow)}()");
        RunOnUIThread(() => _installerWindowWrapper.Show(false));
    }


    /// <summary>
    /// Resets the manual reset event indicating that cancel has been clicked.
    /// </summary>
    public void CancelClicked()
    {
        // Cancel uses inverted signaling: Reset blocks WaitForCancelInteraction until
        // CancelPopupClosed calls Set. The event starts signaled, so waiting with no cancel
        // pending returns at once.
        _cancelManualResetEventWrapper.Reset();
    }


    /// <summary>
    /// Sets the manual reset event indicating that the cancel popup has been closed.
    /// </summary>
    public void CancelPopupClosed()
    {
        _cancelManualResetEventWrapper.Set();
    }


    /// <summary>
    /// Waits for the manual reset event indicating that the user has attempted to ask for exiting installation.
    /// </summary>
    public void WaitForCancelInteraction()
    {
        // Blocks the calling thread while a cancel popup is open.
        _cancelManualResetEventWrapper.WaitOne();
    }
    #endregion



    #region virtual initialization methods
    /// <summary>
    /// Sets up the class before any core functionality is executed.
    /// </summary>
    /// <param name="args">Event args used to run OnStartup.</param>
    protected override void OnCreate(CreateEventArgs args)
    {
        base.OnCreate(args);

        // Boot strapper Engine and command line.
        Command = args.Command;
        Engine  = engine;

        // Logs
        BALogger.Instance.Init(Engine);
        Logger.Init(BALogger.Instance);
        Logger.Instance.Level = LogLevel.Verbose;

        // Since remote payloads are not supported, we can always add bundle to ARP.
        IsPrimaryBundle = true;

        // Important essential services utilized by important CoreBA components.
        var fileSystem = new FileSystem(new DirectoryInfoWrapper());
        var zipFileWrapper = new ZipFileWrapper();
        var mutexWrapperProvider = new MutexWrapperProvider();
        var xmlDocumentWrapperProvider = new XmlDocumentWrapperProvider();
        var baDataParser = new BADataParser(xmlDocumentWrapperProvider);
        var bundleDefinitionParser = new BundleDefinitionParser(xmlDocumentWrapperProvider);
        var bundleSettingsParser = new BundleSettingsParser(xmlDocumentWrapperProvider);
        var localizationParser = new LocalizationParser(xmlDocumentWrapperProvider, Command.BootstrapperWorkingFolder);
        var osSystem = new OsSystem();
        var osExecute = new OsExecute();
        var wpfWrapper = new WpfWrapper();
        var pnpDevice = new PnPDevice();
        var win32ApiWrapper = new Win32ApiWrapper();
        var registryKeyWrapperProvider = new CommonUtils.OsRegistry.RegistryKeyWrapperProvider();
        var wpfWindowWrapperProvider = new WpfWindowWrapperProvider(win32ApiWrapper);
        var eventWaitHandleWrapperProvider = new EventWaitHandleWrapperProvider();
        var coreBACommand = new BRIVIRIO.Core.CommandLine.CoreBACommand(new CommonUtils.OsCommandLine.CommandLineParser());
        // The UI started event begins signaled and is reset in StartUIThread; the BA event begins
        // unsignaled so Run waits for it; the cancel event begins signaled so an unused cancel
        // wait returns at once.
        var uiThreadStartedEventWrapper = new ManualResetEventWrapper(true);
        var baManualResetEventWrapper = new ManualResetEventWrapper(false);
        var cancelManualResetEventWrapper = new ManualResetEventWrapper(true);
        var burnVariableProvider = new BurnVariableProvider(new BurnVariableProviderContext()
        {
            Engine = engine,
            FileSystem = fileSystem,
            BootstrapperCommand = Command
        });
        var appInstallerWrapper = new AppInstallerWrapper(new CommonUtils.OsSystem.UWP.Data.AppInstallerWrapperContext()
        {
            Logger = Logger.Instance,
            OsExecute = osExecute,
            ZipFileWrapper = zipFileWrapper,
            XmlDocumentWrapperProvider = xmlDocumentWrapperProvider
        });

        // Context for CoreBA
        var coreBAContext = new CoreBAContext()
        {
            // Services
            FileSystem = fileSystem,
            AppInstallerWrapper = appInstallerWrapper,

            // Utilities
            BADataParser = baDataParser,
            BundleDefinitionParser = bundleDefinitionParser,
            BundleSettingsParser = bundleSettingsParser,
            LocalizationParser = localizationParser,
            BurnVariableProvider = burnVariableProvider,
            XmlDocumentWrapperProvider = xmlDocumentWrapperProvider,
            OsSystem = osSystem,
            OsExecute = osExecute,
            WpfWrapper = wpfWrapper,
            WpfWindowWrapperProvider = wpfWindowWrapperProvider,
            PnPDevice = pnpDevice,
            MutexWrapperProvider = mutexWrapperProvider,
            Win32ApiWrapper = win32ApiWrapper,
            RegistryKeyWrapperProvider = registryKeyWrapperProvider,
            EventWaitHandleWrapperProvider = eventWaitHandleWrapperProvider,
            CoreBACommand = coreBACommand,
            UIThreadStartedEventWrapper = uiThreadStartedEventWrapper,
            BAManualResetEventWrapper = baManualResetEventWrapper,
            CancelManualResetEventWrapper = cancelManualResetEventWrapper
        };

        // Init all the bootstrapper interface members.
        InitializeBAInterfaces(coreBAContext);

        // File paths
        _bundleSettingsSchemaFilePath = Path.Combine(Command.BootstrapperWorkingFolder, BUNDLE_SETTINGS_XML_SCHEMA_FILE);
    }


    /// <summary>
    /// Initialize all BA interface members required to start the execution of the BA OnStartup.
    /// </summary>
    protected virtual void InitializeBAInterfaces(CoreBAContext coreBAContext)
    {
        Logger.Instance.Log(LogLevel.Debug, "Initializing BA interfaces...");

        _fileSystem = coreBAContext.FileSystem;
        _appInstallerWrapper = coreBAContext.AppInstallerWrapper;
        _mutexWrapperProvider = coreBAContext.MutexWrapperProvider;
        _baDataParser = coreBAContext.BADataParser;
        _bundleDefinitionParser = coreBAContext.BundleDefinitionParser;
        _bundleSettingsParser = coreBAContext.BundleSettingsParser;
        _burnVariableProvider = coreBAContext.BurnVariableProvider;
        _localizationParser = coreBAContext.LocalizationParser;
        _xmlDocumentWrapperProvider = coreBAContext.XmlDocumentWrapperProvider;
        _osSystem = coreBAContext.OsSystem;
        _osExecute = coreBAContext.OsExecute;
        _wpfWrapper = coreBAContext.WpfWrapper;
        _wpfWindowWrapperProvider = coreBAContext.WpfWindowWrapperProvider;
        _pnpDevice = coreBAContext.PnPDevice;
        _win32ApiWrapper = coreBAContext.Win32ApiWrapper;
        _registryKeyWrapperProvider = coreBAContext.RegistryKeyWrapperProvider;
        _eventWaitHandleWrapperProvider = coreBAContext.EventWaitHandleWrapperProvider;
        _coreBACommand = coreBAContext.CoreBACommand;
        _uiThreadStartedEventWrapper = coreBAContext.UIThreadStartedEventWrapper;
        _baManualResetEventWrapper = coreBAContext.BAManualResetEventWrapper;
        _cancelManualResetEventWrapper = coreBAContext.CancelManualResetEventWrapper;

        Logger.Instance.Log(LogLevel.Debug, "Finished initializing BA interfaces");
    }


    /// <summary>
    /// Initializes the installer model.
    /// </summary>
    /// <param name="installDataContext">Install data context.</param>
    protected virtual void InitializeInstallerModel(InstallDataContext installDataContext)
    {
        Logger.Instance.Log(LogLevel.Debug, "Initializing CoreBA installer model...");

        var bundleContext = new BundleContext()
        {
            Version = _burnVariableProvider.WixBundleVersion,
            BABundle = installDataContext.Bundle,
            BundleDefinition = installDataContext.BundleDefinition,
            BundleSettings = installDataContext.BundleSettings,
            BurnVariableProvider = _burnVariableProvider,
            LocalizationProvider = installDataContext.LocalizationProvider,
            FileSystem = _fileSystem
        };

        var bundle = new Bundle();
        bundle.InitializeBundleData(bundleContext);

        var installerModelContext = new InstallerModelContext()
        {
            InstallDataContext = installDataContext,
            InteractionService = this,
            Engine = Engine,
            BootstrapperCommand = Command,
            BurnVariableProvider = _burnVariableProvider,
            FileSystem = _fileSystem,
            Bundle = bundle,
            OsExecute = _osExecute
        };

        _installerModel = new InstallerModel(installerModelContext);

        Logger.Instance.Log(LogLevel.Debug, "Finished initializing CoreBA installer model");
    }


    /// <summary>
    /// Initializes the installer stages of the CoreBA install process.
    /// </summary>
    /// <param name="installStageContext">Install stage context.</param>
    protected virtual void InitializeInstallStages(InstallStageContext installStageContext)
    {
        Logger.Instance.Log(LogLevel.Debug, "Initializing install stages...");
        _detectStage = new DetectStage(installStageContext);
        _planStage = new PlanStage(installStageContext);
        _cacheStage = new CacheStage(installStageContext);
        _applyStage = new ApplyStage(installStageContext);
        Logger.Instance.Log(LogLevel.Debug, "Finished initializing install stages");
    }


    /// <summary>
    /// Initializes the installer events which perform handling of Bootstrapper events.
    /// </summary>
    /// <param name="installEventsContext">Install events context.</param>
    protected virtual void InitializeInstallEvents(InstallEventsContext installEventsContext)
    {
        Logger.Instance.Log(LogLevel.Debug, "Initializing install stages...");
        _installEvents = new InstallEvents(installEventsContext);
        Logger.Instance.Log(LogLevel.Debug, "Finished initializing install stages");
    }


    /// <summary>
    /// Generates the install window view model.
    /// </summary>
    /// <returns>Install window view model.</returns>
    protected virtual IInstallWindowViewModel GenerateInstallWindowViewModel()
    {
        var installerWindowContext = new InstallerWindowContext()
        {
            InstallerModel = _installerModel
        };

        var installerWindowViewModel = new InstallWindowViewModel();
        installerWindowViewModel.Init(installerWindowContext);

        return installerWindowViewModel;
    }


    /// <summary>
    /// Initializes the CoreBA UI window.
    /// </summary>
    protected virtual void InitializeUIWindow()
    {
        Logger.Instance.Log(LogLevel.Debug, "Initializing CoreBA UI window...");

        var installerWindow = new InstallerWindow(GenerateInstallWindowViewModel());
        _installerWindowWrapper = _wpfWindowWrapperProvider.GetWpfWindowWrapper(installerWindow);

        Logger.Instance.Log(LogLevel.Debug, "Finished initializing CoreBA UI window");
    }
    #endregion



    #region virtual event methods
    /// <summary>
    /// Handles the Shutdown event of the Bootstrapper Engine.
    /// </summary>
    /// <param name="args">Arguments for the shutdown event.</param>
    protected override void OnShutdown(ShutdownEventArgs args)
    {
        Logger.Instance.Log(LogLevel.Verbose, $"OnShutdown(): Action = {args.Action} | HResult = {args.HResult}");
        base.OnShutdown(args);
    }


    /// <summary>
    /// Handles the Startup event of the Bootstrapper Engine.
    /// </summary>
    /// <param name="args">Arguments for the startup event.</param>
    protected override void OnStartup(StartupEventArgs args)
    {
        AppDomain.CurrentDomain.UnhandledException += UnhandledException;

        // Sets the level again here, since OnStartup can run apart from OnCreate's setup.
        Logger.Instance.Level = LogLevel.Verbose;
        Logger.Instance.Log(LogLevel.Verbose, $"OnStartup(): HResult = {args.HResult}");

        base.OnStartup(args);
    }
    #endregion



    #region data 
    /// <summary>
    /// Parses Install data configuration files.
    /// </summary>
    /// <returns>Install data context.</returns>
    protected virtual InstallDataContext ParseInstallDataConfigurationFiles()
    {
        Logger.Instance.Log(LogLevel.Debug, "Parsing install data configuration files...");

        BABundle bundle = null;
        BundleDefinitionBase bundleDefinition = null;
        BundleSettings bundleSettings = null;
        ILocalizationProvider localizationProvider = null;

        // Use task to parse BundleApplicationData and BundleDefinition XML with schema validation.
        Task<TaskReturnCode> baDataTask = Task.Run(() =>
        {
            try
            {
                bundle = _baDataParser.Parse(Command.BootstrapperApplicationDataPath);
                return TaskReturnCode.Success;
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogLevel.Error, $"Failed to parse BootstrapperApplicationData XML: {ex}");
                return TaskReturnCode.Error;
            }
        });
        Task<TaskReturnCode> bundleDefinitionTask = Task.Run(() =>
        {
            try
            {
                string bundleDefinitionFilePath = Path.Combine(Command.BootstrapperWorkingFolder, BUNDLE_DEFINITION_FILE);
                string bundleDefinitionSchemaFilePath = Path.Combine(Command.BootstrapperWorkingFolder, BUNDLE_DEFINITION_XML_SCHEMA_FILE);
                // Localization depends on the parsed bundle definition, so it is built inside the
                // same task.
                bundleDefinition = _bundleDefinitionParser.Parse(bundleDefinitionFilePath, bundleDefinitionSchemaFilePath);

                LocalizationData localizationData = GetLocalizationData(bundleDefinition);
                var localizationProviderContext = new LocalizationProviderContext()
                {
                    LocalizationData = localizationData
                };
                localizationProvider = new LocalizationProvider(localizationProviderContext);

                return TaskReturnCode.Success;
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogLevel.Error, $"Failed to parse BundleDefinition XML: {ex}");
                return TaskReturnCode.Error;
            }
        });

        // Both tasks must finish before bundleDefinition is read below, since the settings step
        // uses its package list.
        Task.WaitAll(baDataTask, bundleDefinitionTask);

        // Parse Bundle Settings.
        if (_burnVariableProvider.UseBundleSettings)
        {
            var msiPackageIds = new List<string>();
            // Only MSI package ids go to the settings parser.
            foreach (BDPackage package in bundleDefinition.Packages.Values)
            {
                if (package is BDMsiPackage)
                {
                    msiPackageIds.Add(package.Id);
                }
            }

            // setup.xml is read from the startup directory, not the working folder, while its
            // schema comes from the working folder.
            string bundleSettingsFilePath = Path.Combine(_burnVariableProvider.StartupDir, @"setup.xml");
            bundleSettings = _bundleSettingsParser.Parse(bundleSettingsFilePath, _bundleSettingsSchemaFilePath, msiPackageIds);
        }

        // This task should have an error if there was an issue parsing XML or validating schema.
        if (baDataTask.Result != TaskReturnCode.Success)
        {
            throw new TaskSchedulerException("baDataTask failed");
        }
        if (bundleDefinitionTask.Result != TaskReturnCode.Success)
        {
            throw new TaskSchedulerException("bundleDefinitionTask failed");
        }

        var installDataContext = new InstallDataContext
        {
            Bundle = bundle,
            BundleDefinition = bundleDefinition,
            BundleSettings = bundleSettings,
            LocalizationProvider = localizationProvider
        };

        Logger.Instance.Log(LogLevel.Debug, "Finished initializing install data configuration files");

        return installDataContext;
    }


    /// <summary>
    /// Gets the localization data required to displaying appropriate localized CoreBA UI.
    /// </summary>
    /// <param name="bundleDefinition">Bundle definition data.</param>
    /// <returns>Localized UI data.</returns>
    private LocalizationData GetLocalizationData(BundleDefinitionBase bundleDefinition)
    {
        Logger.Instance.Log(LogLevel.Debug, "Getting localization data...");

        string selectedCultureId;
        if (string.IsNullOrEmpty(_coreBACommand.CultureId))
        {
            selectedCultureId = CultureInfo.CurrentUICulture.Name;
        }
        else
        {
            selectedCultureId = _coreBACommand.CultureId;
        }

        // Setting to lower culture has nothing to do with CoreBA command line culture as command is case insensitive but becomes case sensitive if we don't set to lower.
        selectedCultureId = selectedCultureId.ToLower();

        // Get culture ID and localization XML file.
        string cultureId;
        string xmlFile;
        if (bundleDefinition.LocalizationInfo.Locales.ContainsKey(selectedCultureId))
        {
            LocaleInfo locale = bundleDefinition.LocalizationInfo.Locales[selectedCultureId];
            cultureId = locale.Id;
            xmlFile = locale.XmlFile;
        }
        // If no culture ID match, then use the culture with no region. For example in xy-ZW culture, xy is language and ZW is region where xy-ZW is the ISO culture ID format.
        else
        {
            // Fallback on language alone: with xy-ZW, every locale whose id starts with xy
            // matches, and the one marked primary is chosen. First throws when no match is marked
            // primary.
            string[] culturePair = selectedCultureId.Split('-');

            var localeExceptRegion = bundleDefinition.LocalizationInfo.Locales.Where(x => x.Value.Id.Split('-')[0] == culturePair[0]).ToList();
            if (localeExceptRegion.Count() == 0)
            {
                // With no language match the bundle default culture is used; its id must exist in
                // Locales or the lookup below throws.
                cultureId = bundleDefinition.LocalizationInfo.DefaultCultureId;

                Logger.Instance.Log(LogLevel.Verbose, "Using default culture ID: " + cultureId);
            }
            else
            {
                cultureId = localeExceptRegion.First(x => x.Value.IsPrimary).Value.Id;
            }

            xmlFile = bundleDefinition.LocalizationInfo.Locales[cultureId].XmlFile;
        }
        
        // Set paths.
        string localizationXmlSchemaPath = Path.Combine(Command.BootstrapperWorkingFolder, LOCALIZATION_XML_SCHEMA_FILE);
        string extendedLocalizationXmlPath = Path.Combine(Command.BootstrapperWorkingFolder, xmlFile);

        string licenseFilePath = null;
        if (bundleDefinition.LocalizationInfo.Licenses != null)
        {
            if (bundleDefinition.LocalizationInfo.Licenses.ContainsKey(cultureId))
            {
                licenseFilePath = Path.Combine(Command.BootstrapperWorkingFolder, bundleDefinition.LocalizationInfo.Licenses[cultureId].RtfFile);
            }
            else
            {
                // A missing license for the culture falls back to the default culture license;
                // that entry must exist when Licenses is present. A null Licenses leaves the
                // license path null.
                licenseFilePath = Path.Combine(Command.BootstrapperWorkingFolder, bundleDefinition.LocalizationInfo.Licenses[bundleDefinition.LocalizationInfo.DefaultCultureId].RtfFile);
            }
        }
        
        var localizationParserContext = new LocalizationParserContext()
        {
            CultureId = cultureId,
            ExtendedLocalizationXmlPath = extendedLocalizationXmlPath,
            LocalizationSchemaPath = localizationXmlSchemaPath,
            LicenseFilePath = licenseFilePath
        };
        LocalizationData localizationData = _localizationParser.Parse(localizationParserContext);

        Logger.Instance.Log(LogLevel.Debug, "Finished getting localization data");

        return localizationData;
    }
    #endregion



    #region Run methods
    /// <summary>
    /// Executes core logic of overall CoreBA application.
    /// </summary>
    protected override void Run()
    {
        bool isCmdSuccess = true;
        bool acquiredMutex = false;
        try
        {
            Logger.Instance.Log(LogLevel.Verbose, nameof(Run) + "()");

            // Exits with 109 before touching any other service, so a missing framework never
            // reaches the UI code.
            if (!IsNetFramework48OrHigherInstalled())
            {
                Logger.Instance.Log(LogLevel.Error, ".NET Framework 4.8 is not installed; exiting with a non-zero code so the prerequisite bootstrapper application can install it.");
                Environment.Exit((int)BAReturnCode.NetFrameworkPrerequisiteMissing);
            }

            // Restricts DLL search to System32 for the rest of the process; any failure to do so
            // aborts the run through the outer catch.
            bool setDllDirectories = _win32ApiWrapper.SetDefaultDllDirectories(LOAD_LIBRARY_SEARCH_SYSTEM32);

            if (!setDllDirectories)
            {
                throw new Exception($"Failed to set default DLL directories, error code: {setDllDirectories}");
            }

            // Parse bootstrapper command line, merge it, and initialize all central utilities.
            IMbaCommand command = Command.ParseCommandLine();
            try
            {
                _coreBACommand.ParseCommandLine(command.UnknownCommandLineArgs);
            }
            catch (Exception ex)
            {
                Logger.Instance.Log(LogLevel.Error, $"Exception caught: {ex}");

                isCmdSuccess = false;
            }
            Logger.Instance.Log(LogLevel.Verbose, $"{nameof(CoreBA)} version: {_coreBACommand.AssemblyVersion}");

            // Override any burn variables on start up. This may need to be updated per bundle in the future
            // because we don't want to use the command line mechanism for everything. Perhaps have a configuration
            // line in the bundle definition XML file is a better option.
            if (command.Variables.Length > 0)
            {
                _burnVariableProvider.OverrideBurnVariables(command.Variables);
            }

            // Parse install data configuration.
            InstallDataContext installDataContext = ParseInstallDataConfigurationFiles();

            // Init all CoreBA UI and configuration members.
            InitializeInstallerModel(installDataContext);
            

            // Switch to uninstall when requested on the command line.
            if (_coreBACommand.Uninstall)
            {
                _installerModel.LaunchAction = LaunchAction.Uninstall;
            }

            // If this is the first bundle instance to launch, then we set up the lock.
            if (Command.Relation == RelationType.None)
            {
                // Two attempts two seconds apart; failing both still continues to show the UI with
                // the already-running return code instead of exiting.
                acquiredMutex = AcquireBAMutex(2, 2000);
                if (!acquiredMutex)
                {
                    // The run goes on after a lock failure so the UI can report the code; only a
                    // held mutex is released later.
                    _installerModel.ReturnCode = BAReturnCode.InstallerAlreadyRunning;
                }
            }

            // Create a UI thread to run UI.
            InitializeUIThread();
            // Depends on InitializeUIThread having finished creating the window wrapper; swapping
            // these two steps would hand the model a null wrapper.
            _installerModel.InstallerWindowWrapper = _installerWindowWrapper;

            // Initialize install stage handlers.
            var installStageContext = new InstallStageContext()
            {
                InteractionService = this,
                Engine = Engine,
                InstallerModel = _installerModel,
                BurnVariableProvider = _burnVariableProvider,
                BootstrapperCommand = Command,
                CoreBACommand = _coreBACommand,
                OsSystem = _osSystem,
                WpfWrapper = _wpfWrapper,
                PnPDevice = _pnpDevice,
                FileSystem = _fileSystem,
                AppInstallerWrapper = _appInstallerWrapper,
                Win32ApiWrapper = _win32ApiWrapper,
                MutexWrapperProvider = _mutexWrapperProvider
            };
            InitializeInstallStages(installStageContext);

            // Init all install events.
            var installEventsContext = new InstallEventsContext()
            {
                InteractionService = this,
                Engine = Engine,
                InstallerModel = _installerModel,
                BurnVariableProvider = _burnVariableProvider
            };
            InitializeInstallEvents(installEventsContext);

            // Add your Bootstrapper Engine handlers here to override if needed.
            InitializeHandlers();

            // A command line parse failure does not stop the run; it only sets the return code
            // once the model exists, after any earlier code set for an already-running instance.
            if (!isCmdSuccess)
            {
                _installerModel.ReturnCode = BAReturnCode.CMDError;
            }


            // Start Detection, which will eventually go through the rest of the stages.
            _installerModel.RunDetectStage();

            // Send out an event to let the unlock application know to run.
            TriggerRunEvent();

            // Need to wait until the window finishes before closing the Burn application.
            _uiThread?.Join();
            // The event starts unsignaled, so Run stays here until CloseInstaller or CloseBAThread
            // is called.
            _baManualResetEventWrapper.WaitOne();

            // Release Mutex if it was acquired
            if (acquiredMutex)
            {
                // Released on the engine thread that acquired it, because mutex ownership belongs
                // to that thread.
                ReleaseBAMutex();
            }

            // Close Burn application.
            ShutdownHandler((int)_installerModel.ReturnCode);
        }
        catch (Exception ex)
        {
            try
            {
                Logger.Instance.Log(LogLevel.Error, $"Exception caught: {ex}");

                // Any failure in Run ends the engine with 1607. The inner catch swallows errors
                // raised while logging or shutting down, because nothing remains to report them
                // to.
                ShutdownHandler((int)BAReturnCode.BAError);
            }
            catch { }
        }
    }


    /// <summary>
    /// Initializes the UI thread for displaying UI.
    /// </summary>
    protected virtual void InitializeUIThread()
    {
        Logger.Instance.Log(LogLevel.Debug, "Initializing UI thread...");
        StartUIThread();
        // InitializeUIWindow must run on the UI thread because the WPF window has affinity to the
        // thread that creates it. Invoke is synchronous, so the window wrapper is set when this
        // returns.
        RunOnUIThread(() => InitializeUIWindow());
        
        Logger.Instance.Log(LogLevel.Debug, "Finished initializing UI thread");
    }


    /// <summary>
    /// Triggers system wide event for the unlock application for it to run.
    /// </summary>
    private void TriggerRunEvent()
    {
        // Auto-reset named event, so one waiter is released per Set.
        _eventWaitHandleWrapper = _eventWaitHandleWrapperProvider.GetEventWaitHandleWrapper(false, EventResetMode.AutoReset, BRIVIRIO_CORE_BA_RUN_EVENT_NAME);
        _eventWaitHandleWrapper.Set();
    }


    /// <summary>
    /// Registers Bootstrapper Engine event handlers.
    /// </summary>
    private void InitializeHandlers()
    {
        Logger.Instance.Log(LogLevel.Debug, "Initializing handlers for Wix engine events...");

        // Core Events
        Startup    += _installEvents.Startup;
        Shutdown   += _installEvents.Shutdown;
        Error      += _installEvents.Error;


        // Detection
        DetectBegin += _detectStage.DetectBegin;
        DetectForwardCompatibleBundle += _detectStage.DetectForwardCompatibleBundle;
        DetectUpdateBegin += _detectStage.DetectUpdateBegin;
        DetectUpdate += _detectStage.DetectUpdate;
        DetectUpdateComplete += _detectStage.DetectUpdateComplete;
        DetectRelatedBundle += _detectStage.DetectRelatedBundle;
        DetectPackageBegin += _detectStage.DetectPackageBegin;
        DetectCompatibleMsiPackage += _detectStage.DetectCompatibleMsiPackage;
        DetectRelatedMsiPackage += _detectStage.DetectRelatedMsiPackage;
        DetectPatchTarget += _detectStage.DetectPatchTarget;
        DetectMsiFeature += _detectStage.DetectMsiFeature;
        DetectPackageComplete += _detectStage.DetectPackageComplete;
        DetectRelatedBundlePackage += _detectStage.DetectRelatedBundlePackage;
        DetectComplete += _detectStage.DetectComplete;


        // Plan
        PlanBegin += _planStage.PlanBegin;
        PlanRelatedBundle += _planStage.PlanRelatedBundle;
        PlanRelatedBundleType += _planStage.PlanRelatedBundleType;
        PlanRollbackBoundary += _planStage.PlanRollbackBoundary;
        PlanPackageBegin += _planStage.PlanPackageBegin;
        PlanCompatibleMsiPackageBegin += _planStage.PlanCompatibleMsiPackageBegin;
        PlanCompatibleMsiPackageComplete += _planStage.PlanCompatibleMsiPackageComplete;
        PlanPatchTarget += _planStage.PlanPatchTarget;
        PlanMsiFeature += _planStage.PlanMsiFeature;
        PlanMsiPackage += _planStage.PlanMsiPackage;
        PlanPackageComplete += _planStage.PlanPackageComplete;
        PlannedCompatiblePackage += _planStage.PlannedCompatiblePackage;
        PlannedPackage += _planStage.PlannedPackage;
        PlanForwardCompatibleBundle += _planStage.PlanForwardCompatibleBundle;
        PlanRestoreRelatedBundle += _planStage.PlanRestoreRelatedBundle;
        PlanComplete += _planStage.PlanComplete;


        // Cache
        CacheBegin += _cacheStage.CacheBegin;
        CachePackageBegin += _cacheStage.CachePackageBegin;
        CacheAcquireBegin += _cacheStage.CacheAcquireBegin;
        CacheAcquireProgress += _cacheStage.CacheAcquireProgress;
        CacheAcquireResolving += _cacheStage.CacheAcquireResolving;
        CacheAcquireComplete += _cacheStage.CacheAcquireComplete;
        CacheVerifyBegin += _cacheStage.CacheVerifyBegin;
        CacheVerifyProgress += _cacheStage.CacheVerifyProgress;
        CacheVerifyComplete += _cacheStage.CacheVerifyComplete;
        CachePackageComplete += _cacheStage.CachePackageComplete;
        CacheContainerOrPayloadVerifyBegin += _cacheStage.CacheContainerOrPayloadVerifyBegin;
        CacheContainerOrPayloadVerifyProgress += _cacheStage.CacheContainerOrPayloadVerifyProgress;
        CacheContainerOrPayloadVerifyComplete += _cacheStage.CacheContainerOrPayloadVerifyComplete;
        CachePayloadExtractBegin += _cacheStage.CachePayloadExtractBegin;
        CachePayloadExtractProgress += _cacheStage.CachePayloadExtractProgress;
        CachePayloadExtractComplete += _cacheStage.CachePayloadExtractComplete;
        CachePackageNonVitalValidationFailure += _cacheStage.CachePackageNonVitalValidationFailure;
        CacheComplete += _cacheStage.CacheComplete;


        // Apply
        RegisterBegin += _applyStage.RegisterBegin;
        RegisterComplete += _applyStage.RegisterComplete;
        UnregisterBegin += _applyStage.UnregisterBegin;
        UnregisterComplete += _applyStage.UnregisterComplete;
        ElevateBegin += _applyStage.ElevateBegin;
        ElevateComplete += _applyStage.ElevateComplete;
        Progress += _applyStage.Progress;
        ApplyBegin += _applyStage.ApplyBegin;
        ExecuteBegin += _applyStage.ExecuteBegin;
        ExecutePackageBegin += _applyStage.ExecutePackageBegin;
        ExecutePatchTarget += _applyStage.ExecutePatchTarget;
        ExecuteMsiMessage += _applyStage.ExecuteMsiMessage;
        ExecuteFilesInUse += _applyStage.ExecuteFilesInUse;
        ExecuteProgress += _applyStage.ExecuteProgress;
        LaunchApprovedExeBegin += _applyStage.LaunchApprovedExeBegin;
        LaunchApprovedExeComplete += _applyStage.LaunchApprovedExeComplete;
        BeginMsiTransactionBegin += _applyStage.BeginMsiTransactionBegin;
        BeginMsiTransactionComplete += _applyStage.BeginMsiTransactionComplete;
        CommitMsiTransactionBegin += _applyStage.CommitMsiTransactionBegin;
        CommitMsiTransactionComplete += _applyStage.CommitMsiTransactionComplete;
        RollbackMsiTransactionBegin += _applyStage.RollbackMsiTransactionBegin;
        RollbackMsiTransactionComplete += _applyStage.RollbackMsiTransactionComplete;
        PauseAutomaticUpdatesBegin += _applyStage.PauseAutomaticUpdatesBegin;
        PauseAutomaticUpdatesComplete += _applyStage.PauseAutomaticUpdatesComplete;
        SystemRestorePointBegin += _applyStage.SystemRestorePointBegin;
        SystemRestorePointComplete += _applyStage.SystemRestorePointComplete;
        ExecutePackageComplete += _applyStage.ExecutePackageComplete;
        ExecuteProcessCancel += _applyStage.ExecuteProcessCancel;
        ExecuteComplete += _applyStage.ExecuteComplete;
        ApplyDowngrade += _applyStage.ApplyDowngrade;
        ApplyComplete += _applyStage.ApplyComplete;

        Logger.Instance.Log(LogLevel.Debug, "Finished initializing handlers for Wix engine events.");
    }


    /// <summary>
    /// Handles shutdown and end of process of CoreBA.
    /// </summary>
    /// <param name="exitCode">Process exit code.</param>
    private void ShutdownHandler(int exitCode)
    {
        // Disconnect from UI thread.
        CloseUIThread();
        // Waits for the UI thread to leave Dispatcher.Run and close its window before the engine
        // is told to quit.
        _uiThread?.Join();

        Engine.Quit(exitCode);
        Logger.Instance.Log(LogLevel.Verbose, "BA shutdown complete");
    }


    /// <summary>
    /// Checks Windows registry to determine if .NET Framework 4.8 or higher is installed.
    /// </summary>
    /// <returns>True if the needed version is installed; false otherwise.</returns>
    protected virtual bool IsNetFramework48OrHigherInstalled()
    {
        try
        {
            using var key = _registryKeyWrapperProvider.OpenLocalMachineSubKey(NET_FRAMEWORK_NDP_V4_FULL_REG_KEY, false, false);
            if (key == null || key.IsNull())
            {
                return false;
            }

            object releaseValue = key.GetValue(NET_FRAMEWORK_RELEASE_VALUE_NAME);
            // Release is stored as a DWORD, which reads as int; a missing or differently typed
            // value counts as not installed. 528040 is the lowest release number accepted.
            return releaseValue is int release && release >= NET_FRAMEWORK_48_RELEASE;
        }
        catch (Exception ex)
        {
            // Registry read errors propagate as an exception and end Run through the outer catch
            // with 1607, not with 109.
            throw new InvalidOperationException("Failed to read .NET Framework version from registry.", ex);
        }
    }


    /// <summary>
    /// Starts the UI thread for displaying UI content.
    /// </summary>
    protected virtual void StartUIThread()
    {
        _uiThreadStartedEventWrapper.Reset();
        
        // The UI thread publishes its dispatcher and only then signals the started event; callers
        // block on that event so that RunOnUIThread never sees a null dispatcher right after
        // StartUIThread returns. The thread must be STA because WPF windows require a
        // single-threaded apartment.
        _uiThread = new Thread(new ThreadStart(() =>
        {
            Logger.Instance.Log(LogLevel.Debug, "UI thread started");

            _uiDispatcher = Dispatcher.CurrentDispatcher;
            _uiThreadStartedEventWrapper.Set();
            Dispatcher.CurrentDispatcher.UnhandledException += DispatcherUnhandledException;
            Dispatcher.Run();
            // Runs after Dispatcher.Run returns, which happens once InvokeShutdown is called in
            // CloseUIThread; the window is closed on its own thread.
            _installerWindowWrapper?.Close();

            Logger.Instance.Log(LogLevel.Debug, "UI thread finished");
        }));

        _uiThread.SetApartmentState(ApartmentState.STA);
        _uiThread.Start();
        // Blocks until the dispatcher field is assigned. The event is reset first, so an earlier
        // Set from construction (it starts signaled) cannot let this wait pass early.
        _uiThreadStartedEventWrapper.WaitOne();
    }


    /// <summary>
    /// Unhandled exception handler for all AppDomain unhandled exceptions.
    /// </summary>
    /// <param name="sender">Sender args.</param>
    /// <param name="e">Unhandled exception args.</param>
    [HandleProcessCorruptedStateExceptions]
    [SecurityCritical]
    [CommonUtils.Testing.ExcludeFromCodeCoverage]
    private void UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        try
        {
            Logger.Instance.Log(LogLevel.Error, "UnhandledException: " + e.ExceptionObject.ToString());
            // Closing runs on a pool thread so the handler never blocks on the UI thread, which
            // may be the one that faulted. Errors while handling are swallowed.
            Task.Run(() =>
            {
                _installerModel.ReturnCode = BAReturnCode.BAError;
                CloseInstaller();
            });
        }
        catch (Exception) { }
    }


    /// <summary>
    /// Unhandled exception handler for all UI dispatcher unhandled exceptions.
    /// </summary>
    /// <param name="sender">Sender args.</param>
    /// <param name="e">Unhandled exception args.</param>
    [HandleProcessCorruptedStateExceptions]
    [SecurityCritical]
    [CommonUtils.Testing.ExcludeFromCodeCoverage]
    private void DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
        try
        {
            Logger.Instance.Log(LogLevel.Error, "UnhandledException: " + e.Exception?.ToString());
            // Same shutdown path as the AppDomain handler. The exception is not marked handled, so
            // the dispatcher still treats it as unhandled.
            Task.Run(() =>
            {
                _installerModel.ReturnCode = BAReturnCode.BAError;
                CloseInstaller();
            });
        }
        catch (Exception) { }
    }
    #endregion
}
