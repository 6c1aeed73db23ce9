/*
 * Installer phases listed from Initializing to Finalize; by position their values run 0 to 7.
 */
namespace BRIVIRIO.MVVM.Model.Data
{
    public enum InstallerState
    {
        Initializing,
        Idle,
        Planning,
        Passive,
        Summary,
        Applying,
        Canceling,
        Finalize
    }
}
