/*
 * Bindable state for the installer's modal popup: whether it is open, its icon and message, its
 * two button labels and the visibility of its content, buttons and progress bar panels. Every
 * member is virtual, and each setter stores its value and raises a change notification under its
 * own name without comparing old and new values. CancelCommand reads IsOpen, so the main Cancel
 * button counts as unavailable while the popup is open.
 */
using MaterialDesignThemes.Wpf;
using System.ComponentModel;
using CommonUtils.Wpf;
using BRIVIRIO.Core.Localization;
using System.Windows;

namespace BRIVIRIO.MVVM.ViewModel.Components
{
    public class PopupDialogViewModel : PropogatedPropertyBase, IPopupDialogViewModel, INotifyPropertyChanged
    {
        #region Bindable Data members

        /// <summary>
        /// These two properties return constant names instead of stored values and raise no change
        /// notification; overriding them is the only way to change what they return.
        /// </summary>
        public virtual string CancelCommandParameterBinding { get { return "CancelCommandParameter"; } }

        public virtual string AcceptCommandParameterBinding { get { return "AcceptCommandParameter"; } }

        #endregion Bindable Data members

        #region Private Members

        private bool _isOpen;
        private PackIconKind _icon;
        private string _message;
        private string _acceptButtonContent;
        private string _cancelButtonContent;
        private Visibility _contentPanelVisibility;
        private Visibility _buttonsPanelVisibility;
        private Visibility _progressBarPanelVisibility;

        #endregion Private Members

        #region Constructor

        public PopupDialogViewModel(ILocalizationProvider localizationProvider)
        {
            // Initialize properties to defaults
            _isOpen = false;
            // The popup starts closed with a warning icon, an empty message and all three panels
            // collapsed; both button labels stay null until they are set.
            _icon = PackIconKind.WarningOutline;
            _message = string.Empty;
            _contentPanelVisibility = Visibility.Collapsed;
            _buttonsPanelVisibility = Visibility.Collapsed;
            _progressBarPanelVisibility = Visibility.Collapsed;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// CancelCommand.CanExecute returns false while this is true; the Cancel button sees the
        /// change only when WPF requeries commands, because this setter raises PropertyChanged
        /// alone.
        /// </summary>
        public virtual bool IsOpen
        {
            get { return _isOpen; }

            set
            {
                _isOpen = value;

                OnPropertyChanged("IsOpen");
            }
        }

        public virtual PackIconKind Icon
        {
            get { return _icon; }

            set
            {
                _icon = value;

                OnPropertyChanged("Icon");
            }
        }

        public virtual string Message
        {
            get { return _message; }

            set
            {
                _message = value;

                OnPropertyChanged("Message");
            }
        }

        public virtual string AcceptButtonContent
        {
            get { return _acceptButtonContent; }

            set
            {
                _acceptButtonContent = value;

                OnPropertyChanged("AcceptButtonContent");
            }
        }

        public virtual string CancelButtonContent
        {
            get { return _cancelButtonContent; }

            set
            {
                _cancelButtonContent = value;

                OnPropertyChanged("CancelButtonContent");
            }
        }

        /// <summary>
        /// The three panel visibilities are independent: nothing here keeps them mutually
        /// exclusive, so each one has to be set separately.
        /// </summary>
        public virtual Visibility ContentPanelVisibility
        {
            get{ return _contentPanelVisibility; }

            set
            {
                _contentPanelVisibility = value;

                OnPropertyChanged("ContentPanelVisibility");
            }
        }

        public virtual Visibility ButtonsPanelVisibility
        {
            get { return _buttonsPanelVisibility; }

            set
            {
                _buttonsPanelVisibility = value;

                OnPropertyChanged("ButtonsPanelVisibility");
            }
        }

        public virtual Visibility ProgressBarPanelVisibility
        {
            get { return _progressBarPanelVisibility; }

            set
            {
                _progressBarPanelVisibility = value;

                OnPropertyChanged("ProgressBarPanelVisibility");
            }
        }

        #endregion Properties
    }
}
