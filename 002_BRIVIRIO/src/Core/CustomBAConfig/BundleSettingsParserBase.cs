/*
 * Loads a bundle settings XML file and turns it into a BundleSettings object. Parse gets a
 * document wrapper from the injected provider and loads the file, passing the schema path, the
 * subclass namespace, a 1 MiB size limit and DtdProcessing.Prohibit. It then binds the prefix "p"
 * to that namespace and calls ParseSetupFlags and then ParseUnsupportedAdapterList on the same
 * document and namespace manager. Subclasses supply the namespace and may override Parse or
 * ParseSetupFlags.
 */
using CommonUtils.OsDebugLog;
using CommonUtils.OsFiles.XmlDocumentWrapper;
using BRIVIRIO.Core.CustomBAConfig.Data;
using System;
using System.Collections.Generic;
using System.Xml;

namespace BRIVIRIO.Core.CustomBAConfig
{
    /// <summary>
    /// Class that parses the BRIVIRIO Bundle Settings FW file. IT contains the settings for all Bundles.
    /// </summary>
    public abstract class BundleSettingsParserBase : IBundleSettingsParserBase
    {
        #region Fields
        /// <summary>
        /// The "p" prefix in every XPath here resolves only through the namespace manager that
        /// Parse builds.
        /// </summary>
        public const string XML_PATH_BUNDLE_SETTINGS = "/p:BRIVIRIOBundleSettings";
        protected IXmlDocumentWrapperProvider _xmlDocumentWrapperProvider;
        protected const int MAX_XML_SIZE = 1048576; // 1024*1024
        #endregion

        #region XPaths
        internal const string XML_PATH_SETUP_FLAGS = "/p:BRIVIRIOBundleSettings/p:SetupFlags";
        internal const string XML_PATH_MIN_BATTERY_LEVEL = "/p:BRIVIRIOBundleSettings/p:SetupFlags/p:MinBatteryLevel";
        internal const string XML_PATH_MIN_SUPPORTED_OS_VERSION = "/p:BRIVIRIOBundleSettings/p:SetupFlags/p:MinSupportedOsVersion";
        internal const string XML_PATH_UNSUPPORTED_ADAPTERS = "/p:BRIVIRIOBundleSettings/p:UnsupportedAdapterList";
        /// <summary>
        /// This path is evaluated relative to the UnsupportedAdapterList node, so it matches only
        /// that node's direct Adapter children.
        /// </summary>
        internal const string XML_PATH_UNSUPPORTED_ADAPTER = "./p:Adapter";

        /// <summary>
        /// Namespace URI that is bound to "p" and passed to Load. Each concrete parser supplies its
        /// own.
        /// </summary>
        protected abstract string XmlNamespace { get; }
        #endregion

        public BundleSettingsParserBase(IXmlDocumentWrapperProvider xmlDocumentWrapperProvider)
        {
            _xmlDocumentWrapperProvider = xmlDocumentWrapperProvider;
        }

        public virtual BundleSettings Parse(string bundleSettingsXmlPath, string bundleSettingsSchemaPath, List<string> msiPackages)
        {
            Logger.Instance.Log(LogLevel.Info, "Parsing BundleSettings...");
            // A null package list fails fast, before any file is loaded.
            if (msiPackages == null)
            {
                throw new ArgumentNullException(nameof(msiPackages));
            }

            IXmlDocumentWrapper xmlDocumentWrapper = _xmlDocumentWrapperProvider.GetXmlDocumentWrapper();
            xmlDocumentWrapper.Load(bundleSettingsXmlPath, MAX_XML_SIZE, XmlNamespace, bundleSettingsSchemaPath, DtdProcessing.Prohibit);
            // The manager is built from the wrapper's name table after Load, and every XPath below
            // resolves "p" through it.
            var namespaceManager = new XmlNamespaceManager(xmlDocumentWrapper.GetNameTable());
            namespaceManager.AddNamespace("p", XmlNamespace);

            // Setup flags are read first, so a missing or malformed flag throws before the adapter
            // list is read.
            SetupFlagsBase setupFlags = ParseSetupFlags(xmlDocumentWrapper, namespaceManager);
            List<string> unsupportedAdapterList = ParseUnsupportedAdapterList(xmlDocumentWrapper, namespaceManager);

            BundleSettings bundleSettings = new BundleSettings
            {
                SetupFlags = setupFlags,
                UnsupportedAdapterList = unsupportedAdapterList
            };
            Logger.Instance.Log(LogLevel.Info, "Finished parsing BundleSettings");
            return bundleSettings;
        }

        /// <summary>
        /// SetupFlags, MinBatteryLevel and MinSupportedOsVersion are all mandatory. A missing node
        /// throws ArgumentNullException that names the local node variable, not a method argument.
        /// </summary>
        protected virtual SetupFlagsBase ParseSetupFlags(IXmlDocumentWrapper xmlDocumentWrapper, XmlNamespaceManager namespaceManager)
        {
            var setupFlags = new SetupFlagsBase();

            var setupFlagsNode = xmlDocumentWrapper.SelectSingleNode(XML_PATH_SETUP_FLAGS, namespaceManager);
            if (setupFlagsNode == null)
            {
                throw new ArgumentNullException(nameof(setupFlagsNode));
            }

            var minBatteryLevelNode = xmlDocumentWrapper.SelectSingleNode(XML_PATH_MIN_BATTERY_LEVEL, namespaceManager);
            if (minBatteryLevelNode == null)
            {
                throw new ArgumentNullException(nameof(minBatteryLevelNode));
            }
            // Int32.Parse accepts surrounding whitespace, so " 50 " gives 50. It throws
            // FormatException on text such as "50%" and OverflowException outside the int range.
            setupFlags.MinBatteryLevel = Int32.Parse(minBatteryLevelNode.InnerText);

            var minSupportedOsVersionNode = xmlDocumentWrapper.SelectSingleNode(XML_PATH_MIN_SUPPORTED_OS_VERSION, namespaceManager);
            if (minSupportedOsVersionNode == null)
            {
                throw new ArgumentNullException(nameof(minSupportedOsVersionNode));
            }
            // Version.Parse needs two to four numeric parts: "6.2.1" gives Major 6, Minor 2, Build
            // 1, while a lone "6" throws ArgumentException.
            setupFlags.MinSupportedOsVersion = Version.Parse(minSupportedOsVersionNode.InnerText);

            return setupFlags;
        }

        /// <summary>
        /// The adapter list is optional. With no UnsupportedAdapterList node, or none of its
        /// Adapter children, it returns an empty list. Otherwise it adds each Adapter's InnerText
        /// in document order and keeps duplicates.
        /// </summary>
        protected List<string> ParseUnsupportedAdapterList(IXmlDocumentWrapper xmlDocumentWrapper, XmlNamespaceManager namespaceManager)
        {
            List<string> unsupportedAdapterList = new();

            XmlNode unsupportedAdapterListNode = xmlDocumentWrapper.SelectSingleNode(XML_PATH_UNSUPPORTED_ADAPTERS, namespaceManager);
            if (unsupportedAdapterListNode != null)
            {
                XmlNodeList unsupportedNodeList = unsupportedAdapterListNode.SelectNodes(XML_PATH_UNSUPPORTED_ADAPTER, namespaceManager);
                if (unsupportedNodeList.Count > 0)
                {
                    foreach (XmlNode item in unsupportedNodeList)
                    {
                        unsupportedAdapterList.Add(item.InnerText);
                    }
                }
            }

            return unsupportedAdapterList;
        }
    }
}
