using System.IO;

namespace CommonUtils.OsFiles
{
    /// <summary>
    /// Folder operations over System.IO.DirectoryInfo, used by FileSystem.
    /// </summary>
    public class DirectoryInfoWrapper
    {
        public virtual bool Exists(string path)
        {
            return new DirectoryInfo(path).Exists;
        }

        /// <summary>
        /// Creates the folder with all missing parents.
        /// </summary>
        public virtual void Create(string path)
        {
            new DirectoryInfo(path).Create();
        }
    }
}
