/*
 * Connects to a VideoOS SDK image server and turns its pictures into host events in three ways. It
 * plays or exports a camera's recorded range frame by frame, fetches one still per queued event
 * time, and takes one snapshot per camera. The main viewer, driven by PlaybackTimeControl_, serves
 * playback, export and camera snapshots; a second viewer, driven by EventsTimeControl_, serves
 * event thumbnails. Each picture is saved by the viewer as a JPEG in an EventImages folder and
 * read back as bytes. Event thumbnails run on a worker thread that waits on this object's monitor
 * until the image handler pulses it. Camera snapshots move to the next camera on the first frame
 * or on a timer timeout, and PluginWorkingMode decides which path each received frame takes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using VideoOS.Sdk.SystemInformation;
using VideoOS.Sdk.UI;
using BaseVideoPlugin;
using System.Diagnostics;
using MiraTia.Utils;

namespace MilestonePlugin
{
    /// <summary>
    /// All plugin-specific code is in this class.
    /// GetThumbnails and GetCameras are executed in another thread 
    /// </summary>
    public class MilestonePlugin : VideoPlugin
    {
        #region private members
        /// <summary>
        /// Main viewer shared by playback, export and camera snapshots; its ImageReceived and
        /// ConnectionStateChanged handlers branch on PluginWorkingMode.
        /// </summary>
        private ImageViewerControl ImageViewer_;
        /// <summary>
        /// Separate viewer used only for event thumbnails, so seeking to event times does not move
        /// the playback viewer.
        /// </summary>
        private ImageViewerControl EventImageViewer_;
        /// <summary>
        /// Folder where each frame grab is written as a JPEG before its bytes are read back; it is
        /// created in Init and checked again before each thumbnail run.
        /// </summary>
        private string EventImagesPath_;
        private PlaybackTimeControl PlaybackTimeControl_;
        private PlaybackTimeControl EventsTimeControl_;
        /// <summary>
        /// Thumbnail request the worker is currently waiting on; both the worker and the event
        /// viewer's image handler read and change it while holding lock(this).
        /// </summary>
        private ThumbnailQueryInfo CurrentThumb = null;
        private Thread ThumbnailsThread_;
        /// <summary>
        /// Pending event-thumbnail requests; the head stays queued until it has a frame or has used
        /// up its attempts.
        /// </summary>
        private Queue<ThumbnailQueryInfo> EventsQueue_ = new Queue<ThumbnailQueryInfo>();
        /// <summary>
        /// Drives the per-camera snapshot timeout. Init sets 100 ms, and GetCameraThumbnails
        /// changes it to 1000 ms before the first camera.
        /// </summary>
        private DispatcherTimer Timer_ = new DispatcherTimer();

        #endregion

        #region Public Methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="info"></param>
        public MilestonePlugin(VMSConnectionInfo info) :
            base(info)
        {
            try
            {
                // Any exception from building the viewers, the folder or the time controls reaches
                // the caller of the constructor.
                Init();
            }
            catch
            {
                throw;
            }
        }
        #region overrides

        /// <summary>
        /// Raised once per event thumbnail, with the image, or with a null image and zero size when
        /// no frame could be obtained.
        /// </summary>
        public override event EventImageReadyEventHandler EventImageReady;

        #endregion
        public override void UpdateSearchQueryStatus(bool isFinished)
        {
            
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Worker loop for event thumbnails, started by GetThumbnails. Each queued time gets at
        /// most two attempts, and each attempt waits up to 1000 ms for
        /// EventImageViewer__ImageReceived to pulse the monitor. GetThumbnailsFinished is raised
        /// when the queue empties, the stop flag is set, or an exception ends the loop.
        /// </summary>
        private void OnThumbnailsThread()
        {
            // With nothing queued the method returns at once, and GetThumbnailsFinished is not
            // raised for that run.
            if (EventsQueue_ == null || EventsQueue_.Count <= 0)
            {
                return;
            }

            // GetThumbnails sets this flag to stop an earlier loop before starting a new one, so
            // the new worker clears it here; StopThumbsSending sets it again to end this loop.
            StopThumbs_ = false;

            while (EventsQueue_.Count != 0 && !StopThumbs_)
            {
                try
                {
                    // The head is only peeked, so a request that times out stays at the front and
                    // is retried on the next pass.
                    CurrentThumb = EventsQueue_.Peek();
                    if (CurrentThumb == null)
                        continue;

                    // The image handler sets FrameReceived while the worker is waiting, so the
                    // next pass finds it here and drops the finished request.
                    if (CurrentThumb.FrameReceived)
                    {
                        if(EventsQueue_.Count>0)
                            EventsQueue_.Dequeue();
                        continue;
                    }

                    // RetriesNumber is raised once per attempt, so a value of 2 means two seeks
                    // have each waited without a matching frame. Example: attempt 1 sets it to 1,
                    // attempt 2 sets it to 2, and the third pass gives up.
                    if (CurrentThumb.RetriesNumber >= 2)
                    {
                        s_log.Debug("Couldn't receive frame from Milestone, Time: " + CurrentThumb.EventTime.ToString() + " " + CurrentThumb.EventTime.Millisecond + "ms");

                        if (EventImageReady != null)
                        {
                            // A failed request still produces an EventImageReady with a null image
                            // and zero size, so the receiver gets one answer per queued time.
                            EventImageReady(this,
                                new EventImageDataEventArgs(CurrentThumb.EventTime, 0, CurrentThumb.SourceStreamInfo,
                                    null, new System.Windows.Size(0, 0)));
                        }
                        if(EventsQueue_.Count>0)
                            EventsQueue_.Dequeue();
                        continue;
                    }

                    // Seeking and waiting happen under lock(this); Monitor.Wait releases that lock
                    // so the event viewer's image handler, which also locks this, can run and
                    // pulse.
                    lock (this)
                    {
                        if (CurrentThumb.RetriesNumber > 0)
                        {
                            s_log.Debug("Frame was not received from Milestone, Time: " + CurrentThumb.EventTime.ToString() +" "+CurrentThumb.EventTime.Millisecond+ "ms, retrying");
                        }

                        // Requests are sorted by SensorId, so neighbours often share a camera;
                        // passing false skips reselecting a camera that is already selected.
                        SelectCamera(EventImageViewer_, CurrentThumb.SourceStreamInfo, false);
                        // Setting the events time control feeds its ChangeTime handler, which
                        // sends EventImageViewer_ to that time.
                        EventsTimeControl_.Time = CurrentThumb.EventTime;
                        // The attempt is counted before waiting, so a pulse for a frame outside
                        // the time window still uses up one attempt.
                        CurrentThumb.RetriesNumber++;
                        // Returns when the image handler pulses or after 1000 ms, whichever comes
                        // first; the loop then checks FrameReceived again.
                        Monitor.Wait(this, 1000);
                    }
                }
                catch (Exception x)
                {
                    s_log.Debug("Exception during OnThumbnailsThread, message:"+x.Message);
                    // Any exception ends the whole run rather than only the current request; the
                    // rest of the queue stays unprocessed.
                    break;
                }
            }

            if (GetThumbnailsFinished != null)
            {
                s_log.Debug("Retrieving thumbnails finished");
                GetThumbnailsFinished(this, new EventArgs());
            }
        }

        /// <summary>
        /// Creates all neccesary classes
        /// </summary>
        private void Init()
        {
            try
            {
                // The main viewer's handlers serve playback, export and camera snapshots; the
                // connection handler starts forward play once the viewer connects.
                ImageViewer_ = new ImageViewerControl();
                ImageViewer_.ImageReceived += new ImageReceivedEventHandler(ImageViewer__ImageReceived);
                ImageViewer_.ConnectionStateChanged += ImageViewer__ConnectionStateChanged;

                EventImageViewer_ = new ImageViewerControl();
                // The event viewer takes the main viewer's size, so grabs from both viewers come
                // out at the same dimensions.
                EventImageViewer_.Size = ImageViewer_.Size;
                EventImageViewer_.ImageReceived += new ImageReceivedEventHandler(EventImageViewer__ImageReceived);

                // Frame grabs go to an EventImages folder under the process's current directory at
                // the time Init runs.
                EventImagesPath_ = Environment.CurrentDirectory + @"\EventImages\";
                if (!Directory.Exists(EventImagesPath_))
                {
                    Directory.CreateDirectory(EventImagesPath_);
                }

                // Both time controls start stopped at a fixed time; nothing plays until
                // RunPlayback, StartPlay or the connection handler sets Forward.
                PlaybackTimeControl_ = new PlaybackTimeControl();
                PlaybackTimeControl_.Play = VideoOS.Sdk.UI.PlayState.Stop;
                PlaybackTimeControl_.Time = new DateTime(2008, 1, 30, 11, 42, 39, 524);
                // Time changes and playback commands from this control are forwarded to
                // ImageViewer_ by the handlers below.
                PlaybackTimeControl_.ChangeTime +=
                    new PlaybackTimeControl.ChangeTimeEventHandler(PlaybackTimeControl__ChangeTime);
                PlaybackTimeControl_.PlaybackCommand +=
                    new PlaybackTimeControl.PlaybackCommandEventHandler(PlaybackTimeControl__PlaybackCommand);

                EventsTimeControl_ = new PlaybackTimeControl();
                EventsTimeControl_.Play = VideoOS.Sdk.UI.PlayState.Stop;
                EventsTimeControl_.Time = new DateTime(2008, 1, 30, 11, 42, 39, 524);
                // Only ChangeTime is wired for the events control, because the thumbnail worker
                // drives it by setting Time alone.
                EventsTimeControl_.ChangeTime +=
                    new PlaybackTimeControl.ChangeTimeEventHandler(EventsTimeControl__ChangeTime);

                // The 100 ms interval is replaced by 1000 ms in GetCameraThumbnails before the
                // timer is first started.
                Timer_.Interval = TimeSpan.FromMilliseconds(100);
                Timer_.Tick += new EventHandler(HandleTimerTick);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Moves the event viewer to the time the worker set on EventsTimeControl_; the matching
        /// frame arrives later through EventImageViewer__ImageReceived.
        /// </summary>
        private void EventsTimeControl__ChangeTime(object sender, VideoOS.Sdk.UI.ChangeTimeEventArgs e)
        {
            try
            {
                EventImageViewer_.Goto(e.Time, true);
            }
            catch
            {
                // A failed seek is only logged, so the worker gets no pulse and waits out its 1000
                // ms timeout for this attempt.
                s_log.Error("Sending ImageViewer error: " + e.Time.ToString() + " millisecond: " + e.Time.Millisecond);
            }
        }

        /// <summary>
        /// Forwards a playback command from the main time control directly to the main viewer.
        /// </summary>
        private void PlaybackTimeControl__PlaybackCommand(object sender, VideoOS.Sdk.UI.PlaybackCommandEventArgs e)
        {
            ImageViewer_.Goto(e.Command, true);
        }

        /// <summary>
        /// Handles on the time event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PlaybackTimeControl__ChangeTime(object sender, VideoOS.Sdk.UI.ChangeTimeEventArgs e)
        {
            try
            {

                // In playback mode, passing the stop time loops the range. The control jumps back
                // to the start and the viewer is shown the stop frame once. Example: range
                // 10:00–10:05 and a tick at 10:05:01 sets the control to 10:00 and sends the
                // viewer to 10:05.
                if (e.Time > PlaybackStopTime_ && PluginWorkingMode == PluginWorkingMode.VideoPlayback)
                {

                    PlaybackTimeControl_.SetPlaybackTime(PlaybackStartTime_);
                    ImageViewer_.Goto(PlaybackStopTime_, true);
                    return;

                }
                // Inside the range, or in any other mode, the viewer simply follows the control's
                // time.
                ImageViewer_.Goto(e.Time, true);
            }
            catch (Exception x)
            {
                s_log.Error("PlaybackTimeControl__ChangeTime error:", x);
            }
        }

        /// <summary>
        /// Counts frames from the main viewer in non-snapshot modes; reset to 0 by RunPlayback and
        /// StartPlay, and only even counts are rendered.
        /// </summary>
        private long FrameCount_;

        /// <summary>
        /// Hadles on image event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageViewer__ImageReceived(object sender, ImageReceivedEventArgs e)
        {
            // In snapshot mode only the first frame after a camera is selected is used. It stops
            // the timeout, is sent through UpdateSensorImage and moves on to the next camera.
            if (PluginWorkingMode == PluginWorkingMode.CameraThumbnails)
            {
                // Later frames of the same camera, and frames after the last camera, are not
                // snapshots.
                if (GotCameraImage || CurrentCameraIndex >= CameraThumbList.Count)
                {
                    return;
                }
                // The timer is stopped before the snapshot is taken, so a tick during the grab
                // does not also report this camera as having no image.
                Timer_.Stop();
                GotCameraImage = true;

                if (UpdateSensorImage != null)
                {
                    UpdateSensorImage(CurrentCamera, GetByteArrayImageFromVideo(ImageViewer_));
                }
                GotoNextCamera();
                return;
            }

            // display every 2nd frame
            FrameCount_++;
            // Halves the handled frame rate: frames 2, 4, 6 and so on are rendered, while 1, 3, 5
            // are dropped; frames are also skipped when no device is selected.
            if (FrameCount_ % 2 == 0 && ImageViewer_.HasSelectedDevice)
            {
                RenderImageViewerImage(e);
            }
        }

        /// <summary>
        /// Turns a main-viewer frame into output according to the mode: a VideoFrameReady image in
        /// playback, or JPEG bytes through SendImage in export. Runs under lock(this), the same
        /// lock the thumbnail worker and event handler use.
        /// </summary>
        private void RenderImageViewerImage(ImageReceivedEventArgs e)
        {
            lock (this)
            {
                try
                {
                    DateTime CurrentTime = e.Time;

                    if (PluginWorkingMode == PluginWorkingMode.VideoPlayback)
                    {
                        // Frames outside [PlaybackStartTime_, PlaybackStopTime_] are dropped,
                        // which hides the stop-frame jump made by the ChangeTime handler when the
                        // range loops.
                        if (CurrentTime > PlaybackStopTime_ || CurrentTime < PlaybackStartTime_)
                        {
                            return;
                        }

                        // The image is only grabbed when someone listens, because each grab writes
                        // and reads back a JPEG file.
                        if (VideoFrameReady != null)
                        {
                            var BitmapImage = GetCurrentImageFromViewer(ImageViewer_);
                            if (BitmapImage == null)
                            {
                                return;
                            }

                            if (VideoFrameReady != null)
                            {
                                // The frame is tagged with the selected device's id and the
                                // decoded image's own width and height.
                                VideoFrameReady(this, new EventImageDataEventArgs(CurrentTime, 0, ImageViewer_.SelectedDevice.Id, BitmapImage, new System.Windows.Size(BitmapImage.Width, BitmapImage.Height)));
                            }
                        }
                    }
                    else if (PluginWorkingMode == PluginWorkingMode.VideoExport)
                    {
                        // In export mode the first frame past the stop time ends the export with
                        // EndExport(true); frames up to the stop time are sent as raw JPEG bytes.
                        if (CurrentTime > PlaybackStopTime_)
                        {
                            if (EndExport != null)
                            {
                                EndExport(this, new EndExportArgs(true));
                            }
                            return;
                        }
                        else
                        {
                            // Export sends bytes straight from the file grab without decoding them
                            // into a BitmapImage.
                            var ByteArray = GetByteArrayImageFromVideo(ImageViewer_);
                            if (SendImage != null && ByteArray != null)
                            {
                                var Args = new SendImageArgs(ByteArray, CurrentTime);
                                SendImage(this, Args);
                            }
                        }
                    }
                }
                catch (Exception x)
                {
                    // Errors are only logged, so a failing frame is skipped and the next frame is
                    // tried normally.
                    s_log.Error(x.Message);
                }
            }
        }

        /// <summary>
        /// Answers the thumbnail worker's seek. A frame within 500 ms of the requested time marks
        /// the request done, is raised as EventImageReady and pulses the worker. A frame farther
        /// away only pulses the worker, which then counts it as a failed attempt.
        /// </summary>
        private void EventImageViewer__ImageReceived(object sender, ImageReceivedEventArgs e)
        {
            lock (this)
            {
                // Once thumbnails are stopped, late frames from the event viewer are ignored and
                // the worker gets no pulse.
                if (StopThumbs_)
                {
                    return;
                }
                if(((ImageViewerControl)sender).SelectedDevice == null)
                    return;

                string CameraId = ((ImageViewerControl)sender).SelectedDevice.Id;
                // A request whose source id contains the replicated-camera marker and begins with
                // the viewer's camera id is answered with the full source id, so the receiver gets
                // back the id it asked for.
                if (CurrentThumb.SourceStreamInfo.Contains("__PELNONIX_REPLICATED__CAMERA__") && CurrentThumb.SourceStreamInfo.StartsWith(CameraId))
                {
                    CameraId = CurrentThumb.SourceStreamInfo;
                }

                // DateTime ticks are 100 ns each, so 500 * 10000 ticks is 500 ms. Example: event
                // 12:00:00.000 and frame 12:00:00.300 differ by 3,000,000 ticks and are accepted;
                // a frame at 12:00:00.700 differs by 7,000,000 and is rejected.
                long diff = CurrentThumb.EventTime.Ticks - e.Time.Ticks;

                if (Math.Abs(diff) > 500 * 10000)
                {
					// An early pulse for a rejected frame ends the worker's wait at once instead
					// of after the full 1000 ms.
					Monitor.Pulse(this);
                    return;
                }

                // The request is marked done before the image is grabbed, so a failed grab below
                // still ends this request without an event and without a pulse.
                CurrentThumb.FrameReceived = true;

                var BitmapImage = GetCurrentImageFromViewer((ImageViewerControl)sender);
                if(BitmapImage == null)
                    return;

                if (EventImageReady != null)
                {
                    EventImageReady(this, new EventImageDataEventArgs(e.Time, 0, CameraId, BitmapImage, new System.Windows.Size(BitmapImage.Width, BitmapImage.Height)));
                }
                // Wakes the worker, which then finds FrameReceived set and dequeues the request.
                Monitor.Pulse(this);
            }
        }

        /// <summary>
        /// Gets BitmapImage from viewer 
        /// </summary>
        /// <param name="viewer"></param>
        /// <returns></returns>
        private BitmapImage GetCurrentImageFromViewer(ImageViewerControl viewer)
        {
            BitmapImage Image = null;

            // Decodes the JPEG bytes from the file grab into a WPF BitmapImage.
            Image = DrawingUtils.ByteArrayToBitmapImage(GetByteArrayImageFromVideo(viewer));

            return Image;
        }

        /// <summary>
        /// Gets Bitmap from viewer
        /// </summary>
        /// <param name="viewer"></param>
        /// <returns></returns>
        private Bitmap GetBitmapFromViewer(ImageViewerControl viewer)
        {
            Bitmap Image = null;

            // Decodes the JPEG bytes from the file grab into a System.Drawing Bitmap.
            Image = DrawingUtils.ConvertByteArrayToBitmap(GetByteArrayImageFromVideo(viewer));

            return Image;
        }

        /// <summary>
        /// Gets byte array JPEG image from viewer
        /// </summary>
        /// <param name="viewer"></param>
        /// <returns></returns>
        private byte[] GetByteArrayImageFromVideo(ImageViewerControl viewer)
        {
            try
            {
                // The file name uses the current tick count, so successive grabs usually get
                // distinct names; the files are kept in the EventImages folder.
                string ImagePath = EventImagesPath_ + "EventImage_" + DateTime.Now.Ticks.ToString() + ".jpg";
                // The viewer writes its current picture to disk, and the bytes are then read back
                // from that file.
                viewer.SaveJpg(ImagePath, true);
                return DrawingUtils.GetByteArraysFromJpgFile(ImagePath, s_log);
            }
            catch (Exception x)
            {
                s_log.Error("Error getting current image: " + x.Message);
                // Any failure in saving or reading returns null, which the playback and export
                // paths check before using the result.
                return null;
            }
        }

        /// <summary>
        /// Returns status of connection
        /// </summary>
        public override bool IsConnected
        {
            // Reports only the main viewer's state; the event viewer connects separately in
            // GetThumbnails.
            get { return ImageViewer_.DeviceConnectionState == VideoOS.Sdk.SystemInformation.ConnectStates.Connected; }
        }

        #region connections

        /// <summary>
        /// Connects to image viewer
        /// </summary>
        /// <param name="viewer"></param>
        /// <returns></returns>
        protected bool ConnectToImageViewer(ImageViewerControl viewer)
        {
            // Connects the given viewer with the settings from ConnectionInfo and returns whether
            // it succeeded. On failure in playback or thumbnail modes it also raises an empty
            // frame with VideoStatus.NoConnection, so the waiting side gets an answer.
            lock (this)
            {
                // An empty address stops the attempt, while an empty user name or password only
                // produces a warning and the connect still goes ahead.
                if (ConnectionInfo.Address == string.Empty)
                {
                    s_log.Error("VMS address is empty.");
                    return false;
                }
                if (ConnectionInfo.UserName == string.Empty)
                {
                    s_log.Warn("VMS user name is empty.");
                }
                if (ConnectionInfo.Password == string.Empty)
                {
                    s_log.Warn("VMS password is empty.");
                }

                string ConnectionString = "http://" + ConnectionInfo.Address + ":" + ConnectionInfo.Port;
                try
                {
                    AuthenticationType Authentication = AuthenticationType.Basic;
                    string UserName = ConnectionInfo.UserName;
                    var message = "Connecting to Milestone";
                    // With Windows authentication the user name is sent as Domain\UserName;
                    // otherwise the bare user name goes with Basic authentication.
                    if (ConnectionInfo.IsWinAuthentication)
                    {
                        UserName = ConnectionInfo.Domain + "\\" + ConnectionInfo.UserName;
                        Authentication = AuthenticationType.Windows;
                    }

                    s_log.Debug(message);
                    s_log.Debug("Authentication: " + Authentication.ToString());
                    s_log.Debug("Address: " + ConnectionString);
                    if (!viewer.Connect(ConnectionString, UserName, ConnectionInfo.Password, Authentication))
                    {
                        s_log.Error("Couldn't connect to Image Server");

                        // The failure event's type follows the mode: VideoFrameReady for playback,
                        // EventImageReady for either thumbnail mode; export mode raises nothing
                        // here.
                        if (PluginWorkingMode == PluginWorkingMode.VideoPlayback)
                        {
                            if (VideoFrameReady != null)
                            {
                                VideoFrameReady(this, new EventImageDataEventArgs(PlaybackStartTime_, 0, string.Empty, null, new System.Windows.Size(0, 0))
                                {
                                    VideoStatus = VideoStatus.NoConnection
                                });
                            }
                        }
                        else if (PluginWorkingMode == PluginWorkingMode.Thumbnails ||
                                 PluginWorkingMode == PluginWorkingMode.CameraThumbnails)
                        {
                            if (EventImageReady != null)
                            {
                                EventImageReady(this, new EventImageDataEventArgs(PlaybackStartTime_, 0, string.Empty, null, new System.Windows.Size(0, 0))
                                {
                                    VideoStatus = VideoStatus.NoConnection
                                });
                            }
                        }
                        return false;
                    }

                    return true;
                }
                catch (Exception x)
                {
                    // Exceptions from the connect call are logged and reported as false, without
                    // the NoConnection events raised for a refused connect.
                    s_log.Error("Error Connecting to Image Server, " + x.ToString());
                    return false;
                }
            }
        }
        #endregion connections

        #region common

        /// <summary>
        /// Starts a new event-thumbnail run. It stops and joins any earlier worker, refills the
        /// queue sorted by SensorId, and connects the event viewer if needed. Then it starts
        /// OnThumbnailsThread. A connection failure raises VMSConnectionError and starts no worker.
        /// </summary>
        public override void GetThumbnails(List<ThumbnailQueryInfo> times)
        {
            PluginWorkingMode = PluginWorkingMode.Thumbnails;

            s_log.Debug("Retrieving thumbnails from Milestone");
            lock (EventsQueue_)
            {
                // Stops any loop still running and waits for it to end before the queue is
                // refilled, so only one worker uses the queue; the new worker thread clears the
                // flag again. The lock keeps two calls from refilling or starting at once.
                StopThumbs_ = true;
                if (ThumbnailsThread_ != null)
                {
                    // Join blocks the caller until the earlier thread ends, which can take up to
                    // its current 1000 ms wait.
                    ThumbnailsThread_.Join();
                }

                EventsQueue_.Clear();
                // Sorting groups requests by sensor, so the worker's SelectCamera rarely has to
                // switch cameras between consecutive requests.
                times = times.OrderBy(t => t.SensorId).ToList();
                times.ForEach(t => EventsQueue_.Enqueue(t));

                // The event viewer is connected lazily on the first run and reused while it stays
                // connected.
                if (EventImageViewer_.DeviceConnectionState != ConnectStates.Connected &&
                    !ConnectToImageViewer(EventImageViewer_))
                {
                    if (VMSConnectionError != null)
                    {
                        VMSConnectionError(this, new VMSConnectionErrorArgs());
                    }
                    return;
                }
                if (VMSConnectionSucceeded != null)
                {
                    VMSConnectionSucceeded(this, new EventArgs());
                }

                // The image folder is checked again because frame grabs for this run are written
                // into it.
                if (!Directory.Exists(EventImagesPath_))
                {
                    Directory.CreateDirectory(EventImagesPath_);
                }

                ThumbnailsThread_ = new Thread(OnThumbnailsThread);
                ThumbnailsThread_.Start();
            }

        }

        public override void ShutdownPlugin()
        {

        }

        /// <summary>
        /// Sets the working mode, assigns time to playback time control and starts playing
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="current"></param>
        public override void RunPlayback(DateTime start, DateTime end, DateTime current)
        {
            // RunPlayback keeps export mode if an export has been started, so frames keep going to
            // SendImage instead of VideoFrameReady.
            if (IsExportStarted)
            {
                PluginWorkingMode = PluginWorkingMode.VideoExport;
            }
            else
            {
                PluginWorkingMode = PluginWorkingMode.VideoPlayback;
            }

            PlaybackTimeControl_.Play = VideoOS.Sdk.UI.PlayState.Forward;
            // Bounds are stored before the seek, so frames produced by the new position are
            // checked against this range and not the previous one.
            PlaybackStopTime_ = end;
            PlaybackStartTime_ = start;
            PlaybackTimeControl_.SetPlaybackTime(current);
            // Resetting the count makes the second frame after the seek the first one rendered.
            FrameCount_ = 0;
        }

        #endregion

        #region Play video methods

        /// <summary>
        /// Selects the camera if not selected
        /// </summary>
        /// <param name="viewer"></param>
        /// <param name="CameraID"></param>
        /// <param name="IsSelectAnyway">Select camera anyway</param>
        private void SelectCamera(ImageViewerControl viewer, string CameraID, bool IsSelectAnyway)
        {
            // A source id with the replicated-camera marker is cut at the marker, for example
            // "abc__PELNONIX_REPLICATED__CAMERA__x" becomes "abc", the id the viewer's camera list
            // holds.
            if (CameraID.Contains("__PELNONIX_REPLICATED__CAMERA__"))
            {
                int Index = CameraID.IndexOf("__PELNONIX_REPLICATED__CAMERA__", StringComparison.Ordinal);
                CameraID = CameraID.Substring(0, Index);
            }

            if (viewer != null && viewer.Cameras != null)
            {
                var CameraColletion = viewer.Cameras.Where(c => c.Id == CameraID);
                // Ids not found in the viewer's camera list are ignored without selecting anything
                // or logging.
                if (CameraColletion.Count() > 0)
                {
                    if (!IsSelectAnyway)
                    {
                        // Without the force flag, a camera that is already selected is left as is,
                        // so the viewer is not reset between requests for the same camera.
                        var SelectedCameraCollection = CameraColletion.Where(c2 => viewer.SelectedDevice == c2);
                        if (SelectedCameraCollection.Count() > 0)
                            return;
                    }

                    // Selection goes through the viewer with the trimmed id, and every actual
                    // selection is logged.
                    viewer.SelectCamera(CameraID);
                    s_log.Debug("Selecting camera id=" + CameraID);
                }
            }
        }

        /// <summary>
        /// Stars playback
        /// </summary>
        /// <param name="vmsId"></param>
        /// <param name="CameraID"></param>
        /// <param name="start"></param>
        /// <param name="finish"></param>
        public override void StartPlayback(int vmsId, string CameraID, DateTime start, DateTime finish)
        {
            // Playback mode makes RenderImageViewerImage send frames through VideoFrameReady
            // within the given range.
            PluginWorkingMode = PluginWorkingMode.VideoPlayback;
            StartPlay(CameraID, ref start, ref finish);
        }

        /// <summary>
        /// Exports video
        /// </summary>
        /// <param name="vmsId"></param>
        /// <param name="CameraID"></param>
        /// <param name="start"></param>
        /// <param name="finish"></param>
        /// <param name="offset"></param>
        /// <param name="playMode"></param>
        public override void ExportVideo(int vmsId, string CameraID, DateTime start, DateTime finish, DateTime offset, bool playMode)
        {
            // The export flag also makes later RunPlayback calls stay in export mode until
            // FinishExport clears it.
            IsExportStarted = true;
            PluginWorkingMode = PluginWorkingMode.VideoExport;
            // Any running event-thumbnail loop is told to stop before the export begins.
            StopThumbsSending();
            StartPlay(CameraID, ref start, ref finish);
        }


        /// <summary>
        /// Connects the main viewer on a new thread and always reports the result through
        /// Connection_Made, including when an exception occurs.
        /// </summary>
        public override void Connect()
        {
            ThreadStart StartMethod = () =>
            {
                bool RetVal = true;
                try
                {
                    if (!ConnectToImageViewer(ImageViewer_))
                    {
                        RetVal = false;
                    }
                }
                catch (Exception x)
                {
                    s_log.Error("Exception while connecting to VMS: " + x.ToString());
                    RetVal = false;
                }
                finally
                {
                    if (Connection_Made != null)
                    {
                        Connection_Made(RetVal);
                    }

                }
            };

            var Thread = new Thread(StartMethod);
            Thread.Start();
        
        }

        /// <summary>
        /// Common method for StartPlayback and ExportVideo
        /// </summary>
        /// <param name="CameraID"></param>
        /// <param name="start"></param>
        /// <param name="finish"></param>
        private void StartPlay(string CameraID, ref DateTime start, ref DateTime finish)
        {
            try
            {
                // Range and camera are stored before connecting, so the connection handler's
                // forward play and the frame filter use the new values.
                PlaybackStartTime_ = start;
                PlaybackStopTime_ = finish;
                PlaybackCameraId_ = CameraID;

                PlaybackTimeControl_.Time = PlaybackStartTime_;
                FrameCount_ = 0;

                // If not yet connected, forward play is started by
                // ImageViewer__ConnectionStateChanged once the connection is up; if already
                // connected it is started here directly.
                if (ImageViewer_.DeviceConnectionState != VideoOS.Sdk.SystemInformation.ConnectStates.Connected)
                {
                    if (!ConnectToImageViewer(ImageViewer_))
                    {
                        if (VMSConnectionError != null)
                        {
                            VMSConnectionError(this, new VMSConnectionErrorArgs());
                        }
                        return;
                    }
                }
                else
                {
                    PlaybackTimeControl_.Play = VideoOS.Sdk.UI.PlayState.Forward;
                }

                // The camera is reselected even when already selected, which restarts the viewer
                // on it for the new range.
                SelectCamera(ImageViewer_, PlaybackCameraId_, true);

            }
            catch (Exception x)
            {
                s_log.Error(x.Message);
            }
        }

        #endregion Play video methods

        #region Cameras thumbnails

        /// <summary>
        /// Separate lock for timer ticks; it does not block against the frame handlers, which use
        /// lock(this) or no lock.
        /// </summary>
        private object lockObject_ = new object();
        /// <summary>
        /// Snapshot timeout: when a camera produced no frame within the interval, it is reported
        /// with a null image and the next camera is selected.
        /// </summary>
        private void HandleTimerTick(object sender, EventArgs e)
        {
            lock (lockObject_)
            {

                if (PluginWorkingMode == PluginWorkingMode.CameraThumbnails)
                {
                    // Stopping first keeps the timer from firing again for the same camera;
                    // GotoNextCamera restarts it for the next one.
                    Timer_.Stop();

                    s_log.Debug("Timer__Tick-> camera: " + CurrentCamera + " has no image");
                    if (!GotCameraImage)
                    {
                        if (UpdateSensorImage != null)
                        {
                            UpdateSensorImage(CurrentCamera, null);
                        }
                        GotoNextCamera();
                    }
                }
            }
        }
        #endregion

        #region IVideoPlugin Members


        /// <summary>
        /// Finishes export
        /// </summary>
        public override void FinishExport()
        {
            // Returns to playback mode and clears the export flag, so later RunPlayback calls send
            // frames through VideoFrameReady again.
            PluginWorkingMode = PluginWorkingMode.VideoPlayback;
            IsExportStarted = false;
            ImageViewer_.StopPlayback();
        }

        /// <summary>
        /// When the main viewer connects, snapshot mode seeks to the current time so a frame
        /// arrives for the selected camera; any other mode starts forward play on the time control.
        /// </summary>
        private void ImageViewer__ConnectionStateChanged(object sender, VideoOS.Sdk.SystemInformation.ConnectionStateChangedEventArgs e)
        {
            try
            {
                if (e.ConnectionState == VideoOS.Sdk.SystemInformation.ConnectStates.Connected)
                {
                    s_log.Debug("ImageViewer connected");

                    if (PluginWorkingMode == PluginWorkingMode.CameraThumbnails)
                    {
                        ImageViewer_.Goto(DateTime.Now, true);
                        return;
                    }

                    PlaybackTimeControl_.Play = VideoOS.Sdk.UI.PlayState.Forward;
                }
            }
            catch (Exception x)
            {
                s_log.Error(x.Message);
            }
        }

        /// <summary>
        /// Disconnects whichever viewer is passed in; nothing in this class calls it.
        /// </summary>
        public void DisconnectFromServer(ImageViewerControl viewer)
        {
            viewer.Disconnect();
            s_log.Debug("ImageViewer disconnected");
        }

        /// <summary>
        /// Stops playback
        /// </summary>
        public override void StopPlayback()
        {
            // Stop and pause both set the time control to Stop, so they behave the same here;
            // ResumePlayback sets Forward again.
            PlaybackTimeControl_.Play = VideoOS.Sdk.UI.PlayState.Stop;
        }

        /// <summary>
        /// Suspends playback
        /// </summary>
        public override void PausePlayback()
        {
            PlaybackTimeControl_.Play = VideoOS.Sdk.UI.PlayState.Stop;
        }

        /// <summary>
        /// Resumes suspended playback
        /// </summary>
        public override void ResumePlayback()
        {
            PlaybackTimeControl_.Play = VideoOS.Sdk.UI.PlayState.Forward;
        }

        /// <summary>
        /// Stops retrieving thumbnails
        /// </summary>
        public override void StopThumbsSending()
        {
            // Only sets the flag; the worker sees it on its next loop check and the event image
            // handler ignores later frames.
            StopThumbs_ = true;
        }

        public override void SaveEventVideo(DateTime start, DateTime end, string fileName)
        {

        }


        #endregion

        /// <summary>
        /// Raised for playback frames in range, and with NoConnection status when the main viewer
        /// cannot connect in playback mode.
        /// </summary>
        public override event EventImageReadyEventHandler VideoFrameReady;

        /// <summary>
        /// Carries JPEG bytes and frame time for each exported frame up to the stop time.
        /// </summary>
        public override event SendImageHandler SendImage;

        public override event EndExportHandler EndExport;

        public override event VMSConnectionErrorHandler VMSConnectionError;

        public override event EventHandler VMSConnectionSucceeded;

        /// <summary>
        /// Raised at the end of an event-thumbnail run and after the last camera snapshot.
        /// </summary>
        public override event EventHandler GetThumbnailsFinished;

        public override event Connection_MadeHandler Connection_Made;

        public override event UpdateSensorImageHandler UpdateSensorImage;

        public override event CameraListReadyHandler CameraListReady;

        /// <summary>
        /// Lists cameras on a new thread stored in ThumbnailsThread_, so a later GetThumbnails call
        /// joins it before starting its own worker.
        /// </summary>
        public override void GetCameras()
        {
            ThumbnailsThread_ = new Thread(OnGetCameras);
            ThumbnailsThread_.Start();
        }

        /// <summary>
        /// Builds VMSSensorList from the main viewer's cameras, skipping names that fail the
        /// filter, then raises CameraListReady with the list, which is empty when the viewer has no
        /// camera list.
        /// </summary>
        public void OnGetCameras()
        {
            VMSSensorList = new List<SensorInfo>();
            if (ImageViewer_ != null && ImageViewer_.Cameras != null)
            {
                foreach (Camera camera in ImageViewer_.Cameras)
                {
                    // The name filter is a case-insensitive substring test; an empty or null
                    // filter keeps every camera.
                    if (!string.IsNullOrEmpty(ConnectionInfo_.NameFilterString) && !camera.Name.ToLower().Contains(ConnectionInfo_.NameFilterString.ToLower()))
                    {
                        s_log.Debug(string.Format("Camera '{0}' was filtered out. Doesn't match the filter criteria: '{1}'",camera.Name, ConnectionInfo_.NameFilterString));
                        continue;
                    }
                    SensorInfo Sensor = new SensorInfo();
                    Sensor.Name = camera.Name;
                    Sensor.SourceStreamInfo = camera.Id;

                    // Text between the first '(' and the first ')' becomes IpAddress. Example:
                    // "Gate (east)" has '(' at 5 and ')' at 10, so Substring(6, 4) gives "east".
                    int iPos1 = camera.Name.IndexOf('(');
                    int iPos2 = camera.Name.IndexOf(')');

                    if (iPos1 != -1 && iPos2 != -1)
                    {
                        Sensor.IpAddress = camera.Name.Substring(iPos1 + 1, iPos2 - iPos1 - 1);
                    }

                    VMSSensorList.Add(Sensor);
                }
            }
            // The logged count is the viewer's total, including cameras the filter skipped.
            int CameraCount = (ImageViewer_ != null && ImageViewer_.Cameras != null) ? ImageViewer_.Cameras.Count : 0;
            s_log.Debug("GetCameras return " + CameraCount + " cameras from Milestone");
            if (CameraListReady != null)
            {
                CameraListReady(VMSSensorList);
            }
        }

        public override void GetCameraThumbnails()
        {
            // return empty thumbanail data set for cameras whose thumbnails are not needed

            if (ConnectionInfo_.FetchThumbnails == false ||
                ConnectionInfo_.MaxThumbnails < VMSSensorList.Count)
            {
                // When fetching is off or more sensors exist than MaxThumbnails allows, every
                // sensor gets a null image at once. Example: MaxThumbnails 50 and 60 sensors send
                // 60 null updates.
                foreach (SensorInfo sensor in VMSSensorList)
                    if (UpdateSensorImage != null)
                    {
                        UpdateSensorImage(sensor.SourceStreamInfo, null);
                    }
                return;
            }

            List<string> CameraList = new List<string>();
            foreach (SensorInfo sensor in VMSSensorList)
            {
                CameraList.Add(sensor.SourceStreamInfo);
            }

            // Snapshots are requested by source stream id, the camera id stored in OnGetCameras.
            GetCameraThumbnails(CameraList);
        }

        /// <summary>
        /// Starts the snapshot sequence. The first camera is selected and the timeout started, and
        /// frames or timer ticks then advance through the list via GotoNextCamera.
        /// </summary>
        public override void GetCameraThumbnails(List<string> cameraList)
        {
            CameraThumbList.Clear();

            // The field now refers to the caller's list, so that list is the one the sequence
            // walks.
            CameraThumbList = cameraList;
            PluginWorkingMode = PluginWorkingMode.CameraThumbnails;
            Timer_.Interval = TimeSpan.FromMilliseconds(1000);

            // An empty list returns without starting the timer or raising GetThumbnailsFinished.
            if (CameraThumbList.Count == 0)
            {
                return;
            }

            CurrentCamera = CameraThumbList[0];
            CurrentCameraIndex = 0;
            GotCameraImage = false;
            // The camera is selected directly on the viewer, without the marker trimming done by
            // SelectCamera.
            ImageViewer_.SelectCamera(CurrentCamera);
            Timer_.Start();
        }

        /// <summary>
        /// Advances after a snapshot or a timeout: selects the next camera and restarts the timer,
        /// or raises GetThumbnailsFinished after the last one. The index ends equal to the list
        /// count, which makes ImageViewer__ImageReceived ignore later frames.
        /// </summary>
        private void GotoNextCamera()
        {
            CurrentCameraIndex++;
            if (CurrentCameraIndex < CameraThumbList.Count)
            {
                CurrentCamera = CameraThumbList[CurrentCameraIndex];
                GotCameraImage = false;
                ImageViewer_.SelectCamera(CurrentCamera);
                Timer_.Start();
            }
            else
            {
                if (GetThumbnailsFinished != null)
                {
                    GetThumbnailsFinished(this, new EventArgs());
                }
            }
        }
        #endregion


    }
}
