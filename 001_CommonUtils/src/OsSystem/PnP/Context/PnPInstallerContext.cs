using CommonUtils.OsFiles;

namespace CommonUtils.OsSystem.PnP.Context
{
    /// <summary>
    /// Services the PnP installer works through.
    /// </summary>
    public class PnPInstallerContext
    {
        public IFileSystem FileSystem { get; set; }
        public IPnPDevice PnPDevice { get; set; }
        public IOsSystem OsSystem { get; set; }
    }
}
