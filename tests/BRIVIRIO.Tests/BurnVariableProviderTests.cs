/*
 * Tests BurnVariableProvider over an Engine built from command line arguments and the sample host
 * data file. The constructor passes /passive and two variable assignments, and points WixBundleLog
 * into a temporary folder for each test, which Dispose deletes. The first test reads typed values,
 * writes through the override and per-package setters, and reads those values back. The theory
 * sets engine variables directly and checks which folder StartupDir picks.
 */
using BRIVIRIO.Core.BurnVariables;
using BRIVIRIO.Core.BurnVariables.Context;
using CommonUtils.OsFiles;
using System;
using System.Collections.Generic;
using System.IO;
using WixToolset.BootstrapperApplicationApi;
using Xunit;

namespace BRIVIRIO.Tests
{
    public class BurnVariableProviderTests : IDisposable
    {
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// Kept as a field so that the theory can write variables into the engine that the provider
        /// then reads.
        /// </summary>
        private readonly Engine m_engine;
        private readonly BurnVariableProvider m_provider;

        public BurnVariableProviderTests()
        {
            Directory.CreateDirectory(m_folder);
            // Arguments are given as the engine receives them: a UI switch, plus name=value pairs
            // that the test then reads back as variables.
            m_engine = new Engine(new[] { "/passive", "UseBundleSettings=1", "WixBundleRelationType=3", "WixBundleLog=" + Path.Combine(m_folder, "bundle.log") },
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ManagedBootstrapperApplication.BootstrapperApplicationDataFileName));
            // The provider gets the command parsed by this same engine, which is where the Passive
            // UI level comes from.
            m_provider = new BurnVariableProvider(new BurnVariableProviderContext { Engine = m_engine, FileSystem = new FileSystem(new DirectoryInfoWrapper()), BootstrapperCommand = m_engine.Command });
        }

        public void Dispose()
        {
            Directory.Delete(m_folder, true);
        }

        [Fact]
        public void Provider_OnEngineVariables_ReadsAndWritesBundleAndPackageValues()
        {
            Assert.Equal("Sample Bundle", m_provider.WixBundleName);
            Assert.Equal(Display.Passive, m_provider.WixBundleUILevel);
            Assert.Equal(RelationType.None, m_provider.WixBundleRelationType);
            Assert.True(m_provider.UseBundleSettings);
            Assert.False(m_provider.WixBundleInstalled || m_provider.DowngradeEnabled || m_provider.RebootPending);
            // Both paths are trimmed of trailing separators, because one may end in a separator
            // and the other not.
            Assert.Equal(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'), m_provider.StartupDir.TrimEnd('/', '\\'));

            // Overrides are name and string-value pairs; DowngradeEnabled set to '1' reads back as
            // true. GetInfHash is expected to find the hash under package id, INF file name
            // without folder or extension, and Hash, joined by underscores.
            m_provider.OverrideBurnVariables(new[] { new KeyValuePair<string, string>("DowngradeEnabled", "1"), new KeyValuePair<string, string>("WifiDriver_wifi_Hash", "AB12") });
            m_provider.SetCustomPackageInstalled("WifiDriver", true);
            m_provider.SetCustomPackageUninstallArguments("Pre_Install", "-u");
            m_provider.SetPreInstallPackageInstallArguments("Pre_Install", "-i");

            Assert.True(m_provider.DowngradeEnabled);
            Assert.Equal("AB12", m_provider.GetInfHash("WifiDriver", Path.Combine("Drivers", "wifi.inf")));
            Assert.True(m_provider.GetCustomPackageInstalled("WifiDriver"));
            // A package whose installed state was never set reads as not installed.
            Assert.False(m_provider.GetCustomPackageInstalled("MainMsi"));
            Assert.Equal("-u", m_provider.GetCustomPackageUninstallArguments("Pre_Install"));
            Assert.Equal("-i", m_provider.GetCustomPackageInstallArguments("Pre_Install"));
        }

        /// <summary>
        /// Installed with a cache present picks the cache. Installed without a cache, or not
        /// installed with a source present, picks the original source. Not installed without a
        /// source falls back to the cache.
        /// </summary>
        [Theory]
        [InlineData(true, true, true, "cache")]
        [InlineData(true, false, true, "source")]
        [InlineData(false, true, true, "source")]
        [InlineData(false, true, false, "cache")]
        public void StartupDir_ChoosesBundleCacheOrOriginalSource(bool installed, bool cacheExists, bool sourceExists, string expected)
        {
            string source = Path.Combine(m_folder, "source");
            m_engine.SetVariableString("CommonAppDataFolder", m_folder, false);
            m_engine.SetVariableString("WixBundleProviderKey", "{KEY}", false);
            m_engine.SetVariableString("WixBundleOriginalSourceFolder", source, false);
            m_engine.SetVariableNumeric("WixBundleInstalled", installed ? 1 : 0);
            // BundleCacheDir is read from the provider after the variables above are set; the
            // expected path below is CommonAppDataFolder, then Package Cache, then the provider
            // key.
            if (cacheExists) Directory.CreateDirectory(m_provider.BundleCacheDir);
            if (sourceExists) Directory.CreateDirectory(source);

            Assert.Equal(expected == "cache" ? Path.Combine(m_folder, "Package Cache", "{KEY}") : source, m_provider.StartupDir);
        }
    }
}
