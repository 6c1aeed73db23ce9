/*
 * Tests a command-line parser where values and switches are registered by id with '|'-separated
 * aliases and are then matched against argument arrays. NewParser registers two values and two
 * switches, asserting each registration succeeds. The tests cover whole-alias and case-insensitive
 * matching, '-' and '/' prefixes, unknown arguments, missing values, state reset between Parse
 * calls, lookups by id and kind, duplicate rejection and help output.
 */
using System;
using System.IO;
using CommonUtils.OsCommandLine;
using Xunit;

namespace CommonUtils.Tests
{
    public class CommandLineParserTests
    {
        private static CommandLineParser NewParser()
        {
            var parser = new CommandLineParser();
            parser.InitCommandLineParser("Prog", "Does things.", "1.2.3");
            // "bd" is also a prefix of the alias "bdia", which lets the first test show that
            // matching is on whole aliases.
            Assert.Equal(CommandLineParserReturnCode.Success, parser.AddValue("dir", "bd|bundledir", "Bundle dir"));
            Assert.Equal(CommandLineParserReturnCode.Success, parser.AddValue("dia", "bdia", "Display in apps"));
            Assert.Equal(CommandLineParserReturnCode.Success, parser.AddSwitch("ignore", "ignorereboot", "Ignore reboot"));
            Assert.Equal(CommandLineParserReturnCode.Success, parser.AddSwitch("help", "h|help", "Help"));
            return parser;
        }

        [Fact]
        public void Parse_MatchesWholeAliasesInAnyCaseAndPrefix_ValueIsNextToken()
        {
            var parser = NewParser();

            // "-BDIA" matches bdia regardless of case, and the next token "-x" becomes its value
            // even though it starts with a dash. "/BundleDir" shows that '/' works as a prefix,
            // and "/tmp/a b" is taken verbatim, space included.
            Assert.Equal(CommandLineParserReturnCode.PARSER_NO_ERROR, parser.Parse(new[] { "-BDIA", "-x", "/BundleDir", "/tmp/a b", "-ignorereboot" }));

            Assert.Equal("/tmp/a b", parser.GetValue("dir"));
            Assert.Equal("-x", parser.GetValue("dia"));
            Assert.True(parser.IsSwitchSet("ignore"));
            Assert.False(parser.IsSwitchSet("help"));
            Assert.Equal(CommandLineParserReturnCode.Success, parser.IsValueSet("dir", out var isSet));
            Assert.True(isSet);
        }

        [Theory]
        [InlineData(false, CommandLineParserReturnCode.UnknownArgument)]
        [InlineData(true, CommandLineParserReturnCode.Success)]
        public void Parse_UnknownArgument_FailsUnlessTolerated_KnownOptionsStillFilled(bool ignoreUnknown, CommandLineParserReturnCode expected)
        {
            var parser = NewParser();

            // "-i" is no whole alias of "ignorereboot".
            Assert.Equal(expected, parser.Parse(new[] { "-i", "stray", "-bd", "x", "-h" }, ignoreUnknown));
            // Options after the unknown tokens are filled in both rows, so parsing continues past
            // an unknown argument even when it returns an error.
            Assert.Equal("x", parser.GetValue("dir"));
            Assert.True(parser.IsSwitchSet("help"));
            Assert.False(parser.IsSwitchSet("ignore"));
        }

        [Fact]
        public void Parse_ValueWithoutValue_MissingValue_AndNextParseStartsClean()
        {
            var parser = NewParser();
            parser.Parse(new[] { "-bd", "x", "-h" });

            // The last token needs a value and has none, so the result is MissingValue. The
            // following assertions show that "x" and the help switch from the previous Parse were
            // cleared.
            Assert.Equal(CommandLineParserReturnCode.MissingValue, parser.Parse(new[] { "-bdia" }));
            Assert.False(parser.IsValueSet("dia"));
            Assert.Null(parser.GetValue("dir"));
            Assert.False(parser.IsSwitchSet("help"));
        }

        [Fact]
        public void Lookups_UnregisteredIdOrWrongKind_UnknownParameterId()
        {
            var parser = NewParser();
            parser.Parse(new[] { "-h" });

            // The out overloads report status as a return code; an unregistered id gives
            // UnknownParameterId and a null value.
            Assert.Equal(CommandLineParserReturnCode.UnknownParameterId, parser.GetValue("nope", out var value));
            Assert.Null(value);
            // "help" is registered as a switch, so looking it up as a value also fails with
            // UnknownParameterId, which means values and switches are kept apart.
            Assert.Equal(CommandLineParserReturnCode.UnknownParameterId, parser.IsValueSet("help", out var isSet));
            Assert.False(isSet);
            // A registered switch that was not given reports Success with false.
            Assert.Equal(CommandLineParserReturnCode.Success, parser.IsSwitchSet("ignore", out isSet));
            Assert.False(isSet);
        }

        [Fact]
        public void Add_DuplicateIdOrAlias_Fails_UntilInitResets()
        {
            var parser = NewParser();

            // The id "dir" is already taken by a value, so it cannot be reused for a switch.
            Assert.NotEqual(CommandLineParserReturnCode.Success, parser.AddSwitch("dir", "other", "x"));
            // "BD" clashes with the existing alias "bd" despite the case difference; after
            // InitCommandLineParser clears all registrations, the same call succeeds.
            Assert.NotEqual(CommandLineParserReturnCode.Success, parser.AddValue("other", "x|BD", "x"));
            parser.InitCommandLineParser("Prog", "Does things.", "1.2.3");
            Assert.Equal(CommandLineParserReturnCode.Success, parser.AddValue("other", "x|BD", "x"));
        }

        [Fact]
        public void Help_PrintsNameVersionDescriptionAndOptions()
        {
            var parser = NewParser();
            var output = new StringWriter();
            // Console.Out is saved and restored in finally so that a Help call that throws cannot
            // leave the process writing to this StringWriter.
            var stdout = Console.Out;
            Console.SetOut(output);
            try
            {
                parser.Help();
            }
            finally
            {
                Console.SetOut(stdout);
            }

            var text = output.ToString();
            foreach (var part in new[] { "Prog", "1.2.3", "Does things.", "-bd", "-bundledir", "Bundle dir", "-ignorereboot", "Ignore reboot" })
            {
                Assert.Contains(part, text);
            }
        }
    }
}
