using CommonUtils.OsDebugLog;
using CommonUtils.OsFiles;
using CommonUtils.OsSystem;
using CommonUtils.OsSystem.MutexWrapper;
using CommonUtils.OsSystem.PnP;
using CommonUtils.OsSystem.Wpf;
using CommonUtils.Win32Api;
using BRIVIRIO.Common.Config.Data;
using BRIVIRIO.Core;
using BRIVIRIO.Core.BootstrapperApplication;
using BRIVIRIO.Core.BurnVariables;
using BRIVIRIO.Core.CommandLine;
using BRIVIRIO.Core.Context;
using BRIVIRIO.Core.Hooking;
using BRIVIRIO.Core.ReturnCodes;
using BRIVIRIO.MVVM.Model;
using BRIVIRIO.MVVM.Model.Data;
using System.Xml.Serialization;
using WixToolset.BootstrapperApplicationApi;

namespace BRIVIRIO.Core.InstallStages
{
	/// <summary>
	/// Shared base for the install stages. It copies the services from the context once so that
	/// subclasses use the same engine, model and system wrappers.
	/// </summary>
	public abstract class InstallStage : IInstallStage
	{
		protected readonly IInteractionService _baInteractionService;

		protected readonly IEngine _engine;

		protected readonly IInstallerModel _installerModel;

		protected readonly IBurnVariableProvider _burnVariableProvider;

		protected readonly IBootstrapperCommand _bootstrapperCommand;

		protected readonly ICoreBACommand _coreBACommand;

		protected readonly IOsSystem _osSystem;

		protected readonly IWpfWrapper _wpfWrapper;

		protected readonly IPnPDevice _pnpDevice;

		protected readonly IFileSystem _fileSystem;

		protected readonly IWin32ApiWrapper _win32ApiWrapper;

		protected readonly IMutexWrapperProvider _mutexWrapperProvider;

		/// <summary>
		/// Each service is read once from the context. Later changes to the context are not seen by
		/// the stage.
		/// </summary>
		public InstallStage(InstallStageContext installStageContext)
		{
			_baInteractionService = installStageContext.InteractionService;
			_engine = installStageContext.Engine;
			_installerModel = installStageContext.InstallerModel;
			_burnVariableProvider = installStageContext.BurnVariableProvider;
			_bootstrapperCommand = installStageContext.BootstrapperCommand;
			_coreBACommand = installStageContext.CoreBACommand;
			_osSystem = installStageContext.OsSystem;
			_wpfWrapper = installStageContext.WpfWrapper;
			_pnpDevice = installStageContext.PnPDevice;
			_fileSystem = installStageContext.FileSystem;
			_win32ApiWrapper = installStageContext.Win32ApiWrapper;
			_mutexWrapperProvider = installStageContext.MutexWrapperProvider;
		}
	}
}
