using System.Diagnostics;

namespace CommonUtils.OsExecute
{
    /// <summary>
    /// Starts programs.
    /// </summary>
    public interface IOsExecute
    {
        /// <summary>
        /// Starts fileName with the arguments, without a console window. With waitForExit the call
        /// returns the exit code once the program ends; otherwise it returns 0 at once.
        /// </summary>
        int Run(string fileName, string arguments, out Process process, bool waitForExit);
    }
}
