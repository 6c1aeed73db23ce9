/*
 * Exercises BADataParser on the sample host data file copied next to the test assembly and on
 * small host data documents written to a new temporary folder for each test. The constructor
 * creates that folder and Dispose deletes it recursively, so written files do not outlive the
 * test. Parse wraps a fragment in the BootstrapperApplicationData root with its WiX v4 namespace,
 * writes it under the host data file name and parses it from disk. The cases therefore differ only
 * in the bundle, package and payload elements they pass.
 */
using BRIVIRIO.Core.BootstrapperApplication;
using BRIVIRIO.Core.BootstrapperApplication.Data;
using CommonUtils.OsFiles.XmlDocumentWrapper;
using System;
using System.IO;
using System.Linq;
using WixToolset.BootstrapperApplicationApi;
using Xunit;

namespace BRIVIRIO.Tests
{
    public class BADataParserTests : IDisposable
    {
        /// <summary>
        /// Minimal bundle properties put in front of each fragment; the last test shows that
        /// parsing throws without them.
        /// </summary>
        private const string BUNDLE = "<WixBundleProperties DisplayName='B' LogPathVariable='L' Compressed='no' PerMachine='no' UpgradeCode='{U}'/>";
        /// <summary>
        /// Attributes each package element here needs; rows in the bad-data theory spell them out
        /// in full wherever they change one of them, such as Vital or Cache.
        /// </summary>
        private const string PACKAGE = "Vital='yes' Permanent='no' LogPathVariable='L' RollbackLogPathVariable='R' Compressed='yes' Cache='keep'";

        /// <summary>
        /// A random name under the temp path, so that repeated runs get separate folders.
        /// </summary>
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public BADataParserTests()
        {
            Directory.CreateDirectory(m_folder);
        }

        public void Dispose()
        {
            Directory.Delete(m_folder, true);
        }

        private BABundle Parse(string body)
        {
            string path = Path.Combine(m_folder, "BootstrapperApplicationData.xml");
            // The fragment is concatenated unescaped inside the root, which is why the fragments
            // use single-quoted attributes inside the C# string literals.
            File.WriteAllText(path, "<BootstrapperApplicationData xmlns='http://wixtoolset.org/schemas/v4/BootstrapperApplicationData'>" + body + "</BootstrapperApplicationData>");
            return new BADataParser(new XmlDocumentWrapperProvider()).Parse(path);
        }

        [Fact]
        public void Parse_SampleHostData_GivesBundlePackagesAndPayloads()
        {
            // Reads the sample file from the test output folder, under the same file name the
            // engine reads from the program's folder.
            BABundle bundle = new BADataParser(new XmlDocumentWrapperProvider()).Parse(
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ManagedBootstrapperApplication.BootstrapperApplicationDataFileName));

            Assert.Equal("Sample Bundle", bundle.DisplayName);
            Assert.True(bundle.PerMachine && bundle.Compressed);
            // The sample gives no bundle Id, so Id is expected to stay null rather than become
            // empty.
            Assert.Null(bundle.Id);
            // Keys are compared as an ordered array, so the package dictionary is expected to keep
            // document order.
            Assert.Equal(new[] { "Pre_Install", "MainMsi", "WifiDriver" }, bundle.Packages.Keys.ToArray());
            var msi = Assert.IsType<BAMsiPackage>(bundle.Packages["MainMsi"]);
            Assert.Equal(new Version(1, 0, 0, 0), msi.Version);
            Assert.Equal("{0E7A4D1F-5B2C-4F8E-A1D3-9C6B2E4F7A01}", msi.ProductCode);
            Assert.Equal(BOOTSTRAPPER_CACHE_TYPE.Keep, msi.Cache);
            var driver = Assert.IsType<BAExePackage>(bundle.Packages["WifiDriver"]);
            // Payload types follow document order: the driver package's second payload is expected
            // as an INF payload and the other two as plain payloads.
            Assert.Equal(new[] { typeof(BAPayload), typeof(BAInfPayload), typeof(BAPayload) }, driver.Payloads.Select(p => p.GetType()).ToArray());
            Assert.Equal("PnPInstaller.exe", driver.Payloads[0].Name);
        }

