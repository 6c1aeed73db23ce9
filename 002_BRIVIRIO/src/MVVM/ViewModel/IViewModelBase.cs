namespace BRIVIRIO.MVVM.ViewModel
{
    /// <summary>
    /// Page view model; implemented by ViewModelBase. The views take the page interfaces as
    /// constructor parameters and bind to the class's properties.
    /// </summary>
    public interface IViewModelBase
    {
    }
}
