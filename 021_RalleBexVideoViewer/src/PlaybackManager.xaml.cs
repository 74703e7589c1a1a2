using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using MiraTia.Data.Contracts.MetadataHelper;
using RalleBex.Data;
using WSManager.ViGateway;

namespace RalleBex.VideoViewer
{
    /// <summary>
    /// The video surface driven by PlaybackControl. In PlaybackMediaMode it plays a recorded file
    /// in a ViMediaElement; in PlaybackVideoMode it shows the frames a VMS plug-in delivers
    /// (VideoFrame). Object boxes are drawn over both as EventOverlay. With EnableVirtualPTZ a
    /// playing file is shown through img_CurrFrame as frames cropped around the object.
    /// </summary>
    public partial class PlaybackManager : UserControl
    {
        private static log4net.ILog s_log = log4net.LogManager.GetLogger(typeof(PlaybackManager));

        private PlaybackVisualMode PlaybackVisualMode_ = PlaybackVisualMode.PlaybackNoVideoMode;
        private BaseVideoPlugin.PlaybackSpeed PlaybackSpeed_ = BaseVideoPlugin.PlaybackSpeed.Normal;
        private bool EnableVirtualPTZ_;
        private string LoadedFileName_ = string.Empty;

        public event RoutedEventHandler MediaOpened;

        /// <summary>
        /// Raised instead of MediaOpened when the file asked for is the one already open; the
        /// position has then been moved to the new offset.
        /// </summary>
        public event EventHandler MediaResetEvent;

        public PlaybackManager()
        {
            InitializeComponent();
            EventOverlay = new StreamGeometry();
            OverlayPath.Data = EventOverlay;
            MediaPlayer.MediaOpened += MediaPlayer_MediaOpened;
        }

        #region Properties

        public StreamGeometry EventOverlay { get; private set; }

        public Image ImageCurrFrame
        {
            get { return img_CurrFrame; }
        }

        public ImageSource VideoFrame
        {
            get { return img_CurrFrame.Source; }
            set { img_CurrFrame.Source = value; }
        }

        public TimeSpan MediaPosition
        {
            get { return MediaPlayer.Position; }
            set { MediaPlayer.Position = value; }
        }

        public TimeSpan MediaDuration
        {
            get { return MediaPlayer.Duration; }
        }

        public Uri MediaSource
        {
            set { MediaPlayer.Source = value; }
        }

        public bool HasVideo
        {
            get { return MediaPlayer.HasVideo; }
        }

        public double MediaHeight
        {
            get { return MediaPlayer.Height; }
            set { MediaPlayer.Height = value; }
        }

        public double MediaWidth
        {
            get { return MediaPlayer.Width; }
            set { MediaPlayer.Width = value; }
        }

        public TimeSpan LastPosition { get; set; }

        public uint BasePlayBackHeight { get; set; }

        public uint BasePlayBackWidth { get; set; }

        public DateTime PlayBackTime { get; set; }

        public ObjectMetaData Metadata { get; set; }

        public CropVideoManager Crop_VideoManager { get; set; }

        public bool IsFullResolution { get; set; }

        public bool PauseOnPlaybackStart { get; set; }

        public bool ShowBoundingBoxes { get; set; }

        public bool DrawRuleBoxes { get; set; }

        public bool IsPlayMode { get; set; }

        public BaseVideoPlugin.PlaybackSpeed PlaybackSpeed
        {
            get { return PlaybackSpeed_; }
            set
            {
                PlaybackSpeed_ = value;
                MediaElement mediaElement = MediaPlayer.VideoElement as MediaElement;
                if (mediaElement != null)
                {
                    mediaElement.SpeedRatio = value == BaseVideoPlugin.PlaybackSpeed.Fast ? 2.0 : value == BaseVideoPlugin.PlaybackSpeed.Slow ? 0.5 : 1.0;
                }
            }
        }

        public PlaybackVisualMode PlaybackVisualMode
        {
            get { return PlaybackVisualMode_; }
            set
            {
                PlaybackVisualMode_ = value;
                UpdateSurface();
            }
        }

        public bool EnableVirtualPTZ
        {
            get { return EnableVirtualPTZ_; }
            set
            {
                EnableVirtualPTZ_ = value;
                UpdateSurface();
            }
        }

        #endregion

        #region Media

        /// <summary>
        /// Opens the file of the clip, or, when it is already open, moves to movieOffset and
        /// raises MediaResetEvent.
        /// </summary>
        public void SetPlaybackMediaSettings(ObjectMetaData metadata, DateTime startTime, TimeSpan movieOffset, string fileName)
        {
            Metadata = metadata;
            PlayBackTime = startTime;
            if (string.Equals(LoadedFileName_, fileName, StringComparison.OrdinalIgnoreCase) && HasVideo)
            {
                MediaPosition = movieOffset;
                if (MediaResetEvent != null)
                {
                    MediaResetEvent(this, new EventArgs());
                }
                return;
            }
            LoadedFileName_ = fileName;
            MediaSource = new Uri(fileName);
            PlaybackSpeed = PlaybackSpeed_;
            MediaPlayer.Play();
        }

