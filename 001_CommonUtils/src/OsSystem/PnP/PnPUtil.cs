using System;
using System.Diagnostics;
using System.Linq;
using CommonUtils.OsDebugLog;

namespace CommonUtils.OsSystem.PnP
{
    /// <summary>
    /// Runs Windows' pnputil, found on PATH, and hands back its exit code and output.
    /// </summary>
    internal static class PnPUtil
    {
        private const string PNPUTIL = "pnputil";

        /// <summary>
        /// The Windows codes the callers tell apart besides failure: success, ERROR_NO_MORE_ITEMS and
        /// ERROR_SUCCESS_REBOOT_REQUIRED.
        /// </summary>
        private static readonly int[] s_knownExitCodes = { 0, 259, 3010 };

        public static int Run(string arguments, out string output)
        {
            Logger.Instance.Log(LogLevel.Info, $"Running {PNPUTIL} {arguments}");
            var startInfo = new ProcessStartInfo(PNPUTIL, arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true
            };

            using (Process process = Process.Start(startInfo))
            {
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                int exitCode = process.ExitCode;
                // Outside Windows (the pnputil stand-in) an exit status keeps only its low byte, so
                // 3010 arrives as 194; it is mapped back to the Windows code it stands for.
                if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                {
                    int lowByte = exitCode;
                    exitCode = s_knownExitCodes.Where(code => (code & 0xFF) == lowByte).DefaultIfEmpty(lowByte).First();
                }

                Logger.Instance.Log(LogLevel.Debug, output);
                Logger.Instance.Log(LogLevel.Info, $"{PNPUTIL} exit code: {exitCode}");
                return exitCode;
            }
        }

        /// <summary>
        /// Value of a "Name:   value" line of pnputil's output, or null when the line is another one.
        /// </summary>
        public static string GetFieldValue(string line, string fieldName)
        {
            int colon = line.IndexOf(':');
            if (colon < 0 || !line.Substring(0, colon).Trim().Equals(fieldName, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            return line.Substring(colon + 1).Trim();
        }
    }
}
