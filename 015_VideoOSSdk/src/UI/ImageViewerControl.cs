using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Xml;
using System.Data;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Diagnostics;
using VideoOS.Sdk.SystemInformation;
using VideoOS.RemoteViewer.ImageViewerActiveXDotNet;
using VideoOS.Sdk.UI.ComInterfaces;

namespace VideoOS.Sdk.UI
{
	/// <summary>
	/// ImageViewerControl can be used for visual presentation of video from the VideoOS system.
	/// </summary>
	[
	Description(""),
    ComVisible(true),
	ClassInterface(ClassInterfaceType.None),	// Option not to use internal interface wit typelib
	Guid("7FF34DEE-613C-4c5c-BDA8-C5C4A153BD6F"),
	ComSourceInterfaces(typeof(IImageViewerControlEvents), typeof(IImageViewerControlEvents)),
	ToolboxBitmap(typeof(ImageViewerControl))
	]
	public class ImageViewerControl : UserControl, IImageViewerControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer _components;

		private SystemInformation.Camera _selectedCamera = null;
		private bool _selected = false;

		private SystemInformation.Camera _tempSelectedCamera = null;

		private SystemInformation.ConnectStates _deviceConnectionState = SystemInformation.ConnectStates.NotConnected;
		private SystemInformation.SystemInfo _systemInfo = new VideoOS.Sdk.SystemInformation.SystemInfo();

		private bool _headerVisible = true;
		private bool _displayCameraName = true;
		private bool _displayTimestamp = true;
		private bool _displayLiveIndicator = true;
		private bool _maintainImageAspectRatio = true;
		private bool _allowMouseControlledPtz = true;

		// Reconnection
		private System.Threading.Timer _tryReconnectTimer = null;

		// Playback
		private System.Windows.Forms.Timer _playbackTimer = new Timer();
		private SystemInformation.Sequence _playbackSequence = null;
		private bool _playbackRunning = false;
		private PlayDirection _playbackDirection = PlayDirection.Forward;
		private PlayModes _playbackMode = PlayModes.SingleImage;
		private TimeStartCommands _playbackStartCommand = TimeStartCommands.FromStart;
		private DateTime _playbackTime = DateTime.Now;
		private double _playbackSpeed = 1.0; // 1x
		private DateTime _playbackRealTime = DateTime.Now;

		AxVideoOS.RemoteViewer.ImageViewerActiveXDotNet.AxImageViewer _axImageViewer = null;

		private ViewerMode _mode = ViewerMode.Live;

		private bool _isOwnSysInfo = false;

		/// <summary>
		/// ImageViewerControl's constructor
		/// </summary>
		public ImageViewerControl()
		{
			// This call is required by the Designer.
			InitializeComponent();
		}

        /// <summary>
        /// Builds the decoder buffering XML from a priority (clamped to 0..10), a frame rate and a
        /// multi-CPU flag. Example: priority 6, fps 25 gives MaxDecodingFrames 50 (table 0, so
        /// fps*2), MaxSpanMilliseconds 200, and paint MaxFrames max(25*200/1000, 3) = 5.
        /// </summary>
        public XmlDocument CreateBufferingParameters(int priority, int fps, bool useMultipleCPUs)
        {
            int maxDecodingThreads = 1;
            int timeSliceHandling = 16;
            int maxDecodingFrames;
            int subSamplingLow;
            int subSamplingHigh;
            bool skipToLatest;
            int maxPaintFrames;
            int maxPaintTime;
            string adjustmentFactor = "0.005";

            // -1 is written as MaxDecodingThreads when several CPUs are allowed; otherwise a
            // single decoding thread is requested.
            if (useMultipleCPUs)
                maxDecodingThreads = -1;

            // Above 15 fps the timing resolution drops from 16 ms to 10 ms.
            if (fps > 15)
                timeSliceHandling = 10;

            // Clamping keeps the index inside the 11-entry tables, so out-of-range priorities
            // silently map to 0 or 10 instead of throwing.
            if (priority > 10) priority = 10;
            if (priority < 0) priority = 0;
            
            maxDecodingFrames = _decodedFrames[priority];
            // Table entries of zero are replaced by two seconds' worth of frames at the given fps;
            // with fps 0 this stays 0.
            if (maxDecodingFrames == 0) maxDecodingFrames = fps * 2;
            subSamplingLow = _subSamplingLow[priority];
            subSamplingHigh = _subSamplingHigh[priority];
            skipToLatest = _skipToLast[priority];
            maxPaintTime = _paintMSqueue[priority];

            // Integer arithmetic truncates, so low fps or short spans are raised to a floor of 3
            // frames; a zero span disables the paint queue entirely.
            if (_paintMSqueue[priority] == 0)
                maxPaintFrames = 0;
            else
                maxPaintFrames = Math.Max(fps*maxPaintTime/1000,3);

			MemoryStream sw = new MemoryStream();
			XmlTextWriter w = new XmlTextWriter(sw, System.Text.Encoding.UTF8);
			w.WriteStartDocument(true);
			w.WriteStartElement("Buffering");
			w.WriteStartElement("Threads");
			w.WriteStartElement("MaxDecodingThreads");
			w.WriteString(maxDecodingThreads.ToString());
			w.WriteEndElement();
			w.WriteStartElement("TimingResolutionMilliseconds");
			w.WriteString(timeSliceHandling.ToString());
			w.WriteEndElement();
			w.WriteEndElement();

			w.WriteStartElement("DecodeQueue");
			w.WriteStartElement("MaxFrames");
            w.WriteString(""+maxDecodingFrames);
			w.WriteEndElement();
			w.WriteStartElement("SubsamplingLowPercentage");
			w.WriteString(""+subSamplingLow);
			w.WriteEndElement();
			w.WriteStartElement("SubsamplingHighPercentage");
			w.WriteString(""+subSamplingHigh);
			w.WriteEndElement();
			w.WriteStartElement("SkipToLatest");
			// Lowercased so the XML carries "true"/"false" rather than the .NET "True"/"False".
			w.WriteString(skipToLatest.ToString().ToLower());
			w.WriteEndElement();
			w.WriteEndElement();

			w.WriteStartElement("PaintQueue");
			w.WriteStartElement("MaxFrames");
			w.WriteString(""+maxPaintFrames);
			w.WriteEndElement();
			w.WriteStartElement("MaxSpanMilliseconds");
			w.WriteString(""+maxPaintTime);
			w.WriteEndElement();
			w.WriteStartElement("AdjustmentFactor");
			w.WriteString(adjustmentFactor);
			w.WriteEndElement();
			w.WriteEndElement();
			
			w.WriteEndElement();
			w.Flush();

			// The stream is rewound so XmlDocument.Load reads from the beginning of what was just
			// written.
			sw.Position = 0;

			XmlDocument doc = new XmlDocument();
			doc.Load(sw);
            return doc;
        }

