/*
 * Tests LocalizationParser and LocalizationProvider. Parse reads the base table for a culture from
 * the test output folder, checked against the copied schema, and merges an optional extended
 * table. WriteTable writes such an extended table into a temporary folder for each test. Later
 * entries win, both over the base table and over earlier duplicates in the same table. The
 * provider tests check string lookup, placeholder replacement and the right-to-left flag.
 */
using BRIVIRIO.Core.Localization;
using BRIVIRIO.Core.Localization.Context;
using BRIVIRIO.Core.Localization.Data;
using CommonUtils.OsFiles.XmlDocumentWrapper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Schema;
using Xunit;

namespace BRIVIRIO.Tests
{
    // The parser combines the base table's folder with backslashes: under Mono it needs MONO_IOMAP=all.
    public class LocalizationTests : IDisposable
    {
        /// <summary>
        /// Base folder for the parser; the base tables and the schema are found below it.
        /// </summary>
        private static readonly string s_output = AppDomain.CurrentDomain.BaseDirectory;
        private static readonly string s_schema = Path.Combine(s_output, "Core", "Localization", "Data", "Schema", "LocalizationSchema.xsd");

        private readonly string m_folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public LocalizationTests()
        {
            Directory.CreateDirectory(m_folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_folder, true);
        }

        /// <summary>
        /// Static because it uses only the output folder; the license path passes through
        /// unchanged, as the first test checks.
        /// </summary>
        private static LocalizationData Parse(string cultureId, string extendedXmlPath)
        {
            return new LocalizationParser(new XmlDocumentWrapperProvider(), s_output).Parse(new LocalizationParserContext
            {
                CultureId = cultureId,
                ExtendedLocalizationXmlPath = extendedXmlPath,
                LocalizationSchemaPath = s_schema,
                LicenseFilePath = "License.rtf"
            });
        }

        private string WriteTable(string strings)
        {
            string path = Path.Combine(m_folder, "Extended.xml");
            // Strings go in as raw XML inside the root with the schema's namespace, so a wrong
            // element name reaches schema validation.
            File.WriteAllText(path, "<BRIVIRIOLocalization xmlns='https://intel.com/WirelessTools/BRIVIRIO/LocalizationSchema'>" + strings + "</BRIVIRIOLocalization>");
            return path;
        }

        [Fact]
        public void Parse_BaseAndSampleBundleTables_ProviderGivesStringsOfBoth()
        {
            var provider = new LocalizationProvider(new LocalizationProviderContext { LocalizationData = Parse("en-us", Path.Combine(s_output, "Localization", "Bundle_en-us.xml")) });

            Assert.Equal("en-us", provider.CultureId);
            Assert.Equal("License.rtf", provider.LicenseFilePath);
            Assert.Equal("Cancel", provider.GetString(LocalizationStrings.IDS_BootStrapper_Cancel));
            Assert.Equal("Sample Bundle", provider.GetString(LocalizationStrings.IDS_Bundle_Title));
        }

        [Fact]
        public void Parse_ExtendedTable_OverridesBaseIdsAndKeepsTheLastDuplicate()
        {
            // Overrides one base string and adds 'New' twice; the base Back string is expected to
            // stay as it is.
            LocalizationData data = Parse("en-us", WriteTable("<String Id='IDS_BootStrapper_Cancel'>Stop</String><String Id='New'>1</String><String Id='New'>2</String>"));

            Assert.Equal("Stop", data.LocalizationStrings[LocalizationStrings.IDS_BootStrapper_Cancel]);
            Assert.Equal("2", data.LocalizationStrings["New"]);
            Assert.Equal("Back", data.LocalizationStrings[LocalizationStrings.IDS_BootStrapper_Back]);
        }

        [Fact]
        public void Parse_WithoutExtendedTable_GivesBaseTableOnly()
        {
            // With a null extended path only the base strings load, so the bundle title is absent.
            Assert.DoesNotContain(LocalizationStrings.IDS_Bundle_Title, Parse("en-us", null).LocalizationStrings.Keys);
        }

        /// <summary>
        /// An unknown culture has no base table file; a Text element in place of String fails the
        /// schema.
        /// </summary>
        [Theory]
        [InlineData("xx-yy", null, typeof(FileNotFoundException))] // no base table for the culture
        [InlineData("en-us", "<Text Id='A'>a</Text>", typeof(XmlSchemaValidationException))]
        public void Parse_MissingOrInvalidTable_Throws(string cultureId, string extendedStrings, Type exceptionType)
        {
            Assert.Throws(exceptionType, () => Parse(cultureId, extendedStrings == null ? null : WriteTable(extendedStrings)));
        }

        [Fact]
        public void GetString_MissingIdGivesEmpty_PlaceholdersAreReplaced()
        {
            // Built directly, without a parser, so that the provider is tested on its own.
            var provider = new LocalizationProvider(new LocalizationProviderContext { LocalizationData = new LocalizationData
            {
                CultureId = "he-il",
                LocalizationStrings = new Dictionary<string, string> { { "A", "[Name] [Version], [Name]" } }
            } });
            var parameters = new List<Tuple<string, string>> { Tuple.Create("Name", "X"), Tuple.Create("Version", "1.0") };

            // Each bracketed name is replaced wherever it occurs, so X appears twice in the
            // result.
            Assert.Equal("X 1.0, X", provider.GetString("A", parameters));
            // An unknown id gives an empty string instead of throwing.
            Assert.Equal(string.Empty, provider.GetString("Missing", parameters));
            // he-il is expected to count as a right-to-left language.
            Assert.True(provider.IsRtlLanguage);
        }
    }
}
