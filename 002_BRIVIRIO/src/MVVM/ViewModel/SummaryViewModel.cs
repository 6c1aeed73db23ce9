/*
 * View model for the summary page: it sorts the bundle's packages into four panels, one each for
 * install, repair, uninstall and modify, and shows only the panels that have entries. It reacts to
 * change events from the install window view model. A change of the installer model's State
 * switches between the loading icon, the summary and a fully hidden page. A change anywhere under
 * the bundle's package collection clears and refills every panel. Both reactions go through the
 * installer model's RunOnUIThread. The per-action panel properties find panels by action state, so
 * they depend on InitializePackagesPanels having filled PackagesSummaryPanels first.
 */
using CommonUtils.Wpf;
using BRIVIRIO.MVVM.Model.Data;
using BRIVIRIO.MVVM.ViewModel.Components;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace BRIVIRIO.MVVM.ViewModel
{
    public class SummaryViewModel : ViewModelBase, ISummaryViewModel
    {
        #region Private Members

        private Visibility _summaryPanelVisibility;
        private Visibility _loadingIconVisibility;

        #endregion Private Members

        #region Constructor

        public SummaryViewModel(IInstallWindowViewModel installWindowViewModel) : base(installWindowViewModel)
        {
            PackagesSummaryVisibility = Visibility.Collapsed;
            // Both start collapsed; only the Planning and Summary states make one of them visible.
            LoadingIconVisibility = Visibility.Collapsed;

            // Initialize the summary package panels
            InitializePackagesPanels();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Collection of PackagesSummaryPanel's
        /// </summary>
        public ObservableCollection<IPackagesSummaryViewModel> PackagesSummaryPanels { get; private set; }

        /// <summary>
        /// Collapses the whole package summary panel
        /// </summary>
        public Visibility PackagesSummaryVisibility
        {
            get
            {
                return _summaryPanelVisibility;
            }

            set
            {
                _summaryPanelVisibility = value;

                OnPropertyChanged("PackagesSummaryVisibility");
            }
        }

        /// <summary>
        /// Visibility of the loading icon
        /// </summary>
        public Visibility LoadingIconVisibility
        {
            get
            {
                return _loadingIconVisibility;
            }

            set
            {
                _loadingIconVisibility = value;

                OnPropertyChanged("LoadingIconVisibility");
            }
        }

        /// <summary>
        /// Package panel containing the packages to Install
        /// </summary>
        public IPackagesSummaryViewModel InstallPackagesPanel
        {
            get
            {
                // Returns the first panel whose ActionState is Install, or null if there is none;
                // the four panels built in InitializePackagesPanels give exactly one per state.
                // The search runs on every read and raises no change notification.
                return PackagesSummaryPanels.Where(x => x.ActionState == WixToolset.BootstrapperApplicationApi.ActionState.Install).
                    FirstOrDefault();
            }
        }
        /// <summary>
        /// Package panel containing the packages to Repair
        /// </summary>
        public IPackagesSummaryViewModel RepairPackagesPanel
        {
            get
            {
                return PackagesSummaryPanels.Where(x => x.ActionState == WixToolset.BootstrapperApplicationApi.ActionState.Repair).
                    FirstOrDefault();
            }
        }

        /// <summary>
        /// Package panel containing the packages to Uninstall
        /// </summary>
        public IPackagesSummaryViewModel UninstallPackagesPanel
        {
            get
            {
                return PackagesSummaryPanels.Where(x => x.ActionState == WixToolset.BootstrapperApplicationApi.ActionState.Uninstall).
                    FirstOrDefault();
            }
        }

        /// <summary>
        /// Package panel containing the packages to Modify
        /// </summary>
        public IPackagesSummaryViewModel ModifyPackagesPanel
        {
            get
            {
                return PackagesSummaryPanels.Where(x => x.ActionState == WixToolset.BootstrapperApplicationApi.ActionState.Modify).
                    FirstOrDefault();
            }
        }

        #endregion Properties

        #region Protected Methods

        protected override void OnPropogatedPropertyChangedEvent(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropogatedPropertyChangedEvent(sender, e);

            // The key has the form "SenderTypeName.PropertyName"; a State change matches only when
            // it arrives as "WindowType.ModelType.State", built here from the live instances' type
            // names.
            string changedPropertyName = sender.GetType().Name + "." + e.PropertyName;

            // State is compared exactly and checked first, so a State change never triggers a
            // package refill.
            if (changedPropertyName == InstallWindowViewModel.GetType().Name + "." + InstallWindowViewModel.InstallerModel.GetType().Name + ".State")
            {
                InstallWindowViewModel.InstallerModel.RunOnUIThread(OnInstallerStateUpdated);
            }
            else if (changedPropertyName.StartsWith(InstallWindowViewModel.GetType().Name + "." +
                    InstallWindowViewModel.InstallerModel.GetType().Name + "." +
                    InstallWindowViewModel.InstallerModel.Bundle.GetType().Name + "." +
                    InstallWindowViewModel.InstallerModel.Bundle.Packages.GetType().Name))
            {
                // StartsWith lets any key that begins with the window, model, bundle and
                // package-collection type names trigger a full refill, including longer names that
                // continue that path.
                InstallWindowViewModel.InstallerModel.RunOnUIThread(OnInstallerPackagesUpdated);
            }
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Sorts the bundle's packages into the summary panels by their action state
        /// </summary>
        private void UpdatePackages()
        {
            // Only adds entries: OnInstallerPackagesUpdated clears the panels first, and the
            // constructor calls this on new panels, so entries from an earlier pass don't remain.
            foreach (KeyValuePair<string, Package> package in InstallWindowViewModel.InstallerModel.Bundle.Packages)
            {
                // Packages without a display name or not marked to show are skipped, and so are
                // action states outside the four cases below, since the switch has no default.
                if (package.Value.DisplayName != null && 
                    package.Value.ShowInSummary)
                {
                    switch (package.Value.ActionState)
                    {
                        case WixToolset.BootstrapperApplicationApi.ActionState.Install:
                            // Depends on the lookup finding a panel; InitializePackagesPanels
                            // creates one for each handled state.
                            InstallPackagesPanel.Packages.Add(package.Key, package.Value);
                            break;
                        case WixToolset.BootstrapperApplicationApi.ActionState.Repair:
                            RepairPackagesPanel.Packages.Add(package.Key, package.Value);
                            break;
                        case WixToolset.BootstrapperApplicationApi.ActionState.Uninstall:
                            UninstallPackagesPanel.Packages.Add(package.Key, package.Value);
                            break;
                        case WixToolset.BootstrapperApplicationApi.ActionState.Modify:
                            ModifyPackagesPanel.Packages.Add(package.Key, package.Value);
                            break;
                    }
                }
            }

            foreach (IPackagesSummaryViewModel item in PackagesSummaryPanels)
            {
                // For example, two install packages and nothing else leave the install panel
                // Visible and the other three Collapsed. This sets each panel's own visibility
                // only; PackagesSummaryVisibility still hides the whole area outside the Summary
                // state.
                if (item.Packages.Count > 0)
                {
                    item.Visibility = Visibility.Visible;
                }
                else
                {
                    item.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void OnInstallerPackagesUpdated()
        {
            // Clear each package panel
            foreach (IPackagesSummaryViewModel item in PackagesSummaryPanels)
            {
                // Because every panel is emptied before UpdatePackages runs, a package whose
                // action state changed moves to its new panel instead of appearing twice.
                item.Packages.Clear();
            }

            UpdatePackages();
        }

        private void OnInstallerStateUpdated()
        {
            switch (InstallWindowViewModel.InstallerModel.State)
            {
                case InstallerState.Planning:
                    // While planning, only the loading icon shows.
                    LoadingIconVisibility = Visibility.Visible;
                    PackagesSummaryVisibility = Visibility.Collapsed;
                    // Next would start apply before the plan is complete.
                    InstallWindowViewModel.DisableNextButton();
                    break;

                case InstallerState.Summary:
                    LoadingIconVisibility = Visibility.Collapsed;
                    // Next is enabled before the empty check, so when no panel has entries the
                    // switch to progress below happens with Next already enabled.
                    InstallWindowViewModel.EnableNextButton();
                    PackagesSummaryVisibility = Visibility.Visible;

                    // Determines if there are packages in any of the summary panels to show
                    bool packagesExist = false;

                    // Local function to loop through the packages summary panels
                    void showAndOrHideSummaryPanels()
                    {
                        foreach (IPackagesSummaryViewModel item in PackagesSummaryPanels)
                        {
                            if (item.Packages.Count > 0)
                            {
                                packagesExist = true;

                                // Show the summary panel if it has entries
                                item.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                // Hide the summary panel if it has no entries
                                item.Visibility = Visibility.Collapsed;
                            }
                        }
                    }

                    // The local function writes to the captured packagesExist, so after this call
                    // the flag tells whether any panel has entries; for example, four empty panels
                    // leave it false.
                    showAndOrHideSummaryPanels();

                    // If no packages exist, an empty summary panel need not be shown.
                    // Proceed to the next screen right away
                    if (!packagesExist)
                    {
                        InstallWindowViewModel.SwitchToProgress();
                    }

                    break;

                default:
                    // Any other state hides the loading icon, the summary area and every panel,
                    // and leaves the Next button as it was.
                    LoadingIconVisibility = Visibility.Collapsed;
                    PackagesSummaryVisibility = Visibility.Collapsed;
                    
                    foreach (IPackagesSummaryViewModel item in PackagesSummaryPanels)
                    {
                        item.Visibility = Visibility.Collapsed;
                    }

                    break;
            }
        }

        /// <summary>
        /// Creates one summary panel per action state and fills them with the bundle's packages
        /// </summary>
        private void InitializePackagesPanels()
        {
            // Install packages
            PackagesSummaryViewModel installPanel = new PackagesSummaryViewModel()
            {
                ActionState = WixToolset.BootstrapperApplicationApi.ActionState.Install,
                SummaryMessageText = LocalizationProvider.GetString("IDS_BootStrapper_SummaryMessageInstallComponents"),
                Visibility = Visibility.Collapsed
            };

            // Repair Packages
            PackagesSummaryViewModel repairPanel = new PackagesSummaryViewModel()
            {
                ActionState = WixToolset.BootstrapperApplicationApi.ActionState.Repair,
                SummaryMessageText = LocalizationProvider.GetString("IDS_BootStrapper_SummaryMessageRepairComponents"),
                Visibility = Visibility.Collapsed
            };

            // Uninstall Packages
            PackagesSummaryViewModel uninstallPanel = new PackagesSummaryViewModel()
            {
                ActionState = WixToolset.BootstrapperApplicationApi.ActionState.Uninstall,
                SummaryMessageText = LocalizationProvider.GetString("IDS_BootStrapper_SummaryMessageUninstallComponents"),
                Visibility = Visibility.Collapsed
            };

            // Modify Packages
            PackagesSummaryViewModel modifyPanel = new PackagesSummaryViewModel()
            {
                ActionState = WixToolset.BootstrapperApplicationApi.ActionState.Modify,
                SummaryMessageText = LocalizationProvider.GetString("IDS_BootStrapper_SummaryMessageModifyComponents"),
                Visibility = Visibility.Collapsed
            };

            // The collection keeps this order, install first; the per-action lookups don't depend
            // on the order but do need exactly one panel per state.
            PackagesSummaryPanels = new ObservableCollection<IPackagesSummaryViewModel>()
            {
                installPanel,
                repairPanel,
                uninstallPanel,
                modifyPanel
            };

            // Runs after the collection is assigned, because UpdatePackages reaches the panels
            // through the lookups that read PackagesSummaryPanels.
            UpdatePackages();
        }

        #endregion Private Methods
    }
}
