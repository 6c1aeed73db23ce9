/*
 * Runs the PreInstallUtility core directly on a hand-built context, with no parser or logger. It
 * checks which uninstall root receives the display values for each processor architecture and what
 * each display option writes. It also checks that an unknown architecture or a missing bundle key
 * throws, that cache targets which already exist are left untouched, and that a missing INF stops
 * the run with Error before any later copy or registry write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BRIVIRIO.Common.Config.Data;
using BRIVIRIO.PreInstallUtility.CmdParser.Data;
using BRIVIRIO.PreInstallUtility.Context;
using BRIVIRIO.PreInstallUtility.ReturnCodes;
using CommonUtils.OsFiles;
using CommonUtils.OsRegistry;
using Xunit;

namespace PreInstallUtility.Tests
{
    public class PreInstallUtilityTests
    {
        /// <summary>
        /// Only the listed INFs go in as ExtensionInfFiles; ExtraFiles and LogPath are left unset.
        /// </summary>
        private static PreInstallUtilityReturnCode RunUtility(TestBundle bundle, int procArch, DisplayInAppsOptions displayInApps, params string[] infs)
        {
            var context = new PreInstallUtilityContext
            {
                FileSystem = new FileSystem(new DirectoryInfoWrapper()),
                RegistryKeyWrapperProvider = new RegistryKeyWrapperProvider(),
                PreInstallUtilityCommandData = new PreInstallUtilityCommandData
                {
                    BundleDir = bundle.BundleDir,
                    BundleCacheDir = bundle.CacheDir,
                    BundleProcessorArchitecture = procArch,
                    BundleProviderKey = bundle.ProviderKey,
                    ExtensionInfFiles = new List<string>(infs),
                    DisplayInAppsOption = displayInApps,
                },
            };
            return new BRIVIRIO.PreInstallUtility.PreInstallUtility(context).Run();
        }

        [Theory]
        [InlineData(TestBundle.UninstallX86, 0, DisplayInAppsOptions.NO, 1)]
        [InlineData(TestBundle.UninstallX64, 9, DisplayInAppsOptions.Hide, 1)]
        [InlineData(TestBundle.UninstallX64, 9, DisplayInAppsOptions.UNSPECIFIED, null)]
        public void Run_WritesDisplayValuesUnderTheArchitecturesUninstallRoot(string uninstallRoot, int procArch, DisplayInAppsOptions displayInApps, object expected)
        {
            // The bundle key exists only under uninstallRoot, and GetValue reads from there, so
            // the values found confirm that the utility chose the matching root.
            using (var bundle = new TestBundle(uninstallRoot))
            {
                Assert.Equal(PreInstallUtilityReturnCode.Success, RunUtility(bundle, procArch, displayInApps));
                Assert.Equal(expected, bundle.GetValue("NoRemove"));
                Assert.Equal(expected, bundle.GetValue("NoModify"));
                Assert.Equal(expected, bundle.GetValue("SystemComponent"));
            }
        }

        [Fact]
        public void Run_UnknownArchitecture_Throws()
        {
            using (var bundle = new TestBundle())
            {
                // 5 is neither of the architectures used elsewhere (0 or 9), and the utility
                // throws InvalidProgramException rather than returning a code.
                Assert.Throws<InvalidProgramException>(() => RunUtility(bundle, 5, DisplayInAppsOptions.Show));
            }
        }

        [Fact]
        public void Run_MissingBundleKey_Throws()
        {
            using (var bundle = new TestBundle(createKey: false))
            {
                // No key is created here, and the utility throws ArgumentNullException when it
                // cannot find the bundle's key.
                Assert.Throws<ArgumentNullException>(() => RunUtility(bundle, 9, DisplayInAppsOptions.Show));
            }
        }

        [Fact]
        public void Run_ExistingTargetsAreSkipped()
        {
            using (var bundle = new TestBundle())
            {
                Directory.CreateDirectory(bundle.CacheDir);
                File.WriteAllText(Path.Combine(bundle.CacheDir, "a.inf"), "old");

                // a.inf is listed twice, and both passes find the target already there. Run still
                // returns Success, and a.cat, which is absent, gets copied.
                Assert.Equal(PreInstallUtilityReturnCode.Success, RunUtility(bundle, 9, DisplayInAppsOptions.Default, "a.inf", "a.inf"));
                Assert.Equal("old", File.ReadAllText(Path.Combine(bundle.CacheDir, "a.inf")));
                Assert.Equal("a.cat", File.ReadAllText(Path.Combine(bundle.CacheDir, "a.cat")));
            }
        }

        [Fact]
        public void Run_MissingInf_StopsWithError()
        {
            using (var bundle = new TestBundle())
            {
                // missing.inf comes first, so the Error stops the run before a.inf is reached.
                Assert.Equal(PreInstallUtilityReturnCode.Error, RunUtility(bundle, 9, DisplayInAppsOptions.Show, "missing.inf", "a.inf"));
                Assert.False(File.Exists(Path.Combine(bundle.CacheDir, "a.inf")));
                // With Show, a finished run would write 0, so null shows the registry step never
                // ran.
                Assert.Null(bundle.GetValue("NoRemove"));
            }
        }
    }
}
