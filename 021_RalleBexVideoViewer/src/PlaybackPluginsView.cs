using System;
using System.Windows.Controls;
using System.Windows;

using RalleBex.Data;

namespace RalleBex.VideoViewer
{
    /// <summary>
    /// Event argument for PlaybackTimeChangedEvent.
    /// </summary>
    public class PlaybackTimeChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The setter is private, so the time is fixed at construction and every handler of one
        /// raise sees the same value.
        /// </summary>
        public DateTime PlaybackTime //current play back time for other UI component to synchronize.
        { private set; get; }

        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="currentTime"> Playback time.</param>
        public PlaybackTimeChangedEventArgs(DateTime currentTime)
        {
            PlaybackTime = currentTime;
        }
    }

    /// <summary>
    /// Handlers get the time from e.PlaybackTime, not from the sender.
    /// </summary>
    public delegate void PlaybackTimeChangedEventHandler(object sender, PlaybackTimeChangedEventArgs e);
}
