/*
 * Loads one XML file into an XmlDocument through a configured XmlReader and then answers XPath
 * queries on it. The size check runs before any parsing. A new document replaces the held one only
 * after it has loaded in full, so a failed Load leaves the previous document queryable.
 */
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace CommonUtils.OsFiles.XmlDocumentWrapper
{
    /// <summary>
    /// Wraps an <see cref="XmlDocument"/>. A file larger than maxSize bytes is refused before it is
    /// parsed, external resources are never resolved, and with a schema every validation error or
    /// warning (such as a root element outside the schema's namespace) throws.
    /// </summary>
    public class XmlDocumentWrapper : IXmlDocumentWrapper
    {
        /// <summary>
        /// Starts as an empty document, so queries before the first Load find nothing instead of
        /// throwing.
        /// </summary>
        private XmlDocument m_xmlDocument = new XmlDocument() { XmlResolver = null };

        public virtual void Load(string path, int maxSize, DtdProcessing dtdProcessing)
        {
            Load(path, maxSize, null, null, dtdProcessing);
        }

        public virtual void Load(string path, int maxSize, string xmlNamespace, string schemaPath, DtdProcessing dtdProcessing)
        {
            // FileInfo.Length reads the size from the file system, so a missing file throws
            // FileNotFoundException here, before any reader exists.
            long size = new FileInfo(path).Length;
            // With maxSize 1048576, a 1048577-byte file is refused and a file of exactly 1048576
            // bytes passes.
            if (size > maxSize)
            {
                throw new InvalidDataException($"XML file '{path}' has {size} bytes, more than the limit of {maxSize} bytes.");
            }

            var settings = new XmlReaderSettings
            {
                DtdProcessing = dtdProcessing,
                XmlResolver = null
            };
            if (!string.IsNullOrEmpty(schemaPath))
            {
                settings.Schemas.Add(xmlNamespace, schemaPath);
                settings.ValidationType = ValidationType.Schema;
                settings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
                // Throwing from the handler turns every reported event, including the warnings
                // enabled by the flag above, into an exception that names the path.
                settings.ValidationEventHandler += (sender, e) => throw new XmlSchemaValidationException($"'{path}': {e.Message}", e.Exception);
            }

            var xmlDocument = new XmlDocument() { XmlResolver = null };
            using (XmlReader reader = XmlReader.Create(path, settings))
            {
                xmlDocument.Load(reader);
            }
            m_xmlDocument = xmlDocument;
        }

        public virtual XmlNameTable GetNameTable()
        {
            return m_xmlDocument.NameTable;
        }

        public virtual XmlNode SelectSingleNode(string xpath, XmlNamespaceManager namespaceManager)
        {
            return m_xmlDocument.SelectSingleNode(xpath, namespaceManager);
        }

        public virtual XmlNodeList SelectNodes(string xpath, XmlNamespaceManager namespaceManager)
        {
            return m_xmlDocument.SelectNodes(xpath, namespaceManager);
        }
    }
}
