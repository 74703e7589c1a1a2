/*
 * Produces a looping progress value while a query runs. Start resets Value to 0 and starts a 100
 * ms timer, and each tick raises an InProgress update. Stop or Terminate halts the timer and sends
 * a final Finished or Terminated update.
 */
using System.Timers;

namespace RalleBex.SearchControl
{
    public class QueryProgressManager
    {
        double Value;
        public event QueryProgressStatusMessage OnQueryProgressStatusMessage;
        System.Timers.Timer QueryTimer_ = new System.Timers.Timer();

        public QueryProgressManager()
        {
            QueryTimer_.Interval = 100;
            QueryTimer_.Elapsed += new ElapsedEventHandler(QueryTimer__Elapsed);
        }

        void QueryTimer__Elapsed(object sender, ElapsedEventArgs e)
        {
            // Counts from 0 to 100 and then wraps: 99 becomes 100, then 100 becomes 0. One lap
            // takes 101 ticks, about 10 seconds.
            Value = Value < 100 ? Value + 1 : 0;
            SendProgressStatusMessage(QueryExecutionStatus.InProgress, Value);
        }

        public void Start()
        {
            Value = 0;

            if (!QueryTimer_.Enabled)
            {
                QueryTimer_.Start();
            }

            SendProgressStatusMessage(QueryExecutionStatus.Started, Value);
        }

        public void Stop()
        {
            Value = 100;

            if (QueryTimer_.Enabled)
            {
                QueryTimer_.Stop();
            }

            SendProgressStatusMessage(QueryExecutionStatus.Finished, Value);
        }

        public void Terminate()
        {
            // Unlike Stop, this leaves Value at its last tick, so the Terminated update reports
            // wherever the cycle was.
            QueryTimer_.Stop();

            SendProgressStatusMessage(QueryExecutionStatus.Terminated, Value);
        }

        private void SendProgressStatusMessage(QueryExecutionStatus status, double val)
        {
            // Elapsed runs on thread-pool threads while Start, Stop and Terminate run on the
            // caller's thread. The lock serializes raising the event, and handlers run while it is
            // held.
            lock (this)
            {
                if (OnQueryProgressStatusMessage != null)
                {
                    QueryExecutionStatusEventArgs args;
                    args = new QueryExecutionStatusEventArgs();
                    args.Value = val;
                    args.ExecutionStatus = status;

                    OnQueryProgressStatusMessage(this, args);
                }
            }
        }
    }
}
