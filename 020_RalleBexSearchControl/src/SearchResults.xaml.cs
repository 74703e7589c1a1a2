/*
 * Shows the results of a metadata search in one of several views: paged event thumbnails, movement
 * paths or heat maps, video summaries, and statistics charts. Each batch of results comes in
 * through SetSearchResults, or through LoadSearchResult for a saved set, and is flattened into
 * MDList_, which is kept sorted by event time. The slice on screen (one page, one sensor or a
 * selection) is copied into MetaDataList_, which the thumbnail control uses as its DataContext.
 * PathSensorList drives per-sensor filtering and may hold an "all sensors" entry with Id 0 at
 * index 0. While Initializing_ is set, list-box selection handling and sorting do nothing. Object
 * trails are fetched on a worker thread, and their answers come back through SetEventObjectTrail,
 * which hands them on according to ObjectTrailConsumer.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Linq;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using ChartControl;
using log4net;
using System.Collections;
using System.Collections.Generic;
using RalleBex.Data;
using System.Collections.ObjectModel;
using VideoPluginFactory;
using System.Threading;
using BaseVideoPlugin;
using System.Configuration;
using System.Diagnostics;
using WPFUtils;
using RalleBex.VideoViewer;
using System.Drawing.Imaging;
using MiraTia.Utils;
using WSManager.ViGateway;
using VideoSensor = RalleBex.Data.VideoSensor;
using Rule = RalleBex.Data.Rule;

namespace RalleBex.SearchControl
{
    public partial class SearchResults : UserControl
    {
        /// <summary>
        /// One logger is shared by every instance. Plugin and VMS connection errors, trail failures
        /// and thumbnail trimming are logged at debug level.
        /// </summary>
        private static ILog s_log = LogManager.GetLogger(typeof(SearchResults));
        
        /// <summary>
        /// 180 by 135 is a 4:3 thumbnail size.
        /// </summary>
        public static int IMAGE_WIDTH = 180;
        public static int IMAGE_HEIGHT = 135;
        /// <summary>
        /// Passed to both the thumbnail control and the movement path control as their video
        /// enlargement factor.
        /// </summary>
        private const float VideoIncreaseScale = 2.15f;
        /// <summary>
        /// The visible subset: the current page, one sensor's items, or the items sent to the path
        /// and summary views. It is cleared and refilled in place rather than replaced, so the
        /// thumbnail control's DataContext keeps pointing at the same collection.
        /// </summary>
        private ObservableCollection<ObjectMetaData> MetaDataList_;
        /// <summary>
        /// Holds the thumbnails the user had selected when a path or summary view was loaded. When
        /// it is not empty, SetPathResults, SetVideoSummaryResults and GetSelectedSensorCount read
        /// from it instead of from MDList_.
        /// </summary>
        private List<ObjectMetaData> TempMDList_ = new List<ObjectMetaData>();
        /// <summary>
        /// The full result set, sorted by event time. It is replaced by a new instance after
        /// InitMetadataList and after a multi-page sort, so nothing should keep a reference to an
        /// older instance.
        /// </summary>
        private ObservableCollection<ObjectMetaData> MDList_ = new ObservableCollection<ObjectMetaData>();
        /// <summary>
        /// The sensors that have at least one result. InitSensorList builds PathSensorList from it,
        /// after sorting it by name into a new list.
        /// </summary>
        private List<VideoSensor> TempSensorList_ = new List<VideoSensor>();
        /// <summary>
        /// Set only by LoadMaps. MapUtils looks sensors up in it when the maps view is enabled.
        /// </summary>
        private List<RalleBex.Data.Map> Maps_;
        private FilePluginManager FilePluginManager_;
        private string VideoExportFolder_;
        private bool ShowBoundingBoxes_;
        private bool EnableVirtualPTZ_;
        /// <summary>
        /// Arguments of the last live query. For saved results, InitMetadataList replaces it with
        /// an object whose only filled member is Sensors.
        /// </summary>
        private MetaDataQueryResultsEventArgs QueryResults_;
        private int ResultsPerPage;
        /// <summary>
        /// Width, in pages, of the window of results whose thumbnails DeleteThumbnails keeps in
        /// memory.
        /// </summary>
        private int DisplayPagesWithThumbs;
        /// <summary>
        /// Records which consumer the pending trail request is for. SetEventObjectTrail reads it
        /// when the answer arrives.
        /// </summary>
        private ObjectTrailConsumer ObjectTrailConsumer;
        private DayOfWeek StartOfWeek_;
        /// <summary>
        /// Guard raised while lists and selections are rebuilt. While it is true, the sensor
        /// SelectionChanged handler and SortCurrentResults return at once, and the zoom and box
        /// toggles do not reach the child controls.
        /// </summary>
        private bool Initializing_;
        /// <summary>
        /// The view mode that was current before the latest switch. SwitchViewMode compares it with
        /// the requested mode and ExpandVideo/ShrinkVideo branch on it.
        /// </summary>
        private ResultsDisplayMode LastMode_;
        private string MJPEGRecorderHistoryFile_;
        private VirtualPTZParameters VirtualPTZParameters_;
        private ChartControl.StatisticsControl LastChartControl_;
        /// <summary>
        /// Number of trail answers still expected: one per sensor group sent to the query manager.
        /// SetEventObjectTrail decrements it and finishes the path or summary view only when it
        /// reaches zero.
        /// </summary>
        private int PathSensorsCount_;
        /// <summary>
        /// True while the path or summary view is built from a thumbnail selection rather than from
        /// all results.
        /// </summary>
        private bool SelectedItemsMode_;
        /// <summary>
        /// Set by RevertSelectionMode. SwitchViewMode clears it the next time it gets past its
        /// early return, and that call does not record the new mode in LastMode_.
        /// </summary>
        public bool IsLicenseError;
        /// <summary>
        /// FirstObjectId_, LastQueryLength_ and LastVideSummarySensorId form the signature of the
        /// last loaded video summary. A request with the same sensor, first object and length is
        /// skipped. Setting FirstObjectId_ to 0 forces the next load.
        /// </summary>
        private UInt64 FirstObjectId_;
        private int LastQueryLength_;
        private uint LastVideSummarySensorId;
        private QueryResultsState QueryResultsState_;
        /// <summary>
        /// -1 means no sensor is selected, 0 means the "all sensors" entry, and any other value is
        /// a real sensor Id.
        /// </summary>
        private int SelectedSensorId_;
        private List<VMSConnectionInfo> _vmsConnectionsInfo;

        #region Dependency Properties

        public static readonly DependencyProperty ListMovementPathsProperty =
            DependencyProperty.Register(
            "ListMovementPaths", typeof(List<Path>),
            typeof(SearchResults),
            new UIPropertyMetadata());

        public static readonly DependencyProperty QueryDurationProperty =
            DependencyProperty.Register(
            "QueryDuration", typeof(TimeSpan),
            typeof(SearchResults),
            new UIPropertyMetadata());

        public static readonly DependencyProperty RecordsScannedProperty =
            DependencyProperty.Register(
            "RecordsScanned", typeof(UInt32),
            typeof(SearchResults),
            new UIPropertyMetadata());

        /// <summary>
        /// Defaults to 0, so the results counter shows zero before any query.
        /// </summary>
        public static readonly DependencyProperty ItemsCountProperty =
            DependencyProperty.Register(
            "ItemsCount", typeof(Int32),
            typeof(SearchResults),
            new UIPropertyMetadata(0));

        public static readonly DependencyProperty SearchResultsNameProperty =
            DependencyProperty.Register(
            "SearchResultsName", typeof(string),
            typeof(SearchResults),
            new UIPropertyMetadata());

        public static readonly DependencyProperty SavedQueryNameProperty =
            DependencyProperty.Register(
            "SavedQueryName", typeof(string),
            typeof(SearchResults),
            new UIPropertyMetadata());

        public static readonly DependencyProperty ShowDebugInfoProperty =
            DependencyProperty.Register(
            "ShowDebugInfo",
            typeof(bool),
            typeof(SearchResults),
            new UIPropertyMetadata());

        public static readonly DependencyProperty RuleInfoProperty =
           DependencyProperty.Register(
           "RuleInfo", typeof(Rule),
           typeof(SearchResults),
           new UIPropertyMetadata(null));

        public static readonly DependencyProperty ProgressBarVisibilityProperty =
        DependencyProperty.Register(
        "ProgressBarVisibility",
        typeof(Visibility),
        typeof(SearchResults),
        new UIPropertyMetadata());

        public static readonly DependencyProperty ProgressBarValueProperty =
        DependencyProperty.Register(
        "ProgressBarValue",
        typeof(double),
        typeof(SearchResults),
        new UIPropertyMetadata());

        public static readonly DependencyProperty PathSensorListProperty =
        DependencyProperty.Register(
        "PathSensorList",
        typeof(ObservableCollection<VideoSensor>),
        typeof(SearchResults),
        new UIPropertyMetadata());

        public static readonly DependencyProperty SensorComboVisibilityProperty =
        DependencyProperty.Register(
        "SensorComboVisibility",
        typeof(Visibility),
        typeof(SearchResults),
        new UIPropertyMetadata());

        public static readonly DependencyProperty NumOfPagesProperty =
            DependencyProperty.Register(
            "NumOfPages",
            typeof(Int32),
            typeof(SearchResults),
            new UIPropertyMetadata());

        public static readonly DependencyProperty CurrentPageProperty =
            DependencyProperty.Register(
            "CurrentPage",
            typeof(Int32),
            typeof(SearchResults),
            new UIPropertyMetadata());

        public static readonly DependencyProperty PagingVisibilityProperty =
            DependencyProperty.Register(
            "PagingVisibility",
            typeof(Visibility),
            typeof(SearchResults),
            new UIPropertyMetadata());

        public static readonly DependencyProperty MovementPathControlLocationProperty =
            DependencyProperty.Register(
            "MovementPathControlLocation",
            typeof(Thickness),
            typeof(SearchResults),
            new UIPropertyMetadata());              

        public static readonly DependencyProperty DisplayModeProperty =
        DependencyProperty.Register(
        "DisplayMode",
        typeof(ResultsDisplayMode),
        typeof(SearchResults),
        new UIPropertyMetadata());

        public static readonly DependencyProperty EnableMapsViewProperty =
        DependencyProperty.Register(
        "EnableMapsView",
        typeof(Boolean),
        typeof(SearchResults),
        new UIPropertyMetadata(false));
        
        /// <summary>
        /// Nullable: null means no sort order has been chosen yet. The result loaders then fill it
        /// from SortResultsDesc.
        /// </summary>
        public static readonly DependencyProperty IsSortDescProperty =
        DependencyProperty.Register(
        "IsSortDesc",
        typeof(bool?),
        typeof(SearchResults),
        new UIPropertyMetadata());

        /// <summary>
        /// The default is read from the ZoomThumbnails app setting when the type is initialised.
        /// Only the exact value "1" turns zoom on.
        /// </summary>
        public static readonly DependencyProperty IsTumbsZoomedProperty =
        DependencyProperty.Register(
        "IsTumbsZoomed",
        typeof(bool?),
        typeof(SearchResults),
        new UIPropertyMetadata(ConfigurationManager.AppSettings.Get("ZoomThumbnails") == "1"));

        public static readonly DependencyProperty IsShowBoxesProperty =
        DependencyProperty.Register(
        "IsShowBoxes",
        typeof(bool?),
        typeof(SearchResults),
        new UIPropertyMetadata());

        /// <summary>
        /// Collapsed by default, so the movement path control stays hidden until a path result is
        /// set.
        /// </summary>
        public static readonly DependencyProperty PathControlVisibilityProperty =
        DependencyProperty.Register(
        "PathControlVisibility",
        typeof(Visibility),
        typeof(SearchResults),
        new UIPropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty VideoSummaryVisProperty =
        DependencyProperty.Register(
        "VideoSummaryVis",
        typeof(Visibility),
        typeof(SearchResults),
        new UIPropertyMetadata(Visibility.Collapsed));
        #endregion

        #region Events

        /// <summary>
        /// Raised both when the thumbnail control reports an added result and when
        /// SetEventObjectTrail has trails for every item being saved.
        /// </summary>
        public event SearchResultAddedHandler SearchResultAdded;

        public event SearchSimilarObjectsHandler SearchSimilarObjectsEvent;

        public event System.EventHandler SaveSearchResultsEvent;

        public event System.EventHandler SelectNewSensor;

        /// <summary>
        /// Raised by SwitchViewMode with the previous mode, the new DisplayMode and the flags that
        /// tell whether statistics is involved and whether a query has run.
        /// </summary>
        public event ResultsDisplayModeChangedEventHandler ResultsDisplayModeChanged;

        public event UpdateRefImageEventHandler UpdateSensorReferenceImage;

        #endregion Events

        #region Properties
        /// <summary>
        /// These CLR wrappers only forward to GetValue/SetValue. WPF bindings set the dependency
        /// property directly, so any logic added to these setters would not run for bound changes.
        /// </summary>
        public List<Path> ListMovementPaths
        {
            get { return (List<Path>)GetValue(ListMovementPathsProperty); }
            set
            {
                SetValue(ListMovementPathsProperty, value);
            }
        }

        public TimeSpan QueryDuration
        {
            get { return (TimeSpan)GetValue(QueryDurationProperty); }
            set
            {
                SetValue(QueryDurationProperty, value);
            }
        }

        public UInt32 RecordsScanned
        {
            get { return (UInt32)GetValue(RecordsScannedProperty); }
            set
            {
                SetValue(RecordsScannedProperty, value);
            }
        }

        public Int32 ItemsCount
        {
            get { return (Int32)GetValue(ItemsCountProperty); }
            set
            {
                SetValue(ItemsCountProperty, value);
            }
        }

        public string SearchResultsName
        {
            get { return (string)GetValue(SearchResultsNameProperty); }
            set
            {
                SetValue(SearchResultsNameProperty, value);
            }
        }

        public string SavedQueryName
        {
            get { return (string)GetValue(SavedQueryNameProperty); }
            set
            {
                SetValue(SavedQueryNameProperty, value);
            }
        }

        public bool ShowDebugInfo
        {
            get { return (bool)GetValue(ShowDebugInfoProperty); }
            set
            {
                SetValue(ShowDebugInfoProperty, value);
            }
        }

        public Rule RuleInfo
        {
            get { return (Rule)GetValue(RuleInfoProperty); }
            set
            {
                SetValue(RuleInfoProperty, value);
            }
        }

        public Visibility ProgressBarVisibility
        {
            get { return (Visibility)GetValue(ProgressBarVisibilityProperty); }
            set
            {
                SetValue(ProgressBarVisibilityProperty, value);
            }
        }

        public double ProgressBarValue
        {
            get { return (double)GetValue(ProgressBarValueProperty); }
            set
            {
                SetValue(ProgressBarValueProperty, value);
            }
        }

        public ObservableCollection<VideoSensor> PathSensorList
        {
            get { return (ObservableCollection<VideoSensor>)GetValue(PathSensorListProperty); }
            set
            {
                SetValue(PathSensorListProperty, value);
            }
        }

        public Visibility SensorComboVisibility
        {
            get { return (Visibility)GetValue(SensorComboVisibilityProperty); }
            set
            {
                SetValue(SensorComboVisibilityProperty, value);
            }
        }

        public Int32 NumOfPages
        {
            get { return (Int32)GetValue(NumOfPagesProperty); }
            set
            {
                SetValue(NumOfPagesProperty, value);
            }
        }

        public Int32 CurrentPage
        {
            get { return (Int32)GetValue(CurrentPageProperty); }
            set
            {
                SetValue(CurrentPageProperty, value);
            }
        }

        public Visibility PagingVisibility
        {
            get { return (Visibility)GetValue(PagingVisibilityProperty); }
            set
            {
                SetValue(PagingVisibilityProperty, value);
            }
        }

        public Thickness MovementPathControlLocation
        {
            get { return (Thickness)GetValue(MovementPathControlLocationProperty); }
            set
            {
                SetValue(MovementPathControlLocationProperty, value);
            }
        }

        public ResultsDisplayMode DisplayMode
        {
            get { return (ResultsDisplayMode)GetValue(DisplayModeProperty); }
            set
            {
                SetValue(DisplayModeProperty, value);
            }
        }

        public Boolean EnableMapsView
        {
            get { return (Boolean)GetValue(EnableMapsViewProperty); }
            set
            {
                SetValue(EnableMapsViewProperty, value);
            }
        }
        
        public bool? IsSortDesc
        {
            get { return (bool?)GetValue(IsSortDescProperty); }
            set
            {
                SetValue(IsSortDescProperty, value);
            }
        }

        public bool? IsTumbsZoomed
        {
            get { return (bool?)GetValue(IsTumbsZoomedProperty); }
            set
            {
                SetValue(IsTumbsZoomedProperty, value);
            }
        }

        public bool? IsShowBoxes
        {
            get { return (bool?)GetValue(IsShowBoxesProperty); }
            set
            {
                SetValue(IsShowBoxesProperty, value);
            }
        }

        public Visibility PathControlVisibility
        {
            get { return (Visibility)GetValue(PathControlVisibilityProperty); }
            set
            {
                SetValue(PathControlVisibilityProperty, value);
            }
        }

        public Visibility VideoSummaryVis
        {
            get { return (Visibility)GetValue(VideoSummaryVisProperty); }
            set
            {
                SetValue(VideoSummaryVisProperty, value);
            }
        }

        /// <summary>
        /// Copied into the thumbnail, path and summary controls at several points. A new value
        /// reaches them only the next time one of those copies runs.
        /// </summary>
        public VirtualPTZParameters Virtual_PTZParameters
        {
            get { return VirtualPTZParameters_; }
            set { VirtualPTZParameters_ = value; }
        }

        public string MJPEGRecorderHistoryFile
        {
            get { return MJPEGRecorderHistoryFile_; }
            set { MJPEGRecorderHistoryFile_ = value; }
        }

        /// <summary>
        /// SelectionChanged compares the visible count with this limit to decide whether to rerun
        /// the last query for a single sensor.
        /// </summary>
        public uint SearchResultsLimit { get; set; } 
        /// <summary>
        /// Upper bound on the items passed to a video summary. 0 turns summaries off entirely (see
        /// SetVideoSummaryResults).
        /// </summary>
        public uint VideoSummaryResultsLimit { get; set; }        
        public List<VMSConnectionInfo> VMSConnectionsInfo { get { return _vmsConnectionsInfo; } set { _vmsConnectionsInfo = value; } }
        /// <summary>
        /// False until LoadSearchResult sets it. SwitchViewMode raises ResultsDisplayModeChanged
        /// differently depending on it.
        /// </summary>
        public bool RunQuery { get; set; }
        public Int32 VMSKeyFrameInterval { get; set; }
        public WSManager.ViGateway.ViGateway ViGateway { get; set; }
        public bool LargeVideoPlayback { get; set; }
        public bool VideoSummaryPlaybackNoGaps { get; set; }

        /// <summary>
        /// The setter also forwards the folder to the video summary control when that control
        /// exists.
        /// </summary>
        public string VideoExportFolder
        {
            get { return VideoExportFolder_; }
            set
            {
                VideoExportFolder_ = value;
                if (VideoSummary != null)
                    VideoSummary.VideoExportFolder = VideoExportFolder_;
            }
        }

        public QueryProgressManager QueryProgressManager { get; set; }
        public WSQueryManager QueryManager { get; set; }
        public BaseVideoPlugin.VideoPluginType VideoPluginType { get; set; }
        public uint MaxVehiclePlaybackTime { get; set; }
        public uint VideoPlaybackOffsetFromStart { get; set; }
        public uint VideoPlaybackOffsetFromEnd { get; set; }
        public uint VideoSummaryPlaybackOffsetFromStart { get; set; }
        public uint VideoSummaryPlaybackOffsetFromEnd { get; set; }
        public uint NMDPlaybackOffsetFromStart { get; set; }
        public int HeatMapRows { get; set; }
        public int HeatMapColumns { get; set; }
        public bool PauseOnPlaybackStart { get; set; }
        public bool EnableVirtualPTZ { get { return EnableVirtualPTZ_; } set { EnableVirtualPTZ_ = value; } }
        public bool ShowBoundingBoxes { get { return ShowBoundingBoxes_; } set { ShowBoundingBoxes_ = value; } }
        public bool ZoomThumbs { get; set; }
        /// <summary>
        /// Also passed to the current chart, so week-based statistics regroup on the next render.
        /// </summary>
        public System.DayOfWeek StartOfWeek { get { return StartOfWeek_; } set { StartOfWeek_ = value; if (ChartControl != null) ChartControl.Start_Week = StartOfWeek_; } }
        public VideoPluginManager VMSPluginMngr { get; set; }
        public VideoPluginManager VMSPluginMngrForFiles { get; set; }
        public FilePluginManager FilePluginMngr { get { return FilePluginManager_; } set { FilePluginManager_ = value; } }
        /// <summary>
        /// The default sort direction. The sort buttons update it, and the result loaders copy it
        /// into IsSortDesc when that is still null.
        /// </summary>
        public bool SortResultsDesc { get; set; }
        public bool DrawSurfacePlane { get; set; }
        public Int32 VMSKeyFrameDelay { get; set; }
        public Int32 MaxMinutesForExport {get; set;}
        public bool DisableExportVideo {get; set;}
        #endregion Properties

        #region Constructors
        /// <summary>
        /// Collections and visibilities are set first. Named elements such as tb_MoreResults and
        /// VideoButtonsPanel exist only after InitializeComponent, so everything touching them
        /// comes after that call.
        /// </summary>
        public SearchResults()
        {
            MetaDataList_ = new ObservableCollection<ObjectMetaData>();                  
            PathSensorList = new ObservableCollection<VideoSensor>();
            PagingVisibility =  
            SensorComboVisibility =
            ProgressBarVisibility = Visibility.Collapsed;
            InitializeComponent();
            ItemsCount = 0;
            tb_MoreResults.Text = string.Empty;
            RecordsScanned = 0;
            RunQuery = false;
            VideoButtonsPanel.VirtalPTZ_Mode = VirtalPTZMode.Mode_Thumbnail;
            SetRecordsScannedVisibility();
            // Apart from hiding the button panel, this also sets QueryResultsState_ to Stopped and
            // clears the more-results text.
            SetThumbButtonsVisibility(false);
        }
        #endregion Constructors

        #region Events

        /// <summary>
        /// The consumer is stored before the request is queued, so the answer routed through
        /// SetEventObjectTrail goes to whoever asked. The request itself runs later on the
        /// dispatcher.
        /// </summary>
        private void ListBox_Thumbs_RequestObjectTrails(object sender, RequestObjectTrailsEventAgrs e)
        {
            ObjectTrailConsumer = e.TrailConsumer;
            Dispatcher.BeginInvoke(new Action(() => {
                RequestMetadataForEventList(e.MDList);                                                              
            }));
        }  

        #endregion Events

        #region Common       
        /// <summary>
        /// Copies the playback settings into the movement path control. LimitVideoPlaybackTime is
        /// true only when QueryResults_ exists and its classification is Vehicle, so call this
        /// after results have been set.
        /// </summary>
        public void InitMovementPathControl()
        {
            MovementPathControl.VideoIncreaseScale = VideoIncreaseScale;
            MovementPathControl.ShowDebugInfo = ShowDebugInfo;
            MovementPathControl.FilePluginMngr = FilePluginMngr;
            MovementPathControl.VMSPluginMngr = VMSPluginMngr;            
            MovementPathControl.NMDPlaybackOffsetFromStart = NMDPlaybackOffsetFromStart;
            MovementPathControl.VideoPlaybackOffsetFromStart = VideoPlaybackOffsetFromStart;
            MovementPathControl.VideoPlaybackOffsetFromEnd = VideoPlaybackOffsetFromEnd;
            MovementPathControl.PauseOnPlaybackStart = PauseOnPlaybackStart;
            MovementPathControl.EnableVirtualPTZ = EnableVirtualPTZ;
            MovementPathControl.Virtual_PTZParameters = VirtualPTZParameters_;
            MovementPathControl.ShowBoundingBoxes = ShowBoundingBoxes_;
            MovementPathControl.MaxVehiclePlaybackTime = MaxVehiclePlaybackTime;
            MovementPathControl.LimitVideoPlaybackTime = IsVehicleQuery();
            MovementPathControl.BasePluginManager_ = VMSPluginMngr;
            MovementPathControl.VideoPluginManagerForFiles = VMSPluginMngrForFiles;
            MovementPathControl.VideoExportFolder = VideoExportFolder_;
        }
       
        public void SetViewStatusVisibility(Visibility visibility)
        {
            StackPanel_View.Visibility = visibility;
        }

        /// <summary>
        /// Shows the records-scanned label and value only in debug-info mode.
        /// </summary>
        void SetRecordsScannedVisibility()
        {
            if (ShowDebugInfo)
            {
                tb_RecScannedLabel.Visibility = Visibility.Visible;
                tb_RecordsScanned.Visibility = Visibility.Visible;
            }
            else
            {
                tb_RecScannedLabel.Visibility = Visibility.Collapsed;
                tb_RecordsScanned.Visibility = Visibility.Collapsed;
            }

        }

        /// <summary>
        /// Adjusts the view selector to the rule. When the rule has no movement path, a selected
        /// path, heat map or summary view is first moved to thumbnails and only then removed, so
        /// the selection never points at a view that is no longer offered.
        /// </summary>
        public void SetRuleParameters(RuleParametersEventArgs args)
        {
            RuleInfo = args.RuleInfo;
            if (!RuleInfo.HasMovementPath)
            {
                if (ViewModeSelector.SelectedMode == ResultsDisplayMode.MovementPathView
                    || ViewModeSelector.SelectedMode == ResultsDisplayMode.HeatMapView
                    || ViewModeSelector.SelectedMode == ResultsDisplayMode.VideoSummary)
                    ViewModeSelector.SelectedMode = ResultsDisplayMode.EventsThumbnailsView;
                ViewModeSelector.RemoveVideoSummaryAndPath();
            }
            else
            {
                ViewModeSelector.AddViews();
            }
        }
        #endregion Common

        #region Results
        /// <summary>
        /// When the backing field is null, the getter returns a new empty collection on each call,
        /// and anything added to it is lost. The constructor creates the field, so this happens
        /// only after the setter has assigned null.
        /// </summary>
        public ObservableCollection<ObjectMetaData> MetaDataList
        {
            get
            {
                if (MetaDataList_ == null)
                    return new ObservableCollection<ObjectMetaData>();
                return MetaDataList_;
            }

            set
            {
                MetaDataList_ = value;
            }
        }

        /// <summary>
        /// Resets every view but leaves MDList_, TempMDList_ and the sensor lists alone; callers
        /// clear those themselves. The video summary stays up while a heat-map-driven playback is
        /// running. isSavedQuery also hides the saved-query labels.
        /// </summary>
        public void ClearResults(bool isSavedQuery)
        {
            StopPlayback();

            MetaDataList_.Clear();
            ThumbViewCtrl.ClearResults();
            PathControlVisibility = Visibility.Collapsed;
            MovementPathControl.ClearResults();
            MainPanel.Children.Remove(ChartDockPanel);
            ChartDockPanel.Visibility = Visibility.Collapsed;
            if (!MovementPathControl.HeatMapPlaybackStarted)
                HideVideoSummary();
            PagingVisibility = Visibility.Collapsed;
            ChartControl.ClearResults();
            HideStatus(isSavedQuery);
            SetThumbButtonsVisibility(false);
        }

        /// <summary>
        /// Moves the selector back to mode after a refused switch. Setting SelectedMode may call
        /// SwitchViewMode again, but LastMode_ already equals mode, so that call returns at once
        /// and IsLicenseError stays set for the next real switch.
        /// </summary>
        public void RevertSelectionMode(ResultsDisplayMode mode)
        {
            LastMode_ = mode;
            IsLicenseError = true;
            ViewModeSelector.SelectedMode = LastMode_;
        }

        /// <summary>
        /// Stops summary playback and takes the summary out of the main panel.
        /// </summary>
        void HideVideoSummary()
        {
            if(VideoSummary != null)
                VideoSummary.StopVideo();
            MainPanel.Children.Remove(VideoSummaryScroll);
        }

        /// <summary>
        /// Takes one batch of live query results. On the first batch the view is reset, and with
        /// RefreshResults all stored results are cleared too. The batch is then merged into
        /// MDList_, counts and pages are recomputed, and the view for the current DisplayMode is
        /// refreshed. Every path that finishes with a non-empty list ends with Initializing_ false.
        /// </summary>
        public void SetSearchResults(MetaDataQueryResultsEventArgs args, int max, int resultsPerPage, int displayPagesWithThumbs)
        {
            // Keeps sensor-list selection changes and sorting quiet during the rebuild.
            Initializing_ = true;
            if (args.IsFirstResults)
            {
                FirstObjectId_ = 0;
                ListScrollViewer.ScrollToHome();
                SetViewStatusVisibility(Visibility.Visible);
                ViewModeSelector.AddPathHeatMapStatisticsViews();
                ThumbViewCtrl.IsSearchResultLoaded = false;
                SensorComboVisibility = Visibility.Collapsed;
                ThumbViewCtrl.StopLoadingThumbnails();
                if (args.RefreshResults)
                {
                    ClearResults(true);
                    MDList_.Clear();
                    TempMDList_.Clear();
                    TempSensorList_.Clear();
                    ItemsCount = 0;
                    SetResultsVisibility(Visibility.Visible);
                }
            }

            // MoreEventsAvailable is true for every sensor only when the query stopped at its
            // maximum event count. In that case SearchCompleted is also forced to true before the
            // per-item loop below.
            foreach (var sensor in args.Sensors.Values)
            {
                if (args.QueryResultsState == QueryResultsState.CompletedMaxEvents)
                {
                    sensor.SearchCompleted = true;
                }
                sensor.MoreEventsAvailable = args.QueryResultsState == QueryResultsState.CompletedMaxEvents;
            }

            // Per-item completion flags are applied after the blanket flag, so an item's own
            // Completed value wins for its sensor.
            foreach (var list in args.QueryResult)
            {
                foreach (var item in list)
                {
                    args.Sensors[item.SensorId].SearchCompleted = item.Completed;
                }
            }
            QueryResults_ = args;
            QueryResultsState_ = args.QueryResultsState;
            QueryDuration = args.QueryTime;
            RecordsScanned = args.ObjectsScanned;
            MovementPathControl.StopPlayback();
            PathControlVisibility = Visibility.Collapsed;
            ChartDockPanel.Visibility = Visibility.Collapsed;
            ResultsPerPage = resultsPerPage;
            DisplayPagesWithThumbs = displayPagesWithThumbs;
            MainPanel.Children.Remove(ChartDockPanel);
            // The handler is detached while the list box is refilled from code and reattached on
            // each exit. Removing works with a new delegate instance because delegates with the
            // same target and method compare equal.
            ListBox_SensorThumbsList.SelectionChanged -= new SelectionChangedEventHandler(ListBox_SensorThumbsList_SelectionChanged);
            if (args.RefreshResults)
            {
                // Appends this batch's events to MDList_ and re-sorts it by time.
                InitMetadataList(args);
                ItemsCount = MDList_.Count;

                if (args.QueryResultsState != QueryResultsState.InProgress && ItemsCount > 0)
                    InitThumbsButtons();

                // For example, 45 items with 20 per page give 3 pages.
                InitPagesCount();
                CurrentPage = 1;
                // A finished query with no results: show the empty counters and stop.
                if (args.QueryResultsState != QueryResultsState.InProgress && MDList_.Count == 0)
                {
                    SetResultsVisibility(Visibility.Visible);
                    Initializing_ = false;
                    ListBox_SensorThumbsList.SelectionChanged += new SelectionChangedEventHandler(ListBox_SensorThumbsList_SelectionChanged);
                    return;
                }

                // Rebuilds the sensor list with every result sensor and selects one, leaving
                // selected-items mode.
                InitSensorListNoSelectedMode();

                // For path and heat map the count becomes the first sensor's items, which
                // GetSelectedSensorCount also appends to MetaDataList_. The trails are then loaded
                // for the path view.
                if (DisplayMode == ResultsDisplayMode.MovementPathView || DisplayMode == ResultsDisplayMode.HeatMapView)
                {
                    PagingVisibility = Visibility.Collapsed;
                    if (!MovementPathControl.HeatMapPlaybackStarted)
                        HideVideoSummary();
                    if (TempSensorList_ != null && TempSensorList_.Any())
                        ItemsCount = GetSelectedSensorCount(TempSensorList_[0].Id);
                    Initializing_ = false;
                    LoadSearchResults(ObjectTrailConsumer.MovementPath, args.IsFirstResults);
                    ListBox_SensorThumbsList.SelectionChanged += new SelectionChangedEventHandler(ListBox_SensorThumbsList_SelectionChanged);                    
                    return;
                }
                else if (DisplayMode == ResultsDisplayMode.EventsThumbnailsView)
                {
                    MetaDataList_.Clear();
                    HideVideoSummary();
                    // SelectedSensorId_ 0 gives the first page across all sensors; any other Id
                    // filters the page to that sensor.
                    UpdateSelectedSensorResults((uint)SelectedSensorId_);
                    // Cleared before sorting because SortCurrentResults does nothing while
                    // Initializing_ is true.
                    Initializing_ = false;
                    if (!IsSortDesc.HasValue)
                        IsSortDesc = SortResultsDesc;
                    SortCurrentResults(IsSortDesc);
                }
                else if (DisplayMode == ResultsDisplayMode.VideoSummary)
                {
                    // The summary is loaded only when some sensor has results; trail loading then
                    // finishes it in SetEventObjectTrail.
                    if (TempSensorList_ != null && TempSensorList_.Any())
                    {
                        VideoSummary.MultipleSensorsMode = PathSensorList.Count > 1 ? true : false;
                        VideoSummary.VideoSummary_ViewMode = VideoSummaryViewMode.VideoSummary;
                        LoadSearchResults(ObjectTrailConsumer.VideoSummary, args.IsFirstResults);
                        Initializing_ = false;
                        ListBox_SensorThumbsList.SelectionChanged += new SelectionChangedEventHandler(ListBox_SensorThumbsList_SelectionChanged);
                    }
                    return;
                }

                if (NumOfPages > 1)
                {
                    PagingVisibility = Visibility.Visible;
                }
                else
                {
                    PagingVisibility = Visibility.Collapsed;
                }


            }

            SetResultsVisibility(Visibility.Visible);

            Initializing_ = false;
            ListBox_SensorThumbsList.SelectionChanged += new SelectionChangedEventHandler(ListBox_SensorThumbsList_SelectionChanged);
        }

        /// <summary>
        /// Float division rounded up: 41 items at 20 per page is 2.05, so 3 pages. 0 items gives 0
        /// pages.
        /// </summary>
        private void InitPagesCount()
        {
            NumOfPages = (int)Math.Ceiling((float)ItemsCount / (float)ResultsPerPage);
        }

        /// <summary>
        /// Resets the zoom, boxes and sort toggles to the configured defaults and pushes the boxes
        /// setting into both child controls. The thumbnail buttons appear only in the thumbnails
        /// view.
        /// </summary>
        private void InitThumbsButtons()
        {
            if (ItemsCount > 0)
            {
                IsTumbsZoomed = ZoomThumbs;
                IsShowBoxes = ShowBoundingBoxes_;
                IsSortDesc = SortResultsDesc;
                if (MovementPathControl != null)
                {
                    MovementPathControl.ShowBoundingBoxes = ShowBoundingBoxes_;
                }
                if (ThumbViewCtrl != null)
                {
                    ThumbViewCtrl.ShowBoundingBoxesSettings = ThumbViewCtrl.ShowBoundingBoxes = ShowBoundingBoxes_;
                }
                if (DisplayMode == ResultsDisplayMode.EventsThumbnailsView)
                    SetThumbButtonsVisibility(true);
                else
                    SetThumbButtonsVisibility(false);
            }
        }

        /// <summary>
        /// Shows the retrieve-thumbnails button when the thumbnail control reports failed
        /// thumbnails.
        /// </summary>
        public void SetRetrieveThumbsButtonVisibility()
        {
            if (ThumbViewCtrl.CheckThumbnailsFailed())
            {
                VideoButtonsPanel.RetrieveThumbsVis = Visibility.Visible;
            }
            else
            {
                VideoButtonsPanel.RetrieveThumbsVis = Visibility.Collapsed;
            }
        }
 
        /// <summary>
        /// Rebuilds PathSensorList from TempSensorList_. If lookForSelectedSensors is true, the
        /// path, heat map and summary views list only the sensors of items in MetaDataList_;
        /// otherwise every sensor with results is listed. If select is true, the current
        /// SelectedSensorId_ is then applied to the list box.
        /// </summary>
        void InitSensorList(bool lookForSelectedSensors, bool select)
        {
            Initializing_ = true;
            // Worked out before the list is cleared: true when the list showed exactly one entry
            // while more than one sensor now has results.
            var isSinglePath = PathSensorList.Count() == 1 && TempSensorList_.Count > 1;
            // A leading dummy entry is removed through RemoveDummySensor, which also fixes up the
            // selection, before the list is emptied.
            if (((PathSensorList.Count() > 1) && (PathSensorList[0].IsDummySensor == true)) || (!lookForSelectedSensors && (SelectedSensorId_ >= 0)))
                RemoveDummySensor();
            PathSensorList.Clear();
            // Sorting by name gives the list box a stable order, with the dummy entry, if added,
            // placed before it at index 0.
            TempSensorList_ = new List<VideoSensor>(TempSensorList_.OrderBy(s => s.Name));
            
            foreach (VideoSensor sensor in TempSensorList_)
            {
                if(DisplayMode != ResultsDisplayMode.MovementPathView && DisplayMode != ResultsDisplayMode.HeatMapView &&
                    DisplayMode != ResultsDisplayMode.VideoSummary)
                    PathSensorList.Add(sensor);
                else if (!lookForSelectedSensors)
                    PathSensorList.Add(sensor);
                else
                {
                    
                    // Each sensor is kept if at least one selected item belongs to it; the inner
                    // loop stops at the first match.
                    foreach (ObjectMetaData mdItem in MetaDataList_)
                    {
                        ObjectMetaData md = mdItem;
                        if (md != null && (sensor.Id == md.Sensor.Id))
                        {
                            PathSensorList.Add(sensor);
                            break;
                        }
                        
                    }
                }
            }
            switch (DisplayMode)
            {
                // Thumbnails and statistics get an "all sensors" entry whenever more than one
                // sensor is listed.
                case ResultsDisplayMode.EventsThumbnailsView:
                case ResultsDisplayMode.StatisticsView:
                    if (PathSensorList.Count > 1)
                        AddDummySensor();
                    // Coming from a one-sensor list to several sensors, the first entry (the
                    // dummy, if added) becomes the selection.
                    if (isSinglePath)
                    {
                        Initializing_ = false;
                        ListBox_SensorThumbsList.SelectedIndex = 0;
                        UpdateSelectedSensorId();                       
                    }

                    break;
                case ResultsDisplayMode.MovementPathView:
                case ResultsDisplayMode.HeatMapView:
                    // Path and heat map views add a dummy only in maps view, and then only if
                    // AddPathDummySensor finds all sensors on one map.
                    if (EnableMapsView)
                    {
                        if (PathSensorList != null && PathSensorList.Count > 1)
                            AddPathDummySensor();
                        else
                            Initializing_ = false;
                    }
                    else
                    {
                        Initializing_ = false;
                    }
                    if (select)
                    {
                        // 0 is taken as "not chosen yet" here and re-read from the list box before
                        // selecting.
                        if (SelectedSensorId_ == 0)
                            UpdateSelectedSensorId();
                        SelectSensor(SelectedSensorId_);
                    }
                    break;
            }

            // In these modes the selection is applied after Initializing_ is cleared. The
            // SelectionChanged handler will therefore react, unless the caller has detached it, as
            // SetSearchResults and LoadSearchResult do.
            if (DisplayMode == ResultsDisplayMode.EventsThumbnailsView
                || DisplayMode == ResultsDisplayMode.VideoSummary
                || DisplayMode == ResultsDisplayMode.StatisticsView)
            {
                Initializing_ = false;
                if (select)
                {
                    SelectSensor(SelectedSensorId_);
                }
            }
        }

        /// <summary>
        /// Works from SelectedSensorId_ instead of its argument; every caller passes that same
        /// field. With several entries the combo is shown: -1 selects the first entry and records
        /// its Id, a listed Id is selected, and an unknown Id falls back to index 0 without
        /// updating the field. A single entry is selected and the combo hidden. An empty list is
        /// left alone.
        /// </summary>
        void SelectSensor(int selectedIndex)
        {
            if (PathSensorList.Count > 1)
            {
                SensorComboVisibility = Visibility.Visible;
                if (SelectedSensorId_ == -1)
                {
                    ListBox_SensorThumbsList.SelectedIndex = 0;
                    UpdateSelectedSensorId();
                }
                else
                {
                    var cnt = PathSensorList.Where<VideoSensor>(s => s.Id == SelectedSensorId_);
                    if (cnt.Any())
                        ListBox_SensorThumbsList.SelectedIndex = ListBox_SensorThumbsList.Items.IndexOf(cnt.First());
                    else
                    {
                        ListBox_SensorThumbsList.SelectedIndex = 0;
                    }
                }
            }
            else if (PathSensorList.Count == 1)
            {
                ListBox_SensorThumbsList.SelectedIndex = 0;
                UpdateSelectedSensorId();
                SensorComboVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Id 0 is the "all sensors" value that the filtering code checks for (sensorId == 0). The
        /// entry always goes to index 0, which RemoveDummySensor and SetPathMapSettings rely on.
        /// </summary>
        void AddDummySensor()
        {
            VideoSensor sensor = new VideoSensor();
            sensor.Name = Properties.Resources.RES_ALL_SENSOR_NAME;
            sensor.Id = 0;
            sensor.IsDummySensor = true;
            sensor.ReferenceImage = null;
            PathSensorList.Insert(0, sensor);
        }

        /// <summary>
        /// Adds the "all sensors" entry for the map view only if there are several sensors, no
        /// dummy yet, every sensor is mapped and has reference points, and every sensor's map has
        /// the same MapId as the first one's. For example, sensors on maps 5 and 5 get a dummy;
        /// sensors on maps 5 and 7 do not.
        /// </summary>
        void AddPathDummySensor()
        {
            if (PathSensorList == null || PathSensorList.Count <= 1)
                return;

            if ((PathSensorList[0].IsDummySensor == true))
                return;

            var sensorsWithoutLocation = PathSensorList.Where(s => s.IsMapped == false || s.ReferencePoints == null || s.ReferencePoints.Count == 0).Select(s => s.Name);
            if (sensorsWithoutLocation != null && sensorsWithoutLocation.Count() > 0)
                return;

            Map map = MapUtils.GetMapBySensorId(Maps_, PathSensorList[0].Id);

            if (map == null)
                return;

            bool initFirstSensor = true;
            for (int i = 1; i < PathSensorList.Count; i++)
            {
                Map m = MapUtils.GetMapBySensorId(Maps_, PathSensorList[i].Id);
                if (map.MapId != m.MapId)
                {
                    initFirstSensor = false;
                    break;
                }
            }
            // Reached only after all the early returns are passed.
            Initializing_= false;
            if (initFirstSensor)
            {
                AddDummySensor();
                MovementPathControl.MapSensorsView = MapSensorsView.SingleSensorMap;
            } 
        }

        /// <summary>
        /// After the removal, index 0 holds a real sensor. In the summary view the field is set
        /// directly to that sensor's Id. Elsewhere only the list-box index is reset and any
        /// attached SelectionChanged handler updates the field.
        /// </summary>
        void RemoveDummySensor()
        {
            if (PathSensorList.Count == 0)
                return;
            if (PathSensorList[0].IsDummySensor == true)
            {
                PathSensorList.RemoveAt(0);
                if (DisplayMode != ResultsDisplayMode.VideoSummary && SelectedSensorId_ == 0)
                {
                    ListBox_SensorThumbsList.SelectedIndex = 0;
                }
                else if(SelectedSensorId_ == 0)
                {
                    ListBox_SensorThumbsList.SelectedIndex = 0;
                    SelectedSensorId_ = (int)PathSensorList[0].Id;
                }                
            }
        }
 
        /// <summary>
        /// Merges one batch into MDList_. The more-results text is taken from the selected sensor's
        /// completion flag, or, with no sensor selected, from whether the query is still running.
        /// Only items with events count: their sensor is added once to TempSensorList_, and each
        /// event with a non-null Objects becomes an ObjectMetaData.
        /// </summary>
        void InitMetadataList(MetaDataQueryResultsEventArgs args)
        {
            int count = 0;
            if (SelectedSensorId_ != -1)
                UpdateMoreAvailable(SelectedSensorId_);
            else if (DisplayMode != ResultsDisplayMode.StatisticsView)
                tb_MoreResults.Text = args.QueryResultsState == QueryResultsState.InProgress ? Properties.Resources.MSG_MORE_RESULTS : string.Empty;
            foreach (var list in args.QueryResult)
            {
                foreach (var item in list)
                {
                    var sensor = args.Sensors[item.SensorId];
                    if (item.Events != null && item.Events.Any())
                    {
                        if (!TempSensorList_.Contains(sensor))
                            TempSensorList_.Add(sensor);

                        foreach (var evt in item.Events)
                        {
                            if (evt.Objects != null && args.Sensors.ContainsKey(item.SensorId))
                            {
                                MDList_.Add(new ObjectMetaData(evt, sensor, null));
                                count++;
                            }
                        }
                    }
                }
            }

            // A new sorted collection replaces MDList_. OrderBy is stable, so events with equal
            // times keep their arrival order.
            MDList_ = new ObservableCollection<ObjectMetaData>(MDList_.OrderBy(e => e.EventTime));
        }

        /// <summary>
        /// -1 leaves no sensor selected for the next rebuild.
        /// </summary>
        public void ClearSensorList()
        {
            TempSensorList_.Clear();
            PathSensorList.Clear();
            SelectedSensorId_= -1;
            SensorComboVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Creates the VMS plugin manager on demand, unless one exists or the file plugin is
        /// configured. If the constructor throws, the error is logged and the manager stays null.
        /// If the manager reports it is not installed, one warning is built for every connection
        /// whose VMS is missing, every listed item gets an error image state, and the manager is
        /// dropped if no plugins were created. The connection-error handler is attached only to a
        /// manager that survives.
        /// </summary>
        public void InitVideoPlugin(bool showMessage)
        {
            if ((VMSPluginMngr == null) && (VideoPluginType != VideoPluginType.FILE_PLUGIN))
            {
                try
                {
                    VMSPluginMngr = new VideoPluginManager(VMSConnectionsInfo, VMSKeyFrameDelay);
                }
                catch (Exception ex)
                {
                    s_log.Debug("Error creating VMS plugin. Exception: " + ex.ToString());
                    VMSPluginMngr = null;
                    return;
                }

                if (!VMSPluginMngr.Installed)
                {
                    // Set when a missing connection is of one specific plugin type. That flag
                    // picks which of two connection-failure states the items get, based on whether
                    // the OS description contains "2008".
                    bool milestoneErrFound = false;
                    string msg = string.Empty;
                    foreach (var item in VMSConnectionsInfo)
                    {
                        if (!VMSPluginMngr.VmsExist(item.ID))
                        {
                            if (item.VideoPlugin_Type == VideoPluginType.MILESTONE_PLUGIN)
                                milestoneErrFound = true;
                            if (showMessage)
                                msg += string.Format(Properties.Resources.MSG_SDK_NotInstalled, VideoPluginFactory.VideoPluginFactory.GetVMSNameByType(item.VideoPlugin_Type)) + Environment.NewLine;            
                        }
                    }
                    if (showMessage && msg != string.Empty)
                    {
                        UserMessage msgDlg = new UserMessage(ImageType.Warning, Properties.Resources.CAPTION_WARNING, msg);
                        msgDlg.ShowDialog();                        
                    }

                    if (MetaDataList != null)
                    {
                        foreach (var item in MetaDataList)
                        {
                            if (milestoneErrFound)
                                item.ImageRetrievalState = MiraTia.Utils.OSUtils.GetOsInfo().Contains("2008") ? EventImageState.NoMilestoneConnection : EventImageState.NoMilestone7Connection;
                            else
                                item.ImageRetrievalState = EventImageState.NoVMS;
                        }
                    }
                    // A manager that is not fully installed but did create some plugins is kept.
                    if (!VMSPluginMngr.IsVmsPluginsCreated)
                    {
                        VMSPluginMngr = null;
                    }
                    
                }

                if (VMSPluginMngr != null)
                {
                    VMSPluginMngr.VMSConnectionError += new VMSConnectionErrorHandler(VMSPluginMngr_VMSConnectionError);
                }
            }
        }

        /// <summary>
        /// Creates a second manager that holds a single virtual-site connection and is used for
        /// file sources. If creation fails, or the plugin is not installed, the field ends up null.
        /// The warning text names the VMS type of the first configured connection.
        /// </summary>
        public void InitVideoPluginForFiles(bool showMessage)
        {
            try
            {
                VMSConnectionInfo info = new VMSConnectionInfo();
                info.VideoPlugin_Type = VideoPluginType.VIRTUALSITE_PLUGIN;
                List<VMSConnectionInfo> ConnectionInfo__ = new List<VMSConnectionInfo>();
                ConnectionInfo__.Add(info);
                VMSPluginMngrForFiles = new VideoPluginManager(ConnectionInfo__, VMSKeyFrameDelay);
            }
            catch (Exception ex)
            {
                s_log.Debug("Error creating VMS plugin. Exception: " + ex.ToString());
                VMSPluginMngrForFiles = null;
                return;
            }

            if (!VMSPluginMngrForFiles.Installed)
            {
                
                if (showMessage)
                {
                    UserMessage msgDlg = new UserMessage(ImageType.Warning, Properties.Resources.CAPTION_WARNING, string.Format(Properties.Resources.MSG_SDK_NotInstalled, 
                        VideoPluginFactory.VideoPluginFactory.GetVMSNameByType(VMSConnectionsInfo.First().VideoPlugin_Type)));
                    msgDlg.ShowDialog();
                }

                VMSPluginMngrForFiles = null;
                return;
            }
            
            VMSPluginMngrForFiles.VMSConnectionError += new VMSConnectionErrorHandler(VMSPluginMngrForFiles_VMSConnectionError);

            return;
        }

        /// <summary>
        /// Invoke is synchronous, so the plugin thread that raised the error waits until the user
        /// closes the modal dialog. An empty message shows nothing. The code is written as hex, so
        /// a result of 255 reads "FF".
        /// </summary>
        private void VMSPluginMngrForFiles_VMSConnectionError(object sender, VMSConnectionErrorArgs args)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal,
                   new Action(() =>
                   {                  
                       String errmsg = string.Empty;

                       if (args.ErrorMessage != string.Empty)
                       {
                           errmsg = errmsg + "\n\n" + args.ErrorMessage + "\nError Code: " + args.Result.ToString("X");
                           s_log.Debug("VMSConnectionError: " + errmsg.ToString());
                           UserMessage msgDlg = new UserMessage(ImageType.Error, Properties.Resources.MSG_CONNECTION_CAPTION, errmsg);
                           msgDlg.ShowDialog();

                           if (ViewModeSelector.SelectedMode == ResultsDisplayMode.EventsThumbnailsView)
                               ThumbViewCtrl.OnVMSConnectionError(false);
                       }
                   }));
        }

        /// <summary>
        /// Errors are shown only in the thumbnail, path and summary views. For connection errors
        /// the message is rebuilt from the sending plugin's address and port, which needs sender to
        /// be a VideoPlugin; any exception in here is logged rather than raised. A message
        /// containing "no video", in any case, makes the thumbnail control take its no-video path.
        /// </summary>
        private void VMSPluginMngr_VMSConnectionError(object sender, VMSConnectionErrorArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, 
                   new Action(() =>
                   {
                       try
                       {
                           if (ViewModeSelector.SelectedMode == ResultsDisplayMode.EventsThumbnailsView 
                               || ViewModeSelector.SelectedMode == ResultsDisplayMode.MovementPathView
                               || ViewModeSelector.SelectedMode == ResultsDisplayMode.VideoSummary)
                           {
                               String errmsg = e.ErrorMessage;
                               s_log.Debug("VMSConnectionError: " + errmsg + "\nError Code: " + e.Result.ToString("X"));

                               if (e.IsConnectionError)
                               {
                                   if (VMSPluginMngr != null)
                                   {
                                       string vmsName = VideoPluginFactory.VideoPluginFactory.GetVMSNameByType(VideoPluginType);
                                       errmsg = string.Format(Properties.Resources.MSG_ERROR_CONNECT_VMS, vmsName, ((VideoPlugin)sender).ConnectionInfo.Address, ((VideoPlugin)sender).ConnectionInfo.Port);
                                   }
                                   else
                                   {
                                       errmsg = Properties.Resources.MSG_ERROR_CONNECT_FILEPLUGIN;
                                   }
                               }

                               UserMessage msgDlg = new UserMessage(ImageType.Error, Properties.Resources.MSG_CONNECTION_CAPTION, errmsg);                               
                               msgDlg.ShowDialog();

                               if (ViewModeSelector.SelectedMode == ResultsDisplayMode.EventsThumbnailsView)
                               {
                                   if (e.ErrorMessage.ToLower().Contains("no video"))
                                       ThumbViewCtrl.OnVMSConnectionError(true);
                                   else
                                       ThumbViewCtrl.OnVMSConnectionError(false);
                               }
                           }
                       }
                       catch (Exception ex)
                       {
                           s_log.Error("VMSConnectionError: ", ex);
                       }
                   }));
        }

        /// <summary>
        /// Stops playback before shutting the plugin down. Nothing is done for the file plugin
        /// type.
        /// </summary>
        public void ShutdownVideoPlugin()
        {
            if ((VMSPluginMngr != null) && (VideoPluginType != VideoPluginType.FILE_PLUGIN) )
            {
                VMSPluginMngr.StopPlayback();
                VMSPluginMngr.ShutdownPlugin();
            }
        }

        /// <summary>
        /// Pushes the current settings into the thumbnail control and starts loading thumbnails for
        /// MetaDataList. Plugin managers are given only to the slots that are still empty, so a
        /// manager the control already holds is kept. isFinished tells the control whether the
        /// query has ended.
        /// </summary>
        private void InitThumbnailsList(bool isFinished)
        {
            ThumbViewCtrl.VideoIncreaseScale = VideoIncreaseScale;
            ThumbViewCtrl.VideoExportFolder = VideoExportFolder_;
            ThumbViewCtrl.MaxVehiclePlaybackTime = MaxVehiclePlaybackTime;
            ThumbViewCtrl.PauseOnPlaybackStart = PauseOnPlaybackStart;
            ThumbViewCtrl.EnableVirtualPTZ = EnableVirtualPTZ;
            ThumbViewCtrl.Virtual_PTZParameters = Virtual_PTZParameters;
            ThumbViewCtrl.RuleInfo = RuleInfo;
            ThumbViewCtrl.ZoomThumbs = ZoomThumbs;
            ThumbViewCtrl.VMSConnectionsInfo = VMSConnectionsInfo;
            ThumbViewCtrl.VideoPluginType = VideoPluginType;
            ThumbViewCtrl.MJPEGRecorderHistoryFile = MJPEGRecorderHistoryFile;
            ThumbViewCtrl.VideoPlaybackOffsetFromStart = VideoPlaybackOffsetFromStart;
            ThumbViewCtrl.VideoPlaybackOffsetFromEnd = VideoPlaybackOffsetFromEnd;
            ThumbViewCtrl.VideoSummaryPlaybackOffsetFromStart = VideoSummaryPlaybackOffsetFromStart;
            ThumbViewCtrl.VideoSummaryPlaybackOffsetFromEnd = VideoSummaryPlaybackOffsetFromEnd;
            ThumbViewCtrl.NMDPlaybackOffsetFromStart = NMDPlaybackOffsetFromStart;
            ThumbViewCtrl.ShowDebugInfo = ShowDebugInfo;
            ThumbViewCtrl.LargeVideoPlayback = LargeVideoPlayback;
            ThumbViewCtrl.VideoSummaryPlaybackNoGaps = VideoSummaryPlaybackNoGaps;
            ThumbViewCtrl.DisableExportVideo = DisableExportVideo;

            ThumbViewCtrl.DataContext = MetaDataList;
            // May create the VMS manager if any visible item needs one, without showing a message.
            InitVideoPluginIfNeeded(MetaDataList_, false);
            if (ThumbViewCtrl.VideoPluginManager == null)
                ThumbViewCtrl.VideoPluginManager = VMSPluginMngr;
            if (ThumbViewCtrl.VideoPluginManagerForFiles == null)
                ThumbViewCtrl.VideoPluginManagerForFiles = VMSPluginMngrForFiles;
            if (ThumbViewCtrl.FilePluginMngr == null)
                ThumbViewCtrl.FilePluginMngr = FilePluginManager_;
            ThumbViewCtrl.VMSKeyFrameInterval = VMSKeyFrameInterval;
            ThumbViewCtrl.InitThumbnails(isFinished);
            SetRetrieveThumbsButtonVisibility();
            ThumbViewCtrl.Visibility = Visibility.Visible;            
        }

        /// <summary>
        /// Dwell, wait-in-queue and parked-vehicle queries count as this type. With no results the
        /// answer is false.
        /// </summary>
        private bool IsNMDQueryType()
        {
            return QueryResults_ != null && (QueryResults_.QueryType == QueryType.QT_WaitInQueueEvent
                || QueryResults_.QueryType == QueryType.QT_DwellEvent
                || QueryResults_.QueryType == QueryType.QT_ParkedVehicle);
        }

        /// <summary>
        /// Adds the extra offset for those query types. For example, a video offset of 3 and an
        /// extra offset of 10 give 13 for a dwell query and 3 for any other.
        /// </summary>
        private uint GetPlaybackOffsetFromStart(bool isVideoSummary)
        {
            uint timeOffset = 0;
            bool isNMD = IsNMDQueryType();
            if (isVideoSummary)
                timeOffset = VideoSummaryPlaybackOffsetFromStart;
            else
                timeOffset = VideoPlaybackOffsetFromStart;

            if (isNMD)
                return timeOffset + NMDPlaybackOffsetFromStart;

            return timeOffset;
        }

        /// <summary>
        /// Shows mdList, normally MetaDataList_, in the movement path or heat map control for one
        /// sensor. sensorId must be a key of QueryResults_.Sensors unless the maps view handles it.
        /// The control is reset, pointed at the sensor or map, given the query details and then the
        /// results. The left margin is 8 with several sensors and 30 with one.
        /// </summary>
        public void SetMovementPathResult(ObservableCollection<ObjectMetaData> mdList, uint sensorId, bool showMessage)
        {
            ThumbViewCtrl.Visibility = Visibility.Collapsed;
            InitVideoPluginIfNeeded(mdList, showMessage);
            MovementPathControl.StopPlayback();
            MovementPathControl.StopVideoSummaryPlayback();
            MovementPathControl.DrawSurfacePlane = DrawSurfacePlane;
            // Without maps, "all sensors" (0) cannot be drawn, so the first item's sensor is used
            // instead.
            if (!EnableMapsView && sensorId == 0 && mdList.Count > 0)
                sensorId = mdList[0].Sensor.Id;
            if (EnableMapsView)
            {
                SetPathMapSettings(sensorId);
            }
            else
            {
                MovementPathControl.InitSensor(QueryResults_.Sensors[sensorId]);
                MovementPathControl.SetMapSensorsViewMode(MapSensorsView.SingleSensor);
                MovementPathControl.IsEnableMapViewForSensor = false;
            }
            MovementPathControl.MetadataList = mdList;
            MovementPathControl.WSQueryType = QueryResults_.QueryType;
            MovementPathControl.QueryDwellTime = QueryResults_.DwellTime;
            MovementPathControl.MultipleSensorsMode = PathSensorList.Count > 1 ? true : false;
            if (DisplayMode == ResultsDisplayMode.HeatMapView)
                MovementPathControl.PathViewMode = PathViewMode.HeatMapView;
            else
                MovementPathControl.PathViewMode = PathViewMode.PathView;
            
            MovementPathControl.SetSearchResult(mdList, sensorId, QueryResults_.Classifictaion);
            MovementPathControl.VMSPluginMngr = VMSPluginMngr;
            MovementPathControl.EnableVirtualPTZ = EnableVirtualPTZ;
            MovementPathControl.Virtual_PTZParameters = VirtualPTZParameters_;
            PathControlVisibility = Visibility.Visible;
            if (MovementPathControl.MultipleSensorsMode)
                MovementPathControlLocation = new Thickness(8, 0, 0, 0);
            else
                MovementPathControlLocation = new Thickness(30, 0, 0, 0);
        }

        /// <summary>
        /// Chooses the map and the sensor view for the path control. With the dummy selected (0)
        /// and several entries, the map is that of PathSensorList[1], the first real sensor. A real
        /// sensor with reference points gets its own map; if the control already shows that map,
        /// only the view is switched and InitMap is skipped. With a map, the view is
        /// SingleSensorMap when there is one entry or a dummy, otherwise SingleSensor.
        /// </summary>
        private void SetPathMapSettings(uint sensorId)
        {
            bool initDummy = false;
            if (PathSensorList != null && PathSensorList.Count > 1 && sensorId == 0)
            {
                Map map = MapUtils.GetMapBySensorId(Maps_, PathSensorList[1].Id);
                if (map != null)
                {                    
                    MovementPathControl.InitMap(map);
                }
                MovementPathControl.InitSensor(PathSensorList[0]);
                initDummy = true;
            }
            else
            {
                MovementPathControl.InitSensor(QueryResults_.Sensors[sensorId]);
                if (QueryResults_.Sensors[sensorId].ReferencePoints != null && QueryResults_.Sensors[sensorId].ReferencePoints.Count > 0)
                {

                    Map map = MapUtils.GetMapBySensorId(Maps_, sensorId);
                    if (map != null)
                    {
                        initDummy = true;
                        if (MovementPathControl.Map != null && MovementPathControl.Map.MapId == map.MapId)
                        {
                            MovementPathControl.SelectMapSensorsView(false);
                            MovementPathControl.IsEnableMapViewForSensor = initDummy;
                            return;
                        }                        
                        MovementPathControl.InitMap(map);
                    }
                }
            }
            if (!initDummy)
            {
                MovementPathControl.SetMapSensorsViewMode(MapSensorsView.SingleSensor);
            }
            else
            {
                if (PathSensorList.Count == 1 || PathSensorList[0].IsDummySensor == true)
                    MovementPathControl.SetMapSensorsViewMode(MapSensorsView.SingleSensorMap);
                else
                    MovementPathControl.SetMapSensorsViewMode(MapSensorsView.SingleSensor);
            }

            MovementPathControl.IsEnableMapViewForSensor = initDummy;
        }

        /// <summary>
        /// A VMS manager is needed only for items whose sensor is not a PC encoder and whose source
        /// is neither empty nor a file URI. Those other sources are played through the file plugin
        /// manager.
        /// </summary>
        void InitVideoPluginIfNeeded(ObservableCollection<ObjectMetaData> mdList, bool ShowMessage)
        {
            if (VMSPluginMngr == null)
            {
                if (mdList.Where(m => !CommonUtils.IsPCEncoder(m.Sensor.AgentDevice) && !m.Sensor.SourceStreamInfo.StartsWith("file:///") && m.Sensor.SourceStreamInfo != string.Empty).Count<ObjectMetaData>() > 0)
                {
                    InitVideoPlugin(ShowMessage);
                }
            }
        }
        

        /// <summary>
        /// Statistics never shows the more-results hint. For 0 the hint follows whether the query
        /// is still running. For a listed sensor it follows that sensor's SearchCompleted flag. An
        /// unknown Id leaves the text unchanged.
        /// </summary>
        private void UpdateMoreAvailable(int sensorId)
        {
            if (DisplayMode == ResultsDisplayMode.StatisticsView)
            {
                tb_MoreResults.Text = string.Empty;
                return;
            }
            if (sensorId == 0)
                tb_MoreResults.Text = QueryResultsState_ == QueryResultsState.InProgress ? Properties.Resources.MSG_MORE_RESULTS : string.Empty;
            else
            {
                var list = TempSensorList_.Where(r => r.Id == sensorId);
                if (list.Any())
                    tb_MoreResults.Text = list.First().SearchCompleted == false ? Properties.Resources.MSG_MORE_RESULTS : string.Empty;
            }
        }

        /// <summary>
        /// For 0 it returns true while the query state is InProgress. For a listed sensor it
        /// returns that sensor's SearchCompleted flag, and false for any other Id.
        /// </summary>
        private bool GetSearchCompleted(uint sensorId)
        {
            if (sensorId == 0)
                return QueryResultsState_ == QueryResultsState.InProgress;
            var list = TempSensorList_.Where(r => r.Id == sensorId);
            if (list.Any())
                return list.First().SearchCompleted;
            return false;
        }

        /// <summary>
        /// Loads one sensor's items into the video summary control. It returns false when summaries
        /// are off, when the request matches the last loaded summary, or when a needed VMS manager
        /// cannot be created. It returns true otherwise, including when no items match and nothing
        /// is shown.
        /// </summary>
        public bool SetVideoSummaryResults(IEnumerable<ObjectMetaData> mdList, uint sensorId, string sensorName, bool showMessage)
        {
            ThumbViewCtrl.Visibility = Visibility.Collapsed;
            if (VideoSummaryResultsLimit == 0)
            {
                s_log.Info(" No video summary results to display - VideoSummaryResultsLimit = 0");
                return false;
            }
            IEnumerable<ObjectMetaData> resultFiltered = mdList.Where(m => m.Sensor.Id == sensorId);
            if (resultFiltered != null && resultFiltered.Count() > 0)
            {
                ItemsCount = resultFiltered.Count();
                List<ObjectMetaData> queryResults = new List<ObjectMetaData>();
                // Caps the list. For example, with a limit of 50, 120 matching items give the
                // first 50 in their current order plus the limit label, while 30 items give all 30
                // and no label.
                if (resultFiltered.Count() <= VideoSummaryResultsLimit)
                {
                    VideoSummary.VideoSummaryPlaybackControl.ResultsLimits = null;
                    queryResults.AddRange(resultFiltered);
                }
                else
                {
                    VideoSummary.VideoSummaryPlaybackControl.ResultsLimits = string.Format(Properties.Resources.VIDEOSUMMARY_RESULTS_LIMIT, VideoSummaryResultsLimit);
                    for (int i = 0; i < VideoSummaryResultsLimit; i++)
                    {
                        queryResults.Add(resultFiltered.ElementAt(i));
                    }
                }

                // The signature check. The same sensor, first object and length mean this summary
                // is already loaded. A FirstObjectId_ of 0 always passes, which is how callers
                // force a reload.
                if (FirstObjectId_ != 0 && LastVideSummarySensorId == sensorId && FirstObjectId_ == queryResults[0].ObjectId && LastQueryLength_ == queryResults.Count)
                {
                    return false;
                }

                FirstObjectId_ = queryResults[0].ObjectId;
                LastQueryLength_ = queryResults.Count;
                LastVideSummarySensorId = sensorId;
                BasePluginManager pluginManager = null;
                // The first item decides: a PC encoder or file source uses the file plugin
                // manager, anything else uses the VMS manager, created here if needed.
                if (CommonUtils.IsPCEncoder(queryResults[0].Sensor.AgentDevice) || queryResults[0].Sensor.SourceStreamInfo.StartsWith("file:///"))
                {
                    pluginManager = FilePluginManager_;
                }
                else
                {
                    
                    if (VMSPluginMngr == null)
                    {
                        InitVideoPlugin(showMessage);
                    }

                    if (VMSPluginMngr == null)
                        return false;

                    pluginManager = VMSPluginMngr;
                }
                // The start offsets include the extra offset for dwell-type queries.
                VideoSummary.VideoPlaybackOffsetFromStart = GetPlaybackOffsetFromStart(false);
                VideoSummary.VideoPlaybackOffsetFromEnd = VideoPlaybackOffsetFromEnd;
                VideoSummary.VideoSummaryPlaybackOffsetFromStart = GetPlaybackOffsetFromStart(true);
                VideoSummary.VideoSummaryPlaybackOffsetFromEnd = VideoSummaryPlaybackOffsetFromEnd;
                VideoSummary.PauseOnPlaybackStart = PauseOnPlaybackStart;
                VideoSummary.ShowDebugInfo = ShowDebugInfo;
                VideoSummary.MaxVehiclePlaybackTime = MaxVehiclePlaybackTime;
                VideoSummary.LimitVideoPlaybackTime = IsVehicleQuery();
                VideoSummary.ShowBoundingBoxes = ShowBoundingBoxes_;
                VideoSummary.VideoSummaryPlaybackNoGaps = VideoSummaryPlaybackNoGaps;
                VideoSummary.MultipleSensorsMode = PathSensorList.Count > 1 ? true : false;
                VideoSummary.MaxMinutesForExport = MaxMinutesForExport;
                VideoSummary.DisableExportVideo = DisableExportVideo;
                VideoSummary.InitSensorSettings(VideoExportFolder, queryResults, sensorName, pluginManager, VMSPluginMngrForFiles);
                // Removing before adding puts the summary last in MainPanel.Children without
                // adding it twice; WPF refuses to add an element that is already a child.
                MainPanel.Children.Remove(VideoSummaryScroll);
                MainPanel.Children.Add(VideoSummaryScroll);


                VideoSummaryVis = Visibility.Visible;
                ListBox_SensorThumbsList.Visibility = Visibility.Visible;
            }

            return true;
        }

        public void SaveSearchResults(ObservableCollection<SearchResultInfo> searchResultsInfo_)
        {
            ThumbViewCtrl.SaveSearchResults(searchResultsInfo_);
        }

        /// <summary>
        /// Shows a saved result set. Saved results are not shown in the statistics view: that mode
        /// is changed to thumbnails, and the path, heat map and statistics views are removed from
        /// the selector. The panels are reset synchronously, and the list rebuild is queued at
        /// Background priority. A null saved list ends with empty counters.
        /// </summary>
        public void LoadSearchResult(SearchResultsSerialize sr, int max, int resultsPerPage)
        {
            ListScrollViewer.ScrollToHome();
            Initializing_ = true;
            RunQuery = true;
            if (DisplayMode == ResultsDisplayMode.StatisticsView)
            {
                LastMode_ = DisplayMode = ResultsDisplayMode.EventsThumbnailsView;
                tb_MoreResults.Text = string.Empty;
            }
            else
                LastMode_ = DisplayMode;

            ResultsPerPage = resultsPerPage;
            ViewModeSelector.RemovePathHeatMapStatisticsViews();
            SensorComboVisibility = Visibility.Collapsed;
            ThumbViewCtrl.StopLoadingThumbnails();                       
            ClearResults(true);
            
            MDList_.Clear();
            TempMDList_.Clear();
            TempSensorList_.Clear();
            ItemsCount = 0;            
            QueryDuration = new TimeSpan();
            // Without a query, the number of saved items is shown as records scanned.
            RecordsScanned = sr.MetaDataList == null ? 0 : (uint)sr.MetaDataList.Count();
            SetRecordsScannedVisibility();
            SetResultsVisibility(Visibility.Visible);
            if (sr.MetaDataList == null)
            {
                ItemsCount = 0;
                RecordsScanned = 0;
                Initializing_ = false;
                PagingVisibility = Visibility.Collapsed;
                return;
            }
            MovementPathControl.StopPlayback();
            PathControlVisibility = Visibility.Collapsed;
            ChartDockPanel.Visibility = Visibility.Collapsed;
            HideVideoSummary();
            MainPanel.Children.Remove(ChartDockPanel);
            Dispatcher.BeginInvoke(DispatcherPriority.Background,
                   new Action(() =>
                   {
                       // Detached while the list box is rebuilt from code; every exit inside this
                       // lambda that finishes the rebuild reattaches it.
                       ListBox_SensorThumbsList.SelectionChanged -= new SelectionChangedEventHandler(ListBox_SensorThumbsList_SelectionChanged);
                       // Passed by ref because the method replaces MDList_ with a time-sorted
                       // copy.
                       InitMetadataList(sr, max, ref MDList_);                        
                       ItemsCount = MDList_.Count;                       
                       if (ItemsCount > 0)
                           InitThumbsButtons();

                       InitPagesCount();
                       CurrentPage = 1;
                       
                       if (MDList_.Count == 0)
                       {
                           SetResultsVisibility(Visibility.Visible);
                           Initializing_ = false;                           
                           ListBox_SensorThumbsList.SelectionChanged += new SelectionChangedEventHandler(ListBox_SensorThumbsList_SelectionChanged);
                           return;
                       }
                       
                       InitSensorListNoSelectedMode();

                       if (DisplayMode == ResultsDisplayMode.MovementPathView || DisplayMode == ResultsDisplayMode.HeatMapView)
                       {
                           PagingVisibility = Visibility.Collapsed;                           
                           LoadSearchResults(ObjectTrailConsumer.MovementPath, false);
                           Initializing_ = false;
                           ListBox_SensorThumbsList.SelectionChanged += new SelectionChangedEventHandler(ListBox_SensorThumbsList_SelectionChanged);
                           return;
                       }
                       else if (DisplayMode == ResultsDisplayMode.EventsThumbnailsView)
                       {
                           MetaDataList_.Clear();
                           // First page only: at most ResultsPerPage items.
                           for (int i = 0; i < MDList_.Count && i < ResultsPerPage; i++)
                               MetaDataList_.Add(MDList_[i]);
                           Initializing_ = false;
                           if (!IsSortDesc.HasValue)
                               IsSortDesc = SortResultsDesc;
                           SortCurrentResults(IsSortDesc);
                           ThumbViewCtrl.IsSearchResultLoaded = true;
                           // Saved items that already carry a reference image are marked Loaded
                           // before the thumbnail control starts.
                           MetaDataList_.Where(md => md.ReferenceImage != null).ForEach(md => md.ImageRetrievalState = EventImageState.Loaded);
                           InitThumbnailsList(QueryResultsState_ != QueryResultsState.InProgress);
                       }
                       else if (DisplayMode == ResultsDisplayMode.VideoSummary)
                       {
                          if (TempSensorList_ != null && TempSensorList_.Any())
                           {
                               ItemsCount = GetSelectedSensorCount(TempSensorList_[0].Id);                               
                               VideoSummary.MultipleSensorsMode = PathSensorList.Count > 1 ? true : false;
                               VideoSummary.VideoSummary_ViewMode = VideoSummaryViewMode.VideoSummary;
                               LoadSearchResults(ObjectTrailConsumer.VideoSummary, false);
                               Initializing_ = false;
                               ListBox_SensorThumbsList.SelectionChanged += new SelectionChangedEventHandler(ListBox_SensorThumbsList_SelectionChanged);
                           }
                           return;
                       }

                        PagingVisibility = NumOfPages > 1 ? Visibility.Visible : Visibility.Collapsed;
                       SetResultsVisibility(Visibility.Visible);
                       Initializing_ = false;
                       ListBox_SensorThumbsList.SelectionChanged += new SelectionChangedEventHandler(ListBox_SensorThumbsList_SelectionChanged);

                   }));
        }

        /// <summary>
        /// Rebuilds MDList_ and the sensor lists from saved data. QueryResults_ is replaced by a
        /// fresh args object holding only the sensors of the saved items, keyed by Id. The first
        /// item seen for each Id supplies the sensor object.
        /// </summary>
        private void InitMetadataList(SearchResultsSerialize sr, int max, ref ObservableCollection<ObjectMetaData> list)
        {
            QueryResults_ = new MetaDataQueryResultsEventArgs();
            QueryResults_.Sensors = new Dictionary<uint, VideoSensor>();
            ObjectMetaData meta;
            foreach (var item in sr.MetaDataList)
            {
                meta = new ObjectMetaData(item);
                list.Add(meta);
                if (!QueryResults_.Sensors.ContainsKey(meta.Sensor.Id))
                {
                    QueryResults_.Sensors.Add(meta.Sensor.Id, meta.Sensor);
                    TempSensorList_.Add(meta.Sensor);
                }
            }

            list = new ObservableCollection<ObjectMetaData>(list.OrderBy(e => e.EventTime));
            
        }

        public void SetSavedSearchResultName(string name)
        {
            SearchResultsName = name;
            tb_SavedQuery.Visibility = Visibility.Hidden;
            tb_SavedQueryText.Visibility = Visibility.Hidden;
            tb_SavedResults.Visibility = Visibility.Visible;
            tb_SavedResultsText.Visibility = Visibility.Visible;
            SetResultsVisibility(Visibility.Visible);
        }

        public void SetSavedQueryName(string name)
        {
            SavedQueryName = name;
            tb_SavedQuery.Visibility = Visibility.Visible;
            tb_SavedQueryText.Visibility = Visibility.Visible;
            tb_SavedResults.Visibility = Visibility.Hidden;
            tb_SavedResultsText.Visibility = Visibility.Hidden;
            SetResultsVisibility(Visibility.Visible);
        }
        
        /// <summary>
        /// When showing, the records-scanned pair is made visible only in debug mode and is
        /// otherwise left as it is. When hiding, it is hidden together with the rest.
        /// </summary>
        public void SetResultsVisibility(Visibility visibility)
        {
            tb_ResFound.Visibility = visibility;
            tb_ResultsNum.Visibility = visibility;
            tb_QueryDurationTitle.Visibility = visibility;
            tb_QueryDuration.Visibility = visibility;            
            if (visibility == Visibility.Visible)
            {
                if (ShowDebugInfo)
                {
                    tb_RecScannedLabel.Visibility = Visibility.Visible;
                    tb_RecordsScanned.Visibility = Visibility.Visible;
                }
            }
            else
            {
                tb_RecScannedLabel.Visibility = visibility;
                tb_RecordsScanned.Visibility = visibility;
            }
        }

        /// <summary>
        /// The saved-query labels are hidden only for saved queries, while the saved-results labels
        /// are hidden in all cases.
        /// </summary>
        public void HideStatus(bool isSavedQuery)
        {
            if (isSavedQuery)
            {
                tb_SavedQuery.Visibility = Visibility.Hidden;
                tb_SavedQueryText.Visibility = Visibility.Hidden;
            }

            tb_SavedResults.Visibility = Visibility.Hidden;
            tb_SavedResultsText.Visibility = Visibility.Hidden;

            SetResultsVisibility(Visibility.Hidden);
        }

        private bool IsVehicleQuery()
        {
            if (QueryResults_ == null)
                return false;

            return QueryResults_.Classifictaion == ObjectClass.Vehicle;
        }
        #endregion Results

        #region Movement Path
        /// <summary>
        /// Groups the items by sensor and sends one Pair per sensor to the query manager: all
        /// object Ids from that sensor's QueryResultObjects, plus the sensor Id. For example,
        /// objects 10, 11 and 12 from sensor 4 and object 20 from sensor 9 give two pairs, so
        /// PathSensorsCount_ becomes 2. The request runs on a new thread. With no groups,
        /// SetEventObjectTrail(null) is called from that thread; it marshals itself to the UI
        /// thread.
        /// </summary>
        void RequestMetadataForEventList(ObjectMetaData[] mdList)
        {
            // The wait cursor is reset to the arrow in SetEventObjectTrail's finally block.
            Cursor = Cursors.Wait;
            try
            {
                List<Pair> list = new List<Pair>();
                var groups = from m in mdList
                             group m by m.Sensor.Id;
                foreach (var item in groups)
                {
                    List<ulong> lst = new List<ulong>();
                    // Stays 0 for a group whose items have no result objects.
                    uint sensorId = 0;
                    foreach (var queryResObject in item)
                    {
                        foreach (var obj in queryResObject.QueryResultObjects)
                        {
                            sensorId = queryResObject.Sensor.Id;
                            lst.Add(obj.ObjectId);
                        }
                    }
                    list.Add(new Pair(lst.ToArray(), sensorId));
                }
                PathSensorsCount_ = list.Count;
                Thread thread = new Thread(() =>
                {
                    if (list.Count > 0)
                        QueryManager.GetObjectTrailForMetadata(list);
                    else
                        SetEventObjectTrail(null);
                });

                thread.Start();
            }
            catch (Exception e)
            {
                s_log.Error("Error requesting metadata from the web service: " + e.ToString());
            }
        }

        /// <summary>
        /// Stops path, summary-from-path and thumbnail playback in one call.
        /// </summary>
        public void StopPlayback()
        {
            MovementPathControl.StopPlayback();
            MovementPathControl.StopVideoSummaryPlayback();
            ThumbViewCtrl.StopPlayback();
        }

        #endregion Movement Path

        #region Statistics

        /// <summary>
        /// Builds the statistics chart from count results. A sensor enters TempSensorList_ if any
        /// of its count buckets is above zero. The chart panel is added to MainPanel only when
        /// LoadStatisticsResults reports items; ClearResults, SetSearchResults and LoadResults take
        /// it out again.
        /// </summary>
        public void CreateChartReport(StatisticsQueryResultsEventArgs args)
        {
            SensorComboVisibility = Visibility.Collapsed;
            Initializing_ = true;
            foreach (var list in args.QueryCountResult)
            {
                if (list.Counts != null)
                {
                    for (int n = 0; n < list.Counts.Count(); n++)
                    {
                         if (list.Counts[n].Count > 0 && !TempSensorList_.Contains(args.Sensors[list.SensorId]))
                         {
                            TempSensorList_.Add(args.Sensors[list.SensorId]);
                        }
                    }
                }

            }

            int itemCount = 0;
            InitSensorListNoSelectedMode(); 

            if(PathSensorList.Count > 0)
            {
                itemCount = LoadStatisticsResults(args);
                if (itemCount > 0)
                {
                    ChartDockPanel.Visibility = Visibility.Visible;
                    MainPanel.Children.Add(ChartDockPanel);
                }
             }

            Initializing_ = false;
            QueryDuration = args.QueryTime;
            SetResultsVisibility(Visibility.Visible);
        }

        /// <summary>
        /// Leaving selected-items mode forgets the selected sensor, so the rebuilt list, which
        /// holds all sensors, picks its default entry.
        /// </summary>
        private void InitSensorListNoSelectedMode()
        {
            if (SelectedItemsMode_)
            {
                SelectedItemsMode_ = false;
                SelectedSensorId_ = -1;
            }

            InitSensorList(false, true);
        }

        /// <summary>
        /// Builds a new chart control for every report. A result of -1 from InitStatisticsInfo
        /// leaves the chart area empty and is returned unchanged, so CreateChartReport does not add
        /// the panel. Any other result becomes ItemsCount.
        /// </summary>
        private int LoadStatisticsResults(StatisticsQueryResultsEventArgs args)
        {
            ChartBorder.Child = null;            
            
            ChartControl = new ChartControl.StatisticsControl();
            ChartControl.Start_Week = StartOfWeek_;
            ObjectClassToStringConverter ocConverter = new ObjectClassToStringConverter();
            string ObjectType = (string)ocConverter.Convert(RuleInfo.ObjectType, null, null, null);
            UIRuleTypeConverter rtConverter = new UIRuleTypeConverter();
            int result = ChartControl.InitStatisticsInfo(ObjectType, args.QueryType, args.GraphFrequency, args.QueryCountResult, args.Sensors);
            if (result != -1)
            {
                ChartBorder.Child = ChartControl;
                ItemsCount = result;

                QueryDuration = args.QueryTime;
                tb_MoreResults.Text = string.Empty;
                
            }

            return result;
        }
        #endregion Statistics

        #region View control events
        
        /// <summary>
        /// Called after DisplayMode has already been set to viewMode. It tidies up the mode being
        /// left, may refuse the switch, then raises ResultsDisplayModeChanged and records the new
        /// mode unless a refusal is pending.
        /// </summary>
        void SwitchViewMode(ResultsDisplayMode viewMode)
        {
            if (LastMode_ == viewMode)
                return;
            bool statisticsModeChanged = false;
            // Heat map data is dropped when leaving the heat map after the query has finished.
            if ((LastMode_ == ResultsDisplayMode.HeatMapView) && (QueryResultsState_ != QueryResultsState.InProgress))
            {
                if(MovementPathControl != null)
                    MovementPathControl.ClearHeatMapData();
            }
            if (LastMode_ == ResultsDisplayMode.MovementPathView || LastMode_ == ResultsDisplayMode.HeatMapView)
            {
                // Clears the thumbnail selection so the summary is not built from the items picked
                // for the path.
                if (viewMode == ResultsDisplayMode.VideoSummary)
                    ThumbViewCtrl.ClearSelectedItems();
            }
            if (LastMode_ == ResultsDisplayMode.StatisticsView || viewMode == ResultsDisplayMode.StatisticsView)
                statisticsModeChanged = true;
            if (LastMode_ == ResultsDisplayMode.EventsThumbnailsView)
            {
                // Going from thumbnails to the summary is refused, with a warning, when
                // CheckThumbnailsRetrieving returns false. The selector is then moved back to
                // thumbnails.
                if (viewMode == ResultsDisplayMode.VideoSummary && !ThumbViewCtrl.CheckThumbnailsRetrieving())
                {
                    UserMessage msgDlg = new UserMessage(ImageType.Warning, Properties.Resources.CAPTION_WARNING, Properties.Resources.WRN_CANT_VIEW_PLAYBACK);
                    msgDlg.ShowDialog();
                    RevertSelectionMode(LastMode_);
                    return;
                }
                ThumbViewCtrl.StopLoadingThumbnails();
            }            

            if(DisplayMode == ResultsDisplayMode.StatisticsView)
                tb_MoreResults.Text = string.Empty;
 
            // Before any query has run, the event always reports a query-independent change.
            // Otherwise it carries whether statistics is involved.
            if (!RunQuery)
            {
                if (ResultsDisplayModeChanged != null)
                    ResultsDisplayModeChanged(this, new ResultsDisplayModeChangedEventsArgs(LastMode_, DisplayMode, false, false, true));
                if (IsLicenseError)
                {
                    IsLicenseError = false;
                    return; 
                }
                
                LastMode_ = viewMode;
                return;                
            }
            if (ResultsDisplayModeChanged != null)            
                ResultsDisplayModeChanged(this, new ResultsDisplayModeChangedEventsArgs(LastMode_, DisplayMode, statisticsModeChanged, true, true));

            if (IsLicenseError)
            {
                IsLicenseError = false;
                return;
            }            
            LastMode_ = viewMode;
        }

        /// <summary>
        /// LastMode_ is set at once. The rest runs later at Background priority, after the panels
        /// are reset, and fills the requested view from the stored results unless search asks for a
        /// new query. The statistics case only hides the other views.
        /// </summary>
        public void LoadResults(ResultsDisplayMode viewMode, bool search, bool isFirstResults)
        {    
            LastMode_ = viewMode;
            Dispatcher.BeginInvoke(DispatcherPriority.Background,
                   new Action(() =>
                   {
                       TempMDList_.Clear();
                       ChartDockPanel.Visibility = Visibility.Collapsed;
                       MainPanel.Children.Remove(ChartDockPanel);
                       StopPlayback();
                       switch (viewMode)
                       {
                           case ResultsDisplayMode.StatisticsView:
                               SetThumbButtonsVisibility(false);
                               PagingVisibility = Visibility.Collapsed;
                               PathControlVisibility = Visibility.Collapsed;                               
                               ThumbViewCtrl.Visibility = Visibility.Collapsed;
                               search = MDList_.Count > 0;
                               break;
                           case ResultsDisplayMode.EventsThumbnailsView:
                               PathControlVisibility = Visibility.Collapsed;
                               if (!search)
                               {
                                   // A snapshot is taken before ClearResults empties
                                   // MetaDataList_; the first page is refilled from it.
                                   List<ObjectMetaData> lst = new List<ObjectMetaData>(MDList_);
                                   MovementPathControl.HeatMapPlaybackStarted = false;
                                   ClearResults(false);

                                   InitPagesCount();
                                   CurrentPage = 1;

                                   for (int i = 0; i < lst.Count && i < ResultsPerPage; i++)
                                       MetaDataList_.Add(lst[i]);
                                   if (MetaDataList_.Count > 0)
                                       SetThumbButtonsVisibility(true);
                                   InitSensorListNoSelectedMode(); 
                               }
                               if (NumOfPages > 1)
                               {
                                   PagingVisibility = Visibility.Visible;
                               }
                               else
                               {
                                   PagingVisibility = Visibility.Collapsed;
                               }
                               SetResultsVisibility(Visibility.Visible);
                               if (!IsSortDesc.HasValue)
                                   IsSortDesc = SortResultsDesc;

                               SortCurrentResults(IsSortDesc);
                               break;
                           case ResultsDisplayMode.MovementPathView:
                           case ResultsDisplayMode.HeatMapView:
                               SetThumbButtonsVisibility(false);
                               PagingVisibility = Visibility.Collapsed;
                               MovementPathControl.HeatMapPlaybackStarted = false;
                               MovementPathControl.EnableVirtualPTZ = EnableVirtualPTZ;
                               MovementPathControl.Virtual_PTZParameters = VirtualPTZParameters_;
                               // Only the path load returns early; the other cases fall through to
                               // the end of the switch.
                               if (MetaDataList != null && !search)
                               {
                                   LoadSearchResults(ObjectTrailConsumer.MovementPath, isFirstResults);
                                   return;
                               }

                               break;
                           case ResultsDisplayMode.VideoSummary:
                               PagingVisibility = Visibility.Collapsed;
                               PathControlVisibility = Visibility.Collapsed;                               
                               ThumbViewCtrl.Visibility = Visibility.Collapsed;
                               PagingVisibility = Visibility.Collapsed;
                               if (MetaDataList != null && !search)
                               {
                                   LoadSearchResults(ObjectTrailConsumer.VideoSummary, true);                                   
                               }

                               break;
                       }
                   }));
        }

        /// <summary>
        /// Fills MetaDataList_ for the path and summary views and starts the trail loading that
        /// SetEventObjectTrail completes. With a thumbnail selection, only the selected items are
        /// used and are also kept in TempMDList_. Otherwise all results are used. isFirstResults
        /// resets the views first.
        /// </summary>
        private void LoadSearchResults(ObjectTrailConsumer objectTrailConsumer, bool isFirstResults)
        {
            List<ObjectMetaData> metaDataList_ = null;
            
            if (ThumbViewCtrl.SelectedItems.Count > 0)
            {
                SelectedItemsMode_ = true;
                metaDataList_ = ThumbViewCtrl.SelectedItems.Cast<ObjectMetaData>().Select(m => m).ToList();
                foreach (var item in metaDataList_)
                {
                    TempMDList_.Add(item);
                }
                if (isFirstResults)
                {
                    MovementPathControl.HeatMapPlaybackStarted = false;
                    ClearResults(false);
                }
                foreach (var item in metaDataList_)
                {
                    MetaDataList_.Add(item);
                }
            }
            else
            {
                if (isFirstResults)
                {
                    MovementPathControl.HeatMapPlaybackStarted = false;
                    ClearResults(false);
                }

                if (SelectedItemsMode_)
                    SelectedSensorId_ = -1;
                SelectedItemsMode_ = false;
                // Appends the items of MDList_ that are not yet in the visible list. For example,
                // with the 20-item first page shown and 45 results, items 20 to 44 are added. This
                // assumes MetaDataList_ holds the leading items of MDList_ in the same order.
                for (int i = MetaDataList_.Count > 0 ? MetaDataList_.Count : 0; i < MDList_.Count; i++)
                    MetaDataList_.Add(MDList_[i]);
            }  
            
            SetResultsVisibility(Visibility.Visible);
            if (MetaDataList_.Count == 0)            
                return;            

            // Checks every result, not just the visible ones, for missing trails. The query is
            // deferred, so it is evaluated again at each use below. Initializing_ stays true until
            // the trail answers arrive.
            IEnumerable<ObjectMetaData> objectsWithNoTrail = MDList_.Where(m => m.IsMDQueryNeeded());
            ObjectTrailConsumer = objectTrailConsumer;
            objectsWithNoTrail.ForEach(n => n.RemoveTrail());
            if (objectsWithNoTrail.Count() > 0)
            {
                Initializing_ = true;
                RequestMetadataForEventList(objectsWithNoTrail.ToArray());
            }
            else
            {
                if (DisplayMode != ResultsDisplayMode.MovementPathView && DisplayMode != ResultsDisplayMode.VideoSummary && DisplayMode != ResultsDisplayMode.HeatMapView)
                {
                    InitSensorList(SelectedItemsMode_, true);
                }
                // Set to 1 so that the single direct SetEventObjectTrail(null) call brings the
                // counter to zero and finishes the view.
                PathSensorsCount_ = 1;
                SetEventObjectTrail(null);
            }
        }
        
        /// <summary>
        /// May be called from a non-UI thread; the visibility is worked out first and the UI update
        /// is posted to the dispatcher. The video buttons stay hidden while the state is InProgress
        /// or Stopped. Note that SetThumbButtonsVisibility(false) sets Stopped, so the panel stays
        /// hidden until results update the state.
        /// </summary>
        public void SetQueryProgress(QueryExecutionStatusEventArgs args)
        {
            Visibility vis = Visibility.Collapsed;
            switch (args.ExecutionStatus)
            {
                case QueryExecutionStatus.Started:
                case QueryExecutionStatus.InProgress:
                    vis = Visibility.Visible;                    
                    break;
                case QueryExecutionStatus.Finished:
                    vis = Visibility.Collapsed;
                    break;
                case QueryExecutionStatus.Terminated:
                    vis = Visibility.Collapsed;
                    break;
            }

            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        ProgressBarVisibility = vis;
                        ProgressBarValue = args.Value;
                        if (QueryResultsState_ == QueryResultsState.InProgress || QueryResultsState_ == QueryResultsState.Stopped)
                        {
                            VideoButtonsPanel.Visibility = Visibility.Collapsed;
                        }
                        else if (DisplayMode == ResultsDisplayMode.EventsThumbnailsView && ItemsCount > 0)
                        {
                            VideoButtonsPanel.Visibility = Visibility.Visible;
                        }
                    }));
        }

        private void btn_StopQuery_Click(object sender, RoutedEventArgs e)
        {
            StopQuery();
        }

        /// <summary>
        /// Flags the query manager first, then stops heat map loading and the progress display.
        /// </summary>
        public void StopQuery()
        {
            QueryManager.QueryStopped = true;
            if (DisplayMode == ResultsDisplayMode.HeatMapView)
                MovementPathControl.StopQuery();
            QueryProgressManager.Terminate();            
        }

        /// <summary>
        /// Reacts when the user picks a sensor. Selections are ignored while Initializing_ is set,
        /// when nothing was added, or in the summary view with at most one sensor. Statistics
        /// re-renders a copy of the chart for that sensor, or for all sensors (-1) when the dummy
        /// is picked. The other views refilter their results for the sensor.
        /// </summary>
        void ListBox_SensorThumbsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Initializing_)
                return;            

            if (e.AddedItems.Count == 0 || (PathSensorList.Count <= 1 && DisplayMode == ResultsDisplayMode.VideoSummary))  
                return;            

            var sensor = e.AddedItems[0] as VideoSensor;
            if (sensor == null)
                return;

            if (DisplayMode == ResultsDisplayMode.EventsThumbnailsView)
                ThumbViewCtrl.StopLoadingThumbnails();

            // The path selection is cleared only when a different sensor is picked.
            if(SelectedSensorId_ != ((VideoSensor)ListBox_SensorThumbsList.SelectedItem).Id)
                MovementPathControl.ClearSelectedItem();
            UpdateSelectedSensorId();
            SelectedSensorId_ = (int)((VideoSensor)ListBox_SensorThumbsList.SelectedItem).Id;
            StopPlayback();
            if (DisplayMode == ResultsDisplayMode.StatisticsView)
            {
                ChartBorder.Child = null;
                // The graph frequency is carried over to the copy so the chart keeps its time
                // grouping.
                ChartControl.GraphFrequency gf = ChartControl.LastGraphFrequency;
                LastChartControl_ = ChartControl.Copy();
                if (LastChartControl_ != null)
                    LastChartControl_.LastGraphFrequency = gf;
                LastChartControl_.Start_Week = StartOfWeek_;
                var index = ListBox_SensorThumbsList.SelectedIndex;
                if(index != -1)
                    sensor = (VideoSensor)ListBox_SensorThumbsList.Items[index];
                if (sensor.IsDummySensor)
                {
                    ItemsCount = (int)LastChartControl_.SetStatisticsResultsForSensor(-1);
                }
                else
                {
                    ItemsCount = (int)LastChartControl_.SetStatisticsResultsForSensor((int)sensor.Id);
                }
                ChartBorder.Child = LastChartControl_;
                PagingVisibility = Visibility.Collapsed;
            }
            else
            {
                UpdateMoreAvailable((int)sensor.Id);
                
                switch (DisplayMode)
                {
                    case ResultsDisplayMode.MovementPathView:
                    case ResultsDisplayMode.HeatMapView:
                        SetPathResults(sensor.Id, true);
                        break;
                    case ResultsDisplayMode.EventsThumbnailsView:
                        ListScrollViewer.ScrollToHome();
                        UpdateSelectedSensorResults(sensor.Id);
                        SortCurrentResults(IsSortDesc);
                        if (ItemsCount > 0)
                        {
                            SetThumbButtonsVisibility(true);
                        }

                        // For a real sensor that may have more events, the last query is rerun for
                        // it while fewer items are shown than SearchResultsLimit.
                        if (sensor.Id != 0 && sensor.MoreEventsAvailable && MetaDataList.Count < SearchResultsLimit)
                            QueryManager.RunLastQueryForSensor(sensor.Id);
                        CurrentPage = 1;
                        if (NumOfPages > 1)
                        {
                            PagingVisibility = Visibility.Visible;
                        }
                        else
                        {
                            PagingVisibility = Visibility.Collapsed;
                        }                        
                        break;
                    case ResultsDisplayMode.VideoSummary:
                        SetVideoSummaryResults(sensor.Id, sensor.Name, true);
                        break;
                }
                SetResultsVisibility(Visibility.Visible);
            }
        }

        /// <summary>
        /// Refills MetaDataList_ with the first page for the sensor, or across all sensors for 0,
        /// and sets ItemsCount to that sensor's full count. For example, 45 results of which sensor
        /// 7 has 12, at 10 per page, show 10 items with ItemsCount 12 and 2 pages. An Id with no
        /// items leaves ItemsCount unchanged.
        /// </summary>
        private void UpdateSelectedSensorResults(uint sensorId)
        {
            MetaDataList_.Clear();
            if (sensorId == 0)
            {
                for (int i = 0; i < MDList_.Count() && i < ResultsPerPage; i++)
                {
                    if (MDList_[i].Sensor.Id == sensorId || sensorId == 0)
                        MetaDataList_.Add(MDList_[i]);
                }
                ItemsCount = MDList_.Count();
            }
            else
            {
                IEnumerable<ObjectMetaData> result = MDList_.Where(md => md.Sensor.Id == sensorId);
                if (result.Any())
                {
                    for (int i = 0; i < result.Count() && i < ResultsPerPage; i++)
                    {
                        if (result.ElementAt(i).Sensor.Id == sensorId || sensorId == 0)
                            MetaDataList_.Add(result.ElementAt(i));
                    }

                    ItemsCount = result.Count();
                }
            }

            InitPagesCount();
        }

        /// <summary>
        /// Takes the sensor's items from the thumbnail selection if there is one, otherwise from
        /// the visible list, and hands them to the summary loader.
        /// </summary>
        void SetVideoSummaryResults(uint sensorId, string sensorName, bool showMessage)
        {
            VideoSummary.MultipleSensorsMode = PathSensorList.Count > 1;
            VideoSummary.VideoSummary_ViewMode = VideoSummaryViewMode.VideoSummary;
            VideoSummary.VideoSummaryResultsLimit = VideoSummaryResultsLimit;
            IEnumerable<ObjectMetaData> result = null;
            if (TempMDList_.Count != 0)
            {
                result = TempMDList_.Where(md => md.Sensor.Id == sensorId);
            }
            else if (MetaDataList_.Count != 0)
                result = MetaDataList_.Where(md => md.Sensor.Id == sensorId);
            SetVideoSummaryResults(result, sensorId, sensorName, showMessage);
            PagingVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Refills MetaDataList_ with the sensor's items and shows them on the path control. The
        /// thumbnail selection is used first, and all results are used when the selection has no
        /// items for that sensor. When both lists are empty nothing is loaded.
        /// </summary>
        void SetPathResults(uint sensorId, bool showMessage)
        {
            if (TempMDList_.Count != 0)
            {
                MetaDataList_.Clear();
                ItemsCount = GetSelectedSensorCount(sensorId);
                if (ItemsCount == 0)
                    ItemsCount = GetSensorCount(sensorId);
                SetMovementPathResult(MetaDataList_, sensorId, showMessage);
            }
            else if (MDList_.Count != 0)
            {
                MetaDataList_.Clear();
                ItemsCount = GetSensorCount(sensorId);
                SetMovementPathResult(MetaDataList_, sensorId, showMessage);
            }
            MovementPathControl.EnableVirtualPTZ = EnableVirtualPTZ;
            MovementPathControl.Virtual_PTZParameters = VirtualPTZParameters_;
            PagingVisibility = Visibility.Collapsed;
          
        }
        
        /// <summary>
        /// Appends the sensor's items, or all items for 0, to MetaDataList_ and returns its total
        /// count, so callers clear the list first.
        /// </summary>
        private int GetSensorCount(uint sensorId)
        {
            foreach (var item in MDList_)
            {
                if (item.Sensor.Id == sensorId || sensorId == 0)
                {
                    MetaDataList_.Add(item);
                }
            }
            return MetaDataList_.Count;
        }

        /// <summary>
        /// Like GetSensorCount, but reads the thumbnail selection when there is one. It also only
        /// appends.
        /// </summary>
        private int GetSelectedSensorCount(uint sensorId)
        {
            if (TempMDList_ != null && TempMDList_.Count > 0)
            {
                for (int i = 0; i < TempMDList_.Count; i++)
                {
                    if (TempMDList_[i].Sensor.Id == sensorId || sensorId == 0)
                    {
                        MetaDataList_.Add(TempMDList_[i]);
                    }
                }
            }
            else
            {
                for (int i = 0; i < MDList_.Count; i++)
                {
                    if (MDList_[i].Sensor.Id == sensorId || sensorId == 0)
                    {
                        MetaDataList_.Add(MDList_[i]);
                    }
                }
            }  

            return MetaDataList_.Count;
        }

        #region Video Playback Events        
        /// <summary>
        /// Double-clicking the playback area stops playback in every view.
        /// </summary>
        private void PathPlaybackControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            StopPlayback();
        }

        #endregion Video Playback Events

        #region Paging Events
        /// <summary>
        /// Does nothing on the first page.
        /// </summary>
        private void hyper_Prev_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentPage <= 1)
                return;
            ThumbViewCtrl.StopLoadingThumbnails();
            StopPlayback();
            CurrentPage--;
            ChangePage();
        }

        /// <summary>
        /// Does nothing on the last page.
        /// </summary>
        private void hyper_Next_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentPage >= NumOfPages)
                return;
            ThumbViewCtrl.StopLoadingThumbnails();
            StopPlayback();
            CurrentPage++;
            ChangePage();
        }

        private void hyper_First_Click(object sender, RoutedEventArgs e)
        {
            ThumbViewCtrl.StopLoadingThumbnails();
            StopPlayback();
            CurrentPage = 1;
            ChangePage();
        }

        private void hyper_Last_Click(object sender, RoutedEventArgs e)
        {
            ThumbViewCtrl.StopLoadingThumbnails();
            StopPlayback();
            CurrentPage = NumOfPages;
            ChangePage();
        }

        /// <summary>
        /// Replaces the visible list with page CurrentPage. For example, page 3 at 20 per page
        /// covers indexes 40 to 59. With one sensor listed the slice comes from MDList_. With
        /// several, the dummy entry slices MDList_, and a real sensor slices its own filtered
        /// items. Thumbnails outside the memory window may then be released.
        /// </summary>
        private void ChangePage()
        {
            MetaDataList.Clear();
            ThumbViewCtrl.ClearResults();
            ListScrollViewer.ScrollToHome();
            int start = (CurrentPage - 1) * ResultsPerPage;
            int end = CurrentPage * ResultsPerPage;
            
            if (PathSensorList.Count <= 1)
            {                
                for (int i = start; (i < MDList_.Count) && (i < end); i++)
                {                    
                    MetaDataList.Add(MDList_[i]);
                }
            }
            else
            {
                    if ((ListBox_SensorThumbsList.SelectedItems == null) || (ListBox_SensorThumbsList.SelectedItems.Count == 0))
                    {
                        // With several sensors listed and nothing selected, the page stays empty.
                        return;
                    }
                    var sensor = ListBox_SensorThumbsList.SelectedItems[0] as VideoSensor;
                    if (sensor == null)
                    {
                        return;
                    }

                    if (sensor.Id == 0)
                    {
                        for (int i = start; i < MDList_.Count() && i < end; i++)
                        {
                            if (MDList_[i].Sensor.Id == sensor.Id || sensor.Id == 0)
                                MetaDataList_.Add(MDList_[i]);
                        }
                    }
                    else
                    {
                        IEnumerable<ObjectMetaData> result = MDList_.Where(md => md.Sensor.Id == sensor.Id);
                        if (result.Any())
                        {
                            for (int i = start; i < result.Count() && i < end; i++)
                            {
                                if (result.ElementAt(i).Sensor.Id == sensor.Id || sensor.Id == 0)
                                    MetaDataList_.Add(result.ElementAt(i));
                            }
                        }
                    }                
            }

            if (MiraTia.Utils.ActiveDirectoryManager.CheckMemory() && DisplayPagesWithThumbs >= 3)
            {
                DeleteThumbnails(start);
            }
            // A single page is re-sorted, and the sort reloads the thumbnails. Several pages load
            // directly. SortCurrentResults calls back into ChangePage only for several pages, so
            // these two methods do not loop.
            if (NumOfPages == 1)
            {
                SortCurrentResults(IsSortDesc);
            }
            else
                InitThumbnailsList(QueryResultsState_ != QueryResultsState.InProgress);
        }

        /// <summary>
        /// Keeps thumbnails only within a window of DisplayPagesWithThumbs * ResultsPerPage items
        /// and clears the images outside it. Any exception is logged at debug level.
        /// </summary>
        void DeleteThumbnails(int start)
        {
            try
            {
                int pagesBothDirection = (DisplayPagesWithThumbs * ResultsPerPage) / 2;
                // Nothing is released when every result fits in the window.
                if ((DisplayPagesWithThumbs * ResultsPerPage) >= MDList_.Count)
                    return;             
                int startDelete = start - pagesBothDirection;
                int end = start;
                int stopDelete = start + pagesBothDirection;
                int count = MDList_.Count();
                // Trace with 3 pages of 20 (window 60, half 30). For start 20, startDelete is -10,
                // so nothing is cleared before the page and items 60 onward are cleared. For start
                // 100, items 0 to 69 and 130 onward are cleared, keeping 70 to 129.
                if (startDelete < 0)
                {
                    stopDelete = DisplayPagesWithThumbs * ResultsPerPage;
                    startDelete = start;
                }
                else
                {
                    end = startDelete;
                    startDelete = 0;
                    stopDelete = end + DisplayPagesWithThumbs * ResultsPerPage;
                }

                if (startDelete < start)
                {
                    s_log.Debug(string.Format("Delete thumbnails before current page {0}, from {1} to {2}", CurrentPage, startDelete, end));
                    for (int i = startDelete; i < end; i++)
                    {
                        MDList_[i].ImageRetrievalState = EventImageState.ThumNotLoaded;
                        MDList_[i].ReferenceImage = null;
                    }
                }
                if (stopDelete < count)
                {
                    s_log.Debug(string.Format("Delete thumbnails after current page {0}, from {1} to {2}", CurrentPage, stopDelete, count));
                    for (int i = stopDelete; i < count; i++)
                    {
                        MDList_[i].ImageRetrievalState = EventImageState.ThumNotLoaded;
                        MDList_[i].ReferenceImage = null;
                    }
                }                
            }
            catch (Exception ex)
            {
                s_log.Debug("DeleteThumbnails error:", ex);
            }
        }
        #endregion Paging Events
        #endregion View control events

        /// <summary>
        /// Receives trail answers, which may arrive on any thread. The lock covers only posting the
        /// work, and the work itself runs on the UI thread. Trails are copied into matching objects
        /// of items that still need them, and then the consumer recorded in ObjectTrailConsumer
        /// finishes its job. The cursor is reset after every answer.
        /// </summary>
        public void SetEventObjectTrail(Dictionary<uint, QueryResultObject[]> trails)
        {
            lock (this)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                   new Action(() =>
                   {
                       // A null dictionary skips merging and only runs the consumer step.
                       if (trails != null)
                       {
                           foreach (var trail in trails)
                           {
                               foreach (var item in trail.Value.Where(v => v.ObjectInstances != null))
                               {
                                   // Matching is by sensor (the dictionary key) and then by object
                                   // Id within each item's result objects.
                                   foreach (var metaData in MDList_.Where(m => m.IsMDQueryNeeded() && m.Sensor.Id == trail.Key))
                                   {
                                       foreach (var obj 
                                           in (from q in metaData.QueryResultObjects
                                               where q.ObjectId == item.ObjectId
                                               select q))
                                       {
                                           obj.ObjectInstances = item.ObjectInstances;
                                       }
                                   }
                               }
                           }
                       }

                       try
                       {
                           // If the list box lost its selection, it is re-applied from
                           // SelectedSensorId_ before the selected item is read.
                           if (ListBox_SensorThumbsList.SelectedItem == null)
                           {
                               SelectSensor(SelectedSensorId_);
                           }
                           var sensorId = ((VideoSensor)ListBox_SensorThumbsList.SelectedItem).Id;
                           string sensorName = ((VideoSensor)ListBox_SensorThumbsList.SelectedItem).Name;
                           switch (ObjectTrailConsumer)
                           {
                               case ObjectTrailConsumer.MovementPath:
                                   PathControlVisibility = Visibility.Visible;
                                   // Each path answer counts down PathSensorsCount_. Only the last
                                   // one rebuilds the sensor list, without selecting, picks the
                                   // first entry if none is selected, and shows the path.
                                   if (sensorId != 0 || ((VideoSensor)ListBox_SensorThumbsList.SelectedItem).IsDummySensor)
                                   {
                                       PathSensorsCount_--;
                                       if (PathSensorsCount_ == 0)
                                       {
                                           if (((VideoSensor)ListBox_SensorThumbsList.SelectedItem) != null && ((VideoSensor)ListBox_SensorThumbsList.SelectedItem).IsDummySensor)
                                               SelectedSensorId_ = -1;
                                           MovementPathControl.MultipleSensorsMode = PathSensorList.Count > 1;
                                           InitSensorList(SelectedItemsMode_, false);
                                           if(SelectedSensorId_ == -1)
                                           {
                                               Initializing_ = true;
                                               ListBox_SensorThumbsList.SelectedIndex = 0;
                                               UpdateSelectedSensorId();
                                               sensorId = ((VideoSensor)ListBox_SensorThumbsList.SelectedItem).Id;
                                           } 
                                            SetPathResults(sensorId, false);
                                            Initializing_ = false;                                        
                                       }
                                   }
                                   break;
                               case ObjectTrailConsumer.VideoPlayback:
                                   ThumbViewCtrl.PlayVideoWithUpdatedTrail();
                                   break;
                               case ObjectTrailConsumer.VideoExport:
                                   ThumbViewCtrl.ExportVideo();
                                   break;
                               // Copies trails into the items being saved, matched by object Id.
                               // SearchResultAdded is raised only once every saved item has a
                               // non-empty trail; until then the return leaves the lambda, and the
                               // finally block still resets the cursor.
                               case ObjectTrailConsumer.SaveSearchResults:
                                   if (trails != null)
                                   {
                                       foreach (var trail in trails)
                                       {
                                           foreach (var item in trail.Value)
                                           {
                                               if (item.ObjectInstances != null)
                                               {
                                                   foreach (var metaData in ThumbViewCtrl.SearchResultsSerialize.MetaDataList.Where(m => m.ObjectId == item.ObjectId))
                                                   {
                                                       metaData.ObjectTrail = item.ObjectInstances.ToArray<QueryResultObjectInstance>();
                                                   }
                                               }
                                           }
                                       }
                                       var withNoTrail = ThumbViewCtrl.SearchResultsSerialize.MetaDataList.Where(m => m.ObjectTrail.Count() == 0);
                                       if (withNoTrail != null && withNoTrail.Count() > 0)
                                           return;
                                       SearchResultAddedEventArgs searchResultAddedEventArgs = new SearchResultAddedEventArgs(ThumbViewCtrl.SearchResultsSerialize);
                                       s_log.Debug("Saving search results");
                                       if (SearchResultAdded != null)
                                           SearchResultAdded(this, searchResultAddedEventArgs);
                                       ThumbViewCtrl.ClearSelectedItems();
                                   }
                                   break;

                               // Only the last summary answer rebuilds and selects the sensor
                               // list. The summary is loaded here only when one sensor is listed;
                               // if the selected Id is 0 there, the recorded SelectedSensorId_ and
                               // its name are used. With several sensors the list-box selection
                               // drives the load.
                               case ObjectTrailConsumer.VideoSummary:
                                   PathSensorsCount_--;
                                   if (PathSensorsCount_ == 0)
                                   {
                                       VideoSummary.MultipleSensorsMode = PathSensorList.Count > 1 ? true : false;
                                       VideoSummary.VideoSummary_ViewMode = VideoSummaryViewMode.VideoSummary;
                                       InitSensorList(SelectedItemsMode_, true);
                                       if (SelectedSensorId_ == -1)
                                       {
                                           ListBox_SensorThumbsList.SelectedIndex = 0;
                                           UpdateSelectedSensorId();
                                       }
                                       if (PathSensorList.Count == 1)
                                       {
                                           if (sensorId == 0 && SelectedSensorId_ > 0)
                                           {
                                               sensorId = (uint)SelectedSensorId_;
                                               if (ListBox_SensorThumbsList.SelectedItem != null)
                                                   sensorName = ((VideoSensor)ListBox_SensorThumbsList.SelectedItem).Name;
                                           }
                                           SetVideoSummaryResults(sensorId, sensorName, false);
                                       }

                                       MainPanel.Children.Remove(VideoSummaryScroll);
                                       MainPanel.Children.Add(VideoSummaryScroll);
                                       ThumbViewCtrl.Visibility = Visibility.Collapsed;
                                       ListBox_SensorThumbsList.Visibility = Visibility.Visible;
                                       Initializing_ = false;
                                   }
                                   break;
                           }
                       }
                       catch (Exception ex)
                       {
                           s_log.Debug("Exception while assigning object trail results.");
                           s_log.Debug(ex.ToString());
                       }
                       finally
                       {
                           Cursor = Cursors.Arrow;
                       }
                   }));
            }
        }

        /// <summary>
        /// The size mode is stored on both controls. An immediate resize happens only in the
        /// summary and heat map views; the heat map resizes both because a summary can run from it.
        /// </summary>
        public void ExpandVideo()
        {
            MovementPathControl.SizeViewMode = SizeViewMode.Expanded;
            VideoSummary.SizeViewMode = SizeViewMode.Expanded;
            switch (LastMode_)
            {
                case ResultsDisplayMode.VideoSummary:
                    VideoSummary.ExpandPlaybackSize();
                    break;
                case ResultsDisplayMode.HeatMapView:
                    MovementPathControl.ExpandPlaybackSize();
                    VideoSummary.ExpandPlaybackSize();
                    break;
            }
        }

        /// <summary>
        /// The mirror of ExpandVideo, using the shrunk size.
        /// </summary>
        public void ShrinkVideo()
        {
            MovementPathControl.SizeViewMode = SizeViewMode.Shrinked;
            VideoSummary.SizeViewMode = SizeViewMode.Shrinked;
            switch (LastMode_)
            {
                case ResultsDisplayMode.VideoSummary:
                    VideoSummary.ShrinkPlaybackSize();
                    break;
                case ResultsDisplayMode.HeatMapView:
                    MovementPathControl.ShrinkPlaybackSize();
                    VideoSummary.ShrinkPlaybackSize();
                    break;
            }
        }

        public void LoadMaps(List<RalleBex.Data.Map> maps)
        {
            Maps_ = maps;
        }
        
        /// <summary>
        /// Applies a new zoom or boxes setting (null means unchanged), marks every visible item as
        /// not loaded, and reloads thumbnails when the thumbnail view is active.
        /// </summary>
        void LoadNewThumbnails(bool? isZoomed, bool? isShowBoxes)
        {
            if (ThumbViewCtrl == null)
                return;
            ThumbViewCtrl.StopLoadingThumbnails();
            if (isZoomed != null)
                ZoomThumbs = isZoomed.Value;
            if (isShowBoxes != null)
                ShowBoundingBoxes = isShowBoxes.Value;
            MetaDataList_.ForEach(m => m.ImageRetrievalState = EventImageState.ThumNotLoaded);
            if (DisplayMode == ResultsDisplayMode.EventsThumbnailsView)
                InitThumbnailsList(QueryResultsState_ != QueryResultsState.InProgress);
        }

        /// <summary>
        /// true shows the thumbnail buttons, hiding virtual PTZ for the two VPR rule types, so
        /// RuleInfo must be set first. false hides the panel, and it also sets QueryResultsState_
        /// to Stopped and clears the more-results text.
        /// </summary>
        private void SetThumbButtonsVisibility(bool vis)
        {
            if (vis)
            {
                VideoButtonsPanel.Visibility = Visibility.Visible;
                
                if (RuleInfo.RuleType != RuleType.VPR_SpeedReport && RuleInfo.RuleType != RuleType.VPR_SpottingList)
                    VideoButtonsPanel.VirtualPTZVis = Visibility.Visible;
                else
                    VideoButtonsPanel.VirtualPTZVis = Visibility.Collapsed;

                VideoButtonsPanel.SortResultsVis = Visibility.Visible;
            }
            else
            {
                QueryResultsState_ = QueryResultsState.Stopped;             
                tb_MoreResults.Text = string.Empty;
                VideoButtonsPanel.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// FirstObjectId_ is reset so a summary loaded after the switch is not skipped as a repeat.
        /// </summary>
        private void ViewModeSelector_DisplayModeChanged(object sender, DisplayModeChangedEventsArgs args)
        {
            DisplayMode = args.DisplayMode;
            FirstObjectId_ = 0;
            SwitchViewMode(DisplayMode);
        }

        /// <summary>
        /// Opens or closes a summary started from the heat map. The close handler is detached first
        /// and reattached only after a summary is shown, so it is never attached twice.
        /// </summary>
        private void PathViewControl_InvokeVideoSummary(object sender, InvokeVideoSummaryEventsArgs args)
        {
            VideoSummary.CloseVideoSummary -= VideoSummary_CloseVideoSummary;
            if (args.StopVideoSummary)
            {
                HideVideoSummary();
            }
            else
            {
                FirstObjectId_ = 0;
                VideoSummary.MultipleSensorsMode = PathSensorList.Count > 1 ? true : false;
                VideoSummary.VideoSummary_ViewMode = VideoSummaryViewMode.HeatMap;
                SetVideoSummaryResults(new ObservableCollection<ObjectMetaData>(args.MetadataList), args.SensorId, args.SensorName, false);
                MainPanel.Children.Remove(VideoSummaryScroll);
                MainPanel.Children.Add(VideoSummaryScroll);
                VideoSummary.CloseVideoSummary += VideoSummary_CloseVideoSummary;
            }            
        }

        /// <summary>
        /// Detaches itself, so each close is handled once.
        /// </summary>
        private void VideoSummary_CloseVideoSummary(object sender, EventArgs e)
        {
            VideoSummary.CloseVideoSummary -= VideoSummary_CloseVideoSummary;
            HideVideoSummary();
        }

        /// <summary>
        /// Mode changes are handled only after the selector has loaded.
        /// </summary>
        private void ViewModeSelector_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModeSelector.DisplayModeChanged += new DisplayModeChangedEventHandler(ViewModeSelector_DisplayModeChanged);
        }

        /// <summary>
        /// The switch goes through the selector's SelectedMode; the PTZ settings are refreshed on
        /// the path control.
        /// </summary>
        private void ListBox_Thumbs_ShowMovementPath(object sender, EventArgs e)
        {
            ViewModeSelector.SelectedMode = ResultsDisplayMode.MovementPathView;
            MovementPathControl.EnableVirtualPTZ = EnableVirtualPTZ;
            MovementPathControl.Virtual_PTZParameters = VirtualPTZParameters_;
        }

        /// <summary>
        /// Resets the summary signature so the summary loads even if it matches the last one.
        /// </summary>
        private void ListBox_Thumbs_ShowVideoSummary(object sender, EventArgs e)
        {
            if (ViewModeSelector.SelectedMode != ResultsDisplayMode.VideoSummary)
            {
                FirstObjectId_ = 0;
                ViewModeSelector.SelectedMode = ResultsDisplayMode.VideoSummary;
            }            
        }

        private void ListBox_Thumbs_RetrieveThumbs(object sender, EventArgs e)
        {
            SetRetrieveThumbsButtonVisibility();
        }

        private void ListBox_Thumbs_PlaybackStarted(object sender, EventArgs e)
        {
            VideoButtonsPanel.RetrieveThumbsVis = Visibility.Collapsed;
        }

        private void ListBox_Thumbs_PlaybackStopped(object sender, EventArgs e)
        {
            SetRetrieveThumbsButtonVisibility();
        }

        private void ListBox_Thumbs_SearchSimilarObjects(object sender, SearchSimilarObjectsEventArgs args)
        {
            if (SearchSimilarObjectsEvent != null)
                SearchSimilarObjectsEvent(sender, args);
        }

        private void ListBox_Thumbs_SelectNewSensor(object sender, EventArgs e)
        {
            if (SelectNewSensor != null)
            {
                SelectNewSensor(this, e);
            }
        }

        private void ListBox_Thumbs_SaveSearchResults(object sender, EventArgs e)
        {
            if (SaveSearchResultsEvent != null)
            {
                SaveSearchResultsEvent(this, new EventArgs());
            }
        }

        private void ListBox_Thumbs_SearchResultAdded(object sender, SearchResultAddedEventArgs args)
        {
            if (SearchResultAdded != null)
                SearchResultAdded(sender, args);
        }

        /// <summary>
        /// LoadNewThumbnails already stores the zoom setting. The child control is updated only
        /// when no rebuild is in progress.
        /// </summary>
        private void SearchResults_ZoomThumbsChecked(object sender, RoutedEventArgs e)
        {
            LoadNewThumbnails(true,null);
            ZoomThumbs = true;
            if (!Initializing_ && ThumbViewCtrl != null)
                ThumbViewCtrl.ZoomThumbs = true;
        }

        private void SearchResults_ZoomThumbsUnchecked(object sender, RoutedEventArgs e)
        {
            LoadNewThumbnails(false,null);
            ZoomThumbs = false;
            if (!Initializing_ && ThumbViewCtrl != null)
                ThumbViewCtrl.ZoomThumbs = false;
        }

        /// <summary>
        /// The boxes setting is stored in all cases, but reaches the child controls only outside a
        /// rebuild.
        /// </summary>
        private void SearchResults_ShowBoxesChecked(object sender, RoutedEventArgs e)
        {
            ShowBoundingBoxes = true;
            if (!Initializing_)
            {
                if (ThumbViewCtrl != null)
                    ThumbViewCtrl.ShowBoundingBoxesSettings = ThumbViewCtrl.ShowBoundingBoxes = true;
                if (MovementPathControl != null)
                    MovementPathControl.ShowBoundingBoxes = true;
            }
        }

        private void SearchResults_ShowBoxesUnchecked(object sender, RoutedEventArgs e)
        {
            ShowBoundingBoxes = false;
            if (!Initializing_)
            {
                if (ThumbViewCtrl != null)
                    ThumbViewCtrl.ShowBoundingBoxesSettings = ThumbViewCtrl.ShowBoundingBoxes = false;
                if (MovementPathControl != null)
                    MovementPathControl.ShowBoundingBoxes = false;
            }
        }

        /// <summary>
        /// Sorts first, then stores the direction as the new default.
        /// </summary>
        private void SearchResults_SortResultsAsc(object sender, RoutedEventArgs e)
        {
            SortCurrentResults(false);
            SortResultsDesc = false;
        }

        private void SearchResults_SortResultsDesc(object sender, RoutedEventArgs e)
        {
            SortCurrentResults(true);
            SortResultsDesc = true;
        }
        
        private void SearchResults_RetrieveThumbnails(object sender, RoutedEventArgs e)
        {
            if (DisplayMode == ResultsDisplayMode.EventsThumbnailsView)
                ThumbViewCtrl.InitThumbnails(true);
        }

        private void ListBox_Thumbs_UpdateSensorRefImage(object sender, UpdateRefImageAgrs e)
        {
            if (UpdateSensorReferenceImage != null)
                UpdateSensorReferenceImage(this, e);
        }

        /// <summary>
        /// Deletes the given items on the gateway, one call per sensor, in groups built the same
        /// way as trail requests. A failing sensor is logged and the others continue; the returned
        /// counts are only logged. All given items are then removed locally, whatever the gateway
        /// returned.
        /// </summary>
        private void ListBox_Thumbs_DeleteObjects(object sender, DeleteObjectsEventArgs e)
        {
            if (e.MdList == null)
                return;
            List<Pair> list = new List<Pair>();            
            var groups = from m in e.MdList
                         group m by m.Sensor.Id;
            uint deletedCount = 0;
            foreach (var item in groups)
            {
                List<ulong> lst = new List<ulong>();
                uint sensorId = 0;
                foreach (var queryResObject in item)
                {
                    foreach (var obj in queryResObject.QueryResultObjects)
                    {
                        sensorId = queryResObject.Sensor.Id;
                        lst.Add(obj.ObjectId);
                    }
                }
                try
                {
                    deletedCount += ViGateway.MetaDataDeleteObjects(sensorId, lst.ToArray());
                }
                catch (Exception ex)
                {
                    s_log.Error("Exception while deleting objects: " + ex);
                }
            }

            s_log.Debug("Objects deleted. Count: " + deletedCount);
            // The items are copied to an array first, so the loop runs over a fixed snapshot while
            // MetaDataList_ and MDList_ change.
            ObjectMetaData[] objectsToDelete = new ObjectMetaData[e.MdList.Count()];
            e.MdList.ToArray().CopyTo(objectsToDelete, 0);
            int count = MDList_.Count;
            foreach (var item in objectsToDelete)
            {
                MetaDataList_.Remove(item);
                MDList_.Remove(item);
            }            
            ItemsCount = MDList_.Count;
            InitPagesCount();
            // Reloads and steps back a page only when a page disappeared. For example, at 20 per
            // page, going from 41 to 40 items gives 2 pages, which is less than 2.05, so it
            // reloads. Going from 45 to 44 keeps 3 pages, which is not less than 2.25, so nothing
            // happens.
            if (NumOfPages < ((float)count / (float)ResultsPerPage))
            {
                if (DisplayMode == ResultsDisplayMode.EventsThumbnailsView)
                    InitThumbnailsList(QueryResultsState_ != QueryResultsState.InProgress);
                hyper_Prev_Click(this, null);                
            }
        }

        /// <summary>
        /// Does nothing while Initializing_ is set, and null sorts ascending. A single page is
        /// reordered in place and reloaded. Several pages reorder MDList_ into a new collection and
        /// return to page 1.
        /// </summary>
        void SortCurrentResults(bool? isDesc)
        {
            if (!Initializing_)
            {
                ThumbViewCtrl.StopPlayback();                
                if (NumOfPages == 1)
                {
                    ObservableCollection<ObjectMetaData> list;
                    if (isDesc == true && isDesc != null)
                        list = new ObservableCollection<ObjectMetaData>(MetaDataList_.OrderByDescending(o => o.EventTime));
                    else
                        list = new ObservableCollection<ObjectMetaData>(MetaDataList_.OrderBy(o => o.EventTime));

                    MetaDataList.Clear();
                    foreach (var item in list)
                        MetaDataList.Add(item);
                    InitThumbnailsList(QueryResultsState_ != QueryResultsState.InProgress);
                }
                else
                {
                    if (isDesc == true && isDesc != null)
                        MDList_ = new ObservableCollection<ObjectMetaData>(MDList_.OrderByDescending(o => o.EventTime));
                    else
                        MDList_ = new ObservableCollection<ObjectMetaData>(MDList_.OrderBy(o => o.EventTime));
                    CurrentPage = 1;
                    ChangePage();
                }
            }
        }


        /// <summary>
        /// Clicking the background clears the thumbnail selection, in the thumbnail view only.
        /// </summary>
        private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (ViewModeSelector.SelectedMode == ResultsDisplayMode.EventsThumbnailsView && ThumbViewCtrl != null)
                ThumbViewCtrl.UnselectThumbnails();
        }

        /// <summary>
        /// Reads the Id of the list-box selection, or -1 when nothing is selected.
        /// </summary>
        private void UpdateSelectedSensorId()
        {
            if (ListBox_SensorThumbsList.SelectedItem != null)
                SelectedSensorId_ = (int)((VideoSensor)ListBox_SensorThumbsList.SelectedItem).Id;
            else
                SelectedSensorId_ = -1;
        }

        /// <summary>
        /// Raised by the path control; it acts only when more than one sensor is listed and then
        /// re-applies the selection.
        /// </summary>
        private void MovementPathControl_RemoveDummySensor(object sender, EventArgs e)
        {
            if (PathSensorList.Count > 1)
            {
                RemoveDummySensor();
                SelectSensor(SelectedSensorId_);
            }
        }

        /// <summary>
        /// Adding succeeds only when AddPathDummySensor's map checks pass; the selection is
        /// re-applied in either case.
        /// </summary>
        private void MovementPathControl_AddDummySensor(object sender, EventArgs e)
        {
            if (PathSensorList.Count > 1)
            {
                AddPathDummySensor();
                SelectSensor(SelectedSensorId_);
            }
        }
    }
}
