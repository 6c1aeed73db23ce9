/*
 * Shared base for INF and MSIX models, adding a source path and an uninstall switch.
 */
namespace BRIVIRIO.MVVM.Model.Data
{
    public abstract class CustomPackage : Package
    {
        public string SourcePath { get; set; }
        public bool UninstallEnabled { get; set; }
    }
}
