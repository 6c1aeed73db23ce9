/*
 * Builds LocalizationData by reading String elements from localization XML files into a single
 * id-to-text dictionary. Parse first reads the culture's base file under the localization folder,
 * then, if a path is given, an extended file read into the same dictionary. Each file goes through
 * ParseLocalization, which gets a fresh wrapper from the injected provider and loads the file with
 * a size cap, the namespace, the schema and DTD processing prohibited. It then selects the root's
 * String children and stores each Id with its text.
 */
using CommonUtils.OsDebugLog;
using CommonUtils.OsFiles.XmlDocumentWrapper;
using BRIVIRIO.Core.Localization.Context;
using BRIVIRIO.Core.Localization.Data;
using System;
using System.IO;
using System.Xml;

namespace BRIVIRIO.Core.Localization
{
    public class LocalizationParser : ILocalizationParser
    {
        protected IXmlDocumentWrapperProvider _xmlDocumentWrapperProvider = null;
        protected string _localizationFolder;

        /// <summary>
        /// Passed to Load for each file, so the base and extended files are capped separately.
        /// </summary>
        protected const int MAX_XML_SIZE = 1048576; //1MB
        protected const string XML_NAMESPACE = "https://intel.com/WirelessTools/BRIVIRIO/LocalizationSchema";
        /// <summary>
        /// The p prefix only resolves once ParseLocalization binds it to XML_NAMESPACE, so these
        /// queries match only elements in that namespace.
        /// </summary>
        protected const string XML_PATH_ROOT = "/p:BRIVIRIOLocalization";
        protected const string XML_PATH_STRING = "./p:String";
        protected const string XML_ATTRIBUTE_ID = "Id";
        /// <summary>
        /// Relative path that Parse joins under _localizationFolder.
        /// </summary>
        protected const string LOCALIZATION_PATH = @"Core\Localization\Data\LocalizationXml";

        public LocalizationParser(IXmlDocumentWrapperProvider xmlDocumentWrapperProvider, string localizationFolder)
        {
            _xmlDocumentWrapperProvider = xmlDocumentWrapperProvider;
            _localizationFolder = localizationFolder;
        }

        public virtual LocalizationData Parse(LocalizationParserContext localizationParserContext)
        {
            Logger.Instance.Log(LogLevel.DEBUG, "Parsing localization data...");

            LocalizationData localizationData = new LocalizationData()
            {
                CultureId = localizationParserContext.CultureId,
                LocalizationStrings = new(),
                LicenseFilePath = localizationParserContext.LicenseFilePath
            };

            // With CultureId "de-de" this yields
            // Core\Localization\Data\LocalizationXml\CoreBA_de-de.xml before being joined to the
            // folder; a null CultureId concatenates as empty, giving CoreBA_.xml.
            var localizationXml = Path.Combine(LOCALIZATION_PATH, "CoreBA_" + localizationData.CultureId + ".xml");
            string localizationXmlPath = Path.Combine(_localizationFolder, localizationXml);
            ParseLocalization(localizationXmlPath, localizationParserContext.LocalizationSchemaPath, ref localizationData);

            // The extended file is read after the base file into the same dictionary, so its ids
            // overwrite base entries; a null or empty path skips it.
            if (!String.IsNullOrEmpty(localizationParserContext.ExtendedLocalizationXmlPath))
            {
                ParseLocalization(localizationParserContext.ExtendedLocalizationXmlPath, localizationParserContext.LocalizationSchemaPath, ref localizationData);
            }

            Logger.Instance.Log(LogLevel.DEBUG, "Finished parsing localization data");
            return localizationData;
        }

        /// <summary>
        /// Merges one file's strings into localizationData.LocalizationStrings; the ref parameter
        /// is never reassigned, so only the dictionary it points to changes.
        /// </summary>
        protected void ParseLocalization(string localizationXmlPath, string localizationSchemaPath, ref LocalizationData localizationData)
        {
            IXmlDocumentWrapper xmlDocumentWrapper = _xmlDocumentWrapperProvider.GetXmlDocumentWrapper();
            xmlDocumentWrapper.Load(localizationXmlPath,
                                    MAX_XML_SIZE,
                                    XML_NAMESPACE,
                                    localizationSchemaPath,
                                    dtdProcessing: DtdProcessing.Prohibit);

            // The prefix must be bound in a manager built on the loaded document's name table
            // before the SelectSingleNode and SelectNodes queries that use p.
            XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocumentWrapper.GetNameTable());
            xmlNamespaceManager.AddNamespace("p", XML_NAMESPACE);
            XmlNode? rootNode = xmlDocumentWrapper.SelectSingleNode(XML_PATH_ROOT, xmlNamespaceManager);
            // A document without the BRIVIRIOLocalization root ends parsing with an exception.
            if (rootNode == null)
            {
                throw new ArgumentNullException(paramName: nameof(rootNode));
            }

            // Only direct String children of the root are taken; String elements nested deeper are
            // not selected.
            XmlNodeList localizationStrings = rootNode!.SelectNodes(XML_PATH_STRING, xmlNamespaceManager);
            foreach (XmlNode node in localizationStrings)
            {
                // A String without an Id attribute makes the indexer yield null, so reading Value
                // throws; InnerText joins all descendant text.
                string id = node.Attributes[XML_ATTRIBUTE_ID].Value;
                string value = node.InnerText;

                // Duplicate ids, whether within one file or across the base and extended files,
                // keep the last value read.
                if (localizationData.LocalizationStrings.ContainsKey(id))
                {
                    localizationData.LocalizationStrings[id] = value;
                }
                else
                {
                    localizationData.LocalizationStrings.Add(id, value);
                }
            }
        }
    }
}
