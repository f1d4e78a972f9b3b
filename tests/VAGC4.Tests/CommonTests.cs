using CommonFunctions;
using Xunit;

namespace VAGC4.Tests
{
    /// <summary>
    /// leden van Common en de string extensies die Log, Labelfile en Changelog gebruiken
    /// </summary>
    public class CommonTests
    {
        [Fact]
        public void Letter_fields_and_missing_matches()
        {
            Assert.Equal(1, Common.UcaseToInt("A"));
            Assert.Equal(4, Common.UcaseToInt("D"));
            Assert.Equal(-1, "a,b".GetNthIndex(',', 2));
            Assert.Equal(-1, "no digits".RegexIndexOf(3, "\\d+"));
            Assert.Equal("a b c", Common.MultiSpacesToOne("a   b  c"));
            Assert.True(Common.And(0x25, 0x05));
            Assert.False(Common.And(0x25, 0x06));
        }
    }
}
