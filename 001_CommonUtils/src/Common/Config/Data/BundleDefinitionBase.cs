using BRIVIRIO.Common.CustomBAConfig.Data;
using BRIVIRIO.Common.CustomBAConfig.Data.CustomBurnVariables;
using BRIVIRIO.Common.CustomBAConfig.Data.Localization;
using System.Collections.Generic;

namespace BRIVIRIO.Common.Config.Data
{
    /// <summary>
    /// Content of BundleDefinition.xml common to all bundles.
    /// </summary>
    public class BundleDefinitionBase
    {
        /// <summary>
        /// Packages keyed by their Burn package id, in file order.
        /// </summary>
        public IDictionary<string, BDPackage> Packages { get; set; }

        public LocalizationInfo LocalizationInfo { get; set; }

        /// <summary>
        /// Never null; empty when the file lists no blocked extension.
        /// </summary>
        public IEnumerable<string> BlockedExtensions { get; set; }

        /// <summary>
        /// Never null; empty when the file lists no custom Burn variable.
        /// </summary>
        public IEnumerable<ICustomBurnVariable> CustomBurnVariables { get; set; }
    }
}
