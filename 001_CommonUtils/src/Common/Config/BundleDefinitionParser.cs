/*
 * Turns a bundle definition XML file into a BundleDefinition object graph. Parse gets a document
 * wrapper from the injected provider and loads the file with a size cap, a schema and DTDs
 * prohibited. It then maps the prefix p to the bundle namespace, which every XPath below relies
 * on. Localization, blocked extensions, custom variables and packages are filled in that order.
 * Installation modes come last, because they look packages up by id in the result. Required nodes
 * and attributes are enforced by throwing, so a partly valid file ends in an exception rather than
 * a partial definition.
 */
using BRIVIRIO.Common.Config.Data;
using BRIVIRIO.Common.CustomBAConfig.Data;
using BRIVIRIO.Common.CustomBAConfig.Data.CustomBurnVariables;
using BRIVIRIO.Common.CustomBAConfig.Data.Localization;
using CommonUtils.OsDebugLog;
using CommonUtils.OsFiles.XmlDocumentWrapper;
using System;
using System.Collections.Generic;
using System.Xml;

namespace BRIVIRIO.Common.Config
{
    /// <summary>
    /// Parses BundleDefinition.xml into a <see cref="BundleDefinition"/>: the packages, the
    /// localization info, the blocked extensions, the custom Burn variables and the installation
    /// modes. A missing required node throws ArgumentNullException named after that node.
    /// </summary>
    public class BundleDefinitionParser : IBundleDefinitionParserBase
    {
        #region Fields
        /// <summary>
        /// Every XPath constant below uses the prefix p, which Parse maps to this namespace, so
        /// elements outside it are never matched.
        /// </summary>
        public const string XML_NAMESPACE = "https://intel.com/WirelessTools/BRIVIRIO/BundleDefinitionSchema";
        /// <summary>
        /// Asked for a document wrapper on each Parse call; the parser keeps no other instance
        /// state, so one instance can parse several files in turn.
        /// </summary>
        protected IXmlDocumentWrapperProvider _xmlDocumentWrapperProvider;
        /// <summary>
        /// 1024 * 1024 = 1048576. This is the size limit handed to Load.
        /// </summary>
        protected const int MAX_XML_SIZE = 1048576; // 1024*1024
        #endregion

        #region XPaths
        internal const string XML_PATH_LOCALIZATION_INFO = "/p:BRIVIRIOBundleDefinition/p:LocalizationInfo";
        /// <summary>
        /// Paths starting with ./ are evaluated from a node already selected by an absolute path,
        /// for example Locale nodes under the LocalizationInfo node.
        /// </summary>
        internal const string XML_PATH_LOCALE = "./p:Locales/p:Locale";
        internal const string XML_PATH_LICENSE = "./p:Licenses/p:License";
        internal const string XML_PATH_BLOCKED_EXTENSION = "/p:BRIVIRIOBundleDefinition/p:BlockedExtensions/p:Extension";
        internal const string XML_PATH_CUSTOM_BURN_VARIABLE = "/p:BRIVIRIOBundleDefinition/p:CustomBurnVariables/p:Variable";
        internal const string XML_PATH_PACKAGES = "/p:BRIVIRIOBundleDefinition/p:Packages";
        /// <summary>
        /// Matches every child element in the bundle namespace whatever its name; the package kind
        /// is then decided from the element's local name.
        /// </summary>
        internal const string XML_PATH_PACKAGE = "./p:*";
        internal const string XML_PATH_MSI_FEATURE = "./p:MsiFeature";
        internal const string XML_PATH_INF_FILE = "./p:InfFile";
        internal const string XML_PATH_INSTALLATION_MODES = "/p:BRIVIRIOBundleDefinition/p:InstallationModes";
        internal const string XML_PATH_INSTALLATION_MODE = "./p:InstallationMode";
        internal const string XML_PATH_INSTALLATION_MODE_PACKAGE = "./p:Package";
        internal const string XML_PATH_OPTIONAL_FEATURE = "./p:OptionalFeature";
        #endregion

        public BundleDefinitionParser(IXmlDocumentWrapperProvider xmlDocumentWrapperProvider)
        {
            _xmlDocumentWrapperProvider = xmlDocumentWrapperProvider;
        }

