using System;

namespace BRIVIRIO.Core.CustomBAConfig.Data
{
    /// <summary>
    /// Class that defines the setup flags common to all Bundles.
    /// </summary>
    public class SetupFlagsBase
    {
        /// <summary>
        /// This is nullable, but the shown parser always fills it on success.
        /// </summary>
        public int? MinBatteryLevel { get; set; }
        public Version MinSupportedOsVersion { get; set; }
    }
}
