using System;
using System.Diagnostics;
using System.Xml.XPath;
using System.Runtime.InteropServices;
using VideoOS.Sdk.Properties;
using VideoOS.Common.Proxy.Server;

namespace VideoOS.Sdk.SystemInformation
{
	/// <summary>
	/// Class for managing information about enterprise and corporate systems.
	/// Server administration information is retrieved from ServerProxy and formated
	/// into an XML document.
	/// The class contains properties that access the specific XML information.
	/// </summary>
	[Guid("F626509D-8BD5-4d9e-80B8-14DA2A5238F2"),
     ComVisible(true),
	ClassInterface(ClassInterfaceType.None)]
	public class SystemInfo : ComInterfaces.ISystemInfo
	{
		/// <summary>
		/// Starts from a resource default; the Url setter later replaces it with a full
		/// systeminfo.xml address.
		/// </summary>
		private Uri _url = new Uri(Resources.HttpLocalhostSysteminfoXml);		// Holds the host address to use.
		private string _userName;		// Holds the account info.
		private string _password;		// Holds the account info.

		private CameraCollection _cameras;
		private RecorderCollection _recorders;
		private AudioDeviceCollection _audioDevices;
		private XpeEventCollection _events;
		private AuthenticationType _authenticationType;	// Authentication from method
        private MatrixMonitorCollection _matrixMonitors;
        private ConfigurationInfo _configurationInfo;
        private AlertCollection _alerts;
        private OutputDeviceCollection _outputDevices;
        private SpeakerDeviceCollection _speakerDevices;

        private LoginServer _loginServer = new LoginServer();
        private bool _invalidated = false;

		/// <summary>
		/// Constructor.
		/// </summary>
		public SystemInfo()
		{
			// Create all empty collections
            _cameras = new CameraCollection(this);
            _audioDevices = new AudioDeviceCollection(this);
			_events = new XpeEventCollection(this);
			_alerts = new AlertCollection(this);
			_recorders = new RecorderCollection(this);
            _matrixMonitors = new MatrixMonitorCollection(this);
            _outputDevices = new OutputDeviceCollection(this);
            _speakerDevices = new SpeakerDeviceCollection(this);
            // Because ConfigurationInfo is still null at this point, CameraCollection does not
            // fill itself from configuration here.
            _configurationInfo = null;
		}

        /// <summary>
        /// Constructor.
        /// </summary>
        public SystemInfo(string serverAddress, string userName, string password, AuthenticationType authenticationType) : this()
        {
            // Do the login
            Connect(serverAddress, userName, password, authenticationType);
        }

		/// <summary>
		/// Gets/Sets the username of the server administrator.
		/// </summary>
		/// <remarks>
		/// Gets or sets information about a username.
		/// </remarks>
		public string UserName
		{
			get { return _userName; }
			set { _userName = value; }
		}

		/// <summary>
		/// Gets/Sets the password of the server administrator.
		/// </summary>
		/// /// <remarks>
		/// Gets or sets information about a password.
		/// </remarks>
        internal string Password
		{
			get { return _password; }
			set { _password = value; }
		}

		/// <summary>
		/// Authentication method.
		/// </summary>
		public AuthenticationType AuthenticationType
		{
			get { return _authenticationType; }
		}

        /// <summary>
        /// Get complete XML object from a server.
        /// </summary>
        public ConfigurationInfo ConfigurationInfo
        { 
            get { return _configurationInfo; } 
        }

		/// <summary>
		/// Gets/Sets the host address. The systeminfo.xml file will be used as well.
		/// But the field itself contains only the host portion.
		/// </summary>
		/// <exception cref="System.UriFormatException">Thrown by System.Uri</exception>
		public string Url
		{
			get
			{
				string url = _url.ToString();
				return url.Substring(0, url.Length - _url.LocalPath.Length);
			}
			set
			{
				string url = value;
				// check to ensure that the file name systeminfo.xml is included in Url
                if (!url.ToLower(System.Globalization.CultureInfo.InvariantCulture).EndsWith("/systeminfo.xml"))
				{
					// check to see if there is not an ending slash - if there is not then add one.
					if (!url.EndsWith("/")) url += "/";
					url += "systeminfo.xml";
				}
                // check to ensure that the identifier http:// is included in Uri
                if (!url.ToLower(System.Globalization.CultureInfo.InvariantCulture).StartsWith("http://"))
                {
                    url = "http://" + url;
                }
				// store the Uri
				_url = new Uri(url);
			}
		}

        /// <summary>
        /// Returns the current Port from property value Url.
        /// </summary>
        public int Port
        {
            get { return _url.Port; }
        }

		/// <summary>
		/// Connected to system.
		/// </summary>
		public bool IsConnected
		{
			get
			{
				// Invalidated overrides any system info that is still held, so a session marked
				// invalid reads as disconnected until a reconnect clears the flag.
				if (Invalidated)
					return false;
				bool ret = _loginServer.EnterpriseSystemInfo != null;
				ret = ret || _loginServer.CorporateSystemInfo != null;
				return ret;
			}
		}

