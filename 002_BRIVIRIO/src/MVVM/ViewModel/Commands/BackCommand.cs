/*
 * Command bound to the wizard's Back button: CanExecute always returns true, and Execute asks the
 * shared install window view model to go back to the previous screen.
 */
namespace BRIVIRIO.MVVM.ViewModel.Commands
{
    public class BackCommand : ButtonCommand
    {
        #region Constructor

        public BackCommand(IInstallWindowViewModel installWindowViewModel) :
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
            _installWindowViewModel.PreviousScreen();
        }

        #endregion Public Methods
    }
}
