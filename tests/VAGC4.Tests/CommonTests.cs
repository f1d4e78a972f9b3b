using CommonFunctions;
using Xunit;

namespace VAGC4.Tests
{
    public class CommonTests
    {
        [Fact]
        public void ConcatDate_sorts_in_time_order()
        {
            Assert.Equal("2021-06-08 09:05:04", Common.ConcatDate("2021", "June", "8", "9:05:04:123"));
        }
    }
}
