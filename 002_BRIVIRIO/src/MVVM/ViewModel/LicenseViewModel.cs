/*
 * View model for the license page: it builds a FlowDocument from the bundle's RTF license text,
 * keeps the plain text for accessibility, and reports the accept checkbox's state to the install
 * window view model. Every assignment to IsEulaAccepted calls the checked or unchecked handler,
 * and both handlers forward to the window view model. The checkbox and link labels are fetched
 * from the localization provider on each read.
 */
using CommonUtils.Wpf;
using System.IO;
using System.Windows;
using System.Windows.Documents;

namespace BRIVIRIO.MVVM.ViewModel
{
    public class LicenseViewModel : ViewModelBase, ILicenseViewModel
    {
        #region Private members

        private bool _isEulaAccepted;

        #endregion Private members

        #region Constructors

        public LicenseViewModel(IInstallWindowViewModel installWindowViewModel) : base(installWindowViewModel)
        {
            // Assigns the field directly so no handler runs during construction; the base
            // constructor has already set InstallWindowViewModel, which SetRtfLicenseDocument
            // reads.
            _isEulaAccepted = false;

            // Load the License Document
            SetRtfLicenseDocument();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// bool that determines if the user has accepted the eula
        /// </summary>
        public bool IsEulaAccepted
        {
            get
            {
                return _isEulaAccepted;
            }

            set
            {
                _isEulaAccepted = value;

                OnPropertyChanged("IsEulaAccepted");

                // Runs on every set, even when the value did not change, so assigning true twice
                // calls OnAcceptEulaChecked twice.
                if (_isEulaAccepted)
                {
                    OnAcceptEulaChecked();
                }
                else
                {
                    OnAcceptEulaUnchecked();
                }
            }
        }

        public FlowDocument RtfDocument { get; private set; }

        /// <summary>
        /// Stays null when the license text is empty, since the text is only extracted after a
        /// load.
        /// </summary>
        public string EulaContent { get; private set; }

        public string AcceptEulaCheckboxContent
        {
            get
            {
                return InstallWindowViewModel.LocalizationProvider.GetString("IDS_BootStrapper_EulaLink");
            }
        }

        public string EulaDocLinkText
        {
            get
            {
                return InstallWindowViewModel.LocalizationProvider.GetString("IDS_BootStrapper_EulaDocLink");
            }
        }

        #endregion Properties

        #region Protected Methods

        protected virtual void OnAcceptEulaChecked()
        {
            InstallWindowViewModel.OnAcceptEulaChecked();
        }

        protected virtual void OnAcceptEulaUnchecked()
        {
            InstallWindowViewModel.OnAcceptEulaUnchecked();
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Sets the Rtf Document document source
        /// </summary>
        private void SetRtfLicenseDocument()
        {
            // Get the contents of the License Document from the Bundle Manifest
            string rtfContent = InstallWindowViewModel.InstallerModel.Bundle.RtfLicense;

            FlowDocument licenseDocument = new FlowDocument();
            // The range spans the whole new, empty document, so Load fills that document with the
            // parsed RTF.
            TextRange tr = new TextRange(licenseDocument.ContentStart, licenseDocument.ContentEnd);

            // Pack the Document for the RtfRenderer main window
            byte[] byteArray = System.Text.Encoding.Default.GetBytes(rtfContent);
            // An empty license string gives zero bytes; then nothing is loaded, EulaContent stays
            // null and RtfDocument becomes an empty document.
            if (byteArray.Length != 0)
            {
                using (var ms = new MemoryStream(byteArray))
                {
                    tr.Load(ms, DataFormats.Rtf);

                    // Extract the License Document Text for Accessibility
                    EulaContent = tr.Text;
                }
            }

            RtfDocument = licenseDocument;
        }

        #endregion Private Methods
    }
}
