using CommonUtils.OsFiles.XmlDocumentWrapper;
using BRIVIRIO.Core.CustomBAConfig.Data;
using System;
using System.Xml;

namespace BRIVIRIO.Core.CustomBAConfig
{
    /// <summary>
    /// Bundle settings parser.
    /// </summary>
    public class BundleSettingsParser : BundleSettingsParserBase
    {
        #region constants
        // ReSharper disable once InconsistentNaming
        internal const string XML_NAMESPACE = "https://intel.com/WirelessTools/BRIVIRIO/BundleSettingsSchema";
        // Top-level nodes
        internal const string XML_PATH_INSTALLATION_MODE = "/p:BRIVIRIOBundleSettings/p:SetupFlags/p:InstallationMode";
        #endregion

        #region properties
        protected override string XmlNamespace => XML_NAMESPACE;
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="BundleSettingsParser"/> class.
        /// </summary>
        /// <param name="xmlDocumentWrapperProvider">Xml document provider.</param>
        public BundleSettingsParser(IXmlDocumentWrapperProvider xmlDocumentWrapperProvider) : base(xmlDocumentWrapperProvider) { }
        #endregion

        #region protected functions
        /// <summary>
        /// Parses setup flags from a xmlDocument.
        /// </summary>
        /// <param name="xmlDocumentWrapper">Xml document.</param>
        /// <param name="namespaceManager">NamespaceManager for given document.</param>
        /// <returns>Instance of SetupFlagsBase which contains parsed data.</returns>
        protected override SetupFlagsBase ParseSetupFlags(
            IXmlDocumentWrapper xmlDocumentWrapper,
            XmlNamespaceManager namespaceManager)
        {
            // The base class parses the shared flags first, and they are copied into the derived
            // SetupFlags before InstallationMode is added.
            SetupFlags setupFlags = new SetupFlags(base.ParseSetupFlags(xmlDocumentWrapper, namespaceManager));

            // Parse BRIVIRIOBundleSettings/SetupFlags/InstallationMode node
            XmlNode installationModeNode = xmlDocumentWrapper.SelectSingleNode(XML_PATH_INSTALLATION_MODE, namespaceManager);
            // InstallationMode is required; a settings file without this node fails parsing with
            // an exception instead of falling back to a default.
            if (installationModeNode == null)
            {
                throw new ArgumentNullException(nameof(installationModeNode));
            }
            // InnerText is stored as written, with no trimming or check against the allowed modes.
            setupFlags.InstallationMode = installationModeNode.InnerText;

            return setupFlags;
        }
        #endregion
    }
}
