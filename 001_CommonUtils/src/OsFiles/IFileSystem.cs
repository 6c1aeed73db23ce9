namespace CommonUtils.OsFiles
{
    /// <summary>
    /// File and folder operations, behind an interface so callers can be tested without disk access.
    /// </summary>
    public interface IFileSystem
    {
        bool FileExists(string path);

        bool DirectoryExists(string path);

        /// <summary>
        /// Creates the folder with all missing parents.
        /// </summary>
        void CreateDirectory(string path);

        /// <summary>
        /// Throws when the copy fails, also when the target exists and overwrite is false.
        /// </summary>
        void FileCopy(string sourceFileName, string destFileName, bool overwrite);

        string FileReadAllText(string path);

        /// <summary>
        /// Full paths of the files in the folder that match the pattern, with subfolders when recursive.
        /// </summary>
        string[] GetFiles(string path, string searchPattern, bool recursive);

        /// <summary>
        /// Deletes the folder with everything in it.
        /// </summary>
        void DeleteDirectory(string path);
    }
}
