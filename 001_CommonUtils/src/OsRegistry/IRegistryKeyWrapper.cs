using System;
using Microsoft.Win32;

namespace CommonUtils.OsRegistry
{
    /// <summary>
    /// A registry key, or the absence of one (IsNull), so callers never get a C# null.
    /// </summary>
    public interface IRegistryKeyWrapper : IDisposable
    {
        /// <summary>
        /// True when the key could not be opened.
        /// </summary>
        bool IsNull();

        /// <summary>
        /// Opens a child key; it stays valid after this key is disposed. With
        /// createSubKeyIfNotExists a missing child is created.
        /// </summary>
        IRegistryKeyWrapper OpenSubKey(string name, bool writable, bool createSubKeyIfNotExists = false);

        void SetValue(string name, object value, RegistryValueKind valueKind);

        /// <summary>
        /// Null when the value does not exist; a DWORD comes back as int.
        /// </summary>
        object GetValue(string name);
    }
}
