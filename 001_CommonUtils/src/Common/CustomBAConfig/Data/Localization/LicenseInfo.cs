namespace BRIVIRIO.Common.CustomBAConfig.Data.Localization
{
    /// <summary>
    /// The licence of one culture; RtfFile is relative to the working folder.
    /// </summary>
    public class LicenseInfo
    {
        public string RtfFile { get; set; }
    }
}
