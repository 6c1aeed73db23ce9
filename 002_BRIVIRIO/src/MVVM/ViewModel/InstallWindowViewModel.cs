/*
 * Drives the installer window's wizard: it holds the ordered list of tabs, the index of the shown
 * tab, seven main buttons and a popup dialog, and links them to an IInstallerModel. Init stores
 * the model and builds the localized texts and buttons, but the tab list is only filled once the
 * model reports Idle, which OnPropertyChanged turns into InitializeTabs on the UI thread; that
 * method picks the passive, modify, help or install tab set. Navigation (NextScreen,
 * PreviousScreen, SwitchToTab) disables the old tab, moves TabControlSelectedIndex and enables the
 * new one, and moving forward onto Summary or Progress starts the model's plan or apply stage.
 * WindowTabControlSelectionChanged resets every button and then shows only those the current view
 * needs. The Cancel and Finish popups record which button opened them, so the close handler knows
 * whether an answer cancels the installation or replies to the model's reboot question.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CommonUtils.OsDebugLog;
using CommonUtils.Wpf;
using MaterialDesignThemes.Wpf;
using WixToolset.BootstrapperApplicationApi;
using BRIVIRIO.Core.Localization;
using BRIVIRIO.MVVM.Model;
using BRIVIRIO.MVVM.Model.Context;
using BRIVIRIO.MVVM.Model.Data;
using BRIVIRIO.MVVM.View;
using BRIVIRIO.MVVM.ViewModel.Commands;
using BRIVIRIO.MVVM.ViewModel.Components;
using LogLevel = CommonUtils.OsDebugLog.LogLevel;

namespace BRIVIRIO.MVVM.ViewModel
{
    /// <summary>
    /// Tab and button view models created here receive this instance: the page view models through
    /// their constructors and the button commands through theirs.
    /// </summary>
    public class InstallWindowViewModel : PropogatedPropertyBase, IInstallWindowViewModel
    {
        #region Constructor

        /// <summary>
        /// Starts on the first tab with no popup recorded. The model, tabs and buttons stay null
        /// until Init runs, so any member that touches them throws before then.
        /// </summary>
        public InstallWindowViewModel()
        {
            _tabControlSelectedIndex = 0;
            _dialogButtonSourceName = null;
        }

        #endregion // Constructor


        #region IInstallWindowViewModel Implementation

        #region Init

        /// <summary>
        /// Order matters: InstallerModel must be assigned first, because LocalizationProvider reads
        /// from it for the popup, the texts and the button labels, and its setter also subscribes
        /// to the model's property changes. The tab collection is created empty here and is filled
        /// later by InitializeTabs, when the model reaches Idle.
        /// </summary>
        public virtual void Init(InstallerWindowContext installerWindowContext)
        {
            InstallerModel = installerWindowContext.InstallerModel;
            PopupDialogViewModel = new PopupDialogViewModel(LocalizationProvider);
            WindowTabs = new ObservableCollection<IWindowTabItemViewModel>();

            WindowTitleText = LocalizationProvider.GetString("IDS_BootStrapper_Title");
            string productVersion = InstallerModel.Bundle.Version.ToString();
            List<Tuple<string, string>> productVersionParameters = new List<Tuple<string, string>>
                { new Tuple<string, string>(PRODUCT_VERSION, productVersion) };
            ProductVersionText = LocalizationProvider.GetString("IDS_ProductVersion", productVersionParameters);

            // Buttons are created last because their labels also come from the localization
            // provider.
            InitializeMainButtons();
        }

        #endregion // Init

        #region ResetMainButtons

        /// <summary>
        /// Puts all seven buttons into a neutral state: hidden, enabled, and no Next tooltip.
        /// WindowTabControlSelectionChanged calls this first and then turns on only what the
        /// current view needs, so a button shown on the previous tab does not stay visible on the
        /// next one.
        /// </summary>
        public virtual void ResetMainButtons()
        {
            CancelButtonViewModel.Visibility = Visibility.Collapsed;
            NextButtonViewModel.Visibility = Visibility.Collapsed;
            RepairButtonViewModel.Visibility = Visibility.Collapsed;
            ModifyButtonViewModel.Visibility = Visibility.Collapsed;
            UninstallButtonViewModel.Visibility = Visibility.Collapsed;
            BackButtonViewModel.Visibility = Visibility.Collapsed;
            FinishButtonViewModel.Visibility = Visibility.Collapsed;

            CancelButtonViewModel.IsEnabled = true;
            NextButtonViewModel.IsEnabled = true;
            RepairButtonViewModel.IsEnabled = true;
            ModifyButtonViewModel.IsEnabled = true;
            UninstallButtonViewModel.IsEnabled = true;
            BackButtonViewModel.IsEnabled = true;
            FinishButtonViewModel.IsEnabled = true;

            NextButtonViewModel.TooltipText = null;
        }

        #endregion // ResetMainButtons

        #region CloseWindow

        public virtual void CloseWindow()
        {
            // While the apply stage runs, closing the window does not close it: it opens the same
            // cancel confirmation as the Cancel button. In any other state the installer is closed
            // directly.
            if (InstallerModel.State == InstallerState.Applying)
                OnCancelClicked();
            else
            {
                // A pending restart question is answered "no restart", as the Finish popup's "No"
                // does, so the wait in ApplyComplete is released.
                if (_installerModel.RebootRequired)
                {
                    _installerModel.RebootAccepted = false;
                    _installerModel.RebootInteractionResetEvent.Set();
                }

                _installerModel.CloseInstaller();
            }
        }

        #endregion // CloseWindow

        #region CancelInstallation

        /// <summary>
        /// The button is disabled before the model is told to cancel, so further clicks do nothing
        /// while the cancel is handled. It is enabled again when the model next reports the
        /// Applying state.
        /// </summary>
        public virtual void CancelInstallation()
        {
            CancelButtonViewModel.IsEnabled = false;
            _installerModel.CancelInstallation();
        }

        #endregion // CancelInstallation

        #region NextScreen

        /// <summary>
        /// Moves forward only if a later tab exists; with five tabs at index 4, nothing happens.
        /// </summary>
        public virtual void NextScreen()
        {
            if (TabControlSelectedIndex < WindowTabs.Count - 1)
            {
                // The post-increment disables the tab at the old index before the setter moves the
                // index. From index 1, the tab at 1 is disabled, the index becomes 2, and the tab
                // at 2 is enabled. RunViewLogic then starts planning if that tab is the summary.
                WindowTabs[TabControlSelectedIndex++].IsEnabled = false;
                WindowTabs[TabControlSelectedIndex].IsEnabled = true;

                RunViewLogic();
            }
        }

        #endregion // NextScreen

        #region PreviousScreen

        public virtual void PreviousScreen()
        {
            // Going back never calls RunViewLogic, so returning to an earlier tab starts no plan
            // or apply stage. Index 0 is the floor.
            if (TabControlSelectedIndex > 0)
            {
                //if returning from the summary view, run the detect stage
                if (WindowTabs[TabControlSelectedIndex].View is SummaryView)
                    _installerModel.RunDetectStage();

                // Same pattern as NextScreen with a post-decrement: the current tab is disabled,
                // the index drops by one, and that tab is enabled.
                WindowTabs[TabControlSelectedIndex--].IsEnabled = false;
                WindowTabs[TabControlSelectedIndex].IsEnabled = true;
            }
        }

        #endregion // PreviousScreen

        #region OnRepairClicked

        public virtual void OnRepairClicked()
        {
            // The action is set before switching, so it is already in place when SwitchToTab runs
            // RunViewLogic and starts the plan stage on the summary tab.
            InstallerModel.LaunchAction = LaunchAction.Repair;
            this.SwitchToTab(this.SummaryViewTab);
        }

        #endregion // OnRepairClicked

        #region OnModifyClicked

        /// <summary>
        /// Only records the action; unlike Repair and Uninstall, it switches no tab and starts no
        /// stage.
        /// </summary>
        public virtual void OnModifyClicked()
        {
            InstallerModel.LaunchAction = LaunchAction.Modify;
        }

        #endregion // OnModifyClicked

        #region OnUninstallClicked

        public virtual void OnUninstallClicked()
        {
            // Same order as Repair: set the action, then enter the summary tab, which triggers
            // planning.
            InstallerModel.LaunchAction = LaunchAction.Uninstall;
            this.SwitchToTab(this.SummaryViewTab);
        }

        #endregion // OnUninstallClicked

        #region SetPopupDialog

        /// <summary>
        /// Fills in the popup's icon, message and two button labels, shows the content and button
        /// panels, and hides the progress panel. It does not open the popup; callers set IsOpen
        /// afterwards.
        /// </summary>
        public virtual void SetPopupDialog(PackIconKind packIconKind, string message,
            string acceptButtonContent, string cancelButtonContent)
        {
            PopupDialogViewModel.Icon = packIconKind;
            PopupDialogViewModel.Message = message;
            PopupDialogViewModel.ContentPanelVisibility = Visibility.Visible;
            PopupDialogViewModel.ButtonsPanelVisibility = Visibility.Visible;
            PopupDialogViewModel.ProgressBarPanelVisibility = Visibility.Collapsed;
            PopupDialogViewModel.AcceptButtonContent = acceptButtonContent;
            PopupDialogViewModel.CancelButtonContent = cancelButtonContent;
        }

        #endregion // SetPopupDialog

        #region HandlePopupDialogOpenEvent

        public virtual void HandlePopupDialogOpenEvent(string dialogButtonSourceName)
        {
            // Remembers which main button opened the popup; the close handler reads this to decide
            // what the answer means and then clears it.
            _dialogButtonSourceName = dialogButtonSourceName;
        }

        #endregion // HandlePopupDialogOpenEvent

        #region HandlePopupDialogCloseEvent

        /// <summary>
        /// The parameter names which popup button was pressed. On the cancel popup, the cancel
        /// parameter keeps installing and the accept parameter cancels. On the reboot popup, the
        /// answer becomes RebootAccepted. An unknown parameter throws, and a null or other source
        /// name only clears the recorded name.
        /// </summary>
        public virtual void HandlePopupDialogCloseEvent(string parameter)
        {
            if (_dialogButtonSourceName == "CancelButton")
            {
                switch (parameter)
                {
                    case "CancelCommandParameter":
                        _installerModel.CancelPopupClosed();
                        break;
                    case "AcceptCommandParameter":
                        // CancelInstallation runs before CancelPopupClosed, so the cancel is
                        // requested, and the Cancel button disabled, before the model is told the
                        // popup closed.
                        this.CancelInstallation();
                        _installerModel.CancelPopupClosed();
                        break;
                    default:
                        throw new InvalidOperationException("Invalid parameter: " + parameter);
                }
            }
            else if (_dialogButtonSourceName == "FinishButton")
            {
                switch (parameter)
                {
                    case "CancelCommandParameter":
                        _installerModel.RebootAccepted = false;
                        break;
                    case "AcceptCommandParameter":
                        _installerModel.RebootAccepted = true;
                        break;
                    default:
                        throw new InvalidOperationException("Invalid parameter: " + parameter);
                }

                // Set only after RebootAccepted is assigned, so a thread released by the event
                // sees the final answer.
                _installerModel.RebootInteractionResetEvent.Set();
            }

            _dialogButtonSourceName = null;
        }

        #endregion // HandlePopupDialogCloseEvent

        #region WindowTabControlSelectionChanged

        /// <summary>
        /// Reads the view of the tab at TabControlSelectedIndex and rebuilds the button bar for it
        /// from the reset state. The type checks cover each view class that the Create*ViewTab
        /// methods produce.
        /// </summary>
        public virtual void WindowTabControlSelectionChanged()
        {
            ResetMainButtons();

            UserControl view = WindowTabs[TabControlSelectedIndex].View;

            if (view is WelcomeView)
            {
                CancelButtonViewModel.Visibility = Visibility.Visible;
                NextButtonViewModel.Visibility = Visibility.Visible;
            }
            else if (view is ModifyView)
            {
                // The modify page has no Next button; Repair and Uninstall depend on two bundle
                // variables. For example, RepairDisabled false with UninstallEnabled true shows
                // Cancel, Repair and Uninstall.
                CancelButtonViewModel.Visibility = Visibility.Visible;

                if (!_installerModel.BurnVariableProvider.RepairDisabled)
                    RepairButtonViewModel.Visibility = Visibility.Visible;

                if (_installerModel.BurnVariableProvider.UninstallEnabled)
                    UninstallButtonViewModel.Visibility = Visibility.Visible;
            }
            else if (view is LicenseView)
            {
                CancelButtonViewModel.Visibility = Visibility.Visible;
                NextButtonViewModel.Visibility = Visibility.Visible;
                BackButtonViewModel.Visibility = Visibility.Visible;

                // Coming back to the license tab through Back must respect a box the user already
                // ticked, so acceptance is read from the license view model. Both branches produce
                // the same Next state as OnAcceptEulaChecked and OnAcceptEulaUnchecked.
                if ((this.LicenseViewTab.Item2.ViewModel as ILicenseViewModel).IsEulaAccepted)
                {
                    NextButtonViewModel.IsEnabled = true;
                    NextButtonViewModel.TooltipText = null;
                }
                else
                {
                    NextButtonViewModel.IsEnabled = false;
                    NextButtonViewModel.TooltipText = LocalizationProvider.GetString("IDS_BootStrapper_EulaNotify");
                }
            }
            else if (view is SummaryView)
            {
                CancelButtonViewModel.Visibility = Visibility.Visible;
                NextButtonViewModel.Visibility = Visibility.Visible;
                BackButtonViewModel.Visibility = Visibility.Visible;
            }
            else if (view is ProgressView)
            {
                // Cancel is shown but disabled on entry. The Applying case in OnPropertyChanged
                // enables it once the model reports that state.
                CancelButtonViewModel.Visibility = Visibility.Visible;
                CancelButtonViewModel.IsEnabled = false;
            }
            else if (view is FinishView)
            {
                // Finish and Help pages offer only the Finish button, so leaving them always goes
                // through OnFinishClicked.
                FinishButtonViewModel.Visibility = Visibility.Visible;
            }
            else if (view is HelpView)
            {
                FinishButtonViewModel.Visibility = Visibility.Visible;
            }
            else
            {
                // Reached for any view class not listed above, or for a null view, whose name then
                // logs as empty through the null-conditional.
                Logger.Instance.Log(LogLevel.Error,
                    "Unknown view type in WindowTabControlSelectionChanged: " +
                    WindowTabs[TabControlSelectedIndex].View?.GetType().Name);

                // Make sure the cancel button is at least visible.
                CancelButtonViewModel.Visibility = Visibility.Visible;
            }
        }

        #endregion // WindowTabControlSelectionChanged

        #region OnAcceptEulaChecked

        public virtual void OnAcceptEulaChecked()
        {
            // Gives Next the same state as the accepted branch of the license case, so it looks
            // the same whether set live or on re-entry.
            NextButtonViewModel.IsEnabled = true;
            NextButtonViewModel.TooltipText = null;
        }

        #endregion // OnAcceptEulaChecked

        #region OnAcceptEulaUnchecked

        public virtual void OnAcceptEulaUnchecked()
        {
            // Matches the not-accepted license branch: Next is disabled and the same localized
            // tooltip explains why.
            NextButtonViewModel.IsEnabled = false;
            NextButtonViewModel.TooltipText = LocalizationProvider.GetString("IDS_BootStrapper_EulaNotify");
        }

        #endregion // OnAcceptEulaUnchecked

        #region OnCancelClicked

        public virtual void OnCancelClicked()
        {
            // The model is told of the click before the confirmation is built. The popup then
            // stays open until HandlePopupDialogCloseEvent, under the "CancelButton" source,
            // either cancels or resumes. CloseWindow during Applying also ends up here.
            _installerModel.CancelClicked();

            this.HandlePopupDialogOpenEvent("CancelButton");
            string content = InstallerModel.LocalizationProvider.GetString("IDS_BootStrapper_ConfirmCancelMsg");
            string acceptButtonContent = LocalizationProvider.GetString("IDS_BootStrapper_Accept");
            string cancelButtonContent = LocalizationProvider.GetString("IDS_BootStrapper_Cancel");
            SetPopupDialog(PackIconKind.WarningOutline, content, acceptButtonContent,
                cancelButtonContent);
            PopupDialogViewModel.IsOpen = true;
        }

        #endregion // OnCancelClicked

        #region OnFinishClicked

        public virtual void OnFinishClicked()
        {
            // With a pending reboot, Finish asks Yes or No and does not close the installer here;
            // the answer is handled under the "FinishButton" source in
            // HandlePopupDialogCloseEvent. Without a pending reboot, it closes at once.
            if (_installerModel.RebootRequired)
            {
                this.HandlePopupDialogOpenEvent("FinishButton");
                string content = InstallerModel.LocalizationProvider.GetString("IDS_ConfirmReboot");
                string acceptButtonContent = LocalizationProvider.GetString("IDS_BootStrapper_Yes");
                string cancelButtonContent = LocalizationProvider.GetString("IDS_BootStrapper_No");
                SetPopupDialog(PackIconKind.WarningOutline, content, acceptButtonContent,
                    cancelButtonContent);
                PopupDialogViewModel.IsOpen = true;
            }
            else
            {
                _installerModel.CloseInstaller();
            }
        }

        #endregion // OnFinishClicked

        #region SwitchToProgress

        public virtual void SwitchToProgress()
        {
            // Goes through SwitchToTab, so the current tab is disabled and entering Progress
            // starts the apply stage.
            this.SwitchToTab(this.ProgressViewTab);
        }

        #endregion

        #region DisableNextButton

        public virtual void DisableNextButton()
        {
            // Only changes IsEnabled; visibility and tooltip stay as the last selection change set
            // them.
            NextButtonViewModel.IsEnabled = false;
        }

        #endregion

        #region EnableNextButton

        public virtual void EnableNextButton()
        {
            NextButtonViewModel.IsEnabled = true;
        }

        #endregion

        #endregion // IInstallWindowViewModel Implementation

        #region Properties

        public IPopupDialogViewModel PopupDialogViewModel
        {
            get => _popupDialogViewModel;
            private set
            {
                _popupDialogViewModel = value;
                OnPropertyChanged(nameof(PopupDialogViewModel));
            }
        }

        /// <summary>
        /// The positions in this list are what TabControlSelectedIndex and the *ViewTab tuples
        /// refer to.
        /// </summary>
        public ObservableCollection<IWindowTabItemViewModel> WindowTabs
        {
            get => _windowTabs;
            private set
            {
                _windowTabs = value;
                OnPropertyChanged(nameof(WindowTabs));
            }
        }

        /// <summary>
        /// Rejects only negative values. An index past the end is stored and fails later when
        /// WindowTabs is indexed. Every assignment, including the ++ and -- in navigation, sets
        /// AllowTabChange to true before raising the change.
        /// </summary>
        public int TabControlSelectedIndex
        {
            get => _tabControlSelectedIndex;
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException(nameof(value));

                AllowTabChange = true;
                _tabControlSelectedIndex = value;
                OnPropertyChanged(nameof(TabControlSelectedIndex));
            }
        }

        /// <summary>
        /// Within this class it is only ever set, to true, by the index setter.
        /// </summary>
        public bool AllowTabChange { get; set; }

        /// <summary>
        /// The setter moves the subscription: it unhooks OnPropogatedPropertyChangedEvent from the
        /// previous model and hooks it to the new one, so only the current model's changes reach
        /// this view model. The model must derive from PropogatedPropertyBase; otherwise the
        /// as-cast yields null and the event access throws NullReferenceException.
        /// </summary>
        public virtual IInstallerModel InstallerModel
        {
            get => _installerModel;
            private set
            {
                IInstallerModel oldInstallerModel = _installerModel;

                _installerModel = value;

                if (oldInstallerModel != null)
                    (oldInstallerModel as PropogatedPropertyBase).PropertyChanged -= OnPropogatedPropertyChangedEvent;

                if (_installerModel != null)
                    (_installerModel as PropogatedPropertyBase).PropertyChanged += OnPropogatedPropertyChangedEvent;

                OnPropertyChanged(nameof(InstallerModel));
            }
        }

        /// <summary>
        /// Reads through the model on every access, so it throws until Init has set InstallerModel.
        /// </summary>
        public ILocalizationProvider LocalizationProvider => InstallerModel.LocalizationProvider;

        /// <summary>
        /// Each *ViewTab property finds the first tab whose view has the given type and returns its
        /// index with it. When none matches, FirstOrDefault gives null and IndexOf gives -1, so the
        /// result is (-1, null); LicenseViewTab for a bundle without RtfLicense is one such case.
        /// </summary>
        protected Tuple<int, IWindowTabItemViewModel> WelcomeViewTab
        {
            get
            {
                var tab = WindowTabs.Where(x => x.View is WelcomeView).FirstOrDefault();
                return Tuple.Create(WindowTabs.IndexOf(tab), tab);
            }
        }

        protected Tuple<int, IWindowTabItemViewModel> ModifyViewTab
        {
            get
            {
                var tab = WindowTabs.Where(x => x.View is ModifyView).FirstOrDefault();
                return Tuple.Create(WindowTabs.IndexOf(tab), tab);
            }
        }

        protected Tuple<int, IWindowTabItemViewModel> LicenseViewTab
        {
            get
            {
                var tab = WindowTabs.Where(x => x.View is LicenseView).FirstOrDefault();
                return Tuple.Create(WindowTabs.IndexOf(tab), tab);
            }
        }

        protected Tuple<int, IWindowTabItemViewModel> SummaryViewTab
        {
            get
            {
                var tab = WindowTabs.Where(x => x.View is SummaryView).FirstOrDefault();
                return Tuple.Create(WindowTabs.IndexOf(tab), tab);
            }
        }

        protected Tuple<int, IWindowTabItemViewModel> ProgressViewTab
        {
            get
            {
                var tab = WindowTabs.Where(x => x.View is ProgressView).FirstOrDefault();
                return Tuple.Create(WindowTabs.IndexOf(tab), tab);
            }
        }

        protected Tuple<int, IWindowTabItemViewModel> FinishViewTab
        {
            get
            {
                var tab = WindowTabs.Where(x => x.View is FinishView).FirstOrDefault();
                return Tuple.Create(WindowTabs.IndexOf(tab), tab);
            }
        }

        protected Tuple<int, IWindowTabItemViewModel> HelpViewTab
        {
            get
            {
                var tab = WindowTabs.Where(x => x.View is HelpView).FirstOrDefault();
                return Tuple.Create(WindowTabs.IndexOf(tab), tab);
            }
        }

        /// <summary>
        /// The seven button properties are assigned only in InitializeMainButtons; later changes go
        /// through each button view model's own properties.
        /// </summary>
        public IMainButtonViewModel CancelButtonViewModel
        {
            get => _cancelButtonViewModel;
            private set
            {
                _cancelButtonViewModel = value;
                OnPropertyChanged(nameof(CancelButtonViewModel));
            }
        }

        public IMainButtonViewModel NextButtonViewModel
        {
            get => _nextButtonViewModel;
            private set
            {
                _nextButtonViewModel = value;
                OnPropertyChanged(nameof(NextButtonViewModel));
            }
        }

        public IMainButtonViewModel RepairButtonViewModel
        {
            get => _repairButtonViewModel;
            private set
            {
                _repairButtonViewModel = value;
                OnPropertyChanged(nameof(RepairButtonViewModel));
            }
        }

        public IMainButtonViewModel ModifyButtonViewModel
        {
            get => _modifyButtonViewModel;
            private set
            {
                _modifyButtonViewModel = value;
                OnPropertyChanged(nameof(ModifyButtonViewModel));
            }
        }

        public IMainButtonViewModel UninstallButtonViewModel
        {
            get => _uninstallButtonViewModel;
            private set
            {
                _uninstallButtonViewModel = value;
                OnPropertyChanged(nameof(UninstallButtonViewModel));
            }
        }

        public IMainButtonViewModel BackButtonViewModel
        {
            get => _backButtonViewModel;
            private set
            {
                _backButtonViewModel = value;
                OnPropertyChanged(nameof(BackButtonViewModel));
            }
        }

        public IMainButtonViewModel FinishButtonViewModel
        {
            get => _finishButtonViewModel;
            private set
            {
                _finishButtonViewModel = value;
                OnPropertyChanged(nameof(FinishButtonViewModel));
            }
        }

        public string WindowTitleText
        {
            get => _windowTitleText;
            private set
            {
                _windowTitleText = value;
                OnPropertyChanged(nameof(WindowTitleText));
            }
        }

        public string ProductVersionText
        {
            get => _productVersionText;
            private set
            {
                _productVersionText = value;
                OnPropertyChanged(nameof(ProductVersionText));
            }
        }

        #endregion // Properties

        #region Members

        /// <summary>
        /// Shared with subclasses. The InstallerModel setter writes this field, so the property and
        /// the field hold the same model.
        /// </summary>
        protected IInstallerModel _installerModel;

        /// <summary>
        /// A subclass writing this directly bypasses the property's negative check, the
        /// AllowTabChange flag and the change notification.
        /// </summary>
        protected int _tabControlSelectedIndex;
        /// <summary>
        /// Holds "CancelButton" or "FinishButton" while a popup opened by that button is open.
        /// </summary>
        private string _dialogButtonSourceName;

        private string _windowTitleText;
        private string _productVersionText;

        private IPopupDialogViewModel _popupDialogViewModel;
        private ObservableCollection<IWindowTabItemViewModel> _windowTabs;
        private IMainButtonViewModel _cancelButtonViewModel;
        private IMainButtonViewModel _nextButtonViewModel;
        private IMainButtonViewModel _repairButtonViewModel;
        private IMainButtonViewModel _modifyButtonViewModel;
        private IMainButtonViewModel _uninstallButtonViewModel;
        private IMainButtonViewModel _backButtonViewModel;
        private IMainButtonViewModel _finishButtonViewModel;

        #endregion // Members

        #region Helper Methods

        /// <summary>
        /// Each Create*Button method builds a collapsed, enabled, focusable button with a localized
        /// label and a command that receives this view model. Being virtual, any one can be
        /// replaced in a subclass without touching the others.
        /// </summary>
        protected virtual IMainButtonViewModel CreateCancelButton()
        {
            MainButtonViewModel cancelButtonViewModel = new MainButtonViewModel
            {
                Content = LocalizationProvider.GetString("IDS_BootStrapper_Cancel"),
                Visibility = Visibility.Collapsed,
                IsFocusable = true,
                IsEnabled = true,
                Command = new CancelCommand(this)
            };
            return cancelButtonViewModel;
        }

        protected virtual IMainButtonViewModel CreateNextButton()
        {
            // Next is the only button given AccessibleUnavailableText, and it is the one disabled
            // with a tooltip on the license page.
            MainButtonViewModel nextButtonViewModel = new MainButtonViewModel
            {
                Content = LocalizationProvider.GetString("IDS_BootStrapper_Next"),
                AccessibleUnavailableText = LocalizationProvider.GetString("IDS_Accessibility_NextUnavailable"),
                Visibility = Visibility.Collapsed,
                IsFocusable = true,
                IsEnabled = true,
                Command = new NextCommand(this)
            };
            return nextButtonViewModel;
        }

        protected virtual IMainButtonViewModel CreateRepairButton()
        {
            MainButtonViewModel repairButtonViewModel = new MainButtonViewModel
            {
                Content = LocalizationProvider.GetString("IDS_Modify_Repair"),
                Visibility = Visibility.Collapsed,
                IsFocusable = true,
                IsEnabled = true,
                Command = new RepairCommand(this)
            };
            return repairButtonViewModel;
        }

        protected virtual IMainButtonViewModel CreateModifyButton()
        {
            MainButtonViewModel modifyButtonViewModel = new MainButtonViewModel
            {
                Content = LocalizationProvider.GetString("IDS_Modify_Modify"),
                Visibility = Visibility.Collapsed,
                IsFocusable = true,
                IsEnabled = true,
                Command = new ModifyCommand(this)
            };
            return modifyButtonViewModel;
        }

        protected virtual IMainButtonViewModel CreateUninstallButton()
        {
            MainButtonViewModel uninstallButtonViewModel = new MainButtonViewModel
            {
                Content = LocalizationProvider.GetString("IDS_Modify_Uninstall"),
                Visibility = Visibility.Collapsed,
                IsFocusable = true,
                IsEnabled = true,
                Command = new UninstallCommand(this)
            };
            return uninstallButtonViewModel;
        }

        protected virtual IMainButtonViewModel CreateBackButton()
        {
            MainButtonViewModel backButtonViewModel = new MainButtonViewModel
            {
                Content = LocalizationProvider.GetString("IDS_BootStrapper_Back"),
                Visibility = Visibility.Collapsed,
                IsFocusable = true,
                IsEnabled = true,
                Command = new BackCommand(this)
            };
            return backButtonViewModel;
        }

        protected virtual IMainButtonViewModel CreateFinishButton()
        {
            MainButtonViewModel finishButtonViewModel = new MainButtonViewModel
            {
                Content = LocalizationProvider.GetString("IDS_BootStrapper_Finish"),
                Visibility = Visibility.Collapsed,
                IsFocusable = true,
                IsEnabled = true,
                Command = new FinishCommand(this)
            };
            return finishButtonViewModel;
        }

        /// <summary>
        /// Each property setter raises its own change. The final reset repeats the collapsed and
        /// enabled defaults and also clears Next's tooltip, which the creators leave unset.
        /// </summary>
        protected virtual void InitializeMainButtons()
        {
            CancelButtonViewModel = CreateCancelButton();
            NextButtonViewModel = CreateNextButton();
            RepairButtonViewModel = CreateRepairButton();
            ModifyButtonViewModel = CreateModifyButton();
            UninstallButtonViewModel = CreateUninstallButton();
            BackButtonViewModel = CreateBackButton();
            FinishButtonViewModel = CreateFinishButton();

            ResetMainButtons();
        }

        /// <summary>
        /// Numbers only visible tabs for accessibility: positions and sizes are first cleared to
        /// -1, then visible tabs get 1-based positions. With five tabs where the fourth is hidden,
        /// the others get positions 1 to 4 with size 4, and the hidden one keeps -1. A tab with a
        /// null view counts as not visible.
        /// </summary>
        protected virtual void UpdateTabAutomationProperties()
        {
            var visibleTabs = WindowTabs.Where(tab => tab.View?.Visibility == Visibility.Visible).ToList();

            // Clear automation properties of the tabs
            foreach (var tab in WindowTabs)
            {
                tab.PositionInSet = -1;
                tab.SizeOfSet = -1;
            }

            // Set PositionInSet and SizeOfSet for active tabs only
            for (int i = 0; i < visibleTabs.Count; i++)
            {
                visibleTabs[i].PositionInSet = i + 1;
                visibleTabs[i].SizeOfSet = visibleTabs.Count;
            }
        }

        /// <summary>
        /// The target index goes through the setter, so a tab missing from the set (index -1)
        /// throws ArgumentOutOfRangeException after the current tab has already been disabled.
        /// </summary>
        protected virtual void SwitchToTab(Tuple<int, IWindowTabItemViewModel> tabTuple)
        {
            WindowTabs[TabControlSelectedIndex].IsEnabled = false;

            TabControlSelectedIndex = tabTuple.Item1;

            WindowTabs[TabControlSelectedIndex].IsEnabled = true;

            RunViewLogic();
        }

        /// <summary>
        /// Entering Summary starts planning and entering Progress starts applying; other views
        /// start nothing. Only forward moves (NextScreen and SwitchToTab) call this.
        /// </summary>
        protected virtual void RunViewLogic()
        {
            if (WindowTabs[TabControlSelectedIndex].View is SummaryView)
            {
                _installerModel.RunPlanStage();
            }
            else if (WindowTabs[TabControlSelectedIndex].View is ProgressView)
            {
                _installerModel.RunApplyStage();
            }
        }

        /// <summary>
        /// Welcome and Modify tabs are created enabled, matching the starting index 0 in their
        /// sets. License, Summary, Progress, Finish and Help tabs start disabled and are enabled
        /// only when navigation reaches them.
        /// </summary>
        protected virtual IWindowTabItemViewModel CreateWelcomeViewTab()
        {
            var welcomeViewModel = new WelcomeViewModel(this);
            var welcomeViewTab = new WindowTabItemViewModel
            {
                Header = LocalizationProvider.GetString("IDS_Tab_Welcome"),
                IsEnabled = true,
                View = new WelcomeView(welcomeViewModel),
                ViewModel = welcomeViewModel
            };

            return welcomeViewTab;
        }

        protected virtual IWindowTabItemViewModel CreateModifyViewTab()
        {
            var modifyViewModel = new ModifyViewModel(this);
            var modifyViewTab = new WindowTabItemViewModel
            {
                Header = LocalizationProvider.GetString("IDS_Tab_Modify"),
                IsEnabled = true,
                View = new ModifyView(modifyViewModel),
                ViewModel = modifyViewModel
            };

            return modifyViewTab;
        }

        protected virtual IWindowTabItemViewModel CreateLicenseViewTab()
        {
            var licenseViewModel = new LicenseViewModel(this);
            var licenseViewTab = new WindowTabItemViewModel
            {
                Header = LocalizationProvider.GetString("IDS_Tab_EULA"),
                IsEnabled = false,
                View = new LicenseView(licenseViewModel),
                ViewModel = licenseViewModel
            };

            return licenseViewTab;
        }

        protected virtual IWindowTabItemViewModel CreateSummaryViewTab()
        {
            var summaryViewModel = new SummaryViewModel(this);
            var summaryViewTab = new WindowTabItemViewModel
            {
                Header = LocalizationProvider.GetString("IDS_Tab_Summary"),
                IsEnabled = false,
                View = new SummaryView(summaryViewModel),
                ViewModel = summaryViewModel
            };

            return summaryViewTab;
        }

        protected virtual IWindowTabItemViewModel CreateProgressViewTab()
        {
            var progressViewModel = new ProgressViewModel(this);
            var progressViewTab = new WindowTabItemViewModel
            {
                Header = LocalizationProvider.GetString("IDS_Tab_Progress"),
                IsEnabled = false,
                View = new ProgressView(progressViewModel),
                ViewModel = progressViewModel
            };

            return progressViewTab;
        }

        protected virtual IWindowTabItemViewModel CreateFinishViewTab()
        {
            var finishViewModel = new FinishViewModel(this);
            var finishViewTab = new WindowTabItemViewModel
            {
                Header = LocalizationProvider.GetString("IDS_Tab_Finish"),
                IsEnabled = false,
                View = new FinishView(finishViewModel),
                ViewModel = finishViewModel
            };

            return finishViewTab;
        }

        protected virtual IWindowTabItemViewModel CreateHelpViewTab()
        {
            var helpViewModel = new HelpViewModel(this);
            var helpViewTab = new WindowTabItemViewModel
            {
                Header = LocalizationProvider.GetString("IDS_Tab_Help"),
                IsEnabled = false,
                View = new HelpView(helpViewModel),
                ViewModel = helpViewModel
            };

            return helpViewTab;
        }

        /// <summary>
        /// Passive display gets the progress tab alone; OnFinalize closes the installer rather than
        /// looking for a Finish tab.
        /// </summary>
        protected virtual void InitializePassiveTabs()
        {
            var progressViewTab = CreateProgressViewTab();
            WindowTabs.Add(progressViewTab);
        }

        /// <summary>
        /// Modify set order is Modify 0, Summary 1, Progress 2, Finish 3. There is no Welcome or
        /// License tab, so Back from Summary returns to Modify.
        /// </summary>
        protected virtual void InitializeModifyTabs()
        {
            var modifyViewTab = CreateModifyViewTab();
            var summaryViewTab = CreateSummaryViewTab();
            var progressViewTab = CreateProgressViewTab();
            var finishViewTab = CreateFinishViewTab();

            WindowTabs.Add(modifyViewTab);
            WindowTabs.Add(summaryViewTab);
            WindowTabs.Add(progressViewTab);
            WindowTabs.Add(finishViewTab);
        }

        protected virtual void InitializeHelpTabs()
        {
            var helpViewTab = CreateHelpViewTab();
            WindowTabs.Add(helpViewTab);
        }

        protected virtual void InitializeInstallTabs()
        {
            // The license tab is added only when the bundle has RTF license text, which shifts
            // later indexes: Summary is at 2 with it and at 1 without it. The *ViewTab lookups
            // search by view type, so they stay correct either way.
            bool hasEula = !string.IsNullOrEmpty(InstallerModel.Bundle.RtfLicense);

            var welcomeViewTab = CreateWelcomeViewTab();
            IWindowTabItemViewModel licenseViewTab = null;
            if (hasEula)
            {
                licenseViewTab = CreateLicenseViewTab();
            }

            var summaryViewTab = CreateSummaryViewTab();
            var progressViewTab = CreateProgressViewTab();
            var finishViewTab = CreateFinishViewTab();

            WindowTabs.Add(welcomeViewTab);
            if (hasEula)
            {
                WindowTabs.Add(licenseViewTab);
            }
            WindowTabs.Add(summaryViewTab);
            WindowTabs.Add(progressViewTab);
            WindowTabs.Add(finishViewTab);
        }

        protected void InitializeTabs()
        {
            // Builds tabs once per window: a second Idle notification finds tabs present, logs and
            // returns.
            if (WindowTabs.Count > 0)
            {
                Logger.Instance.Log(LogLevel.Error, $"{WindowTabs} was already initialized.");
                return;
            }

            // Passive display takes priority over the launch action. Modify and Help get their own
            // sets, and every other action gets the install set.
            if (InstallerModel.Display == Display.Passive)
            {
                InitializePassiveTabs();
            }
            else if (InstallerModel.LaunchAction == LaunchAction.Modify)
            {
                InitializeModifyTabs();
            }
            else if (InstallerModel.LaunchAction == LaunchAction.Help)
            {
                InitializeHelpTabs();
            }
            else
            {
                InitializeInstallTabs();
            }

            // Runs after the set is built, so numbering covers exactly the tabs just added.
            UpdateTabAutomationProperties();
        }

        protected virtual void OnFinalize()
        {
            // Passive runs close as soon as Finalize is reached. Otherwise the window moves to the
            // Finish tab unless it is already there; a set without a Finish tab, such as the help
            // set, makes SwitchToTab throw.
            if (InstallerModel.Display == Display.Passive)
            {
                _installerModel.CloseInstaller();
                return;
            }

            // Switch to finish page
            if (! (WindowTabs[TabControlSelectedIndex].View is FinishView))
            {
                this.SwitchToTab(FinishViewTab);
            }
        }

        /// <summary>
        /// Every property change of this view model passes here, so InstallerModel must already be
        /// set for GetType to work; Init assigns it before raising any other change. The check
        /// matches a name built from the model's runtime type, for example "InstallerModel.State"
        /// for a model of class InstallerModel.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == InstallerModel.GetType().Name + ".State")
            {
                // These three cases are routed through RunOnUIThread because they change
                // WindowTabs or bound button state, which WPF only allows on the UI thread. Other
                // states are ignored.
                switch (InstallerModel.State)
                {
                    case InstallerState.Idle:
                        _installerModel.RunOnUIThread(InitializeTabs);
                        break;
                    case InstallerState.Applying:
                        _installerModel.RunOnUIThread(() => { this.CancelButtonViewModel.IsEnabled = true; });
                        break;
                    case InstallerState.Finalize:
                        _installerModel.RunOnUIThread(OnFinalize);
                        break;
                }
            }
        }

        /// <summary>
        /// Placeholder name paired with the bundle version when Init builds the version text.
        /// </summary>
        private const string PRODUCT_VERSION = "ProductVersion";

        #endregion // Helper Methods
    }
}