        /// <summary>
        /// Connect the ImageViewerControl to the system running the VideoOS software
        /// </summary>
        /// <param name="serverAddress">The address of the system to connect</param>
        /// <param name="userName">The user name</param>
        /// <param name="password">The password</param>
        /// <param name="authenticationType">Type of authorization to use when logging in to the system</param>
        /// <returns>Was connection succesful?</returns>
        public bool Connect(string serverAddress, string userName, string password, SystemInformation.AuthenticationType authenticationType)
        {
            // Marks the SystemInfo as created here, so DeInitializeComponent disconnects it on
            // dispose; the Connect overload taking an external SystemInfo clears this flag.
            _isOwnSysInfo = true;
            AttachSystemInfo(new VideoOS.Sdk.SystemInformation.SystemInfo());
            return SystemInfo.Connect(serverAddress, userName, password, authenticationType);
        }

        /// <summary>
        /// Connect the ImageViewerControl to the system
        /// </summary>
        /// <param name="systemInfo"></param>
        /// <returns>true if successful otherwise false</returns>
        public bool Connect(VideoOS.Sdk.SystemInformation.SystemInfo systemInfo)
        {
            _isOwnSysInfo = false;
            AttachSystemInfo(systemInfo);
            return _systemInfo.IsConnected;
        }

        /// <summary>
        /// Attach an already connected SystemInfo object to the ImageViewerControl
        /// </summary>
        /// <param name="systemInfo"></param>
        public void AttachSystemInfo(VideoOS.Sdk.SystemInformation.SystemInfo systemInfo)
        {
            // Rejects null before Disconnect runs, so a bad argument leaves the current connection
            // untouched.
            if (systemInfo == null)
                throw new NullReferenceException(VideoOS.Sdk.Properties.Resources.SystemInfoNull);

            // Drops any current camera connection before swapping SystemInfo, so the viewer never
            // stays bound to a camera from the previous system.
            Disconnect();
            
            _systemInfo = systemInfo;
        }

        /// <summary>
        /// Disconnect the ImageViewerControl from the system
        /// </summary>
        public void Disconnect()
        {
            // Clearing the camera makes HasSelectedDevice false, which turns most public
            // operations into no-ops until a new connect response arrives.
            _axImageViewer.Disconnect();
            _selectedCamera = null;
			DeviceConnectionState = SystemInformation.ConnectStates.NotConnected;
        }

        /// <summary>
        /// Select the camera to show 
        /// </summary>
        /// <param name="cameraName">The name of the camera to show</param>
        /// <returns>Returns true if the camera with the supplied name exists in the system, otherwise false</returns>
        public bool SelectCamera(string cameraName)
        {
            // A name not present yields null and false, without touching the current connection.
            VideoOS.Sdk.SystemInformation.Camera camera = Cameras.Contains(cameraName) ? Cameras[cameraName] : null;
            return (camera != null && SelectCamera(camera));
        }

