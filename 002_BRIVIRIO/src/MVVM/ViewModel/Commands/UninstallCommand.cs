/*
 * Command for the Uninstall button: CanExecute always returns true, and Execute passes the click
 * to the install window view model's OnUninstallClicked handler.
 */
namespace BRIVIRIO.MVVM.ViewModel.Commands
{
    public class UninstallCommand : ButtonCommand
    {
        #region Constructor

        public UninstallCommand(IInstallWindowViewModel installWindowViewModel) :
            base(installWindowViewModel)
        { }

        #endregion Constructor

        #region Public Methods

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            _installWindowViewModel.OnUninstallClicked();
        }

        #endregion Public Methods
    }
}
