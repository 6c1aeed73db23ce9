/*
 * Starts a program directly, without the shell or a console window, and can block until it ends to
 * return its exit code.
 */
using System.Diagnostics;

namespace CommonUtils.OsExecute
{
    public class OsExecute : IOsExecute
    {
        public virtual int Run(string fileName, string arguments, out Process process, bool waitForExit)
        {
            var startInfo = new ProcessStartInfo(fileName, arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true
            };
            process = Process.Start(startInfo);

            // Without waiting, 0 only means the start call returned, not that the program
            // succeeded.
            if (!waitForExit)
            {
                return 0;
            }
            process.WaitForExit();
            return process.ExitCode;
        }
    }
}
