/*
 * Logs in to a video management server whose type is found by probing two web service addresses,
 * and keeps the session token alive afterwards. ConnectServer sets credentials on the shared
 * ServerCommandService proxy, probes the enterprise and then the corporate URL with GetVersion,
 * and runs the matching login. The enterprise path must first read systeminfo.xml and see userok
 * set to yes. A one-shot timer, armed from each login's TimeToLive, calls LoginAsync with the
 * current token. The completion handler then re-arms the timer from the new result, or retries
 * after 10 seconds on error.
 */
using System;
using System.Xml;
using System.Net;
using System.IO;
using System.Text;
using System.Threading;
using System.Diagnostics;
using VideoOS.Common.Proxy.Server;

namespace VideoOS.Sdk.SystemInformation
{
	internal class LoginServer
	{
		#region Data handlers

		/// <summary>
		/// Shared proxy for probing, login, relogin and configuration calls; each probe overwrites
		/// its Url, so the value holds only until the next call.
		/// </summary>
		private ServerCommandService _serverService;

		private XmlDocument _enterpriseSystemInfo;
		private ConfigurationInfo _corporateSystemInfo;

		private Timer _tokenExpireTimer;
		/// <summary>
		/// Generated once per instance and passed to every Login call, so logins and relogins all
		/// use the same id.
		/// </summary>
		private Guid _instanceId;
		private LoginInfo _loginInfo;
		/// <summary>
		/// Set by ConnectServer from probing; UNKNOWN means neither service URL answered GetVersion
		/// with a positive number.
		/// </summary>
		private ServerTypes _serverType;

		
		#endregion

		#region Declarations

		private readonly string SERVER_URL_FORMAT_STRING_ENTERPRISE = "http://{0}:{1}/servercommandservice/servercommandservice.asmx";
		private readonly string SERVER_URL_FORMAT_STRING_CORPORATE = "http://{0}:{1}/ServerAPI/ServerCommandService.asmx";

		/// <summary>
		/// Passed as the async user state of timer-driven relogins; the completion handler does not
		/// read it.
		/// </summary>
		private static readonly string ASYNC_RELOGIN_USERSTATE = "ASYNC_RELOGIN_USERSTATE";

		#endregion

		#region Properties
		public LoginInfo LoginInfo
		{
			get
			{
				return _loginInfo;
			}
			set
			{
				_loginInfo = value;
			}
		}
		public ServerTypes ServerType
		{
			get
			{
				return _serverType;
			}
			set
			{
				_serverType = value;
			}
		}
		public XmlDocument EnterpriseSystemInfo
		{
			get
			{
				return _enterpriseSystemInfo;
			}
		}
		public ConfigurationInfo CorporateSystemInfo
		{
			get
			{
				return _corporateSystemInfo;
			}
		}
		#endregion
		#region Constructors

		public LoginServer()
		{
			//Define the service
			_serverService = new ServerCommandService();
			// Replaced by the per-connection CredentialCache in ConnectServer before any probe or
			// login is made.
			_serverService.Credentials = CredentialCache.DefaultCredentials; //Enable windows authentication
			_serverService.LoginCompleted +=new LoginCompletedEventHandler(_serverService_LoginCompleted);

			//Define the login info
			_instanceId = Guid.NewGuid();
			_loginInfo = new LoginInfo();
			// An empty token is the logged-out state; DisconnectServer and a failed TryReconnect
			// set it back to this.
			_loginInfo.Token = "";
		}
		#endregion


