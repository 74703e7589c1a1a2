/*
 * Plays a video summary, which is a sequence of merged object-event segments built from metadata,
 * jumping over the time between segments. Init builds a VideoSummaryManager from the metadata
 * list. StartPlayback then starts either the file plugin path or the VMS plugin path, and both
 * plugin callbacks re-raise VideoReady. The caller repeatedly passes the current absolute time to
 * SynchronizeTimes, which maps it onto segment offsets, repositions the media when needed,
 * refreshes the time text and segment counter, and raises PlaybackTimeChanged in summary
 * milliseconds. The slider and the next/previous commands set PlayBackTime and IsNewOffsetSet_, so
 * the next run seeks instead of following the media. Init must run first, because every other
 * member reads VideoSummaryManager_.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows;
using VideoPluginFactory;
using System.Windows.Media.Effects;
using RalleBex.Data;
using System.Windows.Ink;
using WPFUtils;
using System.IO;
using RalleBex.VideoViewer.Properties;
using FileVideoPlugin;

using String = System.String;
using log4net;

namespace RalleBex.VideoViewer
{
    /// <summary>
    /// A width and height stored as floats.
    /// </summary>
    struct Pair
    {
        public float Width;
        public float Height;

        public Pair(float w, float h)
        {
            Width = w;
            Height = h;
        }
    }

    /// <summary>
    /// Carries an image resolution to handlers; the constructor stores its own Size built from the
    /// given width and height.
    /// </summary>
    public class UpdatePlaybackSizeEventArgs : EventArgs
    {
        public Size ImageResolution;

        public UpdatePlaybackSizeEventArgs(Size imageResolution)
        {
            this.ImageResolution = new Size(imageResolution.Width, imageResolution.Height);
        }
    }

    /// <summary>
    /// Tells handlers whether full-resolution mode is on.
    /// </summary>
    public class FullResolutionStateEventArgs : EventArgs
    {
        public bool IsEnabled;

        public FullResolutionStateEventArgs(bool isEnabled)
        {
            IsEnabled = isEnabled;
        }
    }

    /// <summary>
    /// TimeMS is the position on the summary timeline (CurrentEventTime_) in milliseconds, not an
    /// absolute clock time.
    /// </summary>
    public class PlaybackTimeChangedEventArgs : EventArgs
    {
        public double TimeMS;
        
        public PlaybackTimeChangedEventArgs()
        {
        }
    }


    /// <summary>
    /// Interaction logic for VideoSummaryPlaybackControl.xaml
    /// </summary>
    public partial class VideoSummaryPlaybackControl : UserControl, IVideoControl
    {
        /// <summary>
        /// Number of StopEffects calls needed before effects really stop: with 5, calls one to four
        /// only count, and the fifth stops the effects and resets the counter.
        /// </summary>
        private const int EFFECT_TIME = 5;

        private VideoSummaryManager VideoSummaryManager_;

        /// <summary>
        /// True from Init until the first file-plugin run finds a segment start, so that first run
        /// seeks the media to that segment.
        /// </summary>
        private bool AfterInit = false;
        /// <summary>
        /// Counts StopEffects calls toward EFFECT_TIME.
        /// </summary>
        private int EffectTimeCount_ = 0;

        /// <summary>
        /// Sum of the merged events' durations, recomputed on each Init.
        /// </summary>
        private TimeSpan VideoSummaryAllEventsTime = new TimeSpan();
        /// <summary>
        /// Position on the summary timeline; drives EventsTimeInfo, the object number and
        /// PlaybackTimeChanged.
        /// </summary>
        private TimeSpan CurrentEventTime_ = new TimeSpan();
        /// <summary>
        /// Set to EndTime minus StartTime once the file plugin reports a usable file.
        /// </summary>
        private TimeSpan TimeToPlay_ = new TimeSpan(0);
        /// <summary>
        /// Marks a pending seek requested by the slider or object switching. While it is set,
        /// SynchronizeTimes keeps the requested PlayBackTime, and the next run repositions to it
        /// and then clears the flag.
        /// </summary>
        private bool IsNewOffsetSet_ = false;

        private List<ObjectMetaData> MetadataList_;

        /// <summary>
        /// Compared case-insensitively in LoadNewFile so the file already loaded is not loaded
        /// again.
        /// </summary>
        private String LastLoadedFileName_ = string.Empty;

        /// <summary>
        /// Both flags are rewritten by SetEventNumber and are false at the last and first object
        /// respectively.
        /// </summary>
        public bool EnableSummaryNext;
        public bool EnableSummaryBack;

        #region Events

        public event EventHandler VideoReady;
        public event PlaybackTimeChangedEventHandler PlaybackTimeChanged;
        
        /// <summary>
        /// Fires when play is paused.
        /// </summary>
        public event EventHandler PauseVideo;
        /// <summary>
        /// Fires when play is continued.
        /// </summary>
        public event EventHandler ResumeVideo;

        #endregion

        #region Dependency Properties

        # region EventNumber

        /// <summary>
        /// Segment counter text, formatted by SetEventNumber from a resource format with a
        /// one-based index and the total.
        /// </summary>
        public static readonly DependencyProperty EventNumberProperty =
            DependencyProperty.Register("EventNumber", typeof(String), typeof(VideoSummaryPlaybackControl), new UIPropertyMetadata());

        public String EventNumber
        {
            get { return (String)GetValue(EventNumberProperty); }
            set { SetValue(EventNumberProperty, value); }
        }

        #endregion

        #region EventsTimeInfo

        /// <summary>
        /// Current and total summary time as "minutes:seconds / minutes:seconds", set by
        /// SetCurrentEventTime.
        /// </summary>
        public static readonly DependencyProperty EventsTimeInfoProperty =
            DependencyProperty.Register("EventsTimeInfo", typeof (String), typeof (VideoSummaryPlaybackControl),
                                        new UIPropertyMetadata());

        public String EventsTimeInfo
        {
            get { return (String) GetValue(EventsTimeInfoProperty); }
            set { SetValue(EventsTimeInfoProperty, value); }
        }

        #endregion

        #endregion

        private log4net.ILog s_log = log4net.LogManager.GetLogger(typeof(VideoSummaryPlaybackControl));
        #region Public Properties

        /// <summary>
        /// Throws before Init, because VideoSummaryManager_ is still null then.
        /// </summary>
        public List<TimeSpan> ObjectAppearenceOffsets
        {
            get
            {
                return VideoSummaryManager_.VideoSummaryData.ObjectOffsets;
            }
        }

        /// <summary>
        /// These four values are only read by Init, which passes them to MergeEvents, so they must
        /// be set before Init.
        /// </summary>
        public uint PlaybackOffsetFromStart { get; set; }
        public uint PlaybackOffsetFromEnd { get; set; }
        public uint MaxVehiclePlaybackTime { get; set; }
        public bool LimitVideoPlaybackTime { get; set; }

        /// <summary>
        /// Chooses between the file path and the VMS path in every playback method.
        /// </summary>
        public WPFUtils.VideoPluginsType CurrentPluginType { get; set; }
        public FilePluginManager FilePluginMngr { get; set; }
        public VideoPluginManager VideoPluginMngr { get; set; }
        public PlaybackManager PlaybackManagerControl { get; set; }

        /// <summary>
        /// Absolute time of the current frame; read and rewritten by both RunVideoSummary methods.
        /// </summary>
        public DateTime PlayBackTime { get; set; }
        /// <summary>
        /// Passed to MergeEvents and, when true, suppresses the transition effect on gaps.
        /// </summary>
        public bool VideoSummaryPlaybackNoGaps { get; set; }
        public bool FirstTimeVideoSummary { get; set; }

        public ObjectMetaData Metadata { get; set;}

        public bool PauseOnPlaybackStart { get; set; }

        /// <summary>
        /// Total summary length in milliseconds, the slider's maximum.
        /// </summary>
        public double EndSliderValue
        {
            get
            {
                return VideoSummaryManager_.VideoSummaryData.TotalPlaybackTime.TotalMilliseconds;
            }
        }

        public List<PlaybackEventInfo> SliderEvents
        {
            get
            {
                return VideoSummaryManager_.OriginalEventsList;
            }
        }

        public DateTime StartTime
        {
            get;
            set;
        }

        public DateTime EndTime
        {
            get;
            set;
        }
        
        public uint TimeToPause { get; set; }
        public double PlaybackTimerInterval { get; set; }
        #endregion

        public MergedVideoSummarySegment VideoSummaryData
        {
            get
            {
                return VideoSummaryManager_.VideoSummaryData;
            }
        }


        public VideoSummaryPlaybackControl()
        {
            InitializeComponent();
            EnableSummaryBack = false;
        }

        // Merges events and runs the procedure
        public void Init(List<ObjectMetaData> mdList)
        {
            // A fresh manager on each call, so a second Init replaces the previous summary
            // entirely.
            VideoSummaryManager_ = new VideoSummaryManager();

            EnableSummaryBack = false;
            MetadataList_ = mdList;

            VideoSummaryManager_.MergeEvents(mdList, PlaybackOffsetFromStart, PlaybackOffsetFromEnd, MaxVehiclePlaybackTime, LimitVideoPlaybackTime, CurrentPluginType, FilePluginMngr, VideoSummaryPlaybackNoGaps);
            VideoSummaryAllEventsTime = new TimeSpan();
            
            foreach (PlaybackEventInfo evInfo in VideoSummaryManager_.MergedEventsList)
                VideoSummaryAllEventsTime += evInfo.EventDuration;

            SetCurrentEventTime();
            // Starts the counter at the first object; with 3 objects, Back is disabled, Next is
            // enabled and the index shown is 1.
            SetEventNumber(0, VideoSummaryManager_.VideoSummaryData.ObjectOffsets.Count);
            
            AfterInit = true;
        }

        /// <summary>
        /// Example: eventNumber 2 with total 3 leaves Back enabled, disables Next, and formats
        /// index 3 of 3.
        /// </summary>
        private void SetEventNumber(int eventNumber, int total)
        {
            if (eventNumber == 0) EnableSummaryBack = false; else EnableSummaryBack = true;
            if (eventNumber == total - 1) EnableSummaryNext = false; else EnableSummaryNext = true;

            EventNumber = String.Format(RalleBex.VideoViewer.Properties.Resources.STR_SEG_OF, eventNumber + 1, total);
        }

        public void SynchronizeTimes(DateTime playBackTime)
        {
            // While a seek is pending, the caller's clock is ignored so the target time survives
            // until it is applied.
            if (!IsNewOffsetSet_)
                PlayBackTime = playBackTime;

            if (CurrentPluginType == VideoPluginsType.File)
            {
                RunVideoSummaryForFilePlugin();
            }
            else
            {
                RunVideoSummaryForVMSPlugin();
            }
        }

        /// <summary>
        /// Returns without doing anything until the playback manager has video.
        /// </summary>
        private void RunVideoSummaryForFilePlugin()
        {
            if (!PlaybackManagerControl.HasVideo)
                return;

            // Runs on every tick, so effects started at a gap end only after EFFECT_TIME calls.
            StopEffects();
            VideoSummaryPositionData offsets = VideoSummaryManager_.VideoSummaryData.GetPositionDataByTime(PlayBackTime);
            TimeSpan? fileOffset = offsets.SegmentStartFileOffset;
            bool startingNewSegment = true;
            // First run after Init: seek to the start of the segment containing PlayBackTime.
            if (AfterInit && fileOffset.HasValue)
                {
                    PlaybackManagerControl.MediaPosition = fileOffset.Value;
                    AfterInit = false;
                }
            else if (!fileOffset.HasValue)
            {
                if (!VideoSummaryPlaybackNoGaps)
                    StartEffects();

                fileOffset = VideoSummaryManager_.VideoSummaryData.GetNextSegmentStartFileOffset(PlayBackTime); 
                startingNewSegment = false;
                AfterInit = false;
                    
                PlaybackManagerControl.MediaPosition = fileOffset.Value;
                PlayBackTime = VideoSummaryManager_.VideoSummaryData.GetTimeByFileOffset(fileOffset.Value);
            }
            else if (IsNewOffsetSet_)
            {
                IsNewOffsetSet_ = false;
                startingNewSegment = false;

                fileOffset = offsets.FilePlaybackOffset;
                PlaybackManagerControl.MediaPosition = fileOffset.Value;
            }

            // Wraps around when the media has reached its end or the time is before the summary
            // start, by seeking to the first segment's start.
            if (PlaybackManagerControl.MediaPosition >= PlaybackManagerControl.MediaDuration ||
                PlayBackTime < StartTime)
                PlaybackManagerControl.MediaPosition = VideoSummaryManager_.VideoSummaryData.GetSegmentStartFileOffset(StartTime).Value;
                
            // In the normal path fileOffset is the segment's start offset, so delta is how far the
            // media has played into the segment; for example, a start at 30 s and a media position
            // of 42 s give 12 s.
            TimeSpan delta = PlaybackManagerControl.MediaPosition - fileOffset.Value;

            int segmentNumber;
            // Rebuilds the absolute time from the media position, giving the segment's StartTime
            // plus 12 s in that example; after a gap jump or a seek this is skipped, because
            // PlayBackTime is already exact.
            if (startingNewSegment)
                {
                     segmentNumber = VideoSummaryManager_.VideoSummaryData.GetSegmentNumber(PlayBackTime);
                     PlayBackTime = VideoSummaryManager_.VideoSummaryData.Segments[segmentNumber].StartTime + delta;
                }
            TimeSpan? tmp = offsets.PlaybackOffset;

            // Uses the offsets looked up at entry; with no summary offset, the text, counter and
            // event are left untouched.
            if (tmp.HasValue)
                CurrentEventTime_ = offsets.PlaybackOffset.Value;
            else
                return;

            SetCurrentEventTime();

            int eventNumber = VideoSummaryManager_.VideoSummaryData.GetObjectNumber(CurrentEventTime_);
            SetEventNumber(eventNumber, VideoSummaryManager_.VideoSummaryData.ObjectOffsets.Count);

            double ms = CurrentEventTime_.TotalMilliseconds;

            if (PlaybackTimeChanged != null)
                PlaybackTimeChanged(this, new PlaybackTimeChangedEventArgs{ TimeMS = ms});
        }

        /// <summary>
        /// The VMS path follows PlayBackTime directly and only restarts plugin playback on a
        /// pending seek or when the time is outside every segment.
        /// </summary>
        private void RunVideoSummaryForVMSPlugin()
        {
            TimeSpan? offset = VideoSummaryManager_.VideoSummaryData.GetPlaybackOffset(PlayBackTime);

            if (offset.HasValue)
                CurrentEventTime_ = offset.Value;
            
            // Wraps near the end: with EndTime at 12:00:00.000, a PlayBackTime of 11:59:59.850
            // plus 200 ms passes it, so playback returns to StartTime.
            if (PlayBackTime.AddMilliseconds(200) > EndTime)
                PlayBackTime = StartTime;

            if (IsNewOffsetSet_ || !offset.HasValue)
            {
                IsNewOffsetSet_ = false;

                // Outside any segment: snap to the start of the segment that GetSegmentNumber
                // returns for this time, and take its summary offset.
                if (!offset.HasValue)
                {
                    int segmentNumber = VideoSummaryManager_.VideoSummaryData.GetSegmentNumber(PlayBackTime);
                    DateTime segmentStart = VideoSummaryManager_.VideoSummaryData.Segments[segmentNumber].StartTime;

                    offset = VideoSummaryManager_.VideoSummaryData.GetPlaybackOffset(segmentStart);
                    CurrentEventTime_ = offset.Value;
                    PlayBackTime = VideoSummaryManager_.VideoSummaryData.Segments[segmentNumber].StartTime;
                }
                VideoPluginMngr.RunPlayback(StartTime, EndTime, PlayBackTime, true);
            }

            SetCurrentEventTime();
            int eventNumber = VideoSummaryManager_.VideoSummaryData.GetObjectNumber(CurrentEventTime_);
            SetEventNumber(eventNumber, VideoSummaryManager_.VideoSummaryData.ObjectOffsets.Count);
            
            if (PlaybackTimeChanged != null)
                PlaybackTimeChanged(this, new PlaybackTimeChangedEventArgs { TimeMS = CurrentEventTime_.TotalMilliseconds });
        }

        /// <summary>
        /// File plugin only: pauses the listeners, swaps the media source, then resumes them; the
        /// same path in different letter case is not reloaded.
        /// </summary>
        private void LoadNewFile(string fileName)
        {
            if (CurrentPluginType == VideoPluginsType.File && LastLoadedFileName_.ToLower() != fileName.ToLower())
            {
                if (PauseVideo != null)
                    PauseVideo(this, new EventArgs());

                LastLoadedFileName_ = fileName;
                PlaybackManagerControl.MediaSource = new Uri(LastLoadedFileName_);

                if (ResumeVideo != null)
                    ResumeVideo(this, new EventArgs());
            }
        }
        
        private void StartEffects()
        {
            PlaybackManagerControl.RunEffect();
        }

        /// <summary>
        /// Stops effects only on every EFFECT_TIME-th call and then raises ResumeVideo.
        /// </summary>
        private void StopEffects()
        {
            EffectTimeCount_++;

            if (EffectTimeCount_ >= EFFECT_TIME)
            {
                EffectTimeCount_ = 0;
                PlaybackManagerControl.StopEffects();

                if (ResumeVideo != null)
                    ResumeVideo(this, new EventArgs());
            }
        }

        /// <summary>
        /// Minutes come from the floored total minutes, so long spans do not wrap at an hour; 1 h
        /// 15 min 3 s shows as 75:03.
        /// </summary>
        private void SetCurrentEventTime()
        {
            TimeSpan totalPlaybackTime = VideoSummaryManager_.VideoSummaryData.TotalPlaybackTime;
            EventsTimeInfo = String.Format("{0:00}:{1:D2} / {2:00}:{3:D2}",
                                         (int) Math.Floor(CurrentEventTime_.TotalMinutes),
                                         CurrentEventTime_.Seconds,
                                         (int)Math.Floor(totalPlaybackTime.TotalMinutes),
                                         totalPlaybackTime.Seconds);
        }

        /// <summary>
        /// Returns null before Init; otherwise returns one entry per merged event, with
        /// ExportStartTime and ExportEndTime set from that event's playback bounds.
        /// </summary>
        public ObjectMetaData[] GetMergedObjectData()
        {
            if (VideoSummaryManager_ != null)
            {
                ObjectMetaData[] mergedObjectData = new ObjectMetaData[VideoSummaryManager_.MergedEventsList.Count];

                for (int i = 0; i < VideoSummaryManager_.MergedEventsList.Count; ++i)
                {
                    mergedObjectData[i] = VideoSummaryManager_.MergedEventsList[i].EventMetaData;

                    mergedObjectData[i].ExportStartTime = VideoSummaryManager_.MergedEventsList[i].StartPlaybackTime;
                    mergedObjectData[i].ExportEndTime = VideoSummaryManager_.MergedEventsList[i].EndPlaybackTime;
                }

                return mergedObjectData;
            }

            return null;
        }

        public void DrawOverlays(double width, double height)
        {
            // Draws overlays from the metadata list given to Init, not from the merged events.
            PlaybackManagerControl.DrawOverlay(MetadataList_, width, height);
        }

        public void StartPlayback()
        {
            // Locks on the control so that concurrent starts do not interleave their state resets
            // and plugin subscriptions.
            lock (this)
            {
                IsNewOffsetSet_ = false;
                StopEffects();
                
                CurrentEventTime_ = new TimeSpan(0);
                
                StartTime = VideoSummaryManager_.VideoSummaryData.StartTime;
                EndTime = VideoSummaryManager_.VideoSummaryData.EndTime;

                // The first metadata entry supplies the sensor and file for the whole summary; an
                // empty list throws here.
                ObjectMetaData mdStart = VideoSummaryManager_.VideoSummaryData.MetadataList[0];
                bool isFilePlugin = !mdStart.Sensor.SourceStreamInfo.StartsWith("file:///");

                if (CurrentPluginType == VideoPluginsType.File)
                {
                    PlaybackManagerControl.EnableVirtualPTZ = false;

                    if (isFilePlugin)
                    {
                        FilePluginMngr.VideoReady += FilePluginMngr_VideoReady;
                        FilePluginMngr.StartPlayback(mdStart.FileName, mdStart.Sensor.AMPPort, StartTime, EndTime);
                    }
                }
                else
                {
                    // Stops and unsubscribes first, so restarting does not attach the frame
                    // handler twice.
                    VideoPluginMngr.StopPlayback();
                    VideoPluginMngr.VideoFrameReady -= VideoPluginMngr_VideoFrameReady;

                    // Plugin start is queued on the dispatcher and requests one extra second past
                    // EndTime.
                    Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                        new Action(() =>
                            {
                                VideoPluginMngr.StartPlayback(
                                    mdStart.Sensor.SourceStreamInfo,
                                    StartTime,
                                    EndTime.AddMilliseconds(1000),
                                    mdStart.Sensor.VmsId,
                                    true);
                            }));
                    
                    VideoPluginMngr.VideoFrameReady += VideoPluginMngr_VideoFrameReady;
                }

                SetCurrentEventTime();
                PlaybackManagerControl.PlaybackVisualMode = PlaybackVisualMode.PlaybackVideoMode;

                // Local file: the offset is the milliseconds from the sensor's offline search
                // start to StartTime, for example 90000 for 90 s, and the ready handler is called
                // directly.
                if (CurrentPluginType == VideoPluginsType.File && !isFilePlugin)
                {
                    uint offset = (uint)(StartTime - mdStart.Sensor.OfflineSearchStartTime).TotalMilliseconds;
                    var args = new VideoReadyEventArgs(new Uri(mdStart.Sensor.SourceStreamInfo).LocalPath, StartTime, EndTime, offset, new Size());
                    FilePluginMngr_VideoReady(this, args);
                }
            }
        }

        private void VideoPluginMngr_VideoFrameReady(object sender, BaseVideoPlugin.EventImageDataEventArgs args)
        {
            if (VideoReady != null)
                VideoReady(this, args);
        }

        private void FilePluginMngr_VideoReady(object sender, VideoReadyEventArgs args)
        {
            // Ignores reports with no file or with a file that does not exist on disk.
            if (args.VideoFile == null)
                return;
            if (!File.Exists(args.VideoFile))
                return;

            Metadata = MetadataList_[0];
            // Points every metadata entry at the delivered file.
            foreach (var md in MetadataList_)
                md.FileName = args.VideoFile;

                        
            TimeToPlay_ = new TimeSpan(EndTime.Ticks - StartTime.Ticks);

            if (VideoReady != null)
                VideoReady(this, args);
        }

        /// <summary>
        /// Counts toward stopping effects and detaches the file-plugin ready handler that
        /// StartPlayback attached.
        /// </summary>
        public void StopPlayback()
        {
            StopEffects();

            if (CurrentPluginType == VideoPluginsType.File)
                FilePluginMngr.VideoReady -= FilePluginMngr_VideoReady;
        }

        /// <summary>
        /// Converts a slider position on the summary timeline to absolute time, marks a pending
        /// seek and applies it at once.
        /// </summary>
        public void SetSliderEventValue(TimeSpan ticks)
        {
            PlayBackTime = VideoSummaryManager_.VideoSummaryData.GetAbsoluteTimeByOffset(ticks);
            IsNewOffsetSet_ = true;

            if (CurrentPluginType == VideoPluginsType.File)
            {
                RunVideoSummaryForFilePlugin();
            }
            else
            {
                RunVideoSummaryForVMSPlugin();
            }
        }
        
        public void GoToPreviousObject()
        {
            SwitchObject(false);
        }

        public void GoToNextObject()
        {
            SwitchObject(true);
        }

        /// <summary>
        /// Moves one object forward or back from the object at CurrentEventTime_. Nothing here
        /// checks the range; SetEventNumber clears EnableSummaryBack and EnableSummaryNext at the
        /// ends.
        /// </summary>
        private void SwitchObject(bool forward)
        {
            int eventNumber = VideoSummaryManager_.VideoSummaryData.GetObjectNumber(CurrentEventTime_);

            if (forward)
            {
                PlayBackTime = VideoSummaryManager_.VideoSummaryData.GetObjectTime(eventNumber + 1);
            }
            else
            {
                PlayBackTime = VideoSummaryManager_.VideoSummaryData.GetObjectTime(eventNumber - 1);
            }

            // Makes the run below seek to the chosen object rather than follow the media position.
            IsNewOffsetSet_ = true;

            if (CurrentPluginType == VideoPluginsType.File)
            {
                RunVideoSummaryForFilePlugin();
            }
            else
            {
                RunVideoSummaryForVMSPlugin();
            }
        }
    }
}
