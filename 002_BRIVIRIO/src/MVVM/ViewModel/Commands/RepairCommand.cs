/*
 * Command for the Repair button: CanExecute always returns true, and Execute passes the click to
 * the install window view model's OnRepairClicked handler.
 */
namespace BRIVIRIO.MVVM.ViewModel.Commands
{
    public class RepairCommand : ButtonCommand
    {
        #region Constructor

        public RepairCommand(IInstallWindowViewModel installWindowViewModel) :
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
            _installWindowViewModel.OnRepairClicked();
        }

        #endregion Public Methods
    }
}
