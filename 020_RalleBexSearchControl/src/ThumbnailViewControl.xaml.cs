/*
 * Shows search results as a list of thumbnails and plays each result's video inline.
 * InitThumbnails splits the items of the DataContext list into VMS-sourced and file-sourced groups
 * and sets each item's ImageRetrievalState. It then requests thumbnails on background threads from
 * the matching plugin manager. The managers report back through EventImageReady and
 * GetThumbnailsFinished, which run on the UI thread, where SetImage matches each image to its
 * items and crops it. A double-click starts or stops playback in the PlaybackControl registered
 * for the item's list position, and CurrentItem_ tracks that item for the size, full-resolution,
 * virtual PTZ and export handlers. Context-menu actions are forwarded as events, and anything that
 * needs object trails first raises RequestObjectTrails tagged with the consumer that asked for
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RalleBex.Data;
using RalleBex.VideoViewer;
using VideoPluginFactory;
using BaseVideoPlugin;
using System.Windows.Resources;
using MiraTia.Data.Contracts;
using MiraTia.Data.Contracts.MetadataHelper;
using WPFUtils;
using WSManager.ViGateway;
using MiraTia.Utils;

namespace RalleBex.SearchControl
{
    /// <summary>
    /// The object characteristics an ObjectCharacter can carry.
    /// </summary>
    public enum CharacterType
    {
    }
    /// <summary>
    /// Pairs a CharacterType with an untyped value; the constructor stores both, and both
    /// properties stay writable afterwards.
    /// </summary>
    public class ObjectCharacter
    {
        public ObjectCharacter(CharacterType type, object value)
        {
            Type = type;
            Value = value;
        }
        public CharacterType Type { get; set; }
        public object Value { get; set; }
    }


    /// <summary>
    /// Interaction logic for ThumbnailViewControl.xaml
    /// </summary>
    public partial class ThumbnailViewControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Shared logger for every instance; most exceptions caught in the handlers below are
        /// written here and not rethrown.
        /// </summary>
        static log4net.ILog s_log = log4net.LogManager.GetLogger(typeof(ThumbnailViewControl));

        //PCEncoders
        private const string VIPCEncoderName2 = "Vi PC Encoder";

        // File Plugins
        private VideoPluginFactory.FilePluginManager FilePluginManager_ = null;

        // Event that report the requested object trails
        public event RequestObjectTrailsEventHandler RequestObjectTrails;
        // Event to inform that we want to delete the selected Result items.
        public event EventHandler<DeleteObjectsEventArgs> DeleteObjects;

        // Event to invoke show path.
        public event EventHandler ShowMovementPath;
        public event EventHandler ShowVideoSummary;
        /// <summary>
        /// Plugin manager of the control being exported. ExportVideo sets it from the control's
        /// FilePluginMngr first and its VMSPluginMngr otherwise, and keeps the previous value if
        /// both are null.
        /// </summary>
        private BasePluginManager BasePluginManager_ = null;
        public event EventHandler RetrieveThumbsFinish;
        /// <summary>
        /// The result whose playback was last toggled by a double-click. GetCurrentPlaybackControl,
        /// the size and full-resolution handlers, StartPlaybackMetadata and ExportVideo all act on
        /// it, so it must still be in the DataContext list for its control to be found.
        /// </summary>
        private ObjectMetaData CurrentItem_ = null;

        public event SearchSimilarObjectsHandler SearchSimilarObjects;

        public event EventHandler SelectNewSensor;

        public event EventHandler SaveSearchResultsEvent;

        public event SearchResultAddedHandler SearchResultAdded;

        public event UpdateRefImageEventHandler UpdateSensorRefImage;

        public event EventHandler PlaybackStarted;

        public event EventHandler PlaybackStopped;

        /// <summary>
        /// Set by a right mouse press so that the next SelectionChanged that removes items puts the
        /// first removed item back; that handler then clears it.
        /// </summary>
        private bool IsOpenedContentMenu_ = false;
        /// <summary>
        /// When true, the context menu hides the movement-path and add-results items and does not
        /// show the path and summary items again.
        /// </summary>
        public bool IsSearchResultLoaded = false;
        /// <summary>
        /// Playback controls keyed by their item's position in the DataContext list at load time.
        /// Player_Loaded adds them, Player_Unloaded removes them, InitThumbnails and ClearResults
        /// clear the map, and lookups use IndexOf on the current list. Those lookups assume the
        /// list order still matches the order at load time.
        /// </summary>
        private Dictionary<int, PlaybackControl> PlaybackList_ = new Dictionary<int, PlaybackControl>();
        /// <summary>
        /// Progress window that CloseConnectionProgressWindow closes, if it is visible, when
        /// thumbnails finish and on VMS connection errors.
        /// </summary>
        ConnectionProgressWindow WaitWindow_;

        
        /// <summary>
        /// Target thumbnail size passed to CropThumb in SetImage. Because it is static and
        /// writable, a change affects later crops in every instance.
        /// </summary>
        public static int IMAGE_WIDTH = 180; 
        public static int IMAGE_HEIGHT = 135;


        /// <summary>
        /// Copied into both WidthIncreaseScale and HeightIncreaseScale of the playback control when
        /// playback starts, so video scales by the same factor in each direction.
        /// </summary>
        public float VideoIncreaseScale { get; set; }

        /// <summary>
        /// Creates the missing-file cache used by SetImage and a file plugin manager. Its
        /// EventImageReady is wired to the same handler as the VMS managers, so images from every
        /// source end up in SetImage.
        /// </summary>
        public ThumbnailViewControl()
        {
            InitializeComponent();
            NotExistFileList = new List<string>();
            FilePluginManager_ = new FilePluginManager();
          
            FilePluginManager_.EventImageReady += new EventImageReadyEventHandler(VideoPluginManager_EventImageReady);
        }

        /// <summary>
        /// Live selection of the thumbnail list box; the delete and copy menu handlers cast its
        /// entries to ObjectMetaData.
        /// </summary>
        public IList SelectedItems
        {
            get { return ListBox_Thumbs.SelectedItems; }
        }

        /// <summary>
        /// Registered without an explicit default, so it reads false until set. It controls the
        /// object-details and delete menu items and whether item tooltips are removed on mouse
        /// enter.
        /// </summary>
        public static readonly DependencyProperty ShowDebugInfoProperty = DependencyProperty.Register("ShowDebugInfo", typeof(bool),
               typeof(ThumbnailViewControl), new UIPropertyMetadata());
        /// <summary>
        /// Indicates whether to show debug information for each thumbnail
        /// </summary>
        public bool ShowDebugInfo
        {
            get
            {
                return (bool)GetValue(ShowDebugInfoProperty);
            }
            set
            {
                SetValue(ShowDebugInfoProperty, value);
            }
        }

        /// <summary>
        /// Starts thumbnail retrieval for the items in the DataContext list, which must be null or
        /// an ObservableCollection&lt;ObjectMetaData&gt; because the cast throws otherwise. Items
        /// already in ImageReceived are not queried again here, while Retry and FileNotFound items
        /// are reset to NotStarted and queried once more. isFinished is passed on to the VMS
        /// manager after its request.
        /// </summary>
        public void InitThumbnails(bool isFinished)
        {
            // Player_Loaded fills this map again as list items load, so position keys left over
            // from an earlier result set are dropped first.
            PlaybackList_.Clear();
            ObservableCollection<ObjectMetaData> MetaDataList = (ObservableCollection<ObjectMetaData>)this.DataContext;

            // An empty or missing list returns before anything is requested, but after the
            // playback registrations were cleared.
            if ((MetaDataList == null) || !MetaDataList.Any())
            {
                return;
            }

            // Retry retrieval of Errors images
            MetaDataList.Where(m => m.ImageRetrievalState == EventImageState.Retry || m.ImageRetrievalState == EventImageState.FileNotFound).ToList().ForEach(m => m.ImageRetrievalState = EventImageState.NotStarted);

            // DisplayEventTime is the time actually asked of the VMS;
            // GetEventTimePlusRecordingOffset may move it past EventTime.
            MetaDataList.ToList().ForEach(m => m.DisplayEventTime = GetEventTimePlusRecordingOffset(m));

            // Show Pending Images
            MetaDataList.Where(m => m.ImageRetrievalState == EventImageState.NotStarted && m.Sensor.SourceStreamInfo != "record" && !CommonUtils.IsPCEncoder(m.Sensor.AgentDevice) && m.Sensor.SourceStreamInfo == string.Empty).ToList().ForEach(m => m.ImageRetrievalState = EventImageState.Retry);

            List<ThumbnailQueryInfo> mdDates = MetaDataList.Where(m => !CommonUtils.IsPCEncoder(m.Sensor.AgentDevice) && m.Sensor.SourceStreamInfo != "record" && m.ImageRetrievalState != EventImageState.ImageReceived && !m.Sensor.SourceStreamInfo.StartsWith("file:///") && m.Sensor.SourceStreamInfo != string.Empty).Select(m => new ThumbnailQueryInfo(m.DisplayEventTime, m.Sensor.Id, m.Sensor.AMPPort, m.Sensor.SourceStreamInfo, m.FirstObjectAppearance, m.LastObjectAppearance, m.Sensor.VmsId)).Distinct().ToList();
            if (mdDates != null && mdDates.Count > 0)
            {
                // Without a VMS manager nothing can be fetched, so the else branch moves the
                // still-NotStarted VMS items to Retry, which makes the retry menu item available
                // for them.
                if (VideoPluginManager != null)
                {
                    //Register Events
                    RegisterVideoPlugin();
                    // Items of one plugin type are marked VmsUnsupported when the OS description
                    // contains "2008". mdDates was built before this, so the marking does not take
                    // them out of the request.
                    MetaDataList.Where(m => m.Sensor.SourceStreamInfo != "record" && !CommonUtils.IsPCEncoder(m.Sensor.AgentDevice) && VideoPluginManager.GetVideoPluginType(m.Sensor.VmsId) == VideoPluginType.Eagle && OSUtils.GetOsInfo().Contains("2008")).ToList().ForEach(m => m.ImageRetrievalState = EventImageState.VmsUnsupported);
                    // The request runs on its own thread so the UI thread is not held; results
                    // come back through the handlers wired by RegisterVideoPlugin. The
                    // missing-file cache is cleared first so files can be found again.
                    new Thread(() =>
                        {
                            NotExistFileList.Clear();
                            VideoPluginManager.GetThumbnails(mdDates);
                            if (isFinished)
                                VideoPluginManager.UpdateSearchQueryStatus(isFinished);

                        }).Start();
                }
                else
                {
                    MetaDataList.Where(m => m.ImageRetrievalState == EventImageState.NotStarted && m.Sensor.SourceStreamInfo != "record" && !CommonUtils.IsPCEncoder(m.Sensor.AgentDevice) && !m.Sensor.SourceStreamInfo.StartsWith("file:///") && m.Sensor.SourceStreamInfo != string.Empty).ToList().ForEach(m => m.ImageRetrievalState = EventImageState.Retry);
                }
            }

            // The error dialog depends only on the plugin type being Unknown while VMS items are
            // pending, so it appears even when a manager is set.
            if (VideoPluginType == VideoPluginType.Unknown && mdDates != null && mdDates.Count > 0)
            {
                UserMessage errorMessage = new UserMessage(ImageType.Error, Properties.Resources.CAPTION_VMS_ERROR, Properties.Resources.MSG_ERROR_NO_VMS_SELECTED);
                errorMessage.ShowDialog();
            }

            var mdFileDates = MetaDataList.Where(m => (CommonUtils.IsPCEncoder(m.Sensor.AgentDevice) || m.Sensor.SourceStreamInfo.ToLower() == "record" || m.Sensor.SourceStreamInfo.StartsWith("file:///")) && m.ImageRetrievalState != EventImageState.ImageReceived);
            var fileDates = new List<ThumbnailQueryInfo>();
            foreach (ObjectMetaData m in mdFileDates)
            {
                ThumbnailQueryInfo mdDate = new ThumbnailQueryInfo(m.EventTime, m.Sensor.Id, m.Sensor.AMPPort, m.Sensor.SourceStreamInfo, m.FirstObjectAppearance, m.LastObjectAppearance, m.Sensor.VmsId)
                {
                    OfflineSearchStart = m.Sensor.OfflineSearchStartTime
                };
                fileDates.Add(mdDate);
                if (mdDate.SourceStreamInfo == null || !mdDate.SourceStreamInfo.StartsWith("file:///") || (mdDate.SourceStreamInfo.ToLower() == "record"))
                {
                    var avi = new FileVideoPlugin.AVIFileThumbQuery(mdDate);
                    mdDate.Offset = FilePluginManager_.GetEventOffset(avi);
                    mdDate.FilePath = avi.FilePath;
                    m.FileEventOffsetMSec = mdDate.Offset;
                    m.FileName = avi.FilePath;
                }
            }

            if (fileDates != null && fileDates.Count > 0)
            {
                // Deduplication happens after the offsets were stored, so every item gets its own
                // offset even when its query is merged with another.
                fileDates = fileDates.Distinct().ToList();

                // The file thread checks VideoPluginManagerForFiles itself; if it is null, no
                // request is made and the items keep their state.
                RegisterVideoPluginForFiles();
                new Thread(() =>
                {
                    NotExistFileList.Clear();
                    if (VideoPluginManagerForFiles != null)
                    {
                        VideoPluginManagerForFiles.GetThumbnails(fileDates);
                    }
                }).Start();
            }
        }

        /// <summary>
        /// Unregisters before registering so that repeated InitThumbnails calls leave one
        /// subscription of each handler. Removing a freshly created delegate works because
        /// delegates with the same target and method compare equal.
        /// </summary>
        private void RegisterVideoPlugin()
        {
            UnRegisterVideoPlugin();
            VideoPluginManager.EventImageReady += new EventImageReadyEventHandler(VideoPluginManager_EventImageReady);
            VideoPluginManager.GetThumbnailsFinished += new EventHandler(PluginManager_GetThumbnailsFinished);
        }
        private void UnRegisterVideoPlugin()
        {
            VideoPluginManager.EventImageReady -= new EventImageReadyEventHandler(VideoPluginManager_EventImageReady);
            VideoPluginManager.GetThumbnailsFinished -= new EventHandler(PluginManager_GetThumbnailsFinished);
        }

        /// <summary>
        /// Applies the same single-subscription pattern to the file manager and is skipped when
        /// none is set. Both managers share these handlers, so GetThumbnailsFinished from either
        /// one runs PluginManager_GetThumbnailsFinished.
        /// </summary>
        private void RegisterVideoPluginForFiles()
        {
            if (VideoPluginManagerForFiles == null)
                return;
            UnRegisterVideoPluginForFiles();
            VideoPluginManagerForFiles.EventImageReady += new EventImageReadyEventHandler(VideoPluginManager_EventImageReady);
            VideoPluginManagerForFiles.GetThumbnailsFinished += new EventHandler(PluginManager_GetThumbnailsFinished);
        }
        private void UnRegisterVideoPluginForFiles()
        {
            if (VideoPluginManagerForFiles == null)
                return;

            VideoPluginManagerForFiles.EventImageReady -= new EventImageReadyEventHandler(VideoPluginManager_EventImageReady);
            VideoPluginManagerForFiles.GetThumbnailsFinished -= new EventHandler(PluginManager_GetThumbnailsFinished);
        }

        /// <summary>
        /// Forwards the search-finished flag to the VMS manager only; the file manager is not told.
        /// </summary>
        public void UpdateSearchQueryStatus(bool isFinished)
        {
            if (VideoPluginManager != null)
                VideoPluginManager.UpdateSearchQueryStatus(isFinished);
        }

        /// <summary>
        /// The file plugin manager is stopped only while its status is OnGoing, and the VMS manager
        /// is told to stop whenever it exists. Any exception from either is logged and swallowed,
        /// so callers can call this at any time.
        /// </summary>
        public void StopLoadingThumbnails()
        {
            try
            {
                if (FilePluginManager_ != null && FilePluginManager_.GetThumbnailsStatus == FileVideoPlugin.GetThumbnailsStatus.OnGoing)
                {
                    s_log.Info("Loading thumbnails terminating");
                    FilePluginManager_.StopProcessing();
                }
                if (VideoPluginManager != null)
                {
                    VideoPluginManager.StopThumbnails();
                }
            }
            catch (Exception e)
            {
                s_log.Error(e);
            }
        }

        /// <summary>
        /// Marks every non-PC-encoder item NoVideo when isNoVideo is set and Error otherwise, then
        /// stops playback. StopPlayback clears PlaybackMode on the playing items, so the current
        /// item's flag is saved and restored around it.
        /// </summary>
        public void OnVMSConnectionError(bool isNoVideo)
        {
            CloseConnectionProgressWindow();
            ObservableCollection<ObjectMetaData> MetaDataList = (ObservableCollection<ObjectMetaData>)this.DataContext;
            if (MetaDataList != null)
            {
                if (isNoVideo)
                {
                    MetaDataList.Where(md => !CommonUtils.IsPCEncoder(md.Sensor.AgentDevice)).ToList().ForEach(m => m.ImageRetrievalState = EventImageState.NoVideo);
                }
                else
                {
                    MetaDataList.Where(md => !CommonUtils.IsPCEncoder(md.Sensor.AgentDevice)).ToList().ForEach(m => m.ImageRetrievalState = EventImageState.Error);
                }
                bool lastMDPlaybackMode = false;
                if (CurrentItem_ != null)
                    lastMDPlaybackMode = CurrentItem_.PlaybackMode;
                StopPlayback();
                if (CurrentItem_ != null)
                    CurrentItem_.PlaybackMode = lastMDPlaybackMode;
            }
        }

        /// <summary>
        /// Completion handler shared by both plugin managers; it may arrive on a plugin thread, so
        /// the body runs synchronously on the UI thread. An item still NotStarted got no image in
        /// this run and becomes Retry. Then RetrieveThumbsFinish is raised and the progress window
        /// is closed.
        /// </summary>
        private void PluginManager_GetThumbnailsFinished(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                ObservableCollection<ObjectMetaData> MetaDataList = (ObservableCollection<ObjectMetaData>)this.DataContext;
                if (MetaDataList != null)
                {
                    MetaDataList.Where(md => md.ImageRetrievalState == EventImageState.NotStarted).ToList().ForEach(m => m.ImageRetrievalState = EventImageState.Retry);
                }


                if (RetrieveThumbsFinish != null)
                    RetrieveThumbsFinish(this, new EventArgs());
                CloseConnectionProgressWindow();

            }));
        }

        /// <summary>
        /// Dispatcher.Invoke blocks the calling plugin thread until SetImage has finished on the UI
        /// thread.
        /// </summary>
        private void VideoPluginManager_EventImageReady(object sender, EventImageDataEventArgs args)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action<EventImageDataEventArgs>(SetImage), args);
        }

         /// <summary>
         /// Applies one image reply to every result it belongs to. File replies match items whose
         /// EventTime has exactly the same ticks. VMS replies match items whose DisplayEventTime
         /// lies within 5,000,000 ticks (0.5 s) of the reply time: a reply at 10:00:02.300 matches
         /// an item at 10:00:02.000 but not one at 10:00:01.700. Both kinds also require
         /// IsSameSensor and skip items already in ImageReceived.
         /// </summary>
         private void SetImage(EventImageDataEventArgs args)
        {
             lock(this)
             {
            try
            {
                ObservableCollection<ObjectMetaData> MetaDataList = (ObservableCollection<ObjectMetaData>)this.DataContext;
                if (MetaDataList == null)
                {
                    s_log.Debug("Cannot assign recieved image. No metadata list.");
                    return;
                }
                IEnumerable<ObjectMetaData> currentList;
                if (args.IsFilePlugin)
                {
                    currentList = MetaDataList.Where(m => m.EventTime.Ticks == args.EventTime.Ticks && IsSameSensor(m, args) && m.ImageRetrievalState != EventImageState.ImageReceived);
                }
                else
                {
                    // A Connecting status on a VMS reply marks every non-PC-encoder item Error at
                    // once, and the reply is processed no further.
                    if (args.VideoStatus == VideoStatus.Connecting)
                    {
                        MetaDataList.Where(m => !CommonUtils.IsPCEncoder(m.Sensor.AgentDevice)).ToList().ForEach(m => m.ImageRetrievalState = EventImageState.Error);
                        return;
                    }
                    else
                    {
                        currentList = MetaDataList.Where(m => Math.Abs(m.DisplayEventTime.Ticks - args.EventTime.Ticks) <= 5000000 && IsSameSensor(m, args) && m.ImageRetrievalState != EventImageState.ImageReceived);
                    }
                }

                if (currentList.Count() > 0)
                {
                    bool isUpdateRefImage = false;
                    foreach (ObjectMetaData itemMD in currentList)
                    {
                        try
                        {
                            // An Error reply turns each matched item into NoVideo and skips the
                            // rest of the update for that item.
                            if (args.VideoStatus == VideoStatus.Error)
                            {
                                itemMD.ImageRetrievalState = EventImageState.NoVideo;
                                continue;
                            }

                            // Only a non-empty file name and a non-zero offset overwrite what
                            // InitThumbnails stored, so a reply without them keeps the earlier
                            // values.
                            if ((args.FileName != null) && (args.FileName != string.Empty))
                                itemMD.FileName = args.FileName;

                            if (args.FileOffsetMSec != 0)
                                itemMD.FileEventOffsetMSec = args.FileOffsetMSec;

                            // DisplayEventTime is reset to EventTime here; the trail check below
                            // may move it to the time of the frame actually received.
                            itemMD.DisplayEventTime = itemMD.EventTime;
                            // The full-resolution buttons are hidden while the item is not
                            // playing; during playback they are left to the playback handlers.
                            if (!itemMD.PlaybackMode)
                            {
                                itemMD.VisFullResolution = Visibility.Collapsed;
                                itemMD.VisFullResolutionPanel = Visibility.Collapsed;
                            }


                            itemMD.ImageResolution = args.ImageResolution;
                            itemMD.ZoomedThumb = ZoomThumbs;
                            if (((args.Thumb != null)))
                            {
                                itemMD.ImageRetrievalState = EventImageState.ImageReceived;

                                // The reference-image check stops once one matched item triggers
                                // it, so UpdateSensorRefImage fires at most once per reply even
                                // when several items share that reply.
                                if (!isUpdateRefImage)
                                {
                                    isUpdateRefImage = IsUpdateRefImage(itemMD.Sensor.Id, itemMD.Sensor.ReferenceImage, args.ImageResolution);
                                    if (isUpdateRefImage && UpdateSensorRefImage != null)
                                    {
                                        UpdateSensorRefImage(this, new UpdateRefImageAgrs(itemMD.Sensor.Id, args.Thumb));
                                    }
                                }
                                // A frame is in the trail when its time lies between
                                // FirstObjectAppearance and LastObjectAppearance inclusive. If it
                                // is also more than 2,500,000 ticks (0.25 s) from EventTime, the
                                // event boxes are realigned to the frame and the returned time
                                // becomes the display time. For example, EventTime 10:00:05.000
                                // with a frame at 10:00:05.400 inside the trail is realigned. A
                                // frame outside the trail leaves DisplayEventTime at EventTime.
                                var isInTrail = (args.EventImageTime >= itemMD.FirstObjectAppearance && args.EventImageTime <= itemMD.LastObjectAppearance);
                                if ((Math.Abs(itemMD.EventTime.Ticks - args.EventImageTime.Ticks) > 2500000) && isInTrail != false)
                                {
                                    var evt = args.EventImageTime;
                                    s_log.Debug(string.Format("Updated Display time from:{0} {1}ms to {2} {3}ms", args.EventTime, args.EventTime.Millisecond, args.EventImageTime, args.EventImageTime.Millisecond));
                                    itemMD.DisplayEventTime = MetadataHelperUtils.UpdateEventBoxes(itemMD.FirstObjectAppearance, itemMD.LastObjectAppearance, itemMD.EventBoxes, itemMD.QueryResultObjects, evt);
                                  }
                                else if (!isInTrail)
                                {
                                    s_log.Debug(string.Format("Frame not in trail. Event time={0} {1}ms, Image time={2} {3}ms", itemMD.EventTime, args.EventTime.Millisecond, itemMD.EventTime, itemMD.EventTime.Millisecond));
                                    itemMD.DisplayEventTime = itemMD.EventTime;
                                }

                                // Zoomed crops are used only when ZoomThumbs is on and the rule is
                                // neither Vehicle nor VA.
                                var zoomMerge = ZoomThumbs && (RuleInfo.RuleType != RuleType.Vehicle && RuleInfo.RuleType != RuleType.VA);
                                StreamGeometry cropRectangle;
                                // CropThumb gets the event boxes, the frame resolution, the
                                // IMAGE_WIDTH by IMAGE_HEIGHT size and the PTZ border limit, and
                                // returns the geometry stored as EventRectangle through
                                // cropRectangle.
                                itemMD.ReferenceImage = MetadataHelperUtils.CropThumb(args.Thumb,
                                                                          true,
                                                                          itemMD.EventBoxes,
                                                                          zoomMerge,
                                                                          itemMD.ImageResolution,
                                                                         IMAGE_WIDTH,
                                                                        IMAGE_HEIGHT,
                                                          Virtual_PTZParameters.ThumbnailBorderLimit,
                                                          out cropRectangle);
                                itemMD.EventRectangle = cropRectangle;
                                // Freezing makes the bitmap read-only, which WPF needs before the
                                // image can be used from threads other than the one that created
                                // it.
                                itemMD.ReferenceImage.Freeze();
                            }
                            else
                            {
                                // With no thumbnail, an untried item becomes Retry, and if a
                                // source file can be named, the file is checked for existence.
                                if (itemMD.ImageRetrievalState == EventImageState.NotStarted)
                                    itemMD.ImageRetrievalState = EventImageState.Retry;
                                string fileToLoad = string.Empty;
                                if (args.SourceStreamInfo.StartsWith("file:///"))
                                {
                                    fileToLoad = args.SourceStreamInfo.Replace("file:///", "");
                                    fileToLoad = fileToLoad.Replace("/", "\\");
                                }
                                else
                                    if (args.IsFilePlugin)
                                    {
                                        fileToLoad = args.FileName;
                                    }
                                if (fileToLoad != string.Empty)
                                {
                                    // NotExistFileList holds paths already found missing, so
                                    // repeated replies for the same file skip File.Exists.
                                    if (NotExistFileList.Contains(fileToLoad))
                                        itemMD.ImageRetrievalState = EventImageState.FileNotFound;
                                    else
                                        if (!File.Exists(fileToLoad))
                                        {
                                            itemMD.ImageRetrievalState = EventImageState.FileNotFound;
                                            NotExistFileList.Add(fileToLoad);
                                        }

                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            // A failure on one item does not stop the others from being processed;
                            // an untried item still becomes Retry.
                            if (itemMD.ImageRetrievalState == EventImageState.NotStarted)
                                itemMD.ImageRetrievalState = EventImageState.Retry;
                            s_log.Error(ex.ToString());
                        }
                    }
                }
                else
                {
                    s_log.Warn(string.Format("No metadata for received image. Time: {0} {1} ms, Sensor: {2}", args.EventTime, args.EventTime.Millisecond, args.SourceStreamInfo));
                }
            }
            catch (Exception e)
            {
                s_log.Error(e.Message);
            }
             }
        }
        /// <summary>
        /// Paths known to be missing. SetImage writes to it on the UI thread, and each retrieval
        /// thread clears it before requesting thumbnails.
        /// </summary>
        private List<string> NotExistFileList;
        /// <summary>
        /// Decides whether the sensor's stored reference image should be replaced. It says yes when
        /// there is none, or when the stored image is smaller than the new frame in width or
        /// height: stored 640x480 against a 1280x720 frame gives true. It says no when the image
        /// cannot be decoded or is at least as large.
        /// </summary>
        private bool IsUpdateRefImage(uint id, byte[] refImage, Size imageResolution)
        {
            if (refImage == null)
                return true;

            BitmapFrame bmp = DataUtils.ByteToBitmapFrame(refImage);
            if (bmp != null)
            {
                if ((bmp.Width < imageResolution.Width || bmp.Height < imageResolution.Height))
                {
                    return true;
                }
                return false;
            }

            return false;
        }
        /// <summary>
        /// Check if Sensor and the metadata are the same 
        /// </summary>
        private bool IsSameSensor(ObjectMetaData od, EventImageDataEventArgs args)
        {
            if (CommonUtils.IsPCEncoder(od.Sensor.AgentDevice) && (!args.SourceStreamInfo.StartsWith("file:///")))
                return (od.Sensor.Id == args.SensorId);

            return od.Sensor.SourceStreamInfo.ToLower() == args.SourceStreamInfo.ToLower();
        }

        #region "Private Methods"

        /// <summary>
        /// Closes the progress window only when it is showing, so both the completion path and the
        /// error path can call this whether or not it is open.
        /// </summary>
        private void CloseConnectionProgressWindow()
        {
            if (WaitWindow_ != null && WaitWindow_.Visibility == Visibility.Visible)
                WaitWindow_.Close();
        }

        #endregion "Private Methods"

        /// <summary>
        /// Toggles inline playback for the thumbnail under the mouse. It refuses with a warning
        /// while CheckThumbnailsRetrieving reports thumbnails still pending. It then walks up the
        /// visual tree from the clicked element to its ThumbListItem, and does nothing for clicks
        /// outside any item or on an item whose StartPlayback_ is false.
        /// </summary>
        private void ListBox_Thumbs_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!CheckThumbnailsRetrieving())
            {
                UserMessage warningMessage = new UserMessage(ImageType.Warning, Properties.Resources.CAPTION_WARNING, Properties.Resources.WRN_CANT_VIEW_PLAYBACK);
                warningMessage.ShowDialog();
                return;
            }

            lock (this)
            {
                try
                {
                    DependencyObject dObject = (DependencyObject)e.OriginalSource;
                    while ((dObject != null) && !(dObject is ThumbListItem))
                        dObject = VisualTreeHelper.GetParent(dObject);
                    if (dObject == null)
                        return;

                    ThumbListItem thumbItem = (ThumbListItem)dObject;
                    if (thumbItem == null || !thumbItem.StartPlayback_)
                        return;

                    // CurrentItem_ is switched to the clicked item before its PlaybackMode is
                    // read. If it is already playing, this double-click stops it and hides every
                    // playback control on it; otherwise playback starts.
                    thumbItem.IsPlaybackMode = !thumbItem.IsPlaybackMode;
                    CurrentItem_ = (ObjectMetaData)thumbItem.DataContext;
                    if (CurrentItem_.PlaybackMode)
                    {
                        StopPlayback();
                        CurrentItem_.PlaybackMode = false;
                        CurrentItem_.VisFullResolution = Visibility.Collapsed;
                        CurrentItem_.VisFullResolutionPanel = Visibility.Collapsed;
                        CurrentItem_.VisShowBoxes = Visibility.Collapsed;
                        CurrentItem_.ExpandShrinkVisibility = Visibility.Collapsed;
                        CurrentItem_.EnableVirtualPTZ = false;
                        ListBox_Thumbs.SelectedItems.Clear();
                        if (PlaybackStopped != null)
                            PlaybackStopped(this, new EventArgs());
                        return;
                    }

                    // Every other playing control is stopped first, so one result plays at a time.
                    StopPlayback();
                    PlaybackControl playControl = GetCurrentPlaybackControl();
                    if (playControl == null)
                        return;

                    // Removing the handler before adding it keeps a single subscription however
                    // often this control is started.
                    playControl.SetFullResolutionState -= new PlaybackControl.SetFullResolutionStateEventHandler(SearchResults_EnableFullResolution);
                    playControl.SetFullResolutionState += new PlaybackControl.SetFullResolutionStateEventHandler(SearchResults_EnableFullResolution);
                    // With a known resolution, the size, full-resolution button, expand/shrink and
                    // virtual PTZ state are set now. With width zero, the control opens at the
                    // small size, and UpdatePlaybackControl finishes the layout once
                    // UpdatePlaybackSize reports the real resolution.
                    if (CurrentItem_.ImageResolution.Width != 0)
                    {
                        playControl.IsOpenedVideoWithoutResolution = false;
                        SetVisFullResolution(playControl);
                        PlaybackSize psize = GetCurrentPlaybackSize();
                        thumbItem.PlaybackSizeMode = psize;
                        playControl.PlaybackSize = (PlaybackVideoSize)psize;
                        if ((psize == PlaybackSize.PlaybackSizeSmall) || (psize == PlaybackSize.PlaybackSizeSmallWide))
                        {
                            SetButtonsShrinkMode((DependencyObject)e.OriginalSource, ExpandShrinkMode.Expand);
                        }
                        var visibility = SetEnableVirtualPTZMode(psize, playControl);
                        SetButtonsEnableVirtualMode((DependencyObject)e.OriginalSource, visibility);
                        SetExpandShrinkVisibility();
                    }
                    else
                    {
                        playControl.IsOpenedVideoWithoutResolution = true;
                        thumbItem.PlaybackSizeMode = PlaybackSize.PlaybackSizeSmall;
                        playControl.PlaybackSize = (PlaybackVideoSize)PlaybackSize.PlaybackSizeSmall;
                        playControl.UpdatePlaybackSize += new PlaybackControl.UpdatePlaybackSizeEventHandler(playControl_UpdatePlaybackSize);
                    }

                    StartPlaybackMetadata();
                    if (PlaybackStarted != null)
                        PlaybackStarted(this, new EventArgs());
                    base.OnMouseDoubleClick(e);
                    // Speed is reset to the enum's default value on every start, and the selection
                    // StartPlaybackMetadata made is cleared again before scrolling to the playing
                    // item.
                    playControl.PlaybackSpeed = default(PlaybackSpeed);
                    ListBox_Thumbs.SelectedItems.Clear();
                    ListBox_Thumbs.ScrollIntoView(CurrentItem_);
                }
                catch (Exception ex)
                {
                    s_log.Error("Start Video", ex);
                }
            }
        }

        /// <summary>
        /// Takes the item's ThumbListItem out of inline playback and opens the same control in the
        /// full-resolution window.
        /// </summary>
        private void ThumbnailViewControl_StartFullResolution(object sender, RoutedEventArgs e)
        {
            DependencyObject dObject = (DependencyObject)e.OriginalSource;
            while ((dObject != null) && !(dObject is ThumbListItem))
                dObject = VisualTreeHelper.GetParent(dObject);
            if (dObject == null)
                return;
            ((ThumbListItem)dObject).IsPlaybackMode = false;
            if (CurrentItem_ != null)
            {
                CurrentItem_.VisFullResolution = Visibility.Collapsed;
                CurrentItem_.PlaybackMode = false;
            }
            
            RunFullResolution();
        }

        /// <summary>
        /// Reuses the current item's inline control in a modal full-size window. The media position
        /// is saved first. After the window closes, the item's expand and box buttons are hidden,
        /// playback is stopped and PlaybackStopped is raised. Export from the window goes to
        /// ExportVideoClip.
        /// </summary>
        public void RunFullResolution()
        {
            PlaybackControl playControl = GetCurrentPlaybackControl();
            if (playControl == null)
                return;
            playControl.SaveLastMediaPosition();
            FullResolutionPlayback fullResolutionPlayback = new FullResolutionPlayback(playControl, CurrentItem_.Sensor.Name);
            playControl.PlaybackVideoControl.PlaybackVisualMode = PlaybackVisualMode.FullSize;
            fullResolutionPlayback.ExportVideo +=new EventHandler(fullResolutionPlayback_ExportVideo);
            fullResolutionPlayback.ShowDialog();
            if (CurrentItem_ != null)
            {
                CurrentItem_.ExpandShrinkVisibility = Visibility.Collapsed;
                CurrentItem_.VisShowBoxes = Visibility.Collapsed;
            }

            StopPlayback();
            if (PlaybackStopped != null)
                PlaybackStopped(this, new EventArgs());
        }
 
        private void fullResolutionPlayback_ExportVideo(object sender, EventArgs e)
        {
            ExportVideoClip();
        }

        /// <summary>
        /// A preference that SetEnableVirtualPTZMode copies into a control and the current item,
        /// but only when the player size allows virtual PTZ.
        /// </summary>
        public bool EnableVirtualPTZ { get; set; }

        /// <summary>
        /// Switching virtual PTZ changes the playing mode only on controls that draw rule boxes;
        /// other controls ignore the toggle. Failures are logged.
        /// </summary>
        private void ThumbnailViewControl_VirtualPTZChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                PlaybackControl CurrentPlaybackControl = GetCurrentPlaybackControl();
                if (CurrentPlaybackControl == null)
                    return;
                if (CurrentPlaybackControl.DrawRuleBoxes)
                    CurrentPlaybackControl.ChangePlayingMode(true);
            }
            catch(Exception ex)
            {
                s_log.Error("Exception while enabling Virtual PTZ");
                s_log.Error(ex.ToString());
            }
        }

        private void ThumbnailViewControl_VirtualPTZUnchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                PlaybackControl CurrentPlaybackControl = GetCurrentPlaybackControl();
                if (CurrentPlaybackControl == null)
                    return;
                if (CurrentPlaybackControl.DrawRuleBoxes)
                    CurrentPlaybackControl.ChangePlayingMode(false);
            }
            catch (Exception ex)
            {
                s_log.Error("Exception while disabling Virtual PTZ");
                s_log.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Toggles bounding boxes on the current control only; the item's own ShowBoundingBox flag
        /// is not changed here.
        /// </summary>
        private void ThumbnailViewControl_ShowBoxesChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                PlaybackControl CurrentPlaybackControl = GetCurrentPlaybackControl();
                if (CurrentPlaybackControl == null)
                    return;

                CurrentPlaybackControl.ShowBoundingBox = true;
            }
            catch (Exception ex)
            {
                s_log.Error("Error while switching show boxes: ", ex);
            }
        }

        private void ThumbnailViewControl_ShowBoxesUnchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                PlaybackControl CurrentPlaybackControl = GetCurrentPlaybackControl();
                if (CurrentPlaybackControl == null)
                    return;

                CurrentPlaybackControl.ShowBoundingBox = false;
            }
            catch(Exception ex)
            {
                s_log.Error("Error while switching show boxes: ", ex);
            }
        }

        /// <summary>
        /// Grows the item's inline player: Small becomes Normal and SmallWide becomes NormalWide,
        /// and other sizes stay as they are. The control is then resized, virtual PTZ and its
        /// button are re-evaluated for the new size, and the rule-box playing mode is refreshed.
        /// </summary>
        private void ThumbnailViewControl_ExpandVideo(object sender, RoutedEventArgs e)
        {
            DependencyObject dObject = (DependencyObject)e.OriginalSource;
            while ((dObject != null) && !(dObject is ThumbListItem))
                dObject = VisualTreeHelper.GetParent(dObject);
            if (dObject == null)
                return;

            ThumbListItem thumbItem = (ThumbListItem)dObject;
            if (thumbItem.PlaybackSizeMode == PlaybackSize.PlaybackSizeSmall)
                thumbItem.PlaybackSizeMode = PlaybackSize.PlaybackSizeNormal;
            else
                if (thumbItem.PlaybackSizeMode == PlaybackSize.PlaybackSizeSmallWide)
                    thumbItem.PlaybackSizeMode = PlaybackSize.PlaybackSizeNormalWide;

            PlaybackControl playControl = GetCurrentPlaybackControl();
            if (playControl == null)
                return;
            playControl.PlaybackSize = (PlaybackVideoSize)thumbItem.PlaybackSizeMode;
            var visibility = SetEnableVirtualPTZMode(thumbItem.PlaybackSizeMode, playControl);
            SetButtonsEnableVirtualMode(e.OriginalSource as DependencyObject, visibility);
            playControl.ChangeVideoSize();
            if (playControl.DrawRuleBoxes)
                playControl.ChangePlayingMode(playControl.EnableVirtualPTZ);
            ListBox_Thumbs.ScrollIntoView(thumbItem.DataContext);
        }

        //Set EnableVirtualPTZ for current Thmb
        //Returns new EnableVirtualPTZ Visibility
        private Visibility SetEnableVirtualPTZMode(PlaybackSize size, PlaybackControl control)
        {
            // PlaybackControl decides from the item's resolution and the size whether virtual PTZ
            // can be offered. When it cannot, PTZ is forced off on both the control and the item;
            // otherwise both take this view's EnableVirtualPTZ preference. CurrentItem_ must be
            // set.
            Visibility newVis = PlaybackControl.GetEnableVirtualPTZVisibility(CurrentItem_.ImageResolution, (PlaybackVideoSize)size);
            if (newVis == Visibility.Collapsed)
            {
                control.EnableVirtualPTZ = false;
                CurrentItem_.EnableVirtualPTZ = false;
            }
            else
            {
                control.EnableVirtualPTZ = EnableVirtualPTZ;
                CurrentItem_.EnableVirtualPTZ = EnableVirtualPTZ;
            }
            return newVis;
        }

        /// <summary>
        /// Inverse of ThumbnailViewControl_ExpandVideo: Normal becomes Small and NormalWide becomes
        /// SmallWide. Unlike expand, the list is not scrolled afterwards.
        /// </summary>
        private void ThumbnailViewControl_ShrinkVideo(object sender, RoutedEventArgs e)
        {
            DependencyObject dObject = (DependencyObject)e.OriginalSource;
            while ((dObject != null) && !(dObject is ThumbListItem))
                dObject = VisualTreeHelper.GetParent(dObject);
            if (dObject == null)
                return;
            ThumbListItem thumbItem = (ThumbListItem)dObject;
            PlaybackSize newSize = thumbItem.PlaybackSizeMode;
            if (newSize == PlaybackSize.PlaybackSizeNormal)
                thumbItem.PlaybackSizeMode = PlaybackSize.PlaybackSizeSmall;
            else
                if (newSize == PlaybackSize.PlaybackSizeNormalWide)
                    thumbItem.PlaybackSizeMode = PlaybackSize.PlaybackSizeSmallWide;
            PlaybackControl playControl = GetCurrentPlaybackControl();
            if (playControl == null)
                return;
            playControl.PlaybackSize = (PlaybackVideoSize)thumbItem.PlaybackSizeMode;
            var visibility = SetEnableVirtualPTZMode(thumbItem.PlaybackSizeMode, playControl);
            SetButtonsEnableVirtualMode(e.OriginalSource as DependencyObject, visibility);
            playControl.ChangeVideoSize();
            if (playControl.DrawRuleBoxes)
                playControl.ChangePlayingMode(playControl.EnableVirtualPTZ);
            
        }

        /// <summary>
        /// Runs once a control that opened with width zero has learned the real image resolution.
        /// The layout is recomputed and the resolution is copied onto the current item.
        /// </summary>
        private void playControl_UpdatePlaybackSize(object sender, UpdatePlaybackSizeEventArgs args)
        {
            if (sender is PlaybackControl)
            {
                var pControl = sender as PlaybackControl;
                UpdatePlaybackControl(pControl);
                if (CurrentItem_ != null)
                {
                    CurrentItem_.ImageResolution.Width = args.ImageResolution.Width;
                    CurrentItem_.ImageResolution.Height = args.ImageResolution.Height;
                }
            }
        }

        /// <summary>
        /// Completes the layout deferred by the double-click handler. It walks from the control's
        /// parent up to the ThumbListItem to record the size, and separately up to the nearest
        /// StackPanel and one level beyond for the buttons panel. The shrink and PTZ setters act
        /// only if that element is the Grid named MDGrid. It then unsubscribes itself so later size
        /// updates do not repeat this.
        /// </summary>
        private void UpdatePlaybackControl(PlaybackControl playControl)
        {
            //Calculate playback control once correct image resolution is received
            PlaybackSize psize = GetCurrentPlaybackSize();
            playControl.PlaybackSize = (PlaybackVideoSize)psize;
            DependencyObject dObject = playControl.Parent;
            string ss = ((Grid)dObject).Name;
            while ((dObject != null) && !(dObject is ThumbListItem))
                dObject = VisualTreeHelper.GetParent(dObject);

            ((ThumbListItem)dObject).PlaybackSizeMode = psize;

            dObject = playControl.Parent;
            while ((dObject != null) && !(dObject is StackPanel))
                dObject = VisualTreeHelper.GetParent(dObject);
            dObject = VisualTreeHelper.GetParent(dObject);

            if ((psize == PlaybackSize.PlaybackSizeSmall) || (psize == PlaybackSize.PlaybackSizeSmallWide))
            {
                SetShrinkMode(dObject, ExpandShrinkMode.Expand);
            }

            var visibility = SetEnableVirtualPTZMode(psize, playControl);
            SetEnableVirtualMode(dObject, visibility);
            SetVisFullResolution(playControl);
            SetExpandShrinkVisibility();
            playControl.UpdatePlaybackSize -= new PlaybackControl.UpdatePlaybackSizeEventHandler(playControl_UpdatePlaybackSize);
        }

        /// <summary>
        /// Expand and shrink are offered only when the resolution exceeds 390 wide and 290 high, so
        /// 640x480 qualifies while 352x288 does not. Smaller items are left as they are rather than
        /// hidden.
        /// </summary>
        private void SetExpandShrinkVisibility()
        {
            if (CurrentItem_ == null)
                return;
            if (CurrentItem_.ImageResolution.Width > 390 && CurrentItem_.ImageResolution.Height > 290) 
            {
                CurrentItem_.ExpandShrinkVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Shows the full-resolution panel when the frame is larger than the inline player in
        /// either direction, with the button's own visibility decided by PlaybackControl. The
        /// expand/shrink rule matches SetExpandShrinkVisibility.
        /// </summary>
        private void SetVisFullResolution(PlaybackControl playControl)
        {
            if (CurrentItem_ == null)
                return;

            if ((CurrentItem_.ImageResolution.Width > playControl.PlayBackWidth) || (CurrentItem_.ImageResolution.Height > playControl.PlayBackHeight))
            {
                CurrentItem_.VisFullResolution = PlaybackControl.GetFullResVisibility(CurrentItem_.ImageResolution);
                CurrentItem_.VisFullResolutionPanel = Visibility.Visible;
            }

            if (CurrentItem_.ImageResolution.Width > 390 && CurrentItem_.ImageResolution.Height > 290)
            {
                CurrentItem_.ExpandShrinkVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Maps the current item's resolution to a player size, then caps it at the small sizes
        /// unless LargeVideoPlayback is set: Normal becomes Small and NormalWide becomes SmallWide.
        /// </summary>
        private PlaybackSize GetCurrentPlaybackSize()
        {

            PlaybackSize psize = (PlaybackSize)PlaybackControl.GetPlaybackSizebyResolution(CurrentItem_.ImageResolution);
            if ((psize == PlaybackSize.PlaybackSizeNormal) &&(!LargeVideoPlayback))
            {
                psize = PlaybackSize.PlaybackSizeSmall;
            }
            else
                if ((psize == PlaybackSize.PlaybackSizeNormalWide) && (!LargeVideoPlayback))
            {
                psize = PlaybackSize.PlaybackSizeSmallWide;
            }
            return psize;
        }

        /// <summary>
        /// Stops each control that is currently playing and clears its item's playback and
        /// full-resolution flags.
        /// </summary>
        public void StopPlayback()
        {
            var playingPlaybackControls = GetPlayingPlaybackControls();
            if (playingPlaybackControls == null)
                return;
            foreach (PlaybackControl playControl in playingPlaybackControls)
            {
                playControl.StopPlayback();
                playControl.Metadata.PlaybackMode = false;
                playControl.Metadata.VisFullResolution = Visibility.Collapsed;
                playControl.Metadata.VisFullResolutionPanel = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Lazy query over the registered controls, so it reflects each control's Playing state at
        /// the moment it is enumerated.
        /// </summary>
        private IEnumerable<PlaybackControl> GetPlayingPlaybackControls()
        {
            return PlaybackList_.Where(v => v.Value.Playing).Select(v => v.Value);
        }

        /// <summary>
        /// Finds the inline control for CurrentItem_ by the item's current position in the
        /// DataContext list. It returns null when there is no current item, the list is empty, or
        /// no control is registered at that position.
        /// </summary>
        private PlaybackControl GetCurrentPlaybackControl()
        {
            if (CurrentItem_ == null)
                return null;
            ObservableCollection<ObjectMetaData> MetaDataList = (ObservableCollection<ObjectMetaData>)this.DataContext;
            if (MetaDataList != null && MetaDataList.Any())
            {
                int index = MetaDataList.IndexOf(CurrentItem_);
                if (index != -1 && PlaybackList_.ContainsKey(index))
                    return PlaybackList_[index];
            }
            return null;
        }

        /// <summary>
        /// Walks up through the parents of the given element until a Grid named MDGrid with a
        /// ViewVideoButtonsPanel child takes the mode, or a ThumbListItem is reached. The starting
        /// element itself is not checked.
        /// </summary>
        private static void SetButtonsShrinkMode(DependencyObject dObject, ExpandShrinkMode mode)
        {
            while ((dObject != null) && !(dObject is ThumbListItem))
            {
                dObject = VisualTreeHelper.GetParent(dObject);
                if (SetShrinkMode(dObject, mode)) return;
            }
        }

        /// <summary>
        /// Sets the first ViewVideoButtonsPanel child of an MDGrid; returns false for any other
        /// element or for an MDGrid without such a child.
        /// </summary>
        private static bool SetShrinkMode(DependencyObject dObject, ExpandShrinkMode mode)
        {
            if (dObject is Grid && ((Grid)dObject).Name == "MDGrid")
            {
                foreach (var child in ((Grid)dObject).Children)
                {
                    if (child is ViewVideoButtonsPanel)
                    {
                        ((ViewVideoButtonsPanel)child).ExpandShrinkState = mode;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same upward search as SetButtonsShrinkMode, but it applies the virtual PTZ button
        /// visibility.
        /// </summary>
        private static void SetButtonsEnableVirtualMode(DependencyObject dObject, Visibility vis)
        {
            while ((dObject != null) && !(dObject is ThumbListItem))
            {
                dObject = VisualTreeHelper.GetParent(dObject);
                if (SetEnableVirtualMode(dObject, vis)) return;
            }
        }

        private static bool SetEnableVirtualMode(DependencyObject dObject, Visibility vis)
        {
            if (dObject is Grid && ((Grid)dObject).Name == "MDGrid")
            {
                foreach (var child in ((Grid)dObject).Children)
                {
                    if (child is ViewVideoButtonsPanel)
                    {
                        ((ViewVideoButtonsPanel)child).VirtualPTZVis = vis;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Raised by the playing control. It shows the full-resolution panel only if it is not
        /// already visible, with the button's visibility computed from the item's resolution.
        /// </summary>
        void SearchResults_EnableFullResolution(object sender, FullResolutionStateEventArgs e)
        {
            if (CurrentItem_ == null)
                return;
            if (CurrentItem_.VisFullResolutionPanel != Visibility.Visible)
            {
                CurrentItem_.VisFullResolutionPanel = Visibility.Visible;
                CurrentItem_.VisFullResolution = PlaybackControl.GetFullResVisibility(CurrentItem_.ImageResolution);
            }
        }

        private bool _DisableExportVideo = false;
        /// <summary>
        /// When true, the export item is hidden in the context menu.
        /// </summary>
        public bool DisableExportVideo
        {
            get { return _DisableExportVideo; }
            set
            {
                _DisableExportVideo = value;
            }
        }
        /// <summary>
        /// Selects the current item and, if it is not already playing, configures its control from
        /// this view's settings and starts it. An item already in playback mode only has its
        /// full-resolution buttons hidden.
        /// </summary>
        private void StartPlaybackMetadata()
        {
            if (CurrentItem_ == null)
                return;
            bool playbackState = CurrentItem_.PlaybackMode;
            ListBox_Thumbs.SelectedItems.Clear();
            ListBox_Thumbs.SelectedItems.Add(CurrentItem_);
            if (playbackState)
            {
                CurrentItem_.VisFullResolution = Visibility.Collapsed;
                CurrentItem_.VisFullResolutionPanel = Visibility.Collapsed;
            }
            else
            {
                CurrentItem_.VisShowBoxes = Visibility.Visible;
                PlaybackControl CurrentPlaybackControl = GetCurrentPlaybackControl();
                if (CurrentPlaybackControl == null)
                    return;
                CurrentPlaybackControl.PauseOnPlaybackStart = PauseOnPlaybackStart;
                CurrentPlaybackControl.IsPlayMode = true;
                CurrentItem_.ShowBoundingBox = ShowBoundingBoxesSettings;
                CurrentItem_.PlaybackMode = true;
                // Rule boxes are drawn for single-object results; for several objects they are
                // drawn unless the rule is Vehicle or VA. The value is also written into the
                // DrawRuleBoxes dependency property.
                if (CurrentItem_.QueryResultObjects.Count == 1)
                {
                    DrawRuleBoxes = CurrentPlaybackControl.DrawRuleBoxes = true;
                }
                else
                {
                    DrawRuleBoxes = CurrentPlaybackControl.DrawRuleBoxes = RuleInfo.RuleType != RalleBex.Data.RuleType.Vehicle && RuleInfo.RuleType != RalleBex.Data.RuleType.VA;
                }
                  
                CurrentPlaybackControl.ShowBoundingBox = ShowBoundingBoxesSettings;
                CurrentPlaybackControl.PauseOnPlaybackStart = PauseOnPlaybackStart;
                CurrentPlaybackControl.Crop_VideoManager = new CropVideoManager(Virtual_PTZParameters);
                CurrentPlaybackControl.MaxVehiclePlaybackTime = MaxVehiclePlaybackTime;
                // Playback is time-limited only for vehicle-classified queries, with
                // MaxVehiclePlaybackTime set just above as the limit.
                CurrentPlaybackControl.LimitVideoPlaybackTime = (IsVehicleQuery());

                CurrentPlaybackControl.WidthIncreaseScale =CurrentPlaybackControl.HeightIncreaseScale = VideoIncreaseScale;
                
                if (!CommonUtils.IsPCEncoder(CurrentItem_.Sensor.AgentDevice) && !CurrentItem_.Sensor.SourceStreamInfo.StartsWith("file:///"))
                {
                    if (VideoPluginType != VideoPluginType.Unknown)
                        CurrentPlaybackControl.VMSPluginMngr = VideoPluginManager;
                }
                // When the item still needs its object trail and someone listens, playback is not
                // started here and the request carries the VideoPlayback consumer. Otherwise the
                // start is queued on the dispatcher, so it runs after the current input handling.
                if (CurrentItem_.IsMDQueryNeeded() && RequestObjectTrails != null)
                {
                    RequestObjectTrailsEventAgrs e = new RequestObjectTrailsEventAgrs(new[] { CurrentItem_ },
                                                                                       ObjectTrailConsumer.VideoPlayback);
                    RequestObjectTrails.Invoke(this, e);
                }
                else
                {
                    Dispatcher.BeginInvoke(new Action(() => CurrentPlaybackControl.StartPlayback()));
                }


            }
        }
        /// <summary>
        /// Starts the current control without repeating the setup in StartPlaybackMetadata, taking
        /// virtual PTZ from the current item. It does nothing when no control is registered for
        /// CurrentItem_.
        /// </summary>
        public void PlayVideoWithUpdatedTrail()
        {
            PlaybackControl CurrentPlaybackControl = GetCurrentPlaybackControl();
            if (CurrentPlaybackControl == null)
                return;
            CurrentPlaybackControl.EnableVirtualPTZ = CurrentItem_.EnableVirtualPTZ.Value;
            
            CurrentPlaybackControl.PauseOnPlaybackStart = PauseOnPlaybackStart;
            Dispatcher.BeginInvoke(new Action(() => CurrentPlaybackControl.StartPlayback()));
        }

        /// <summary>
        /// True only when query results are present and classified as Vehicle.
        /// </summary>
        private bool IsVehicleQuery()
        {
            return QueryResults != null && QueryResults.Classifictaion == ObjectClass.Vehicle;
        }

        #region Thumbnail and list handling

        /// <summary>
        /// A right press sets IsOpenedContentMenu_. If the next selection change drops items, the
        /// first dropped item is added back, and the flag is cleared only then.
        /// </summary>
        private void ListBox_Thumbs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // cancel select for added items when opening ContentMenu 
            if (IsOpenedContentMenu_ && e.RemovedItems.Count > 0)
            {
                IsOpenedContentMenu_ = false;
                ListBox_Thumbs.SelectedItems.Add(e.RemovedItems[0]);
            }
        }
        #endregion

        #region VideoPlayBack
        void Player_Loaded(object sender, RoutedEventArgs e)
        {
            PlaybackControl playControl = (PlaybackControl)sender;  
            ObservableCollection<ObjectMetaData> MetaDataList = (ObservableCollection<ObjectMetaData>)this.DataContext;
            playControl.PauseOnPlaybackStart = PauseOnPlaybackStart;

            if (CommonUtils.IsPCEncoder(playControl.Metadata.Sensor.AgentDevice) || playControl.Metadata.Sensor.SourceStreamInfo.StartsWith("file:///") || playControl.Metadata.Sensor.SourceStreamInfo.ToLower().IndexOf("record") != -1)
            {
                //PCEncoders
                playControl.Metadata.Sensor.AgentDevice = VIPCEncoderName2;
                playControl.FilePluginMngr = FilePluginManager_;
                // add for mj recorder
                playControl.FilePluginMngr.MJPEGRecorderHistoryFile = MJPEGRecorderHistoryFile;
            }
            else
            {
                playControl.VMSPluginMngr = VideoPluginManager;
            }
            
            SetPlaybackControlOffsets(playControl);
            playControl.VideoSummaryPlaybackNoGaps = VideoSummaryPlaybackNoGaps;
            if (!PlaybackList_.ContainsKey(MetaDataList.IndexOf(playControl.Metadata)))
                PlaybackList_.Add(MetaDataList.IndexOf(playControl.Metadata), playControl);
        }

        /// <summary>
        /// Stops the player and drops the registration found under the item's current position.
        /// </summary>
        private void Player_Unloaded(object sender, RoutedEventArgs e)
        {
            PlaybackControl playControl = (PlaybackControl)sender;
            playControl.StopPlayback();
            ObservableCollection<ObjectMetaData> MetaDataList = (ObservableCollection<ObjectMetaData>)this.DataContext;
            if (MetaDataList != null)
                PlaybackList_.Remove(MetaDataList.IndexOf(playControl.Metadata));
        }

        /// <summary>
        /// Start offsets for normal and summary playback both come from
        /// GetPlaybackControlOffsetsFromMetadata; end offsets are copied from this view's settings.
        /// </summary>
        private void SetPlaybackControlOffsets(PlaybackControl control)
        {

            if (control.Metadata == null)
                return;


            control.VideoPlaybackOffsetFromStart = GetPlaybackControlOffsetsFromMetadata(control.Metadata,false);
            control.VideoPlaybackOffsetFromEnd = VideoPlaybackOffsetFromEnd;
            control.VideoSummaryPlaybackOffsetFromStart = GetPlaybackControlOffsetsFromMetadata(control.Metadata,true);
            control.VideoSummaryPlaybackOffsetFromEnd = VideoSummaryPlaybackOffsetFromEnd;
        }
        /// <summary>
        /// Adds NMDPlaybackOffsetFromStart to VideoPlaybackOffsetFromStart when the first query
        /// result object's detector is NMD, so 3000 + 2000 gives 5000. Otherwise, or when there are
        /// no query objects, it returns VideoPlaybackOffsetFromStart alone.
        /// </summary>
        private uint GetPlaybackControlOffsetsFromMetadata(ObjectMetaData metadata, bool IsVideoSummary)
        {
            if (metadata != null && metadata.QueryResultObjects != null && metadata.QueryResultObjects.Any())
            {
                    return metadata.QueryResultObjects[0].DetectorType == DetectorType.NMD ? VideoPlaybackOffsetFromStart + NMDPlaybackOffsetFromStart : VideoPlaybackOffsetFromStart;
            }
            return VideoPlaybackOffsetFromStart;
        }
        #endregion

        #region Thumbnails

        /// <summary>
        /// Each item's tooltip is removed on mouse enter unless ShowDebugInfo is on, so only debug
        /// mode keeps them.
        /// </summary>
        private void ListBox_Thumbs_ItemMouseEnter(object sender, ItemMouseEnterEventArgs args)
        {
            if (!ShowDebugInfo)
            {
                ListBox_Thumbs.RemoveToolTip(args.ItemIndex);
            }
        }

        private void bt_LP_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region "Properties"
        /// <summary>
        /// Passed to the export window; registered without a default, so it reads false until set.
        /// </summary>
        public static readonly DependencyProperty ShowBoundingBoxesProperty = DependencyProperty.Register("ShowBoundingBoxes", typeof(bool),
               typeof(ThumbnailViewControl), new UIPropertyMetadata());
        public bool ShowBoundingBoxes
        {
            get
            {
                return (bool)GetValue(ShowBoundingBoxesProperty);
            }
            set
            {
                SetValue(ShowBoundingBoxesProperty, value);
            }
        }
        /// <summary>
        /// Defaults to true and is overwritten by StartPlaybackMetadata whenever a player is
        /// configured.
        /// </summary>
        public static readonly DependencyProperty DrawRuleBoxesProperty = DependencyProperty.Register("DrawRuleBoxes", 
            typeof(bool?),
            typeof(ThumbnailViewControl), new UIPropertyMetadata(true));

        public bool? DrawRuleBoxes
        {
            get
            {
                return (bool?)GetValue(DrawRuleBoxesProperty);
            }
            set
            {
                SetValue(DrawRuleBoxesProperty, value);
            }
        }

        /// <summary>
        /// Manager for VMS sources. When it is null, VMS thumbnails go straight to Retry and
        /// Player_Loaded hands the controls a null VMS manager.
        /// </summary>
        public VideoPluginFactory.VideoPluginManager VideoPluginManager { get; set; }
        /// <summary>
        /// Manager used for file-sourced thumbnail requests and for exporting file-played clips,
        /// while the inline players use FilePluginManager_.
        /// </summary>
        public VideoPluginFactory.VideoPluginManager VideoPluginManagerForFiles { get; set; }
        /// <summary>
        /// Unknown triggers the no-VMS error in InitThumbnails and keeps StartPlaybackMetadata from
        /// attaching the VMS manager.
        /// </summary>
        public VideoPluginType VideoPluginType { get; set;}
        public List<VMSConnectionInfo> VMSConnectionsInfo { get; set; }
        public bool ZoomThumbs { get; set; }
        public bool ShowBoundingBoxesSettings { get; set; }
        /// <summary>
        /// Rule of the current search. Its RuleType selects the crop mode, rule-box drawing and
        /// several context-menu items, so it is read when thumbnails arrive and when the menu
        /// opens.
        /// </summary>
        public Data.Rule RuleInfo { get; set; }
        public WPFUtils.VirtualPTZParameters Virtual_PTZParameters { get; set; }

        /// <summary>
        /// Replaces the manager used for file offsets in InitThumbnails, for file players in
        /// Player_Loaded and by StopLoadingThumbnails.
        /// </summary>
        public FilePluginManager FilePluginMngr
        {
            get { return FilePluginManager_; }
            set
            {
                FilePluginManager_ = value;
            }
        }
        public bool PauseOnPlaybackStart { get; set; }
        public uint MaxVehiclePlaybackTime { get; set; }

        public MetaDataQueryResultsEventArgs QueryResults { get; set; }
        // mj recorder history file
        public string MJPEGRecorderHistoryFile { get; set; }

        /// <summary>
        /// Start offset given to each inline player and to export; NMD results get
        /// NMDPlaybackOffsetFromStart added on top.
        /// </summary>
        public uint VideoPlaybackOffsetFromStart { get; set; }
        public uint VideoPlaybackOffsetFromEnd { get; set; }
        public uint VideoSummaryPlaybackOffsetFromStart { get; set; }
        public uint VideoSummaryPlaybackOffsetFromEnd { get; set; }
        public uint NMDPlaybackOffsetFromStart { get; set; }
        public string VideoExportFolder { get; set; }
        public bool LargeVideoPlayback { get; set; }
        public bool VideoSummaryPlaybackNoGaps { get; set; }
        /// <summary>
        /// Milliseconds added to FirstObjectAppearance to pick the VMS thumbnail time; zero keeps
        /// EventTime.
        /// </summary>
        public int VMSKeyFrameInterval { get; set; }

        private void mnu_ShowPath_Click(object sender, RoutedEventArgs e)
        {
            if (ShowMovementPath != null)
                ShowMovementPath(this, new EventArgs());
        }

        private void mnu_ShowVideoSummary_Click(object sender, RoutedEventArgs e)
        {
            if (ShowVideoSummary != null)
                ShowVideoSummary(this, new EventArgs());
        }



        #endregion

        /// <summary>
        /// Picks the time to ask the VMS for: FirstObjectAppearance plus VMSKeyFrameInterval
        /// milliseconds, raised to EventTime if earlier and otherwise capped at
        /// LastObjectAppearance. With first 10:00:00.000, interval 2000, EventTime 10:00:01.000 and
        /// last 10:00:01.500, it gives 10:00:01.500; with EventTime 10:00:03.000 it gives
        /// EventTime. File sources and a zero interval use EventTime unchanged.
        /// </summary>
        private DateTime GetEventTimePlusRecordingOffset(ObjectMetaData item)
        {
            if (CommonUtils.IsPCEncoder(item.Sensor.AgentDevice) || item.Sensor.SourceStreamInfo.StartsWith("file:///") || item.Sensor.SourceStreamInfo.ToLower().IndexOf("record") != -1 || VMSKeyFrameInterval == 0)
                return item.EventTime;
            DateTime time = item.FirstObjectAppearance;
            time = time.AddMilliseconds(VMSKeyFrameInterval);
            if (time < item.EventTime)
                return item.EventTime;
            if (time > item.LastObjectAppearance)
                time = item.LastObjectAppearance;
            return time;
        }

        private void mnu_RetryRetrievingImage_Click(object sender, RoutedEventArgs e)
        {
            if (ListBox_Thumbs.SelectedItem == null) 
                return;
            ObjectMetaData md = ((ObjectMetaData)ListBox_Thumbs.SelectedItem);
            if ((md.ImageRetrievalState != EventImageState.Retry) && (md.ImageRetrievalState != EventImageState.FileNotFound))
                return;

            md.ImageRetrievalState = EventImageState.NotStarted;
            bool isFileSource = CommonUtils.IsPCEncoder(md.Sensor.AgentDevice) || md.Sensor.SourceStreamInfo.ToLower() == "record" || md.Sensor.SourceStreamInfo.StartsWith("file:///");
            ThumbnailQueryInfo mdDate = new ThumbnailQueryInfo(isFileSource ? md.EventTime : md.DisplayEventTime, md.Sensor.Id, md.Sensor.AMPPort, md.Sensor.SourceStreamInfo, md.FirstObjectAppearance, md.LastObjectAppearance, md.Sensor.VmsId); 
            List<ThumbnailQueryInfo> list = new List<ThumbnailQueryInfo>();
            list.Add(mdDate);
            if (list != null && list.Count > 0)
            {
                if (isFileSource)
                {
                    mdDate.OfflineSearchStart = md.Sensor.OfflineSearchStartTime;
                    if (mdDate.SourceStreamInfo == null || !mdDate.SourceStreamInfo.StartsWith("file:///") || (mdDate.SourceStreamInfo.ToLower() == "record"))
                    {
                        var avi = new FileVideoPlugin.AVIFileThumbQuery(mdDate);
                        mdDate.Offset = FilePluginManager_.GetEventOffset(avi);
                        mdDate.FilePath = avi.FilePath;
                    }
                    RegisterVideoPluginForFiles();
                    new Thread(() =>
                    {
                        NotExistFileList.Clear();
                        if (VideoPluginManagerForFiles != null)
                            VideoPluginManagerForFiles.GetThumbnails(list);
                    }).Start();
                }
                else if (VideoPluginManager != null)
                {


                    // The VMS request is skipped while the manager is still connecting, and the
                    // item then stays NotStarted until something else moves it on.
                    new Thread(() =>
                        {
                            NotExistFileList.Clear();
                            if (!VideoPluginManager.IsConnecting)
                                VideoPluginManager.GetThumbnails(list);
                        }).Start();
                }
                else
                {
                    // With no VMS manager nothing can be fetched. Every VMS item not in Retry,
                    // FileNotFound or ImageReceived goes to Retry, including this one just reset
                    // to NotStarted.
                    ObservableCollection<ObjectMetaData> MetaDataList = (ObservableCollection<ObjectMetaData>)this.DataContext;
                    MetaDataList.Where(m => (m.ImageRetrievalState != EventImageState.Retry && m.ImageRetrievalState != EventImageState.FileNotFound && m.ImageRetrievalState != EventImageState.ImageReceived) && !CommonUtils.IsPCEncoder(m.Sensor.AgentDevice) && !m.Sensor.SourceStreamInfo.StartsWith("file:///") && m.Sensor.SourceStreamInfo != string.Empty).ToList().ForEach(m => m.ImageRetrievalState = EventImageState.Retry);
                }
            }
        }

        #region Search Similar Objects

        /// <summary>
        /// Opens the similar-objects dialog for the selected item and clears the selection
        /// afterwards, whatever the dialog result.
        /// </summary>
        private void mnu_SearchSimilarObjects_Click(object sender, RoutedEventArgs e)
        {
            OpenSingleSensorQuery(ObjectParamSettings.ObjectParams);
            ListBox_Thumbs.SelectedItems.Clear();
        }

        /// <summary>
        /// Shows SimilarObjectsSettings seeded with the item's event time and, when it is confirmed
        /// and someone listens, raises SearchSimilarObjects. The sensor list holds only this item's
        /// sensor for the same-sensor option and is null otherwise. While the dialog is open, its
        /// SelectSensors request is forwarded as SelectNewSensor.
        /// </summary>
        private void OpenSingleSensorQuery(ObjectParamSettings settings)
        {
            if (ListBox_Thumbs.SelectedItem == null)
                return;
            ObjectMetaData md = ((ObjectMetaData)ListBox_Thumbs.SelectedItem);
            SimilarObjectsSettings objSettings = new SimilarObjectsSettings(md.EventTime,settings);
            objSettings.SelectSensors += new EventHandler(SimilarObjectsSettings__SelectSensors);
            if (objSettings.ShowDialog() == true)
            {
                if (SearchSimilarObjects != null)
                {

                    List<uint> sensorsList = null;
                    if (objSettings.SensorsSettings == ObjectSensorsSettings.ObjectSameSensor)
                    {
                        sensorsList = new List<uint>();
                        sensorsList.Add(md.Sensor.Id);
                    }
                    SearchSimilarObjectsEventArgs e = new SearchSimilarObjectsEventArgs(md, objSettings.StartObjectsTime(), objSettings.EndObjectsTime(),
                                                                                        objSettings.TimeSettings, objSettings.SensorsSettings,
                                                                                        objSettings.ColorsSettings, sensorsList,
                                                                                        objSettings.IsSearch);
                    // Characteristics come from the first query result object, so the item needs
                    // at least one when this option is chosen.
                    if (objSettings.ColorsSettings == ObjectParamSettings.ObjectParams)
                        e.ObjectCharacteristics = md.QueryResultObjects[0].DebugObjectCharacteristics;
                    SearchSimilarObjects(this, e);
                }
            }
            objSettings.SelectSensors -= new EventHandler(SimilarObjectsSettings__SelectSensors);
        }

        void SimilarObjectsSettings__SelectSensors(object sender, EventArgs e)
        {
           if (SelectNewSensor != null)
               SelectNewSensor(this, e);
        }
        #endregion Search Similar Objects

        private void mnu_SaveSearchResults_Click(object sender, RoutedEventArgs e)
        {
            if (SaveSearchResultsEvent != null)
                SaveSearchResultsEvent(this, new EventArgs());
        }

        private void mnu_ExportVideoClip_Click(object sender, RoutedEventArgs e)
        {
            ExportVideoClip();
        }

        /// <summary>
        /// Uses the selected item's control, or the current item's when nothing is selected, and
        /// goes on only if that control has a plugin manager. The export folder gets a trailing
        /// backslash and is created if missing. ExportVideo is then queued at Background priority,
        /// after pending higher-priority dispatcher work.
        /// </summary>
        private void ExportVideoClip()
        {
            try
            {
                int currentPlaybackIndex = ListBox_Thumbs.SelectedIndex;
                PlaybackControl CurrentPlaybackControl = 
                    currentPlaybackIndex == -1 ? GetCurrentPlaybackControl() 
                                               : PlaybackList_[currentPlaybackIndex];
                if (CurrentPlaybackControl == null)
                    return;
                if (CurrentPlaybackControl.FilePluginMngr == null && CurrentPlaybackControl.VMSPluginMngr == null)
                    return;
                    

                if (!VideoExportFolder.EndsWith(@"\"))
                    VideoExportFolder += @"\";
                if (!(Directory.Exists(VideoExportFolder)))
                {
                    Directory.CreateDirectory(VideoExportFolder);
                    s_log.Debug(string.Format("Directory \"{0}\" created", VideoExportFolder));
                }
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(ExportVideo));
            }
            catch (Exception ex)
            {
                s_log.Error("Export error: ", ex);
            }
        }

        /// <summary>
        /// Exports the clip of the selected or current item. Items that still need their object
        /// trail raise RequestObjectTrails with the VideoExport consumer and return here.
        /// File-played items export through VideoPluginManagerForFiles, others through the
        /// control's VMS manager, and a file-played item that was playing resumes after the modal
        /// window closes. Errors show a message and close the window.
        /// </summary>
        public void ExportVideo()
        {
            ExportVideoWindow exportVW = null;

            try
            {
                int currentPlaybackIndex = ListBox_Thumbs.SelectedIndex;
                PlaybackControl CurrentPlaybackControl =
                    currentPlaybackIndex == -1 ? GetCurrentPlaybackControl()
                                               : PlaybackList_[currentPlaybackIndex];
                if (CurrentPlaybackControl == null)
                    return;

                ObservableCollection<ObjectMetaData> MetaDataList = (ObservableCollection<ObjectMetaData>)this.DataContext;

                // The file manager takes precedence when a control has both.
                if (CurrentPlaybackControl.FilePluginMngr != null)
                    BasePluginManager_ = CurrentPlaybackControl.FilePluginMngr;
                else
                    if (CurrentPlaybackControl.VMSPluginMngr != null)
                        BasePluginManager_ = CurrentPlaybackControl.VMSPluginMngr;

                bool isPlayMode = CurrentPlaybackControl.IsPlayMode;

                DateTime CurrentTime_ = new DateTime(CurrentPlaybackControl.PlayBackTime.Ticks);

                ObjectMetaData[] mdArray = new ObjectMetaData[1]; 
                ObjectMetaData currentMd = CurrentItem_;
                if (currentPlaybackIndex>-1)
                    currentMd = MetaDataList[currentPlaybackIndex];
                else
                    currentMd = CurrentItem_;

                mdArray[0] = currentMd;

                if (currentMd.IsMDQueryNeeded())
                {
                    RequestObjectTrailsEventAgrs e = new RequestObjectTrailsEventAgrs(mdArray, ObjectTrailConsumer.VideoExport);
                    RequestObjectTrails.Invoke(this, e);
                    return;
                }

                var offsetStart = GetPlaybackControlOffsetsFromMetadata(currentMd, false);

                BasePluginManager bPlugin = BasePluginManager_ is FilePluginManager ? VideoPluginManagerForFiles : BasePluginManager_;
              
                exportVW = new ExportVideoWindow(VideoExportFolder, bPlugin, mdArray, offsetStart, VideoPlaybackOffsetFromEnd, isPlayMode) { ShowBoundingBoxes = ShowBoundingBoxes };
                exportVW.ShowDialog();

                if (!currentMd.PlaybackMode)
                    return;

                if (BasePluginManager_ is FilePluginManager)
                {
                    if (isPlayMode)
                    {
                        CurrentPlaybackControl.ResumeVideo();
                    }
                }


            }
            catch (Exception e)
            {
                s_log.Error(e.Message);
                UserMessage err = new UserMessage(ImageType.Error, Properties.Resources.CAPTION_SAVE_VIDEO, Properties.Resources.MSG_SAVE_VIDEO_ERROR);
                err.ShowDialog();
                if (exportVW != null)
                    exportVW.Close();
            }

        }

        public void ClearSelectedItems()
        {
            ListBox_Thumbs.SelectedItems.Clear();
        }

        /// <summary>
        /// Empties the bound list, forgets every registered player and detaches the DataContext; a
        /// DataContext of another type is detached without being emptied.
        /// </summary>
        public void ClearResults()
        {
            if (this.DataContext is ObservableCollection<ObjectMetaData>)
            {
                ObservableCollection<ObjectMetaData> MetaDataList = (ObservableCollection<ObjectMetaData>)this.DataContext;
                if (MetaDataList != null)
                    MetaDataList.Clear();
            }
            PlaybackList_.Clear();
            
            this.DataContext = null;
        }

        /// <summary>
        /// Returns false while a VMS manager exists and any item is still NotStarted; this blocks
        /// playback and disables retry, summary and export until thumbnails settle. It returns true
        /// when the DataContext is not a result list, and false if checking throws.
        /// </summary>
        public bool CheckThumbnailsRetrieving()
        {
            try
            {
                if (!(this.DataContext is ObservableCollection<ObjectMetaData>))
                    return true;              
                ObservableCollection<ObjectMetaData> MetaDataList = (ObservableCollection<ObjectMetaData>)this.DataContext;
                if (MetaDataList != null && VideoPluginManager != null)
                {
                    IEnumerable<ObjectMetaData> listWithoutImage = MetaDataList.Where(md => (md.ImageRetrievalState == EventImageState.NotStarted));
                    if (listWithoutImage.Any())
                       return false;
                }
                return true;
            }
            catch (Exception e)
            {
                s_log.Error(" CheckThumbnailsRetrieving", e);
                return false;
            }
        }

        /// <summary>
        /// True when the DataContext is not a result list, or when a VMS manager exists and any
        /// item is in Retry.
        /// </summary>
        public bool CheckThumbnailsFailed()
        {
            if (!(this.DataContext is ObservableCollection<ObjectMetaData>))
                return true;
            ObservableCollection<ObjectMetaData> MetaDataList = (ObservableCollection<ObjectMetaData>)this.DataContext;
            if (MetaDataList != null && VideoPluginManager != null)
            {
                IEnumerable<ObjectMetaData> listWithoutImage = MetaDataList.Where(md => (md.ImageRetrievalState == EventImageState.Retry));
                if (listWithoutImage.Any())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Holds results waiting for object trails; SaveSearchResults stores them here before
        /// raising RequestObjectTrails.
        /// </summary>
        public RalleBex.Data.SearchResultsSerialize SearchResultsSerialize
        {
            get;
            set;
        }
        /// <summary>
        /// Saves the selected results under a user-chosen name and description, and requires a
        /// selection. The file name is the fixed results folder plus the chosen name plus ".xml".
        /// If any selected item needs trails, the results wait in SearchResultsSerialize and
        /// RequestObjectTrails carries only those items with the SaveSearchResults consumer;
        /// otherwise SearchResultAdded carries the results and the selection is cleared.
        /// </summary>
        public void SaveSearchResults(ObservableCollection<SearchResultInfo> searchResultsInfo_)
        {
            if (ListBox_Thumbs.SelectedItems.Count == 0)
            {
                UserMessage warningMessage = new UserMessage(ImageType.Information, Properties.Resources.CAPTION_SAVE_RESULT,
                                                                                Properties.Resources.MSG_SELECT_SAVE_RESULT);
                warningMessage.ShowDialog();
                return;
            }

            try
            {
                SaveSearchResultsWindow saveSearchResults = new SaveSearchResultsWindow(searchResultsInfo_);
                if (saveSearchResults.ShowDialog() == true)
                {
                    List<ObjectMetaData> list = null;
                    if (ListBox_Thumbs.SelectedItems.Count > 0)
                        list = ListBox_Thumbs.SelectedItems.Cast<ObjectMetaData>().Select(m => m).ToList();

                    // Lazy query: it is evaluated when counted below and again by ToArray.
                    var mdToSave = list.Where(m => m.IsMDQueryNeeded());

                    RalleBex.Data.SearchResultsSerialize searchResults = new RalleBex.Data.SearchResultsSerialize(list);
                    searchResults.SearchResultsCreationTime = System.DateTime.Now;
                    searchResults.SearchResultsName = saveSearchResults.SearchResultsFileName;
                    searchResults.SearchResultsDescription = saveSearchResults.SearchResultsDescription;
                    string m_searchResultFolder = @"C:\savVi\SearchResults\";
                    // If the folder cannot be created, the error is only logged and the results
                    // still get a file name inside it.
                    if (!Directory.Exists(m_searchResultFolder))
                    {
                        try
                        {
                            Directory.CreateDirectory(m_searchResultFolder);
                        }
                        catch (Exception e)
                        {
                            s_log.Error(e.Message);
                        }
                    }
                    searchResults.SearchResultsFileName = m_searchResultFolder + searchResults.SearchResultsName + ".xml";
                    if (mdToSave.Count() != 0)
                    {
                        SearchResultsSerialize = searchResults;
                        RequestObjectTrailsEventAgrs e = new RequestObjectTrailsEventAgrs(mdToSave.ToArray(), ObjectTrailConsumer.SaveSearchResults);
                        RequestObjectTrails.Invoke(this, e);
                    }
                    else
                    {
                        SearchResultAddedEventArgs e = new SearchResultAddedEventArgs(searchResults);
                        s_log.Debug("Saving search results");
                        if (SearchResultAdded != null)
                            SearchResultAdded(this, e);
                        ListBox_Thumbs.UnselectAll();
                    }
                }
            }
            catch (Exception se)
            {
                throw se;
            }
        }

        /// <summary>
        /// Uses the last selected item; an item still needing its trail goes through
        /// RequestObjectTrails with the ObjectDetails consumer, and its details are not opened
        /// here.
        /// </summary>
        private void mnu_ObjectDetails_Click(object sender, RoutedEventArgs e)
        {
            if (ListBox_Thumbs.SelectedItems.Count == 0) 
                return;
            ObjectMetaData md = (ObjectMetaData)ListBox_Thumbs.SelectedItems[ListBox_Thumbs.SelectedItems.Count-1];            

            if (md.IsMDQueryNeeded())
            {
                RequestObjectTrailsEventAgrs ev = new RequestObjectTrailsEventAgrs(new[] { md }, ObjectTrailConsumer.ObjectDetails);
                RequestObjectTrails.Invoke(this, ev);
            }
            else
                ShowObjectDetails(md);
        }

        /// <summary>
        /// Asks for confirmation and hands the selected items to DeleteObjects listeners; the list
        /// is a lazy view over SelectedItems, so it reflects the selection when enumerated.
        /// </summary>
        private void mnu_DeleteObject_Click(object sender, RoutedEventArgs e)
        {
            UserMessage warningMessage = new UserMessage(ImageType.Question, Properties.Resources.CAPTION_WARNING,
                                                                                Properties.Resources.RES_DELETE_SELECTED_OBJECTS);
            var result = warningMessage.ShowDialog();
            if (result == false)
                return;

            IEnumerable<ObjectMetaData> list = SelectedItems.Cast<ObjectMetaData>().Select(m => m);
            DeleteObjectsEventArgs args = new DeleteObjectsEventArgs(list);
            if (DeleteObjects != null)
                DeleteObjects(this, args);
        }

        /// <summary>
        /// Copies the camera name of the first selected item; nothing happens when the selection is
        /// empty.
        /// </summary>
        private void mnu_CopyCameraName_Click(object sender, RoutedEventArgs e)
        {
            IEnumerable<ObjectMetaData> list = SelectedItems.Cast<ObjectMetaData>().Select(m => m);
            if (list.Any())
                Clipboard.SetText(list.First().Sensor.Name);
        }

        /// <summary>
        /// Copies the first selected item's DisplayEventTime in the current culture's default date
        /// format.
        /// </summary>
        private void mnu_CopyThumbnailTime_Click(object sender, RoutedEventArgs e)
        {
            IEnumerable<ObjectMetaData> list = SelectedItems.Cast<ObjectMetaData>().Select(m => m);
            if (list.Any())
                Clipboard.SetText(list.First().DisplayEventTime.ToString());
        }

        /// <summary>
        /// Selects only this item and opens one non-modal details window per query result object.
        /// </summary>
        private void ShowObjectDetails(ObjectMetaData md)
        {
            ListBox_Thumbs.SelectedItems.Clear();
            ListBox_Thumbs.SelectedItems.Add(md);
            foreach (QueryResultObject queryObject in md.QueryResultObjects)
            {
                ObjectDetails objectDetails = new ObjectDetails(queryObject, md.EventTime);
                objectDetails.Show();
            }
        }                          

        /// <summary>
        /// Sets items from index 4 on; the first four keep their own visibility.
        /// </summary>
        private void SetContextMenuVisibility(ContextMenu menu, Visibility vis)
        {
            for (int i = 4; i < menu.Items.Count; i++)
            {
                ((MenuItem)menu.Items[i]).Visibility = vis;
            }
        }

        /// <summary>
        /// Adjusts the thumbnail context menu each time it loads. Items are found by header text
        /// matching resource strings, and First throws if one is missing, so the menu's headers
        /// must match them. A multi-selection hides the rules item, the retry item and every item
        /// from index 4 on. A single selection shows them, then sets retry, rules, path,
        /// add-results and details one by one.
        /// </summary>
        private void ThumbnailContextMenu_Loaded(object sender, RoutedEventArgs e)
        {
            ContextMenu cmThumb = (ContextMenu)sender;

            MenuItem mnu_ShowPath = (cmThumb).Items.Cast<MenuItem>().Where(item => (String)item.Header == Properties.Resources.RES_VIEW_PATH).First();
            MenuItem mnu_ShowVideoSummary = (cmThumb).Items.Cast<MenuItem>().Where(item => (String)item.Header == Properties.Resources.RES_VIEW_SUMMARY).First();
            MenuItem mnu_Show_Rules = (cmThumb).Items.Cast<MenuItem>().Where(item => (String)item.Header == Properties.Resources.RES_VIEW_TARGETS).First();

            MenuItem mnu_AddResultFiles = (cmThumb).Items.Cast<MenuItem>().Where(item => (String)item.Header == Properties.Resources.RES_ADD_RESULTS).First();
            MenuItem mnu_RetryRetrievingImage = (cmThumb).Items.Cast<MenuItem>().Where(item => (String)item.Header == Properties.Resources.RES_RETRY_IMAGE).First();
            MenuItem mnu_ObjectDetails = (cmThumb).Items.Cast<MenuItem>().Where(item => (String)item.Header == Properties.Resources.RES_OBJECT_DETAILS).First();
            MenuItem mnu_DeleteObject = (cmThumb).Items.Cast<MenuItem>().Where(item => (String)item.Header == Properties.Resources.RES_DELETE_OBJECT).First();
            MenuItem mnu_ExportVideoClip = (cmThumb).Items.Cast<MenuItem>().Where(item => (String)item.Header == Properties.Resources.RES_TITLE_EXPORT).First();
            

            if (ListBox_Thumbs.SelectedItems.Count > 1)
            {
                mnu_Show_Rules.Visibility = Visibility.Collapsed;
                mnu_RetryRetrievingImage.Visibility = Visibility.Collapsed;
                SetContextMenuVisibility(cmThumb, Visibility.Collapsed);
            }
            else
            {
                SetContextMenuVisibility(cmThumb, Visibility.Visible);
                if (ListBox_Thumbs.SelectedItem != null) 
                {
                    // Retry is offered only for items in Retry or FileNotFound, and enabled only
                    // once no thumbnail is still NotStarted.
                    if ((((ObjectMetaData)ListBox_Thumbs.SelectedItem).ImageRetrievalState == EventImageState.Retry) || (((ObjectMetaData)ListBox_Thumbs.SelectedItem).ImageRetrievalState == EventImageState.FileNotFound))
                    {
                        mnu_RetryRetrievingImage.Visibility = Visibility.Visible;
                        mnu_RetryRetrievingImage.IsEnabled = CheckThumbnailsRetrieving();
                    }
                    else
                    {
                        mnu_RetryRetrievingImage.Visibility = Visibility.Collapsed;
                    }
                }
                // Rule targets are offered only for ABandDO, IdleVehicle, DirVehicle and
                // EnterLeave rules.
                if (RuleInfo.RuleType == RalleBex.Data.RuleType.ABandDO || RuleInfo.RuleType == RalleBex.Data.RuleType.IdleVehicle || RuleInfo.RuleType == RalleBex.Data.RuleType.DirVehicle || RuleInfo.RuleType == RalleBex.Data.RuleType.EnterLeave)
                    mnu_Show_Rules.Visibility = Visibility.Visible;
                else
                    mnu_Show_Rules.Visibility = Visibility.Collapsed;
                mnu_ShowPath.IsEnabled = mnu_ShowVideoSummary.IsEnabled = mnu_Show_Rules.IsEnabled = true;
                if (IsSearchResultLoaded)
                {
                    mnu_ShowPath.Visibility = Visibility.Collapsed;
                    mnu_AddResultFiles.Visibility = Visibility.Collapsed;
                }
                else
                    mnu_AddResultFiles.Visibility = Visibility.Visible;

                if (ShowDebugInfo)
                    mnu_ObjectDetails.Visibility = Visibility.Visible;
                else
                    mnu_ObjectDetails.Visibility = Visibility.Collapsed;
            }

            mnu_ExportVideoClip.Visibility = DisableExportVideo ? Visibility.Collapsed : Visibility.Visible;

            if (mnu_ExportVideoClip.Visibility == Visibility.Visible)
            {
                mnu_ExportVideoClip.IsEnabled = CheckThumbnailsRetrieving();
            }

            mnu_ShowVideoSummary.IsEnabled = CheckThumbnailsRetrieving();
            if (ShowDebugInfo)
                mnu_DeleteObject.Visibility = Visibility.Visible;
            else
                mnu_DeleteObject.Visibility = Visibility.Collapsed;

            // Vehicle and VA rules hide summary, path and rules whatever was set above; for other
            // rules, path and summary are shown again unless a saved result is loaded.
            if (RuleInfo.RuleType == RalleBex.Data.RuleType.Vehicle || RuleInfo.RuleType == RalleBex.Data.RuleType.VA)
            {
                mnu_ShowVideoSummary.Visibility = mnu_ShowPath.Visibility = mnu_Show_Rules.Visibility = Visibility.Collapsed;
            }
            else
                if (!IsSearchResultLoaded)
                {

                    mnu_ShowVideoSummary.Visibility = Visibility.Visible;
                    mnu_ShowPath.Visibility = Visibility.Visible;
                }
            // A menu opened on a Border target ends with the path item hidden.
            if (cmThumb.PlacementTarget is Border)
            {
                mnu_ShowPath.Visibility = Visibility.Collapsed;
            }
        }

        public void UnselectThumbnails()
        {
            if (ListBox_Thumbs != null)
                ListBox_Thumbs.SelectedItems.Clear();
        }

        /// <summary>
        /// Runs before the list box handles the click, so a plain click first drops the whole
        /// selection and the list box then selects the clicked item; with Ctrl held the selection
        /// is kept for multi-select.
        /// </summary>
        private void ListBox_Thumbs_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            UnselectExcessItem(sender);
        }



        /// <summary>
        /// A right press keeps a multi-selection when the item under the mouse belongs to it, so
        /// the menu acts on all of them. With exactly one selected item, or when pressing an item
        /// outside a multi-selection, the selection is cleared unless Ctrl is held.
        /// </summary>
        private void ListBox_Thumbs_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsOpenedContentMenu_ = true;


            ThumbList thumbList = sender as ThumbList;
            int index = thumbList.GetMouseOverIndex();
            if (index >= 0 && index < thumbList.Items.Count)
            {
                bool isExist = thumbList.SelectedItems.Contains(thumbList.Items[thumbList.GetMouseOverIndex()]);

                if (thumbList.SelectedItems.Count == 1 || thumbList.SelectedItems.Count > 1 && !isExist)
                {
                    UnselectExcessItem(sender);
                }
            }
        }

        /// <summary>
        /// Clears the whole selection by setting SelectedIndex to -1 unless either Ctrl key is
        /// down; the sender must be a ThumbList.
        /// </summary>
        private static void UnselectExcessItem(object sender)
        {
            ThumbList thumbList = sender as ThumbList;
             bool ctrlDown = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
             if (!ctrlDown)
                 thumbList.SelectedIndex = -1; //to cancel all selected items in listbox


        }

    }
}
