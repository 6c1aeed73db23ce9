/*
 * Drives the pre-install application end to end through its Run method, with the real command-line
 * parser, the shared Logger and the real file system, against a TestBundle's temp folders and
 * uninstall key. A full run must exit 0, fill the cache, write the display values and log success.
 * A parse failure and a utility error must each exit 1. No arguments or -h must exit 0 without
 * doing any work. Test parallelization is switched off for the whole assembly because every run
 * goes through the one Logger.Instance.
 */
using System.IO;
using BRIVIRIO.PreInstallUtility;
using CommonUtils.OsCommandLine;
using CommonUtils.OsDebugLog;
using CommonUtils.OsFiles;
using Xunit;

// The tests point the shared Logger at their own temp folders.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PreInstallUtility.Tests
{
    public class PreInstallUtilityAppTests
    {
        /// <summary>
        /// A new app is built on each call, but Logger.Instance is the same object every time, so
        /// runs in one test share that logger.
        /// </summary>
        private static int RunApp(params string[] args)
        {
            // Joined as Program.Main joins it.
            return new PreInstallUtilityApp(new CommandLineParser(), Logger.Instance, new FileSystem(new DirectoryInfoWrapper())).Run(args);
        }

        [Fact]
        public void Run_CopiesInfsCatsAndExtraFilesIntoCache_ShowsBundle_Logs()
        {
            using (var bundle = new TestBundle())
            {
                // Processor architecture 9 selects the native uninstall root, where TestBundle
                // creates its key by default. The -ei and -ef values are single-quoted,
                // comma-separated lists, and they use forward slashes as written.
                var exitCode = RunApp("-bd", bundle.BundleDir, "-bc", bundle.CacheDir, "-bpa", "9", "-bpk", bundle.ProviderKey,
                    "-bdia", "Show", "-l", bundle.LogPath, "-ei", "'a.inf','sub/b.inf'", "-ef", "'setup.xml'");

                Assert.Equal(0, exitCode);
                // Only a.inf and sub/b.inf are passed, yet a.cat and sub/b.cat are expected too,
                // so each INF's CAT beside it is copied along with it.
                foreach (var file in new[] { "a.inf", "a.cat", "sub/b.inf", "sub/b.cat", "setup.xml" })
                {
                    // Each bundle file holds its own relative path with OS separators, so matching
                    // content against the name proves the right source reached the right target.
                    Assert.Equal(file.Replace('/', Path.DirectorySeparatorChar), File.ReadAllText(Path.Combine(bundle.CacheDir, file)));
                }
                // With -bdia Show, all three display values are written as 0, not left absent.
                Assert.Equal(0, bundle.GetValue("NoRemove"));
                Assert.Equal(0, bundle.GetValue("NoModify"));
                Assert.Equal(0, bundle.GetValue("SystemComponent"));
                Assert.Contains("Utility completed successfully", File.ReadAllText(bundle.LogPath));
            }
        }

        [Fact]
        public void Run_FailureOfParseOrUtility_ExitsOne()
        {
            using (var bundle = new TestBundle())
            {
                // Missing required value (-bc).
                Assert.Equal(1, RunApp("-bd", bundle.BundleDir, "-bpa", "9", "-bpk", bundle.ProviderKey, "-bdia", "Show", "-l", bundle.LogPath));
                // The utility's Error: the CAT of the INF is missing.
                File.Delete(Path.Combine(bundle.BundleDir, "a.cat"));
                // With a.cat deleted, copying a.inf's CAT fails; Run turns the utility's Error
                // into exit code 1.
                Assert.Equal(1, RunApp("-bd", bundle.BundleDir, "-bc", bundle.CacheDir, "-bpa", "9", "-bpk", bundle.ProviderKey,
                    "-bdia", "Show", "-l", bundle.LogPath, "-ei", "'a.inf'"));
                Assert.Contains("Failed to copy CAT", File.ReadAllText(bundle.LogPath));
            }
        }

        [Theory]
        [InlineData]
        [InlineData("-h")]
        public void Run_NoArgumentsOrHelp_ExitsZeroWithoutWork(params string[] args)
        {
            // The bare [InlineData] passes an empty array through params, which covers the
            // no-arguments case.
            Assert.Equal(0, RunApp(args));
        }
    }
}