        public virtual BundleDefinitionBase Parse(string bundleDefinitionXmlPath, string bundleDefinitionSchemaPath)
        {
            Logger.Instance.Log(LogLevel.Info, "Parsing BundleDefinition...");

            IXmlDocumentWrapper xmlDocumentWrapper = _xmlDocumentWrapperProvider.GetXmlDocumentWrapper();
            // Load gets the file path, the 1 MiB cap, the namespace, the schema path and
            // DtdProcessing.Prohibit; any exception it throws ends Parse before anything is read.
            xmlDocumentWrapper.Load(bundleDefinitionXmlPath, MAX_XML_SIZE, XML_NAMESPACE, bundleDefinitionSchemaPath, DtdProcessing.Prohibit);
            // The manager shares the document's name table, and the p prefix must be added before
            // any select, since XPath 1.0 has no default namespace for element names.
            var namespaceManager = new XmlNamespaceManager(xmlDocumentWrapper.GetNameTable());
            namespaceManager.AddNamespace("p", XML_NAMESPACE);

            // Initializer members are evaluated top to bottom, so an absent LocalizationInfo node
            // throws before packages are read.
            var bundleDefinition = new BundleDefinition
            {
                LocalizationInfo = ParseLocalizationInfo(xmlDocumentWrapper, namespaceManager),
                BlockedExtensions = ParseBlockedExtensions(xmlDocumentWrapper, namespaceManager),
                CustomBurnVariables = ParseCustomBurnVariables(xmlDocumentWrapper, namespaceManager),
                Packages = ParsePackages(xmlDocumentWrapper, namespaceManager)
            };
            // Runs after the object is built because it checks each mode's package ids against
            // bundleDefinition.Packages and needs the kind of each package.
            ParseInstallationModes(xmlDocumentWrapper, namespaceManager, bundleDefinition);

            Logger.Instance.Log(LogLevel.Info, "Finished parsing BundleDefinition");
            return bundleDefinition;
        }

        /// <summary>
        /// Culture ids are lower-cased, since CoreBA looks them up with a lower-case id. Without a
        /// Licenses node, Licenses stays null.
        /// </summary>
        protected virtual LocalizationInfo ParseLocalizationInfo(IXmlDocumentWrapper xmlDocumentWrapper, XmlNamespaceManager namespaceManager)
        {
            var localizationInfoNode = xmlDocumentWrapper.SelectSingleNode(XML_PATH_LOCALIZATION_INFO, namespaceManager);
            // LocalizationInfo is required; the exception's parameter name is
            // localizationInfoNode.
            if (localizationInfoNode == null)
            {
                throw new ArgumentNullException(nameof(localizationInfoNode));
            }

            // DefaultCultureId is required but is not checked against the locale ids read below.
            var localizationInfo = new LocalizationInfo
            {
                DefaultCultureId = GetAttribute(localizationInfoNode, "DefaultCultureId").ToLower(),
                Locales = new Dictionary<string, LocaleInfo>()
            };

            foreach (XmlNode localeNode in localizationInfoNode.SelectNodes(XML_PATH_LOCALE, namespaceManager))
            {
                var locale = new LocaleInfo
                {
                    Id = GetAttribute(localeNode, "Id").ToLower(),
                    XmlFile = GetAttribute(localeNode, "XmlFile"),
                    IsPrimary = localeNode.Attributes["IsPrimary"] != null && XmlConvert.ToBoolean(localeNode.Attributes["IsPrimary"].Value)
                };
                // Ids are keyed after lower-casing, so en-US and en-us in one file collide and Add
                // throws ArgumentException.
                localizationInfo.Locales.Add(locale.Id, locale);
            }

            XmlNodeList licenseNodes = localizationInfoNode.SelectNodes(XML_PATH_LICENSE, namespaceManager);
            // Licenses also stays null when a Licenses node exists but holds no License, so
            // readers must test for null rather than for an empty dictionary.
            if (licenseNodes.Count > 0)
            {
                localizationInfo.Licenses = new Dictionary<string, LicenseInfo>();
                foreach (XmlNode licenseNode in licenseNodes)
                {
                    // A second license for the same lower-cased culture id throws
                    // ArgumentException.
                    localizationInfo.Licenses.Add(GetAttribute(licenseNode, "CultureId").ToLower(), new LicenseInfo { RtfFile = GetAttribute(licenseNode, "RtfFile") });
                }
            }

            return localizationInfo;
        }

        protected virtual List<string> ParseBlockedExtensions(IXmlDocumentWrapper xmlDocumentWrapper, XmlNamespaceManager namespaceManager)
        {
            var blockedExtensions = new List<string>();
            // No BlockedExtensions node gives an empty list; entries are trimmed but neither
            // deduplicated nor lower-cased, so .Sys and .sys both stay.
            foreach (XmlNode extensionNode in xmlDocumentWrapper.SelectNodes(XML_PATH_BLOCKED_EXTENSION, namespaceManager))
            {
                blockedExtensions.Add(extensionNode.InnerText.Trim());
            }
            return blockedExtensions;
        }

