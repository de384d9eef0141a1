/*
 * Checks that a millisecond Unix timestamp of 1500 becomes 1.5 seconds past the epoch and converts
 * back to 1500.
 */
using System;
using Xunit;

namespace Mirage.Tests
{
    public class DateTimeExtensionsTests
    {
        [Fact]
        public void UnixTimestampRoundTripsInMilliseconds()
        {
            DateTime time = DateTimeExtensions.FromUnixTimestamp(1500);
            Assert.Equal(new DateTime(1970, 1, 1, 0, 0, 1, 500), time);
            Assert.Equal(1500UL, time.ToUnixTimestamp());
        }
    }
}
