using System.Collections.Generic;

namespace BRIVIRIO.Common.CustomBAConfig.Data
{
    /// <summary>
    /// A driver package installed from the INF files below SourcePath; MainINF gives its version.
    /// </summary>
    public class BDInfPackage : BDPackage
    {
        public string SourcePath { get; set; }
        public bool CleanInstall { get; set; }
        public bool UninstallEnabled { get; set; }
        public string MainINF { get; set; }
        public List<string> InfFiles { get; set; }
    }
}
