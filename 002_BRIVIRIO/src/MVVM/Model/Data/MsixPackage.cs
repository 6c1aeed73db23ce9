/*
 * MSIX package model. Name and Version are filled from burn variables for SourceFile, while the
 * other fields come from the bundle definition.
 */
using MaterialDesignThemes.Wpf;
using WixToolset.BootstrapperApplicationApi;

namespace BRIVIRIO.MVVM.Model.Data
{
    public class MsixPackage : CustomPackage
    {
        public string Name { get; set; }
        public string SourceFile { get; set; }
        public bool PerMachine { get; set; }

        public bool InstallDependencies { get; set; }
        
        public override PackIconKind PackIconKind => PackIconKind.AllInclusive;
    }
}
