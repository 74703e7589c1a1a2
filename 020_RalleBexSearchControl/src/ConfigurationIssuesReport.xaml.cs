/*
 * Shows a dialog listing video sensors fetched from the gateway, optionally narrowed to those
 * failing configuration checks. The constructor stores the gateway and the disabled-sensor flag
 * and hooks column-resize and mouse-move handling on the list view.
 * CreateConfigurationIssuesReport records the display and search modes, loads every non-PTZ sensor
 * into AllSensorsList_ through GetSensorsFromWSForReport, and then sets the report-type combo
 * index. The selection-change handler reads that index to fill SensorList, either with a copy of
 * all sensors or with whatever CheckConfigurationIssues keeps from the full or the selected list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Threading;
using log4net;
using PelnoNix.Client.Core.Controls;
using RalleBex.Data;
using WPFUtils;
using WSManager.ViGateway;
using WPFUtils.Licensing;
using VideoSensor = RalleBex.Data.VideoSensor;

namespace RalleBex.SearchControl
{
	public partial class ConfigurationIssuesReport : DialogWindow
	{
		#region Rule guids

		public static readonly Guid VmrRule = new Guid("ca00b9fa-d29c-4335-9d4c-0234ca32347b");
		public static readonly Guid NmrRule = new Guid("a8824692-a9b2-4dc3-b1f6-6760b919e69e");

		#endregion

		#region Dependency Properties

		/// <summary>
		/// Rows currently shown; the selection handler and CheckConfigurationIssues assign a new
		/// collection each time instead of adding to the existing one.
		/// </summary>
		public static readonly DependencyProperty SensorListProperty =
			DependencyProperty.Register("SensorList", typeof(ObservableCollection<VideoSensor>), typeof (ConfigurationIssuesReport),
										new UIPropertyMetadata());

		public static readonly DependencyProperty ReportTitleProperty =
			DependencyProperty.Register("ReportTitle", typeof(string), typeof(ConfigurationIssuesReport),
										new UIPropertyMetadata());

		/// <summary>
		/// Collapsed when CreateConfigurationIssuesReport gets no sensor list; otherwise it follows
		/// that call's enableSearch argument.
		/// </summary>
		public static readonly DependencyProperty SelSensorsVisibilityProperty =
			DependencyProperty.Register("SelSensorsVisibility", typeof (Visibility), typeof (ConfigurationIssuesReport),
										new UIPropertyMetadata());

		/// <summary>
		/// Image bytes, filled in the constructor from a GIF resource.
		/// </summary>
		public static readonly DependencyProperty HelpImageSourceProperty =
			DependencyProperty.Register("HelpImageSource", typeof(byte[]), typeof(ConfigurationIssuesReport),
										new UIPropertyMetadata());

		public static readonly DependencyProperty HelpCalibrationProperty =
			DependencyProperty.Register("HelpCalibration", typeof(string), typeof(ConfigurationIssuesReport),
										new UIPropertyMetadata());

		public static readonly DependencyProperty HelpGarsaRenEnabledProperty =
			DependencyProperty.Register("HelpGarsaRenEnabled", typeof(string), typeof(ConfigurationIssuesReport),
										new UIPropertyMetadata());

		public static readonly DependencyProperty HelpLicenseProperty =
			DependencyProperty.Register("HelpLicense", typeof(string), typeof(ConfigurationIssuesReport),
										new UIPropertyMetadata());

		public static readonly DependencyProperty HelpMetadataProperty =
			DependencyProperty.Register("HelpMetadata", typeof(string), typeof(ConfigurationIssuesReport),
										new UIPropertyMetadata());

		public static readonly DependencyProperty HelpExternalIdProperty =
			DependencyProperty.Register("HelpExternalId", typeof(string), typeof(ConfigurationIssuesReport),
										new UIPropertyMetadata());

		#endregion

		#region Private fileds

		/// <summary>
		/// The only two widths Thumb_DragDelta snaps a column to, chosen by comparing the column's
		/// current width with 150.
		/// </summary>
		private const uint MAX_WIDTH_SENSOR_NAME = 218;
		private const uint MAX_WIDTH = 93;

		private ViGateway ViGateway_;
		private bool SearchOnGarsaRenDisabledSensors_;
		private ReportSensors_Type ReportSensorsType_;

		/// <summary>
		/// Created once in the constructor and refilled in place (Clear, then Add) by
		/// GetSensorsFromWSForReport, so callers copy it into a new collection before showing it.
		/// </summary>
		private ObservableCollection<VideoSensor> AllSensorsList_;
		/// <summary>
		/// Copy of the list passed to CreateConfigurationIssuesReport; stays null when that list is
		/// null.
		/// </summary>
		private ObservableCollection<VideoSensor> SelectedSensorsList_;

		private ILog s_log;
		/// <summary>
		/// Both modes are set by CreateConfigurationIssuesReport and only read by
		/// CheckConfigurationIssues to choose its filter.
		/// </summary>
		private ResultsDisplayMode _displayMode;
		private bool _searchMode;

		#endregion

		#region Ctor

		/// <summary>
		/// The two dependency properties are set before InitializeComponent; the handler
		/// registration must stay after it, because Report_ListView is only assigned once
		/// InitializeComponent has run.
		/// </summary>
		public ConfigurationIssuesReport(ViGateway viGateway, bool searchOnGarsaRenDisabledSensors)
		{
			ReportTitle = RalleBex.SearchControl.Properties.Resources.CAPTION_REPORT;
			HelpImageSource = DataUtils.ConvertImageToByteArray(RalleBex.SearchControl.Properties.Resources.HelpToolTip, ImageFormat.Gif);
			InitializeComponent();
			ViGateway_ = viGateway;
			SearchOnGarsaRenDisabledSensors_ = searchOnGarsaRenDisabledSensors;
			s_log = LogManager.GetLogger(typeof(ConfigurationIssuesReport));
			AllSensorsList_ = new ObservableCollection<VideoSensor>();
			// Work around to questions on "Why GridViewColumn's property ActualWidth not valid?"
			Report_ListView.AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(Thumb_DragDelta), true);
			// Both handlers are added with handledEventsToo set to true, so they still run after
			// the header thumb or list view has marked the drag or mouse move as handled.
			Report_ListView.AddHandler(UIElement.MouseMoveEvent, new MouseEventHandler(Thumb_MouseMove), true);
		}

		//This handles the thumb dragging, not the mouse button
		private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
		{
			// The thumb that raises DragDelta sits in a column header's template, so its templated
			// parent is that header; other sources give a null header and are ignored.
			Thumb t = e.OriginalSource as Thumb;
			GridViewColumnHeader header = t.TemplatedParent as GridViewColumnHeader;
			if (header != null && header.Column != null)
			{
				// Drag distance is ignored and the column jumps between two widths: a column at
				// 160 becomes 218, one at 120 becomes 93, so no width in between can be dragged
				// to.
				if (header.Column.ActualWidth > 150)
				{
					header.Column.Width = MAX_WIDTH_SENSOR_NAME;
				}
				else
				{
					header.Column.Width = MAX_WIDTH;
				}
			}
		}

		private void Thumb_MouseMove(object sender, MouseEventArgs e)
		{
			SetCursorArrow(e);
		}

		/// <summary>
		/// Each of the three type checks is independent; the arrow is set on whichever scroll
		/// viewer, border or rectangle is under the mouse, and other element types keep their
		/// cursor.
		/// </summary>
		private void SetCursorArrow(MouseEventArgs e)
		{
			if (e.OriginalSource is ScrollViewer)
			{
				ScrollViewer scroll = e.OriginalSource as ScrollViewer;
				scroll.Cursor = Cursors.Arrow;
			}
			if (e.OriginalSource is Border)
			{
				Border border = e.OriginalSource as Border;
				border.Cursor = Cursors.Arrow;
			}
			if (e.OriginalSource is Rectangle)
			{
				Rectangle rect = e.OriginalSource as Rectangle;
				rect.Cursor = Cursors.Arrow;
			}
		}
		#endregion

		#region Public properties

		public ReportSensors_Type ReportSensorsType
		{
			get { return ReportSensorsType_; }
			set { ReportSensorsType_ = value; }
		}

		/// <summary>
		/// Reads and writes the checkbox directly; null means the indeterminate state.
		/// </summary>
		public bool? IsRunQuery
		{
			get { return cb_AllowSearch.IsChecked; }
			set { cb_AllowSearch.IsChecked = value; }
		}

		public ObservableCollection<VideoSensor> SensorList
		{
			get { return (ObservableCollection<VideoSensor>)GetValue(SensorListProperty); }
			set { SetValue(SensorListProperty, value); }
		}

		public string ReportTitle
		{
			get { return (string)GetValue(ReportTitleProperty); }
			set { SetValue(ReportTitleProperty, value); }
		}

		public Visibility SelSensorsVisibility
		{
			get { return (Visibility)GetValue(SelSensorsVisibilityProperty); }
			set { SetValue(SelSensorsVisibilityProperty, value); }
		}

		public byte[] HelpImageSource
		{
			get { return (byte[])GetValue(HelpImageSourceProperty); }
			set { SetValue(HelpImageSourceProperty, value); }
		}

		public string HelpCalibration
		{
			get { return (string)GetValue(HelpCalibrationProperty); }
			set { SetValue(HelpCalibrationProperty, value); }
		}

		public string HelpGarsaRenEnabled
		{
			get { return (string)GetValue(HelpGarsaRenEnabledProperty); }
			set { SetValue(HelpGarsaRenEnabledProperty, value); }
		}

		public string HelpLicense
		{
			get { return (string)GetValue(HelpLicenseProperty); }
			set { SetValue(HelpLicenseProperty, value); }
		}

		public string HelpMetadata
		{
			get { return (string)GetValue(HelpMetadataProperty); }
			set { SetValue(HelpMetadataProperty, value); }
		}

		public string HelpExternalId
		{
			get { return (string)GetValue(HelpExternalIdProperty); }
			set { SetValue(HelpExternalIdProperty, value); }
		}
		#endregion

		#region Generate report

		/// <summary>
		/// The modes are stored first because CheckConfigurationIssues reads them when the
		/// selection handler runs after the combo index is set below.
		/// </summary>
		public void CreateConfigurationIssuesReport(ObservableCollection<VideoSensor> sensorList, ResultsDisplayMode displayMode, bool searchMode,
										bool enableSearch )
		{
		    _displayMode = displayMode;
            _searchMode = searchMode;
			s_log.Info("Create Configuration Issues Report");
			GetSensorsFromWSForReport();
			// With no list the selected-sensors option is hidden and the report starts on all
			// sensors; with a list, a copy is kept and the report starts on that list's issues,
			// and enableSearch only decides whether the option is visible.
			if (sensorList == null)
			{
				SelSensorsVisibility = Visibility.Collapsed;
				cmb_ReportType.SelectedIndex = (int)ReportSensors_Type.Report_AllSensors;
			}
			else
			{
				SelSensorsVisibility = enableSearch ? Visibility.Visible : Visibility.Collapsed;
				SelectedSensorsList_ = new ObservableCollection<VideoSensor>(sensorList);
				cmb_ReportType.SelectedIndex = (int)ReportSensors_Type.Report_SelectedSensorsConfigIssues;
			}
		}

		#endregion

		#region Sensors

		/// <summary>
		/// Fetches the filtered sensors, their metadata flags, offline scenes and a license usage
		/// report, builds one VideoSensor per non-PTZ sensor, then attaches agent data. Returns
		/// false when the sensor or agent array is empty or on any exception, which is logged;
		/// returns true otherwise.
		/// </summary>
		private bool GetSensorsFromWSForReport()
		{
			try
			{
				s_log.Debug("Requesting all video sensors from WS.");
				// Only two arguments vary, both with SearchOnGarsaRenDisabledSensors_: when it is
				// false they are true and true, when it is true they are null and false.
				WSManager.ViGateway.VideoSensor[] videoSensorObjectsArray = ViGateway_.VideoSensorGetFiltered(null, false, null,
						false, null, false, null, false, null, false, !SearchOnGarsaRenDisabledSensors_ ? true : (bool?)null,
						!SearchOnGarsaRenDisabledSensors_, false, false, false, false, null, false, null, false);
			    if (videoSensorObjectsArray == null || videoSensorObjectsArray.Length <= 0) return false;
			    s_log.Debug(string.Format("Received {0} sensors from the WS.", videoSensorObjectsArray.Length));
			    uint[] sensorIds = videoSensorObjectsArray.Select(s => s.Id).ToArray();
			    s_log.Debug("Requesting HasMetadata for all sensors.");
			    VideoSensorHasMetadata[] hasMdObjectsArray = ViGateway_.VideoSensorHasMetadata(sensorIds);
			    // The old list is cleared only after the sensor and metadata calls have returned;
			    // an empty sensor response returns earlier and leaves the previous contents in
			    // place.
			    AllSensorsList_.Clear();

			    s_log.Debug("Requesting all offline scenes from WS.");
			    Dictionary<uint, Scene> offlineScenes = new Dictionary<uint, Scene>();
			    Scene[] sceneList = ViGateway_.SceneGetAll();
			    if (sceneList != null && sceneList.Length > 0)
			    {
			        // Scenes are keyed by sensor id; two scenes with the same id make ToDictionary
			        // throw, and the catch below then returns false with the list already cleared.
			        offlineScenes = sceneList.ToDictionary(s => s.SensorId.Id, s => s);
			    }
			    else
			    {
			        offlineScenes = new Dictionary<uint, Scene>();
			    }

			    var usageReport = WPFUtils.Licensing.LicenseInfo.CreateSKUResourcesReport(ViGateway_);

			    for (int i = 0; i < videoSensorObjectsArray.Length; i++)
			    {
			        //Don't use PTZ sensors
			        if (videoSensorObjectsArray[i].EnablePtz != 1)
			        {
			            // Only sensors whose EnablePtz is not 1 get here.
			            VideoSensor vs = new VideoSensor(videoSensorObjectsArray[i]);
			            // First throws when no metadata entry has this sensor's id, which ends in
			            // the catch and a false result.
			            vs.HasMetadata = hasMdObjectsArray.First(m => m.id == vs.Id).hasMetadata;
			            if (offlineScenes != null && offlineScenes.Count > 0 && offlineScenes.Keys.Contains(vs.Id))
			            {
			                vs.IsOfflineSearch = true;
			            }

			            vs.HasBILicense = WPFUtils.Licensing.LicenseInfo.GetLicenseForSensor(usageReport, WPFUtils.Licensing.LicenseInfo.SAVVBI, vs.Id);
			            // HasLicense is true when either of two license kinds covers the sensor;
			            // HasBILicense is checked separately against a third kind.
			            vs.HasLicense = WPFUtils.Licensing.LicenseInfo.GetLicenseForSensor(usageReport, WPFUtils.Licensing.LicenseInfo.SAVVSQ, vs.Id) ||
			                            WPFUtils.Licensing.LicenseInfo.GetLicenseForSensor(usageReport, WPFUtils.Licensing.LicenseInfo.SAVCOR, vs.Id);

			            if (SearchOnGarsaRenDisabledSensors_)
			            {
			                AllSensorsList_.Add(vs);
			            }
			            else
			            {
			                // Without the flag a sensor is kept if either feature is enabled; a
			                // sensor with GarsaRenEnabled and BIEnabled both false is left out.
			                if (vs.GarsaRenEnabled || vs.BIEnabled)
			                {
			                    AllSensorsList_.Add(vs);
			                }
			            }
			        }
			    }
			    s_log.Debug("Requesting all agents from WS.");
			    Agent[] agentObjectsArray = ViGateway_.AgentGetAll();
			    // Returning here happens after the sensors are already added, so the list stays
			    // filled but without agent device or port.
			    if (agentObjectsArray.Length <= 0) return false;

			    s_log.Debug(string.Format("Received {0} agents from the WS.", agentObjectsArray.Length));
			    Dictionary<uint, Agent> agentsDic = agentObjectsArray.ToDictionary(a => a.Id, a => a);

			    for (int i = 0; i < AllSensorsList_.Count; i++)
			    {
			        // Sensors whose AgentId matches no agent keep their default AgentDevice and
			        // AMPPort.
			        if (agentsDic.ContainsKey(AllSensorsList_[i].AgentId))
			        {
			            AllSensorsList_[i].AgentDevice = agentsDic[AllSensorsList_[i].AgentId].DeviceName;
			            AllSensorsList_[i].AMPPort = (uint)agentsDic[AllSensorsList_[i].AgentId].AmpPort;
			        }
			    }

			    int[] sensor_ids = new int[AllSensorsList_.Count()];
			    for (int i = 0; i < AllSensorsList_.Count(); i++)
			    {
			        sensor_ids[i] = (int)AllSensorsList_[i].Id;
			    }

			    return true;
			}
			catch(Exception ex)
			{
				s_log.Error("Exception while trying to get sensors from WS :");
				s_log.Error(ex.ToString());
				return false;
			}
		}

		#endregion

		#region 

		/// <summary>
		/// Picks a predicate from the search and display modes and keeps each sensor that fails any
		/// required condition. Because &amp;&amp; binds tighter than ||, an empty SourceStreamInfo
		/// counts as an issue only when the agent device is not a PC encoder. Example in
		/// MovementPathView: a calibrated sensor with metadata and a stream, no GarsaRen license
		/// but BI enabled and BI-licensed, passes, since either feature pair is enough there.
		/// </summary>
		private bool CheckConfigurationIssues(ObservableCollection<VideoSensor> curList)
		{
			// Where is lazy, so the predicate runs again for each Count and ToList below.
			IEnumerable<IVideoSensor> searchList = null;
		    if (_searchMode)
		    {
                if (_displayMode == ResultsDisplayMode.StatisticsView || _displayMode == ResultsDisplayMode.HeatMapView)
                {
                    searchList =
                        curList.Where(
                            s =>
                            s.SourceStreamInfo == string.Empty && !WPFUtils.CommonUtils.IsPCEncoder(s.AgentDevice) || !s.HasCalibration ||
                            !s.BIEnabled || !s.HasBILicense ||
                            !s.HasMetadata);
                }
                else if (_displayMode == ResultsDisplayMode.MovementPathView)
                {
                    searchList =
                        curList.Where(
                            s =>
                            s.SourceStreamInfo == string.Empty && !WPFUtils.CommonUtils.IsPCEncoder(s.AgentDevice) ||
                            !s.HasCalibration ||
                            !(s.HasLicense && s.GarsaRenEnabled || s.BIEnabled && s.HasBILicense) ||
                            !s.HasMetadata);
                }
                else
                {
                    searchList =
                        curList.Where(
                            s =>
                            s.SourceStreamInfo == string.Empty && !WPFUtils.CommonUtils.IsPCEncoder(s.AgentDevice) ||
                            !s.HasCalibration ||
                            !s.HasLicense ||
                            !s.GarsaRenEnabled ||
                            !s.HasMetadata);
                }
		    }
            else
		    {
		        searchList =
		            curList.Where(
		                s =>
		                s.SourceStreamInfo == string.Empty && !WPFUtils.CommonUtils.IsPCEncoder(s.AgentDevice) || !s.HasCalibration || !s.HasLicense ||
		                !s.HasBILicense || !s.BIEnabled ||
		                !s.HasMetadata ||
		                !s.GarsaRenEnabled);
		    }

			// With no failing sensors, SensorList is left as the selection handler cleared it, so
			// the report shows an empty list.
			if (searchList == null || (searchList != null && searchList.Count() == 0))
				return false;
			// In all-sensors mode the check only reports whether issues exist and the displayed
			// list is not replaced.
			if(ReportSensorsType != ReportSensors_Type.Report_AllSensors)
			{
				VideoSensor[] videoSensorObjectsArray = new VideoSensor[searchList.Count()];
				searchList.ToList().CopyTo(videoSensorObjectsArray);
				SensorList = new ObservableCollection<VideoSensor>(videoSensorObjectsArray);
			}
			return true;
		}

		/// <summary>
		/// Fetches only when the list is empty, so a list already filled is reused on later
		/// selection changes without asking the gateway again.
		/// </summary>
		void GetAllSensors()
		{
			//Get all sensors
			if (AllSensorsList_ == null) 
				return;

			if (AllSensorsList_.Count == 0)
			{
				GetSensorsFromWSForReport();
			}
		}
		#endregion

		#region Events

		private void Button_Close_Click(object sender,RoutedEventArgs e)
		{
			Close();
		}

		/// <summary>
		/// The current rows are cleared first, then the switch runs through Dispatcher.Invoke at
		/// Background priority; Invoke returns only after the delegate has run, so clearing the
		/// selected items comes after the list is rebuilt. Exceptions, including ones thrown inside
		/// the delegate, are logged here.
		/// </summary>
		private void cmb_ReportType_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				if (SensorList != null)
					SensorList.Clear();

                Dispatcher.Invoke(DispatcherPriority.Background, new Action(delegate()
                {
                    switch (cmb_ReportType.SelectedIndex)
                    {
                        case (int)ReportSensors_Type.Report_AllSensors:
                            GetAllSensors();
                            ReportSensorsType_ = ReportSensors_Type.Report_AllSensors;
                            // A copy is shown so later in-place refills of AllSensorsList_ don't
                            // change the rows already displayed.
                            SensorList = new ObservableCollection<VideoSensor>(AllSensorsList_);
                            break;

                        case (int)ReportSensors_Type.Report_SensorsConfigIssues:
                            GetAllSensors();
                            ReportSensorsType_ = ReportSensors_Type.Report_SensorsConfigIssues;
                            CheckConfigurationIssues(AllSensorsList_);
                            break;

                        case (int)ReportSensors_Type.Report_SelectedSensorsConfigIssues:
                            ReportSensorsType_ = ReportSensors_Type.Report_SelectedSensorsConfigIssues;
                            CheckConfigurationIssues(SelectedSensorsList_);
                            break;
                    }
                }));
				Report_ListView.SelectedItems.Clear();
			}
			catch (Exception ex)
			{
				s_log.Error("Change type error: ", ex);
			}
		}

		private void HelpImage_MouseEnter(object sender, MouseEventArgs e)
		{
			// Sets the cursor for the whole window while the pointer is over the help image;
			// MouseLeave puts the arrow back.
			Cursor = Cursors.Hand;
		}

		private void HelpImage_MouseLeave(object sender, MouseEventArgs e)
		{
			Cursor = Cursors.Arrow;
		}
		#endregion
	}
}
