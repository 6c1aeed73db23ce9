/*
 * Settable bag of services filled by the caller. AppInstallerWrapper's constructor copies the
 * Logger, OsExecute and XmlDocumentWrapperProvider from it into read-only fields.
 */
using CommonUtils.OsDebugLog;
using CommonUtils.OsExecute;
using CommonUtils.OsFiles;
using CommonUtils.OsFiles.XmlDocumentWrapper;

namespace CommonUtils.OsSystem.UWP.Data
{
    /// <summary>
    /// Services an <see cref="AppInstallerWrapper"/> is built from.
    /// </summary>
    public class AppInstallerWrapperContext
    {
        public ILogger<LogLevel> Logger { get; set; }

        public IOsExecute OsExecute { get; set; }

        public ZipFileWrapper ZipFileWrapper { get; set; }

        public IXmlDocumentWrapperProvider XmlDocumentWrapperProvider { get; set; }
    }
}
