/*
 * Defines a list container with a playback/preview flag. Changing IsPlaybackMode raises
 * IsPlaybackModeChanged, then raises PlaybackMode or PreviewMode, and then moves the item to the
 * matching visual state, all synchronously. Enabled changes switch the CommonStates group between
 * Disabled and Normal. Mouse-up handlers on the template parts PART_Border and PART_Root track a
 * Selected_ flag between clicks and raise UnselectItems to ask the owner to clear its selection.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace System.Windows.Controls
{
    [System.Windows.TemplateVisualState(Name = "Preview", GroupName = "ThumbStates")]
    [System.Windows.TemplateVisualState(Name = "Playback", GroupName = "ThumbStates")]
    [System.Windows.TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    [System.Windows.TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
    [System.Windows.TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
    public class ThumbListItem : ListBoxItem
    {
        private static Type s_thisType;
        public static readonly DependencyProperty IsPlaybackModeProperty;
        public static readonly DependencyProperty PlaybackSizeModeProperty;
        /// <summary>
        /// Set when a mouse-up arrives from PART_Border and consumed by the next mouse-up from
        /// PART_Root.
        /// </summary>
        private bool Selected_;
        public static readonly RoutedEvent IsPlaybackModeChangedEvent;
        public static readonly RoutedEvent PlaybackModeEvent;
        public static readonly RoutedEvent PreviewModeEvent;
        private Grid _root;
        /// <summary>
        /// Written by the mouse-up handler as true or false. No code in this class reads it.
        /// </summary>
        public bool StartPlayback_;
        /// <summary>
        /// Plain CLR event. ThumbList subscribes to it to clear its selection.
        /// </summary>
        public event EventHandler UnselectItems;

        public ThumbListItem()
        {
            this.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(ThumbListItem_MouseDoubleClick);
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(ThumbListItem_IsEnabledChanged);

        }

        void ThumbListItem_PlaybackMode(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Keeps CommonStates in step with IsEnabled: false goes to Disabled and true goes to
        /// Normal, both with transitions.
        /// </summary>
        void ThumbListItem_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == false)
            {
                VisualStateManager.GoToState(this, "Disabled", true);
            }
            else
            {
                VisualStateManager.GoToState(this, "Normal", true);
            }
        }

        static ThumbListItem()
        {
            s_thisType = typeof(ThumbListItem);

            // Both properties carry measure and arrange flags for the item and its parent. A
            // change therefore re-runs layout of the item and of the panel that hosts it. Only
            // IsPlaybackMode has a change callback.
            IsPlaybackModeProperty = DependencyProperty.Register(
       "IsPlaybackMode",
       typeof(bool),
       s_thisType,
       new FrameworkPropertyMetadata(false,
         FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsParentArrange,
         new PropertyChangedCallback(IsPlaybackModeProperty_Changed)));

            PlaybackSizeModeProperty = DependencyProperty.Register(
           "PlaybackSizeMode",
           typeof(PlaybackSize),
           s_thisType,
           new FrameworkPropertyMetadata(PlaybackSize.TwoByTwo,
           FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsParentArrange
               ));

            // All three events bubble, so ancestors of the item can handle them as well as the
            // item itself.
            IsPlaybackModeChangedEvent = EventManager.RegisterRoutedEvent(
                "IsPlaybackModeChanged",
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                s_thisType);
            PlaybackModeEvent = EventManager.RegisterRoutedEvent(
                "PlaybackMode",
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                s_thisType);
            PreviewModeEvent = EventManager.RegisterRoutedEvent(
                "PreviewMode",
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                s_thisType);
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(s_thisType, new FrameworkPropertyMetadata(s_thisType));
        }


        /// <summary>
        /// Wrappers that attach handlers to the routed events on this element. ThumbList uses
        /// PlaybackMode and PreviewMode through them.
        /// </summary>
        public event RoutedEventHandler IsPlaybackModeChanged
        {
            add
            {
                AddHandler(IsPlaybackModeChangedEvent, value);
            }
            remove
            {
                RemoveHandler(IsPlaybackModeChangedEvent, value);
            }
        }
        public event RoutedEventHandler PlaybackMode
        {
            add
            {
                AddHandler(PlaybackModeEvent, value);
            }
            remove
            {
                RemoveHandler(PlaybackModeEvent, value);
            }
        }
        public event RoutedEventHandler PreviewMode
        {
            add
            {
                AddHandler(PreviewModeEvent, value);
            }
            remove
            {
                RemoveHandler(PreviewModeEvent, value);
            }
        }
        public PlaybackSize PlaybackSizeMode
        {
            get
            {
                return (PlaybackSize)GetValue(PlaybackSizeModeProperty);
            }
            set
            {
                SetValue(PlaybackSizeModeProperty, value);
            }
        }
        public bool IsPlaybackMode
        {
            get
            {
                return (bool)GetValue(IsPlaybackModeProperty);
            }
            set
            {
                SetValue(IsPlaybackModeProperty, value);
            }
        }

        /// <summary>
        /// The template must contain a Grid named PART_Root and a Border named PART_Border. If
        /// either is missing, the handler hookup below throws; if either has the wrong type, the
        /// cast throws. Both parts share one handler, which tells them apart by sender type.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _root = (Grid)Template.FindName("PART_Root", this);
            var border = (Border)Template.FindName("PART_Border", this);
            border.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(_root_MouseLeftButtonUp);
            _root.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(_root_MouseLeftButtonUp);
            VisualStateManager.GoToState(this, "Normal", false);

        }

        /// <summary>
        /// If PART_Border sits inside PART_Root, one click reaches the Border handler first and
        /// then bubbles to the Grid handler. The Border run sets Selected_, and the Grid run then
        /// clears it and keeps StartPlayback_ true. A click that reaches only PART_Root finds
        /// Selected_ false and takes the last branch.
        /// </summary>
        void _root_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (sender is Border)
            {
                StartPlayback_ = true;
                Selected_ = true;
            }
            else
            {
                if (sender is Grid && Selected_)
                {
                    Selected_ = false;
                    StartPlayback_ = true;

                }
                else
                {
                    // In this branch the playback flag is cleared and the owner is asked, through
                    // UnselectItems, to clear its selection.
                    VisualStateManager.GoToState(this, "Enabled", false);
                    StartPlayback_ = false;
                    if (UnselectItems != null)
                    {
                        UnselectItems(this, new EventArgs());
                    }
                }
            }
        }


        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            return base.ArrangeOverride(arrangeBounds);
        }
        protected override Size MeasureOverride(Size constraint)
        {
            Size size = base.MeasureOverride(constraint);

            return size;
        }

        void ThumbListItem_MouseDoubleClick(object sender, Input.MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// Order matters. IsPlaybackModeChanged goes first, then PlaybackMode or PreviewMode, and
        /// the visual state is set last. Because routed handlers run synchronously, ThumbList
        /// switches off the other items before this one reaches the Playback state.
        /// </summary>
        private static void IsPlaybackModeProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var cs = (ThumbListItem)d;
            if (e.NewValue != e.OldValue)
            {
                cs.RaiseEvent(new RoutedEventArgs(IsPlaybackModeChangedEvent, cs));
                if ((bool)e.NewValue == true)
                {
                    cs.RaiseEvent(new RoutedEventArgs(PlaybackModeEvent, cs));
                    VisualStateManager.GoToState(cs, "Playback", true);
                }
                else
                {
                    cs.RaiseEvent(new RoutedEventArgs(PreviewModeEvent, cs));
                    VisualStateManager.GoToState(cs, "Preview", true);
                }
            }
        }

        /// <summary>
        /// Moves to Disabled only when the item is disabled and does nothing otherwise.
        /// </summary>
        void GoToState(bool useTransitions)
        {
            if (!IsEnabled)
            {
                VisualStateManager.GoToState(this, "Disabled", useTransitions);
            }

        }

    }

}
