/*
 * Bindable state for one of the installer window's main buttons, covering its text, look,
 * availability, accessible texts and the command it runs. Each setter stores the value and then
 * raises a change notification under the property's own name, with no equality check, so assigning
 * the same value again still notifies every binding. The command is assigned from outside, so the
 * same button view model can be pointed at another command by replacing Command.
 */
using CommonUtils.Wpf;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace BRIVIRIO.MVVM.ViewModel.Components
{
    public class MainButtonViewModel : PropogatedPropertyBase, IMainButtonViewModel, INotifyPropertyChanged
    {
        #region Private Members

        private string _content;
        /// <summary>
        /// Starts as Visibility.Visible, the enum's zero value, until a caller assigns it.
        /// </summary>
        private Visibility _visibility;
        private bool _isFocusable;
        private bool _isEnabled;
        private string _tooltipText;
        private string _accessibleUnavailableText;
        private ICommand _command;

        #endregion Private Members

        #region Constructor

        public MainButtonViewModel()
        {
            // Buttons start enabled; the other fields keep their defaults, so IsFocusable starts
            // false and every text and the command start null.
            IsEnabled = true;
        }

        #endregion Constructor

        #region Properties

        public string Content
        {
            get{ return _content; }

            set
            {
                _content = value;

                OnPropertyChanged("Content");
            }
        }

        public Visibility Visibility
        {
            get {return _visibility; }

            set
            {
                _visibility = value;

                OnPropertyChanged("Visibility");
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the button is focusable.
        /// This Property is used to circumvent tab focus in the UI AFTER the button has been clicked and it is disabled
        /// </summary>
        public bool IsFocusable
        {
            get { return _isFocusable; }

            set
            {
                _isFocusable = value;

                OnPropertyChanged("IsFocusable");
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }

            set
            {
                _isEnabled = value;

                OnPropertyChanged("IsEnabled");
            }
        }

        public string TooltipText
        {
            get { return _tooltipText; }

            set
            {
                _tooltipText = value;

                OnPropertyChanged("TooltipText");
            }
        }

        public string AccessibleUnavailableText
        {
            get { return _accessibleUnavailableText; }

            set
            {
                _accessibleUnavailableText = value;

                OnPropertyChanged("AccessibleUnavailableText");
            }
        }

        public ICommand Command
        {
            get { return _command; }

            set
            {
                _command = value;

                // Raising the notification lets a bound button pick up a replacement command
                // together with its CanExecute state.
                OnPropertyChanged("Command");
            }
        }

        #endregion Properties
    }
}
