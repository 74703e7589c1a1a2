using System;

namespace WPFUtils
{
    public static class DateTimeUtils
    {
        /// <summary>
        /// Number of days the interval spans, a started day counting as a whole one; -1 when the
        /// end lies before the start.
        /// </summary>
        public static int GetDaysByTimeInterval(DateTime startTime, DateTime endTime)
        {
            if (endTime < startTime)
                return -1;
            return (int)Math.Ceiling((endTime - startTime).TotalDays);
        }
    }
}
