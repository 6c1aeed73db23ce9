/*
 * Unit tests for the PnP installer's argument parser and the PnPDevice helpers. Parse builds
 * PnPInstallerCmdParser on a real CommandLineParser and file system, and the device tests run
 * against a DriverStore's INF folder and device list. They cover the order of precedence between
 * modes, how -f paths are resolved, reading ExtensionId from an INF, finding a published INF by
 * class GUID and hash, and matching device ids with wildcards.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using BRIVIRIO.CmdParser;
using BRIVIRIO.CmdParser.Data;
using CommonUtils.OsCommandLine;
using CommonUtils.OsFiles;
using CommonUtils.OsSystem.PnP;
using Xunit;

namespace PnPInstaller.Tests
{
    public class RulesTests
    {
        private static PnPInstallerCommandData Parse(params string[] args) =>
            new PnPInstallerCmdParser(new CommandLineParser(), new FileSystem(new DirectoryInfoWrapper())).Parse(args);

        [Theory]
        [InlineData(InstallationModes.Install, "-u", "-r", "-i")]
        [InlineData(InstallationModes.Repair, "-u", "-r")]
        [InlineData(InstallationModes.Uninstall, "-u")]
        public void Parse_ModePrecedence_InstallThenRepairThenUninstall(InstallationModes expected, params string[] modes)
        {
            var args = new[] { "-pi", "Drv1", "-bc", "cache", "-f", "a.inf", "-l", "log.txt" };
            // In the three-mode row the modes follow the other arguments, and in the other rows
            // they precede them; Install beats Repair and Repair beats Uninstall in either
            // position.
            Assert.Equal(expected, Parse(modes.Length == 3 ? Concat(args, modes) : Concat(modes, args)).InstallationMode);
        }

        [Fact]
        public void Parse_InfPaths_ExistingKept_OthersResolvedAgainstBundleCache()
        {
            using (var store = new DriverStore())
            {
                string existing = store.AddInf("x/a.inf", "");
                // Items in the -f list may be quoted or bare. The existing absolute path is kept
                // as is, while both relative names are joined to the cache folder even though
                // neither exists.
                var data = Parse("-pi", "Drv1", "-bc", store.CacheDir, "-f", $"'{existing}','b.inf',sub/c.zip", "-i", "-l", "log.txt");
                Assert.Equal(new[] { existing, Path.Combine(store.CacheDir, "b.inf"), Path.Combine(store.CacheDir, "sub/c.zip") }, data.InfFiles);
            }
        }

        [Fact]
        public void GetExtensionIDFromINF_ReadsVersionSection_Utf16AndMissingValue()
        {
            using (var store = new DriverStore())
            {
                string utf16 = Path.Combine(store.Root, "u.inf");
                // Encoding.Unicode writes UTF-16 little-endian with a BOM, so the reader has to
                // detect that encoding.
                File.WriteAllText(utf16, DriverStore.InfText("PCI\\VEN_1"), Encoding.Unicode);
                // ExtensionId appears here only in a Strings section, so the result is an empty
                // string rather than that value.
                string none = store.AddInf("n.inf", "[Strings]\r\nExtensionId={1}\r\n");
                Assert.Equal("{11111111-2222-3333-4444-555555555555}", new PnPDevice().GetExtensionIDFromINF(utf16));
                Assert.Equal("", new PnPDevice().GetExtensionIDFromINF(none));
            }
        }

        [Fact]
        public void GetPublishedInfName_MatchesClassGuidAndSha256OfStoreCopy()
        {
            using (var store = new DriverStore())
            {
                string text = DriverStore.InfText("PCI\\VEN_1");
                // oem0.inf has another class GUID and different content, so only oem3.inf can
                // match the hash computed below.
                File.WriteAllText(Path.Combine(store.Inf, "oem0.inf"), DriverStore.InfText("PCI\\VEN_1", classGuid: "{00000000-0000-0000-0000-000000000001}"));
                File.WriteAllText(Path.Combine(store.Inf, "oem3.inf"), text);
                string hash;
                using (var sha = SHA256.Create())
                {
                    // The hash is lower-case hex without dashes, in the form GetPublishedInfName
                    // compares against.
                    hash = BitConverter.ToString(sha.ComputeHash(File.ReadAllBytes(Path.Combine(store.Inf, "oem3.inf")))).Replace("-", "").ToLowerInvariant();
                }

                var pnpDevice = new PnPDevice();
                // Passing the GUID in upper case still finds oem3.inf, so the class GUID
                // comparison ignores case.
                Assert.Equal("oem3.inf", pnpDevice.GetPublishedInfName(DriverStore.ClassGuid.ToUpperInvariant(), hash));
                Assert.Equal("", pnpDevice.GetPublishedInfName("{00000000-0000-0000-0000-000000000001}", hash));
                // Changing the hash by one shifted digit leaves no match, which gives an empty
                // string.
                Assert.Equal("", pnpDevice.GetPublishedInfName(DriverStore.ClassGuid, hash.Substring(1) + "0"));
            }
        }

        [Theory]
        [InlineData("pci\\VEN_1&DEV_1*", true, true)]
        [InlineData("USB\\VID_2*", true, false)]
        [InlineData("USB\\VID_2*", false, true)]
        [InlineData("PCI\\VEN_1", false, false)]
        public void IsPnPDeviceExists_WildcardOnInstanceId_PresentOnlySkipsDisconnected(string id, bool presentOnly, bool expected)
        {
            using (var store = new DriverStore())
            {
                // Row 1 matches despite the lower-case "pci" prefix. The USB device is found only
                // when presentOnly is false because it is disconnected. "PCI\VEN_1" without a
                // wildcard fails because the whole instance id must match.
                store.SetDevices("PCI\\VEN_1&DEV_1\\3&0 PCI\\VEN_1&DEV_1 connected", "USB\\VID_2&PID_2\\1 USB\\VID_2&PID_2 disconnected");
                Assert.Equal(expected, new PnPDevice().IsPnPDeviceExists(id, presentOnly));
            }
        }

        /// <summary>
        /// Joins two arrays in order; Parse_ModePrecedence uses it to place the mode switches
        /// before or after the other arguments.
        /// </summary>
        private static string[] Concat(string[] a, string[] b)
        {
            var result = new string[a.Length + b.Length];
            a.CopyTo(result, 0);
            b.CopyTo(result, a.Length);
            return result;
        }
    }
}
