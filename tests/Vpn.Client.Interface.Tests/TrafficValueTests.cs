/*
 * Checks the unit TrafficValue picks for a byte count and its two-decimal text, and that a value
 * given the total's unit keeps it.
 */
using Vpn.Client.Interface.Common.Traffic;
using Xunit;

namespace Vpn.Client.Interface.Tests
{
    public class TrafficValueTests
    {
        /// <summary>
        /// A negative count is expected in Bytes and shown as zero.
        /// </summary>
        [Theory]
        [InlineData(1536L, TrafficUnit.KB, "1.00")]
        [InlineData(5L * 1024 * 1024 + 512 * 1024, TrafficUnit.MB, "5.50")]
        [InlineData(-10L, TrafficUnit.Bytes, "0.00")]
        public void Value_IsShownInLargestWholeUnit(long bytes, TrafficUnit unit, string text)
        {
            var value = new TrafficValue(bytes);

            Assert.Equal(unit, value.Unit);
            Assert.Equal(text, value.ToString());
        }

        [Fact]
        public void PartValues_UseTheUnitOfTheTotal()
        {
            // The main screen shows download and upload in the unit of their sum.
            var usage = new TrafficValue(3L * 1024 * 1024);
            // Given the total's MB unit, 512 KB is expected as 0.5 MB, "0.50", rather than
            // switching to KB.
            var uploaded = new TrafficValue(512L * 1024, usage.Unit, true);

            Assert.Equal(TrafficUnit.MB, uploaded.Unit);
            Assert.Equal("0.50", uploaded.ToString());
        }
    }
}
