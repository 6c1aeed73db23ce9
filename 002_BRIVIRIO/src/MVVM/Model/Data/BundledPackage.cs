/*
 * Bundled-package model whose only addition is the Package icon for display.
 */
using MaterialDesignThemes.Wpf;

namespace BRIVIRIO.MVVM.Model.Data
{
    class BundledPackage : Package
    {
        public override PackIconKind PackIconKind => PackIconKind.Package;
    }
}
