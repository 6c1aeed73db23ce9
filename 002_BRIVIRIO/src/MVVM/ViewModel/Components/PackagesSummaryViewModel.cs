/*
 * One group on the summary screen: the package action it stands for, its localized heading, its
 * visibility, and the packages listed under it with the same string keys as the bundle's package
 * dictionary. SummaryViewModel creates one per action state, clears and refills Packages and sets
 * Visibility from whether the group has entries.
 */
using CommonUtils.Wpf;
using BRIVIRIO.MVVM.Model.Data;
using System.Windows;

namespace BRIVIRIO.MVVM.ViewModel.Components
{
    public class PackagesSummaryViewModel : PropogatedPropertyBase, IPackagesSummaryViewModel
    {
        #region Private Members

        private WixToolset.BootstrapperApplicationApi.ActionState _actionState;
        private string _summaryMessageText;
        /// <summary>
        /// Defaults to Visible; SummaryViewModel sets Collapsed when it creates each panel.
        /// </summary>
        private Visibility _visibility;

        #endregion Private Members

        #region Constructor

        public PackagesSummaryViewModel()
        {

        }

        #endregion Constructor

        #region Properties

        public WixToolset.BootstrapperApplicationApi.ActionState ActionState
        {
            get{ return _actionState; }

            set
            {
                _actionState = value;

                OnPropertyChanged("ActionState");
            }
        }

        public string SummaryMessageText
        {
            get { return _summaryMessageText; }

            set
            {
                _summaryMessageText = value;

                OnPropertyChanged("SummaryMessageText");
            }
        }
        public Visibility Visibility
        {
            get { return _visibility; }

            set
            {
                _visibility = value;

                OnPropertyChanged("Visibility");
            }
        }

        /// <summary>
        /// Created once per instance with a private setter, so callers clear and refill this
        /// dictionary instead of replacing it, and bindings keep observing the same object.
        /// </summary>
        public ObservableDictionary<string, Package> Packages { get; private set; } = new ObservableDictionary<string, Package>();

        #endregion Properties
    }
}
