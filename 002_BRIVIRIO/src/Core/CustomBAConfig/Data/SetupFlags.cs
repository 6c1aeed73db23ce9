namespace BRIVIRIO.Core.CustomBAConfig.Data
{
    /// <summary>
    /// Describes the InstallationMode for the Bundle being installed
    /// </summary>
    public class SetupFlags : SetupFlagsBase
    {
        public string InstallationMode { get; set; }

        /// <summary>
        /// Only the base values are copied, so InstallationMode stays null. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public SetupFlags(SetupFlagsBase setupFlagsBase)
        {
            MinBatteryLevel = setupFlagsBase.MinBatteryLevel;
            MinSupportedOsVersion = setupFlagsBase.MinSupportedOsVersion;
        }
    }
}