        public void PauseVideo()
        {
            MediaPlayer.Pause();
        }

        public void ResumeVideo()
        {
            MediaPlayer.Play();
        }

        public void StopVideo()
        {
            MediaPlayer.Stop();
            MediaPlayer.Close();
            LoadedFileName_ = string.Empty;
            VideoFrame = null;
            EventOverlay.Clear();
            StopEffects();
        }

        /// <summary>
        /// Switches a playing file between the plain picture and frames cropped around the object.
        /// </summary>
        public void ChangePlayingMode(bool isVirtualPTZ)
        {
            EnableVirtualPTZ = isVirtualPTZ;
        }

        private void MediaPlayer_MediaOpened(object sender, RoutedEventArgs e)
        {
            if (MediaOpened != null)
            {
                MediaOpened(sender, e);
            }
        }

        private void UpdateSurface()
        {
            bool mediaMode = PlaybackVisualMode_ == PlaybackVisualMode.PlaybackMediaMode;
            MediaPlayer.Visibility = mediaMode ? Visibility.Visible : Visibility.Collapsed;
            // The player keeps rendering under the cropped picture, so it is made transparent
            // rather than hidden.
            MediaPlayer.Opacity = mediaMode && EnableVirtualPTZ_ ? 0 : 1;
            CompositionTarget.Rendering -= CompositionTarget_Rendering;
            if (mediaMode)
            {
                img_CurrFrame.Visibility = EnableVirtualPTZ_ ? Visibility.Visible : Visibility.Hidden;
                if (EnableVirtualPTZ_)
                {
                    CompositionTarget.Rendering += CompositionTarget_Rendering;
                }
            }
        }

        /// <summary>
        /// Virtual PTZ for files: each rendered picture of the player is cropped around the
        /// object's box at PlayBackTime, like the VMS frames in PlaybackControl.
        /// </summary>
        private void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            if (!HasVideo || Metadata == null || MediaPlayer.ActualWidth < 1 || MediaPlayer.ActualHeight < 1)
            {
                return;
            }
            try
            {
                if (Metadata.VirtualPTZBoxes == null)
                {
                    DataUtils.AddBoundingBoxes(Metadata);
                }
                List<Box> boxes = DataUtils.GetBoundingBoxesFromResult(Metadata.VirtualPTZBoxes, PlayBackTime);
                RenderTargetBitmap picture = new RenderTargetBitmap((int)MediaPlayer.ActualWidth, (int)MediaPlayer.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                picture.Render(MediaPlayer);
                VideoFrame = CropImageByRectangle(BitmapFrame.Create(picture), boxes, BasePlayBackWidth, BasePlayBackHeight);
            }
            catch (Exception ex)
            {
                s_log.Error("Virtual PTZ frame error: ", ex);
            }
        }

        #endregion

        #region Overlay and effects

        /// <summary>
        /// Crops a frame around the boxes with Crop_VideoManager; without one the frame is shown
        /// whole.
        /// </summary>
        public ImageSource CropImageByRectangle(BitmapFrame frame, List<Box> boxes, uint cropWidth, uint cropHeight)
        {
            if (Crop_VideoManager == null)
            {
                return frame;
            }
            return Crop_VideoManager.CropImageByRectangle(frame, boxes, cropWidth, cropHeight);
        }

        /// <summary>
        /// Redraws the boxes the objects have at PlayBackTime, scaled to width x height, when
        /// ShowBoundingBoxes is set.
        /// </summary>
        public void DrawOverlay(List<ObjectMetaData> items, double width, double height)
        {
            EventOverlay.Clear();
            if (!ShowBoundingBoxes || items == null || width < 1 || height < 1)
            {
                return;
            }
            OverlayPath.Width = width;
            OverlayPath.Height = height;
            System.Drawing.Rectangle frameArea = new System.Drawing.Rectangle(0, 0, (int)width, (int)height);
            using (StreamGeometryContext context = EventOverlay.Open())
            {
                foreach (ObjectMetaData item in items)
                {
                    List<Box> boxes = DataUtils.GetMDBoundingBoxes(item, PlayBackTime);
                    if (boxes == null)
                    {
                        continue;
                    }
                    foreach (Box box in boxes)
                    {
                        MetadataHelperUtils.DrawCroppedBox(width, height, width, height, frameArea, box, context);
                    }
                }
            }
        }

        /// <summary>
        /// Blurs the picture while a video summary jumps over a gap between its segments.
        /// </summary>
        public void RunEffect()
        {
            VideoSurface.Effect = new BlurEffect { Radius = 15 };
        }

        public void StopEffects()
        {
            VideoSurface.Effect = null;
        }

        #endregion
    }
}
