/*
 * Implements IFileSystem by handing each call straight to System.IO: file calls go to File and
 * Directory, while the folder existence check and folder creation go through the injected
 * DirectoryInfoWrapper, so tests can substitute those two.
 */
using System.IO;

namespace CommonUtils.OsFiles
{
    /// <summary>
    /// IFileSystem over System.IO; folder operations go through the DirectoryInfoWrapper.
    /// </summary>
    public class FileSystem : IFileSystem
    {
        private readonly DirectoryInfoWrapper m_directoryInfoWrapper;

        public FileSystem(DirectoryInfoWrapper directoryInfoWrapper)
        {
            m_directoryInfoWrapper = directoryInfoWrapper;
        }

        public bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public bool DirectoryExists(string path)
        {
            return m_directoryInfoWrapper.Exists(path);
        }

        public void CreateDirectory(string path)
        {
            m_directoryInfoWrapper.Create(path);
        }

        public void FileCopy(string sourceFileName, string destFileName, bool overwrite)
        {
            File.Copy(sourceFileName, destFileName, overwrite);
        }

        public string FileReadAllText(string path)
        {
            return File.ReadAllText(path);
        }

        public string[] GetFiles(string path, string searchPattern, bool recursive)
        {
            // With recursive, SearchOption.AllDirectories matches the pattern in every subfolder
            // too; otherwise only the folder itself is searched.
            return Directory.GetFiles(path, searchPattern, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
        }

        public void DeleteDirectory(string path)
        {
            // The true argument makes the delete recursive; without it a non-empty folder throws
            // IOException.
            Directory.Delete(path, true);
        }
    }
}