        protected virtual List<ICustomBurnVariable> ParseCustomBurnVariables(IXmlDocumentWrapper xmlDocumentWrapper, XmlNamespaceManager namespaceManager)
        {
            var customBurnVariables = new List<ICustomBurnVariable>();
            foreach (XmlNode variableNode in xmlDocumentWrapper.SelectNodes(XML_PATH_CUSTOM_BURN_VARIABLE, namespaceManager))
            {
                // Both attributes are required; variables with the same name are all kept, in file
                // order, and nothing here chooses between them.
                customBurnVariables.Add(new CustomBurnVariable { Name = GetAttribute(variableNode, "Name"), Value = GetAttribute(variableNode, "Value") });
            }
            return customBurnVariables;
        }

        /// <summary>
        /// Packages keep file order. The element name gives the package kind; an unknown kind
        /// throws NotSupportedException, a repeated id ArgumentException.
        /// </summary>
        protected virtual Dictionary<string, BDPackage> ParsePackages(IXmlDocumentWrapper xmlDocumentWrapper, XmlNamespaceManager namespaceManager)
        {
            var packagesNode = xmlDocumentWrapper.SelectSingleNode(XML_PATH_PACKAGES, namespaceManager);
            if (packagesNode == null)
            {
                throw new ArgumentNullException(nameof(packagesNode));
            }

            var packages = new Dictionary<string, BDPackage>();
            // Only element children in the bundle namespace are visited; text and comment nodes
            // are skipped.
            foreach (XmlNode packageNode in packagesNode.SelectNodes(XML_PATH_PACKAGE, namespaceManager))
            {
                BDPackage package;
                switch (packageNode.LocalName)
                {
                    case "MsiPackage":
                        var msiFeatures = new List<BDMsiFeature>();
                        // Kind-specific attributes and features are read before the common
                        // attributes below, so a file lacking both a feature Id and the package Id
                        // reports the feature first.
                        foreach (XmlNode featureNode in packageNode.SelectNodes(XML_PATH_MSI_FEATURE, namespaceManager))
                        {
                            msiFeatures.Add(new BDMsiFeature
                            {
                                Id = GetAttribute(featureNode, "Id"),
                                DisplayName = GetAttribute(featureNode, "DisplayName"),
                                IsOptional = GetBoolAttribute(featureNode, "IsOptional"),
                                IsSelected = GetBoolAttribute(featureNode, "IsSelected")
                            });
                        }
                        package = new BDMsiPackage { FeaturesExpanded = GetBoolAttribute(packageNode, "FeaturesExpanded"), MsiFeatures = msiFeatures };
                        break;
                    case "ExePackage":
                        package = new BDExePackage();
                        break;
                    case "BundledPackage":
                        package = new BDBundledPackage();
                        break;
                    case "InfPackage":
                    case "InfExtensionPackage":
                        // The conditional is typed BDInfPackage because BDInfExtensionPackage
                        // derives from it, so both kinds share the setters below.
                        var infPackage = packageNode.LocalName == "InfPackage" ? new BDInfPackage() : new BDInfExtensionPackage();
                        infPackage.SourcePath = GetAttribute(packageNode, "SourcePath");
                        infPackage.CleanInstall = GetBoolAttribute(packageNode, "CleanInstall");
                        infPackage.UninstallEnabled = GetBoolAttribute(packageNode, "UninstallEnabled");
                        infPackage.MainINF = GetAttribute(packageNode, "MainINF");
                        infPackage.InfFiles = new List<string>();
                        foreach (XmlNode infFileNode in packageNode.SelectNodes(XML_PATH_INF_FILE, namespaceManager))
                        {
                            // Each InfFile text is trimmed; duplicates are kept.
                            infPackage.InfFiles.Add(infFileNode.InnerText.Trim());
                        }
                        package = infPackage;
                        break;
                    case "MsixPackage":
                        package = new BDMsixPackage
                        {
                            SourcePath = GetAttribute(packageNode, "SourcePath"),
                            SourceFile = GetAttribute(packageNode, "SourceFile"),
                            UninstallEnabled = GetBoolAttribute(packageNode, "UninstallEnabled"),
                            PerMachine = GetBoolAttribute(packageNode, "PerMachine"),
                            InstallDependencies = GetBoolAttribute(packageNode, "InstallDependencies")
                        };
                        break;
                    default:
                        // Any other element name in the namespace stops parsing, and the message
                        // carries that local name.
                        throw new NotSupportedException($"Unknown package kind: {packageNode.LocalName}");
                }

                package.Id = GetAttribute(packageNode, "Id");
                package.DisplayName = GetAttribute(packageNode, "DisplayName");
                package.Description = GetAttribute(packageNode, "Description");
                package.ShowVersion = GetBoolAttribute(packageNode, "ShowVersion");
                package.ShowInSummary = GetBoolAttribute(packageNode, "ShowInSummary");
                package.IsOptional = GetBoolAttribute(packageNode, "IsOptional");
                // Keys are the Id attribute as written, compared case-sensitively by the default
                // comparer, so Pkg and pkg are two distinct packages.
                packages.Add(package.Id, package);
            }

            return packages;
        }

