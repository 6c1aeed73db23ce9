namespace BRIVIRIO.CmdParser.Data;
/// <summary>
/// What the run does with the INFs; None is the unset value, which the program refuses.
/// </summary>
public enum InstallationModes
{
    None,
    Install,
    Repair,
    Uninstall
}
