using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using log4net;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Threading;
using BaseVideoPlugin;
using System.Diagnostics;
namespace FileVideoPlugin
{
    public class FileVideoPlugin : BasePlugin
    {
        #region Static members
        private static readonly ILog s_log = LogManager.GetLogger(typeof(FileVideoPlugin)); 
        #endregion

        /// <summary>
        /// Frames per second assumed for export; both the start frame and each step are computed at
        /// 10 fps.
        /// </summary>
        private const uint FrameRate_ = 10;

        /// <summary>
        /// Holds one helper per distinct file path in the current GetThumbnails run; cleared at the
        /// start and at the end of each run.
        /// </summary>
        List<DShowHelper> MPList_ = new List<DShowHelper>();
        public string MJPEGRecorderHistoryFile { get; set; }

        /// <summary>
        /// Moves from Terminated to Processing when GetThumbnails starts, to Terminating when
        /// StopProcessing finds helpers, and back to Terminated when a run ends.
        /// </summary>
        public GetThumbnailsStatus GetThumbnailsStatus { get; set; }

        public FileVideoPlugin()
        {
            GetThumbnailsStatus = GetThumbnailsStatus.Terminated;
        }

        public System.Windows.Size GetResolution(string fileName, double offset)
        {
            return DShowHelper.GetResolution(fileName,offset);
        }

        public event EventImageReadyEventHandler EventImageReady;
        public event VideoReadyEventHandler VideoReady;

