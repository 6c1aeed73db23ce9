/*
 * Builds a throwaway folder with a bundle cache and an INF directory for end-to-end runs of the
 * PnP installer. The constructor puts the test output's pnputil folder at the front of PATH and
 * points SystemRoot at the new root, so Program resolves both to this store. Helpers write INF
 * text, zips and the devices.txt list, read the original names of published INFs, and call
 * Program.Main through reflection. Both environment variables are process-wide, which is why the
 * tests disable parallelization.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using BRIVIRIO;

namespace PnPInstaller.Tests
{
    /// <summary>
    /// A temp bundle cache and a driver store for the pnputil stand-in (on PATH, SystemRoot set).
    /// </summary>
    internal sealed class DriverStore : IDisposable
    {
        public const string ClassGuid = "{4d36e972-e325-11ce-bfc1-08002be10318}";

        public readonly string Root = Path.Combine(Path.GetTempPath(), "PnPTests_" + Guid.NewGuid().ToString("N"));
        public string CacheDir => Path.Combine(Root, "cache");
        public string Inf => Path.Combine(Root, "INF");
        public string LogPath => Path.Combine(Root, "log.txt");

        public DriverStore()
        {
            Directory.CreateDirectory(CacheDir);
            Directory.CreateDirectory(Inf);
            string stubDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pnputil");
            // PATH is prefixed only once per process because every test makes a new store; chmod
            // runs only on that first pass and makes the pnputil script executable.
            if (!Environment.GetEnvironmentVariable("PATH").StartsWith(stubDir))
            {
                Environment.SetEnvironmentVariable("PATH", stubDir + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
                System.Diagnostics.Process.Start("chmod", "+x \"" + Path.Combine(stubDir, "pnputil") + "\"").WaitForExit();
            }
            // SystemRoot is reset for every store, so each test sees only its own INF folder.
            Environment.SetEnvironmentVariable("SystemRoot", Root);
        }

        /// <summary>
        /// Lines end in CRLF, the Signature line carries a trailing "; comment", and ExtensionId
        /// has spaces around '='. Readers of this text must therefore cope with all three.
        /// </summary>
        public static string InfText(string hardwareId, string version = "1.0.0.0", string classGuid = ClassGuid) =>
            "[Version]\r\nSignature=\"$WINDOWS NT$\" ; comment\r\nClass=Net\r\nClassGuid=" + classGuid +
            "\r\nExtensionId = \"{11111111-2222-3333-4444-555555555555}\"\r\nDriverVer=01/01/2024," + version +
            "\r\n\r\n[Models]\r\n%Dev% = Inst, " + hardwareId + "\r\n";

        /// <summary>
        /// Creates any folders in relativePath under the cache and returns the full path, which
        /// tests pass back as an existing file.
        /// </summary>
        public string AddInf(string relativePath, string text)
        {
            string path = Path.Combine(CacheDir, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        public void AddZip(string name, string entry, string text)
        {
            // The zip gets a single entry at the given inner path, such as "x/c.inf", so the
            // installer must look inside archives and subfolders.
            using (var zip = ZipFile.Open(Path.Combine(CacheDir, name), ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry(entry).Open()))
            {
                writer.Write(text);
            }
        }

        /// <summary>
        /// Overwrites the device list in the INF folder; the tests write one device per line.
        /// </summary>
        public void SetDevices(params string[] lines) => File.WriteAllLines(Path.Combine(Inf, "devices.txt"), lines);

        /// <summary>Original names of the published INFs, in published-name order.</summary>
        public string[] Published() => Directory.GetFiles(Inf, "oem*.orig").OrderBy(f => f)
            .Select(f => File.ReadAllText(f).Trim()).ToArray();

        /// <summary>Runs Program.Main as the bundle starts it, with -l added.</summary>
        public int Run(params string[] args)
        {
            // Main is not public, so it is found with NonPublic | Static and invoked with the
            // argument array wrapped as its single parameter.
            MethodInfo main = typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            return (int)main.Invoke(null, new object[] { args.Concat(new[] { "-l", LogPath }).ToArray() });
        }

        public void Dispose() => Directory.Delete(Root, true);
    }
}
