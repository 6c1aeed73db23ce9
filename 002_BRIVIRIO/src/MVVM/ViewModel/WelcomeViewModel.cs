/*
 * View model for the welcome page: each text is fetched from the localization provider on every
 * read, and the info text puts the bundle's display name in place of the ProductName key.
 */
using CommonUtils.Wpf;
using System;
using System.Collections.Generic;
using System.Text;

namespace BRIVIRIO.MVVM.ViewModel
{
    public class WelcomeViewModel : ViewModelBase, IWelcomeViewModel
    {
        #region Private members

        private const string PRODUCT_NAME = "ProductName";

        #endregion Private members

        #region Constructors

        public WelcomeViewModel(IInstallWindowViewModel installWindowViewModel) :
            base(installWindowViewModel) { }

        #endregion Constructors

        #region Properties

        public string WelcomeTitleText
        {
            get { return LocalizationProvider.GetString("IDS_BootStrapper_WelcomeTitle"); }
        }

        public string WelcomeMessageInfoText
        {
            get {
                // Built fresh on each read, so a changed bundle display name appears the next time
                // a binding reads this property; no change notification is raised for it.
                List<Tuple<string, string>> substitutions = new List<Tuple<string, string>>()
                {
                    new Tuple<string, string>(PRODUCT_NAME, 
                    InstallWindowViewModel.InstallerModel.Bundle.DisplayName)
                };

                return LocalizationProvider.GetString("IDS_BootStrapper_WelcomeMessageInfo", substitutions);
            }
        }

        public string WelcomeMessageActionText
        {
            get { return LocalizationProvider.GetString("IDS_BootStrapper_WelcomeMessageAction"); }
        }

        #endregion Properties
    }
}