        [Fact]
        public void Parse_DropsNetFxPackagesAndDetachedPayloads_CutsExeBuildMetadata()
        {
            // Expected: NetFx48Web and its payload are dropped, and the payload without a Package
            // attribute is ignored. Tool's version '2.1.0+build.7' loses everything from '+' on,
            // giving Version(2, 1, 0). Plain, with no Version, gets null. The Bundle-typed package
            // keeps '3.0' as Version(3, 0). Driver.INF in upper case still yields an INF payload.
            BABundle bundle = Parse(BUNDLE
                + "<WixPackageProperties Package='NetFx48Web' PackageType='Exe' " + PACKAGE + "/>"
                + "<WixPackageProperties Package='Tool' PackageType='Exe' Version='2.1.0+build.7' " + PACKAGE + "/>"
                + "<WixPackageProperties Package='Plain' PackageType='Exe' " + PACKAGE + "/>"
                + "<WixPackageProperties Package='Sub' PackageType='Bundle' Version='3.0' " + PACKAGE + "/>"
                + "<WixPayloadProperties Package='NetFx48Web' Payload='N' Name='ndp.exe'/>"
                + "<WixPayloadProperties Payload='D' Name='detached.exe'/>"
                + "<WixPayloadProperties Package='Tool' Payload='T' Name='Driver.INF'/>");

            Assert.Equal(new[] { "Tool", "Plain", "Sub" }, bundle.Packages.Keys.ToArray());
            Assert.Equal(new Version(2, 1, 0), ((BAExePackage)bundle.Packages["Tool"]).Version);
            Assert.Null(((BAExePackage)bundle.Packages["Plain"]).Version);
            Assert.Equal(new Version(3, 0), Assert.IsType<BABundledPackage>(bundle.Packages["Sub"]).Version);
            Assert.IsType<BAInfPayload>(Assert.Single(bundle.Packages["Tool"].Payloads));
            Assert.Empty(bundle.Packages["Plain"].Payloads);
        }

        /// <summary>
        /// Each row breaks one thing. A lowercase package type gives NotSupportedException.
        /// Vital='Yes' and Cache='none' each give InvalidCastException. Version '1.2.x' gives
        /// FormatException. A payload naming an undeclared package gives ArgumentException.
        /// </summary>
        [Theory]
        [InlineData("<WixPackageProperties Package='P' PackageType='msi' " + PACKAGE + "/>", typeof(NotSupportedException))]
        [InlineData("<WixPackageProperties Package='P' PackageType='Exe' Vital='Yes' Permanent='no' LogPathVariable='L' RollbackLogPathVariable='R' Compressed='yes' Cache='keep'/>", typeof(InvalidCastException))]
        [InlineData("<WixPackageProperties Package='P' PackageType='Exe' Vital='yes' Permanent='no' LogPathVariable='L' RollbackLogPathVariable='R' Compressed='yes' Cache='none'/>", typeof(InvalidCastException))]
        [InlineData("<WixPackageProperties Package='P' PackageType='Msi' ProductCode='{P}' UpgradeCode='{U}' Version='1.2.x' " + PACKAGE + "/>", typeof(FormatException))]
        [InlineData("<WixPayloadProperties Package='Other' Payload='X' Name='x.exe'/>", typeof(ArgumentException))]
        public void Parse_BadData_Throws(string packages, Type exceptionType)
        {
            Assert.Throws(exceptionType, () => Parse(BUNDLE + packages));
        }

        [Fact]
        public void Parse_WithoutBundleProperties_Throws()
        {
            // With no WixBundleProperties element, the parser is expected to throw
            // ArgumentNullException rather than return a bundle with empty fields.
            Assert.Throws<ArgumentNullException>(() => Parse("<WixPackageProperties Package='P' PackageType='Exe' " + PACKAGE + "/>"));
        }
    }
}
