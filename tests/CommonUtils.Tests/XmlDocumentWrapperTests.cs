/*
 * Tests XmlDocumentWrapper loading a file under a size limit, a target namespace, an XSD and a DTD
 * setting. The constructor writes a schema in which Root holds one or more integer Item elements,
 * and Load writes the given XML to doc.xml and loads it with DTDs prohibited. The tests cover
 * namespace-qualified XPath queries, schema and DTD rejections, and the size check.
 */
using CommonUtils.OsFiles.XmlDocumentWrapper;
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Xunit;

namespace CommonUtils.Tests
{
    public class XmlDocumentWrapperTests : IDisposable
    {
        private const string NS = "urn:test:wrapper";
        private const string SCHEMA = "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema' targetNamespace='urn:test:wrapper' elementFormDefault='qualified'>"
            + "<xs:element name='Root'><xs:complexType><xs:sequence><xs:element name='Item' type='xs:int' maxOccurs='unbounded'/></xs:sequence></xs:complexType></xs:element></xs:schema>";
        private const string VALID = "<Root xmlns='urn:test:wrapper'><Item>1</Item><Item>2</Item></Root>";

        private readonly string m_folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public XmlDocumentWrapperTests()
        {
            Directory.CreateDirectory(m_folder);
            File.WriteAllText(Path.Combine(m_folder, "schema.xsd"), SCHEMA);
        }

        public void Dispose()
        {
            Directory.Delete(m_folder, true);
        }

        /// <summary>
        /// maxSize defaults to a limit well above the test documents, so only the size test sets
        /// its own limit.
        /// </summary>
        private IXmlDocumentWrapper Load(string xml, int maxSize = 1048576)
        {
            string path = Path.Combine(m_folder, "doc.xml");
            File.WriteAllText(path, xml);
            IXmlDocumentWrapper wrapper = new XmlDocumentWrapperProvider().GetXmlDocumentWrapper();
            wrapper.Load(path, maxSize, NS, Path.Combine(m_folder, "schema.xsd"), DtdProcessing.Prohibit);
            return wrapper;
        }

        [Fact]
        public void Load_ValidFile_FindsNodesByNamespacePrefix()
        {
            IXmlDocumentWrapper wrapper = Load(VALID);
            var namespaceManager = new XmlNamespaceManager(wrapper.GetNameTable());
            namespaceManager.AddNamespace("p", NS);

            Assert.Equal(2, wrapper.SelectNodes("/p:Root/p:Item", namespaceManager).Count);
            Assert.Equal("2", wrapper.SelectSingleNode("/p:Root/p:Item[2]", namespaceManager).InnerText);
            // An unprefixed name means no namespace, so it cannot match the namespace-qualified
            // Root.
            Assert.Null(wrapper.SelectSingleNode("/Root", namespaceManager));
        }

        [Theory]
        [InlineData("<Root xmlns='urn:test:wrapper'><Item>x</Item></Root>")]         // wrong content type
        [InlineData("<Root xmlns='urn:test:wrapper'><Other>1</Other></Root>")]       // element the schema lacks
        [InlineData("<Root xmlns='urn:test:other'><Item>1</Item></Root>")]           // other namespace
        [InlineData("<!DOCTYPE Root [<!ENTITY e 'x'>]><Root xmlns='urn:test:wrapper'><Item>1</Item></Root>")] // DTD prohibited
        public void Load_FileBreakingSchemaOrDtdRule_Throws(string xml)
        {
            // Record.Exception returns null when nothing is thrown, and the assertion message then
            // reads "no exception"; either an XML parsing or a schema exception is accepted.
            Exception ex = Record.Exception(() => Load(xml));
            Assert.True(ex is XmlException || ex is XmlSchemaException, ex?.ToString() ?? "no exception");
        }

        [Fact]
        public void Load_FileOverSizeLimit_Throws()
        {
            // File.WriteAllText writes UTF-8 without a BOM, so this ASCII file is VALID.Length
            // bytes long and the limit is one byte short of it.
            Assert.Throws<InvalidDataException>(() => Load(VALID, VALID.Length - 1));
        }
    }
}
