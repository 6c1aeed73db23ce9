/*
 * Holds one RegistryKey that may be null, so a missing key travels as a wrapper whose IsNull is
 * true. Reads from a null key return null, and opening a child of a null key gives another null
 * wrapper.
 */
using Microsoft.Win32;

namespace CommonUtils.OsRegistry
{
    /// <summary>
    /// IRegistryKeyWrapper over Microsoft.Win32.RegistryKey; the key may be null.
    /// </summary>
    public class RegistryKeyWrapper : IRegistryKeyWrapper
    {
        private RegistryKey m_registryKey;

        public RegistryKeyWrapper(RegistryKey registryKey)
        {
            m_registryKey = registryKey;
        }

        public bool IsNull()
        {
            return m_registryKey == null;
        }

        public IRegistryKeyWrapper OpenSubKey(string name, bool writable, bool createSubKeyIfNotExists = false)
        {
            return new RegistryKeyWrapper(OpenSubKey(m_registryKey, name, writable, createSubKeyIfNotExists));
        }

        public void SetValue(string name, object value, RegistryValueKind valueKind)
        {
            // There is no null check here, so IsNull must be false before this is called.
            m_registryKey.SetValue(name, value, valueKind);
        }

        public object GetValue(string name)
        {
            return m_registryKey?.GetValue(name);
        }

        public void Dispose()
        {
            m_registryKey?.Dispose();
            // Clearing the field makes a second Dispose do nothing and makes IsNull report true
            // afterwards.
            m_registryKey = null;
        }

        internal static RegistryKey OpenSubKey(RegistryKey parent, string name, bool writable, bool createSubKeyIfNotExists)
        {
            if (parent == null)
            {
                return null;
            }

            var subKey = parent.OpenSubKey(name, writable);
            if (subKey == null && createSubKeyIfNotExists)
            {
                // CreateSubKey also creates any missing intermediate keys along the path.
                subKey = parent.CreateSubKey(name, writable);
            }

            return subKey;
        }
    }
}
