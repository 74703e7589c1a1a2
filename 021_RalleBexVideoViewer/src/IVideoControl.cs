/*
 * Declares the contract for a video player control: start and stop calls, a start and end time, a
 * current playback time, object metadata, and events for readiness, time changes, pausing and
 * resuming.
 */
using System;
using RalleBex.Data;

namespace RalleBex.VideoViewer
{
    public interface IVideoControl
    {
        event EventHandler VideoReady;
        event PlaybackTimeChangedEventHandler PlaybackTimeChanged;
        event EventHandler PauseVideo;
        event EventHandler ResumeVideo;

        void StartPlayback();
        void StopPlayback();

        ObjectMetaData Metadata { set; get; }
        DateTime StartTime { set; get; }
        DateTime EndTime { set; get; }
        DateTime PlayBackTime { set; get; }
        bool PauseOnPlaybackStart { set; get; }
    }
}