        /// <summary>
        /// Select the camera to show 
        /// </summary>
        /// <param name="camera">The camera to show</param>
        /// <returns>Returns true if the specified camera belongs to the system, otherwise false</returns>
        public bool SelectCamera(VideoOS.Sdk.SystemInformation.Camera camera)
		{
            // Any previous camera is disconnected first, even when the new camera turns out to be
            // null or the system is offline.
            Disconnect();
            DeviceConnectionState = SystemInformation.ConnectStates.NotConnected;

            if (camera != null && SystemInfo.IsConnected)
            {
				DeviceConnectionState = SystemInformation.ConnectStates.TryingToLogOn;

                //connect
                _axImageViewer.Init();
                // Each viewer event is enabled after Init; the handlers wired in
                // InitializeComponent depend on these being on.
                _axImageViewer.SetOnConnectionLostEventStatus(1);
                _axImageViewer.SetOnConnectResponseReceivedEventStatus(1);
				_axImageViewer.SetOnDoubleClickEventStatus(1);
				_axImageViewer.SetOnClickEventStatus(1);
				_axImageViewer.SetOnImageReceivedEventStatus(1);
				_axImageViewer.SetOnMouseLeaveEventStatus(1);
				_axImageViewer.SetOnMouseHoverEventStatus(1);

				string xml_encoding = camera.Recorder.XmlEncoding;
				// The recorder's XML encoding is only applied when one is set; an empty value
				// keeps the viewer's default.
				if (xml_encoding != string.Empty)
				{
					_axImageViewer.SetXmlEncoding(xml_encoding);
				}
				
                // A nonzero result means the connect request was issued; the camera only becomes
                // selected later, when _axImageViewer_onConnectResponseReceived grants the
                // connection.
                bool tempRc = !(_axImageViewer.ConnectUsingCameraConfigurationXml(SystemInfo.UserName, SystemInfo.Password, camera.ConnectionXml) == 0);

                // Applies the appropriate states
                SetStates();

                if (tempRc)
                {
                    // The reconnect timer is created disarmed (Infinite due time) and only armed
                    // by _axImageViewer_onConnectionLost.
                    _tryReconnectTimer = new System.Threading.Timer(new System.Threading.TimerCallback(_tryReconnectTimer_Callback));
                    _tryReconnectTimer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
					// The handler is removed first, so repeated selects keep exactly one Tick
					// handler, the one DeInitializeComponent removes.
					_playbackTimer.Tick -= new EventHandler(_playbackTimer_Callback);
					_playbackTimer.Tick += new EventHandler(_playbackTimer_Callback);

                    // Held aside until the connect response; _selectedCamera stays null until
                    // access is granted.
                    _tempSelectedCamera = camera;

                    return true;
                } 
				else 
				{
					DeviceConnectionState = SystemInformation.ConnectStates.FailedToConnect;
				}
            }

            // Reached for a null camera, an offline system, or a refused connect request.
            _selectedCamera = null;
            return false;
        }

        /// <summary>
		/// Start playing live video
		/// </summary>
		public void PlayLive()
		{
			if (HasSelectedDevice)
			{
				_axImageViewer.LiveStart();
			}
		}

		/// <summary>
		/// Stop playing live video
		/// </summary>
		public void StopLive()
		{
			if (HasSelectedDevice)
			{
				_axImageViewer.LiveStop();
			}
		}

		/// <summary>
		/// 	Event handler
		/// </summary>
		public event System.EventHandler SequenceEnded;


		/// <summary>
		/// Stops live video and clears the known sequence so the next alarms callback rebuilds it
		/// around the new position before playback resumes.
		/// </summary>
		internal void SetupPlayback(GotoCommands command, TimeStartCommands startCommand, PlayModes playMode, PlayDirection direction)
		{
			if (HasSelectedDevice)
			{
				_playbackStartCommand = startCommand;
				PlaybackDirection = direction;
				PlaybackMode = playMode;
				_axImageViewer.LiveStop();
				_playbackSequence = null;
				// fireEvent true re-enables ImageReceived, which in turn requests alarms and
				// restarts the playback timer.
				Goto(command, true);
			}
		}

		internal void SetupPlayback(DateTime time, TimeStartCommands startCommand, PlayModes playMode, PlayDirection direction)
		{
			if (HasSelectedDevice)
			{
				PlaybackTime = time;
				PlaybackStartCommand = startCommand;
				PlaybackMode = playMode;
				PlaybackDirection = direction;
				_axImageViewer.LiveStop();
				_playbackSequence = null;
				Goto(time, true);
			}
		}

        /// <summary>
        /// Start playback (in the mode set in the Playback mode).
        /// </summary>
        public void StartPlayback()
        {
            // Only flags playback as running; the timer itself starts in
            // _axImageViewer_onAlarmsReceived once the sequence around the current image is known.
            if (Mode == ViewerMode.Browse) 
            {
                _axImageViewer.LiveStop();
                _playbackRunning = true;
            }
        }

        /// <summary>
        /// Stop playback (stays at the image)
        /// </summary>
        public void StopPlayback()
        {
            _playbackTimer.Stop();
            _playbackRunning = false;
			// Resetting makes the next tick advance by one nominal interval instead of the whole
			// paused gap.
			_lastUpdate = DateTime.MinValue;
        }



        /// <summary>
		/// Saves a jpg image to fileName. If fileName already exists it is first deleted.
		/// </summary>
		/// <param name="fileName">A fileName (including full path) that the image will be stored in.</param>
		/// <param name="overWrite">Must be true to overwrite an existing file.</param>
		public void SaveJpg(string fileName, bool overWrite)
		{
			if (HasSelectedDevice)
			{
				if (File.Exists(fileName) && overWrite == false)
					return;

				// Creating then deleting the file checks that the path is writable before grabbing
				// the frame; an exception here aborts the save.
				FileStream f = File.Create(fileName);
				f.Close();

				File.Delete(fileName);

				// Live-image events are paused while the frame is copied and turned back on
				// afterwards.
				_axImageViewer.SetOnLiveImageDisplayedEventStatus(0);
				object data = null;
				long size = 0;
				short width = 0, height = 0;
				short bitsperpixel = 0;
				short ret = _axImageViewer.GetCurrentDisplayedImageAsBitmap2(2, 1, ref data, ref size, ref width, ref height, ref bitsperpixel);
				// A zero result means no frame was obtained, so no file is written.
				if (ret != 0)
				{
					// The Bitmap reads the pixels in place, so the buffer stays pinned until the
					// Bitmap is disposed. Rows are padded to whole 4-byte words.
					GCHandle gch = GCHandle.Alloc(data,GCHandleType.Pinned);
					Bitmap b = new Bitmap(width,height,(width*bitsperpixel+31)/32*4,System.Drawing.Imaging.PixelFormat.Format24bppRgb,gch.AddrOfPinnedObject());
					b.Save(fileName, System.Drawing.Imaging.ImageFormat.Jpeg);
					b.Dispose();
					gch.Free();
				}
				_axImageViewer.SetOnLiveImageDisplayedEventStatus(1);
			}
		}

