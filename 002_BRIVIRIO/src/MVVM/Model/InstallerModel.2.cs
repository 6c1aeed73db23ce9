using BRIVIRIO.Common.Config.Data;
using BRIVIRIO.Common.CustomBAConfig;
using BRIVIRIO.Core.BootstrapperApplication;
using BRIVIRIO.Core.BurnVariables;
using BRIVIRIO.Core.CustomBAConfig.Data;
using BRIVIRIO.Core.Localization;
using BRIVIRIO.Core.ReturnCodes;
using BRIVIRIO.MVVM.Model;
using BRIVIRIO.MVVM.Model.Context;
using BRIVIRIO.MVVM.Model.Data;
using CommonUtils.OsDebugLog;
using CommonUtils.OsExecute;
using CommonUtils.OsFiles;
using CommonUtils.OsEnvironment;
using CommonUtils.OsSystem.ResetEventWrapper;
using CommonUtils.Wpf;
using WixToolset.BootstrapperApplicationApi;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;

namespace BRIVIRIO.MVVM.Model;

/// <summary>
/// Observable state of one installer run, bound by the views. It drives the engine's detect, plan
/// and apply stages and routes cancel and close requests through the interaction service.
/// </summary>
public class InstallerModel : PropogatedPropertyBase, IInstallerModel
{
    #region constansts
    public const string PRE_INSTALL_PACKAGE_ID = "Pre_Install";
    #endregion constraints
    #region class variables
    protected BAReturnCode _returnCode;
    protected bool _rebootRequired;
    protected readonly IInteractionService _interactionService;
    protected readonly IEngine _engine;
    protected readonly IOsExecute _osExecute;
    private LaunchAction _launchAction;
    private InstallerState _state;
    private IBundleBase _bundle;
    private string _currentPackage;
    private int _currentProgress;
    private Display _display;
    private bool _isEmbedded;
    #endregion class variables
    #region properties
    public virtual IWpfWindowWrapper InstallerWindowWrapper { get; set; }
    public virtual bool IsEmbedded
    {
        get => _isEmbedded;
        set
        {
            _isEmbedded = value;
            Logger.Instance.Log(LogLevel.Verbose, $"{nameof(IsEmbedded)} = {IsEmbedded}");
            OnPropertyChanged(nameof(IsEmbedded));
        }
    }
    public virtual InstallerState State
    {
        get => _state;
        set
        {
            _state = value;
            Logger.Instance.Log(LogLevel.Verbose, $"{nameof(State)} = {State}");
            OnPropertyChanged(nameof(State));
        }
    }
    public virtual string CurrentPackage
    {
        get => _currentPackage;
        set
        {
            _currentPackage = value;
            OnPropertyChanged(nameof(CurrentPackage));
        }
    }
    public virtual int CurrentProgress
    {
        get => _currentProgress;
        set
        {
            _currentProgress = value;
            OnPropertyChanged(nameof(CurrentProgress));
        }
    }
    public virtual string RelatedBundleId { get; set; }
    public virtual LaunchAction LaunchAction
    {
        get => _launchAction;
        set
        {
            _launchAction = value;
            Logger.Instance.Log(LogLevel.Verbose, $"{nameof(LaunchAction)} = {LaunchAction}");
            OnPropertyChanged(nameof(LaunchAction));
        }
    }
    public virtual Display Display
    {
        get => _display;
        set
        {
            _display = value;
            Logger.Instance.Log(LogLevel.Verbose, $"{nameof(Display)} = {Display}");
            OnPropertyChanged(nameof(Display));
        }
    }
    public virtual IBundleBase Bundle
    {
        get => _bundle;
        protected set
        {
            // The old bundle is unhooked before the new one is hooked, so changes from a replaced
            // bundle stop propagating. A null bundle leaves no subscription.
            IBundleBase oldBundle = _bundle;
            _bundle = value;
            if (oldBundle != null)
            {
                oldBundle.PropertyChanged -= OnPropogatedPropertyChangedEvent;
            }
            if (_bundle != null)
            {
                _bundle.PropertyChanged += OnPropogatedPropertyChangedEvent;
            }
            OnPropertyChanged(nameof(Bundle));
        }
    }
    public virtual BAReturnCode ReturnCode
    {
        get => _returnCode;
        set
        {
            _returnCode = value;
            Logger.Instance.Log(LogLevel.Verbose, $"{nameof(ReturnCode)} = {ReturnCode}");
            OnPropertyChanged(nameof(ReturnCode));
        }
    }
    public virtual bool RebootRequired
    {
        get => _rebootRequired;
        set
        {
            _rebootRequired = value;
            Logger.Instance.Log(LogLevel.Verbose, $"{nameof(RebootRequired)} = {RebootRequired}");
            OnPropertyChanged(nameof(RebootRequired));
        }
    }
    public virtual bool RebootAccepted { get; set; }
    public virtual AutoResetEventWrapper RebootInteractionResetEvent { get; private set; }
    public virtual ILocalizationProvider LocalizationProvider { get; private set; }
    public virtual IBurnVariableProvider BurnVariableProvider { get; private set; }
    public virtual List<string> BlockedInfs { get; }
    /// <summary>
    /// A concurrent dictionary lets entries be added and read from different threads without extra
    /// locking.
    /// </summary>
    public virtual ConcurrentDictionary<string, RelatedBundle> RelatedBundles { get; private set; }
    #endregion properties
    #region constructor
    public InstallerModel(InstallerModelContext installerModelContext)
    {
        _interactionService = installerModelContext.InteractionService;
        _engine = installerModelContext.Engine;
        _launchAction = installerModelContext.BootstrapperCommand.Action;
        _display = installerModelContext.BootstrapperCommand.Display;
        // Starts as Success and becomes Canceled only through CancelInstallation or an outside
        // setter.
        _returnCode = BAReturnCode.Success;
        _isEmbedded = false;
        BurnVariableProvider = installerModelContext.BurnVariableProvider;
        Bundle = installerModelContext.Bundle;
        _osExecute = installerModelContext.OsExecute;
        // Starts unsignalled, so a wait on it blocks until someone sets it.
        RebootInteractionResetEvent = new AutoResetEventWrapper(false);
        BlockedInfs = new List<string>();
        RelatedBundles = new ConcurrentDictionary<string, RelatedBundle>();
        LocalizationProvider = installerModelContext.InstallDataContext.LocalizationProvider;
    }
    #endregion constructor
    #region public methods
    public virtual void RunOnUIThread(Action action)
    {
        _interactionService.RunOnUIThread(action);
    }

