/*
 * Holds shared integer limit constants and builds a default schedule array.
 */
using WSManager;
using WSManager.ViGateway;

namespace WPFUtils
{
    public static class ServerUtils
    {
        public const int MIN_DAY = 20040101;
        public const int MAX_DAY = 20991231;
        public const int MAX_HOUR = 235959;

        public static Schedule[] GetDefaultScheduleList()
        {
            // The array has one slot and nothing assigns it, so the returned element is null.
            Schedule[] scheduleList = new Schedule[1];

            return scheduleList;
        }
    }   
}
