/*
 * View model for the progress page: it shows a title built from the bundle's name and the launch
 * action, and a verb line built from the current package's name and its action. It listens to
 * change events from the install window view model, builds a "SenderTypeName.PropertyName" key for
 * each event, and passes UpdateUI with that key to the installer model's RunOnUIThread. A
 * LaunchAction change rebuilds the title, while a CurrentPackage change picks the verb, and the
 * cancelling verb wins over the package's own verb.
 */
using CommonUtils.Wpf;
using BRIVIRIO.MVVM.Model.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BRIVIRIO.MVVM.ViewModel
{
    public class ProgressViewModel : ViewModelBase, IProgressViewModel
    {
        #region Private Members

        private string _progressTitleActionText;
        private string _progressActionText;

        /// <summary>
        /// Substitution key sent to the localization provider together with the bundle's or the
        /// package's display name.
        /// </summary>
        internal const string PRODUCT_NAME = "ProductName";

        #endregion Private Members

        #region Constructor

        /// <summary>
        /// The initializing verb stays until a CurrentPackage change replaces it; an unhandled
        /// launch action makes construction throw from SetProgressTitleActionText.
        /// </summary>
        public ProgressViewModel(IInstallWindowViewModel installWindowViewModel) : base(installWindowViewModel)
        {
            // Set the default verb to "Initializing"
            ProgressActionText = LocalizationProvider.GetString("IDS_ProgressVerb_Initializing");

            // Set the Title Action Text to the required Install or Uninstall message
            SetProgressTitleActionText();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Fetched on every read and never announced as changed, unlike the two texts below, whose
        /// private setters raise notifications.
        /// </summary>
        public string ProgressTitleText
        {
            get { return LocalizationProvider.GetString("IDS_Progress_Title"); }
        }

        public string ProgressBarText
        {
            get { return LocalizationProvider.GetString("IDS_Accessibility_ProgressBarLabel"); }
        }

        public string ProgressTitleActionText
        {
            get { return _progressTitleActionText; }

            private set
            {
                _progressTitleActionText = value;

                OnPropertyChanged("ProgressTitleActionText");
            }
        }

        public string ProgressActionText
        {
            get { return _progressActionText; }

            private set
            {
                _progressActionText = value;

                OnPropertyChanged("ProgressActionText");
            }
        }

        #endregion Properties

        #region Protected Methods

        protected override void OnPropogatedPropertyChangedEvent(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropogatedPropertyChangedEvent(sender, e);

            // For example, a sender of type WindowType with PropertyName "ModelType.LaunchAction"
            // produces "WindowType.ModelType.LaunchAction", which UpdateUI compares with names
            // built from the live instances' type names.
            string changedPropertyName = sender.GetType().Name + "." + e.PropertyName;

            // Every change event schedules an UpdateUI call, and the filtering happens inside it;
            // the lambda captures the key computed here.
            InstallWindowViewModel.InstallerModel.RunOnUIThread( () => { UpdateUI(changedPropertyName); });
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Sets the progress title for the current launch action
        /// </summary>
        private void SetProgressTitleActionText()
        {
            List<Tuple<string, string>> substitutions = new List<Tuple<string, string>>()
                {
                    new Tuple<string, string>(PRODUCT_NAME, InstallWindowViewModel.InstallerModel.Bundle.DisplayName)
                };
            switch (InstallWindowViewModel.InstallerModel.LaunchAction)
            {
                case WixToolset.BootstrapperApplicationApi.LaunchAction.Install:
                    ProgressTitleActionText = LocalizationProvider.GetString("IDS_Progress_Title_Install", substitutions);
                    break;

                case WixToolset.BootstrapperApplicationApi.LaunchAction.Repair:
                    ProgressTitleActionText = LocalizationProvider.GetString("IDS_Progress_Title_Repair", substitutions);
                    break;

                case WixToolset.BootstrapperApplicationApi.LaunchAction.Uninstall:
                    ProgressTitleActionText = LocalizationProvider.GetString("IDS_Progress_Title_Uninstall", substitutions);
                    break;

                case WixToolset.BootstrapperApplicationApi.LaunchAction.Modify:
                    ProgressTitleActionText = LocalizationProvider.GetString("IDS_Progress_Title_Modify", substitutions);
                    break;

                default:
                    // Any launch action other than the four handled ones throws, both in the
                    // constructor and when a later LaunchAction change rebuilds the title.
                    throw new ArgumentException(string.Format("Unknown launch action: {0}", InstallWindowViewModel.InstallerModel.LaunchAction));
            }
        }

        /// <summary>
        /// Updates the progress texts for the changed property
        /// </summary>
        /// <param name="changedPropertyName"></param>
        private void UpdateUI(string changedPropertyName)
        {
            // A key that matches neither path falls through, and neither text changes.
            if (changedPropertyName == (InstallWindowViewModel.GetType().Name + "." + 
                InstallWindowViewModel.InstallerModel.GetType().Name + ".LaunchAction"))
            {
                // Set the Progress Title Message as the Modification may be disabled
                SetProgressTitleActionText();
            }
            else if (changedPropertyName == (InstallWindowViewModel.GetType().Name + "." +
                InstallWindowViewModel.InstallerModel.GetType().Name + ".CurrentPackage"))
            {
                // If the user has cancelled, simply set the message and return
                if (InstallWindowViewModel.InstallerModel.State == InstallerState.Canceling)
                {
                    // This is checked before the package lookup, so while the installer is in the
                    // Canceling state every CurrentPackage change shows the cancelling verb.
                    ProgressActionText = LocalizationProvider.GetString("IDS_ProgressVerb_Cancelling");
                    return;
                }

                // to set the action verb for the current package
                if (!string.IsNullOrEmpty(InstallWindowViewModel.InstallerModel.CurrentPackage))
                {
                    // Reached only for a non-empty package id; a null or empty id leaves the
                    // previous verb on screen, and an id missing from the bundle clears the verb
                    // in the else branch.
                    if (InstallWindowViewModel.InstallerModel.Bundle.Packages.ContainsKey(InstallWindowViewModel.InstallerModel.CurrentPackage))
                    {
                        Package currentPackage = InstallWindowViewModel.InstallerModel.Bundle.Packages[InstallWindowViewModel.InstallerModel.CurrentPackage];

                        // The package's own display name is used here, not the bundle's: a package
                        // shown as X whose action state is Repair gets the
                        // IDS_Progress_Context_Repair text with X substituted for ProductName.
                        List<Tuple<string, string>> substitutions = new List<Tuple<string, string>>()
                        {
                            new Tuple<string, string>(PRODUCT_NAME, currentPackage.DisplayName)
                        };
                        // Any other package action state clears the verb, as the summary page
                        // skips such packages silently.
                        switch (currentPackage.ActionState)
                        {
                            case WixToolset.BootstrapperApplicationApi.ActionState.Install:
                                ProgressActionText = LocalizationProvider.GetString("IDS_Progress_Context_Install", substitutions);
                                break;

                            case WixToolset.BootstrapperApplicationApi.ActionState.Repair:
                                ProgressActionText = LocalizationProvider.GetString("IDS_Progress_Context_Repair", substitutions);
                                break;

                            case WixToolset.BootstrapperApplicationApi.ActionState.Uninstall:
                                ProgressActionText = LocalizationProvider.GetString("IDS_Progress_Context_Uninstall", substitutions);
                                break;

                            case WixToolset.BootstrapperApplicationApi.ActionState.Modify:
                                ProgressActionText = LocalizationProvider.GetString("IDS_Progress_Context_Modify", substitutions);
                                break;

                            default:
                                ProgressActionText = string.Empty;
                                break;
                        }
                    }
                    else
                    {
                        ProgressActionText = string.Empty;
                    }
                }
            }
            
        }

        #endregion Private Methods
    }
}
