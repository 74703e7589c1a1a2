using System;
using System.Runtime.InteropServices;
using VideoOS.Sdk.SystemInformation.ComInterfaces;

namespace VideoOS.Sdk.SystemInformation
{
    /// <summary>
    /// Class that holds information about alerts in a Recorder System.
    /// </summary>
    [Guid("951122F2-3E11-4044-BD42-8E54002CF07E")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class Alert : IAlert
    {
        #region Internal data
        /// <summary>
        /// Internal function only.
        /// </summary>
        Guid _guid;
        /// <summary>
        /// Internal function only.
        /// </summary>
        DateTime _dateTime;
        /// <summary>
        /// SystemInfo environment for this alert.
        /// </summary>
        private SystemInfo _systemInfo;
        /// <summary>
        /// Internal function only.
        /// </summary>
        AlertCollection _alerts;
        #endregion
        /// <summary>
        /// Used for occurrences returned by the server; _systemInfo stays null, so the queries
        /// below cannot run on these alerts.
        /// </summary>
        internal Alert(Guid guid, DateTime datetime)
        {
            _guid = guid;
            _dateTime = datetime;
        }
        internal Alert(Guid guid, DateTime datetime, SystemInfo systemInfo)
        {
            _systemInfo = systemInfo;
            _guid = guid;
            _dateTime = datetime;
        }
        #region IAlert Members

        /// <summary>
        /// Unique id of the alert
        /// </summary>
        public String Id
        {
            // Returned in Guid "D" format, which AlertCollection's string keys and
            // GetAlertsAtTime's round trip through new Guid rely on.
            get { return _guid.ToString(); }
        }

        /// <summary>
        /// Time the alert was generated.
        /// </summary>
        public DateTime Time
        {
            get { return _dateTime; }
        }

        /// <summary>
        /// Get collection of alerts that occured around a certain time.
        /// </summary>
        /// <param name="Time">A time that alerts must be close to.</param>
        /// <param name="hoursBefore">Query about alerts occuring X hours before the Time parameter.</param>
        /// <param name="maxCountBefore">Maximum number of alerts to return before the Time parameter.</param>
        /// <param name="hoursAfter">Query about alerts occuring X hours after the Time parameter.</param>
        /// <param name="maxCountAfter">Maximum number of alerts to return after the Time parameter.</param>
        /// <returns>A list of alerts that occured around a certain time.</returns>
        public AlertCollection GetAlertsAtTime(DateTime Time, int hoursBefore, int maxCountBefore, int hoursAfter, int maxCountAfter)
        {
            Guid[] triggerId = new Guid[1];
            // The query is limited to this one alert id, parsed back from the string form of
            // _guid.
            triggerId[0] = new Guid(Id);

            // A negative hour count gives a negative duration, which is passed on without any
            // check.
            TimeSpan ts = new TimeSpan(hoursBefore, 0, 0);
            VideoOS.Common.Proxy.Server.TimeDuration timeBefore = new VideoOS.Common.Proxy.Server.TimeDuration();
            // A tick is 100 ns, so ticks / 10 gives microseconds; for example, 2 hours is
            // 72,000,000,000 ticks, which becomes 7,200,000,000 µs.
            timeBefore.MicroSeconds = ts.Ticks / 10;

            ts = new TimeSpan(hoursAfter, 0, 0);
            VideoOS.Common.Proxy.Server.TimeDuration timeAfter = new VideoOS.Common.Proxy.Server.TimeDuration();
            timeAfter.MicroSeconds = ts.Ticks / 10;
            try
            {
                // The result is also kept in _alerts, so a second call replaces the collection the
                // first call stored.
                _alerts = new AlertCollection();
                _alerts.CreateAlertCollection(_systemInfo.LoginServer.ServerService.AlertsGetAroundWithSpan(_systemInfo.Token, triggerId, Time, timeBefore, maxCountBefore, timeAfter, maxCountAfter));
                return _alerts;
            }
            catch (Exception e)
            {
                // Every failure is only traced and then turned into a null return, so callers must
                // check for null.
                System.Diagnostics.Trace.WriteLine(e.GetType() + ": " + e.Message + "\n" + e.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Get collection of alerts that occured around this time.
        /// </summary>
        /// <param name="hoursBefore">Query about alerts occuring X hours before now.</param>
        /// <param name="maxCountBefore">Maximum number of alerts to return before now.</param>
        /// <returns>A list of alerts that occured around a certain time.</returns>
        public AlertCollection GetAlertsNow(int hoursBefore, int maxCountBefore)
        {
            // Local time is sent here, while the server may return occurrence times in another
            // kind; Alert does not convert them.
            DateTime theTime = System.DateTime.Now;
            // Looks back only: the after window is zero hours with a count of zero.
            return GetAlertsAtTime(theTime, hoursBefore, maxCountBefore, 0, 0);
        }
        #endregion
    }
}
