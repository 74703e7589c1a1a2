/*
 * Holds the application's settings in memory and moves them to and from the appSettings section of
 * the running executable's configuration file. Init walks the appSettings keys, matches each key
 * without regard to case, parses its text and assigns it through the property setters, which call
 * the inherited ApplyPropertyChange with the field passed by ref and a lambda naming that same
 * field. SaveSettings then walks the inherited Changes collection and compares each key with a
 * backing field's name obtained from GetName. It rewrites only the matching config entries, raises
 * flags on SettingsManagerChanges for some of them, saves the file, refreshes the cached section
 * and clears Changes. The text forms the two methods use match each other: 0/1 for booleans and
 * two-way enums, unsigned numbers for enums, an empty string for -1 on seven int settings, and
 * invariant culture for ROIOpacity.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using log4net;

namespace MiraTia.Data.Contracts.Common_Data
{
    /// <summary>
    /// Public properties here map to appSettings entries, except PrevUnitsOfMeasurement, which no
    /// config key holds. SaveSettings identifies each change by comparing its key with a backing
    /// field's name. So a change reaches the file only when the key recorded for it equals the
    /// field name used in the matching SaveSettings branch.
    /// </summary>
    public class SettingsManager : NotifyPropertyChangeObject
    {
        #region Members

        /// <summary>
        /// One logger is shared by all instances. Init writes every key and value it reads at Debug
        /// level, and a load failure goes to Error with the full exception text.
        /// </summary>
        private static readonly ILog s_log = LogManager.GetLogger(typeof(SettingsManager));
        
        private string _gatewayPrimaryServerIp;
        private string _gatewayBackupServerIp;
        private uint _webServicePort;
        private uint _webServiceBackupPort;
        private CommonEnums.ImageSize _thumbnailSize;
        private CommonEnums.DisplayMode _thumbnaildisplayMode;
        private bool _thumbnailShowDetections;
        private CommonEnums.SensorsFilterTypes _sensorsFilter;
        private CommonEnums.AgentsFilterTypes _agentsFilter;
        private CommonEnums.TreeDefaultTypes _collapseTreeOnStartup;
        private CommonEnums.SkinTypes _skin;
        private uint _maxVmsDisplayThumbnails;
        private double _roiOpacity;
        private bool _displayVmsThumbnails;
        private string _cameraNameFilter;
        private string _ptzIpCameras;
        /// <summary>
        /// This field and the six after it, through _authenticationType, use -1 for an empty config
        /// value. Init loads an empty string as -1, and SaveSettings writes -1 back as an empty
        /// string.
        /// </summary>
        private int _supportVMS;
        private int _forceRuleActions;
        private int _forceAllSensorsConnected;
        private int _hasEmbeddedAgents;
        private int _hasVapAgents;
        private int _maxNumOfEvents;
        private int _authenticationType;
        private CommonEnums.MeasurementSystem _unitsOfMeasurement;
        private CommonEnums.StartOfWeekDays _firstDayOfTheWeek;
        private int _vmsKeyFrameDelay;
        private int _mjpegFrameRate;
        private uint _panoramicManualCalibration;
        private int _showBandwidthSettings;
        private int _showVIASTab;
        private int _showLocalId;
        private int _milestoneSDKType;
        private int _displaySensorsAndVmsCameras;
        private int _displayEvents;
        private int _ICMPTimeout;
        private int _ICMPWarning;
        /// <summary>
        /// _DisableOnWrongDir and _DelayEventEnd have no config keys of their own. Both are packed
        /// into the single AppExecMode entry, read back by GetDraviriaSettings and written as one
        /// string by SaveSettings.
        /// </summary>
        private bool _DisableOnWrongDir;
        private bool _DelayEventEnd;
        /// <summary>
        /// Init never assigns this field. It changes only through its setter, and even then
        /// SaveSettings writes the two flags above rather than this text.
        /// </summary>
        private string _AppExecMode;
        /// <summary>
        /// These are the only fields given initial values. A missing TimeoutPeriod or
        /// PTZZoomDurationMS key leaves 30 or 50 in place, while the other numeric and enum fields
        /// stay at 0, booleans at false and strings at null.
        /// </summary>
        private int _timeoutPeriod = 30;
        private int _PTZZoomDurationMS = 50;
        #endregion //Members

        #region Properties

        /// <summary>
        /// Each constructor creates this object and calls its Init. SaveSettings calls Init on it
        /// again at the start of each save that has changes, then raises its flags for some of the
        /// settings it writes, and a caller can read them after the save.
        /// </summary>
        public SettingsManagerChanges SettingsManagerChanges { get; private set; }

        /// <summary>
        /// Each setter below passes its backing field by ref together with a lambda naming that
        /// same field. The two must name the same field, because SaveSettings picks the config
        /// entry to write by comparing a change's key with a field name.
        /// </summary>
        public string GatewayPrimaryServerIP
        {
            get { return _gatewayPrimaryServerIp; }
            set
            {
                this.ApplyPropertyChange(ref _gatewayPrimaryServerIp, o => o._gatewayPrimaryServerIp, value);
            }
        }
        public string GatewayBackupServerIP
        {
            get { return _gatewayBackupServerIp; }
            set
            {
                this.ApplyPropertyChange(ref _gatewayBackupServerIp, o => o._gatewayBackupServerIp, value);
            }
        }
        public uint WebServicePort
        {
            get { return _webServicePort; }
            set
            {
                this.ApplyPropertyChange(ref _webServicePort, o => o._webServicePort, value);
            }
        }
        public uint WebServiceBackupPort
        {
            get { return _webServiceBackupPort; }
            set
            {
                this.ApplyPropertyChange(ref _webServiceBackupPort, o => o._webServiceBackupPort, value);
            }
        }
        public CommonEnums.ImageSize ThumbnailSize
        {
            get { return _thumbnailSize; }
            set
            {
                this.ApplyPropertyChange(ref _thumbnailSize, o => o._thumbnailSize, value);
            }
        }
        public CommonEnums.DisplayMode ThumbnailDisplayMode
        {
            get { return _thumbnaildisplayMode; }
            set
            {
                this.ApplyPropertyChange(ref _thumbnaildisplayMode, o => o._thumbnaildisplayMode, value);
            }
        }
        public bool ThumbnailShowDetections
        {
            get { return _thumbnailShowDetections; }
            set
            {
                this.ApplyPropertyChange(ref _thumbnailShowDetections, o => o._thumbnailShowDetections, value);
            }
        }
        public CommonEnums.SensorsFilterTypes SensorsFilter
        {
            get { return _sensorsFilter; }
            set
            {
                this.ApplyPropertyChange(ref _sensorsFilter, o => o._sensorsFilter, value);
            }
        }
        public CommonEnums.AgentsFilterTypes AgentsFilter
        {
            get { return _agentsFilter; }
            set
            {
                this.ApplyPropertyChange(ref _agentsFilter, o => o._agentsFilter, value);
            }
        }
        public CommonEnums.TreeDefaultTypes CollapseTreeOnStartup
        {
            get { return _collapseTreeOnStartup; }
            set
            {
                this.ApplyPropertyChange(ref _collapseTreeOnStartup, o => o._collapseTreeOnStartup, value);
            }
        }
        public CommonEnums.SkinTypes Skin
        {
            get { return _skin; }
            set
            {
                this.ApplyPropertyChange(ref _skin, o => o._skin, value);
            }
        }
        public uint MaxVmsDisplayThumbnails
        {
            get { return _maxVmsDisplayThumbnails; }
            set
            {
                this.ApplyPropertyChange(ref _maxVmsDisplayThumbnails, o => o._maxVmsDisplayThumbnails, value);
            }
        }
        public double ROIOpacity
        {
            get { return _roiOpacity; }
            set
            {
                this.ApplyPropertyChange(ref _roiOpacity, o => o._roiOpacity, value);
            }
        }
        public bool DisplayVmsThumbnails
        {
            get { return _displayVmsThumbnails; }
            set
            {
                this.ApplyPropertyChange(ref _displayVmsThumbnails, o => o._displayVmsThumbnails, value);
            }
        }
        public string CameraNameFilter
        {
            get { return _cameraNameFilter; }
            set
            {
                this.ApplyPropertyChange(ref _cameraNameFilter, o => o._cameraNameFilter, value);
            }
        }
        public string PtzIpCameras
        {
            get { return _ptzIpCameras; }
            set
            {
                this.ApplyPropertyChange(ref _ptzIpCameras, o => o._ptzIpCameras, value);
            }
        }
        public int SupportVMS
        {
            get { return _supportVMS; }
            set
            {
                this.ApplyPropertyChange(ref _supportVMS, o => o._supportVMS, value);
            }
        }
        public int ForceRuleActions
        {
            get { return _forceRuleActions; }
            set
            {
                this.ApplyPropertyChange(ref _forceRuleActions, o => o._forceRuleActions, value);
            }
        }
        public int ForceAllSensorsConnected
        {
            get { return _forceAllSensorsConnected; }
            set
            {
                this.ApplyPropertyChange(ref _forceAllSensorsConnected, o => o._forceAllSensorsConnected, value);
            }
        }
        public int HasEmbeddedAgents
        {
            get { return _hasEmbeddedAgents; }
            set
            {
                this.ApplyPropertyChange(ref _hasEmbeddedAgents, o => o._hasEmbeddedAgents, value);
            }
        }
        public int HasVapAgents
        {
            get { return _hasVapAgents; }
            set
            {
                this.ApplyPropertyChange(ref _hasVapAgents, o => o._hasVapAgents, value);
            }
        }
        public int MaxNumOfEvents
        {
            get { return _maxNumOfEvents; }
            set
            {
                this.ApplyPropertyChange(ref _maxNumOfEvents, o => o._maxNumOfEvents, value);
            }
        }
        public int AuthenticationType
        {
            get { return _authenticationType; }
            set
            {
                this.ApplyPropertyChange(ref _authenticationType, o => o._authenticationType, value);
            }
        }
        public CommonEnums.MeasurementSystem UnitsOfMeasurement
        {
            get { return _unitsOfMeasurement; }
            set
            {
                // The old value is captured before ApplyPropertyChange runs, so after a new unit
                // is set PrevUnitsOfMeasurement holds the unit it replaced. It is overwritten on
                // every assignment, including one that passes the current value, after which both
                // properties hold the same unit.
                PrevUnitsOfMeasurement = _unitsOfMeasurement;
                this.ApplyPropertyChange(ref _unitsOfMeasurement, o => o._unitsOfMeasurement, value);
            }
        }
        /// <summary>
        /// This plain auto-property does not go through ApplyPropertyChange, and no config key
        /// reads or writes it. Within this class only the UnitsOfMeasurement setter assigns it.
        /// </summary>
        public CommonEnums.MeasurementSystem PrevUnitsOfMeasurement{ get; set;}

        public CommonEnums.StartOfWeekDays FirstDayOfTheWeek
        {
            get { return _firstDayOfTheWeek; }
            set
            {
                this.ApplyPropertyChange(ref _firstDayOfTheWeek, o => o._firstDayOfTheWeek, value);
            }
        }
        public int TimeoutPeriod
        {
            get { return _timeoutPeriod; }
            set
            {
                this.ApplyPropertyChange(ref _timeoutPeriod, o => o._timeoutPeriod, value);
            }
        }
        public int VMSKeyFrameDelay
        {
            get { return _vmsKeyFrameDelay; }
            set
            {
                this.ApplyPropertyChange(ref _vmsKeyFrameDelay, o => o._vmsKeyFrameDelay, value);
            }
        }
        public int MjpegFrameRate
        {
            get { return _mjpegFrameRate; }
            set
            {
                this.ApplyPropertyChange(ref _mjpegFrameRate, o => o._mjpegFrameRate, value);
            }
        }
        public int PTZZoomDurationMS
        {
            get { return _PTZZoomDurationMS; }
            set
            {
                this.ApplyPropertyChange(ref _PTZZoomDurationMS, o => o._PTZZoomDurationMS, value);
            }
        }
        public uint PanoramicManualCalibration
        {
            get { return _panoramicManualCalibration; }
            set
            {
                this.ApplyPropertyChange(ref _panoramicManualCalibration, o => o._panoramicManualCalibration, value);
            }
        }
        public int ShowBandwidthSettings
        {
            get { return _showBandwidthSettings; }
            set
            {
                this.ApplyPropertyChange(ref _showBandwidthSettings, o => o._showBandwidthSettings, value);
            }
        }
        public int ShowVIASTab
        {
            get { return _showVIASTab; }
            set
            {
                this.ApplyPropertyChange(ref _showVIASTab, o => o._showVIASTab, value);
            }
        }
        public int ShowLocalId
        {
            get { return _showLocalId; }
            set
            {
                this.ApplyPropertyChange(ref _showLocalId, o => o._showLocalId, value);
            }
        }
        public int MilestoneSDKType
        {
            get { return _milestoneSDKType; }
            set
            {
                this.ApplyPropertyChange(ref _milestoneSDKType, o => o._milestoneSDKType, value);
            }
        }
        public int DisplaySensorsAndVmsCameras
        {
            get { return _displaySensorsAndVmsCameras; }
            set
            {
                this.ApplyPropertyChange(ref _displaySensorsAndVmsCameras, o => o._displaySensorsAndVmsCameras, value);
            }
        }
        public int DisplayEvents
        {
            get { return _displayEvents; }
            set
            {
                this.ApplyPropertyChange(ref _displayEvents, o => o._displayEvents, value);
            }
        }
        public int ICMPTimeout
        {
            get { return _ICMPTimeout; }
            set
            {
                this.ApplyPropertyChange(ref _ICMPTimeout, o => o._ICMPTimeout, value);
            }
        }
        public int ICMPWarning
        {
            get { return _ICMPWarning; }
            set
            {
                this.ApplyPropertyChange(ref _ICMPWarning, o => o._ICMPWarning, value);
            }
        }

        /// <summary>
        /// Init sets this flag's field directly from AppExecMode, so loading does not pass through
        /// this setter. SaveSettings rewrites the whole AppExecMode entry when a change is recorded
        /// under this field's name.
        /// </summary>
        public bool DisableOnWrongDir
        {
            get { return _DisableOnWrongDir; }
            set
            {
                this.ApplyPropertyChange(ref _DisableOnWrongDir, o => o._DisableOnWrongDir, value);
            }
        }

        public bool DelayEventEnd
        {
            get { return _DelayEventEnd; }
            set
            {
                this.ApplyPropertyChange(ref _DelayEventEnd, o => o._DelayEventEnd, value);
            }
        }

        /// <summary>
        /// The text set here is not what gets saved. A change recorded for this field makes
        /// SaveSettings rebuild AppExecMode from the two flags, and Init never fills this field
        /// from the file.
        /// </summary>
        public string AppExecMode
        {
            get { return _AppExecMode; }
            set
            {
                this.ApplyPropertyChange(ref _AppExecMode, o => o._AppExecMode, value);
            }
        }

        #endregion //Properties

        #region Methods

        #region Ctor, Init

        /// <summary>
        /// Leaves every setting at its field default until Init is called to load the config file.
        /// Only the change-flags object is created here.
        /// </summary>
        public SettingsManager()
        {
            SettingsManagerChanges = new SettingsManagerChanges();
            SettingsManagerChanges.Init();
        }

        /// <summary>
        /// Copies the source's values through the public setters, so each copy goes through
        /// ApplyPropertyChange. AppExecMode is not copied. PrevUnitsOfMeasurement is not copied
        /// directly either: the UnitsOfMeasurement setter sets it to this object's previous field
        /// value, which is the enum's default. A null manager throws NullReferenceException at the
        /// first assignment.
        /// </summary>
        public SettingsManager(SettingsManager manager)
        {
            this.GatewayPrimaryServerIP = manager.GatewayPrimaryServerIP;
            this.GatewayBackupServerIP = manager.GatewayBackupServerIP;
            this.WebServicePort = manager.WebServicePort;
            this.WebServiceBackupPort = manager.WebServiceBackupPort;
            this.ThumbnailShowDetections = manager.ThumbnailShowDetections;
            this.ThumbnailSize = manager.ThumbnailSize;
            this.ThumbnailDisplayMode = manager.ThumbnailDisplayMode;
            this.SensorsFilter = manager.SensorsFilter;
            this.AgentsFilter = manager.AgentsFilter;
            this.CollapseTreeOnStartup = manager.CollapseTreeOnStartup;
            this.Skin = manager.Skin;
            this.MaxVmsDisplayThumbnails = manager.MaxVmsDisplayThumbnails;
            this.DisplayVmsThumbnails = manager.DisplayVmsThumbnails;
            this.CameraNameFilter = manager.CameraNameFilter;
            this.PtzIpCameras = manager.PtzIpCameras;
            this.ForceRuleActions = manager.ForceRuleActions;
            this.SupportVMS = manager.SupportVMS;
            this.HasEmbeddedAgents = manager.HasEmbeddedAgents;
            this.HasVapAgents = manager.HasVapAgents;
            this.MaxNumOfEvents = manager.MaxNumOfEvents;
            this.AuthenticationType = manager.AuthenticationType;
            this.UnitsOfMeasurement = manager.UnitsOfMeasurement;
            this.TimeoutPeriod = manager.TimeoutPeriod;
            this.VMSKeyFrameDelay = manager.VMSKeyFrameDelay;
            this.FirstDayOfTheWeek = manager.FirstDayOfTheWeek;
            this.MjpegFrameRate = manager.MjpegFrameRate;
            this.ForceAllSensorsConnected = manager.ForceAllSensorsConnected;
            this.PTZZoomDurationMS = manager.PTZZoomDurationMS;
            this.ROIOpacity = manager.ROIOpacity;
            this.PanoramicManualCalibration = manager.PanoramicManualCalibration;
            this.ShowBandwidthSettings = manager.ShowBandwidthSettings;
            this.ShowVIASTab = manager.ShowVIASTab;
            this.ShowLocalId = manager.ShowLocalId;
            this.MilestoneSDKType = manager.MilestoneSDKType;           
            this.DisplayEvents = manager.DisplayEvents;
            this.DisplaySensorsAndVmsCameras = manager.DisplaySensorsAndVmsCameras;
            this.ICMPTimeout = manager.ICMPTimeout;
            this.ICMPWarning = manager.ICMPWarning;
            this.DisableOnWrongDir = manager.DisableOnWrongDir;
            this.DelayEventEnd = manager.DelayEventEnd;
            // A new SettingsManagerChanges is created instead of sharing the source's, so flags
            // raised by a save on one object do not show on the other.
            SettingsManagerChanges = new SettingsManagerChanges();
            SettingsManagerChanges.Init();
        }

        /// <summary>
        /// Loads settings from the running application's appSettings section. Returns true when
        /// every key was handled and false at the first failure. Keys are handled in the order the
        /// section gives them. A failing key ends the loop, so values assigned before it stay, and
        /// settings after it keep whatever they held before.
        /// </summary>
        public bool Init()
        {
            try
            {
                // Called once before any value is assigned, so it comes ahead of every setter call
                // made while loading.
                StopTracking();

                s_log.Debug("Initializing savVi-Manager configuration");

                // AllKeys is read once, and each value is then fetched by its key. A key that the
                // switch below does not list is logged and otherwise ignored.
                foreach (var key in ConfigurationManager.AppSettings.AllKeys)
                {
                    var item = ConfigurationManager.AppSettings[key];
                    s_log.Debug(String.Format("{0} = \"{1}\"", key, item));
                    // The key is lowercased before matching, so "WebServicePort", "webserviceport"
                    // and "WEBSERVICEPORT" all reach the same case. This is also why SaveSettings
                    // can write mixed-case names that Init still finds.
                    switch (key.ToLower())
                    {
                        case "gatewayprimaryserverip":
                        {
                            GatewayPrimaryServerIP = item;
                            break;
                        }
                        case "gatewaybackupserverip":
                        {
                            GatewayBackupServerIP = item;
                            break;
                        }
                        case "webserviceport":
                        {
                            // UInt32.Parse throws on an empty, negative or non-numeric value such
                            // as "" or "-1". That exception ends the whole load through the catch
                            // below. The same holds for every Parse in this switch, except in the
                            // cases that test for an empty string first.
                            WebServicePort = UInt32.Parse(item);
                            break;
                        }
                        case "webservicebackupport":
                        {
                            WebServiceBackupPort = UInt32.Parse(item);
                            break;
                        }
                        case "thumbnailsize":
                        {
                            // The parsed number is cast to the enum without a range check, so "7"
                            // gives the enum value 7 whether or not the enum names one.
                            // SaveSettings casts it back to uint, so the number is written back
                            // unchanged.
                            ThumbnailSize = (CommonEnums.ImageSize) UInt32.Parse(item);
                            break;
                        }
                        case "thumbnailshowdetections":
                        {
                            // Only the number 1 gives true, and "0", "2" or "10" all give false.
                            // SaveSettings writes the flag back as "1" or "0".
                            ThumbnailShowDetections = UInt32.Parse(item) == 1;
                            break;
                        }
                        case "thumbnaildisplaymode":
                        {
                            ThumbnailDisplayMode = (CommonEnums.DisplayMode) UInt32.Parse(item);
                            break;
                        }
                        case "sensorsfilter":
                        {
                            SensorsFilter = (CommonEnums.SensorsFilterTypes) UInt32.Parse(item);
                            break;
                        }
                        case "agentsfilter":
                        {
                            // The file holds only two choices: 1 selects
                            // InstallationPhysicalLocation and any other number selects
                            // PhysicalLocationInstallation. SaveSettings writes 1 only for
                            // InstallationPhysicalLocation, so the pair is written back as it was
                            // read.
                            AgentsFilter = UInt32.Parse(item) == 1
                                ? CommonEnums.AgentsFilterTypes.InstallationPhysicalLocation
                                : CommonEnums.AgentsFilterTypes.PhysicalLocationInstallation;
                            break;
                        }
                        case "collapsetreeonstartup":
                        {
                            // 1 means Collapsed and any other number means Expanded. SaveSettings
                            // writes Collapsed as "1" and everything else as "0".
                            CollapseTreeOnStartup = (UInt32.Parse(item) == 1)
                                ? CommonEnums.TreeDefaultTypes.Collapsed
                                : CommonEnums.TreeDefaultTypes.Expanded;
                            break;
                        }
                        case "skin":
                        {
                            Skin = (CommonEnums.SkinTypes) UInt32.Parse(item);
                            break;
                        }
                        case "maxvmsdisplaythumbnails":
                        {
                            MaxVmsDisplayThumbnails = UInt32.Parse(item);
                            break;
                        }
                        case "roiopacity":
                        {
                            // Parsing with InvariantCulture makes "0.5" read as one half whatever
                            // the machine's regional settings are.
                            ROIOpacity = Double.Parse(item, CultureInfo.InvariantCulture);
                            break;
                        }
                        case "displayvmsthumbnails":
                        {
                            DisplayVmsThumbnails = UInt32.Parse(item) == 1;
                            break;
                        }
                        case "cameranamefilter":
                        {
                            // Text settings are stored exactly as given. An empty entry gives an
                            // empty string, not null.
                            CameraNameFilter = item;
                            break;
                        }
                        case "ptzipcameras":
                        {
                            PtzIpCameras = item;
                            break;
                        }
                        case "supportvms":
                        {
                            // An empty value is loaded as the sentinel -1. SaveSettings turns -1
                            // back into an empty string, so an empty entry round-trips unchanged.
                            // The same sentinel rule applies to the six cases that follow.
                            SupportVMS = (item == string.Empty ? -1 : Int32.Parse(item));
                            break;
                        }
                        case "hasembeddedagents":
                        {
                            HasEmbeddedAgents = (item == string.Empty ? -1 : Int32.Parse(item));
                            break;
                        }
                        case "hasvapagents":
                        {
                            HasVapAgents = (item == string.Empty ? -1 : Int32.Parse(item));
                            break;
                        }
                        case "forceruleactions":
                        {
                            ForceRuleActions = (item == string.Empty ? -1 : Int32.Parse(item));
                            break;
                        }
                        case "forceallsensorsconnected":
                        {
                            ForceAllSensorsConnected = (item == string.Empty ? -1 : Int32.Parse(item));
                            break;
                        }
                        case "maxnumofevents":
                        {
                            MaxNumOfEvents = (item == string.Empty ? -1 : Int32.Parse(item));
                            break;
                        }
                        case "authenticationtype":
                        {
                            AuthenticationType = (item == string.Empty ? -1 : Int32.Parse(item));
                            break;
                        }
                        case "unitsofmeasurement":
                        {
                            // Because this assignment goes through the setter,
                            // PrevUnitsOfMeasurement takes the value held before loading, which on
                            // a freshly built object is the enum's default.
                            UnitsOfMeasurement = (CommonEnums.MeasurementSystem) UInt32.Parse(item);
                            break;
                        }
                        case "timeoutperiod":
                        {
                            // Unlike the sentinel group above, an empty value here throws and ends
                            // the load. If the key is absent, the field keeps its initial 30.
                            TimeoutPeriod = Int32.Parse(item);
                            break;
                        }
                        case "vmskeyframedelay":
                        {
                            VMSKeyFrameDelay = Int32.Parse(item);
                            break;
                        }
                        case "firstdayoftheweek":
                        {
                            FirstDayOfTheWeek = ((CommonEnums.StartOfWeekDays) UInt32.Parse(item));
                            break;
                        }
                        case "mjpegframerate":
                        {
                            MjpegFrameRate = Int32.Parse(item);
                            break;
                        }
                        case "ptzzoomdurationms":
                        {
                            // If this key is absent, the initial 50 stays in place.
                            PTZZoomDurationMS = Int32.Parse(item);
                            break;
                        }
                        case "panoramicmanualcalibration":
                        {
                            PanoramicManualCalibration = UInt32.Parse(item);
                            break;
                        }

                        case "showbandwidthsettings":
                        {
                            // This and the display switches that follow parse as plain ints with
                            // no empty-string sentinel, so an empty entry throws.
                            ShowBandwidthSettings = Int32.Parse(item);
                            break;
                        }
                        case "showviastab":
                        {
                            ShowVIASTab = Int32.Parse(item);
                            break;
                        }
                        case "showlocalid":
                        {
                            ShowLocalId = Int32.Parse(item);
                            break;
                        }
                        case "milestonesdktype":
                        {
                            MilestoneSDKType = Int32.Parse(item);
                            break;
                        }
                        case "displaysensorsandvmscameras":
                        {
                            DisplaySensorsAndVmsCameras = Int32.Parse(item);
                            break;
                        }
                        case "displayevents":
                        {
                            DisplayEvents = Int32.Parse(item);
                            break;
                        }
                        case "icmptimeout":
                        {
                            ICMPTimeout = Int32.Parse(item);
                            break;
                        }
                        case "icmpwarning":
                        {
                            ICMPWarning = Int32.Parse(item);
                            break;
                        }
                        case "appexecmode":
                            {
                                // The backing fields are set directly, skipping the setters, so no
                                // change notification is raised for these two values. Example:
                                // "Draviria,1,0" gives DisableOnWrongDir = true and DelayEventEnd
                                // = false. _AppExecMode itself is not assigned here.
                                _DisableOnWrongDir = GetDraviriaSettings(item, 1);
                                _DelayEventEnd = GetDraviriaSettings(item, 2);
                                break;
                            }
                    }
                }
            }
            catch (Exception ex)
            {
                // ex.ToString includes the stack trace. Settings assigned before the failing key
                // are kept, so the object can be left partly loaded.
                s_log.Error("Exception while reading config file. " + ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads one 0/1 flag out of a comma-separated AppExecMode value. The value must contain
        /// "draviria" in any letter case and split into at least three parts. Otherwise every flag
        /// is false. arg picks the part by index, so 1 is the first flag and 2 the second. Only
        /// "1", after trimming, counts as true. Example: "Draviria, 0 ,1" with arg 2 gives true.
        /// </summary>
        private bool GetDraviriaSettings(string val, int arg)
        {
            if (String.IsNullOrEmpty(val))
                return false;
            // The marker test ignores letter case and looks anywhere in the string, not only in
            // the first part. For example, "Mode,1,1,Draviria" passes the test and gives true for
            // arg 1.
            var lowerVal = val.ToLower();
            if (!lowerVal.Contains("draviria"))
                return false;
            // The split uses the original string, so the flag parts keep any spaces, which Trim
            // removes before the comparison.
            string[] getVals = val.Split(',');
            // Fewer than three parts means the flags are missing, so both read as false.
            // "Draviria,1" gives false for arg 1 as well.
            if (getVals.Length <= 2)
                return false;
            // arg is used directly as the split index. Part 0, which holds the marker in the
            // written format, is never read as a flag.
            if (arg == 1)
            {
                return (getVals[arg].Trim() == "1");
            }
            else if (arg == 2)
            {
                if (getVals.Length < 3)
                    return false;
                return (getVals[arg].Trim() == "1");
            } 
            // Any arg other than 1 or 2 gives false.
            return false;
        }
        #endregion //Ctor, Init

        #region Save

        /// <summary>
        /// Writes the recorded changes to the executable's config file. Returns false without
        /// opening the file when nothing has changed. Otherwise it writes each changed setting,
        /// saves and returns true. This method catches no exceptions, so one thrown while opening
        /// or saving the file reaches the caller and Changes is not cleared.
        /// </summary>
        public bool SaveSettings()
        {
            // When there are no changes, SettingsManagerChanges is left as the last save set it
            // and the file is not opened.
            if (Changes.Count <= 0)
            {
                s_log.Debug("No savVi-Manager configuration changes to save.");
                return false;
            }
            // Runs before the loop below sets any flag, so the flags raised during this save come
            // after this call.
            SettingsManagerChanges.Init();

            s_log.Debug("Saving savVi-Manager configuration changes.");
            // ConfigurationUserLevel.None opens the application's own configuration file, not a
            // per-user one.
            System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Each change is sent to a branch by comparing its key, with case-sensitive string
            // equality, against the name GetName returns for one backing field. "_skin" matches
            // but "_Skin" does not. A key that matches no branch is skipped and nothing is written
            // for it.
            foreach (var item in Changes)
            {
                if (item.Key == GetName(new { _gatewayPrimaryServerIp }))
                {
                    // Each branch removes the entry before adding it, so the key is written fresh
                    // with only the new value.
                    config.AppSettings.Settings.Remove("GatewayPrimaryServerIP");
                    config.AppSettings.Settings.Add("GatewayPrimaryServerIP", _gatewayPrimaryServerIp);
                }
                else if (item.Key == GetName(new { _gatewayBackupServerIp }))
                {
                    config.AppSettings.Settings.Remove("GatewayBackupServerIP");
                    config.AppSettings.Settings.Add("GatewayBackupServerIP", _gatewayBackupServerIp);
                }
                else if (item.Key == GetName(new { _webServicePort }))
                {
                    config.AppSettings.Settings.Remove("WebServicePort");
                    config.AppSettings.Settings.Add("WebServicePort", _webServicePort.ToString());
                }
                else if (item.Key == GetName(new { _webServiceBackupPort }))
                {
                    config.AppSettings.Settings.Remove("WebServiceBackupPort");
                    config.AppSettings.Settings.Add("WebServiceBackupPort", _webServiceBackupPort.ToString());
                }
                else if (item.Key == GetName(new { _thumbnailShowDetections }))
                {
                    config.AppSettings.Settings.Remove("ThumbnailShowDetections");
                    // Booleans are stored as "1" or "0", which is the form Init compares against
                    // 1.
                    string value = (_thumbnailShowDetections) ? "1" : "0";
                    config.AppSettings.Settings.Add("ThumbnailShowDetections", value);
                }
                else if (item.Key == GetName(new { _thumbnailSize}))
                {
                    // Only seven settings raise a flag on SettingsManagerChanges: thumbnail size,
                    // sensors filter, agents filter, tree state, maximum events,
                    // DisplaySensorsAndVmsCameras and DisplayEvents. The others are written
                    // without a flag.
                    SettingsManagerChanges.IsThumbnailSizeChanged = true;
                    config.AppSettings.Settings.Remove("ThumbnailSize");
                    config.AppSettings.Settings.Add("ThumbnailSize", ((uint)_thumbnailSize).ToString());
                }
                else if (item.Key == GetName(new { _thumbnaildisplayMode }))
                {
                    config.AppSettings.Settings.Remove("ThumbnailDisplayMode");
                    config.AppSettings.Settings.Add("ThumbnailDisplayMode", ((uint) _thumbnaildisplayMode).ToString());
                }
                else if (item.Key == GetName(new { _sensorsFilter }))
                {
                    SettingsManagerChanges.IsSensorsFilterChanged = true;
                    config.AppSettings.Settings.Remove("SensorsFilter");
                    config.AppSettings.Settings.Add("SensorsFilter", ((uint) _sensorsFilter).ToString());
                }
                else if (item.Key == GetName(new { _agentsFilter }))
                {
                    SettingsManagerChanges.IsAgentsFilterChanged = true;
                    config.AppSettings.Settings.Remove("AgentsFilter");
                    // Both sides are compared as int. InstallationPhysicalLocation becomes 1 and
                    // any other value becomes 0, matching the two-way mapping in Init.
                    int value = (int)_agentsFilter == (int)CommonEnums.AgentsFilterTypes.InstallationPhysicalLocation ? 1 : 0;
                    config.AppSettings.Settings.Add("AgentsFilter", value.ToString());
                }
                else if (item.Key == GetName(new { _collapseTreeOnStartup }))
                {
                    SettingsManagerChanges.IsTreeDefaultStateChanged = true;
                    config.AppSettings.Settings.Remove("CollapseTreeOnStartup");
                    // Collapsed is written as 1 and any other tree state as 0, which Init reads
                    // back as Expanded.
                    int value = (_collapseTreeOnStartup == CommonEnums.TreeDefaultTypes.Collapsed) ? 1 : 0;
                    config.AppSettings.Settings.Add("CollapseTreeOnStartup", value.ToString());
                }
                else if (item.Key == GetName(new { _skin }))
                {
                    config.AppSettings.Settings.Remove("Skin");
                    config.AppSettings.Settings.Add("Skin", ((uint) _skin).ToString());
                }
                else if (item.Key == GetName(new { _roiOpacity }))
                {
                    config.AppSettings.Settings.Remove("ROIOpacity");
                    // InvariantCulture is what keeps the text readable by Init.
                    config.AppSettings.Settings.Add("ROIOpacity", _roiOpacity.ToString(CultureInfo.InvariantCulture));
                }
                else if (item.Key == GetName(new { _maxVmsDisplayThumbnails }))
                {
                    config.AppSettings.Settings.Remove("MaxVmsDisplayThumbnails");
                    config.AppSettings.Settings.Add("MaxVmsDisplayThumbnails", _maxVmsDisplayThumbnails.ToString());
                }
                else if (item.Key == GetName(new { _displayVmsThumbnails }))
                {
                    config.AppSettings.Settings.Remove("DisplayVmsThumbnails");
                    string value = (_displayVmsThumbnails) ? "1" : "0";
                    config.AppSettings.Settings.Add("DisplayVmsThumbnails", value);
                }
                else if (item.Key == GetName(new { _cameraNameFilter }))
                {
                    config.AppSettings.Settings.Remove("CameraNameFilter");
                    var value = _cameraNameFilter;
                    config.AppSettings.Settings.Add("CameraNameFilter", value);
                }
                else if (item.Key == GetName(new { _ptzIpCameras }))
                {
                    config.AppSettings.Settings.Remove("PtzIpCameras");
                    var value = _ptzIpCameras;
                    config.AppSettings.Settings.Add("PtzIpCameras", value);
                }
                else if (item.Key == GetName(new { _supportVMS }))
                {
                    config.AppSettings.Settings.Remove("SupportVMS");
                    // -1 is written as an empty string and any other value as its number, so 3
                    // gives "3". Init reads the empty string back as -1.
                    var value = (_supportVMS != -1) ? _supportVMS.ToString() : "";
                    config.AppSettings.Settings.Add("SupportVMS", value);
                }
                else if (item.Key == GetName(new { _forceRuleActions }))
                {
                    config.AppSettings.Settings.Remove("ForceRuleActions");
                    var value = (_forceRuleActions != -1) ? _forceRuleActions.ToString() : "";
                    config.AppSettings.Settings.Add("ForceRuleActions", value);
                }
                else if (item.Key == GetName(new { _forceAllSensorsConnected }))
                {
                    config.AppSettings.Settings.Remove("ForceAllSensorsConnected");
                    var value = (_forceAllSensorsConnected != -1) ? _forceAllSensorsConnected.ToString() : "";
                    config.AppSettings.Settings.Add("ForceAllSensorsConnected", value);
                }
                else if (item.Key == GetName(new { _hasEmbeddedAgents }))
                {
                    config.AppSettings.Settings.Remove("HasEmbeddedAgents");
                    var value = (_hasEmbeddedAgents != -1) ? _hasEmbeddedAgents.ToString() : "";
                    config.AppSettings.Settings.Add("HasEmbeddedAgents", value);
                }
                else if (item.Key == GetName(new { _hasVapAgents }))
                {
                    config.AppSettings.Settings.Remove("HasVapAgents");
                    var value = (_hasVapAgents != -1) ? _hasVapAgents.ToString() : "";
                    config.AppSettings.Settings.Add("HasVapAgents", value);
                }
                else if (item.Key == GetName(new { _maxNumOfEvents }))
                {
                    SettingsManagerChanges.IsMaxEventsChanged = true;
                    config.AppSettings.Settings.Remove("MaxNumOfEvents");
                    var value = (_maxNumOfEvents != -1) ? _maxNumOfEvents.ToString() : "";
                    config.AppSettings.Settings.Add("MaxNumOfEvents", value);
                }
                else if (item.Key == GetName(new { _authenticationType }))
                {
                    config.AppSettings.Settings.Remove("AuthenticationType");
                    var value = (_authenticationType != -1) ? _authenticationType.ToString() : "";
                    config.AppSettings.Settings.Add("AuthenticationType", value);
                }
                else if (item.Key == GetName(new { _unitsOfMeasurement }))
                {
                    config.AppSettings.Settings.Remove("UnitsOfMeasurement");
                    // Enums are saved as their numeric value cast to uint, the form Init reads
                    // with UInt32.Parse.
                    config.AppSettings.Settings.Add("UnitsOfMeasurement", ((uint) _unitsOfMeasurement).ToString());
                }
                else if (item.Key == GetName(new { _timeoutPeriod }))
                {
                    config.AppSettings.Settings.Remove("TimeoutPeriod");
                    // Int settings outside the sentinel group are written as plain numbers. A
                    // value of -5 is written as "-5", which Int32.Parse in Init accepts.
                    var value = _timeoutPeriod;
                    config.AppSettings.Settings.Add("TimeoutPeriod", value.ToString());
                }
                else if (item.Key == GetName(new { _vmsKeyFrameDelay }))
                {
                    config.AppSettings.Settings.Remove("VMSKeyFrameDelay");
                    var value = _vmsKeyFrameDelay;
                    config.AppSettings.Settings.Add("VMSKeyFrameDelay", value.ToString());
                }
                else if (item.Key == GetName(new { _firstDayOfTheWeek }))
                {
                    config.AppSettings.Settings.Remove("FirstDayOfTheWeek");
                    config.AppSettings.Settings.Add("FirstDayOfTheWeek", ((uint) _firstDayOfTheWeek).ToString());
                }
                else if (item.Key == GetName(new { _mjpegFrameRate }))
                {
                    config.AppSettings.Settings.Remove("MjpegFrameRate");
                    var value = _mjpegFrameRate;
                    config.AppSettings.Settings.Add("MjpegFrameRate", value.ToString());
                }
                else if (item.Key == GetName(new { _PTZZoomDurationMS }))
                {
                    config.AppSettings.Settings.Remove("PTZZoomDurationMS");
                    var value = _PTZZoomDurationMS;
                    config.AppSettings.Settings.Add("PTZZoomDurationMS", value.ToString());
                }
                else if (item.Key == GetName(new { _panoramicManualCalibration }))
                {
                    config.AppSettings.Settings.Remove("PanoramicManualCalibration");
                    var value = _panoramicManualCalibration;
                    config.AppSettings.Settings.Add("PanoramicManualCalibration", value.ToString());
                }
                else if (item.Key == GetName(new { _showBandwidthSettings }))
                {
                    config.AppSettings.Settings.Remove("ShowBandwidthSettings");
                    var value = _showBandwidthSettings;
                    config.AppSettings.Settings.Add("ShowBandwidthSettings", value.ToString());
                }
                else if (item.Key == GetName(new { _showVIASTab }))
                {
                    config.AppSettings.Settings.Remove("ShowVIASTab");
                    var value = _showVIASTab;
                    config.AppSettings.Settings.Add("ShowVIASTab", value.ToString());
                }
                else if (item.Key == GetName(new { _showLocalId }))
                {
                    config.AppSettings.Settings.Remove("ShowLocalId");
                    var value = _showLocalId;
                    config.AppSettings.Settings.Add("ShowLocalId", value.ToString());
                }
                else if (item.Key == GetName(new { _milestoneSDKType }))
                {
                    config.AppSettings.Settings.Remove("MilestoneSDKType");
                    var value = _milestoneSDKType;
                    config.AppSettings.Settings.Add("MilestoneSDKType", value.ToString());
                }
                else if (item.Key == GetName(new { _displaySensorsAndVmsCameras }))
                {
                    config.AppSettings.Settings.Remove("DisplaySensorsAndVmsCameras");
                    SettingsManagerChanges.IsDisplayVmsCamerasChanged = true;
                    var value = _displaySensorsAndVmsCameras;
                    config.AppSettings.Settings.Add("DisplaySensorsAndVmsCameras", value.ToString());
                }
                else if (item.Key == GetName(new { _displayEvents }))
                {
                    config.AppSettings.Settings.Remove("DisplayEvents");
                    SettingsManagerChanges.IsDisplayEventsChanged = true;
                    var value = _displayEvents;
                    config.AppSettings.Settings.Add("DisplayEvents", value.ToString());
                }
                else if (item.Key == GetName(new { _ICMPTimeout }))
                {
                    config.AppSettings.Settings.Remove("ICMPTimeout");
                    var value = _ICMPTimeout;
                    config.AppSettings.Settings.Add("ICMPTimeout", value.ToString());
                }
                else if (item.Key == GetName(new { _ICMPWarning }))
                {
                    config.AppSettings.Settings.Remove("ICMPWarning");
                    var value = _ICMPWarning;
                    config.AppSettings.Settings.Add("ICMPWarning", value.ToString());
                }
                else if (item.Key == GetName(new { _AppExecMode }) || item.Key == GetName(new { _DisableOnWrongDir })
                    || item.Key == GetName(new { _DelayEventEnd }))
                {
                    // Any of three keys leads here: the text property and the two flags. If more
                    // than one of them changed, the entry is rewritten once per change, each time
                    // with the same value.
                    config.AppSettings.Settings.Remove("AppExecMode");
                    // The stored value is always rebuilt from the two flags in the fixed form
                    // "Draviria,d,e", whatever text _AppExecMode holds. Example: DisableOnWrongDir
                    // true and DelayEventEnd false give "Draviria,1,0". This keeps the format that
                    // GetDraviriaSettings parses.
                    var value = String.Format("{0},{1},{2}","Draviria",
                        (_DisableOnWrongDir ? "1" : "0"), (_DelayEventEnd ? "1" : "0"));
                    config.AppSettings.Settings.Add("AppExecMode", value);
                }
            }
            // ConfigurationSaveMode.Modified writes only the modified properties to the file.
            config.Save(ConfigurationSaveMode.Modified);
            // Without this refresh, ConfigurationManager.AppSettings would keep returning its
            // cached values, and a later Init could read the settings as they were before this
            // save.
            ConfigurationManager.RefreshSection("appSettings");
            // Changes is cleared only after the file has been saved. If the save throws, the
            // changes stay, and a later call to SaveSettings writes them again.
            Changes.Clear();
            return true;
        }

        #endregion //Save

        /// <summary>
        /// Returns the name of the only property of an anonymous object. new { _skin } creates a
        /// property named after the field, so GetName(new { _skin }) returns "_skin". The class
        /// constraint fits because anonymous types are reference types. GetProperties does not
        /// guarantee any order, and each call here passes exactly one member, so index 0 is always
        /// that member.
        /// </summary>
        private static string GetName<T>(T item) where T : class
        {
            return item.GetType().GetProperties()[0].Name;
        }
        #endregion //Methods
    }
}
