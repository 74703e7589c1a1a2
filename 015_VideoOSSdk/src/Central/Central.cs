using System;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Diagnostics;
using System.Threading;
using System.Runtime.InteropServices;
using System.Timers;
using System.Globalization;
using System.Collections.Generic;
using System.Net.Security;
using VideoOS.Sdk.Central.ComInterfaces;
using VideoOS.Sdk.SystemInformation;

namespace VideoOS.Sdk.Central
{
    /// <summary>
    /// The Central class allows access to surveillance central information from a C# application. 
    /// </summary>
    [Guid("82EA3249-D48F-4f90-9B5D-B28E00DD1346")]
    [ComSourceInterfaces(typeof(ICentralEvents))]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ToolboxBitmapAttribute(typeof(Central))]
    [Description("Providces access central information from a Fabrikam XProtect server")]
    public class Central : Component, ICentral
	{
        /// <summary>
        /// The Unicode and UTF-8 envelopes differ only in their line breaks. Run picks one per
        /// session.
        /// </summary>
        private const string XMLstartUnicode = "<?xml version=\"1.0\"?>\r\n" +
                                               "<milestoneSurveillance protocolVersion=\"2.0\">";
        private const string XMLendUnicode = "</milestoneSurveillance>\r\n";

        private const string XMLstartUTF8 = "<?xml version=\"1.0\"?>" +
                                            "<milestoneSurveillance protocolVersion=\"2.0\">";
        private const string XMLendUTF8 = "</milestoneSurveillance>";

        private System.ComponentModel.IContainer components;
        private string XMLstart;
        private string XMLend;
        private ThreadStart threadStart;
        private System.Threading.Thread thread;
        private bool _shutDown;
        private int _replyId;
        private CentralSession _session;
        private DateTime _lastAliveTime;
        private string _serverAddress;
        private const string LOGIN_TOKEN = "197001";
        private const string STATUS_TOKEN = "197002";
        private const string STATUSLIST_TOKEN = "197003";
        private const string CAMERASTATISTICS_TOKEN = "1980001";
        private SystemStatus _systemStatus;
        private CameraStatistics _cameraStatistics;
        private int _systemInfoUpdateInterval;
        private System.Windows.Forms.WindowsFormsSynchronizationContext _synchronizationContext = new System.Windows.Forms.WindowsFormsSynchronizationContext();

        private System.Timers.Timer _aliveTimer;
        private string _userName = "";
        private string _password = "";
        private bool _unicodeChar = true;
        private bool _firstTime = true;
        /// <summary>
        /// -1 means the server has not yet supplied an interval, and the alive check stays inactive
        /// until it does.
        /// </summary>
        private int _aliveInterval = -1;
        private ConnectStates _connectState = ConnectStates.NotConnected;
        private List<CentralDevice> _deviceList = new List<CentralDevice>();

        #region event handler delegates

        /// <summary>
        /// A SystemStatusEventHandler event is generated with this delegate when a new SystemStatus is available.
        /// </summary>
        /// <param name="sender"> </param>
        /// <param name="e"></param>
        public delegate void SystemStatusEventHandler(object sender, SystemStatusEventArgs e);

        /// <summary>
        /// A CameraStatisticsEventHandler event is generated with this delegate when a new CameraStatistics is available.
        /// </summary>
        /// <param name="sender"> </param>
        /// <param name="e"></param>
        public delegate void CameraStatisticsEventHandler(object sender, CameraStatisticsEventArgs e);

        /// <summary>
        /// A DeviceEventHandler event is generated with this delegate when a new Device event is available.
        /// </summary>
        /// <param name="sender"> </param>
        /// <param name="e"></param>
        public delegate void DeviceEventHandler(object sender, DeviceEventArgs e);

        #endregion
        
        #region class members and constructors
		
		/// <summary>
        /// Create an instance of the Central class.
        /// </summary>
        public Central()
		{
			InitializeComponent();
		}

        /// <summary>
        /// Create an instance of the Central class and add it to the list of components.
        /// </summary>
        /// <param name="container">The container this component should be a part of.</param>
        public Central(IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

        protected override void Dispose(bool disposing)
        {
            // Close runs inside the try, so base.Dispose still runs even if tearing down the
            // connection throws.
            try
            {
                Thread.Sleep(100);
                this.Close();
                Thread.Sleep(100);

                if (disposing && components != null)
                {
                    components.Dispose();
                }

                if (disposing)
                {
                    _synchronizationContext.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
	
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
		#region methods
        /// <summary>
        /// Is true if the video system is successfully connected.
        /// </summary>
        [Browsable(false)]
        public bool IsConnected
        {
            get
            {
                return ConnectionState == ConnectStates.Connected;
            }
        }

        [Browsable(false)]
        public ConnectStates ConnectionState
        {
            get
            {
                return _connectState;
            }
            private set
            {
                // Setting the same state again raises nothing, so repeated TryingToLogOn or
                // NotConnected assignments are silent.
                if (value != _connectState)
                {
                    // The event is raised before the field is assigned. Handlers that read
                    // ConnectionState still see the previous state, and the new state is only in
                    // the event args.
                    OnConnectionStateChanged(new ConnectionStateChangedEventArgs(value));
                    _connectState = value;
                }
            }
        }
		
		/// <summary>
        /// The Devices member contains the list of known central devices. The collection is updated each time a 
        /// new SystemStatus is received.
		/// </summary>
		[Browsable(false)]
		public CentralDeviceCollection Devices
        {
            get
            {
                // Each read returns a new collection built over the current list.
                return new CentralDeviceCollection(_deviceList);
            }
        }

        /// <summary>
        /// Frequency of SystemStatus update in seconds.
        /// </summary>
        [Browsable(true)]
        public int SystemInfoUpdateInterval
        {
            get { return _systemInfoUpdateInterval; }
            set
            {
                // While connected, a new interval is sent to the server immediately. Otherwise it
                // is only stored, and HandleStatus sends it on the next connect.
                if (_systemInfoUpdateInterval != value)
                {
                    // connection happens once after load, update interval is preserved after connection loss
                    if (ConnectionState == ConnectStates.Connected)
                    {
                        // change update interval while connected 
                        RequestSystemInfo(value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                    _systemInfoUpdateInterval = value;
                }
            }
        }

        /// <summary>
        /// Null until the first system info message has been handled.
        /// </summary>
        public SystemStatus CurrentSystemStatus
        {
            get
            {
                return _systemStatus;
            }
        }

        /// <summary>
        /// Maximum time in seconds between alive commands from central.
        /// </summary>
        [Browsable(false)]
        public int AliveInterval
        {
            get
            {
                return _aliveInterval;
            }
            private set
            {
                if (_aliveInterval != value)
                {
                    _aliveInterval = value;
                    // A changed interval restarts the silence clock, so the new interval is
                    // measured from now and not from an older alive message.
                    _lastAliveTime = DateTime.Now;
                }
            }
        }

        #endregion

        #region central requests

        /// <summary>
		/// Attempts to connect to the central server.
		/// </summary>
		/// <param name="serverAddress">Full address of the central server on the form: http://server:port/central/
		/// or https://server:port/central/ If https is used the security certificate must be valid.</param>
		/// <param name="userName">Username for authentication.</param>
		/// <param name="password">Password for authentication.</param>
		/// <returns></returns>
        public bool Connect(string serverAddress, string userName, string password)
        {
            _userName = userName;
            _password = password;
            _serverAddress = serverAddress;

            // The alive timer starts even when this first attempt fails. It acts only once a
            // server has supplied an alive interval.
            bool success = Connect();
            StartAliveTimer();
            return success;
        }

        /// <summary>
        /// Sets _shutDown first, so that both the reader loop and the login wait loop in Connect
        /// stop.
        /// </summary>
        private void Reset()
        {
            _shutDown = true;
            if (thread != null)
            {
                thread.Abort();
            }
            if (_session != null)
            {
                _session.Disconnect();
            }

            // Always reported last, after the thread and session are torn down.
            ConnectionState = ConnectStates.NotConnected;
        }

        /// <summary>
        /// Close the connection
        /// </summary>
        public void Close()
        {
            // Stops the timer first, so a tick cannot start a reconnect while the connection is
            // being closed.
            this.StopAliveTimer();
            Reset();
        }
		
		/// <summary>
        /// Requests CameraStatistics for a specific camera from the central server. 
        /// The CameraStatisticsUpdated event is raised when the statistics arrive. 
		/// </summary>
		/// <param name="guid">Guid of camera to get statistics for.</param>
		/// <param name="Reset"></param>
        public void RequestCameraStatistics(string guid, string Reset)
		{
			// The guid and reset values are escaped, so characters such as < or & cannot break the
			// command XML.
			string CommandXML = "<command token=\"" + CAMERASTATISTICS_TOKEN + "\">";
			string Base = "<base>XMLSimpleCommand</base>";
			string Action = "<action>" +
				"<commandName>Request Statistics</commandName>" +
				"<guid>" + System.Security.SecurityElement.Escape(guid) + "</guid>" +
				"<resetstatistics>" + System.Security.SecurityElement.Escape(Reset) + "</resetstatistics>" +
				"</action>";
			string CommandEndXML = "</command>";
			// A send failure is only traced and never reaches the caller. This includes calls made
			// before any Connect, when _session is still null.
			try
			{
				_session.Send(XMLstart + CommandXML + Base + Action + CommandEndXML + XMLend);
			}
			catch (Exception e)
			{
				Trace.WriteLine(e.GetType() + ": " + e.Message + "\n" + e.StackTrace);
			}
		}

        /// <summary>
        /// Requests list of statistics for properly licensed cameras from the central server.
        /// The CameraStatisticsUpdated event is raised as each camera's statistics comes in. 
        /// </summary>
        /// <param name="Reset"></param>
        public void RequestCameraStatisticsList(string Reset)
        {
            string CommandXML = "<command token=\"" + CAMERASTATISTICS_TOKEN + "\">";
            string Base = "<base>XMLSimpleCommand</base>";
            string Action = "<action>" +
                            "<commandName>Request Statistics List</commandName>" +
                            "<resetstatistics>" + System.Security.SecurityElement.Escape(Reset) + "</resetstatistics>" +
                            "</action>";
            string CommandEndXML = "</command>";
            try
            {
                _session.Send(XMLstart + CommandXML + Base + Action + CommandEndXML + XMLend);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.GetType() + ": " + e.Message + "\n" + e.StackTrace);
            }
        }

        #endregion
		
		#region Events
		/// <summary>
		/// The ConnectionStateChanged event is fired when the connection state to the Central server changes.
		/// </summary>
        public event VideoOS.Sdk.SystemInformation.ConnectionStateChangedEventHandler ConnectionStateChanged;
	
		/// <summary>
		/// Raises the ConnectionStateChanged event.
		/// </summary>
		/// <param name="e"> </param>
        protected void OnConnectionStateChanged(VideoOS.Sdk.SystemInformation.ConnectionStateChangedEventArgs e)
        {
            if (ConnectionStateChanged != null)
            {
                ConnectionStateChanged(this, e);
            }
        }

	
		/// <summary>
        /// Adds or removes a SystemStatusEventHandler delegate from the SystemStatusUpdated event. 
		/// Use the += operator to add a handler and the -= operator to remove a handler.
		/// </summary>
        public event SystemStatusEventHandler SystemStatusUpdated;
	
		/// <summary>
		/// Raises the SystemStatusUpdated event.
		/// </summary>
		/// <param name="e"> </param>
        protected void OnSystemInfoUpdated(SystemStatusEventArgs e)
        {
            if (SystemStatusUpdated != null)
            {
                SystemStatusUpdated(this, e);
            }
        }


        /// <summary>
		/// Adds or removes a CameraStatisticsEventHandler delegate from the CameraStatisticsUpdated event. 
		/// Use the += operator to add a handler and the -= operator to remove a handler.
		/// </summary>
        public event CameraStatisticsEventHandler CameraStatisticsUpdated;

		/// <summary>
		/// Raises the CameraStatisticsUpdated event.
		/// </summary>
		/// <param name="e"> </param>
        protected void OnCameraStatisticsUpdated(CameraStatisticsEventArgs e)
        {
            if (CameraStatisticsUpdated != null)
            {
                CameraStatisticsUpdated(this, e);
            }
        }

	    /// <summary>
		/// Adds or removes a DeviceEventHandler delegate from the DeviceEvent event. 
		/// Use the += operator to add a handler and the -= operator to remove a handler.
		/// </summary>
        public event DeviceEventHandler DeviceEvent;

	
		/// <summary>
		/// Raises the DeviceEvent event.
		/// </summary>
		/// <param name="e"> </param>
        protected void OnDeviceEvent(DeviceEventArgs e)
        {
            if (DeviceEvent != null)
            {
                DeviceEvent(this, e);
            }
        }
	
		/// <summary>
		/// Indicates that the component can raise events.
		/// </summary>
		/// <value></value>
		protected override bool CanRaiseEvents
		{
			get
			{
				return true;
			}
		}
		#endregion

        #region private methods

        private void StartAliveTimer()
        {
            // The Elapsed handler is attached on every start, after any earlier attachment is
            // removed, so it is present exactly once.
            if (_aliveTimer == null)
            {
                _aliveTimer = new System.Timers.Timer();
                // Checks once per second, while AliveInterval is counted in seconds.
                _aliveTimer.Interval = 1000; // check interval in milliseconds. Alive interval in seconds
            }
            _aliveTimer.Elapsed -= new ElapsedEventHandler(_aliveTimer_Elapsed);
            _aliveTimer.Elapsed += new ElapsedEventHandler(_aliveTimer_Elapsed);
            _aliveTimer.Enabled = true;
        }

        private void StopAliveTimer()
        {
            if (_aliveTimer != null)
            {
                _aliveTimer.Enabled = false;
                _aliveTimer.Elapsed -= new ElapsedEventHandler(_aliveTimer_Elapsed);
            }
        }


        private bool Connect()
        {
            // Tears down any earlier reader thread and session first, so two threads never read
            // and dispatch at once. It also reports NotConnected.
            Reset();

            _session = new CentralSession();
            ConnectionState = ConnectStates.TryingToLogOn;
            // Try to connect
            bool connected = _session.Connect(new Uri(_serverAddress));
            // A false result here means the transport could not be opened, so the login wait is
            // skipped and FailedToConnect is reported directly.
            if (connected)
            {
                // Must be cleared before Start, otherwise Run sees _shutDown still set by Reset
                // and exits at once.
                _shutDown = false;
                Start();
                // Allows five seconds for the sign-in handshake, which runs on the reader thread.
                // The loop ends when HandleStatus moves the state to Connected, when Reset sets
                // _shutDown, or on timeout.
                DateTime terminateWaitTime = DateTime.Now + new TimeSpan(0, 0, 5);
                while (ConnectionState == ConnectStates.TryingToLogOn && !_shutDown)
                {
                    System.Threading.Thread.Sleep(10);
                    // Check for timeout
                    if (DateTime.Now > terminateWaitTime)
                    {
                        // On timeout the reader thread and session are left running. The next
                        // Connect or Close tears them down through Reset.
                        ConnectionState = ConnectStates.FailedToConnect;
                        connected = false;
                        break;
                    }
                }
            }
            else
            {
                ConnectionState = ConnectStates.FailedToConnect;
            }
            return connected;
        }

        private void Run()
        {
            try
            {
                // Reset sets _shutDown and aborts the thread, so the loop ends either way. Any
                // exception also ends the thread, and after that only the alive timer can bring
                // the link back.
                while (!_shutDown)
                {
                    // A null result means nothing was received. The 10 ms sleep below keeps this
                    // polling loop from spinning.
                    string data = _session.Receive();

                    if (data != null)
                    {
                        // XMLstart and XMLend stay null until the first message arrives, because
                        // the envelope depends on the session's encoding. Every command is sent in
                        // response to a received message, so they are set by then.
                        if (_firstTime)
                        {
                            // The Unicode envelope ends its lines with CRLF, while the UTF-8
                            // envelope has no line breaks. The choice follows the session and is
                            // fixed once per connection.
                            _unicodeChar = _session.IsUnicode;
                            if (_unicodeChar == true)
                            {
                                XMLstart = XMLstartUnicode;
                                XMLend = XMLendUnicode;
                            }
                            else
                            {
                                XMLstart = XMLstartUTF8;
                                XMLend = XMLendUTF8;
                            }
                            _firstTime = false;
                        }
                        DataReceived(data);
                    }
                    System.Threading.Thread.Sleep(10);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.GetType() + ": " + e.Message + "\n" + e.StackTrace);
            }
        }

        private void Start()
        {
            // Cleared for each new connection, so the encoding of the new session is read again
            // rather than carried over from the previous one.
            _firstTime = true;
            // Start listening on the channel on another thread
            threadStart = new ThreadStart(Run);
            thread = new System.Threading.Thread(threadStart);
            thread.Name = "PacketHandler";
            thread.Start();
        }

        private void Login()
        {
            // The token attribute labels the command. RequestSystemInfo sends its command without
            // one.
            string CommandXML = string.Format(CultureInfo.InvariantCulture, "<command token=\"{0}\">", LOGIN_TOKEN);
            string Base = "<base>XMLSignIn</base>";
            string Action = string.Format(CultureInfo.InvariantCulture,
                "<action>" +
                "<commandName>Sign In</commandName>" +
                "<destinations>" +
                "<object>" +
                "<classification>UserLoginManager</classification>" +
                "<id>{0}</id>" +
                "</object>" +
                "</destinations>" +
                "</action>",
                _replyId);
            // The user name and password are XML-escaped so that they cannot change the document
            // structure.
            string Parameter = string.Format(CultureInfo.InvariantCulture,
                "<parameter>" +
                "<login>" +
                "<user>{0}</user>" +
                "<pass>{1}</pass>" +
                "</login>" +
                "</parameter>" +
                "</command>",
                System.Security.SecurityElement.Escape(_userName), System.Security.SecurityElement.Escape(_password));
            // Runs on the reader thread from HandleSimpleReply. A send failure here is caught in
            // DataReceived.
            _session.Send(XMLstart + CommandXML + Base + Action + Parameter + XMLend);
        }


        private void DataReceived(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return;
            }

            XmlDocument doc = new XmlDocument();
            // With no resolver, DTDs and external entities in server messages are not fetched.
            doc.XmlResolver = null;
            try
            {
                doc.LoadXml(data);
                // Checks run in a fixed order and the first match handles the whole message. A
                // document that matches an earlier pattern never reaches the later ones.
                XmlElement replyElement = doc.SelectSingleNode("milestoneSurveillance/reply[base='XMLSimpleReply']/object") as XmlElement;
                if (replyElement != null)
                {
                    HandleSimpleReply(replyElement);
                    return;
                }

                XmlElement statusElement = doc.SelectSingleNode("milestoneSurveillance/reply[base='XMLStatus']/object") as XmlElement;
                if (statusElement != null)
                {
                    HandleStatus(statusElement);
                    return;
                }

                XmlElement aliveElement = doc.SelectSingleNode("milestoneSurveillance/alive") as XmlElement;
                if (aliveElement != null)
                {
                    HandleAlive();
                    return;
                }

                XmlElement bubbleElement = doc.SelectSingleNode("milestoneSurveillance/bubble[base='XMLBubble']") as XmlElement;
                if (bubbleElement != null)
                {
                    HandleBubble(bubbleElement);
                    return;
                }

                XmlElement bubChemeraElement = doc.SelectSingleNode("milestoneSurveillance/bubble[base='XMLBubbleCamera']") as XmlElement;
                if (bubChemeraElement != null)
                {
                    HandleBubbleCamera(bubChemeraElement);
                    return;
                }

                // Here base is a direct child of the root element, unlike the replies and bubbles
                // above, where it sits under reply or bubble.
                XmlElement systemInfoElement = doc.SelectSingleNode("milestoneSurveillance[base='XMLSystemInfo']/object") as XmlElement;
                if (systemInfoElement != null)
                {
                    HandleSystemInfo(systemInfoElement);
                    return;
                }

                // Camera statistics in Contact interface come in a list. This could consider of many cameras, so we will
                // handle each camera separately
                XmlNodeList cameraStatisticsList = doc.SelectNodes("milestoneSurveillance/reply/statisticlist/object");
                for (int i = 0; i < cameraStatisticsList.Count; i++)
                {
                    XmlElement cameraStatisticsElement = cameraStatisticsList[i] as XmlElement;
                    if (cameraStatisticsElement != null)
                    {
                        // fetching camera id
                        XmlElement idElement = cameraStatisticsElement.SelectSingleNode("id") as XmlElement;
                        // Takes the device list as it stands now. Statistics that arrive before
                        // the first status reply find no devices and get an empty guid.
                        CentralDeviceCollection cameras = this.Devices;

                        // fetching camera guid by finding correct camera with Id 
                        string cameraGuid = "";
                        string cname = idElement.InnerText;
                        // Matches the camera id against the known devices, ignoring case. If
                        // nothing matches, the guid stays empty, and if several match, the last
                        // one wins.
                        for (int cindex = 0; cindex < cameras.Count; cindex++)
                        {
                            string camId = cameras[cindex].Id;
                            if (string.Compare(camId, cname, true, CultureInfo.InvariantCulture) == 0)
                            {
                                cameraGuid = cameras[cindex].guid;
                            }
                        }
                        // Handle camera statistics
                        HandleCameraStatistics(cameraStatisticsElement, cameraGuid);
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.GetType() + ": " + e.Message + "\n" + e.StackTrace);
            }
        }


        private void HandleBubbleCamera(XmlElement bubbleCameraElement)
        {
            XmlElement timeElement;
            // The current local time is used when the bubble has no spawnTime.
            DateTime time = DateTime.Now;
            timeElement = bubbleCameraElement.SelectSingleNode("spawnTime") as XmlElement;
            if (timeElement != null)
            {
                time = DateTime.Parse(timeElement.InnerText, CultureInfo.InvariantCulture);
                // A spawn time parsed without an offset has Unspecified kind, and ToLocalTime
                // converts such a value as if it were UTC.
                time = time.ToLocalTime();
            }

            timeElement = bubbleCameraElement.SelectSingleNode("source/object/aliveinterval") as XmlElement;
            if (timeElement != null)
            {
                // Bubble messages can also carry a new alive interval, which restarts the alive
                // clock.
                AliveInterval = int.Parse(timeElement.InnerText, CultureInfo.InvariantCulture);
            }

            // The device is read from the nested object. If that element is missing, GetDevice
            // throws and the event is not raised.
            XmlElement cameraElement = bubbleCameraElement.SelectSingleNode("source/object/object") as XmlElement;

            if (time.Kind == DateTimeKind.Utc)
            {
                time = time.ToLocalTime();
            }

            DeviceStatus deviceStatus;
            CentralDevice device = GetDevice(cameraElement, out deviceStatus);
            OnDeviceEvent(new DeviceEventArgs(time, device, deviceStatus));
        }

        /// <summary>
        /// updates the systemInfo
        /// </summary>
        /// <param name="systemInfoElement"></param>
        private void HandleSystemInfo(XmlElement systemInfoElement)
        {
            // Messages still being handled after shutdown has started raise no event.
            if (!this._shutDown)
            {
                _systemStatus = new SystemStatus(systemInfoElement);
                OnSystemInfoUpdated(new SystemStatusEventArgs(_systemStatus));
            }
        }

        /// <summary>
        /// updates the cameraStatistics
        /// </summary>
        /// <param name="cameraStatisticsElement"></param>
        private void HandleCameraStatistics(XmlElement cameraStatisticsElement, string guid)
        {
            // Same shutdown guard as for system info. The latest statistics object is also kept in
            // _cameraStatistics.
            if (!this._shutDown)
            {
                _cameraStatistics = new CameraStatistics(cameraStatisticsElement, guid);
                OnCameraStatisticsUpdated(new CameraStatisticsEventArgs(_cameraStatistics));
            }
        }

        private static void HandleBubble(XmlElement bubbleElement)
        {
        }

        /// <summary>
        /// Drives the sign-in handshake. The server's UserLoginManager reply triggers the login, a
        /// User reply triggers the status request, and a StatusList reply triggers the status-list
        /// request. Other classifications are ignored.
        /// </summary>
        private void HandleSimpleReply(XmlElement simpleReplyElement)
        {
            // The reply id is kept and sent back as the destination id of the next command in the
            // handshake. Missing id or classification elements throw and the message is dropped.
            _replyId = int.Parse(simpleReplyElement.SelectSingleNode("id").InnerText, CultureInfo.InvariantCulture);
            string classification = simpleReplyElement.SelectSingleNode("classification").InnerText;
            switch (classification)
            {
                case "UserLoginManager":
                    // The state is usually TryingToLogOn already from Connect, so this normally
                    // raises no event.
                    ConnectionState = ConnectStates.TryingToLogOn;
                    Login();
                    break;
                case "User":
                    RequestStatus();
                    break;
                case "StatusList":
                    RequestStatusList();
                    break;
            }
        }

        private void HandleAlive()
        {
            _lastAliveTime = DateTime.Now;
        }

        private void HandleStatus(XmlElement statusElement)
        {
            // Updates the same reply id that the handshake commands use as their destination.
            _replyId = int.Parse(statusElement.SelectSingleNode("id").InnerText, CultureInfo.InvariantCulture);

            string classification = statusElement.SelectSingleNode("classification").InnerText;
            switch (classification)
            {
                case "StatusList":
                    // Only a StatusList reply carries the alive interval. Setting it also restarts
                    // the alive clock.
                    AliveInterval =
                        int.Parse(statusElement.SelectSingleNode("statuslist/object/aliveinterval").InnerText,
                                  CultureInfo.InvariantCulture);
                    break;
            }

            // The device list is rebuilt from scratch on every status reply, so devices absent
            // from the latest reply disappear from Devices.
            _deviceList = new List<CentralDevice>();
            XmlNodeList cameraNodeList = statusElement.SelectNodes("statuslist/object/object");
            UpdateDeviceList(cameraNodeList);

            // Only the first status reply after sign-in requests system info and marks the link as
            // Connected. Later status replies only refresh the device list.
            if (ConnectionState != ConnectStates.Connected)
            {
                // Sends the stored interval, so a value set while disconnected takes effect at
                // connect time.
                RequestSystemInfo( _systemInfoUpdateInterval.ToString(System.Globalization.CultureInfo.InvariantCulture));
                ConnectionState = ConnectStates.Connected;
            }
        }

        private void RequestStatus()
        {
            string CommandXML = "<command token=\"" + STATUS_TOKEN + "\">";
            string Base = "<base>XMLSimpleCommand</base>";

            string Action = "<action>" +
                                "<commandName>Request Status Condenser</commandName>" +
                                "<destinations>" +
                                 "<object><classification>User</classification>" +
                                  "<id>" + _replyId + "</id>" +
                                 "</object>" +
                                "</destinations>" +
                            "</action>";

            string CommandEndXML = "</command>";
            _session.Send(XMLstart + CommandXML + Base + Action + CommandEndXML + XMLend);
        }

        private void RequestStatusList()
        {
            string CommandXML = "<command token=\"" + STATUSLIST_TOKEN + "\">";
            string Base = "<base>XMLSimpleCommand</base>";

            string Action = "<action>" +
                                "<commandName>Request Status</commandName>" +
                                "<destinations>" +
                                 "<object><classification>StatusList</classification>" +
                                  "<id>" + _replyId + "</id>" +
                                 "</object>" +
                                "</destinations>" +
                            "</action>";

            string CommandEndXML = "</command>";
            _session.Send(XMLstart + CommandXML + Base + Action + CommandEndXML + XMLend);
        }

        private void RequestSystemInfo(string interval)
        {
            // This command has no token and no destination id, unlike the handshake commands.
            string CommandXML = "<command>";
            string Base = "<base>XMLSimpleCommand</base>";

            string Action = "<action>" +
                            "<commandName>Request Systeminfo</commandName>" +
                            "<interval>" + interval + "</interval>" +
                            "</action>";

            string CommandEndXML = "</command>";
            _session.Send(XMLstart + CommandXML + Base + Action + CommandEndXML + XMLend);
        }


        /// <summary>
        /// Every child element becomes a device. The status read from the element is discarded here
        /// and is only used for device events.
        /// </summary>
        private void UpdateDeviceList(XmlNodeList cameraNodeList)
        {
            foreach (XmlElement deviceNode in cameraNodeList)
            {
                DeviceStatus deviceStatus;
                CentralDevice device = GetDevice(deviceNode, out deviceStatus);
                _deviceList.Add(device);
            }
        }

        /// <summary>
        /// Builds a device from one object element. Missing children stay null, and a guid that
        /// cannot be parsed is logged and left as Guid.Empty.
        /// </summary>
        private static CentralDevice GetDevice(XmlElement cameraElement, out DeviceStatus deviceStatus)
        {
            XmlElement infoElement;
            string classification = null;
            string id = null;
            string name = null;
            string status = null;
            Guid guid = Guid.Empty;

            infoElement = cameraElement.SelectSingleNode("classification") as XmlElement;
            if (infoElement != null)
            {
                classification = infoElement.InnerText;
            }

            infoElement = cameraElement.SelectSingleNode("id") as XmlElement;
            if (infoElement != null)
            {
                id = infoElement.InnerText;
            }

            infoElement = cameraElement.SelectSingleNode("name") as XmlElement;
            if (infoElement != null)
            {
                name = infoElement.InnerText;
            }

            infoElement = cameraElement.SelectSingleNode("status") as XmlElement;
            if (infoElement != null)
            {
                status = infoElement.InnerText;
            }

            infoElement = cameraElement.SelectSingleNode("guid") as XmlElement;
            if (infoElement != null)
            {
                string guidString = infoElement.InnerText;
                try
                {
                    guid = new Guid(guidString);
                }
                catch (Exception e)
                {
                    Trace.WriteLine(e.GetType() + ": " + e.Message + "\n" + e.StackTrace);
                }
            }

            DeviceType deviceType;
            // A classification that is missing or unknown gives DeviceType.Other.
            switch (classification)
            {
                case "CameraElement":
                    deviceType = DeviceType.Camera;
                    break;
                case "PIRElement":
                    // PIR elements are told apart by their id. The ids Button and GenericEvent get
                    // their own types, and every other id is a plain PIR element.
                    switch (id)
                    {
                        case "Button":
                            deviceType = DeviceType.Button;
                            break;
                        case "GenericEvent":
                            deviceType = DeviceType.GenericEvent;
                            break;
                        default:
                            deviceType = DeviceType.PirElement;
                            break;
                    }
                    break;
                default:
                    deviceType = DeviceType.Other;
                    break;
            }

            CentralDevice device = new CentralDevice(deviceType, name, guid, id);
            deviceStatus = GetDeviceStatus(status);
            return device;
        }

        /// <summary>
        /// Matching is exact and case-sensitive. Null or unknown text gives Other, and
        /// NotificationAddPIR is never produced here.
        /// </summary>
        private static Central.DeviceStatus GetDeviceStatus(string status)
        {
            switch (status)
            {
                case "Enabled":
                    return DeviceStatus.Start;
                case "Disabled":
                    return DeviceStatus.Stop;
                case "Not Responding":
                    return DeviceStatus.CameraNotResponding;
                case "Running Out of Disk Space":
                    return DeviceStatus.RunningOutOfDiskSpace;
                case "Responding":
                    return DeviceStatus.UnitOK;
                case "Motion Detected":
                    return DeviceStatus.MotionDetected;
                case "External Event":
                    return DeviceStatus.ExternalEvent;
                case "Archive Failure":
                    return DeviceStatus.ArchivedFailure;
                case "Archive Move Failure":
                    return DeviceStatus.ArchiveMoveFailure;
                case "Define Engine":
                    return DeviceStatus.NotificationDefineEngine;
                case "Added":
                    return DeviceStatus.NotificationAddCamera;
                default:
                    return DeviceStatus.Other;
            }
        }
        #endregion
        #region events
        private void _aliveTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Reconnects only after a server-supplied interval exists (it starts at -1) and more
            // than 1.5 times that interval has passed with no alive message. For example, an
            // AliveInterval of 30 triggers at over 45 s of silence, and 5 truncates to 7 s.
            if (AliveInterval > 0 && (DateTime.Now - _lastAliveTime > new TimeSpan(0, 0, 0, (int)(AliveInterval * 1.5))))
            {
                // Restarts the silence clock before reconnecting, so the next tick cannot fire
                // again at once while the new session is still signing in.
                _lastAliveTime = DateTime.Now;
                // The timer is off while Connect blocks, for up to five seconds of login wait.
                // This stops further Elapsed calls from starting overlapping reconnects.
                _aliveTimer.Enabled = false;
                this.Connect();
                // Connect always ends in Connected or FailedToConnect, so NotConnected here means
                // Close ran meanwhile and the timer stays disabled. A failed reconnect is retried.
                if (ConnectionState != ConnectStates.NotConnected)
                {
                    _aliveTimer.Enabled = true;
                }
            }
        }
        #endregion



        #region Class Definitions

        /// <summary>
        /// Defines the type of device
        /// </summary>
        [ComVisible(true)]
        public enum DeviceType
        {
            /// <summary>
            /// Camera
            /// </summary>
            Camera,
            /// <summary>
            /// Button
            /// </summary>
            Button,
            /// <summary>
            /// PirElement
            /// </summary>
            PirElement,
            /// <summary>
            /// Generic Event
            /// </summary>
            GenericEvent,
            /// <summary>
            /// Other type of device
            /// </summary>
            Other
        }

        /// <summary>
        /// Defines the status of device
        /// </summary>
        [ComVisible(true)]
        public enum DeviceStatus
        {
            /// <summary>
            /// Device has been started
            /// </summary>
            Start,
            /// <summary>
            /// Device has been stopped
            /// </summary>
            Stop,
            /// <summary>
            /// Camera is not responding
            /// </summary>
            CameraNotResponding,
            /// <summary>
            /// Disk is running out of space
            /// </summary>
            RunningOutOfDiskSpace,
            /// <summary>
            /// Device is ok
            /// </summary>
            UnitOK,
            /// <summary>
            /// Motion has been detected
            /// </summary>
            MotionDetected,
            /// <summary>
            /// External event has been detected
            /// </summary>
            ExternalEvent,
            /// <summary>
            /// Archiving error detected
            /// </summary>
            ArchivedFailure,
            /// <summary>
            /// Archive move error detected
            /// </summary>
            ArchiveMoveFailure,
            /// <summary>
            /// Notification define engine
            /// </summary>
            NotificationDefineEngine,
            /// <summary>
            /// Notification add camera
            /// </summary>
            NotificationAddCamera,
            /// <summary>
            /// Notification add PIR
            /// </summary>
            NotificationAddPIR,
            // This is the value we return if we don't know what the status is (defensive coding - 
            // also allows us to add further statuses without having to rebuild clients)...
            // The value is currently not documented.
            /// <summary>
            /// Status not recognized
            /// </summary>
            Other
        }

        /// <summary>
        /// Is sent with event SystemStatusUpdated.
        /// </summary>
        [ComVisible(true)]
        [ClassInterface(ClassInterfaceType.None)]
        [Guid("B851371C-2221-4ff4-8203-5CEFB2636D30")]
        public class SystemStatusEventArgs : EventArgs, ISystemStatusEventArgs
        {
            /// <summary>
            /// The new SystemStatus
            /// </summary>
            public SystemStatus SystemStatus
            {
                get { return _systemStatus; }
            }

            private SystemStatus _systemStatus;
 
            internal SystemStatusEventArgs(SystemStatus systemStatus)
            {
                _systemStatus = systemStatus;
            }
        }

        /// <summary>
        /// Contains current status of central server.
        /// </summary>
        [ComVisible(true)]
        [ClassInterface(ClassInterfaceType.None)]
        [Guid("CA977E6E-F27F-425d-9245-4206BF56BA1D")]
        public class SystemStatus : ISystemStatus
        {
            /// <summary>
            /// When was the SystemStatus last updated.
            /// </summary>
            public DateTime LastUpdated
            {
                get { return _lastUpdated; }
            }

            /// <summary>
            /// CPU usage. 
            /// </summary>
            public double CpuUsage
            {
                get { return _cpuUsage; }
            }

            /// <summary>
            /// CPU Peek usage.
            /// </summary>
            public double CpuPeek
            {
                get { return _cpuPeek; }
            }

            /// <summary>
            /// Number of megabyte physical memory used.
            /// </summary>
            public int MemoryUsed
            {
                get { return _memoryUsed; }
            }

            /// <summary>
            /// Number of megabyte physical memory free.
            /// </summary>
            public int MemoryFree
            {
                get { return _memoryFree; }
            }

            /// <summary>
            /// Number of megabyte virtual memory used.
            /// </summary>
            public int VirtualMemoryUsed
            {
                get { return _virtualMemoryUsed; }
            }

            /// <summary>
            /// Number of megabyte virtual memory free.
            /// </summary>
            public int VirtualMemoryFree
            {
                get { return _virtualMemoryFree; }
            }

            /// <summary>
            /// Number of megabyte of free disk space.
            /// </summary>
            public int DiskFree
            {
                get { return _diskFree; }
            }

            private DateTime _lastUpdated;
            private double _cpuUsage;
            private double _cpuPeek;
            private int _memoryUsed;
            private int _memoryFree;
            private int _virtualMemoryUsed;
            private int _virtualMemoryFree;
            private int _diskFree;

            /// <summary>
            /// Elements that are missing leave their field at zero or DateTime.MinValue. A
            /// malformed number throws, the message is dropped in DataReceived, and no event is
            /// raised.
            /// </summary>
            internal SystemStatus(XmlElement systemInfoElement)
            {
                XmlElement elem;
                elem = systemInfoElement.SelectSingleNode("cpuusage") as XmlElement;
                if (elem != null)
                {
                    _cpuUsage = double.Parse(elem.InnerText, CultureInfo.InvariantCulture);
                }

                elem = systemInfoElement.SelectSingleNode("cpupeak") as XmlElement;
                if (elem != null)
                {
                    _cpuPeek = double.Parse(elem.InnerText, CultureInfo.InvariantCulture);
                }

                elem = systemInfoElement.SelectSingleNode("memoryused") as XmlElement;
                if (elem != null)
                {
                    _memoryUsed = int.Parse(elem.InnerText, CultureInfo.InvariantCulture);
                }

                elem = systemInfoElement.SelectSingleNode("memoryfree") as XmlElement;
                if (elem != null)
                {
                    _memoryFree = int.Parse(elem.InnerText, CultureInfo.InvariantCulture);
                }

                elem = systemInfoElement.SelectSingleNode("virtualused") as XmlElement;
                if (elem != null)
                {
                    _virtualMemoryUsed = int.Parse(elem.InnerText, CultureInfo.InvariantCulture);
                }

                elem = systemInfoElement.SelectSingleNode("virtualfree") as XmlElement;
                if (elem != null)
                {
                    _virtualMemoryFree = int.Parse(elem.InnerText, CultureInfo.InvariantCulture);
                }

                elem = systemInfoElement.SelectSingleNode("diskfree") as XmlElement;
                if (elem != null)
                {
                    _diskFree = int.Parse(elem.InnerText, CultureInfo.InvariantCulture);
                }

                elem = systemInfoElement.SelectSingleNode("spawnTime") as XmlElement;
                if (elem != null)
                {
                    _lastUpdated = DateTime.Parse(elem.InnerText, CultureInfo.InvariantCulture);
                    // Only a spawnTime marked format="UTC" is converted to local time. Otherwise
                    // the value is kept as parsed.
                    if (elem.GetAttribute("format") == "UTC")
                    {
                        _lastUpdated = _lastUpdated.ToLocalTime();
                    }
                }
            }
        }

        /// <summary>
        /// Is sent with event CameraStatisticsUpdated.
        /// </summary>
        [ComVisible(true)]
        [ClassInterface(ClassInterfaceType.None)]
        [Guid("F42AB2FA-C858-4e72-848D-D220CE03DB25")]
        public class CameraStatisticsEventArgs : EventArgs, ICameraStatisticsEventArgs
        {
            /// <summary>
            /// The new CameraStatistics
            /// </summary>
            public CameraStatistics CameraStatistics
            {
                get { return _cameraStatistics; }
            }

            private CameraStatistics _cameraStatistics;

            internal CameraStatisticsEventArgs(CameraStatistics cameraStatistics)
            {
                _cameraStatistics = cameraStatistics;
            }
        }

        /// <summary>
        /// Contains a camera statistics.
        /// </summary>
        [ComVisible(true)]
        [ClassInterface(ClassInterfaceType.None)]
        [Guid("4437E8FB-A486-40f7-B7B8-A75A45C83E97")]
        public class CameraStatistics : ICameraStatistics
        {
            /// <summary>
            /// Time from the last camera spawn
            /// </summary>
            public DateTime SpawnTime
            {
                get { return _spawnTime; }
            }

            /// <summary>
            /// Camera Id
            /// </summary>
            public string Id
            {
                get { return _id; }
            }

            /// <summary>
            /// Camera guid
            /// </summary>
            public string guid
            {
                get { return _guid; }
            }

            /// <summary>
            /// Camera Name
            /// </summary>
            public string Name
            {
                get { return _name; }
            }

            /// <summary>
            /// Codec used by the camera
            /// </summary>
            public string Codec
            {
                get { return _codec; }
            }

            /// <summary>
            /// Camera video width
            /// </summary>
            public int Width
            {
                get { return _width; }
            }

            /// <summary>
            /// Camera video height
            /// </summary>
            public int Height
            {
                get { return _height; }
            }

            /// <summary>
            /// Frame rate of camera
            /// </summary>
            public double FPS
            {
                get { return _fps; }
            }

            /// <summary>
            /// KBytes received by Central
            /// </summary>
            public double ReceivedKBytes
            {
                get { return _receivedKBytes; }
            }

            /// <summary>
            /// Total number of frames received from the camera
            /// </summary>
            public int TotalFrames
            {
                get { return _totalFrames; }
            }

            /// <summary>
            /// Number of motion detections
            /// </summary>
            public int MotionDetection
            {
                get { return _motionDetection; }
            }

            /// <summary>
            /// Number of times the camera did not respond
            /// </summary>
            public int NotResponceNumber
            {
                get { return _notResponceNumber; }
            }

            /// <summary>
            /// Camera status "active" shall be returned
            /// </summary>
            public string Active
            {
                get { return _active; }
            }

            /// <summary>
            /// Central is currently attempting to connect to the specified camera
            /// </summary>
            public string Connecting
            {
                get { return _connecting; }
            }

            /// <summary>
            /// Camera is running (responding) properly
            /// </summary>
            public string Running
            {
                get { return _running; }
            }

            private DateTime _spawnTime;
            private string _id;
            private string _guid;
            private string _name;
            private string _codec;
            private int _width;
            private int _height;
            private double _fps;
            private double _receivedKBytes;
            private int _totalFrames;
            private int _motionDetection;
            private int _notResponceNumber;
            private string _active;
            private string _connecting;
            private string _running;

            /// <summary>
            /// The guid comes from the device list and not from this element. Missing elements
            /// leave defaults, and malformed numbers throw up to DataReceived.
            /// </summary>
            internal CameraStatistics(XmlElement statisticsElement, string guid)
            {
                _guid = guid;
                XmlElement elem;
                elem = statisticsElement.SelectSingleNode("spawnTime") as XmlElement;
                if (elem != null)
                {
                    _spawnTime = DateTime.Parse(elem.InnerText, CultureInfo.InvariantCulture);
                    // Same rule as SystemStatus: converted to local time only when format="UTC".
                    if (elem.GetAttribute("format") == "UTC")
                    {
                        _spawnTime = _spawnTime.ToLocalTime();
                    }
                }

                elem = statisticsElement.SelectSingleNode("id") as XmlElement;
                if (elem != null)
                {
                    _id = elem.InnerText;
                }

                elem = statisticsElement.SelectSingleNode("name") as XmlElement;
                if (elem != null)
                {
                    _name = elem.InnerText;
                }

                elem = statisticsElement.SelectSingleNode("codec") as XmlElement;
                if (elem != null)
                {
                    _codec = elem.InnerText;
                }

                elem = statisticsElement.SelectSingleNode("width") as XmlElement;
                if (elem != null)
                {
                    _width = int.Parse(elem.InnerText, CultureInfo.InvariantCulture);
                }

                elem = statisticsElement.SelectSingleNode("height") as XmlElement;
                if (elem != null)
                {
                    _height = int.Parse(elem.InnerText, CultureInfo.InvariantCulture);
                }

                elem = statisticsElement.SelectSingleNode("fps") as XmlElement;
                if (elem != null)
                {
                    _fps = double.Parse(elem.InnerText, CultureInfo.InvariantCulture);
                }

                elem = statisticsElement.SelectSingleNode("receivedkbytes") as XmlElement;
                if (elem != null)
                {
                    _receivedKBytes = double.Parse(elem.InnerText, CultureInfo.InvariantCulture);
                }

                elem = statisticsElement.SelectSingleNode("totalframes") as XmlElement;
                if (elem != null)
                {
                    _totalFrames = int.Parse(elem.InnerText, CultureInfo.InvariantCulture);
                }

                elem = statisticsElement.SelectSingleNode("motiondetectnumber") as XmlElement;
                if (elem != null)
                {
                    _motionDetection = int.Parse(elem.InnerText, CultureInfo.InvariantCulture);
                }

                elem = statisticsElement.SelectSingleNode("notrespondnumber") as XmlElement;
                if (elem != null)
                {
                    _notResponceNumber = int.Parse(elem.InnerText, CultureInfo.InvariantCulture);
                }

                elem = statisticsElement.SelectSingleNode("active") as XmlElement;
                if (elem != null)
                {
                    _active = elem.InnerText;
                }

                elem = statisticsElement.SelectSingleNode("connecting") as XmlElement;
                if (elem != null)
                {
                    _connecting = elem.InnerText;
                }

                elem = statisticsElement.SelectSingleNode("running") as XmlElement;
                if (elem != null)
                {
                    _running = elem.InnerText;
                }
            }
        }

        /// <summary>
        /// Is sent with event DeviceEvent and contains information about a device event.
        /// </summary>
        [ClassInterface(ClassInterfaceType.None)]
        [Guid("93609237-9A69-45ae-9A96-5B56C78DCDB5")]
        [ComVisible(true)]
        public class DeviceEventArgs : EventArgs, IDeviceEventArgs
        {
            /// <summary>
            /// Time of the event
            /// </summary>
            public DateTime Time
            {
                get { return _time; }
            }

            /// <summary>
            /// The device
            /// </summary>
            public CentralDevice Device
            {
                get { return _device; }
            }

            /// <summary>
            /// The device event
            /// </summary>
            public DeviceStatus Status
            {
                get { return _status; }
            }

            private DateTime _time;
            private CentralDevice _device;
            private DeviceStatus _status;

            internal DeviceEventArgs(DateTime time, CentralDevice device, DeviceStatus status)
            {
                _time = time;
                _device = device;
                _status = status;
            }
        }

        /// <summary>
        /// Contains information about a surveillance device
        /// </summary>
        [ClassInterface(ClassInterfaceType.None)]
        [Guid("002A0DA8-3759-4f10-90A3-06E2DBADF7EB")]
        [ComVisible(true)]
        public class CentralDevice: VideoOS.Sdk.Central.ComInterfaces.ICentralDevice
        {
            /// <summary>
            /// Unique device identifier
            /// </summary>
            public string guid
            {
                // The guid is stored as a Guid and handed out as its string form.
                get { return _guid.ToString(); }
            }

            /// <summary>
            /// Device Name
            /// </summary>
            public string Name
            {
                get { return _name; }
            }

            /// <summary>
            /// Device Id
            /// </summary>
            public string Id
            {
                get { return _id; }
            }


            /// <summary>
            /// The device type
            /// </summary>
            public DeviceType DeviceType
            {
                get { return _deviceType; }
            }

            private Guid _guid;
            private string _name;
            private string _id;
            private DeviceType _deviceType;

            /// <summary>
            /// Creates an instance of the CentralDevice class.
            /// </summary>
            public CentralDevice(DeviceType deviceType, string name, Guid guid, string id)
            {
                _guid = guid;
                _name = name;
                _id = id;
                _deviceType = deviceType;
            }
        }

        #endregion
	}
}
