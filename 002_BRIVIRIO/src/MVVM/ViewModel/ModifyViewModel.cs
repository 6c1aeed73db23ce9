using System;
using System.Collections.Generic;
using System.Text;

namespace BRIVIRIO.MVVM.ViewModel
{
    /// <summary>
    /// View model for the maintenance page. Its action text is chosen once, at construction, and is
    /// not recomputed when UninstallEnabled changes later.
    /// </summary>
    public class ModifyViewModel : ViewModelBase, IModifyViewModel
    {
        #region Private members

        private const string PRODUCT_NAME = "ProductName";

        #endregion Private members

        #region Constructors

        public ModifyViewModel(IInstallWindowViewModel installWindowViewModel) :
            base(installWindowViewModel)
        {
            // This is a virtual call from the constructor, so an override runs before the deriving
            // class's own constructor body.
            SetModifyMessageActionText();
        }

        #endregion Constructors

        #region Properties

        public string WelcomeTitleText
        {
            get { return LocalizationProvider.GetString("IDS_BootStrapper_WelcomeTitle"); }
        }

        public string ModifyTitleText
        {
            get { return LocalizationProvider.GetString("IDS_Modify_CustomizeDesc"); }
        }

        public string ModifyMessageActionText { get; private set; }

        #endregion Properties

        #region Private Methods

        /// <summary>
        /// Sets the ModifyTitle message for the ModifyPage.
        /// If the Uninstall button is enabled, then we present the user with the option to Modify the product OR
        /// Uninstall it. If the Uninstall button is disabled, we only present the user with the option to Repair the
        /// product.
        /// </summary>
        protected virtual void SetModifyMessageActionText()
        {
            //If the Uninstall button is enabled, we present the Modify OR Uninstall message, else we just present
            //the Repair message
            if (InstallWindowViewModel.InstallerModel.BurnVariableProvider.UninstallEnabled)
            {
                // The ProductName placeholder in the repair-or-uninstall string is filled with the
                // bundle display name. The repair-only string takes no substitutions.
                List<Tuple<string, string>> substitutions = new List<Tuple<string, string>>()
                {
                    new Tuple<string, string>(PRODUCT_NAME, InstallWindowViewModel.InstallerModel.Bundle.DisplayName)
                };
                ModifyMessageActionText = LocalizationProvider.GetString("IDS_Modify_ModifyMessageActionRepairUninstall", substitutions);
            }
            else
            {
                ModifyMessageActionText = LocalizationProvider.GetString("IDS_Modify_ModifyMessageActionRepair");
            }
        }

        #endregion Private Methods
    }
}
