/*
 * Tests CoreBACommand's option parsing through a real CommandLineParser. Options match with either
 * '-' or '/' and in any case, short and long names both work, and unknown arguments are skipped. A
 * second call resets switches, culture and display option, so parsing does not accumulate.
 */
using BRIVIRIO.Common.Config.Data;
using BRIVIRIO.Core.CommandLine;
using CommonUtils.OsCommandLine;
using System;
using Xunit;

namespace BRIVIRIO.Tests
{
    public class CoreBACommandTests
    {
        /// <summary>
        /// xUnit creates the class once per test, so each test gets a fresh command.
        /// </summary>
        private readonly CoreBACommand m_command = new CoreBACommand(new CommandLineParser());

        [Fact]
        public void ParseCommandLine_AllOptions_SetsEachPropertyAndSkipsUnknownArguments()
        {
            // '-unknown' and its 'x' are skipped without error; '-FCODE' and '/drymode' show that
            // neither case nor prefix matters.
            m_command.ParseCommandLine(new[] { "-dbg", "/drymode", "-FCODE", "-ignorereboot", "-lang", "de-DE", "-u", "-disp", "Yes", "-unknown", "x" });

            Assert.True(m_command.Debug && m_command.DryMode && m_command.FCode && m_command.IgnoreReboot && m_command.Uninstall);
            Assert.Equal("de-DE", m_command.CultureId);
            Assert.Equal(DisplayInAppsOptions.YES, m_command.DisplayInAppsOption);
        }

        [Fact]
        public void ParseCommandLine_AgainWithoutOptions_ClearsSwitchesAndLeavesDisplayUnspecified()
        {
            m_command.ParseCommandLine(new[] { "-debug", "-display", "NO" });
            Assert.Equal(DisplayInAppsOptions.NO, m_command.DisplayInAppsOption);

            // Parsing an empty array must clear what the previous call set.
            m_command.ParseCommandLine(new string[0]);

            Assert.False(m_command.Debug);
            Assert.Null(m_command.CultureId);
            Assert.Equal(DisplayInAppsOptions.UNSPECIFIED, m_command.DisplayInAppsOption);
        }

        /// <summary>
        /// An invalid display value, and a value option followed by another option instead of its
        /// value, both give ArgumentException.
        /// </summary>
        [Theory]
        [InlineData("-disp", "maybe")] // a value other than yes or no
        [InlineData("-debug", "-lang")] // a value option without its value
        public void ParseCommandLine_BadArguments_Throws(string first, string second)
        {
            Assert.Throws<ArgumentException>(() => m_command.ParseCommandLine(new[] { first, second }));
        }
    }
}
