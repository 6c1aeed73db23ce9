using MaterialDesignThemes.Wpf;
using System.Collections.Generic;

namespace BRIVIRIO.MVVM.Model.Data;

public class InfPackage : Package
{
    #region properties
    public string SourcePath { get; set; }
    public bool CleanInstall { get; set; }
    public bool UninstallEnabled { get; set; }
    /// <summary>
    /// Holds bare file names from the definition. For plain INF packages, each one is replaced by
    /// its payload's full name.
    /// </summary>
    public List<string> InfFiles { get; set; }
    #endregion properties
    public override PackIconKind PackIconKind => PackIconKind.PackageVariantClosed;
    public InfPackage()
    {
        InfFiles = new List<string>();
    }
}
