/*
 * INF package model holding its INF file list and a clean-install flag. The list starts empty, so
 * it can be indexed or extended without a null check.
 */
using MaterialDesignThemes.Wpf;
using System.Collections.Generic;

namespace BRIVIRIO.MVVM.Model.Data
{
    public class InfPackage : CustomPackage
    {
        public bool CleanInstall { get; set; }

        public List<string> InfFiles { get; set; }

        public override PackIconKind PackIconKind => PackIconKind.MicrosoftAzureDevops;

        public InfPackage()
        {
            InfFiles = new();
        }
    }
}
