using System.Collections.Generic;

namespace BRIVIRIO.Common.Config.Data
{
    /// <summary>
    /// A named set of packages to install. A package missing from Packages is planned to do nothing.
    /// </summary>
    public class InstallationMode
    {
        public string Id { get; set; }

        /// <summary>
        /// Packages of this mode keyed by package id; MSI packages are InstallationModeMsiPackage.
        /// </summary>
        public IDictionary<string, InstallationModePackage> Packages { get; set; }

        public override string ToString()
        {
            return $"{Id} ({string.Join(", ", Packages.Keys)})";
        }
    }
}
