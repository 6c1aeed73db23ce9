/*
 * MSI package kind, holding its MsiFeature entries and the FeaturesExpanded attribute.
 */
using System.Collections.Generic;

namespace BRIVIRIO.Common.CustomBAConfig.Data
{
    public class BDMsiPackage : BDPackage
    {
        public bool FeaturesExpanded { get; set; }
        public IEnumerable<BDMsiFeature> MsiFeatures { get; set; }
    }
}
