/*
 * Shows a sensor's search results over its reference image or a map, either as movement paths with
 * direction arrows (or rectangles for NMD query types) or as a colored heat map grid, and plays
 * the video of a selection. SetSearchResult feeds DrawPaths, which builds per-object
 * StreamGeometry dictionaries and renders them into one bitmap, or starts a heat map calculation
 * on a worker thread whose cells are drawn back on the dispatcher. Clicks on the path image are
 * hit-tested against those dictionaries, and a DispatcherTimer with two counters turns a quick
 * second click into playback. CalculationStarted_ and the static
 * HeatMapManager.StopHeatMapCalculation flag coordinate the UI thread with the worker.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using RalleBex.Data;
using RalleBex.VideoViewer;
using System.Windows.Threading;
using RalleBex.SearchControl.Properties;
using WSManager.ViGateway;
using VideoSensor = RalleBex.Data.VideoSensor;
using Point = System.Windows.Point;
using System.Collections.ObjectModel;
using System.Windows.Documents;
using WPFUtils;
using VideoPluginFactory;
using MiraTia.Utils;

namespace RalleBex.SearchControl
{
    /// <summary>
    /// Interaction logic for PathViewControl.xaml
    /// </summary>
    public partial class PathViewControl : UserControl
    {
        /// <summary>
        /// Tick period of DoubleClickTimer_ and the step added to TimerTicks_, so TimerTicks_
        /// counts milliseconds since a first click; StartPlayback accepts a second click below 5
        /// times this value, and the tick handler drops a pending click at 6 times it.
        /// </summary>
        private const int TimeInterval_ = 100; // ms

        /// <summary>
        /// Drawing area for the path and heat map layers. DrawPaths resets to this 4:3 size before
        /// SetWideImageSettings fits one side to the image's aspect, so each redraw starts from the
        /// same numbers.
        /// </summary>
        private const double NormalWidth = 520; // Pixel
        private const double NormalHight = 390; // Pixel
        /// <summary>
        /// 4:3 size set by ShrinkPlaybackSize, paired with the Shrinked playback layouts.
        /// </summary>
        private const double ShrinkedWidth = 480; // Pixel
        private const double ShrinkedHight = 360; // Pixel

        private static log4net.ILog s_log = log4net.LogManager.GetLogger(typeof(PathViewControl));

        /// <summary>
        /// The dependency properties that follow are registered on this control so its XAML can
        /// bind to them; only EnableVirtualPTZ and ShowBoundingBoxes have change callbacks, which
        /// forward the new value to the inner playback video control.
        /// </summary>
        public static readonly DependencyProperty LocalCursorProperty =
            DependencyProperty.Register("LocalCursor", typeof(Cursor), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty ShowGridProperty =
            DependencyProperty.Register("ShowGrid", typeof(bool), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty PathViewModeProperty =
            DependencyProperty.Register("PathViewMode", typeof(PathViewMode), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty EnableVirtualPTZProperty =
            DependencyProperty.Register("EnableVirtualPTZ", typeof(bool?), typeof(PathViewControl), new UIPropertyMetadata(OnVirtualPTZChanged));

        public static readonly DependencyProperty HeatMapRowsProperty =
            DependencyProperty.Register("HeatMapRows", typeof(int), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty HeatMapColumnsProperty =
            DependencyProperty.Register("HeatMapColumns", typeof(int), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty ShowDebugInfoProperty =
            DependencyProperty.Register("ShowDebugInfo", typeof(bool), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty SensorProperty =
            DependencyProperty.Register("Sensor", typeof(VideoSensor), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty MetadataListProperty =
            DependencyProperty.Register("MetadataList", typeof(ObservableCollection<ObjectMetaData>), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty MovementPathWidthProperty =
            DependencyProperty.Register("MovementPathWidth", typeof(double), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty MovementPathHeightProperty =
            DependencyProperty.Register("MovementPathHeight", typeof(double), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty SelectedMovementPathProperty =
            DependencyProperty.Register("SelectedMovementPath", typeof(PathGeometry), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty SelectedArrowPathGeometryProperty =
            DependencyProperty.Register("SelectedArrowPathGeometry", typeof(PathGeometry), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty SelectedNMDPathGeometryProperty =
            DependencyProperty.Register("SelectedNMDPathGeometry", typeof(PathGeometry), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty EventTimeProperty =
            DependencyProperty.Register("EventTime", typeof(DateTime), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty StartEventTimeProperty =
            DependencyProperty.Register("StartEventTime", typeof(DateTime), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty EndEventTimeProperty =
            DependencyProperty.Register("EndEventTime", typeof(DateTime), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty PathEventTimeVisibilityProperty =
            DependencyProperty.Register("PathEventTimeVisibility", typeof(Visibility), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty SelectedMetaDataProperty =
            DependencyProperty.Register("SelectedMetaData", typeof(ObjectMetaData), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty ShowBoundingBoxesProperty =
            DependencyProperty.Register("ShowBoundingBoxes", typeof(bool?), typeof(PathViewControl), new UIPropertyMetadata(OnShowBoxesChanged));

        /// <summary>
        /// Defaults to Collapsed, so the playback panel stays hidden until PlaySelectedPathVideo
        /// shows it; StopCurrentPlayback collapses it again.
        /// </summary>
        public static readonly DependencyProperty PathPlaybackVisProperty =
            DependencyProperty.Register("PathPlaybackVis", typeof(Visibility), typeof(PathViewControl), new UIPropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Starts in sensor view; SelectMapSensorsView, GetPointFromBox, SetPlaybackSize and the
        /// heat map setup all branch on this value.
        /// </summary>
        public static readonly DependencyProperty MapSensorsViewProperty =
            DependencyProperty.Register("MapSensorsView", typeof(MapSensorsView), typeof(PathViewControl), new UIPropertyMetadata(MapSensorsView.SensorView));

        public static readonly DependencyProperty MapProperty =
            DependencyProperty.Register("Map", typeof(Map), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty HeatLegendListProperty =
            DependencyProperty.Register("HeatLegendList", typeof(List<LegendCellInfo>), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty HelpToolTipIconProperty =
            DependencyProperty.Register("HelpToolTipIcon", typeof(byte[]), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty IsEnableMapViewForSensorProperty =
            DependencyProperty.Register("IsEnableMapViewForSensor", typeof(bool), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty MapViewImageProperty =
            DependencyProperty.Register("MapViewImage", typeof(byte[]), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty SensorViewImageProperty =
            DependencyProperty.Register("SensorViewImage", typeof(byte[]), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty FullResolutionImageProperty =
            DependencyProperty.Register("FullResolutionImage", typeof(byte[]), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty MapSensorViewToolTipProperty =
            DependencyProperty.Register("MapSensorViewToolTip", typeof(string), typeof(PathViewControl), new UIPropertyMetadata());

        public static readonly DependencyProperty SensorNameProperty =
            DependencyProperty.Register("SensorName", typeof(string), typeof(PathViewControl), new UIPropertyMetadata());

        /// <summary>
        /// Collections and selection geometries are created before InitializeComponent, so bindings
        /// made while the XAML loads find real objects. The three selection geometries are
        /// afterwards only cleared and refilled, never replaced, so those bindings stay attached.
        /// </summary>
        public PathViewControl()
        {
            MetadataList = new ObservableCollection<ObjectMetaData>();
            SelectedMovementPathGeometry = new PathGeometry();
            SelectedArrowPathGeometry = new PathGeometry();
            SelectedNMDPathGeometry = new PathGeometry();
            HeatLegendList = new List<LegendCellInfo>();

            // Button icons are converted to byte arrays once, for the image bindings.
            HelpToolTipIcon = DataUtils.ConvertImageToByteArray(Properties.Resources.HelpToolTip, System.Drawing.Imaging.ImageFormat.Gif);
            MapViewImage = DataUtils.ConvertImageToByteArray(Properties.Resources.Map, System.Drawing.Imaging.ImageFormat.Png);
            SensorViewImage = DataUtils.ConvertImageToByteArray(Properties.Resources.Camera, System.Drawing.Imaging.ImageFormat.Png);
            FullResolutionImage = DataUtils.ConvertImageToByteArray(Properties.Resources.expand, System.Drawing.Imaging.ImageFormat.Png);
            MovementPathWidth = NormalWidth;
            MovementPathHeight = NormalHight;

            // 20 × 20 matches combo index 2, which DrawPaths selects for the sensor view.
            HeatMapRows = HeatMapColumns = 20;
            PathViewMode = PathViewMode.Path;
            ShowGrid = false;
            SelectedMetaData = null;

            this.InitializeComponent();

            // The full resolution button stays hidden until the playback control raises
            // SetFullResolutionState with IsEnabled true.
            VideoButtonsPanel.FullResVis = Visibility.Collapsed;

            // The timer only advances TimerTicks_; the click handlers read TimerTicks_ and
            // TimerClicks_ to tell a double click from two single clicks.
            DoubleClickTimer_ = new DispatcherTimer();
            DoubleClickTimer_.Tick += DoubleClickTimer__Tick;
            DoubleClickTimer_.Interval = TimeSpan.FromMilliseconds(TimeInterval_);

            // Both counters at zero mean no first click is pending.
            TimerTicks_ = TimerClicks_ = 0;

            PathPlaybackControl.SetFullResolutionState += PathPlaybackControl_SetFullResolutionState;
        }

        #region Public Properties

        /// <summary>
        /// Overwritten by ExportPathVideo with whichever plugin manager the playback control
        /// currently holds, the file manager taking precedence over the VMS one.
        /// </summary>
        public BasePluginManager BasePluginManager_ { get; set; }

        public VideoPluginManager VideoPluginManagerForFiles { get; set; }

        public string VideoExportFolder { get; set; }

        #endregion Public Properties

        /// <summary>
        /// Per-object geometries keyed by ObjectId. DrawSensorPaths fills the movement and arrow
        /// dictionaries together, so they share keys, and DrawNMDPath fills the third;
        /// SavePathImage, the exports and the hit tests in SelectMovementPath and SelectNMDBox read
        /// them, and ClearResults empties them.
        /// </summary>
        private Dictionary<ulong, StreamGeometry> MovementGeometryList_ = new Dictionary<ulong, StreamGeometry>();
        private Dictionary<ulong, StreamGeometry> ArrowsGeometryList_ = new Dictionary<ulong, StreamGeometry>();
        private Dictionary<ulong, StreamGeometry> NMDGeometryList_ = new Dictionary<ulong, StreamGeometry>();
        /// <summary>
        /// Arrow size in drawing pixels; each arrow is aimed using a point at least half of it (5
        /// px) away from the path end.
        /// </summary>
        private double ArrowLength = 10; // Pixel
        /// <summary>
        /// Replaced by a fresh instance on every CalcCellOccupancy; the stop flag belongs to the
        /// HeatMapManager type, not to this instance.
        /// </summary>
        private HeatMapManager MapManager = new HeatMapManager();
        /// <summary>
        /// Cell results in row-major order at index row × Columns + column, shared by cell drawing,
        /// cell selection and the Excel export.
        /// </summary>
        private List<HeatMapCellInfo> CellInfoList = new List<HeatMapCellInfo>();
        /// <summary>
        /// Result list passed to SetSearchResult; paths and video summary lookups use it, while
        /// selection lookups and heat map trails read the MetadataList property instead.
        /// </summary>
        private ObservableCollection<ObjectMetaData> MdList_;
        /// <summary>
        /// Item picked on the path image; its PlaybackMode tells DrawPaths and StopPlayback whether
        /// a path video is running and must be kept.
        /// </summary>
        private ObjectMetaData LastSelectedItem_;
        private DispatcherTimer DoubleClickTimer_;
        /// <summary>
        /// Milliseconds since the first click, stepped by TimeInterval_.
        /// </summary>
        private int TimerTicks_;
        /// <summary>
        /// 1 while a first click waits for its second, 0 otherwise.
        /// </summary>
        private int TimerClicks_;
        /// <summary>
        /// 1-based SaveFileDialog filter index of the last heat map export; 1 is the JPEG entry,
        /// and any other value goes to Excel.
        /// </summary>
        private int LastFilterIndex_ = 1;
        /// <summary>
        /// Set from Combo_HeatMapCountMode's index; chooses between counting objects and summing
        /// time per cell.
        /// </summary>
        private HeatMapCalculationAlgorithm CalculationAlgorithm_;
        /// <summary>
        /// Snapshot built on the UI thread by AddMapTrails and read by the worker thread, so the
        /// worker needs no dependency property.
        /// </summary>
        private List<ObjectMetaDataInfoHeatMap> CurrentMetadata_;
        /// <summary>
        /// Read only by log messages on the worker thread.
        /// </summary>
        private int CurSensorId_;
        /// <summary>
        /// True from the start of a calculation until the worker gives up or the draw callback
        /// finishes; WaitForLastCalculation waits for it to drop.
        /// </summary>
        private bool CalculationStarted_;
        // Indicates if the user pressed a double click, and the playback was started
        public bool HeatMapPlaybackStarted;
        /// <summary>
        /// Copy of MapSensorsView taken on the UI thread for the worker, because a dependency
        /// property can only be read on the thread that owns the control.
        /// </summary>
        private MapSensorsView MapSensorsView_;
        /// <summary>
        /// Keeps DrawSensorPaths and the heat map draw callback from overlapping.
        /// </summary>
        private object lockObject = new object();
        /// <summary>
        /// Picks the reference point inside each box in GetPointFromBox and the unit word in heat
        /// map tooltips.
        /// </summary>
        private WSManager.ViGateway.ObjectClass Classification_;
        /// <summary>
        /// Warps image points onto the map. DrawPaths and AddMapTrails rebuild it per sensor, so it
        /// holds the last sensor processed, and GetPointFromBox needs it in map view.
        /// </summary>
        private ReferencePointsCalc ReferencePointsCalc_;
        /// <summary>
        /// Bitmap of all paths, shown by MovePathImage and rebuilt by SavePathImage.
        /// </summary>
        private RenderTargetBitmap PathImage_;
        /// <summary>
        /// Kept after the dialog opens, so its ExportVideo event can reach its playback control in
        /// ExportPathVideo.
        /// </summary>
        private FullResolutionPlayback FullResolutionPlayback_;

        #region Public Properties

        public float VideoIncreaseScale { get; set; }

        public uint MaxVehiclePlaybackTime { get; set; }

        public bool LimitVideoPlaybackTime { get; set; }

        public uint QueryDwellTime { get; set; }

        public QueryType WSQueryType { get; set; }

        public VideoPluginManager VMSPluginMngr { get; set; }

        public FilePluginManager FilePluginMngr { get; set; }

        /// <summary>
        /// Start offset handed to playback and export; NMD queries add NMDPlaybackOffsetFromStart
        /// on top of it.
        /// </summary>
        public uint VideoPlaybackOffsetFromStart { get; set; }

        public uint VideoPlaybackOffsetFromEnd { get; set; }

        public uint NMDPlaybackOffsetFromStart { get; set; }

        public bool PauseOnPlaybackStart { get; set; }

        public VirtualPTZParameters Virtual_PTZParameters { get; set; }

        public PlaybackVideoSize Playback_VideoSize { get; set; }

        /// <summary>
        /// Selects the SidePanel variants of PlaybackVideoSize in the size methods.
        /// </summary>
        public bool MultipleSensorsMode { get; set; }

        /// <summary>
        /// Read by DrawPaths to choose between ExpandPlaybackSize and ShrinkPlaybackSize.
        /// </summary>
        public SizeViewMode SizeViewMode { get; set; }

        public bool DrawSurfacePlane { get; set; }

        public Cursor LocalCursor
        {
            get { return (Cursor)GetValue(LocalCursorProperty); }
            set { SetValue(LocalCursorProperty, value); }
        }

        public bool ShowGrid
        {
            get { return (bool)GetValue(ShowGridProperty); }
            set { SetValue(ShowGridProperty, value); }
        }

        public PathViewMode PathViewMode
        {
            get { return (PathViewMode)GetValue(PathViewModeProperty); }
            set { SetValue(PathViewModeProperty, value); }
        }

        public int HeatMapRows
        {
            get { return (int)GetValue(HeatMapRowsProperty); }
            set { SetValue(HeatMapRowsProperty, value); }
        }

        public bool? EnableVirtualPTZ
        {
            get { return (bool)GetValue(EnableVirtualPTZProperty); }
            set { SetValue(EnableVirtualPTZProperty, value); }
        }

        public int HeatMapColumns
        {
            get { return (int)GetValue(HeatMapColumnsProperty); }
            set { SetValue(HeatMapColumnsProperty, value); }
        }

        public bool ShowDebugInfo
        {
            get { return (bool)GetValue(ShowDebugInfoProperty); }
            set { SetValue(ShowDebugInfoProperty, value); }
        }

        public VideoSensor Sensor
        {
            get { return (VideoSensor)GetValue(SensorProperty); }
            set { SetValue(SensorProperty, value); }
        }

        public ObservableCollection<ObjectMetaData> MetadataList
        {
            get { return (ObservableCollection<ObjectMetaData>)GetValue(MetadataListProperty); }
            set { SetValue(MetadataListProperty, value); }
        }

        public double MovementPathWidth
        {
            get { return (double)GetValue(MovementPathWidthProperty); }
            set { SetValue(MovementPathWidthProperty, value); }
        }

        public double MovementPathHeight
        {
            get { return (double)GetValue(MovementPathHeightProperty); }
            set { SetValue(MovementPathHeightProperty, value); }
        }

        public PathGeometry SelectedMovementPathGeometry
        {
            get { return (PathGeometry)GetValue(SelectedMovementPathProperty); }
            set { SetValue(SelectedMovementPathProperty, value); }
        }

        public PathGeometry SelectedArrowPathGeometry
        {
            get { return (PathGeometry)GetValue(SelectedArrowPathGeometryProperty); }
            set { SetValue(SelectedArrowPathGeometryProperty, value); }
        }

        public PathGeometry SelectedNMDPathGeometry
        {
            get { return (PathGeometry)GetValue(SelectedNMDPathGeometryProperty); }
            set { SetValue(SelectedNMDPathGeometryProperty, value); }
        }

        public DateTime EventTime
        {
            get { return (DateTime)GetValue(EventTimeProperty); }
            set { SetValue(EventTimeProperty, value); }
        }

        public DateTime StartEventTime
        {
            get { return (DateTime)GetValue(StartEventTimeProperty); }
            set { SetValue(StartEventTimeProperty, value); }
        }

        public DateTime EndEventTime
        {
            get { return (DateTime)GetValue(EndEventTimeProperty); }
            set { SetValue(EndEventTimeProperty, value); }
        }

        public Visibility PathEventTimeVisibility
        {
            get { return (Visibility)GetValue(PathEventTimeVisibilityProperty); }
            set { SetValue(PathEventTimeVisibilityProperty, value); }
        }

        public ObjectMetaData SelectedMetaData
        {
            get { return (ObjectMetaData)GetValue(SelectedMetaDataProperty); }
            set { SetValue(SelectedMetaDataProperty, value); }
        }

        public bool? ShowBoundingBoxes
        {
            get { return (bool?)GetValue(ShowBoundingBoxesProperty); }
            set { SetValue(ShowBoundingBoxesProperty, value); }
        }

        public Visibility PathPlaybackVis
        {
            get { return (Visibility)GetValue(PathPlaybackVisProperty); }
            set { SetValue(PathPlaybackVisProperty, value); }
        }

        public MapSensorsView MapSensorsView
        {
            get { return (MapSensorsView)GetValue(MapSensorsViewProperty); }
            set { SetValue(MapSensorsViewProperty, value); }
        }

        public Map Map
        {
            get { return (Map)GetValue(MapProperty); }
            set { SetValue(MapProperty, value); }
        }

        public List<LegendCellInfo> HeatLegendList
        {
            get { return (List<LegendCellInfo>)GetValue(HeatLegendListProperty); }
            set { SetValue(HeatLegendListProperty, value); }
        }

        public byte[] HelpToolTipIcon
        {
            get { return (byte[])GetValue(HelpToolTipIconProperty); }
            set { SetValue(HelpToolTipIconProperty, value); }
        }

        public bool IsEnableMapViewForSensor

        {
            get { return (bool)GetValue(IsEnableMapViewForSensorProperty); }
            set { SetValue(IsEnableMapViewForSensorProperty, value); }
        }

        public byte[] MapViewImage
        {
            get { return (byte[])GetValue(MapViewImageProperty); }
            set { SetValue(MapViewImageProperty, value); }
        }

        public byte[] SensorViewImage
        {
            get { return (byte[])GetValue(SensorViewImageProperty); }
            set { SetValue(SensorViewImageProperty, value); }
        }

        public byte[] FullResolutionImage
        {
            get { return (byte[])GetValue(FullResolutionImageProperty); }
            set { SetValue(FullResolutionImageProperty, value); }
        }

        public string MapSensorViewToolTip
        {
            get { return (string)GetValue(MapSensorViewToolTipProperty); }
            set { SetValue(MapSensorViewToolTipProperty, value); }
        }

        public string SensorName
        {
            get { return (string)GetValue(SensorNameProperty); }
            set { SetValue(SensorNameProperty, value); }
        }

        /// <summary>
        /// Raised with a cell's metadata to start a video summary, or with a null list and
        /// StopVideoSummary set to stop it; heat map cell clicks do nothing while it has no
        /// subscriber.
        /// </summary>
        public event InvokeVideoSummaryEventHandler InvokeVideoSummary;

        /// <summary>
        /// SelectMapSensorsView raises this on entering map view and RemoveDummySensor on entering
        /// sensor view.
        /// </summary>
        public event EventHandler AddDummySensor;

        public event EventHandler RemoveDummySensor;

        /// <summary>
        /// Raised to have an item's object trails fetched; ExportPathVideo uses it when the
        /// selected item still needs them.
        /// </summary>
        public event RequestObjectTrailsEventHandler RequestObjectTrails;

        #endregion Public Properties

        /// <summary>
        /// Shows the full resolution button only while the playback control reports that mode as
        /// available.
        /// </summary>
        private void PathPlaybackControl_SetFullResolutionState(object sender, FullResolutionStateEventArgs args)
        {
            VideoButtonsPanel.FullResVis = args.IsEnabled ? Visibility.Visible : Visibility.Collapsed;
        }

        #region Virtual PTZ Boxes

        /// <summary>
        /// Playing mode switches only while rule boxes are drawn, which PlaySelectedPathVideo turns
        /// on before it starts playback.
        /// </summary>
        private void PathPlaybackControl_VirtualPTZChecked(object sender, RoutedEventArgs e)
        {
            if (PathPlaybackControl.DrawRuleBoxes)
            {
                PathPlaybackControl.ChangePlayingMode(true);
            }
        }

        private void PathPlaybackControl_VirtualPTZUnchecked(object sender, RoutedEventArgs e)
        {
            if (PathPlaybackControl.DrawRuleBoxes)
            {
                PathPlaybackControl.ChangePlayingMode(false);
            }
        }

        #endregion Virtual PTZ Boxes

        #region Bounding Boxes

        /// <summary>
        /// Forwards the panel's box toggle straight to the playback control.
        /// </summary>
        private void PathPlaybackControl_ShowBoxesChecked(object sender, RoutedEventArgs e)
        {
            PathPlaybackControl.ShowBoundingBox = true;
        }

        private void PathPlaybackControl_ShowBoxesUnchecked(object sender, RoutedEventArgs e)
        {
            PathPlaybackControl.ShowBoundingBox = false;
        }

        #endregion Bounding Boxes

        #region Full Resolution Playback

        /// <summary>
        /// The media position is saved before the dialog opens. ShowDialog blocks until the full
        /// resolution window closes, so the playback visual mode is Normal only for that time and
        /// is restored afterwards.
        /// </summary>
        private void PathPlaybackControl_StartFullResolution(object sender, RoutedEventArgs e)
        {
            PathPlaybackControl.SaveLastMediaPosition();
            FullResolutionPlayback_ = new FullResolutionPlayback(PathPlaybackControl, Sensor.Name);
            FullResolutionPlayback_.ExportVideo += fullResolutionPlayback_ExportVideo;
            PlaybackVisualMode visualMode = PathPlaybackControl.PlaybackVideoControl.PlaybackVisualMode;
            // prevent pan/tilt/zoom/select when the user clicks on a bounding box (full resolution)
            PathPlaybackControl.PlaybackVideoControl.PlaybackVisualMode = PlaybackVisualMode.Normal;
            FullResolutionPlayback_.ShowDialog();
            PathPlaybackControl.PlaybackVideoControl.PlaybackVisualMode = visualMode;
        }

        #endregion Full Resolution Playback

        #region Export video

        /// <summary>
        /// The export menu item saves the clip shown in the main playback control.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            ExportPathVideo(false);
        }

        /// <summary>
        /// Same export, started from the full resolution window and using that window's playback
        /// control.
        /// </summary>
        private void fullResolutionPlayback_ExportVideo(object sender, EventArgs e)
        {
            ExportPathVideo(true);
        }

        /// <summary>
        /// Saves the clip of LastSelectedItem_ through ExportVideoWindow. The plugin manager comes
        /// from the playback control, and for file sources the saving goes through
        /// VideoPluginManagerForFiles. After the modal window closes, a file source that was
        /// playing resumes, but only while the item is still in playback mode. Any exception, a
        /// null selection included, is logged and reported with the save-video message, and an open
        /// window is closed.
        /// </summary>
        private void ExportPathVideo(bool fromFullResolution)
        {
            ExportVideoWindow window = null;
            try
            {
                // With fromFullResolution true the full resolution window must already exist,
                // since its playback control is used.
                PlaybackControl playbackControl = fromFullResolution ? FullResolutionPlayback_.FullResPlaybackControl : PathPlaybackControl;

                if (PathPlaybackControl.FilePluginMngr != null)
                {
                    BasePluginManager_ = PathPlaybackControl.FilePluginMngr;
                }
                else if (PathPlaybackControl.VMSPluginMngr != null)
                {
                    BasePluginManager_ = PathPlaybackControl.VMSPluginMngr;
                }

                // remember current playback state
                bool wasVideoPlaying = playbackControl.IsPlayMode;
                DateTime playBackTime = new DateTime(playbackControl.PlayBackTime.Ticks);

                ObjectMetaData[] selectedMetadata = new ObjectMetaData[] { LastSelectedItem_ };

                // When the item reports that a query is still needed, the export is handed to
                // RequestObjectTrails with the VideoExport consumer and the window is not opened.
                if (LastSelectedItem_.IsMDQueryNeeded())
                {
                    RequestObjectTrailsEventAgrs args = new RequestObjectTrailsEventAgrs(selectedMetadata, ObjectTrailConsumer.VideoExport);
                    RequestObjectTrails(this, args);
                    return;
                }

                // The start offset depends on the first result object's detector type, see
                // GetPlaybackControlOffsetsFromMetadata.
                uint playbackControlStartOffset = GetPlaybackControlOffsetsFromMetadata(LastSelectedItem_);
                BasePluginManager saveVideoPluginManager;
                if (BasePluginManager_ is FilePluginManager)
                {
                    saveVideoPluginManager = VideoPluginManagerForFiles;
                }
                else
                {
                    saveVideoPluginManager = BasePluginManager_;
                }
                window = new ExportVideoWindow(VideoExportFolder, saveVideoPluginManager, selectedMetadata, playbackControlStartOffset, VideoPlaybackOffsetFromEnd, playbackControl.IsPlayMode);

                // A null ShowBoundingBoxes counts as false.
                if (ShowBoundingBoxes.HasValue)
                {
                    window.ShowBoundingBoxes = ShowBoundingBoxes.Value;
                }
                else
                {
                    window.ShowBoundingBoxes = false;
                }
                window.ShowDialog();

                // A selection that is no longer in playback mode has nothing to resume.
                if (LastSelectedItem_.PlaybackMode == false)
                {
                    return;
                }

                // resume previous playback
                if (BasePluginManager_ is FilePluginManager)
                {
                    // Only file sources are resumed here, and only if they were playing when the
                    // export began.
                    if (wasVideoPlaying)
                    {
                        playbackControl.ResumeVideo();
                    }
                }
            }
            catch (Exception e)
            {
                s_log.Error(e.Message);
                UserMessage newWindow = new UserMessage(ImageType.Error, Properties.Resources.CAPTION_SAVE_VIDEO, Properties.Resources.MSG_SAVE_VIDEO_ERROR);
                newWindow.ShowDialog();

                if (window != null)
                {
                    window.Close();
                }
            }
        }

        /// <summary>
        /// Start offset for an export, chosen from the first query result object: DetectorType.None
        /// adds NMDPlaybackOffsetFromStart, so offsets 5 and 10 give 15, while any other type gives
        /// 5. Needs at least one QueryResultObjects entry; GetPlaybackOffsetFromStart makes the
        /// same choice from the query type instead.
        /// </summary>
        private uint GetPlaybackControlOffsetsFromMetadata(ObjectMetaData metadata)
        {
            if (metadata.QueryResultObjects[0].DetectorType == DetectorType.None)
            {
                return VideoPlaybackOffsetFromStart + NMDPlaybackOffsetFromStart;
            }
            else
            {
                return VideoPlaybackOffsetFromStart;
            }
        }

        #endregion Export video

        /// <summary>
        /// The path, arrow, NMD selection and path image layers always change visibility together;
        /// heat map mode hides them all.
        /// </summary>
        private void SetMovementPathVisibility(Visibility vis)
        {
            this.SelectedMovementPath.Visibility = vis;
            this.SelectedArrowMovementPath.Visibility = vis;
            this.SelectedNMDPath.Visibility = vis;
            this.MovePathImage.Visibility = vis;
        }

        /// <summary>
        /// The change callbacks keep the inner playback video control in step with the bound
        /// properties, whatever sets them.
        /// </summary>
        private static void OnVirtualPTZChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is PathViewControl)
            {
                ((PathViewControl)d).PathPlaybackControl.PlaybackVideoControl.EnableVirtualPTZ = (bool)(e.NewValue);
            }
        }

        private static void OnShowBoxesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is PathViewControl)
            {
                ((PathViewControl)d).PathPlaybackControl.PlaybackVideoControl.ShowBoundingBoxes = (bool)(e.NewValue);
            }
        }

        /// <summary>
        /// Export is posted to the dispatcher, so the save dialog opens after this click has been
        /// handled.
        /// </summary>
        private void hyperExport_Click(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                Export();
            }));
        }

        #region Heatmap

        /// <summary>
        /// Every cell click first stops both kinds of playback and clears the highlight. A first
        /// click arms the timer with TimerTicks_ at 100 ms; a click while one is pending goes to
        /// StartPlayback, which starts the video summary if it came soon enough. The clicked cell
        /// is highlighted last, so UnselectAllCells does not remove its highlight.
        /// </summary>
        private void HeatMapCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (InvokeVideoSummary == null)
            {
                return;
            }

            StopCurrentPlayback();
            StopCurrentVideoSummaryPlayback();
            UnselectAllCells();

            if (TimerClicks_ == 0)
            {
                DoubleClickTimer_.Start();
                TimerTicks_ = TimeInterval_;
                TimerClicks_ = 1;
            }
            else
            {
                // StartPlayback->we use DoubleClickTimer_ in SelectedMovementPath_MouseLeftButtonUp, as the user can press anywhere on the white space
                StartPlayback();
            }

            Border clickedBorder = sender as Border;
            SelectCell(ref clickedBorder);
        }

        /// <summary>
        /// Gives each cell a 1 px margin while ShowGrid is on, so gaps appear as grid lines; off
        /// removes the margin.
        /// </summary>
        private void Combo_ShowGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (var child in Grid_HeatMap.Children)
            {
                Border border = child as Border;
                if (border != null)
                {
                    border.Margin = ShowGrid ? new Thickness(1) : new Thickness();
                }
            }
        }

        /// <summary>
        /// The combo's index is cast straight to HeatMapGridSize, so item order and enum order go
        /// together; a value matching no case leaves rows and columns as they were.
        /// </summary>
        private void Combo_HeatMapGridSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            StopCurrentPlayback();
            StopCurrentVideoSummaryPlayback();

            HeatMapGridSize heatMapGridSize = (HeatMapGridSize)Combo_HeatMapGridSize.SelectedIndex;
            switch (heatMapGridSize)
            {
                case HeatMapGridSize.FiveByFive:
                    HeatMapRows = 5;
                    HeatMapColumns = 5;
                    break;

                case HeatMapGridSize.TenByTen:
                    HeatMapRows = 10;
                    HeatMapColumns = 10;
                    break;

                case HeatMapGridSize.TwentyByTwenty:
                    HeatMapRows = 20;
                    HeatMapColumns = 20;
                    break;

                case HeatMapGridSize.FiftyByFifty:
                    HeatMapRows = 50;
                    HeatMapColumns = 50;
                    break;
            }

            // In path mode the size is only stored for the next heat map draw.
            if (PathViewMode == PathViewMode.Path)
            {
                return;
            }

            // Grid and legend are hidden while the calculation restarts, then shown again; the
            // cells themselves arrive later from the worker thread.
            Grid_HeatMap.Visibility = Visibility.Hidden;
            Grid_HeatLegend.Visibility = Visibility.Hidden;
            CalcCellOccupancy();
            Grid_HeatMap.Visibility = Visibility.Visible;
            Grid_HeatLegend.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The algorithm is stored in every mode but recalculated only in heat map mode.
        /// </summary>
        private void Combo_HeatMapCountMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            StopCurrentPlayback();
            StopCurrentVideoSummaryPlayback();
            CalculationAlgorithm_ = (HeatMapCalculationAlgorithm)Combo_HeatMapCountMode.SelectedIndex;
            if (PathViewMode == PathViewMode.Path)
            {
                return;
            }

            CalcCellOccupancy();
        }

        #endregion Heatmap

        /// <summary>
        /// Each tick adds 100 ms, and at 600 the pending first click is forgotten. From a first
        /// click (TimerTicks_ = 100) the ticks give 200, 300, 400, 500, then 600 on the fifth tick,
        /// when the timer stops and both counters reset. StartPlayback accepts a second click only
        /// below 500, so up to the third tick.
        /// </summary>
        private void DoubleClickTimer__Tick(object sender, EventArgs e)
        {
            TimerTicks_ += TimeInterval_;
            if (TimerTicks_ >= 6 * TimeInterval_)
            {
                DoubleClickTimer_.Stop();
                TimerTicks_ = 0;
                TimerClicks_ = 0;
            }
        }

        /// <summary>
        /// Finds the object under the click on the path image: NMD boxes for NMD queries, arrows
        /// and path lines otherwise. An id of 0 means nothing usable was hit and hides the event
        /// time. A hit becomes LastSelectedItem_ with PlaybackMode false and arms the double click
        /// timer as a first click.
        /// </summary>
        private void MovePathImage_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Image img = (Image)sender;
            Point curPoint = Mouse.GetPosition(img);

            ulong objectId;
            if (this.IsNMDQueryType())
            {
                objectId = this.SelectNMDBox(curPoint);
            }
            else
            {
                objectId = this.SelectMovementPath(curPoint);
            }

            if (objectId == 0)
            {
                PathEventTimeVisibility = Visibility.Hidden;
                return;
            }

            ObjectMetaData selectedMetadata = GetMetadataByObjectId(MetadataList, objectId);
            if (selectedMetadata == null)
            {
                PathEventTimeVisibility = Visibility.Hidden;
                return;
            }

            EventTime = selectedMetadata.EventTime;
            LastSelectedItem_ = selectedMetadata;
            PathEventTimeVisibility = Visibility.Visible;
            LastSelectedItem_.PlaybackMode = false;

            // Same state a first click in StartPlayback would set, so a second click within the
            // window plays the path.
            DoubleClickTimer_.Start();
            TimerTicks_ = TimeInterval_;
            TimerClicks_ = 1;

            // it a nmd path there is no movement so no reason to wait for double click
            if (this.IsNMDQueryType())
            {
                // With TimerClicks_ at 1 and TimerTicks_ at 100 the window check passes, so
                // playback starts at once.
                this.StartPlayback();
            }
        }

        /// <summary>
        /// Click on the highlighted path; StartPlayback decides from the timer state whether it
        /// completes a double click.
        /// </summary>
        private void SelectedMovementPath_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            StartPlayback();
        }

        /// <summary>
        /// Sets the static stop flag, so any heat map calculation in progress is asked to stop; the
        /// next CalcCellOccupancy lowers it again through ClearHeatMapData.
        /// </summary>
        public void StopQuery()
        {
            HeatMapManager.StopHeatMapCalculation = true;
        }

        /// <summary>
        /// A path video that is playing in path mode is left running; in every other case the
        /// current playback stops.
        /// </summary>
        public void StopPlayback()
        {
            if (PathViewMode == PathViewMode.Path && LastSelectedItem_ != null && LastSelectedItem_.PlaybackMode)
            {
                return;
            }
            StopCurrentPlayback();
        }

        /// <summary>
        /// Clears the selection and stops path playback; the summary flag is lowered, but no stop
        /// request is raised.
        /// </summary>
        public void ClearSelectedItem()
        {
            ClearSelectedPath();
            HeatMapPlaybackStarted = false;
        }

        /// <summary>
        /// PlaybackBorder is null until InitializeComponent has run, so earlier calls do nothing.
        /// Clearing the metadata's PlaybackMode lets the next DrawPaths clear results and lets
        /// PlaySelectedPathVideo start that item again.
        /// </summary>
        private void StopCurrentPlayback()
        {
            if (PlaybackBorder == null)
            {
                return;
            }
            PathPlaybackVis = Visibility.Collapsed;
            PathPlaybackControl.StopPlayback();
            if (PathPlaybackControl.Metadata != null)
            {
                PathPlaybackControl.Metadata.PlaybackMode = false;
            }
        }

        /// <summary>
        /// Double click state machine. With a first click pending and TimerTicks_ below 500, this
        /// click starts path playback in path mode or the video summary in heat map mode; a late
        /// click only resets. Afterwards the timer is stopped, TimerClicks_ is 0 and TimerTicks_ is
        /// left at 100. With nothing pending the call counts as a first click: the timer starts,
        /// TimerClicks_ becomes 1 and TimerTicks_ rises by 100 from its current value, for example
        /// from 100 to 200 after a finished pair.
        /// </summary>
        private void StartPlayback()
        {
            if (TimerClicks_ == 1)
            {
                if (TimerTicks_ >= 0 && TimerTicks_ < 5 * TimeInterval_)
                {
                    if (PathViewMode == PathViewMode.Path)
                    {
                        this.PlaySelectedPathVideo();

                        // The yellow line and purple arrow mark the path being played.
                        SelectedMovementPath.Stroke = Brushes.Yellow;
                        SelectedArrowMovementPath.Stroke = Brushes.Purple;

                        PathEventTimeVisibility = Visibility.Visible;

                        this.VideoButtonsPanel.Visibility = Visibility.Visible;
                        this.VideoButtonsPanel.IsShowBoxesChecked = ShowBoundingBoxes;

                        this.SetEnableVirtualPTZMode();
                    }
                    else if (PathViewMode == PathViewMode.Heatmap)
                    {
                        StartVideoSummaryPlayback();
                    }
                }

                DoubleClickTimer_.Stop();
                TimerTicks_ = 0;
                TimerClicks_ = 0;

                TimerTicks_ += TimeInterval_;
                return;
            }

            if (TimerClicks_ == 0)
            {
                DoubleClickTimer_.Start();
                TimerClicks_++;
                TimerTicks_ += TimeInterval_;
                return;
            }

            // Any other click count resets to 0.
            TimerClicks_ = 0;
        }

        /// <summary>
        /// PlaybackControl's helpers derive a playback size from the item's resolution and whether
        /// virtual PTZ may be offered for it. When it is not offered, PTZ is forced off on both
        /// control and item; otherwise the user's EnableVirtualPTZ choice is copied to control,
        /// item and checkbox. Failures, a null selection included, are only logged.
        /// </summary>
        private void SetEnableVirtualPTZMode()
        {
            try
            {
                var playbackVideoSize = PlaybackControl.GetPlaybackSizebyResolution(LastSelectedItem_.ImageResolution);
                Visibility enableVisibility = PlaybackControl.GetEnableVirtualPTZVisibility(LastSelectedItem_.ImageResolution, playbackVideoSize);
                VideoButtonsPanel.VirtualPTZVis = enableVisibility;

                if (enableVisibility == Visibility.Collapsed)
                {
                    PathPlaybackControl.EnableVirtualPTZ = false;
                    LastSelectedItem_.EnableVirtualPTZ = false;
                }
                else
                {
                    PathPlaybackControl.EnableVirtualPTZ = EnableVirtualPTZ.Value;
                    LastSelectedItem_.EnableVirtualPTZ = EnableVirtualPTZ;
                    VideoButtonsPanel.IsVirtualPTZChecked = EnableVirtualPTZ;
                }
            }
            catch (Exception ex)
            {
                s_log.Error("SetEnableVirtualPTZMode error: ", ex);
            }
        }

        /// <summary>
        /// Starts the path video of LastSelectedItem_ in the embedded playback control. Nothing
        /// happens if that item already plays; a running video summary and any other playing
        /// metadata are stopped first. Without a VMS plugin manager, sources that need one do not
        /// play.
        /// </summary>
        private void PlaySelectedPathVideo()
        {
            if (LastSelectedItem_ != null && LastSelectedItem_.PlaybackMode == true)
            {
                return;
            }

            StopCurrentVideoSummaryPlayback();
            if (PathPlaybackControl.Metadata != null && PathPlaybackControl.Metadata.PlaybackMode == true)
            {
                PathPlaybackControl.StopPlayback();
            }

            if (LastSelectedItem_ == null)
            {
                return;
            }

            if (CommonUtils.IsPCEncoder(LastSelectedItem_.Sensor.AgentDevice) ||
                LastSelectedItem_.Sensor.SourceStreamInfo.StartsWith("file:///"))
            {
                PathPlaybackControl.FilePluginMngr = FilePluginMngr;
            }
            else
            {
                if (VMSPluginMngr == null)
                {
                    return;
                }

                PathPlaybackControl.VMSPluginMngr = VMSPluginMngr;
            }

            SensorName = LastSelectedItem_.Sensor.Name;
            // Offsets follow the query type, see GetPlaybackOffsetFromStart.
            SetPlaybackControlOffsets(this.PathPlaybackControl);

            PathPlaybackControl.ChangePlaybackSize = true;
            // With isPlay true only the image's aspect is classified; the drawing area keeps its
            // size.
            PathPlaybackControl.PlaybackSize = SetWideImageSettings(LastSelectedItem_.Sensor.ReferenceImage, true);
            PathPlaybackControl.Metadata = LastSelectedItem_;
            // Marks the item as playing, which StopPlayback, DrawPaths and this method's first
            // check rely on.
            PathPlaybackControl.Metadata.PlaybackMode = true;
            PathPlaybackControl.PauseOnPlaybackStart = PauseOnPlaybackStart;
            // EnableVirtualPTZ and ShowBoundingBoxes must hold values here, since .Value on an
            // empty nullable throws InvalidOperationException.
            PathPlaybackControl.EnableVirtualPTZ = this.EnableVirtualPTZ.Value;
            PathPlaybackControl.ShowBoundingBox = ShowBoundingBoxes.Value;
            PathPlaybackControl.DrawRuleBoxes = true;
            PathPlaybackControl.Crop_VideoManager = new CropVideoManager(Virtual_PTZParameters);
            PathPlaybackControl.PlaybackVideoControl.Metadata = LastSelectedItem_;

            PathPlaybackControl.MaxVehiclePlaybackTime = MaxVehiclePlaybackTime;
            PathPlaybackControl.LimitVideoPlaybackTime = LimitVideoPlaybackTime;

            // StartPlayback is queued on the dispatcher and runs after this handler returns, while
            // the panel becomes visible right away.
            this.Dispatcher.BeginInvoke(new Action(() => PathPlaybackControl.StartPlayback()));

            PathPlaybackVis = Visibility.Visible;
        }

        /// <summary>
        /// Leaves a summary started by a double click running; StopCurrentVideoSummaryPlayback
        /// stops unconditionally.
        /// </summary>
        public void StopVideoSummaryPlayback()
        {
            if (HeatMapPlaybackStarted)
            {
                return;
            }

            StopCurrentVideoSummaryPlayback();
        }

        /// <summary>
        /// Lowers the flag and, if anyone listens, asks for the summary to stop with a null list
        /// and StopVideoSummary set.
        /// </summary>
        public void StopCurrentVideoSummaryPlayback()
        {
            HeatMapPlaybackStarted = false;
            if (this.InvokeVideoSummary != null)
            {
                InvokeVideoSummaryEventsArgs args = new InvokeVideoSummaryEventsArgs(null);
                args.StopVideoSummary = true;
                this.InvokeVideoSummary(this, args);
            }
        }

        #region Common

        /// <summary>
        /// Classifies the layout from the sensor's reference image in sensor view, or from the map
        /// image otherwise, and with isPlay false also fits the drawing area to that image's
        /// aspect.
        /// </summary>
        private void SetPlaybackSize()
        {
            if (MapSensorsView == MapSensorsView.SensorView)
            {
                Playback_VideoSize = SetWideImageSettings(Sensor.ReferenceImage, false);
            }
            else
            {
                Playback_VideoSize = SetWideImageSettings(Map.MapImage, false);
            }
        }

        /// <summary>
        /// Public so that other playback controls can get the same offsets as this one.
        /// </summary>
        public void SetPlaybackControlOffsets(PlaybackControl control)
        {
            control.VideoPlaybackOffsetFromStart = GetPlaybackOffsetFromStart();
            control.VideoPlaybackOffsetFromEnd = VideoPlaybackOffsetFromEnd;
        }

        /// <summary>
        /// Offset from the current query type: with VideoPlaybackOffsetFromStart 3 and
        /// NMDPlaybackOffsetFromStart 7, NMD queries start at 10 and all others at 3.
        /// </summary>
        private uint GetPlaybackOffsetFromStart()
        {
            bool isNMDQuery = this.IsNMDQueryType();
            uint standardOffset = VideoPlaybackOffsetFromStart;
            return isNMDQuery ? standardOffset + this.NMDPlaybackOffsetFromStart : standardOffset;
        }

        /// <summary>
        /// ReferencePointsCalc_ is built only when the sensor has reference points; otherwise the
        /// previous instance stays.
        /// </summary>
        public void InitSensor(VideoSensor sensor)
        {
            Sensor = sensor;
            if (Sensor.ReferencePoints != null && Sensor.ReferencePoints.Count > 0)
            {
                ReferencePointsCalc_ = new ReferencePointsCalc(Sensor.ReferencePoints);
            }
        }

        /// <summary>
        /// Decodes the map image once to store its pixel size on the Map; a null map or image
        /// leaves the size unset.
        /// </summary>
        public void InitMap(Map map)
        {
            Map = map;
            if (map != null && map.MapImage != null)
            {
                var bmpFrame = DataUtils.ByteToBitmapFrame(map.MapImage);
                Map.MapImageSize = new Size(bmpFrame.Width, bmpFrame.Height);
            }
        }

        /// <summary>
        /// Switches the view without stopping playback or redrawing.
        /// </summary>
        public void SetMapSensorsViewMode(MapSensorsView mapSensorsView)
        {
            MapSensorsView = mapSensorsView;
            SelectMapSensorsView(false);
        }

        /// <summary>
        /// With stopPlayback, the selection and summary flag are cleared before the stop calls, so
        /// StopPlayback and StopVideoSummaryPlayback do not keep what was playing. Then a tooltip
        /// resource is picked per view, and the listeners are asked to remove or add the dummy
        /// sensor.
        /// </summary>
        public void SelectMapSensorsView(bool stopPlayback)
        {
            if (stopPlayback)
            {
                LastSelectedItem_ = null;
                HeatMapPlaybackStarted = false;
                StopPlayback();
                StopVideoSummaryPlayback();
            }

            switch (MapSensorsView)
            {
                case MapSensorsView.SensorView:
                    MapSensorViewToolTip = Properties.Resources.RES_MAPS_VIEW;
                    if (RemoveDummySensor != null)
                    {
                        RemoveDummySensor(this, new EventArgs());
                    }
                    break;

                case MapSensorsView.MapView:
                    MapSensorViewToolTip = Properties.Resources.RES_SENSORS_VIEW;

                    // only in map mode we want to see all sensor in map
                    if (AddDummySensor != null)
                    {
                        AddDummySensor(this, new EventArgs());
                    }

                    break;
            }
        }

        /// <summary>
        /// Redraws results for the current mode. Old results are cleared unless a path video plays
        /// in path mode or a summary was started in heat map mode, so that selection survives a
        /// redraw. The drawing area is reset to 520 × 390 before SetPlaybackSize fits it to the
        /// image, so a previous image's fit does not carry over. Heat map mode hands off to
        /// CalcCellOccupancy; path mode builds geometry per sensor and renders it. Errors restore
        /// the cursor and are logged.
        /// </summary>
        public void DrawPaths()
        {
            try
            {
                if ((this.PathViewMode == PathViewMode.Path && (LastSelectedItem_ == null || !LastSelectedItem_.PlaybackMode)) ||
                    (this.PathViewMode == PathViewMode.Heatmap && !this.HeatMapPlaybackStarted))
                {
                    ClearResults();
                }

                LocalCursor = Cursors.Wait;

                MovementPathWidth = NormalWidth;
                MovementPathHeight = NormalHight;

                SetPlaybackSize();

                if (PathViewMode == PathViewMode.Heatmap)
                {
                    SetMovementPathVisibility(Visibility.Hidden);
                    Grid_HeatMap.Visibility = Visibility.Visible;
                    Grid_HeatLegend.Visibility = Visibility.Visible;
                    if (MapSensorsView == MapSensorsView.SensorView)
                    {
                        // Setting the index raises Combo_HeatMapGridSize_SelectionChanged only
                        // when it differs from the current index.
                        Combo_HeatMapGridSize.SelectedIndex = 2; // 20X20
                    }
                    CalcCellOccupancy();
                    return;
                }

                if (SizeViewMode == SizeViewMode.Normal)
                {
                    ExpandPlaybackSize();
                }
                else
                {
                    ShrinkPlaybackSize();
                }

                SetMovementPathVisibility(Visibility.Visible);
                Grid_HeatMap.Visibility = Visibility.Hidden;
                Grid_HeatLegend.Visibility = Visibility.Hidden;

                // An empty or missing result list leaves the path image as it was.
                if (MdList_ != null && MdList_.Count > 0)
                {
                    if (Sensor.IsDummySensor)
                    {
                        if (MdList_ != null && MdList_.Count > 0)
                        {
                            // One result list can hold several sensors here, so each distinct
                            // sensor is drawn with its own reference points.
                            IEnumerable<VideoSensor> distinctSensors = MdList_.Select(m => m.Sensor).Distinct();
                            foreach (VideoSensor sensor in distinctSensors)
                            {
                                ReferencePointsCalc_ = new ReferencePointsCalc(sensor.ReferencePoints);
                                DrawSensorPaths(sensor.Id);
                            }
                        }
                    }
                    else
                    {
                        DrawSensorPaths(Sensor.Id);
                    }

                    this.SavePathImage();
                }

                PathEventTimeVisibility = Visibility.Hidden;
                LocalCursor = Cursors.Arrow;
            }
            catch (Exception e)
            {
                LocalCursor = Cursors.Arrow;
                s_log.Error("SetDrawMovementPathResult error : ", e);
            }
        }

        /// <summary>
        /// Creates the path image and sets it to the path image box.
        /// The image is drawn from the movement paths and arrows, or from the NMD boxes when there are no movement paths.
        /// </summary>
        private void SavePathImage()
        {
            // The bitmap is the drawing area truncated to whole pixels at 96 dpi, so 520 × 292.5
            // gives 520 × 292; the geometries use the same coordinates and land one to one.
            DrawingVisual drawingVisual = new DrawingVisual();
            this.PathImage_ = new RenderTargetBitmap((int)MovementPathWidth, (int)MovementPathHeight, 96, 96, PixelFormats.Pbgra32);

            if (MovementGeometryList_.Count != 0)
            {
                using (DrawingContext dc = drawingVisual.RenderOpen())
                {
                    foreach (KeyValuePair<ulong, StreamGeometry> item in MovementGeometryList_)
                    {
                        // Red 1.5 px outlines for paths, and blue fills without outline for
                        // arrows.
                        dc.DrawGeometry(null, new Pen(Brushes.Red, 1.5), item.Value);
                    }

                    foreach (KeyValuePair<ulong, StreamGeometry> item in ArrowsGeometryList_)
                    {
                        dc.DrawGeometry(Brushes.Blue, null, item.Value);
                    }
                }
            }
            else
            {
                using (DrawingContext dc = drawingVisual.RenderOpen())
                {
                    foreach (KeyValuePair<ulong, StreamGeometry> item in NMDGeometryList_)
                    {
                        dc.DrawGeometry(null, new Pen(Brushes.Red, 1.5), item.Value);
                    }
                }
            }

            this.PathImage_.Render(drawingVisual);
            MovePathImage.Source = this.PathImage_;
        }

        public void ClearHeatMapData()
        {
            // Waits for a running calculation first, so the worker never reads lists while they
            // are being cleared.
            WaitForLastCalculation();
            if (MapManager != null)
            {
                MapManager.ClearCells();
            }
            if (CellInfoList != null)
            {
                CellInfoList.Clear();
            }
            if (CurrentMetadata_ != null)
            {
                CurrentMetadata_.Clear();
            }
        }

        /// <summary>
        /// if there is a calculation in progress, wait for it to end
        /// </summary>
        public void WaitForLastCalculation()
        {
            // Raising the flag asks the worker and its queued draw callback to stop, and both drop
            // CalculationStarted_ when they see it. Each loop round then sleeps 500 ms; off the UI
            // thread the loop only sleeps. The flag is lowered at the end so that the next
            // calculation can run.
            HeatMapManager.StopHeatMapCalculation = true;
            while (CalculationStarted_)
            {
                // On the UI thread, queued callbacks are let through so a pending draw callback can lower the flag.
                if (Dispatcher.CheckAccess())
                {
                    Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
                }
                System.Threading.Thread.Sleep(500);
            }
            HeatMapManager.StopHeatMapCalculation = false;
        }

        /// <summary>
        /// Empties the geometry dictionaries and selection figures while the bound PathGeometry
        /// objects stay in place. Also forgets the selection and the summary flag without stopping
        /// anything.
        /// </summary>
        public void ClearResults()
        {
            MovementGeometryList_.Clear();
            ArrowsGeometryList_.Clear();
            NMDGeometryList_.Clear();
            SelectedMovementPathGeometry.Figures.Clear();
            SelectedArrowPathGeometry.Figures.Clear();
            SelectedNMDPathGeometry.Figures.Clear();
            LastSelectedItem_ = null;
            HeatMapPlaybackStarted = false;
        }

        public void SetSearchResult(ObservableCollection<ObjectMetaData> mdList, uint sensorId, ObjectClass classification)
        {
            // The classification must be stored before DrawPaths, because GetPointFromBox reads it
            // for every point.
            this.MdList_ = mdList;
            this.Classification_ = classification;

            this.DrawPaths();
        }

        public void ShrinkPlaybackSize()
        {
            // Wide layouts and path mode are left alone; otherwise the shrinked layout variant and
            // 480 × 360 are set.
            if (Playback_VideoSize == PlaybackVideoSize.NoCameraImageWide ||
                    Playback_VideoSize == PlaybackVideoSize.NoCameraImageSidePanelWide)
            {
                return;
            }

            if (PathViewMode == PathViewMode.Path)
            {
                return;
            }

            if (this.MultipleSensorsMode)
            {
                Playback_VideoSize = PlaybackVideoSize.NoCameraImageSidePanelShrinked;
            }
            else
            {
                Playback_VideoSize = PlaybackVideoSize.NoCameraImageShrinked;
            }

            MovementPathWidth = ShrinkedWidth;
            MovementPathHeight = ShrinkedHight;
        }

        public void ExpandPlaybackSize()
        {
            // Mirror of ShrinkPlaybackSize with the normal layouts and 520 × 390.
            if (Playback_VideoSize == PlaybackVideoSize.NoCameraImageWide ||
                Playback_VideoSize == PlaybackVideoSize.NoCameraImageSidePanelWide)
            {
                return;
            }

            if (PathViewMode == PathViewMode.Path)
            {
                return;
            }

            if (this.MultipleSensorsMode)
            {
                Playback_VideoSize = PlaybackVideoSize.NoCameraImageSidePanel;
            }
            else
            {
                Playback_VideoSize = PlaybackVideoSize.NoCameraImage;
            }

            MovementPathWidth = NormalWidth;
            MovementPathHeight = NormalHight;
        }

        #endregion Common

        #region Selected Path Object

        private void DrawSensorPaths(uint sensorId)
        {
            // Builds path and arrow geometry for one sensor's results under lockObject.
            // StartEventTime and EventTime come from that sensor's first item; with none, First
            // throws and DrawPaths logs it. Each metadata gets one path geometry and one arrow
            // geometry shared by all its result objects, each object adds its own figures and is
            // stored under its ObjectId, and a repeated ObjectId keeps the first entry.
            StreamGeometry geometry;
            StreamGeometry arrow;
            StreamGeometryContext dataContext;
            StreamGeometryContext arrowsDataContext;

            PathFigure arrowPathFigure;
            PathFigure startArrowPathFigure;

            lock (lockObject)
            {
                StartEventTime = EventTime = MdList_.Where(m => m.Sensor.Id == sensorId).Select(m => m.EventTime).First();
                if (this.IsNMDQueryType())
                {
                    // NMD queries are drawn as boxes instead of paths.
                    DrawNMDPath(MdList_, sensorId);
                    return;
                }

                foreach (ObjectMetaData metaData in MdList_)
                {
                    if (metaData.Sensor.Id != sensorId || metaData.QueryResultObjects == null || metaData.QueryResultObjects.Count == 0)
                    {
                        continue;
                    }

                    if (metaData.VirtualPTZBoxes == null)
                    {
                        // Bounding boxes are added to the metadata the first time it is drawn.
                        DataUtils.AddBoundingBoxes(metaData);
                    }

                    geometry = new StreamGeometry();
                    arrow = new StreamGeometry();

                    // Both contexts stay open while every object of this metadata adds figures;
                    // Close at the end commits the geometry content.
                    arrowsDataContext = arrow.Open();
                    dataContext = geometry.Open();

                    foreach (QueryResultObject obj in metaData.QueryResultObjects)
                    {
                        // Objects without instances add nothing.
                        if (obj.ObjectInstances == null || obj.ObjectInstances.Length == 0)
                        {
                            continue;
                        }

                        arrowPathFigure = new PathFigure();
                        startArrowPathFigure = new PathFigure();

                        // The first instance opens an unfilled, open figure; its box is not
                        // checked for NaN.
                        Point lastPoint = this.GetPointFromBox(obj.ObjectInstances[0].BoundingBox);
                        dataContext.BeginFigure(lastPoint, false, false);
                        // Instances with any NaN edge are logged and skipped without moving
                        // lastPoint, so the line joins the next valid point; a skipped instance 1
                        // or skipped last instance also drops that arrow. A single instance yields
                        // only a start point, with no line or arrows.
                        for (int i = 1; i < obj.ObjectInstances.Length; i++)
                        {
                            if (float.IsNaN(obj.ObjectInstances[i].BoundingBox.Top) ||
                                float.IsNaN(obj.ObjectInstances[i].BoundingBox.Bottom) ||
                                float.IsNaN(obj.ObjectInstances[i].BoundingBox.Left) ||
                                float.IsNaN(obj.ObjectInstances[i].BoundingBox.Right))
                            {
                                s_log.Debug("Illegal Box:");
                                s_log.Debug("Object Id: " + obj.ObjectId);
                                s_log.Debug("Timestamp: " + obj.ObjectInstances[i].Timestamp.Value.ToString() + " " + obj.ObjectInstances[i].Timestamp.MilliSeconds.ToString() + " ms");
                                s_log.Debug(obj.ObjectInstances[i].BoundingBox.Top);
                                s_log.Debug(obj.ObjectInstances[i].BoundingBox.Bottom);
                                s_log.Debug(obj.ObjectInstances[i].BoundingBox.Left);
                                s_log.Debug(obj.ObjectInstances[i].BoundingBox.Right);
                                continue;
                            }

                            Point curPoint = this.GetPointFromBox(obj.ObjectInstances[i].BoundingBox);

                            // Start arrow: the walk goes forward from instance 1 until a point
                            // lies at least 5 px from the start, and if none does, the last
                            // instance's point is used. With points 2, 4 and 7 px away, the 7 px
                            // point sets the direction.
                            if (i == 1)
                            {
                                // find a point that is at least 1/2 arrow away from starting point
                                Point beginArrowPoint = curPoint;
                                for (int j = i; j + 1 < obj.ObjectInstances.Length; j++, beginArrowPoint = this.GetPointFromBox(obj.ObjectInstances[j].BoundingBox))
                                {
                                    if (BitmapUtils.CalculateDistance(lastPoint, beginArrowPoint) >= this.ArrowLength / 2)
                                    {
                                        break;
                                    }
                                }

                                //  get the arrow point on the moving direction
                                Point endArrowPoint = DataUtils.GetEndArrowPoint(lastPoint, beginArrowPoint, ArrowLength);
                                startArrowPathFigure = DataUtils.GetFilledArrow(endArrowPoint, lastPoint, ArrowLength);

                                // Only the LineSegment parts of the arrow figure are copied, and
                                // the figure is filled and closed.
                                arrowsDataContext.BeginFigure(startArrowPathFigure.StartPoint, true, true);
                                foreach (PathSegment seg in startArrowPathFigure.Segments)
                                {
                                    LineSegment p = seg as LineSegment;
                                    if (p != null)
                                    {
                                        arrowsDataContext.LineTo(p.Point, true, false);
                                    }
                                }
                            }

                            if (i == obj.ObjectInstances.Length - 1)
                            {
                                // This metadata's time becomes EndEventTime, so the last drawn
                                // item wins. The end arrow walks back from the previous instance
                                // until a point is at least 5 px from the end, falling back to
                                // instance 0.
                                EndEventTime = metaData.EventTime;

                                // find a point that is at least 1/2 arrow away from the ending point
                                Point prevEndArrowPoint = this.GetPointFromBox(obj.ObjectInstances[i - 1].BoundingBox);
                                for (int j = i - 1; j - 1 >= 0; prevEndArrowPoint = this.GetPointFromBox(obj.ObjectInstances[--j].BoundingBox))
                                {
                                    if (BitmapUtils.CalculateDistance(prevEndArrowPoint, curPoint) >= this.ArrowLength / 2)
                                    {
                                        break;
                                    }
                                }

                                //  get the arrow point on the moving direction
                                Point startArrowPoint = DataUtils.GetEndArrowPoint(curPoint, prevEndArrowPoint, ArrowLength);

                                arrowPathFigure = DataUtils.GetFilledArrow(curPoint, startArrowPoint, ArrowLength);

                                arrowsDataContext.BeginFigure(arrowPathFigure.StartPoint, true, true);
                                foreach (PathSegment seg in arrowPathFigure.Segments)
                                {
                                    LineSegment p = seg as LineSegment;
                                    if (p != null)
                                    {
                                        arrowsDataContext.LineTo(p.Point, true, false);
                                    }
                                }
                            }

                            // A stroked segment without smooth join to the new point.
                            dataContext.LineTo(curPoint, true, false);
                            lastPoint = curPoint;
                        }

                        // Arrow and path are added together, so checking one dictionary keeps both
                        // with the same keys.
                        if (!ArrowsGeometryList_.ContainsKey(obj.ObjectId))
                        {
                            ArrowsGeometryList_.Add(obj.ObjectId, arrow);
                            MovementGeometryList_.Add(obj.ObjectId, geometry);
                        }
                    }

                    dataContext.Close();
                    arrowsDataContext.Close();
                }
            }
        }

        #endregion Selected Path Object

        #region Result

        private PlaybackVideoSize SetWideImageSettings(byte[] refImage, bool isPlay)
        {
            // Returns the layout for an image, starting from the current Playback_VideoSize; an
            // undecodable image returns it unchanged. With isPlay false the drawing area keeps its
            // longer side and scales the other: 520 × 390 with a 1280 × 720 image gives 520 ×
            // 292.5, and with 720 × 1280 gives 219.375 × 390. Aspect above 1.5 picks the Wide
            // layouts, so 16:9 (1.78) is wide and 4:3 (1.33) is not.
            PlaybackVideoSize playbackVideoSize = Playback_VideoSize;
            BitmapFrame bitMap = DataUtils.ByteToBitmapFrame(refImage);

            if (bitMap == null)
            {
                return playbackVideoSize;
            }

            if (!isPlay)
            {
                if (bitMap.Width > bitMap.Height)
                {
                    MovementPathHeight = MovementPathWidth * bitMap.Height / bitMap.Width;
                }
                else
                {
                    MovementPathWidth = MovementPathHeight * bitMap.Width / bitMap.Height;
                }
            }

            if ((double)bitMap.Width / (double)bitMap.Height > 1.5)
            {
                if (MultipleSensorsMode)
                {
                    playbackVideoSize = PlaybackVideoSize.NoCameraImageSidePanelWide;
                }
                else
                {
                    playbackVideoSize = PlaybackVideoSize.NoCameraImageWide;
                }
            }
            else
            {
                if (MultipleSensorsMode)
                {
                    playbackVideoSize = PlaybackVideoSize.NoCameraImageSidePanel;
                }
                else
                {
                    playbackVideoSize = PlaybackVideoSize.NoCameraImage;
                }
            }

            bitMap = null;

            return playbackVideoSize;
        }

        private void DrawNMDPath(ObservableCollection<ObjectMetaData> mdList, uint sensorId)
        {
            // Draws one rectangle per result object of each of the sensor's items. EndEventTime is
            // set only when the list's last item belongs to this sensor. The normalized box is
            // scaled to the drawing area and clamped to 1 … size − 1 so the outline stays inside
            // the bitmap: Left 0, Top 0.5, Right 0.25, Bottom 0.75 on 520 × 390 gives corners from
            // (1, 195) to (130, 292.5). Dictionary.Add throws on a repeated ObjectId, and
            // DrawPaths' catch then logs it.
            foreach (ObjectMetaData metaData in mdList)
            {
                if (metaData.Sensor.Id != sensorId || metaData.QueryResultObjects == null || metaData.QueryResultObjects.Count == 0)
                {
                    continue;
                }

                if (mdList.IndexOf(metaData) == (mdList.Count - 1))
                {
                    EndEventTime = metaData.EventTime;
                }

                StreamGeometry geometry = new StreamGeometry();
                StreamGeometryContext context = geometry.Open();

                foreach (QueryResultObject obj in metaData.QueryResultObjects)
                {
                    // Every result object of one item uses the item's event box, so they all get
                    // the same rectangle.
                    Box boundingBox = metaData.ObjectInstanceOnEvent.BoundingBox;

                    float vHight = (float)((boundingBox.Bottom - boundingBox.Top) * MovementPathHeight);
                    float vWidth = (float)((boundingBox.Right - boundingBox.Left) * MovementPathWidth);
                    float vx = (float)(MovementPathWidth * boundingBox.Left);
                    float vy = (float)(MovementPathHeight * boundingBox.Top);

                    Point[] points = new Point[4];
                    points[0] = new Point(vx, vy);
                    points[1] = new Point(vx + vWidth, vy);
                    points[2] = new Point(vx + vWidth, vy + vHight);
                    points[3] = new Point(vx, vy + vHight);

                    for (int i = 0; i < points.Length; i++)
                    {
                        if (points[i].X < 1)
                        {
                            points[i].X = 1;
                        }
                        if (points[i].X > MovementPathWidth - 1)
                        {
                            points[i].X = MovementPathWidth - 1;
                        }
                        if (points[i].Y < 1)
                        {
                            points[i].Y = 1;
                        }
                        if (points[i].Y > MovementPathHeight - 1)
                        {
                            points[i].Y = MovementPathHeight - 1;
                        }
                    }

                    // Closed, unfilled outline; SelectNMDBox hit-tests its stroke or, failing
                    // that, its bounds.
                    context.BeginFigure(points[0], false, true);
                    context.LineTo(points[1], true, false);
                    context.LineTo(points[2], true, false);
                    context.LineTo(points[3], true, false);
                    NMDGeometryList_.Add(obj.ObjectId, geometry);
                }

                context.Close();
            }
        }

        private bool IsNMDQueryType()
        {
            // The area, line and virtual PTZ no-motion detection query types switch drawing,
            // selection and playback offsets.
            return WSQueryType == QueryType.AreaNoMotionDetection ||
                WSQueryType == QueryType.LineNoMotionDetection ||
                WSQueryType == QueryType.VirtualPtzNoMotionDetection;
        }

        private Point GetPointFromBox(Box box)
        {
            // Turns a normalized box into a drawing point: horizontally the center, vertically the
            // center, or for persons one fifth of the height above the bottom. Left 0.4, Right
            // 0.6, Top 0.2, Bottom 0.7 for a person gives (0.5, 0.6), which is (260, 175.5) on 520
            // × 292.5. In map view the point is warped through ReferencePointsCalc_ before
            // scaling.
            double x = (box.Left + box.Right) / 2;
            double y;
            if (Classification_ == ObjectClass.Person)
            {
                y = box.Bottom - (box.Bottom - box.Top) / 5; //5 was calculated on several searches on different videos
            }
            else
            {
                y = (box.Top + box.Bottom) / 2;
            }

            // only for map view we warp the point to its position on the map
            if (MapSensorsView == MapSensorsView.MapView)
            {
                Point pTrans = ReferencePointsCalc_.WarpPoint(new Point(x, y));
                return new Point(pTrans.X * MovementPathWidth, pTrans.Y * MovementPathHeight);
            }

            return new Point(x * MovementPathWidth, y * MovementPathHeight);
        }

        private ulong SelectMovementPath(Point curPoint)
        {
            // Hit-tests arrows by fill first, then path lines against the stroke of a 2 px pen,
            // taking the first match in dictionary order. An exception during the test ends the
            // method with whatever id was found so far, skipping the selection update. Otherwise
            // the old selection is cleared (stopping playback), and a hit sets SelectedMetaData
            // and the debug tooltips and copies path and arrow into the selection geometries.
            ulong objectId;

            {
                Pen pen = new Pen(Brushes.Red, 2);

                objectId = 0;
                StreamGeometry geometry = new StreamGeometry();
                try
                {
                    var arrow = ArrowsGeometryList_.Where(m => m.Value.FillContains(curPoint));
                    if (arrow.Count() != 0)
                    {
                        KeyValuePair<ulong, StreamGeometry> pair = arrow.First();
                        objectId = pair.Key;
                        geometry = MovementGeometryList_[objectId];
                    }
                    else
                    {
                        var path = MovementGeometryList_.Where(m => m.Value.StrokeContains(pen, curPoint));
                        if (path.Count() != 0)
                        {
                            var line = path.First();
                            geometry = line.Value;
                            objectId = path.First().Key;
                        }
                    }
                }
                catch
                {
                    return objectId;
                }

                // clear after the search because selection of a bounding box on
                // the image works by clicking on the white, this will clear it as well.
                this.ClearSelectedPath();
                if (objectId == 0)
                {
                    return 0;
                }

                SelectedMetaData = this.GetMetadataByObjectId(this.MetadataList, objectId);
                DebugTooltip1.Metadata = SelectedMetaData;
                DebugTooltip2.Metadata = SelectedMetaData;

                if (LastSelectedItem_ != null && LastSelectedItem_ == SelectedMetaData)
                {
                    return 0;
                }

                SelectedMovementPathGeometry.Figures.Clear();
                SelectedMovementPathGeometry.AddGeometry(geometry);
                SelectedArrowPathGeometry.Figures.Clear();
                SelectedArrowPathGeometry.AddGeometry(ArrowsGeometryList_[objectId]);

                return objectId;
            }
        }

        private ulong SelectNMDBox(Point curPoint)
        {
            // Same flow for NMD boxes: a click on a box outline wins, otherwise GetBoxToSelect
            // picks a box the click lies inside.
            ulong objectId;

            {
                Pen pen = new Pen(Brushes.Red, 2);

                objectId = 0;
                StreamGeometry geometry = new StreamGeometry();
                try
                {
                    var path = NMDGeometryList_.Where(m => m.Value.StrokeContains(pen, curPoint));
                    if (path.Count() != 0)
                    {
                        var line = path.First();
                        geometry = line.Value;
                        objectId = path.First().Key;
                    }
                }
                catch
                {
                    return objectId;
                }

                // try to select the box closest to the bounds that are half the borders size
                if (objectId == 0)
                {
                    objectId = this.GetBoxToSelect(curPoint);
                }

                // clear after the search because selection of a bounding box on
                // the image works by clicking on the white, this will clear it as well.
                this.ClearSelectedPath();
                if (objectId == 0)
                {
                    return 0;
                }

                if (LastSelectedItem_ != null && LastSelectedItem_ == this.GetMetadataByObjectId(this.MetadataList, objectId))
                {
                    return 0;
                }

                SelectedNMDPathGeometry.Figures.Clear();
                SelectedNMDPathGeometry.AddGeometry(NMDGeometryList_[objectId]);
                return objectId;
            }
        }

        private ulong GetBoxToSelect(Point curPoint)
        {
            // Among boxes whose bounds contain the point, picks the one whose nearest edge is
            // closest. At (100, 100), a box spanning 50–200 scores 50 and a nested box spanning
            // 90–150 scores 10, so the nested box wins; ties keep the earlier box, and 0 means no
            // box contains the point.
            double minDistance = 100000;
            ulong minObjectId = 0;
            for (int i = 0; i < this.NMDGeometryList_.Count; i++)
            {
                KeyValuePair<ulong, StreamGeometry> keyValue = this.NMDGeometryList_.ToArray()[i];
                StreamGeometry geometry = keyValue.Value;
                // make sure we are inside the range of the rectangle walls
                if (curPoint.X < geometry.Bounds.Left || curPoint.X > geometry.Bounds.Right ||
                    curPoint.Y < geometry.Bounds.Top || curPoint.Y > geometry.Bounds.Bottom)
                {
                    continue;
                }

                // get the distance from the boundaries
                double calcDistnace = Math.Min(Math.Min(Math.Abs(curPoint.X - geometry.Bounds.Left), Math.Abs(curPoint.X - geometry.Bounds.Right)),
                    Math.Min(Math.Abs(curPoint.Y - geometry.Bounds.Top), Math.Abs(curPoint.Y - geometry.Bounds.Bottom)));

                if (calcDistnace >= minDistance)
                {
                    continue;
                }

                minDistance = calcDistnace;
                minObjectId = keyValue.Key;
            }

            return minObjectId;
        }

        private void ClearSelectedPath()
        {
            // Stops path playback and empties the three selection geometries.
            StopCurrentPlayback();
            LastSelectedItem_ = null;
            SelectedMovementPathGeometry.Figures.Clear();
            SelectedArrowPathGeometry.Figures.Clear();
            SelectedNMDPathGeometry.Figures.Clear();
        }

        #endregion Result

        #region Util

        private ObjectMetaData GetMetadataByObjectId(ICollection<ObjectMetaData> mdList, ulong ind)
        {
            // Returns the first item, in list order, that has a result object with this id, or
            // null; items without results are skipped.
            ObjectMetaData result = null;
            foreach (ObjectMetaData md in mdList)
            {
                if (md.QueryResultObjects == null)
                {
                    continue;
                }

                IEnumerable<ObjectMetaData> data = md.QueryResultObjects.Where(o => o.ObjectId == ind).Select(o => md);
                if (data.Count() > 0)
                {
                    result = data.First();
                    break;
                }
            }

            return result;
        }

        #endregion Util

        #region Heat map

        private void CalcCellOccupancy()
        {
            // Starts a new heat map calculation. The stop flag is raised first so an older worker
            // gives up; ClearHeatMapData then waits for it and lowers the flag again, which is why
            // it must run before the new thread starts. The manager takes grid size, camera type,
            // view and trail times, the old cells are removed, and the view and sensor id are
            // copied into fields for the worker.
            HeatMapManager.StopHeatMapCalculation = true;

            MapManager = new HeatMapManager();
            MapManager.Columns = Grid_HeatMap.Columns;
            MapManager.Rows = Grid_HeatMap.Rows;
            MapManager.Camera_Type = Sensor.Camera_Type;
            MapManager.MapSensorsView = MapSensorsView;
            MapManager.TrailPreTime = VideoPlaybackOffsetFromStart; // in seconds
            MapManager.TrailPostTime = VideoPlaybackOffsetFromEnd; // in seconds

            foreach (var child in Grid_HeatMap.Children)
            {
                Border border = child as Border;
                if (border != null)
                {
                    border.MouseUp -= new MouseButtonEventHandler(HeatMapCell_MouseLeftButtonUp);
                }
            }

            LocalCursor = Cursors.Wait;
            Grid_HeatMap.Children.Clear();
            MapSensorsView_ = MapSensorsView;
            CurSensorId_ = (int)Sensor.Id;
            ClearHeatMapData();
            CurrentMetadata_ = new List<ObjectMetaDataInfoHeatMap>();

            // copy metadata to local variable paralell, as metadata may be deleted by the GC
            if (Sensor.IsDummySensor)
            {
                foreach (VideoSensor videoSensor in Map.MapSensors)
                {
                    AddMapTrails(videoSensor);
                }
            }
            else
            {
                AddMapTrails(Sensor);
            }

            // start a background thread, as this gui thread will queue heatmap calculation one every cell
            // this will free up the dispatcher cue to deal with bounding box drawing, etc
            CalculationStarted_ = CurrentMetadata_.Any();
            // CalculationStarted_ was raised just above, before the thread starts, so a wait right
            // after this already sees the calculation; with an empty snapshot it stays false and
            // the worker only restores the cursor.
            System.Threading.Thread calculationThread = new System.Threading.Thread(new System.Threading.ThreadStart(() =>
            { CalculateAndDrawHeatMap(); }));
            calculationThread.Start();
        }

        // This is done in another thread to prevent gui freeze
        public void CalculateAndDrawHeatMap()
        {
            // Runs on the worker thread. With no data it only restores the cursor through the
            // dispatcher. Otherwise a raised stop flag or a null cell list both mean the result is
            // not wanted, and the worker drops CalculationStarted_ and returns. Drawing is posted
            // to the dispatcher, which checks the flag once more because a stop may come between
            // calculation and drawing.
            if (CurrentMetadata_ == null || !CurrentMetadata_.Any())
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => { LocalCursor = Cursors.Arrow; }));
                return;
            }

            s_log.Debug("Start Calculate heatmap for sensor " + CurSensorId_ + " metadata count : " + CurrentMetadata_.Count);

            CalculationStarted_ = true;
            try
            {
                CellInfoList = MapManager.CalcCellOccupancy(CurrentMetadata_, CalculationAlgorithm_, QueryDwellTime, DrawSurfacePlane, MapSensorsView_);
                if (HeatMapManager.StopHeatMapCalculation)
                {
                    CalculationStarted_ = false;
                    s_log.Debug("Stop last calculation...");
                    return;
                }

                // if this is null it means we stopped the calculation on purpose, for example when the user clicked on
                // another tab
                if (CellInfoList == null)
                {
                    CalculationStarted_ = false;
                    s_log.Debug("Stop last calculation...");
                    return;
                }
            }
            catch (Exception e)
            {
                s_log.Error("CalcCellOccupancy error: ", e);
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    LocalCursor = Cursors.Arrow;
                    UserMessage msgUserMessage = new UserMessage(ImageType.Error, Properties.Resources.CAPTION_ERROR, Properties.Resources.RES_HEATMAP_ERROR);
                    msgUserMessage.ShowDialog();
                }));
                // Clearing waits on CalculationStarted_, so the flag is lowered first.
                CalculationStarted_ = false;
                ClearHeatMapData();
                return;
            }

            s_log.Debug("Finish Calculate heatmap for sensor " + CurSensorId_ + " metadata count : " + CurrentMetadata_.Count);

            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (HeatMapManager.StopHeatMapCalculation)
                {
                    CalculationStarted_ = false;
                    s_log.Debug("Stop last calculation...");
                    return;
                }

                // Cells are added row by row, matching CellInfoList's index, and
                // CalculationStarted_ drops only after the last cell.
                lock (lockObject)
                {
                    s_log.Debug("Draw heatmap for sensor: " + CurSensorId_);
                    HeatLegendList = MapManager.CalcLegendInfo();
                    for (int i = 0; i < Grid_HeatMap.Rows; i++)
                    {
                        for (int j = 0; j < Grid_HeatMap.Columns; j++)
                        {
                            DrawHeatMapCell(CellInfoList, i, j);
                        }
                    }
                    LocalCursor = Cursors.Arrow;
                    CalculationStarted_ = false;
                }
            }));
        }

        /// <summary>
        /// Add the sensor metadata to the query results that are being used for the heat map calculations
        /// </summary>
        /// <param name="sensor">the sensor</param>
        private void AddMapTrails(VideoSensor sensor)
        {
            // Only the MetadataList items of this sensor are used; in map view each goes through
            // MapUtils.CalculateMapQueryResult with the sensor's reference points before being
            // wrapped into the snapshot.
            var mdSensor = MetadataList.Where(m => m.Sensor.Id == sensor.Id);

            if (mdSensor == null || mdSensor.Count() == 0)
            {
                return;
            }

            // in map view we need the reference points to map the value to the map view
            if (MapSensorsView == MapSensorsView.MapView)
            {
                ReferencePointsCalc_ = new ReferencePointsCalc(sensor.ReferencePoints);
            }

            foreach (ObjectMetaData metadata in mdSensor)
            {
                // if this is a sensor view then it can be part of a map and its position will be shifted
                // we need to shift them so they will represent them in the correct map position
                if (MapSensorsView == MapSensorsView.MapView)
                {
                    MapUtils.CalculateMapQueryResult(this.MapSensorsView, metadata, ReferencePointsCalc_);
                }

                ObjectMetaDataInfoHeatMap data = new ObjectMetaDataInfoHeatMap(metadata);
                CurrentMetadata_.Add(data);
            }
        }

        // No need to run it in the dispatcher as the calling function CalculateAndDrawHeatMap is running
        // as a dispatcher invoke.
        private void DrawHeatMapCell(List<HeatMapCellInfo> cellList, int row, int col)
        {
            // Builds one clickable cell; its index is row × Columns + column, so row 2, column 3
            // of a 20-column grid is 43. By total time the value is whole seconds, truncated;
            // otherwise it is the object count with a unit word chosen by classification, empty
            // for other classes. Non-empty cells get a 40% opaque colored border with an inner
            // border for the selection highlight and a tooltip such as 3 persons; empty cells are
            // a plain border, still clickable but never highlighted.
            Border border;
            uint totalCount = 0;
            int position = row * Grid_HeatMap.Columns + col;
            string measurementStr = string.Empty;
            if (CalculationAlgorithm_ == HeatMapCalculationAlgorithm.ByTotalTime)
            {
                totalCount = (uint)cellList[position].AccumulatedTime.TotalSeconds;
                measurementStr = totalCount == 1 ? "second" : "seconds";
            }
            else
            {
                totalCount = cellList[position].ObjectCount;
                if (Classification_ == ObjectClass.Vehicle)
                {
                    measurementStr = totalCount == 1 ? "vehicle" : "vehicles";
                }
                else if (Classification_ == ObjectClass.Person)
                {
                    measurementStr = totalCount == 1 ? "person" : "persons";
                }
                else if (Classification_ == ObjectClass.Any)
                {
                    measurementStr = totalCount == 1 ? "object" : "objects";
                }
            }
            if (totalCount > 0)
            {
                Border innerBorder = new Border();
                border = new Border()
                {
                    BorderBrush = Brushes.White,
                    Background = new SolidColorBrush(cellList[position].CellHeat),
                    Opacity = 0.4,
                    Margin = ShowGrid ? new Thickness(1) : new Thickness(),
                    Child = innerBorder,
                    ToolTip = string.Format("{0} {1}", totalCount, measurementStr)
                };

                // Debug mode also writes the value into the cell.
                if (ShowDebugInfo)
                {
                    TextBlock text = new TextBlock()
                    {
                        Text = totalCount.ToString(),
                        Foreground = Brushes.Black,
                        Opacity = 1
                    };
                    innerBorder.Child = text;
                }
            }
            else
            {
                border = new Border();
            }

            border.MouseLeftButtonUp += new MouseButtonEventHandler(HeatMapCell_MouseLeftButtonUp);
            Grid_HeatMap.Children.Add(border);
        }

        private void StartVideoSummaryPlayback()
        {
            // Maps the mouse position to the cell under it: with ActualWidth 520 and 20 columns
            // each column is 26 px, so x 100 gives column 3, and ActualHeight 390 gives rows of
            // 19.5 px, so y 60 gives row 3 and position 63. Each of the cell's entries is looked
            // up in MdList_ by ObjectId, first match only, and sensor id and name come from the
            // cell's first entry.
            HeatMapPlaybackStarted = true;
            Point curPoint = Mouse.GetPosition(Grid_HeatMap);
            double colWidth = Grid_HeatMap.ActualWidth / Grid_HeatMap.Columns;
            double rowHeight = Grid_HeatMap.ActualHeight / Grid_HeatMap.Rows;

            int capturedColumn = (int)(curPoint.X / colWidth);
            int capturedRow = (int)(curPoint.Y / rowHeight);
            int position = capturedRow * Grid_HeatMap.Columns + capturedColumn;
            HeatMapCellInfo capturedCell = CellInfoList[position];

            List<ObjectMetaData> cellMD = new List<ObjectMetaData>();
            foreach (ObjectMetaDataInfoHeatMap data in capturedCell.MetadataList)
            {
                var selectedMD = MdList_.Where(m => m.ObjectId == data.ObjectId);
                if (selectedMD.Any())
                {
                    cellMD.Add(selectedMD.First());
                }
            }

            InvokeVideoSummaryEventsArgs args = new InvokeVideoSummaryEventsArgs(cellMD);
            if (capturedCell.MetadataList.Count > 0)
            {
                args.SensorId = capturedCell.MetadataList[0].SensorId;
                args.SensorName = capturedCell.MetadataList[0].SensorName;
            }

            this.InvokeVideoSummary(this, args);
        }

        private void SelectCell(ref Border border)
        {
            // Highlights a cell with a 2 px blue inner border; empty cells have no inner border
            // and stay unmarked.
            if (border == null)
            {
                return;
            }

            Border innerBorder = border.Child as Border;
            if (innerBorder != null)
            {
                innerBorder.BorderThickness = new Thickness(2);
                innerBorder.BorderBrush = Brushes.Blue;
            }
        }

        private void UnselectAllCells()
        {
            // Removes the highlight from every cell.
            foreach (var child in Grid_HeatMap.Children)
            {
                Border border = child as Border;
                if (border != null)
                {
                    Border innerBorder = border.Child as Border;
                    if (innerBorder != null)
                    {
                        innerBorder.BorderThickness = new Thickness();
                        innerBorder.BorderBrush = Brushes.Transparent;
                    }
                }
            }
        }

        private void SRefImage_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the reference image stops path and summary playback and clears the cell
            // highlight.
            StopCurrentPlayback();
            StopCurrentVideoSummaryPlayback();
            UnselectAllCells();
        }

        #endregion Heat map

        private void Export()
        {
            // Asks for a file name and exports the current view. Heat map mode offers JPEG and
            // Excel (.xls when the registry check reports version 11, .xlsx otherwise) and
            // preselects the last choice; path mode offers JPEG only. Filter index 1 is JPEG,
            // written only when RegistryHelper.CheckIfAcrobatExists returns true and otherwise
            // replaced by a warning; any other index goes to Excel with the detected version.
            // Errors are logged.
            try
            {
                string filter = string.Empty;
                int filterIndex = 0;
                // Stays 11 in path mode, which offers only the JPEG filter.
                int version = 11;
                string title = string.Empty;
                switch (this.PathViewMode)
                {
                    case PathViewMode.Heatmap:
                        {
                            version = WPFUtils.RegistryHelper.CheckExcelVersion();
                            if (version == 11)
                            {
                                filter = @"Image files (*.jpeg)|*.jpeg|Excel files (*.xls)|*.xls";
                            }
                            else
                            {
                                filter = @"Image files (*.jpeg)|*.jpeg|Excel files (*.xlsx)|*.xlsx";
                            }

                            filterIndex = LastFilterIndex_;
                            title = Properties.Resources.CAPTION_HEATMAP;
                        }
                        break;

                    case PathViewMode.Path:
                        {
                            filter = @"Image files (*.jpeg)|*.jpeg";
                            title = Properties.Resources.CAPTION_TARGET_PATH;
                        }
                        break;
                }

                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
                dlg.Filter = filter;
                dlg.FilterIndex = filterIndex;
                dlg.RestoreDirectory = true;
                bool? result = dlg.ShowDialog();
                if (result == true)
                {
                    string strFileName;
                    strFileName = dlg.FileName;
                    if (strFileName == null)
                    {
                        return;
                    }

                    this.LastFilterIndex_ = dlg.FilterIndex;
                    if (this.LastFilterIndex_ == 1)
                    {
                        bool isAcrobatExists = RegistryHelper.CheckIfAcrobatExists();
                        if (!isAcrobatExists)
                        {
                            UserMessage window = new UserMessage(ImageType.Warning, Properties.Resources.CAPTION_ACROBAT_INSTALL, Properties.Resources.MSG_ACROBAT_INSTALL);
                            window.ShowDialog();
                            return;
                        }

                        ExportToImage(strFileName, title);
                    }
                    else
                    {
                      ExportToExcel(strFileName, version);
                    }
                }
            }
            catch (Exception e)
            {
                s_log.Error("Export error :", e);
            }
        }

        private void ExportToImage(string fileName, string title)
        {
            // Renders an offscreen copy of the view to a JPEG sized to the reference image source.
            // Path mode overlays a path image that DataUtils.SavePathImage scales to that size;
            // heat map mode copies each cell's brushes, opacity and margin into a UniformGrid.
            // That grid has no Rows or Columns set, so it lays the children out as a square from
            // the count's root, and 400 cells become 20 × 20. The file is then opened with its
            // default program, and errors are logged.
            try
            {
                Grid viGrid = new Grid();
                Image imageTarget = new Image();
                Image imageRef = new Image();
                UniformGrid copyGrid_HeatMap = new UniformGrid();

                viGrid.Background = Brushes.Transparent;
                viGrid.ClipToBounds = true;
                viGrid.Width = SRefImage.Source.Width;
                viGrid.Height = SRefImage.Source.Height;
                imageTarget.Stretch = Stretch.Fill;
                imageTarget.Source = this.SRefImage.Source;

                viGrid.Children.Add(imageTarget);

                if (this.PathViewMode == PathViewMode.Path)
                {
                    imageRef.Source = DataUtils.SavePathImage(this.MovementPathWidth, this.MovementPathHeight, this.MovementGeometryList_, this.ArrowsGeometryList_, this.NMDGeometryList_, new Size(viGrid.Width, viGrid.Height));
                    viGrid.Children.Add(imageRef);
                }
                else
                {
                    foreach (var item in Grid_HeatMap.Children)
                    {
                        Border border = item as Border;

                        Border copy = new Border();
                        copy.BorderBrush = border.BorderBrush;
                        copy.Background = border.Background;
                        copy.Opacity = border.Opacity;
                        copy.Margin = border.Margin;

                        copyGrid_HeatMap.Children.Add(copy);
                    }
                    viGrid.Children.Add(copyGrid_HeatMap);
                }

                FileStream fs = new FileStream(fileName, FileMode.Create);
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();

                // Arranged explicitly, because this grid is never placed in a window.
                viGrid.Arrange(new Rect(0, 0, viGrid.Width, viGrid.Height));
                RenderTargetBitmap bmp = new RenderTargetBitmap((int)viGrid.Width, (int)viGrid.Height, 96, 96, PixelFormats.Pbgra32);

                bmp.Render(viGrid);

                encoder.Frames.Add(BitmapFrame.Create(bmp));
                encoder.Save(fs);
                fs.Close();
                viGrid.Children.Remove(imageTarget);
                viGrid.Children.Remove(imageRef);
                viGrid.Children.Remove(copyGrid_HeatMap);

                System.Diagnostics.Process.Start(fileName);
            }
            catch (Exception e)
            {
                s_log.Error("Export To Image error: ", e);
            }
        }

        private void ExportToExcel(string fileName, int version)
        {
            // Version -1 means no Excel was found, and only a warning is shown; any other value
            // exports grid size, the by-time choice and the sensor name. Export failures show the
            // Excel support warning.
            try
            {
                switch (version)
                {
                    case -1:
                        UserMessage window = new UserMessage(ImageType.Warning, Properties.Resources.CAPTION_EXCEL_INSTALL, Properties.Resources.MSG_EXCEL_INSTALL);
                        window.ShowDialog();
                        break;

                    default:
                        ExcelUtils2010.Excel_Utils2010 excelUtil = new ExcelUtils2010.Excel_Utils2010();
                        excelUtil.HeatMapExport(fileName, CellInfoList, HeatMapRows, HeatMapColumns, CalculationAlgorithm_ == HeatMapCalculationAlgorithm.ByTotalTime, Sensor.Name);
                        break;
                }
            }
            catch (Exception ex)
            {
                s_log.Error("ExportToExcel error: ", ex);

                UserMessage window = new UserMessage(ImageType.Warning, Properties.Resources.CAPTION_EXCEL_SUPPORT_INSTALL, Properties.Resources.MSG_EXCEL_SUPPORT_INSTALL);
                window.ShowDialog();
            }
        }

        private void PathPlaybackControl_DblClickVideo(object sender, EventArgs e)
        {
            // Double clicking the video stops playback.
            StopCurrentPlayback();
        }

        private void Help_Results_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hand cursor while over the help icon.
            Help_Results.Cursor = Cursors.Hand;
        }

        private void Help_Results_MouseLeave(object sender, MouseEventArgs e)
        {
            Help_Results.Cursor = Cursors.Arrow;
        }

        private void bt_MapSensorView_Click(object sender, RoutedEventArgs e)
        {
            // Toggles between map and sensor view, stops whatever plays, then redraws; the view
            // changes first because both following calls read it.
            if (MapSensorsView == MapSensorsView.MapView)
            {
                MapSensorsView = MapSensorsView.SensorView;
            }
            else if (MapSensorsView == MapSensorsView.SensorView)
            {
                MapSensorsView = MapSensorsView.MapView;
            }

            SelectMapSensorsView(true);

            DrawPaths();
        }

        private void bt_FullResHeatmapView_Click(object sender, RoutedEventArgs e)
        {
            // Opens a modal full resolution view titled from Map.MapName, so a Map must be set.
            // Heat map mode passes the current cells; path mode passes the geometry dictionaries
            // and the drawing size.
            FullResolutionHeatmapView FullResolutionHeatmap = new FullResolutionHeatmapView();

            String mapName = string.Format("Map: {0}", Map.MapName);

            switch (PathViewMode)
            {
                case PathViewMode.Heatmap:
                    FullResolutionHeatmap.InitHeatMapResults(mapName, Combo_HeatMapCountMode.Text, SRefImage.Source, Grid_HeatMap.Children);
                    break;
                case PathViewMode.Path:
                    FullResolutionHeatmap.InitPathsResults(mapName, Combo_HeatMapCountMode.Text, SRefImage.Source, MovementPathWidth, MovementPathHeight, MovementGeometryList_, ArrowsGeometryList_, NMDGeometryList_);
                    break;
            }

            FullResolutionHeatmap.ShowDialog();
        }
    }
}
