namespace CommonUtils.OsSystem.PnP.ReturnCodes
{
    /// <summary>
    /// Results of the PnP installer; each value is the process exit code the bundle reads, so the
    /// Windows installer codes are used.
    /// </summary>
    public enum PnPInstallerReturnCodes
    {
        Success = 0,
        /// <summary>ERROR_SUCCESS_REBOOT_REQUIRED.</summary>
        SuccessRestartRequired = 3010,
        /// <summary>ERROR_INSTALL_FAILURE.</summary>
        Failed = 1603
    }
}
