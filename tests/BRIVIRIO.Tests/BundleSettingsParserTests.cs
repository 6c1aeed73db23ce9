/*
 * Checks BundleSettingsParser against two inputs: the sample settings file with the XSD copied
 * into the test output, and SetupFlags fragments written to a temporary folder for each test.
 * Parse wraps the flags in a SetupFlags element inside the settings root with its schema
 * namespace, optionally followed by further elements. It then parses them with an empty package
 * list. The failure theory shows which faults the schema rejects and which only surface later,
 * when values are converted.
 */
using BRIVIRIO.Core.CustomBAConfig;
using BRIVIRIO.Core.CustomBAConfig.Data;
using CommonUtils.OsFiles.XmlDocumentWrapper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Schema;
using Xunit;

namespace BRIVIRIO.Tests
{
    public class BundleSettingsParserTests : IDisposable
    {
        /// <summary>
        /// The schema path mirrors the source tree below the output folder, so the build has to
        /// copy the XSD there.
        /// </summary>
        private static readonly string s_schema = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Core", "CustomBAConfig", "Data", "Schema", "BundleSettingsSchema.xsd");

        private readonly string m_folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public BundleSettingsParserTests()
        {
            Directory.CreateDirectory(m_folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_folder, true);
        }

        private BundleSettings Parse(string flags, string rest = "")
        {
            // The file is written under the name BundleSettings defines, although Parse receives
            // the full path.
            string path = Path.Combine(m_folder, BundleSettings.BUNDLE_SETTINGS_FILE);
            File.WriteAllText(path, "<BRIVIRIOBundleSettings xmlns='https://intel.com/WirelessTools/BRIVIRIO/BundleSettingsSchema'><SetupFlags>" + flags + "</SetupFlags>" + rest + "</BRIVIRIOBundleSettings>");
            // An empty list of package names is passed here; the sample test passes MainMsi
            // instead.
            return new BundleSettingsParser(new XmlDocumentWrapperProvider()).Parse(path, s_schema, new List<string>());
        }

        [Fact]
        public void Parse_SampleSetupXml_GivesFlagsAndUnsupportedAdapters()
        {
            // The sample file is read with MainMsi as the only package name.
            BundleSettings settings = new BundleSettingsParser(new XmlDocumentWrapperProvider()).Parse(
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, BundleSettings.BUNDLE_SETTINGS_FILE), s_schema, new List<string> { "MainMsi" });

            var flags = Assert.IsType<SetupFlags>(settings.SetupFlags);
            Assert.Equal(20, flags.MinBatteryLevel);
            // MinSupportedOsVersion becomes a Version, so '10.0' gives Version(10, 0).
            Assert.Equal(new Version(10, 0), flags.MinSupportedOsVersion);
            Assert.Equal("Full", flags.InstallationMode);
            // The adapter pattern is compared literally, wildcard and escaped backslash included.
            Assert.Equal(new[] { "PCI\\VEN_0000&DEV_0000*" }, settings.UnsupportedAdapterList);
        }

        [Fact]
        public void Parse_WithoutAdapterList_GivesEmptyList()
        {
            // A document with no adapter list is expected to give an empty list, not null.
            Assert.Empty(Parse("<MinBatteryLevel>0</MinBatteryLevel><MinSupportedOsVersion>6.1</MinSupportedOsVersion><InstallationMode>Lite</InstallationMode>").UnsupportedAdapterList);
        }

        /// <summary>
        /// Each row omits or garbles one flag. A missing InstallationMode passes the schema but
        /// fails with ArgumentNullException. A missing MinBatteryLevel fails schema validation.
        /// '10' without a minor part gives ArgumentException, because Version needs at least two
        /// parts. 'low' fails number parsing with FormatException.
        /// </summary>
        [Theory]
        [InlineData("<MinBatteryLevel>5</MinBatteryLevel><MinSupportedOsVersion>10.0</MinSupportedOsVersion>", typeof(ArgumentNullException))] // no InstallationMode
        [InlineData("<MinSupportedOsVersion>10.0</MinSupportedOsVersion><InstallationMode>Full</InstallationMode>", typeof(XmlSchemaValidationException))] // no MinBatteryLevel
        [InlineData("<MinBatteryLevel>5</MinBatteryLevel><MinSupportedOsVersion>10</MinSupportedOsVersion><InstallationMode>Full</InstallationMode>", typeof(ArgumentException))]
        [InlineData("<MinBatteryLevel>low</MinBatteryLevel><MinSupportedOsVersion>10.0</MinSupportedOsVersion><InstallationMode>Full</InstallationMode>", typeof(FormatException))]
        public void Parse_MissingOrBadFlag_Throws(string flags, Type exceptionType)
        {
            Assert.Throws(exceptionType, () => Parse(flags));
        }
    }
}
