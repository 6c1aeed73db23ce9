/*
 * Command for the Modify button: CanExecute always returns true, and Execute passes the click to
 * the install window view model's OnModifyClicked handler.
 */
namespace BRIVIRIO.MVVM.ViewModel.Commands
{
    public class ModifyCommand : ButtonCommand
    {
        #region Constructor

        public ModifyCommand(IInstallWindowViewModel installWindowViewModel) :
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
            _installWindowViewModel.OnModifyClicked();
        }

        #endregion Public Methods
    }
}
