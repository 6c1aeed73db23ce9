/*
 * Tests parsing of a bundle definition XML document. Each test builds a body from the string
 * fragments below. Parse wraps that body in the root element with the schema namespace, writes it
 * into this instance's temporary folder and passes the path and the test output's XSD to
 * BundleDefinitionParser. The valid case checks that packages, features, locales, licenses,
 * blocked extensions, custom variables and installation modes come back in document order with
 * their attributes. The other cases cover missing optional sections, schema violations and a mode
 * that names an undefined package. xUnit makes a new instance per test, so each test gets its own
 * folder, deleted in Dispose.
 */
using BRIVIRIO.Common.Config;
using BRIVIRIO.Common.Config.Data;
using BRIVIRIO.Common.CustomBAConfig.Data;
using CommonUtils.OsFiles.XmlDocumentWrapper;
using System;
using System.IO;
using System.Linq;
using Xunit;

// Mono's configuration system is not safe when two test classes first load schema-checked XML at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CommonUtils.Tests
{
    public class BundleDefinitionParserTests : IDisposable
    {
        /// <summary>
        /// Every package element in PACKAGES carries these three attributes, which lets the valid
        /// test assert the same flag values on all six packages.
        /// </summary>
        private const string COMMON = "ShowVersion='true' ShowInSummary='false' IsOptional='true'";
        /// <summary>
        /// The culture ids are written in mixed case ('EN-us', 'en-US') while the tests read back
        /// the key "en-us", so the assertions also show that ids are lower-cased on parse.
        /// </summary>
        private const string LOCALIZATION =
            "<LocalizationInfo DefaultCultureId='EN-us'><Locales><Locale Id='en-US' XmlFile='Loc\\en.xml' IsPrimary='true'/><Locale Id='de-de' XmlFile='Loc\\de.xml'/></Locales>"
            + "<Licenses><License CultureId='en-us' RtfFile='Lic\\en.rtf'/></Licenses></LocalizationInfo>";
        /// <summary>
        /// Holds one element of each of the six package kinds in a fixed order; the valid test
        /// compares Packages.Keys and the package types against this order.
        /// </summary>
        private const string PACKAGES = "<Packages>"
            + "<MsixPackage Id='App' DisplayName='IDS_A' Description='IDS_AD' " + COMMON + " SourcePath='Apps' SourceFile='App.msix' UninstallEnabled='true' PerMachine='false' InstallDependencies='true'/>"
            + "<MsiPackage Id='Main' DisplayName='IDS_M' Description='IDS_MD' " + COMMON + " FeaturesExpanded='true'><MsiFeature Id='F1' DisplayName='IDS_F1' IsOptional='true' IsSelected='false'/><MsiFeature Id='F2' DisplayName='IDS_F2' IsOptional='false' IsSelected='true'/></MsiPackage>"
            + "<ExePackage Id='Pre' DisplayName='IDS_P' Description='IDS_PD' " + COMMON + "/>"
            + "<InfExtensionPackage Id='Ext' DisplayName='IDS_E' Description='IDS_ED' " + COMMON + " SourcePath='X' CleanInstall='false' UninstallEnabled='true' MainINF='e.inf'><InfFile>e.inf</InfFile></InfExtensionPackage>"
            + "<InfPackage Id='Drv' DisplayName='IDS_D' Description='IDS_DD' " + COMMON + " SourcePath='Drivers' CleanInstall='true' UninstallEnabled='false' MainINF='a.inf'><InfFile>a.inf</InfFile><InfFile>b.inf</InfFile></InfPackage>"
            + "<BundledPackage Id='Sub' DisplayName='IDS_S' Description='IDS_SD' " + COMMON + "/>"
            + "</Packages>";
        /// <summary>
        /// Full holds Main with optional feature F1 plus Drv, and Lite holds only Main. The default
        /// is the second mode, so a parser that simply took the first mode would fail the assertion
        /// on DefaultInstallationMode.
        /// </summary>
        private const string MODES = "<InstallationModes DefaultInstallationMode='Lite'>"
            + "<InstallationMode Id='Full'><Package Id='Main'><OptionalFeature Id='F1'/></Package><Package Id='Drv'/></InstallationMode>"
            + "<InstallationMode Id='Lite'><Package Id='Main'/></InstallationMode></InstallationModes>";

        /// <summary>
        /// A random name under the temp path keeps instances from sharing files; the field
        /// initializer runs once per test instance.
        /// </summary>
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public BundleDefinitionParserTests()
        {
            Directory.CreateDirectory(m_folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_folder, true);
        }

        /// <summary>
        /// The body must be element content in the order the schema requires; the result is cast
        /// because the tests read BundleDefinition members.
        /// </summary>
        private BundleDefinition Parse(string body)
        {
            string path = Path.Combine(m_folder, "BundleDefinition.xml");
            File.WriteAllText(path, "<?xml version='1.0' encoding='utf-8'?><BRIVIRIOBundleDefinition xmlns='https://intel.com/WirelessTools/BRIVIRIO/BundleDefinitionSchema'>" + body + "</BRIVIRIOBundleDefinition>");
            // The schema is looked up relative to the test output directory, so the build must
            // copy the XSD to Config/Data/Schema there.
            string schema = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "Data", "Schema", "BundleDefinitionSchema.xsd");
            return (BundleDefinition)new BundleDefinitionParser(new XmlDocumentWrapperProvider()).Parse(path, schema);
        }

        [Fact]
        public void Parse_ValidFile_GivesPackagesLocalesLicencesAndModes()
        {
            BundleDefinition definition = Parse(LOCALIZATION + "<BlockedExtensions><Extension>{E1}</Extension></BlockedExtensions>"
                + "<CustomBurnVariables><Variable Name='V' Value='1'/></CustomBurnVariables>" + PACKAGES + MODES);

            // Keys come back in document order, so the dictionary preserves insertion order.
            Assert.Equal(new[] { "App", "Main", "Pre", "Ext", "Drv", "Sub" }, definition.Packages.Keys.ToArray());
            Assert.Equal(new[] { typeof(BDMsixPackage), typeof(BDMsiPackage), typeof(BDExePackage), typeof(BDInfExtensionPackage), typeof(BDInfPackage), typeof(BDBundledPackage) },
                definition.Packages.Values.Select(p => p.GetType()).ToArray());
            Assert.All(definition.Packages.Values, p => Assert.True(p.ShowVersion && !p.ShowInSummary && p.IsOptional));
            Assert.Equal("IDS_D", definition.Packages["Drv"].DisplayName);
            Assert.Equal("IDS_DD", definition.Packages["Drv"].Description);

            var msi = (BDMsiPackage)definition.Packages["Main"];
            Assert.True(msi.FeaturesExpanded);
            // Each feature is flattened to "Id|DisplayName|IsOptional|IsSelected", with bools
            // printed as True/False, so one array comparison checks both features in order.
            Assert.Equal(new[] { "F1|IDS_F1|True|False", "F2|IDS_F2|False|True" }, msi.MsiFeatures.Select(f => $"{f.Id}|{f.DisplayName}|{f.IsOptional}|{f.IsSelected}").ToArray());
            var inf = (BDInfPackage)definition.Packages["Drv"];
            // Tuples compare element by element, so this single assertion checks four InfPackage
            // attributes against the Drv element.
            Assert.Equal(("Drivers", true, false, "a.inf"), (inf.SourcePath, inf.CleanInstall, inf.UninstallEnabled, inf.MainINF));
            Assert.Equal(new[] { "a.inf", "b.inf" }, inf.InfFiles);
            var msix = (BDMsixPackage)definition.Packages["App"];
            Assert.Equal(("Apps", "App.msix", true, false, true), (msix.SourcePath, msix.SourceFile, msix.UninstallEnabled, msix.PerMachine, msix.InstallDependencies));

            Assert.Equal("en-us", definition.LocalizationInfo.DefaultCultureId);
            Assert.Equal(new[] { "en-us", "de-de" }, definition.LocalizationInfo.Locales.Keys.ToArray());
            Assert.True(definition.LocalizationInfo.Locales["en-us"].IsPrimary);
            Assert.False(definition.LocalizationInfo.Locales["de-de"].IsPrimary);
            Assert.Equal("Loc\\de.xml", definition.LocalizationInfo.Locales["de-de"].XmlFile);
            Assert.Equal("Lic\\en.rtf", definition.LocalizationInfo.Licenses["en-us"].RtfFile);
            Assert.Equal(new[] { "{E1}" }, definition.BlockedExtensions);
            Assert.Equal("V=1", string.Join(";", definition.CustomBurnVariables.Select(v => v.Name + "=" + v.Value)));

            Assert.Equal("Lite", definition.DefaultInstallationMode);
            Assert.Equal(new[] { "Full", "Lite" }, definition.InstallationModes.Select(m => m.Id).ToArray());
            var full = definition.InstallationModes.First();
            Assert.Equal(new[] { "Main", "Drv" }, full.Packages.Keys.ToArray());
            // Main in mode Full gets the MSI-specific entry carrying its optional feature list,
            // here just F1.
            Assert.Equal(new[] { "F1" }, ((InstallationModeMsiPackage)full.Packages["Main"]).MsiOptionalFeatures);
            // Drv is an InfPackage, so its mode entry must not be the MSI-specific type.
            Assert.IsNotType<InstallationModeMsiPackage>(full.Packages["Drv"]);
        }

        [Fact]
        public void Parse_WithoutOptionalParts_GivesNullLicencesAndEmptyLists()
        {
            // Only the Licenses element is cut out; localization info, packages and modes remain,
            // so the file still passes the schema.
            BundleDefinition definition = Parse(LOCALIZATION.Replace("<Licenses><License CultureId='en-us' RtfFile='Lic\\en.rtf'/></Licenses>", "") + PACKAGES + MODES);

            Assert.Null(definition.LocalizationInfo.Licenses);
            Assert.Empty(definition.BlockedExtensions);
            Assert.Empty(definition.CustomBurnVariables);
        }

        /// <summary>
        /// Each row breaks the schema once: a required section missing, an unknown element,
        /// required attributes missing, or valid sections in the wrong sequence.
        /// </summary>
        [Theory]
        [InlineData(LOCALIZATION + PACKAGES)]                                                      // no installation modes
        [InlineData(PACKAGES + MODES)]                                                             // no localization info
        [InlineData(LOCALIZATION + "<Packages><ZipPackage Id='Z'/></Packages>" + MODES)]           // unknown package kind
        [InlineData(LOCALIZATION + "<Packages><ExePackage Id='Pre' DisplayName='IDS_P'/></Packages>" + MODES)] // missing attributes
        [InlineData(LOCALIZATION + MODES + PACKAGES)]                                              // wrong order
        public void Parse_FileBreakingSchema_Throws(string body)
        {
            // ThrowsAny also accepts types derived from XmlSchemaException, such as the validation
            // exception raised while reading.
            Assert.ThrowsAny<System.Xml.Schema.XmlSchemaException>(() => Parse(body));
        }

        [Fact]
        public void Parse_ModeNamingUnknownPackage_Throws()
        {
            // The file passes the schema, but the parser's own cross-check rejects a mode package
            // id not defined in Packages; Assert.Throws requires exactly ArgumentException.
            Assert.Throws<ArgumentException>(() => Parse(LOCALIZATION + PACKAGES + MODES.Replace("<Package Id='Drv'/>", "<Package Id='Nope'/>")));
        }
    }
}
