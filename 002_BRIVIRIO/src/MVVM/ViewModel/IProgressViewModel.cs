namespace BRIVIRIO.MVVM.ViewModel
{
    /// <summary>
    /// View model of the progress page; implemented by ProgressViewModel.
    /// </summary>
    public interface IProgressViewModel : IViewModelBase
    {
    }
}
