/*
 * Turns clicks on the playback button bar into events for a host: play/pause, speed changes,
 * moving the video start or end, and stepping back or forward in a summary. Button state is held
 * in WPF dependency properties, which the constructor seeds and the host can set or bind. Each
 * click handler checks that its event has a subscriber and raises it with this control as sender.
 * With no subscriber a click does nothing, except the speed button, which still advances
 * VideoSpeed. SetVisibility switches the bar between the arrow layout and the summary layout.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using BaseVideoPlugin;

namespace RalleBex.VideoViewer
{
    /// <summary>
    /// Describes one edit of the video bounds: IsStart picks the start (true) or the end (false),
    /// and IsExtend picks lengthening (true) or shortening (false).
    /// </summary>
    public class ExtendVideoEventArgs : EventArgs
    {
        public bool IsStart;
        public bool IsExtend;
    }

    /// <summary>
    /// Carries the speed that VideoSpeed already holds after the click, so handlers receive the new
    /// value, not the old one.
    /// </summary>
    public class ChangePlaybackSpeedEventArgs : EventArgs
    {
        public BaseVideoPlugin.PlaybackSpeed PlaybackSpeed;

        public ChangePlaybackSpeedEventArgs( PlaybackSpeed speed )
        {
            PlaybackSpeed = speed;
        }
    }

    public partial class PlaybackButtonsControl : UserControl
    {
        /// <summary>
        /// Registered without a default value, so this bool and the other bool properties below are
        /// false until set; the constructor sets the ones that should start as true.
        /// </summary>
        public static readonly DependencyProperty ShowFastSlowControlsProperty =
            DependencyProperty.Register("ShowFastSlowControls", typeof(bool), typeof(PlaybackButtonsControl),
                                        new UIPropertyMetadata());

        public static readonly DependencyProperty IsPlayingProperty =
            DependencyProperty.Register("IsPlaying", typeof(bool), typeof(PlaybackButtonsControl),
                                        new UIPropertyMetadata());

        /// <summary>
        /// The only property with an explicit default, so the speed cycle in ChangeVideoSpeed
        /// starts from Normal.
        /// </summary>
        public static readonly DependencyProperty VideoSpeedProperty =
            DependencyProperty.Register("VideoSpeed", typeof(PlaybackSpeed), typeof(PlaybackButtonsControl),
                                        new UIPropertyMetadata( PlaybackSpeed.Normal ));

        public static readonly DependencyProperty EnableExpandStartProperty =
            DependencyProperty.Register("EnableExpandStart", typeof(bool), typeof(PlaybackButtonsControl),
                                        new UIPropertyMetadata( ));

        public static readonly DependencyProperty EnableExpandEndProperty =
            DependencyProperty.Register("EnableExpandEnd", typeof(bool), typeof(PlaybackButtonsControl),
                                        new UIPropertyMetadata( ));

        public static readonly DependencyProperty EnableShortenStartProperty =
            DependencyProperty.Register("EnableShortenStart", typeof(bool), typeof(PlaybackButtonsControl),
                                        new UIPropertyMetadata( ));

        public static readonly DependencyProperty EnableShortenEndProperty =
            DependencyProperty.Register("EnableShortenEnd", typeof(bool), typeof(PlaybackButtonsControl),
                                        new UIPropertyMetadata( ));

        /// <summary>
        /// EnableNext and EnableBack are not set in the constructor, so they stay false unless the
        /// host sets them.
        /// </summary>
        public static readonly DependencyProperty EnableNextProperty =
            DependencyProperty.Register("EnableNext", typeof(bool), typeof(PlaybackButtonsControl),
                                        new UIPropertyMetadata());

        public static readonly DependencyProperty EnableBackProperty =
            DependencyProperty.Register("EnableBack", typeof(bool), typeof(PlaybackButtonsControl),
                                        new UIPropertyMetadata());


        /// <summary>
        /// Raised by the play button with empty args. The control never flips IsPlaying itself, so
        /// a handler must set it to match the new playback state.
        /// </summary>
        public event EventHandler PlaybackStateChangedEvent;

        /// <summary>
        /// Raised when the playback speed is changed.
        /// </summary>
        public event ChangePlaybackSpeedEventHandler ChangePlaybackSpeed;

        /// <summary>
        /// Raised when the video start or end is to be extended/shortened.
        /// </summary>
        public event ExtendVideoEventHandler ExtendVideo;

        public event SummaryNextEventHandler SummaryNext;
        public event SummaryBackEventHandler SummaryBack;

        /// <summary>
        /// These assignments are local values and take precedence over the metadata defaults.
        /// Because they run before InitializeComponent, the properties already hold them when the
        /// component is loaded.
        /// </summary>
        public PlaybackButtonsControl()
        {
            IsPlaying = true;
            ShowFastSlowControls = true;
            EnableExpandStart = true;
            EnableExpandEnd = true;
            EnableShortenStart = true;
            EnableShortenEnd = true;

            InitializeComponent();
        }

        /// <summary>
        /// Summary mode shows Back and Next and hides both arrow groups; the other mode does the
        /// reverse. Hidden, unlike Collapsed, keeps each element's layout space, so the bar does
        /// not reflow when switching modes.
        /// </summary>
        public void SetVisibility( bool IsViseoSummary )
        {
            if( IsViseoSummary )
            {
                StartArrows.Visibility = System.Windows.Visibility.Hidden;
                EndArrows.Visibility = System.Windows.Visibility.Hidden;
                bt_Back.Visibility = System.Windows.Visibility.Visible;
                bt_Next.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                StartArrows.Visibility = System.Windows.Visibility.Visible;
                EndArrows.Visibility = System.Windows.Visibility.Visible;
                bt_Back.Visibility = System.Windows.Visibility.Hidden;
                bt_Next.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        public bool ShowFastSlowControls
        {
            get { return (bool) GetValue( ShowFastSlowControlsProperty ); }
            set { SetValue( ShowFastSlowControlsProperty, value ); }
        }

        /// <summary>
        /// Indicates whether the video is playing or not, (changes the Play/pause icon).
        /// </summary>
        public bool IsPlaying
        {
            get { return (bool) GetValue( IsPlayingProperty ); }
            set { SetValue( IsPlayingProperty, value ); }
        }

        /// <summary>
        /// Gets or sets the playback speed.
        /// </summary>
        public PlaybackSpeed VideoSpeed
        {
            get { return (PlaybackSpeed) GetValue( VideoSpeedProperty ); }
            set { SetValue( VideoSpeedProperty, value ); }
        }

        public bool EnableExpandStart
        {
            get { return (bool) GetValue( EnableExpandStartProperty ); }
            set { SetValue( EnableExpandStartProperty, value ); }
        }

        public bool EnableExpandEnd
        {
            get { return (bool) GetValue( EnableExpandEndProperty ); }
            set { SetValue( EnableExpandEndProperty, value ); }
        }

        public bool EnableShortenStart
        {
            get { return (bool) GetValue( EnableShortenStartProperty ); }
            set { SetValue( EnableShortenStartProperty, value ); }
        }

        public bool EnableShortenEnd
        {
            get { return (bool) GetValue( EnableShortenEndProperty ); }
            set { SetValue( EnableShortenEndProperty, value ); }
        }

        public bool EnableNext
        {
            get { return (bool) GetValue( EnableNextProperty ); }
            set { SetValue( EnableNextProperty, value ); }
        }

        public bool EnableBack
        {
            get { return (bool) GetValue( EnableBackProperty ); }
            set { SetValue( EnableBackProperty, value ); }
        }


        private void Button_Play_Click( object sender, RoutedEventArgs e )
        {
            if( PlaybackStateChangedEvent != null )
            {
                PlaybackStateChangedEvent( this, new EventArgs() );
            }
        }

        /// <summary>
        /// Updates VideoSpeed before raising the event, so the args carry the new speed. The
        /// property changes even when nobody subscribes.
        /// </summary>
        private void VideoSpeed_Click( object sender, RoutedEventArgs e )
        {
            ChangeVideoSpeed();

            if( ChangePlaybackSpeed != null )
            {
                ChangePlaybackSpeed( this, new ChangePlaybackSpeedEventArgs( VideoSpeed ) );
            }
        }

        /// <summary>
        /// Cycles Normal to Fast to Slow and back to Normal. Starting from Normal, one click gives
        /// Fast, a second gives Slow, and a third gives Normal again. A value matching no case
        /// leaves the speed unchanged.
        /// </summary>
        private void ChangeVideoSpeed()
        {
            switch( VideoSpeed )
            {
                case PlaybackSpeed.Fast:
                    VideoSpeed = PlaybackSpeed.Slow;
                    break;
                case PlaybackSpeed.Slow:
                    VideoSpeed = PlaybackSpeed.Normal;
                    break;
                case PlaybackSpeed.Normal:
                    VideoSpeed = PlaybackSpeed.Fast;
                    break;
            }
        }

        /// <summary>
        /// The four arrow handlers pass different flags to SendExtendVideo. The start's left arrow
        /// extends the start and its right arrow shortens it. The end's right arrow extends the end
        /// and its left arrow shortens it.
        /// </summary>
        private void StartLeftArrow_Click( object sender, RoutedEventArgs e )
        {
            SendExtendVideo( true, true );
        }

        private void StartRightArrow_Click( object sender, RoutedEventArgs e )
        {
            SendExtendVideo( true, false );
        }

        private void EndLeftArrow_Click( object sender, RoutedEventArgs e )
        {
            SendExtendVideo( false, false );
        }

        private void EndRightArrow_Click( object sender, RoutedEventArgs e )
        {
            SendExtendVideo( false, true );
        }

        /// <summary>
        /// Builds the args only when someone subscribes. The first flag selects start or end, and
        /// the second selects lengthen or shorten.
        /// </summary>
        private void SendExtendVideo( bool iIsStart, bool iIsExtend )
        {
            if( ExtendVideo != null )
            {
                ExtendVideoEventArgs args = new ExtendVideoEventArgs();
                args.IsStart = iIsStart;
                args.IsExtend = iIsExtend;
                ExtendVideo( this, args );
            }
        }

        /// <summary>
        /// Next and Back each raise their event with a fresh empty EventArgs. SetVisibility(true)
        /// makes these buttons visible, and SetVisibility(false) hides them.
        /// </summary>
        private void bt_Next_Click( object sender, RoutedEventArgs e )
        {
            if( SummaryNext != null )
            {
                EventArgs args = new EventArgs();
                SummaryNext( this, args );
            }
        }

        private void bt_Back_Click( object sender, RoutedEventArgs e )
        {
            if( SummaryBack != null )
            {
                EventArgs args = new EventArgs();
                SummaryBack( this, args );
            }
        }
    }
}
