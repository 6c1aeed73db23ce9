/*
 * Base for the page view models: it stores the shared install window view model and subscribes its
 * overridable OnPropogatedPropertyChangedEvent handler to that object's PropertyChanged event, so
 * subclasses react to installer changes by overriding the handler. It also exposes the window's
 * localization provider.
 */
using CommonUtils.Wpf;
using System.Windows;
using BRIVIRIO.Core.Localization;

namespace BRIVIRIO.MVVM.ViewModel
{
    public class ViewModelBase : PropogatedPropertyBase, IViewModelBase
    {
        #region Private Members

        IInstallWindowViewModel _installWindowViewModel;

        #endregion Private Members

        #region Constructor

        public ViewModelBase(IInstallWindowViewModel installWindowViewModel)
        {
            InstallWindowViewModel = installWindowViewModel;
        }

        #endregion Constructor

        #region Properties

        public IInstallWindowViewModel InstallWindowViewModel 
        {
            get{ return _installWindowViewModel; }

            private set
            {
                IInstallWindowViewModel oldVal = _installWindowViewModel;
                _installWindowViewModel = value;

                // Moving the subscription from the old object to the new one keeps only one
                // handler attached. Both casts require a PropogatedPropertyBase; otherwise "as"
                // yields null and the event access throws.
                if (oldVal != null)
                {
                    (oldVal as PropogatedPropertyBase).PropertyChanged -= OnPropogatedPropertyChangedEvent;
                }

                if (_installWindowViewModel != null)
                {
                    (_installWindowViewModel as PropogatedPropertyBase).PropertyChanged += OnPropogatedPropertyChangedEvent;
                }

                OnPropertyChanged("InstallWindowViewModel");
            }
        }
        
        public ILocalizationProvider LocalizationProvider
        {
            get { return this.InstallWindowViewModel.LocalizationProvider; }
        }

        #endregion Properties
    }
}