        /// <summary>
        /// A mode entry must name a package of the definition; an entry naming an MSI package
        /// becomes an InstallationModeMsiPackage holding the mode's optional features.
        /// </summary>
        protected virtual void ParseInstallationModes(IXmlDocumentWrapper xmlDocumentWrapper, XmlNamespaceManager namespaceManager, BundleDefinition bundleDefinition)
        {
            var installationModesNode = xmlDocumentWrapper.SelectSingleNode(XML_PATH_INSTALLATION_MODES, namespaceManager);
            if (installationModesNode == null)
            {
                // The InstallationModes node is required even though it may hold no mode at all.
                throw new ArgumentNullException(nameof(installationModesNode));
            }

            // DefaultInstallationMode is required but is not checked against the mode ids read
            // below.
            bundleDefinition.DefaultInstallationMode = GetAttribute(installationModesNode, "DefaultInstallationMode");
            var installationModes = new List<InstallationMode>();
            // Modes go into a list, so two modes with the same Id are both kept.
            foreach (XmlNode modeNode in installationModesNode.SelectNodes(XML_PATH_INSTALLATION_MODE, namespaceManager))
            {
                var installationMode = new InstallationMode
                {
                    Id = GetAttribute(modeNode, "Id"),
                    Packages = new Dictionary<string, InstallationModePackage>()
                };
                foreach (XmlNode packageNode in modeNode.SelectNodes(XML_PATH_INSTALLATION_MODE_PACKAGE, namespaceManager))
                {
                    string packageId = GetAttribute(packageNode, "Id");
                    // The lookup is case-sensitive: a mode naming pkg when the package Id is Pkg
                    // throws here.
                    if (!bundleDefinition.Packages.ContainsKey(packageId))
                    {
                        throw new ArgumentException($"Installation mode {installationMode.Id} names unknown package {packageId}");
                    }

                    InstallationModePackage modePackage;
                    // The kind comes from the package definition, not from the mode entry, so
                    // OptionalFeature children under a non-MSI package are ignored.
                    if (bundleDefinition.Packages[packageId] is BDMsiPackage)
                    {
                        var msiModePackage = new InstallationModeMsiPackage();
                        foreach (XmlNode featureNode in packageNode.SelectNodes(XML_PATH_OPTIONAL_FEATURE, namespaceManager))
                        {
                            // Feature ids are not checked against the package's MsiFeatures, and a
                            // repeated id is added twice.
                            msiModePackage.MsiOptionalFeatures.Add(GetAttribute(featureNode, "Id"));
                        }
                        modePackage = msiModePackage;
                    }
                    else
                    {
                        modePackage = new InstallationModePackage();
                    }
                    modePackage.Id = packageId;
                    // Naming the same package twice in one mode throws ArgumentException from Add.
                    installationMode.Packages.Add(packageId, modePackage);
                }
                installationModes.Add(installationMode);
            }
            bundleDefinition.InstallationModes = installationModes;
        }

        /// <summary>
        /// A missing required attribute throws ArgumentNullException named after the attribute.
        /// </summary>
        protected static string GetAttribute(XmlNode node, string name)
        {
            var attribute = node.Attributes[name];
            // An attribute that is present but empty returns an empty string; only absence throws.
            if (attribute == null)
            {
                // The parameter name is the attribute name and the message adds the element's
                // local name, for example MsiFeature lacks attribute Id.
                throw new ArgumentNullException(name, $"{node.LocalName} lacks attribute {name}");
            }
            return attribute.Value;
        }

        protected static bool GetBoolAttribute(XmlNode node, string name)
        {
            // Required, like GetAttribute; XmlConvert accepts true, false, 1 and 0 and throws
            // FormatException otherwise, so ShowVersion="1" gives true while "Yes" fails.
            return XmlConvert.ToBoolean(GetAttribute(node, name));
        }
    }
}
