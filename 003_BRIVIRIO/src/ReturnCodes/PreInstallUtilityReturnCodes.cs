namespace BRIVIRIO.ReturnCodes
{
    /// <summary>
    /// Return codes for the pre install utility program.
    /// </summary>
    enum PreInstallUtilityReturnCodes
    {
        // The operation was successful
        Success,

        /// <summary>
        /// General error.
        /// </summary>
        Error,
    }
}
