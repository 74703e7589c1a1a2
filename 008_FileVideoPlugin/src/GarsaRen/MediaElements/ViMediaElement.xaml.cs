using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WPFMediaKit.DirectShow.MediaPlayers;
using log4net;
using WPFMediaKit.DirectShow.Controls;
using System.Windows.Threading;

namespace GarsaRen.MediaElements
{
    /// <summary>
    /// Interaction logic for ViMediaElement.xaml
    /// </summary>
    public partial class ViMediaElement : UserControl
    {
        public static readonly DependencyProperty SourceProperty;

        /// <summary>
        /// Contains the duration of the media
        /// </summary>
        private TimeSpan MediaDuration_ = TimeSpan.Zero;

        private log4net.ILog s_log = LogManager.GetLogger(typeof(ViMediaElement));


        public ViMediaElement()
        {
            InitializeComponent();
            // The control always starts with the built-in MediaElement.
            InitMediaElement();
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~ViMediaElement()
        {

        }


        private void InitMediaUriElement(int tier)
        {
            MediaUriElement mediaElement = new MediaUriElement();
            // Manual, so playback starts only through Play; LoadAutomatically switches this to
            // Play.
            mediaElement.LoadedBehavior = WPFMediaKit.DirectShow.MediaPlayers.MediaState.Manual;
            mediaElement.UnloadedBehavior = WPFMediaKit.DirectShow.MediaPlayers.MediaState.Manual;
            mediaElement.MediaOpened += new RoutedEventHandler(ViMediaElement_MediaOpened);

            mediaElement.PreferedPositionFormat = WPFMediaKit.DirectShow.MediaPlayers.MediaPositionFormat.MediaTime;

            // Only tier 2 selects the enhanced renderer; other tiers keep the default.
            if (tier == 2)
            {
                mediaElement.VideoRenderer = WPFMediaKit.DirectShow.MediaPlayers.VideoRendererType.EnhancedVideoRenderer;
            }

            VideoElement = mediaElement;
            MainContentControl.Content = VideoElement;
        }

        private void InitMediaElement()
        {
            MediaElement mediaElement = new MediaElement();
            mediaElement.LoadedBehavior = System.Windows.Controls.MediaState.Manual;
            mediaElement.UnloadedBehavior = System.Windows.Controls.MediaState.Manual;
            // Lets a paused video show the frame at a newly set Position.
            mediaElement.ScrubbingEnabled = true;

            mediaElement.MediaOpened += new RoutedEventHandler(ViMediaElement_MediaOpened);

            VideoElement = mediaElement;
            MainContentControl.Content = VideoElement;

        }
        
        //fire OpenMedia event and set Media Duration variable
        void ViMediaElement_MediaOpened(object sender, RoutedEventArgs e)
        {
            // Duration is cached only here and returns this value, so it stays zero until media
            // first opens.
            MediaDuration_ = GetMediaDuration();
            if (MediaOpened != null)
            {
                // Forwarded with the inner player as sender, not this control.
                MediaOpened(sender, e);
            }
        }

        /// <summary>
        /// Uses Media Element
        /// </summary>
        public void UseMediaElement()
        {
            // Tier is held in the high word, so 0x00020000 shifts to 2. Below 1 there is no
            // hardware acceleration and the current player is kept.
            int tier = RenderCapability.Tier >> 16;
            if (tier < 1)
            {
                return;
            }

            // Only a MediaUriElement is replaced; if the built-in player is already in use,
            // nothing changes.
            MediaUriElement element = VideoElement as MediaUriElement;
            if (element == null)
            {
                return;
            }
            // Closed before replacement so the old player lets go of its media.
            element.Close();
            InitMediaElement();
            MainContentControl.Content = VideoElement;
        }

        /// <summary>
        /// State change events
        /// </summary>
        public void Pause()
        {
            // Every member assumes VideoElement is a MediaElement or a MediaUriElement. Any other
            // value makes the cast null and the call throws.
            if (VideoElement is MediaElement)
            {
                (VideoElement as MediaElement).Pause();
            }
            else
            {
                (VideoElement as MediaUriElement).Pause();
            }
        }

        public void Play()
        {
            if (VideoElement is MediaElement)
            {
                (VideoElement as MediaElement).Play();
            }
            else
            {
                (VideoElement as MediaUriElement).Play();
            }
        }

        public void Stop()
        {
            if (VideoElement is MediaElement)
            {
                (VideoElement as MediaElement).Stop();
            }
            else
            {
                (VideoElement as MediaUriElement).Stop();
            }
        }

        public void Close()
        {
            if (VideoElement is MediaElement)
            {
                (VideoElement as MediaElement).Close();
            }
            else
            {
                (VideoElement as MediaUriElement).Close();
            }
        }

        /// <summary>
        /// Affects the current element only, so with the built-in player it must be called again
        /// after each Source change.
        /// </summary>
        public void LoadAutomatically()
        {
            if (VideoElement is MediaElement)
            {
                (VideoElement as MediaElement).LoadedBehavior = System.Windows.Controls.MediaState.Play;
            }
            else
            {
                (VideoElement as MediaUriElement).LoadedBehavior = WPFMediaKit.DirectShow.MediaPlayers.MediaState.Play;
            }
        }

        /// <summary>
        /// Gets and sets the VideoElement property.
        /// </summary>
        /// <remarks>This property is not a dependency property, which may lead to some issues with ease of use
        /// however, it is simple to implement in the current architecture and is the most simple way to 
        /// support two video viewer controls in the code without changing the entire thing.</remarks>
        public UIElement VideoElement { get; set; }


        // Summary:
        //     Gets a value that indicates whether video content is present.
        //
        // Returns:
        //     true if video content is present; otherwise, false.
        public bool HasVideo
        {
            get
            {
                return VideoElement is MediaElement ? (VideoElement as MediaElement).HasVideo : (VideoElement as MediaUriElement).HasVideo ;
            }
        }


        //
        // Summary:
        //     Gets or sets the position of the media file, specified as a timestamp.
        //
        // Returns:
        //     The position of the media file.
        public TimeSpan Position
        {
            get
            {
                // MediaPosition is read as ticks, matching the MediaTime format set in
                // InitMediaUriElement (100 ns units).
                return VideoElement is MediaElement ? (VideoElement as MediaElement).Position : TimeSpan.FromTicks((VideoElement as MediaUriElement).MediaPosition);
            }
            set
            {
                if (value == TimeSpan.Zero)
                {
                    // Zero is still applied after the warning.
                    s_log.Warn("Setting MediaPosition to 0");
                }
                if (VideoElement is MediaElement)
                {
                    (VideoElement as MediaElement).Position = value;
                }
                else
                {
                    (VideoElement as MediaUriElement).MediaPosition = value.Ticks;
                }
            }
        }

        //
        // Summary:
        //     Get the natural duration of the current media, if any exists.
        //
        // Returns:
        //     The duration of the current media or 00:00:00 if no media is present.
        public TimeSpan Duration
        {
            get
            {
                return MediaDuration_;
            }
        }

        /// <summary>
        /// Gets the media duration after MediaOpened event
        /// </summary>
        /// <returns>Returns TimeSpan value for Media element duration.</returns>
        TimeSpan GetMediaDuration()
        {
            if (VideoElement is MediaElement)
            {
                var element = VideoElement as MediaElement;
                var d = element.NaturalDuration;
                // NaturalDuration has no TimeSpan when it is Automatic or Forever, so zero is
                // returned.
                return d.HasTimeSpan ? element.NaturalDuration.TimeSpan : TimeSpan.Zero;
            }
            else
            {
                return TimeSpan.FromTicks((VideoElement as MediaUriElement).MediaDuration);
            }
        }

        /// <summary>
        /// Exposed OpenMedia event in order to make it handled from outside.
        /// </summary>
        public event RoutedEventHandler MediaOpened;


        public Uri Source
        {
            get { return (Uri)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        /// <summary>
        /// Sets how the media <see cref="Stretch"/> in the display area.
        /// </summary>
        public System.Windows.Media.Stretch Stretch
        {
            get
            {
                return VideoElement is MediaElement ? (VideoElement as MediaElement).Stretch : (VideoElement as MediaUriElement).Stretch;
            }
            set
            {
                if (VideoElement is MediaElement)
                {
                    (VideoElement as MediaElement).Stretch = value;
                }
                else
                {
                    (VideoElement as MediaUriElement).Stretch = value;
                }
            }
        }


        static ViMediaElement()
        {
            // Default is null, and every change, including to null, goes through OnSourceChanged.
            SourceProperty = DependencyProperty.Register("Source", typeof(Uri),
                                            typeof(ViMediaElement), new UIPropertyMetadata(null, OnSourceChanged));
        }

        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ViMediaElement element = d as ViMediaElement;
            // A built-in player is never reused. It is closed and unhooked, then a new one is made
            // and hooked, so it starts with Manual loaded behavior and the default Stretch.
            // Earlier LoadAutomatically or Stretch settings do not carry over.
            if (element.VideoElement is MediaElement)
            {
                //Dispose first
                element.ViMediaElementControl_Unloaded(element, null);            
                //Reload in case the user is intensive to reload several different videos
                element.InitMediaElement();
                MediaElement mediaElement = element.VideoElement as MediaElement;
                // Source is set between BeginInit and EndInit so the player takes it as one
                // initialization.
                mediaElement.BeginInit();
                (element.VideoElement as MediaElement).Source = e.NewValue as Uri;
                mediaElement.EndInit();
            }
            else
            {
                // A MediaUriElement is kept and only its Source is swapped, so its settings
                // survive.
                MediaUriElement mediaElement = element.VideoElement as MediaUriElement;
                mediaElement.BeginInit();
                mediaElement.Source = e.NewValue as Uri;
                mediaElement.EndInit();
            }
        }

        /// <summary>
        /// Also called from OnSourceChanged with null event args, so e must not be used here.
        /// Removing a new delegate works because delegates compare equal by target and method.
        /// </summary>
        private void ViMediaElementControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (VideoElement is MediaElement)
            {
                MediaElement mediaElement = VideoElement as MediaElement;
                mediaElement.Close();
                mediaElement.MediaOpened -= new RoutedEventHandler(ViMediaElement_MediaOpened);
            }
            else
            {
                MediaUriElement mediaElement = VideoElement as MediaUriElement;
                mediaElement.Close();
                mediaElement.MediaOpened -= new RoutedEventHandler(ViMediaElement_MediaOpened);
            }
        }
    }

}
