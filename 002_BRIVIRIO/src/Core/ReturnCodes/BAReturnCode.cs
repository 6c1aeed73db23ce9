namespace BRIVIRIO.Core.ReturnCodes
{
    /// <summary>
    /// Return codes
    /// </summary>
    public enum BAReturnCode
    {
        /// <summary>
        /// Unknown return code
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Success return code
        /// </summary>
        Success = 0,

        /// <summary>
        /// Newer product found on system
        /// </summary>
        NewerProductFound = 101,

        /// <summary>
        /// Upgrade installation is not supported
        /// </summary>
        UnsupportedProductUpgrade = 102,

        /// <summary>
        /// The OS is not supported
        /// </summary>
        UnsupportedOs = 103,

        /// <summary>
        /// Blocked by OEM installer
        /// </summary>
        OEMBlock = 104,

        /// <summary>
        /// The battery level is too low
        /// </summary>
        LowBatteryLevel = 105,

        /// <summary>
        /// Invalid installation mode
        /// </summary>
        InvalidInstallationMode = 106,

        /// <summary>
        /// The file to install has a blocked extension
        /// </summary>
        BlockedExtension = 107,

        /// <summary>
        /// The driver does not support the adapter
        /// </summary>
        UnsupportedAdapter = 108,

        /// <summary>
        /// The .NET Framework prerequisite is missing
        /// </summary>
        NetFrameworkPrerequisiteMissing = 109,

        /// <summary>
        /// Pending reboot
        /// </summary>
        PendingReboot = 350,

        /// <summary>
        /// The installation was canceled.
        /// </summary>
        Canceled = 1602,

        /// <summary>
        /// Package failure
        /// </summary>
        PackageError = 1603,

        /// <summary>
        /// Elevation error.
        /// </summary>
        ElevationError = 1604,

        /// <summary>
        /// Command line error
        /// </summary>
        CMDError = 1605,

        /// <summary>
        /// Running BA failed
        /// </summary>
        BAError = 1607,

        /// <summary>
        /// Another installer/BA is in progress and holds the mutex
        /// </summary>
        InstallerAlreadyRunning = 1618,

        /// <summary>
        /// Restart needed to complete the installation
        /// </summary>
        RebootRequired = 3010
    }

    /// <summary>
    /// Result of a single task: 0 for success, 1 for error.
    /// </summary>
    public enum TaskReturnCode
    {
        Success = 0,
        Error = 1
    }
}
