/*
 * Main window view model contract: a tab control over WindowTabs, driven by
 * TabControlSelectedIndex and AllowTabChange, seven main buttons (cancel, next, repair, modify,
 * uninstall, back, finish) each with its own IMainButtonViewModel, and a popup dialog. Its methods
 * move between screens, react to button, EULA-checkbox and tab-selection events, set up and handle
 * the popup, and switch to the progress screen.
 */
using System.Collections.ObjectModel;

using BRIVIRIO.Core.Localization;
using BRIVIRIO.MVVM.ViewModel.Components;

namespace BRIVIRIO.MVVM.ViewModel
{
    public interface IInstallWindowViewModel
    {
        int TabControlSelectedIndex { get; set; }
        bool AllowTabChange { get; set; }
        Model.IInstallerModel InstallerModel { get; }
        ILocalizationProvider LocalizationProvider { get; }
        ObservableCollection<IWindowTabItemViewModel> WindowTabs { get; }
        IPopupDialogViewModel PopupDialogViewModel { get; }
        IMainButtonViewModel CancelButtonViewModel { get; }
        IMainButtonViewModel NextButtonViewModel { get; }
        IMainButtonViewModel RepairButtonViewModel { get; }
        IMainButtonViewModel ModifyButtonViewModel { get; }
        IMainButtonViewModel UninstallButtonViewModel { get; }
        IMainButtonViewModel BackButtonViewModel { get; }
        IMainButtonViewModel FinishButtonViewModel { get; }

        void ResetMainButtons();
        void CloseWindow();
        void CancelInstallation();
        void NextScreen();
        void PreviousScreen();
        void OnRepairClicked();
        void OnModifyClicked();
        void OnUninstallClicked();
        /// <summary>
        /// Sets the popup's icon, message and the text of its accept and cancel buttons.
        /// </summary>
        void SetPopupDialog(MaterialDesignThemes.Wpf.PackIconKind packIconKind, string message, string acceptButtonContent, string cancelButtonContent);
        /// <summary>
        /// Both popup handlers take a string: the source button's name on open and a parameter on
        /// close.
        /// </summary>
        void HandlePopupDialogOpenEvent(string dialogButtonSourceName);
        void HandlePopupDialogCloseEvent(string parameter);
        void WindowTabControlSelectionChanged();
        void OnAcceptEulaChecked();
        void OnAcceptEulaUnchecked();
        void OnCancelClicked();
        void OnFinishClicked();
        void SwitchToProgress();
        void DisableNextButton();
        void EnableNextButton();
    }
}
