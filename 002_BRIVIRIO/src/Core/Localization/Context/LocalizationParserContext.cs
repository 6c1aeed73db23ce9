/*
 * Carries the inputs that LocalizationParser.Parse reads: the culture that picks the base XML
 * file, an optional extended XML file, a schema and a license path.
 */
namespace BRIVIRIO.Core.Localization.Context
{
    public record LocalizationParserContext
    {
        private const string DEFAULT_CULTURE_ID = "en-us";

        /// <summary>
        /// Presets en-us, but an init setter can replace it, including with null.
        /// </summary>
        public LocalizationParserContext()
        {
            this.CultureId = DEFAULT_CULTURE_ID;
        }

        public string? CultureId { get; init; }
        public string? ExtendedLocalizationXmlPath { get; init; }
        public string? LocalizationSchemaPath { get; init; }
        public string? LicenseFilePath { get; init; }
    }
}
