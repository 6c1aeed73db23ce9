using MaterialDesignThemes.Wpf;

namespace BRIVIRIO.MVVM.Model.Data;

/// <summary>
/// Package run as an executable; shown with the command-line icon.
/// </summary>
public class ExePackage : Package
{
    public override PackIconKind PackIconKind => PackIconKind.CmdExe;
}
