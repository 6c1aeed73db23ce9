/*
 * Loads a Burn bootstrapper-application data XML file through a provider-supplied document wrapper
 * and turns it into a BABundle with its packages and their payloads. Parse loads the document,
 * binds the "p" prefix to the schema namespace so the XPath constants resolve, and hands off to
 * ParseBABundle. That method reads the single bundle element and then calls ParsePackages.
 * ParsePackages first builds a dictionary of packages keyed by package id, skipping NetFx ones,
 * and only then lets ParsePayloads attach each payload to its owner by that key. GetBoolVariable
 * and GetCacheType convert yes/no and cache-type text and throw on anything else.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using CommonUtils.OsDebugLog;
using CommonUtils.OsFiles.XmlDocumentWrapper;
using BRIVIRIO.Core.BootstrapperApplication.Data;
using WixToolset.BootstrapperApplicationApi;
using LogLevel = CommonUtils.OsDebugLog.LogLevel;

namespace BRIVIRIO.Core.BootstrapperApplication
{
    /// <summary>
    /// The Bootstrapper-Application Data is a way to inject data into a bootstrapper application. 
    /// Most of the data in there is static, but it can also dynamically change based on the client’s machine state.
    /// </summary>
    public class BADataParser : IBADataParser
    {
        /// <summary>
        /// The only instance state; Parse asks it for a document wrapper on every call, so one
        /// parser can handle several files in turn.
        /// </summary>
        private IXmlDocumentWrapperProvider _xmlDocumentWrapperProvider;
        /// <summary>
        /// Parse binds the "p" prefix used in the XPath constants below to this namespace; without
        /// that binding the queries would match nothing.
        /// </summary>
        private const string XML_NAMESPACE = "http://wixtoolset.org/schemas/v4/BootstrapperApplicationData";
        internal const string XML_PATH_WIX_BUNDLE_PROPERTIES = "/p:BootstrapperApplicationData/p:WixBundleProperties";
        internal const string XML_PATH_WIX_PACKAGE_PROPERTIES = "/p:BootstrapperApplicationData/p:WixPackageProperties";
        internal const string XML_PATH_WIX_PAYLOAD_PROPERTIES = "/p:BootstrapperApplicationData/p:WixPayloadProperties";
        /// <summary>
        /// The XmlAttributeCollection indexer matches these names case-sensitively and yields null
        /// for a missing attribute. Most reads below use .Value directly, so those attributes are
        /// effectively required.
        /// </summary>
        internal const string XML_ATTRIBUTE_CODE = "Code";
        internal const string XML_ATTRIBUTE_NAME = "Name";
        internal const string XML_ATTRIBUTE_PAYLOAD = "Payload";
        internal const string XML_ATTRIBUTE_DISPLAYNAME = "DisplayName";
        internal const string XML_ATTRIBUTE_LOGPATHVARIABLE = "LogPathVariable";
        internal const string XML_ATTRIBUTE_ROLLBACKLOGPATHVARIABLE = "RollbackLogPathVariable";
        internal const string XML_ATTRIBUTE_COMPRESSED = "Compressed";
        internal const string XML_ATTRIBUTE_PERMACHINE = "PerMachine";
        internal const string XML_ATTRIBUTE_PRODUCTCODE = "ProductCode";
        internal const string XML_ATTRIBUTE_UPGRADECODE = "UpgradeCode";
        internal const string XML_ATTRIBUTE_PACKAGE = "Package";
        internal const string XML_ATTRIBUTE_VITAL = "Vital";
        internal const string XML_ATTRIBUTE_PACKAGETYPE = "PackageType";
        internal const string XML_ATTRIBUTE_PERMANENT = "Permanent";
        internal const string XML_ATTRIBUTE_VERSION = "Version";
        internal const string XML_ATTRIBUTE_CACHE = "Cache";
        /// <summary>
        /// Compared exactly, so GetBoolVariable rejects variants such as "Yes" or "true".
        /// </summary>
        internal const string XML_VALUE_YES = "yes";
        internal const string XML_VALUE_NO = "no";
        internal const string XML_VALUE_PACKAGE_TYPE_MSI = "Msi";
        internal const string XML_VALUE_PACKAGE_TYPE_EXE = "Exe";
        internal const string XML_VALUE_PACKAGE_TYPE_BUNDLE = "Bundle";
        internal const string XML_VALUE_CACHE_TYPE_REMOVE = "remove";
        internal const string XML_VALUE_CACHE_TYPE_KEEP = "keep";
        internal const string XML_VALUE_CACHE_TYPE_FORCE = "force";
        /// <summary>
        /// Package ids beginning with this text are left out of the result, and so are payloads
        /// that point at them.
        /// </summary>
        internal const string NETFX_PREFIX = "NetFx";
        private const string INF_EXT = ".inf";
        /// <summary>
        /// Passed to the wrapper's Load as its size limit.
        /// </summary>
        private const int MAX_XML_SIZE = 1048576;

        /// <summary>
        /// Instantiates a <see cref="BADataParser"/> object.
        /// </summary>
        public BADataParser(IXmlDocumentWrapperProvider xmlDocumentWrapperProvider)
        {
            this._xmlDocumentWrapperProvider = xmlDocumentWrapperProvider;
        }

        /// <summary>
        /// Reads and parses a BootstrapperApplicationData XML file.
        /// </summary>
        /// <param name="baDataXmlPath">The file path for the BootstrapperApplicationData XML file.</param>
        /// <returns>A <see cref="BABundle"/> object containing information about the bundle's packages and payloads.</returns>
        public virtual BABundle Parse(string baDataXmlPath)
        {
            Logger.Instance.Log(LogLevel.DEBUG, $"Parsing BootstrapperApplicationData XML file...");

            IXmlDocumentWrapper xmlDocumentWrapper = _xmlDocumentWrapperProvider.GetXmlDocumentWrapper();

            // Loads with DtdProcessing.Prohibit and the size cap. The namespace manager is then
            // built on this document's name table so that prefix lookups during XPath selection
            // resolve.
            xmlDocumentWrapper.Load(baDataXmlPath, MAX_XML_SIZE, DtdProcessing.Prohibit);
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(xmlDocumentWrapper.GetNameTable());
            namespaceManager.AddNamespace("p", XML_NAMESPACE);

            BABundle baBundle = ParseBABundle(xmlDocumentWrapper, namespaceManager);

            Logger.Instance.Log(LogLevel.DEBUG, $"Finished parsing BootstrapperApplicationData XML file.");

            return baBundle;
        }
        
        private BABundle ParseBABundle(IXmlDocumentWrapper xmlDocumentWrapper, XmlNamespaceManager namespaceManager)
        {
            Logger.Instance.Log(LogLevel.DEBUG, $"{nameof(ParseBABundle)}({xmlDocumentWrapper}, {namespaceManager})");
            // ParseBundleProperties creates the BABundle instance. The package dictionary, with
            // payloads already attached, is assigned to it afterwards.
            BABundle baBundle = ParseBundleProperties(xmlDocumentWrapper, namespaceManager);
            baBundle.Packages = ParsePackages(xmlDocumentWrapper, namespaceManager);
            return baBundle;
        }

        private BABundle ParseBundleProperties(IXmlDocumentWrapper xmlDocumentWrapper, XmlNamespaceManager namespaceManager)
        {
            BABundle bundle = new BABundle();

            // SelectSingleNode returns the first match or null. A file without the bundle element
            // throws here rather than yielding a partial bundle.
            XmlNode bundleNode = xmlDocumentWrapper.SelectSingleNode(XML_PATH_WIX_BUNDLE_PROPERTIES, namespaceManager);
            if (bundleNode == null)
            {
                throw new ArgumentNullException("bundleNode");
            }

            // Code is the only bundle attribute read with ?., so a missing Code gives a null Id.
            // Every other attribute below must be present.
            bundle.Id = bundleNode.Attributes[XML_ATTRIBUTE_CODE]?.Value; // Best practices are to leave this value empty so the Burn engine automatically generates a unique value for each installation.
            bundle.DisplayName = bundleNode.Attributes[XML_ATTRIBUTE_DISPLAYNAME].Value;
            bundle.LogPathVariable = bundleNode.Attributes[XML_ATTRIBUTE_LOGPATHVARIABLE].Value;
            // Compressed and PerMachine go through GetBoolVariable, so any text other than exactly
            // yes or no throws InvalidCastException.
            bundle.Compressed = GetBoolVariable(bundleNode.Attributes[XML_ATTRIBUTE_COMPRESSED].Value);
            bundle.PerMachine = GetBoolVariable(bundleNode.Attributes[XML_ATTRIBUTE_PERMACHINE].Value);
            bundle.UpgradeCode = bundleNode.Attributes[XML_ATTRIBUTE_UPGRADECODE].Value;

            return bundle;
        }

        private BAPackage ParsePackageProperties(XmlNode packageNode)
        {
            BAPackage bundlePackage;

            // The type text picks the concrete class. For example, "Msi" gives BAMsiPackage, while
            // "msi" or any unlisted text falls to default and throws NotSupportedException,
            // because the string switch is case-sensitive.
            string packageType = packageNode.Attributes[XML_ATTRIBUTE_PACKAGETYPE].Value;
            switch (packageType)
            {
                case XML_VALUE_PACKAGE_TYPE_MSI:
                    bundlePackage = new BAMsiPackage();
                    break;

                case XML_VALUE_PACKAGE_TYPE_EXE:
                    bundlePackage = new BAExePackage();
                    break;

                case XML_VALUE_PACKAGE_TYPE_BUNDLE:
                    bundlePackage = new BABundledPackage();
                    break;

                default:
                    throw new NotSupportedException($"Unsupported package type: {packageType}");
            }
            
            // These common attributes are required for every package type, and Cache is mapped
            // through GetCacheType with the same strictness as the booleans.
            bundlePackage.Id = packageNode.Attributes[XML_ATTRIBUTE_PACKAGE].Value; // GUID
            bundlePackage.Vital = GetBoolVariable(packageNode.Attributes[XML_ATTRIBUTE_VITAL].Value);
            bundlePackage.Permanent = GetBoolVariable(packageNode.Attributes[XML_ATTRIBUTE_PERMANENT].Value);
            bundlePackage.LogPathVariable = packageNode.Attributes[XML_ATTRIBUTE_LOGPATHVARIABLE].Value;
            bundlePackage.RollbackLogPathVariable = packageNode.Attributes[XML_ATTRIBUTE_ROLLBACKLOGPATHVARIABLE].Value;
            bundlePackage.Compressed = GetBoolVariable(packageNode.Attributes[XML_ATTRIBUTE_COMPRESSED].Value);
            bundlePackage.Cache = GetCacheType(packageNode.Attributes[XML_ATTRIBUTE_CACHE].Value);

            // Version handling differs by type. Msi and Bundle packages must carry a Version that
            // the Version constructor accepts, or it throws.
            if (bundlePackage is BAMsiPackage)
            {
                (bundlePackage as BAMsiPackage).ProductCode = packageNode.Attributes[XML_ATTRIBUTE_PRODUCTCODE].Value;
                (bundlePackage as BAMsiPackage).UpgradeCode = packageNode.Attributes[XML_ATTRIBUTE_UPGRADECODE].Value;
                (bundlePackage as BAMsiPackage).Version = new Version(packageNode.Attributes[XML_ATTRIBUTE_VERSION].Value);
            }
            else if (bundlePackage is BABundledPackage)
            {
                (bundlePackage as BABundledPackage).Version = new Version(packageNode.Attributes[XML_ATTRIBUTE_VERSION].Value);
            }
            else if (bundlePackage is BAExePackage)
            {
                // For Exe packages the attribute is optional, and when it is missing Version is
                // not assigned. Text after '+' is cut off before parsing, so "2.1.0+build7"
                // becomes 2.1.0. If TryParse fails, parsedVersion is null and Version is set to
                // null instead of throwing.
                var versionNode = packageNode.Attributes[XML_ATTRIBUTE_VERSION];
                if (versionNode != null)
                {
                    char[] splitBuildMetadata = new char[] { '+' }; //remove build metadata
                    Version.TryParse(versionNode.Value.Split(splitBuildMetadata)[0], out Version parsedVersion);

                    (bundlePackage as BAExePackage).Version = parsedVersion;
                }
            }

            return bundlePackage;
        }

        private BAPayload ParsePayloadProperties(XmlNode payloadNode)
        {
            BAPayload bundlePayload;

            // Name is required, and its extension decides which payload class is created.
            string payloadName = payloadNode.Attributes[XML_ATTRIBUTE_NAME].Value;

            // The comparison ignores case, so both "Driver.INF" and "driver.inf" produce a
            // BAInfPayload. Path.GetExtension takes only the text from the last dot, so
            // "file.inf.bak" does not match.
            if (string.Equals(Path.GetExtension(payloadName), INF_EXT, StringComparison.InvariantCultureIgnoreCase))
            {
                bundlePayload = new BAInfPayload();
            }
            else
            {
                bundlePayload = new BAPayload();
            }

            // Only the payload's own id and name are set here; the caller reads the owning package
            // id separately.
            bundlePayload.Id = payloadNode.Attributes[XML_ATTRIBUTE_PAYLOAD].Value;
            bundlePayload.Name = payloadName;

            return bundlePayload;
        }

        private Dictionary<string, BAPackage> ParsePackages(IXmlDocumentWrapper xmlDocumentWrapper, XmlNamespaceManager namespaceManager)
        {
            Dictionary<string, BAPackage> packages = new Dictionary<string, BAPackage>();

            // If no element matches, SelectNodes gives an empty list and the loop simply adds no
            // packages.
            XmlNodeList packageNodes = xmlDocumentWrapper.SelectNodes(XML_PATH_WIX_PACKAGE_PROPERTIES, namespaceManager);
            if (packageNodes == null)
            {
                throw new ArgumentNullException("packageNodes");
            }

            foreach (XmlNode packageNode in packageNodes)
            {
                BAPackage package = ParsePackageProperties(packageNode);
                //Remove NetFx packages as they are not actual payloads.
                //They added to the xml manifests if the package has specified their dependencies (such as NetFx462/WB150/SkypeForBusiness2016 etc.).
                //The burn engine will add NetFx packages to the bootstrapper "none-extractable" payload if the NetFx package is not installed on a client machine.
                if (!package.Id.StartsWith(NETFX_PREFIX))
                {
                    package.Payloads = new List<BAPayload>();
                    // Each kept package gets an empty payload list first, which ParsePayloads
                    // relies on when it appends. A repeated package id makes Add throw
                    // ArgumentException.
                    packages.Add(package.Id, package);
                }
            }

            // Must run after the dictionary is filled, because payloads are matched to packages by
            // id.
            ParsePayloads(xmlDocumentWrapper, namespaceManager, ref packages);

            return packages;
        }

        private void ParsePayloads(IXmlDocumentWrapper xmlDocumentWrapper, XmlNamespaceManager namespaceManager, ref Dictionary<string, BAPackage> packages)
        {
            XmlNodeList payloadNodes = xmlDocumentWrapper.SelectNodes(XML_PATH_WIX_PAYLOAD_PROPERTIES, namespaceManager);

            if (payloadNodes == null)
            {
                throw new ArgumentNullException("payloadNodes");
            }

            foreach (XmlNode payloadNode in payloadNodes)
            {
                // The Package attribute holds the id of the package that owns this payload.
                XmlAttribute pagageIdAttr = payloadNode.Attributes[XML_ATTRIBUTE_PACKAGE];

                if (pagageIdAttr == null)
                {
                    //Ignore none-extractable payloads as they are not provided as files in the bundle.
                    continue;
                }

                string packageId = pagageIdAttr.Value;
                // Runs before the NetFx check, so payloads of skipped NetFx packages still need
                // Name and Payload attributes or parsing throws.
                BAPayload payload = ParsePayloadProperties(payloadNode);

                if (!packageId.StartsWith(NETFX_PREFIX))
                {
                    // A payload that names a non-NetFx package id absent from the dictionary fails
                    // the whole parse. For example, Package="A" with no package A parsed throws
                    // ArgumentException.
                    if (!packages.ContainsKey(packageId))
                    {
                        throw new ArgumentException($"Package {packageId} doesn't exist for payload: {payload.Id}");
                    }

                    packages[packageId].Payloads.Add(payload);
                }
            }
        }

        /// <summary>
        /// The match is exact and case-sensitive: "yes" gives true and "no" gives false. Null or
        /// any other text reaches the throw.
        /// </summary>
        internal bool GetBoolVariable(string strVariable)
        {
            // The XML stores booleans as yes or no. Make the client aware we're using the Burn-defined schema.
            if (strVariable == XML_VALUE_YES)
            {
                return true;
            }
            else if (strVariable == XML_VALUE_NO)
            {
                return false;
            }
            throw new InvalidCastException($"Invalid boolean variable: {strVariable}");
        }

        /// <summary>
        /// Works the same way for cache types: "keep" maps to Keep, but "Keep", null or any
        /// unlisted text throws InvalidCastException.
        /// </summary>
        internal BOOTSTRAPPER_CACHE_TYPE GetCacheType(string cacheTypeStr)
        {
            switch (cacheTypeStr)
            {
                case XML_VALUE_CACHE_TYPE_REMOVE:
                    return BOOTSTRAPPER_CACHE_TYPE.Remove;

                case XML_VALUE_CACHE_TYPE_KEEP:
                    return BOOTSTRAPPER_CACHE_TYPE.Keep;

                case XML_VALUE_CACHE_TYPE_FORCE:
                    return BOOTSTRAPPER_CACHE_TYPE.Force;

                default:
                    throw new InvalidCastException($"Invalid cache type: {cacheTypeStr}");
            }
        }
    }
}
