/*
 * Coordinates a three-tab map editor: tab 0 lists all maps, tab 1 shows one map's settings, and
 * tab 2 edits a sensor's reference points. InitMapManagement must run first. It wires the child
 * views and the MapsDataManager, registers handlers and starts loading sensors; the SensorsLoaded
 * handler then requests the maps, so sensors exist before maps are matched to them. User actions
 * in the child views switch tabs through TabPagesStatus, TabSelectedIndex and IsLoadedSensor.
 * Save, add and delete requests go to the data manager, whose completion events update the map
 * list and the settings view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Collections.ObjectModel;
using RalleBex.Data;
using WPFUtils;

namespace MapManagementView
{
    /// <summary>
    /// Interaction logic for MapManagementControl.xaml
    /// </summary>
    public partial class MapManagementControl : UserControl
    {
        private static log4net.ILog s_Log = log4net.LogManager.GetLogger(typeof(MapManagementControl));

        /// <summary>
        /// Position in MapList.Maps of the map shown in the settings tab; set when a map is opened
        /// from the list, then stepped by the previous/next handlers with wrap-around at both ends.
        /// </summary>
        private int MapIndex_ = 0;

        public static readonly DependencyProperty TabPagesStatusProperty = DependencyProperty.Register("TabPagesStatus",
        typeof(TabPagesStatus), typeof(MapManagementControl), new UIPropertyMetadata(TabPagesStatus.AllMaps));

        public static readonly DependencyProperty MapTitleProperty = DependencyProperty.Register("MapTitle", typeof(string),
        typeof(MapManagementControl), new UIPropertyMetadata(null));

        public static readonly DependencyProperty TabSelectedIndexProperty = DependencyProperty.Register("TabSelectedIndex",
        typeof(int), typeof(MapManagementControl), new UIPropertyMetadata(0));

        /// <summary>
        /// True while a sensor's reference points are loaded in tab 2; Close and CloseCurrentMap
        /// check it so they can ask about unsaved sensor changes before map changes.
        /// </summary>
        public static readonly DependencyProperty IsLoadedSensorProperty = DependencyProperty.Register("IsLoadedSensor",
        typeof(bool), typeof(MapManagementControl), new UIPropertyMetadata(false));

        public event EventHandler CloseWindow;

        public TabPagesStatus TabPagesStatus
        {
            get { return (TabPagesStatus)GetValue(TabPagesStatusProperty); }
            set { SetValue(TabPagesStatusProperty, value); }
        }

        public string MapTitle
        {
            get { return (string)GetValue(MapTitleProperty); }
            set { SetValue(MapTitleProperty, value); }
        }

        public int TabSelectedIndex
        {
            get { return (int)GetValue(TabSelectedIndexProperty); }
            set { SetValue(TabSelectedIndexProperty, value); }
        }

        public bool IsLoadedSensor
        {
            get { return (bool)GetValue(IsLoadedSensorProperty); }
            set { SetValue(IsLoadedSensorProperty, value); }
        }

        public MapsDataManager DataManager { get; set; }

        public MapManagementControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters: DataManager must be set before RegisterEvents subscribes to it, and
        /// loading starts only after the handlers are attached so the sensor and map results reach
        /// this control.
        /// </summary>
        public void InitMapManagement(MapsDataManager mapManagement, bool drawSurfacePlane)
        {
            DataManager = mapManagement;
            MapPropertiesView.InitMapManager(DataManager);
            ReferencePointsView.ReferencePointsSensor.DrawSurfacePlane = drawSurfacePlane;

            RegisterEvents();

            DataManager.LoadSensorsFromWS();
        }

        #region Private Methods

        /// <summary>
        /// Each child view and the DataManager is null-checked, so calling this before DataManager
        /// is set would skip all data events.
        /// </summary>
        private void RegisterEvents()
        {
            if (MapList != null)
            {
                MapList.OpenMapSettings += new MapListView.OpenMapSettingsHandler(MapList_OpenMapSettings);
                MapList.AddMaps += new MapsEventHandler(MapList_MapsAdded);
                MapList.DeleteMaps += new MapsEventHandler(MapList_DeleteMaps);
            }
            if (DataManager != null)
            {
                DataManager.MapsLoaded += new GeoMapsEventHandler(DataManager_MapsLoaded);
                DataManager.SensorsLoaded += new VideoSensorsEventHandler(DataManager_SensorsLoaded);
                DataManager.MapsDeleted += new EventHandler(DataManager_MapsDeleted);
                DataManager.MapAdded += new GeoMapAddEventHandler(DataManager_MapAdded);
                DataManager.MapUpdated += new EventHandler(DataManager_MapUpdated);
                DataManager.DisplayError += new ErrorEventHandler(DataManager_DisplayError);
            }
            if (MapPropertiesView != null)
            {
                MapPropertiesView.MapControl_Settings.MappedSensor += new MappedSensorEventHandler(MapControl_Settings_MappedSensor);
                MapPropertiesView.MapSensors_Container.MappedSensor += new MappedSensorEventHandler(MapControl_Settings_MappedSensor);
                MapPropertiesView.MapSettingsControl.DisplayAllMaps += new EventHandler(MapSettingsControl_DisplayAllMaps);
                MapPropertiesView.MapSettingsControl.LoadNextMap += new EventHandler(MapSettingsControl_LoadNextMap);
                MapPropertiesView.MapSettingsControl.LoadPrevMap += new EventHandler(MapSettingsControl_LoadPrevMap);
                MapPropertiesView.MapSensors_Container.LoadRefPointsAssignControl += new DoubleClickEventHandler(MapSensors_Container_LoadRefPointsAssignControl);
            }
            if (ReferencePointsView != null)
            {
                ReferencePointsView.CancelUpdateSensor += new EventHandler(ReferencePointsView_CancelUpdateSensor);
                ReferencePointsView.SaveMapSettings += new SaveMapSettingsHandler(ReferencePointsView_SaveMapSettings);
            }
        }

        /// <summary>
        /// Removing a newly created delegate works because delegate equality compares the target
        /// and the method.
        /// </summary>
        public void UnRegisterEvents()
        {
            if (MapList != null)
            {
                MapList.OpenMapSettings -= new MapListView.OpenMapSettingsHandler(MapList_OpenMapSettings);
                MapList.AddMaps -= new MapsEventHandler(MapList_MapsAdded);
            }
            if (DataManager != null)
            {
                DataManager.MapsLoaded -= new GeoMapsEventHandler(DataManager_MapsLoaded);
                DataManager.MapsDeleted -= new EventHandler(DataManager_MapsDeleted);
                DataManager.MapAdded -= new GeoMapAddEventHandler(DataManager_MapAdded);
                DataManager.SensorsLoaded -= new VideoSensorsEventHandler(DataManager_SensorsLoaded);
                DataManager.MapUpdated -= new EventHandler(DataManager_MapUpdated);
                DataManager.DisplayError -= new ErrorEventHandler(DataManager_DisplayError);
            }
            if (MapPropertiesView != null)
            {
                MapPropertiesView.MapControl_Settings.MappedSensor -= new MappedSensorEventHandler(MapControl_Settings_MappedSensor);
                MapPropertiesView.MapSensors_Container.MappedSensor -= new MappedSensorEventHandler(MapControl_Settings_MappedSensor);
                MapPropertiesView.MapSettingsControl.DisplayAllMaps -= new EventHandler(MapSettingsControl_DisplayAllMaps);
                MapPropertiesView.MapSettingsControl.LoadNextMap -= new EventHandler(MapSettingsControl_LoadNextMap);
                MapPropertiesView.MapSettingsControl.LoadPrevMap -= new EventHandler(MapSettingsControl_LoadPrevMap);
                MapPropertiesView.MapSensors_Container.LoadRefPointsAssignControl -= new DoubleClickEventHandler(MapSensors_Container_LoadRefPointsAssignControl);
            }
            if (ReferencePointsView != null)
            {
                ReferencePointsView.CancelUpdateSensor -= new EventHandler(ReferencePointsView_CancelUpdateSensor);
                ReferencePointsView.SaveMapSettings -= new SaveMapSettingsHandler(ReferencePointsView_SaveMapSettings);
            }
        }

        /// <summary>
        /// Returns whether the window may close. A non-null answer from the sensor check decides at
        /// once, and map changes are then not checked. Otherwise unsaved map changes are checked;
        /// if CheckMapForUpdating gives no answer, the warning dialog's result decides. With no
        /// loaded sensor and no map changes it returns true.
        /// </summary>
        public bool Close()
        {
            bool? userAnswer = null;

            if (IsLoadedSensor)
            {
                userAnswer = ((ReferencePointsView.CheckAndSaveSensor(SaveMode.CloseSensor)));
                if (userAnswer != null)
                {
                    return (bool)userAnswer;
                }
            }

            if (MapPropertiesView.IsMapUpdated())
            {
                userAnswer = MapPropertiesView.CheckMapForUpdating();
                if (userAnswer != null)
                {
                    return (bool)userAnswer;
                }
                else
                {
                    UserMessage aUserMessage = new UserMessage(ImageType.Warning, MapManagementView.Properties.Resources.CAP_REF_POINTS, MapManagementView.Properties.Resources.MSG_UNSAVED_CHANGES);
                    return (bool)aUserMessage.ShowDialog();
                }
            }
            return true;
        }

        /// <summary>
        /// Switches to the settings tab for an existing map; the previous/next map buttons are
        /// enabled only when the list holds more than one map.
        /// </summary>
        private void LoadMap(Map map)
        {
            TabPagesStatus = TabPagesStatus.MapSettings;
            MapTitle = map.MapName;
            TabSelectedIndex = 1;
            MapPropertiesView.LoadMapSettings(map);
            MapPropertiesView.MapManageButtons.EnableMapsSensors = (MapList.Maps.Count > 1) ? true : false;
            MapPropertiesView.MapMode = MapMode.UpdateMap;
        }

        private void MapList_OpenMapSettings(object sender, MapSettingsEventArgs e)
        {
            LoadMap(e.Map_);
            // Stores the list position so LoadPrevMap and LoadNextMap can step from it.
            MapIndex_ = MapList.ListBoxMaps.SelectedIndex;
        }

        private void MapList_MapsAdded(MapsEventArgs e)
        {
            // Only the first added map is opened; it is shown in NewMap mode and marked as changed
            // so it can be saved.
            if (e.Maps == null || e.Maps.Count == 0)
            {
                return;
            }
            TabPagesStatus = TabPagesStatus.MapSettings;
            MapTitle = e.Maps[0].MapName;
            MapPropertiesView.MapMode = MapMode.NewMap;
            TabSelectedIndex = 1;
            MapPropertiesView.LoadMapSettings(e.Maps[0]);
            MapPropertiesView.MapManageButtons.IsMapChanged = true;
            MapPropertiesView.MapManageButtons.EnableMapsSensors = (MapList.Maps.Count > 1) ? true : false;
        }

        private void PART_Close_Click(object sender, RoutedEventArgs e)
        {
            // Walks up the visual tree from the clicked close button to the TabItem that holds it,
            // to tell which tab is being closed.
            DependencyObject parent = (DependencyObject)e.OriginalSource;
            while (!(parent is TabItem) && parent != null)
            {
                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
            }
            // Closing the reference-points tab leaves the sensor and returns to tab 1 only when
            // CheckAndSaveSensor agrees; closing any other tab closes the whole map.
            if (((TabItem)parent).Name == "RefPointsTab")
            {
                if (ReferencePointsView.CheckAndSaveSensor(SaveMode.CloseSensor))
                {
                    IsLoadedSensor = false;
                    TabSelectedIndex = 1;
                }
            }
            else
            {
                CloseCurrentMap();
            }
        }

        /// <summary>
        /// Leaves the current map for the all-maps tab, asking about unsaved work first. With a
        /// loaded sensor, a false answer returns to tab 2 and a true answer goes to the list;
        /// either way it returns false without checking map changes. For a changed map, a true
        /// answer from CheckMapForUpdating returns to the list and a false one stays. A null answer
        /// shows the unsaved-changes warning, saves the map only on OK, and returns to the list in
        /// both cases.
        /// </summary>
        private bool? CloseCurrentMap()
        {
            bool? userAnswer = null;

            if (IsLoadedSensor)
            {
                userAnswer = ReferencePointsView.CheckAndSaveSensor(SaveMode.CloseSensor);
                if (userAnswer != null)
                {
                    if ((bool)userAnswer == false)
                        TabSelectedIndex = 2;
                    else
                        ReturnToAllMaps();

                    return false;
                }
            }
            if (MapPropertiesView.IsMapUpdated())
            {
                userAnswer = MapPropertiesView.CheckMapForUpdating();
                if (userAnswer != null)
                {
                    if ((bool)userAnswer == true)
                        ReturnToAllMaps();
                }
                else
                {
                    UserMessage aUserMessage = new UserMessage(ImageType.Warning, MapManagementView.Properties.Resources.CAP_REF_POINTS, MapManagementView.Properties.Resources.MSG_UNSAVED_CHANGES);
                    if (aUserMessage.ShowDialog() == true)
                    {
                        MapPropertiesView.LastSensorUpdatedID = -1; // flag: from subgrids only the map info should be saved!
                        MapPropertiesView.SaveMap(MapPropertiesView.UpdatedMap);
                    }
                    ReturnToAllMaps();
                }
            }
            else
            {
                ReturnToAllMaps();
            }
            // The result is null when no answer was given, for example when the map was unchanged
            // or when the warning dialog path was taken.
            return userAnswer;
        }

        /// <summary>
        /// Resets the view to the list tab and clears the list selection.
        /// </summary>
        private void ReturnToAllMaps()
        {
            IsLoadedSensor = false;
            TabPagesStatus = TabPagesStatus.AllMaps;
            TabSelectedIndex = 0;
            MapList.UnselectItems();
        }

        /// <summary>
        /// Runs after a map save completes. It copies the id of the sensor the reference-points
        /// view last edited and refreshes the settings view's reference points. The map stays
        /// marked as changed only while UpdatedMap and LastUpdatedMap differ in sensor count. If
        /// the save came from a sensor kept with KeepSensor, the view leaves the sensor tab for tab
        /// 1.
        /// </summary>
        private void UpdateMapSettings()
        {
            MapPropertiesView.LastSensorUpdatedID = ReferencePointsView.LastSensorUpdatedID;
            MapPropertiesView.UpdateSensorReferencePoints();
            MapPropertiesView.MapManageButtons.IsMapChanged = (MapPropertiesView.UpdatedMap.MapSensors.Count != MapPropertiesView.LastUpdatedMap.MapSensors.Count);
            ReferencePointsView.MapManageButtons.IsMapChanged = false;
            if (IsLoadedSensor && ReferencePointsView.SaveMode == SaveMode.KeepSensor)
            {
                IsLoadedSensor = false;
                TabSelectedIndex = 1;
            }
        }

        #endregion Private Methods

        #region Data Manager Event Handlers

        private void DataManager_MapsDeleted(object sender, EventArgs e)
        {
            // The selected maps are taken as the deleted ones; their sensors are unassigned in the
            // loaded sensor list before DeleteSelectedMaps removes the maps from the list.
            System.Collections.Generic.List<Map> mapList = new System.Collections.Generic.List<Map>();
            foreach (Map map in MapList.ListBoxMaps.SelectedItems)
            {
                mapList.Add(map);
            }
            MapUtils.UnassignSensors(mapList, MapPropertiesView.VideoSensors_Container.LoadedVideoSensors);
            MapList.DeleteSelectedMaps();
        }

        private void DataManager_MapAdded(GeoMapAddEventArgs e)
        {
            // update Map ID
            MapPropertiesView.OriginalMap.MapId = MapPropertiesView.UpdatedMap.MapId = MapPropertiesView.LastUpdatedMap.MapId = e.MapID;

            // The id from the data manager goes into all three map copies first, so sensors are
            // assigned and the list entry is built under that id. The list receives a separate Map
            // filled by Copy, and the mode becomes UpdateMap so that later saves update this map.
            MapUtils.AssignMapSensors(MapPropertiesView.LastUpdatedMap, MapPropertiesView.VideoSensors_Container.LoadedVideoSensors);
            Map loadedMap = new Map();
            loadedMap.Copy(MapPropertiesView.LastUpdatedMap);
            MapList.AddMap(loadedMap);
            MapPropertiesView.MapMode = MapMode.UpdateMap;
            UpdateMapSettings();
        }

        private void DataManager_MapsLoaded(GeoMapsEventArgs e)
        {
            // A missing or empty result leaves the current list unchanged.
            if (e.Maps == null || e.Maps.Length == 0)
            {
                return;
            }
            // Maps are matched against the sensors loaded earlier, which is why sensors are loaded
            // before maps.
            MapList.Maps = MapUtils.LoadMaps(e.Maps, MapPropertiesView.VideoSensors_Container.LoadedVideoSensors);
            MapUtils.DrawSensorsReferencePoints(MapList.Maps);
        }

        private void DataManager_SensorsLoaded(VideoSensorsEventArgs e)
        {
            MapPropertiesView.LoadSensors(e.VideoSensors);
            // Second load step: maps are requested only after the sensors have arrived.
            DataManager.LoadMapsFromWS();
        }

        private void MapList_DeleteMaps(MapsEventArgs e)
        {
            // This only passes the request on; the list itself changes later, in
            // DataManager_MapsDeleted.
            DataManager.DeleteGeoMaps(e.Maps);
        }

        private void DataManager_MapUpdated(object sender, EventArgs e)
        {
            MapPropertiesView.DisplayUserMessage();
            MapUtils.AssignMapSensors(MapPropertiesView.LastUpdatedMap, MapPropertiesView.VideoSensors_Container.LoadedVideoSensors);
            // Sensors removed from the map while editing are released in the loaded sensor list,
            // after the remaining sensors have been assigned.
            ObservableCollection<IVideoSensor> removedSensors = MapPropertiesView.GetUnassignedMapSensors();
            if (removedSensors != null)
            {
                MapUtils.UnassignMapSensors(removedSensors, MapPropertiesView.VideoSensors_Container.LoadedVideoSensors);
            }
            MapList.UpdateMap(MapPropertiesView.LastUpdatedMap);
            UpdateMapSettings();
        }

        #endregion Data Manager Event Handlers

        #region User Event Handlers

        private void MapControl_Settings_MappedSensor(MappedSensorEventArgs e)
        {
            // Shows which map already holds the sensor; nothing is shown if no map in the list
            // contains it.
            Map map = MapUtils.GetMapBySensorId(MapList.Maps.ToList<Map>(), e.SensorID);
            if (map != null)
            {
                UserMessage aUserMessage = new UserMessage(ImageType.Information, MapManagementView.Properties.Resources.CAP_ASSIGN_SENSOR, string.Format(MapManagementView.Properties.Resources.MSG_SENSOR_ASSIGNED, map.MapName));
                aUserMessage.ShowDialog();
            }
        }

        private void MapSettingsControl_DisplayAllMaps(object sender, EventArgs e)
        {
            ReturnToAllMaps();
        }

        private void MapSettingsControl_LoadPrevMap(object sender, EventArgs e)
        {
            IsLoadedSensor = false;
            // Drops any loaded sensor, then wraps from the first map to the last; with 3 maps,
            // index 0 becomes 2.
            if (MapIndex_ == 0)
            {
                MapIndex_ = MapList.Maps.Count - 1;
            }
            else
            {
                MapIndex_ -= 1;
            }
            LoadMap(MapList.Maps[MapIndex_]);
        }

        private void MapSettingsControl_LoadNextMap(object sender, EventArgs e)
        {
            IsLoadedSensor = false;
            // Wraps from the last map to the first; with 3 maps, index 2 becomes 0.
            if (MapIndex_ == MapList.Maps.Count - 1)
            {
                MapIndex_ = 0;
            }
            else
            {
                MapIndex_ += 1;
            }
            LoadMap(MapList.Maps[MapIndex_]);
        }

        private void DataManager_DisplayError(ErrorEventArgs e)
        {
            UserMessage aUserMessage = new UserMessage(ImageType.Information, MapManagementView.Properties.Resources.CAP_ERROR, e.Error);
            aUserMessage.ShowDialog();
        }

        private void MapSensors_Container_LoadRefPointsAssignControl(SelsectedSensorEventArgs e)
        {
            // Hands the selected sensor index and both map copies to the reference-points view
            // before switching to tab 2.
            ReferencePointsView.LoadSettings(e.SelectedIndex, MapPropertiesView.OriginalMap, MapPropertiesView.UpdatedMap);
            IsLoadedSensor = true;
            TabSelectedIndex = 2;
        }

        private void ReferencePointsView_CancelUpdateSensor(object sender, EventArgs e)
        {
            IsLoadedSensor = false;
            TabSelectedIndex = 1;
        }

        private void ReferencePointsView_SaveMapSettings(MapSettingsEventArgs e)
        {
            // The edited map becomes the new original map before it is saved.
            MapPropertiesView.OriginalMap = e.Map_;
            MapPropertiesView.SaveMap(e.Map_);
        }

        /// <summary>
        /// Notify that the Window should be closed.
        /// </summary>
        private void MapList_CloseWindow(object sender, EventArgs e)
        {
            // Raises CloseWindow with this control as the sender; nothing happens if no handler is
            // attached.
            if (CloseWindow != null)
            {
                CloseWindow(this, new EventArgs());
            }
        }

        #endregion User Event Handlers
    }
}
