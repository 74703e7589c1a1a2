/*
 * Adapts a video management SDK to the VideoPlugin base: it logs on through an SDK Engine, lists
 * camera entities, and drives a single VideoSourceFilter for event thumbnails, live camera
 * thumbnails, playback and export. PluginWorkingMode decides what a decoded frame is used for, so
 * the entry points that start the player set the mode first, and FrameDecoded routes each frame
 * through HandleFrame. Event thumbnails run on a worker thread that seeks to each queued time and
 * blocks in Monitor.Wait on this object until SendThumb pulses with an accepted frame or the wait
 * times out; logon waits use the same monitor, pulsed by the LoggedOn and LogonFailed handlers.
 * Camera thumbnails chain through GotoNextCamera, advanced by the first frame after each start or
 * by the DispatcherTimer tick when no frame comes. SDK assemblies are resolved at runtime from an
 * install folder read from the registry, so the AssemblyResolve handler is attached before any SDK
 * object is created.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using BaseVideoPlugin;
using Genetec.Sdk;
using Genetec.Sdk.Entities;
using Genetec.Sdk.Media;
using Genetec.Sdk.Queries;
using Microsoft.Win32;
using MiraTia.Utils;
using DrawingUtils = MiraTia.Utils.DrawingUtils;

namespace GenetecSCPlugin
{
    public class GenetecSCPlugin : VideoPlugin
    {
        /// <summary>
        /// Engine used for logon, camera queries and entity lookup; it is passed to
        /// VideoSourceFilter.Initialize and disposed after the filter in UnRegisterEvents.
        /// </summary>
        private Engine SdkEngine_;
        private EntityConfigurationQuery EntityConfigurationQuery_;
        /// <summary>
        /// Pending event thumbnails for the worker thread; the head stays queued (Peek) until it
        /// has a frame or has used its single seek attempt, and only then is dequeued.
        /// </summary>
        private Queue<ThumbnailQueryInfo> EventsQueue_ = new Queue<ThumbnailQueryInfo>();
        private VideoSourceFilter VideoSourceFilter_;
        /// <summary>
        /// Camera id the filter was last initialized for; SeekTime reinitializes with it, and
        /// StartPlay compares against it to skip initializing the same camera twice.
        /// </summary>
        private string LastInitializedId = string.Empty;
        /// <summary>
        /// Set by the Started handler and cleared by HandleFrame, so in camera-thumbnail mode only
        /// the first decoded frame after each start is taken.
        /// </summary>
        private volatile bool MediaStarted_;
        /// <summary>
        /// Thumbnail the worker thread is serving now; SendThumb checks its EventTime and marks
        /// FrameReceived on it.
        /// </summary>
        private ThumbnailQueryInfo CurrentThumb = null;
        /// <summary>
        /// Watchdog for camera thumbnails: if it ticks before a frame is taken, the current camera
        /// gets a null image and the sequence moves on; the interval is 200 ms from Init and 2000
        /// ms once GetCameraThumbnails starts.
        /// </summary>
        DispatcherTimer Timer_ = new DispatcherTimer();
        /// <summary>
        /// SDK installation folder found by LocateSdkPath; empty until then, and the resolver uses
        /// that emptiness to decide whether to look it up.
        /// </summary>
        string ModulePath_ = string.Empty;
        /// <summary>
        /// Gate for SendThumb: opened only after a seek has been issued and closed as soon as one
        /// frame is accepted, so each seek yields at most one thumbnail.
        /// </summary>
        private bool _canRecieveThumb;
        /// <summary>
        /// How long the worker thread waits for a thumbnail after each seek; raised to 10000 ms
        /// right after a fresh logon and put back to the default after the next wait.
        /// </summary>
        private int _waitTimeMs = DefaultWaitTimeMs;
        private const int DefaultWaitTimeMs = 5000;
        /// <summary>
        /// Set when GetThumbnails is called during an active run; it makes the worker loop and
        /// SendThumb stop so the run restarts with nextTimes.
        /// </summary>
        private bool restartGettingThumbs_;


        #region Constructor, initialization, destructor

        public GenetecSCPlugin(VMSConnectionInfo info) : base(info)
        {
            try
            {
                // Attached before Init because Init is where SDK objects are first created; the
                // handler supplies SDK assemblies the runtime cannot find on its own by loading
                // them from the install folder.
                AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
                Init();
            }
            catch
            {
                throw;
            }
        }

        public override void UpdateSearchQueryStatus(bool isFinished)
        {
            // Not needed
        }

        /// <summary>
        /// Creates the cache folder, the player and the engine, points the media cache at that
        /// folder, arms the watchdog timer and wires the SDK events; a failure to set the cache
        /// root is only logged.
        /// </summary>
        private void Init()
        {
            string pluginCachePath = "C:\\GarsaRo\\GenetecSC_Cache_Client";
            if (!Directory.Exists(pluginCachePath))
            {
                Directory.CreateDirectory(pluginCachePath);
            }
            VideoSourceFilter_ = new VideoSourceFilter();
            SdkEngine_ = new Engine();
            try
            {
                MediaPlayer.CacheRootLocation = pluginCachePath;
            }
            catch (Exception e)
            {
                s_log.Debug("can't set MediaPlayer.CacheRootLocation: " + pluginCachePath + " Exeption: " + e.Message);
            }
            
            Timer_.Interval = TimeSpan.FromMilliseconds(200);
            Timer_.Tick += Timer__Tick;
            RegisterEvents();
        }

        /// <summary>
        /// Set after the first resolve call that gets past the path lookup; a failed lookup throws
        /// before this, so the next resolve tries again.
        /// </summary>
        private bool SdkLocated = false;

        /// <summary>
        /// Finds the highest installed 5.x SDK under HKLM and stores its installation folder in
        /// ModulePath_; throws "No SDK" when the key, a 5.x subkey or the path value is missing.
        /// </summary>
        private void LocateSdkPath()
        {
            s_log.Debug("LocateSdkPath start");
            string strRet = string.Empty;
            try
            {
                RegistryKey rkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Genetec\Security Center",
                    RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.ExecuteKey);
                if (rkey == null)
                {
                    s_log.Debug(@"Registry Key SOFTWARE\Genetec\Security Center doesn't exist");
                    throw new Exception("No SDK");
                }
                string[] strArr = rkey.GetSubKeyNames();
                // Only subkeys starting with "5" count as candidate versions.
                var versions = strArr.Where(k => k.StartsWith("5"));
                if (!versions.Any())
                {
                    s_log.Debug(@"Registry Key SOFTWARE\Genetec\Security Center\5 doesn't exist");
                    throw new Exception("No SDK");
                }
                // Fallback used when no subkey parses as a number; otherwise the loop keeps the
                // highest numeric one, e.g. subkeys "5.7" and "5.9" give "5.9".
                strRet = versions.Last(); //default
                double dMaxVer = 0.0;
                foreach (var version in versions)
                {
                    try
                    {
                        double ver = Convert.ToDouble(version);
                        if (dMaxVer < ver)
                        {
                            dMaxVer = ver;
                            strRet = version;
                        }
                    }
                    catch (Exception)
                    {
                        // A non-numeric subkey is skipped, not fatal.
                        s_log.Debug(@"Registry Key SOFTWARE\Genetec\Security Center have subkey that contains string");
                    }               
                }
                        
                rkey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Genetec\Security Center\" + strRet,
                    RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.ExecuteKey);
                // A missing value makes GetValue return null and ToString throw, which lands in
                // the catch below.
                ModulePath_ = rkey.GetValue("Installation Path").ToString();
                if (ModulePath_.Contains(@"\"))
                {
                    // Drops the last backslash and what follows it, e.g. "D:\Sdk\App\" becomes
                    // "D:\Sdk\App" and "D:\Sdk\App\Bin" also becomes "D:\Sdk\App".
                    ModulePath_ = ModulePath_.Substring(0, ModulePath_.LastIndexOf(@"\"));

                }
            }
            catch
            {
                // Every failure in the block, including the explicit throws above, is logged with
                // this message and rethrown as "No SDK", so callers see a single exception
                // message.
                s_log.Debug("No \"Installation Path\" under Registry Key: SOFTWARE\\Genetec\\Security Center\\" + strRet);
                throw new Exception("No SDK");
            }

            s_log.Debug("Genetec SC SDK runtime path: " + ModulePath_);
        }

        /// <summary>
        /// Handles assemblies the runtime could not resolve by loading "&lt;simple name&gt;.dll"
        /// from the SDK folder, e.g. "Foo, Version=..., Culture=neutral" becomes
        /// ModulePath_\Foo.dll; any failure returns null so the runtime reports the load failure as
        /// usual.
        /// </summary>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            try
            {
                if (!SdkLocated && ModulePath_ == string.Empty)
                {
                    LocateSdkPath();
                }
                SdkLocated = true;

                // The simple name ends at the first comma; a name without a comma is used whole.
                int end = args.Name.Contains(",")
                    ? args.Name.IndexOf(",")
                    : args.Name.Length;
                string assemblyName = Path.Combine(ModulePath_, args.Name.Substring(0, end) + ".dll");

                return Assembly.LoadFrom(assemblyName);
            }
            catch (Exception e)
            {
                s_log.Debug("Warning in CurrentDomain_AssemblyResolve: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Runs only when no usable frame was taken in time; in camera-thumbnail mode it stops
        /// itself, reports a null image for the camera and advances, and in other modes it does
        /// nothing.
        /// </summary>
        private void Timer__Tick(object sender, EventArgs e)
        {
            if (PluginWorkingMode == PluginWorkingMode.CameraThumbnails)
            {
                Timer_.Stop();
                UpdateSensorImage?.Invoke(CurrentCamera, null);
                s_log.Debug("didn't get any live frame from current camera: " + CurrentCamera);
                GotoNextCamera();
            }
        }

        /// <summary>
        /// Done once from Init; PlaybackSequenceListRetreived is not wired here because SeekTime
        /// subscribes it for each seek that needs a new time line.
        /// </summary>
        private void RegisterEvents()
        {
            SdkEngine_.LoggedOn += SdkEngine_LoggedOn;
            SdkEngine_.LoggedOff += SdkEngine_LoggedOff;
            SdkEngine_.LogonFailed += SdkEngine_LogonFailed;

            VideoSourceFilter_.Started += VideoSourceFilter__Started;

            VideoSourceFilter_.FrameDecoded += VideoSourceFilter__FrameDecoded;
        }

        /// <summary>
        /// One-shot continuation of SeekTime once the requested time-line range is loaded: it
        /// unsubscribes itself, seeks to the stored time, resumes except in thumbnail mode, and
        /// opens the SendThumb gate.
        /// </summary>
        void VideoSourceFilter__PlaybackSequenceListRetreived(object sender, EventArgs e)
        {
            VideoSourceFilter_.PlaybackSequenceListRetreived -= VideoSourceFilter__PlaybackSequenceListRetreived;
            s_log.Debug("VideoSourceFilter_seek time: " + _seekTimeUtc);
            VideoSourceFilter_.Seek(_seekTimeUtc);
            if (PluginWorkingMode != PluginWorkingMode.Thumbnails)
            {
                VideoSourceFilter_.ResumePlaying();
            }
            _canRecieveThumb = true;
        }

        /// <summary>
        /// Teardown: detaches the handlers, stops the player, polls up to 20 × 50 ms = 1 s for the
        /// Stopped state, then disposes the player before the engine it was initialized with and
        /// runs the static cleanup; any exception is logged.
        /// </summary>
        private void UnRegisterEvents()
        {
            try
            {
                SdkEngine_.LoggedOn -= SdkEngine_LoggedOn;
                SdkEngine_.LoggedOff -= SdkEngine_LoggedOff;
                SdkEngine_.LogonFailed -= SdkEngine_LogonFailed;

                VideoSourceFilter_.Started -= VideoSourceFilter__Started;

                VideoSourceFilter_.FrameDecoded -= VideoSourceFilter__FrameDecoded;

                if (VideoSourceFilter_.IsEngineInitialized && VideoSourceFilter_.State != PlayerState.Stopped)
                {
                    VideoSourceFilter_.Stop();
                }

                int attempts = 0;
                while ((VideoSourceFilter_.State != PlayerState.Stopped) && (attempts < 20))
                {
                    attempts++;
                    Thread.Sleep(50);
                }
                VideoSourceFilter_.Dispose();
                SdkEngine_.Dispose();
                // Static cleanup is queued on the thread pool so teardown does not wait for it;
                // its own failures are only logged.
                ThreadPool.QueueUserWorkItem(o =>
                {
                    try
                    {
                        MediaPlayer.CleanUpStaticResources();
                    }
                    catch (Exception e)
                    {
                        s_log.Debug("exception while MediaPlayer.CleanUpStaticResources message: " + e.Message);
                    }

                });
            }
            catch (Exception e)
            {
                s_log.Error("UnRegisterEvents error: ", e);

            }
        }
        #endregion

        #region playback, preview, thumbnails

        /// <summary>
        /// Advances the camera-thumbnail sequence; called from HandleFrame after a frame and from
        /// the timer tick after a timeout. Inside the list it stops the player, initializes the
        /// next camera, starts live play and rearms the watchdog; past the end it stops everything
        /// and raises GetThumbnailsFinished, e.g. with 3 cameras index 2 becomes 3, which is not
        /// below Count, so it finishes.
        /// </summary>
        private void GotoNextCamera()
        {
            CurrentCameraIndex++;
            if (CurrentCameraIndex < CameraThumbList.Count)
            {
                CurrentCamera = CameraThumbList[CurrentCameraIndex];
                if (VideoSourceFilter_.State == PlayerState.Playing || VideoSourceFilter_.State == PlayerState.Paused || VideoSourceFilter_.State == PlayerState.Loading)
                {
                    VideoSourceFilter_.Stop();
                }
                s_log.Debug("Initialize " + CurrentCamera);
                InitializeCamera(CurrentCamera);
                VideoSourceFilter_.PlayLive();
                Timer_.Start();
            }
            else
            {
                if (VideoSourceFilter_.State == PlayerState.Playing || VideoSourceFilter_.State == PlayerState.Paused || VideoSourceFilter_.State == PlayerState.Loading)
                {
                    VideoSourceFilter_.Stop();
                }
                Timer_.Stop();
                GetThumbnailsFinished?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Frames counted since the last Started event, which resets it to -1.
        /// </summary>
        private int FrameCount_;
        private void VideoSourceFilter__FrameDecoded(object sender, FrameDecodedEventArgs e)
        {
            // Playback and export handle only every third frame: after a start the counter goes 0,
            // 1, 2, 3..., so frames 0, 3, 6 pass and the rest are dropped.
            if (PluginWorkingMode == PluginWorkingMode.VideoPlayback || PluginWorkingMode == PluginWorkingMode.VideoExport)
            {
                FrameCount_++;
                if (FrameCount_ % 3 != 0)
                    return;
            }
            HandleFrame(e);
        }

        /// <summary>
        /// Routes a frame by working mode: the first live frame per camera for camera thumbnails, a
        /// frame near the event time for event thumbnails, or a time-checked frame for playback and
        /// export.
        /// </summary>
        private void HandleFrame(FrameDecodedEventArgs e)
        {
            if (PluginWorkingMode == PluginWorkingMode.CameraThumbnails)
            {
                // logic for first thumb after gettin plugin
                if (!MediaStarted_)
                    return;
                // Cleared before decoding, so if this frame yields no bitmap no later frame is
                // taken until the next start, and the watchdog tick moves on instead.
                MediaStarted_ = false;
                var im = GetImage(e);
                if (im != null)
                {
                    Timer_.Stop();
                    UpdateSensorImage?.Invoke(CurrentCamera, im);
                    GotoNextCamera();
                }
            }

            if (PluginWorkingMode == PluginWorkingMode.Thumbnails)
            {
                // logic for getting list of thumbnails in History window
                SendThumb(e);
            }
            else if (PluginWorkingMode == PluginWorkingMode.VideoPlayback)
            {
                try
                {
                    // Frames past the stop time either end playback or loop it: with a stop time
                    // of 10:00, a 10:02 frame seeks back to the start time, while a 10:06 frame
                    // (over 5 minutes late) reports NoMoreData and pauses through StopPlayback.
                    if (e.FrameTime.ToLocalTime() > PlaybackStopTime_)
                    {
                        if (e.FrameTime.ToLocalTime() > PlaybackStopTime_.AddMinutes(5))
                        {
                            s_log.Debug("old frame, stop playback");
                            VideoFrameReady?.Invoke(this, new EventImageDataEventArgs(PlaybackStopTime_, 0, CurrentThumb_id, null, new Size(0, 0)) { VideoStatus = VideoStatus.NoMoreData });
                            StopPlayback();
                            return;
                        }
                        else
                        {
                            // After this seek back the late frame still goes on to be shown below.
                            var currentTime = PlaybackStartTime_.ToUniversalTime();
                            VideoSourceFilter_.Seek(currentTime);
                        }
                    }
                    //logic for Playback 
                    var im = GetImage(e);
                    var image = DrawingUtils.ByteArrayToBitmapImage(im);
                    // Frames that do not convert to an image are dropped without an event.
                    if (image == null)
                    {
                        return;
                    }
                    DateTime time = e.FrameTime.ToLocalTime();
                    VideoFrameReady?.Invoke(this, new EventImageDataEventArgs(time, 0, CurrentThumb_id, image, new Size(image.Width, image.Height)));
                }
                catch (Exception ex)
                {
                    s_log.Error(ex.Message);
                }
            }
            else if (PluginWorkingMode == PluginWorkingMode.VideoExport)
            {
                //logic for Exporting playback 
                try
                {
                    // A frame past the stop time raises EndExport(true) and is not sent.
                    if (e.FrameTime.ToLocalTime() > PlaybackStopTime_)
                    {
                        EndExport?.Invoke(this, new EndExportArgs(true));
                        return;
                    }

                    var im = GetImage(e);

                    // Only frames with a bitmap are sent, and only when SendImage has a handler.
                    if (SendImage != null && im != null )
                    {
                        DateTime time = e.FrameTime.ToLocalTime();
                        SendImageArgs orderHandlerArgs = new SendImageArgs(im, time);
                        SendImage(this, orderHandlerArgs);
                    }
                }
                catch (Exception ex)
                {
                    s_log.Error("Failed to export: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Accepts at most one frame per seek for the current event thumbnail; it runs on decode
        /// events while the worker thread waits in Monitor.Wait on the same object.
        /// </summary>
        private void SendThumb(FrameDecodedEventArgs e)
        {
            // A stop, a pending restart, an already served thumbnail or a closed gate each drop
            // the frame.
            if (StopThumbs_ || restartGettingThumbs_)
            {
                return;
            }
            if (CurrentThumb.FrameReceived)
            {
                return;
            }
            if (!_canRecieveThumb)
            {
                return;
            }
            lock (this)
            {
                // Frames more than 4 s from the event time are ignored, e.g. an event at 12:00:00
                // accepts frames between 11:59:56 and 12:00:04; a later frame may still fall
                // inside the window.
                if (Math.Abs((e.FrameTime.ToLocalTime() - CurrentThumb.EventTime).TotalMilliseconds) > 4000)
                {
                    s_log.Debug("diff between Frame time and event time is more than 4 sec, waiting for another frame.." + e.FrameTime.ToLocalTime());
                    return;
                }
                // Closed before decoding, so a frame with no bitmap uses up this seek; the worker
                // then times out and gives up on the thumbnail.
                _canRecieveThumb = false;
                var im = GetImage(e);
                if (im != null)
                {
                    var image = DrawingUtils.ByteArrayToBitmapImage(im);
                    CurrentThumb.FrameReceived = true;
                    EventImageReady?.Invoke(this, new EventImageDataEventArgs(CurrentThumb.EventTime, e.FrameTime.ToLocalTime(), 0, CurrentThumb.SourceStreamInfo, image, new Size(image.Width, image.Height)));
                    
                    // Wakes the worker blocked in Monitor.Wait so it moves on without waiting out
                    // _waitTimeMs.
                    Monitor.Pulse(this);
                }
            }
        }

        /// <summary>
        /// Turns a decoded frame into encoded image bytes, or null when the frame holds no bitmap;
        /// the frame content and bitmap are disposed after conversion.
        /// </summary>
        private static byte[] GetImage(FrameDecodedEventArgs e)
        {
            var frame = e.DecodedFrameContent.GetBitmap();
            if (frame == null)
            {
                return null;
            }
            var image = DrawingUtils.BitmapFrameToByteArray(DrawingUtils.BitmapToBitmapFrame(frame.Bitmap));
            e.DecodedFrameContent.Dispose();
            frame.Dispose();
            return image;
        }


        /// <summary>
        /// Target of the pending seek, read by the PlaybackSequenceListRetreived handler once the
        /// range has loaded.
        /// </summary>
        private DateTime _seekTimeUtc;
        /// <summary>
        /// Seeks to the start of the range.
        /// </summary>
        private void SeekTime(DateTime FromUtcDate, DateTime ToUtcDate)
        {
            SeekTime(FromUtcDate, ToUtcDate, FromUtcDate);
        }

        /// <summary>
        /// Seeks to CurrentUtc inside the range: if the player's loaded time line already covers
        /// it, the seek happens at once; otherwise a range padded by 24 hours each way is requested
        /// and the seek completes in the PlaybackSequenceListRetreived handler. Example: From = To
        /// = 12:00 UTC requests 12:00 the previous day to 12:00 the next day.
        /// </summary>
        private void SeekTime(DateTime FromUtcDate, DateTime ToUtcDate, DateTime CurrentUtc)
        {
            try
            {
                _seekTimeUtc = CurrentUtc;
                // Reinitializes on LastInitializedId when the player has no engine yet, or in
                // thumbnail mode when the current thumbnail has more than one retry.
                if (!VideoSourceFilter_.IsEngineInitialized || (PluginWorkingMode == PluginWorkingMode.Thumbnails && CurrentThumb != null && CurrentThumb.RetriesNumber > 1))

                {
                    s_log.Debug("VideoSourceFilter_.Initialize again: " + LastInitializedId);
                    if (VideoSourceFilter_.IsEngineInitialized && VideoSourceFilter_.State != PlayerState.Stopped)
                    {
                        VideoSourceFilter_.Stop();
                    }
                    VideoSourceFilter_.Initialize(SdkEngine_, new Guid(LastInitializedId));
                }

                // Paused first; only modes other than thumbnails resume after the seek.
                VideoSourceFilter_.Pause();
                if (VideoSourceFilter_.TimeLineRange != null)
                {
                    var start = VideoSourceFilter_.TimeLineRange.StartTime;
                    // Both bounds are strict: the loaded range must start before From and end
                    // after To.
                    if (start.Ticks < FromUtcDate.Ticks)
                    {
                        var end = VideoSourceFilter_.TimeLineRange.EndTime;
                        if (end.Ticks > ToUtcDate.Ticks)
                        {
                            s_log.Debug("VideoSourceFilter_ seek time: " + _seekTimeUtc);
                            VideoSourceFilter_.Seek(_seekTimeUtc);
                            if (PluginWorkingMode != PluginWorkingMode.Thumbnails)
                            {
                                VideoSourceFilter_.ResumePlaying();
                            }
                            // Opens the SendThumb gate here just as the handler does on the slower
                            // path.
                            _canRecieveThumb = true;
                            return;
                        }
                    }
                }

                s_log.Debug("SetTimeLineRange: " + FromUtcDate.AddHours(-24) + " - " + ToUtcDate.AddHours(24));
                // Removing before adding keeps exactly one subscription even when seeks repeat
                // before the list arrives.
                VideoSourceFilter_.PlaybackSequenceListRetreived -= VideoSourceFilter__PlaybackSequenceListRetreived;
                VideoSourceFilter_.PlaybackSequenceListRetreived += VideoSourceFilter__PlaybackSequenceListRetreived;
                VideoSourceFilter_.SetTimeLineRange(FromUtcDate.AddHours(-24), ToUtcDate.AddHours(24));
            }
            catch (Exception e)
            {
                // Failures are only logged; for a thumbnail the worker then times out and reports
                // it missing.
                s_log.Debug("exception on VideoSourceFilter_.SetTimeLineRange message: " + e.Message);
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Marks a fresh start: the counter reset lets the next frame through, and one camera
        /// thumbnail may be taken.
        /// </summary>
        private void VideoSourceFilter__Started(object sender, EventArgs e)
        {
            s_log.Debug("VideoSourceFilter__Started");
            FrameCount_ = -1;
            MediaStarted_ = true;
        }


        /// <summary>
        /// Wakes the thread waiting on this monitor after BeginLogOn; the waiter then checks
        /// IsConnected to tell failure from success.
        /// </summary>
        private void SdkEngine_LogonFailed(object sender, LogonFailedEventArgs e)
        {
            s_log.Debug("Connection to Genetec SC FAILED: Failure Code: " + e.FailureCode);
            lock (this)
            {
                Monitor.Pulse(this);
            }
        }

        private void SdkEngine_LoggedOff(object sender, LoggedOffEventArgs e)
        {

        }

        /// <summary>
        /// Same pulse on success, ending the logon wait early.
        /// </summary>
        private void SdkEngine_LoggedOn(object sender, LoggedOnEventArgs e)
        {
            s_log.Debug("Connected to Genetec SC. User: " + e.UserName);
            lock (this)
            {
                Monitor.Pulse(this);
            }
        }
        
        #endregion

        #region IVideoPlugin

        public override event EventImageReadyEventHandler EventImageReady;

        public override event EventImageReadyEventHandler VideoFrameReady;

        public override event SendImageHandler SendImage;

        public override event EndExportHandler EndExport;

        public override event VMSConnectionErrorHandler VMSConnectionError;

        public override event EventHandler VMSConnectionSucceeded;

        public override event EventHandler GetThumbnailsFinished;

        public override event Connection_MadeHandler Connection_Made;

        public override event UpdateSensorImageHandler UpdateSensorImage;

        public override event CameraListReadyHandler CameraListReady;

        /// <summary>
        /// Times to serve after a restart; GetThumbnails stores them during an active run and the
        /// worker picks them up when its loop exits.
        /// </summary>
        private List<ThumbnailQueryInfo> nextTimes;

        /// <summary>
        /// Thread running OnThumbnailsThread; a new one is created for each run.
        /// </summary>
        Thread ThumbnailsThread_;

        /// <summary>
        /// In thumbnail runs, the camera the player was last set up for, compared with each queued
        /// SourceStreamInfo; in playback and export, the camera id attached to VideoFrameReady
        /// events.
        /// </summary>
        private string CurrentThumb_id;
        /// <summary>
        /// True from the start of a run until the worker loop ends; GetThumbnails reads it under
        /// the lock.
        /// </summary>
        private bool IsGettingThumbnails;

        /// <summary>
        /// Starts a thumbnail run, or during an active run stores the new times and flags a restart
        /// so the worker hands over to them when it exits; clearing StopThumbs_ first lets runs
        /// start again after StopThumbsSending.
        /// </summary>
        public override void GetThumbnails(List<ThumbnailQueryInfo> times)
        {
            s_log.Debug("Retrieving thumbnails from Genetec");

            StopThumbs_ = false;
            lock (this)
            {
                if (IsGettingThumbnails)
                {
                    restartGettingThumbs_ = true;
                    nextTimes = times;
                }
                else
                {
                    IsGettingThumbnails = true;
                    nextTimes = null;
                    restartGettingThumbs_ = false;
                    // Runs while holding the lock; the logon wait inside uses Monitor.Wait on the
                    // same object, which releases it while waiting.
                    GetThumbnailsNow(times);
                }
            }
        }

        /// <summary>
        /// Fills the queue, logs on if needed, then starts the worker thread. The first entry's
        /// sensor comes first in the given order, then the others sorted by SensorId, e.g. sensors
        /// B, A, B, C, A become B, B, A, A, C. times must not be empty, as First throws on an empty
        /// list.
        /// </summary>
        private void GetThumbnailsNow(List<ThumbnailQueryInfo> times)
        {

            IsGettingThumbnails = true;
            s_log.Debug("Retrieving thumbnails from Genetec now");
            
            PluginWorkingMode = PluginWorkingMode.Thumbnails;

            EventsQueue_.Clear();
            var firstSensorId = times.First().SensorId;
            var firstSensorIdThumbs = times.Where(t => (t.SensorId == firstSensorId)).ToList();
            var OtherSensorsThumbs = times.Where(t => (t.SensorId != firstSensorId)).ToList();
            OtherSensorsThumbs = OtherSensorsThumbs.OrderBy(t => t.SensorId).ToList();
            firstSensorIdThumbs.ForEach(t => EventsQueue_.Enqueue(t));
            OtherSensorsThumbs.ForEach(t => EventsQueue_.Enqueue(t));
            // With no engine the queue is filled but no worker starts.
            if (null == SdkEngine_)
                return;
            if (!SdkEngine_.IsConnected)
            {
                // The first seek after a fresh logon gets a 10 s wait; the worker resets it to the
                // default after that wait.
                _waitTimeMs = 10000;
                s_log.Debug("connection info - address:" + ConnectionInfo.Address);

                try
                {
                    SdkEngine_.BeginLogOn(ConnectionInfo.Address, ConnectionInfo.UserName, ConnectionInfo.Password);
                    lock (this)
                    {
                        // Waits up to 25 s for LoggedOn or LogonFailed to pulse; a timeout falls
                        // through to the IsConnected check below.
                        Monitor.Wait(this, 25000);
                    }
                }
                catch (Exception ex)
                {
                    s_log.Debug("exception:" + ex.Message);
                    IsGettingThumbnails = false;
                    throw;
                }

                if (null != SdkEngine_)
                {
                    if (!SdkEngine_.IsConnected)
                    {
                        IsGettingThumbnails = false;
                        VMSConnectionError?.Invoke(this, new VMSConnectionErrorArgs());
                        // Status-only event with no image, telling listeners the connection
                        // failed.
                        EventImageReady?.Invoke(this, new EventImageDataEventArgs(PlaybackStartTime_, 0, string.Empty, null, new Size(0, 0)) { VideoStatus = VideoStatus.NoConnection });
                        return;
                    }

                }
            }
            // Raised both after a fresh logon and when the engine was already connected.
            VMSConnectionSucceeded?.Invoke(this, new EventArgs());
            ThumbnailsThread_ = new Thread(OnThumbnailsThread);
            ThumbnailsThread_.Start();
            
        }

        /// <summary>
        /// Serves the head of the queue until it is empty, stopped or restarted. A fresh thumbnail
        /// takes up to three passes: one to initialize its camera if it differs from the last one,
        /// one to seek and wait for SendThumb, and one to dequeue it, either served or reported
        /// with a null image because its single attempt is used up.
        /// </summary>
        void OnThumbnailsThread()
        {
            if (EventsQueue_ == null || EventsQueue_.Count <= 0)
            {
                return;
            }

            CurrentThumb_id = "";
            while (EventsQueue_.Count != 0 && !(StopThumbs_) && !restartGettingThumbs_)
            {
                CurrentThumb = EventsQueue_.Peek();

                if (CurrentThumb != null)
                {
                    // Served by SendThumb during the previous wait.
                    if (CurrentThumb.FrameReceived)
                    {
                        if (EventsQueue_.Count > 0)
                        {
                            EventsQueue_.Dequeue();
                        }
                    }
                    else if (CurrentThumb.RetriesNumber > 0)
                    {
                        // A thumbnail with an attempt and no frame is reported with a null image,
                        // so each queued event still gets an EventImageReady.
                        s_log.Debug("Couldn't receive frame from Genetec, Time: " + CurrentThumb.EventTime +" " + CurrentThumb.EventTime.Millisecond +"ms, SourceStreamInfo: " + CurrentThumb.SourceStreamInfo );
                        EventImageReady?.Invoke(this, new EventImageDataEventArgs(CurrentThumb.EventTime, 0, CurrentThumb.SourceStreamInfo, null, new Size(0, 0)));
                        if (EventsQueue_.Count > 0)
                        {
                            EventsQueue_.Dequeue();
                        }
                    }
                    else
                    {
                        DateTime seekTime = default(DateTime);
                        try
                        {
                            seekTime = CurrentThumb.EventTime.ToUniversalTime(); 

                            //! Genetec strongly recommends to use UTC format for DateTime
                        }
                        catch (Exception e)
                        {
                            s_log.Error(e.Message);
                        }
                        

                        // On a camera change this pass only initializes; the same thumbnail comes
                        // back on the next pass with a matching id and is seeked then.
                        if (CurrentThumb_id != CurrentThumb.SourceStreamInfo)
                        {
                          
                            CurrentThumb_id = CurrentThumb.SourceStreamInfo;
                            try
                            {
                                s_log.Debug("LastInitializedId id:" + CurrentThumb_id.ToString());
                                if (VideoSourceFilter_.IsEngineInitialized && VideoSourceFilter_.State != PlayerState.Stopped)
                                {
                                    VideoSourceFilter_.Stop();
                                }
                                InitializeCamera(CurrentThumb_id);
                                LastInitializedId = CurrentThumb_id;
                            }
                            catch (Exception e)
                            {
                                s_log.Error("failed to Initialize in GenetecSC: " + e.Message);
                                EventImageReady?.Invoke(this, new EventImageDataEventArgs(CurrentThumb.EventTime, 0, CurrentThumb.SourceStreamInfo, null, new Size(0, 0)));
                                if (EventsQueue_.Count > 0)
                                {
                                    EventsQueue_.Dequeue();
                                }
                                // Cleared so the next thumbnail initializes its camera again.
                                CurrentThumb_id = "";
                            }
                        }
                        else
                        {
                            // Counted before the seek, so the next pass treats the thumbnail as
                            // attempted whether or not a frame arrived.
                            CurrentThumb.RetriesNumber++;
                            lock (this)
                            {
                                // Closed until SeekTime or its handler reopens it after the seek,
                                // so frames from before the seek are not taken.
                                _canRecieveThumb = false;

                                try
                                {
                                    VideoSourceFilter_.Pause();
                                    SeekTime(seekTime, seekTime);
                                    // Released by SendThumb's Pulse or by timeout; the lock is
                                    // given up while waiting so SendThumb can enter.
                                    Monitor.Wait(this, _waitTimeMs);
                                    _waitTimeMs = DefaultWaitTimeMs;
                                }
                                catch (Exception e)
                                {
                                    s_log.Debug("failed on Seek: " + e.Message);
                                    // Forces the camera to be initialized again for the next
                                    // thumbnail; this one is reported missing on the next pass
                                    // because its retry count is already set.
                                    CurrentThumb_id = "";
                                }
                            }
                        }
                    }
                }
            }

            // Stops the player only while still in thumbnail mode, so a playback or export started
            // meanwhile keeps running.
            if (VideoSourceFilter_.State == PlayerState.Playing || VideoSourceFilter_.State == PlayerState.Paused || VideoSourceFilter_.State == PlayerState.Loading)
            {
                if (PluginWorkingMode == PluginWorkingMode.Thumbnails)
                {
                    try
                    {
                        VideoSourceFilter_.Stop();
                    }
                    catch (Exception e)
                    {
                        s_log.Debug(e.Message);
                    }
                }

            }
            IsGettingThumbnails = false;

            // A completed run raises GetThumbnailsFinished; a restart request instead calls
            // GetThumbnailsNow on this thread, which starts a new worker.
            if (!StopThumbs_ && !restartGettingThumbs_)
            {
                s_log.Debug("Retrieving thumbnails finished");
                // если останов стоит - мы не закончили с получением картинок
                GetThumbnailsFinished?.Invoke(this, new EventArgs());
                
            }
            else 
            {
                s_log.Debug("Retrieving thumbnails was stopped ");
                // A stop, or a restart flag with no new times, also ends with
                // GetThumbnailsFinished.
                if (nextTimes != null && restartGettingThumbs_ && StopThumbs_ == false)
                {
                    restartGettingThumbs_ = false;
                    // IsGettingThumbnails was cleared above and GetThumbnailsNow sets it again.
                    GetThumbnailsNow(nextTimes);
                    nextTimes = null;
                }
                else
                {
                    GetThumbnailsFinished?.Invoke(this, new EventArgs());
                }
            }

            IsConnecting = false;
        }

        /// <summary>
        /// Initializes the player for a camera given as a Guid string; anything from the marker
        /// string onward is cut, e.g. "&lt;id&gt;&lt;marker&gt;rest" keeps just "&lt;id&gt;". Parse
        /// and initialize failures are swallowed, so callers carry on with the previous player
        /// state.
        /// </summary>
        private void InitializeCamera(string cameraId)
        {
            try
            {
                if (cameraId.Contains("__PELNONIX_REPLICATED__CAMERA__"))
                {
                    int startIndex = cameraId.IndexOf("__PELNONIX_REPLICATED__CAMERA__", StringComparison.Ordinal);
                    cameraId = cameraId.Substring(0, startIndex);
                }
               
                s_log.Debug("InitializeCamera :  id:" + cameraId);
                VideoSourceFilter_.Initialize(SdkEngine_, new Guid(cameraId));
            }
            catch
            {
            }
           
        }

        /// <summary>
        /// Teardown is delegated to UnRegisterEvents.
        /// </summary>
        public override void ShutdownPlugin()
        {
            UnRegisterEvents();
        }

        /// <summary>
        /// Re-seeks running playback or export: when start or end differ from the stored values it
        /// stores them and goes through SeekTime, which may load a new time line; otherwise it
        /// seeks within the loaded one.
        /// </summary>
        public override void RunPlayback(DateTime start, DateTime end, DateTime current)
        {
            if (IsExportStarted)
            {
                PluginWorkingMode = PluginWorkingMode.VideoExport;
            }
            else
            {
                PluginWorkingMode = PluginWorkingMode.VideoPlayback;
            }
            try
            {
                // если перемотка вперед / назад в запущенном плагине - не ищем по новой листу с плейбэков
                DateTime seekTime = current.ToUniversalTime();
                if (PlaybackStopTime_ != end || PlaybackStartTime_ != start)
                {
                   s_log.Debug("RunPlayback - change start, end");
                    PlaybackStopTime_ = end;
                    PlaybackStartTime_ = start;

                    DateTime fromDateTime = start.ToUniversalTime();
                    DateTime toDateTime = end.ToUniversalTime();
                    SeekTime(fromDateTime, toDateTime, seekTime);
                }
                else
                    VideoSourceFilter_.Seek(seekTime);

            }
            catch (Exception e)
            {
                s_log.Error("Error on RunPlayback " + e.Message);
            }
        }

        /// <summary>
        /// Begins playback of a camera; the work runs on the thread pool in StartPlay.
        /// </summary>
        public override void StartPlayback(int vmsId, string CameraID, DateTime start, DateTime finish)
        {
            PluginWorkingMode = PluginWorkingMode.VideoPlayback;
            StartPlay(CameraID, ref start, ref finish);
        }

        public override void ExportVideo(int vmsId, string CameraID, DateTime start, DateTime finish,  DateTime offset, bool playMode)
        {
            // The flag keeps RunPlayback in export mode, and thumbnail delivery is stopped before
            // export starts.
            IsExportStarted = true;
            PluginWorkingMode = PluginWorkingMode.VideoExport;
            StopThumbsSending();
            StartPlay(CameraID, ref start, ref finish);
        }

        /// <summary>
        /// Stops the thumbnail loop, stores the range and camera, then on a pool thread logs on if
        /// needed (waiting up to 25 s), initializes the camera only when it differs from
        /// LastInitializedId, and seeks to the start; frames then arrive through FrameDecoded.
        /// </summary>
        private void StartPlay(string CameraID, ref DateTime start, ref DateTime finish)
        {
            StopThumbs_ = true;
            try
            {
                PlaybackStartTime_ = start;
                PlaybackStopTime_ = finish;
                // Reused in playback as the camera id sent with VideoFrameReady events.
                CurrentThumb_id = CameraID;
               
                ThreadPool.QueueUserWorkItem(o =>
                {
                    try
                    {
                        if (!SdkEngine_.IsConnected)
                        {
                            s_log.Debug("connection info - address:" + ConnectionInfo.Address);

                            try
                            {
                                SdkEngine_.BeginLogOn(ConnectionInfo.Address, ConnectionInfo.UserName, ConnectionInfo.Password);
                                lock (this)
                                {
                                    Monitor.Wait(this, 25000);
                                }
                            }
                            catch (Exception ex)
                            {
                                s_log.Debug("exception:" + ex.Message);
                                throw;
                            }

                            if (!SdkEngine_.IsConnected)
                            {
                                VMSConnectionError?.Invoke(this, new VMSConnectionErrorArgs());
                                VideoFrameReady?.Invoke(this, new EventImageDataEventArgs(PlaybackStartTime_, 0, string.Empty, null, new Size(0, 0)) { VideoStatus = VideoStatus.NoConnection });
                                return;
                            }
                        }
                        // Here we should call Initialize once per camera; Replacing camera wasn't a good idea
                        if (LastInitializedId != CameraID)
                        {
                            InitializeCamera(CameraID);
                            LastInitializedId = CameraID;
                        }
                        var fromDateTime = PlaybackStartTime_.ToUniversalTime();
                        var toDateTime = PlaybackStopTime_.ToUniversalTime();
                        SeekTime(fromDateTime, toDateTime);
                    }
                    catch (Exception e)
                    {
                        s_log.Debug("StartPlayback exception: " + e);
                    }
                });
            }
            catch (Exception e)
            {
                s_log.Error(e.Message);
            }
        }

         /// <summary>
         /// Back to playback mode; clearing IsExportStarted makes later RunPlayback calls play
         /// rather than export.
         /// </summary>
         public override void FinishExport()
        {
            PluginWorkingMode = PluginWorkingMode.VideoPlayback;
            IsExportStarted = false;
            Timer_.Stop();
        }

        /// <summary>
        /// Only pauses the player, which keeps its camera; HandleFrame also calls this when frames
        /// run more than 5 minutes past the stop time.
        /// </summary>
        public override void StopPlayback()
        {
            try
            {
                if (VideoSourceFilter_ != null)
                {
                    if (VideoSourceFilter_.State == PlayerState.Playing || VideoSourceFilter_.State == PlayerState.Paused || VideoSourceFilter_.State == PlayerState.Loading)
                    {
                        VideoSourceFilter_.Pause();
                    }
                }
            }
            catch (Exception e)
            {
                s_log.Error("Error on StopPlayback " + e.Message);
            }
        }

        public override void PausePlayback()
        {
            if (VideoSourceFilter_ != null && VideoSourceFilter_.IsEngineInitialized)
            {
                VideoSourceFilter_.Pause();
            }
        }

        public override void ResumePlayback()
        {
            if (VideoSourceFilter_ != null && VideoSourceFilter_.IsEngineInitialized)
            {
                VideoSourceFilter_.ResumePlaying();
            }
        }

        /// <summary>
        /// Sets the flag read by the worker loop, SendThumb and the restart logic.
        /// </summary>
        public override void StopThumbsSending()
        {
            StopThumbs_ = true;
        }

        public override void SaveEventVideo(DateTime start, DateTime end, string fileName)
        {
        }

        /// <summary>
        /// Starts an asynchronous query for all camera entities, whose rows arrive in
        /// EntityConfigurationQuery__QueryCompleted; the sensor list is replaced with an empty one
        /// first.
        /// </summary>
        public override void GetCameras()
        {
            VMSSensorList = new List<SensorInfo>();
            EntityConfigurationQuery_ = SdkEngine_.ReportManager.CreateReportQuery(ReportType.EntityConfiguration) as EntityConfigurationQuery;

            if (EntityConfigurationQuery_ != null)
            {
                EntityConfigurationQuery_.EntityTypes.Add(EntityType.Camera);
                EntityConfigurationQuery_.QueryCompleted += EntityConfigurationQuery__QueryCompleted;
                EntityConfigurationQuery_.BeginQuery();
            }
        }

        /// <summary>
        /// Builds the sensor list from the query rows, unsubscribing first so it runs once per
        /// query, then raises CameraListReady.
        /// </summary>
        private void EntityConfigurationQuery__QueryCompleted(object sender, QueryCompletedEventArgs e)
        {
            s_log.Debug("Camera list received");

            EntityConfigurationQuery_.QueryCompleted -= EntityConfigurationQuery__QueryCompleted;

            foreach (DataRow row in e.Data.Rows)
            {
                // The first column holds the entity Guid; rows with no matching entity are
                // skipped.
                var entity = SdkEngine_.GetEntity(new Guid(row[0].ToString()));
                if (entity == null)
                    continue;
                // Case-insensitive substring filter, e.g. "lobby" keeps "Main Lobby 2"; an empty
                // filter keeps every camera.
                if (!String.IsNullOrEmpty(ConnectionInfo_.NameFilterString) && !entity.Name.ToLower().Contains(ConnectionInfo_.NameFilterString.ToLower()))
                {
                    s_log.Debug(string.Format("Camera '{0}' was filtered out. Doesn't match the filter criteria: '{1}'",entity.Name,ConnectionInfo_.NameFilterString));
                    continue;
                }
                var plugginCameraInfo = new SensorInfo();
                plugginCameraInfo.Name = entity.Name;
                // Guid without dashes, 32 hex digits, which InitializeCamera parses back with new
                // Guid.
                plugginCameraInfo.SourceStreamInfo = entity.Guid.ToString().Replace("-", "");


                s_log.Debug(String.Format("Camera: Name: {0}, Id: {1}", plugginCameraInfo.Name, plugginCameraInfo.SourceStreamInfo));
                VMSSensorList.Add(plugginCameraInfo);
            }

            if (CameraListReady != null)
            {
                CameraListReady(VMSSensorList);
            }
        }

        /// <summary>
        /// Logs on from a new thread, waits up to 25 s for the logon pulse, then reports
        /// IsConnected through Connection_Made.
        /// </summary>
        public override void Connect()
        {
            ThreadStart starter = () =>
            {
                const string connectMessage = "Connecting to Genetec SC";
                s_log.Debug(connectMessage);
                s_log.Debug("Address: " + ConnectionInfo.Address);
                s_log.Debug("User: " + ConnectionInfo.UserName);

                if (!SdkEngine_.IsConnected)
                {
                    SdkEngine_.BeginLogOn(ConnectionInfo.Address, ConnectionInfo.UserName, ConnectionInfo.Password);

                }
                
                lock (this)
                {
                    Monitor.Wait(this, 25000);
                }

                Connection_Made?.Invoke(SdkEngine_.IsConnected);

            };

            new Thread(starter).Start();
        }

        public override void GetCameraThumbnails()
        {
            // Skipped when fetching is off or there are more cameras than MaxThumbnails, e.g. 12
            // cameras with a limit of 10; each camera then gets a null image.
            if (!ConnectionInfo_.FetchThumbnails || ConnectionInfo_.MaxThumbnails < VMSSensorList.Count)
            {
                foreach (var sensor in VMSSensorList)
                {
                    UpdateSensorImage?.Invoke(sensor.SourceStreamInfo, null);
                }
                return;
            }

            var ids = new List<string>();


            foreach (var sensor in VMSSensorList)
            {

                ids.Add(sensor.SourceStreamInfo);
            }
            GetCameraThumbnails(ids);
        }

        /// <summary>
        /// Starts the live-thumbnail sequence with the first camera, which GotoNextCamera
        /// continues; cameraList must not be empty since index 0 is read.
        /// </summary>
        public override void GetCameraThumbnails(List<string> cameraList)
        { 
            // get list of thumbnails for OpenPlugin window
            CameraThumbList.Clear();
            CameraThumbList = cameraList;

            CurrentCamera = CameraThumbList[0];
            PluginWorkingMode = PluginWorkingMode.CameraThumbnails;
            CurrentCameraIndex = 0;
            s_log.Debug("Initialize " + CurrentCamera);
            InitializeCamera(CurrentCamera);
            VideoSourceFilter_.PlayLive();
            // Each camera gets 2 s before the watchdog moves on, replacing the 200 ms set in Init.
            Timer_.Interval = TimeSpan.FromMilliseconds(2000);
            Timer_.Start();
        }

        /// <summary>
        /// Reports the engine's connection state directly.
        /// </summary>
        public override bool IsConnected => SdkEngine_.IsConnected;

        #endregion
    }
}
