namespace BRIVIRIO.Common.Config.Data
{
    /// <summary>
    /// Whether the bundle shows in Apps &amp; Features. The bootstrapper writes YES / NO / UNSPECIFIED and
    /// passes the name on to PreInstallUtility, which compares with Default and Show: both
    /// vocabularies name the same values, so any printed name parses back to the same option.
    /// </summary>
    public enum DisplayInAppsOptions
    {
        UNSPECIFIED = 0,
        Default = UNSPECIFIED,
        YES = 1,
        Show = YES,
        NO = 2,
        Hide = NO
    }
}
