/*
 * Checks that StringUtils.WildCardToRegex treats '*' and '?' as wildcards and every other
 * character, including '\', literally.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace CommonUtils.Tests
{
    public class StringUtilsTests
    {
        [Theory]
        [InlineData(@"PCI\VEN_8086&DEV_*", @"PCI\VEN_8086&DEV_15F3&SUBSYS_0000", true)]
        [InlineData(@"USB\VID_1234&PID_5678", @"USBXVID_1234&PID_5678", false)]
        [InlineData(@"PCI\VEN_8086&DEV_15F?", @"PCI\VEN_8086&DEV_15F3", true)]
        [InlineData(@"PCI\VEN_8086&DEV_15F?", @"PCI\VEN_8086&DEV_15F", false)]
        public void WildCardToRegex_MatchesDeviceIdsLiterallyExceptWildcards(string pattern, string deviceId, bool expected)
        {
            // The anchors make the whole device id match. Row 2 fails because '\' must match
            // literally, and row 4 fails because '?' needs exactly one character.
            Assert.Equal(expected, Regex.IsMatch(deviceId, "^" + StringUtils.WildCardToRegex(pattern) + "$"));
        }
    }
}
