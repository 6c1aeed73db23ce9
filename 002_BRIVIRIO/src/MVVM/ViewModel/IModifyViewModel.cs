namespace BRIVIRIO.MVVM.ViewModel
{
    /// <summary>
    /// View model of the modify page; implemented by ModifyViewModel.
    /// </summary>
    public interface IModifyViewModel : IViewModelBase
    {
    }
}
