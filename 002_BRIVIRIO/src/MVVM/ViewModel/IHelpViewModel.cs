namespace BRIVIRIO.MVVM.ViewModel
{
    /// <summary>
    /// View model of the help page; implemented by HelpViewModel.
    /// </summary>
    public interface IHelpViewModel : IViewModelBase
    {
    }
}
