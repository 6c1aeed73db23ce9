using System.Collections.Generic;
using CommonUtils.OsSystem.PnP.ReturnCodes;

namespace CommonUtils.OsSystem.PnP
{
    /// <summary>
    /// Installs and removes INF driver packages. Each entry of a list is an INF file, a folder
    /// that contains INFs or a ZIP that contains INFs.
    /// </summary>
    public interface IPnPInstaller
    {
        /// <summary>
        /// Adds each INF to the driver store and installs it on matching devices; stops at the
        /// first failure.
        /// </summary>
        PnPInstallerReturnCodes InstallInfs(List<string> infFiles);

        /// <summary>
        /// Deletes the published copy of each INF (same class GUID and file hash) and uninstalls
        /// it from its devices.
        /// </summary>
        PnPInstallerReturnCodes UninstallInfs(List<string> infFiles);

        /// <summary>
        /// Clean-install step: deletes every published driver with the same original INF name and
        /// class GUID as one of the INFs, whatever its version.
        /// </summary>
        PnPInstallerReturnCodes UninstallRelatedInfs(List<string> infFiles);

        /// <summary>
        /// Rescans the devices so they pick up the changed drivers.
        /// </summary>
        PnPInstallerReturnCodes RefreshDevices();
    }
}
