namespace CommonUtils.Win32Api
{
    /// <summary>
    /// Native Windows calls.
    /// </summary>
    public interface IWin32ApiWrapper
    {
        /// <summary>
        /// kernel32 SetDefaultDllDirectories: restricts where the process loads DLLs from
        /// (for example LOAD_LIBRARY_SEARCH_SYSTEM32 = 0x800). False when the call fails.
        /// </summary>
        bool SetDefaultDllDirectories(uint directoryFlags);

        /// <summary>
        /// True when Windows Update waits for a restart to finish installing updates.
        /// </summary>
        bool IsWURebootRequired();
    }
}
