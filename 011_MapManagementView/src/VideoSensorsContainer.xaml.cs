/*
 * A WPF user control that lists video sensors not yet placed on a map and lets the user drag one
 * out of the list, or drop one back into it. LoadSensors stores the full sensor set and clears the
 * visible list, and InitVideoSensors then fills VideoSensors from it, so LoadSensors must run
 * first. A left-button press records a start point. Moving past a threshold calls StartDrag, which
 * hooks drag events on an ancestor element, shows an adorner and runs the blocking drag. Dropping
 * a sensor onto the list adds it and raises UnassignSensors.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using VI_Layout_Control;
using RalleBex.Data;
using WPFUtils;

namespace MapManagementView
{
    public partial class VideoSensorsContainer : UserControl
    {
        private static log4net.ILog s_log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Background saved by Highlight and put back by DeHighlight.
        /// </summary>
        private Brush LastBorderBackground_;
        private DragAdorner Adorner_;
        private AdornerLayer Layer_;
        /// <summary>
        /// Position of the last left-button press relative to the root element, used to measure the
        /// drag threshold.
        /// </summary>
        private Point StartPoint_;
        /// <summary>
        /// Set by DragScope_DragLeave when the pointer leaves the scope's bounds;
        /// DragScope_QueryContinueDrag then cancels the drag.
        /// </summary>
        private bool DragHasLeftScope_;

        /// <summary>
        /// No default value is given in the metadata, so the constructor assigns each instance its
        /// own collection before InitializeComponent runs and bindings read it.
        /// </summary>
        public static readonly DependencyProperty VideoSensorsProperty =
            DependencyProperty.Register(
                 nameof(VideoSensors),
                 typeof(ObservableCollection<IVideoSensor>),
                 typeof(VideoSensorsContainer),
                 new UIPropertyMetadata()
                 );

        public static readonly DependencyProperty IsExpandVideoSensorsProperty =
            DependencyProperty.Register(
                 nameof(IsExpandVideoSensors),
                 typeof(bool),
                 typeof(VideoSensorsContainer),
                 new UIPropertyMetadata(false)
                 );

        public ObservableCollection<IVideoSensor> VideoSensors
        {
            get { return (ObservableCollection<IVideoSensor>)GetValue(VideoSensorsProperty); }
            set { SetValue(VideoSensorsProperty, value); }
        }

        public bool IsExpandVideoSensors
        {
            get { return (bool)GetValue(IsExpandVideoSensorsProperty); }
            set { SetValue(IsExpandVideoSensorsProperty, value); }
        }

        public event VideoSensorsEventHandler UnassignSensors;

        /// <summary>
        /// When true, VideoSensor_PreviewMouseMove never starts a drag.
        /// </summary>
        public bool IsMapped { get; set; }

        /// <summary>
        /// True while StartDrag is inside DoDragDrop, which keeps mouse moves during the drag from
        /// starting another one.
        /// </summary>
        public bool IsDragging { get; set; }

        public FrameworkElement DragScope { get; set; }

        public ObservableCollection<IVideoSensor> LoadedVideoSensors { get; set; }

        public VideoSensorsContainer()
        {
            VideoSensors = new ObservableCollection<IVideoSensor>();

            InitializeComponent();
        }

        /// <summary>
        /// Requires LoadedVideoSensors to be set. Every item must be a VideoSensorMapInfo or the
        /// cast throws. Example: loaded A (mapped), B and C (unmapped) gives a list of B, C.
        /// </summary>
        public void InitVideoSensors()
        {
            VideoSensors.Clear();
            IEnumerable<IVideoSensor> loadSensors = LoadedVideoSensors.Where(s => !s.IsMapped);
            if (loadSensors == null || loadSensors.Count() == 0)
                return;

            foreach (VideoSensorMapInfo s in loadSensors)
            {
                VideoSensors.Add(s);
            }
        }

        /// <summary>
        /// Sensors not in the list are skipped, because Remove just returns false for them.
        /// </summary>
        public void RemoveSensors(ObservableCollection<IVideoSensor> sensors)
        {
            foreach (VideoSensorMapInfo s in sensors)
            {
                VideoSensors.Remove(s);
            }
        }
        /// <summary>
        /// Keeps a reference to the given collection and leaves the visible list empty until
        /// InitVideoSensors fills it.
        /// </summary>
        public void LoadSensors(ObservableCollection<IVideoSensor> sensors)
        {
            if (VideoSensors != null)
                VideoSensors.Clear();
            LoadedVideoSensors = sensors;
        }

        // drag sensor to map
        private void StartDrag(MouseEventArgs e)
        {
            // The drag scope is the grandparent of SensorsContainer. Its AllowDrop is forced on
            // for the drag and restored once DoDragDrop returns.
            DragScope = VisualTreeHelper.GetParent(VisualTreeHelper.GetParent(SensorsContainer)) as FrameworkElement;
            bool previousDrop = DragScope.AllowDrop;
            DragScope.AllowDrop = true;
            ListBoxItem item = WPFUtils.CommonUtils.FindAncestor<ListBoxItem>((DependencyObject)e.OriginalSource);
            // Only a selected list item can start a drag.
            if ((null == item) || !item.IsSelected)
            {
                return;
            }

            // Handlers are kept in locals so the same instances can be detached after the drag
            // ends.
            GiveFeedbackEventHandler feedbackHandler = new GiveFeedbackEventHandler(DragSource_GiveFeedback);
            this.SensorsContainer.GiveFeedback += feedbackHandler;
            DragEventHandler dragOverMultiVideoWindowsHandler = new DragEventHandler(DragScope_DragOver);
            DragScope.PreviewDragOver += dragOverMultiVideoWindowsHandler;
            DragEventHandler dragLeaveHandler = new DragEventHandler(DragScope_DragLeave);
            DragScope.DragLeave += dragLeaveHandler;
            QueryContinueDragEventHandler queryHandler = new QueryContinueDragEventHandler(DragScope_QueryContinueDrag);
            DragScope.QueryContinueDrag += queryHandler;

            IsDragging = true;
            DragHasLeftScope_ = false;
            // DragScope_DragOver moves this adorner to the pointer position.
            Adorner_ = new DragAdorner(DragScope, item, true, 0.5);
            Layer_ = AdornerLayer.GetAdornerLayer(DragScope);
            Layer_.Add(Adorner_);

            // Initialize the drag & drop operation
            if (null == item)
            {
                return;
            }
            // Maps the container back to its bound item, which must be a VideoSensorMapInfo.
            VideoSensorMapInfo vs = (VideoSensorMapInfo)(ListBoxSensors.ItemContainerGenerator.ItemFromContainer(item));

            // The "myVideoSensor" format is the key that VideoSensor_DragLeave and
            // ListBoxSensors_Drop read back.
            DataObject dragData = new DataObject("myVideoSensor", vs);

            // Blocks until the drop or the cancel. The steps after it undo the setup above.
            DragDrop.DoDragDrop(item, dragData, DragDropEffects.Move);

            DragScope.AllowDrop = previousDrop;
            AdornerLayer.GetAdornerLayer(DragScope).Remove(Adorner_);
            Adorner_ = null;
            this.SensorsContainer.GiveFeedback -= feedbackHandler;
            DragScope.DragLeave -= dragLeaveHandler;
            DragScope.QueryContinueDrag -= queryHandler;
            DragScope.PreviewDragOver -= dragOverMultiVideoWindowsHandler;
            IsDragging = false;
        }

        private void DragScope_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            if (DragHasLeftScope_)
            {
                e.Action = DragAction.Cancel;
                e.Handled = true;
            }
        }

        private void DragScope_DragLeave(object sender, DragEventArgs e)
        {
            // Leaving a child element also raises DragLeave, so only the scope's own event counts.
            // Even then, the pointer must be outside the scope's content bounds.
            if (e.OriginalSource == DragScope)
            {
                Point p = e.GetPosition(DragScope);
                Rect r = VisualTreeHelper.GetContentBounds(DragScope);
                if (!r.Contains(p))
                {
                    DragHasLeftScope_ = true;
                    e.Handled = true;
                }
            }
        }

        private void DragScope_DragOver(object sender, DragEventArgs args)
        {
            if (null != Adorner_)
            {
                // Offsets are in DragScope coordinates.
                Adorner_.LeftOffset = args.GetPosition(DragScope).X;
                Adorner_.TopOffset = args.GetPosition(DragScope).Y;
            }
        }

        private void DragSource_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // Turns off the default drag cursors; this handler sets no other cursor.
            e.UseDefaultCursors = false;
            e.Handled = true;
        }
        private void VideoSensor_DragEnter(object sender, DragEventArgs e)
        {
            // Effects becomes Move when the sensor format is missing or the sender is the source;
            // otherwise it is left unchanged.
            if (!e.Data.GetDataPresent("myVideoSensor") ||
                sender == e.Source)
            {
                e.Effects = DragDropEffects.Move;
            }
            e.Handled = true;
        }
        private void VideoSensor_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Taken in the preview phase so the press is recorded before child elements handle it.
            StartPoint_ = e.GetPosition(null);
        }

        private void VideoSensor_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && 
                !IsDragging && !IsMapped)
            {
                Point position = e.GetPosition(null);

                // The threshold is half the system minimum. For example, with a horizontal minimum
                // of 4, a 3-pixel move starts the drag.
                if (Math.Abs(position.X - StartPoint_.X) >
                    SystemParameters.MinimumHorizontalDragDistance / 2 ||
                    Math.Abs(position.Y - StartPoint_.Y) >
                    SystemParameters.MinimumVerticalDragDistance / 2)
                {
                    StartDrag(e);
                }
            }
        }
        private void VideoSensor_DragLeave(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent("myVideoSensor") ||
                sender == e.Source)
            {
                e.Effects = DragDropEffects.Move;
            }
            var vs = e.Data.GetData("myVideoSensor") as VideoSensorMapInfo;
            // A sensor without a reference image is refused: a warning is shown, the effect
            // becomes None, IsDragging is reset and the event is left unhandled.
            if (vs != null && vs.ReferenceImage == null)
            {
                var userMsg = new UserMessage(ImageType.Warning, Properties.Resources.RES_REPLACE_MAP, Properties.Resources.RES_NO_REF_IMAGE);
                userMsg.ShowDialog();
                e.Effects = DragDropEffects.None;
                e.Handled = false;
                IsDragging = false;
                return;
            }
            else
            {
                e.Handled = true;
            }
        }

        private void Highlight(object sender, DragEventArgs e)
        {
            Border border = (Border)sender;
            // Saves the background only when it is not already the highlight colour, so a second
            // Highlight call cannot overwrite the original with SlateGray.
            if (border.Background != Brushes.SlateGray)
            {
                LastBorderBackground_ = border.Background;
            }
            border.Background = Brushes.SlateGray;
        }
        private void DeHighlight(object sender, DragEventArgs e)
        {
            Border border = (Border)sender;
            // If Highlight has not run, the saved value is still null.
            border.Background = LastBorderBackground_;
        }
        private void ListBoxSensors_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("myVideoSensor"))
            {
                var vs = e.Data.GetData("myVideoSensor") as VideoSensorMapInfo;
                if (null == vs) return;
                // A sensor whose Id is already listed is ignored, and no event is raised for it.
                var sensors = VideoSensors.Where(s => s.Id == vs.Id);
                if (sensors != null && sensors.Count() != 0)
                    return;
                VideoSensors.Add(vs);
                if (null != UnassignSensors)
                {
                    // Wraps the single dropped sensor in a new collection for the event arguments.
                    ObservableCollection<IVideoSensor> sensor = new ObservableCollection<IVideoSensor>();
                    sensor.Add(vs);
                    UnassignSensors(new VideoSensorsEventArgs(sensor));
                }
            }
        }
    }
}