        /// <summary>
        /// Runs synchronously on the calling thread: it first builds all helpers, then extracts
        /// frames file by file.
        /// </summary>
        public void GetThumbnails(List<AVIFileThumbQuery> times )
        {
            if (times == null) return;
            if (times.Count == 0) return;

            // A run already in progress is asked to stop, and this call then polls every 50 ms
            // until that run sets the status to Terminated.
            if (GetThumbnailsStatus != GetThumbnailsStatus.Terminated)
            {
                StopProcessing();
            }

            while (GetThumbnailsStatus != GetThumbnailsStatus.Terminated)
            {
                Thread.Sleep(50);
            }

            MPList_.Clear();

            s_log.Debug ( "GetThumbnails started");

            try
            {
                {
                    GetThumbnailsStatus = GetThumbnailsStatus.Processing;

                    // Output buffer for the path returned by QueryVideoPosition; len goes in as
                    // the buffer size and comes back as the byte count, which is the number of
                    // bytes decoded afterwards.
                    uint len = 10000;
                    byte[] bytes = new byte[len];

                    int ret = -1;
                    uint offset = 0;

                    string strPath = string.Empty;

                    for (int j = 0; j < times.Count; j++)
                    {
                        // len and offset are ref outputs of the previous lookup, so they are reset
                        // before each query.
                        len = 10000;
                        offset = 0;
                        if (!times[j].SourceStreamInfo.StartsWith("file:///"))
                        {
                            TimeSpan span = GetFromEpoch(times[j].EventTime);


                            string historyFile = null;

                            // The source tag "record", in any letter case, switches the lookup to
                            // the MJPEG recorder history file; otherwise null is passed.
                            if (times[j].SourceStreamInfo.ToLower() == "record")
                            {
                                historyFile = MJPEGRecorderHistoryFile;
                            }

                            ret = FileReaderWrapper.QueryVideoPosition(times[j].AmpPort, (uint)span.TotalSeconds, (uint)span.Milliseconds,
                                historyFile, bytes, ref len, ref offset);

                            if (ret != 0)
                            {
                                s_log.Error("QueryVideoPosition Error, Result=" + GetLastError(ret));

                                // A failed lookup still produces an event with no image, so the
                                // caller hears back about this query.
                                SendNoThumbEvent(times[j]);

                                continue;
                            }

                            strPath = ByteArrayToString(bytes, len);
                           

                        }
                        else
                        {
                            // video archive playback
                            offset = (uint)(times[j].EventTime - times[j].OfflineSearchStart).TotalMilliseconds;
                            // For a URI source the offset is the event's distance from the offline
                            // search start; for example, an event at 10:00:05 with a search start
                            // of 10:00:00 gives 5000 ms, and the file path is the URI's local
                            // path.
                            try
                            {
                                Uri uri = new Uri(times[j].SourceStreamInfo);

                                strPath = uri.LocalPath;
                            }
                            catch
                            {
                                s_log.Error("Exception while parsing URI: " + times[j].SourceStreamInfo);
                            }
                        }



                        // Missing files are reported with the path filled in, so the no-image
                        // event names the file that was looked for.
                        if (!File.Exists(strPath))
                        {
                            times[j].FilePath = strPath;
                            SendNoThumbEvent(times[j]);
                            continue;
                        }

                        // This is a deferred query, evaluated below against the list as it stands
                        // for the current query.
                        var fitered = MPList_.Where(f => f.FilePath == strPath);

                        // The offset is stored on the query before grouping because DShowHelper
                        // reads it as the seek position.
                        times[j].Offset = offset;

                        // For example, queries on files A, B and A yield two helpers: A holds its
                        // two queries in input order and B holds one.
                        if (fitered.Count() == 0)
                        {
                            DShowHelper mp = new DShowHelper(strPath);
                            
                            mp.AddThumb(times[j]);
                            
                            MPList_.Add(mp);
                        }
                        else
                        {
                            // Paths are unique in the list, so this finds the one helper that
                            // already holds strPath.
                            MPList_[MPList_.LastIndexOf(fitered.First())].AddThumb(times[j]);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                s_log.Error("Exception while retrieving AVI file offset. " + ex.ToString());
            }

            try {

            for (int i = 0; i < MPList_.Count; i++)
            {
                DShowHelper mp = MPList_[i];

                // A StopProcessing call between files changes the status, so the remaining files
                // are skipped; a helper already marked Terminate also ends the loop.
                if (GetThumbnailsStatus != GetThumbnailsStatus.Processing ||
                    mp.Terminate
                    )
                {
                    break; 
                    
                    
                }

                // Handlers are attached only for this helper's run and removed right after, since
                // GetImages returns only once it has raised all its events.
                mp.EventImageReady += new EventImageReadyEventHandler(mp_EventImageReady);
                mp.ProcessingDone += new EventHandler(mp_ProcessingDone);
                mp.GetImages();
                mp.EventImageReady -= new EventImageReadyEventHandler(mp_EventImageReady);
                mp.ProcessingDone -= new EventHandler(mp_ProcessingDone);
            }

            MPList_.Clear();
            // This is the value that the wait loop of another GetThumbnails call polls for.
            GetThumbnailsStatus = GetThumbnailsStatus.Terminated;
            }
            catch (Exception ex)
            {
                s_log.Error("Exception while retrieving thumbnails. " + ex.ToString());
                // On failure the run is torn down the same way: helpers are told to stop, the list
                // is cleared and the status is reset.
                StopProcessing();
                MPList_.Clear();
                GetThumbnailsStatus = GetThumbnailsStatus.Terminated;
            }

        }

        /// <summary>
        /// Signals that there is no thumbnail by sending a null image and an empty size; FileName
        /// is whatever FilePath the query carries, which the missing-file branch sets first.
        /// </summary>
        private void SendNoThumbEvent(AVIFileThumbQuery thumbQuery)
        {
            EventImageDataEventArgs args = new EventImageDataEventArgs(thumbQuery.EventTime, thumbQuery.SensorId,
                thumbQuery.SourceStreamInfo, null, new System.Windows.Size());
            args.IsFilePlugin = true;
            args.FileName = thumbQuery.FilePath;

            if (EventImageReady != null)
            {
                EventImageReady(this, args);

            }
        }

        /// <summary>
        /// Flags every current helper; GetImages checks the flag before each frame and
        /// GetThumbnails checks the status before each file. With no helpers there is nothing to
        /// wait for, so the status goes straight to Terminated.
        /// </summary>
        public void StopProcessing()
        {
            if (MPList_.Count > 0)
            {
                GetThumbnailsStatus = GetThumbnailsStatus.Terminating;
                foreach (DShowHelper helper in MPList_)
                {
                    helper.Terminate = true;
                    
                }
            }
            else
            {
                GetThumbnailsStatus = GetThumbnailsStatus.Terminated;
            }

         
        }

        void mp_ProcessingDone(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Re-raises a helper's frame with the plugin as sender; the lock on this object makes
        /// raises from concurrent callers happen one at a time.
        /// </summary>
        void mp_EventImageReady(object sender, EventImageDataEventArgs args)
        {
            lock (this)
            {

                if (EventImageReady != null)
                {
                    EventImageReady(this, args);
                }
            }

        }

        /// <summary>
        /// Returns the time since the Unix epoch in UTC. Callers split it into whole seconds and a
        /// millisecond part: 10.25 s after the epoch gives TotalSeconds cast to 10 and Milliseconds
        /// 250.
        /// </summary>
        private TimeSpan GetFromEpoch(DateTime date)
        {
            return date.ToUniversalTime() - new DateTime(1970, 1, 1);
        }

        /// <summary>
        /// Decodes the first len bytes as ASCII; with len taken from QueryVideoPosition this yields
        /// just the returned path.
        /// </summary>
        public  string ByteArrayToString(byte[] input, uint len)
        {
            ASCIIEncoding enc = new ASCIIEncoding();
            return enc.GetString(input, 0, (int)len);
        }

        /// <summary>
        /// On a failed lookup VideoReady fires once, with no file and offset 0.
        /// </summary>
        public void StartPlayback(string CameraID, uint ampPort, DateTime start, DateTime finish)
        {
            
              
                uint len = 10000;
                byte[] bytes = new byte[len];

                int ret = -1;
                uint offset = 0;

                string strPath = string.Empty;
                TimeSpan span = GetFromEpoch(start);

                string historyFile = null;

               // CameraID "record" selects the history file; a null CameraID is accepted and uses
               // no history file.
               if (CameraID != null && CameraID.ToLower() == "record")
               {
                   historyFile = MJPEGRecorderHistoryFile;
               }
                
                ret = FileReaderWrapper.QueryVideoPosition(ampPort, (uint)span.TotalSeconds, (uint)span.Milliseconds, 
                    historyFile, bytes, ref len, ref offset);
                if (ret != 0)
                {
                    s_log.Error("QueryVideoPosition Error, Result=" + GetLastError(ret));
                }

                
                // The resolution sent with VideoReady is an empty Size in both outcomes.
                Size size = new Size(); ;

                if (ret != 0)
                {
                    if (VideoReady != null)
                    {
                        VideoReady(this, new VideoReadyEventArgs(null,
                               start, finish, 0, size));
                    }
                    return;
                }

                // On success, VideoReady carries the looked-up file and its millisecond offset
                // along with the requested start and finish.
                strPath = ByteArrayToString(bytes, len);

                if (VideoReady != null)
                {
                        VideoReady(this, new VideoReadyEventArgs(strPath,
                               start, finish, offset, size));
                    }

        }

        /// <summary>
        /// Maps the lookup failure codes -1, -2 and -3 to resource messages; any other code yields
        /// an empty string.
        /// </summary>
        private string GetLastError(int res)
        {
            string lasstError = string.Empty;
            switch (res)
            {
                case -1:
                    lasstError = Properties.Resource.ERROR_TIMESTAMP;
                    break;
                case -2:
                    lasstError = Properties.Resource.ERROR_INI_FILE;
                    break;
                case -3:
                    lasstError = Properties.Resource.ERROR_OPEN_FILE;
                    break;
            }
            return lasstError;
        }

        /// <summary>
        /// Looks up the file and offset for one query and stores the path in query.FilePath;
        /// returns 0 when the lookup fails or throws, leaving FilePath unchanged.
        /// </summary>
        public uint GetEventOffset(AVIFileThumbQuery query)
        {
            try
            {
                uint len = 10000;
                byte[] bytes = new byte[len];

                int ret = -1;
                uint offset = 0;

                TimeSpan span = GetFromEpoch(query.EventTime);

                string historyFile = null;

                if (query.SourceStreamInfo != null && query.SourceStreamInfo.ToLower() == "record")
                {
                    historyFile = MJPEGRecorderHistoryFile;
                }

                ret = FileReaderWrapper.QueryVideoPosition(query.AmpPort, (uint)span.TotalSeconds, (uint)span.Milliseconds, 
                    historyFile, bytes, ref len, ref offset);

                if (ret != 0)
                {
                    s_log.Error("QueryVideoPosition Error, Result=" + GetLastError(ret));
                    return 0;
                }

                query.FilePath = ByteArrayToString(bytes, len);
                return offset;
            }
            catch (Exception ex)
            {
                s_log.Error("Exception while retrieving AVI file offset. " + ex.ToString());
                return 0;
            }
        }

        /// <summary>
        /// Raises one ExportImage event per frame between start and finish, then EndExport; the
        /// handlers receive only frame numbers and timestamps.
        /// </summary>
        public void ExportVideoFromFileToFile(string baseFileName, DateTime start, DateTime finish,
            uint ampPort, TimeSpan? offlineSearchOffset)
        {
            if (baseFileName == null || baseFileName == string.Empty)
                return;

            var len = (uint)10000;
            var bytes = new byte[len];
            uint offset = 0;

            int ret = -1;
            DateTime st = start;
            TimeSpan span = GetFromEpoch(start);

            string historyFile = null;

            // A baseFileName of "record" selects the history file for the lookup.
            if (baseFileName != null && baseFileName.ToLower() == "record")
            {
                historyFile = MJPEGRecorderHistoryFile;
            }

            // A supplied offline offset skips the lookup and is used directly as the millisecond
            // offset.
            if (offlineSearchOffset == null)
            {
                ret = FileReaderWrapper.QueryVideoPosition(ampPort, (uint)span.TotalSeconds, (uint)span.Milliseconds, 
                    historyFile,
                    bytes, ref len, ref offset);

                if (ret != 0)
                {
                    s_log.Error("QueryVideoPosition Error, Result=" + GetLastError(ret));
                    return;
                }
            }
            else
            {
                offset = (uint)offlineSearchOffset.Value.TotalMilliseconds;
            }

            TimeSpan startTs = TimeSpan.FromMilliseconds(offset);
            TimeSpan dur = TimeSpan.FromTicks(finish.Ticks - start.Ticks);

            double frameRate = FrameRate_;
            // The start frame comes from the offset at 10 fps, so an offset of 2500 ms gives frame
            // 25.
            uint startFrame = (uint)(startTs.TotalSeconds * frameRate);
            double duration = dur.TotalSeconds;

            if (frameRate > FrameRate_)
            {
                frameRate = FrameRate_;
            }
            // At 10 fps, frames are 100 ms apart and the frame step is 1.
            double frameDurationMs = 1000/frameRate;
            double frameStep = frameRate/FrameRate_;


            // The first event carries the start frame, stamped with start itself.
            if (ExportImage != null)
            {
                ExportImageArgs args = new ExportImageArgs(startFrame, st);

                 ExportImage(this, args);
            }

            double startFrameDbl = startFrame;
            // Counts the frames after the first: a 3 s span gives 30, so with start frame 25 the
            // loop emits frames 26 to 55 stamped start + 100 ms up to start + 3000 ms, and a
            // fractional count such as 3.5 stops at 3.
            double countFrames = duration * frameRate; 

            for (int i = 1; i <= countFrames; ++i)
            {
                if (ExportImage != null)
                {
                    DateTime currentTime = st.AddMilliseconds(frameDurationMs * i);
                    // Frame numbers are truncated to whole frames.
                    var currentOffset = (uint)(startFrameDbl + (frameStep * i));

                    ExportImageArgs args = new ExportImageArgs(currentOffset, currentTime);
                    ExportImage(this, args);
                }
            }

            if (EndExport != null)
            {
                EndExport(this, new EventArgs());
            }
        }

        public event ExportImageHandler ExportImage;
        public event EventHandler EndExport;

        
    }

    /// <summary>
    /// Payload of VideoReady: the file path (null after a failed lookup), the requested time range,
    /// the millisecond offset into the file and the image size.
    /// </summary>
    public class VideoReadyEventArgs : EventArgs
    {
        public string VideoFile;
        public DateTime StartTime;
        public DateTime FinishTime;
        public uint OffsetMS;
        public Size ImageResolution;
        public VideoReadyEventArgs(string file, DateTime start, DateTime finish, uint offset, Size imageResolution)
        {
            VideoFile = file;
            StartTime = start;
            FinishTime = finish;
            OffsetMS =offset;
            ImageResolution = imageResolution;
        }
    }

    /// <summary>
    /// FilePluginManager re-raises the plugin's VideoReady arguments unchanged under this same
    /// delegate.
    /// </summary>
    public delegate void VideoReadyEventHandler(object sender, VideoReadyEventArgs args);

    /// <summary>
    /// A thumbnail request tied to a file; the plugin fills in FilePath and Offset during the
    /// lookup.
    /// </summary>
    public class AVIFileThumbQuery : ThumbnailQueryInfo
    {
        /// <summary>
        /// Copies the event time, sensor, port, source stream, trail times and VmsId from an
        /// existing query.
        /// </summary>
        public AVIFileThumbQuery(ThumbnailQueryInfo info) : base(info.EventTime, info.SensorId, info.AmpPort, info.SourceStreamInfo,
            info.TrailStartTime, info.TrailEndTime, info.VmsId)
        {
        }

        public AVIFileThumbQuery()
        {
        }
    }
}
