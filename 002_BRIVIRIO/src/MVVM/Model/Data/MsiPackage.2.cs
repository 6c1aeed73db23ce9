using MaterialDesignThemes.Wpf;
using System;
using System.Collections.Generic;
using System.Windows;

namespace BRIVIRIO.MVVM.Model.Data;

public class MsiPackage : Package
{
    #region properties
    public String ProductCode { get; set; }
    public String UpgradeCode { get; set; }
    public override PackIconKind PackIconKind => PackIconKind.Package;
    public bool FeaturesExpanded { get; set; }
    public Dictionary<string, MsiFeature> Features { get; set; }
    #endregion properties

    public MsiPackage()
    {
        // Starts empty, and definition loading replaces it with a fresh dictionary keyed by
        // feature Id.
        Features = new Dictionary<string, MsiFeature>();
    }
}
