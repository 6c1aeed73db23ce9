using CommonUtils;
using Xunit;

namespace CommonUtils.Tests
{
    public class StringUtilsTests
    {
        [Fact]
        public void WildCardToRegex_Placeholder()
        {
            Assert.Equal(".*", StringUtils.WildCardToRegex("*"));
        }
    }
}
