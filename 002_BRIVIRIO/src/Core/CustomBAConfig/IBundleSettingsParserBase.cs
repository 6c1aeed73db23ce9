/*
 * Parses a settings file against a schema file, given a list of msiPackages strings, into
 * BundleSettings.
 */
using System.Collections.Generic;

using BRIVIRIO.Core.CustomBAConfig.Data;

namespace BRIVIRIO.Core.CustomBAConfig
{
    public interface IBundleSettingsParserBase
    {
        BundleSettings Parse(string bundleSettingsXmlPath, string bundleSettingsSchemaPath, List<string> msiPackages);
    }
}
