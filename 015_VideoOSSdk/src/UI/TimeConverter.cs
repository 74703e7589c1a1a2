using System;
using System.Globalization;

namespace VideoOS.Sdk.UI
{
    /// <summary>
    /// Converts between DateTime (local time) and the time format of the viewer and audio
    /// ActiveX controls: milliseconds since 1970-01-01 UTC, as a double or as its text.
    /// </summary>
    public static class TimeConverter
    {
        private static readonly DateTime _epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// A local (or unspecified) time to milliseconds since 1970 UTC.
        /// </summary>
        public static double ToDouble(DateTime time)
        {
            return (time.ToUniversalTime() - _epoch).TotalMilliseconds;
        }

        /// <summary>
        /// Milliseconds since 1970 UTC to local time.
        /// </summary>
        public static DateTime FromDouble(double time)
        {
            return _epoch.AddMilliseconds(time).ToLocalTime();
        }

        /// <summary>
        /// The text of milliseconds since 1970 UTC to local time.
        /// </summary>
        public static DateTime FromString(string time)
        {
            return FromDouble(double.Parse(time, CultureInfo.InvariantCulture));
        }
    }
}
