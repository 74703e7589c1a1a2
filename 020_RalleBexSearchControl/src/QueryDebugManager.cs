/*
 * A one-shot delay that raises DebugRunQuery a set number of seconds after Activate. Activate
 * restarts a DispatcherTimer with that interval; the tick handler stops the timer and then raises
 * the event, so each Activate yields at most one event. Shutdown stops a pending timer so the
 * event does not fire.
 */
using System;
using System.Windows.Threading;
using log4net;

namespace RalleBex.SearchControl
{
    public class QueryDebugManager
    {
        private DispatcherTimer DebugTimer_;
        /// <summary>
        /// A count of seconds, set once by the constructor.
        /// </summary>
        private uint TimeBetweenQueries { get; set; }

        public event EventHandler DebugRunQuery;
        private static readonly ILog s_log = LogManager.GetLogger(typeof(QueryDebugManager));

        public QueryDebugManager(uint queryTimeout)
        {
            DebugTimer_ = new DispatcherTimer();
            DebugTimer_.Tick += DebugTimer__Tick;
            TimeBetweenQueries = queryTimeout;
            s_log.Debug("QueryDebugManager created successfully, timeout=" + queryTimeout);
        }

        void DebugTimer__Tick(object sender, EventArgs e)
        {
            // Stopping first makes the timer one-shot; another event needs another Activate.
            DebugTimer_.Stop();
            
            if (this.DebugRunQuery != null)
            {
                DebugRunQuery(this, new EventArgs());
                s_log.Debug("QueryDebugManager send restart query");
            }           
        }

        public void Shutdown()
        {
            try
            {
                if (DebugTimer_ == null)
                    return;
                if (DebugTimer_.IsEnabled)
                    DebugTimer_.Stop();               
            }
            catch
            {
                throw;
            }
        }

        public void Activate()
        {
            s_log.Debug("QueryDebugManager Activate, timeout=" + TimeBetweenQueries);
            // Stopping and starting again restarts the countdown, so with a timeout of 5, a second
            // call 3 s after the first moves the tick to 5 s after the second call.
            if (DebugTimer_.IsEnabled)
                DebugTimer_.Stop();          
            DebugTimer_.Interval = TimeSpan.FromSeconds(TimeBetweenQueries);
            DebugTimer_.Start();
        }
    }
}
