using System.Windows.Controls;

namespace BRIVIRIO.MVVM.ViewModel.Components
{
    /// <summary>
    /// One tab of the window; implemented by WindowTabItemViewModel.
    /// </summary>
    public interface IWindowTabItemViewModel
    {
        bool IsEnabled { get; set; }
        int PositionInSet { get; set; }
        int SizeOfSet { get; set; }
        UserControl View { get; set; }
        ViewModelBase ViewModel { get; set; }
    }
}
