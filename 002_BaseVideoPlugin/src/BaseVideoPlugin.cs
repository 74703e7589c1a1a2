/*
 * Defines the abstract contract a video-management plugin fulfils and the data types that cross
 * it. A VMSConnectionInfo, such as the one PluginInfoParser builds, is copied in through the
 * constructor. Subclasses implement connecting, camera listing, thumbnails, playback and export,
 * and report results through the abstract events with EventImageDataEventArgs, sensor lists or
 * status flags. ThumbnailQueryInfo carries one thumbnail request together with its retry and
 * receipt state. The working mode and the thumbnail stop flag are static, so all plugin instances
 * share them, and two enums add alias names that map onto existing values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows;
using log4net;


namespace BaseVideoPlugin
{
    /// <summary>
    /// Subclasses start at Normal speed through BasePlugin and must supply every event and abstract
    /// member; only GetThumbnailsMiraTia and ResumePlayback(DateTime) come with bodies, and both
    /// forward to abstract members.
    /// </summary>
    public abstract class VideoPlugin : BasePlugin
    {
        protected const uint FrameRate_ = 10;

        protected const string replicatedCamera = "__PELNONIX_REPLICATED__CAMERA__";

        protected VMSConnectionInfo ConnectionInfo_;
        /// <summary>
        ///  Used for replayed video camera. 
        /// </summary>
        protected string PlaybackCameraId_ = null;

        protected bool IsVideoPausedBefore_ = false;
        /// <summary>
        /// Both start as the local time when the plugin is constructed, not when playback begins.
        /// </summary>
        protected DateTime PlaybackStartTime_ = DateTime.Now;
        protected DateTime PlaybackStopTime_ = DateTime.Now;

        protected DateTime TimeBeforeExport_;
        protected DateTime ExportTime_;

        protected DateTime PreviewFrameTime_;
        protected DateTime LastSentFrameTime_;

        /// <summary>
        /// Static and set to Thumbnails once per process, so a mode written by one plugin instance
        /// is the mode every other instance reads.
        /// </summary>
        protected static PluginWorkingMode PluginWorkingMode = PluginWorkingMode.Thumbnails;

        /// <summary>
        /// Null until a subclass assigns it, unlike CameraThumbList which starts empty, so check it
        /// before iterating.
        /// </summary>
        protected List<SensorInfo> VMSSensorList = null;

        /// <summary>
        /// Starts empty, so items can be added without a null check.
        /// </summary>
        protected List<string> CameraThumbList = new List<string>();
        protected bool GotCameraImage = false;
        public bool IsSummary { get; set; }
        /// <summary>
        /// VMSConnectionInfo is a struct, so the getter hands out a copy: setting one field through
        /// this property does not compile, and a changed copy must be assigned back whole.
        /// </summary>
        public VMSConnectionInfo ConnectionInfo 
        { 
            get{return ConnectionInfo_;}
            set { ConnectionInfo_ = value; }
        }
        public bool IsExportStarted { get; set; }
        /// <summary>
        /// The only virtual property, letting a subclass derive connection state instead of storing
        /// it in the auto-property.
        /// </summary>
        public virtual bool IsConnected { get; set; }
        public bool IsConnecting { get; set; }

        /// <summary>
        /// Static like the working mode, so setting it through one instance sets the flag seen by
        /// all of them.
        /// </summary>
        protected static bool StopThumbs_ { get; set; }

        protected string CurrentCamera = null;
        protected int CurrentCameraIndex;
        public DateTime MovieOffset { get; set; }
        public int VMSKeyFrameDelay { get; set; }
        /// <summary>
        /// This is an instance field; because it is keyed to VideoPlugin, subclass messages log
        /// under the base type's logger name.
        /// </summary>
        protected ILog s_log = LogManager.GetLogger(typeof(VideoPlugin));

        /// <summary>
        /// Copies the struct, so later edits to the caller's variable never reach the plugin;
        /// BasePlugin's constructor has already set PlaybackSpeed to Normal.
        /// </summary>
        public VideoPlugin(VMSConnectionInfo info)
        {
            ConnectionInfo_ = info;
        }

        /// <summary>
        /// Abstract events leave how each is stored and when it fires to the subclass.
        /// </summary>
        public abstract event EventImageReadyEventHandler EventImageReady;
        public abstract event EventImageReadyEventHandler VideoFrameReady;
        public abstract event VMSConnectionErrorHandler VMSConnectionError;
        public abstract event EventHandler VMSConnectionSucceeded;
        public abstract event EventHandler GetThumbnailsFinished;
        public abstract event SendImageHandler SendImage;
        public abstract event EndExportHandler EndExport;
        public abstract event Connection_MadeHandler Connection_Made;
        public abstract event UpdateSensorImageHandler UpdateSensorImage;
        public abstract event CameraListReadyHandler CameraListReady;

        public abstract void ExportVideo(int vmsId, string CameraID, DateTime start, DateTime finish, DateTime offset, bool playMode);
        public abstract void FinishExport();
        public abstract void GetThumbnails(List<ThumbnailQueryInfo> times);
        /// <summary>
        /// Defaults to the normal thumbnail path; override only where MiraTia mode needs
        /// different handling.
        /// </summary>
        public virtual void GetThumbnailsMiraTia(List<ThumbnailQueryInfo> times) 
        {
            GetThumbnails(times);
        }
        public abstract void StartPlayback(int vmsId, string CameraID, DateTime start, DateTime finish);
        public abstract void StopPlayback();
        public abstract void PausePlayback();
        public abstract void ResumePlayback();
        public abstract void StopThumbsSending();
        public abstract void UpdateSearchQueryStatus(bool isFinished);
        public abstract void SaveEventVideo(DateTime start, DateTime end, string fileName);
        public abstract void ShutdownPlugin();
        public abstract void RunPlayback(DateTime start, DateTime end, DateTime current);

        public abstract void Connect();
        public abstract void GetCameras();
        public abstract void GetCameraThumbnails();
        public abstract void GetCameraThumbnails(List<string> cameraList);
        /// <summary>
        /// Ignores resumeFromTime and resumes wherever the subclass's parameterless ResumePlayback
        /// does; a subclass overrides this to honour the time.
        /// </summary>
        public virtual void ResumePlayback(DateTime resumeFromTime)
        {
            ResumePlayback();
        }
    }

    

    /// <summary>
    /// One thumbnail request held in public mutable fields, so code holding the instance can update
    /// its receipt and retry state in place.
    /// </summary>
    public class ThumbnailQueryInfo
    {
        public DateTime EventTime;
        public DateTime TrailStartTime;
        public DateTime TrailEndTime;
        public uint SensorId;
        public uint AmpPort;
        public string SourceStreamInfo;
        public int VmsId;
        public bool HasRecording = true;
        public DateTime OfflineSearchStart = DateTime.MinValue;

        public bool FrameReceived = false;
        public int RetriesNumber = 0;
        public string FilePath;
        public uint Offset;

        /// <summary>
        /// Leaves every time at DateTime.MinValue, numbers at zero and strings null, apart from the
        /// initialised fields above.
        /// </summary>
        public ThumbnailQueryInfo() { }

        public ThumbnailQueryInfo(DateTime date, uint id, uint ampPort, string sourceStreamInfo,
            DateTime trailStartTime, DateTime trailEndTime
            , int vmsId)
        {
            EventTime = date;
            SensorId = id;
            AmpPort = ampPort;
            SourceStreamInfo = sourceStreamInfo;
            TrailStartTime = trailStartTime;
            TrailEndTime = trailEndTime;
            VmsId = vmsId;
            
        }

        /// <summary>
        /// Copies only the seven request fields; field initialisers run again, so the copy starts
        /// with HasRecording true, FrameReceived false, RetriesNumber 0 and a null FilePath,
        /// whatever the source held.
        /// </summary>
        public ThumbnailQueryInfo(ThumbnailQueryInfo source) :
            this(
            source.EventTime, source.SensorId, source.AmpPort, source.SourceStreamInfo, 
            source.TrailStartTime, source.TrailEndTime, source.VmsId)
        {            
        }
    }

    /// <summary>
    /// Used for communication between plugins and VMSServerInstance.
    /// </summary>
    public class EventImageDataEventArgs : EventArgs
    {
        /// <summary>
        /// Represents time of event (or image which is being sent)
        /// </summary>
        public DateTime EventTime;
        /// <summary>
        /// Time of the image itself: the five-argument constructor makes it equal EventTime, the
        /// six-argument one takes it separately.
        /// </summary>
        public DateTime EventImageTime;
        /// <summary>
        /// Sensor Identificator
        /// </summary>
        public uint SensorId;
        public string SourceStreamInfo;
        /// <summary>
        /// Thumb itself
        /// </summary>
        public ImageSource Thumb;
        /// <summary>
        /// This is the filename of the VMS stored video containing the image.
        /// Used by Hanwha only.
        /// </summary>
        public string FileName = string.Empty;
        /// <summary>
        /// Image retrieved from VMS stored video at this offset.
        /// Used by Hanwha only.
        /// </summary>
        public uint FileOffsetMSec;
        /// <summary>
        /// Is the plugin retrieving images from a MFID file.
        /// Used by Hanwha only.
        /// </summary>
        public bool IsFilePlugin;
        /// <summary>
        /// Actual resolution of the video buffer.
        /// </summary>
        public Size ImageResolution;
        /// <summary>
        /// No constructor sets these, so they stay TimeSpan.Zero and Success until assigned.
        /// </summary>
        public TimeSpan ClipDuration;
        public VideoStatus VideoStatus;
        /// <summary>
        /// Rebuilding ImageResolution through the WPF Size constructor rejects negative sizes, so
        /// passing Size.Empty, whose dimensions are negative infinity, throws ArgumentException.
        /// </summary>
        public EventImageDataEventArgs(
            DateTime date,
            uint id,
            string sourceStreamInfo,
            ImageSource thumb,
            Size imageResolution)
        {
            EventTime = date;
            EventImageTime = date;
            SensorId = id;
            SourceStreamInfo = sourceStreamInfo;
            Thumb = thumb;
            ImageResolution = new Size(imageResolution.Width, imageResolution.Height);
        }

        public EventImageDataEventArgs(            
            DateTime date,
            DateTime ImageDate,
            uint id,
            string sourceStreamInfo,
            ImageSource thumb,
            Size imageResolution)
        {
            EventTime = date;
            EventImageTime = ImageDate;
            SensorId = id;
            SourceStreamInfo = sourceStreamInfo;
            Thumb = thumb;
            ImageResolution = new Size(imageResolution.Width, imageResolution.Height);
        }

        /// <summary>
        /// Thumb is deep-cloned with ImageSource.Clone, so args.Thumb must not be null; the
        /// receiver gets an image it can change without touching the source's.
        /// </summary>
        public EventImageDataEventArgs(EventImageDataEventArgs args)
        {
            EventTime = args.EventTime;
            SensorId = args.SensorId;
            SourceStreamInfo = args.SourceStreamInfo;
            Thumb = args.Thumb.Clone();
            ImageResolution = new Size(args.ImageResolution.Width, args.ImageResolution.Height);
            FileName = args.FileName;
            FileOffsetMSec = args.FileOffsetMSec;
            IsFilePlugin = args.IsFilePlugin;
            ImageResolution = args.ImageResolution;
            
        }
    }

    /// <summary>
    /// Value type: each assignment, argument pass or property read copies all of its fields.
    /// </summary>
    public struct VMSConnectionInfo
    {
        public int ID;
        public bool IsWinAuthentication;
        public string Address;

        ///Used for backup server address in FLIR
        public string FailoverServerAddress;
        public uint Port;
        public string UserName;
        public string Password;
        public string Domain;
        public string ValnebexNetAPIPath;
        public ValnebexClientMode ValnebexClientMode;
        public VideoPluginType VideoPlugin_Type; 
        public string MilestoneType;
        /// <summary>
        /// Both constructors and PluginInfoParser's initializer put 9999 here; any other way of
        /// building the struct leaves zero.
        /// </summary>
        public uint MaxThumbnails;
        public string NameFilterString;
        public bool FetchThumbnails;
        //this is true only when we are in MiraTia mode
        public bool IsMiraTia;
        public int WorkMode;

        /// <summary>
        /// Only Genetec uses this flag though it may be extended for all plugins.
        /// </summary>
        public uint Https;
        /// <summary>
        /// Fully initializes the class members.
        /// </summary>
        public VMSConnectionInfo(
            int id,
            string address,
            string failoverserveraddress,
            uint port,
            string user,
            string pass,
            string domain,
            string valnebexPath,
            ValnebexClientMode valnebexMode,
            VideoPluginType pluginType,
            string milestoneType,
            bool isWinAuthentication,
            uint https
            ) : this(id, address, failoverserveraddress, port, user, pass, domain, valnebexPath, valnebexMode, pluginType, milestoneType, isWinAuthentication, false, https)
        {
        }

        /// <summary>
        /// Assigns all 18 fields, as a struct constructor must; the thirteen-argument overload
        /// arrives here with isMiraTia set to false.
        /// </summary>
        public VMSConnectionInfo(
            int id,
            string address,
            string failoverserveraddress,
            uint port,
            string user,
            string pass,
            string domain,
            string valnebexPath,
            ValnebexClientMode valnebexMode,
            VideoPluginType pluginType,
            string milestoneType,
            bool isWinAuthentication,
            bool isMiraTia,
            uint https
            )
        {
            ID = id;
            Address = address;
            FailoverServerAddress = failoverserveraddress;
            Port = port;
            UserName = user;
            Password = pass;
            Domain = domain;
            ValnebexNetAPIPath = valnebexPath;
            ValnebexClientMode = valnebexMode;
            VideoPlugin_Type = pluginType;
            MilestoneType = milestoneType;
            IsWinAuthentication = isWinAuthentication;
            // Defaults set here only apply through these constructors; an object initializer
            // leaves WorkMode 0 unless it sets it.
            MaxThumbnails = 9999;
            NameFilterString = string.Empty;
            FetchThumbnails = true;
            IsMiraTia = isMiraTia;
            WorkMode = 1;
            Https = https;
        }
    }

    public enum ValnebexClientMode
    {
        Normal = 0,
        SimpleWorkstation = 1,
        Adaptive = 2
    };

    /// <summary>
    /// Mode of the current plugin instance
    /// </summary>
    public enum PluginWorkingMode
    {
        /// <summary>
        /// Value 0, so it is also the default of this enum and the static mode VideoPlugin starts
        /// in.
        /// </summary>
        Thumbnails = 0,
        VideoPlayback = 1,
        VideoExport = 2,
        CameraThumbnails = 3
    }
    
    public enum VideoPluginType
    {
        None = 0,
        Milestone = 1,       
        MilestoneMIPSdk = 2,
        OnSSI = 3,
        Valnebex = 4,   
        Genetec = 5, //Is edition is "Standard", StandardEdition setting is selected
        GenetecSC = 6, //Is edition is "Standard", SecurityCenterEdition setting is selected
        Cisco = 7,
        Verint = 8,
        Axis = 9,
        DVTel = 10,
        CiscoVSOM = 11,
        Pelco = 12,
        Geutebruck = 13,
        ISS = 14,
        FlirLatitude = 15,
        Hanwha = 16,
        UltraIP = 17,
        FileVideoPlugin = 18,
        UltraIP2 = 19,
        Eagle = 20,
        QLearning = 21,
        VideoOS = 22,
        // Other spellings the client parts use for the same types.
        Unknown = None,
        MILESTONE_PLUGIN = Milestone,
        MilestoneSDK19R1 = MilestoneMIPSdk,
        CiscoMultiPane = CiscoVSOM,
        /// <summary>
        /// Both file aliases equal 18, so after conversion neither name can be told from
        /// FileVideoPlugin, and a switch cannot carry case labels for an alias and its target
        /// together.
        /// </summary>
        FILE_PLUGIN = FileVideoPlugin,
        VIRTUALSITE_PLUGIN = FileVideoPlugin
    }
}
