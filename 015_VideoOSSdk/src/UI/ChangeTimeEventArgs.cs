using System;

namespace VideoOS.Sdk.UI
{
    /// <summary>
    /// Carries the new time of a PlaybackTimeControl.ChangeTime event.
    /// </summary>
    public class ChangeTimeEventArgs : EventArgs
    {
        private DateTime _time;

        /// <summary>
        /// Creates the arguments for the new time.
        /// </summary>
        public ChangeTimeEventArgs(DateTime time)
        {
            _time = time;
        }

        /// <summary>
        /// The new time.
        /// </summary>
        public DateTime Time
        {
            get { return _time; }
        }
    }
}
