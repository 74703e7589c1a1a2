using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;
using MiraTia.Utils;
using BaseVideoPlugin;
using System.IO;

namespace VMSAdapterPlugin
{
	/// <summary>
	/// A VMS Adapter object
	/// </summary>
	public class VMSGeneralPlugin : VideoPlugin
	{
		#region Constants

		/// <summary>
		/// Plug-in names stored with each connection; the code compares them with
		/// _connectedVMS.PluginName to pick per-VMS handling, and OnGetCameras searches camera ids
		/// and names for them. The two types that InitConnection registers with an empty name match
		/// none of these.
		/// </summary>
		const string ValnebexPluginName_ = "___valnebex___";
		const string DvtelPluginName_ = "__dvtel__";
		const string VerintPluginName_ = "__verint__";
		const string CiscoPluginName_ = "__cisco__";
		const string PelcoPluginName_ = "__pelco__";
		const string GeutebruckPluginName_ = "__geutebruck__";
		const string ISSPluginName_ = "__iss__";
		const string HanwhaPluginName_ = "__Hanwha__";
		const string MilestonePluginName_ = "__milestone__";
		const string UltraIPPluginName_ = "__ultraip__";
		const string FilePluginName_ = "file";
		/// <summary>
		/// Sentinel VMS id; UpdateConnectionInfo registers a connection with this id under both
		/// this key and 0, and rewrites the passed info.ID to 0.
		/// </summary>
		public const int PC_ENCODER_VMS_ID = Int32.MinValue;
		/// <summary>
		/// Period of the frame timer and the sleep between thumbnail loop steps; at one dequeued
		/// frame per tick the timer delivers at most 50 frames per second.
		/// </summary>
		private const int TIMER_INTERVAL = 20; //20 msec of GAP, we want about 60 frames per second for file plugin

		#endregion Constants

		/// <summary>
		/// Most of these events are raised from timer callbacks or from worker threads created in
		/// this class; some, such as errors found while ExportVideo connects, come on the caller's
		/// thread.
		/// </summary>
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

		#region Private Fields

		/// <summary>
		/// Tag of the newest adapter request, static so it is shared by all instances. Each new
		/// request takes VMSAdapterWrapper.Instance.NextRequestId, and OnNewFrameReceived drops
		/// callbacks carrying any other id, which is how frames of a stopped or replaced request
		/// are ignored.
		/// </summary>
		private static uint CurrentRequestId = 100;
		/// <summary>
		/// VMS whose thumbnail queue is being served; -1 means none is chosen, and
		/// GetThumbnailsStep then asks ChangeVMS to pick one. GetThumbnailsFinish sets it back to
		/// -1.
		/// </summary>
		private static int _requestedVmsId = -1;
		/// <summary>
		/// The _vmsList queue last taken by GetNextRequest; it is the same object as the dictionary
		/// entry, so dequeuing here shrinks that entry.
		/// </summary>
		private static Queue<ThumbnailQueryInfo> CurentRequest_;
		/// <summary>
		/// Delegate passed as the frame callback to every GetRecordedFramesWrapper call; keeping it
		/// in a field keeps one delegate object reachable for the life of the instance.
		/// </summary>
		private OnNewFrameCallbackDelegate OnNewFrame;
		/// <summary>
		/// Time of the newest frame accepted in playback or export; Timer__Tick drops any frame
		/// stamped earlier, and ResumePlayback restarts from it.
		/// </summary>
		private DateTime CurrentPlayBackTime;
		/// <summary>
		/// Set when GetVideo issues a request; Timer__Tick gives up on playback if no frame arrives
		/// within one minute of it.
		/// </summary>
		private DateTime StartVideoRequestTime;
		/// <summary>
		/// Set by UpdateSearchQueryStatus; the thumbnail loop ends a run only after the search has
		/// reported it is finished, so queues drained between result batches do not end it.
		/// </summary>
		private static bool _serchQueryFinished;
		/// <summary>
		/// Buffer of JPEGBufferSize bytes that the adapter writes each frame into;
		/// OnNewFrameReceived copies the first bufferSize bytes out before the next frame can
		/// overwrite them.
		/// </summary>
		private byte[] JPEGBuffer;
		/// <summary>
		/// Frames waiting for Timer__Tick, guarded by _lockObject. It is static, yet each
		/// constructor assigns a new queue, so all instances use the one created last.
		/// </summary>
		private static Queue<VMSFrameData> VideoFrames;
		/// <summary>
		/// Drives Timer__Tick; created stopped and started by StartTimer when a frame request is
		/// made.
		/// </summary>
		private System.Threading.Timer Timer_;
		/// <summary>
		/// Ends the RunGetThumbnails loop; set by ShutdownPlugin or when FetchThumnail sees the
		/// adapter shutting down.
		/// </summary>
		private bool Shutdown_;
		/// <summary>
		/// Becomes true when a frame lands in an empty queue; the playback timeout and export
		/// completion both wait on it, and GetVideo, RunPlayback and ExportVideo reset it.
		/// </summary>
		private bool IsFirstFrameReceived_;
		/// <summary>
		/// Snapshot of the camera being polled in OnGetCameraThumbnails; reset to null before each
		/// request and filled by the callback.
		/// </summary>
		private byte[] CurrentImage;
		private bool IsGettingThumbnails;
		/// <summary>
		/// Requested thumbnail time as seconds since the Unix epoch, stored as each thumbnail
		/// frame's event time so the frame can be matched to its event.
		/// </summary>
		private double CurrentEventTime;
		/// <summary>
		/// Thread of the last camera-list or camera-snapshot job.
		/// </summary>
		private Thread ThumbnailsThread_;
		/// <summary>
		/// Set once a thumbnail or video request has started; ShutdownPlugin kills the process for
		/// the VmsUtils.VAPDVTel plug-in only when it is set.
		/// </summary>
		private bool KillProcess;
		/// <summary>
		/// Ends the snapshot loop in OnGetCameraThumbnails; set when a new snapshot job starts
		/// while one is in progress, cleared when the loop exits.
		/// </summary>
		private bool StopRetrievingCameras_;
		private readonly bool _isMiraTia;
		/// <summary>
		/// True from GetVideo issuing a request until the first callback of any request; while
		/// true, the stall check in Timer__Tick is skipped.
		/// </summary>
		private bool _alreadyRequestedPlayback;
		/// <summary>
		/// Mode and play flag saved by ExportVideo, so FinishExport can restore the previous mode
		/// and decide whether to resume playback.
		/// </summary>
		private PluginWorkingMode _lastPluginWorkingMode;
		private bool _playMode;
		/// <summary>
		/// Set when the native call of a running export that has had a frame returns, so
		/// Timer__Tick ends the export once the queue is empty even if ExportTime_ never reached
		/// the stop time.
		/// </summary>
		private bool _exportFramesReturned;
		/// <summary>
		/// Pending thumbnail requests per VMS id, static so one thumbnail thread serves all
		/// instances; additions and copies of the keys happen under lockThumbnails.
		/// </summary>
		private static AtomicValue<Dictionary<int, Queue<ThumbnailQueryInfo>>> _vmsList;
		/// <summary>
		/// Connection details per VMS id, static and filled once per id by UpdateConnectionInfo;
		/// the camera list cached in each entry is cleared by GetThumbnailsFinish.
		/// </summary>
		private static AtomicValue<Dictionary<int, Conection_Info>> _vmsConnectionList;
		/// <summary>
		/// Whether the shared thumbnail thread is running; set in RunGetThumbnailsThread and
		/// cleared when RunGetThumbnails exits.
		/// </summary>
		private static bool _threadStarted;
		/// <summary>
		/// Set after the first thumbnail request of a run; GetThumbnailsStep needs it before
		/// declaring the run finished.
		/// </summary>
		private bool _isStartedGetThumbnails;
		/// <summary>
		/// Request whose frame is expected; the callback reads its event, camera and trail times.
		/// </summary>
		private SingleThumbnailRequest _currentThumbnailRequest;
		/// <summary>
		/// Size that export frames are re-encoded to in OnNewFrameReceived.
		/// </summary>
		protected int ExportImageWidth_ = 640;
		protected int ExportImageHeight_ = 480;
		/// <summary>
		/// 30,000,000 bytes, the capacity reported to the adapter along with JPEGBuffer.
		/// </summary>
		private uint JPEGBufferSize = 30000000;
		/// <summary>
		/// Serializes ExportCurrentImage, so ExportTime_ and SendImage for one frame are not
		/// interleaved with another.
		/// </summary>
		private object ExportObject_ = new object();
		/// <summary>
		/// Length of the file clip, read in GetVideo and copied to file-plugin frame events; zero
		/// when the file is missing or its properties cannot be read.
		/// </summary>
		private TimeSpan ClipDuration = TimeSpan.Zero;
		/// <summary>
		/// Lets a file-plugin thumbnail failure raise VMSConnectionError once; GetThumbnails sets
		/// it back to true.
		/// </summary>
		private bool ShowConnectionError_ = true;
		/// <summary>
		/// Guards VideoFrames, and is also the monitor that OnGetCameraThumbnails waits on and
		/// OnNewFrameReceived pulses when a snapshot arrives.
		/// </summary>
		private readonly object _lockObject = new object();
		/// <summary>
		/// When the last playback frame was raised; DateTime.MinValue turns the stall check in
		/// Timer__Tick off until the next frame is shown.
		/// </summary>
		private DateTime _lastPlaybackFrameRecievedTime = DateTime.MinValue;
		/// <summary>
		/// Held by TryToConnectToVMS so two threads do not connect at once.
		/// </summary>
		private object lockConnection = new object();
		/// <summary>
		/// Static lock for _vmsList, shared by SendRequest, ChangeVMS and GetThumbnailsFinish.
		/// </summary>
		private static object lockThumbnails = new object();
		#endregion Private Fields

		#region Construction
		public VMSGeneralPlugin(VMSConnectionInfo info)
			: base(info)
		{

			JPEGBuffer = new byte[JPEGBufferSize];
			// Registers the connection and sets _connectedVMS, so later calls on this instance
			// start with this VMS selected.
			InitConnection(info);
			_isMiraTia = info.IsMiraTia;
			OnNewFrame = OnNewFrameReceived;
			VideoFrames = new Queue<VMSFrameData>();
			// Only the first instance creates the shared thumbnail table; the connection table
			// already exists here because UpdateConnectionInfo creates it when missing.
			if (_vmsList == null)
			{
				_vmsList = new AtomicValue<Dictionary<int, Queue<ThumbnailQueryInfo>>>(new Dictionary<int, Queue<ThumbnailQueryInfo>>());
			}
			if (_vmsConnectionList == null)
			{
				_vmsConnectionList = new AtomicValue<Dictionary<int, Conection_Info>>(new Dictionary<int, Conection_Info>());
			}
			IsVideoPausedBefore_ = false;
			// An infinite due time means no tick happens until StartTimer sets the due time to 0.
			Timer_ = new System.Threading.Timer(new TimerCallback(Timer__Tick), null, System.Threading.Timeout.Infinite, TIMER_INTERVAL);

		}

