/*
 * Checks how PreInstallUtilityCmdParser maps arguments into command data: reading each option's
 * value, splitting quoted lists, letting -h skip the required checks, throwing
 * ArgumentNullException when a required option is missing and throwing on values it cannot parse.
 * s_required is the shared baseline; the tests derive variants from it by dropping or replacing an
 * option/value pair.
 */
using System;
using System.Linq;
using BRIVIRIO.Common.Config.Data;
using BRIVIRIO.PreInstallUtility.CmdParser;
using CommonUtils.OsCommandLine;
using Xunit;

namespace PreInstallUtility.Tests
{
    public class PreInstallUtilityCmdParserTests
    {
        /// <summary>
        /// Option/value pairs, so an option's value always sits at its index plus one; the removal
        /// and replacement tests rely on that layout.
        /// </summary>
        private static readonly string[] s_required = { "-bd", "/b", "-bc", "/c", "-bpa", "0", "-bpk", "{k}", "-bdia", "show", "-l", "/l.log" };

        [Fact]
        public void Parse_ReadsValuesAndSplitsQuotedLists()
        {
            var data = new PreInstallUtilityCmdParser(new CommandLineParser())
                .Parse(s_required.Concat(new[] { "-ei", "'a.inf','sub\\b.inf'", "-ef", "'setup.xml'" }).ToArray());

            Assert.Equal("/b", data.BundleDir);
            Assert.Equal("/c", data.BundleCacheDir);
            Assert.Equal(0, data.BundleProcessorArchitecture);
            Assert.Equal("{k}", data.BundleProviderKey);
            // Lowercase "show" parses to DisplayInAppsOptions.YES, so the parser reads this option
            // without regard to case.
            Assert.Equal(DisplayInAppsOptions.YES, data.DisplayInAppsOption);
            Assert.Equal("/l.log", data.LogPath);
            // The single quotes are stripped, and the backslash in sub\b.inf is kept as given.
            Assert.Equal(new[] { "a.inf", "sub\\b.inf" }, data.ExtensionInfFiles);
            Assert.Equal(new[] { "setup.xml" }, data.ExtraFiles);
            Assert.False(data.ShowHelp);
        }

        [Fact]
        public void Parse_Help_SkipsRequiredValues()
        {
            var data = new PreInstallUtilityCmdParser(new CommandLineParser()).Parse(new[] { "-h" });

            Assert.True(data.ShowHelp);
            // With -h alone, the required values stay null and no exception is raised.
            Assert.Null(data.BundleDir);
        }

        [Theory]
        [InlineData("-bd")]
        [InlineData("-bpa")]
        [InlineData("-l")]
        public void Parse_MissingRequiredValue_Throws(string option)
        {
            var index = Array.IndexOf(s_required, option);
            // Removes the option and its value; for "-bpa" at index 4, that drops indices 4 and 5,
            // "-bpa" and "0".
            var args = s_required.Where((x, i) => i != index && i != index + 1).ToArray();

            Assert.Throws<ArgumentNullException>(() => new PreInstallUtilityCmdParser(new CommandLineParser()).Parse(args));
        }

        [Theory]
        [InlineData("-bdia", "maybe", typeof(ArgumentException))]
        [InlineData("-bpa", "x64", typeof(FormatException))]
        public void Parse_UnreadableValue_Throws(string option, string value, Type exceptionType)
        {
            // The clone keeps the static baseline intact for the other tests.
            var args = (string[])s_required.Clone();
            args[Array.IndexOf(args, option) + 1] = value;

            Assert.Throws(exceptionType, () => new PreInstallUtilityCmdParser(new CommandLineParser()).Parse(args));
        }
    }
}