		/// <summary>
		/// Invalidated by external event from SDK.
		/// </summary>
		public bool Invalidated
		{
			get { return _invalidated;}
			set
			{
				_invalidated = value;
			}
		}

		/// <summary>
		/// The type of server.
		/// </summary>
		public ServerTypes ServerType
		{
			get { return _loginServer.ServerType; }
		}

		/// <summary>
		/// Gets a collection of all Cameras for an Enterprise system.
		/// </summary>
		public CameraCollection Cameras
		{
			get { return _cameras; }
		}
		/// <summary>
		/// Gets a collection of all Recorders.
		/// </summary>
		public RecorderCollection Recorders
		{
			get { return _recorders; }
		}
		/// <summary>
		/// Gets a collection of all AudioDevices for an Enterprise system.
		/// </summary>
        public AudioDeviceCollection AudioDevices
		{
			get { return _audioDevices; }
		}
		/// <summary>
		/// Gets a collection of all Events.
		/// </summary>
		public XpeEventCollection Events
		{
			get { return _events; }
        }
        /// <summary>
        /// Gets a collection of all Alerts.
        /// </summary>
        public AlertCollection Alerts
        {
            get { return _alerts; }
        }
        /// <summary>
        /// Gets a collection of all OutputDevices for an Enterprise system.
        /// </summary>
        public OutputDeviceCollection OutputDevices
        {
            get { return _outputDevices; }
        }
        /// <summary>
        /// Gets a collection of all SpeakerDevices for an Enterprise system.
        /// </summary>
        public SpeakerDeviceCollection SpeakerDevices
        {
            get { return _speakerDevices; }
        }

		/// <summary>
		/// Collects server administration information to a XML document.
		/// </summary>
		/// <returns>XML document</returns>
		public IXPathNavigable GetSystemInfoXml()
		{
			if (!IsConnected)
				Connect();

			// On a corporate server this returns only the enterprise system info, which may be
			// null even while connected.
			return _loginServer.EnterpriseSystemInfo;
		}

		/// <summary>
		/// Collects server administration information to a string.
		/// </summary>
		/// <returns>String</returns>
		public string GetSystemInfoXmlStr()
		{
			if (!IsConnected)
				Connect();

			// Returns null when the enterprise system info is null, for example on a corporate
			// server or after a failed connect, as GetSystemInfoXml does.
			return _loginServer.EnterpriseSystemInfo == null ? null : _loginServer.EnterpriseSystemInfo.InnerXml;
		}

        /// <summary>
        /// Contains the current security token. Once set the user is authenticated against the server.
        /// </summary>
        public string Token
        {
            get
            {
                return _loginServer.LoginInfo.Token;
            }
        }

		/// <summary>
		/// Try to reconnect to server (can be called from external event after detecting disconnect)
		/// </summary>
		internal void TryReconnect()
		{
			if (!IsConnected)
				_loginServer.TryReconnect();
			// The flag is cleared only when a token exists after the attempt, so a failed
			// reconnect leaves it set.
			if (_loginServer.LoginInfo.Token != String.Empty)
				Invalidated = false;
		}

		/// <summary>
		/// Login the user on a server.
		/// </summary>
		/// <param name="serverAddress">Server address</param>
		/// <param name="userName">Username</param>
		/// <param name="password">Password</param>
		/// <param name="authenticationType">Authentication from method</param>
		/// <returns>true if connected to server</returns>
		/// <exception cref="System.UriFormatException">Thrown by System.Uri</exception>
		public bool Connect(string serverAddress, string userName, string password, AuthenticationType authenticationType)
		{
			_userName = userName;
			_password = password;
			// Setting Url builds a new Uri and can throw UriFormatException before Connect runs.
			Url = serverAddress;
			_authenticationType = authenticationType;
			return Connect();
		}

		/// <summary>
		/// Gets a collection of all matrix monitors for an Enterprise system.
		/// </summary>
		public MatrixMonitorCollection MatrixMonitors
		{
			get { return _matrixMonitors; }
		}

