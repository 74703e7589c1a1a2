/*
 * Plays one clip, either a single event's video from a file plugin or a VMS plugin, or a video
 * summary that chains several events, together with its timeline slider, event markers, extend and
 * shorten buttons and size animations. StartPlayback or StartVideoSummary works out the
 * StartTime_/EndTime_ window, subscribes to plugin callbacks and, when FlexibleSize is set, starts
 * a grow animation. The ready handlers wait for that animation to finish, switch to the
 * dispatcher, pass media settings or frames to PlaybackManagerControl, set up the slider and start
 * a 100 ms timer. Each tick calls SynchronizeTimes, which moves the slider, the time text and the
 * overlays and carries out delayed pauses. StopPlayback unsubscribes from the plugins and shrinks
 * the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Input;
using System.IO;
using BaseVideoPlugin;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Threading;
using FileVideoPlugin;
using VideoPluginFactory;
using System.Windows.Resources;
using System.Collections.ObjectModel;
using RalleBex.Data;
using System.Globalization;
using WPFUtils;
using WSManager.ViGateway;
using Point = System.Windows.Point;

namespace RalleBex.VideoViewer
{
    public partial class PlaybackControl : UserControl
    {
        /// <summary>
        /// Shared by every instance; the handlers below log through it instead of rethrowing, so
        /// most playback failures show up only in the log.
        /// </summary>
        private static log4net.ILog s_log = log4net.LogManager.GetLogger(typeof(PlaybackControl));   
              
        #region Public Event Handlers

        /// <summary>
        /// Raised by the ready handlers with whether the source image is larger than the current
        /// PlayBackWidth x PlayBackHeight area. The host uses this to decide whether to offer a
        /// full-resolution view.
        /// </summary>
        public delegate void SetFullResolutionStateEventHandler(object sender, FullResolutionStateEventArgs args);
        public event SetFullResolutionStateEventHandler SetFullResolutionState;

        /// <summary>
        /// Raised when a source image resolution becomes known: for summaries on every file-plugin
        /// ready call, and for single clips only once, while IsOpenedVideoWithoutResolution is
        /// still set.
        /// </summary>
        public delegate void UpdatePlaybackSizeEventHandler(object sender, UpdatePlaybackSizeEventArgs args);
        public event UpdatePlaybackSizeEventHandler UpdatePlaybackSize;

        /// <summary>
        /// Raised from PlaybackManagerControl_MouseDoubleClick with plain EventArgs.
        /// </summary>
        public event EventHandler DblClickVideo;

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns a list only after StartVideoSummary has created the summary control; for
        /// single-clip playback, and before any summary has started, the result is null.
        /// </summary>
        public List<VideoSummarySegment> VideoSummarySegments
        {
            get
            {
                if (VideoControl is VideoSummaryPlaybackControl)
                {
                    return ((VideoSummaryPlaybackControl) VideoControl).VideoSummaryData.Segments;
                }
                return null;
            }
        }

        /// <summary>
        /// Falls back to a zero TimeSpan when no summary control exists, so callers cannot tell an
        /// empty summary from no summary.
        /// </summary>
        public TimeSpan SegmentTotalPlaybackTime
        {
            get
            {
                if (VideoControl is VideoSummaryPlaybackControl)
                {
                    return ((VideoSummaryPlaybackControl) VideoControl).VideoSummaryData.TotalPlaybackTime;
                }
                return new TimeSpan();
            }
        }

        /// <summary>
        /// Returns -1 outside summary mode; otherwise the summary data maps the wall-clock time to
        /// a segment number.
        /// </summary>
        public int GetSegmentIndex(DateTime time)
        {
            if (VideoControl is VideoSummaryPlaybackControl)
            {
                return ((VideoSummaryPlaybackControl) VideoControl).VideoSummaryData.GetSegmentNumber(time);
            }
            return -1;
        }

        /// <summary>
        /// Goes through the LastPosition setter, which also pushes the value to
        /// PlaybackManagerControl. SynchronizeTimes later jumps back to that stored position when
        /// PlayBackTime drops below StartTime_.
        /// </summary>
        public void SaveLastMediaPosition()
        {
            LastPosition = PlaybackVideoControl.MediaPosition;
        }

        #endregion

        #region Private Members

        /// <summary>
        /// These two managers are set through VMSPluginMngr and FilePluginMngr. Each of those
        /// setters also changes CurrentPluginType, so whichever was assigned last decides which
        /// branch every playback method takes.
        /// </summary>
        private VideoPluginFactory.VideoPluginManager VideoPluginMngr_;
        private VideoPluginFactory.FilePluginManager FilePluginMngr_;

        /// <summary>
        /// Created lazily by StartVideoSummary and never replaced. The only type ever assigned is
        /// VideoSummaryPlaybackControl, which is what the unchecked casts in the summary branches
        /// rely on.
        /// </summary>
        private IVideoControl VideoControl;
        
        /// <summary>
        /// Name of the file most recently handed to the media player. LoadFileName compares it
        /// case-insensitively, so it must never be null.
        /// </summary>
        private string LastLoadedFileName_ = String.Empty;

        /// <summary>
        /// Size of the collapsed panel in device-independent pixels; every scale factor in
        /// PlaybackIncreaseSizes multiplies these two values.
        /// </summary>
        private static readonly float NORMAL_WIDTH = 180;
        private static readonly float NORMAL_HEIGHT = 135;

        public double PanelHeight = 65;

        // System Options
        private bool ShowBoundingBoxes_ = false;
        /// <summary>
        /// DrawRuleBoxes_ starts true, is set back to true by StopPlayback and is cleared by
        /// StartPlaybackVideoSummary. Virtual PTZ cropping needs it to be true; DrawOverlays skips
        /// the single-clip overlay only when both it and virtual PTZ are on.
        /// </summary>
        private bool DrawRuleBoxes_ = true;
        /// <summary>
        /// When set, playback opens on its first frames and then pauses. FirstTimePlaying_ marks
        /// the window in which that pause is still pending.
        /// </summary>
        private bool PauseOnPlaybackStart_ = false;

        /// <summary>
        /// True from each start until the first automatic pause or the first press of play or
        /// pause. While it is true and PauseOnPlaybackStart is set, seeks skip their rewind and the
        /// code does not force a resume.
        /// </summary>
        private bool FirstTimePlaying_ = true;
        /// <summary>
        /// Position inside the media file that corresponds to StartTime_, so media position =
        /// MovieOffset_ + slider milliseconds. For example, an offset of 45 s and a slider value of
        /// 10000 give a media position of 55 s.
        /// </summary>
        private System.TimeSpan MovieOffset_;
        /// <summary>
        /// Always EndTime_ - StartTime_. It is recomputed after each change of the window and
        /// bounds looping in SynchronizeTimes.
        /// </summary>
        private System.TimeSpan TimeToPlay_;
        /// <summary>
        /// The current clip window in wall-clock time. ExtendVideo moves either edge in 60 s steps.
        /// </summary>
        private System.DateTime StartTime_;
        private System.DateTime EndTime_;
        /// <summary>
        /// The window as StartPlayback first computed it. EnableDisableArrows measures how far the
        /// user has extended or shortened the clip from here.
        /// </summary>
        private System.DateTime OriginalStartTime_;
        private System.DateTime OriginalEndTime_;

        /// <summary>
        /// Runs on the UI thread, so its Tick handler may touch controls directly. Its interval
        /// also sets the 800 ms rewind in RunVideoFromPosition and is handed to the summary
        /// control.
        /// </summary>
        private DispatcherTimer TimerVideo_;
        /// <summary>
        /// IsPaused_ means a pause is pending rather than done. Ticks raise TimeToPauseCount until
        /// it exceeds TIME_TO_PAUSE, so frames keep arriving for about a second before PauseVideo
        /// runs.
        /// </summary>
        private bool Playing_ = false;
        private bool IsPaused_ = false;
        private int TimeToPauseCount = 0;

        /// <summary>
        /// IsVideoSummary_ selects the summary branch throughout. EventSliderValue_ is a base added
        /// to the elapsed time when SynchronizeTimes positions the slider, and it is reset to 0
        /// whenever it is set.
        /// </summary>
        private bool IsVideoSummary_ = false;
        private double EventSliderValue_ = 0;

        /// <summary>
        /// Makes the ready handlers call InitSlider only on the first ready event after each start;
        /// StartPlayback and StartPlaybackVideoSummary clear it again.
        /// </summary>
        private bool Initialization_ = false;
        /// <summary>
        /// Set by Animation_Completed when the grow animation ends. Both ready handlers block until
        /// it is true, and SetEventPosition adds no marker before then, whenever FlexibleSize is
        /// set.
        /// </summary>
        private bool AnimationCompleted_ = false;
        /// <summary>
        /// Together with FlexibleSize this enables the grow animation at start and the shrink
        /// animation at stop. The constructor turns it on.
        /// </summary>
        private bool ChangePlaybackSize_ = false;

        /// <summary>
        /// Makes the summary's pause-on-start happen once per StartPlaybackVideoSummary, even
        /// though VideoControl_VideoReady fires for every object.
        /// </summary>
        private bool FirstTimeVideoSummary_ = true;

        /// <summary>
        /// Mirrors whether playback is meant to run. The IsPlayMode setter also drives the play
        /// button, while ResumeVideo and PauseVideo change only this field.
        /// </summary>
        private bool PlayMode_ = false;

        /// <summary>
        /// In the VMS paths, the first frame after a full-resolution restart takes a special branch
        /// that pauses if required and then clears this flag and virtual PTZ.
        /// </summary>
        private bool IsFullResolution_ = false;
        private bool EnableVirtualPTZ_ = false;
        
        private RalleBex.Data.CropVideoManager CropVideoManager_ = null;

        private TimeSpan LastPosition_ = new TimeSpan();

        /// <summary>
        /// SynchronizeTimes does nothing until a ready handler sets this flag. StartPlayback and
        /// StartVideoSummary clear it so each start waits for fresh media.
        /// </summary>
        private bool IsVideoOpened_ = false;

        /// <summary>
        /// Serialises the body of StartPlaybackVideoSummary.
        /// </summary>
        private object LockPlaybackObject = new object();

        #endregion

        #region Playback Size Definitions

        /// <summary>
        /// Width and height multipliers of NORMAL_WIDTH and NORMAL_HEIGHT for each layout. For
        /// example, ThreeByFour gives 180*4.45 = 801 by 135*3.5 = 472.5, which the uint casts
        /// elsewhere truncate to 472. Looking up a PlaybackVideoSize that is not listed throws
        /// KeyNotFoundException.
        /// </summary>
        private static Dictionary<PlaybackVideoSize, Pair> PlaybackIncreaseSizes = new Dictionary<PlaybackVideoSize, Pair>{ 
            { PlaybackVideoSize.TwoByTwo, new Pair(2.15f, 2.15f) },                           
            { PlaybackVideoSize.TwoByThree, new Pair(2.84f, 2.23f) },    
            { PlaybackVideoSize.ThreeByThree, new Pair(3.3f, 3.3f) },       
            { PlaybackVideoSize.ThreeByFour, new Pair(4.45f, 3.50f) },       
            { PlaybackVideoSize.NormalSingleSensor, new Pair(2.9f, 2.9f) },      
            { PlaybackVideoSize.NormalMultipleSensors, new Pair(2.38f, 2.38f) },    
            { PlaybackVideoSize.NormalVideoSummary, new Pair(3.20f, 3.20f) },         
            { PlaybackVideoSize.WideSingleSensor, new Pair(2.68f, 2.1f) },
            { PlaybackVideoSize.WideMultipleSensors, new Pair(2.27f, 1.85f) },
            { PlaybackVideoSize.WideVideoSummary, new Pair(3.59f, 2.92f) },
            { PlaybackVideoSize.ReducedNormalSingleSensor, new Pair(2.8f, 2.8f)},
            { PlaybackVideoSize.ReducedNormalMultipleSensor, new Pair(2.3f, 2.3f)},
            { PlaybackVideoSize.ReducedNormalVideoSummary, new Pair(2.9f, 2.9f)},
            { PlaybackVideoSize.ReducedHeatMapSingleSensor, new Pair(2.8f, 2.8f) },
            { PlaybackVideoSize.ReducedHeatMapMultipleSensor, new Pair(2.3f, 2.3f)}
};

        /// <summary>
        /// Used in place of the table entry when StartPlayback grows the panel while
        /// IsFullResolution is set.
        /// </summary>
        public float WidthIncreaseScale
        {
            get;
            set;
        }

        public float HeightIncreaseScale
        {
            get;
            set;
        }

        /// <summary>
        /// Key into PlaybackIncreaseSizes for StartPlayback, SetPlaybackControlSize and
        /// ChangeVideoSize.
        /// </summary>
        public PlaybackVideoSize PlaybackSize
        {
            get;
            set;
        }

        public bool ChangePlaybackSize
        {
            get
            {
                return ChangePlaybackSize_;
            }
            set
            {
                ChangePlaybackSize_ = value;
            }
        }

        /// <summary>
        /// When set, the first handler that learns the real image size raises UpdatePlaybackSize
        /// once and then clears the flag.
        /// </summary>
        public bool IsOpenedVideoWithoutResolution
        {
            get;
            set;
        }

        /// <summary>
        /// Pixel x positions of event markers along the slider. It is cleared on stop, on extend
        /// and on size change, and refilled only while it is empty, which keeps markers from being
        /// added twice.
        /// </summary>
        public ObservableCollection<double> EventPositionList
        { 
            get; 
            set; 
        }

        /// <summary>
        /// The setter forwards the value to PlaybackManagerControl when one exists, so both always
        /// hold the same resume position.
        /// </summary>
        public TimeSpan LastPosition
        {
            get
            {
                return LastPosition_;
            }
            set
            {
                LastPosition_ = value;
                if (PlaybackManagerControl != null)
                {
                    PlaybackManagerControl.LastPosition = LastPosition_;
                }
            }
        }

        public RalleBex.Data.CropVideoManager Crop_VideoManager
        {
            get
            {
                return CropVideoManager_;
            }
            set
            {
                CropVideoManager_ = value;
                if (PlaybackManagerControl != null)
                {
                    PlaybackManagerControl.Crop_VideoManager = CropVideoManager_;
                }
            }
        }

        public bool EnableVirtualPTZ
        {
            get
            {
                return EnableVirtualPTZ_;
            }
            set
            {
                EnableVirtualPTZ_ = value;
                if (PlaybackManagerControl != null)
                {
                    PlaybackManagerControl.EnableVirtualPTZ = EnableVirtualPTZ_;
                }
            }
        }

        public bool IsFullResolution
        {
            get
            {
                return IsFullResolution_;
            }
            set
            { 
                IsFullResolution_ = value;
            }
        }

        public bool FirstTimePlaying
        {
            get
            {
                return FirstTimePlaying_;
            }
            set
            {
                FirstTimePlaying_ = value;
            }
        }

        /// <summary>
        /// One assignment sets both the field and the play button's IsPlaying, and the manager is
        /// updated as well. Setting it false does not pause playback by itself; a paused state
        /// comes from PauseVideo or from IsPaused_.
        /// </summary>
        public bool IsPlayMode
        {
            get
            {
                return PlayMode_;
            }
            set
            {
                PlayMode_ = PlaybackButtonsControl_.IsPlaying = value;
                if (PlaybackManagerControl != null)
                {
                    PlaybackManagerControl.IsPlayMode = PlayMode_;
                }
            }
        }

        public bool Initialization
        {
            get
            {
                return Initialization_;
            }
            set
            {
                Initialization_ = value;
            }
        }
       
        public TimeSpan MovieOffset
        {
            get
            {
                return MovieOffset_;
            }
            set
            {
                MovieOffset_ = value;
            }
        }
 
        public VideoPluginsType CurrentPluginType
        {
            get;
            set;
        }

        public bool Playing
        {
            get
            {
                return Playing_;
            }
            set
            {
                Playing_ = value;
            }
        }

        /// <summary>
        /// Another name for the PlaybackManagerControl field, which every method calls directly;
        /// replacing it redirects all playback calls to the new manager.
        /// </summary>
        public PlaybackManager PlaybackVideoControl
        {
            get
            {
                return PlaybackManagerControl;
            }
            set
            {
                PlaybackManagerControl = value;
                
            }
        }

        /// <summary>
        /// The cast to long drops fractional milliseconds from the slider value.
        /// </summary>
        public long SliderValue
        {
            get
            {               
                return (long)Slider_Timeline.Value;
            }
            set
            {
                Slider_Timeline.Value = value;
            }
        }

        /// <summary>
        /// Assigning a manager also switches CurrentPluginType to VMS, which affects every branch
        /// that tests the plugin type.
        /// </summary>
        public VideoPluginManager VMSPluginMngr
        {
            get
            {
                return VideoPluginMngr_;
            }
            set
            {
                CurrentPluginType = VideoPluginsType.VMS;
                VideoPluginMngr_ = value;
            }
        }

        /// <summary>
        /// Assigning a manager also switches CurrentPluginType to FILE.
        /// </summary>
        public FilePluginManager FilePluginMngr
        {
            get
            {
                return FilePluginMngr_;
            }
            set
            {
                CurrentPluginType = VideoPluginsType.FILE;
                FilePluginMngr_ = value;
            }
        }

        /// <summary>
        /// The value is kept locally and copied to the manager now, and again when file media is
        /// opened.
        /// </summary>
        public bool ShowBoundingBox
        {
            get
            {
                return ShowBoundingBoxes_;
            }
            set
            {
                ShowBoundingBoxes_ = value;
                if (PlaybackManagerControl != null)
                {
                    PlaybackManagerControl.ShowBoundingBoxes = value;
                }
            }
        }

        public bool DrawRuleBoxes
        {
            get
            {
                return DrawRuleBoxes_;
            }
            set
            {
                DrawRuleBoxes_ = value;
                if (PlaybackManagerControl != null)
                {
                    PlaybackManagerControl.DrawRuleBoxes = value;
                }
            }
        }

        /// <summary>
        /// Copied into the summary control by each StartVideoSummary call; changing them during a
        /// running summary has no effect until the next start.
        /// </summary>
        public uint VideoSummaryPlaybackOffsetFromStart { get; set; }

        public uint VideoSummaryPlaybackOffsetFromEnd { get; set; }

        /// <summary>
        /// Given in seconds (StartPlayback converts it with TimeSpan.FromSeconds) and applied only
        /// when LimitVideoPlaybackTime is true.
        /// </summary>
        public uint MaxVehiclePlaybackTime { get; set; }

        public bool LimitVideoPlaybackTime { get; set; }

        /// <summary>
        /// The setter also updates the manager, which StartPlayback and the file ready handler set
        /// again before playback begins.
        /// </summary>
        public bool PauseOnPlaybackStart
        {
            get
            {
                return PauseOnPlaybackStart_;
            }
            set
            {
                PauseOnPlaybackStart_ = value;
                if (PlaybackManagerControl != null)
                {
                    PlaybackManagerControl.PauseOnPlaybackStart = PauseOnPlaybackStart_;
                }
            }
        }

        /// <summary>
        /// If this flag is set, the playback time will be adjusted in such way 
        /// that there will be no gaps between segments. 
        /// </summary>
        public bool VideoSummaryPlaybackNoGaps { get; set; }

        #endregion

        #region Construction and Initialization

        /// <summary>
        /// Everything here prepares state only. The timer is created stopped and is started later
        /// by the ready handlers, by RunVideoFromPosition or by the summary buttons.
        /// </summary>
        public PlaybackControl()
        {            
            PlayBackTime = DateTime.Now;
            DrawRuleBoxes_ = true;
            ChangePlaybackSize_ = true;
            EventPositionList = new ObservableCollection<double>();

            InitializeComponent();
          
            TimerVideo_ = new DispatcherTimer();
            // With TIME_TO_PAUSE = 8, a pending pause counts up from 0 to 9 over nine ticks and
            // pauses on the tenth, which is about 1000 ms of extra playback.
            TimerVideo_.Interval = TimeSpan.FromMilliseconds(100);
            TimerVideo_.Tick += TimerVideo__Elapsed;
            EventSliderValue_ = 0;
            CurrentPluginType = VideoPluginsType.FILE;
            // Starts the tooltip text empty so a binding has a value before CalculateSliderTime
            // first runs.
            SliderTimeTooltip = String.Empty;  
        }

        /// <summary>
        /// Handles VideoReady from the summary control. In the FILE branch it opens the segment's
        /// file in the media player; in the VMS branch it shows each decoded frame. It must be
        /// raised off the UI thread, because it blocks while waiting for the grow animation.
        /// </summary>
        void VideoControl_VideoReady(object sender, EventArgs args)
        {
            // sanity
            if (args == null)
            {
                return;
            }

            // FlexibleSize is a dependency property, so it has to be read on the dispatcher
            // thread; Invoke blocks until that read is done.
            bool flex = false;
            Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(() =>
                {
                    flex = FlexibleSize;
                })); 
        
            // wait for effect completion.
            while (flex && !AnimationCompleted_)
                Thread.Sleep(50);

            // The rest of the work is queued asynchronously, so this handler returns before any
            // setting or frame has been applied.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
              new Action(() =>
                {
                    // Go back to playback video mode
                    PlaybackManagerControl.PlaybackVisualMode = PlaybackVisualMode.PlaybackMediaMode;

                    // The window comes from the summary control on every call. For example, a
                    // segment from 10:00:00 to 10:01:30 gives TimeToPlay_ = 90 s.
                    StartTime_ = VideoControl.StartTime;
                    EndTime_ = VideoControl.EndTime;
                    TimeToPlay_ = TimeSpan.FromTicks(EndTime_.Ticks - StartTime_.Ticks);

                    if (CurrentPluginType == VideoPluginsType.FILE)
                    {                        
                        // Only these two args types provide a file name; any other type keeps the
                        // previously loaded name.
                        if (args is FileVideoPlugin.VideoReadyEventArgs)
                        {
                             LastLoadedFileName_ = ((FileVideoPlugin.VideoReadyEventArgs)args).VideoFile;
                        }
                        else if (args is BaseVideoPlugin.EventImageDataEventArgs)
                        {
                            LastLoadedFileName_ = ((EventImageDataEventArgs)args).FileName;
                        }

                        PlaybackManagerControl.ShowBoundingBoxes = ShowBoundingBoxes_;
                        PlaybackManagerControl.IsFullResolution = IsFullResolution;
                        PlaybackManagerControl.PauseOnPlaybackStart = PauseOnPlaybackStart;

                        // Removing the handlers before SetPlaybackMediaSettings and adding them
                        // back afterwards keeps exactly one subscription per event across repeated
                        // ready calls. Events raised synchronously inside the settings call are
                        // not handled here.
                        PlaybackManagerControl.MediaOpened -= PlaybackMedia__MediaOpened;
                        PlaybackManagerControl.MediaResetEvent -= PlaybackManagerControl_MediaResetEvent;

                        PlaybackManagerControl.SetPlaybackMediaSettings(VideoControl.Metadata, StartTime_, MovieOffset_, LastLoadedFileName_);

                        PlaybackManagerControl.MediaOpened += PlaybackMedia__MediaOpened;
                        PlaybackManagerControl.MediaResetEvent += PlaybackManagerControl_MediaResetEvent;

                        // Summaries can change source resolution from one event to the next, so
                        // the host is told the new image size each time.
                        if (IsVideoSummary_ && UpdatePlaybackSize != null && VideoControl.Metadata != null)
                        {
                            UpdatePlaybackSize(this, new UpdatePlaybackSizeEventArgs(VideoControl.Metadata.ImageResolution));
                        }

                        // Full resolution is offered only when the source exceeds the panel and
                        // the metadata icon is not already visible. For example, a 1280x720 source
                        // in a 522x391 panel gives true unless VisFullResolution is Visible.
                        bool fullResolution = (VideoControl.Metadata.ImageResolution.Width > PlayBackWidth 
                                              || VideoControl.Metadata.ImageResolution.Height > PlayBackHeight)
                                              && VideoControl.Metadata.VisFullResolution != Visibility.Visible;
                        if (SetFullResolutionState != null)
                        {
                            SetFullResolutionState(this, new FullResolutionStateEventArgs(fullResolution));
                        }

                        // The slider is set up only on the first ready event after a start; later
                        // segments keep the slider range the summary has already established.
                        if (!Initialization_)
                        {
                            Initialization_ = true;
                            InitSlider();
                        }

                        // Markers are added only when the list is empty, so repeated ready calls
                        // do not duplicate them.
                        if (EventPositionList.Count == 0)
                            SetEventPosition(VideoControl.Metadata, PlayBackWidth);

                        IsVideoOpened_ = true;
                    }
                    else
                    {

                        // In the VMS branch the args must be EventImageDataEventArgs; any other
                        // type throws inside the dispatcher callback.
                        BaseVideoPlugin.EventImageDataEventArgs pluginArgs = (BaseVideoPlugin.EventImageDataEventArgs)args;
			 if(Metadata != null)
			{
                        Metadata.ImageResolution = pluginArgs.ImageResolution;
			}

                        // Only the first frame after a start shows the image element, sets up the
                        // slider and reports the full-resolution state.
                        if (!IsVideoOpened_)
                        {
                            if (IsVideoSummary_ && UpdatePlaybackSize != null)
                            {
                                UpdatePlaybackSize(this, new UpdatePlaybackSizeEventArgs(pluginArgs.ImageResolution));
                            }
                            InitSlider();
                            PlaybackManagerControl.img_CurrFrame.Visibility = Visibility.Visible;
                            IsVideoOpened_ = true;

                            // After a full-resolution restart the first frame only re-applies the
                            // pause and clears the full-resolution and PTZ flags. Returning here
                            // skips this frame's display and the timer start.
                            if (IsFullResolution_)
                            {
                                if (PauseOnPlaybackStart)
                                {
                                    PlaybackManagerControl.PauseVideo();
                                }
                                EnableVirtualPTZ_ = false;
                                IsFullResolution_ = false;
                                return;
                            }
                            else
                            {
                                bool fullResolution = pluginArgs.ImageResolution.Width > PlayBackWidth
                                                    || pluginArgs.ImageResolution.Height > PlayBackHeight;
                                if (SetFullResolutionState != null)
                                {
                                    SetFullResolutionState(this, new FullResolutionStateEventArgs(fullResolution));
                                }
                            }
                        }

                        // The uncropped frame and its event time are applied first, so the display
                        // is correct even when no PTZ boxes match below.
                        PlaybackManagerControl.VideoFrame = pluginArgs.Thumb;
                        PlayBackTime = pluginArgs.EventTime;

                        // With virtual PTZ the frame is cropped to the boxes valid at
                        // PlayBackTime. The boxes are built lazily, the first time they are needed
                        // for this metadata.
                        if (EnableVirtualPTZ && DrawRuleBoxes_)
                        {
                            if (Metadata.VirtualPTZBoxes == null)
                            {
                                DataUtils.AddBoundingBoxes(Metadata);
                            }

                            List<Box> correspondingBoxes = DataUtils.GetBoundingBoxesFromResult(Metadata.VirtualPTZBoxes, PlayBackTime);
                            // If no boxes match, the full frame is shown. If boxes match but Thumb
                            // is null, the frame assigned above stays in place.
                            if (correspondingBoxes != null && correspondingBoxes.Count > 0)
                            {
                                if (pluginArgs.Thumb != null)
                                {
                                    BitmapFrame frame = BitmapFrame.Create((BitmapSource)pluginArgs.Thumb);
                                    PlaybackManagerControl.VideoFrame =
                                        PlaybackManagerControl.CropImageByRectangle(frame, correspondingBoxes,
                                            PlayBackWidth, PlayBackHeight);
                                }
                            }
                            else
                            {
                                PlaybackManagerControl.VideoFrame = pluginArgs.Thumb;
                            }
                        }
                        else
                        {
                            PlaybackManagerControl.VideoFrame = pluginArgs.Thumb;
                        }
                    }

                    // Set timer for pause after 3 video updates!!   
                    if (PauseOnPlaybackStart && IsVideoSummary_ && FirstTimeVideoSummary_)
                    {
                        // Sets up a pending pause instead of pausing at once, so the timer lets
                        // the first frames render before PauseVideo runs.
                        TimeToPauseCount = 0;
                        IsPlayMode = false;
                        IsPaused_ = true;
                        FirstTimeVideoSummary_ = false;
                    }

                    // The timer may already be running from an earlier segment; Start is called
                    // only when it is stopped.
                    if (!TimerVideo_.IsEnabled)
                        TimerVideo_.Start();

                }));
        }

        private void FilePluginMngr__VideoReady(object sender, FileVideoPlugin.VideoReadyEventArgs args)
        {
            // sanity
            if (args.VideoFile == null)
            {
                return;
            }

            // It may happen that file name is not exist yet. Then return!
            if (!File.Exists(args.VideoFile))
            {
                return;
            }

            bool flex = false;
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
            new Action(() =>
            {
                flex = FlexibleSize;
            }));

            // wait for effect completion.
            while (flex && !AnimationCompleted_)
                Thread.Sleep(50);

            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
              new Action(() =>
                {
                    // Go back to playback video mode
                    PlaybackManagerControl.PlaybackVisualMode = PlaybackVisualMode.PlaybackMediaMode;

                    // These steps apply only to single-clip playback; summaries manage their own
                    // metadata and offsets.
                    if (!IsVideoSummary_)
                    {
                        PlaybackManagerControl.EnableVirtualPTZ = EnableVirtualPTZ_;
                        Metadata.FileName = args.VideoFile;
                        // The offset locates StartTime_ inside the file. For example, OffsetMS =
                        // 45000 makes media position 45 s correspond to slider value 0.
                        MovieOffset_ = TimeSpan.FromMilliseconds(args.OffsetMS);
                        SetTime(StartTime_);

                        // A width of 0 means the caller did not know the resolution, so the plugin
                        // is asked for it once; IsOpenedVideoWithoutResolution is cleared to
                        // prevent asking again.
                        if (args.ImageResolution.Width == 0 && IsOpenedVideoWithoutResolution)
                        {
                            IsOpenedVideoWithoutResolution = false;
                            args.ImageResolution = FilePluginMngr_.GetVideoResolution(args.VideoFile, args.OffsetMS);
                            if (UpdatePlaybackSize != null)
                            {
                                UpdatePlaybackSize(this, new UpdatePlaybackSizeEventArgs(args.ImageResolution));
                            }
                        }
                    }

                    // StartTime_ and EndTime_ were set by StartPlayback before the worker thread
                    // started, so this duration matches the computed window.
                    TimeToPlay_ = TimeSpan.FromTicks(EndTime_.Ticks - StartTime_.Ticks);
                    LastLoadedFileName_ = args.VideoFile;
                    PlaybackManagerControl.ShowBoundingBoxes = ShowBoundingBoxes_;
                    PlaybackManagerControl.IsFullResolution = IsFullResolution;
                    PlaybackManagerControl.PauseOnPlaybackStart = PauseOnPlaybackStart;

                    PlaybackManagerControl.MediaOpened -= PlaybackMedia__MediaOpened;
                    PlaybackManagerControl.MediaResetEvent -= PlaybackManagerControl_MediaResetEvent;

                    // Uses the control's own Metadata, unlike the summary path, which passes the
                    // summary control's metadata.
                    PlaybackManagerControl.SetPlaybackMediaSettings(Metadata, StartTime_, MovieOffset_, args.VideoFile);
                   
                    PlaybackManagerControl.MediaOpened += PlaybackMedia__MediaOpened;
                    PlaybackManagerControl.MediaResetEvent += PlaybackManagerControl_MediaResetEvent;
                    
                    bool fullResolution = (Metadata.ImageResolution.Width > PlayBackWidth || Metadata.ImageResolution.Height > PlayBackHeight)
                                          && Metadata.VisFullResolution != Visibility.Visible;
                    if (SetFullResolutionState != null)
                    {
                        SetFullResolutionState(this, new FullResolutionStateEventArgs(fullResolution));
                    }

                    // Sets up the slider once per start; this also seeks the media to
                    // MovieOffset_.
                    if (!Initialization_)
                    {
                        Initialization_ = true;
                        InitSlider();
                    }

                    if (EventPositionList.Count == 0)
                        SetEventPosition(Metadata, PlayBackWidth);

                    IsVideoOpened_ = true;

                    if (!TimerVideo_.IsEnabled)
                        TimerVideo_.Start();

                }));
        }

        /// <summary>
        /// Stops the timer on the calling thread straight away, so no further SynchronizeTimes
        /// ticks run while the error is handled. The user interface cleanup is queued to the
        /// dispatcher.
        /// </summary>
        void VideoPluginMngr__VMSConnectionError(object sender, VMSConnectionErrorArgs e)
        {
            TimerVideo_.Stop();  
    
            // Perform action in app's dispatcher
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new Action(() =>
                {                    
                    try
                    {
                        // Any progress window opened for the connection is closed before the error
                        // dialog appears.
                        CloseConnectionProgressWindow();

                        // Close collection card boxes
                        if (IsVideoSummary_)
                        {
                          VideoControlContainer.Visibility = Visibility.Collapsed;
                          SliderToolTip.Visibility = Visibility.Collapsed;
                        }

                        tb_VideoTime.Visibility = Visibility.Collapsed;
                        Slider_Timeline.Visibility = Visibility.Collapsed;                        
                       
                        EventPositionList.Clear();

                        // An empty message suppresses the dialog, but the slider and time are
                        // still hidden and the markers are cleared.
                        if (e.ErrorMessage != string.Empty)
                        {
                            // The hexadecimal result code goes only to the debug log; the dialog
                            // shows the plain message.
                            string errorMsg = "\n\n"+ e.ErrorMessage + "\nError Code: " + e.Result.ToString("X");
                            s_log.Debug("Error: " + errorMsg + "\nError Code: " + e.Result.ToString("X"));

                            UserMessage win1 = new
                                UserMessage(ImageType.Error,
                                RalleBex.VideoViewer.Properties.Resources.CAPTION_VIDEO, e.ErrorMessage);
                            win1.ShowDialog();
                        }
                    }
                    catch (Exception ex)
                    {
                        s_log.Error("VMSConnectionError:  ", ex);
                    }
                }));

        }

        /// <summary>
        /// Handles each decoded VMS frame. Background priority lets input and layout run before
        /// frame updates, and the per-frame try/catch keeps one bad frame from stopping the timer
        /// restart at the end.
        /// </summary>
        void VideoPluginMngr__VideoFrameReady(object sender, EventImageDataEventArgs args)
        {
            // sanity
            if (args == null)
            {
                return;
            }

            this.Dispatcher.BeginInvoke(DispatcherPriority.Background,
              new Action(() =>
                {
                    // Use specific exception handler so that error with one event will not affect other channels.
                    try
                    {
                        // Close collection card boxes
                        CloseConnectionProgressWindow();
                    
                        // Go back to playback video mode
                        PlaybackManagerControl.PlaybackVisualMode = PlaybackVisualMode.PlaybackVideoMode;

                        // The image size is reported only once, and only for single clips that
                        // were opened without a known resolution.
                        if (!IsVideoSummary_ && args.ImageResolution.Width != 0
                           && IsOpenedVideoWithoutResolution)
                        {
                            IsOpenedVideoWithoutResolution = false;
                            if (UpdatePlaybackSize != null)
                            {
                                UpdatePlaybackSize(this, new UpdatePlaybackSizeEventArgs(args.ImageResolution));
                            }
                        }

                        // Keeps the metadata resolution in step with the live stream so later size
                        // checks use the real frame size.
                        if (Metadata != null)
                        {
                            Metadata.ImageResolution = args.ImageResolution;
                        }

                        // Work done only for the first frame after a start: showing the image
                        // element and reporting the full-resolution state.
                        if (!IsVideoOpened_)
                        {
                            PlaybackManagerControl.img_CurrFrame.Visibility = Visibility.Visible;
                            IsVideoOpened_ = true;

                            // After a full-resolution restart the plugin playback is restarted at
                            // the current slider value through RunVideoFromPosition. Returning
                            // skips drawing this frame and restarting the timer.
                            if (IsFullResolution_)
                            {
                               
                                if (PauseOnPlaybackStart)
                                {
                                    PlaybackManagerControl.PauseVideo();
                                }
                                RunVideoFromPosition(false);
                                EnableVirtualPTZ_ = false;
                                IsFullResolution_ = false;
                                return;
                            }
                            else
                            {
                                // For example, 1920x1080 frames in a 482x283 panel give true, so
                                // the host may offer full resolution.
                                bool fullResolution = args.ImageResolution.Width > PlayBackWidth 
                                                    || args.ImageResolution.Height > PlayBackHeight;
                                if (SetFullResolutionState != null)
                                {
                                    SetFullResolutionState(this, new FullResolutionStateEventArgs(fullResolution));
                                }
                            }
                        }
                        
                        PlaybackManagerControl.VideoFrame = args.Thumb;
                        PlayBackTime = args.EventTime;
                        
                        // Same virtual PTZ cropping as in VideoControl_VideoReady: boxes are built
                        // once, then the frame is cropped to the boxes valid at PlayBackTime.
                        if (EnableVirtualPTZ && DrawRuleBoxes_)
                        {
                            if (Metadata.VirtualPTZBoxes == null)
                            {
                                DataUtils.AddBoundingBoxes(Metadata);
                            }

                            List<Box> correspondingBoxes = DataUtils.GetBoundingBoxesFromResult(Metadata.VirtualPTZBoxes, PlayBackTime);
                            if (correspondingBoxes != null && correspondingBoxes.Count > 0)                            
                            {
                                if (args.Thumb != null)
                                {
                                    BitmapFrame frame = BitmapFrame.Create((BitmapSource)args.Thumb);
                                    PlaybackManagerControl.VideoFrame =
                                        PlaybackManagerControl.CropImageByRectangle(frame, correspondingBoxes,
                                            PlayBackWidth, PlayBackHeight);
                                }
                            }
                            else
                            {
                                PlaybackManagerControl.VideoFrame = args.Thumb;
                            }
                        }
                        else
                        {
                            PlaybackManagerControl.VideoFrame = args.Thumb;
                        }

                        PlaybackManagerControl.PlaybackVisualMode = PlaybackVisualMode.PlaybackVideoMode;
                        // Markers are placed only while Playing_ is set, which StartPlayback sets
                        // and StopPlayback clears.
                        if (EventPositionList.Count == 0 && Playing_)
                        {
                            SetEventPosition(Metadata, PlayBackWidth);
                        }
                    }
                    catch (Exception ex)
                    {
                        s_log.Debug(ex.Message);
                    }

                    if (!TimerVideo_.IsEnabled)
                        TimerVideo_.Start();

                }));
        }

        /// <summary>
        /// Sets up the slider for the current window. In single-clip mode Maximum is the window in
        /// milliseconds (90 s gives 90000) and the media is moved to MovieOffset_. In summary mode
        /// the range comes from the summary control.
        /// </summary>
        public void InitSlider()
        {
            if (!IsVideoSummary_)
            {
                PlaybackManagerControl.MediaPosition = MovieOffset_;
                Slider_Timeline.Maximum = new TimeSpan(EndTime_.Ticks - StartTime_.Ticks).TotalMilliseconds;
                // During a full-resolution restart the slider keeps its value, so playback resumes
                // at the same point instead of jumping to the start.
                if (!IsFullResolution)
                {
                    Slider_Timeline.Value = 0;
                }
            }
            else
            {
                VideoSummaryPlaybackControl videoSummaryPlayback = (VideoSummaryPlaybackControl)VideoControl;

                // The summary control defines its own slider scale; SetSliderEventValue and
                // CalculateSliderTime use that same scale.
                Slider_Timeline.Maximum = videoSummaryPlayback.EndSliderValue;
                PlayBackTime = StartTime_;
                EventSliderValue_ = 0;
                Slider_Timeline.Value = 0;

                // Display events
                DisplayVideoSummaryEvents();
            }

            Slider_Timeline.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// While the first-play pause is pending, a media reset only places the event marker,
        /// leaving the video stopped; otherwise playback resumes.
        /// </summary>
        private void PlaybackManagerControl_MediaResetEvent(object sender, EventArgs e)
        {
            if (FirstTimePlaying_ && PauseOnPlaybackStart)
            {
                SetEventPosition(Metadata, PlayBackWidth);
            }
            else
            {
                ResumeVideo();
            }
        }

        /// <summary>
        /// After a file opens, the media is moved to MovieOffset_ so playback starts at the clip's
        /// StartTime_ instead of the start of the file.
        /// </summary>
        void PlaybackMedia__MediaOpened(object sender, RoutedEventArgs e)
        {
            // In full-resolution mode the seek comes from the restored slider position instead, so
            // the offset seek is skipped.
            if (IsFullResolution_)
            {
                  return; // Jump directly to the right frame
            }

            PlaybackManagerControl.MediaPosition = TimeSpan.FromMilliseconds(MovieOffset_.TotalMilliseconds);

            if (FirstTimePlaying_ && PauseOnPlaybackStart)
            {
                SetEventPosition(Metadata, PlayBackWidth);
            }
            else
            {
                ResumeVideo();
            }
        }
 
        /// <summary>
        /// Goes through the PlayBackTime setter so the manager receives the time as well.
        /// </summary>
        private void SetTime(DateTime date)
        {
            PlayBackTime = date;
        }

        #endregion
        
        #region Public Dependency Properties

        /// <summary>
        /// Current pixel height of the video area, read by the full-resolution checks, marker
        /// placement and PTZ cropping.
        /// </summary>
        public uint PlayBackHeight
        {
            get
            {
                return (uint)this.GetValue(PlayBackHeightProperty);
            }
            set
            {
                this.SetValue(PlayBackHeightProperty, value);
            }
        }
        public static readonly DependencyProperty PlayBackHeightProperty =
            DependencyProperty.Register("PlayBackHeight", typeof(uint), typeof(PlaybackControl),
                                        new UIPropertyMetadata());

        /// <summary>
        /// Current pixel width of the video area, which is also the scale for event marker
        /// positions.
        /// </summary>
        public uint PlayBackWidth
       {
            get
            {
                return (uint)this.GetValue(PlayBackWidthProperty);
            }
            set
            {
                this.SetValue(PlayBackWidthProperty, value);
            }
        }
        public static readonly DependencyProperty PlayBackWidthProperty =
            DependencyProperty.Register("PlayBackWidth", typeof(uint), typeof(PlaybackControl),
                                        new UIPropertyMetadata());

        public ObjectMetaData Metadata
        {
            get
            {
                return (ObjectMetaData)this.GetValue(MetadataProperty);
            }
            set
            {
                this.SetValue(MetadataProperty, value);
            }
        }
        public static readonly DependencyProperty MetadataProperty =
          DependencyProperty.Register("Metadata", typeof(ObjectMetaData), typeof(PlaybackControl),
                                      new UIPropertyMetadata());

        /// <summary>
        /// Wall-clock time of the frame being shown. The setter also pushes the value to
        /// PlaybackManagerControl, so overlays there follow the same clock.
        /// </summary>
        public DateTime PlayBackTime
        {
            get
            {
                return (DateTime)this.GetValue(PlayBackTimeProperty);
            }
            set
            {
                this.SetValue(PlayBackTimeProperty, value);
                if (PlaybackManagerControl != null)
                {
                    PlaybackManagerControl.PlayBackTime = value; 
                }
            }
        }
        public static readonly DependencyProperty PlayBackTimeProperty =
            DependencyProperty.Register("PlayBackTime", typeof(DateTime), typeof(PlaybackControl),
                                        new UIPropertyMetadata());

        public float ObjectWidth
        {
            get
            {
                return (float)this.GetValue(ObjectWidthProperty);
            }
            set
            {
                this.SetValue(ObjectWidthProperty, value);
            }
        }
        public static readonly DependencyProperty ObjectWidthProperty =
            DependencyProperty.Register("ObjectWidth", typeof(float), typeof(PlaybackControl),
                                        new UIPropertyMetadata());

        public float ObjectHeight
        {
            get
            {
                return (float)this.GetValue(ObjectHeightProperty);
            }
            set
            {
                this.SetValue(ObjectHeightProperty, value);
            }
        }
        public static readonly DependencyProperty ObjectHeightProperty =
            DependencyProperty.Register("ObjectHeight", typeof(float), typeof(PlaybackControl),
                                        new UIPropertyMetadata());

        /// <summary>
        /// When set, the panel animates between the normal and enlarged sizes, and the ready
        /// handlers wait for that animation before showing media.
        /// </summary>
        public bool FlexibleSize
        {
            get
            {
                return (bool)this.GetValue(FlexibleSizeProperty);
            }
            set
            {
                this.SetValue(FlexibleSizeProperty, value);
            }
        }
        public static readonly DependencyProperty FlexibleSizeProperty =
            DependencyProperty.Register("FlexibleSize", typeof(bool), typeof(PlaybackControl),
                                        new UIPropertyMetadata());

        public string EventNumber
        {
            get
            {
                return (string)this.GetValue(EventNumberProperty);
            }
            set
            {
                this.SetValue(EventNumberProperty, value);
            }
        }
        public static readonly DependencyProperty EventNumberProperty =
          DependencyProperty.Register("EventNumber", typeof(string), typeof(PlaybackControl),
                                      new UIPropertyMetadata());

        public string EventsTimeInfo
        {
            get
            {
                return (string)this.GetValue(EventsTimeInfoProperty);
            }
            set
            {
                this.SetValue(EventsTimeInfoProperty, value);
            }
        }
        public static readonly DependencyProperty EventsTimeInfoProperty =
          DependencyProperty.Register("EventsTimeInfo", typeof(string), typeof(PlaybackControl),
                                      new UIPropertyMetadata());

        public string ResultsLimits
        {
            get
            {
                return (string)this.GetValue(ResultsLimitsProperty);
            }
            set
            {
                this.SetValue(ResultsLimitsProperty, value);
            }
        }
        public static readonly DependencyProperty ResultsLimitsProperty =
            DependencyProperty.Register("ResultsLimits", typeof(string), typeof(PlaybackControl),
                                        new UIPropertyMetadata());

        /// <summary>
        /// A plain property that passes the speed through, so the player and the speed buttons stay
        /// in agreement.
        /// </summary>
        public BaseVideoPlugin.PlaybackSpeed PlaybackSpeed
        {
            get
            {
                return PlaybackManagerControl.PlaybackSpeed;
            }
            set
            {
                PlaybackManagerControl.PlaybackSpeed = value;
                PlaybackButtonsControl_.VideoSpeed = value;
            }
        }

        public DateTime SliderMouseTime
        {
            get
            {
                return (DateTime)this.GetValue(SliderMouseTimeProperty);
            }
            set
            {
                this.SetValue(SliderMouseTimeProperty, value);
            }
        }
        public static readonly DependencyProperty SliderMouseTimeProperty =
            DependencyProperty.Register("SliderMouseTime", typeof(DateTime), typeof(PlaybackControl),
                                        new UIPropertyMetadata());

        /// <summary>
        /// Milliseconds of video kept before the first object appearance. StartPlayback may lower
        /// this value permanently when the file does not reach that far back.
        /// </summary>
        public uint VideoPlaybackOffsetFromStart
        {
            get
            {
                return (uint)this.GetValue(VideoPlaybackOffsetFromStartProperty);
            }
            set
            {
                this.SetValue(VideoPlaybackOffsetFromStartProperty, value);
            }
        }
        public static readonly DependencyProperty VideoPlaybackOffsetFromStartProperty =
            DependencyProperty.Register("VideoPlaybackOffsetFromStart", typeof(uint), typeof(PlaybackControl),
                                        new UIPropertyMetadata());

        /// <summary>
        /// Milliseconds of video kept after the last object appearance; it is also added to the
        /// MaxVehiclePlaybackTime limit.
        /// </summary>
        public uint VideoPlaybackOffsetFromEnd
        {
            get
            {
                return (uint)this.GetValue(VideoPlaybackOffsetFromEndProperty);
            }
            set
            {
                this.SetValue(VideoPlaybackOffsetFromEndProperty, value);
            }
        }
        public static readonly DependencyProperty VideoPlaybackOffsetFromEndProperty =
            DependencyProperty.Register("VideoPlaybackOffsetFromEnd", typeof(uint), typeof(PlaybackControl),
                                        new UIPropertyMetadata());

        /// <summary>
        /// Text for the slider tooltip, filled by CalculateSliderTime in summary mode only.
        /// </summary>
        public string SliderTimeTooltip
        {
            get
            {
                return (string)this.GetValue(SliderTimeTooltipProperty);
            }
            set
            {
                this.SetValue(SliderTimeTooltipProperty, value);
            }
        }
        public static readonly DependencyProperty SliderTimeTooltipProperty =
          DependencyProperty.Register("SliderTimeTooltip", typeof(string), typeof(PlaybackControl),
                                      new UIPropertyMetadata());

        #endregion
        
        #region Public Methods

        /// <summary>
        /// Runs synchronously on the dispatcher, so a caller on another thread waits until playback
        /// has resumed. It sets PlayMode_ directly, which leaves the play button as it is.
        /// </summary>
        public void ResumeVideo()
        {
            Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    PlayMode_ = true;

                    PlaybackManagerControl.ResumeVideo();

                    // A VMS stream must be resumed at the plugin as well as in the local player.
                    if (CurrentPluginType == VideoPluginsType.VMS)
                    {
                        VideoPluginMngr_.ResumePlayback();
                    }
                    VideoControlContainer.IsEnabled = true;
                }));
        }

        /// <summary>
        /// Also stops the timer, so SynchronizeTimes and pending pauses stop until a handler or
        /// seek starts the timer again.
        /// </summary>
        public void PauseVideo()
        {
            Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    PlayMode_ = false;
                    PlaybackManagerControl.PauseVideo();

                    if (CurrentPluginType == VideoPluginsType.VMS)
                    {
                        VideoPluginMngr_.PausePlayback();
                    } 
                    VideoControlContainer.IsEnabled = false;
                    TimerVideo_.Stop();
                }));
        }

        /// <summary>
        /// Stores the new PTZ state and forwards it to the manager. Only file playback is also
        /// switched at the player; VMS frames are cropped per frame in
        /// VideoPluginMngr__VideoFrameReady.
        /// </summary>
        public void ChangePlayingMode(bool IsVirtualPTZ)
        {
            EnableVirtualPTZ = IsVirtualPTZ;
            if (CurrentPluginType == VideoPluginsType.FILE)
            {
                PlaybackVideoControl.ChangePlayingMode(IsVirtualPTZ);
            }
        }
        #endregion

        #region UI Event Handling

        #region Slider Event Handling

        /// <summary>
        /// Used with Monitor in RunVideoFromPosition so seeks from slider clicks and from
        /// ExtendVideo do not overlap.
        /// </summary>
        object lockExpandTime = new object();

        /// <summary>
        /// Turns a click on the slider into a seek. The x position is scaled to the slider range;
        /// for example, x = 150 on a 300-pixel slider with Maximum 90000 gives 45000 ms.
        /// </summary>
        private void Slider_Timeline_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Stop the player and switch to local playback
                if (CurrentPluginType != VideoPluginsType.FILE)
                {
                  // For VMS playback the timer is stopped so ticks do not move the slider while
                  // the plugin restarts.
                  TimerVideo_.Stop();
                }

                // File playback is paused before seeking, except during the pending first-play
                // pause, where it is already stopped.
                if (!PauseOnPlaybackStart || !FirstTimePlaying_)
                {
                    if (CurrentPluginType == VideoPluginsType.FILE)
                    {
                        PauseVideo();
                    }
                }
                
                // Get mouse event X position from slider and use it to place slider
                Point mousePos = e.GetPosition(Slider_Timeline);

                // For slider it does matter if mouse position is a bit negative or zero.
                // The mouseUp event will occur only when hte mouse is set over the time slider
                // and outside of playback video control.
                if (mousePos.X < 0)
                    mousePos.X = 0;

                // Values beyond the right edge exceed Maximum; WPF's RangeBase coerces Value back
                // into range.
                double percentage = mousePos.X / Slider_Timeline.ActualWidth;
                Slider_Timeline.Value = percentage * Slider_Timeline.Maximum;
                
                RunVideoFromPosition(false);
                SetSliderToolTip();                
            }
            catch (Exception ex)
            {
                // If the seek fails, the timer is restarted so the slider and overlays continue to
                // update.
                TimerVideo_.Start();
                s_log.Error("RunVideoFromPosition error : ",ex);
            }
        }
        
        /// <summary>
        /// Moves playback to the current slider value. isExtend is true only when called from
        /// ExtendVideo, where it snaps restarts that fall outside the window.
        /// </summary>
        public void RunVideoFromPosition(bool isExtend)
        {
            bool locker = false;
            try
            {
                // Monitor.Enter with a ref flag ensures Exit in the finally block runs only if the
                // lock was actually taken.
                Monitor.Enter(lockExpandTime, ref locker);
                {
                    bool syncRequired = false;
                    // Slider values are milliseconds from StartTime_ in single-clip mode, or on
                    // the summary control's scale in summary mode.
                    TimeSpan newPosition = TimeSpan.FromMilliseconds((long)Slider_Timeline.Value);

                    if (CurrentPluginType == VideoPluginsType.FILE)
                    {
                        if (!PlaybackButtonsControl_.IsPlaying)
                        {
                            if (!IsVideoSummary_)
                            {
                                if (!PauseOnPlaybackStart || !FirstTimePlaying_)
                                {
                                    // When paused, the seek lands 8 ticks (800 ms) early. Because
                                    // IsPaused_ is set at the end, the timer plays about a second
                                    // and then pauses near the chosen point. For example, slider
                                    // 45000 gives a media position of MovieOffset_ + 44.2 s.
                                    TimeSpan offset = TimeSpan.FromMilliseconds((long)(8 * TimerVideo_.Interval.TotalMilliseconds));
                                    PlayBackTime = StartTime_.AddTicks(newPosition.Ticks - offset.Ticks);
                                    PlaybackManagerControl.MediaPosition =
                                        MovieOffset_ + newPosition - offset;
                                }
                                else
                                {
                                    // During the pending first-play pause the exact position is
                                    // used, because the first-frame pause handles the stop.
                                    PlayBackTime = StartTime_.AddTicks(newPosition.Ticks);
                                    PlaybackManagerControl.MediaPosition = MovieOffset_ + newPosition;
                                }
                                // Overlays are redrawn at once so the boxes match the new frame
                                // while playback is paused.
                                DrawOverlays();
                            }
                            else
                            {
                                ((VideoSummaryPlaybackControl)VideoControl).SetSliderEventValue(newPosition);
                                // The summary control turns the slider value into a segment and
                                // time, and that time is copied back.
                                PlayBackTime = ((VideoSummaryPlaybackControl)VideoControl).PlayBackTime;
                            }
                        }
                        // If is playing mode
                        else
                        {
                            if (!IsVideoSummary_)
                            {
                                PlayBackTime = StartTime_.AddTicks(newPosition.Ticks);
                                PlaybackManagerControl.MediaPosition = MovieOffset_ + newPosition;
                            }
                            else
                            {
                                ((VideoSummaryPlaybackControl)VideoControl).SetSliderEventValue(newPosition);
                                PlayBackTime = ((VideoSummaryPlaybackControl)VideoControl).PlayBackTime;
                            }
                        }

                        // File seeks always restart the timer; a pause that is due comes through
                        // IsPaused_ on later ticks.
                        TimerVideo_.Start();
                    }
                    else
                    {
                        // Pause the timer
                        TimerVideo_.Stop();

                        // For VMS, the plugin playback is restarted from PlayBackTime.
                        // syncRequired keeps ResumeVideo below from running, since the restart
                        // already plays.
                        if (!IsVideoSummary_)
                        {
                            PlayBackTime = StartTime_.AddTicks(newPosition.Ticks);

                            // Correct playback time so that that there are no gaps
                            if(isExtend)
                            {
                                // Both values are in milliseconds. Restarting less than 1000 ms
                                // before EndTime_, or before StartTime_, is moved to StartTime_ so
                                // the extended clip plays from its start.
                                double seconds = new TimeSpan(EndTime_.Ticks).TotalMilliseconds - new TimeSpan(PlayBackTime.Ticks).TotalMilliseconds;
                                if ( seconds < 1000)
                                {
                                    PlayBackTime = StartTime_;
                                }
                                else
                                {
                                    seconds = new TimeSpan(StartTime_.Ticks).TotalMilliseconds - new TimeSpan(PlayBackTime.Ticks).TotalMilliseconds;
                                    if (seconds > 0)
                                    {
                                        PlayBackTime = StartTime_;
                                    }

                                }
                            }
                            syncRequired = true;
                            // The timer stays stopped here; VideoPluginMngr__VideoFrameReady
                            // starts it again when the first frame of the restart arrives.
                            VideoPluginMngr_.RunPlayback(StartTime_, EndTime_, PlayBackTime);

                            DrawOverlays();
                        }
                        else
                        {
                            ((VideoSummaryPlaybackControl)VideoControl).SetSliderEventValue(newPosition);
                            PlayBackTime = ((VideoSummaryPlaybackControl)VideoControl).PlayBackTime;
                        }
                    }

                    // If pausevideoonstart only then make sure that video is not paused!
                    if (!PauseOnPlaybackStart || (PauseOnPlaybackStart && !FirstTimePlaying_))
                    {
                        // Resumes only for file single-clip playback outside the first-play pause
                        // window.
                        if (!syncRequired && !IsVideoSummary_)
                        {
                            ResumeVideo();
                        }
                    }

                    // The play button shows paused, so a pending pause is set and the timer stops
                    // playback after about a second.
                    if (!PlaybackButtonsControl_.IsPlaying)
                    {
                        IsPaused_ = true;
                    }
                }
            }
            catch (Exception ex)
            {
                s_log.Error("RunVideoFromPosition error :", ex);
            }
            finally
            {
                if (locker)
                {
                    Monitor.Exit(lockExpandTime);
                }
            }

        }

        #endregion

        #region Playback update

        /// <summary>
        /// Places one event marker. The event's offset from StartTime_ is scaled to the slider
        /// width in pixels; for example, an event 30 s into a 90000 ms range on a 522-pixel slider
        /// lands at x = 174.
        /// </summary>
        public void SetEventPosition(ObjectMetaData objectMetadata, uint length)
        {
            if (objectMetadata != null)
            {
                // Before the grow animation ends, nothing is added; the caller's next check of an
                // empty list retries the placement.
                if (!FlexibleSize || AnimationCompleted_)
                {
                    double offsetPosition = new TimeSpan(objectMetadata.DisplayEventTime.Ticks - StartTime_.Ticks).TotalMilliseconds;
                    double position = offsetPosition * length / Slider_Timeline.Maximum;
                    // The position is clamped to between 5 and length - 5 so markers at the very
                    // start or end stay visible.
                    if (position < 5)
                        position = 5;
                    if (position > length - 5u)
                        position = length - 5u;

                    EventPositionList.Add(position);
                }             
            }
        }

        /// <summary>
        /// Summary markers are scaled the same way but are not clamped to the edges.
        /// </summary>
        private void SetCurrentEventPosition(double eventSliderValue)
        {
            double position = eventSliderValue * PlayBackWidth / Slider_Timeline.Maximum;
            EventPositionList.Add(position);
        }

        /// <summary>
        /// Rebuilds all summary markers from the summary control's object appearance offsets, one
        /// per object.
        /// </summary>
        private void DisplayVideoSummaryEvents()
        {
            VideoSummaryPlaybackControl videoSummaryPlayback = (VideoSummaryPlaybackControl)VideoControl;
            EventPositionList.Clear();
            foreach (TimeSpan offset in videoSummaryPlayback.ObjectAppearenceOffsets)
            {
                SetCurrentEventPosition(offset.TotalMilliseconds);
            }
        }
         
        private void VideoPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            DoubleAnimation animationGridEnterSlider = new DoubleAnimation();
            animationGridEnterSlider.To = 30;
            animationGridEnterSlider.Duration = new Duration(TimeSpan.Parse("0:0:0.25"));
        }

        private void VideoPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            DoubleAnimation animationGridLeaveSlider = new DoubleAnimation();
            animationGridLeaveSlider.To = 0;
            animationGridLeaveSlider.Duration = new Duration(TimeSpan.Parse("0:0:0.50"));
        }

        private void Slider_Timeline_MouseEnter(object sender, MouseEventArgs e)
        {           
            // Only summaries compute a hover time; for single clips CalculateSliderTime returns at
            // once.
            CalculateSliderTime();
        }

        /// <summary>
        /// Converts the mouse x position to a slider value, finds the summary event whose slider
        /// span contains it and scales linearly to a playback time. For example, a span from 1000
        /// to 3000 over 20 s gives 100 units per second, so a value of 1500 reads as
        /// StartPlaybackTime + 5 s.
        /// </summary>
        private void CalculateSliderTime()
        {
            VideoSummaryPlaybackControl v = VideoControl as VideoSummaryPlaybackControl;
            if (v == null) return;
            
            // VS add object to the list, and only after that the list is setup
            if (v.SliderEvents == null)
            {
                 // The summary control builds its event list after adding objects, so a hover
                 // before then shows no time.
                 return;
            }

            // Event happens on the slider
            Point mousePos = Mouse.GetPosition(Slider_Timeline);

            // Calculate slider value                    
            double sliderValue;
            // Scaled by PlayBackWidth, the same width used for marker positions, so hover times
            // line up with the markers.
            if (PlayBackWidth == 0) { sliderValue = 0; }
            else { sliderValue = (mousePos.X / PlayBackWidth) * Slider_Timeline.Maximum; }

            // Find event
            int foundedEventIndex = 0;
            // The last matching span wins; if none matches, index 0 is used.
            for (int i = 0; i < v.SliderEvents.Count(); i++)
            {
                if (sliderValue >= v.SliderEvents[i].StartSliderValue
                    && sliderValue < v.SliderEvents[i].EndSliderValue)
                {
                    foundedEventIndex = i;
                }
            }
            double eventSliderInterval = v.SliderEvents[foundedEventIndex].EndSliderValue - v.SliderEvents[foundedEventIndex].StartSliderValue;
            double playbackInterval = v.SliderEvents[foundedEventIndex].EventDuration.TotalSeconds;

            double factor = eventSliderInterval / playbackInterval;

            double sliderEventInterval = sliderValue - v.SliderEvents[foundedEventIndex].StartSliderValue;

            double eventTime = sliderEventInterval / factor;
            // A zero-length event gives a zero factor and an infinite result, so the tooltip keeps
            // its previous text.
            if(Double.IsInfinity(eventTime ))
            { 
                return; 
            }
            // Formatted with a fixed en-US culture so the tooltip looks the same whatever the
            // system settings are.
            SliderTimeTooltip = v.SliderEvents[foundedEventIndex].StartPlaybackTime.AddSeconds(eventTime).ToString(new CultureInfo("en-us"));           
        }

        private void Slider_Timeline_MouseMove(object sender, MouseEventArgs e)
        {                        
            SetSliderToolTip();
        }

        private void SetSliderToolTip()
        {
            // Queued to the dispatcher so the time is computed after the slider has handled the
            // current mouse input.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new Action(() =>
                {
                    // Event happens on the slider
                    Point mousePos = Mouse.GetPosition(Slider_Timeline);
                    CalculateSliderTime();                   
                    SliderToolTip.IsOpen = true;                 
                }));
        }
        
        private void Slider_Timeline_MouseLeave(object sender, MouseEventArgs e)
        {
            // Closes the tooltip as soon as the mouse leaves, whatever state the summary is in.
            SliderToolTip.IsOpen = false;
        }

        #endregion

        #region Playback Control

        /// <summary>
        /// IsPlaying still holds the state from before the click, so false means the user wants to
        /// play. Any press ends the first-play pause window.
        /// </summary>
        private void PlaybackButtonsControl__PlaybackStateChangedEvent(object sender, EventArgs e)
        {            
            FirstTimePlaying_ = false;
            if (!PlaybackButtonsControl_.IsPlaying)
            {
                IsPlayMode = true;
                ResumeVideo();
            }
            else
            {
                IsPlayMode = false;
                PauseVideo();
            }           
        }

        void PlaybackButtonsControl__ChangePlaybackSpeed(object sender, ChangePlaybackSpeedEventArgs e)
        {
            // Changes only the player speed; the buttons already show the chosen value.
            PlaybackManagerControl.PlaybackSpeed = e.PlaybackSpeed;
        }

        /// <summary>
        /// Moves one edge of the window by EXPAND_TIME (60 s), then re-initialises the slider and
        /// seeks so the current frame is kept where possible. e.IsStart picks the edge and
        /// e.IsExtend the direction.
        /// </summary>
        private void PlaybackButtonsControl__ExtendVideo(object sender, ExtendVideoEventArgs e)
        {
            // Clear events from progress bar
            EventPositionList.Clear();

            // Taken before the window changes so the same wall-clock time can be restored
            // afterwards.
            DateTime currentTimePosition = PlayBackTime;
            TimeSpan offset = TimeSpan.FromMilliseconds(EXPAND_TIME);
            DateTime nextTime;
            double intervalTime = 0.0;
            if (e.IsStart)
            {
                if (e.IsExtend)
                {
                    // Make sure we don't get negative offset
                    if (CurrentPluginType == VideoPluginsType.FILE)
                    {
                        // The file must contain 60 s before the current start. For example, with
                        // MovieOffset_ = 45 s, extending the start is refused and only the markers
                        // are cleared; with 90 s the offset becomes 30 s.
                        if (MovieOffset_ >= offset)
                        {
                            MovieOffset_ -= offset;
                        }
                        else
                        {
                            return;
                        }
                    }
                    // The start moves earlier only if it stays before EndTime_.
                    nextTime = StartTime_.AddMilliseconds(-EXPAND_TIME);
                    intervalTime = new TimeSpan(EndTime_.Ticks).TotalMilliseconds -
                                   new TimeSpan(nextTime.Ticks).TotalMilliseconds;
                    if (intervalTime > 0)
                    {
                        StartTime_ = StartTime_.AddMilliseconds(-EXPAND_TIME);
                    }
                }
                else
                {
                    // Shortening moves the start 60 s later only if it stays before EndTime_; for
                    // file playback the media offset moves by the same step.
                    nextTime = StartTime_.AddMilliseconds(EXPAND_TIME);
                    intervalTime = new TimeSpan(EndTime_.Ticks).TotalMilliseconds -
                                   new TimeSpan(nextTime.Ticks).TotalMilliseconds;
                    if (intervalTime > 0)
                    {
                        StartTime_ = StartTime_.AddMilliseconds(EXPAND_TIME);
                    }
                    if (CurrentPluginType == VideoPluginsType.FILE)
                    {
                        MovieOffset_ += offset;
                    }
                }
            }
            else
            {
                if (e.IsExtend)
                {
                    // Extending the end adds 60 s, checked against StartTime_.
                    nextTime = EndTime_.AddMilliseconds(EXPAND_TIME);
                    intervalTime = new TimeSpan(nextTime.Ticks).TotalMilliseconds -
                                   new TimeSpan(StartTime_.Ticks).TotalMilliseconds;
                    if (intervalTime > 0)
                    {
                        EndTime_ = EndTime_.AddMilliseconds(EXPAND_TIME);
                    }
                }
                else
                {
                    // Shortening the end is refused if it would reach StartTime_.
                    nextTime = EndTime_.AddMilliseconds(-EXPAND_TIME);
                    intervalTime = new TimeSpan(nextTime.Ticks).TotalMilliseconds -
                                   new TimeSpan(StartTime_.Ticks).TotalMilliseconds;
                    if (intervalTime > 0)
                    {
                        EndTime_ = EndTime_.AddMilliseconds(-EXPAND_TIME);
                    }
                }

            }

            // A window of zero or less is logged and left alone without re-initialising the
            // slider. The markers have already been cleared.
            TimeToPlay_ = TimeSpan.FromTicks(EndTime_.Ticks - StartTime_.Ticks);
            if (TimeToPlay_.TotalMilliseconds <= 0) 
            {
                s_log.Info("ExtendVideo: end time early from start time: Start time: " + StartTime_.ToString("hh:mm:ss:fffff") + ", End time: " + EndTime_.ToString("hh:mm:ss:fffff"));
                return; 
            }
            // Restores the previous time on the new scale. For example, a start moved 60 s earlier
            // with playback 20 s into the clip gives a slider value of 80000. If the time is now
            // before the window, the slider stays at the start value set by InitSlider.
            InitSlider();
            long value = (currentTimePosition.Ticks - StartTime_.Ticks);            
            if (value > 0)
            {
                Slider_Timeline.Value = TimeSpan.FromTicks(value).TotalMilliseconds;
                PlayBackTime = currentTimePosition;
            }            
            // isExtend = true makes the VMS branch snap restarts near the end or before the start
            // back to StartTime_.
            RunVideoFromPosition(true);
        }

        /// <summary>
        /// Moves the summary to the previous object. When paused, it briefly plays the new object
        /// for about a second and pauses again.
        /// </summary>
        private void PlaybackButtonsControl__SummaryBack(object sender, EventArgs e)
        {
            if (!PlaybackButtonsControl_.IsPlaying)
            {
                // Stopped so no tick runs while the summary control switches objects.
                TimerVideo_.Stop(); // Will be started on the time event listener               
            }

            ((VideoSummaryPlaybackControl)VideoControl).GoToPreviousObject();
 
            if (!PlaybackButtonsControl_.IsPlaying)
            {
                TimerVideo_.Start();
                // Resumes unless the first-play pause is still pending. IsPaused_ then stops
                // playback again after the TIME_TO_PAUSE ticks.
                if (!PauseOnPlaybackStart || (PauseOnPlaybackStart && !FirstTimePlaying_))
                {
                    ResumeVideo();
                }
                IsPaused_ = true;
            }
        }

        /// <summary>
        /// Moves the summary to the next object, with the same pause-play-pause sequence as
        /// SummaryBack.
        /// </summary>
        private void PlaybackButtonsControl__SummaryNext(object sender, EventArgs e)
        {
            if (!PlaybackButtonsControl_.IsPlaying)
            {
                TimerVideo_.Stop(); // Will be started on the time event listener                
            }

            ((VideoSummaryPlaybackControl)VideoControl).GoToNextObject();
           
            if (!PlaybackButtonsControl_.IsPlaying)
            {
                TimerVideo_.Start();
                if (!PauseOnPlaybackStart || (PauseOnPlaybackStart && !FirstTimePlaying_))
                {
                    ResumeVideo();
                }
                IsPaused_ = true;
            }
        }        

        #endregion

        private void PlaybackManagerControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (DblClickVideo != null)
            {
                DblClickVideo(this, new EventArgs());
            }
        }
           
        #endregion

        #region playControl_Unloaded
        private void playControl_Unloaded(object sender, RoutedEventArgs e)
        {

        }
        #endregion

        #region Time Events Handling

        /// <summary>
        /// Runs every 100 ms on the UI thread. It handles a pending pause and otherwise
        /// synchronises the slider, time text and overlays with the player.
        /// </summary>
        private void TimerVideo__Elapsed(object sender, EventArgs e)
        {
            if (IsPaused_)
            {
                // File playback and the plugin types named here play TIME_TO_PAUSE + 1 more ticks
                // before pausing; other plugins pause at once. For VMS this reads
                // VideoPluginMngr_, which must be set.
                if ((CurrentPluginType == VideoPluginsType.FILE) 
                    || VideoPluginMngr_.VideoPlugin_Type.ToLower().Contains("axisplugin")
                    || VideoPluginMngr_.VideoPlugin_Type.ToLower().Contains("genetec"))
                {                                     
                    if (TimeToPauseCount > TIME_TO_PAUSE)
                    {
                        TimeToPauseCount = 0;
                        PauseVideo();
                        IsPaused_ = false;
                        return;
                    }
                    else
                    {
                        TimeToPauseCount++;
                        // Keeps the slider moving while the delayed pause counts down.
                        SynchronizeTimes();
                        return;
                    }
                }
                else
                {
                    // For other plugins the pause takes effect at once; PauseVideo stops the
                    // timer, though this tick still synchronises once more below.
                    IsPaused_ = false;
                    PauseVideo(); 
                }
            }
            SynchronizeTimes();
        }
                
        #endregion

        #region Video summary related methods

        /// <summary>
        /// The number of counted ticks before a pending pause runs; it is also passed to the
        /// summary control.
        /// </summary>
        private const int TIME_TO_PAUSE = 8; 
        /// <summary>
        /// In milliseconds: the step by which ExtendVideo moves an edge.
        /// </summary>
        private const int EXPAND_TIME = 60000; //60 sec

        // Init and start
        public bool StartVideoSummary(List<ObjectMetaData> mdList)
        {
            // Sets up and starts a summary of the given events; it returns false and logs on any
            // exception. The plugin managers and offsets must be set beforehand, because they are
            // copied into the summary control here.
            try
            {
                // Init video grid
                if (VideoControl == null)
                {
                    // The summary control and its four event subscriptions are created only once,
                    // so repeated summaries reuse the same handlers.
                    VideoControl = new VideoSummaryPlaybackControl();
                    VideoControl.VideoReady += VideoControl_VideoReady;
                    VideoControl.PlaybackTimeChanged += VideoControl_PlaybackTimeChanged;
                    VideoControl.PauseVideo += VideoControl_PauseVideo;
                    VideoControl.ResumeVideo += VideoControl_ResumeVideo;                    
                }

                // The control is added to the container only once, whatever the number of calls.
                if (!VideoControlContainer.Children.Contains(VideoControl as UIElement))
                {
                    VideoControlContainer.Children.Add(VideoControl as UIElement);
                }

                // setup needed attributes
                VideoSummaryPlaybackControl videoControl = (VideoSummaryPlaybackControl)VideoControl;

                // The settings are copied on every call, so changes made between summaries take
                // effect at the next start.
                videoControl.PlaybackOffsetFromEnd = VideoSummaryPlaybackOffsetFromEnd;
                videoControl.PlaybackOffsetFromStart = VideoSummaryPlaybackOffsetFromStart;
                videoControl.MaxVehiclePlaybackTime = MaxVehiclePlaybackTime;
                videoControl.LimitVideoPlaybackTime = LimitVideoPlaybackTime;
                videoControl.CurrentPluginType = CurrentPluginType;                
                videoControl.FilePluginMngr = FilePluginMngr;
                videoControl.VideoPluginMngr = VideoPluginMngr_;
                videoControl.PlaybackManagerControl = PlaybackManagerControl;
                videoControl.TimeToPause = TIME_TO_PAUSE;
                videoControl.PlaybackTimerInterval = TimerVideo_.Interval.TotalMilliseconds;
                videoControl.PauseOnPlaybackStart = PauseOnPlaybackStart;
                videoControl.VideoSummaryPlaybackNoGaps = VideoSummaryPlaybackNoGaps;
                
                // Init runs before StopPlayback, while IsVideoSummary_ still holds its old value.
                videoControl.Init(mdList); 
 
                // Start
                bool res = true;
                IsVideoOpened_ = false;
                // If a previous summary is running, IsVideoSummary_ is still true, so StopPlayback
                // also stops that summary's control before the new one starts.
                StopPlayback();

                IsVideoSummary_ = true;
                PlaybackButtonsControl_.SetVisibility(true);
                PlaybackButtonsControl_.Visibility = Visibility.Visible;
                SliderToolTip.Visibility = Visibility.Visible;               

                // The result of StartPlaybackVideoSummary becomes the result of this call.
                res = StartPlaybackVideoSummary();
            
                return res; 
            }
            catch (Exception ex)
            {            
                s_log.Error("StartVideoSummary error: ", ex);
                return false;
            }
        }
        
        void VideoControl_ResumeVideo(object sender, EventArgs e)
        {
            ResumeVideo();
        }

        void VideoControl_PauseVideo(object sender, EventArgs e)
        {
            PauseVideo();
        }

        /// <summary>
        /// The summary control reports progress in slider units, which are written straight to the
        /// slider.
        /// </summary>
        void VideoControl_PlaybackTimeChanged(object sender, PlaybackTimeChangedEventArgs e)
        {
            // During video playback - keep time slider value updated
            Slider_Timeline.Value = e.TimeMS;            
        }

        /// <summary>
        /// Requires a summary control from StartVideoSummary; for single clips VideoControl is
        /// null.
        /// </summary>
        public ObjectMetaData[] GetMergedObjectData()
        {
            VideoSummaryPlaybackControl playControlSummary = (VideoSummaryPlaybackControl)VideoControl;
            return playControlSummary.GetMergedObjectData();            
        }
        #endregion

        #region Public methods (stop/start playback)

        /// <summary>
        /// Stops playback and puts the control back in its idle state. The timer stops first so no
        /// tick runs against media that is being torn down.
        /// </summary>
        public void StopPlayback()
        {
            TimerVideo_.Stop(); 
            
            PlaybackManagerControl.EventOverlay.Clear();

            // Only one manager is unsubscribed: the VMS manager when it is set, otherwise the file
            // manager. The VMS stream is stopped only if it was playing or a summary was active.
            if (VMSPluginMngr != null)
            {
                if (IsPlayMode || IsVideoSummary_)
                {
                    VMSPluginMngr.StopPlayback();
                }
                VideoPluginMngr_.VideoFrameReady -= VideoPluginMngr__VideoFrameReady;
                VideoPluginMngr_.VMSConnectionError -= VideoPluginMngr__VMSConnectionError;                
            }
            else if (FilePluginMngr_ != null)
            {
                FilePluginMngr_.VideoReady -= FilePluginMngr__VideoReady;
            }

            PlaybackManagerControl.StopVideo();

            // Restore playback size according to player controls
            DrawRuleBoxes_ = true;
            // NoVideo mode plus hiding the image, time and slider leaves an empty panel until the
            // next start.
            PlaybackManagerControl.PlaybackVisualMode = PlaybackVisualMode.PlaybackNoVideoMode;
            PlaybackManagerControl.img_CurrFrame.Visibility = Visibility.Hidden;
            tb_VideoTime.Visibility = Visibility.Hidden;
            Slider_Timeline.Visibility = Visibility.Hidden;

            // Disable controls and video container (in VideoSummary when playback is closed while still is loading)
            PlaybackButtonsControl_.Visibility = Visibility.Collapsed;
            // The summary control is stopped only when summary mode was active, and the flag is
            // cleared first.
            if (IsVideoSummary_)
            {
                IsVideoSummary_ = false;
                ((VideoSummaryPlaybackControl)VideoControl).StopPlayback();
            }

            EventNumber = string.Empty;
            // Shrinks back to the normal size only when the panel grows on start.
            if (FlexibleSize && ChangePlaybackSize_)
            {
                DecreaseVideo();
            }

            EventPositionList.Clear();
            // Clears the play button as well as the field, so the next start begins with the
            // button showing paused.
            IsPlayMode = false;
            Playing_ = false;
        }

        /// <summary>
        /// Starts single-clip playback for Metadata. It computes the time window, sizes the panel
        /// and starts the file or VMS plugin. The plugin's ready callback then opens the media and
        /// starts the timer.
        /// </summary>
        public void StartPlayback()
        {            
            s_log.Debug("Start Playback");

            // Returns with only a log entry if no VMS manager is set; nothing has been changed
            // yet.
            if (CurrentPluginType == VideoPluginsType.VMS && VideoPluginMngr_ == null)
            {
                s_log.Error("Video plugin is not initialized.");
                return;
            }

            // These flags mark a fresh start: the slider is set up again, the first-play pause is
            // armed, and SynchronizeTimes waits for the next ready event.
            IsVideoSummary_ = false;

            Initialization_ = false;
            FirstTimePlaying_ = true;
            IsVideoOpened_ = false;

            // Disable controls and video container (in VideoSummary when playback is closed while still is loading)          
            VideoControlContainer.Visibility = Visibility.Collapsed;
            SliderToolTip.Visibility = Visibility.Collapsed;
            
            // Enable video control buttons
            PlaybackButtonsControl_.Visibility = Visibility.Visible;

            // Clear old event overlay
            PlaybackManagerControl.EventOverlay.Clear();

            try
            {
                // Stop the timer control so that the updates will not interfere with playback start
                TimerVideo_.Stop();
                                
                #region Adjust size

                // With flexible sizing the panel grows from the normal size; full resolution uses
                // the scale factors set by the host instead of the table.
                if (FlexibleSize && ChangePlaybackSize_)
                {
                    Pair pairWH;
                    if (IsFullResolution)
                    {
                        pairWH = new Pair(WidthIncreaseScale, HeightIncreaseScale);
                    }
                    else
                    {
                        pairWH = PlaybackIncreaseSizes[PlaybackSize];
                    }
                    
                    IncreaseVideo(pairWH.Width, pairWH.Height);                   
                    // Both names refer to the same manager, so this sets its base size once, e.g.
                    // 135 * 2.9 = 391 for NormalSingleSensor.
                    PlaybackVideoControl.BasePlayBackHeight = PlaybackManagerControl.BasePlayBackHeight = (uint)(NORMAL_HEIGHT * pairWH.Height);
                    PlaybackVideoControl.BasePlayBackWidth = PlaybackManagerControl.BasePlayBackWidth = (uint)(NORMAL_WIDTH * pairWH.Width);
                }
                else if (!FlexibleSize)
                {
                    // A fixed-size layout is sized at once without animation and the slider is set
                    // up again.
                    SetPlaybackControlSize();
                }
                
                #endregion

                #region Get video from plugin
                string sourceStream = Metadata.Sensor.SourceStreamInfo;
                int vmsId = Metadata.Sensor.VmsId;
                PlaybackManagerControl.PauseOnPlaybackStart = PauseOnPlaybackStart;
                Playing_ = true;
                if (CurrentPluginType == VideoPluginsType.FILE)
                {
                    sourceStream = Metadata.Sensor.SourceStreamInfo;
                    bool useWrapper = !sourceStream.StartsWith("file:///");

                    PlaybackButtonsControl_.ShowFastSlowControls = FilePluginMngr_.Capabilities.CanChangeSpeed;

                    FilePluginMngr_.VideoReady += FilePluginMngr__VideoReady;

                    // Metadata with no stored file offset gets one here: from the plugin for
                    // wrapped sources, or from the search start time for direct files.
                    if (Metadata.FileEventOffsetMSec == 0u)
                    {
                        // We calculate offset for old metadata not having offset. Stored metadata has calculated offset within indexing.
                        if (useWrapper)
                        {
                              BaseVideoPlugin.ThumbnailQueryInfo info =
                                  new BaseVideoPlugin.ThumbnailQueryInfo(Metadata.EventTime, Metadata.Sensor.Id,
                                                                         Metadata.Sensor.AMPPort,
                                                                         Metadata.Sensor.SourceStreamInfo,
                                                                         Metadata.FirstObjectAppearance,
                                                                         Metadata.LastObjectAppearance, 0);

                            AVIFileThumbQuery query = new AVIFileThumbQuery(info);
                            Metadata.FileEventOffsetMSec = FilePluginMngr_.GetEventOffset(query);
                        }
                        else
                        {
                            TimeSpan startOffset = Metadata.EventTime - Metadata.Sensor.OfflineSearchStartTime;
                            Metadata.FileEventOffsetMSec = (uint)startOffset.TotalMilliseconds;
                        }
                    }

                    // Calculate start playback time relative to file start 
                    TimeSpan firstAppTime = TimeSpan.FromTicks(Metadata.EventTime.Ticks - Metadata.FirstObjectAppearance.Ticks);
                    // How far into the file the first object appearance lies. For example, a file
                    // offset of 20000 ms with the event 8 s after first appearance gives 12000 ms.
                    double eventFileOffset = Metadata.FileEventOffsetMSec - firstAppTime.TotalMilliseconds;

                    // Adjust start time so that enough pre-event time remains before playback is cut
                    if (eventFileOffset < VideoPlaybackOffsetFromStart)
                    {
                        // The pre-roll is capped so StartTime_ is never before the file start: a
                        // 15000 ms setting becomes 12000 in the example above, and the lower value
                        // is kept afterwards.
                        VideoPlaybackOffsetFromStart = (uint)eventFileOffset;
                    }

                    // The window runs from first appearance minus the pre-roll to last appearance
                    // plus the post-roll; the end time is also stored in the metadata as its
                    // export end.
                    StartTime_ = Metadata.FirstObjectAppearance.AddMilliseconds(-(long)VideoPlaybackOffsetFromStart);
                    EndTime_ = Metadata.ExportEndTime = Metadata.LastObjectAppearance.AddMilliseconds(VideoPlaybackOffsetFromEnd);
                    uint ampPort = Metadata.Sensor.AMPPort;

                    // If MaxVehiclePlaybackTime is specified, then end playback time will be event time + MaxVehiclePlaybackTime
                    DateTime maxVehicleEndTime =
                        (Metadata.EventTime + TimeSpan.FromSeconds(MaxVehiclePlaybackTime)).AddMilliseconds(
                            VideoPlaybackOffsetFromEnd);
                    // For example, EventTime 10:00:00 with MaxVehiclePlaybackTime 30 and a 5000 ms
                    // post-roll caps EndTime_ at 10:00:35 when the last appearance runs later.
                    if (LimitVideoPlaybackTime && (maxVehicleEndTime < EndTime_))
                    {
                        EndTime_ = maxVehicleEndTime;
                    }

                    // Then this used in video expansion                        
                    PlaybackManagerControl.PlaybackVisualMode = PlaybackVisualMode.PlaybackMediaMode;

                    if (!IsFullResolution)
                    {
                        PlaybackManagerControl.PlaybackVisualMode = PlaybackVisualMode.PlaybackMediaMode;
                    }

                    // Milliseconds from the search start to StartTime_; for direct files it
                    // becomes MovieOffset_ in FilePluginMngr__VideoReady.
                    uint evOffset = (uint)(StartTime_ - Metadata.Sensor.OfflineSearchStartTime).TotalMilliseconds;
                    // A worker thread is used so the ready handler's wait for the grow animation
                    // happens off the UI thread. That wait can only finish while the UI thread is
                    // free to run Animation_Completed.
                    Thread thread = new Thread(() =>
                    {
                        if (useWrapper)
                        {
                            FilePluginMngr_.StartPlayback(sourceStream, ampPort, StartTime_,
                                                        EndTime_);
                        }
                        else
                        {
                            // A direct file gets ready args with a zero size, which lets the ready
                            // handler query the real resolution when
                            // IsOpenedVideoWithoutResolution is set.
                            FileVideoPlugin.VideoReadyEventArgs args = new FileVideoPlugin.VideoReadyEventArgs(new Uri(sourceStream).LocalPath, StartTime_, EndTime_, evOffset, new System.Windows.Size(0, 0));
                            FilePluginMngr__VideoReady(this, args);
                        }
                    });
                    thread.Start();
                }
                else
                {
                    // Frame and error handlers are subscribed before the stream is requested so
                    // the first frame is not missed.
                    if (VideoPluginMngr_ != null)
                    {
                        VideoPluginMngr_.VideoFrameReady += VideoPluginMngr__VideoFrameReady;
                        VideoPluginMngr_.VMSConnectionError += VideoPluginMngr__VMSConnectionError;
                        PlaybackButtonsControl_.ShowFastSlowControls = VideoPluginMngr_.Capabilities.CanChangeSpeed;
                    }
                    var vphos = VideoPlaybackOffsetFromStart;
                    // The VMS window uses the same pre-roll and post-roll as the file branch, but
                    // without capping the pre-roll.
                    StartTime_ = Metadata.FirstObjectAppearance.AddMilliseconds(-vphos);
                    EndTime_ = Metadata.LastObjectAppearance.AddMilliseconds(VideoPlaybackOffsetFromEnd);

                    // If MaxVehiclePlaybackTime is specified, then end playback time will be event time + MaxVehiclePlaybackTime
                    DateTime maxVehicleEndTime =
                        (Metadata.EventTime + TimeSpan.FromSeconds(MaxVehiclePlaybackTime)).AddMilliseconds(
                            VideoPlaybackOffsetFromEnd);
                    if (LimitVideoPlaybackTime && (maxVehicleEndTime < EndTime_))
                    {
                        EndTime_ = maxVehicleEndTime;
                    }

                    // Then this used in video expansion
                    PlaybackManagerControl.Metadata = Metadata;
                    PlaybackManagerControl.PlaybackVisualMode = PlaybackVisualMode.PlaybackVideoMode;
                    // VMS playback has no media-open event, so the slider is set up here instead
                    // of in a ready handler.
                    InitSlider();

                    // The stream is requested later on the dispatcher. In full-resolution mode no
                    // request is made here; the restart comes from RunVideoFromPosition when the
                    // first frame arrives.
                    if (!IsFullResolution)
                    {
                        Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                VideoPluginMngr_.StartPlayback(sourceStream, StartTime_, EndTime_, vmsId);
                            }));                        
                    }
                }            
                #endregion

                // Records the starting window so EnableDisableArrows can limit how far it is later
                // extended or shortened.
                OriginalStartTime_ = StartTime_;
                OriginalEndTime_ = EndTime_;

                TimeToPlay_ = TimeSpan.FromTicks(EndTime_.Ticks - StartTime_.Ticks);
                tb_VideoTime.Visibility = Visibility.Visible;
                // Playback is marked as running unless it is to pause on the first frame.
                IsPlayMode = !PauseOnPlaybackStart_;  // Set play mode
            }
            catch (Exception ex)
            {
                // Any failure closes the progress window, tells the user, logs the exception and
                // returns the control to idle.
                CloseConnectionProgressWindow();
                // Call playback's event manager to open file in current player and show error                
                UserMessage um = new
                            UserMessage(ImageType.Error,
                            RalleBex.VideoViewer.Properties.Resources.CAPTION_VIDEO, RalleBex.VideoViewer.Properties.Resources.MSG_PLAY_VIDEO_ERROR);
                um.ShowDialog();
                s_log.Error("Error playing video. Exception: " + ex.ToString());
                StopPlayback();
            }
        }

        WPFUtils.ConnectionProgressWindow WaitWindow_ = null;

        void OpenConnectionProgressWindow()
        {
            // Shown only when nothing is connected yet and the sensor's VMS is a Valnebex one.
            if (VideoPluginMngr_.IsAnyConnected() == true || VideoPluginMngr_.GetVideoPluginType(Metadata.Sensor.VmsId) != VideoPluginType.Valnebex)
            {
                return;
            }
            
             // The window is made topmost after it is shown.
             WaitWindow_ = new WPFUtils.ConnectionProgressWindow();
             WaitWindow_.Show();
             WaitWindow_.Topmost = true;
        }

        void CloseConnectionProgressWindow()
        {
            // The window reference is kept after Close, and a hidden window is left open.
            if (WaitWindow_ != null && WaitWindow_.Visibility == Visibility.Visible)
            {
                WaitWindow_.Close();           
            }           
        }

        /// <summary>
        /// Starts the summary control under LockPlaybackObject. It also disables rule-box drawing,
        /// which turns off PTZ cropping for the summary frames.
        /// </summary>
        private bool StartPlaybackVideoSummary()
        {
            s_log.Debug("Start Playback Video Summary");

            Initialization_ = false;
            DrawRuleBoxes_ = false;

            // Enable controls and video container in case it's disnabled (in VideoSummary when playback is closed while still is loading)
            VideoControlContainer.Visibility = Visibility.Visible;
            SliderToolTip.Visibility = Visibility.Visible;
            PlaybackButtonsControl_.ShowFastSlowControls = false;

            FirstTimePlaying_ = true;
            // The button is set to playing while the summary starts, and is set back to paused
            // below when pause-on-start is on.
            PlaybackButtonsControl_.IsPlaying = true;

            lock (LockPlaybackObject)
            {

                VideoControl.StartPlayback();
                PlayBackTime = VideoControl.PlayBackTime;

                try
                {
                    // If expanded time then fill up events in time control first
                    if (PauseOnPlaybackStart)
                    {
                        // A VMS stream is resumed so frames arrive; the pending pause set in
                        // VideoControl_VideoReady then stops it after the first frames.
                        if (CurrentPluginType == VideoPluginsType.VMS)
                        {
                            ResumeVideo();
                        }
                        PlaybackButtonsControl_.IsPlaying = false;
                        FirstTimeVideoSummary_ = true;
                    }

                    tb_VideoTime.Visibility = Visibility.Visible;
                    // Sets both the play mode and the button state, overriding the paused button
                    // set above. The pending pause in VideoControl_VideoReady clears it again.
                    IsPlayMode = true;
                    return true;
                }
                catch (Exception ex)
                {
                    UserMessage um = new
                    UserMessage(ImageType.Error, RalleBex.VideoViewer.Properties.Resources.CAPTION_VIDEO, RalleBex.VideoViewer.Properties.Resources.MSG_PLAY_VIDEO_ERROR);
                    um.ShowDialog();
                    s_log.Error("Error playing video. Exception: " + ex.ToString());
                    StopPlayback();
                    return false;
                }
            }                        
        }

        #endregion

        #region Player control size/resize

        // Get default video size
        public void SetPlaybackControlSize()
        {            
            // In full-resolution mode the caller has already set PlayBackWidth and PlayBackHeight,
            // so the table size is not applied.
            if (!IsFullResolution_)
            {
                Size resolution = GetDefaultPlayabackResolutionByRatio(PlaybackSize);
                PlayBackWidth = (uint)resolution.Width;
                PlayBackHeight = (uint)resolution.Height;
            }
            
            VideoPanel.Height = PlayBackHeight;
            VideoPanel.Width = PlayBackWidth;


            // Also update progress bar and the rest of the controls
            PlaybackVideoControl.BasePlayBackHeight = PlayBackHeight;
            // Both names refer to the same manager, so both assignments set the same base size.
            PlaybackVideoControl.BasePlayBackWidth = PlayBackWidth;
            PlaybackManagerControl.BasePlayBackHeight = PlayBackHeight;
            PlaybackManagerControl.BasePlayBackWidth = PlayBackWidth;
            // With virtual PTZ the media size is left as it is, because cropped frames are scaled
            // to the panel separately.
            if (!EnableVirtualPTZ)
            {
                PlaybackManagerControl.MediaHeight = PlayBackHeight;
                PlaybackManagerControl.MediaWidth = PlayBackWidth;
            }
                          
            PlaybackManagerControl.ImageCurrFrame.Height = PlayBackHeight;
            PlaybackManagerControl.ImageCurrFrame.Width = PlayBackWidth;

            // Fixed layouts always show the slider and the time text at full height, unlike
            // DecreaseVideo, which collapses them to 0.
            Slider_Timeline.Height = 25;
            tb_VideoTime.Height = 20;
            EventsControl.Height = 15;
            EventsControl.Width = (double)PlayBackWidth;

            InitSlider();
        }

        /// <summary>
        /// Size of the panel for a layout. For example, WideSingleSensor gives 2.68*180 = 482.4 by
        /// 2.1*135 = 283.5.
        /// </summary>
        public static Size GetDefaultPlayabackResolutionByRatio(PlaybackVideoSize size)
        {
            Pair widthHeinghtRatio = PlaybackIncreaseSizes[size];
            return new Size(widthHeinghtRatio.Width * NORMAL_WIDTH, widthHeinghtRatio.Height * NORMAL_HEIGHT);
        }

        /// <summary>
        /// Shows the full-resolution icon only for the two largest layouts, and only when the
        /// default panel covers no more than 66% of the source's area. For example, 1280x720 maps
        /// to ThreeByFour (801 x 472.5 = 378472.5) against 921600, a ratio of 0.41, so the icon is
        /// Visible.
        /// </summary>
        public static Visibility GetFullResVisibility(Size resolution)
        {
            Visibility result = Visibility.Collapsed;

            PlaybackVideoSize size = GetPlaybackSizebyResolution(resolution);
            // Don't show the icon for normal (don't increase normal sizes)            
            if (size == PlaybackVideoSize.ThreeByFour || size == PlaybackVideoSize.ThreeByThree)
            {
                Size defaultResolution = GetDefaultPlayabackResolutionByRatio(size);
                double defPlaybackSize = defaultResolution.Height * defaultResolution.Width;
                double realPlaybackSize = resolution.Height * resolution.Width;            

                // if default playback area is less then 66% then show the icon
                if (defPlaybackSize / realPlaybackSize <= 0.66f)
                {
                    result = Visibility.Visible;
                }
            }
            return result;
        }

        /// <summary>
        /// Same 66% area test as GetFullResVisibility, but for any layout. A zero-area source gives
        /// an infinite ratio and stays Collapsed.
        /// </summary>
        public static Visibility GetEnableVirtualPTZVisibility(Size resolution, PlaybackVideoSize size)
        {
            Visibility result = Visibility.Collapsed;

            Size defaultResolution = GetDefaultPlayabackResolutionByRatio(size);
            double defPlaybackSize = defaultResolution.Height * defaultResolution.Width;
            double realPlaybackSize = resolution.Height * resolution.Width;

            // if default playback area is less then 66% then show the icon
            if (defPlaybackSize / realPlaybackSize <= 0.66f)
            {
                result = Visibility.Visible;
            }
        
            return result;
        }

        /// <summary>
        /// Picks a layout from the source size. Ratios below 1.5 give ThreeByThree above 390x290
        /// and TwoByTwo otherwise (704x576 gives ThreeByThree, 352x288 gives TwoByTwo). Wider
        /// sources give TwoByThree up to 600 pixels wide and ThreeByFour above that (480x270 gives
        /// TwoByThree, 640x360 gives ThreeByFour).
        /// </summary>
        public static PlaybackVideoSize GetPlaybackSizebyResolution(Size resolution)
        {
            // A zero or empty size falls back to the smallest layout without dividing.
            if (resolution.Height == 0 || resolution.Width == 0 || resolution.IsEmpty)
            {
                return PlaybackVideoSize.TwoByTwo;
            }

            float ratio = (float)(resolution.Width / resolution.Height);

            PlaybackVideoSize size = PlaybackVideoSize.TwoByTwo;

             if(ratio < 1.5f)
             {
                  if (resolution.Width > 390 || resolution.Height > 290)
                  {
                      size = PlaybackVideoSize.ThreeByThree;
                  }
             }
             else
             {
                 if (resolution.Width <= 600)
                 {
                     size = PlaybackVideoSize.TwoByThree;
                 }
                  else                   
                 {
                     size = PlaybackVideoSize.ThreeByFour;
                 }
            }

            return size;
        }

        /// <summary>
        /// Grows the panel from the normal size to the given scales over 0.4 s. For example, scales
        /// of 2.15 give 387 x 290 after the uint casts truncate 290.25. AnimationCompleted_ stays
        /// false until the height animation completes.
        /// </summary>
        public void IncreaseVideo(float scaleWidth, float scaleHeight)
        {
            AnimationCompleted_ = false;
            PlayBackWidth = (uint)(NORMAL_WIDTH * scaleWidth);
            PlayBackHeight = (uint)(NORMAL_HEIGHT * scaleHeight);

            // The animations start from NORMAL_WIDTH and NORMAL_HEIGHT, not from the current size,
            // so growing always begins at the collapsed size.
            DoubleAnimation heightAnimation = new DoubleAnimation();
            heightAnimation.From = NORMAL_HEIGHT;
            heightAnimation.To = PlayBackHeight;

            DoubleAnimation widthAnimation = new DoubleAnimation();
            widthAnimation.From = NORMAL_WIDTH;
            widthAnimation.To = PlayBackWidth;

            DoubleAnimation progressBarHeightAnimation = new DoubleAnimation();
            progressBarHeightAnimation.From = Slider_Timeline.Height;
            progressBarHeightAnimation.To = 25;

            EventsControl.Height = 15;
            
            DoubleAnimation videoTimeHeightAnimation = new DoubleAnimation();
            videoTimeHeightAnimation.From = tb_VideoTime.Height;
            videoTimeHeightAnimation.To = 18;
            
            heightAnimation.Duration = widthAnimation.Duration = progressBarHeightAnimation.Duration = videoTimeHeightAnimation.Duration = new Duration(TimeSpan.Parse("0:0:0.4"));

            heightAnimation.AccelerationRatio = widthAnimation.AccelerationRatio =
            progressBarHeightAnimation.AccelerationRatio = videoTimeHeightAnimation.AccelerationRatio = 0.7;

            // Only the height animation reports completion. The same timeline drives two elements,
            // and Animation_Completed detaches itself from the clock that fires.
            heightAnimation.Completed += Animation_Completed;

            VideoPanel.BeginAnimation(FrameworkElement.HeightProperty, heightAnimation);
            VideoPanel.BeginAnimation(FrameworkElement.WidthProperty, widthAnimation);

            PlaybackManagerControl.ImageCurrFrame.BeginAnimation(FrameworkElement.HeightProperty, heightAnimation);
            PlaybackManagerControl.ImageCurrFrame.BeginAnimation(FrameworkElement.WidthProperty, widthAnimation);
            // The media size jumps straight to the target while the surrounding panel animates.
            PlaybackManagerControl.MediaHeight = PlayBackHeight;
            PlaybackManagerControl.MediaWidth = PlayBackWidth;
               

            Slider_Timeline.BeginAnimation(FrameworkElement.HeightProperty, progressBarHeightAnimation);
            tb_VideoTime.BeginAnimation(FrameworkElement.HeightProperty, videoTimeHeightAnimation);            
            
        }

        /// <summary>
        /// Shrinks back to 180 x 135 over 0.1 s and collapses the slider, time text and events
        /// strip to height 0. It also hides the metadata icons that only make sense at the larger
        /// size.
        /// </summary>
        private void DecreaseVideo()
        {
            PlayBackWidth = (uint)NORMAL_WIDTH;
            PlayBackHeight = (uint)NORMAL_HEIGHT;

            if (Metadata != null)
            {
                Metadata.VisFullResolution = Visibility.Collapsed;
                Metadata.VisShowBoxes = Visibility.Collapsed;
                Metadata.ExpandShrinkVisibility = Visibility.Collapsed;
            }


            DoubleAnimation heightAnimation = new DoubleAnimation();
            // Starts from the current media size, because the panel may have been enlarged by
            // IncreaseVideo or ChangeVideoSize.
            heightAnimation.From = PlaybackManagerControl.MediaHeight;
            heightAnimation.To = PlayBackHeight;

            DoubleAnimation widthAnimation = new DoubleAnimation();
            widthAnimation.From = PlaybackManagerControl.MediaWidth;
            widthAnimation.To = PlayBackWidth;

            DoubleAnimation progressBarHeightAnimation = new DoubleAnimation();
            progressBarHeightAnimation.From = Slider_Timeline.Height;
            progressBarHeightAnimation.To = 0;

            EventsControl.Height = 0;
            
            DoubleAnimation videoTimeHeightAnimation = new DoubleAnimation();
            videoTimeHeightAnimation.From = tb_VideoTime.Height;
            videoTimeHeightAnimation.To = 0;

            heightAnimation.Duration = widthAnimation.Duration = progressBarHeightAnimation.Duration = videoTimeHeightAnimation.Duration = new Duration(TimeSpan.Parse("0:0:0.10"));

            heightAnimation.AccelerationRatio = widthAnimation.AccelerationRatio =
            progressBarHeightAnimation.AccelerationRatio = videoTimeHeightAnimation.AccelerationRatio = 0.7;

          
            Slider_Timeline.BeginAnimation(FrameworkElement.HeightProperty, progressBarHeightAnimation);
            tb_VideoTime.BeginAnimation(FrameworkElement.HeightProperty, videoTimeHeightAnimation);
            

            VideoPanel.BeginAnimation(FrameworkElement.HeightProperty, heightAnimation);
            VideoPanel.BeginAnimation(FrameworkElement.WidthProperty, widthAnimation);

            PlaybackManagerControl.ImageCurrFrame.BeginAnimation(FrameworkElement.HeightProperty, heightAnimation);
            PlaybackManagerControl.ImageCurrFrame.BeginAnimation(FrameworkElement.WidthProperty, widthAnimation);
            PlaybackManagerControl.MediaHeight = PlayBackHeight;
            PlaybackManagerControl.MediaWidth = PlayBackWidth;
               
        }
        
        /// <summary>
        /// Resizes a running panel to the table size for PlaybackSize without touching the slider
        /// or time text. The markers are cleared because their pixel positions depend on the width.
        /// </summary>
        public void ChangeVideoSize()
        {
            // Clear events from progress bar
            EventPositionList.Clear();

            Pair p = PlaybackIncreaseSizes[PlaybackSize];
            PlayBackWidth = (uint)(NORMAL_WIDTH * p.Width);
            PlayBackHeight = (uint)(NORMAL_HEIGHT * p.Height);

            DoubleAnimation heightAnimation = new DoubleAnimation();
            heightAnimation.From = PlaybackManagerControl.MediaHeight;
            heightAnimation.To = PlayBackHeight;

            DoubleAnimation widthAnimation = new DoubleAnimation();
            widthAnimation.From = PlaybackManagerControl.MediaWidth;
            widthAnimation.To = PlayBackWidth;

            // Unlike IncreaseVideo, no completion handler is attached, so AnimationCompleted_ is
            // not changed.
            heightAnimation.Duration = widthAnimation.Duration = new Duration(TimeSpan.Parse("0:0:0.10"));

            heightAnimation.AccelerationRatio = widthAnimation.AccelerationRatio = 0.7;

            VideoPanel.BeginAnimation(FrameworkElement.HeightProperty, heightAnimation);
            VideoPanel.BeginAnimation(FrameworkElement.WidthProperty, widthAnimation);

            PlaybackManagerControl.ImageCurrFrame.BeginAnimation(FrameworkElement.HeightProperty, heightAnimation);
            PlaybackManagerControl.ImageCurrFrame.BeginAnimation(FrameworkElement.WidthProperty, widthAnimation);
            PlaybackManagerControl.MediaHeight = PlayBackHeight;
            PlaybackManagerControl.MediaWidth = PlayBackWidth;


            PlaybackVideoControl.BasePlayBackHeight = PlaybackManagerControl.BasePlayBackHeight = PlayBackHeight;
            PlaybackVideoControl.BasePlayBackWidth = PlaybackManagerControl.BasePlayBackWidth = PlayBackWidth;
        }

        /// <summary>
        /// Detaches from the clock that fired and releases the waits in the ready handlers and in
        /// SetEventPosition.
        /// </summary>
        private void Animation_Completed(object sender, EventArgs e)
        {
            ((AnimationClock)sender).Completed -= Animation_Completed;
            AnimationCompleted_ = true;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Formats the elapsed and total clip time as "mm:ss / mm:ss"; for example, 75000 ms of a
        /// 90 s clip shows "01:15 / 01:30". Only the Minutes and Seconds components are used.
        /// </summary>
        private void SetCurrentEventTime()
        {
            TimeSpan sliderValue = TimeSpan.FromMilliseconds((long)Slider_Timeline.Value);

            if (!IsVideoSummary_)
            {
                EventsTimeInfo = string.Format("{0:D2}:{1:D2} / {2:D2}:{3:D2}", sliderValue.Minutes, sliderValue.Seconds,
                                               TimeToPlay_.Minutes, TimeToPlay_.Seconds);
            }

        }

        /// <summary>
        /// The per-tick synchronisation. A summary defers to its control; a single clip maps the
        /// media position or PlayBackTime to the slider, loops at the end of the window, redraws
        /// overlays and decides when the first-play pause happens.
        /// </summary>
        private void SynchronizeTimes()
        {
            // If video is not opened yet, return
            if (!IsVideoOpened_)
            {
                return;
            }
            
            try
            {
                // Set sliders
                if (IsVideoSummary_)
                {
                    // The summary control computes the time, labels and button states, and this
                    // control copies them.
                    VideoSummaryPlaybackControl videoSummaryPlayback = (VideoSummaryPlaybackControl)VideoControl;
                    videoSummaryPlayback.SynchronizeTimes(PlayBackTime);

                    EventsTimeInfo = videoSummaryPlayback.EventsTimeInfo;
                    EventNumber = videoSummaryPlayback.EventNumber;
                    PlayBackTime = videoSummaryPlayback.PlayBackTime;

                    PlaybackButtonsControl_.EnableNext = videoSummaryPlayback.EnableSummaryNext;
                    PlaybackButtonsControl_.EnableBack = videoSummaryPlayback.EnableSummaryBack;
                
                    DrawOverlays();   
                }
                else
                {                    
                    // The arrow buttons are re-evaluated on every tick, because the window and the
                    // media duration can change.
                    EnableDisableArrows();

                    // If we are playing video from file, then change time control - if not - ignore
                    if (CurrentPluginType == VideoPluginsType.FILE)
                    {
                        // In media mode
                        if (!PlaybackManagerControl.HasVideo)
                        {
                            // No video loaded yet means there is no position to read.
                            return;
                        }

                        // Set value so that slider will position along with file mediel element
                        TimeSpan movieTime = PlaybackManagerControl.MediaPosition;
                        // Playing past the window or the media end jumps back to MovieOffset_, so
                        // the clip loops. For example, offset 45 s with a 90 s window and media at
                        // 135.1 s is reset to 45 s and the slider to 0.
                        if ( movieTime >= PlaybackManagerControl.MediaDuration || movieTime - MovieOffset_ > TimeToPlay_)
                        {
                            movieTime = PlaybackManagerControl.MediaPosition = MovieOffset_;
                        }
                        else if (PlayBackTime < StartTime_)                        
                        {                            
                           // A time before the window goes back to the position stored through
                           // LastPosition.
                           movieTime = PlaybackManagerControl.MediaPosition = PlaybackManagerControl.LastPosition; 
                        }

                        TimeSpan playbackTime = movieTime - MovieOffset_;

                        // This is to fix sometimes time bagging to exccced end time.
                        if (playbackTime >= TimeSpan.Zero)
                        {
                            // Negative values, which can occur just after a seek, are clamped to
                            // StartTime_.
                            PlayBackTime = StartTime_ + playbackTime;                            
                        }
                        else
                        {
                             PlayBackTime = StartTime_;                            
                        }

                        Slider_Timeline.Value = playbackTime.TotalMilliseconds;

                        // Pause the video at the 1 frame in case of local video playback
                        if (PauseOnPlaybackStart && FirstTimePlaying_)
                        {
                            // With virtual PTZ, the first-play pause waits until a cropped frame
                            // is actually visible; otherwise it is set up on the first tick.
                            if ((!EnableVirtualPTZ_) 
                                || (EnableVirtualPTZ_ 
                                    && PlaybackManagerControl.VideoFrame != null
                                    && PlaybackManagerControl.ImageCurrFrame.Visibility == Visibility .Visible))
                           
                            {
                                TimeToPauseCount = 0;
                                IsPlayMode = false;
                                IsPaused_ = true;
                                FirstTimePlaying_ = false;
                            }
                        }
                    }
                
                    // Shared by file and VMS playback. For VMS this is the only place the slider
                    // follows PlayBackTime, which comes from the frame handler.
                    if (PlayBackTime >= StartTime_)
                    {
                        if (!PauseOnPlaybackStart || !FirstTimePlaying_)
                        {
                            // During the first-play pause window the slider is left where the file
                            // branch put it.
                            Slider_Timeline.Value = (EventSliderValue_ +
                                                     TimeSpan.FromTicks(PlayBackTime.Ticks - StartTime_.Ticks).
                                                         TotalMilliseconds);
                        }
                    }

                    // Draw rectangles for detected objects only during playback
                    if (IsPlayMode)
                    {
                        // Overlays are redrawn only while playing; seeks redraw them themselves
                        // while paused.
                        DrawOverlays();
                    }

                    SetCurrentEventTime();

                    if (EventPositionList.Count == 0 && IsPlayMode)
                    {
                        // Fills in the marker once playback has started, if an earlier attempt was
                        // skipped during the animation.
                        SetEventPosition(Metadata, PlayBackWidth);
                    }

                    // A second first-frame check that also covers VMS playback: once any frame
                    // exists, a pending pause is set and the first-play window ends.
                    if (!IsFullResolution_ && PauseOnPlaybackStart && FirstTimePlaying_ && PlaybackManagerControl.VideoFrame != null)
                    {
                        IsPlayMode = false;
                        IsPaused_ = true;
                        FirstTimePlaying_ = false;
                    }
                }
            }
            catch (Exception ex)
            {
                s_log.Error("Error get video. Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Enables each extend and shorten arrow from how far the window has moved from
        /// OriginalStartTime_ and OriginalEndTime_, in 60 s steps. For example, after two start
        /// extensions diffTimeStart is 120 s, so shortening is allowed and extension stays allowed
        /// up to 29 steps.
        /// </summary>
        private void EnableDisableArrows()
        {
            TimeSpan elapsedTime = TimeSpan.FromMilliseconds(EXPAND_TIME);
            DateTime currentTime = DateTime.Now;
            TimeSpan diffTimeStart = TimeSpan.FromTicks(OriginalStartTime_.Ticks - StartTime_.Ticks);
            TimeSpan diffTimeEnd = TimeSpan.FromTicks(EndTime_.Ticks - OriginalEndTime_.Ticks);
            // How far EndTime_ lies before now; the end can only be extended when more than 60 s
            // of recorded time already exist after it.
            TimeSpan nextEventDiff = TimeSpan.FromTicks(currentTime.Ticks - EndTime_.Ticks);

            // Shorten arrows
            PlaybackButtonsControl_.EnableShortenStart = diffTimeStart >= elapsedTime;
            PlaybackButtonsControl_.EnableShortenEnd = diffTimeEnd >= elapsedTime;

            // Expand arrows (only up to 29 minutes)            
            PlaybackButtonsControl_.EnableExpandStart = diffTimeStart.Ticks <= elapsedTime.Ticks * 29;
            PlaybackButtonsControl_.EnableExpandEnd = diffTimeEnd.Ticks <= elapsedTime.Ticks * 29 && elapsedTime.Ticks < nextEventDiff.Ticks;

            if (CurrentPluginType == VideoPluginsType.FILE)
            {
                // File playback also needs 60 s of file before MovieOffset_, and 60 s of media
                // after the window's end.
                PlaybackButtonsControl_.EnableExpandStart = PlaybackButtonsControl_.EnableExpandStart && MovieOffset_ >= elapsedTime;
                PlaybackButtonsControl_.EnableExpandEnd = PlaybackButtonsControl_.EnableExpandEnd &&
                    PlaybackManagerControl.MediaDuration >= (MovieOffset_ + TimeToPlay_ + elapsedTime);
            }
        }

        /// <summary>
        /// Draws the object boxes over the video, scaled to the panel's actual size. A single clip
        /// draws its own metadata; a summary lets its control draw.
        /// </summary>
        private void DrawOverlays()
        {
            if (!IsVideoSummary_)
            {
                // Skipped only when PTZ cropping is active (PTZ on, rule boxes on, not full
                // resolution), because the frame is then already cropped to the boxes.
                if (IsFullResolution_ || !EnableVirtualPTZ_ || (EnableVirtualPTZ_ && !DrawRuleBoxes_))
                {
                    List<ObjectMetaData> items = new List<ObjectMetaData>();
                    items.Add(Metadata);
                    PlaybackManagerControl.DrawOverlay(items, VideoPanel.ActualWidth, VideoPanel.ActualHeight);
                }
            }
            else
            {
                VideoSummaryPlaybackControl vsControl = (VideoSummaryPlaybackControl)VideoControl;
                vsControl.DrawOverlays(VideoPanel.ActualWidth, VideoPanel.ActualHeight);
            }
        }


        /// <summary>
        /// Reloads the file player only when the name differs case-insensitively, pausing before
        /// the swap and resuming after it.
        /// </summary>
        private void LoadFileName(string fileName)
        {
            if (CurrentPluginType == VideoPluginsType.FILE)
            {
                if (LastLoadedFileName_.ToLower() != fileName.ToLower())
                {
                    PauseVideo();                    
                    LastLoadedFileName_ = fileName;
                    PlaybackManagerControl.MediaSource = new Uri(LastLoadedFileName_);
                    ResumeVideo();                    
                }
            }
        }

       #endregion

        #region Props and methods for motion data over recorded metadata

        /// <summary>
        /// Builds a Line shape from two end points with no stroke set.
        /// </summary>
        private Line GetLine(double x1, double y1, double x2, double y2)
        {            
            return new Line() {X1 = x1, Y1 = y1, X2 = x2, Y2 = y2};
        }

        #endregion
    }
}
