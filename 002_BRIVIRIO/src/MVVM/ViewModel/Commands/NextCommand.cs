/*
 * Command for the Next button: CanExecute always returns true, and Execute asks the shared install
 * window view model to advance to the next screen.
 */
namespace BRIVIRIO.MVVM.ViewModel.Commands
{
    public class NextCommand : ButtonCommand
    {
        #region Constructor

        public NextCommand(IInstallWindowViewModel installWindowViewModel) :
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
            _installWindowViewModel.NextScreen();
        }

        #endregion Public Methods
    }
}
