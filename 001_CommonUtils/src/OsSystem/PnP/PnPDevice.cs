/*
 * Answers device and driver store queries. Device presence comes from pnputil output read line by
 * line, and INF lookups read the files directly through InfFile. GetPublishedInfName scans
 * oem*.inf in the Windows INF folder and returns the first file whose class GUID and hash both
 * match.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using CommonUtils.OsDebugLog;

namespace CommonUtils.OsSystem.PnP
{
    public class PnPDevice : IPnPDevice
    {
        private const string DRIVER_STORE_FOLDER = "INF";
        private const string ENUM_DEVICES = "/enum-devices";
        private const string ENUM_DEVICES_CONNECTED = "/enum-devices /connected";
        private const string INSTANCE_ID_FIELD = "Instance ID";
        private const string PUBLISHED_INF_PATTERN = "oem*.inf";
        private const string SYSTEM_ROOT_VARIABLE = "SystemRoot";

        /// <summary>
        /// Lists the devices with pnputil and matches their instance IDs; when pnputil fails the
        /// device counts as absent.
        /// </summary>
        public virtual bool IsPnPDeviceExists(string deviceId, bool presentOnly)
        {
            int exitCode = PnPUtil.Run(presentOnly ? ENUM_DEVICES_CONNECTED : ENUM_DEVICES, out string output);
            if (exitCode != 0)
            {
                Logger.Instance.Log(LogLevel.Error, $"Failed to list devices, pnputil exit code: {exitCode}");
                return false;
            }

            // The ^ and $ anchors make the pattern cover the whole instance ID, not just part of
            // it.
            var pattern = new Regex("^" + StringUtils.WildCardToRegex(deviceId) + "$", RegexOptions.IgnoreCase);
            // Lines with no Instance ID field give null and are skipped; the first matching ID
            // ends the search.
            foreach (string line in output.Split('\n'))
            {
                string instanceId = PnPUtil.GetFieldValue(line, INSTANCE_ID_FIELD);
                if (instanceId != null && pattern.IsMatch(instanceId))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Searches the published INFs in %SystemRoot%\INF; the hash is the SHA-256 of the file
        /// (see InfFile.GetHash), which the published copy shares with the original INF.
        /// </summary>
        public virtual string GetPublishedInfName(string classGuid, string hash)
        {
            string driverStore = Path.Combine(Environment.GetEnvironmentVariable(SYSTEM_ROOT_VARIABLE), DRIVER_STORE_FOLDER);
            foreach (string publishedInf in Directory.GetFiles(driverStore, PUBLISHED_INF_PATTERN))
            {
                // The GUID is compared first, so only INFs of the right class get hashed. An INF
                // without a ClassGuid gives null, which never equals a non-null classGuid.
                if (string.Equals(InfFile.GetVersionValue(publishedInf, InfFile.CLASS_GUID_KEY), classGuid, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(InfFile.GetHash(publishedInf), hash, StringComparison.OrdinalIgnoreCase))
                {
                    return Path.GetFileName(publishedInf);
                }
            }

            // An empty string means no match; when several copies qualify, the first in directory
            // order wins.
            return string.Empty;
        }

        public virtual string GetExtensionIDFromINF(string infPath)
        {
            return InfFile.GetVersionValue(infPath, InfFile.EXTENSION_ID_KEY) ?? string.Empty;
        }
    }
}
