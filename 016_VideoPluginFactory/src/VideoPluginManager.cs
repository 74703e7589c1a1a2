/*
 * Keeps one VideoPlugin per VMS id and routes calls and events between callers and those plugins.
 * Plugins come from the single-plugin constructor or from AddVms, which builds them through
 * VideoPluginFactory; each stored plugin gets its events subscribed so the manager re-raises them
 * to its own subscribers, and ShutdownPlugin removes those subscriptions. Playback commands act on
 * one current VMS, set by the first constructor or by StartPlayback, while thumbnail and setting
 * updates go to every plugin. Two helpers compute event offsets and file paths with a freshly
 * built FileVideoPlugin, apart from the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using BaseVideoPlugin;
using FileVideoPlugin;
using VMSAdapterPlugin;

namespace VideoPluginFactory
{
    public class VideoPluginManager : BasePluginManager
    {
        private ILog s_log = LogManager.GetLogger(typeof(VideoPluginManager));
        protected PluginWorkingMode PluginWorkingMode;
        protected DateTime PlaybackStartTime_ = DateTime.Now;
        protected DateTime PlaybackStopTime_ = DateTime.Now;
        /// <summary>
        /// Id of the VMS that playback commands target; -1 means none is chosen, and playback calls
        /// then return without doing anything.
        /// </summary>
        protected int _CurrentPlayingVms = -1;

        #region Events

        public event Connection_MadeHandler Connection_Made;
        public event UpdateSensorImageHandler UpdateSensorImage;
        public event CameraListReadyHandler CameraListReady;
        public event BaseVideoPlugin.EventImageReadyEventHandler EventImageReady;
        public event BaseVideoPlugin.EventImageReadyEventHandler VideoFrameReady;
        public event VMSConnectionErrorHandler VMSConnectionError;
        public event EventHandler GetThumbnailsFinished;
        public int VMSKeyFrameDelay { get; set; }

        #endregion

        /// <summary>
        /// Wraps one existing plugin: it becomes the current playing VMS at once and its events are
        /// subscribed.
        /// </summary>
        public VideoPluginManager(VideoPlugin videoPlugin, int vmsId)
        {
            MyVideoPluginsDictionary = new Dictionary<int, BasePlugin>();
            MyVideoPluginsDictionary.Add(vmsId, videoPlugin);
            _CurrentPlayingVms = vmsId;
            Regiser(videoPlugin);
        }

        /// <summary>
        /// Installed ends up false if any entry fails in AddVms, and stays true for an empty list.
        /// VMSKeyFrameDelay is set before the loop because AddVms copies it into each new plugin.
        /// Example: ids 1, 2, 1 give plugins 1 and 2, the duplicate 1 fails, and Installed is
        /// false. The current VMS stays -1 until StartPlayback runs.
        /// </summary>
        public VideoPluginManager(List<VMSConnectionInfo> connInfo, int vmsFrameDelay)
        {
            VMSKeyFrameDelay = vmsFrameDelay;
            MyVideoPluginsDictionary = new Dictionary<int, BasePlugin>();
            Installed = true;
            foreach (var conInfo in connInfo)
            {
                if(!AddVms(conInfo))
                    Installed = false;
            }
        }

        public bool IsVmsPluginsCreated
        {
            get { return (MyVideoPluginsDictionary.Any()); }
        }

        /// <summary>
        /// Every subscription made here is matched in UnRegiser; a plugin registered twice would
        /// forward each event twice.
        /// </summary>
        private void Regiser(VideoPlugin plugin)
        {
            plugin.Connection_Made += MyVideoPlugin_Connection_Made;
            plugin.CameraListReady += MyVideoPlugin_CameraListReady;
            plugin.UpdateSensorImage += MyVideoPlugin_UpdateSensorImage;
            plugin.EventImageReady += MyVideoPlugin_EventImageReady;
            plugin.VideoFrameReady += MyVideoPlugin_VideoFrameReady;
            plugin.VMSConnectionError += MyVideoPlugin_VMSConnectionError;
            plugin.VMSConnectionSucceeded += MyVideoPlugin_VMSConnectionSucceeded;
            plugin.GetThumbnailsFinished += MyVideoPlugin_GetThumbnailsFinished;
        }

        private void UnRegiser(VideoPlugin plugin)
        {
            plugin.Connection_Made -= MyVideoPlugin_Connection_Made;
            plugin.CameraListReady -= MyVideoPlugin_CameraListReady;
            plugin.UpdateSensorImage -= MyVideoPlugin_UpdateSensorImage;
            plugin.EventImageReady -= MyVideoPlugin_EventImageReady;
            plugin.VideoFrameReady -= MyVideoPlugin_VideoFrameReady;
            plugin.VMSConnectionError -= MyVideoPlugin_VMSConnectionError;
            plugin.VMSConnectionSucceeded -= MyVideoPlugin_VMSConnectionSucceeded;
            plugin.GetThumbnailsFinished -= MyVideoPlugin_GetThumbnailsFinished;
        }

        void MyVideoPlugin_VideoFrameReady(object sender, EventImageDataEventArgs args)
        {
            if (VideoFrameReady != null)
                VideoFrameReady(sender, args);

        }
        void MyVideoPlugin_GetThumbnailsFinished(object sender, EventArgs e)
        {
            if (GetThumbnailsFinished != null)
                GetThumbnailsFinished(sender, e);
        }

        /// <summary>
        /// Clears the plugin's connecting flag before forwarding, so IsConnecting no longer counts
        /// it once a connection attempt has failed. The sender is cast to VideoPlugin.
        /// </summary>
        void MyVideoPlugin_VMSConnectionError(object sender, VMSConnectionErrorArgs e)
        {
            ((VideoPlugin)sender).IsConnecting = false;
            if (VMSConnectionError != null)
                VMSConnectionError(sender, e);
        }
        void MyVideoPlugin_VMSConnectionSucceeded(object sender, EventArgs e)
        {
            ((VideoPlugin)sender).IsConnecting = false;
        }

        /// <summary>
        /// An arriving event image also counts as the end of connecting, so the flag is cleared
        /// here as well.
        /// </summary>
        private void MyVideoPlugin_EventImageReady(object sender, EventImageDataEventArgs args)
        {
            ((VideoPlugin)sender).IsConnecting = false;
            if (EventImageReady != null)
                EventImageReady(sender, args);
        }

        private void MyVideoPlugin_UpdateSensorImage(string SourceStreamInfo, byte[] image)
        {
            if (UpdateSensorImage != null)
                UpdateSensorImage(SourceStreamInfo, image);
        }

        private void MyVideoPlugin_CameraListReady(List<SensorInfo> SensorList)
        {
            if (CameraListReady != null)
                CameraListReady(SensorList);
        }

        private void MyVideoPlugin_Connection_Made(bool Success)
        {
            if (Connection_Made != null)
                Connection_Made(Success);
        }

        #region Vars

        /// <summary>
        /// True as soon as one plugin reports it is connecting; false for an empty dictionary.
        /// </summary>
        public bool IsConnecting
        {
            get
            {
                foreach (var VideoPlugin in MyVideoPluginsDictionary)
                {
                    var plugin = (VideoPlugin) VideoPlugin.Value;
                    if (plugin.IsConnecting)
                        return true;
                }
                return false;
            }
        }

        public bool Installed { get; set; }

        #endregion

        #region Functions

        public bool IsConnected(int vmsId)
        {
            if (!MyVideoPluginsDictionary.ContainsKey(vmsId))
                return false;


            // A stored null value reads as not connected.
            var plugin = (VideoPlugin) MyVideoPluginsDictionary[vmsId];
            return plugin != null && plugin.IsConnected;
        }

        public bool VmsExist(int vmsId)
        {
            if (!MyVideoPluginsDictionary.ContainsKey(vmsId))
                return false;
            return true;
        }


        /// <summary>
        /// add vms
        /// </summary>
        /// <returns>true if adding was successful, false otherwise</returns>
        public bool AddVms(VMSConnectionInfo connInfo)
        {
            // Any exception during creation or insertion, such as Dictionary.Add rejecting an id
            // that is already present, is logged and turned into false. The plugin is then neither
            // stored nor subscribed.
            VideoPlugin plugin;
            try
            {
                s_log.Debug("Creating VMS plugin...");
                plugin = VideoPluginFactory.CreateVideoPlugin(connInfo);

                if (plugin == null)
                {
                    s_log.Debug("Cannot create VMS plugin");
                    return false;
                }

                plugin.VMSKeyFrameDelay = VMSKeyFrameDelay;
                MyVideoPluginsDictionary.Add(connInfo.ID, plugin);
            }
            catch (Exception ex)
            {
                s_log.Debug("Error creating VMS plugin. Exception: " + ex.ToString());
                return false;
            }
            // Subscribing only after a successful Add keeps event handlers off plugins that never
            // made it into the dictionary.
            Regiser(plugin);
            return true;

        }

        /// <summary>
        /// Returns true on the first connected plugin; false when none are connected or the
        /// dictionary is empty.
        /// </summary>
        public bool IsAnyConnected()
        {
            foreach (var VideoPlugin in MyVideoPluginsDictionary)
            {
                var plugin = (VideoPlugin) VideoPlugin.Value;
                if (plugin.IsConnected)
                {
                    return true;
                }
            }
            return false;
        }

        public string VideoPlugin_Type
        {
            // Runtime class name of whichever plugin the dictionary yields first; Enumerable.First
            // throws if no plugin exists.
            get { return MyVideoPluginsDictionary.Values.First().GetType().Name; }
        }

        public VideoPluginType GetVideoPluginType(int vmsId)
        {
            try
            {
                // A missing id or a failed cast both land in the catch and give
                // VideoPluginType.None.
                return ((VideoPlugin)MyVideoPluginsDictionary[vmsId]).ConnectionInfo.VideoPlugin_Type;
            }
            catch
            {
                return VideoPluginType.None;
            }
        }

        /// <summary>
        /// Splits the queries by VmsId and sends each plugin only its own share. Example: queries
        /// for ids 3, 3 and 5 with plugins 3 and 4 send two queries to plugin 3, nothing to plugin
        /// 4, and drop the query for 5.
        /// </summary>
        public void GetThumbnails(List<ThumbnailQueryInfo> times)
        {
            foreach (var VideoPlugin in MyVideoPluginsDictionary)
            {
                var queryList = times.Where(t => (t.VmsId == VideoPlugin.Key)).ToList();
                if (queryList.Count > 0)
                {
                    ((VideoPlugin) VideoPlugin.Value).GetThumbnails(queryList);
                }
            }
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an unknown id.
        /// </summary>
        public void Connect(int vmsId)
        {
            BasePlugin plugin = MyVideoPluginsDictionary[vmsId];
            ((VideoPlugin)plugin).Connect();
        }


        public void GetCameras()
        {
            // Asks only the plugin the dictionary yields first; throws if none exist.
            BasePlugin plugin = MyVideoPluginsDictionary.Values.First();
            ((VideoPlugin)plugin).GetCameras();
        }

        public void GetCameraThumbnails(int vmsId)
        {
            BasePlugin plugin = MyVideoPluginsDictionary[vmsId];
            ((VideoPlugin)plugin).GetCameraThumbnails();
        }

        /// <summary>
        /// Among VMSGeneralPlugin instances only the first the enumeration yields is told to stop;
        /// every plugin of any other type is told individually.
        /// </summary>
        public void StopThumbnails()
        {
            var first = false;
            foreach (var VideoPlugin in MyVideoPluginsDictionary)
            {
                if (VideoPlugin.Value is VMSGeneralPlugin)
                {
                    if (!first)
                    {
                        ((VideoPlugin)VideoPlugin.Value).StopThumbsSending();
                        first = true;
                    }
                }
                else
                {
                    ((VideoPlugin)VideoPlugin.Value).StopThumbsSending();
                }
            }
        }

        public void UpdateSearchQueryStatus(bool isFinished)
        {
            foreach (var videoPlugin in MyVideoPluginsDictionary)
            {
                ((VideoPlugin)videoPlugin.Value).UpdateSearchQueryStatus(isFinished);
            }
        }

        public void GetCameraThumbnails(List<string> cameraList, int vmsId)
        {
            BasePlugin plugin = MyVideoPluginsDictionary[vmsId];
            ((VideoPlugin)plugin).GetCameraThumbnails(cameraList);
        }

        /// <summary>
        /// Shuts down each plugin before unsubscribing it. Entries stay in the dictionary, so
        /// IsVmsPluginsCreated still reports true afterwards.
        /// </summary>
        public void ShutdownPlugin()
        {
            foreach (var VideoPlugin in MyVideoPluginsDictionary)
            {
                ((VideoPlugin)VideoPlugin.Value).ShutdownPlugin();
                UnRegiser((VideoPlugin)VideoPlugin.Value);                
            }
        }

        public void RunPlayback(DateTime start, DateTime end, DateTime current)
        {
            RunPlayback(start, end, current, false);
        }
        
        /// <summary>
        /// IsSummary is set on the plugin before RunPlayback so the call runs in the requested
        /// mode.
        /// </summary>
        public void RunPlayback(DateTime start, DateTime end, DateTime current, bool isSummary)
        {
            if (_CurrentPlayingVms == -1)
                return;

            BasePlugin plugin = MyVideoPluginsDictionary[_CurrentPlayingVms];
            ((VideoPlugin)plugin).IsSummary = isSummary;
            
            ((VideoPlugin)plugin).RunPlayback(start, end, current);
        }

        public void StartPlayback_FirstVms(string CameraID, DateTime start, DateTime finish)
        {
            // Makes the first plugin the dictionary yields the current VMS; throws on an empty
            // dictionary.
            var first = MyVideoPluginsDictionary.First();
            _CurrentPlayingVms = first.Key;
            ((VideoPlugin)first.Value).StartPlayback(_CurrentPlayingVms, CameraID, start, finish);
        }

        /// <summary>
        /// The DateTime offset converts implicitly to DateTime? and goes to the full overload with
        /// isSummary false.
        /// </summary>
        public void StartPlayback(string CameraID, DateTime start, DateTime finish, int vmsId, DateTime pcEncoderMoviewOffset)
        {
            StartPlayback(CameraID, start, finish, vmsId, false, pcEncoderMoviewOffset);
        }

        public void StartPlayback(string CameraID, DateTime start, DateTime finish, int vmsId)
        {
            StartPlayback(CameraID, start, finish, vmsId, false);
        }

        public void StartPlayback(string CameraID, DateTime start, DateTime finish, int vmsId, bool isSummary)
        {
            StartPlayback(CameraID, start, finish, vmsId, isSummary, null);
        }
        
        public void StartPlayback(string CameraID, DateTime start, DateTime finish, int vmsId, bool isSummary, DateTime? pcEncoderMoviewOffset)
        {
            // An unknown id returns quietly and leaves the current VMS unchanged.
            if (!MyVideoPluginsDictionary.ContainsKey(vmsId))
                return;

            BasePlugin plugin = MyVideoPluginsDictionary[vmsId];
            _CurrentPlayingVms = vmsId;

            var videoPlugin = plugin as VideoPlugin;
            var genericPlugin = videoPlugin as VMSGeneralPlugin;
            // The movie offset is applied only when the plugin is a VMSGeneralPlugin configured as
            // a file plugin and the caller passed an offset; otherwise the plugin keeps whatever
            // offset it had.
            if (genericPlugin != null && genericPlugin.ConnectionInfo.VideoPlugin_Type == VideoPluginType.FileVideoPlugin
                && pcEncoderMoviewOffset != null)
            {
                genericPlugin.MovieOffset = (DateTime)pcEncoderMoviewOffset;
            }

            videoPlugin.IsSummary = isSummary;
            videoPlugin.StartPlayback(vmsId, CameraID, start, finish);
        }


        /// <summary>
        /// Acts on the VMS last chosen by the constructor or StartPlayback; the indexer throws if
        /// that id is no longer in the dictionary.
        /// </summary>
        public void StopPlayback()
        {
            if (_CurrentPlayingVms == -1)
                return;

            BasePlugin plugin = MyVideoPluginsDictionary[_CurrentPlayingVms];
            if (plugin != null)
                ((VideoPlugin)plugin).StopPlayback();
        }

        public void PausePlayback()
        {
            if (_CurrentPlayingVms == -1)
                return;

            BasePlugin plugin = MyVideoPluginsDictionary[_CurrentPlayingVms];
            if (plugin != null)
                ((VideoPlugin)plugin).PausePlayback();
        }

        public void ResumePlayback()
        {
            ResumePlayback(null);
        }

        /// <summary>
        /// A null time resumes from where the plugin paused; a value resumes from that time.
        /// </summary>
        public void ResumePlayback(DateTime? resumeFromTime)
        {
            if (_CurrentPlayingVms == -1)
                return;

            BasePlugin plugin = MyVideoPluginsDictionary[_CurrentPlayingVms];
            if (plugin != null)
            {
                if(resumeFromTime == null)
                    ((VideoPlugin)plugin).ResumePlayback();
                else
                    ((VideoPlugin) plugin).ResumePlayback((DateTime)resumeFromTime);
            }
        }
        
        public void UpdateCameraFilterName(string filter)
        {
            foreach (var VideoPlugin in MyVideoPluginsDictionary)
            {
                var plugin = (VideoPlugin) VideoPlugin.Value;
                // Read, change, and assign back, so the update takes effect whether ConnectionInfo
                // hands out a copy or a shared object. The same pattern appears in the two methods
                // below.
                VMSConnectionInfo conInfo = plugin.ConnectionInfo;
                conInfo.NameFilterString = filter;
                plugin.ConnectionInfo = conInfo;
            }
        }

        public void UpdateMaxThumbnails(uint max)
        {
            foreach (var VideoPlugin in MyVideoPluginsDictionary)
            {
                var plugin = (VideoPlugin) VideoPlugin.Value;
                VMSConnectionInfo conInfo = plugin.ConnectionInfo;
                conInfo.MaxThumbnails = max;
                plugin.ConnectionInfo = conInfo;
            }
        }

        public void UpdateFetchThumbnails(bool show)
        {
            foreach (var VideoPlugin in MyVideoPluginsDictionary)
            {
                var plugin = (VideoPlugin) VideoPlugin.Value;
                VMSConnectionInfo conInfo = plugin.ConnectionInfo;
                conInfo.FetchThumbnails = show;
                plugin.ConnectionInfo = conInfo;
            }
        }

        public void StopThumbsSending(int vmsId)
        {
            BasePlugin plugin = MyVideoPluginsDictionary[vmsId];
            ((VideoPlugin)plugin).StopThumbsSending();
        }

        public void SaveEventVideo(DateTime start, DateTime end, string fileName)
        {
        }

        /// <summary>
        /// Changes the passed query objects in place: each one's Offset and FilePath are
        /// overwritten. A copy of each query feeds a new AVIFileThumbQuery, and a new
        /// FileVideoPlugin computes the offset; FilePath is read from that query only after
        /// GetEventOffset has run on it.
        /// </summary>
        public void UpdatePcencoderEventQueryOffsetAndFilePath(List<ThumbnailQueryInfo> queryInfos)
        {
            foreach (var queryInfo in queryInfos)
            {
                var baseQueryInfo = new ThumbnailQueryInfo(queryInfo);
                var query = new AVIFileThumbQuery(baseQueryInfo);
                var fileVideoPlugin = new FileVideoPlugin.FileVideoPlugin();
                queryInfo.Offset = fileVideoPlugin.GetEventOffset(query);
                queryInfo.FilePath = query.FilePath;
            }
        }

        public string GetFilePath(int pcencoderAgentPort, DateTime firstApperanceTime, out uint offset)
        {
            var fileVideoPlugin = new FileVideoPlugin.FileVideoPlugin();

            // The port is cast unchecked to uint, so a negative port such as -1 becomes
            // 4294967295.
            var avi = new AVIFileThumbQuery {AmpPort = (uint)pcencoderAgentPort, EventTime = firstApperanceTime};
            var eventThumbQuery = avi;
            offset = fileVideoPlugin.GetEventOffset(eventThumbQuery);
            return eventThumbQuery.FilePath;
        }
        #endregion
    }
}
