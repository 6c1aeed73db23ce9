using System.Collections.Generic;

namespace BRIVIRIO.Common.Config.Data
{
    /// <summary>
    /// Adds the installation modes to the bundle definition.
    /// </summary>
    public class BundleDefinition : BundleDefinitionBase
    {
        /// <summary>
        /// Id of the mode used when no bundle settings choose one.
        /// </summary>
        public string DefaultInstallationMode { get; set; }

        public IEnumerable<InstallationMode> InstallationModes { get; set; }
    }
}
