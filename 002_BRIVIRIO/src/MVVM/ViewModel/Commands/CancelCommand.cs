/*
 * Command for the Cancel button: it is enabled only while the popup dialog is closed, and
 * executing it passes the click to the install window view model's OnCancelClicked.
 */
namespace BRIVIRIO.MVVM.ViewModel.Commands
{
    public class CancelCommand : ButtonCommand
    {
        #region Constructor

        public CancelCommand(IInstallWindowViewModel installWindowViewModel) :
            base(installWindowViewModel)
        { }

        #endregion Constructor

        #region Public Methods

        public override bool CanExecute(object parameter)
        {
            return !_installWindowViewModel.PopupDialogViewModel.IsOpen;
        }

        public override void Execute(object parameter)
        {
            _installWindowViewModel.OnCancelClicked();
        }

        #endregion Public Methods
    }
}
