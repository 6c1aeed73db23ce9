using System.Xml;

namespace CommonUtils.OsFiles.XmlDocumentWrapper
{
    /// <summary>
    /// Loads one XML file under a size limit and answers XPath queries on it.
    /// </summary>
    public interface IXmlDocumentWrapper
    {
        /// <summary>
        /// Loads the file without schema validation.
        /// </summary>
        void Load(string path, int maxSize, DtdProcessing dtdProcessing);

        /// <summary>
        /// Loads the file and validates it against the schema at schemaPath for xmlNamespace;
        /// any validation error or warning throws.
        /// </summary>
        void Load(string path, int maxSize, string xmlNamespace, string schemaPath, DtdProcessing dtdProcessing);

        XmlNameTable GetNameTable();

        XmlNode SelectSingleNode(string xpath, XmlNamespaceManager namespaceManager);

        XmlNodeList SelectNodes(string xpath, XmlNamespaceManager namespaceManager);
    }
}
