/*
 * Connects the client to the LBS web service, wires the search UI (SearchManager and
 * SearchResults) to that connection, and relays query results, settings changes and connection
 * changes between them. InitWebService must succeed first: it creates WSWrapper, ViGateway_,
 * WSQueryManager_ and ServerNotificationsManager, which Start/Init then read. SearchManager and
 * SearchResults are set from outside through their public setters before Init runs. Query results
 * arrive through WSQueryManager_ events and are pushed to the UI through each control's
 * Dispatcher. WSWrapper_ServerConnected, under a lock, swaps in a new wrapper after a reconnect
 * and re-points every consumer at it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using log4net;
using System.Reflection;
using System.Net.Sockets;
using System.Windows.Media;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using VideoOS.Platform;
using VideoPluginFactory;
using WSManager;
using WPFUtils;
using BaseVideoPlugin;
using RalleBex.Data;
using RalleBex.SearchControl;
using LantaDor.Client;
using MiraTia.Utils;
using WSManager.ViGateway;
using System.Windows.Controls;
using System.Windows.Threading;
using VideoSensor = RalleBex.Data.VideoSensor;

namespace LantaDor.Client
{
	/// <summary>
	/// Holds the connection, settings and plugin managers for one client session and routes events
	/// between the query engine and the two search controls.
	/// </summary>
	public class ApplicationManager
	{
		#region Properties

		private static ILog s_log = LogManager.GetLogger(typeof(ApplicationManager));
		/// <summary>
		/// Starts empty and is replaced in Init by SearchManager's own dictionary; SetQueryResults
		/// reads it to stamp each sensor's offline search start time.
		/// </summary>
		public Dictionary<UInt32, Scene> SceneDictionary { get; set; }
		public WSManager.ViGatewayWrapper WSWrapper { get; private set; }

		public System.Windows.Media.ImageSource AppIcon { get; private set; }
		public bool IsSavedQuery { get; set; }
		public string QueryName { get; set; }
		public SearchResults SearchResults { get; set; }
		public RalleBex.SearchControl.SearchManager SearchManager { get; set; }
		public VideoPluginManager VideoPluginMngr { get; set; }
		public VideoPluginManager VideoPluginMngrForFiles { get; set; }
		public FilePluginManager FileVideoPluginMngr { get; set; }
		public SettingsManager SettingsManager { get; set; }
		/// <summary>
		/// One progress manager is shared by WSQueryManager_, SearchManager and SearchResults, so a
		/// Terminate call here ends progress reporting for all three.
		/// </summary>
		private RalleBex.SearchControl.QueryProgressManager QueryProgressManager_ = new RalleBex.SearchControl.QueryProgressManager();
		public RalleBex.SearchControl.QueryDebugManager QueryDebugManager { get; set; }
		public WPFUtils.ServerNotificationsManager ServerNotificationsManager { get; private set; }
		public bool OfflineSearchLicense { get; private set; }


		#endregion

		#region LBS Connect
		/// <summary>
		/// Serializes WSWrapper_ServerConnected so that state changes raised close together are
		/// handled one at a time.
		/// </summary>
		private readonly object _lbsConnectionStateChangedLock = new object();
		/// <summary>
		/// Carries the "no events seen yet" state across the result batches of one metadata query;
		/// it is reset when a batch is flagged IsFirstResults.
		/// </summary>
		private bool noQueryResults_;
		/// <summary>
		/// Last known LBS state; notifications that repeat this value are ignored by
		/// WSWrapper_ServerConnected.
		/// </summary>
		bool _lbsIsConnected;
		public event EventHandler LbsDisconnectedEvent;
		public event WSManager.ServerConnectedEventHandler LbsReconnectedEvent;
		public event EventHandler FailedReconnectEvent;

		private WSManager.ViGateway.ViGateway ViGateway_;

		private RalleBex.SearchControl.WSQueryManager WSQueryManager_;
		private WPFUtils.VirtualPTZParameters VirtualPTZParameters_;
		/// <summary>
		/// Address, port and credentials kept after login so a replacement wrapper can be built on
		/// reconnect.
		/// </summary>
		private ConnectionParams _connectionParams;
		#endregion

		#region Public Functions

		#region Init&Shutdown

		/// <summary>
		/// Settings are loaded here so that GetLoginManager can read the saved server address and
		/// port before any login. VideoPluginMngr stays null until assigned from outside, and
		/// SetQueryResults checks for that.
		/// </summary>
		public ApplicationManager()
		{
			FileVideoPluginMngr = new VideoPluginFactory.FilePluginManager();
			SceneDictionary = new Dictionary<uint, WSManager.ViGateway.Scene>();

			SettingsManager = new SettingsManager();
			SettingsManager.Init();

			VideoPluginMngr = null;
		}

		/// <summary>
		/// Runs Init and rethrows any failure unchanged to the caller.
		/// </summary>
		public void Start()
		{
			try
			{
				this.Init();
			}
			catch (Exception)
			{
				throw;
			}

		}

		public void Shutdown()
		{
			try
			{
				s_log.Info("Shutdown LantaDor");
				// Setting QueryStopped keeps results that arrive during shutdown from raising the
				// "no results" dialog, since WSQueryManager__QueryResultsReady checks this flag
				// first. Any exception here is only logged.
				if (SearchManager.QueryManager != null) SearchManager.QueryManager.QueryStopped = true;
				if (QueryDebugManager != null)
					QueryDebugManager.Shutdown();
				if (ServerNotificationsManager != null)
					ServerNotificationsManager.Shutdown();
			}
			catch (Exception e)
			{
				s_log.Error(e.Message);
			}
		}
		#endregion

		#region LBS&VMS ini
		/// <summary>
		/// Initializes Web Service
		/// </summary>
		public bool InitWebService(LoginControl.ServerSettingsEventArgs userArgs)
		{
			// Returns true only when the wrapper was created and the licence check passed. Any
			// exception, including a non-numeric port string rejected by UInt32.Parse, is logged
			// and turns into false.
			try
			{
				var lm = GetLoginManager();
				s_log.Info("Connecting to WS:");
				s_log.Info($"LBS Address:{userArgs.ServerAddress}, Port:{userArgs.ServerPort}, User:{userArgs.UserName}, Password:{"*****"}");
				// Holds the typed-in values until the wrapper exists; at that point they are
				// replaced with the wrapper's own host, port and credentials.
				_connectionParams = new ConnectionParams(userArgs.ServerAddress, userArgs.ServerPort, userArgs.UserName, userArgs.UserPassword, userArgs.CurrentUserAuthentication);
				bool isSecuritySuccess = false;
				WSWrapper = lm.GetWSWrapper(userArgs.ServerAddress, userArgs.SecondaryServerAddress, userArgs.ServerPort, userArgs.SecondaryServerPort, userArgs.UserName, userArgs.UserPassword, userArgs.CurrentUserAuthentication, true, out isSecuritySuccess);
				if (WSWrapper == null)
				{
					// The login manager reports through isSecuritySuccess which failure occurred.
					// When it is true, a login-failed message with reconnect text is shown;
					// otherwise the message names the address and port that could not be reached.
					if (isSecuritySuccess)
					{
						var msg = new WPFUtils.UserMessage(ImageType.Error, LantaDor.Properties.Resources.RES_LOGIN_FAILED, LantaDor.Properties.Resources.Res_Reconnect);
						msg.ShowDialog();
					}
					else
					{
						var msg = new WPFUtils.UserMessage(ImageType.Error, LantaDor.Properties.Resources.RES_LOGIN_FAILED, string.Format(LantaDor.Properties.Resources.Res_No_Connection, userArgs.ServerAddress, userArgs.ServerPort));
						msg.ShowDialog();
					}
					return false;
				}
				// From here on, the connection parameters describe the server the wrapper actually
				// reached, and reconnects are made with these values.
				_connectionParams = new ConnectionParams(WSWrapper.Host, WSWrapper.WSPort, WSWrapper.WSUserName, WSWrapper.WSPassword, userArgs.CurrentUserAuthentication);
				// This is set before the ServerConnected handler is attached, so a later
				// "connected" notification with the same state does nothing.
				_lbsIsConnected = true;
				SettingsManager.ViServerAddress = WSWrapper.Host;
				SettingsManager.SecondaryViServerAddress = WSWrapper.SecondaryHost;
				// Saving the host and ports in settings matters because GetLoginManager builds
				// every later login manager, including the one used on reconnect, from these
				// values.
				if (!String.IsNullOrEmpty(WSWrapper.WSPort))
					SettingsManager.LBSWebServicePort = UInt32.Parse(WSWrapper.WSPort);
				if (!String.IsNullOrEmpty(userArgs.SecondaryServerPort))
					SettingsManager.SecondaryLBSWebServicePort = UInt32.Parse(userArgs.SecondaryServerPort);
				// The timer is started here; the ServerConnected notifications handled by
				// WSWrapper_ServerConnected follow from it.
				WSWrapper.StartConnectionCheckTimer();
				ViGateway_ = WSWrapper.WSViGateway;

				// Removing the handler before adding it keeps it to one subscription even if this
				// method runs more than once on the same wrapper.
				WSWrapper.ServerConnected -= new ServerConnectedEventHandler(WSWrapper_ServerConnected);
				WSWrapper.ServerConnected += new ServerConnectedEventHandler(WSWrapper_ServerConnected);

				// Check GarsaRen license
				if (WPFUtils.Licensing.LicenseInfo.CheckLicense(WSWrapper) == WPFUtils.Licensing.LicenseErrorStatusResponse.NoLicense)
				{
					// A missing licence opens the licence dialog, but login continues; the check
					// that can fail login comes at CheckGarsaRenLicense further down.
					WPFUtils.Licensing.LicenseInfo.ShowNoLicenseDlg(WSWrapper, null);
				}
				// The station GUID read from the registry goes to the query manager below as
				// ClientGuidKey.
				var stationGuid = WPFUtils.Licensing.LicenseInfo.GetLicenseFromRegistry();
				OfflineSearchLicense = WPFUtils.Licensing.LicenseInfo.IsAvailableLicense(ViGateway_, WPFUtils.Licensing.LicenseInfo.GarsaRen_Offline.ToString());
				// Notifications are started before ClientConnect2, which sends the client type
				// through this manager.
				ServerNotificationsManager = new ServerNotificationsManager(WSWrapper, null);

				ServerNotificationsManager.Start();

				// The query manager is created once per login. On reconnect only its Wrapper
				// property is replaced, so its event subscriptions here are kept.
				WSQueryManager_ = new WSQueryManager(WSWrapper, QueryProgressManager_, SettingsManager.SearchTimeout);
				WSQueryManager_.ClientGuidKey = stationGuid;
				WSQueryManager_.QueryResultsReady += new QueryResultsReadyEventHandler(WSQueryManager__QueryResultsReady);
				WSQueryManager_.ObjectTrailReceived += new ObjectTrailReceivedHandler(WSQueryManager__ObjectTrailReceived);
				// The server is told the client type before the GarsaRen licence check. A
				// connection can therefore be registered even when this method returns false.
				ClientConnect2();

				// When the licence check fails, the method returns false without raising
				// LbsReconnectedEvent.
				if (!WPFUtils.Licensing.LicenseInfo.CheckGarsaRenLicense(WSWrapper.WSViGateway))
				{
					return false;
				}

				SendReconnectLBSEvent(WSWrapper.Host, WSWrapper.WSPort);

				return true;
			}
			catch (Exception exc)
			{
				s_log.Error(exc.Message);
				return false;
			}

		}

		/// <summary>
		/// Reports the client type, user name and entry assembly version to the server. A false
		/// result or an exception is only logged, so login goes on either way.
		/// </summary>
		void ClientConnect2()
		{
			try
			{
				if (ServerNotificationsManager.ClientConnected2(WSManager.ViGateway.ClientType.Begonia.ToString(), WSWrapper.WSUserName, Assembly.GetEntryAssembly().GetName().Version.ToString()) == false)
				{
					s_log.Error("Exception sending client type:  token null");
				}
			}
			catch (Exception exc)
			{
				s_log.Error("Exception sending client type: " + exc.ToString());
			}
		}

		/// <summary>
		/// Nothing is built when there are no subscribers.
		/// </summary>
		private void SendReconnectLBSEvent(string serverAddress, string serverPort)
		{

			if(LbsReconnectedEvent != null)
            {
				// For a primary connection the given address and port are used, giving a string
				// such as "host:8080". Otherwise the secondary address and port come from
				// settings.
				string serverUrl = WSWrapper.IsConnectedToPrimary ? $"{serverAddress}:{serverPort}"
					: $"{SettingsManager.SecondaryViServerAddress}:{SettingsManager.SecondaryLBSWebServicePort}";
				LbsReconnectedEvent(this, new ServerConnectedArgs(serverUrl, true, WSWrapper.IsConnectedToPrimary));
			}
		}

		/// <summary>
		/// A fresh login manager is built each time from the saved settings, so the values written
		/// in InitWebService affect later reconnects.
		/// </summary>
		LoginControl.LoginManager GetLoginManager()
		{
			return new LoginControl.LoginManager(SettingsManager.ViServerAddress, SettingsManager.SecondaryViServerAddress,
				SettingsManager.LBSWebServicePort.ToString(), AppType.Begonia);
		}

		/// <summary>
		/// Acts only on a real change of connection state. A repeated "connected" or "disconnected"
		/// notification is ignored.
		/// </summary>
		private void WSWrapper_ServerConnected(object sender, ServerConnectedArgs e)
		{
			lock (_lbsConnectionStateChangedLock)
			{
				if (e.IsConnected != _lbsIsConnected)
				{
					if (e.IsConnected)
					{
						_lbsIsConnected = true;
						SearchManager.ServerConnected = true;
						// Secondary server is connected, switch to new parameters
						if (_connectionParams != null)
						{
							var lm = GetLoginManager();

							// The secondary address and port come from settings, while the primary
							// values come from _connectionParams.
							WSWrapper = lm.GetWSWrapper(_connectionParams.ServerAddress, SettingsManager.SecondaryViServerAddress, _connectionParams.ServerPort, SettingsManager.SecondaryLBSWebServicePort.ToString(), _connectionParams.User, _connectionParams.Password, _connectionParams.IsWindowsAutehnication);
							if (WSWrapper != null)
							{
								ViGateway_ = WSWrapper.WSViGateway;
								// The new wrapper needs the handler attached again, and every
								// component holding the old wrapper or gateway is pointed at the
								// new one.
								WSWrapper.ServerConnected -= new ServerConnectedEventHandler(WSWrapper_ServerConnected);
								WSWrapper.ServerConnected += new ServerConnectedEventHandler(WSWrapper_ServerConnected);
								ServerNotificationsManager.Wrapper = WSWrapper;
								ServerNotificationsManager.Start();
								WSQueryManager_.Wrapper = WSWrapper;
								SearchResults.ViGateway = WSWrapper.WSViGateway;
								SearchManager.ViGatewayWrapper = WSWrapper;
								SendReconnectLBSEvent(_connectionParams.ServerAddress, _connectionParams.ServerPort);
							}
							else if (FailedReconnectEvent != null)
							{
								// When no wrapper can be built, subscribers get
								// FailedReconnectEvent. The state remains "connected", so a
								// repeated connected notification will not try again.
								FailedReconnectEvent(this, new EventArgs());
							}
						}
					}
					else
					{
						// State changed from connected to disconnected
						_lbsIsConnected = false;
						SearchManager.ServerConnected = false;
						// Everything in this branch, including stopping notifications, happens
						// only when someone listens to LbsDisconnectedEvent. FailedReconnectEvent
						// is raised first, before the disconnect event.
						if (LbsDisconnectedEvent != null)
						{
							if (FailedReconnectEvent != null)
							{
								FailedReconnectEvent(this, new EventArgs());
							}
							ServerNotificationsManager.Shutdown();
							LbsDisconnectedEvent(this, new EventArgs());
							if (ServerNotificationsManager != null)
							{
								ServerNotificationsManager.Shutdown();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Forwards a sensor's new reference image from the results control to the search manager.
		/// </summary>
		void SearchResults_UpdateSensorReferenceImage(object sender, UpdateRefImageAgrs e)
		{
			SearchManager.UpdateReferenceImage(e.SensorID, e.SensorRefImage);
		}

		/// <summary>
		/// Writes the address, port and authentication type to settings, but only the values that
		/// differ from what is stored. The settings are saved only when this makes them dirty. A
		/// non-numeric port makes UInt32.Parse throw, which is logged.
		/// </summary>
		private void SetSettings(string serverAddress, string serverPort, int authenticationType)
		{
			try
			{
				SettingsManager.StartTracking();

				if (SettingsManager.ViServerAddress != serverAddress)
					SettingsManager.ViServerAddress = serverAddress;

				if (SettingsManager.LBSWebServicePort.ToString() != serverPort)
					SettingsManager.LBSWebServicePort = UInt32.Parse(serverPort);

				if (SettingsManager.AuthenticationType != authenticationType)
					SettingsManager.AuthenticationType = authenticationType;

				if (SettingsManager.IsDirty)
				{
					SettingsManager.SaveSettings();
					SettingsManager.Reset();
					SettingsManager.StopTracking();
				}
			}
			catch (Exception e)
			{
				s_log.Error("SetSettings Error:", e);
			}
		}
		#endregion

		#region Options
		/// <summary>
		/// Copies the search manager's current notify flag into settings first, so the dialog opens
		/// with the live value.
		/// </summary>
		public void OpenOptionsWindow()
		{
			SettingsManager.NotifyOnSensorConfigurationIssues = SearchManager.NotifyOnSensorConfigurationIssues;
			
			var optionsWindow = new OptionsWindow(SettingsManager);
			// Offline search is shown as enabled only when the licence allows it and the setting
			// is on.
			optionsWindow.EnableOfflineSearch = OfflineSearchLicense && SettingsManager.EnableOfflineSearch;
			var res = optionsWindow.ShowDialog();

			// Only an explicit false result from the dialog leaves everything unchanged.
			if (res == false)
				return;

			// The dialog's settings instance replaces the current one, and each setting is then
			// pushed to both search controls.
			SettingsManager = optionsWindow.Settings_Manager;

			SearchManager.ShowDebugInfo = SearchResults.ShowDebugInfo = SettingsManager.ShowDebugInfo;
			SearchManager.ShowTimeRangeControl = SettingsManager.ShowTimeRangeControl;
			SearchManager.NotifyOnSensorConfigurationIssues = SettingsManager.NotifyOnSensorConfigurationIssues;
			SearchManager.SearchOnGarsaRenDisabledSensors = SettingsManager.SearchOnGarsaRenDisabledSensors;
			SearchManager.SearchResultsLimit =
				WSQueryManager_.SearchResultsLimit = SearchResults.SearchResultsLimit = SettingsManager.SearchResultsLimit;
			SearchResults.VideoSummaryResultsLimit = SettingsManager.VideoSummaryResultsLimit;
			SearchManager.StartOfWeek = SettingsManager.StartOfWeek;
			SearchManager.ShowMaxDwellTime = SettingsManager.ShowMaxDwellTime == 1 ? true : false;
			SearchResults.VideoPluginType = SettingsManager.VideoPluginType;
			SearchResults.PauseOnPlaybackStart = SettingsManager.PauseOnPlaybackStart;
			
			SearchResults.EnableVirtualPTZ = SettingsManager.EnableVirtualPTZ;
			SearchResults.ShowBoundingBoxes = SettingsManager.ShowBoundingBoxes;
			SearchResults.ZoomThumbs = SettingsManager.ZoomThumbs;
			SearchResults.StartOfWeek = SettingsManager.StartOfWeek;
			SearchResults.SortResultsDesc  = SettingsManager.SortResults;
			SearchResults.LargeVideoPlayback = SettingsManager.LargeVideoPlayback;
			SearchResults.DrawSurfacePlane = SettingsManager.DrawSurfacePlane;
			SearchResults.VMSKeyFrameDelay = SettingsManager.VMSKeyFrameDelay;
			SearchResults.MaxMinutesForExport = SettingsManager.MaxMinutesForExport;
			SearchResults.DisableExportVideo = SettingsManager.DisableExportVideo;


			// Unit settings are reloaded only when the dialog reports that the unit of measurement
			// changed.
			if (optionsWindow.IsUnitsChanged)
			{
				SearchManager.UnitOfMeasurement = SettingsManager.UnitsOfMeasurement;
				SearchManager.LoadUnitsSettings();
			}

			SearchResults.VideoExportFolder = SettingsManager.LocationVideoClips;

			SearchResults.VMSKeyFrameInterval = SettingsManager.VMSKeyFrameInterval;
			
		}

		/// <summary>
		/// The first VMS record decides the plugin type. When the list is empty, no VMS settings
		/// are applied, and the success line is still logged.
		/// </summary>
		public void InitVMSSettings()
		{
			try
			{
				List<VMSConnectionInfo> vmsConnectionInfoList = GetVmsConnectionInfo();
				if (vmsConnectionInfoList.Count > 0)
				{
					VMSConnectionInfo vmsInfo = vmsConnectionInfoList.First();
					SettingsManager.VideoPluginType = vmsInfo.VideoPlugin_Type;
					SearchResults.VideoPluginType = vmsInfo.VideoPlugin_Type;
					SearchResults.VMSConnectionsInfo = vmsConnectionInfoList;
					SearchResults.VMSPluginMngr = VideoPluginMngr;
					SearchResults.VMSKeyFrameInterval = SettingsManager.VMSKeyFrameInterval;
					// When any VMS uses this plugin type and VmsUtils reports it is not installed,
					// the user is warned. A setup file of this name in the current working
					// directory is then launched if it exists.
					if (vmsConnectionInfoList.Any(vms => vms.VideoPlugin_Type == VideoPluginType.CiscoMultiPane) && !VmsUtils.IsInstalledCiscoMultiPane())
					{
						var msg = new WPFUtils.UserMessage(ImageType.Error, LantaDor.Properties.Resources.Res_VmsSettings, LantaDor.Properties.Resources.Res_InstallCiscoMultiPane);
						msg.ShowDialog();
						var file = "MPClient_Setup_VSM75.exe";
						if (File.Exists(file))
						{
							System.Diagnostics.Process.Start(file);
							s_log.Debug("Run " + file);
						}
					}
				}
			}
			catch
			{
				throw;
			}

			s_log.Info("VMS information loaded successfully.");

		}

		/// <summary>
		/// Returns one connection info object per VMS record. A non-zero error code from the
		/// gateway gives an empty list. Any exception, such as a malformed plugin GUID string
		/// rejected by the Guid constructor, is logged and rethrown.
		/// </summary>
		private List<VMSConnectionInfo> GetVmsConnectionInfo()
		{
			List<VMSConnectionInfo> vmsConnectionInfoList = new List<VMSConnectionInfo>();
			try
			{
				s_log.Debug("Get all Vmses using Web Service");
				int error;

				VmsRecord[] vmses = ViGateway_.VideoManagementSystemGetAll(out error);

				s_log.Debug(string.Format("Received {0} Vmses from Web Service ", vmses.Count()));

				if (error == 0)
				{
					// When this GUID is present and the matching setting is off, the user is told
					// the VMS is not supported and the whole process is killed.
					if (vmses.Any()
						&& vmses.Any(v => new Guid(v.pluginGuid) == VmsUtils.VAPVerint)
						&& !SettingsManager.EnableVerintNextiva)
					{
						s_log.Debug("Verint VMS definition found. Not Supported.");
						var msg = new WPFUtils.UserMessage(ImageType.Error, LantaDor.Properties.Resources.CAPTION_VMS_NOT_SUPPORTED, LantaDor.Properties.Resources.RES_VMS_NOT_SUPPORTED);
						msg.ShowDialog();
						System.Diagnostics.Process.GetCurrentProcess().Kill();
					}

					foreach (VmsRecord vms in vmses)
					{
						VideoPluginType pluginType = VideoPluginFactory.VideoPluginFactory.GetPluginType(new Guid(vms.pluginGuid));
						VMSConnectionInfo vmsConnInfo = new VMSConnectionInfo();

						// When the SDK type setting is 1, this plugin type is replaced by its
						// SDK-release variant before the configuration is parsed.
						if (pluginType == VideoPluginType.Milestone && SettingsManager.MilestoneSDKType == 1)
						{
							pluginType = VideoPluginType.MilestoneSDK19R1;
						}

						vmsConnInfo = PluginInfoParser.InitVmsConnectionInfo(vms.configuration, pluginType, vms.id);
						vmsConnInfo.WorkMode = vms.workMode;
						vmsConnectionInfoList.Add(vmsConnInfo);
					}
				}
			}
			catch (Exception e)
			{
				s_log.Error("Exception while Getting all Vmses using Web Service:");
				s_log.Error(e);
				throw;
			}

			return vmsConnectionInfoList;
		}

		#endregion


		/// <summary>
		/// The order below matters. It needs WSWrapper, ViGateway_ and WSQueryManager_ from
		/// InitWebService, and it creates QueryDebugManager before RegisterEvents subscribes to it.
		/// </summary>
		public void Init()
		{
			SendReconnectLBSEvent(WSWrapper.Host, WSWrapper.WSPort);

			SearchManager.ViGatewayWrapper = WSWrapper;

			// The four playback offsets and the NMD offset are scaled by 1000; for example, a
			// setting of 5 becomes 5000.
			SearchResults.VideoPlaybackOffsetFromStart = SettingsManager.VideoPlaybackOffsetFromStart * 1000;
			SearchResults.VideoPlaybackOffsetFromEnd = SettingsManager.VideoPlaybackOffsetFromEnd * 1000;
			SearchResults.VideoSummaryPlaybackOffsetFromStart = SettingsManager.VideoSummaryPlaybackOffsetFromStart * 1000;
			SearchResults.VideoSummaryPlaybackOffsetFromEnd = SettingsManager.VideoSummaryPlaybackOffsetFromEnd * 1000;

			SearchResults.NMDPlaybackOffsetFromStart = SettingsManager.NMDPlaybackOffsetFromStart * 1000;

			VirtualPTZParameters_ = new WPFUtils.VirtualPTZParameters();

			VirtualPTZParameters_.InitVirtualPTZParameters(SettingsManager.ThumbnailBorderLimit,
				SettingsManager.OptimalZoomRatio, SettingsManager.CenterZoomRatio, SettingsManager.BoundingZoomRatio);
			SearchResults.Virtual_PTZParameters = VirtualPTZParameters_;

			SearchResults.VideoPluginType = SearchManager.VideoPluginType = SettingsManager.VideoPluginType;

			FileVideoPluginMngr.MJPEGRecorderHistoryFile = SettingsManager.MJPEGRecorderHistoryFile;

			SearchResults.FilePluginMngr = FileVideoPluginMngr;
			SearchResults.MJPEGRecorderHistoryFile = FileVideoPluginMngr.MJPEGRecorderHistoryFile;

			SettingsManager.LocationVideoClips = WPFUtils.CommonUtils.RemovePathBackslashes(SettingsManager.LocationVideoClips);


			SearchResults.VideoExportFolder = SettingsManager.LocationVideoClips;

			SettingsManager.DefaultClipsLocation = WPFUtils.CommonUtils.RemovePathBackslashes(SettingsManager.DefaultClipsLocation);

			SearchResults.ViGateway = ViGateway_;
			SearchResults.QueryProgressManager = QueryProgressManager_;
			SearchResults.HeatMapRows = (int)SettingsManager.HeatMapRows;
			SearchResults.HeatMapColumns = (int)SettingsManager.HeatMapColumns;
			SearchResults.ShowDebugInfo = SettingsManager.ShowDebugInfo;
			
			SearchManager.ShowTimeRangeControl = SettingsManager.ShowTimeRangeControl;
			SearchResults.PauseOnPlaybackStart = SettingsManager.PauseOnPlaybackStart;
			
			SearchResults.EnableVirtualPTZ = SettingsManager.EnableVirtualPTZ;
			SearchResults.ShowBoundingBoxes = SettingsManager.ShowBoundingBoxes;
			SearchResults.ZoomThumbs = SettingsManager.ZoomThumbs;
			SearchResults.StartOfWeek = SettingsManager.StartOfWeek;
			SearchResults.MaxVehiclePlaybackTime = SettingsManager.MaxVehiclePlaybackTime;
			SearchResults.SortResultsDesc = SettingsManager.SortResults;
			SearchResults.LargeVideoPlayback = SettingsManager.LargeVideoPlayback;
			SearchResults.VideoSummaryPlaybackNoGaps = SettingsManager.VideoSummaryPlaybackNoGaps;
			SearchResults.DrawSurfacePlane = SettingsManager.DrawSurfacePlane;
			SearchResults.DisableExportVideo = SettingsManager.DisableExportVideo;

			SearchResults.InitMovementPathControl();
			try
			{
				SearchManager.ViServerAddress = SettingsManager.ViServerAddress;
				SearchManager.WebServicePort = SettingsManager.LBSWebServicePort;
				SearchManager.ViGatewayWrapper = WSWrapper;
				SearchManager.UnitOfMeasurement = SettingsManager.UnitsOfMeasurement;
				SearchManager.ShowDebugInfo = SettingsManager.ShowDebugInfo;
				SearchManager.ShowTimeRangeControl = SettingsManager.ShowTimeRangeControl;
				SearchManager.NotifyOnSensorConfigurationIssues = SettingsManager.NotifyOnSensorConfigurationIssues;
				SearchManager.SearchOnGarsaRenDisabledSensors = SettingsManager.SearchOnGarsaRenDisabledSensors;
				SearchManager.QueryProgressManager = QueryProgressManager_;
				SearchManager.Virtual_PTZParameters = VirtualPTZParameters_;
				SearchManager.StartOfWeek = SettingsManager.StartOfWeek;
				SearchManager.ShowMaxDwellTime = SettingsManager.ShowMaxDwellTime == 1 ? true : false;

				SearchResults.VMSKeyFrameDelay = SettingsManager.VMSKeyFrameDelay;

				SearchResults.MaxMinutesForExport = SettingsManager.MaxMinutesForExport;

				if (SettingsManager.ShowSelectedSensorsOnly)
					SearchManager.SensorThumbsViewMode = SensorThumbsViewMode.SelectedSensorsOnly;
				else
					SearchManager.SensorThumbsViewMode = SensorThumbsViewMode.AllSensors;

				// Must be created before RegisterEvents, which attaches DebugRunQuery to this
				// instance.
				QueryDebugManager = new RalleBex.SearchControl.QueryDebugManager(SettingsManager.QueryAutoRefreshSec);

				SearchResults.EnableMapsView = true;
				SearchManager.EnableMapsView = true;
				// The single results limit from settings is pushed to the search manager, the
				// query manager and the results control in one chained assignment.
				SearchManager.SearchResultsLimit =
					WSQueryManager_.SearchResultsLimit = SearchResults.SearchResultsLimit = SettingsManager.SearchResultsLimit;
				SearchResults.VideoSummaryResultsLimit = SettingsManager.VideoSummaryResultsLimit;
				SearchManager.SearchOnGarsaRenDisabledSensors = SettingsManager.SearchOnGarsaRenDisabledSensors;
				// Both controls share the same query manager, so a stop or result on it is seen by
				// both.
				SearchResults.QueryManager = SearchManager.QueryManager = WSQueryManager_;
				SearchResults.ViGateway = ViGateway_;
				SearchManager.ServerConnected = true;
				SearchResults.UpdateSensorReferenceImage += new UpdateRefImageEventHandler(SearchResults_UpdateSensorReferenceImage);
				RegisterEvents();

				SearchManager.LoadSearchManagerData();
				SearchResults.InitVideoPluginForFiles(false);
				// Takes the scene dictionary only after LoadSearchManagerData has filled the
				// search manager's data.
				SceneDictionary = SearchManager.SceneDictionary;
				// VMS settings load last, once SearchResults already has its gateway and plugin
				// managers.
				InitVMSSettings();
			}
			catch
			{
				throw;
			}


			s_log.Info("savVi-Analyst loaded successfully.");
		}

		/// <summary>
		/// Connects the search manager, results control, progress manager and debug manager to the
		/// handlers below. Calling it twice would attach every handler twice.
		/// </summary>
		private void RegisterEvents()
		{
			SearchManager.ClearResults += new EventHandler(QueryManager__ClearResults);
			SearchManager.SetRuleParametersEvent += new SetRuleParametersEventHandler(QueryManager__SetRuleParametersEvent);
			SearchManager.QueryModifiedEvent += new QueryModifiedEventHandler(QueryManager__QueryModifiedEvent);

			SearchManager.SensorThumbsViewModeChanged += new SensorThumbsViewModeChangedHandler(SearchManager_SensorThumbsViewModeChanged);
			SearchManager.ShowNotificationIssues += new ShowNotificationIssuesHandler(SearchManager_ShowNotificationIssues);
			SearchManager.DetailsExpanded += new EventHandler(SearchManager_DetailsExpanded);
			SearchManager.DetailsColapsed += new EventHandler(SearchManager_DetailsColapsed);
			SearchManager.MapsLoaded += new MapsEventHandler(SearchManager_MapsLoaded);

			SearchResults.SearchSimilarObjectsEvent += new SearchSimilarObjectsHandler(SearchResults__SearchSimilarObjectsEvent);

			SearchResults.SelectNewSensor += new EventHandler(SearchResults__SelectNewSensor);
			SearchResults.ResultsDisplayModeChanged += new ResultsDisplayModeChangedEventHandler(SearchResults__ResultsDisplayModeChanged);

			QueryProgressManager_.OnQueryProgressStatusMessage += new QueryProgressStatusMessage(QueryProgressManager__OnQueryProgressStatusMessage);

			QueryDebugManager.DebugRunQuery += new EventHandler(QueryDebugManager_DebugRunQuery);
		}

		private void SearchManager_MapsLoaded(MapsEventArgs e)
        {
			SearchResults.LoadMaps(e.Maps);
        }

        /// <summary>
        /// When the details panel collapses the video expands, and when the panel expands the video
        /// shrinks.
        /// </summary>
        private void SearchManager_DetailsColapsed(object sender, EventArgs e)
        {
			SearchResults.ExpandVideo();
		}

        private void SearchManager_DetailsExpanded(object sender, EventArgs e)
        {
			SearchResults.ShrinkVideo();
		}

        /// <summary>
        /// Reruns the current search whenever the debug manager fires DebugRunQuery; it is
        /// activated when QueryAutoRefreshSec is above zero.
        /// </summary>
        private void QueryDebugManager_DebugRunQuery(object sender, EventArgs e)
		{
			SearchManager.SearchForNewResults();
		}

		/// <summary>
		/// Saves settings only when the flag actually changes.
		/// </summary>
		private void SearchManager_ShowNotificationIssues(object sender, bool IsShow)
		{
			if (SettingsManager.NotifyOnSensorConfigurationIssues != IsShow)
			{
				SettingsManager.StartTracking();
				SettingsManager.NotifyOnSensorConfigurationIssues = IsShow;
				SettingsManager.StopTracking();
				SettingsManager.SaveSettings();
			}
		}

		/// <summary>
		/// Both message helpers are static so they can be passed directly as Dispatcher actions.
		/// </summary>
		private static void ShowNoResultsMessage()
		{
			WPFUtils.UserMessage UserMessage = new WPFUtils.UserMessage(ImageType.Error, LantaDor.Properties.Resources.CAPTION_QUERY_RESULT,
							  LantaDor.Properties.Resources.MSG_NO_RESULTS);
			UserMessage.ShowDialog();
		}
		private static void ShowNoResponseMessage()
		{
			WPFUtils.UserMessage UserMessage = new WPFUtils.UserMessage(ImageType.Error, LantaDor.Properties.Resources.CAPTION_QUERY_RESULT,
							  LantaDor.Properties.Resources.MSG_NO_RESPONSE);
			UserMessage.ShowDialog();
		}

		/// <summary>
		/// Converts event times, object timestamps, birth times and instance timestamps to local
		/// time in place. Null or empty lists at any level are skipped.
		/// </summary>
		static void ConvertEventTimesToLocalTime(List<Query4Result> queryResults)
		{
			if (queryResults != null && queryResults.Count() > 0)
				foreach (Query4Result result in queryResults)
				{
					if (result != null && result.Events != null && result.Events.Count() > 0)
						foreach (QueryResultEvent myEvent in result.Events)
						{
							myEvent.EventTime.Value = myEvent.EventTime.Value.ToLocalTime();

							if (myEvent.Objects != null)
								foreach (QueryResultObject qObject in myEvent.Objects)
								{
									if (qObject != null)
									{
										qObject.ObjectInstanceOnEvent.Timestamp.Value =
											qObject.ObjectInstanceOnEvent.Timestamp.Value.ToLocalTime();

										if (qObject.ObjectBirthTime != null)
											qObject.ObjectBirthTime.Value = qObject.ObjectBirthTime.Value.ToLocalTime();

										if (qObject.ObjectInstances != null)
											foreach (QueryResultObjectInstance qInstance in qObject.ObjectInstances)
											{
												if (qInstance.Timestamp != null)
													qInstance.Timestamp.Value = qInstance.Timestamp.Value.ToLocalTime();
											}
									}
								}
						}
				}
		}

		/// <summary>
		/// Gathers every sensor from every site and keys them by Id. A duplicate sensor Id makes
		/// ToDictionary throw; that is logged and no chart is created.
		/// </summary>
		private void SetStatisticsQueryResults(StatisticsQueryResultsEventArgs args)
		{
			List<VideoSensor> allSensors = new List<VideoSensor>();
			SearchManager.SiteList.ForEach(site => { allSensors.AddRange(site.Sensors); });

			try
			{
				args.Sensors = allSensors.ToDictionary(s => s.Id, s => s);

				SearchResults.CreateChartReport(args);
			}
			catch (Exception e)
			{
				s_log.Error("Load counting report error:", e);
			}
		}

		/// <summary>
		/// Playback is stopped before new results are shown, but only when a video plugin type is
		/// set and a manager exists.
		/// </summary>
		private void SetQueryResults(QueryResultsEventArgs args)
		{
			if (SettingsManager.VideoPluginType != VideoPluginType.None)
				if (VideoPluginMngr != null)
					VideoPluginMngr.StopPlayback();
			try
			{
				List<VideoSensor> allSensors = new List<VideoSensor>();
				SearchManager.SiteList.ForEach(site => { allSensors.AddRange(site.Sensors); });

				args.ItemsCount = 0;

				
				// Duplicate sensor Ids make ToDictionary throw; the exception is logged and the
				// results are not shown.
				args.Sensors = allSensors.ToDictionary(s => s.Id, s => s);

				// Only scenes whose sensor appears in the site list get an offline search start
				// time, converted to local time.
				foreach (Scene scene in SceneDictionary.Values)
				{
					if (args.Sensors.Keys.Contains(scene.SensorId.Id))
						args.Sensors[scene.SensorId.Id].OfflineSearchStartTime = scene.Start.ToLocalTime();
				}

				// Paging uses the results limit, events per page and pages-with-thumbs settings.
				// For example, with 100 events per page, 250 results fill three pages.
				SearchResults.SetSearchResults((MetaDataQueryResultsEventArgs)args, (int)SettingsManager.SearchResultsLimit, (int)SettingsManager.EventsInPage, (int)SettingsManager.DisplayPagesWithThumbs);

				if (IsSavedQuery)
					SearchResults.SetSavedQueryName(QueryName);

				// The saved-query flag is cleared after each result batch, so only the first batch
				// shows the saved name.
				IsSavedQuery = false;
			}
			catch (Exception e)
			{
				s_log.Error("Load search results error:", e);
			}

		}

		/// <summary>
		/// Passes a received object trail to the results control; null arguments are ignored.
		/// </summary>
		private void WSQueryManager__ObjectTrailReceived(object sender, ObjectTrailReceivedEventArgs args)
		{
			if (args != null)
			{
				SearchResults.SetEventObjectTrail(args.QueryResultObjectDictionary);
			}
		}

		/// <summary>
		/// Saves the view mode each time it changes, whether or not it differs from the stored
		/// value.
		/// </summary>
		private void SearchManager_SensorThumbsViewModeChanged(object sender, SensorThumbsViewModeEventArgs args)
		{
			SettingsManager.StartTracking();
			if (args.SensorThumbsViewMode == SensorThumbsViewMode.SelectedSensorsOnly)
				SettingsManager.ShowSelectedSensorsOnly = true;
			else
				SettingsManager.ShowSelectedSensorsOnly = false;
			SettingsManager.SaveSettings();
			SettingsManager.Reset();
			SettingsManager.StopTracking();
		}


		/// <summary>
		/// Handles every result batch. UI work goes through each control's Dispatcher, using Invoke
		/// where the next step depends on it finishing and BeginInvoke for GUI restore and dialogs.
		/// </summary>
		private void WSQueryManager__QueryResultsReady(object sender, QueryResultsEventArgs args)
		{
			SearchResults.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => SearchResults.StopPlayback()));

			// A non-zero error ends the query here; see TerminateQuery for which codes show a
			// message.
			if (args.QueryError != 0)
			{
				// Error occured, not results available
				TerminateQuery(args.QueryError);
				return;
			}

			// A stopped query only restores the GUI, with no message.
			if (args.QueryResultsState == QueryResultsState.QueryStopped)
			{
				SearchManager.Dispatcher.BeginInvoke(
					System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
					SearchManager.RestoreGUIAfterQuery()));
				return;
			}

			bool showMetadataError = false;
			// Starts true, which means "nothing found". The closing block shows a no-results or
			// no-response message when it is still true.
			bool noLicense = true;
			if (args is MetaDataQueryResultsEventArgs)
            {
				// When the query is done and the results limit check fails, progress is terminated
				// and nothing else is shown.
				if (args.QueryResultsState == QueryResultsState.QueryDone && !SearchManager.CheckResultsLimit())
                {
					QueryProgressManager_.Terminate();
					return;
                }

				if ((args as MetaDataQueryResultsEventArgs).QueryResult != null)
				{
					if ((args as MetaDataQueryResultsEventArgs).IsFirstResults)
						noQueryResults_ = true;

					// Scans this batch for any result with events. For example, if the first batch
					// is empty and the second holds three events, the flag turns false and stays
					// false for the rest of the query.
					if (noQueryResults_)
					{
						foreach (List<Query4Result> queryResults in (args as MetaDataQueryResultsEventArgs).QueryResult)
						{
							foreach (var queryResult in queryResults)
							{
								if (queryResult.Events != null && queryResult.Events.Length > 0)
								{
									noQueryResults_ = false;
									// This break leaves only the inner loop; the outer loop keeps
									// going, but the flag is already false.
									break;
								}
							}
						}
					}

					// Only the final batch passes the accumulated "no results" state to noLicense.
					// Earlier batches leave it true, but they never reach the message check.
					if ((args as MetaDataQueryResultsEventArgs).QueryResultsState == QueryResultsState.QueryResultsDone)
						noLicense = noQueryResults_;



					// Times are converted on the UI thread just before display, and Invoke waits
					// until the batch has been set.
					SearchManager.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
					{
						if ((args as MetaDataQueryResultsEventArgs).QueryResult.Count > 0)
						{
							foreach (List<Query4Result> queryResults in (args as MetaDataQueryResultsEventArgs).QueryResult)
							{
								ConvertEventTimesToLocalTime(queryResults);
							}
						}

						SetQueryResults(args);
					}));
				}
				else
				{
					// A missing result set shows the metadata error dialog only when it was not
					// caused by a licence error.
					if (!args.LicenseError)
					{
						showMetadataError = true;

					}

				}
			}
			else
			{
				// For statistics, any single count above zero clears noLicense.
				if ((args as StatisticsQueryResultsEventArgs).QueryCountResult != null)
				{
					foreach (QueryStatisticsResult result in (args as StatisticsQueryResultsEventArgs).QueryCountResult)
					{
						if (result != null && result.Counts != null)
							foreach (var queryResult in result.Counts)
							{
								if (queryResult != null && queryResult.Count > 0)
								{
									noLicense = false;
									break;
								}
							}
					}

					SearchManager.Dispatcher.BeginInvoke(
					System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
					{
						SetStatisticsQueryResults(args as StatisticsQueryResultsEventArgs);
						if (IsSavedQuery)
							SearchResults.SetSavedQueryName(QueryName);

						IsSavedQuery = false;
					}));

				}
				else
				{
					if (!args.LicenseError)
						showMetadataError = true;
				}
			}

			// The closing step runs for every statistics batch, but for metadata only when the
			// query terminates or its results are done. Intermediate metadata batches skip it.
			if (!(args is MetaDataQueryResultsEventArgs) || args.QueryResultsState == QueryResultsState.QueryTerminate
				|| args.QueryResultsState == QueryResultsState.QueryResultsDone)
			{
				// No message appears after a licence error or after the user stopped the query.
				// NoResponse decides which of the two messages is shown.
				if (noLicense && !args.LicenseError && !SearchManager.QueryManager.QueryStopped)
				{
					if (SearchManager.QueryManager.NoResponse)
						SearchManager.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(ShowNoResponseMessage));
					else
						SearchManager.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(ShowNoResultsMessage));
				}
				SearchManager.Dispatcher.BeginInvoke(
					System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
					SearchManager.RestoreGUIAfterQuery()));

				// With auto-refresh above zero, the debug manager is activated and will rerun the
				// search through DebugRunQuery.
				if (SettingsManager.QueryAutoRefreshSec > 0 )
					QueryDebugManager.Activate();

				if (showMetadataError)
					SearchManager.Dispatcher.BeginInvoke(
				   System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
					{
						WPFUtils.UserMessage UserMessage = new WPFUtils.UserMessage(ImageType.Warning, LantaDor.Properties.Resources.CAPTION_ERROR,
							LantaDor.Properties.Resources.MSG_METADATA_ERROR);
						UserMessage.ShowDialog();
					}));

			}
		}
		/// <summary>
		/// Progress is always terminated. Only error code 1 shows a message and restores the GUI;
		/// any other code, such as 2, only stops progress.
		/// </summary>
		void TerminateQuery(UInt32 error)
		{
			QueryProgressManager_.Terminate();
			SearchManager.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
			{
				switch (error)
				{
					case 1:  // No response from server
						WPFUtils.UserMessage UserMessage = new WPFUtils.UserMessage(ImageType.Warning, LantaDor.Properties.Resources.MSG_CONNECTION_CAPTION,
							LantaDor.Properties.Resources.MSG_QUERY_EXECUTE);
						UserMessage.ShowDialog();
						SearchManager.RestoreGUIAfterQuery();
						break;
				}
			}));
		}
		void QueryManager__ClearResults(object sender, EventArgs e)
		{
			SearchResults.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
			{
				SearchResults.QueryDuration = new TimeSpan(0);
				// The argument is the inverse of IsSavedQuery, so loading a saved query passes
				// false.
				SearchResults.ClearResults(!IsSavedQuery);
				SearchResults.ClearSensorList();
			}));
		}

		void QueryManager__SetRuleParametersEvent(object sender, RuleParametersEventArgs args)
		{
			SearchResults.SetRuleParameters(args);
		}

		private void QueryManager__QueryModifiedEvent(object sender, QueryModifiedEventArgs args)
		{
			SearchResults.RunQuery = args.Condition;
		}

		void SearchResults__SearchSimilarObjectsEvent(object sender, SearchSimilarObjectsEventArgs args)
		{
			SearchManager.LoadSimilarObjectsQuery(args);
		}
		void SearchResults__SelectNewSensor(object sender, EventArgs e)
		{
			SearchManager.SelectSensors();
		}
		/// <summary>
		/// Stores the new display mode. When a licence check is requested and fails, both the
		/// control and the search manager go back to the previous mode.
		/// </summary>
		void SearchResults__ResultsDisplayModeChanged(object sender, ResultsDisplayModeChangedEventsArgs args)
		{
			SearchManager.ResultsDisplayMode = args.DisplayMode;
			if (args.CheckLicensesIssues)
			{
				if (!SearchManager.CheckLicensesIssuesQuery())
				{
					SearchResults.RevertSelectionMode(args.LastMode);
					SearchManager.ResultsDisplayMode = args.LastMode;
				}
				else
				{
					if (args.PerformSearch)
					{
						// The new search runs on a separate thread, so this handler returns
						// without waiting for it.
						Thread thr = new Thread(new ThreadStart(() =>
						{
							SearchManager.SearchForNewResults();
						}));
						thr.Start();
					}
					else
						SearchResults.LoadResults(args.DisplayMode, args.PerformSearch, args.IsFirstResults);
				}
			}
			else
				SearchResults.LoadResults(args.DisplayMode, args.PerformSearch, args.IsFirstResults);
		}

		/// <summary>
		/// Forwards progress to the results control, and when the status is TerminatationStatus it
		/// also terminates the running query.
		/// </summary>
		void QueryProgressManager__OnQueryProgressStatusMessage(object sender, QueryExecutionStatusEventArgs args)
		{
			SearchResults.SetQueryProgress(args);
			if (args.ExecutionStatus == QueryExecutionStatus.TerminatationStatus)
				WSQueryManager_.TerminateQuery(true);
		}
		#endregion
	}

}
