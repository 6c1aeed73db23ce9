/*
 * Exit codes of the utility: 0 on success, 1 on any failure.
 */
namespace BRIVIRIO.PreInstallUtility.ReturnCodes
{
    public enum PreInstallUtilityReturnCode
    {
        Success = 0,
        Error = 1
    }
}
