/*
 * MSI package model holding product and upgrade codes from engine data, plus a feature dictionary
 * keyed by feature Id. For packages built from the definition, GetBundleDefinitionData replaces
 * the constructor's empty dictionary.
 */
using MaterialDesignThemes.Wpf;
using System.Collections.Generic;
using System.Security.Policy;

namespace BRIVIRIO.MVVM.Model.Data
{
    public class MsiPackage : Package
    {
        public string ProductCode { get; set; }
        public string UpgradeCode { get; set; }
        
        public override PackIconKind PackIconKind => PackIconKind.AppFolder;

        public bool FeaturesExpanded { get; set; }

        public Dictionary<string, MsiFeature> Features { get; set; }
        
        public MsiPackage()
        {
            Features = new();
        }
    }
}
