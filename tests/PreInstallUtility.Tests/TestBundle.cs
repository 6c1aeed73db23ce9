/*
 * Builds and tears down a throwaway bundle on disk plus an HKLM uninstall key for it. Each file's
 * content is its own relative path, which lets tests check a copy by reading it back. The root
 * folder and the provider key each take a fresh GUID, so instances do not collide.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace PreInstallUtility.Tests
{
    /// <summary>
    /// A temp bundle folder (a.inf/a.cat, sub/b.inf/b.cat, setup.xml), an empty cache folder beside it
    /// and an uninstall key for the bundle, as the engine would have made it; all removed on Dispose.
    /// </summary>
    internal sealed class TestBundle : IDisposable
    {
        /// <summary>
        /// These are the two uninstall roots under HKLM; a test picks one to match the processor
        /// architecture it passes.
        /// </summary>
        internal const string UninstallX64 = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        internal const string UninstallX86 = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";

        private readonly string m_root = Path.Combine(Path.GetTempPath(), "piu-" + Guid.NewGuid().ToString("N"));
        private readonly string m_uninstallRoot;

        public TestBundle(string uninstallRoot = UninstallX64, bool createKey = true)
        {
            m_uninstallRoot = uninstallRoot;
            BundleDir = Path.Combine(m_root, "bundle");
            CacheDir = Path.Combine(m_root, "cache");
            LogPath = Path.Combine(m_root, "logs", "pre.log");
            foreach (var file in new[] { "a.inf", "a.cat", Path.Combine("sub", "b.inf"), Path.Combine("sub", "b.cat"), "setup.xml" })
            {
                // Creates the sub folder before sub/b.inf and sub/b.cat are written.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(BundleDir, file)));
                File.WriteAllText(Path.Combine(BundleDir, file), file);
            }

            if (createKey)
            {
                // CreateSubKey returns an open key, which is disposed at once because only the
                // key's existence matters.
                Registry.LocalMachine.CreateSubKey(KeyPath).Dispose();
            }
        }

        public string BundleDir { get; }
        public string CacheDir { get; }
        public string LogPath { get; }
        public string ProviderKey { get; } = "{" + Guid.NewGuid() + "}";
        /// <summary>
        /// For example, UninstallX64 plus "\{guid}", so the key sits directly under the chosen
        /// root.
        /// </summary>
        public string KeyPath => m_uninstallRoot + @"\" + ProviderKey;

        public object GetValue(string name)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(KeyPath))
            {
                // Returns null when either the key or the value is absent; the tests rely on this
                // to show that nothing was written.
                return key?.GetValue(name);
            }
        }

        public void Dispose()
        {
            // The false argument keeps this from throwing when the key was never created
            // (createKey false).
            Registry.LocalMachine.DeleteSubKeyTree(KeyPath, false);
            // The recursive delete removes the bundle, cache and logs folders together.
            Directory.Delete(m_root, true);
        }
    }
}
