namespace BRIVIRIO.MVVM.ViewModel
{
    /// <summary>
    /// View model of the welcome page; implemented by WelcomeViewModel.
    /// </summary>
    public interface IWelcomeViewModel : IViewModelBase
    {
    }
}
