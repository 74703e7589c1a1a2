/*
 * Edits a single map. LoadMapSettings keeps the given map as OriginalMap and hands a copy,
 * UpdatedMap, to the settings, map-sensors and video-sensors child controls. Child events, wired
 * by InitMapManager, move sensors between the two sensor containers and refresh the change flag by
 * comparing the copy with the original. Saving runs IsMapUpdated, then CheckMapForUpdating, then
 * SaveMap, which sends the map to DataManager according to MapMode and snapshots it into
 * LastUpdatedMap. Returning to the list and moving to the next or previous map are raised as
 * events for the host. InitMapManager has to run before SaveMap, because DataManager is null until
 * then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using WPFUtils;
using RalleBex.Data;
using Microsoft.Win32;
using System.Drawing.Imaging;
using System.Collections.ObjectModel;

namespace MapManagementView
{
    public partial class MapPropertiesControl : UserControl
    {
        public event EventHandler DisplayAllMaps;

        public event EventHandler LoadNextMap;

        public event EventHandler LoadPrevMap;


        public MapPropertiesControl()
        {
            this.InitializeComponent();
            // Created up front so that SaveMap's Copy into LastUpdatedMap always has a target,
            // even on the first save.
            this.LastUpdatedMap = new Map();
        }

        public bool IsMapReplaced { get; set; }

        public MapsDataManager DataManager { get; set; }

        public Map UpdatedMap { get; set; }

        public Map OriginalMap { get; set; }

        /// <summary>
        /// A value of -1 means no sensor is pending, and UpdateSensorReferencePoints then does
        /// nothing; a save with no warning sets it to -1.
        /// </summary>
        public int LastSensorUpdatedID { get; set; }

        public Map LastUpdatedMap { get; set; }

        public MapMode MapMode { get; set; }


        /// <summary>
        /// Each child container is subscribed only when it exists. Every call adds the handlers
        /// again, so calling InitMapManager twice would make each handler run twice.
        /// </summary>
        private void RegisterEvents()
        {
            if (this.MapSensors_Container != null)
            {
                this.MapSensors_Container.AssignSensors += new VideoSensorsEventHandler(this.MapSensors_Container_AssignSensors);
                this.MapSensors_Container.LoadMapRefPointsForSensor += new DoubleClickEventHandler(this.MapSensors_Container_LoadMapRefPointsForSensor);
            }
            if (this.VideoSensors_Container != null)
            {
                this.VideoSensors_Container.UnassignSensors += new VideoSensorsEventHandler(this.VideoSensors_Container_UnassignSensors);
            }
            if (this.MapControl_Settings != null)
            {
                this.MapControl_Settings.AddSensors += new VideoSensorsEventHandler(this.MapControl_Settings_AddSensors);
            }
        }

        public void InitMapManager(MapsDataManager dataManager)
        {
            this.DataManager = dataManager;
            this.RegisterEvents();
        }

        public void LoadSensors(ObservableCollection<IVideoSensor> list)
        {
            if (this.VideoSensors_Container != null)
            {
                this.VideoSensors_Container.LoadSensors(list);
            }
        }

        /// <summary>
        /// The caller's map becomes the baseline for IsMapUpdated and GetUnassignedMapSensors. All
        /// editing goes to the new Map filled by Copy.
        /// </summary>
        public void LoadMapSettings(Map map)
        {
            this.OriginalMap = map;
            this.UpdatedMap = new Map();
            this.UpdatedMap.Copy(map);
            this.MapManageButtons.MapManageButtonsMode = MapManageButtonsMode.MapMode;
            this.MapManageButtons.IsMapChanged = false;
            // Needs at least two sensors, so a map with exactly one sensor leaves this disabled.
            this.MapManageButtons.EnableMapsSensors = this.UpdatedMap.MapSensors.Count > 1;
            this.MapControl_Settings.InitMapControl(this.UpdatedMap);
            this.MapSensors_Container.InitMapSensors(this.UpdatedMap.MapSensors);
            // The video-sensor list opens expanded only when the map has no sensors assigned yet.
            this.VideoSensors_Container.IsExpandVideoSensors = this.UpdatedMap.MapSensors.Count <= 0;
            this.VideoSensors_Container.InitVideoSensors();
        }

        public bool IsMapUpdated()
        {
            if (this.UpdatedMap == null)
            {
                return false;
            }
            // A new map with no sensors counts as changed, so it can be saved before any sensor is
            // added.
            if (this.MapMode == MapMode.NewMap && this.UpdatedMap.MapSensors.Count == 0)
            {
                return true;
            }
            if (this.OriginalMap == null && null == this.UpdatedMap)
            {
                return false;
            }
            // Only the id, the name and the set of sensor ids are compared; no other sensor
            // property affects the result.
            if (this.OriginalMap.MapId != this.UpdatedMap.MapId)
            {
                return true;
            }
            if (this.OriginalMap.MapName != this.UpdatedMap.MapName)
            {
                return true;
            }
            if (this.OriginalMap.MapSensors.Count != this.UpdatedMap.MapSensors.Count)
            {
                return true;
            }
            // Once the counts are equal, any updated sensor id that is missing from the original
            // means a change. For example, original {1,2} and updated {1,3}: id 3 has no match, so
            // the method returns true.
            foreach (VideoSensorMapInfo curSensor in this.UpdatedMap.MapSensors)
            {
                IEnumerable<IVideoSensor> matchingSensors = 
                    from s in this.OriginalMap.MapSensors
                    where s.Id == curSensor.Id
                    select s;
                if (matchingSensors != null && matchingSensors.Count<IVideoSensor>() == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the original sensors whose ids are gone from the copy, or null when the original
        /// map had none. For example, original {1,2,3} and updated {2} gives {1,3}.
        /// </summary>
        public ObservableCollection<IVideoSensor> GetUnassignedMapSensors()
        {
            if (this.OriginalMap.MapSensors == null || this.OriginalMap.MapSensors.Count == 0)
            {
                return null;
            }
            ObservableCollection<IVideoSensor> unassignedSensors = new ObservableCollection<IVideoSensor>();
            foreach (VideoSensorMapInfo mapSensor in this.OriginalMap.MapSensors)
            {
                IEnumerable<IVideoSensor> matchingSensors = 
                    from s in this.UpdatedMap.MapSensors
                    where s.Id == mapSensor.Id
                    select s;
                if (matchingSensors != null && matchingSensors.Count<IVideoSensor>() == 0)
                {
                    unassignedSensors.Add(mapSensor);
                }
            }
            return unassignedSensors;
        }

        /// <summary>
        /// Returns null when every sensor in the copy has at least one reference point, or when
        /// there are no sensors. Otherwise it returns the result of the warning dialog, which lists
        /// the sensors that have no points.
        /// </summary>
        public bool? CheckMapForUpdating()
        {
            bool? dialogResult;
            string sensorNames = string.Empty;
            foreach (VideoSensorMapInfo mapSensor in this.UpdatedMap.MapSensors)
            {
                if (mapSensor.ReferencePoints != null && mapSensor.ReferencePoints.Count != 0)
                {
                    continue;
                }
                sensorNames = sensorNames + "'" + mapSensor.Name + "', ";
            }
            if (sensorNames != string.Empty)
            {
                sensorNames = sensorNames.Substring(0, sensorNames.Length - 2);
                dialogResult = (new UserMessage(ImageType.Warning, Properties.Resources.CAP_REF_POINTS, string.Format(Properties.Resources.MSG_MAP_CHANGES, sensorNames))).ShowDialog();
            }
            else
            {
                dialogResult = null;
            }
            return dialogResult;
        }
        /// <summary>
        /// Works on LastUpdatedMap, the snapshot taken by the last SaveMap, not on UpdatedMap. It
        /// draws the reference points of the sensor with the pending id and selects that sensor in
        /// the list.
        /// </summary>
        public void UpdateSensorReferencePoints()
        {
            if (this.LastSensorUpdatedID == -1)
            {
                return;
            }
            IEnumerable<IVideoSensor> matchingSensors =
                from s in this.LastUpdatedMap.MapSensors
                where (int)s.Id == this.LastSensorUpdatedID
                select s;
            if (matchingSensors == null || matchingSensors.Count<IVideoSensor>() == 0)
            {
                return;
            }
            MapUtils.DrawSensorReferencePoints((VideoSensorMapInfo)matchingSensors.First<IVideoSensor>());
            this.MapSensors_Container.SelectSensorById(this.LastSensorUpdatedID);
        }

        public void SaveMap(Map updatedMap)
        {
            // The snapshot is taken before the data manager call. A MapMode other than NewMap or
            // UpdateMap stops after this copy and persists nothing.
            this.LastUpdatedMap.Copy(updatedMap);
            switch (this.MapMode)
            {
                case MapMode.NewMap:
                    {
                        this.DataManager.AddGeoMap(updatedMap);
                        break;
                    }
                case MapMode.UpdateMap:
                    {
                        this.DataManager.UpdateGeoMap(updatedMap);
                        break;
                    }
            }
        }

        /// <summary>
        /// Sensors placed on the map are taken out of the available list, so the two containers do
        /// not hold the same sensor.
        /// </summary>
        private void MapSensors_Container_AssignSensors(VideoSensorsEventArgs e)
        {
            this.VideoSensors_Container.RemoveSensors(e.VideoSensors);
            this.MapManageButtons.IsMapChanged = this.IsMapUpdated();
        }

        private void VideoSensors_Container_UnassignSensors(VideoSensorsEventArgs e)
        {
            this.MapSensors_Container.RemoveSensors(e.VideoSensors);
            this.MapManageButtons.IsMapChanged = this.IsMapUpdated();
        }

        private void MapControl_Settings_AddSensors(VideoSensorsEventArgs e)
        {
            this.VideoSensors_Container.RemoveSensors(e.VideoSensors);
            this.MapSensors_Container.AddSensors(e.VideoSensors);
            // Set to true directly rather than recomputed, because adding sensors always changes
            // the sensor set.
            this.MapManageButtons.IsMapChanged = true;
        }

        private void MapSensors_Container_LoadMapRefPointsForSensor(SelsectedSensorEventArgs e)
        {
            this.MapControl_Settings.LoadMapReferencePointsForSensor(e.SelectedIndex);
        }

        /// <summary>
        /// A map that IsMapUpdated finds unchanged is neither saved nor left.
        /// </summary>
        private void MapManageButtonsPanel_SaveMap(object sender, EventArgs e)
        {
            if (!this.IsMapUpdated())
            {
                return;
            }
            bool? dialogResult = this.CheckMapForUpdating();
            // No warning was needed, so the map is saved and the view goes back to the list of all
            // maps.
            if (!dialogResult.HasValue)
            {
                this.LastSensorUpdatedID = -1;
                this.SaveMap(this.UpdatedMap);
                if (this.DisplayAllMaps != null)
                {
                    this.DisplayAllMaps(this, new EventArgs());
                }
                return;
            }
            // True only when the dialog returned false. In that case the view stays on the map so
            // the missing reference points can be added.
            if ((dialogResult.GetValueOrDefault() ? false : dialogResult.HasValue))
            {
                return;
            }
            // Reached when the warning dialog returned true. The view returns to the list without
            // calling SaveMap.
            if (this.DisplayAllMaps != null)
            {
                this.DisplayAllMaps(this, new EventArgs());
            }
        }

        private void MapManageButtonsPanel_CancelUpdateMap(object sender, EventArgs e)
        {
            if (this.DisplayAllMaps != null)
            {
                this.DisplayAllMaps(this, new EventArgs());
            }
        }

        private void MapManageButtonsPanel_NextMap(object sender, EventArgs e)
        {
            bool? dialogResult = this.CheckMapForUpdating();
            // Navigation goes ahead when the warning returned true or no warning was shown.
            // UpdatedMap is not saved on this path.
            if ((dialogResult.GetValueOrDefault() ? true : !dialogResult.HasValue))
            {
                if (this.LoadNextMap != null)
                {
                    this.LoadNextMap(this, new EventArgs());
                }
            }
        }

        private void MapManageButtonsPanel_PrevMap(object sender, EventArgs e)
        {
            bool? dialogResult = this.CheckMapForUpdating();
            if ((dialogResult.GetValueOrDefault() ? true : !dialogResult.HasValue))
            {
                if (this.LoadPrevMap != null)
                {
                    this.LoadPrevMap(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Shows the notice only after MapManageButtons_ReplaceMap has set IsMapReplaced. The flag
        /// is not cleared here.
        /// </summary>
        public void DisplayUserMessage()
        {
            if (this.IsMapReplaced)
            {
                (new UserMessage(ImageType.Information, Properties.Resources.RES_REPLACE_MAP, Properties.Resources.RES_MAP_REPLACED)).ShowDialog();
            }
        }

        private void MapManageButtons_ReplaceMap(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog()
            {
                Filter = Properties.Resources.RES_FILTER,
                InitialDirectory = "C:\\",
                Title = Properties.Resources.CAP_FILE_DIALOG,
                Multiselect = false
            };
            bool? dialogResult = openFileDialog.ShowDialog();
            if (!dialogResult.GetValueOrDefault())
            {
                return;
            }
            // A null format means the chosen file is not treated as an image, and only the final
            // message is shown.
            ImageFormat imageFormat = Utils.GetImageFormat(openFileDialog.FileName);
            if (imageFormat != null)
            {
                System.Drawing.Image image = System.Drawing.Image.FromFile(openFileDialog.FileName);
                BitmapFrame bitmapFrame = DataUtils.ByteToBitmapFrame(this.UpdatedMap.MapImage);

                // The new image must match the current map image in pixels after rounding. For
                // example, 1024.4 x 768 matches a 1024 x 768 file, so reference points keep their
                // positions.
                if (Math.Round(bitmapFrame.Width) == image.Width && Math.Round(bitmapFrame.Height) == image.Height)
                {
                    this.UpdatedMap.MapImage = BitmapUtils.ConvertImageToByteArray(image, imageFormat);
                    // A replacement is saved at once through SaveMap, separately from the Save
                    // button flow.
                    this.SaveMap(this.UpdatedMap);
                    this.IsMapReplaced = true;
                    return;
                }
                // The current size is shown without decimals, for example "(1024 x 768)".
                string imageSize = string.Format("({0:0} x {1:0})", bitmapFrame.Width, bitmapFrame.Height);
                (new UserMessage(ImageType.Information, Properties.Resources.RES_REPLACE_MAP, string.Format(Properties.Resources.RES_MAP_WRONG_SIZE, imageSize))).ShowDialog();
                return;
            }
            (new UserMessage(ImageType.Information, Properties.Resources.RES_REPLACE_MAP, Properties.Resources.RES_NOT_IMAGE_FILE)).ShowDialog();
        }
    }
}