		#region Public methodes
		public bool ConnectServer(string serverurl, string username, string password, AuthenticationType Authentication)
		{
			CredentialCache mycredCache ;
			
			//Service site may not be directly the IS server so resolve this.
			String serverAddress = "";

			//Clear out the Xml representation of the server if previously assigned.
			_enterpriseSystemInfo = null;
			_corporateSystemInfo = null;

			Uri myUrl = new Uri(serverurl);
			bool _connected = false;

			mycredCache = new CredentialCache();


			//Create a timer to keep the User-Token alive.
			_tokenExpireTimer = new System.Threading.Timer(new System.Threading.TimerCallback(_tokenExpireTimer_Callback));
			// Kept idle until SetupTokenTimerExpire arms it from a successful login's TimeToLive.
			_tokenExpireTimer.Change(Timeout.Infinite, Timeout.Infinite);	//Disable the timer

			switch (Authentication)
			{
				case AuthenticationType.Basic:
					mycredCache.Add(myUrl, "Basic", new NetworkCredential(username, password));
					break;
				case AuthenticationType.Windows:
					String[] split = username.Split('\\');
					String domain;
					if (split.Length==1)
					{
						username = split[0];
						domain = String.Empty;
					}
					else if (split.Length==2)
					{
						domain = split[0];
						username = split[1];
					}
					else 
					{
						return false;
					}
				
					mycredCache = new CredentialCache();
					mycredCache.Add(myUrl, "Negotiate", new NetworkCredential(username, password, domain));
					break;
				case AuthenticationType.WindowsDefault: //For SC and CS login
					mycredCache.Add(myUrl, "Negotiate", CredentialCache.DefaultNetworkCredentials );
					break;
			}			
			// Must come before GetServerType, because the GetVersion probes are sent with these
			// credentials.
			_serverService.Credentials = mycredCache;

			//First - discover what type of server this is and choose the proper login method.
			ServerType = GetServerType(myUrl.Host, myUrl.Port);

			if (ServerType != ServerTypes.UNKNOWN)
			{
				// GetUrl probes the server a second time; an empty result is overwritten on the
				// enterprise path below.
				_serverService.Url = GetUrl(serverurl);

				#region Enterprise Server
				if (this.ServerType == ServerTypes.ENTERPRISE)
				{
					try
					{
						this._enterpriseSystemInfo = GetImageServerDocument(myUrl, mycredCache);
						XmlNode userokNode = _enterpriseSystemInfo.SelectSingleNode("/methodresponse/userok");
						// A missing userok node or any text other than "yes" is treated as a
						// rejected login, and the document is dropped so EnterpriseSystemInfo
						// stays null.
						if (userokNode == null || !userokNode.InnerText.Equals("yes"))
						{
							_enterpriseSystemInfo = null;
							_connected = false;
						}
						else
						{
							_serverService.Url = String.Format(SERVER_URL_FORMAT_STRING_ENTERPRISE, myUrl.Host, myUrl.Port);

							// serverAddress is still the empty string here; the returned LoginInfo
							// holds the token and TimeToLive used to arm the relogin timer.
							LoginInfo = _serverService.Login(_instanceId, serverAddress);
							SetupTokenTimerExpire(LoginInfo.TimeToLive.MicroSeconds);

							_connected = true;
						}
					}

					catch (System.Exception excep)
					{
						System.Diagnostics.Trace.WriteLine(excep.GetType() + ": " + excep.Message + "\n" + excep.StackTrace);
						_connected = false;
					}
				}
				#endregion
				else if (ServerType == ServerTypes.CORPORATE)
				{
					// Unlike the enterprise path there is no try/catch, so a failed Login or
					// GetConfiguration throws to the caller of ConnectServer.
					LoginInfo = _serverService.Login(_instanceId, serverAddress);
					SetupTokenTimerExpire(LoginInfo.TimeToLive.MicroSeconds);

					// Uses the token from the Login call just above, so the two calls must stay in
					// this order.
					_corporateSystemInfo= _serverService.GetConfiguration(_loginInfo.Token);

					_connected = true;
				}
			}
			return _connected;
		}

		public void DisconnectServer()
		{
			LoginInfo.Token = "";

			if (_tokenExpireTimer!=null) _tokenExpireTimer.Dispose();
			_tokenExpireTimer = null;
		}
		#endregion

		#region Internal Methodes
		internal void TryReconnect()
		{
			try
			{
				// Passes the current token in place of the server address; if the call throws, the
				// token is cleared and the caller sees the logged-out state.
				LoginInfo = _serverService.Login(_instanceId, LoginInfo.Token);
			}
			catch
			{
				LoginInfo.Token="";
			}
		}

