// Stand-in for WPFMediaKit's DirectShow player element (WPFMediaKit.DirectShow.Controls), used by
// 008's ViMediaElement. It keeps the source and position it is given and reports the media opened
// when a source is set; it renders and plays nothing.
using System;
using System.Windows;
using System.Windows.Media;
using WPFMediaKit.DirectShow.MediaPlayers;

namespace WPFMediaKit.DirectShow.Controls
{
    public class MediaUriElement : FrameworkElement
    {
        private Uri _source;

        public event RoutedEventHandler MediaOpened;

        public MediaState LoadedBehavior { get; set; }
        public MediaState UnloadedBehavior { get; set; }
        public MediaPositionFormat PreferedPositionFormat { get; set; }
        public VideoRendererType VideoRenderer { get; set; }
        public Stretch Stretch { get; set; }
        public long MediaPosition { get; set; }
        public long MediaDuration { get; private set; }
        public bool HasVideo { get { return _source != null; } }

        public Uri Source
        {
            get { return _source; }
            set
            {
                _source = value;
                MediaPosition = 0;
                if (_source != null && MediaOpened != null)
                    MediaOpened(this, new RoutedEventArgs());
            }
        }

        public void Play() { }
        public void Pause() { }
        public void Stop() { MediaPosition = 0; }
        public void Close() { _source = null; }
    }
}
