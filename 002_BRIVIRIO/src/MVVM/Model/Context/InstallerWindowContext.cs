/*
 * Wraps a possibly null IInstallerModel in an init-only record for the installer window.
 */
namespace BRIVIRIO.MVVM.Model.Context
{
    public record InstallerWindowContext
    {
        public IInstallerModel? InstallerModel { get; init; }
    }
}
