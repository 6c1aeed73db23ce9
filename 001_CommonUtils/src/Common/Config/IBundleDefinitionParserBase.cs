using BRIVIRIO.Common.Config.Data;

namespace BRIVIRIO.Common.Config
{
    public interface IBundleDefinitionParserBase
    {
        /// <summary>
        /// Reads the bundle definition file, validated against the schema file.
        /// </summary>
        BundleDefinitionBase Parse(string bundleDefinitionXmlPath, string bundleDefinitionSchemaPath);
    }
}
