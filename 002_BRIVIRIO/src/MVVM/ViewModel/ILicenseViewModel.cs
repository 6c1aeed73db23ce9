namespace BRIVIRIO.MVVM.ViewModel
{
    /// <summary>
    /// View model of the licence page; implemented by LicenseViewModel.
    /// </summary>
    public interface ILicenseViewModel : IViewModelBase
    {
        /// <summary>
        /// Read by the window view model when the licence page is shown again.
        /// </summary>
        bool IsEulaAccepted { get; }
    }
}
