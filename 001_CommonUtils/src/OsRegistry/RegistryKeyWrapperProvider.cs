/*
 * Opens HKEY_LOCAL_MACHINE in the 64-bit view and returns the requested sub key in a wrapper.
 */
using Microsoft.Win32;

namespace CommonUtils.OsRegistry
{
    /// <summary>
    /// Opens keys below HKEY_LOCAL_MACHINE in the 64-bit registry view.
    /// </summary>
    public class RegistryKeyWrapperProvider : IRegistryKeyWrapperProvider
    {
        public IRegistryKeyWrapper OpenLocalMachineSubKey(string subKey, bool writable, bool createSubKeyIfNotExists = false)
        {
            // Disposing the base key leaves the returned sub key open; the wrapper owns it.
            using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                return new RegistryKeyWrapper(RegistryKeyWrapper.OpenSubKey(baseKey, subKey, writable, createSubKeyIfNotExists));
            }
        }
    }
}
