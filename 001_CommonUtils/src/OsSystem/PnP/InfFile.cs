using System;
using System.IO;
using System.Security.Cryptography;

namespace CommonUtils.OsSystem.PnP
{
    /// <summary>
    /// Reads the values of an INF file and its hash, the same way for the INFs to install and for
    /// the published copies in the driver store.
    /// </summary>
    internal static class InfFile
    {
        public const string CLASS_GUID_KEY = "ClassGuid";
        public const string EXTENSION_ID_KEY = "ExtensionId";
        private const string VERSION_SECTION = "[Version]";

        /// <summary>
        /// The value of key in the [Version] section, without quotes and comment; null when absent.
        /// </summary>
        public static string GetVersionValue(string infPath, string key)
        {
            bool inVersionSection = false;
            // ReadAllLines honours the byte order mark, so UTF-16 INFs read as well as ANSI ones.
            foreach (string rawLine in File.ReadAllLines(infPath))
            {
                string line = StripComment(rawLine).Trim();
                if (line.StartsWith("["))
                {
                    inVersionSection = line.Equals(VERSION_SECTION, StringComparison.OrdinalIgnoreCase);
                    continue;
                }

                int equals = line.IndexOf('=');
                if (inVersionSection && equals > 0 && line.Substring(0, equals).Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(equals + 1).Trim().Trim('"');
                }
            }

            return null;
        }

        /// <summary>
        /// SHA-256 of the file's bytes as upper-case hex: the hash the bundle stores in its
        /// &lt;package&gt;_&lt;inf&gt;_Hash variables. Callers compare it ignoring case.
        /// </summary>
        public static string GetHash(string infPath)
        {
            using (var sha256 = SHA256.Create())
            {
                return BitConverter.ToString(sha256.ComputeHash(File.ReadAllBytes(infPath))).Replace("-", string.Empty);
            }
        }

        private static string StripComment(string line)
        {
            bool inQuotes = false;
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '"')
                {
                    inQuotes = !inQuotes;
                }
                else if (line[i] == ';' && !inQuotes)
                {
                    return line.Substring(0, i);
                }
            }

            return line;
        }
    }
}
