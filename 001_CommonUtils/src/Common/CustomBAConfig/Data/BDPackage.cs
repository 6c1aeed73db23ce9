namespace BRIVIRIO.Common.CustomBAConfig.Data
{
    /// <summary>
    /// A package of the bundle definition. Id is the Burn package id; DisplayName and Description
    /// are localization string ids.
    /// </summary>
    public abstract class BDPackage
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public bool ShowVersion { get; set; }
        public bool ShowInSummary { get; set; }
        public bool IsOptional { get; set; }

        public override string ToString()
        {
            return $"{GetType().Name} {Id}";
        }
    }
}
