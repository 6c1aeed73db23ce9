/*
 * Implements the native calls. The DLL-search setting forwards to kernel32 through P/Invoke, and
 * the restart check only tests whether a registry key exists.
 */
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace CommonUtils.Win32Api
{
    public class Win32ApiWrapper : IWin32ApiWrapper
    {
        /// <summary>
        /// Windows Update creates this key when an installed update needs a restart and removes it
        /// after the restart.
        /// </summary>
        private const string WU_REBOOT_REQUIRED_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\WindowsUpdate\Auto Update\RebootRequired";

        /// <summary>
        /// SetLastError lets the caller read Marshal.GetLastWin32Error after a false return.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "SetDefaultDllDirectories", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool NativeSetDefaultDllDirectories(uint directoryFlags);

        public virtual bool SetDefaultDllDirectories(uint directoryFlags)
        {
            return NativeSetDefaultDllDirectories(directoryFlags);
        }

        public virtual bool IsWURebootRequired()
        {
            // The 64-bit view is opened explicitly, so a 32-bit process reads the real key instead
            // of its WOW6432Node redirection.
            using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (var rebootKey = baseKey.OpenSubKey(WU_REBOOT_REQUIRED_KEY))
            {
                // Only whether the key exists matters; its values are never read.
                return rebootKey != null;
            }
        }
    }
}