        /// <summary>
        /// Goto a certain time in the recording
        /// </summary>
        /// <param name="time">The specific time to GOTO</param>
        public void Goto(DateTime time)
        {
            Goto(time, false);
        }

        /// <summary>
        /// Goto a certain time in the recording
        /// </summary>
        /// <param name="time">The specific time to GOTO</param>
        /// <param name="fireEvent">Sets behavior of eventfiring</param>
        public void Goto(DateTime time, bool fireEvent)
        {
            // The image-received event is switched on or off for this jump only, which decides
            // whether the alarm lookup and playback restart follow.
            if (fireEvent)
                _axImageViewer.SetOnImageReceivedEventStatus(1);
            else
                _axImageViewer.SetOnImageReceivedEventStatus(0);

            _axImageViewer.GoTo(TimeConverter.ToDouble(time));
        }

        /// <summary>
        /// Goto a certain position in the recording based on a command
        /// </summary>
        /// <param name="command">GotoStart, GotoEnd, GotoNext, GotoPrevious, GotoNextSequence, GotoPreviousSequence</param>
        public void Goto(GotoCommands command)
        {
            Goto(command, false);
        }

        /// <summary>
        /// Goto a certain position in the recording based on a command
        /// </summary>
        /// <param name="command">GotoStart, GotoEnd, GotoNext, GotoPrevious, GotoNextSequence, GotoPreviousSequence</param>
        /// <param name="fireEvent">Sets behavior of eventfiring</param>
        public void Goto(GotoCommands command, bool fireEvent)
        {
            if (fireEvent)
                _axImageViewer.SetOnImageReceivedEventStatus(1);
            else
                _axImageViewer.SetOnImageReceivedEventStatus(0);

            // The event flag above is set even without a device; the jump itself only happens with
            // one.
            if (HasSelectedDevice)
            {
                switch (command)
                {
                    case GotoCommands.GotoStart: _axImageViewer.Begin();
                        break;
                    case GotoCommands.GotoEnd: _axImageViewer.End();
                        break;
                    case GotoCommands.GotoNext: _axImageViewer.Next();
				        break;
                    case GotoCommands.GotoPrevious: _axImageViewer.Previous();
                        break;
                    case GotoCommands.GotoNextSequence: _axImageViewer.NextSequence();
                        break;
                    case GotoCommands.GotoPreviousSequence: _axImageViewer.PreviousSequence();
                        break;
                }
            }
        }


        /// <summary>
        /// Sets or gets the play mode
        /// </summary>
        public PlayModes PlaybackMode
        {
            get { return _playbackMode; }
            set { _playbackMode = value; }
        }

		/// <summary>
        /// Sets or gets the playback direction
        /// </summary>
        public PlayDirection PlaybackDirection
        {
            get { return _playbackDirection; }
            set { _playbackDirection = value; }
        }

		/// <summary>
		/// Sets or gets where playback starts within a sequence
		/// </summary>
		public TimeStartCommands PlaybackStartCommand
		{
			get { return _playbackStartCommand; }
			set { _playbackStartCommand = value; }
		}

        /// <summary>
        /// Sets or gets the time used for playback
        /// </summary>
        public DateTime PlaybackTime
        {
            get { return _playbackTime; }
            set 
            {
                // Ignored outside Browse mode: the value is neither stored nor applied.
                if (Mode == ViewerMode.Browse)
                {
					_playbackTime = value;

					if (HasSelectedDevice)
					{
						_axImageViewer.LiveStop();
						_playbackSequence = null;
						Goto(_playbackTime, true);
					}
                }
            }
        }

        /// <summary>
        /// Sets or gets the playback speed as a multiple from real time, default 1.0 (real time).
        /// </summary>
        public double PlaybackSpeed
        {
            get { return _playbackSpeed; }
            set { _playbackSpeed = value; }
        }


		/// <summary>
		/// Operationmode for the control (Live or Browse)
		/// </summary>
		public ViewerMode Mode
		{
			get { return _mode; }
			// Switching to Live stops the playback timer and resumes live video; any other mode
			// just stops live.
			set
			{
				_mode = value;
				if (_mode == ViewerMode.Live)
				{
					_playbackTimer.Stop();
					_playbackRunning = false;
					_axImageViewer.LiveStart();
				}
				else
				{
					_axImageViewer.LiveStop();
				}
			}
		}