		#endregion

		#region Private
		private void _tokenExpireTimer_Callback(Object state)
		{
			//Relogin - with this user token
			_serverService.LoginAsync(_instanceId, LoginInfo.Token, ASYNC_RELOGIN_USERSTATE);
		}

		private void _serverService_LoginCompleted(object sender, LoginCompletedEventArgs e)
		{
			try
			{
				// Rethrows the async call's error, so a failed relogin goes to the catch and keeps
				// the old LoginInfo.
				ValidateAsyncResponce(e);
				//Take next timeout timer and reschedule timer
				SetupTokenTimerExpire(e.Result.TimeToLive.MicroSeconds);
				LoginInfo = e.Result;
			}
			catch(Exception excep)
			{
				Trace.WriteLine(excep.GetType()+": "+excep.Message+"\n"+excep.StackTrace);
				//Try again in 10..
				Timer timer = _tokenExpireTimer;
				// Copied to a local first because DisconnectServer may dispose the timer and set
				// the field to null in the meantime.
				if (timer != null) timer.Change(10*1000, Timeout.Infinite);
			}
		}

		private static void ValidateAsyncResponce(System.ComponentModel.AsyncCompletedEventArgs asyncCompletedEventArgs)
		{
			if (asyncCompletedEventArgs.Error != null)
				throw asyncCompletedEventArgs.Error;
		}

		private void SetupTokenTimerExpire(long tokenExpire)
		{
			//Values are in micro seconds, .NET Timer counts ticks of 1ms
			//Token expire - 5min
			long fiveMinutesBeforeExpiry = ((tokenExpire)/1000)-300000;
			//Token expire * 0.6
			long sixTenthsOfExpiry = (long)((tokenExpire/1000)*0.6);

			long timeout;
			// The later of the two times wins. For one hour, 3,300,000 ms beats 0.6 × 3,600,000 =
			// 2,160,000 ms, so relogin comes after 55 minutes. For a ten-minute token, 600,000 ms,
			// the 0.6 value 360,000 ms beats 300,000 ms.
			if (fiveMinutesBeforeExpiry > sixTenthsOfExpiry)
				timeout = fiveMinutesBeforeExpiry;
			else
				timeout = sixTenthsOfExpiry;

			_tokenExpireTimer.Change(timeout, Timeout.Infinite);
		}
		
		private ServerTypes GetServerType(string Host, int Port)
		{
			// The enterprise address is tried first, so a server answering both addresses is
			// classed as ENTERPRISE.
			String Url = String.Format(SERVER_URL_FORMAT_STRING_ENTERPRISE, Host, Port);
			if (GetServer(Url))
				return ServerTypes.ENTERPRISE;

			Url = String.Format(SERVER_URL_FORMAT_STRING_CORPORATE, Host, Port);
			if (GetServer(Url))
				return ServerTypes.CORPORATE;

			return ServerTypes.UNKNOWN;
		}

		private bool GetServer(string Url)
		{
			_serverService.Url = Url;
			try
			{
				// Any positive version counts as a live service; zero, a negative value or any
				// exception counts as absent.
				if (_serverService.GetVersion()>0)
					return true;
				return false;
			}
			catch (System.Exception excep)
			{
				Trace.WriteLine(excep.GetType()+": "+excep.Message+"\n"+excep.StackTrace);
				return false;
			}
		}
		#endregion

		#region Internal
		internal ServerCommandService ServerService
		{
			get
			{
				return _serverService;
			}
		}
		#endregion
		/// <summary>
		/// Probes again instead of using the ServerType property, and returns an empty string when
		/// neither address answers.
		/// </summary>
		public string GetUrl(string serverurl)
		{
			Uri myUrl = new Uri(serverurl);
			String Url = "";
			ServerTypes ServerType = GetServerType(myUrl.Host, myUrl.Port);
			switch (ServerType)
			{
				case ServerTypes.ENTERPRISE:
					Url = String.Format(SERVER_URL_FORMAT_STRING_ENTERPRISE, myUrl.Host, myUrl.Port);
					break;
				case ServerTypes.CORPORATE:
					Url = String.Format(SERVER_URL_FORMAT_STRING_CORPORATE, myUrl.Host, myUrl.Port);
					break;
			}
			return Url;
		}

