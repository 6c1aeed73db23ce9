using System.IO.Compression;

namespace CommonUtils.OsFiles
{
    /// <summary>
    /// Thin wrapper over System.IO.Compression.ZipFile; the method is virtual so tests can substitute it.
    /// </summary>
    public class ZipFileWrapper
    {
        /// <summary>
        /// Extracts every entry of the archive into the folder, creating the folder if needed.
        /// </summary>
        public virtual void ExtractToDirectory(string sourceArchiveFileName, string destinationDirectoryName)
        {
            ZipFile.ExtractToDirectory(sourceArchiveFileName, destinationDirectoryName);
        }
    }
}
