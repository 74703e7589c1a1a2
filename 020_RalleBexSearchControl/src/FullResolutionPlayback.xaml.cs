using System;
using System.Windows;
using PelnoNix.Client.Core.Controls;
using RalleBex.VideoViewer;

namespace RalleBex.SearchControl
{
    /// <summary>
    /// Plays the item of an inline player at the video's own resolution, from the position the
    /// inline player saved, through the same plugin managers. ExportVideo asks the opener to export
    /// the clip.
    /// </summary>
    public partial class FullResolutionPlayback : DialogWindow
    {
        public event EventHandler ExportVideo;

        public FullResolutionPlayback(PlaybackControl control, string sensorName)
        {
            InitializeComponent();
            Title = sensorName;
            FullResPlaybackControl.IsFullResolution = true;
            FullResPlaybackControl.FlexibleSize = true;
            FullResPlaybackControl.ChangePlaybackSize = true;
            // The scales grow the player's 180x135 base to the video's resolution.
            FullResPlaybackControl.WidthIncreaseScale = (float)(control.Metadata.ImageResolution.Width / 180);
            FullResPlaybackControl.HeightIncreaseScale = (float)(control.Metadata.ImageResolution.Height / 135);
            FullResPlaybackControl.Metadata = control.Metadata;
            FullResPlaybackControl.VMSPluginMngr = control.VMSPluginMngr;
            FullResPlaybackControl.FilePluginMngr = control.FilePluginMngr;
            FullResPlaybackControl.CurrentPluginType = control.CurrentPluginType;
            FullResPlaybackControl.VideoPlaybackOffsetFromStart = control.VideoPlaybackOffsetFromStart;
            FullResPlaybackControl.VideoPlaybackOffsetFromEnd = control.VideoPlaybackOffsetFromEnd;
            FullResPlaybackControl.ShowBoundingBox = control.ShowBoundingBox;
            FullResPlaybackControl.LastPosition = control.LastPosition;
        }

        private void FullResolutionPlayback_Loaded(object sender, RoutedEventArgs e)
        {
            FullResPlaybackControl.StartPlayback();
        }

        private void FullResolutionPlayback_Closed(object sender, EventArgs e)
        {
            FullResPlaybackControl.StopPlayback();
        }

        private void mnu_ExportVideo_Click(object sender, RoutedEventArgs e)
        {
            if (ExportVideo != null)
                ExportVideo(this, EventArgs.Empty);
        }
    }
}
