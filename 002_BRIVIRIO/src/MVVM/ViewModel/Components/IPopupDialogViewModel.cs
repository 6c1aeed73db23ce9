/*
 * Bindable popup state: a Material Design icon, a message and accept and cancel labels. Three
 * Visibility properties choose which of the content, buttons and progress bar panels appear.
 */
using System.Windows;

using MaterialDesignThemes.Wpf;

namespace BRIVIRIO.MVVM.ViewModel.Components
{
    /// <summary>
    /// State of the popup dialog; implemented by PopupDialogViewModel.
    /// </summary>
    public interface IPopupDialogViewModel
    {
        bool IsOpen { get; set; }
        PackIconKind Icon { get; set; }
        string Message { get; set; }
        string AcceptButtonContent { get; set; }
        string CancelButtonContent { get; set; }
        Visibility ContentPanelVisibility { get; set; }
        Visibility ButtonsPanelVisibility { get; set; }
        Visibility ProgressBarPanelVisibility { get; set; }
    }
}