        /// <summary>
		/// Gets hold of the ImageViewer object enabling use of functionality like AVI Export
		/// that is not supported natively through the ImageViewerControl.
		/// </summary>
		public VideoOS.RemoteViewer.ImageViewerActiveXDotNet.ImageViewer ImageViewerOcx 
		{
			get
			{
				try
				{
					// Returns null rather than throwing when the underlying OCX cannot be
					// obtained.
					return _axImageViewer.GetOcx() as VideoOS.RemoteViewer.ImageViewerActiveXDotNet.ImageViewer;
				}
				catch
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Gets the ImageViewer object when a device is selected, otherwise null.
		/// </summary>
		public VideoOS.RemoteViewer.ImageViewerActiveXDotNet.ImageViewer ImageViewerActiveX 
		{
			get
			{
				if (HasSelectedDevice)
					return _axImageViewer.GetOcx() as VideoOS.RemoteViewer.ImageViewerActiveXDotNet.ImageViewer;
				else
					return null;
			}
		}

        /// <summary>
        /// Sets/gets the selectionstate of the ImageViewerControl
        /// </summary>
		[DefaultValue(false)]
        public bool IsSelected
        {
            get { return _selected; }
            set 
            {
                _selected =  value;
                // Only forwarded to the viewer while connected; otherwise only the field changes.
                if (IsConnected) 
                    _axImageViewer.SetSelectedStatus((short) (_selected ? 1 : 0));
            }
        }

        /// <summary>
        /// Sets if the header is visible
        /// </summary>
        public bool HeaderVisible
        {
            get { return _headerVisible; }
            set { _headerVisible = value; SetStates(); }
        }

        /// <summary>
        /// Sets if the camera name is visible in the header
        /// </summary>
        public bool DisplayCameraName
        {
            get { return _displayCameraName; }
            set { _displayCameraName = value; SetStates(); }
        }

        /// <summary>
        /// Sets if the timestamp is visible in the header
        /// </summary>
        public bool DisplayTimestamp
        {
            get { return _displayTimestamp; }
            set { _displayTimestamp = value; SetStates(); }
        }

        /// <summary>
        /// Sets if the live indicator is visible in the header
        /// </summary>
        public bool DisplayLiveIndicator
        {
            get { return _displayLiveIndicator; }
            set { _displayLiveIndicator = value; SetStates(); }
        }

		/// <summary>
		/// Sets if the image is displayed, maintaining the original aspect ratio
		/// </summary>
		public bool MaintainImageAspectRatio
		{
			get { return _maintainImageAspectRatio; }
			set { _maintainImageAspectRatio = value; SetStates(); }
		}

		/// <summary>
        /// Sets or gets whether pan tilt zoom can be controlled with the mouse in the image. Defaults to true.
        /// </summary>
        public bool AllowMouseControlledPtz
        {
            get { return _allowMouseControlledPtz; }
            set
            {
                _allowMouseControlledPtz = value; 
                _axImageViewer.SetAllowMouseControlledPtzStatus(_allowMouseControlledPtz?(short) 1:(short)0);
            }
        }

		/// <summary>
        /// Sets and gets the device the ImageViewerControl currently is set to show
        /// </summary>
        public VideoOS.Sdk.SystemInformation.Camera SelectedDevice
        {
            get { return _selectedCamera; }
            set { SelectCamera(value); }
        }

        /// <summary>
        /// Gets the SystemInformation object currently used by the control
        /// </summary>
        public VideoOS.Sdk.SystemInformation.SystemInfo SystemInfo
        {
            get { return _systemInfo; }
        }

        /// <summary>
        /// Returns <c>true</c> if the ImageViewerControl is connected to a system and has a device selected, otherwise <c>false</c>
        /// </summary>
        public bool HasSelectedDevice
        {
			// Both conditions are needed: SelectedDevice is set only after a granted connect
			// response.
			get { return (SystemInfo.IsConnected && SelectedDevice != null); }
        }

        /// <summary>
        /// Returns <c>true</c> if the ImageViewerControl is connected to a system, otherwise <c>false</c>
        /// </summary>
		[Browsable(false)]
        public bool IsConnected
        {
			get { return _systemInfo.IsConnected; }
        }

		public VideoOS.Sdk.SystemInformation.ConnectStates DeviceConnectionState
		{
			get {return _deviceConnectionState;}
			private set
			{
				// The change event is raised only when the state actually changes.
				if (_deviceConnectionState != value)
				{
					_deviceConnectionState = value;
					OnDeviceConnectionStateChanged(new VideoOS.Sdk.SystemInformation.ConnectionStateChangedEventArgs(value));
				}
			}
		}

		private ConnectionStateChangedEventHandler _onConnectionStateChanged;
        /// <summary>
		/// 	ConnectionStateChanged-Event
		/// </summary>
		public event VideoOS.Sdk.SystemInformation.ConnectionStateChangedEventHandler ConnectionStateChanged
		{
			add { _onConnectionStateChanged += value; }
			remove { _onConnectionStateChanged -= value; }
		}
        
        /// <summary>
		/// Gets a collection of all the cameras currently available in the system based on the credentials 
		/// entered when connecting to the system
		/// </summary>
		public VideoOS.Sdk.SystemInformation.CameraCollection Cameras
		{
			get {return _systemInfo.Cameras;}
		}

        /// <summary>
		/// 	OnImageReceived-Event
		/// </summary>
		private ImageReceivedEventHandler _onImageReceived;
		/// <summary>
		/// 	OnImageReceived-Event
		/// </summary>
		public event ImageReceivedEventHandler ImageReceived
		{
			add { _onImageReceived += value; }
			remove { _onImageReceived -= value; }
		}

        #region Component Designer generated code
        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
        protected override void Dispose( bool disposing )
        {
            DeInitializeComponent();
			if(disposing && (_components != null) )
            {
                _components.Dispose();
            }
            base.Dispose( disposing );
        }

		private void SetStates()
		{
            _axImageViewer.SetShowImageHeaderStatus((short)(HeaderVisible?1:0), (short)(DisplayCameraName?1:0), (short)(DisplayTimestamp?1:0), (short)(DisplayLiveIndicator?1:0));
			_axImageViewer.SetMaintainImageAspectRatioStatus((short)(MaintainImageAspectRatio?1:0));
		}


		private void _axImageViewer_onAlarmsReceived(object sender, AxVideoOS.RemoteViewer.ImageViewerActiveXDotNet._DImageViewerEvents_onAlarmsReceivedEvent e)
		{
			// Re-enables alarm events so the next image lookup reports again.
			_axImageViewer.SetOnAlarmsReceivedEventStatus(1);
            XmlDocument temp = new XmlDocument();
            temp.XmlResolver = null;
            // External entity resolution is disabled before parsing the server's alarm XML.
            temp.LoadXml(e.bstrAlarms);

            // should be only one entry, but anyway
            XmlElement el = temp.SelectSingleNode("alarms/alarm") as XmlElement;
            // A reply without an alarm, e.g. at a time without a recorded sequence, sets up no
            // sequence.
            if (el == null)
                return;
            string startTime = el.GetAttribute("startTime");
            string triggerTime = el.GetAttribute("alarmTime");
            string endTime = el.GetAttribute("endTime");

            _playbackSequence = new Sequence(TimeConverter.FromString(startTime),TimeConverter.FromString(triggerTime),TimeConverter.FromString(endTime));
			// The start position is chosen only when playback is running. Forward play starts at
			// the sequence begin, trigger or the current time (moved up to the begin if earlier);
			// backward play always starts at the end.
			if (_playbackRunning)
			{
				if (_playbackDirection == PlayDirection.Forward)
				switch (_playbackStartCommand)
				{
					case TimeStartCommands.FromStart: _playbackTime = _playbackSequence.BeginTime; break;
					case TimeStartCommands.FromTrigger: _playbackTime = _playbackSequence.TriggerTime; break;
					case TimeStartCommands.FromTime: if (_playbackTime<_playbackSequence.BeginTime) _playbackTime = _playbackSequence.BeginTime; break;
				}
				else
					_playbackTime = _playbackSequence.EndTime;

				_playbackRealTime = DateTime.Now;
				// 40 ms ticks give about 25 updates per second.
				_playbackTimer.Interval = 40;
				_playbackTimer.Start();
			}
		}

		private void _axImageViewer_onAviInfoReceived(object sender, AxVideoOS.RemoteViewer.ImageViewerActiveXDotNet._DImageViewerEvents_onAviInfoReceivedEvent e)
        {
		}

		private void _axImageViewer_onClick(object sender, System.EventArgs e)
		{
			OnClick(e);
		}

		private void _axImageViewer_onDoubleClick(object sender, System.EventArgs e)
		{
			OnDoubleClick(e);
		}

		private void _axImageViewer_onMouseLeave(object sender, System.EventArgs e)
		{
			OnMouseLeave(e);
		}

		private void _axImageViewer_onMouseHover(object sender, System.EventArgs e)
		{
			OnMouseHover(e);
		}

		/// <summary>
		/// The state field is set directly, so no ConnectionStateChanged event is raised for the
		/// loss; a retry is scheduled one second later.
		/// </summary>
		private void _axImageViewer_onConnectionLost(object sender, System.EventArgs e)
		{
			SystemInfo.Invalidated = true;

			_deviceConnectionState = SystemInformation.ConnectStates.NotConnected;

			_tryReconnectTimer.Change(1000, System.Threading.Timeout.Infinite);
        }


        private void _tryReconnectTimer_Callback(object state)
        {
            // System.Threading.Timer calls back on a pool thread, so the work is marshalled onto
            // the UI thread that owns the ActiveX control.
            if (this.InvokeRequired)
            {
                System.Threading.TimerCallback cb = new System.Threading.TimerCallback(_tryReconnectTimer_Callback);
                this.Invoke(cb, new object[] {state});
                return;
            }

            // This will try to login, if success SystemInfo.Token will change
            SystemInfo.TryReconnect();

            // A non-empty token means the login worked; the camera is then reconnected. Otherwise
            // the timer is re-armed for another try in 3 seconds.
            if (SystemInfo.Token != "")
            {
                // move on
                if (this.HasSelectedDevice)
                {
					string xml_encoding = this.SelectedDevice.Recorder.XmlEncoding;
					if (xml_encoding != string.Empty)
					{
						_axImageViewer.SetXmlEncoding(xml_encoding);
					}
                    _axImageViewer.ConnectUsingCameraConfigurationXml(SystemInfo.UserName, SystemInfo.Password, SelectedDevice.ConnectionXml);
                }

            }
            else
            {
                // keep trying
                _tryReconnectTimer.Change(3000, System.Threading.Timeout.Infinite);  // Keep trying
            }
        }

        private DateTime _lastUpdate = DateTime.MinValue;

		/// <summary>
		/// Advances playback time by elapsed wall time times speed; a TimeSpan tick is 100 ns, so
		/// milliseconds times 10000. Example: speed 2 and 40 ms elapsed gives 800000 ticks, 80 ms
		/// of recording.
		/// </summary>
		private void _playbackTimer_Callback(object myObject, EventArgs myEventArgs) 
		{
			_playbackRealTime = DateTime.Now;

			double nanoTime = 0.0;
			// The first tick after start or stop has no previous timestamp, so the nominal timer
			// interval is used.
			if (_lastUpdate == DateTime.MinValue)
			{
				nanoTime = _playbackSpeed * _playbackTimer.Interval * 10000;
			}
			else
			{
				nanoTime = _playbackSpeed * (_playbackRealTime - _lastUpdate).TotalMilliseconds * 10000;
			}
			if (_playbackDirection == PlayDirection.Forward)
				_playbackTime += new TimeSpan((long) nanoTime);
			else
				_playbackTime -= new TimeSpan((long) nanoTime);

			UpdatePlayback(_playbackTime);
			_lastUpdate = _playbackRealTime;
		}

        internal void UpdatePlayback(DateTime time)
        {
			// A time differing from the current one sets the direction from its sign; an equal
			// time keeps the direction.
			if (time != _playbackTime)
			{
				if (time>_playbackTime)
					_playbackDirection = PlayDirection.Forward;
				else
					_playbackDirection = PlayDirection.Backward;
			}
            _playbackTime = time;
            if (_playbackSequence != null)
            {
                switch (_playbackMode)
                {
                    case PlayModes.CurrentSequence:
                        // The bounds are exclusive, so reaching the begin or end time itself
                        // counts as leaving the sequence.
                        if (time > _playbackSequence.BeginTime && time < _playbackSequence.EndTime)
                        {
							Goto(_playbackTime);
                        }
                        else
                        {
							_playbackRunning = false;
							_playbackTimer.Stop();
							// Exceptions from SequenceEnded subscribers are traced and swallowed
							// so they cannot break the timer tick.
							try
							{
								if (SequenceEnded != null)
									SequenceEnded(this, new EventArgs());
							}
							catch (Exception e)
							{
								Trace.WriteLine(e.GetType() + ": " + e.Message + "\n" + e.StackTrace);
							}
                        }
                        break;
                    case PlayModes.RepeatSequence:
                        if (time > _playbackSequence.BeginTime && time < _playbackSequence.EndTime)
                        {
							Goto(_playbackTime);
                        }
                        else
                        {
							_playbackTimer.Stop();
							// Restarts at the sequence begin; returning skips the Goto for the
							// out-of-range time.
							SetupPlayback(_playbackSequence.BeginTime, _playbackStartCommand, _playbackMode, _playbackDirection);
							return;
                        }
                        break;
                    case PlayModes.MultipleSequences:
                        if (time > _playbackSequence.BeginTime && time < _playbackSequence.EndTime)
                        {
							Goto(_playbackTime);
                        }
                        else
                        {
							_playbackTimer.Stop();
							SetupPlayback(GotoCommands.GotoNextSequence, _playbackStartCommand, _playbackMode, _playbackDirection);
							return;
                        }
                        break;
                    case PlayModes.MultipleSequencesBackwards:
                        if (time > _playbackSequence.BeginTime && time < _playbackSequence.EndTime)
                        {
							Goto(_playbackTime);
                        }
                        else
                        {
							_playbackTimer.Stop();
							SetupPlayback(GotoCommands.GotoPreviousSequence, _playbackStartCommand, _playbackMode, _playbackDirection);
							return;
                        }
                        break;
                }
            }
		}
		#endregion

		private void _axImageViewer_onConnectResponseReceived(object sender, AxVideoOS.RemoteViewer.ImageViewerActiveXDotNet._DImageViewerEvents_onConnectResponseReceivedEvent e)
        {
            // 0 means refused, anything else granted; only on grant does the pending camera become
            // selected.
            if (e.bConnectionGranted != 0)	// 0=fail, 1=success
            {
                _selectedCamera = _tempSelectedCamera;
				DeviceConnectionState = SystemInformation.ConnectStates.Connected;
			}
            else
            {
                _selectedCamera = null;
				DeviceConnectionState = SystemInformation.ConnectStates.FailedToLogOn;
			}
		}

		private void _axImageViewer_onImageReceived(object sender, AxVideoOS.RemoteViewer.ImageViewerActiveXDotNet._DImageViewerEvents_onImageReceivedEvent e)
		{
            // Turned off so one Goto yields one ImageReceived; the Goto overloads turn it back on.
            _axImageViewer.SetOnImageReceivedEventStatus(0);
            OnImageReceived(new ImageReceivedEventArgs(TimeConverter.FromString(e.bstrImageMilliseconds)));
		}
        #region Event handling and rising

		/// <summary>
		/// Raises the device connection state changed event
		/// </summary>
		/// <param name="e">Values containing the state of the connection</param>
		protected void OnDeviceConnectionStateChanged(VideoOS.Sdk.SystemInformation.ConnectionStateChangedEventArgs e)
		{
			if (_onConnectionStateChanged != null)
			{
				// Live start and stop on a fresh connection runs only when someone listens to
				// ConnectionStateChanged.
				if (e.ConnectionState == VideoOS.Sdk.SystemInformation.ConnectStates.Connected)
				{
					// Hack to allow for correct playback recordingline after new connection
					_axImageViewer.LiveStart();
					_axImageViewer.LiveStop();
				}
				_onConnectionStateChanged(this, e);
			}
		}

        /// <summary>
		/// Raises an ImageReceived event
		/// </summary>
		/// <param name="e">Values containing context of time of the image being displayed</param>
		private void OnImageReceived(ImageReceivedEventArgs e)
		{
            // make sure that Alarm events are handled prior to ImageReceived events...
            _axImageViewer.SetOnImageReceivedEventStatus(0);
            // Alarms around the image time are requested before subscribers see ImageReceived, so
            // the playback sequence is set up first.
            _axImageViewer.SetOnAlarmsReceivedEventStatus(1);
            _axImageViewer.GetAlarmsAround(TimeConverter.ToDouble(e.Time), 1, 10);

		    if (_onImageReceived != null)
			{
				_onImageReceived(this, e);
			}
        }
        #endregion

        private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ImageViewerControl));
            this._axImageViewer = new AxVideoOS.RemoteViewer.ImageViewerActiveXDotNet.AxImageViewer();
            ((System.ComponentModel.ISupportInitialize)(this._axImageViewer)).BeginInit();
            this.SuspendLayout();
            // 
            // _axImageViewer
            // 
            this._axImageViewer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._axImageViewer.Enabled = true;
            this._axImageViewer.Location = new System.Drawing.Point(0, 0);
            this._axImageViewer.Name = "_axImageViewer";
            this._axImageViewer.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("_axImageViewer.OcxState")));
            this._axImageViewer.Size = new System.Drawing.Size(150, 150);
            this._axImageViewer.TabIndex = 0;
			this._axImageViewer.onAlarmsReceived += new AxVideoOS.RemoteViewer.ImageViewerActiveXDotNet._DImageViewerEvents_onAlarmsReceivedEventHandler(this._axImageViewer_onAlarmsReceived);
            this._axImageViewer.onConnectResponseReceived += new AxVideoOS.RemoteViewer.ImageViewerActiveXDotNet._DImageViewerEvents_onConnectResponseReceivedEventHandler(this._axImageViewer_onConnectResponseReceived);
            this._axImageViewer.onImageReceived += new AxVideoOS.RemoteViewer.ImageViewerActiveXDotNet._DImageViewerEvents_onImageReceivedEventHandler(this._axImageViewer_onImageReceived);

			this._axImageViewer.onConnectionLost += new System.EventHandler(this._axImageViewer_onConnectionLost);
			this._axImageViewer.onClick += new System.EventHandler(this._axImageViewer_onClick);
			this._axImageViewer.onDoubleClick += new System.EventHandler(this._axImageViewer_onDoubleClick);
			this._axImageViewer.onMouseLeave += new System.EventHandler(this._axImageViewer_onMouseLeave);
			this._axImageViewer.onMouseHover += new System.EventHandler(this._axImageViewer_onMouseHover);
			this.Controls.Add(this._axImageViewer);
            this.Name = "ImageViewerControl";
            ((System.ComponentModel.ISupportInitialize)(this._axImageViewer)).EndInit();
            this.ResumeLayout(false);

        }

		/// <summary>
		/// Internal use only
		/// </summary>
        public void DeInitializeComponent()
        {
            if (_isOwnSysInfo)
            {
                _systemInfo.Disconnect();
            }

            _axImageViewer.onImageReceived -= new AxVideoOS.RemoteViewer.ImageViewerActiveXDotNet._DImageViewerEvents_onImageReceivedEventHandler(this._axImageViewer_onImageReceived);
            _axImageViewer.onConnectResponseReceived -= new AxVideoOS.RemoteViewer.ImageViewerActiveXDotNet._DImageViewerEvents_onConnectResponseReceivedEventHandler(this._axImageViewer_onConnectResponseReceived);
			_axImageViewer.onConnectionLost -= new System.EventHandler(this._axImageViewer_onConnectionLost);
            _axImageViewer.onAlarmsReceived -= new AxVideoOS.RemoteViewer.ImageViewerActiveXDotNet._DImageViewerEvents_onAlarmsReceivedEventHandler(this._axImageViewer_onAlarmsReceived);

			_axImageViewer.onClick -= new System.EventHandler(this._axImageViewer_onClick);
			_axImageViewer.onDoubleClick -= new System.EventHandler(this._axImageViewer_onDoubleClick);
			_axImageViewer.onMouseLeave -= new System.EventHandler(this._axImageViewer_onMouseLeave);
			_axImageViewer.onMouseHover -= new System.EventHandler(this._axImageViewer_onMouseHover);

			this._playbackTimer.Tick -= new EventHandler(_playbackTimer_Callback);

            if (this._tryReconnectTimer != null)
            {
                this._tryReconnectTimer.Dispose();
            }

            if (_playbackTimer != null)
            {
                _playbackTimer.Dispose();
            }
        }

        #region ComRegistration
		/// <summary>
		/// Internal use only
		/// </summary>
        [ComRegisterFunction()]
        static void ComRegister(Type t) 
		{
            Register.ComRegister(t);
		}

		/// <summary>
		/// Internal use only
		/// </summary>
        [ComUnregisterFunction()]
        static void ComUnregister(Type t) 
		{
            Register.ComUnregister(t);
		}
        #endregion

        #region Pipeline dynamic functionality - static values
        /// <summary>
        /// Per-priority tuning tables, indexed 0..10 by CreateBufferingParameters after clamping,
        /// so each array must keep exactly 11 entries. A zero in _decodedFrames means "derive from
        /// fps"; a zero in _paintMSqueue turns the paint queue off.
        /// </summary>
        static readonly int[] _decodedFrames = {   2,    5,   10,  0, 0, 0, 0, 0, 0, 0, 0 };
        static readonly int[] _subSamplingLow = {  0,    0,    0, 10,10,10,10,10,10,10,10 };
        static readonly int[] _subSamplingHigh = { 0,    0,    0, 25,35,35,35,35,35,35,35 };
        static readonly bool[] _skipToLast = {  true, true, true,false,false,false,false,false,false,false,false };
        static readonly int[] _paintMSqueue = {    0,    0,    0,50,50,100,200,500,1000,2000,4000 };
 		#endregion
    }

}
