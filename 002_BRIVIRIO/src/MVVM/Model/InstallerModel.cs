/*
 * Central observable state of an installer run: launch action, display mode, state, progress,
 * return code and reboot flags. Changes to the key values are logged at debug level and raise
 * PropertyChanged. The bundle's own change events are forwarded through the Bundle setter. The
 * Run*Stage methods set State, then hand detect, plan and apply to the engine, and cancel and
 * close requests go to the interaction service. Detect and apply read InstallerWindowWrapper, so
 * it must be set before either is called.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using WixToolset.BootstrapperApplicationApi;
using BRIVIRIO.Common.Config.Data;
using BRIVIRIO.Core.BootstrapperApplication;
using BRIVIRIO.Core.BurnVariables;
using BRIVIRIO.Core.CustomBAConfig;
using BRIVIRIO.Core.CustomBAConfig.Data;
using BRIVIRIO.Core.Localization;
using BRIVIRIO.Core.ReturnCodes;
using BRIVIRIO.MVVM.Model.Context;
using BRIVIRIO.MVVM.Model.Data;
using CommonUtils.OsDebugLog;
using CommonUtils.OsExecute;
using CommonUtils.OsFiles;
using CommonUtils.OsSystem.ResetEventWrapper;
using CommonUtils.Wpf;
using LogLevel = CommonUtils.OsDebugLog.LogLevel;

namespace BRIVIRIO.MVVM.Model
{
    public class InstallerModel : PropogatedPropertyBase, IInstallerModel
    {
        /// <summary>
        /// Starts as Success in the constructor; CancelInstallation switches it to Canceled.
        /// </summary>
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

        public const string PRE_INSTALL_PACKAGE_ID = "Pre_Install";

        /// <summary>For WpfWindowCommunication</summary>
        public virtual IWpfWindowWrapper InstallerWindowWrapper { get; set; }

        public virtual bool IsEmbedded
        {
            get => _isEmbedded;

            set
            {
                _isEmbedded = value;
                Logger.Instance.Log(LogLevel.DEBUG, $"{nameof(IsEmbedded)} = {IsEmbedded}");
                OnPropertyChanged(nameof(IsEmbedded));
            }
        }

        public virtual InstallerState State
        {
            get => _state;

            set
            {
                _state = value;
                Logger.Instance.Log(LogLevel.DEBUG, $"{nameof(State)} = {State}");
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
                Logger.Instance.Log(LogLevel.DEBUG, $"{nameof(LaunchAction)} = {LaunchAction}");
                OnPropertyChanged(nameof(LaunchAction));
            }
        }

        public virtual Display Display
        {
            get => _display;

            set
            {
                _display = value;
                Logger.Instance.Log(LogLevel.DEBUG, $"{nameof(Display)} = {Display}");
                OnPropertyChanged(nameof(Display));
            }
        }

        public virtual IBundleBase Bundle
        {
            get => _bundle;

            protected set
            {
                // Moves change forwarding from the old bundle to the new one, so only the current
                // bundle's PropertyChanged events reach OnPropogatedPropertyChangedEvent.
                var oldValue = _bundle;
                _bundle = value;

                if (oldValue != null)
                {
                    oldValue.PropertyChanged -= this.OnPropogatedPropertyChangedEvent;
                }

                if (_bundle != null)
                {
                    _bundle.PropertyChanged += this.OnPropogatedPropertyChangedEvent;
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
                Logger.Instance.Log(LogLevel.DEBUG, $"{nameof(ReturnCode)} = {ReturnCode}");
                OnPropertyChanged(nameof(ReturnCode));
            }
        }

        public virtual bool RebootRequired
        {
            get => _rebootRequired;
            set
            {
                _rebootRequired = value;
                Logger.Instance.Log(LogLevel.DEBUG, $"{nameof(RebootRequired)} = {RebootRequired}");
                OnPropertyChanged(nameof(RebootRequired));
            }
        }

        /// <summary>
        /// A plain auto-property: setting it logs nothing and raises no PropertyChanged.
        /// </summary>
        public virtual bool RebootAccepted { get; set; }

        /// <summary>
        /// Created unsignaled, with initialState false, in the constructor.
        /// </summary>
        public virtual AutoResetEventWrapper RebootInteractionResetEvent { get; private set; }

        public virtual ILocalizationProvider LocalizationProvider { get; private set; }
        public virtual IBurnVariableProvider BurnVariableProvider { get; private set; }

        /// <summary>
        /// Get-only, so the list object is fixed at construction. It starts empty, but its contents
        /// can still be changed.
        /// </summary>
        public virtual List<string> BlockedInfs { get; }

        public virtual ConcurrentDictionary<string, RelatedBundle> RelatedBundles { get; private set; }

        public InstallerModel(InstallerModelContext installerModelContext)
        {
            _interactionService = installerModelContext.InteractionService;
            _engine = installerModelContext.Engine;

            // These fields are assigned directly, bypassing the setters, so construction logs
            // nothing and raises no PropertyChanged for them.
            _launchAction = installerModelContext.BootstrapperCommand.Action;
            _display = installerModelContext.BootstrapperCommand.Display;

            _returnCode = BAReturnCode.Success;
            _isEmbedded = false;

            BurnVariableProvider = installerModelContext.BurnVariableProvider;
            // Assigned through the property so that change forwarding from the bundle is hooked up
            // from the start.
            Bundle = installerModelContext.Bundle;
            _osExecute = installerModelContext.OsExecute;
            RebootInteractionResetEvent = new AutoResetEventWrapper(initialState: false);
            BlockedInfs = new List<string>();
            RelatedBundles = new ConcurrentDictionary<string, RelatedBundle>();
            LocalizationProvider = installerModelContext.InstallDataContext.LocalizationProvider;
        }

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

        public virtual void CancelInstallation()
        {
            // Whether the apply stage is active must be read here, before State is overwritten
            // with Canceling below.
            bool postCancel = false;

            // Allow engine to complete current package manager operation
            if (State == InstallerState.Applying)
            {
                postCancel = true;
            }

            State = InstallerState.Canceling;
            ReturnCode = BAReturnCode.Canceled;

            // Outside the apply stage the installer closes at once. During apply it stays open so
            // the engine can finish its current package operation, with State and ReturnCode
            // already marked as canceled.
            if (!postCancel)
            {
                CloseInstaller();
            }
        }

        public virtual void RunDetectStage()
        {
            State = InstallerState.Initializing;

            // The handle comes from InstallerWindowWrapper, which must be set before this call;
            // State changes first so the log and bindings show the stage before the engine starts.
            _engine.Detect(InstallerWindowWrapper.WindowHandle);
        }

        public virtual void RunPlanStage()
        {
            State = InstallerState.Planning;

            // Plans for the current LaunchAction, which may differ from the command's action if it
            // was set after construction.
            _engine.Plan(LaunchAction);
        }

        public virtual void RunApplyStage()
        {
            State = InstallerState.Applying;

            _engine.Apply(InstallerWindowWrapper.WindowHandle);
        }

        public virtual void OpenFileExplorer(string filePath)
        {
            try
            {
                // Builds the full path to explorer.exe in the Windows folder. Example: for
                // C:\logs\setup.log the arguments become /select,"C:\logs\setup.log", which opens
                // Explorer with that file selected.
                string windowsDir = Environment.GetFolderPath(
                    Environment.SpecialFolder.Windows);

                string command = Path.Combine(windowsDir, "explorer.exe");
                string arguments = "/select,\"" + filePath + "\"";

                _osExecute.Run(command, arguments, out Process process, false);
                // The returned process handle is released at once, and the null-conditional call
                // covers a run that returns no process.
                process?.Dispose();
            }
            catch (Exception e)
            {
                // Every exception is caught and only logged, so callers never receive one from
                // this method.
                Logger.Instance.Log(LogLevel.ERROR, e);
            }
        }
    }
}