		/// <summary>
		/// Disables the timer by setting its due time to infinite; frames already queued stay
		/// queued. Errors, such as the timer having been disposed by ShutdownPlugin, are swallowed.
		/// </summary>
		private void StopTimer()
		{
			try
			{
				Timer_.Change(System.Threading.Timeout.Infinite, TIMER_INTERVAL);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Fires the first tick at once and then every TIMER_INTERVAL ms on thread-pool threads;
		/// ticks can overlap if one runs longer than the period, and the dequeue itself is done
		/// under _lockObject.
		/// </summary>
		private void StartTimer()
		{
			try
			{
				Timer_.Change(0, TIMER_INTERVAL);
			}
			catch
			{
			}
		}

		#endregion Construction

		#region Connection

		/// <summary>
		/// Builds the parameter XML that the adapter plug-in for info.VideoPlugin_Type takes and
		/// registers it with that plug-in's GUID and name. Only user names and passwords are
		/// XML-escaped; addresses, domains and the other values go in as given. A type with no case
		/// registers nothing, so _connectedVMS stays whatever was selected before.
		/// </summary>
		private void InitConnection(VMSConnectionInfo info)
		{
			string connectionXML = string.Empty;
			Guid vmsPluginGuid;

			switch (info.VideoPlugin_Type)
			{
				/************** VALNEBEX ************/
				case VideoPluginType.Valnebex:
					s_log.Debug("Initializing Valnebex parameters");
					connectionXML =
						string.Format("<Parameters>" +
									"<Parameter Name=\"NucleusIP\" Value=\"{0}\"/>" +
									"<Parameter Name=\"User\" Value=\"{1}\"/>" +
									"<Parameter Name=\"Password\" Value=\"{2}\"/>" +
									"<Parameter Name=\"ValnebexNetAPIPath\" Value=\"{3}\"/>" +
									"<Parameter Name=\"ValnebexClientMode\" Value=\"{4}\"/>" +
									"</Parameters>",
									info.Address,
									SecurityElement.Escape(info.UserName),
									SecurityElement.Escape(info.Password),
									info.ValnebexNetAPIPath,
									((int)info.ValnebexClientMode).ToString());
					UpdateConnectionInfo(info, connectionXML, VmsUtils.VAPValnebex, ValnebexPluginName_);
					break;
				/************** DVTEL ************/
				case VideoPluginType.DVTel:
					s_log.Debug("Initializing DVTel parameters");
					connectionXML =
						string.Format("<Parameters>" +
									"<Parameter Name=\"Image Server Address\" Value=\"{0}\"/>" +
									"<Parameter Name=\"User\" Value=\"{1}\"/>" +
									"<Parameter Name=\"Password\" Value=\"{2}\"/>" +
									"</Parameters>",
									info.Address,
									SecurityElement.Escape(info.UserName),
									SecurityElement.Escape(info.Password));
					UpdateConnectionInfo(info, connectionXML, VmsUtils.VAPDVTel, DvtelPluginName_);
					break;
				/************** VERINT ************/
				case VideoPluginType.Verint:
					s_log.Debug("Initializing Verint parameters");
					connectionXML =
						string.Format("<Parameters>" +
									"<Parameter Name=\"Nextiva Server Address\" Value=\"{0}\"/>" +
									"<Parameter Name=\"Nextiva Server Port\" Value=\"{1}\"/>" +
									"<Parameter Name=\"User\" Value=\"{2}\"/>" +
									"<Parameter Name=\"Password\" Value=\"{3}\"/>" +
									"</Parameters>",
									info.Address,
									info.Port.ToString(),
									SecurityElement.Escape(info.UserName),
									SecurityElement.Escape(info.Password));
					UpdateConnectionInfo(info, connectionXML, VmsUtils.VAPVerint, VerintPluginName_);
					break;
				/************** CISCO ************/
				case VideoPluginType.Cisco:
					s_log.Debug("Initializing Cisco VSOM parameters");
					connectionXML =
						string.Format("<Parameters>" +
									"<Parameter Name=\"VSOM Address\" Value=\"{0}\"/>" +
									"<Parameter Name=\"Domain\" Value=\"{1}\"/>" +
									"<Parameter Name=\"User\" Value=\"{2}\"/>" +
									"<Parameter Name=\"Password\" Value=\"{3}\"/>" +
									"</Parameters>",
									info.Address,
									info.Domain,
									SecurityElement.Escape(info.UserName),
									SecurityElement.Escape(info.Password));
					UpdateConnectionInfo(info, connectionXML, VmsUtils.VAPCisco, CiscoPluginName_);
					break;
				/************** ONSSI ************/
				case VideoPluginType.OnSSI:
					connectionXML =
						string.Format("<Parameters>" +
									"<Parameter Name=\"Image Server Address\" Value=\"{0}\"/>" +
									"<Parameter Name=\"Image Server Port\" Value=\"{1}\"/>" +
									"<Parameter Name=\"User\" Value=\"{2}\"/>" +
									"<Parameter Name=\"Password\" Value=\"{3}\"/>" +
									"</Parameters>",
									info.Address,
									info.Port.ToString(),
									SecurityElement.Escape(info.UserName),
									SecurityElement.Escape(info.Password));
					vmsPluginGuid = VmsUtils.VAPONSSI;
					UpdateConnectionInfo(info, connectionXML, vmsPluginGuid, string.Empty);
					break;
				/************** Flir ************/
				case VideoPluginType.FlirLatitude:
					s_log.Debug("Initializing Flir Latitude parameters");
					connectionXML =
						string.Format("<Parameters>" +
									"<Parameter Name=\"Image Server Address\" Value=\"{0}\"/>" +
									"<Parameter Name=\"Image Server Port\" Value=\"{1}\"/>" +
									"<Parameter Name=\"User\" Value=\"{2}\"/>" +
									"<Parameter Name=\"Password\" Value=\"{3}\"/>" +
									"<Parameter Name =\"Failover Server Address\" Value=\"{4}\"/>" +
									"</Parameters>",
									info.Address, info.Port.ToString(), SecurityElement.Escape(info.UserName), SecurityElement.Escape(info.Password),
									info.FailoverServerAddress);
					UpdateConnectionInfo(info, connectionXML, VmsUtils.VAPFlirLatitude, string.Empty);
					break;
				/************** PELCO ************/
				case VideoPluginType.Pelco:
					connectionXML =
						string.Format("<Parameters>" +
									"<Parameter Name=\"Image Server Address\" Value=\"{0}\"/>" +
									"<Parameter Name=\"User\" Value=\"{1}\"/>" +
									"<Parameter Name=\"Password\" Value=\"{2}\"/>" +
									"</Parameters>",
									info.Address,
									SecurityElement.Escape(info.UserName),
									SecurityElement.Escape(info.Password));
					UpdateConnectionInfo(info, connectionXML, VmsUtils.VAPPelco, PelcoPluginName_);
					break;
				/************** GEUTEBRUCK ************/
				case VideoPluginType.Geutebruck:
					connectionXML =
						string.Format("<Parameters>" +
									"<Parameter Name=\"Image Server Address\" Value=\"{0}\"/>" +
									"<Parameter Name=\"User\" Value=\"{1}\"/>" +
									"<Parameter Name=\"Password\" Value=\"{2}\"/>" +
									"</Parameters>",
									info.Address,
									SecurityElement.Escape(info.UserName),
									SecurityElement.Escape(info.Password));
					UpdateConnectionInfo(info, connectionXML, VmsUtils.VAPGeutebruck, GeutebruckPluginName_);
					break;
				/********** ULTRA IP ***********/
				case VideoPluginType.UltraIP:
					connectionXML =
						string.Format("<Parameters>" +
									"<Parameter Name=\"Image Server Address\" Value=\"{0}\"/>" +
									"<Parameter Name=\"Image Server Port\" Value=\"{1}\"/>" +
									"<Parameter Name=\"User\" Value=\"{2}\"/>" +
									"<Parameter Name=\"Password\" Value=\"{3}\"/>" +
									"</Parameters>",
									info.Address,
									info.Port.ToString(),
									SecurityElement.Escape(info.UserName),
									SecurityElement.Escape(info.Password));
					UpdateConnectionInfo(info, connectionXML, VmsUtils.VAPUltraIP, UltraIPPluginName_);
					break;
				/********** ISS ***********/
				case VideoPluginType.ISS:
					connectionXML =
						string.Format("<Parameters>" +
									"<Parameter Name=\"Image Server Name\" Value=\"{0}\"/>" +
									"<Parameter Name=\"User\" Value=\"{1}\"/>" +
									"<Parameter Name=\"Password\" Value=\"{2}\"/>" +
									"</Parameters>",
									info.Address,
									SecurityElement.Escape(info.UserName),
									SecurityElement.Escape(info.Password));
					UpdateConnectionInfo(info, connectionXML, VmsUtils.VAPISS, ISSPluginName_);
					break;
				/********** Hanwha ***********/
				case VideoPluginType.Hanwha:
					// Port and the HTTPS flag are formatted with their default ToString, so the
					// flag appears as True or False.
					connectionXML = string.Format("<Parameters>" +
												"<Parameter Name=\"System Manager Address\" Value=\"{0}\"/>" +
												"<Parameter Name=\"Port\" Value=\"{1}\"/>" +
												"<Parameter Name=\"User\" Value=\"{2}\"/>" +
												"<Parameter Name=\"Password\" Value=\"{3}\"/>" +
												"<Parameter Name=\"HTTPS\" Value=\"{4}\"/>" +
												"</Parameters>",
												info.Address,
												info.Port,
												SecurityElement.Escape(info.UserName),
												SecurityElement.Escape(info.Password),
												info.Https);
					UpdateConnectionInfo(info, connectionXML, VmsUtils.VAPHanwha, HanwhaPluginName_);
					break;
				/************** MILESTONE ************/
				case VideoPluginType.MilestoneMIPSdk:
				// Both enum values in this case share one parameter set; the authentication
				// parameter text is chosen from IsWinAuthentication.
				case VideoPluginType.Milestone:
					s_log.Debug("Initializing Milestone parameters");
					connectionXML =
						string.Format("<Parameters>" +
									"<Parameter Name=\"Image Server Address\" Value=\"{0}\"/>" +
									"<Parameter Name=\"Image Server Port\" Value=\"{1}\"/>" +
									"<Parameter Name=\"User\" Value=\"{2}\"/>" +
									"<Parameter Name=\"Password\" Value=\"{3}\"/>" +
									"<Parameter Name=\"Domain\" Value=\"{4}\"/>" +
									"<Parameter Name=\"XProtect Edition\" Value=\"{5}\"/>" +
									"<Parameter Name=\"Authentication\" Value=\"{6}\"/>" +
									"</Parameters>",
									info.Address,
									info.Port,
									SecurityElement.Escape(info.UserName),
									SecurityElement.Escape(info.Password),
									info.Domain,
									info.MilestoneType,
									info.IsWinAuthentication ? "Windows Authentication" : "Basic Authentication");
					UpdateConnectionInfo(info, connectionXML, VmsUtils.VAPMilestone, MilestonePluginName_);
					break;
				/************* FILE PLUGIN ************/
				case VideoPluginType.FileVideoPlugin:
					s_log.Debug("Initializing File Plugin parameters");
					// The file plug-in has no parameters; the empty XML also means ConnectToVMS
					// logs no XML for it.
					connectionXML = string.Empty;
					UpdateConnectionInfo(info, connectionXML, VmsUtils.VAPFilePlugin, FilePluginName_);
					break;
				default:
					/************** None ************/
					// No connection parameters
					break;
			}
			// The log copy masks the password: the pattern keeps Name="Password" Value=" and swaps
			// the value for ***, so Value="abc" becomes Value="***". SecurityElement.Escape has
			// turned any quote in the password into an entity, so the value ends at the first
			// quote.
			s_log.Info("Connection Xml: " + Regex.Replace(connectionXML, "(Name=\"Password\" Value=\")[^\"]*\"", "$1***\""));
		}

		#endregion Connection

		#region Playback

		/// <summary>
		/// Consumer side of the frame pipeline, run on each timer tick. In order it checks for a
		/// stalled playback near its end, for a finished export and for a playback that never
		/// started, then dequeues at most one frame and routes it by PluginWorkingMode: thumbnails
		/// go to EventImageReady, export frames to SendImage and playback frames to
		/// VideoFrameReady.
		/// </summary>
		void Timer__Tick(object obj)
		{
			// While stopped or paused the tick does nothing, so queued frames wait until
			// StopThumbs_ is cleared.
			if (StopThumbs_){
				return;
			}

			try
			{
				// Stall check: during playback, after a frame has been shown and once the newest
				// request has called back, more than two seconds without a frame near the stop
				// time is taken as the end and playback starts over. Example: stop 10:00:10,
				// CurrentPlayBackTime 10:00:08.5 and 2.1 s of silence give 1,500 ms before stop,
				// under 2,000, so playback restarts from PlaybackStartTime_. Further from the end,
				// silence is left alone.
				if (PluginWorkingMode == PluginWorkingMode.VideoPlayback && _lastPlaybackFrameRecievedTime != DateTime.MinValue && !_alreadyRequestedPlayback)
				{
					double diannaMs = (DateTime.Now- _lastPlaybackFrameRecievedTime).TotalMilliseconds;
					if (diannaMs > 2000)
					{
						double timeb4StopTime = TimeSpan.FromTicks(PlaybackStopTime_.Ticks - CurrentPlayBackTime.Ticks).TotalMilliseconds;
						if (timeb4StopTime < 2000)
						{
							// CurrentPlayBackTime is reset first so frames of the restarted range
							// are not dropped as older than it.
							CurrentPlayBackTime = PlaybackStartTime_;
							StopPlayback(true);
							return;
						}
					}
				}
								
				// Export ends only after at least one frame arrived and the exported time has
				// reached the stop time, or the request has returned and its queued frames are sent.
				if (PluginWorkingMode == PluginWorkingMode.VideoExport && IsFirstFrameReceived_ && IsExportStarted && (ExportTime_ >= PlaybackStopTime_ || (_exportFramesReturned && VideoFrames.Count == 0)))
				{
					// Export is finished.
					StopTimer();
					// Notify Policy Runner
					if (EndExport != null)
					{
						// true reports a normal end; the copy-failure paths in OnNewFrameReceived
						// raise it with false.
						EndExport(this, new EndExportArgs(true));
					}
					return;
				}

				// A playback request that yields no frame within one minute ends with an empty
				// image. Its status is NoRecording if the VMS is still connected, else
				// NoConnection. The code passed to GetErrorMessage only feeds the log.
				if (PluginWorkingMode == PluginWorkingMode.VideoPlayback && !IsFirstFrameReceived_ && (DateTime.Now - StartVideoRequestTime) >= TimeSpan.FromMinutes(1))
				{
					s_log.Debug("No Frame received during last minute.");
					StopTimer();
					int result = -1342177278;
					string errorMessage = GetErrorMessage(result);
					s_log.Error("Error message = " + errorMessage);
					if (VideoFrameReady != null)
					{
						// The event carries no image and a zero size; only VideoStatus tells the
						// receiver why nothing is shown.
						var verr = new EventImageDataEventArgs(PlaybackStartTime_, 0, string.Empty, null, new Size(0, 0));
						verr.VideoStatus = IsConnected ? VideoStatus.NoRecording : VideoStatus.NoConnection;
						VideoFrameReady(this, verr);
					}
					return;
				}

				// Exactly one frame is taken per tick, under the same lock the callback enqueues
				// with.
				VMSFrameData frameData;
				lock (_lockObject)
				{
					if (VideoFrames.Count <= 0)
					{
						return;
					}

					frameData = VideoFrames.Dequeue();
				}
				// For thumbnails TimeStamp is the requested event time and ImageTimeStamp the
				// frame's own time; for playback and export both are the frame's timestamp. Both
				// are epoch seconds turned into local time.
				DateTime ts = GetTimeTs(frameData.TimeStamp);
				DateTime frameTime = GetTimeTs(frameData.ImageTimeStamp);
				// A frame whose bytes cannot be decoded is logged and dropped; it has already left
				// the queue.
				ImageSource imageSource = DrawingUtils.ByteArrayToBitmapImage(frameData.Frame);
				if (imageSource == null)
				{
					s_log.Error("Received image is NULL");
					return;
				}

				// Thumbnail frames outside the event's trail window are only logged, then
				// delivered like any other.
				if (PluginWorkingMode == PluginWorkingMode.Thumbnails)
				{
					if (frameTime > frameData.TrailEndTime || frameTime < frameData.TrailStartTime)
					{
						s_log.Debug("------------------------");
						s_log.Debug("Recieved frame is not in trail - ignored");
						s_log.Debug(string.Format("Frame Time: {0} {1} ms", frameTime.ToString(), frameTime.Millisecond));
						s_log.Debug(string.Format("Event Time: {0} {1} ms", ts.ToString(), ts.Millisecond));
						s_log.Debug(string.Format("Trail Start: {0} {1} ms", frameData.TrailStartTime.ToString(), frameData.TrailStartTime.Millisecond));
						s_log.Debug(string.Format("Trail End: {0} {1} ms", frameData.TrailEndTime.ToString(), frameData.TrailEndTime.Millisecond));
						s_log.Debug("------------------------");
					}

					if (EventImageReady != null)
					{
						// The event carries both the requested event time and the frame's own
						// time, so the receiver can match the image to its event.
						var imgEventArgs = new EventImageDataEventArgs(ts, frameTime, 0, frameData.VmsCameraId, imageSource, new Size(imageSource.Width, imageSource.Height));
						if (_connectedVMS.VMSConnectionInfo.VideoPlugin_Type == VideoPluginType.FileVideoPlugin)
						{
							// File-plugin thumbnails also carry the sensor, a file flag and the
							// clip length.
							imgEventArgs.SensorId = frameData.SensorId;
							imgEventArgs.IsFilePlugin = true;
							imgEventArgs.ClipDuration = ClipDuration;
						}
						EventImageReady(this, imgEventArgs);
					}
				}
				else //PluginWorkingMode == PluginWorkingMode.VideoPlayback || PluginWorkingMode = PluginWorkingMode.VideoExport
				{
					//Moved after (frameTime > frameData.TrailEndTime || frameTime < frameData.TrailStartTime) since it is checked in 'Single Event'(Thumbnail) mode and not in playback mode.
					//Discard frame if its frame time is earlier (may be canceled request)
					if (ts >= CurrentPlayBackTime)
					{
						// Frames with an equal time pass, so repeated stamps are all shown.
						CurrentPlayBackTime = ts;
					}
					else
					{
						return;
					}

					if (PluginWorkingMode == PluginWorkingMode.VideoExport)
					{
						// Export frames go to SendImage and are not shown.
						ExportCurrentImage(frameData.Frame, CurrentPlayBackTime);
					}
					else //Playback
					{
						// End of range: when the queue is empty and this frame is within 200 ms of
						// the stop time, it is not shown and, unless playback came from a pause,
						// StopPlayback(true) restarts from the start. Example: stop 10:00:05.000
						// and frame 10:00:04.850 give 150 ms, so the range loops. A paused
						// preview, the three-second window from RunPlayback, just stops.
						if (VideoFrames.Count <= 0)
						{
							//last frame
							double diff = Math.Abs((ts - PlaybackStopTime_).TotalMilliseconds);
							if (diff < 200)
							{
								if (!IsVideoPausedBefore_)
								{ 
									//new playback
									StopPlayback(true);
								}
								
								return;
							}

						}
						if (VideoFrameReady != null)
						{
							var imgEventArgs = new EventImageDataEventArgs(ts, 0, PlaybackCameraId_, imageSource, new Size(imageSource.Width, imageSource.Height));
							if (_connectedVMS.VMSConnectionInfo.VideoPlugin_Type == VideoPluginType.FileVideoPlugin)
							{
								imgEventArgs.ClipDuration = ClipDuration;
					}
							VideoFrameReady(this, imgEventArgs);
							// Feeds the stall check at the top of the tick.
							_lastPlaybackFrameRecievedTime = DateTime.Now;
						}
					}	
					// Reached for every export frame and every playback frame that was not dropped
					// or taken as the end.
					LastSentFrameTime_ = DateTime.Now;
				}
			}
			catch (Exception exc)
			{
				s_log.Error("Exception while dealing with received frame: " + exc.ToString());
			}
		}

		/// <summary>
		/// Records the export position before sending, even when frame is null, so the ExportTime_
		/// &gt;= PlaybackStopTime_ test in Timer__Tick still moves. Errors thrown by SendImage
		/// handlers are logged and the export goes on.
		/// </summary>
		private void ExportCurrentImage(byte[] frame, DateTime currTime)
		{
			try
			{
				lock (ExportObject_)
				{
					ExportTime_ = currTime;
					if (SendImage != null && frame != null)
					{
						var sendImageArgs = new SendImageArgs(frame, currTime);
						SendImage(this, sendImageArgs);
					}
				}
			}
			catch (Exception exc)
			{
				s_log.Error("Error exporting image: " + exc.Message);
			}
		}

		/// <summary>
		/// Switches to export and requests frames for start..finish on a worker thread; the frames
		/// then pass through OnNewFrameReceived, which re-encodes them to ExportImageWidth_ by
		/// ExportImageHeight_, and Timer__Tick to SendImage until the stop time is reached or the
		/// request returns.
		/// </summary>
		public override void ExportVideo(int vmsId, string CameraID, DateTime start, DateTime finish, DateTime offset, bool playMode)
		{
			_lastPluginWorkingMode = PluginWorkingMode;
			_playMode = playMode;
			PluginWorkingMode = PluginWorkingMode.VideoExport;
			string cameraID = CameraID;
			// Special handling of Dvtel vms cameras that are case insensitive and contains the vms name 
			if (DvtelPluginName_ == _connectedVMS.PluginName)
			{
				// This name check reads the connection selected before vmsId is applied below.
				// Example: "site/cam7" becomes "cam7"; an id without a slash is kept.
				int lastSlshInd = cameraID.LastIndexOf('/');
				if (lastSlshInd > -1)
				{
					cameraID = cameraID.Substring(lastSlshInd + 1);
				}
			}
			UpdateCurrentConnectionInfo(vmsId);
			// A non-file VMS needs its camera list loaded (GetVmsCameras also connects and raises
			// its own error events); the file plug-in needs only a connection. Either failure
			// returns without requesting anything.
			if (FilePluginName_ != _connectedVMS.PluginName)
			{
				if (GetVmsCameras() != 0)
				{
					return;
				}
			}
			else if (!TryToConnectToVMS())
			{
				return;
			}
			// Saved so FinishExport can return playback to where it was.
			TimeBeforeExport_ = CurrentPlayBackTime;
			PlaybackStartTime_ = start;
			CurrentPlayBackTime = start;
			PlaybackStopTime_ = finish;
			PlaybackCameraId_ = cameraID;
			ExportTime_ = start;
			IsFirstFrameReceived_ = false;
			// MovieOffset is the time base that GetCameraId appends to file-plugin ids.
			MovieOffset = offset;
			// The worker holds _lockObject while stopping the current request and issuing the new
			// one; GetVideo runs the native call on yet another thread, so the lock does not cover
			// frame delivery.
			Thread thread = new Thread(() =>
			{
				lock (_lockObject)
				{
					StopReceivingFrames(true);
					IsExportStarted = true;
					GetVideo(start, finish);
				}
			});
			thread.Start();
		}

		/// <summary>
		/// Ends an export and restores the mode and position saved by ExportVideo. Playback
		/// restarts only for a non-file VMS whose previous mode was playback and whose export was
		/// started with playMode true; RunPlayback then gets the range ExportVideo stored, that is
		/// the export's start and finish, with TimeBeforeExport_ as the position.
		/// </summary>
		public override void FinishExport()
		{
			IsExportStarted = false;
			StopReceivingFrames(true);
			// Switch to the previous mode.
			CurrentPlayBackTime = TimeBeforeExport_;
			PluginWorkingMode = _lastPluginWorkingMode;
			if ((_connectedVMS != null) && (FilePluginName_ != _connectedVMS.PluginName) && (_lastPluginWorkingMode == PluginWorkingMode.VideoPlayback) && _playMode)
			{
				VideoPlugin.StopThumbs_ = false; // should be here. otherwise on first timer cycle frames are dereferenced and EventImageReady generates not required VB ...
				RunPlayback(PlaybackStartTime_, PlaybackStopTime_, TimeBeforeExport_);
			}
		}

		/// <summary>
		/// Restarts playback over start..end from current. When not paused it clamps current into
		/// the range: start 10:00, end 10:05 and current 10:07 play from 10:00. When paused it
		/// fetches only the three seconds after current so a frame can be shown at the paused spot;
		/// GetVideo clears StopThumbs_ so they are delivered, and IsVideoPausedBefore_ keeps the
		/// end check in Timer__Tick from looping.
		/// </summary>
		public override void RunPlayback(DateTime start, DateTime end, DateTime current)
		{
			// A fresh request starts with the stall check off.
			_lastPlaybackFrameRecievedTime = DateTime.MinValue;
			CurrentPlayBackTime = current;
			PreviewFrameTime_ = current;
			PlaybackStopTime_ = end;
			PlaybackStartTime_ = start;
			LastSentFrameTime_ = DateTime.Now;
			IsFirstFrameReceived_ = false;

			if (!StopThumbs_)
			{
				IsVideoPausedBefore_ = false;
				//CurrentPlayBackTime - Video may be paused before - start from paused time
				if (CurrentPlayBackTime > PlaybackStopTime_ || CurrentPlayBackTime < PlaybackStartTime_)
				{
					// playback took place after clip was exported
					// thus, pick up from the beginning of clip
					CurrentPlayBackTime = start;
				}
				// need to start playback from paused time.
				GetVideo(CurrentPlayBackTime, PlaybackStopTime_);
			}
			else
			{
				IsVideoPausedBefore_ = true;
				GetVideo(CurrentPlayBackTime, CurrentPlayBackTime.AddSeconds(3));
			}
		}

		#endregion Playback

		#region Thumbnails

		/// <summary>
		/// Entry point for event thumbnails: does nothing during shutdown, re-arms the one-shot
		/// connection error and queues the list through GetThumbnailsNow. A null or empty list
		/// changes nothing.
		/// </summary>
		public override void GetThumbnails(List<ThumbnailQueryInfo> times)
		{
			if (VMSAdapterWrapper.Instance.ShuttingDown)
			{
				return;
			}
			ShowConnectionError_ = true;

			if (IsGettingThumbnails && VideoPlugin.PluginWorkingMode == PluginWorkingMode.VideoPlayback)
			{
				s_log.Info("stop GettingThumbnails");
				PluginWorkingMode = PluginWorkingMode.Thumbnails;
				StopThumbs_ = true;
				return;
			}

			if (times != null && times.Count > 0)
			{
				PluginWorkingMode = PluginWorkingMode.Thumbnails;
				GetThumbnailsNow(times);
			}
		}
		/// <summary>
		/// Clears the playback stall marker and pause flag, sets thumbnail mode and hands the list
		/// to SendRequest; exceptions are logged and the list is dropped.
		/// </summary>
		private void GetThumbnailsNow(List<ThumbnailQueryInfo> times)
		{
			try
			{
				if (times == null || times.Count == 0)
				{
					return;
				}
				_lastPlaybackFrameRecievedTime = DateTime.MinValue;
				IsVideoPausedBefore_ = false;
				PluginWorkingMode = PluginWorkingMode.Thumbnails;
				SendRequest(times);
			}
			catch (Exception exc)
			{
				s_log.Error("Exception while retrieving thumbnails: ");
				s_log.Error(exc.ToString());
			}
		}
		/// <summary>
		/// Body of the shared thumbnail thread: steps every TIMER_INTERVAL ms plus the step's own
		/// time until this instance or the adapter shuts down, then clears all pending work and
		/// frees _threadStarted so the next SendRequest starts a new thread.
		/// </summary>
		private void RunGetThumbnails()
		{
			s_log.Info("Retrieving thumbnails started: " +
				Thread.CurrentThread.ManagedThreadId);
			while (!Shutdown_ && !VMSAdapterWrapper.Instance.ShuttingDown)
			{
				GetThumbnailsStep();
				Thread.Sleep(TIMER_INTERVAL);
			}
			GetThumbnailsFinish();
			_threadStarted = false;
			s_log.Debug("Retrieving thumbnails finished: " +
				Thread.CurrentThread.ManagedThreadId);
		}

		/// <summary>
		/// Resets the shared thumbnail state: the pending queues of every VMS, each connection's
		/// cached camera list (so the next request reloads it through GetVmsCameras), the timer and
		/// the run flags. Frames already in VideoFrames are not touched.
		/// </summary>
		private void GetThumbnailsFinish()
		{
			if (CurentRequest_ != null && CurentRequest_.Any())
			{
				CurentRequest_.Clear();
			}
			if (_vmsList != null && _vmsList.Value.Any())
			{
				lock (lockThumbnails)
				{
					_vmsList.Value.Clear();
				}
			}
			if (_vmsConnectionList.Value.Any())
			{
				foreach (KeyValuePair<int, Conection_Info> kvp in _vmsConnectionList.Value)
				{
					if (kvp.Value.CameraList != null)
					{
						kvp.Value.CameraList.Clear();
					}
				}
			}
			StopTimer();
			_serchQueryFinished = false;
			_isStartedGetThumbnails = false;
			_requestedVmsId = -1;
			s_log.Debug("Retrieving thumbnails finished.");
		}

		/// <summary>
		/// Connects if needed and loads the camera list of the selected VMS when its cache is empty
		/// (never for the file plug-in), returning 0 or an adapter error code. The mode is
		/// CameraThumbnails only while the list loads, then restored. On failure it raises an empty
		/// NoConnection image and VMSConnectionError; on success VMSConnectionSucceeded is raised
		/// on every call, cached list or not.
		/// </summary>
		private int GetVmsCameras()
		{
			if (!TryToConnectToVMS())
			{
				return -1342177279;
			}
			PluginWorkingMode backupWorkingMode = VideoPlugin.PluginWorkingMode;
			if (_connectedVMS.CameraList.Count == 0 && _connectedVMS.VMSConnectionInfo.VideoPlugin_Type !=  VideoPluginType.FileVideoPlugin)
			{
				VideoPlugin.PluginWorkingMode = PluginWorkingMode.CameraThumbnails;
				int result = GetAllCameras();
				if (result != 0)
				{
					string resultStr = GetErrorMessage(result);
					s_log.Error("Error message = " + resultStr);
					if (EventImageReady != null)
					{
						EventImageReady(this, new EventImageDataEventArgs(PlaybackStartTime_, 0, string.Empty, null, new Size(0, 0))
						{
							VideoStatus = VideoStatus.NoConnection
						});
					}
					if (VMSConnectionError != null)
					{
						VMSConnectionError(this, new VMSConnectionErrorArgs());
					}
					PluginWorkingMode = backupWorkingMode;
					return result;
				}
			}
			if (VMSConnectionSucceeded != null)
			{
				VMSConnectionSucceeded(this, new EventArgs());
			}
			VideoPlugin.PluginWorkingMode = backupWorkingMode;
			return 0;
		}
		/// <summary>
		/// Queues and starts the thread under lockThumbnails, so ChangeVMS's copy of the keys and
		/// the _threadStarted check see either all or none of this call's work.
		/// </summary>
		public void SendRequest(List<ThumbnailQueryInfo> times)
		{
			lock (lockThumbnails)
			{
				AddRequest(times);
				RunGetThumbnailsThread();
			}
		}

		/// <summary>
		/// Takes the VMS id from the first entry for the whole list (callers pass non-empty lists;
		/// First throws on an empty one), sorts by SensorId so the queue is served in that order,
		/// and replaces the VMS's queue. Requests still waiting for that VMS are dropped, not
		/// merged: pending [s3] followed by a new list [s2, s1] leaves [s1, s2].
		/// </summary>
		private void AddRequest(IEnumerable<ThumbnailQueryInfo> times)
		{
			// A new request lifts any stop left by an earlier run.
			VideoPlugin.StopThumbs_ = false;
			int vmsId = (times.First()).VmsId;
			s_log.Debug("New Thumbnails Request " + times.Count() + " VmsId " + vmsId);
			times = times.OrderBy(t => t.SensorId).ToList();
			if (!_vmsList.Value.ContainsKey(vmsId))
			{
				_vmsList.Value.Add(vmsId, new Queue<ThumbnailQueryInfo>());
			}
			_vmsList.Value[vmsId] = new Queue<ThumbnailQueryInfo>(times);

		}

		/// <summary>
		/// Registers the connection under info.ID the first time that id is seen and selects it as
		/// _connectedVMS. A later registration with the same id keeps the stored entry and ignores
		/// the new XML, GUID and name. The PC encoder sentinel id is registered again under 0 and
		/// the caller's info.ID becomes 0, so later lookups by that object's id find the copy under
		/// 0. Errors are logged, not thrown.
		/// </summary>
		private void UpdateConnectionInfo(VMSConnectionInfo info, string connectionXML,
										  Guid vmsluginGuid, string pluginName)
		{
			try
			{
				if (_vmsConnectionList == null)
				{
					_vmsConnectionList = new AtomicValue<Dictionary<int, Conection_Info>>(new Dictionary<int, Conection_Info>());
				}
				if (!_vmsConnectionList.Value.ContainsKey(info.ID))
				{
					s_log.Info("Add VMS Connection info: " + info.ID);
					_vmsConnectionList.Value.Add(info.ID, new Conection_Info(info, connectionXML, vmsluginGuid, pluginName));
				}
				_connectedVMS = _vmsConnectionList.Value[info.ID];
				if (info.ID == PC_ENCODER_VMS_ID)
				{
					info.ID = 0;
					if (!_vmsConnectionList.Value.ContainsKey(info.ID))
					{
						s_log.Info("Add VMS Connection info: " + info.ID);
						_vmsConnectionList.Value.Add(info.ID, new Conection_Info(info, connectionXML, vmsluginGuid, pluginName));
					}
				}
			}
			catch (Exception ex)
			{
				s_log.Error("UpdateConnectionInfo error", ex);
			}
		}

		/// <summary>
		/// Selects the connection for vmsId; an id that was never registered is logged and the
		/// previous selection stays.
		/// </summary>
		private void UpdateCurrentConnectionInfo(int vmsId)
		{
			try
			{
				_connectedVMS = _vmsConnectionList.Value[vmsId];
			}
			catch (Exception ex)
			{
				s_log.Error("UpdateConnectionInfo error", ex);
			}
		}

		/// <summary>
		/// Static, so every instance works on whichever connection was selected last; connect, camera
		/// list and camera thumbnails select their own plug-in's VMS first.
		/// </summary>
		static Conection_Info _connectedVMS;
		/// <summary>
		/// Dequeues the next thumbnail of the VMS in _requestedVmsId and resolves its camera id.
		/// Null means that VMS has nothing left, or its camera was not found, in which case the
		/// rest of that VMS's queue is cleared too (GetCameraId has already raised an empty image
		/// for the missing one). Exceptions are logged and also yield null.
		/// </summary>
		private SingleThumbnailRequest GetNextRequest()
		{
			try
			{
				if (!_vmsList.Value.Any() || !_vmsList.Value.ContainsKey(_requestedVmsId))
				{
					return null;
				}
				CurentRequest_ = _vmsList.Value[_requestedVmsId];

				if (CurentRequest_ == null || !CurentRequest_.Any())
				{
					return null;
				}

				ThumbnailQueryInfo thumbnailInfo = CurentRequest_.Dequeue();
				string cameraID = GetCameraId(thumbnailInfo);

				if (cameraID == null)
				{
					_vmsList.Value[_requestedVmsId].Clear();
					return null;
				}

				return new SingleThumbnailRequest()
				{
					VmsId = _requestedVmsId,
					ThumbnailInfo = thumbnailInfo,
					CameraId = cameraID
				};
			}
			catch (Exception ex)
			{
				s_log.Error("GetNextRequest error: ", ex);
			}
			return null;
		}

		/// <summary>
		/// Picks the next VMS to serve: walking the keys in dictionary order, it skips empty
		/// queues, selects each candidate and takes the first whose connection and camera list
		/// succeed, setting _requestedVmsId. A VMS that fails has its queue cleared, so those
		/// requests are not retried, and _connectedVMS is left on the last VMS tried. Returns false
		/// when stopped, when nothing is pending or when every candidate failed.
		/// </summary>
		private bool ChangeVMS()
		{
			if (VideoPlugin.StopThumbs_)
			{
				return false;
			}
			if (!_vmsList.Value.Any())
			{
				return false;
			}
			
			try
			{
				// Requests can be added while a VMS connects, so the loop walks a copy of the keys.
				List<int> vmsKeys;
				lock (lockThumbnails)
				{
					vmsKeys = _vmsList.Value.Keys.ToList();
				}
				foreach (int vmsKey in vmsKeys)
				{
					try
					{
						//do not fetch a single thumb if there are other requests wait
						if (!_vmsList.Value[vmsKey].Any())
						{
							continue;
						}
						UpdateCurrentConnectionInfo(vmsKey);
						if (GetVmsCameras() == 0)
						{
							_requestedVmsId = vmsKey;
							return true;
						}
						s_log.Info("delete request for vms: " + vmsKey);
						if (_vmsList.Value.ContainsKey(vmsKey))
						{
							_vmsList.Value[vmsKey].Clear();
						}
					}
					catch (Exception ex)
					{
						s_log.Error("ChangeVMS error: ", ex);
					}

					// Checked after each key, so the walk ends early only if the dictionary was
					// emptied meanwhile, for example by GetThumbnailsFinish.
					if (!_vmsList.Value.Any()) break;
				}
			}
			catch (Exception ex)
			{
				s_log.Error("ChangeVMS error: ", ex);
			}

			return false;
		}

		/// <summary>
		/// Requests one recorded frame for _currentThumbnailRequest, with start and end both at the
		/// event time in epoch seconds, under a fresh request id so callbacks of the previous
		/// thumbnail are ignored. The timer is started first so the frame is delivered as soon as
		/// the callback queues it. On an adapter error the thumbnail is answered with an empty
		/// image, and only the file plug-in also raises a connection error, once per GetThumbnails
		/// call.
		/// </summary>
		private void FetchThumnail()
		{
			try
			{
				if (StopThumbs_)
				{
					return;
				}
				StartTimer();
				KillProcess = true;
				// Seen during shutdown: marks this instance shut down, which ends the thumbnail
				// loop, and stops frame delivery.
				if (VMSAdapterWrapper.Instance.ShuttingDown)
				{
					Shutdown_ = true;
					StopThumbs_ = true;
					return;
				}
				if (_currentThumbnailRequest == null)
				{
					return;
				}

				//GetRecordingFrameWrapper  works with seconds'.'milliseconds
				CurrentEventTime = GetFromEpoch(_currentThumbnailRequest.ThumbnailInfo.EventTime).TotalSeconds;

				CurrentRequestId = VMSAdapterWrapper.Instance.NextRequestId;
				s_log.Debug("Thumbnails - VMSAdapterWrapper.GetRecordedFrames thumb start=" + _currentThumbnailRequest.ThumbnailInfo.EventTime.ToString("hh:mm:ss:fffff") +
					" CurrentRequestId: " + CurrentRequestId + " VMS Id: " + _currentThumbnailRequest.ThumbnailInfo.VmsId +
					" Sensor Id: " + _currentThumbnailRequest.ThumbnailInfo.SensorId);

				// Since the start and stop times are the same(almost) no need to check the frame time at callbackwhen(see OnNewFrameReceived).
			
				int result = VMSAdapterWrapper.GetRecordedFramesWrapper(VMSAdapterWrapper.StrToByteArray(_connectedVMS.VMSPluginGuid.ToString()),
					CurrentRequestId, VMSAdapterWrapper.StrToByteArray(_currentThumbnailRequest.CameraId), CurrentEventTime, CurrentEventTime, JPEGBuffer, JPEGBufferSize, OnNewFrame);

				s_log.Debug("Thumbnails - VMSAdapterWrapper.GetRecordedFrames thumb finish=" + _currentThumbnailRequest.ThumbnailInfo.EventTime.ToString("hh:mm:ss:fffff") +
					" CurrentRequestId: " + CurrentRequestId + " VMS Id: " + _currentThumbnailRequest.ThumbnailInfo.VmsId +
					" Sensor Id: " + _currentThumbnailRequest.ThumbnailInfo.SensorId);
				
				// Set whether or not the call succeeded; GetThumbnailsStep needs it to end a run.
				_isStartedGetThumbnails = true;

				if (result != 0)
				{
					StopTimer();
					s_log.Error("AdapterWrapper.GetRecordedFrames thumb error, result=" + result.ToString());
					string strResult = GetErrorMessage(result);
					s_log.Error("Error message = " + strResult);
					if (EventImageReady != null && EventImageReady != null)
					{
						EventImageReady(this, new EventImageDataEventArgs(
							_currentThumbnailRequest.ThumbnailInfo.EventTime, 0, _currentThumbnailRequest.ThumbnailInfo.SourceStreamInfo, null, new Size(0, 0)));
					}
					if (VMSConnectionError != null && ShowConnectionError_ && _connectedVMS.VMSConnectionInfo.VideoPlugin_Type == VideoPluginType.FileVideoPlugin)
					{
						ShowConnectionError_ = false;
						VMSConnectionError(this, new VMSConnectionErrorArgs(result, strResult, false));
					}
				}
			}
			catch (Exception exc)
			{
				s_log.Error("Exception while getting frames.");
				s_log.Error(exc.ToString());
			}
		}

		/// <summary>
		/// One pass of the thumbnail loop. With no requests, no connections or no selected VMS it
		/// sleeps 50 ms. Otherwise it makes sure a VMS is chosen, takes that VMS's next request and
		/// fetches it. When none is left it tries another VMS; only if none has work, a thumbnail
		/// was requested in this run, the search has reported finished and nothing stopped the run
		/// does it stop frames, reset the shared state and raise GetThumbnailsFinished.
		/// </summary>
		private void GetThumbnailsStep()
		{
			if (!_vmsList.Value.Any() || !_vmsConnectionList.Value.Any() || _connectedVMS == null)
			{
				Thread.Sleep(50);
				return;
			}
			if (_requestedVmsId == -1 && !ChangeVMS())
			{
				return;
			}

			SingleThumbnailRequest request = GetNextRequest();
			if (request == null)
			{
				// Example: VMS 1 has served its three requests and VMS 2 has none, so ChangeVMS
				// returns false; if UpdateSearchQueryStatus(true) has come in the run ends,
				// otherwise the loop keeps polling for more results.
				if (!ChangeVMS() && _isStartedGetThumbnails && _serchQueryFinished && !StopThumbs_)
				{
					// clear always, incase search finished
					// before last frame event
					StopReceivingFrames(true);
					GetThumbnailsFinish();
					if (GetThumbnailsFinished != null)
					{
						GetThumbnailsFinished(this, new EventArgs());
					}
				}
				return; //waiting for a request
			}
			_currentThumbnailRequest = request;
			FetchThumnail();
		}

		/// <summary>
		/// Turns a thumbnail request into the camera id the adapter takes. For a VMS it must match
		/// the cached camera list ignoring case: a suffix match for VideoPluginType.Valnebex,
		/// equality otherwise; a miss answers the request with an empty image and returns null. For
		/// the file plug-in it builds a file URL with a query of epoch seconds.
		/// </summary>
		private string GetCameraId(ThumbnailQueryInfo thumbnailInfo)
		{
			string cameraID;
			string sourceStreamInfo = thumbnailInfo.SourceStreamInfo;
			if (_connectedVMS.VMSConnectionInfo.VideoPlugin_Type != VideoPluginType.FileVideoPlugin)
			{
				IEnumerable<string> resultCameras = null;
				// Special handling of picking up case where VALNEBEX cameras are prefixed with encoder ID
				// We cannot change the encoder ID info since it is used for recording.
				if (_connectedVMS.VMSConnectionInfo.VideoPlugin_Type == VideoPluginType.Valnebex)
				{
					// Example: a listed id "Gate___valnebex___7" matches a stored stream id "7".
					resultCameras = from c in _connectedVMS.CameraList
									where c.Id.ToLower().EndsWith(sourceStreamInfo.ToLower())
									select c.Id;
				}
				else
				{
					resultCameras = from c in _connectedVMS.CameraList
									where c.Id.ToLower() == sourceStreamInfo.ToLower()
									select c.Id;
				}

				if (resultCameras.Count() <= 0)
				{
					s_log.Error("Camera Id: " + sourceStreamInfo + " was not found");
					if (EventImageReady != null)
					{
						EventImageReady(this, new EventImageDataEventArgs(
							thumbnailInfo.EventTime, 0, thumbnailInfo.SourceStreamInfo, null, new Size(0, 0)));
					}
					return null;
				}
				cameraID = resultCameras.First();
			}
			else //File plugin case
			{
				// A stored stream id other than "record" is used as is, with the offline search
				// start in epoch seconds appended after '?'.
				if (thumbnailInfo.SourceStreamInfo != null && thumbnailInfo.SourceStreamInfo != string.Empty &&
					thumbnailInfo.SourceStreamInfo != "record")
				{
					cameraID = string.Format("{0}?{1}", thumbnailInfo.SourceStreamInfo, GetFromEpoch(thumbnailInfo.OfflineSearchStart).TotalSeconds);
				}
				else
				{
					DateTime eventTime = thumbnailInfo.EventTime - TimeSpan.FromMilliseconds(thumbnailInfo.Offset);
					// fix for files plugin names with #Time Index#
					cameraID = string.Format("file:///{0}?{1}", thumbnailInfo.FilePath, GetFromEpoch(eventTime).TotalSeconds);
				}
			}

			return cameraID;
		}

		#endregion Thumbnails

		#region Playback
		/// <summary>
		/// Starts playback of start..finish on a worker thread: stops any current request, selects
		/// vmsId, sets the playback times, connects (and for a VMS loads the camera list), then
		/// requests video. GetVideo's GetCameraId resolves PlaybackCameraId_ against the camera
		/// list loaded in this step.
		/// </summary>
		public override void StartPlayback(int vmsId, string CameraID, DateTime start, DateTime finish)
		{
			PluginWorkingMode = PluginWorkingMode.VideoPlayback;
			string cameraID = CameraID;

			// Special handling of Dvtel vms cameras that are case insensitive and contains the vms name 
			if (DvtelPluginName_ == _connectedVMS.PluginName)
			{
				// As in ExportVideo, this check reads the connection selected before the worker
				// applies vmsId.
				int lastSlshInd = cameraID.LastIndexOf('/');
				if (lastSlshInd > -1)
				{
					cameraID = cameraID.Substring(lastSlshInd + 1);
				}
			}
			Thread a_thread = new Thread(() =>
			{
				StopReceivingFrames(true);
				IsVideoPausedBefore_ = false;
				UpdateCurrentConnectionInfo(vmsId);
				StopThumbs_ = false;
				// All three times start at start, so the timer's ordering check and the preview
				// frame drop both measure from the beginning of the range.
				PreviewFrameTime_ = CurrentPlayBackTime = PlaybackStartTime_ = start;
				PlaybackStopTime_ = finish;
				if (FilePluginName_ != _connectedVMS.PluginName)
				{
					if (GetVmsCameras() != 0)
					{
						return;
					}
				}
				else if (!TryToConnectToVMS())
				{
					return;
				}
				PlaybackCameraId_ = cameraID;
				s_log.Debug(string.Format("Starting Playback Camera: {0}. Start: {1}. End: {2}. ThreadId: {3}", cameraID, start.ToString(), finish.ToString(), Thread.CurrentThread.ManagedThreadId));
				GetVideo(start, finish);
			});
			a_thread.Start();
		}

		/// <summary>
		/// Connects the selected VMS if the adapter does not report it connected, under
		/// lockConnection. On failure it raises VMSConnectionError and, for a VMS other than the
		/// file plug-in, an empty NoConnection image on the event the current mode uses, then
		/// returns false. In export mode no image event is raised.
		/// </summary>
		private bool TryToConnectToVMS()
		{
			lock (lockConnection)
			{
				if (!VMSAdapterWrapper.Instance.ConnectedToVms(_connectedVMS.VMSConnectionInfo.ID))
				{
					int result = ConnectToVMS();
					if (result != 0)
					{
						string strResult = GetErrorMessage(result);
						s_log.Error("Error message = " + strResult);
						if (VMSConnectionError != null)
						{
							VMSConnectionError(this, new VMSConnectionErrorArgs());
						}
						//Set he image to null for clearing the  player.
						if (_connectedVMS.VMSConnectionInfo.VideoPlugin_Type != VideoPluginType.FileVideoPlugin)
						{
							if (PluginWorkingMode == PluginWorkingMode.Thumbnails || PluginWorkingMode == PluginWorkingMode.CameraThumbnails)
							{
								if (EventImageReady != null)
								{
									EventImageReady(this, new EventImageDataEventArgs(PlaybackStartTime_, 0, string.Empty, null, new Size(0, 0))
									{
										VideoStatus = VideoStatus.NoConnection
									});
								}
							}
							else if (PluginWorkingMode == PluginWorkingMode.VideoPlayback)
							{
								if (VideoFrameReady != null)
								{
									VideoFrameReady(this, new EventImageDataEventArgs(PlaybackStartTime_, 0, string.Empty, null, new Size(0, 0))
									{
										VideoStatus = VideoStatus.NoConnection
									});
								}
							}
						}
						return false;
					}
				}
				return true;
			}
		}
		/// <summary>
		/// Resolves PlaybackCameraId_ for a playback or export request, null when it cannot.
		/// VerintPluginName_ connections compare against trimmed list ids but return the requested
		/// id unchanged. Other VMSs take the first list id equal to it ignoring case, else the
		/// first that contains it: "cam1" with a list of ["Site/Cam1"] gives "Site/Cam1". For the
		/// file plug-in the id becomes a file URL, the prefix added only if missing, plus '?' and
		/// MovieOffset in epoch seconds.
		/// </summary>
		private string GetCameraId()
		{
			string cameraId;
			try
			{
				if (_connectedVMS.PluginName == VerintPluginName_)
				{
					IEnumerable<string> resultCameras = from c in _connectedVMS.CameraList
														where c.Id.Trim().ToLower() == PlaybackCameraId_.ToLower()
														select c.Id;
					if (resultCameras == null || !resultCameras.Any())
					{
						s_log.Error("Camera Id: " + PlaybackCameraId_ + " was not found");
						return null;
					}
					cameraId = PlaybackCameraId_;
				}
				else if (FilePluginName_ != _connectedVMS.PluginName)
				{
					IEnumerable<string> resultCameras = from c in _connectedVMS.CameraList
														where c.Id.ToLower() == PlaybackCameraId_.ToLower()
														select c.Id;

					if (!resultCameras.Any())
					{
						resultCameras = from c in _connectedVMS.CameraList
										where c.Id.ToLower().Contains(PlaybackCameraId_.ToLower())
										select c.Id;
						if (!resultCameras.Any())
						{
							s_log.Error("Camera Id: " + PlaybackCameraId_ + " was not found");
							return null;
						}
					}
					cameraId = resultCameras.First();
				}
				else
				{
					cameraId = PlaybackCameraId_;
					if (cameraId != null && cameraId.StartsWith(@"file:///"))
					{
						cameraId = string.Format("{0}?{1}", cameraId, GetFromEpoch(MovieOffset).TotalSeconds);
					}
					else
					{
						cameraId = string.Format("file:///{0}?{1}", cameraId, GetFromEpoch(MovieOffset).TotalSeconds);
					}
				}
				return cameraId;
			}
			catch (Exception ex)
			{
				s_log.Error("GetCameraId error: ", ex);
			}
			return null;
		}
		/// <summary>
		/// Issues the recorded-frame request for start..finish on a new thread: clears queued
		/// frames, resolves the camera, reads the clip length for file clips, starts the timer,
		/// stops the adapter's current playback and sends the request under a fresh id. Frames
		/// arrive through OnNewFrameReceived; a failing call stops the timer and raises
		/// VMSConnectionError. When the native call returns during a running export it also sets
		/// _exportFramesReturned, which Timer__Tick uses to end the export.
		/// </summary>
		private void GetVideo(DateTime start, DateTime finish)
		{
			if (VMSAdapterWrapper.Instance.ShuttingDown)
			{
				return;
			}

			s_log.Info("VMS General: starting playback: Start time: " + start.ToString("hh:mm:ss:fffff") +
				", End time: " + finish.ToString("hh:mm:ss:fffff"));

			Thread tr = new Thread(() =>
			{
				lock (_lockObject)
				{
					if (VideoFrames.Any())
					{
						VideoFrames.Clear();
					}
				}
				LastSentFrameTime_ = DateTime.Now;
				// Reset so the timer accepts frames from start even when playback jumps back in
				// time.
				CurrentPlayBackTime = start;
				string cameraId = GetCameraId();
				double startTs = GetFromEpoch(start).TotalSeconds;
				double finishTs = GetFromEpoch(finish).TotalSeconds;
				try
				{
					StopThumbs_ = false;
					IsFirstFrameReceived_ = false;
					_exportFramesReturned = false;
					StartVideoRequestTime = DateTime.Now;
					if (_connectedVMS.VMSPluginGuid == VmsUtils.VAPFilePlugin)
					{
						string path = cameraId;
						if (path.Contains('?'))
						{
							path = path.Remove(path.IndexOf('?'));
						}
						if (path.StartsWith(@"file:///"))
						{
							path = path.Replace(@"file:///", "");
						}
						ClipDuration = GetClipDuration(path);
					}

					// The timer runs before the request is sent, so it is already ticking when
					// frames arrive, and its one-minute check also covers a request that never
					// yields a frame.
					StartTimer();
					KillProcess = true;
					// Switches the stall check off until the first callback, so the gap while a
					// new request starts is not taken as a stall.
					_alreadyRequestedPlayback = true;
					if (VMSAdapterWrapper.Instance.ShuttingDown)
					{
						return;
					}

					// The adapter's current playback is stopped before the new id is taken, so
					// callbacks still coming from the old request carry an id that fails the check
					// in OnNewFrameReceived.
					VMSAdapterWrapper.StopCurrentPlaybackWrapper(VMSAdapterWrapper.StrToByteArray(_connectedVMS.VMSPluginGuid.ToString()));
					CurrentRequestId = VMSAdapterWrapper.Instance.NextRequestId;
					// With no camera id nothing is requested; the running timer's one-minute check
					// then reports the empty playback.
					if (string.IsNullOrEmpty(cameraId))
					{
						return;
					}

					s_log.Debug(string.Format("Playback - VMSAdapterWrapper.GetRecordedFrames Camera Id: {0},  Playback start: {1}, Playback end: {2}, Request Id: {3}, Thread Id: {4}. ", cameraId, startTs.ToString(), finishTs.ToString(), CurrentRequestId, Thread.CurrentThread.ManagedThreadId));
					int result = VMSAdapterWrapper.GetRecordedFramesWrapper(VMSAdapterWrapper.StrToByteArray(_connectedVMS.VMSPluginGuid.ToString()),
																			CurrentRequestId, VMSAdapterWrapper.StrToByteArray(cameraId),
																			startTs, finishTs, JPEGBuffer, JPEGBufferSize, OnNewFrame);
					s_log.Debug(string.Format("Playback - VMSAdapterWrapper.GetRecordedFrames finish with result: {0}, Camera Id: {1}, Request Id: {2}, Thread Id: {3}. ", result, cameraId, CurrentRequestId, Thread.CurrentThread.ManagedThreadId));
					if (result != 0)
					{
						StopTimer();
						s_log.Error("AdapterWrapper.GetRecordedFrames error, result=" + result.ToString());
						string resultstr = GetErrorMessage(result);
						s_log.Error("Error message = " + resultstr);
						if (VMSConnectionError != null)
						{
							// An error message mentioning no video is reported with its code, text
							// and a false flag; other errors use the default arguments.
							if (resultstr.ToLower().Contains("no video"))
							{
								VMSConnectionError(this, new VMSConnectionErrorArgs(result, resultstr, false));
							}
							else
							{
								VMSConnectionError(this, new VMSConnectionErrorArgs());
							}
						}
					}

					// Once the native call returns, and only if export is still running and
					// produced at least one frame, the export ends: at once after a failure, which
					// stopped the timer, else from the timer when the frames still queued are sent.
					if (PluginWorkingMode == PluginWorkingMode.VideoExport && IsExportStarted && IsFirstFrameReceived_ && EndExport != null)
					{
						if (result != 0)
						{
							EndExport(this, new EndExportArgs(true));
						}
						_exportFramesReturned = true;
					}
				}
				catch (Exception exc)
				{
					StopTimer();
					s_log.Error("Exception while getting frames.");
					s_log.Error(exc.ToString());
					if (VMSConnectionError != null)
					{
						VMSConnectionError(this, new VMSConnectionErrorArgs());
					}
				}
			});
			tr.Start();
		}

		/// <summary>
		/// Stops frame delivery and resets the shared thumbnail state; the thumbnail thread keeps
		/// running and waits for new requests.
		/// </summary>
		public override void StopThumbsSending()
		{
			StopReceivingFrames(true);
			GetThumbnailsFinish();
		}

		/// <summary>
		/// Resumes from the newest frame shown.
		/// </summary>
		public override void ResumePlayback()
		{
			ResumePlayback(CurrentPlayBackTime);
		}

		/// <summary>
		/// Clears the pause and stop flags and requests from resumeFromPosition to the stored stop
		/// time. For the file plug-in the start moves 50 ms later: a pause at 10:00:03.200 resumes
		/// at 10:00:03.250.
		/// </summary>
		public override void ResumePlayback(DateTime resumeFromPosition)
		{
			_lastPlaybackFrameRecievedTime = DateTime.MinValue;
			StopThumbs_ = false;
			IsVideoPausedBefore_ = false;
			CurrentPlayBackTime = resumeFromPosition;
			if (FilePluginName_ == _connectedVMS.PluginName)
			{
				CurrentPlayBackTime = CurrentPlayBackTime.AddMilliseconds(50);
			}
			GetVideo(CurrentPlayBackTime, PlaybackStopTime_);
		}

		/// <summary>
		/// Pauses by stopping the timer and the adapter's playback; frames already queued stay, and
		/// IsVideoPausedBefore_ makes the next RunPlayback and the end-of-range check treat this as
		/// a pause.
		/// </summary>
		public override void PausePlayback()
		{
			_lastPlaybackFrameRecievedTime = DateTime.MinValue;
			StopThumbs_ = true;
			IsVideoPausedBefore_ = true;
			StopReceivingFrames(true);
		}

		/// <summary>
		/// Runs on a new thread so the caller does not wait for the adapter's stop; the stall check
		/// is switched off first.
		/// </summary>
		public override void StopPlayback()
		{
			Thread th = new Thread(() =>
			{
				_lastPlaybackFrameRecievedTime = DateTime.MinValue;
				StopReceivingFrames(true);
			});
			th.Start();
		}

		/// <summary>
		/// Used by Timer__Tick to end or loop playback; it runs on its own thread so the calling
		/// tick returns without waiting for the adapter stop. With startVideo true it requests the
		/// whole stored range again.
		/// </summary>
		private void StopPlayback(bool startVideo)
		{
			Thread th = new Thread(() =>
			{
				_lastPlaybackFrameRecievedTime = DateTime.MinValue;
				StopReceivingFrames(true);
				if (startVideo)
				{
					s_log.Debug("start video from end");
					GetVideo(PlaybackStartTime_, PlaybackStopTime_);
				}
			});
			th.Start();
		}

		/// <summary>
		/// Common stop path: sets StopThumbs_ to the given value, stops the timer and, unless the
		/// adapter is shutting down or this VMS is not connected, asks the adapter to stop its
		/// current playback. An adapter error is only logged.
		/// </summary>
		private void StopReceivingFrames(bool stopThumbs)
		{
			try
			{
				StopThumbs_ = stopThumbs;
				StopTimer();
				s_log.Debug("StopPlayback");
				if (VMSAdapterWrapper.Instance.ShuttingDown)
				{
					return;
				}
				if (_connectedVMS != null && !IsConnected)
				{
					return;
				}
				int result = VMSAdapterWrapper.StopCurrentPlaybackWrapper(VMSAdapterWrapper.StrToByteArray(_connectedVMS.VMSPluginGuid.ToString()));
				if (result != 0)
				{
					s_log.Error("AdapterWrapper.StopCurrentPlayback error, result=" + result.ToString());
					string resultstr = GetErrorMessage(result);
					s_log.Error("Error message = " + resultstr);
				}
			}
			catch (Exception exc)
			{
				s_log.Error("StopReceivingFrames exception: " + exc.ToString());
			}
		}

		public override void SaveEventVideo(DateTime start, DateTime end, string fileName)
		{
		}

		/// <summary>
		/// The function shuts down the vms.
		/// </summary>
		public override void ShutdownPlugin()
		{
			// Stops frames, ends the thumbnail loop and disposes the timer before any adapter
			// call, so no new tick starts. For the VmsUtils.VAPDVTel plug-in the adapter's
			// Shutdown is not called; the current process is killed instead if a frame request was
			// ever made. Any other plug-in shuts the adapter down and reports a failure through
			// VMSConnectionError.
			try
			{
				StopReceivingFrames(true);
				Shutdown_ = true;
				Timer_.Change(Timeout.Infinite, Timeout.Infinite);
				Timer_.Dispose();
				// Kill DvTel process
				if (_connectedVMS != null && _connectedVMS.VMSPluginGuid == VmsUtils.VAPDVTel)
				{
					if (KillProcess)
					{
						Process.GetCurrentProcess().Kill();
					}
					return;
				}
				int result = VMSAdapterWrapper.Instance.Shutdown();
				if (result == 0)
				{
					s_log.Debug("The plugin was closed successfully");
				}
				else
				{
					s_log.Error("AdapterWrapper.ShutdownVMSAdapter error, result=" + result.ToString());
					string results = GetErrorMessage(result);
					s_log.Error("Error message = " + results);
					if (VMSConnectionError != null)
					{
						VMSConnectionError(this, new VMSConnectionErrorArgs(result, results));
					}
				}
			}
			catch (Exception err)
			{
				s_log.Error("AdapterWrapper.ShutdownVMSAdapter error, result= ", err);
			}
		}

		/// <summary>
		/// Starts the shared thumbnail thread unless one runs. It is called only under
		/// lockThumbnails from SendRequest, so the check and set of _threadStarted cannot race
		/// between callers.
		/// </summary>
		private void RunGetThumbnailsThread()
		{
			if (!_threadStarted)
			{
				_threadStarted = true;
				Thread thumbnailsThread = new Thread(() =>
				{
					VideoPlugin.StopThumbs_ = false;
					RunGetThumbnails();
				});
				thumbnailsThread.Start();
			}
		}

		/// <summary>
		/// Initializes the adapter, then the plug-in of the selected VMS with its id, GUID and
		/// parameter XML, returning the first non-zero result. After success it logs the XML with
		/// the password parameter's attributes removed, so &lt;Parameter Name="Password"
		/// Value="x"/&gt; is logged as &lt;Parameter /&gt;. Exceptions return a fixed error code.
		/// </summary>
		private int ConnectToVMS()
		{
			try
			{
				s_log.Info("Connecting to VMS " + _connectedVMS.VMSConnectionInfo.ID);

				int result = VMSAdapterWrapper.Instance.InitializeVMSAdapter();
				if (result != 0)
				{
					s_log.Error("AdapterWrapper.InitializeVMSAdapter error, result=" + result.ToString());
					return result;
				}
				s_log.Info("Initializing plugin: " + _connectedVMS.VMSPluginGuid.ToString());
				result = VMSAdapterWrapper.Instance.InitializePlugin(_connectedVMS.VMSConnectionInfo.ID, _connectedVMS.VMSPluginGuid.ToString(), _connectedVMS.ConnectionXml);
				if (result != 0)
				{
					s_log.Error("AdapterWrapper.InitializePlugin error, result=" + result.ToString());
					return result;
				}

				// Don't log the password!!!
				if (!string.IsNullOrEmpty(_connectedVMS.ConnectionXml))
				{
					XmlDocument docNode = new XmlDocument();
					docNode.LoadXml(_connectedVMS.ConnectionXml);
					XmlElement root = docNode.DocumentElement;
					// Don't log the password!!!
					foreach (XmlElement el in root.ChildNodes)
					{
						if (el.Attributes.Count > 0 && el.Attributes["Name"].Value.ToLower() == "password")
						{
							el.RemoveAttribute("Name");
							el.RemoveAttribute("Value");
						}
					}
					s_log.Info(string.Format("Connected to VMS. id: {0}, plugin Guid: {1}, connection Xml:{2}",
						_connectedVMS.VMSConnectionInfo.ID, _connectedVMS.VMSPluginGuid.ToString(), docNode.OuterXml));
				}
			}
			catch (Exception exc)
			{
				s_log.Error("Exception while connecting: ");
				s_log.Error(exc.ToString());
				return -1342177279;
			}
			return 0;
		}

		/// <summary>
		/// Fills the selected connection's CameraList from the adapter's XML list. It starts with a
		/// 1,000,000-byte buffer and, on the too-many-cameras code, retries with 20,000 more bytes
		/// after 100 ms, so 1,020,000 then 1,040,000; any other error is returned. Each camera
		/// element's name and id attributes become a VMSCameraInfo; no cameras or a parse failure
		/// return their own error codes.
		/// </summary>
		private int GetAllCameras()
		{
			try
			{
				int result = -1, size = 1000000;
				byte[] bytesReceived = new byte[size];
				while (result != 0)
				{
					s_log.Info("Retrieving camera list...");
					result = VMSAdapterWrapper.GetVMSCamerasListWrapper(VMSAdapterWrapper.StrToByteArray(_connectedVMS.VMSPluginGuid.ToString()),
																		size, bytesReceived);
					if (result != 0)
					{
						s_log.Error("AdapterWrapper.GetVMSCamerasList error, result=" + result.ToString());
						//-1610612727 = TooManyCameras
						if (result == -1610612727)
						{
							size += 20000;
							bytesReceived = new byte[size];
							Thread.Sleep(100);
						}
						else
						{
							return result;
						}
					}
				}

				string str = ByteArrayToStr(bytesReceived);
				XDocument xmlDoc = XDocument.Parse(str);
				IEnumerable<XElement> cameras = xmlDoc.Descendants("camera");
				if (cameras.Count() == 0)
				{
					s_log.Error("No cameras received.");
					return -1342177276;
				}

				_connectedVMS.CameraList = (from c in cameras
											select new VMSCameraInfo(
											c.Attribute("name").Value,
											c.Attribute("id").Value)).ToList();
				s_log.Info("Camera list received. Total: " + _connectedVMS.CameraList.Count.ToString());
			}
			catch (Exception exc)
			{
				s_log.Error("Exception while retrieving camera list:");
				s_log.Error(exc.ToString());
				return -1342177277;
			}
			return 0;
		}

		/// <summary>
		/// Converts adapter timestamps, seconds since the Unix epoch, to local time; the epoch
		/// value has unspecified kind, which ToLocalTime treats as UTC. Example: 3600.5 is one hour
		/// and 500 ms after the epoch, shown in local time. An out-of-range value throws to the
		/// caller.
		/// </summary>
		private DateTime GetTimeTs(double ts)
		{
			DateTime res;
			try
			{
				res = new DateTime(1970, 1, 1).AddSeconds(ts).ToLocalTime();
			}
			catch
			{
				throw;
			}
			return res;
		}

		/// <summary>
		/// Inverse of GetTimeTs: local or unspecified times are converted to UTC and measured from
		/// the epoch; callers use TotalSeconds, so milliseconds become the fraction.
		/// </summary>
		private TimeSpan GetFromEpoch(DateTime dt)
		{
			return dt.ToUniversalTime() - new DateTime(1970, 1, 1);
		}

		/// <summary>
		/// Adapter callback for every request: the frame's bytes are in JPEGBuffer and bufferSize
		/// says how many. Callbacks are dropped when stopped outside a pause or when requestId is
		/// not the newest. In camera-snapshot mode it copies the buffer into CurrentImage and wakes
		/// the waiting OnGetCameraThumbnails; otherwise it copies the frame into a VMSFrameData and
		/// enqueues it for Timer__Tick, all under _lockObject.
		/// </summary>
		private void OnNewFrameReceived(uint bufferSize, double timestamp, uint requestId)
		{
			// Any callback, even one dropped below, switches the stall check in Timer__Tick back
			// on.
			if (_alreadyRequestedPlayback)
			{
				_alreadyRequestedPlayback = false;
			}

			if (StopThumbs_ && !IsVideoPausedBefore_)
			{
				return;
			}

			if (CurrentRequestId != requestId)
			{
				s_log.Debug(string.Format("Received frame ignored -> CurrentRequestId:{0} != requestId:{1}", CurrentRequestId, requestId));
				return;
			}

			lock (_lockObject)
			{
				try
				{
					DateTime currentFrameTime = GetTimeTs(timestamp);

					if (VideoPlugin.PluginWorkingMode == PluginWorkingMode.CameraThumbnails)
					{
						if (JPEGBuffer == null)
						{
							s_log.Error("Error while creating frame data. JPEGBuffer = null");
							CurrentImage = null;
						}
						else
						{
							try
							{
								// The whole buffer is copied here, not just bufferSize bytes.
								CurrentImage = (byte[])JPEGBuffer.Clone();
							}
							catch (Exception ex)
							{
								s_log.Error("Exception while creating frame=" + ex);
							}
						}
						try
						{
							// Pulse needs the lock, which is held here; it wakes
							// OnGetCameraThumbnails before its 500 ms wait runs out.
							Monitor.Pulse(_lockObject);
						}
						catch (Exception e)
						{
							s_log.Error("Exception while Monitor.Pulse=" + e);
						}
						return;
					}
					else
					{
						VMSFrameData frameData = null;
						// Preview frame drop: comparing the current frame time with last frame that was preveiw and not the last frame thats in the queue
						if (PluginWorkingMode != PluginWorkingMode.Thumbnails && VideoFrames.Count>0 && currentFrameTime > PreviewFrameTime_)
						{
							// Discard frames that are closer than 100 msec difference
							// We want about something of 10 frames per second
							if ((currentFrameTime - PreviewFrameTime_).TotalMilliseconds < 100)
							{
								// Close frames are kept within two seconds of the stop time, so
								// frames near the end, which the end check in Timer__Tick needs,
								// get through. Example: last kept 10:00:00.000, this one
								// 10:00:00.060, stop 10:00:30: 60 ms is under 100 and 29,940 ms is
								// over 2,000, so it is dropped. With an empty queue, or in
								// thumbnail mode, nothing is dropped here.
								double timeb4StopTime = TimeSpan.FromTicks(PlaybackStopTime_.Ticks - currentFrameTime.Ticks).TotalMilliseconds;
								if (timeb4StopTime > 2000)
								{
									// This is not cool as this is high frame rate from file plugin...
									return;
								}
							}
						}
						// Only frames that pass become the new reference.
						PreviewFrameTime_ = currentFrameTime;
						// Without a buffer nothing can be copied; a thumbnail request is answered
						// with an empty image.
						if (JPEGBuffer == null)
						{
							s_log.Error("Error while creating frame data. JPEGBuffer = null");
							if (VideoPlugin.PluginWorkingMode == PluginWorkingMode.Thumbnails)
							{
								if (CurentRequest_.Any()) CurentRequest_.Dequeue();
								if (EventImageReady != null)
								{
									EventImageReady(this, new EventImageDataEventArgs(
											_currentThumbnailRequest.ThumbnailInfo.EventTime, 0,
											_currentThumbnailRequest.ThumbnailInfo.SourceStreamInfo, null, new Size(0, 0)));
								}
							}
							return;
						}

						if (VideoPlugin.PluginWorkingMode == PluginWorkingMode.Thumbnails)
						{
							try
							{
								// Copies only this frame's bytes, so the next callback can reuse
								// JPEGBuffer.
								byte[] frameBytes = new byte[bufferSize];
								Buffer.BlockCopy(JPEGBuffer, 0, frameBytes, 0, (int)bufferSize);
								// TimeStamp is the requested event time and ImageTimeStamp the
								// frame's own, letting Timer__Tick check the frame against the
								// trail window.
								frameData = new VMSFrameData(frameBytes, CurrentEventTime, timestamp, _currentThumbnailRequest.ThumbnailInfo.SourceStreamInfo,
									_currentThumbnailRequest.ThumbnailInfo.TrailStartTime, _currentThumbnailRequest.ThumbnailInfo.TrailEndTime);

							}
							catch (Exception ex)
							{
								s_log.Error("Cannot create Thubmnail from vms.", ex);
								s_log.Error("bufferSize: " + bufferSize);
								// After a failed copy a memory log is written, EndExport reports
								// failure and the whole thumbnail run is stopped and reset.
								ActiveDirectoryManager.WriteCriticalMemoryLog();

								if (EndExport != null)
								{
									EndExport(this, new EndExportArgs(false));
								}
								StopReceivingFrames(true);
								GetThumbnailsFinish();
								return;
							}
							if (_connectedVMS.VMSConnectionInfo.VideoPlugin_Type == VideoPluginType.FileVideoPlugin)
							{
								frameData.SensorId = _currentThumbnailRequest.ThumbnailInfo.SensorId;
							}
						}
						else // (VideoPlugin.PluginWorkingMode == PluginWorkingMode.VideoPlayback || VideoPlugin.PluginWorkingMode == PluginWorkingMode.VideoExport)
						{
							// Discard frame if too much in queue
							if (VideoFrames.Count >= 100)
							{
								// At 100 queued frames new frames are dropped, which caps the
								// queue and the memory its copies hold.
								s_log.Debug("Frame Queue full (100) skipping frame");
								return;
							}
							try
							{
								byte[] frameBytes = new byte[bufferSize];
								Buffer.BlockCopy(JPEGBuffer, 0, frameBytes, 0, (int)bufferSize);
								if (IsExportStarted)
								{
									try
									{
										// Export frames are re-encoded to ExportImageWidth_ by
										// ExportImageHeight_ here in the callback; if that fails,
										// the original bytes are exported.
										frameBytes = DrawingUtils.ConvertToJpeg(frameBytes, ExportImageWidth_, ExportImageHeight_);
									}
									catch (Exception exc)
									{
										s_log.Error("ConvertToJpeg error: ", exc);
									}
								}

								// Both times are the frame's timestamp.
								frameData = new VMSFrameData(frameBytes, timestamp, timestamp, PlaybackCameraId_);
							}
							catch (Exception ex)
							{
								s_log.Error("Cannot create frame from vms.", ex);
								s_log.Error("bufferSize: " + bufferSize);
								ActiveDirectoryManager.WriteCriticalMemoryLog();
								if (EndExport != null)
								{
									EndExport(this, new EndExportArgs(false));
								}
								return;
							}
						}
						if (frameData != null)
						{
							VideoFrames.Enqueue(frameData);
						}
						// A frame landing in an empty queue marks the stream as started; the log
						// line appears only the first time.
						if (VideoFrames.Count == 1)
						{
							if (!IsFirstFrameReceived_)
							{
								s_log.Info("First frame received");
							}
							IsFirstFrameReceived_ = true;
						}
					}
				}
				catch (Exception exc)
				{
					s_log.Error("Exception while creating frame data.");
					s_log.Error(exc.ToString());
				}
			}
		}

		#endregion Playback

		#region camera list

		public override void Connect()
		{
			// Connects on a new MTA thread; the result arrives as Connection_Made(true) or as the
			// error events of TryToConnectToVMS.
			Thread thumbnailsThread = new Thread(OnConnect);
			thumbnailsThread.SetApartmentState(ApartmentState.MTA);
			thumbnailsThread.Start();
		}

		private void OnConnect()
		{
			bool retVal = true;
			s_log.Info("OnConnect VMS");
			// Selects this instance's own VMS first, since another instance may have selected a
			// different one in the shared _connectedVMS.
			UpdateCurrentConnectionInfo(ConnectionInfo_.ID);
			if (!TryToConnectToVMS())
			{
				return;
			}
			if (Connection_Made != null)
			{
				Connection_Made(retVal);
			}
		}

		/// <summary>
		/// Retrieves all the cameras in the VMS on a background thread. The camera
		/// information is reported as a list of SensorInfo objects through CameraListReady.
		/// </summary>
		public override void GetCameras()
		{
			// The thread is kept in ThumbnailsThread_, which snapshot jobs also use.
			ThumbnailsThread_ = new Thread(OnGetCameras);
			ThumbnailsThread_.Start();
		}

		/// <summary>
		/// Reads the VMS camera list in one try with a 1,000,000-byte buffer (GetAllCameras
		/// retries, this does not) and builds VMSSensorList from it, applying the connection's name
		/// filter. It holds _lockObject and sets CameraThumbnails mode meanwhile, restoring the
		/// previous mode afterwards. After a successful connect CameraListReady is raised in every
		/// case, with whatever was collected when the call or the parse failed.
		/// </summary>
		public void OnGetCameras()
		{
			UpdateCurrentConnectionInfo(ConnectionInfo_.ID);
			if (!TryToConnectToVMS())
			{
				return;
			}

			lock (_lockObject)
			{
				PluginWorkingMode backupWorkingMode = PluginWorkingMode;
				try
				{
					PluginWorkingMode = PluginWorkingMode.CameraThumbnails;
					VMSSensorList = new List<SensorInfo>();
					int size = 1000000;
					byte[] bytesReceived = new byte[size];
					s_log.Info("Retrieving camera list.");
					int result = VMSAdapterWrapper.GetVMSCamerasListWrapper(VMSAdapterWrapper.StrToByteArray(_connectedVMS.VMSPluginGuid.ToString()),
																			size, bytesReceived);
					if (result != 0)
					{
						s_log.Error("AdapterWrapper.GetVMSCamerasList error, result=" + result.ToString());
						string resultstr = GetErrorMessage(result);
						s_log.Error("Error message = " + resultstr);
						if (VMSConnectionError != null)
						{
							VMSConnectionError(this, new VMSConnectionErrorArgs(result, resultstr, true));
						}
					}
					else
					{
						string str = ByteArrayToStr(bytesReceived);
						XDocument xmlDoc = XDocument.Parse(str);
						IEnumerable<XElement> cameras = xmlDoc.Descendants("camera");
						var camList = cameras as IList<XElement> ?? cameras.ToList();
						if (!camList.Any())
						{
							s_log.Error("No cameras received.");
						}
						else
						{
							s_log.Debug(string.Format("Received {0} cameras from VMS", camList.Count));

							foreach (var c in camList)
							{
								XAttribute name = c.Attribute("name");
								// The filter is a case-insensitive substring test on the camera
								// name; an empty filter keeps every camera.
								if (!string.IsNullOrEmpty(_connectedVMS.VMSConnectionInfo.NameFilterString) &&
									!name.Value.ToLower().Contains(_connectedVMS.VMSConnectionInfo.NameFilterString.ToLower()))
								{
									s_log.Debug(string.Format("Camera '{0}' was filtered out. Doesn't match the filter criteria: '{1}'", name.Value, _connectedVMS.VMSConnectionInfo.NameFilterString));
									continue;
								}

								SensorInfo newSensor = new SensorInfo();
								newSensor.Name = name.Value;
								XAttribute id = c.Attribute("id");
								// Ids of ValnebexPluginName_ connections keep only the text after
								// the marker, so "Gate___valnebex___7" is stored as "7";
								// GetCurrentCameraImage rebuilds the full id from the name.
								if (ValnebexPluginName_ == _connectedVMS.PluginName)
								{
									string sourceStreamInfo = id.Value;
									int index = sourceStreamInfo.IndexOf(ValnebexPluginName_);
									newSensor.SourceStreamInfo =
										sourceStreamInfo.Substring(index + ValnebexPluginName_.Length);
								}
								else
								{
									newSensor.SourceStreamInfo = id.Value;
									// Other names are cut before the plug-in name when it appears
									// after the first character, so "Door 3" followed by the
									// plug-in name becomes "Door 3". IndexOf with an empty plug-in
									// name returns 0, so those names stay whole.
									int index = newSensor.Name.ToLower().IndexOf(_connectedVMS.PluginName);
									if (index > 0)
									{
										newSensor.Name = newSensor.Name.Substring(0, index);
									}
								}
								VMSSensorList.Add(newSensor);
							}
						}
					}
					s_log.Info("Camera list received. Total: " + VMSSensorList.Count.ToString());
				}
				catch (Exception exc)
				{
					s_log.Error("Exception while retrieving camera list: ");
					s_log.Error(exc.ToString());
				}
				PluginWorkingMode = backupWorkingMode;
				if (CameraListReady != null)
				{
					CameraListReady(VMSSensorList);
				}
			}
		}

		public override void GetCameraThumbnails()
		{
			// Requests snapshots for every camera in the last VMSSensorList, by stream id.
			List<string> camList = new List<string>();
			foreach (SensorInfo sensor in VMSSensorList)
			{
				camList.Add(sensor.SourceStreamInfo);
			}
			GetCameraThumbnails(camList);

		}
		public override void GetCameraThumbnails(List<string> cameraList)
		{
			// A non-empty CameraThumbList means a snapshot run is in progress, which is asked to
			// stop. The new run is skipped when the connection disables thumbnails or has more
			// cameras than MaxThumbnails, for example 60 cameras with a limit of 50; each camera
			// then still gets UpdateSensorImage with null. Otherwise the run starts on an MTA
			// thread.
			if (!StopRetrievingCameras_ && CameraThumbList.Count > 0)
			{
				StopRetrievingCameras_ = true;
			}
			string reason;
			UpdateCurrentConnectionInfo(ConnectionInfo_.ID);
			if (!_connectedVMS.VMSConnectionInfo.FetchThumbnails)
			{
				reason = "User chose not to retrieve camera thumbnails";
			}
			else if (_connectedVMS.VMSConnectionInfo.MaxThumbnails < (ulong)cameraList.Count)
			{
				reason = string.Format("Camera thumbnails limit= {0}, camera list= {1}, not retrieving thumbnails", _connectedVMS.VMSConnectionInfo.MaxThumbnails, cameraList.Count);
			}
			else
			{
				reason = string.Empty;
			}

			if (reason != string.Empty)
			{
				s_log.Warn((reason));
				foreach (string camera in cameraList)
				{
					if (UpdateSensorImage != null)
					{
						// Still call when there is no image - used for spinner stop. Check for null image in MovementController.
						UpdateSensorImage(camera, null);
					}
				}
				return;
			}
			ThumbnailsThread_ = new Thread(() => OnGetCameraThumbnails(cameraList));
			ThumbnailsThread_.SetApartmentState(ApartmentState.MTA);
			ThumbnailsThread_.Start();
		}

		/// <summary>
		/// Polls each camera in turn: under _lockObject it requests a frame at the current time and
		/// waits up to 500 ms for the callback's Pulse (Wait releases the lock so the callback can
		/// enter), then reports CurrentImage, null if nothing came, through UpdateSensorImage. The
		/// loop ends early when StopRetrievingCameras_ is set; then the flag and list are reset,
		/// the mode restored and GetThumbnailsFinished raised.
		/// </summary>
		public void OnGetCameraThumbnails(List<string> cameraList)
		{
			UpdateCurrentConnectionInfo(ConnectionInfo_.ID);
			// The previous list object is emptied before the new one is taken; this list is also
			// what GetCameraThumbnails checks to see a run in progress.
			CameraThumbList.Clear();
			CameraThumbList = cameraList;
			if (CameraThumbList.Count < 1)
			{
				return;
			}
			CurrentCameraIndex = 0;
			// OnNewFrameReceived keeps a snapshot only in camera-list mode.
			PluginWorkingMode backupWorkingMode = PluginWorkingMode;
			PluginWorkingMode = PluginWorkingMode.CameraThumbnails;
			while (CurrentCameraIndex < CameraThumbList.Count && !StopRetrievingCameras_)
			{
				lock (_lockObject)
				{
					CurrentCamera = CameraThumbList[CurrentCameraIndex];

					GetCurrentCameraImage();

					// In case the count is 1
					if (CurrentCameraIndex != 0)
					{
						try
						{
							Monitor.Wait(_lockObject, 500);
						}
						catch (Exception e)
						{
							s_log.Error("Exception while Monitor.Wait=" + e);
						}
					}
				}
				if (UpdateSensorImage != null)
				{
					UpdateSensorImage(CurrentCamera, CurrentImage);
				}
				CurrentCameraIndex++;
			}
			PluginWorkingMode = backupWorkingMode;
			StopRetrievingCameras_ = false;
			CameraThumbList.Clear();
			if (GetThumbnailsFinished != null)
			{
				GetThumbnailsFinished(this, new EventArgs());
			}
		}
		/// <summary>
		/// Asks for one frame of CurrentCamera at the current time under a fresh request id; the
		/// callback fills CurrentImage. CurrentImage is cleared first so a camera with no frame
		/// reports null rather than the previous camera's image. Errors raise VMSConnectionError,
		/// and the loop still goes on to the next camera.
		/// </summary>
		private void GetCurrentCameraImage()
		{
			string cameraId = CurrentCamera;
			if (ValnebexPluginName_ == _connectedVMS.PluginName)
			{
				string cameraName = GetCameraName(CurrentCamera);
				// Rebuilds the id that OnGetCameras split at the marker. Example: listed id
				// "Lobby___valnebex___12" was stored as "12" under name "Lobby", and is rebuilt here
				// as "Lobby___valnebex___12".
				cameraId = cameraName + ValnebexPluginName_ + cameraId;
			}
			double ts = GetFromEpoch(DateTime.Now).TotalSeconds;
			CurrentImage = null;
			CurrentRequestId = VMSAdapterWrapper.Instance.NextRequestId;
			try
			{
				//GetRecordedFramesWrapper - works with seconds.milliseconds
				int response = VMSAdapterWrapper.GetRecordedFramesWrapper(VMSAdapterWrapper.StrToByteArray(_connectedVMS.VMSPluginGuid.ToString()),
					CurrentRequestId, VMSAdapterWrapper.StrToByteArray(cameraId), ts, ts, JPEGBuffer, JPEGBufferSize, OnNewFrame);
				if (response != 0)
				{
					s_log.Error("AdapterWrapper.GetRecordedFrames error, result=" + response.ToString());
					string result = GetErrorMessage(response);
					s_log.Error("Error message = " + result);
					if (VMSConnectionError != null)
					{
						VMSConnectionError(this, new VMSConnectionErrorArgs());
					}
				}
			}
			catch (Exception exc)
			{
				s_log.Error("Exception while getting frames.");
				s_log.Error(exc.ToString());
			}
		}

		/// <summary>
		/// Case-insensitive lookup of a sensor's name by stream id in VMSSensorList; empty when
		/// absent, which leaves the rebuilt id with just the marker and stream id.
		/// </summary>
		private string GetCameraName(string sourceStreamInfo)
		{
			foreach (SensorInfo camera in VMSSensorList)
			{
				if (camera.SourceStreamInfo.ToLower() == sourceStreamInfo.ToLower())
				{
					return camera.Name;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Message text for an adapter result code, with the adapter's last error string appended
		/// on a new line when it has one.
		/// </summary>
		private string GetErrorMessage(int result)
		{
			string resultStr = string.Empty;
			resultStr = ServerMessages.GetMessage(result);
			string lastError = GetLastError();
			if (lastError != string.Empty)
			{
				resultStr = resultStr + "\n" + lastError;
			}
			return resultStr;
		}

		/// <summary>
		/// Reads the selected plug-in's last error into a 1,000,000-byte buffer; any exception
		/// yields an empty string.
		/// </summary>
		public string GetLastError()
		{
			try
			{
				int bufSize = 1000000;
				byte[] str1 = new byte[bufSize];
				VMSAdapterWrapper.GetLastErrorStringWrapper(VMSAdapterWrapper.StrToByteArray(_connectedVMS.VMSPluginGuid.ToString()), bufSize, str1);

				return ByteArrayToStr(str1);
			}
			catch
			{
				s_log.Error("GetLastError: Execption");
				return string.Empty;
			}
		}

		#endregion camera list

		/// <summary>
		/// Decodes as ASCII, where bytes above 127 become '?', and removes every NUL, so the unused
		/// zero tail of the fixed-size buffers vanishes.
		/// </summary>
		private static string ByteArrayToStr(byte[] bytes)
		{
			ASCIIEncoding ascii = new ASCIIEncoding();
			string temp = ascii.GetString(bytes);
			temp = temp.Replace("\0", String.Empty);
			return temp;
		}

		/// <summary>
		/// Length of a local clip from the file plug-in's recording properties: the value of the
		/// property named Duration_msec, in milliseconds, so "90500" gives 1 min 30.5 s. Returns
		/// zero if the file is missing, the property is absent or reading fails.
		/// </summary>
		public TimeSpan GetClipDuration(string clipPath)
		{
			try
			{
				TimeSpan duration = TimeSpan.Zero;
				if (!File.Exists(clipPath))
				{
					return duration;
				}
				int bufSize = 100000;
				byte[] str1 = new byte[bufSize];
				VMSAdapterWrapper.GetRecordingPropertiesWrapper(VMSAdapterWrapper.StrToByteArray(VmsUtils.VAPFilePlugin.ToString()), VMSAdapterWrapper.StrToByteArray(@"file:///" + clipPath), bufSize, str1);
				string str = ByteArrayToStr(str1);
				XDocument doc = XDocument.Parse(str);
				IEnumerable<XElement> props = doc.Descendants("property");
				foreach (var prop in props)
				{
					if ((prop.Attributes("name") != null) && prop.Attributes("name").First().Value == "Duration_msec")
					{
						int durationMilliseconds = int.Parse(prop.Attributes("value").First().Value.ToString());
						duration = TimeSpan.FromMilliseconds(durationMilliseconds);
						break;
					}
				}
				return duration;
			}
			catch (Exception ex)
			{
				s_log.Error("GetLastError: Execption while retrieving clip duration");
				s_log.Error(ex);
				return TimeSpan.Zero;
			}
		}

		public override void UpdateSearchQueryStatus(bool isFinished)
		{
			// A status reported while stopped is ignored.
			if (!StopThumbs_)
			{
				_serchQueryFinished = isFinished;
			}
		}

		public override bool IsConnected
		{
			get
			{
				// The adapter is asked for this plug-in's own VMS ID on every read.
				return VMSAdapterWrapper.Instance.ConnectedToVms(ConnectionInfo_.ID);
			}
		}
	}
}
