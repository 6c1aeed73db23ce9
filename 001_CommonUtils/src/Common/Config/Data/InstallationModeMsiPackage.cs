using System.Collections.Generic;

namespace BRIVIRIO.Common.Config.Data
{
    /// <summary>
    /// An MSI package listed in an installation mode, with the optional features the mode installs.
    /// </summary>
    public class InstallationModeMsiPackage : InstallationModePackage
    {
        public ICollection<string> MsiOptionalFeatures { get; set; } = new List<string>();
    }
}