		/// <summary>
		/// Login the user on a server with current user name, password, authenitcation type and Url (address).
		/// </summary>
		/// <returns>true if connected to server</returns>
		/// <exception cref="System.UriFormatException">Thrown by System.Uri</exception>
		public bool Connect()
		{
			try
			{
				// A fresh LoginServer on every call drops the previous session object, and
				// Disconnect is not called on it first.
				_loginServer = new LoginServer();
				bool ret = _loginServer.ConnectServer(_url.ToString(), _userName, _password, _authenticationType);
				if (ret)
				{
					if (Invalidated)
						Invalidated = false;

					if (_loginServer.ServerType == ServerTypes.ENTERPRISE)
					{
						// The order matters: _events must be filled before
						// CreateConfigurationInfoFromEnterpriseinfo, which builds its alert and
						// event types from it.
						_cameras = new CameraCollection(this, _loginServer.EnterpriseSystemInfo.DocumentElement);
						_recorders = new RecorderCollection(this, _loginServer.EnterpriseSystemInfo.DocumentElement);
						_audioDevices = new AudioDeviceCollection(this, _loginServer.EnterpriseSystemInfo.DocumentElement);
						_events = new XpeEventCollection(this, _loginServer.EnterpriseSystemInfo.DocumentElement);
						_matrixMonitors = new MatrixMonitorCollection(this, _loginServer.EnterpriseSystemInfo.DocumentElement);
                        _outputDevices = new OutputDeviceCollection(this, _loginServer.EnterpriseSystemInfo.DocumentElement);
                        _speakerDevices = new SpeakerDeviceCollection(this, _loginServer.EnterpriseSystemInfo.DocumentElement);

                        CreateConfigurationInfoFromEnterpriseinfo();

						_alerts = new AlertCollection(this);
					}
					else if (_loginServer.ServerType == ServerTypes.CORPORATE)
					{
                        _configurationInfo = _loginServer.CorporateSystemInfo;
						// These collections are built after _configurationInfo is set, so the ones
						// that read ConfigurationInfo, such as CameraCollection, can fill
						// themselves from it.
						_cameras = new CameraCollection(this);
						_recorders = new RecorderCollection(this);
						_audioDevices = new AudioDeviceCollection(this);
						_events = new XpeEventCollection(this);
						_matrixMonitors = new MatrixMonitorCollection(this);
						_alerts = new AlertCollection(this);
                        _outputDevices = new OutputDeviceCollection(this);
                        _speakerDevices = new SpeakerDeviceCollection(this);
					}

					// When the login fails, the old collections and configuration are kept
					// unchanged.
					return IsConnected;
				}
			}
			catch(Exception ex) { Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace); }
			return IsConnected;
		}

        private void CreateConfigurationInfoFromEnterpriseinfo()
        {
            if (_loginServer.ServerType != ServerTypes.ENTERPRISE)
                return;

            _configurationInfo = new ConfigurationInfo();

            // Alerts
            _configurationInfo.AlertTypeGroups = new AlertTypeGroupInfo[0];
            _configurationInfo.AlertTypes = new AlertTypeInfo[_events.Count];
            // Starts at -1 because the pre-increment writes index 0 first; each array is sized by
            // _events.Count, so it must match what the loop enumerates.
            int i = -1;
            foreach(XpeEvent ev in _events)
            {
                AlertTypeInfo a = new AlertTypeInfo();
                // An event Id that is not a Guid throws here; Connect catches it, so the
                // configuration is left partly filled.
                a.AlertTypeId = new Guid(ev.Id);
                a.Name = ev.Name;
                a.Description = ev.FullName;
                _configurationInfo.AlertTypes[++i] = a;
            }

            _configurationInfo.ApplicationAccess = new ApplicationSecurityInfo();
            _configurationInfo.CameraGroups = new CameraGroupInfo[0];
            _configurationInfo.DeviceMappings = new DeviceMappingInfo[0];
            _configurationInfo.EventTypeGroups = new EventTypeGroupInfo[0];
            _configurationInfo.EventTypes = new EventTypeInfo[_events.Count];
            i = -1;
            foreach(XpeEvent ev in _events)
            {
                EventTypeInfo e = new EventTypeInfo();
                e.EventTypeId = new Guid(ev.Id);
                e.Name = ev.Name;
                e.Description = ev.FullName;
                _configurationInfo.EventTypes[++i] = e;
            }
            _configurationInfo.FailoverCheckInterval = 0;
            _configurationInfo.InputGroups = new InputGroupInfo[0];
            _configurationInfo.Licenses = new LicenseInfo[0];
            _configurationInfo.MatrixMonitors = new MatrixMonitorInfo[0];
            _configurationInfo.MicrophoneGroups = new MicrophoneGroupInfo[0];
            _configurationInfo.OutputGroups = new OutputGroupInfo[0];
            _configurationInfo.Recorders = new RecorderInfo[0];
            _configurationInfo.SpeakerGroups = new SpeakerGroupInfo[0];
            _configurationInfo.SystemEventTypes = new SystemEventTypeInfo[0];
        }

        /// <summary>
        /// Disconnects from a server. Maintaining the data gathered.
        /// </summary>
        public void Disconnect()
        {
            // Leaves the collections in place; IsConnected can stay true because the system info
            // is not cleared.
            if (_loginServer != null && _loginServer.ServerService != null)
            {
                _loginServer.DisconnectServer();
            }
        }

		internal LoginServer LoginServer
		{
			get {return _loginServer;}
		}
    }
}
