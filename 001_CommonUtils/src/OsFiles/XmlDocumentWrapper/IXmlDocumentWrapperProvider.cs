namespace CommonUtils.OsFiles.XmlDocumentWrapper
{
    /// <summary>
    /// Hands out a new <see cref="IXmlDocumentWrapper"/> on every call, so parsers running on
    /// parallel tasks never share a document.
    /// </summary>
    public interface IXmlDocumentWrapperProvider
    {
        IXmlDocumentWrapper GetXmlDocumentWrapper();
    }
}
