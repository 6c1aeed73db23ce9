namespace BRIVIRIO.Common.CustomBAConfig.Data.Localization
{
    /// <summary>
    /// A culture the bundle offers. Id is lower case; XmlFile is the extended localization table,
    /// relative to the working folder; IsPrimary marks the locale chosen for its language alone.
    /// </summary>
    public class LocaleInfo
    {
        public string Id { get; set; }
        public string XmlFile { get; set; }
        public bool IsPrimary { get; set; }
    }
}
