/*
 * Shows a video summary for one sensor inside an embedded VideoSummaryPlaybackControl and passes
 * its settings on to that control. InitSensorSettings copies the offsets and flags onto the inner
 * control, stores the metadata list and plugin managers, and then starts playback. The stored
 * plugin manager decides whether playback uses the file path or the VMS path, and which manager
 * the export uses. The playback size comes from the inner control's resolution event or from the
 * Expand/Shrink calls, each mapping view mode, sensor mode and size mode to a PlaybackVideoSize.
 * Export is capped by a minutes limit and runs in a modal window, and a double-click raises
 * CloseVideoSummary.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using log4net;
using VideoPluginFactory;
using RalleBex.Data;
using WPFUtils;
using System.Linq;
using RalleBex.VideoViewer;

namespace RalleBex.SearchControl
{
    /// <summary>
    /// Interaction logic for VideoSummaryControl.xaml
    /// </summary>
    public partial class VideoSummaryControl : UserControl
    {
        #region Members

        /// <summary>
        /// Used only by the export handler to log exceptions it swallows.
        /// </summary>
        private static ILog s_log = LogManager.GetLogger(typeof(VideoSummaryControl));

        /// <summary>
        /// PlayVideo reads the sensor of element 0 to choose the plugin path for the whole list; a
        /// null or empty list means nothing is played.
        /// </summary>
        private List<ObjectMetaData> MetaDataList_;
        /// <summary>
        /// Cast in PlayVideo to FilePluginManager or VideoPluginManager depending on the sensor, so
        /// its runtime type must match that sensor kind or the cast throws InvalidCastException.
        /// </summary>
        private BasePluginManager BasePluginManager_;
        private String VideoExportFolder_;
        private bool ShowBoundingBoxes_;

        #endregion

        #region Events

        /// <summary>
        /// Raised when the user double-clicks the video.
        /// </summary>
        public event EventHandler CloseVideoSummary;

        #endregion

        #region Properties

        /// <summary>
        /// Export uses this manager instead of BasePluginManager_ when playback is file based;
        /// InitSensorSettings overwrites it.
        /// </summary>
        public VideoPluginManager VideoPluginManagerForFiles { get; set; }
        /// <summary>
        /// These playback settings reach the inner control only when InitSensorSettings copies
        /// them, so changing them later has no effect until the next init.
        /// </summary>
        public uint VideoPlaybackOffsetFromStart { get; set; }
        public uint VideoPlaybackOffsetFromEnd { get; set; }
        public uint VideoSummaryPlaybackOffsetFromStart { get; set; }
        public uint VideoSummaryPlaybackOffsetFromEnd { get; set; }
        public Boolean PauseOnPlaybackStart { get; set; }
        public Boolean ShowDebugInfo { get; set; }
        public uint MaxVehiclePlaybackTime { get; set; }
        public Boolean LimitVideoPlaybackTime { get; set; }
        public Boolean VideoSummaryPlaybackNoGaps { get; set; }
        public Boolean DisableExportVideo { get; set; }
        
        public Boolean ShowBoundingBoxes
        {
            get { return ShowBoundingBoxes_; }
            // Pushes the value straight to the inner control so the toggle takes effect during
            // playback; the null check covers a set made before that named element exists.
            set 
            { 
                ShowBoundingBoxes_ = value;
                if (VideoSummaryPlaybackControl != null)
                {
                    VideoSummaryPlaybackControl.ShowBoundingBox = value;
                }
            }
        }

        public VideoSummaryViewMode VideoSummary_ViewMode { get; set; }

        public Boolean MultipleSensorsMode { get; set; }
        public string VideoExportFolder
        {
            get
            {
                return VideoExportFolder_;
            }
            set
            {
                VideoExportFolder_ = value;
            }
        }

        public SizeViewMode SizeViewMode { get; set; }

        /// <summary>
        /// Compared with the summary's total minutes before export; at the default 0, any summary
        /// longer than zero minutes is refused.
        /// </summary>
        public int MaxMinutesForExport { get; set; }

        public uint VideoSummaryResultsLimit { get; set; }

        #endregion

        public VideoSummaryControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// The metadata and the managers are stored before PlayVideo runs because PlayVideo reads
        /// them; the size is reset to Thumbnail on every call, whatever Expand or Shrink set
        /// before.
        /// </summary>
        public void InitSensorSettings(string videoExportFolder, List<ObjectMetaData> objectMetaData, string SensorName, 
                                        BasePluginManager basePlugin, VideoPluginManager pluginForExport)
        {
            VideoExportFolder_ = videoExportFolder;
            VideoButtonsPanel.VirtualPTZVis = Visibility.Collapsed;
            VideoButtonsPanel.IsShowBoxesChecked = ShowBoundingBoxes;
            VideoButtonsPanel.Visibility = Visibility.Visible;
            VideoSummaryPlaybackControl.ShowBoundingBox = ShowBoundingBoxes;
            VideoSummaryPlaybackControl.StopPlayback();
            VideoSummaryPlaybackControl.VideoPlaybackOffsetFromStart = VideoPlaybackOffsetFromStart;
            VideoSummaryPlaybackControl.VideoPlaybackOffsetFromEnd = VideoPlaybackOffsetFromEnd;
            VideoSummaryPlaybackControl.VideoSummaryPlaybackOffsetFromStart = VideoSummaryPlaybackOffsetFromStart;
            VideoSummaryPlaybackControl.VideoSummaryPlaybackOffsetFromEnd = VideoSummaryPlaybackOffsetFromEnd;
            VideoSummaryPlaybackControl.PauseOnPlaybackStart = PauseOnPlaybackStart;
            VideoSummaryPlaybackControl.MaxVehiclePlaybackTime = MaxVehiclePlaybackTime;
            VideoSummaryPlaybackControl.LimitVideoPlaybackTime = LimitVideoPlaybackTime;
            VideoSummaryPlaybackControl.VideoSummaryPlaybackNoGaps = VideoSummaryPlaybackNoGaps;
            VideoSummaryPlaybackControl.PlaybackSize = PlaybackVideoSize.Thumbnail;
            VideoSummaryPlaybackControl.SetPlaybackControlSize();
            tb_SensorName.Text = SensorName;
            MetaDataList_ = objectMetaData;
            BasePluginManager_ = basePlugin;
            VideoPluginManagerForFiles = pluginForExport;
            
            
            // Does nothing when objectMetaData is null or empty, and the inner control stays
            // stopped from the StopPlayback call above.
            PlayVideo();
        }

        public void StopVideo()
        {
            VideoSummaryPlaybackControl.StopPlayback();
        }

        /// <summary>
        /// Wide sizes are left as they are. Otherwise a multi-sensor heat map gets Regular, a
        /// single-sensor heat map gets Big and other modes get Medium, the same sizes the non-wide
        /// Normal branch of SetVideoSummaryPlaybackSizeMode picks.
        /// </summary>
        public void ExpandPlaybackSize()
        {
            if (VideoSummaryPlaybackControl.PlaybackSize == PlaybackVideoSize.PlaybackWide ||
              VideoSummaryPlaybackControl.PlaybackSize == PlaybackVideoSize.HeatMapWide ||
               VideoSummaryPlaybackControl.PlaybackSize == PlaybackVideoSize.SummaryWide)
            {
                return;
            }

            if (VideoSummary_ViewMode == VideoSummaryViewMode.HeatMap)
            {
                if (this.MultipleSensorsMode)
                {
                    VideoSummaryPlaybackControl.PlaybackSize = PlaybackVideoSize.Regular;
                }
                else
                {
                    VideoSummaryPlaybackControl.PlaybackSize = PlaybackVideoSize.Big;
                }
            }
            else
            {
                VideoSummaryPlaybackControl.PlaybackSize = PlaybackVideoSize.Medium;
            }

            VideoSummaryPlaybackControl.SetPlaybackControlSize();
        }

        /// <summary>
        /// Mirrors ExpandPlaybackSize with Small, Mini and Tiny, which match the non-wide,
        /// non-Normal branch of SetVideoSummaryPlaybackSizeMode; wide sizes are again left
        /// unchanged.
        /// </summary>
        public void ShrinkPlaybackSize()
        {
            if (VideoSummaryPlaybackControl.PlaybackSize == PlaybackVideoSize.PlaybackWide ||
              VideoSummaryPlaybackControl.PlaybackSize == PlaybackVideoSize.HeatMapWide ||
               VideoSummaryPlaybackControl.PlaybackSize == PlaybackVideoSize.SummaryWide)
            {
                return;
            }

            if (VideoSummary_ViewMode == VideoSummaryViewMode.HeatMap)
            {
                if (this.MultipleSensorsMode)
                {
                    VideoSummaryPlaybackControl.PlaybackSize = PlaybackVideoSize.Small;
                }
                else
                {
                    VideoSummaryPlaybackControl.PlaybackSize = PlaybackVideoSize.Mini;
                }
            }
            else
            {
                VideoSummaryPlaybackControl.PlaybackSize = PlaybackVideoSize.Tiny;
            }

            VideoSummaryPlaybackControl.SetPlaybackControlSize();
        }      

        /// <summary>
        /// Runs each time the menu loads, so a change to DisableExportVideo shows on the next
        /// opening.
        /// </summary>
        private void SummaryContextMenu_Loaded(object sender, RoutedEventArgs e)
        {
            ContextMenu menu = (ContextMenu)sender;
            // Every menu item must be a MenuItem or Cast throws, and one header must equal the
            // export resource string or First throws InvalidOperationException.
            var exportMenu = menu.Items.Cast<MenuItem>().Where(item => (string)item.Header == Properties.Resources.RES_EXPORT_SUMMARY).First();
            exportMenu.Visibility = DisableExportVideo ? Visibility.Collapsed : Visibility.Visible;
        }

        private void PlayVideo()
        {
            if (MetaDataList_ != null && MetaDataList_.Count > 0)
            {
                // A running summary is stopped before the plugin manager is swapped and playback
                // restarts.
                if (VideoSummaryPlaybackControl.Metadata != null)
                {
                    if (VideoSummaryPlaybackControl.Metadata.PlaybackMode)
                    {
                        VideoSummaryPlaybackControl.StopPlayback();
                    }
                }

                if (CommonUtils.IsPCEncoder(MetaDataList_[0].Sensor.AgentDevice) || MetaDataList_[0].Sensor.SourceStreamInfo.StartsWith("file:///"))
                {
                    VideoSummaryPlaybackControl.FilePluginMngr = (FilePluginManager)BasePluginManager_;
                }
                else
                {
                    VideoSummaryPlaybackControl.VMSPluginMngr = (VideoPluginManager)BasePluginManager_;
                }

                VideoSummaryPlaybackControl.Visibility = Visibility.Visible;

                VideoSummaryPlaybackControl.StartVideoSummary(MetaDataList_);
            }
        }

        /// <summary>
        /// An aspect ratio above 1.5 counts as wide. For example 1920x1080 gives 1.78, which is
        /// wide, and 640x480 gives 1.33, which is not. A zero height with a positive width gives
        /// infinity (wide), while 0x0 gives NaN (not wide).
        /// </summary>
        private void SetVideoSummaryPlaybackSize(Size size)
        {
            if (size.Width / size.Height > 1.5)
            {
                SetVideoSummaryPlaybackSizeMode(true);
            }
            else
            {
                SetVideoSummaryPlaybackSizeMode(false);
            }

            VideoSummaryPlaybackControl.SetPlaybackControlSize();
        }

        /// <summary>
        /// Wide: a multi-sensor heat map gets HeatMapWide, a single-sensor heat map gets
        /// PlaybackWide, and other modes get SummaryWide. These wide sizes make Expand and Shrink
        /// return early until a non-wide resolution is reported.
        /// </summary>
        private void SetVideoSummaryPlaybackSizeMode(bool isWide)
        {
            if (isWide)
            {
                if (VideoSummary_ViewMode == VideoSummaryViewMode.HeatMap)
                {
                    if (this.MultipleSensorsMode)
                    {
                        VideoSummaryPlaybackControl.PlaybackSize = PlaybackVideoSize.HeatMapWide;
                    }
                    else
                    {
                        VideoSummaryPlaybackControl.PlaybackSize = PlaybackVideoSize.PlaybackWide;
                    }
                }
                else
                {
                    VideoSummaryPlaybackControl.PlaybackSize = PlaybackVideoSize.SummaryWide;
                }
            }
            else
            {
                // In the non-wide case, SizeViewMode.Normal picks the same sizes as
                // ExpandPlaybackSize and any other mode picks the Shrink sizes.
                if (VideoSummary_ViewMode == VideoSummaryViewMode.HeatMap)
                {
                    if (this.MultipleSensorsMode)
                    {
                        if (SizeViewMode == SizeViewMode.Normal)
                        {
                            VideoSummaryPlaybackControl.PlaybackSize = PlaybackVideoSize.Regular;
                        }
                        else
                        {
                            VideoSummaryPlaybackControl.PlaybackSize = PlaybackVideoSize.Small;
                        }
                    }
                    else
                    {
                        if (SizeViewMode == SizeViewMode.Normal)
                        {
                            VideoSummaryPlaybackControl.PlaybackSize = PlaybackVideoSize.Big;
                        }
                        else
                        {
                            VideoSummaryPlaybackControl.PlaybackSize = PlaybackVideoSize.Mini;
                        }
                    }
                }
                else
                {
                    if (SizeViewMode == SizeViewMode.Normal)
                    {
                        VideoSummaryPlaybackControl.PlaybackSize = PlaybackVideoSize.Medium;
                    }
                    else
                    {
                        VideoSummaryPlaybackControl.PlaybackSize = PlaybackVideoSize.Tiny;
                    }
                }
            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // For example, a limit of 10 and a summary of 12.5 minutes shows the error dialog
                // and skips the export.
                int exportMinutesLimit = MaxMinutesForExport;
                if (VideoSummaryPlaybackControl.SegmentTotalPlaybackTime.TotalMinutes > exportMinutesLimit)
                {
                    UserMessage msgBox = new UserMessage(ImageType.ERROR, Properties.Resources.CAPTION_ERROR, String.Format(Properties.Resources.WRN_EXPORT_TOO_LONG, exportMinutesLimit));
                    msgBox.ShowDialog();
                    return;
                }

                DateTime exportDateTime = new DateTime(VideoSummaryPlaybackControl.PlayBackTime.Ticks);
                // The play state is captured before the modal dialog opens so playback can be
                // resumed after it closes.
                bool isPlayMode = VideoSummaryPlaybackControl.IsPlayMode;
                BasePluginManager pluginMnr = null;
                // File-based summaries export through VideoPluginManagerForFiles; the others use
                // the same manager as playback.
                if (BasePluginManager_ is FilePluginManager)
                {
                    pluginMnr = VideoPluginManagerForFiles;
                }
                else
                {
                    pluginMnr = BasePluginManager_;
                }
                ExportVideoWindow exportWindow = new ExportVideoWindow(VideoExportFolder_, pluginMnr, VideoSummaryPlaybackControl.VideoSummarySegments, VideoSummaryPlaybackControl.SegmentTotalPlaybackTime,
                    VideoSummaryPlaybackControl.VideoSummaryPlaybackOffsetFromStart, VideoSummaryPlaybackControl.VideoSummaryPlaybackOffsetFromEnd, isPlayMode);
                // The export never includes bounding boxes, whatever ShowBoundingBoxes is set to.
                exportWindow.ShowBoundingBoxes = false;
                
                // ShowDialog blocks until the export window closes, so the resume check below runs
                // after the export finishes.
                exportWindow.ShowDialog();

                // Playback is resumed only for file-based sources that were playing before; VMS
                // playback gets no resume call.
                if ((BasePluginManager_ is FilePluginManager))
                {
                    if (isPlayMode)
                    {
                        VideoSummaryPlaybackControl.ResumeVideo();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged only, and no message is shown to the user.
                s_log.Error("Start video summary export error: ", ex);
            }
        }

        private void VideoSummaryPlaybackControl_DblClickVideo(object sender, EventArgs e)
        {
            // The null check makes the double-click a no-op when nothing subscribes.
            if (CloseVideoSummary != null)
            {
                CloseVideoSummary(this, new EventArgs());
            }
        }

        private void VideoSummary_ShowBoxesChecked(object sender, RoutedEventArgs e)
        {
            // Goes through the property so the inner control updates at once.
            ShowBoundingBoxes = true;
        }

        private void VideoSummary_ShowBoxesUnchecked(object sender, RoutedEventArgs e)
        {
            ShowBoundingBoxes = false;
        }

        /// <summary>
        /// The inner control reports its image resolution here, and the aspect ratio of that
        /// resolution sets the wide or non-wide size.
        /// </summary>
        private void VideoSummaryPlaybackControl_UpdatePlaybackSize(object sender, UpdatePlaybackSizeEventArgs args)
        {
            SetVideoSummaryPlaybackSize(args.ImageResolution);
        }
    }
}
