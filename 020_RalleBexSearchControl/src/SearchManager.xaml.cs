/*
 * Search panel control that turns the chosen object type, behavior rule, sensitivity, sizes,
 * colors, time window and sensors into a metadata query for the gateway web service.
 * LoadSearchManagerData fills SiteList_, SceneDictionary, AgentList_, the rule table and the color
 * palette from the service. Sites must load before sensors, because each sensor is attached to a
 * loaded site. RunSearch refreshes sensor flags and checks licenses and configuration.
 * SearchForNewResults then builds a Query with CreateMetaDataQuery, or a Query2 in similar-object
 * mode, and hands it to QueryManager. Sensor checks, polygons, cross lines, DetectionAreas_ and
 * LineCrossingAny_ are shared with the sensor dialogs, and events report changes to the host.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using PelnoNix.Client.Core.Controls;
using log4net;
using RalleBex.Data;
using RalleBex.VideoViewer;
using WPFUtils;
using RalleBex.SearchControl.Properties;
using WSManager;
using WSManager.ViGateway;
using VideoSensor = RalleBex.Data.VideoSensor;
using Rule = RalleBex.Data.Rule;
using Telerik.Windows.Controls;

namespace RalleBex.SearchControl
{
    public partial class SearchManager : UserControl
    {

        #region Members

        /// <summary>
        /// Assigned as the first step of the constructor's try block, so the constructor's catch
        /// handler can log whatever fails after it.
        /// </summary>
        private readonly ILog s_log;
        /// <summary>
        /// Maps an agent Id to its Agent. GetAgentsFromWS replaces it as a whole and
        /// ClearSystemSettings empties it before a reload. AssignAgentsToSensors reads it to copy
        /// DeviceName and AmpPort onto each sensor whose AgentId is a key here.
        /// </summary>
        private Dictionary<uint, Agent> AgentList_ = new Dictionary<uint, Agent>();

        /// <summary>
        /// Backing store for SiteList. GetSitesFromWS appends the sites sorted by name,
        /// GetSensorsFromWS gives each site its sensors, and DeleteEmptySites then drops sites left
        /// with none. Every sensor walk in this class starts from it.
        /// </summary>
        private ObservableCollection<Site> SiteList_;
        /// <summary>
        /// The behaviors offered in cmb_ObjectBehavior, exposed as RuleList. They are rebuilt from
        /// Allrules_ whenever the object type changes. The order in which rules are added matters,
        /// because SelectObjectTypeAndBehavior restores a saved query by picking behaviors by
        /// index.
        /// </summary>
        private ObservableCollection<Rule> CurrentRules_;

        /// <summary>
        /// Every sensor GetSensorsFromWS accepted in its last successful call. It is the source for
        /// each site's Sensors collection and the sensor list passed to MapUtils.LoadMaps. It stays
        /// null until a call returns at least one sensor.
        /// </summary>
        private ObservableCollection<IVideoSensor> AllSensors;

        /// <summary>
        /// Holds rules that are loaded on server startup
        /// </summary>
        private Dictionary<RuleType, Rule> Allrules_;

        /// <summary>
        /// Detection areas keyed by sensor id. The sensor selection dialog receives this map and
        /// replaces it on close, and AddPolygon replaces the entry of one sensor.
        /// ClearAreaOfInterest empties it whenever the rule or object type changes.
        /// </summary>
        private Dictionary<uint, DetectionArea[]> DetectionAreas_;
        /// <summary>
        /// LinesCrossingAny flag per sensor id. SaveCrossLineSettings creates it lazily and
        /// replaces one entry. OpenSensorSelectionDialog takes the dialog's copy after it closes.
        /// It is cleared together with the detection areas.
        /// </summary>
        private Dictionary<uint, bool> LineCrossingAny_;

        /// <summary>
        /// The query built by the latest SearchForNewResults call. When it is null, building
        /// failed: the user has already seen a message, and the search stops before the GUI is
        /// locked.
        /// </summary>
        private Query MetadataQuery_;

        /// <summary>
        /// Metadata Query to find a similar object
        /// </summary>
        private Query2 SimilarObjectQuery_;
        /// <summary>
        /// Characteristics of the reference object, set by LoadSimilarObjectsQuery only when its
        /// settings ask for object parameters, and null otherwise. CreateMetaDataQuery falls back
        /// to the characteristics it builds from the form with the ?? operator whenever this is
        /// null.
        /// </summary>
        private MetadataObjectCharacteristics ObjectCharacteristics;

        /// <summary>
        /// The sensor whose reference image upload is in flight. The completion handler reads this
        /// field, so it always acts on the sensor set by the most recent UpdateReferenceImage call.
        /// </summary>
        private VideoSensor UpdatedSensor_;

        /// <summary>
        /// Remembers whether the last similar-object load imposed its own time range.
        /// ClearSimilarQuerySettings unchecks cb_PastPeriod only in that case. The field is never
        /// reset, so later clears behave the same way.
        /// </summary>
        private ObjectTimeSettings LastSimilarTimeSettings_;
        /// <summary>
        /// Only its Count is read. With one entry a similar-object query carries the color from
        /// cmb_Color1, with two it also carries cmb_Color2, and with zero it carries no colors.
        /// </summary>
        private WPFBrushList SimilarObjectsColorList_ = new WPFBrushList(false);

        #endregion Members

        /// <summary>
        /// The brush currently chosen in cmb_Color1. It is kept out of BrushListColor2 so that both
        /// combos cannot hold the same color, and it is put back into that list when cmb_Color1
        /// moves to another color.
        /// </summary>
        private WPFBrush SelectedBrush_;

        /// <summary>
        /// Starts with the name "Global" and is replaced by GetTelreToFromWS when the service
        /// returns a system name. Its Maps property is refreshed just before the sensor selection
        /// dialog opens.
        /// </summary>
        private TelreTo TelreTo = new TelreTo("Global");

        /// <summary>
        /// Raised when terminating the application
        /// </summary>
        public event TerminateAppEventHandler TerminateApplication;

        /// <summary>
        /// Raised when query is saved
        /// </summary>
        public event QuerySavedHandler QuerySaved;

        /// <summary>
        /// Raised when results should be cleared from display
        /// </summary>
        public event EventHandler ClearResults;

        /// <summary>
        /// Raised when rule changed, for changed PlugIns behavior
        /// </summary>
        public event SetRuleParametersEventHandler SetRuleParametersEvent;

        /// <summary>
        /// Raised when query is modified
        /// </summary>
        public event QueryModifiedEventHandler QueryModifiedEvent;

        /// <summary>
        /// Raised when sensor view changes. used for storing in config file
        /// </summary>
        public event SensorThumbsViewModeChangedHandler SensorThumbsViewModeChanged;

        /// <summary>
        /// Raised when notification settings are modified
        /// </summary>
        public event ShowNotificationIssuesHandler ShowNotificationIssues;

        /// <summary>
        /// Fires when criteria details expander is expanded
        /// </summary>
        public event EventHandler DetailsExpanded;

        /// <summary>
        /// Fires when criteria details expander is collapsed
        /// </summary>
        public event EventHandler DetailsColapsed;

        /// <summary>
        /// Fires when maps are loaded, used in Map View to reload maps
        /// </summary>
        public event MapsEventHandler MapsLoaded;

        /// <summary>
        /// We need to change it from outside
        /// </summary>
        public bool ServerConnected
        {
            get;
            set;
        }

        public BitmapImage CompanyLogo
        {
            get;
            set;
        }

        public BitmapImage CompanyLogoPlugin
        {
            get;
            set;
        }

        /// <summary>
        /// VMRServer PlugIn
        /// </summary>
        public static readonly Guid VmrRule = new Guid("ca00b9fa-d29c-4335-9d4c-0234ca32347b");

        /// <summary>
        /// NMRServer PlugIn
        /// </summary>
        public static readonly Guid NmrRule = new Guid("a8824692-a9b2-4dc3-b1f6-6760b919e69e");

        /// <summary>
        /// Collections and bound dependency properties are set before InitializeComponent so that
        /// the XAML bindings find values. Tooltip texts and the color selection come after it,
        /// because the named elements exist only then. Any exception is logged and swallowed, which
        /// can leave the control only partly initialized.
        /// </summary>
        public SearchManager()
        {
            try
            {
                s_log = LogManager.GetLogger(typeof(SearchManager));
                SiteList_ = new ObservableCollection<Site>();
                CurrentRules_ = new ObservableCollection<Rule>();
                Allrules_ = new Dictionary<RuleType, Rule>();
                Maps = new ObservableCollection<Map>();
                
                // The help icon is stored as GIF-encoded bytes so that XAML can bind an image
                // source to the HelpToolTipIcon dependency property.
                HelpToolTipIcon = Properties.Resources.HelpToolTip.ConvertImageToByteArray(System.Drawing.Imaging.ImageFormat.Gif);
                BrushListColor1 = new WPFBrushList(true);
                BrushListColor2 = new ObservableCollection<WPFBrush>();
                // The control starts in regular-query mode with the similar-object section hidden.
                // LoadSimilarObjectsQuery switches both values, and ClearSimilarQuerySettings
                // hides the section again.
                UseSimilarQuery = Visibility.Hidden;
                IsRegularQuery = true;
                SlideRangeVisibility = Visibility.Collapsed;

                CompanyLogo = MiraTia.Utils.ResourcesUtils.LoadCompanyLogo(MiraTia.Utils.ApplicationType.GarsaRen);
                CompanyLogoPlugin = MiraTia.Utils.ResourcesUtils.LoadCompanyLogoPlugin();

                // Setting the date and time properties raises QueryModifiedEvent through their
                // change callbacks. Until a host subscribes, NotifyQueryModified finds no handler
                // and does nothing, so the defaults set here are silent.
                InitializeComponent();

                tt_Dwell.Text = Properties.Resources.MSG_HELP_DWELL;
                tt_Result.Text = Properties.Resources.MSG_HELP_RESULT;
                tt_Time.Text = Properties.Resources.MSG_HELP_TIME;
                tt_Color.Text = Properties.Resources.MSG_HELP_COLOR;
                tt_OccupancyHelp.Text = Properties.Resources.MSG_OCCUPANCY_HELP;
                tt_CrowdingHelp.Text = Properties.Resources.MSG_CROWDING_HELP;
                InitDateTimeControls();
                
                // Index 0 of cmb_Color1 is the no-color entry. Selecting it runs
                // cmb_Color1_SelectionChanged, which hides the second color combo and the
                // include/exclude choice.
                cmb_Color1.SelectedIndex = 0;
            }
            catch (Exception e)
            {
                s_log.Error("Init search manager error:", e);
            }
        }

        public Visibility SlideRangeVisibility
        {
            get { return (Visibility)GetValue(SlideRangeVisibilityProperty); }
            set { SetValue(SlideRangeVisibilityProperty, value); }
        }

        /// <summary>
        /// Collapsed at construction, when the sensor selection dialog opens and when a saved query
        /// is loaded. Nothing in this class ever makes it visible.
        /// </summary>
        public static readonly DependencyProperty SlideRangeVisibilityProperty =
            DependencyProperty.Register("SlideRangeVisibility", typeof(Visibility), typeof(SearchManager), new UIPropertyMetadata());

        #region Properties

        /// <summary>
        /// A query start is the date part of SelectedStartDate plus the time of day of
        /// SelectedStartTime, and the end pairs the other two properties the same way. For that
        /// reason, callers that set the range assign the same DateTime to both the date and the
        /// time property.
        /// </summary>
        public DateTime SelectedEndTime
        {
            set { SetValue(SelectedEndTimeProperty, value); }
            get { return (DateTime)GetValue(SelectedEndTimeProperty); }
        }

        public DateTime SelectedStartTime
        {
            set { SetValue(SelectedStartTimeProperty, value); }
            get { return (DateTime)GetValue(SelectedStartTimeProperty); }
        }

        public DateTime SelectedEndDate
        {
            set { SetValue(SelectedEndDateProperty, value); }
            get { return (DateTime)GetValue(SelectedEndDateProperty); }
        }

        public DateTime SelectedStartDate
        {
            set { SetValue(SelectedStartDateProperty, value); }
            get { return (DateTime)GetValue(SelectedStartDateProperty); }
        }        

        public byte[] PelnoNixLogo
        {
            get { return (byte[]) GetValue(PelnoNixLogoProperty); }
            set { SetValue(PelnoNixLogoProperty, value); }
        }

        /// <summary>
        /// The host must set this before searching. SearchForNewResults uses it to end the running
        /// query and then to run either a statistics query or a metadata query.
        /// </summary>
        public WSQueryManager QueryManager { get; set; }
        
        /// <summary>
        /// Chooses what type of reference image should be displayed
        /// </summary>
        public bool? IsRegularQuery
        {
            get
            {
                return (bool?)GetValue(IsRegularQueryProperty);
            }
            set
            {
                SetValue(IsRegularQueryProperty, value);
            }
        }

        /// <summary>
        /// Show search per similar object
        /// </summary>
        public Visibility UseSimilarQuery
        {
            get
            {
                return (Visibility)GetValue(UseSimilarQueryProperty);
            }
            set
            {
                SetValue(UseSimilarQueryProperty, value);
            }
        }

        /// <summary>
        /// For testing purpose
        /// </summary>
        public bool ShowDebugInfo
        {
            // Besides its own binding, this flag adds the debug-only count rules to the behavior
            // lists and sets ResultIncludeDebug on every query that is built.
            get { return (bool)GetValue(ShowDebugInfoProperty); } 
            set { SetValue(ShowDebugInfoProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets weekday to start from
        /// </summary>
        public DayOfWeek StartOfWeek
        {
            // Only Sunday and Monday change how CalculateWeeks aligns a statistics range. Any
            // other day leaves the range as it is before the 90-day check.
            get { return (DayOfWeek)GetValue(StartOfWeekProperty); }
            set { SetValue(StartOfWeekProperty, value); }
        }
        
        /// <summary>
        /// Gets or sets range control should be visible or not.
        /// </summary>
        public bool ShowTimeRangeControl { get; set; }

        /// <summary>
        /// Gets or sets brushes available for the second color
        /// </summary>
        public ObservableCollection<WPFBrush> BrushListColor2 { get; set; }

        /// <summary>
        /// Chooses if GUI will show max dwell time fields
        /// </summary>
        public bool ShowMaxDwellTime
        {
            // When true, CreateMetaDataQuery rejects a nonzero maximum dwell that is not larger
            // than the dwell time and sends maxSearchDwellTime. SetTolerance also fills the
            // maximum as the dwell time plus 10.
            get { return (bool)GetValue(ShowMaxDwellTimeProperty); }
            set { SetValue(ShowMaxDwellTimeProperty, value); }
        }

        /// <summary>
        /// Holds the full palette received from the service. BrushListColor2 holds the same brush
        /// objects minus the color chosen first, so IndexOf and Remove work on object references.
        /// </summary>
        public WPFBrushList BrushListColor1
        {
            get
            {
                return (WPFBrushList)GetValue(BrushListColor1Property);
            }
            set
            {
                SetValue(BrushListColor1Property, value);
            }
        }

        public byte[] HelpToolTipIcon
        { 
            get 
            {
                return (byte[])GetValue(HelpToolTipIconProperty); 
            } 
            set 
            {
                SetValue(HelpToolTipIconProperty, value);
            }
        }
        
        /// <summary>
        /// Holds only the maps that contain at least one sensor. It is also handed to TelreTo
        /// before the sensor selection dialog opens.
        /// </summary>
        public ObservableCollection<Map> Maps
        {
            get { return (ObservableCollection<Map>)GetValue(MapsProperty); }
            set { SetValue(MapsProperty, value); }
        }

        /// <summary>
        /// Scene per sensor id, rebuilt by GetOfflineScenesFromWS and never left null after that
        /// call. A scene's Start plus its Duration in seconds gives the span during which the
        /// offline sensor has data.
        /// </summary>
        public Dictionary<uint, Scene> SceneDictionary { get; private set; }

        /// <summary>
        /// Returns a new empty collection, not connected to the control, when CurrentRules_ is
        /// null, so a binding never receives null.
        /// </summary>
        public ObservableCollection<Rule> RuleList
        {
            get
            {

                if (CurrentRules_ == null)
                {
                    return new ObservableCollection<Rule>();
                }
                return CurrentRules_;
            }
        }

        /// <summary>
        /// Gets or sets server address
        /// </summary>
        public string ViServerAddress { get; set; }

        /// <summary>
        /// Gets or sets server port
        /// </summary>
        public uint WebServicePort { get; set; }

        /// <summary>
        /// Chooses which sensor issues GetConfigurationReport looks for, and whether
        /// SearchForNewResults runs a statistics query with time buckets or a regular metadata
        /// query.
        /// </summary>
        public ResultsDisplayMode ResultsDisplayMode { get; set; }

        /// <summary>
        /// Copied into MaxEvents only for queries that are not statistics queries.
        /// </summary>
        public uint SearchResultsLimit { get; set; }

        public SensorThumbsViewMode SensorThumbsViewMode { get; set; }

        /// <summary>
        /// When true, GetSensorsFromWS also asks the service for sensors that are not enabled for
        /// recording, keeps them, and the configuration report is created with the same setting.
        /// </summary>
        public bool SearchOnGarsaRenDisabledSensors { get; set; }

        /// <summary>
        /// Set to true every time the configuration notification is shown, and then sent to
        /// ShowNotificationIssues handlers.
        /// </summary>
        public bool NotifyOnSensorConfigurationIssues { get; set; }

        /// <summary>
        /// Passed to RuleXmlHelper when the rules are built. It also decides whether the size and
        /// height fields are converted from imperial units before they enter a query, and back
        /// again when a saved query is loaded.
        /// </summary>
        public UnitSystemEnum UnitOfMeasurement { get; set; }

        /// <summary>
        /// Gets or sets ViGatewayWrapper
        /// </summary>
        public ViGatewayWrapper ViGatewayWrapper { get; set; }

        /// <summary>
        /// Started once a query has been built, and stopped here only when starting the query
        /// throws.
        /// </summary>
        public QueryProgressManager QueryProgressManager { get; set; }
       
        /// <summary>
        /// Gets or sets the PlugInType of the PlugIn used for loading the correct video in the plugin and to find the matching object in the video.
        /// </summary>
        public BaseVideoPlugin.VideoPluginType VideoPluginType { get; set; }

        /// <summary>
        /// Gets or sets the VirtualPTZParameters for the Searched Object. Using it to show the object in the sensor plugin.
        /// </summary>
        public WPFUtils.VirtualPTZParameters Virtual_PTZParameters { get; set; }
       
        #endregion
        
        public ObservableCollection<Site> SiteList
        {
            get
            {
                if (SiteList_ == null)
                {
                    return new ObservableCollection<Site>();
                }
                return SiteList_;
            }
        }

        /// <summary>
        /// Gets or sets if maps are loaded from the server
        /// </summary>
        public bool EnableMapsView { get; set; }

        /// <summary>
        /// All four date and time properties share one change callback, so editing any picker
        /// raises QueryModifiedEvent. Each default is DateTime.Now taken once when the type is
        /// initialized, and InitDateTimeControls replaces it per instance.
        /// </summary>
        public static readonly DependencyProperty SelectedEndTimeProperty =
            DependencyProperty.Register("SelectedEndTime", typeof(DateTime), typeof(SearchManager),
            new FrameworkPropertyMetadata(DateTime.Now, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(StartDateControl_SelectedDateChanged)));

        public static readonly DependencyProperty SelectedStartTimeProperty =
            DependencyProperty.Register("SelectedStartTime", typeof(DateTime), typeof(SearchManager),
            new FrameworkPropertyMetadata(DateTime.Now, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(StartDateControl_SelectedDateChanged)));
        

        public static readonly DependencyProperty SelectedEndDateProperty =
            DependencyProperty.Register("SelectedEndDate", typeof(DateTime), typeof(SearchManager),
            new FrameworkPropertyMetadata(DateTime.Now, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(StartDateControl_SelectedDateChanged)));

        public static readonly DependencyProperty SelectedStartDateProperty =
            DependencyProperty.Register("SelectedStartDate", typeof(DateTime), typeof(SearchManager),
            new FrameworkPropertyMetadata(DateTime.Now, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(StartDateControl_SelectedDateChanged)));

        public static readonly DependencyProperty PelnoNixLogoProperty =
            DependencyProperty.Register("PelnoNixLogo", typeof(byte[]), typeof(SearchManager), new UIPropertyMetadata());

        /// <summary>
        /// Nullable. The code compares it with true and false explicitly: true builds the query
        /// from the form, and false sends SimilarObjectQuery_. NotifyQueryModified raises its event
        /// only when this is true.
        /// </summary>
        public static readonly DependencyProperty IsRegularQueryProperty =
            DependencyProperty.Register("IsRegularQuery", typeof(bool?), typeof(SearchManager), new UIPropertyMetadata());

        public static readonly DependencyProperty UseSimilarQueryProperty =
            DependencyProperty.Register("UseSimilarQuery", typeof(Visibility), typeof(SearchManager), new UIPropertyMetadata());

        public static readonly DependencyProperty ShowDebugInfoProperty =
            DependencyProperty.Register("ShowDebugInfo", typeof(bool), typeof(SearchManager), new UIPropertyMetadata());

        public static readonly DependencyProperty StartOfWeekProperty =
            DependencyProperty.Register("StartOfWeek", typeof(DayOfWeek), typeof(SearchManager), new UIPropertyMetadata());

        public static readonly DependencyProperty ShowMaxDwellTimeProperty =
            DependencyProperty.Register("ShowMaxDwellTime", typeof(bool), typeof(SearchManager), new UIPropertyMetadata());

        public static readonly DependencyProperty BrushListColor1Property =
            DependencyProperty.Register("BrushListColor1", typeof(WPFBrushList), typeof(SearchManager), new UIPropertyMetadata());

        public static readonly DependencyProperty HelpToolTipIconProperty =
            DependencyProperty.Register("HelpToolTipIcon", typeof(byte[]), typeof(SearchManager), new UIPropertyMetadata());

        public static readonly DependencyProperty MapsProperty =
           DependencyProperty.Register("Maps", typeof(ObservableCollection<Map>), typeof(SearchManager), new UIPropertyMetadata());

        /// <summary>
        /// To be used only when GarsaRen is in offline search mode.
        /// </summary>
        public bool ShowCompanyLogo
        {
            get { return (bool)GetValue(ShowCompanyLogoProperty); }
            set { SetValue(ShowCompanyLogoProperty, value); }
        }

        /// <summary>
        /// Temporarily disable dark skins
        /// </summary>
        public bool DisableDarkSkin
        {
            // This property is backed by EnableDarkSkinProperty, which is registered under the
            // name "DisableDarkSkin", so bindings must use that name.
            get { return (bool)GetValue(EnableDarkSkinProperty); }
            set { SetValue(EnableDarkSkinProperty, value); }
        }

        public static readonly DependencyProperty ShowCompanyLogoProperty =
            DependencyProperty.Register("ShowCompanyLogo", typeof(bool), typeof(SearchManager), new UIPropertyMetadata());

        public static readonly DependencyProperty EnableDarkSkinProperty =
            DependencyProperty.Register("DisableDarkSkin", typeof(bool), typeof(SearchManager), new UIPropertyMetadata());

        /// <summary>
        /// Sets a default window of the last 12 hours. At 14:30 both start properties become 02:30
        /// on the same day and both end properties become 14:30. Each assignment raises the
        /// query-modified callback.
        /// </summary>
        public void InitDateTimeControls()
        {
            SelectedStartDate = DateTime.Now.AddHours(-12);
            SelectedStartTime = DateTime.Now.AddHours(-12);
            SelectedEndDate = DateTime.Now;
            SelectedEndTime = DateTime.Now;
        }

        /// <summary>
        /// Switches the panel to similar-object mode and takes its time range, sensor scope and
        /// characteristics from the settings. It runs a search at once when IsSearch is set.
        /// Checking CheckBox_RunSimilarQuery runs a handler that sets IsRegularQuery to false again
        /// while the similar section is visible. Any exception is logged and the form is left as
        /// far as it got.
        /// </summary>
        public void LoadSimilarObjectsQuery(SearchSimilarObjectsEventArgs settings)
        {
            try
            {
                // Cleared first, so that a load without object parameters does not reuse the
                // characteristics of an earlier reference object.
                ObjectCharacteristics = null;
                IsRegularQuery = false;
                UseSimilarQuery = Visibility.Visible;
                sp_IncludeColors.Visibility = Visibility.Collapsed;

                // Only ObjectNewTime replaces the time range. With any other setting the current
                // range and the past-period choice stay as they are.
                if (settings.ObjectTimeSettings_ == ObjectTimeSettings.ObjectNewTime)
                {
                    this.cb_PastPeriod.IsChecked = true;
                    this.Expander_Params.IsExpanded = true;
                    SelectedStartDate = settings.StartObjectsTime;
                    SelectedStartTime = SelectedStartDate;
                    SelectedEndDate = settings.EndObjectsTime;
                    SelectedEndTime = SelectedEndDate;
                }
                LastSimilarTimeSettings_ = settings.ObjectTimeSettings_;

                if (settings.ObjectSensorsSettings_ == ObjectSensorsSettings.ObjectAllSensors)
                {
                    this.rb_All.IsChecked = true;
                }
                else
                {
                    this.rb_Select.IsChecked = true;
                }
                // Recurring time is turned off, so a similar search always covers one continuous
                // range.
                this.cb_ReccuringTime.IsChecked = false;
                this.CheckBox_RunSimilarQuery.IsChecked = true;

                if (settings.ObjectParamSettings_ == ObjectParamSettings.ObjectParams)
                {
                    int preset = (int)Math.Round(this.slider_Sensitivity.Value, 0);
                    ObjectCharacteristics = settings.ObjectCharacteristics;
                }
                // The PTZ parameters are handed over before InitObjectMetadata, so the control
                // already has them when it loads the object.
                SimilarObjectControl.Virtual_PTZParameters = this.Virtual_PTZParameters;
                SimilarObjectControl.InitObjectMetadata(settings.SelObjectMetaData);

                // SelectSensors unchecks every sensor first, so only the listed ids end up
                // selected. Without a list the current checks stay.
                if (settings.SelSensorsId_ != null)
                {
                    SelectSensors(settings.SelSensorsId_);
                }

                if (settings.IsSearch)
                {
                    SearchForNewResults();
                }
            }
            catch (Exception e)
            {
                s_log.Error("LoadSimilarObjectsQuery error: ", e);
            }
        }

        /// <summary>
        /// Finds the sensor by id across all sites, stores the encoded image on it and starts an
        /// asynchronous upload. The completion handler, attached just before the call, redraws the
        /// sensor's detection areas. An unknown id does nothing, and any exception is logged.
        /// </summary>
        public void UpdateReferenceImage(uint sensorId, ImageSource image)
        {
            try
            {
                IEnumerable<VideoSensor> videoSensor;
                List<VideoSensor> allSensors = new List<VideoSensor>();
                SiteList.ForEach(site =>
                {
                    allSensors.AddRange(site.Sensors);
                }
                );
                videoSensor = allSensors.Where(p => p.Id == sensorId);

                if (videoSensor != null && videoSensor.Count() > 0)
                {
                    byte[] img = ((BitmapSource)image).BitmapFrameToByteArray();

                    if (image == null)
                    {
                        return;
                    }
                    UpdatedSensor_ = videoSensor.First();
                    UpdatedSensor_.ReferenceImage = img;
                    uint[] sensorsIds = new uint[1];
                    sensorsIds[0] = sensorId;
                    // The handler is attached before the asynchronous call is started, so a fast
                    // completion cannot be missed. The handler detaches itself when the call
                    // completes.
                    ViGatewayWrapper.WSViGateway.VideoSensorAddReferenceImageCompleted += new VideoSensorAddReferenceImageCompletedEventHandler(ViGateway_VideoSensorAddReferenceImageCompleted);
                    ViGatewayWrapper.WSViGateway.VideoSensorAddReferenceImageAsync(sensorsIds, img, ViGatewayWrapper.NextUserState);
                }

            }
            catch (Exception err)
            {
                s_log.Error("Exception while updating reference image: " + err.ToString());
            }
        }
 
        /// <summary>
        /// Shows the results limit message and returns the user's answer
        /// </summary>
        public bool CheckResultsLimit()
        {
            // The dialog runs through the synchronous Dispatcher.Invoke, so a caller on another
            // thread waits for the answer that the closure writes into res. The search button and
            // cursor are restored whatever the user answers.
            bool res = true;

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                    delegate()
                    { 
                        UserMessage limitMessage = new UserMessage(ImageType.ALERT, Properties.Resources.CAPTION_QUERY_RESULT, Properties.Resources.RES_MAX_EVENTS);
                         res = (bool)limitMessage.ShowDialog();
                        RestoreGUIAfterQuery();
                    }));
            return res;
        }

        /// <summary>
        /// On success the sensor's saved detection areas are redrawn for its reference image size
        /// and recorded with AddPolygon. On error it only logs. In both cases the handler detaches
        /// itself, so a later upload does not run it twice.
        /// </summary>
        private void ViGateway_VideoSensorAddReferenceImageCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                s_log.Error("Update reference image error: ", e.Error);
            }
            else
            {
                //Reinitialize polygon etc
                UpdatedSensor_.DetectionAreas = DataUtils.DrawSavedDetectionAreas(UpdatedSensor_, UpdatedSensor_.RefImageSize);
                AddPolygon(UpdatedSensor_);
            }
            ViGatewayWrapper.WSViGateway.VideoSensorAddReferenceImageCompleted -= new VideoSensorAddReferenceImageCompletedEventHandler(ViGateway_VideoSensorAddReferenceImageCompleted);
        }

        private void SelectSensors(List<uint> sensorsIDs)
        {
            // Every sensor is unchecked first, then each sensor whose Id appears in the list is
            // checked. Ids that match no sensor are ignored, and a repeated id has no further
            // effect.
            UnSelectAllItems();
            for (int i = 0; i < sensorsIDs.Count; i++)
            {
                foreach (Site site in SiteList)
                {
                    if (site.Sensors != null)
                    {
                        foreach (VideoSensor sensor in site.Sensors)
                        {
                            if (sensor.Id == sensorsIDs[i])
                            {
                                sensor.IsChecked = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// To be used only in offline search mode
        /// </summary>
        public void SelectCameras(List<string> camerasIDs)
        {
            // Switches to the "selected sensors" mode, unchecks everything, then checks the
            // sensors whose SourceStreamInfo equals one of the given strings exactly, case
            // included.
            rb_Select.IsChecked = true;
            UnSelectAllItems();
            for (int i = 0; i < camerasIDs.Count; i++)
            {
                foreach (Site site in SiteList)
                {
                    if (site.Sensors != null)
                    {
                        foreach (VideoSensor sensor in site.Sensors)
                        {
                            if (sensor.SourceStreamInfo == camerasIDs[i])
                            {
                                sensor.IsChecked = true;
                            }
                        }
                    }
                }
            }
        }

        private void InitRules(QueryDefaultCriteriaQueryType[] defaults)
        {
            // Builds the rule table keyed by RuleType and fills the behavior list with the person
            // rules, which match object type index 0. A rule type missing from the defaults makes
            // the indexer throw. That exception is logged, and CurrentRules_ keeps whatever was
            // added before the failure.
            try
            {
                RuleXmlHelper helper = new RuleXmlHelper(UnitOfMeasurement);
                Allrules_ = helper.CreateRulesFromDefaults(defaults);

                CurrentRules_.Clear();
                CurrentRules_.Add(Allrules_[RuleType.NewObject]);
                CurrentRules_.Add(Allrules_[RuleType.VehicleCountSource]);
                CurrentRules_.Add(Allrules_[RuleType.BiDirectionalCrowdingReportSource]);
                CurrentRules_.Add(Allrules_[RuleType.LoiteringSource]);
                if(ShowDebugInfo)
                {
                    CurrentRules_.Add(Allrules_[RuleType.PersonCountSource]);
                }
                // Selecting the first behavior runs cmb_ObjectBehavior_SelectionChanged, which
                // loads that rule's default sizes, dwell time and sensitivity into the form.
                cmb_ObjectBehavior.SelectedIndex = 0;
            }
            catch(Exception e)
            {
                s_log.Error(e);
            }

        }

        /// <summary>
        /// When query goes to another thread, gui needs to notified
        /// </summary>
        public void RestoreGUIAfterQuery()
        {
            // The search button comes back only while the server is marked as connected. The
            // cursor always returns to the arrow.
            if (ServerConnected)
            {
                btn_Search.IsEnabled = true;
            }
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Assigns agents to sensors
        /// </summary>
        private void AssignAgentsToSensors()
        {
            // Assumes that every site's Sensors collection exists, which holds because
            // GetSitesFromWS gives each site an empty one. Sensors whose agent is unknown keep
            // their previous device name and port.
            foreach (Site site in SiteList)
            {
                for (int i = 0; i < site.Sensors.Count; i++)
                {
                    if (AgentList_.ContainsKey(site.Sensors[i].AgentId))
                    {
                        site.Sensors[i].AgentDevice = AgentList_[site.Sensors[i].AgentId].DeviceName;
                        site.Sensors[i].AMPPort = (uint)AgentList_[site.Sensors[i].AgentId].AmpPort;
                    }
                }
            }
        }

        /// <summary>
        /// Changing object type, changes combobox items behaviors
        /// </summary>
        private void cmb_ObjectType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns while cmb_ObjectBehavior is still null. This can happen when the selection
            // changes while the XAML is being loaded.
            if (cmb_ObjectBehavior == null)
            {
                return;
            }
            // Drawn areas and lines belong to the previous behavior, so they are cleared from
            // every sensor along with the rule list. An object type index above 3 leaves the list
            // empty.
            CurrentRules_.Clear();
            ClearAreaOfInterest();

            //Person
            if (cmb_ObjectType.SelectedIndex == 0)
            {
                CurrentRules_.Add(Allrules_[RuleType.NewObject]);
                CurrentRules_.Add(Allrules_[RuleType.VehicleCountSource]);
                CurrentRules_.Add(Allrules_[RuleType.BiDirectionalCrowdingReportSource]);
                CurrentRules_.Add(Allrules_[RuleType.LoiteringSource]);
                if (ShowDebugInfo)
                {
                    CurrentRules_.Add(Allrules_[RuleType.PersonCountSource]);
                }
            }
            //Vehicle
            else if (cmb_ObjectType.SelectedIndex == 1)
            {
                CurrentRules_.Add(Allrules_[RuleType.NewObjectVehicle]);
                CurrentRules_.Add(Allrules_[RuleType.FastVehicleSource]);
                CurrentRules_.Add(Allrules_[RuleType.VehicleLineCrossingSource]);
                if (ShowDebugInfo)
                {
                    CurrentRules_.Add(Allrules_[RuleType.VehicleCountingSource]);
                }
            }
            //Unknown
            else if (cmb_ObjectType.SelectedIndex == 2)
            {
                CurrentRules_.Add(Allrules_[RuleType.UnknownObjectSource]);
                if (ShowDebugInfo)
                {
                    CurrentRules_.Add(Allrules_[RuleType.UnknownCountSource]);
                }
            }         
            else if (cmb_ObjectType.SelectedIndex == 3)
            {
                CurrentRules_.Add(Allrules_[RuleType.CrowdRule]);
            }
            // Selecting index 0 loads the first rule's defaults through its selection handler. If
            // the list is empty, SelectedItem is null and that handler returns at once. The
            // similar-object mode is left because the object type has changed.
            cmb_ObjectBehavior.SelectedIndex = 0;
            NotifyQueryModified(false);
            ClearSimilarQuerySettings();
        }

        private void btn_Search_Click(object sender, RoutedEventArgs e)
        {
            RunSearch();
        }

        /// <summary>
        /// Stops quietly if sensor flags cannot be refreshed. When the license and configuration
        /// check declines the query, the host is told the query is modified and the displayed
        /// results are cleared, but no search starts.
        /// </summary>
        public void RunSearch()
        {
            // CheckLicensesIssuesQuery creates its own report and refreshes the sensors again
            // before it checks them.
            ResourcesUsageReport report = WPFUtils.Licensing.LicenseInfo.CreateSKUResourcesReport(ViGatewayWrapper.WSViGateway);
            if (RefreshSelectedSensors(report) == false)
            {
                return;
            }
            if (CheckLicensesIssuesQuery() == true)
            {
                SearchForNewResults();
            }
            else
            {
                NotifyQueryModified(true);
                if (ClearResults != null)
                {
                    ClearResults(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// NOTE: this method sets the sensors "HasLicense" ( and "HasBIService" if applicable), "HasRefImage" and "HasMetadata"
        /// on each item the sensor collection(s).  
        /// Returns true if there are no configuration issues, returns false if we won't proceed with the query. 
        /// </summary>
        public bool CheckLicensesIssuesQuery()
        {
            // Returns false when the refresh fails or the configuration dialog leads to stopping.
            // The sensors checked are all sensors when rb_All is checked, and otherwise only the
            // checked ones. On success it raises QueryModifiedEvent with true.
            ResourcesUsageReport report = WPFUtils.Licensing.LicenseInfo.CreateSKUResourcesReport(ViGatewayWrapper.WSViGateway);
            if (RefreshSelectedSensors(report) == false)
            {
                return false;
            }

            List<VideoSensor> allSensors = new List<VideoSensor>();
            SiteList.ForEach(site =>
            {
                allSensors.AddRange(site.Sensors);
            }
            );
            var selSensors = (rb_All.IsChecked == true) ? new ObservableCollection<VideoSensor>(allSensors) : new ObservableCollection<VideoSensor>(allSensors.Where(s => s.IsChecked == true));

            s_log.Info("CheckLicensesIssuesQuery");
            if (GetConfigurationReport(selSensors) == true)
            {
                return false;
            }
            NotifyQueryModified(true);
            return true;
        }

        /// <summary>
        /// With rb_All checked it first reloads all sites and sensors, keeping checks, polygons and
        /// lines, and takes license flags from the report. A reload failure returns false. Checked
        /// sensors then get fresh settings, metadata and license flags through two service calls.
        /// Returns true when nothing is checked.
        /// </summary>
        private bool RefreshSelectedSensors(ResourcesUsageReport report)
        {
            if (rb_All.IsChecked == true)
            {
                using (var _ = new WPFUtils.OverrideCursor(Cursors.Wait))
                {
                    try
                    {
                        LoadSystemSettings(report);//Reload metadata agent flags from WS. Something may have been changed while running αVIS
                        Cursor = Cursors.Arrow;
                    }
                    catch (Exception e)
                    {
                        Cursor = Cursors.Arrow;
                        s_log.Error("LoadSystemSettings error:", e);
                        return false;
                    }
            }
            }

            List<VideoSensor> allSensors = new List<VideoSensor>();
            SiteList.ForEach(site =>
            {
                allSensors.AddRange(site.Sensors);
            }
            );
            IEnumerable<uint> selSensors = allSensors.Where(s => s.IsChecked == true).Select(s => s.Id);
            if (selSensors != null && selSensors.Count() > 0)
            {
                WSManager.ViGateway.VideoSensor[] videoSensors = null;
                VideoSensorHasMetadata[] hasMetadataArray = null;
                try
                {
                    // A service failure on either call is logged and makes the method return
                    // false, so the search stops.
                    uint[] selSensorsArray = selSensors.ToArray();
                    videoSensors = ViGatewayWrapper.WSViGateway.VideoSensorGet(selSensorsArray);
                    s_log.Debug("Requesting HasMetadata for all sensors.");
                    hasMetadataArray = ViGatewayWrapper.WSViGateway.VideoSensorHasMetadata(selSensorsArray);
                }
                catch (Exception ex)
                {
                    s_log.Error(ex.Message);
                    return false;
                }

                if (videoSensors != null)
                {
                    foreach (WSManager.ViGateway.VideoSensor curSensor in videoSensors)
                    {
                        for (int i = 0; i < allSensors.Count(); i++)
                        {
                            // Sensors with EnablePtz equal to 1 are never updated here, just as
                            // GetSensorsFromWS never creates them.
                            if (curSensor.EnablePtz != 1) // skip PTZ-1
                            {
                                if (allSensors[i].Id == curSensor.Id)
                                {
                                    allSensors[i].Name = curSensor.Name;
                                    allSensors[i].AgentId = curSensor.AgentId;
                                    allSensors[i].SiteId = curSensor.SiteId;
                                    allSensors[i].SourceStreamInfo = curSensor.SourceStreamInfo;
                                    allSensors[i].GarsaRenEnabled = curSensor.MetadataRecordingEnable;
                                    allSensors[i].BIEnabled = curSensor.EnableBI;
                                    // Expects the metadata reply to hold an entry for this id,
                                    // because First throws otherwise. HasLicense is true when the
                                    // sensor has either of the two license kinds tested below.
                                    allSensors[i].HasMetadata = hasMetadataArray.First(m => m.id == curSensor.Id).hasMetadata;
                                    allSensors[i].HasBILicense = WPFUtils.Licensing.LicenseInfo.GetLicenseForSensor(report, WPFUtils.Licensing.LicenseInfo.SAVVBI, curSensor.Id);
                                    allSensors[i].HasLicense = WPFUtils.Licensing.LicenseInfo.GetLicenseForSensor(report, WPFUtils.Licensing.LicenseInfo.SAVVSQ, curSensor.Id) ||
                                                               WPFUtils.Licensing.LicenseInfo.GetLicenseForSensor(report, WPFUtils.Licensing.LicenseInfo.SAVCOR, curSensor.Id);
                                    allSensors[i].HasCalibration = curSensor.HasCalibration;
                                }
                            }
                        }
                    }
                    // Reference images are requested only for checked sensors that lack one. The
                    // request is asynchronous, so HasRefImage changes only when its completion
                    // handler runs.
                    selSensors = allSensors.Where(s => s.IsChecked == true && s.HasRefImage == false).Select(s => s.Id);
                    if (selSensors.Any())
                    {
                        GetRefImagesFromWS(selSensors.ToArray());
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Gets system report and shows notification dialog. Returns true if issues were found on sensors, otherwise false.
        /// </summary>
        private bool GetConfigurationReport(ObservableCollection<VideoSensor> selSensors)
        {
            // Returns true to stop the query. An empty selection, or no sensor with issues,
            // returns false and the query goes ahead. The first check asks whether file-based
            // sensors have data inside the chosen window.
            if (selSensors.Any())
            {
                if (!IsMetadataWithinSearchTime(selSensors))
                {
                    return true;
                }
                int[] idArray = new int[selSensors.Count];
                for (int i = 0; i < selSensors.Count; i++)
                {
                    idArray[i] = (int)selSensors[i].Id;
                }
                IEnumerable<IVideoSensor> debuggerWithIssues = null;
                // Statistics and heat-map views need calibration, metadata, a BI license and BI
                // enabled. An empty SourceStreamInfo counts as an issue unless the agent device is
                // a PC encoder.
                if (ResultsDisplayMode == ResultsDisplayMode.StatisticsView || ResultsDisplayMode == ResultsDisplayMode.HeatMapView)
                {
                    debuggerWithIssues = selSensors.Where(s => s.HasCalibration == false || s.HasBILicense == false || s.HasMetadata == false || s.BIEnabled == false || (s.SourceStreamInfo == string.Empty && !CommonUtils.IsPCEncoder(s.AgentDevice)));
                }
                else if (ResultsDisplayMode == ResultsDisplayMode.MovementPathView)
                {
                    // && binds tighter than ||, so a sensor is only flagged by the middle term
                    // when both the recording route and the BI route are unavailable. For example,
                    // HasLicense true, GarsaRenEnabled false, HasBILicense true and BIEnabled true
                    // leave only calibration, metadata and stream to decide.
                    debuggerWithIssues = selSensors.Where(s => s.HasCalibration == false || (s.HasLicense == false || s.GarsaRenEnabled == false) && (s.HasBILicense == false || s.BIEnabled == false) || s.HasMetadata == false || (s.SourceStreamInfo == string.Empty && !CommonUtils.IsPCEncoder(s.AgentDevice)));
                }
                else
                {
                    // All other views need calibration, metadata, a license and GarsaRenEnabled,
                    // plus a stream source unless the agent device is a PC encoder.
                    debuggerWithIssues = selSensors.Where(s => s.HasCalibration == false || s.HasLicense == false || s.HasMetadata == false || s.GarsaRenEnabled == false || (s.SourceStreamInfo == string.Empty && !CommonUtils.IsPCEncoder(s.AgentDevice)));
                }

                if (debuggerWithIssues == null || (debuggerWithIssues != null && debuggerWithIssues.Count() == 0))
                {
                    return false;
                }

                IEnumerable<IVideoSensor> notGarsaRenEnabled;
                // Decides whether the issues include sensors that cannot be searched at all: by
                // license and recording for the video views, by either route for movement paths,
                // and by BI for the rest. The negated result is passed to the notification dialog.
                if (ResultsDisplayMode == ResultsDisplayMode.BrowseVideoMode || ResultsDisplayMode == ResultsDisplayMode.MovementPathView || ResultsDisplayMode == ResultsDisplayMode.VideoSummary)
                {
                    //Check because of MetadataRecordingEnable
                    if (ResultsDisplayMode == ResultsDisplayMode.MovementPathView)
                    {
                        notGarsaRenEnabled = (selSensors.Where(s => (s.HasLicense == false || s.GarsaRenEnabled == false) && (s.HasBILicense == false || s.BIEnabled == false)));
                    }
                    else
                    {
                        notGarsaRenEnabled = (selSensors.Where(s => s.HasLicense == false || s.GarsaRenEnabled == false));
                    }
                }
                else
                {
                    //Check because of BIEnabled
                    notGarsaRenEnabled = (selSensors.Where(s => s.HasBILicense == false || s.BIEnabled == false));
                }
                bool isNotGarsaRenEnabled = notGarsaRenEnabled.Any();

                ConfigurationReportNotification configReportNotification = new ConfigurationReportNotification(!isNotGarsaRenEnabled);
                configReportNotification.ShowDialog();
                NotifyOnSensorConfigurationIssues = true;
                if (ShowNotificationIssues != null)
                {
                    ShowNotificationIssues(this, NotifyOnSensorConfigurationIssues);
                }

                // The user's choice sets the result. INCLUDE_DEBUGGER opens the detailed report
                // and runs only if that dialog asks to run the query. SEND runs the query,
                // DONT_SEND stops it, and any other value runs it.
                switch (configReportNotification.ReportType)
                {
                    case Report_Type.INCLUDE_DEBUGGER:
                        ConfigurationIssuesReport configurationReport = new ConfigurationIssuesReport(ViGatewayWrapper.WSViGateway, SearchOnGarsaRenDisabledSensors);
                        configurationReport.CreateConfigurationIssuesReport(selSensors, ResultsDisplayMode, true, isNotGarsaRenEnabled);
                        configurationReport.ShowDialog();
                        if (configurationReport.IsRunQuery == true)
                        {
                           return false;
                        }
                        return true;
                    case Report_Type.SEND:
                        return false;
                    case Report_Type.DONT_SEND:
                        return true;
                    default:
                        return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks if sensors have metadata in selected time by user
        /// </summary>
        private bool IsMetadataWithinSearchTime(ObservableCollection<VideoSensor> selSensors)
        {
            var loadedSensors = selSensors.Where(s => s.SourceStreamInfo.StartsWith(@"file:///")).ToList();

            if (loadedSensors.Count != selSensors.Count || selSensors.Count == 0)
                return true;

            DateTime startTime;
            DateTime endTime;

            if (cb_PastPeriod.IsChecked == false)
            {
                endTime = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Local);
                startTime = GetStartTime(endTime);

            }
            else
            {
                DateTime sTime = DateTime.SpecifyKind(SelectedStartDate, DateTimeKind.Local).Date + SelectedStartTime.TimeOfDay;
                DateTime eTime = DateTime.SpecifyKind(SelectedEndDate, DateTimeKind.Local).Date + SelectedEndTime.TimeOfDay;

                startTime = DateTime.SpecifyKind(sTime, DateTimeKind.Local);
                endTime = DateTime.SpecifyKind(eTime, DateTimeKind.Local); ;

                if (cb_ReccuringTime.IsChecked == true)
                    return true;
            }

            // A scene counts when the search starts inside it, or starts before it and ends after
            // its start. For a scene from 10:00 lasting 3600 s, the window 09:30–10:15 matches,
            // while 11:30–12:00 and 09:00–09:45 do not. Sensors without a scene are never a match.
            foreach (var sensor in loadedSensors)
            {
                if (SceneDictionary.ContainsKey(sensor.Id))
                {
                    DateTime startSensorTime = SceneDictionary[sensor.Id].Start;
                    DateTime endSensorTime = SceneDictionary[sensor.Id].Start.AddSeconds(SceneDictionary[sensor.Id].Duration);

                    if ((startTime > startSensorTime && startTime < endSensorTime) ||
                        (startTime <= startSensorTime && endTime > startSensorTime))
                    {
                        //if at least one sensor has valid end time
                        return true;
                    }
                }
            }

            // When no scene overlaps, the user may accept a new range. The panel then switches to
            // an explicit period covering every scene together and returns true, so the search
            // goes on with that range. Declining returns false and stops the search.
            var msg = new UserMessage(ImageType.ALERT, Properties.Resources.CAPTION_WARNING, Properties.Resources.RES_SEARCHTIME_NOT_MATCH);

            if (msg.ShowDialog() == true)
            {
                Expander_Params.IsExpanded = true;
                cb_PastPeriod.IsChecked = true;

                DateTime min = DateTime.MaxValue;
                DateTime max = DateTime.MinValue;

                foreach (var sensor in loadedSensors)
                {
                    if (SceneDictionary.ContainsKey(sensor.Id))
                    {
                        DateTime startSensorTime = SceneDictionary[sensor.Id].Start;
                        DateTime endSensorTime = SceneDictionary[sensor.Id].Start.AddSeconds(SceneDictionary[sensor.Id].Duration);

                        if (min > startSensorTime)
                        {
                            min = startSensorTime;
                        }

                        if (max < endSensorTime)
                        {
                            max = endSensorTime;
                        }
                    }                    
                }

                // If no file-based sensor has a scene, both values keep their starting extremes
                // and the range is left unchanged.
                if (max != DateTime.MinValue && min != DateTime.MaxValue)
                {
                    SelectedStartDate = min;
                    SelectedStartTime = min;
                    SelectedEndDate = max;
                    SelectedEndTime = max;
                }

                return true;
            } 
            return false;            
        }

        /// <summary>
        /// Starts search thread and prepares it to send to Web Service
        /// </summary>
        public void SearchForNewResults()
        {
            // The running query is ended and the old results are cleared before the new query is
            // built, so results from two queries are never mixed.
            this.QueryManager.TerminateQuery(false); // terminate the query that runs currently
            this.QueryManager.StopLastQuery();
            if(ClearResults != null)
            {
                ClearResults(this, new EventArgs());
            }
            bool? regQuery = false;
            // Controls and dependency properties are read inside Dispatcher.Invoke, so this method
            // can be called from a thread other than the UI thread. The regular-mode flag is
            // copied into regQuery for later use outside the UI thread.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                delegate()
                { 
                    MetadataQuery_ = CreateMetaDataQuery(true);
                    if (MetadataQuery_ == null)
                    {
                        return;
                    }
                    QueryProgressManager.Start();
                    Cursor = Cursors.Wait;
                    Rule rule = (Rule)cmb_ObjectBehavior.SelectedItem;
                    btn_Search.IsEnabled = false;
                    regQuery = IsRegularQuery;
                }
                ));
            // A null query means validation failed or an exception was logged. Progress, cursor
            // and search button were not touched in that case, so there is nothing to restore.
            if (MetadataQuery_ == null)
            {
                return;
            }

            try
            {
                if (ResultsDisplayMode == ResultsDisplayMode.StatisticsView)
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                         delegate()
                         {
                             s_log.Info("Metadata Counting Query.");
                             // Aligns the query's start and end to time buckets and returns the
                             // bucket length in seconds, which the statistics query uses to split
                             // the range.
                             uint timeIncrement = PrepareDatesForStatQuery(MetadataQuery_);
                             QueryManager.ExecuteStatisticsQuery(MetadataQuery_, timeIncrement);
                         }));
                }                
                else
                {
                    s_log.Info("Metadata Query.");
                    MetadataQuery baseQuery;
                    // Similar-object mode sends SimilarObjectQuery_, which CreateMetaDataQuery
                    // filled during this same call.
                    if (regQuery == true)
                    {
                        baseQuery = new MetadataQuery1(MetadataQuery_);
                    }
                    else
                    {
                        baseQuery = new MetadataQuery2(SimilarObjectQuery_);
                    }
                    QueryManager.ExecuteMetadataQuery(baseQuery);
                }
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                    delegate()
                    {
                        // The AppStarting cursor stays until RestoreGUIAfterQuery runs for this
                        // query.
                        Cursor = Cursors.AppStarting;
                    }));
            }
            
            catch (Exception epx)
            {
                // BeginInvoke lets the error dialog open without blocking this method. The query
                // is marked stopped and the progress is stopped right away.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(
                    delegate()
                    {
                        UserMessage message = new UserMessage(ImageType.ERROR, Properties.Resources.CAPTION_ERROR, Properties.Resources.MSG_QUERY_EXECUTE);
                        message.ShowDialog();
                        RestoreGUIAfterQuery();
                    }));
                QueryManager.QueryStopped= true;
                this.QueryProgressManager.Stop();
                s_log.Error(epx);
            }
        }
        
        /// <summary>
        /// Creates Metadata Query that we send to server.
        /// </summary>
        /// <returns>Metadata Query</returns>
        private Query CreateMetaDataQuery(bool checkSensors)
        {
            // Returns null after showing a message when validation fails, and after logging when
            // anything throws. It uses the rule's defaults for the chosen class size and
            // sensitivity, the sensors with their areas or lines, and the values from the form.
            // The time window ends in UTC. In similar-object mode the result is copied into
            // SimilarObjectQuery_; otherwise that query is cleared.
            try
            {
                Rule rule = (Rule)cmb_ObjectBehavior.SelectedItem;

                //We cannot allow dwell time that is bigger than dwell time of when user has selected Enable Max Dwell Time. //if dwell is not sensitive to settings
                if (this.ShowMaxDwellTime && rule.HasTime && (double)this.tb_MaxDwellTime.Value != 0 && (double)this.tb_MaxDwellTime.Value <= (double)this.tb_DwellTime.Value)
                {
                    var uMsg = new UserMessage(ImageType.WARNING, Properties.Resources.CAPTION_WARNING, Properties.Resources.RES_MAX_DWELL_TIME_Value);
                    uMsg.ShowDialog();
                    return null;
                }

                Query qp = new Query();
                qp.Criteria = new QueryCriteria();
                int preset = 0;
                if (slider_Sensitivity != null)
                {
                    // The slider gives a 1-based preset, and preset - 1 indexes Tolerances and
                    // DefaultCriteria. A slider value of 2.4 rounds to 2 and reads element 1.
                    preset = (int)Math.Round(slider_Sensitivity.Value, 0);
                }

                Tolerance tol = rule.Tolerances[preset - 1];
                // The default criteria set is chosen by the rule's SelectedObjectClassSize as an
                // integer, which cmb_RuleSubType_SelectionChanged sets, and then by the preset.
                QueryCriteria criteria = rule.DefaultCriteria[(int)rule.SelectedObjectClassSize].DefaultCriteria[preset - 1].Criteria;
                qp.Criteria.Tolerance = new QueryTolerance();
                RuleType ruleType = rule.RuleType;
                qp.Criteria.QueryType = GetQueryTypeByRuleType(qp, ruleType);
                MetadataObjectCharacteristics mc = new MetadataObjectCharacteristics();
                // The rule's object type and the gateway's ObjectClass name the same classes.
                mc.Classification = rule.ObjectType == RuleObjectType.Person ? ObjectClass.Person
                    : rule.ObjectType == RuleObjectType.Vehicle ? ObjectClass.Vehicle
                    : rule.ObjectType == RuleObjectType.Object ? ObjectClass.Object : ObjectClass.Any;
                mc.ClassificationSize = criteria.Characteristics.ClassificationSize;
                List<VideoSensor> selSensors = null;

                #region SearchParams

                List<VideoSensor> allSensors = new List<VideoSensor>();
                SiteList.ForEach(site =>
                {
                    allSensors.AddRange(site.Sensors);
                }
                );
                // Saving a query passes false, so lines are required only when searching. For
                // line-crossing and vehicle-count rules, the sensors that are used are limited to
                // those with drawn cross lines, and none at all stops the query.
                if (checkSensors)
                {
                    if (rule.RuleType == RuleType.VehicleLineCrossingSource || rule.RuleType == RuleType.VehicleCountSource)
                    {
                        if (!CheckSelectedSensors())
                        {
                            return null;
                        }

                        if (rb_Select.IsChecked == true)
                        {
                            selSensors = allSensors.Where(s => s.IsChecked == true && s.CrossLines != null && s.CrossLines.Any()).ToList();
                        }
                        else
                        {
                            selSensors = allSensors.Where(s => s.CrossLines != null && s.CrossLines.Any()).ToList();
                        }
                        if (!selSensors.Any())
                        {
                            UserMessage uMsg = new UserMessage(ImageType.INFO, Properties.Resources.CAPTION_SEARCH_COUNT, Properties.Resources.MSG_LINE_MUST_BE_DRAWN);
                            uMsg.ShowDialog();
                            return null;
                        }
                    }
                }

                // Falls back to all sensors when the "selected" mode is off or nothing is checked.
                // An empty system is reported as an error.
                if (selSensors == null)
                {
                    selSensors = allSensors.Where(s => s.IsChecked == true).ToList();
                    if (rb_Select.IsChecked == false || selSensors.Count == 0)
                    {
                        if (allSensors.Count == 0)
                        {
                            var err = new UserMessage(ImageType.ERROR, Properties.Resources.CAPTION_ERROR, Properties.Resources.RES_NO_SENSORS);
                            err.ShowDialog();
                            return null;
                        }

                        selSensors = allSensors.ToList();
                    }
                }

                IEnumerable<VideoSensor> panSensors = selSensors.Where(s => s.Camera_Type == CameraType.PAN);
                // For rules other than vehicle count and new object, a selection made only of
                // panoramic cameras is refused. A mix of camera types only warns, and the
                // panoramic sensors stay in the query.
                if (panSensors.Any() && rule.RuleType != RuleType.VehicleCountSource && rule.RuleType != RuleType.NewObject)
                {
                    if (panSensors.Count() == selSensors.Count())
                    {
                        UserMessage uMsg = new UserMessage(ImageType.ERROR, Properties.Resources.CAPTION_ERROR, Properties.Resources.RES_PANORAMIC_CAMERAS_RULES_ALL);
                        uMsg.ShowDialog();

                        return null;
                    }
                    else
                    {
                        UserMessage uMsg = new UserMessage(ImageType.WARNING, Properties.Resources.CAPTION_WARNING, Properties.Resources.RES_PANORAMIC_CAMERAS_RULES_SOME);
                        uMsg.ShowDialog();
                    }
                }
                
                QuerySensor[] sensors = new QuerySensor[selSensors.Count];

                for (int i = 0; i < sensors.Length; i++)
                {
                    sensors[i] = new QuerySensor();
                    sensors[i].SensorId = selSensors[i].Id;
                    // A sensor sends either its area polygon or, when it has none, its cross lines
                    // with the LinesCrossingAny flag. Both of those may be null.
                    if (selSensors[i].Polygon != null)
                    {
                        sensors[i].AreaOfInterest = selSensors[i].Polygon;
                    }
                    else
                    {
                        sensors[i].LinesCrossing = selSensors[i].CrossLines;
                        sensors[i].LinesCrossingAny = selSensors[i].LinesCrossingAny;
                    }
                }
                qp.Sensors = sensors;

                // The size is sent as the midpoint of the range, with half the range as tolerance.
                // For min 1.0 and max 3.0, the size is 2.0 and SizeTolerance is 1.0. Imperial
                // input is converted first.
                if (rule.HasSize)
                {
                    //Convert
                    float landscapeMinSize;
                    float landscapeMaxSize;
                    if (UnitOfMeasurement == UnitSystemEnum.METRIC)
                    {
                        landscapeMinSize = (float)tb_MinSize.Value;
                        landscapeMaxSize = (float)tb_MaxSize.Value;
                    }
                    else
                    {
                        landscapeMinSize = (float)UnitsCalcHelper.ConvertUnit(UnitTypeEnum.LENGTH, UnitSystemEnum.IMPERIAL, tb_MinSize.Value);
                        landscapeMaxSize = (float)UnitsCalcHelper.ConvertUnit(UnitTypeEnum.LENGTH, UnitSystemEnum.IMPERIAL, tb_MaxSize.Value);
                    }

                    mc.LandscapeSize = mc.PortraitSize = (landscapeMinSize + landscapeMaxSize) / 2;
                    qp.Criteria.Tolerance.SizeTolerance = landscapeMaxSize - mc.LandscapeSize;
                    

                    if (rule.RuleType == RuleType.BiDirectionalCrowdingReportSource)
                    {
                        // Overhead size comes from the fixed-camera range at the sub-type index.
                        // For example, Min 0.4 and Max 0.6 become 0.5 with tolerance 0.1.
                        List<RangeParam> rParam = tol.RangeParams.Where(p => p.CameraType == CameraType.FIXED).ToList();

                        landscapeMinSize = (float)rParam[cmb_RuleSubType.SelectedIndex].Min;
                        landscapeMaxSize = (float)rParam[cmb_RuleSubType.SelectedIndex].Max;
                        mc.OverheadObjectSize = (landscapeMinSize + landscapeMaxSize) / 2;
                        qp.Criteria.Tolerance.OverheadObjectSizeTolerance = landscapeMaxSize - mc.OverheadObjectSize;
                    }
                    else
                    {
                        qp.Criteria.Tolerance.OverheadObjectSizeTolerance = criteria.Tolerance.OverheadObjectSizeTolerance;
                    }
                }

                else if (rule.ObjectType == RuleObjectType.HUMAN)
                {
                    // A person rule without a size sends zero sizes and tolerances. Other rules
                    // without a size take both from the default criteria.
                    mc.LandscapeSize = mc.PortraitSize = 0;
                    mc.OverheadObjectSize = 0;
                    qp.Criteria.Tolerance.SizeTolerance = 0;
                    qp.Criteria.Tolerance.OverheadObjectSizeTolerance = 0;

                }
                else
                {
                    mc.LandscapeSize = mc.PortraitSize = criteria.Characteristics.LandscapeSize;
                    mc.OverheadObjectSize = criteria.Characteristics.OverheadObjectSize;
                    qp.Criteria.Tolerance.SizeTolerance = criteria.Tolerance.SizeTolerance;
                    qp.Criteria.Tolerance.OverheadObjectSizeTolerance = criteria.Tolerance.OverheadObjectSizeTolerance;
                }

                if (rule.HasHeight)
                {
                    //Convert
                    float landscapeMinHeight;
                    float landscapeMaxHeight;

                    if (UnitOfMeasurement == UnitSystemEnum.METRIC)
                    {
                        landscapeMinHeight = (float)tb_MinHeight.Value;
                        landscapeMaxHeight = (float)tb_MaxHeight.Value;
                    }
                    else
                    {
                        landscapeMinHeight = (float)UnitsCalcHelper.ConvertUnit(UnitTypeEnum.HEIGHT, UnitSystemEnum.IMPERIAL, tb_MinHeight.Value);
                        landscapeMaxHeight = (float)UnitsCalcHelper.ConvertUnit(UnitTypeEnum.HEIGHT, UnitSystemEnum.IMPERIAL, tb_MaxHeight.Value);
                    }

                    // Height uses the same midpoint rule. For example, 1.5 to 2.1 is sent as 1.8
                    // with HeightTolerance 0.3. A rule without height sends zeros.
                    mc.LandscapeHeight = mc.PortraitHeight = (landscapeMinHeight + landscapeMaxHeight) / 2;
                    qp.Criteria.Tolerance.HeightTolerance = landscapeMaxHeight - mc.LandscapeHeight;
                }
                else
                {
                    mc.LandscapeHeight = mc.PortraitHeight = 0;
                    qp.Criteria.Tolerance.HeightTolerance = 0;
                }
                if (rule.HasTime)
                {
                    // The dwell values are truncated to uint, and the maximum is sent only when
                    // its fields are shown.
                    qp.Criteria.DwellTime = (uint)tb_DwellTime.Value;
                    if (ShowMaxDwellTime)
                    {
                        qp.maxSearchDwellTime = (uint)tb_MaxDwellTime.Value;
                    }
                }
                if (rule.HasNumOfPeople)
                {
                    qp.Occupancy = (uint)tb_NumOfPeople.Value;
                }
                if (rule.HasDensity)
                {
                    qp.Crowding = (uint)tb_PeoplePercent.Value;
                }

                List<RgbColorArea> rggbArea = new List<RgbColorArea>();
                BrushConverter colorConverter = new BrushConverter();

                if (IsRegularQuery == true)
                {
                    // The condition reduces to "first color is not none", and the second color is
                    // added only when it is not none either. Index 0 of each combo is never sent.
                    if (cmb_Color1.SelectedIndex != 0 && cmb_Color2.SelectedIndex != 0 || cmb_Color1.SelectedIndex != 0 && cmb_Color2.SelectedIndex == 0)
                    {
                        RgbColorArea rgb1 = new RgbColorArea();
                        rgb1.Color = new RgbColor();
                        rgb1.Color.Preset = ((WPFBrush)cmb_Color1.SelectedItem).Preset;
                        rggbArea.Add(rgb1);
                        if (cmb_Color2.SelectedIndex != 0)
                        {
                            RgbColorArea rgb2 = new RgbColorArea();
                            rgb2.Color = new RgbColor();
                            rgb2.Color.Preset = ((WPFBrush)cmb_Color2.SelectedItem).Preset;
                            rggbArea.Add(rgb2);
                        }
                    }
                }
                else if (SimilarObjectsColorList_ != null && SimilarObjectsColorList_.Count > 0)
                {
                    RgbColorArea rgb1 = new RgbColorArea();
                    rgb1.Color = new RgbColor();
                    rgb1.Color.Preset = ((WPFBrush)cmb_Color1.SelectedItem).Preset;
                    rggbArea.Add(rgb1);
                    if (SimilarObjectsColorList_.Count > 1)
                    {
                        RgbColorArea rgb2 = new RgbColorArea();
                        rgb2.Color = new RgbColor();
                        rgb2.Color.Preset = ((WPFBrush)cmb_Color2.SelectedItem).Preset;
                        rggbArea.Add(rgb2);
                    }
                }

                // The same color list becomes either required colors on the characteristics or
                // excluded colors on the criteria, depending on the include radio button.
                if (rggbArea.Count > 0)
                {
                    if (rb_IncludeColors.IsChecked == true)
                    {
                        mc.Colors = rggbArea.ToArray();
                    }
                    else
                    {
                        qp.Criteria.ExcludeColors = rggbArea.ToArray();
                    }
                }
                if (IsRegularQuery == true)
                {
                    qp.Criteria.Characteristics = mc;
                }
                else
                {
                    // This may be null when the similar settings brought no object parameters.
                    qp.Criteria.Characteristics = ObjectCharacteristics;
                }

                #endregion
                
                #region Calculate start/end time parameters

                // A relative window ends now and starts the chosen amount of time earlier, as
                // computed by GetStartTime.
                if (cb_PastPeriod.IsChecked == false)
                {
                    qp.EndDate = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Local);
                    qp.StartDate = GetStartTime(qp.EndDate);
                }
                else
                {
                    // The date comes from the date picker and the time of day from the time
                    // picker. Seconds and milliseconds are then dropped, so a start of
                    // 08:15:42.250 becomes 08:15:00.000.
                    DateTime sTime = DateTime.SpecifyKind(SelectedStartDate, DateTimeKind.Local).Date + SelectedStartTime.TimeOfDay;
                    DateTime eTime = DateTime.SpecifyKind(SelectedEndDate, DateTimeKind.Local).Date + SelectedEndTime.TimeOfDay;

                    //Need this in order to avoid double entries
                    sTime = sTime.AddSeconds(-sTime.Second);
                    sTime = sTime.AddMilliseconds(-sTime.Millisecond);

                    // The end is cut the same way, so 17:59:59.900 becomes 17:59:00.000 and the
                    // last partial minute is not searched.
                    eTime = eTime.AddSeconds(-eTime.Second);
                    eTime = eTime.AddMilliseconds(-eTime.Millisecond);

                    qp.StartDate = DateTime.SpecifyKind(sTime, DateTimeKind.Local);
                    qp.EndDate = DateTime.SpecifyKind(eTime, DateTimeKind.Local);

                    // Recurring time sends a daily window as UTC hour, minute and second taken
                    // from the start and end, next to the full date range. The seconds are always
                    // 0 after the cut above.
                    if (cb_ReccuringTime.IsChecked == true)
                    {
                        qp.StartTime = new TimeOfDay();
                        qp.StartTime.Hour = qp.StartDate.ToUniversalTime().Hour;
                        qp.StartTime.Minute = qp.StartDate.ToUniversalTime().Minute;
                        qp.StartTime.Second = qp.StartDate.ToUniversalTime().Second;
                        qp.EndTime = new TimeOfDay();
                        qp.EndTime.Hour = qp.EndDate.ToUniversalTime().Hour;
                        qp.EndTime.Minute = qp.EndDate.ToUniversalTime().Minute;
                        qp.EndTime.Second = qp.EndDate.ToUniversalTime().Second;
                    }
                }

                // Logged before the UTC conversion, so the log shows local times.
                s_log.Debug("Query start time: " + qp.StartDate);
                s_log.Debug("Query end time: " + qp.EndDate);
                

                // Convert times to UTC
                qp.StartDate = qp.StartDate.ToUniversalTime();
                qp.EndDate = qp.EndDate.ToUniversalTime();


                // The tolerances the form does not set come from the default criteria of the
                // chosen class size and preset.
                qp.Criteria.Tolerance.ClassificationAccuracy = criteria.Tolerance.ClassificationAccuracy;
                qp.Criteria.Tolerance.ColorsMinAreaCover = criteria.Tolerance.ColorsMinAreaCover;
                qp.Criteria.Tolerance.ColorsTolerance = criteria.Tolerance.ColorsTolerance;
                qp.Criteria.Tolerance.Preset = criteria.Tolerance.Preset;
                qp.Criteria.Tolerance.SpeedTolerance = criteria.Tolerance.SpeedTolerance;
                qp.Criteria.SimilarityTolerance = criteria.SimilarityTolerance;

                #endregion

                #region Set additional params
                bool isStatQuery = this.ResultsDisplayMode == ResultsDisplayMode.StatisticsView;
                qp.ResultIncludeDebug = ShowDebugInfo;

                // A vehicle-count rule in the statistics view always suppresses classification.
                // Every other case copies the default.
                if (rule.RuleType == RuleType.VehicleCountSource && isStatQuery != false)
                {
                    qp.Criteria.SuppressClassification = true;
                }
                else
                {
                    qp.Criteria.SuppressClassification = criteria.SuppressClassification;
                }

                if (isStatQuery == false)
                {
                    qp.MaxEvents = SearchResultsLimit;
                }
                #endregion

                #region Query2 Parameters
                if (IsRegularQuery == false)
                {
                    SimilarObjectQuery_ = new Query2();

                    // The preset enum is zero-based, so a slider value of 3 becomes value 2.
                    // Class, size and speed come from the reference object's characteristics when
                    // present, and otherwise from those built from the form.
                    SimilarObjectQuery_.Tolerance = (QueryTolerancePreset)(preset - 1);
                    SimilarObjectQuery_.QueryType = qp.Criteria.QueryType;

                    SimilarObjectQuery_.StartDate = qp.StartDate;
                    SimilarObjectQuery_.StartTime = qp.StartTime;
                    SimilarObjectQuery_.EndDate = qp.EndDate;
                    SimilarObjectQuery_.EndTime = qp.EndTime;
                    SimilarObjectQuery_.Sensors = qp.Sensors;
                    SimilarObjectQuery_.ObjectClass = (ObjectCharacteristics ?? mc).Classification;
                    SimilarObjectQuery_.ObjectClassSize = (ObjectCharacteristics ?? mc).ClassificationSize;
                    SimilarObjectQuery_.DwellTime = qp.Criteria.DwellTime;
                    SimilarObjectQuery_.maxSearchDwellTime = qp.maxSearchDwellTime;
                    SimilarObjectQuery_.SuppressClassification = qp.Criteria.SuppressClassification;
                    SimilarObjectQuery_.Speed = (ObjectCharacteristics ?? mc).Speed;
                    SimilarObjectQuery_.Occupancy = qp.Occupancy;
                    SimilarObjectQuery_.Crowding = qp.Crowding;
                    SimilarObjectQuery_.ResultIncludeDebug = qp.ResultIncludeDebug;
                    SimilarObjectQuery_.ResultMaxEvents = qp.MaxEvents;

                    // The reference object is the first result object, and its timestamp is Value
                    // plus the separate MilliSeconds field. For example, 10:00:05 with 250 becomes
                    // 10:00:05.250.
                    if(SimilarObjectControl.Metadata.QueryResultObjects != null && SimilarObjectControl.Metadata.QueryResultObjects.Count > 0)
                    {
                        SimilarObjectQuery_.SimilarObjectId = SimilarObjectControl.Metadata.QueryResultObjects[0].ObjectId;
                        SimilarObjectQuery_.SimilarTimestamp = SimilarObjectControl.Metadata.QueryResultObjects[0].ObjectInstanceOnEvent.Timestamp.Value.AddMilliseconds(SimilarObjectControl.Metadata.QueryResultObjects[0].ObjectInstanceOnEvent.Timestamp.MilliSeconds);
                    }
                    SimilarObjectQuery_.SimilarObjectSensorId = new SensorId();
                    SimilarObjectQuery_.SimilarObjectSensorId.Id = SimilarObjectControl.Metadata.Sensor.Id;
                    SimilarObjectQuery_.SimilarObjectSensorId.Type = GATEWAYSENSORTYPES.SENSOR_TYPE_VI;
                    if (rggbArea.Count > 0)
                    {
                        if (rb_IncludeColors.IsChecked == true)
                        {
                            SimilarObjectQuery_.IncludeColors = rggbArea.ToArray();
                        }
                        else
                        {
                            SimilarObjectQuery_.ExcludeColors = rggbArea.ToArray();
                        }
                    }
                }
                else
                {
                    // Cleared in regular mode, so a similar query from an earlier build is never
                    // sent.
                    SimilarObjectQuery_ = null;
                }
                #endregion

                return qp;
            }
            catch (Exception e)
            {
                s_log.Error("Create metadata query error:", e);
                return null;
            }
        }

        private static QueryType GetQueryTypeByRuleType(Query qp, RuleType ruleType)
        {
            // Rule types not listed here, including CrowdRule and the debug-only count rules, fall
            // through to LIVE_VIDEO.
            switch (ruleType)
            {
                case RuleType.NewObjectVehicle:
                case RuleType.NewObject:
                    return QueryType.NEW_OBJECT;
                case RuleType.VehicleCountSource:
                case RuleType.VehicleLineCrossingSource:
                    return QueryType.LINE_CROSSING;
                case RuleType.LoiteringSource:
                    return QueryType.LOITERING;
                case RuleType.BiDirectionalCrowdingReportSource:
                    return QueryType.CROWD_MOVEMENT;
                case RuleType.FastVehicleSource:
                    return QueryType.FAST_VEHICLE;
                case RuleType.CrowdEstimationSource:
                    return QueryType.CROWD_ESTIMATION;
                case RuleType.UnknownObjectSource:
                    return QueryType.UNKNOWN;
                case RuleType.CrowdRule:
                default:
                    return QueryType.LIVE_VIDEO;
            }
        }

        private void CalculateStartEndTime(Query qp)
        {
            // A result of -1 leaves the range alone, as do ranges of up to 28 days. From 29 to 90
            // days the range is widened to whole weeks, and above 90 days to whole months.
            int totalDays = DateTimeUtils.GetDaysByTimeInterval(qp.StartDate, qp.EndDate);
            if (totalDays == -1)
            {
                return;
            }
            else if (totalDays > 28 && totalDays <= 90)
            {
                CalculateWeeks(qp);
                return;
            }
            else if (totalDays > 90)
            {
                CalculateMonths(qp);
            }            
        }

        private void CalculateWeeks(Query qp)
        {
            // With a Sunday start, a Wednesday start date moves back 3 days and a Friday end moves
            // forward 2 days, each to a Sunday. With a Monday start, (day + 6) % 7 counts days
            // since Monday: a Wednesday start moves back 2, and a Friday end moves forward 3.
            switch (StartOfWeek)
            {
                case DayOfWeek.Sunday:
                    qp.StartDate = qp.StartDate.AddDays(-(int)qp.StartDate.DayOfWeek);
                    qp.EndDate = qp.EndDate.AddDays((7 - (int)qp.EndDate.DayOfWeek));
                    break;
                case DayOfWeek.Monday:
                    qp.StartDate = qp.StartDate.AddDays(-(((int)qp.StartDate.DayOfWeek + 6) % 7));
                    qp.EndDate = qp.EndDate.AddDays(7 - ((int)qp.EndDate.DayOfWeek + 6) % 7);
                    break;
            }


            // The widened end is capped at the next local midnight. If the week alignment pushed
            // the range past 90 days, month alignment is applied as well.
            if (qp.EndDate > DateTime.Now)
            {
                //For to avoid number of days between dates equal to 29
                qp.EndDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                qp.EndDate = qp.EndDate.AddDays(1);
            }

            int totalDays = DateTimeUtils.GetDaysByTimeInterval(qp.StartDate, qp.EndDate);
            if (totalDays > 90)
            {
                CalculateMonths(qp);
            }

        }

        private void CalculateMonths(Query qp)
        {
            // The start goes to midnight on the first day of its month. The end goes to the first
            // day of the following month, keeping its time of day. For example, day 20 of a 30-day
            // month moves forward 11 days.
            qp.StartDate = new DateTime(qp.StartDate.Year, qp.StartDate.Month, 1);
            qp.EndDate = qp.EndDate.AddDays((DateTime.DaysInMonth(qp.EndDate.Year, qp.EndDate.Month) - qp.EndDate.Day) + 1);

            // For to avoid number of days between dates equal to 29.
            if (qp.EndDate > DateTime.Now)
            {
                qp.EndDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                qp.EndDate = qp.EndDate.AddDays(1);
            }
        }

        /// <summary>
        /// We need to prepare entries for given time interval
        /// </summary>
        /// <returns>value in seconds that is base for number of time entries</returns>
        private uint PrepareDatesForStatQuery(Query qp)
        {
            // Buckets are chosen and aligned in local time and converted back to UTC at the end.
            // The rules below check the same day, the same hour, and the next day across midnight.
            qp.StartDate = qp.StartDate.ToLocalTime();
            qp.EndDate = qp.EndDate.ToLocalTime();
            uint timeIncrement = 86400; // 1 day 

            // On one day, 08:00–11:30 uses hours because the hours differ by more than 1.
            // 08:10–08:50 uses 10 minutes. 08:40–09:20 uses 10 minutes because the end minute is
            // not past the start minute, while 08:20–09:40 uses hours.
            if(qp.EndDate.Year == qp.StartDate.Year && 
                qp.EndDate.DayOfYear == qp.StartDate.DayOfYear && 
                qp.EndDate.Hour - qp.StartDate.Hour > 1)
            {
                timeIncrement = 3600; // 1 hour
            }

            else if (qp.EndDate.Year == qp.StartDate.Year &&
                qp.EndDate.DayOfYear == qp.StartDate.DayOfYear &&
                qp.EndDate.Hour == qp.StartDate.Hour)
            {
                timeIncrement = 600; // 10 minutes
            }


            else if (qp.EndDate.Year == qp.StartDate.Year && 
                qp.EndDate.DayOfYear == qp.StartDate.DayOfYear && 
                qp.StartDate.Minute - qp.EndDate.Minute >= 0)
            {
                timeIncrement = 600; // 10 minutes
            }

            else if (qp.EndDate.Year == qp.StartDate.Year && 
                qp.EndDate.DayOfYear == qp.StartDate.DayOfYear)
            {
                timeIncrement = 3600; // 1 hour
            }

            else if (qp.EndDate.Year == qp.StartDate.Year &&
                    qp.EndDate.DayOfYear - qp.StartDate.DayOfYear == 1 &&
                    qp.EndDate.Hour <= qp.StartDate.Hour && qp.StartDate.Hour - qp.EndDate.Hour == 23 && qp.StartDate.Minute - qp.EndDate.Minute >= 0 //23:23 - 24:15
                    )
            {
                timeIncrement = 600; // 10 minutes
            }

            else if (qp.EndDate.Year == qp.StartDate.Year &&
                qp.EndDate.DayOfYear - qp.StartDate.DayOfYear == 1 &&
                qp.EndDate.Hour <= qp.StartDate.Hour
                )
            {
                timeIncrement = 3600; // 1 hour
            }

            // Daily buckets start at midnight of the first day and end at the following midnight,
            // unless the end is already exactly midnight. A 17:05 end becomes 00:00 of the next
            // day.
            if (timeIncrement > 3600)////1 day
            {
                DateTime endTime;
                if (qp.EndDate.Hour != 0 || qp.EndDate.Minute != 0 || qp.EndDate.Second != 0)
                {
                    endTime = qp.EndDate.AddDays(1);
                }
                else
                {
                    endTime = qp.EndDate;
                }
                qp.StartDate = new DateTime(qp.StartDate.Year, qp.StartDate.Month, qp.StartDate.Day, 0, 0, 0);
                qp.EndDate = new DateTime(endTime.Year, endTime.Month, endTime.Day, 0, 0, 0);
            }
            else if (timeIncrement == 3600)//1 hour
            {
                // Hourly buckets drop the start's minutes, so 09:40 becomes 09:00, and round the
                // end up to the next full hour, so 09:40 becomes 10:00.
                DateTime endTime;
                if (qp.EndDate.Minute != 0 || qp.EndDate.Second != 0)
                {
                    endTime = qp.EndDate.AddHours(1);
                }
                else
                {
                    endTime = qp.EndDate;
                }
                qp.StartDate = new DateTime(qp.StartDate.Year, qp.StartDate.Month, qp.StartDate.Day, qp.StartDate.Hour, 0, 0);
                qp.EndDate = new DateTime(endTime.Year, endTime.Month, endTime.Day, endTime.Hour, 0, 0);
            }
            else //10 minutes
            {
                // For 10-minute buckets, a start of 10:07 becomes 10:00. An end past a ten-minute
                // mark moves up one step, so 10:43 becomes 10:50. A step that reaches 60 rolls
                // into the next hour, so 10:55:30 becomes 11:00, and 23:55 into the next day.
                int endHours = qp.EndDate.Hour;
                int stUnit = qp.StartDate.Minute - qp.StartDate.Minute % 10;
                int endUnit = qp.EndDate.Minute - qp.EndDate.Minute % 10;

                if (qp.EndDate.Minute % 10 != 0 || qp.EndDate.Second != 0)
                {
                    endUnit += 10;
                }
                if (endUnit == 60)
                {
                    endUnit = 0;
                    endHours++;
                }

                qp.StartDate = new DateTime(qp.StartDate.Year, qp.StartDate.Month, qp.StartDate.Day, qp.StartDate.Hour, stUnit, 0);
                qp.EndDate = new DateTime(qp.EndDate.Year, qp.EndDate.Month, qp.EndDate.Day, 0, 0, 0).AddHours(endHours).AddMinutes(endUnit);
            }

            // Ranges longer than 28 days are widened to weeks or months after the bucket
            // alignment, while still in local time.
            CalculateStartEndTime(qp); // for weeks and months            
            qp.StartDate = qp.StartDate.ToUniversalTime();
            qp.EndDate = qp.EndDate.ToUniversalTime();

            return timeIncrement;
        }

        /// <summary>
        /// Called when searching, after sensors configuration check. Opens sensor selection window if no sensors are selected.
        /// </summary>
        private bool CheckSelectedSensors()
        {
            // True when at least one sensor counts as selected, which means every sensor when
            // rb_All is checked. With none, the user may open the selection dialog; refusing
            // returns false.
            bool onlyOneSensorChecked = GetSelectedSensors() > 0;
            if (!onlyOneSensorChecked)
            {
                UserMessage uMsg1 = new UserMessage(ImageType.ALERT, Properties.Resources.CAPTION_SEARCH_COUNT, Properties.Resources.MSG_LINE_SINGLE_SENSOR);
                if ((bool)uMsg1.ShowDialog())
                {
                    OpenSensorSelectionDialog();
                    onlyOneSensorChecked = CheckDetectionLine();
                }
            }
            else
            {
                onlyOneSensorChecked = CheckDetectionLine();
            }

            return onlyOneSensorChecked;
        }

        /// <summary>
        /// Returns number of selected sensors
        /// </summary>
        private int GetSelectedSensors()
        {
            // With rb_All checked this returns the total number of sensors, no matter which
            // sensors are checked.
            int selSensors = 0;

            List<VideoSensor> allSensors = new List<VideoSensor>();
            SiteList.ForEach(site =>
            {
                allSensors.AddRange(site.Sensors);
            }
            );
            IEnumerable<uint> selSensorIds;
            if (rb_All.IsChecked == true)
            {
                return allSensors.Count;
            }
            else
            {
                selSensorIds = allSensors.Where(s => s.IsChecked == true).Select(s => s.Id);
            }

            if (selSensorIds != null)
            {
                selSensors = selSensorIds.Count();
            }

            return selSensors;
        }

        private void SaveCrossLineSettings(VideoSensor sensor)
        {
            // Created lazily, and the sensor's entry is replaced, so each sensor id holds only its
            // latest flag.
            if (LineCrossingAny_ == null)
            {
                LineCrossingAny_ = new Dictionary<uint, bool>();
            }
            if (LineCrossingAny_.ContainsKey(sensor.Id))
            {
                LineCrossingAny_.Remove(sensor.Id);
            }
            LineCrossingAny_.Add(sensor.Id, sensor.LinesCrossingAny);
        }

        #region Crosslines

        /// <summary>
        /// Checks if Detection Line is drawn. If not, message is shown and drawing manager is invoked.
        /// </summary>
        private bool CheckDetectionLine()
        {
            // Returns false with a message when nothing is selected. Only sensors that have a
            // reference image and no lines are sent to drawing, limited to checked sensors unless
            // all sensors count. Sensors without a reference image are never asked to draw.
            int selSensors = GetSelectedSensors();
            if (selSensors == 0)
            {
                UserMessage uMsg = new UserMessage(ImageType.INFO, Properties.Resources.CAPTION_SEARCH_COUNT, Properties.Resources.MSG_LINE_MUST_BE_DRAWN);
                uMsg.ShowDialog();
                return false;
            }

            List<VideoSensor> allSensors = new List<VideoSensor>();
            SiteList.ForEach(site =>
            {
                allSensors.AddRange(site.Sensors);
            }
            );
            IEnumerable<VideoSensor> selSensors2;
            if (selSensors != allSensors.Count)
            {
                selSensors2 = allSensors.Where(s => s.IsChecked == true && s.HasRefImage == true && (s.CrossLines == null || s.CrossLines.Count() == 0));
            }
            else
            {
                selSensors2 = allSensors.Where(s => s.HasRefImage == true && (s.CrossLines == null || s.CrossLines.Count() == 0));
            }

            bool needDrawing = selSensors2 != null && selSensors2.Count() > 0;
            if (!needDrawing)
            {
                return true;
            }

            // A single sensor gets its own drawing window. If it still has no line after the
            // window closes, the query is refused. Otherwise its areas and crossing flag are
            // recorded.
            if (selSensors2.Count() == 1)
            {
                try
                {
                    VideoSensor sensor = selSensors2.ElementAt(0);
                    DrawDetectionAreaWindow drawWin = new DrawDetectionAreaWindow(sensor, false);
                    drawWin.ShowDialog();
                    if (sensor.CrossLines == null || sensor.CrossLines.Count() == 0)
                    {
                        UserMessage uMsg = new UserMessage(ImageType.INFO, Properties.Resources.CAPTION_SEARCH_COUNT, Properties.Resources.MSG_LINE_MUST_BE_DRAWN);
                        uMsg.ShowDialog();
                        return false;
                    }
                    AddPolygon(sensor);
                    SaveCrossLineSettings(sensor);
                }
                catch (Exception e)
                {
                    s_log.Error("Display window for drawing detection area error:", e);
                    return false;
                }

                return true;
            }

            try
            {
                // Several sensors share one drawing manager. This returns true even if some of
                // them stay without lines, and CreateMetaDataQuery later keeps only sensors that
                // have lines.
                VideoSensor[] arrayOfSensors = selSensors2.ToArray();
                DrawDetectionAreaManager manager = new DrawDetectionAreaManager(arrayOfSensors, false);
                manager.ShowDialog();

                foreach (VideoSensor sensor in arrayOfSensors)
                {
                    AddPolygon(sensor);
                }

                return true;
            }
            catch (Exception e)
            {
                s_log.Error("Display window for drawing detection area error:", e);
                return false;
            }
        }

        private void AddPolygon(VideoSensor sensor)
        {
            // Records a copy of the sensor's areas under its id, replacing any older entry. A
            // sensor with no areas leaves the map, and any old entry for it, unchanged.
            if (sensor.DetectionAreas != null)
            {
                if (DetectionAreas_ == null)
                {
                    DetectionAreas_ = new Dictionary<uint, DetectionArea[]>();
                }

                if (DetectionAreas_.ContainsKey(sensor.Id))
                {
                    DetectionAreas_.Remove(sensor.Id);
                }
                if (sensor.DetectionAreas != null)
                {
                    DetectionAreas_.Add(sensor.Id, sensor.DetectionAreas.ToArray());
                }
                else
                {
                    DetectionAreas_.Add(sensor.Id, null);
                }
            }
        }

        #endregion Crosslines

        private void hyper_Select_Click(object sender, RoutedEventArgs e)
        {
            rb_Select.IsChecked = true;
        }

        public void SelectSensors()
        {
            // Switches to selected-sensor mode first, so the dialog's result is read as a
            // selection.
            rb_Select.IsChecked = true;
            OpenSensorSelectionDialog();
        }

        private void rb_Select_Click(object sender, RoutedEventArgs e)
        {
            // The hyperlink's own cursor is saved and restored around the modal dialog.
            Cursor saved = hyperSelect.Cursor;
            hyperSelect.Cursor = Cursors.Wait;
            OpenSensorSelectionDialog();
            hyperSelect.Cursor = saved;
        }

        public void OpenSensorSelectionDialog()
        {
            try
            {
                // Reloads sites and sensors from the service, keeping checks, polygons and lines,
                // before the dialog shows them. The dialog works on the shared area and line maps
                // for the current rule type.
                using (var _ = new WPFUtils.OverrideCursor(Cursors.Wait))
                {
                    LoadSystemSettings(null);//Reload metadata agent flags from WS. Something may have been changed while running αVIS
                }
                SlideRangeVisibility = Visibility.Collapsed;
                Cursor = Cursors.Arrow;

                Rule rule = (Rule)cmb_ObjectBehavior.SelectedItem;
                List<VideoSensor> allSensors = new List<VideoSensor>();
                SiteList.ForEach(site =>
                {
                    allSensors.AddRange(site.Sensors);
                }
                );

                TelreTo.Maps = Maps;

                VideoSensorThumbs window = new VideoSensorThumbs(SiteList_, DetectionAreas_, LineCrossingAny_, rule.RuleType, TelreTo, SensorThumbsViewMode);
                window.ShowDialog();

                // If the user leaves nothing checked, the panel falls back to all sensors.
                List<VideoSensor> selSensors = allSensors;
                if (rb_Select.IsChecked == true)
                {
                    selSensors = allSensors.Where(s => s.IsChecked == true).ToList();
                    if (selSensors == null || selSensors.Count() == 0)
                    {
                        rb_All.IsChecked = true;
                    }
                }

                // When every selected sensor is file-based, the explicit period is set to cover
                // all their scenes. For example, scenes from 10:00 lasting 1800 s and from 10:15
                // lasting 3600 s give 10:00–11:15.
                if (!ShowTimeRangeControl)
                {
                    var loadedSensors = selSensors.Where(s => s.SourceStreamInfo.StartsWith(@"file:///")).ToList();
                    if (loadedSensors.Count == selSensors.Count && selSensors.Count > 0)
                    {
                        Expander_Params.IsExpanded = true;
                        cb_PastPeriod.IsChecked = true;

                        DateTime min = DateTime.MaxValue;
                        DateTime max = DateTime.MinValue;
                        foreach (var sensor in loadedSensors)
                        {
                            if (SceneDictionary.ContainsKey(sensor.Id))
                            {
                                DateTime startTime = SceneDictionary[sensor.Id].Start;
                                DateTime endTime = SceneDictionary[sensor.Id].Start.AddSeconds(SceneDictionary[sensor.Id].Duration);

                                if (min > startTime)
                                {
                                    min = startTime;
                                }

                                if (max < endTime)
                                {
                                    max = endTime;
                                }
                            }
                        }

                        if (max != DateTime.MinValue && min != DateTime.MaxValue)
                        {
                            SelectedStartDate = min;
                            SelectedStartTime = min;
                            SelectedEndDate = max;
                            SelectedEndTime = max;
                        }
                    }
                }
                // The dialog's maps replace the panel's maps. The host is told the query changed
                // only if the selection or a polygon changed.
                DetectionAreas_ = window.DetectionAreas_;
                LineCrossingAny_ = window.LineCrossingAny_;
                if (window.SensorSelectionChanged == true || window.SensorPolygonChanged == true)
                {
                    NotifyQueryModified(false);
                }
                if (SensorThumbsViewModeChanged != null)
                {
                    SensorThumbsViewModeChanged(this, new SensorThumbsViewModeEventArgs(window.SensorThumbsViewMode));
                }
            }
            catch (Exception e)
            {
                s_log.Error("Display selecting sensors window  Error:", e);
            }
        }

        /// <summary>
        /// Loads sensor settings from WS
        /// </summary>
        private void LoadSystemSettings(ResourcesUsageReport report)
        {
            // Snapshots the current sites and sensors, reloads them without defaults or palette,
            // and copies checks, polygons and lines across by Id. Sites or sensors that
            // disappeared are dropped, and new ones start unchecked. License flags are recomputed
            // only when a report is given.
            List<VideoSensor> allSensors = new List<VideoSensor>();
            SiteList.ForEach(site =>
            {
                allSensors.AddRange(site.Sensors);
            }
            );
            VideoSensor[] sensors = new VideoSensor[allSensors.Count];
            Site[] sites = new Site[SiteList_.Count];
            allSensors.CopyTo(sensors, 0);
            sites = SiteList_.ToArray();

            //Clear sites and sensors and load them again
            ClearSystemSettings();
            GetSystemSettings(false);
            allSensors.Clear();
            SiteList.ForEach(site =>
            {
                allSensors.AddRange(site.Sensors);
            }
            );

            foreach (Site newSite in SiteList_)
            {
                foreach (Site oldSite in sites)
                {
                    if (newSite.Id == oldSite.Id)
                    {
                        newSite.IsChecked = oldSite.IsChecked;
                        newSite.IsSelected = oldSite.IsSelected;
                    }
                }
            }

            foreach (VideoSensor newSensor in allSensors)
            {
                foreach (VideoSensor oldSensor in sensors)
                {
                    if (newSensor.Id == oldSensor.Id)
                    {
                        newSensor.IsChecked = oldSensor.IsChecked;
                        newSensor.IsSelected = oldSensor.IsSelected;
                        newSensor.Polygon = oldSensor.Polygon;
                        newSensor.CrossLines = oldSensor.CrossLines;
                        if (report != null)
                        {
                            newSensor.HasBILicense = WPFUtils.Licensing.LicenseInfo.GetLicenseForSensor(report, WPFUtils.Licensing.LicenseInfo.SAVVBI, newSensor.Id);
                            newSensor.HasLicense = WPFUtils.Licensing.LicenseInfo.GetLicenseForSensor(report, WPFUtils.Licensing.LicenseInfo.SAVVSQ, newSensor.Id) ||
                                                   WPFUtils.Licensing.LicenseInfo.GetLicenseForSensor(report, WPFUtils.Licensing.LicenseInfo.SAVCOR, newSensor.Id);
                        }
                    }
                }
            }

            // Agent details are assigned again after the restore loop.
            AssignAgentsToSensors();
        }

        public void LoadSearchManagerData()
        {
            // Performs the full initial load, including rule defaults and color palette. Any
            // failure shows a connection error with address and port, logs it and raises
            // TerminateApplication. The query-modified event is raised in both cases.
            this.Cursor = Cursors.Wait;
            try
            {
                GetSystemSettings(true);
                this.Cursor = Cursors.Arrow;
            }
            catch (Exception e)
            {
                this.Cursor = Cursors.Arrow;

                string errorMsg = string.Format(Properties.Resources.MSG_CONNECTION_ERROR, ViServerAddress, WebServicePort);
                UserMessage userMessage = new UserMessage(ImageType.ERROR, Properties.Resources.MSG_CONNECTION_CAPTION, errorMsg);
                userMessage.ShowDialog();
                
                s_log.Error(errorMsg);
                s_log.Error(e.Message);

                if (TerminateApplication != null)
                {
                    TerminateApplication(this, new EventArgs());
                }
            }
            NotifyQueryModified(false);
        }

        private void GetSystemSettings(bool initialState)
        {
            // The order matters. Scenes and sites load before sensors, which look up both. Agents
            // come after sensors, since their details are written onto them. Maps come last, since
            // they use AllSensors. The palette is appended to BrushListColor2, so it loads only on
            // the initial call.
            if (initialState)
            {
                GetQueryDefaultsFromWS();
                GetColorPaletteFromWS();
            }
            GetTelreToFromWS();
            GetSitesFromWS();
            GetOfflineScenesFromWS();
            GetSensorsFromWS();
            GetAgentsFromWS();
            if (EnableMapsView)
            {
                GetMapsFromWS();
            }
        }

        private void ClearSystemSettings()
        {
            // Only sites and agents are emptied here. Scenes and AllSensors are replaced as a
            // whole during the reload.
            SiteList_.Clear();
            AgentList_.Clear();
        }

        private void GetColorPaletteFromWS()
        {
            s_log.Debug("Requesting Color Palette from WS.");
            RgbColor[] colorPalette = this.ViGatewayWrapper.WSViGateway.MetaDataQueryGetColorPalette();
            s_log.Debug("Received " + colorPalette.Length + " colors from WS. Initializing GUI palette...");
            // BrushListColor2 receives the same brush objects as BrushListColor1, which
            // cmb_Color1_SelectionChanged relies on when it finds and removes brushes.
            BrushListColor1.Init(colorPalette);
            foreach (WPFBrush brushItem in BrushListColor1)
            {
                BrushListColor2.Add(brushItem);
            }

            cmb_Color1.SelectedIndex = 0;
        }

        private void GetQueryDefaultsFromWS()
        {
            s_log.Debug("Requesting Query defaults from WS.");
            // InitRules builds the rules with the current UnitOfMeasurement, which is why
            // LoadUnitsSettings calls this again.
            QueryDefaultCriteriaQueryType[] defaults = ViGatewayWrapper.WSViGateway.MetaDataQueryGetAllDefaultCriteria();
            InitRules(defaults);
        }

        /// <summary>
        /// Loads offline scenes from WS
        /// </summary>
        private void GetOfflineScenesFromWS()
        {
            s_log.Debug("Requesting all offline scenes from WS.");

            // ToDictionary throws if two scenes share a sensor id. An empty or null reply leaves
            // an empty dictionary, so later lookups never meet null.
            var scenes = ViGatewayWrapper.WSViGateway.SceneGetAll();

            if (scenes != null && scenes.Length > 0)
            {
                SceneDictionary = scenes.ToDictionary(s => s.SensorId.Id, s => s);
            }
            else
            {
                SceneDictionary = new Dictionary<uint, Scene>();
            }
        }

        private void GetSensorsFromWS()
        {
            s_log.Debug("Requesting all video sensors from WS.");
            
            WSManager.ViGateway.VideoSensor[] videoSensors;
            // Only the pair driven by SearchOnGarsaRenDisabledSensors varies: null with false when
            // disabled sensors are wanted, and true with true otherwise.
            videoSensors = ViGatewayWrapper.WSViGateway.VideoSensorGetFiltered(null, false, null, false, null, false, null, false, null, false,
                SearchOnGarsaRenDisabledSensors ? new bool?() : true, !SearchOnGarsaRenDisabledSensors,
                false, false, false, false, null, false, null, false);
            
            // With no sensors returned, the sites keep the empty collections from GetSitesFromWS,
            // empty sites are not removed and AllSensors keeps its previous contents.
            if (videoSensors == null || videoSensors.Length == 0)
            {
                return;
            }
            s_log.Debug(string.Format("Received {0} sensors from the WS.", videoSensors.Length));
            // Slots for skipped sensors stay 0, so the reference image request can include zero
            // ids.
            uint[] ids = new uint[videoSensors.Length];
            AllSensors = new ObservableCollection<IVideoSensor>();

            uint[] sIDs = videoSensors.Select(s => s.Id).ToArray();
            s_log.Debug("Requesting HasMetadata for all sensors.");
            VideoSensorHasMetadata[] hasMetadataArray = ViGatewayWrapper.WSViGateway.VideoSensorHasMetadata(sIDs);
            for (int i = 0; i < videoSensors.Length; i++)
            {
                try
                {
                    // Sensors with EnablePtz equal to 1 are never added to the panel.
                    if (videoSensors[i].EnablePtz == 1)
                        continue; // skip PTZ-1

                    VideoSensor vs = new VideoSensor(videoSensors[i]);
                    vs.HasMetadata = hasMetadataArray.First(m => m.id == vs.Id).hasMetadata;
                    // If the sensor's site is not loaded, First throws. The exception is caught
                    // below and only that sensor is skipped.
                    vs.Site = SiteList_.Where(s => s.Id == vs.SiteId).First();
                    if ((SceneDictionary != null) && (SceneDictionary.Count > 0) && SceneDictionary.Keys.Contains(vs.Id))
                        vs.IsOfflineSearch = true; //sensor with defined scene is assumed to be offline (even if the camera is still connected)

                    // A sensor is kept if it is enabled for recording or BI, if disabled sensors
                    // are allowed, or if it has an offline scene.
                    if (vs.GarsaRenEnabled || vs.BIEnabled || (SearchOnGarsaRenDisabledSensors && !vs.GarsaRenEnabled) || ((SceneDictionary != null) && SceneDictionary.Keys.Contains(vs.Id)))
                    {
                        AllSensors.Add(vs);
                        ids[i] = videoSensors[i].Id;
                    }
                }
                catch (Exception e)
                {
                    s_log.Error("Exception while trying to assign sensor to a site.");
                    s_log.Error(e.ToString());
                }
            }

            // Each site receives its sensors by SiteId. Sites left empty are then removed, and
            // reference images are requested asynchronously.
            foreach (Site site in SiteList_)
            {
                site.Sensors = new ObservableCollection<VideoSensor>(AllSensors.Where(s => ((VideoSensor)s).SiteId == site.Id).Select(s => (VideoSensor)s));
            }
            DeleteEmptySites();

            GetRefImagesFromWS(ids);
        }

        /// <summary>
        /// Gets maps from WS
        /// </summary>
        public void GetMapsFromWS()
        {
            s_log.Debug("Requesting all maps from WS.");

            // With no maps the collection is cleared and MapsLoaded receives null. Otherwise only
            // maps that contain sensors are kept and handed on as a list copy.
            var maps = ViGatewayWrapper.WSViGateway.GeoMapGet(null, null);

            if (maps == null || maps.Length == 0)
            {
                s_log.Info("There are no maps in system.");

                if (Maps != null) { Maps.Clear(); }
                if (MapsLoaded != null) { MapsLoaded(new MapsEventArgs(null)); }

                return;
            }
            if (maps.Length == 1)
            {
                s_log.Info("There is 1 map in system.");
            }
            else
            {
                s_log.Info("There are " + maps.Length + " maps in system.");
            }

            ObservableCollection<Map> mapsCollection = MapUtils.LoadMaps(maps, AllSensors);
            if (Maps != null)
            {
                Maps.Clear();
            }
            foreach (Map map in mapsCollection)
            {
                //Add map with Sensors to list
                if (map.MapSensors != null && map.MapSensors.Count > 0)
                {
                    Maps.Add(map);
                }
            }
            if (MapsLoaded != null) { MapsLoaded(new MapsEventArgs(Maps.ToList())); }
        }

        private void DeleteEmptySites()
        {
            // Works on a copy, so removing sites does not change the collection being enumerated.
            Site[] siteToDelete = new Site[SiteList_.Count];
            SiteList_.CopyTo(siteToDelete, 0);

            foreach (Site site in siteToDelete)
            {
                if (site.Sensors.Count == 0)
                {
                    SiteList_.Remove(site);
                }
            }
        }

        private void GetRefImagesFromWS(uint[] ids)
        {
            s_log.Debug("Requesting all ref. images from WS.");

            // A null or empty id list returns before anything is attached or requested. The images
            // are applied later, in the completion handler.
            if (ids == null || ids.Count() == 0)
            {
                return;
            }

            this.ViGatewayWrapper.WSViGateway.VideoSensorGetReferenceImageCompleted += new VideoSensorGetReferenceImageCompletedEventHandler(WSViGateway_VideoSensorGetReferenceImageCompleted);
            this.ViGatewayWrapper.WSViGateway.VideoSensorGetReferenceImageAsync(ids, ViGatewayWrapper.NextUserState);
        }

        private void WSViGateway_VideoSensorGetReferenceImageCompleted(object sender, VideoSensorGetReferenceImageCompletedEventArgs e)
        {

            // On error it logs and leaves every sensor unchanged. An empty reply also changes
            // nothing.
            if (e.Error != null)
            {
                s_log.Error("VideoSensorGetReferenceImage error: " + e.Error.Message);
                return;
            }
           
            if (e.Result == null || e.Result.Any() == false)
            {
                return;
            }

            s_log.Debug(string.Format("Received {0} reference images from the WS.", e.Result.Count()));
            Dictionary<uint, byte[]> imagesData;
           
            try
            {
                // Applies to every sensor, requested or not. A sensor missing from this reply is
                // marked as having no reference image but keeps its earlier image bytes. Duplicate
                // sensor ids make ToDictionary throw, which is caught and logged.
                imagesData = e.Result.ToDictionary(r => r.Frame.SensorId, r => r.Frame.Data);
                List<VideoSensor> allSensors = new List<VideoSensor>();
                SiteList.ForEach(site =>
                {
                    allSensors.AddRange(site.Sensors);
                }
                );

                for (int i = 0; i < allSensors.Count; i++)
                {
                    byte[] data = null;

                    if (imagesData.ContainsKey(allSensors[i].Id))
                    {
                        data = imagesData[allSensors[i].Id];                        
                    }

                    if (data == null)
                    {
                        allSensors[i].HasRefImage = false;
                    }
                    else
                    {
                        allSensors[i].HasRefImage = true; //this flag is important for filtering out the sensor if user wants that
                    }

                    if (data != null)
                    {
                        allSensors[i].ReferenceImage = data;
                    }
                }
            }
            catch (Exception ce)
            {
                s_log.Error("Exception while retrieving reference images: ", ce);                
            }
        }

        private void GetAgentsFromWS()
        {
            s_log.Debug("Requesting all agents from WS.");
            Agent[] agents = ViGatewayWrapper.WSViGateway.AgentGetAll();
            // An empty reply leaves AgentList_ as it was, which during a reload is the empty map
            // left by ClearSystemSettings.
            if (agents.Length == 0)
            {
                return;
            }
            s_log.Debug(string.Format("Received {0} agents from the WS.", agents.Length));
            AgentList_ = agents.ToDictionary(a => a.Id, a => a);
            AssignAgentsToSensors();
        }

        private void GetTelreToFromWS()
        {
            // A failing SystemGetName call is logged and not rethrown, so it never interrupts
            // GetSystemSettings.
            s_log.Debug("Requesting TelreTo name from WS.");
            string telreToName = null;
            try
            {
                telreToName = ViGatewayWrapper.WSViGateway.SystemGetName();
            }
            catch (Exception e)
            {
                s_log.Error(" GetTelreToFromWS error: ", e);
            }
            // On a failure or a null name the previous TelreTo is kept; it starts as "Global".
            if (telreToName == null)
            {
                return;
            }
            TelreTo = new TelreTo(telreToName);

            s_log.Debug(string.Format("Received system name \"{0}\" from the WS.", telreToName));
        }

        private void GetSitesFromWS()
        {
            s_log.Debug("Requesting all sites from WS.");
            // Sites are appended without clearing, so callers that reload must clear SiteList_
            // first, as LoadSystemSettings does.
            var sites = ViGatewayWrapper.WSViGateway.SiteGetAll();
            if (sites == null || (sites != null && sites.Length == 0))
            {
                return;
            }
            //Sort sites by name
            sites = sites.OrderBy(s => s.Name).ToArray();
            for (int i = 0; i < sites.Length; i++)
            {
                Site site = new Site(sites[i]);
                site.Sensors = new ObservableCollection<VideoSensor>();
                SiteList_.Add(site);
            }
            s_log.Debug(string.Format("Received {0} sites from the WS.", sites.Length));
        }

        /// <summary>
        /// Apply parameters to search boxes after choosing new Behavior
        /// </summary>
        private void cmb_ObjectBehavior_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null while the rule list is being rebuilt. Drawn areas are cleared
            // because they belong to the previous rule, and the sensitivity goes back to preset 2.
            if (cmb_ObjectBehavior.SelectedItem == null)
            {
                return;
            }

            NotifyQueryModified(false);
            ClearAreaOfInterest();
            slider_Sensitivity.Value = 2; //Default
            // Defaults are applied before plugins are told about the rule, so they see the form
            // already filled.
            SetRuleParameters();

            Rule rule = (Rule)cmb_ObjectBehavior.SelectedItem;

            if (SetRuleParametersEvent != null)
            {
                RuleParametersEventArgs rArgs = new RuleParametersEventArgs(rule);
                SetRuleParametersEvent(this, rArgs);
            }

            if (rule.RuleType == RuleType.LoiteringSource || rule.RuleType == RuleType.BiDirectionalCrowdingReportSource)
            {
                this.Expander_Params.IsExpanded = true;
            }


            // Both colors go back to none, which also hides the second combo and the
            // include/exclude choice.
            cmb_Color1.SelectedIndex = (0);
            cmb_Color2.SelectedIndex = 0;
        }

        /// <summary>
        /// Sets parameters to textboxes by default
        /// </summary>
        private void SetRuleParameters()
        {
            // If the sub-type index has to change, its selection handler calls SetTolerance.
            // Otherwise SetTolerance is called here, so the defaults are applied exactly once
            // either way. The labels below then follow the unit system.
            Rule rule = (Rule)cmb_ObjectBehavior.SelectedItem;

            if (cmb_RuleSubType.SelectedIndex != rule.DefaultSubType)
            {
                cmb_RuleSubType.SelectedIndex = rule.DefaultSubType;
            }
            else
            {
                SetTolerance(rule);
            }

            if (rule.HasHeight)
            {
                if (UnitOfMeasurement == UnitSystemEnum.IMPERIAL)
                {
                    text_MinHeight.Text = Properties.Resources.MIN_HEIGHT_FEET;
                    text_MaxHeight.Text = Properties.Resources.MAX_HEIGHT_FEET;
                }
                else
                {
                    text_MinHeight.Text = Properties.Resources.MIN_HEIGHT_METER;
                    text_MaxHeight.Text = Properties.Resources.MAX_HEIGHT_METER;
                }
            }

            if (rule.HasSize)
            {
                if (UnitOfMeasurement == UnitSystemEnum.IMPERIAL)
                {
                    text_MinSize.Text = Properties.Resources.MIN_SIZE_FEET;
                    text_MaxSize.Text = Properties.Resources.MAX_SIZE_FEET;
                }
                else
                {
                    text_MinSize.Text = Properties.Resources.MIN_SIZE_METER;
                    text_MaxSize.Text = Properties.Resources.MAX_SIZE_METER;
                }
            }           
        }

        private void ClearAreaOfInterest()
        {

            // Removes polygons, cross lines and detection areas from every sensor, and empties
            // both shared maps.
            List<VideoSensor> allSensors = new List<VideoSensor>();
            SiteList.ForEach(site =>
            {
                allSensors.AddRange(site.Sensors);
            }
            );
           
            for (int i = 0; i < allSensors.Count; i++)
            {
                allSensors[i].Polygon = null;
                allSensors[i].CrossLines = null;
                if (allSensors[i].DetectionAreas != null)
                {
                    allSensors[i].DetectionAreas.Clear();
                }
            }
            if (DetectionAreas_ != null)
            {
                DetectionAreas_.Clear();
            }

            if (LineCrossingAny_ != null)
            {
                LineCrossingAny_.Clear();
            }
        }

        private void UnSelectAllItems()
        {
            // Unchecks every sensor in every site. SelectSensors, SelectCameras and rb_All_Checked
            // rely on this.
            List<VideoSensor> allSensors = new List<VideoSensor>();
            SiteList.ForEach(site =>
            {
                allSensors.AddRange(site.Sensors);
            }
            );
            for (int i = 0; i < allSensors.Count; i++)
            {
                allSensors[i].IsChecked = false;
            }
        }

        private void SetTolerance(Rule rule)
        {
            // Size and height read the same range entry, chosen by preset and sub-type. Dwell time
            // is always set, and the maximum dwell defaults to it plus 10, so 20 gives 30.
            int preset = (int)Math.Round(slider_Sensitivity.Value, 0);

            if (rule.HasSize)
            {
                tb_MaxSize.Value = (double)rule.Tolerances[preset - 1].RangeParams[cmb_RuleSubType.SelectedIndex].Max;
                tb_MinSize.Value = (double)rule.Tolerances[preset - 1].RangeParams[cmb_RuleSubType.SelectedIndex].Min;
            }

            if (rule.HasHeight)
            {
                tb_MaxHeight.Value = (double)rule.Tolerances[preset - 1].RangeParams[cmb_RuleSubType.SelectedIndex].Max;
                tb_MinHeight.Value = (double)rule.Tolerances[preset - 1].RangeParams[cmb_RuleSubType.SelectedIndex].Min;
            }

            if (rule.HasNumOfPeople)
            { tb_NumOfPeople.Value = rule.Tolerances[preset - 1].NumOfPeople; }

            if (rule.HasDensity)
            { tb_PeoplePercent.Value = rule.Tolerances[preset - 1].DensityPercent; }

            tb_DwellTime.Value = rule.Tolerances[preset - 1].DwellTime;

            if (ShowMaxDwellTime)
                tb_MaxDwellTime.Value = tb_DwellTime.Value + 10;

        }

        /// <summary>
        /// Changing first color combo changing behavior of second
        /// </summary>
        private void cmb_Color1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns while either combo is still null during XAML loading.
            if (cmb_Color2 == null || cmb_Color1 == null)
            {
                return;
            }
            NotifyQueryModified(false);
            //If none is selected the second color and the include/exclude options are hidden
            if (cmb_Color1.SelectedIndex == 0)
            {
                // SelectedBrush_ is kept, so that brush stays out of BrushListColor2 until
                // cmb_Color1 chooses another color.
                cmb_Color2.SelectedIndex = 0;
                cmb_Color2.Visibility = Visibility.Hidden;
                sp_IncludeColors.Visibility = Visibility.Hidden;
            }
            else
            {
                //Inserting previous colorBrush
                if (SelectedBrush_ != null)
                {
                    // With lists none, red, green, blue: choosing red leaves none, green, blue.
                    // Then choosing green puts red back at position 1 and removes green, leaving
                    // none, red, blue.
                    int i = BrushListColor1.IndexOf(SelectedBrush_);
                    if (i != -1)
                    {
                        BrushListColor2.Insert(i, SelectedBrush_);
                    }
                }

                //Selected brush now
                SelectedBrush_ = (WPFBrush)cmb_Color1.SelectedItem;
                // If the second combo held the color just chosen first, it goes back to none
                // before that brush is removed.
                if (SelectedBrush_ == cmb_Color2.SelectedItem)
                {
                    cmb_Color2.SelectedIndex = 0;
                }

                BrushListColor2.Remove(SelectedBrush_);
                if (cmb_Color2.Visibility != Visibility.Visible)
                {
                    cmb_Color2.Visibility = Visibility.Visible;
                    sp_IncludeColors.Visibility = Visibility.Visible;
                }
            }
        }

        public void GetCountSearchTimes(ref DateTime startDate, ref DateTime endDate)
        {
            // Gives the same window as CreateMetaDataQuery, still in local time and without
            // cutting seconds.
            if (cb_PastPeriod.IsChecked == false)
            {
                endDate = DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Local);
                startDate = GetStartTime(endDate);
                return;
            }
            DateTime sTime = DateTime.SpecifyKind(SelectedStartDate, DateTimeKind.Local).Date + SelectedStartTime.TimeOfDay;
            DateTime eTime = DateTime.SpecifyKind(SelectedEndDate, DateTimeKind.Local).Date + SelectedEndTime.TimeOfDay;
            
                startDate = DateTime.SpecifyKind(sTime, DateTimeKind.Local);
                endDate = DateTime.SpecifyKind(eTime, DateTimeKind.Local);

        }

        private DateTime GetStartTime(DateTime endTime)
        {
            DateTime startTime = new DateTime();

            // Index 0 means minutes, 1 hours, 2 days, 3 weeks and 4 months, with months truncated
            // to whole numbers. An end of 14:00, a value of 3 and index 1 give 11:00. Any other
            // index returns default(DateTime).
            switch (cmb_Units.SelectedIndex)
            {
                case 0:
                    startTime = endTime.AddMinutes(-(double)tb_Time.Value);
                    break;
                case 1:
                    startTime = endTime.AddHours(-(double)tb_Time.Value);
                    break;
                case 2:
                    startTime = endTime.AddDays(-(double)tb_Time.Value);
                    break;
                case 3:
                    startTime = endTime.AddDays(-(double)tb_Time.Value * 7);
                    break;
                case 4:
                    startTime = endTime.AddMonths(-(int)tb_Time.Value);
                    break;
                default:
                    break;
            }

            return startTime;
        }

        public void AddQuery(ObservableCollection<SearchQueryInfo> searchQueryInfoList)
        {
            // Builds the query without forcing line drawing. A null query restores the GUI and
            // saves nothing. The finally block restores the GUI in every other case.
            this.Cursor = Cursors.Wait;
            btn_Search.IsEnabled = false;

            Query qp = CreateMetaDataQuery(false);
            if (qp == null)
            {
                this.RestoreGUIAfterQuery();
                return;
            }

            try
            {

                // Form state that is not in the query is stored next to it, so that
                // LoadSettingsFromQuery can restore the panel. The brushes are stored by preset
                // value.
                SearchQuery sq = new SearchQuery(qp);
                sq.IsPastTimeSelected = (bool)cb_PastPeriod.IsChecked;
                sq.IsAllSensorsSelected = (bool)rb_All.IsChecked;
                sq.IsReccuringTime = (bool)cb_ReccuringTime.IsChecked;
                sq.IsIncludeColors = (bool)rb_IncludeColors.IsChecked;
                sq.PastSelectedTime = cmb_Units.SelectedIndex;
                sq.PastTimeInterval = tb_Time.Value.ToString();
                sq.Sensitivity = Math.Round(slider_Sensitivity.Value, 0);
                sq.Color1SelectedBrush = (int)((WPFBrush)cmb_Color1.SelectedItem).Preset;
                sq.Color2SelectedBrush = (int)((WPFBrush)cmb_Color2.SelectedItem).Preset;
                sq.Query.Occupancy = (uint)tb_NumOfPeople.Value;
                sq.Query.Crowding = (uint)tb_PeoplePercent.Value;

                if (sq.Query.Criteria.Characteristics.Classification == ObjectClass.CLASSIFIED_HUMAN)
                { sq.PersonSubType = (PersonRuleSubType)cmb_RuleSubType.SelectedIndex; }
                else
                { sq.VehicleSubType = (VehicleRuleSubType)cmb_RuleSubType.SelectedIndex; }

                SaveQueryWindow saveWin = new SaveQueryWindow(sq, searchQueryInfoList);
                if (saveWin.ShowDialog() == true && QuerySaved != null)
                {
                    QuerySavedEventArgs args = new QuerySavedEventArgs(sq);
                    QuerySaved(this, args);
                }
            }
            catch (Exception e)
            {
                UserMessage uMsg = new UserMessage(ImageType.ERROR, Properties.Resources.CAPTION_SAVE_QUERY, Properties.Resources.MSG_QUERY_SAVE_ERROR);
                uMsg.ShowDialog();

                s_log.Error("Save query error", e);
            }
            finally
            {
                this.RestoreGUIAfterQuery();
            }
        }

        public void LoadSettingsFromQuery(SearchQuery qp)
        {
            // Resets the panel first. The object type and behavior are selected before values are
            // copied in, because those selections load rule defaults that would otherwise
            // overwrite the saved values.
            try
            {
                SlideRangeVisibility = Visibility.Collapsed;
                ClearSimilarQuerySettings();
                UnSelectAllItems();
                ClearAreaOfInterest();
                UnCheckSensors();

                if (qp.IsPastTimeSelected == true)
                {
                    this.Expander_Params.IsExpanded = true;
                    this.cb_PastPeriod.IsChecked = true;
                    SelectedStartDate = qp.Query.StartDate;
                    SelectedStartTime = qp.Query.StartDate;
                    SelectedEndDate = qp.Query.EndDate;
                    SelectedEndTime = qp.Query.EndDate;
                }
                else
                {
                    this.cb_PastPeriod.IsChecked = false;
                    this.cmb_Units.SelectedIndex = qp.PastSelectedTime;
                    this.tb_Time.Value = double.Parse(qp.PastTimeInterval);
                }
                if (qp.IsIncludeColors == true)
                {
                    this.rb_IncludeColors.IsChecked = true;
                }
                else
                {
                    this.rb_ExludeColors.IsChecked = true;
                }

                SelectObjectTypeAndBehavior(qp.Query.Criteria.Characteristics.Classification, qp.Query.Criteria.QueryType, qp.VehicleSubType, qp.PersonSubType);
                UpdateNumericUpDownControlFromQuery(qp);
                this.rb_All.IsChecked = qp.IsAllSensorsSelected;
                this.rb_Select.IsChecked = !qp.IsAllSensorsSelected;
                this.cb_ReccuringTime.IsChecked = qp.IsReccuringTime;
                this.slider_Sensitivity.Value = qp.Sensitivity;

                List<VideoSensor> checkedSensors = new List<VideoSensor>();
                if (qp.IsAllSensorsSelected == false)
                {

                    // Sensors are matched by Id and get back their lines, crossing flag and
                    // polygon. Saved ids that no longer exist are skipped.
                    foreach (Site site in SiteList_)
                    {
                        foreach (VideoSensor sensor in site.Sensors)
                        {
                            var sensors = qp.Query.Sensors.Where(s => s.SensorId == sensor.Id);

                            if (sensors.Count() != 0)
                            {
                                checkedSensors.Add(sensor);
                                QuerySensor querySensor = sensors.First();
                                sensor.IsChecked = true;
                                sensor.CrossLines = querySensor.LinesCrossing;
                                sensor.LinesCrossingAny = querySensor.LinesCrossingAny;
                                sensor.Polygon = querySensor.AreaOfInterest;
                                AddPolygon(sensor);
                                SaveCrossLineSettings(sensor);
                            }
                        }
                    }
                }
                else
                {
                    SiteList.ForEach(site =>
                    {
                        checkedSensors.AddRange(site.Sensors);
                    }
                    );
                }

                WPFBrush brush;
                ColorPreset preset = (ColorPreset)qp.Color1SelectedBrush;
                // First throws when no brush has the saved preset. The exception is caught and
                // logged, and the remaining settings are not restored.
                brush = BrushListColor1.Where(c => c.Preset == preset).First();
                cmb_Color1.SelectedItem = brush;
                preset = (ColorPreset)qp.Color2SelectedBrush;
                brush = BrushListColor2.Where(c => c.Preset == preset).First();
                cmb_Color2.SelectedItem = brush;
                if (cmb_Color1.SelectedIndex != 0)
                {
                    this.Expander_Params.IsExpanded = true;
                }

                Rule rule = (Rule)cmb_ObjectBehavior.SelectedItem;
                // The stored midpoint and tolerance give the range back. A midpoint of 2.0 with
                // tolerance 1.0 shows as 1.0 to 3.0, converted from metric when imperial units are
                // used.
                double min = (double)qp.Query.Criteria.Characteristics.LandscapeHeight - (double)qp.HeightTolerance;
                double max = (double)qp.Query.Criteria.Characteristics.LandscapeHeight + (double)qp.HeightTolerance;
                double minSize, maxSize;

                if (rule.RuleType == RuleType.BiDirectionalCrowdingReportSource)
                {
                    minSize = (double)qp.Query.Criteria.Characteristics.OverheadObjectSize - (double)qp.OverHeadSizeTolerance;
                    maxSize = (double)qp.Query.Criteria.Characteristics.OverheadObjectSize + (double)qp.OverHeadSizeTolerance;
                }
                else
                {
                    minSize = (double)qp.Query.Criteria.Characteristics.LandscapeSize - (double)qp.SizeTolerance;
                    maxSize = (double)qp.Query.Criteria.Characteristics.LandscapeSize + (double)qp.SizeTolerance;
                }

                
                //Convert
                if (UnitOfMeasurement == UnitSystemEnum.METRIC)
                {
                    tb_MinHeight.Value = min;
                    tb_MaxHeight.Value = max;
                    tb_MinSize.Value = minSize;
                    tb_MaxSize.Value = maxSize;
                }
                else
                {
                    double convertedHeightMin = UnitsCalcHelper.ConvertUnit(UnitTypeEnum.HEIGHT, UnitSystemEnum.METRIC, min);
                    tb_MinHeight.Value = convertedHeightMin;
                    double convertedHeightMax = UnitsCalcHelper.ConvertUnit(UnitTypeEnum.HEIGHT, UnitSystemEnum.METRIC, max);
                    tb_MaxHeight.Value = convertedHeightMax;
                    double convertedSizeMin = UnitsCalcHelper.ConvertUnit(UnitTypeEnum.LENGTH, UnitSystemEnum.METRIC, minSize);
                    tb_MinSize.Value = convertedSizeMin;
                    double convertedSizeMax = UnitsCalcHelper.ConvertUnit(UnitTypeEnum.LENGTH, UnitSystemEnum.METRIC, maxSize);
                    tb_MaxSize.Value = convertedSizeMax;
                }

                tb_DwellTime.Value = qp.Query.Criteria.DwellTime;
                if (ShowMaxDwellTime)
                {
                    this.tb_MaxDwellTime.Value = qp.Query.maxSearchDwellTime;
                }
                NotifyQueryModified(false);
                if (SetRuleParametersEvent != null)
                {
                    RuleParametersEventArgs rArgs = new RuleParametersEventArgs(rule);
                    SetRuleParametersEvent(this, rArgs);
                }
            }
            catch (Exception e)
            {
                s_log.Error("Load settings from query error:", e);
            }
        }

        /// <summary>
        /// Updates textboxes for crowding and occupancy with value from query
        /// </summary>
        private void UpdateNumericUpDownControlFromQuery(SearchQuery qp)
        {
            // A saved query without a Query object leaves both fields unchanged.
            if(qp.Query != null)
            {
                tb_NumOfPeople.Value = qp.Query.Occupancy;
                tb_PeoplePercent.Value = qp.Query.Crowding;
            }
        }

        private void UnCheckSensors()
        {
            // Unchecks every sensor, going through SiteList_ directly.
            foreach (Site site in SiteList_)
            {
                foreach (VideoSensor sensor in site.Sensors)
                {
                    sensor.IsChecked = false;
                }
            }
        }

        public void LoadUnitsSettings()
        {
            // Rebuilds the rules for the current unit system, then shows the person rules and
            // their first behavior.
            Allrules_.Clear();
            CurrentRules_.Clear();
            GetQueryDefaultsFromWS();

            cmb_ObjectType.SelectedIndex = 0;
            cmb_ObjectBehavior.SelectedIndex = 0;
        }

        private void SelectObjectTypeAndBehavior(ObjectClass? objClass, QueryType queryType, VehicleRuleSubType vehSubType, PersonRuleSubType personRuleSubType)
        {
            // Reverses the order used by cmb_ObjectType_SelectionChanged. Behavior indexes must
            // match the order in which rules are added there. The sub-type is set last so that it
            // overrides the rule's default, and query types not listed leave the behavior as it
            // is.
            switch (objClass)
            {
                case ObjectClass.CLASSIFIED_HUMAN:
                    {
                        cmb_ObjectType.SelectedIndex = 0;

                        if (queryType == QueryType.NEW_OBJECT)
                        {
                            cmb_ObjectBehavior.SelectedIndex = 0;
                        }
                        else if (queryType == QueryType.LINE_CROSSING)
                        {
                            cmb_ObjectBehavior.SelectedIndex = 1;
                        }
                        else if (queryType == QueryType.CROWD_MOVEMENT)
                        {
                            cmb_ObjectBehavior.SelectedIndex = 2;
                        }
                        else if (queryType == QueryType.LOITERING)
                        {
                            cmb_ObjectBehavior.SelectedIndex = 3;
                        }
                        cmb_RuleSubType.SelectedIndex = (int)personRuleSubType;
                        break;
                    }
                case ObjectClass.CLASSIFIED_VEHICLE:
                    {
                        cmb_ObjectType.SelectedIndex = 1;
                        if (queryType == QueryType.NEW_OBJECT)
                        {
                            cmb_ObjectBehavior.SelectedIndex = 0;
                        }
                        else if (queryType == QueryType.FAST_VEHICLE)
                        {
                            cmb_ObjectBehavior.SelectedIndex = 1;
                        }
                        else if (queryType == QueryType.LINE_CROSSING)
                        {
                            cmb_ObjectBehavior.SelectedIndex = 2;
                        }
                        cmb_RuleSubType.SelectedIndex = (int)vehSubType;
                        break;
                    }
                case ObjectClass.CLASSIFIED_UNKNOWN:
                    {
                        cmb_ObjectType.SelectedIndex = 2;
                        if (queryType == QueryType.UNKNOWN)
                        {
                            cmb_ObjectBehavior.SelectedIndex = 0;
                        }
                        else if (queryType == QueryType.FAST_VEHICLE)
                        {
                            cmb_ObjectBehavior.SelectedIndex = 1;
                        }
                        cmb_RuleSubType.SelectedIndex = (int)vehSubType;
                        break;
                    }
                case ObjectClass.CLASSIFIED_UNDEFINED:
                    {
                        cmb_ObjectType.SelectedIndex = 0;
                        cmb_RuleSubType.SelectedIndex = 0;
                        break;
                    }
                default:
                    break;
            }

        }

        private void cb_PastPeriod_Checked(object sender, RoutedEventArgs e)
        {
            // An explicit period enables the pickers and the recurring option, and disables the
            // relative amount and units.
            tb_Time.IsEnabled = false;
            cmb_Units.IsEnabled = false;

            StartDateControl.IsEnabled = true;
            EndDateControl.IsEnabled = true;
            StartTimeControl.IsEnabled = true;
            EndTimeControl.IsEnabled = true;

            cb_ReccuringTime.IsEnabled = true;
            NotifyQueryModified(false);
        }

        private void cb_PastPeriod_Unchecked(object sender, RoutedEventArgs e)
        {
            // Recurring time is cleared too, because it applies only to an explicit period.
            tb_Time.IsEnabled = true;
            cmb_Units.IsEnabled = true;

            StartDateControl.IsEnabled = false;
            EndDateControl.IsEnabled = false;
            StartTimeControl.IsEnabled = false;
            EndTimeControl.IsEnabled = false;

            cb_ReccuringTime.IsEnabled = false;
            cb_ReccuringTime.IsChecked = false;
            NotifyQueryModified(false);
        }

        private void slider_Sensitivity_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Ignored until a behavior is selected.
            if (cmb_ObjectBehavior.SelectedItem == null)
            {
                return;
            }
            NotifyQueryModified(false);
        }

        private void cmb_RuleSubType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The sub-type decides which default criteria set CreateMetaDataQuery reads. The
            // shared Rule object is changed, so the choice remains if this rule is selected again.
            // Object types not listed keep their size.
            if (cmb_ObjectBehavior.SelectedItem == null)
            {
                return;
            }
            this.NotifyQueryModified(false);
            Rule r = cmb_ObjectBehavior.SelectedItem as Rule;
            switch (r.ObjectType)
            {
                //Person
                case RuleObjectType.HUMAN:
                    {
                        // Adult
                        if (cmb_RuleSubType.SelectedIndex == (int)PersonRuleSubType.ADULT)
                        {
                            r.SelectedObjectClassSize = ObjectClassSize.CLASSIFIED_ADULT;
                        } // Baby
                        else if (cmb_RuleSubType.SelectedIndex == (int)PersonRuleSubType.BABY)
                        {
                            r.SelectedObjectClassSize = ObjectClassSize.CLASSIFIED_BABY;
                        } // Child
                        else if (cmb_RuleSubType.SelectedIndex == (int)PersonRuleSubType.CHILD)
                        {
                            r.SelectedObjectClassSize = ObjectClassSize.CLASSIFIED_UNDEFINED;
                        }
                        break;
                    }
                case RuleObjectType.VEHICLE:
                    {
                        // Car
                        if (cmb_RuleSubType.SelectedIndex == (int)VehicleRuleSubType.CAR)
                        {
                            r.SelectedObjectClassSize = ObjectClassSize.CLASSIFIED_ADULT;
                        } // Truck
                        else if (cmb_RuleSubType.SelectedIndex == (int)VehicleRuleSubType.TRUCK)
                        {
                            r.SelectedObjectClassSize = ObjectClassSize.CLASSIFIED_TRUCK;
                        } // Bike
                        else if (cmb_RuleSubType.SelectedIndex == (int)VehicleRuleSubType.BIKE)
                        {
                            r.SelectedObjectClassSize = ObjectClassSize.CLASSIFIED_BABY;
                        } // Undefined
                        else if (cmb_RuleSubType.SelectedIndex == (int)VehicleRuleSubType.UNDEFINED)
                        {
                            r.SelectedObjectClassSize = ObjectClassSize.CLASSIFIED_UNDEFINED;
                        }
                        break;
                    }
                case RuleObjectType.FIREARM:
                    {
                        // Pistol
                        if (cmb_RuleSubType.SelectedIndex == (int)UnknownRuleSubType.PISTOL)
                        {
                            r.SelectedObjectClassSize = ObjectClassSize.CLASSIFIED_ADULT;
                        } // Handgun
                        else if (cmb_RuleSubType.SelectedIndex == (int)UnknownRuleSubType.HANDGUN)
                        {
                            r.SelectedObjectClassSize = ObjectClassSize.CLASSIFIED_TRUCK;
                        } // Rifle
                        else if (cmb_RuleSubType.SelectedIndex == (int)UnknownRuleSubType.RIFLE)
                        {
                            r.SelectedObjectClassSize = ObjectClassSize.CLASSIFIED_BABY;
                        }
                        break;
                    }
                case RuleObjectType.UNKNOWN:
                    {
                        r.SelectedObjectClassSize = ObjectClassSize.CLASSIFIED_UNDEFINED;
                        break;
                    }
            }
            SetTolerance(r);
        }


        private void rb_All_Checked(object sender, RoutedEventArgs e)
        {
            // Clears individual checks, so the "all" mode carries no stale selection.
            UnSelectAllItems();
            this.NotifyQueryModified(false);
        }

        private void tb_Time_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.NotifyQueryModified(false);
        }

        private void cmb_Units_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.NotifyQueryModified(false);
        }

        private static void StartDateControl_SelectedDateChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // One static callback serves all four date and time properties.
            if (obj is SearchManager)
            {
                (obj as SearchManager).NotifyQueryModified(false);
            }

        }

        private void cb_ReccuringTime_Checked(object sender, RoutedEventArgs e)
        {
            this.NotifyQueryModified(false);
        }

        private void cb_ReccuringTime_Unchecked(object sender, RoutedEventArgs e)
        {
            this.NotifyQueryModified(false);
        }

        private void cmb_Color2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.NotifyQueryModified(false);
        }

        private void NotifyQueryModified(bool condition)
        {
            // Raised only in regular mode, so edits made during a similar-object search do not
            // mark the query modified.
            if (QueryModifiedEvent != null)
            {
                if (IsRegularQuery == true)
                {
                    QueryModifiedEvent(this, new QueryModifiedEventArgs(condition));
                }
            }
        }

        private void CheckBox_RunSimilarQuery_Checked(object sender, RoutedEventArgs e)
        {
            // Takes effect only while the similar-object section is visible.
            if (UseSimilarQuery == Visibility.Visible)
            {
                IsRegularQuery = false;
            }
        }

        private void CheckBox_RunSimilarQuery_Unchecked(object sender, RoutedEventArgs e)
        {
            if (UseSimilarQuery == Visibility.Visible)
            {
                IsRegularQuery = true;
            }
        }

        private void hyper_ClearSimilarObject_Click(object sender, RoutedEventArgs e)
        {
            ClearSimilarQuerySettings();
        }

        /// <summary>
        /// Off SimilarSearch 
        /// </summary>
        private void ClearSimilarQuerySettings()
        {
            // Unchecking comes first: its handler switches back to a regular query only while the
            // section is still visible.
            CheckBox_RunSimilarQuery.IsChecked = false;
            UseSimilarQuery = Visibility.Hidden;
            ObjectCharacteristics = null;
            if (LastSimilarTimeSettings_ == ObjectTimeSettings.ObjectNewTime)
            {
                this.cb_PastPeriod.IsChecked = false;
            }
        }

        private void Expander_Params_Expanded(object sender, RoutedEventArgs e)
        {
            // Shows the "less details" header, informs the host and grows the header image from
            // its current height to 196.5 over 0.2 seconds.
            if (Expander_Params != null)
            {
                Expander_Params.Header = Properties.Resources.RES_LESS_DETAILS;
            }
            if (DetailsExpanded != null)
            {
                DetailsExpanded(this, new EventArgs());
            }

            System.Windows.Media.Animation.DoubleAnimation animation = new System.Windows.Media.Animation.DoubleAnimation();
            animation.From = headerImage.Height;
            animation.To = 196.5;
            animation.Duration = new Duration(TimeSpan.Parse("0:0:0.2"));
            // Add the DoubleAnimation to the image element's Height Property.
            headerImage.BeginAnimation(Image.HeightProperty, animation);
        }

        private void Expander_Params_Collapsed(object sender, RoutedEventArgs e)
        {
            // Shows the "details" header, informs the host and shrinks the header image from its
            // current height to 93 over 0.2 seconds.
            if (Expander_Params != null)
            {
                Expander_Params.Header = Properties.Resources.RES_DETAILS;
            }
            if (DetailsColapsed != null)
            {
                DetailsColapsed(this, new EventArgs());
            }

            System.Windows.Media.Animation.DoubleAnimation animation = new System.Windows.Media.Animation.DoubleAnimation();
            animation.From = headerImage.Height;
            animation.To = 93;
            animation.Duration = new Duration(TimeSpan.Parse("0:0:0.2"));

            // Add the DoubleAnimation to the image element's Height Property.
            headerImage.BeginAnimation(Image.HeightProperty, animation);
        }

        private void Image_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Each pair of help handlers shows a hand cursor over its help icon and the arrow
            // again when the mouse leaves.
            this.Help_Dwell.Cursor = Cursors.Hand;
        }

        private void Image_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Help_Dwell.Cursor = Cursors.Arrow;
        }

        private void Help_Time_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Help_Time.Cursor = Cursors.Hand;
        }

        private void Help_Time_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Help_Time.Cursor = Cursors.Arrow;
        }

        private void Help_Results_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Help_Results.Cursor = Cursors.Hand;
        }

        private void Help_Results_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Help_Results.Cursor = Cursors.Arrow;
        }

        private void Help_Color_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Help_Color.Cursor = Cursors.Hand;
        }

        private void Help_Color_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Help_Color.Cursor = Cursors.Arrow;
        }

        private void Occupancy_Help_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Occupancy_Help.Cursor = Cursors.Hand;
        }

        private void Occupancy_Help_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Occupancy_Help.Cursor = Cursors.Arrow;
        }

        private void Crowding_Help_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Crowding_Help.Cursor = Cursors.Hand;
        }

        private void Crowding_Help_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Crowding_Help.Cursor = Cursors.Arrow;
        }

        private void bt_SelectImage_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = Properties.Resources.RES_IMAGE_FILTER;
            dialog.InitialDirectory = "C:\\";
            dialog.Multiselect = false;
            dialog.ShowDialog();

            // A cancelled dialog leaves FileName empty, so nothing below runs.
            if (dialog.FileName != null && dialog.FileName != string.Empty)
            {
                System.Drawing.Image.FromFile(dialog.FileName);
                GetImageFormat(dialog.FileName);
            }
        }

        /// <summary>
        /// Returns the image format matching the file extension, or null if unknown
        /// </summary>
        public static System.Drawing.Imaging.ImageFormat GetImageFormat(string fileName)
        {
            // The extension is compared in lower case. .jpeg, .jpg, .jif and .jfif all map to
            // JPEG. A name with no extension, or one not listed, returns null.
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileName);
            switch (fileInfo.Extension.ToLower())
            {
                case ".bmp":
                    return System.Drawing.Imaging.ImageFormat.Bmp;
                case ".gif":
                    return System.Drawing.Imaging.ImageFormat.Gif;
                case ".jpeg":
                case ".jpg":
                case ".jif":
                case ".jfif":
                    return System.Drawing.Imaging.ImageFormat.Jpeg;
                case ".png":
                    return System.Drawing.Imaging.ImageFormat.Png;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gets or sets whether the search button is enabled
        /// </summary>
        public bool SearchButtonEnabled
        {
            get
            {
                // Reads and writes the button directly, so it must be used on the UI thread.
                return btn_Search.IsEnabled;
            }
            set
            {
                btn_Search.IsEnabled = value;
            }
        }
    }
}
