using BRIVIRIO.Common.CustomBAConfig.Data;

namespace BRIVIRIO.Common.Config.Data
{
    /// <summary>
    /// An MSIX app package installed from SourcePath\SourceFile.
    /// </summary>
    public class BDMsixPackage : BDPackage
    {
        public string SourcePath { get; set; }
        public string SourceFile { get; set; }
        public bool UninstallEnabled { get; set; }
        public bool PerMachine { get; set; }
        public bool InstallDependencies { get; set; }
    }
}
