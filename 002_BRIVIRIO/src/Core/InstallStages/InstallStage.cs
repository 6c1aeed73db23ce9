using CommonUtils.OsSystem;
using CommonUtils.OsSystem.MutexWrapper;
using CommonUtils.OsSystem.PnP;
using CommonUtils.OsSystem.UWP;
using CommonUtils.OsSystem.Wpf;
using BRIVIRIO.Core.BootstrapperApplication;
using BRIVIRIO.Core.BurnVariables;
using BRIVIRIO.Core.CommandLine;
using BRIVIRIO.Core.Context;
using BRIVIRIO.MVVM.Model;
using CommonUtils.OsFiles;
using CommonUtils.Win32Api;
using WixToolset.BootstrapperApplicationApi;

namespace BRIVIRIO.Core.InstallStages
{
    /// <summary>
    /// Base class for install stages.
    /// </summary>
    public abstract class InstallStage : IInstallStage
    {
        #region Attributes

        /// <summary>
        /// The base application interaction service.
        /// </summary>
        protected readonly IInteractionService _baInteractionService;

        /// <summary>
        /// The Burn engine.
        /// </summary>
        protected readonly IEngine _engine;

        /// <summary>
        /// The installer model.
        /// </summary>
        protected readonly IInstallerModel _installerModel;

        /// <summary>
        /// The provider of Burn engine variables.
        /// </summary>
        protected readonly IBurnVariableProvider _burnVariableProvider;

        /// <summary>
        /// The bootstrapper application lifetime state.
        /// </summary>
        protected readonly IBootstrapperCommand _bootstrapperCommand;

        /// <summary>
        /// The core command line.
        /// </summary>
        protected readonly ICoreBACommand _coreBACommand;

        /// <summary>
        /// The OS operations service.
        /// </summary>
        protected readonly IOsSystem _osSystem;

        /// <summary>
        /// The WPF operations service.
        /// </summary>
        protected readonly IWpfWrapper _wpfWrapper;

        /// <summary>
        /// The PnP Device enumeration wrapper.
        /// </summary>
        protected readonly IPnPDevice _pnpDevice;

        /// <summary>
        /// The file system operation wrapper.
        /// </summary>
        protected readonly IFileSystem _fileSystem;

        /// <summary>
        /// The UWP App Installer wrapper.
        /// </summary>
        protected readonly IAppInstallerWrapper _appInstallerWrapper;

        /// <summary>
        /// The Win32 API wrapper.
        /// </summary>
        protected readonly IWin32ApiWrapper _win32ApiWrapper;

        /// <summary>
        /// The mutex wrapper provider.
        /// </summary>
        protected readonly IMutexWrapperProvider _mutexWrapperProvider;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InstallStage"/> class.
        /// </summary>
        /// <param name="installStageContext">The install stage context.</param>
        public InstallStage(InstallStageContext installStageContext)
        {
            // Each service is copied from the context once; the fields are readonly and shared by
            // every derived stage.
            _baInteractionService  = installStageContext.InteractionService;
            _engine                = installStageContext.Engine;
            _installerModel        = installStageContext.InstallerModel;
            _burnVariableProvider  = installStageContext.BurnVariableProvider;
            _bootstrapperCommand   = installStageContext.BootstrapperCommand;
            _coreBACommand         = installStageContext.CoreBACommand;
            _osSystem              = installStageContext.OsSystem;
            _wpfWrapper            = installStageContext.WpfWrapper;
            _pnpDevice             = installStageContext.PnPDevice;
            _fileSystem            = installStageContext.FileSystem;
            _appInstallerWrapper   = installStageContext.AppInstallerWrapper;
            _win32ApiWrapper       = installStageContext.Win32ApiWrapper;
            _mutexWrapperProvider  = installStageContext.MutexWrapperProvider;
        }

        #endregion
    }
}
