using System;

namespace CommonUtils.OsSystem.UWP
{
    /// <summary>
    /// Queries the app packages (MSIX/AppX) installed for the current user or provisioned for the
    /// machine.
    /// </summary>
    public interface IAppInstallerWrapper
    {
        bool IsAppInstalled(string name, bool perMachine);

        /// <summary>
        /// The highest installed version of the package name, or null when none is installed.
        /// </summary>
        Version GetAppVersion(string name, bool perMachine);
    }
}
