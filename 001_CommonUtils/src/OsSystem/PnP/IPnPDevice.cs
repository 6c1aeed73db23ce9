namespace CommonUtils.OsSystem.PnP
{
    /// <summary>
    /// Queries of the devices and of the driver store.
    /// </summary>
    public interface IPnPDevice
    {
        /// <summary>
        /// True when a device whose instance ID matches deviceId (wildcards * and ? allowed, case
        /// ignored) is known; with presentOnly only connected devices count.
        /// </summary>
        bool IsPnPDeviceExists(string deviceId, bool presentOnly);

        /// <summary>
        /// Name of the published INF (oemNN.inf) in the driver store whose [Version] ClassGuid and
        /// SHA-256 file hash match; empty when none does.
        /// </summary>
        string GetPublishedInfName(string classGuid, string hash);

        /// <summary>
        /// The [Version] ExtensionId of the INF; empty when it has none.
        /// </summary>
        string GetExtensionIDFromINF(string infPath);
    }
}
