namespace BRIVIRIO.MVVM.ViewModel
{
    /// <summary>
    /// View model of the summary page; implemented by SummaryViewModel.
    /// </summary>
    public interface ISummaryViewModel : IViewModelBase
    {
    }
}
