/*
 * Command for the Finish button: CanExecute always returns true, and Execute passes the click to
 * the install window view model's OnFinishClicked handler.
 */
namespace BRIVIRIO.MVVM.ViewModel.Commands
{
    public class FinishCommand : ButtonCommand
    {
        #region Constructor

        public FinishCommand(IInstallWindowViewModel installWindowViewModel) :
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
            _installWindowViewModel.OnFinishClicked();
        }

        #endregion Public Methods
    }
}
