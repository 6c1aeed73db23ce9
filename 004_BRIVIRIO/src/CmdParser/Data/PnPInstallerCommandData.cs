using System.Collections.Generic;

namespace BRIVIRIO.CmdParser.Data;
/// <summary>
/// Parsed arguments; when ShowHelp is true, the other members stay at their defaults.
/// </summary>
public class PnPInstallerCommandData
{
    public bool ShowHelp { get; set; }
    public string PackageId { get; set; } = string.Empty;
    public string BundleCacheDir { get; set; } = string.Empty;
    public InstallationModes InstallationMode { get; set; }
    public string LogPath { get; set; } = string.Empty;
    /// <summary>
    /// INF files, folders or ZIPs; entries that are not existing files are already prefixed with BundleCacheDir.
    /// </summary>
    public List<string> InfFiles { get; set; } = new();
    public bool CleanInstall { get; set; }
    public bool DryMode { get; set; }
    public bool IgnoreReboot { get; set; }

    /// <summary>
    /// Returns a string that represents the current object, for the log of parsed arguments.
    /// </summary>
    public override string ToString()
    {
        return "PnPInstallerCommandData: " + "\n"
            + "ShowHelp = " + ShowHelp + ", \n"
            + "PackageId = " + PackageId + ", \n"
            + "BundleCacheDir = " + BundleCacheDir + ", \n"
            + "InstallationMode = " + InstallationMode + ", \n"
            + "LogPath = " + LogPath + ", \n"
            + "InfFiles = " + string.Join(", ", InfFiles) + ", \n"
            + "CleanInstall = " + CleanInstall + ", \n"
            + "DryMode = " + DryMode + ", \n"
            + "IgnoreReboot = " + IgnoreReboot;
    }
}
