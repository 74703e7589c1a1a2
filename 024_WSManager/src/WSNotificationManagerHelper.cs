using System;

namespace WSManager
{
    /// <summary>
    /// A Notification manager helper class that converts timestamp
    /// </summary>
    public class WSNotificationManagerHelper
    {
        // The ticks value of the Epoch time (January 1, 1970, 00:00:00 GMT)
        private const long TicksOfEpoch_ = 621355968000000000L; 
           
        /// <summary>
        /// Converts the TimeStamp of a Notification to a DateTime instance. The value is in units of the 
        /// number of microseconds that have elapsed since January 1, 1970, 00:00:00 GMT.
        /// </summary>
        /// <param name="timeStamp">The Timestamp of the Notification</param>
        /// <returns>DateTime instance</returns>
        public static DateTime ConvertNotificationTimeStampToDateTime(long timeStamp)
        {
            // Timestamps are microseconds and a tick is 100 ns, so each is multiplied by 10:
            // 1,000,000 becomes one second past the epoch. ToLocalTime treats the unspecified kind
            // as UTC.
            return new DateTime(TicksOfEpoch_ + (timeStamp * 10)).ToLocalTime();
        }
    }
}
