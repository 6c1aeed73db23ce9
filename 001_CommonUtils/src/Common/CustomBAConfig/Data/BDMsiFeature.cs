namespace BRIVIRIO.Common.CustomBAConfig.Data
{
    /// <summary>
    /// An MSI feature; DisplayName is a localization string id.
    /// </summary>
    public class BDMsiFeature
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }
        public bool IsOptional { get; set; }
        public bool IsSelected { get; set; }
    }
}