    public virtual void CloseInstaller()
    {
        _interactionService.CloseUIThread();
        _interactionService.CloseBAThread();
    }

    public virtual void CancelClicked()
    {
        _interactionService.CancelClicked();
    }

    public virtual void CancelPopupClosed()
    {
        _interactionService.CancelPopupClosed();
    }

    /// <summary>
    /// While applying, the installer is not closed here. In every other state the UI and BA threads
    /// are closed at once.
    /// </summary>
    public virtual void CancelInstallation()
    {
        // This must be read before State is overwritten with Canceling, or the applying case is
        // lost.
        bool applying = false;
        if (State == InstallerState.Applying)
        {
            applying = true;
        }
        State = InstallerState.Canceling;
        ReturnCode = BAReturnCode.Canceled;
        if (!applying)
        {
            CloseInstaller();
        }
    }

    public virtual void RunDetectStage()
    {
        State = InstallerState.Initializing;
        // InstallerWindowWrapper must be set before this call, or reading WindowHandle throws
        // NullReferenceException.
        _engine.Detect(InstallerWindowWrapper.WindowHandle);
    }

    public virtual void RunPlanStage()
    {
        State = InstallerState.Planning;
        // Plans with the current LaunchAction. It starts as the command-line action but may be
        // changed before planning.
        _engine.Plan(LaunchAction);
    }

    public virtual void RunApplyStage()
    {
        State = InstallerState.Applying;
        _engine.Apply(InstallerWindowWrapper.WindowHandle);
    }


    /// <summary>
    /// "/select," makes Explorer open the file's folder with the file highlighted. For example,
    /// "C:\Logs\setup.log" gives the arguments "/select,C:\Logs\setup.log". Any exception is logged
    /// and swallowed, so the caller gets no failure signal.
    /// </summary>
    public virtual void OpenFileExplorer(string filePath)
    {
        try
        {
            // Builds the full path from the Windows folder instead of relying on the search path.
            var path = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.Windows), "explorer.exe");
            _osExecute.Run(path, "/select," + filePath, out _, false);
        }
        catch (Exception exception)
        {
            Logger.Instance.Log(CommonUtils.OsDebugLog.LogLevel.Error, exception);
        }
    }

    #endregion public methods
}
