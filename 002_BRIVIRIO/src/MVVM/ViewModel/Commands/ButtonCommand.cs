/*
 * Abstract base for the installer's button commands: a subclass gets the install window view model
 * through this constructor, decides in CanExecute whether its button is enabled and passes the
 * click to that view model in Execute.
 */
using System;
using System.Windows.Input;

namespace BRIVIRIO.MVVM.ViewModel.Commands
{
    public abstract class ButtonCommand: ICommand
    {
        #region Protected Members

        protected IInstallWindowViewModel _installWindowViewModel;

        #endregion Protected Members

        #region ICommand

        /// <summary>
        /// WPF asks CanExecute again when CommandManager raises RequerySuggested, not when a view
        /// model property changes.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public abstract bool CanExecute(object parameter);

        public abstract void Execute(object parameter);

        #endregion ICommand

        #region Constructor

        public ButtonCommand(IInstallWindowViewModel installWindowViewModel)
        {
            _installWindowViewModel = installWindowViewModel;
        }

        #endregion Constructor
    }
}
