/*
 * Watches for user inactivity and raises ExitApp once idle time passes a timeout given in minutes.
 * A System.Timers.Timer checks every 30 seconds. Each check first compares against the last
 * system-wide input reported by GetLastInputInfo. It then compares against the last input this
 * application's WPF InputManager preprocessed, as recorded by Idle_PreProcessInput.
 */
using System;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows.Input;
using log4net;

namespace MiraTia.Utils
{
    public class IdentifyIdleUser
    {
        private static readonly ILog s_log = LogManager.GetLogger(typeof(IdentifyIdleUser));

        /// <summary>
        /// Layout passed to GetLastInputInfo; cbSize must hold the struct size before the call, and
        /// dwTime receives the tick count of the last input.
        /// </summary>
        public struct tagLASTINPUTINFO
        {
            public uint cbSize;
            public int dwTime;
        }

        [DllImport("user32.dll")]
        public static extern bool GetLastInputInfo(ref tagLASTINPUTINFO plii);

        public event EventHandler ExitApp;

        /// <summary>
        /// Idle limit in minutes. The constructor and SetTimeoutPeriod ignore zero or negative
        /// values and keep the previous limit.
        /// </summary>
        private int _timeoutPeriod = 5;
        private Timer _checkIdleUserTimer;
        private DateTime lastPreProcessInput = DateTime.Now;

        public IdentifyIdleUser(int timeoutPeriod)
        {
            if (timeoutPeriod > 0)
            {
                _timeoutPeriod = timeoutPeriod;
            }

            // Every input event the application preprocesses resets lastPreProcessInput.
            InputManager.Current.PreProcessInput += Idle_PreProcessInput;

            _checkIdleUserTimer = new Timer(30000);
            _checkIdleUserTimer.Elapsed += timer_Tick;
            _checkIdleUserTimer.Start();
        }

        public void SetTimeoutPeriod(int timeoutPeriod)
        {
            if (timeoutPeriod > 0)
            {
                _timeoutPeriod = timeoutPeriod;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, so ExitApp handlers are raised off the UI thread. With the
        /// default 5 minutes, timeoutTime is 5 × 60 × 1000 = 300000 ms.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            long timeoutTime = _timeoutPeriod * 60 * 1000;
            tagLASTINPUTINFO lastInputInfo = new tagLASTINPUTINFO();
            lastInputInfo.cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(lastInputInfo);
            lastInputInfo.dwTime = 0;
            if (GetLastInputInfo(ref lastInputInfo))
            {
                int timeBetweenLastInput = System.Environment.TickCount - lastInputInfo.dwTime;
                if (timeBetweenLastInput > timeoutTime)
                {
                    s_log.Debug("Time since last user input on this station: " + timeBetweenLastInput + "ms");
                    s_log.Debug("Application terminated because of no user activity");
                    if (ExitApp != null)
                        ExitApp(this, new EventArgs());

                    // After a system-wide timeout the timer is stopped. The application-only
                    // branch below leaves the timer running, so ExitApp can fire again on later
                    // ticks.
                    _checkIdleUserTimer.Stop();
                    return;
                }
            }

            TimeSpan ts = DateTime.Now - lastPreProcessInput;
            if (ts.TotalMilliseconds > timeoutTime)
            {
                s_log.Debug("Time since last user input on this application(PreProcessInput): " + (DateTime.Now - lastPreProcessInput).TotalMilliseconds);
                s_log.Debug("Application terminated because of no user activity in garsaRo-Manager");
                if (ExitApp != null)
                    ExitApp(this, new EventArgs());
            }
        }

        void Idle_PreProcessInput(object sender, PreProcessInputEventArgs e)
        {
            lastPreProcessInput = DateTime.Now;
        }

    }
}
