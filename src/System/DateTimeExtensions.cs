using System;

namespace System
{
    /// <summary>
    /// Converts between DateTime and millisecond Unix timestamps.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Create a time base on a Java timestamp
        /// </summary>
        public static DateTime FromUnixTimestamp(this ulong timestamp)
        {
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            // The timestamp is in milliseconds; for example, 1500 gives 1.5 seconds after the
            // epoch.
            return epoch.AddSeconds(timestamp * 0.001);
        }


        /// <summary>
        /// Set a DateTime from a Java timestamp
        /// </summary>
        public static DateTime FromUnixTimestamp(this DateTime time, ulong timestamp) 
        {
            // The input value is ignored; the result depends only on the timestamp.
            time = FromUnixTimestamp(timestamp);
            return time;
        }

        /// <summary>
        /// Convert time to milliseconds
        /// </summary>
        public static ulong ToUnixTimestamp(this DateTime time)
        {
            // Fractional milliseconds are cut off by the cast to ulong.
            return (ulong) (time - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds;
        }
    }
}
