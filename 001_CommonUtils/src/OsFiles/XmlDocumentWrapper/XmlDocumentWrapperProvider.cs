/*
 * Returns a new XmlDocumentWrapper on each call; none is cached.
 */
namespace CommonUtils.OsFiles.XmlDocumentWrapper
{
    public class XmlDocumentWrapperProvider : IXmlDocumentWrapperProvider
    {
        public virtual IXmlDocumentWrapper GetXmlDocumentWrapper()
        {
            return new XmlDocumentWrapper();
        }
    }
}
