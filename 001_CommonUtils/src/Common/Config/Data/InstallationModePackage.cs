namespace BRIVIRIO.Common.Config.Data
{
    /// <summary>
    /// A package listed in an installation mode.
    /// </summary>
    public class InstallationModePackage
    {
        public string Id { get; set; }
    }
}
