/*
 * Executable package model that adds only the Panel icon kind.
 */
using MaterialDesignThemes.Wpf;

namespace BRIVIRIO.MVVM.Model.Data
{
    public class ExePackage : Package
    {
        public override PackIconKind PackIconKind => PackIconKind.Panel;
    }
}
