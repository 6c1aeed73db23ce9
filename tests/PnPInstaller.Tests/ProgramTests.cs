/*
 * End-to-end tests of the PnP installer. Each test builds a DriverStore, writes INF files into the
 * bundle cache and runs Main with a package id (-pi), the cache folder (-bc), a comma-separated
 * list of quoted paths (-f) and a mode switch. They then check the exit code, the original names
 * of the published INFs and sometimes the log. Tests that change an installation first run a plain
 * install to seed the store.
 */
using System.IO;
using System.Linq;
using Xunit;

// The tests set PATH and SystemRoot for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PnPInstaller.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Names for the exit codes that Main returns through DriverStore.Run.
        /// </summary>
        private const int Success = 0, RestartRequired = 3010, Failed = 1603;

        [Fact]
        public void Install_PublishesInfsFilesFoldersAndZips()
        {
            using (var store = new DriverStore())
            {
                store.AddInf("a.inf", DriverStore.InfText("PCI\\VEN_1&DEV_1"));
                store.AddInf("folder/sub/b.inf", DriverStore.InfText("PCI\\VEN_1&DEV_2"));
                store.AddZip("c.zip", "x/c.inf", DriverStore.InfText("PCI\\VEN_1&DEV_3"));
                store.SetDevices("PCI\\VEN_1&DEV_1\\0 PCI\\VEN_1&DEV_1 connected");

                // The -f list mixes a file, a folder (b.inf is found two levels down) and a zip
                // (c.inf is taken from inside it), and all three end up published.
                Assert.Equal(Success, store.Run("-pi", "Drv1", "-bc", store.CacheDir, "-f", "'a.inf','folder','c.zip'", "-i"));
                Assert.Equal(new[] { "a.inf", "b.inf", "c.inf" }, store.Published());
                // The connected device matching a.inf now lists oem0.inf, the first published
                // name.
                Assert.Contains("oem0.inf", File.ReadAllText(Path.Combine(store.Inf, "devices.txt")));
            }
        }

        [Theory]
        [InlineData("-r")]
        [InlineData("-u")]
        public void RepairAndUninstall_RepublishOrRemoveTheInf(string mode)
        {
            using (var store = new DriverStore())
            {
                store.AddInf("a.inf", DriverStore.InfText("PCI\\VEN_1&DEV_1"));
                Assert.Equal(Success, store.Run("-pi", "Drv1", "-bc", store.CacheDir, "-f", "'a.inf'", "-i"));
                // For repair, the published copy and its record are deleted so that repair must
                // publish a.inf again; uninstall instead leaves the store empty.
                if (mode == "-r")
                {
                    File.Delete(Path.Combine(store.Inf, "oem0.inf"));
                    File.Delete(Path.Combine(store.Inf, "oem0.orig"));
                }

                Assert.Equal(Success, store.Run("-pi", "Drv1", "-bc", store.CacheDir, "-f", "'a.inf'", mode));
                Assert.Equal(mode == "-r" ? new[] { "a.inf" } : new string[0], store.Published());
            }
        }

        [Theory]
        [InlineData(false, RestartRequired)]
        [InlineData(true, Success)]
        public void CleanInstall_RemovesOlderVersion_CarriesRestartOfCleanStep(bool ignoreReboot, int expected)
        {
            using (var store = new DriverStore())
            {
                store.AddInf("a.inf", DriverStore.InfText("PCI\\VEN_1&DEV_1"));
                store.AddInf("other.inf", DriverStore.InfText("PCI\\VEN_1&DEV_7"));
                Assert.Equal(Success, store.Run("-pi", "Drv1", "-bc", store.CacheDir, "-f", "'a.inf','other.inf'", "-i"));
                // The old a.inf is in use by a busy device; the new version no longer matches it.
                store.SetDevices("PCI\\VEN_1&DEV_1\\0 PCI\\VEN_1&DEV_1 busy oem0.inf");
                // The new a.inf has a higher version and a different hardware id, so the busy
                // device no longer matches it.
                store.AddInf("a.inf", DriverStore.InfText("PCI\\VEN_1&DEV_9", "2.0.0.0"));

                var args = new[] { "-pi", "Drv1", "-bc", store.CacheDir, "-f", "'a.inf'", "-ci", "-i" };
                // -ci asks for a clean install. Removing the old version in use by the busy device
                // needs a restart, giving 3010, unless -ignorereboot is given first, which gives
                // Success.
                Assert.Equal(expected, store.Run(ignoreReboot ? new[] { "-ignorereboot" }.Concat(args).ToArray() : args));
                Assert.Equal(new[] { "a.inf", "other.inf" }, store.Published());
                // other.inf is untouched, and the new version is published again under oem0.inf.
                Assert.Contains("2.0.0.0", File.ReadAllText(Path.Combine(store.Inf, "oem0.inf")));
            }
        }

        [Theory]
        [InlineData("-i")]
        [InlineData("-u")]
        public void DryMode_ChangesNothing_ReturnsFailed(string mode)
        {
            using (var store = new DriverStore())
            {
                store.AddInf("a.inf", DriverStore.InfText("PCI\\VEN_1&DEV_1"));
                Assert.Equal(Success, store.Run("-pi", "Drv1", "-bc", store.CacheDir, "-f", "'a.inf'", "-i"));

                // With -dry, clean install and either mode, nothing is changed and the run reports
                // Failed.
                Assert.Equal(Failed, store.Run("-pi", "Drv1", "-bc", store.CacheDir, "-f", "'a.inf'", "-dry", "-ci", mode));
                Assert.Equal(new[] { "a.inf" }, store.Published());
            }
        }

        [Fact]
        public void Install_MissingOrInvalidInf_FailsAndStops()
        {
            using (var store = new DriverStore())
            {
                store.AddInf("b.inf", DriverStore.InfText("PCI\\VEN_1&DEV_2"));
                // missing.inf comes first in the list and stops the run, so b.inf is never
                // published; the log names the full resolved path.
                Assert.Equal(Failed, store.Run("-pi", "Drv1", "-bc", store.CacheDir, "-f", "'missing.inf','b.inf'", "-i"));
                Assert.Contains("not found: " + Path.Combine(store.CacheDir, "missing.inf"), File.ReadAllText(store.LogPath));

                // bad.inf has only a Version section with a Signature, with no class or models, so
                // it is rejected in the same way as the missing file.
                store.AddInf("bad.inf", "[Version]\r\nSignature=\"$WINDOWS NT$\"\r\n");
                Assert.Equal(Failed, store.Run("-pi", "Drv1", "-bc", store.CacheDir, "-f", "'bad.inf','b.inf'", "-i"));
                Assert.Empty(store.Published());
            }
        }

        [Fact]
        public void Help_NeedsNoOtherOption()
        {
            using (var store = new DriverStore())
            {
                // Run still appends "-l", so "-h" needs only the log option and none of the
                // package options.
                Assert.Equal(Success, store.Run("-h"));
            }
        }
    }
}
