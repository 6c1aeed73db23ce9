namespace CommonUtils.OsRegistry
{
    /// <summary>
    /// Opens keys below HKEY_LOCAL_MACHINE.
    /// </summary>
    public interface IRegistryKeyWrapperProvider
    {
        /// <summary>
        /// Opens the key in the 64-bit view; a missing key gives a wrapper whose IsNull is true,
        /// unless createSubKeyIfNotExists creates it.
        /// </summary>
        IRegistryKeyWrapper OpenLocalMachineSubKey(string subKey, bool writable, bool createSubKeyIfNotExists = false);
    }
}
