using System.Windows;

namespace BRIVIRIO.MVVM.ViewModel.Components
{
    /// <summary>
    /// One wizard button as the window view model drives it; implemented by MainButtonViewModel.
    /// </summary>
    public interface IMainButtonViewModel
    {
        Visibility Visibility { get; set; }
        bool IsEnabled { get; set; }
        string TooltipText { get; set; }
    }
}
