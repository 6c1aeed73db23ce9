/*
 * Bindable data for one tab of the installer window: its header, enabled flag, a position and set
 * size, the view it hosts and that view's view model. Setters raise change notifications, and the
 * position and size setters reject any value below 1 except the -1 unset marker.
 */
using CommonUtils.Wpf;
using System;
using System.Windows.Controls;

namespace BRIVIRIO.MVVM.ViewModel.Components
{
    public class WindowTabItemViewModel : PropogatedPropertyBase, IWindowTabItemViewModel
    {
        #region Backing Fields

        private string _header;
        private bool _isEnabled;
        /// <summary>
        /// -1 means not set; both counters start there.
        /// </summary>
        private int _positionInSet = -1;
        private int _sizeOfSet = -1;
        private UserControl _view;

        #endregion Backing Fields

        #region IWindowTabItemViewModel

        public string Header
        {
            get { return _header; }

            set
            {
                _header = value;
                OnPropertyChanged("Header");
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

        public int PositionInSet
        {
            get { return _positionInSet; }

            set
            {
                // Accepts -1 or any value of 1 or more: 3 and -1 pass, while 0 and -2 throw
                // ArgumentOutOfRangeException and leave the old value in place.
                if (value != -1 && value < 1)
                { throw new ArgumentOutOfRangeException("value"); }

                _positionInSet = value;
                OnPropertyChanged("PositionInSet");
            }
        }

        public int SizeOfSet
        {
            get { return _sizeOfSet; }

            set
            {
                if (value != -1 && value < 1)
                { throw new ArgumentOutOfRangeException("value"); }

                _sizeOfSet = value;
                OnPropertyChanged("SizeOfSet");
            }
        }

        public UserControl View
        {
            get { return _view; }

            set
            {
                _view = value;
                OnPropertyChanged("View");
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification, unlike the other members.
        /// </summary>
        public ViewModelBase ViewModel { get; set; }

        #endregion IWindowTabItemViewModel

        #region Overrides

        /// <summary>
        /// Returns Header, which is null until it is set.
        /// </summary>
        public override string ToString()
        {
            return Header;
        }

        public WindowTabItemViewModel()
        {
        }

        #endregion Overrides
    }
}