		internal static XmlDocument GetImageServerDocument(Uri serverAddress, ICredentials credentials)
		{
			// Always requests plain http on the given host and port at /systeminfo.xml, whatever
			// scheme and path serverurl had.
			Uri serverCommandServiceUri = new UriBuilder("http",  serverAddress.Host, serverAddress.Port, "/systeminfo.xml").Uri;
			HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(serverCommandServiceUri);
			httpWebRequest.Credentials = credentials;

			XmlDocument loginDocument = DoGetImageServerDocument(httpWebRequest);
			if (loginDocument != null)
			{
				XmlNode userokNode = loginDocument.SelectSingleNode("/methodresponse/userok");
				if ( (userokNode == null || !userokNode.InnerText.Equals("yes")) )
				{
					// The resend happens only when the cache holds a Basic credential for this
					// address, which ConnectServer adds only for AuthenticationType.Basic.
					NetworkCredential networkCredential = credentials.GetCredential(serverAddress, "Basic");
					if (networkCredential != null)
					{
						// Add Basic Authentication header manually
						// work-around for credentials not sent if file size < 1024 bytes
						string base64 = Convert.ToBase64String(Encoding.ASCII.GetBytes(networkCredential.UserName + ":" + networkCredential.Password));
						HttpWebRequest httpWebRequestBasic = (HttpWebRequest)WebRequest.Create(serverCommandServiceUri);
						httpWebRequestBasic.Headers.Add("Authorization", "Basic " + base64);

						loginDocument = DoGetImageServerDocument(httpWebRequestBasic);
					}
				}
			}

			return loginDocument;
		}

		internal static XmlDocument DoGetImageServerDocument(HttpWebRequest httpWebRequest)
		{
			try
			{
				HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
				// Any status other than OK falls through to return null, and
				// GetImageServerDocument then passes that null on.
				if (httpWebResponse.StatusCode == HttpStatusCode.OK)
				{
					// great - load it
					byte[] data;
					using (Stream responseStream = httpWebResponse.GetResponseStream())
					using (MemoryStream buffer = new MemoryStream())
					{
						responseStream.CopyTo(buffer);
						data = buffer.ToArray();
					}

					Encoding encoding;
					// Look for "encoding" in the raw data to pick the encoding
					String test = Encoding.ASCII.GetString(data);
					string encodingString = "";
					// For a prolog such as encoding="utf-8" the start lands just past the opening
					// quote, and the substring up to the next quote is "utf-8".
					int startIndex = test.IndexOf("encoding") + "encoding=\"".Length;
					if (startIndex >= 0)
					{
						int endIndex = test.IndexOf("\"", startIndex);
						if (endIndex > startIndex)
							encodingString = test.Substring(startIndex, endIndex - startIndex);
					}
					try
					{
						encoding = Encoding.GetEncoding(encodingString);
					}
					catch (Exception)
					{
						// An empty or unrecognised encoding name makes GetEncoding throw, so UTF-8
						// is used instead.
						encoding = Encoding.UTF8;
					}

					try
					{
						XmlDocument xmlDocument = new XmlDocument();
						// With no resolver, external DTDs and entities referenced by the
						// downloaded XML are not fetched.
						xmlDocument.XmlResolver = null;
						xmlDocument.LoadXml(encoding.GetString(data));
						return xmlDocument;
					}
					catch (Exception loadException)
					{
						Trace.WriteLine(loadException.GetType() + ": " + loadException.Message + "\n" + loadException.StackTrace);
						throw;
					}
				}
			}
			catch (System.Exception excep)
			{
				// Request failures and load failures are both traced and rethrown, so a load
				// failure is traced twice.
				Trace.WriteLine(excep.GetType() + ": " + excep.Message + "\n" + excep.StackTrace);
				throw;
			}
			return null;
		}
	}

}
