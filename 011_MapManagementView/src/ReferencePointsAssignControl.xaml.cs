/*
 * A WPF user control for pairing reference points between one sensor's reference image and the map
 * image, for the sensors of a map one at a time. LoadSettings hooks the events of the two draw
 * controls, picks a sensor by index from the updated map, and loads both images and the stored
 * pairs. Entry i on the sensor side always pairs with entry i on the map side. The event handlers
 * keep the two sides in step, and once both sides reach MIN_REF_POINTS, test mode projects a
 * clicked point onto the other side through MapUtils.CalculatePoint. CheckAndSaveSensor compares
 * the edits against the original map, validates them, asks the user to confirm, writes the pairs
 * into the original map and raises SaveMapSettings, then may move to the next or previous sensor
 * with wrap-around.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WPFUtils;
using RalleBex.Data;
using MapManagementView.Properties;
using log4net;

namespace MapManagementView
{
    /// <summary>
    /// Interaction logic for ReferencePointsAssignControl.xaml
    /// </summary>
    public partial class ReferencePointsAssignControl : UserControl
    {
        /// <summary>
        /// Get update sensor
        /// </summary>
        public VideoSensorMapInfo UpdatedSensor
        {
            // LoadSensorSettings sets this to the sensor at index SelectedSensor_ in UpdatedMap.
            // Its Id is the key that CheckAndSaveSensor and IsSensorUpdated use to find the
            // matching sensor in OriginalMap.
            get { return (VideoSensorMapInfo)GetValue(UpdatedSensorProperty); }
            set { SetValue(UpdatedSensorProperty, value); }
        }

        /// <summary>
        /// Get update map
        /// </summary>
        public Map UpdatedMap
        {
            // The map being edited. Its sensor count drives the wrap-around in LoadSensor and
            // decides whether the next and previous buttons are enabled, and its MapImage is shown
            // on the map side.
            get { return (Map)GetValue(UpdatedMapProperty); }
            set { SetValue(UpdatedMapProperty, value); }
        }

        /// <summary>
        /// Check is enable test mode
        /// </summary>
        public bool IsEnableTestMode
        {
            // Reset to false by LoadSettings, then recomputed from CheckMaxReferencePoints
            // whenever points are loaded or a point is added.
            get { return (bool)GetValue(IsEnableTestModeProperty); }
            set { SetValue(IsEnableTestModeProperty, value); }
        }

        /// <summary>
        /// CancelUpdateSensor event
        /// </summary>
        public event EventHandler CancelUpdateSensor;

        /// <summary>
        /// SaveMapSettings event
        /// </summary>
        public event SaveMapSettingsHandler SaveMapSettings;

        /// <summary>
        /// The saved state that IsSensorUpdated compares against. CheckAndSaveSensor writes
        /// confirmed pairs into it and passes it on in SaveMapSettings.
        /// </summary>
        public Map OriginalMap { get; set; }

        /// <summary>
        /// Id of the last sensor whose pairs CheckAndSaveSensor got past validation and
        /// confirmation, set just before they are written.
        /// </summary>
        public int LastSensorUpdatedID { get; set; }

        /// <summary>
        /// Set from the argument at the start of each CheckAndSaveSensor call.
        /// </summary>
        public SaveMode SaveMode { get; set; }

        /// <summary>
        /// current selected sensor
        /// </summary>
        private int SelectedSensor_;

        /// <summary>
        /// Minimum reference points
        /// </summary>
        public uint MIN_REF_POINTS = 4;

        private const uint BASE_IMAGE_WIDTH = 480;
        private const uint BASE_IMAGE_HEIGHT = 520;

        /// <summary>
        /// Used to log the start of test mode.
        /// </summary>
        private static log4net.ILog s_log = log4net.LogManager.GetLogger(typeof(ReferencePointsAssignControl));

        /// <summary>
        /// Registered without a default value, so UpdatedSensor is null until LoadSensorSettings
        /// runs.
        /// </summary>
        public static readonly DependencyProperty UpdatedSensorProperty =
            DependencyProperty.Register("UpdatedSensor", typeof(VideoSensorMapInfo), typeof(ReferencePointsAssignControl), new UIPropertyMetadata());

        public static readonly DependencyProperty UpdatedMapProperty =
            DependencyProperty.Register("UpdatedMap", typeof(Map), typeof(ReferencePointsAssignControl), new UIPropertyMetadata());

        public static readonly DependencyProperty IsEnableTestModeProperty =
            DependencyProperty.Register("IsEnableTestMode", typeof(bool), typeof(ReferencePointsAssignControl), new UIPropertyMetadata(false));

        /// <summary>
        /// Builds the named elements from XAML and then loads the toolbar icons from resources. The
        /// draw-control events are hooked later in LoadSettings, not here.
        /// </summary>
        public ReferencePointsAssignControl()
        {
            InitializeComponent();

            SelectImage.Source = BitmapUtils.BitmapToBitmapFrame(Properties.Resources.DD_Select);
            RefPointImage.Source = BitmapUtils.BitmapToBitmapFrame(Properties.Resources.DD_Reference_Image);
            DeleteImage.Source = BitmapUtils.BitmapToBitmapFrame(Properties.Resources.DD_Clear);
            DeleteAllImage.Source = BitmapUtils.BitmapToBitmapFrame(Properties.Resources.DD_clear_all);
            // The test-mode icon is converted as PNG through ImageToBitmapFrame, unlike the other
            // icons.
            TestImage.Source = BitmapUtils.ImageToBitmapFrame(Properties.Resources.TestMode, System.Drawing.Imaging.ImageFormat.Png);
        }

        /// <summary>
        /// register events
        /// </summary>
        private void RegisterEvents()
        {
            // Each draw control routes three events here: SelectPoint mirrors a selection to the
            // other side, TestMode projects a test point across, and SavePoint asks this control
            // to accept a new point.
            if (ReferencePointsSensor != null)
            {
                ReferencePointsSensor.SelectPoint += new DoubleClickEventHandler(ReferencePointsSensor_SelectPoint);
                ReferencePointsSensor.TestMode += new TestModeHandler(ReferencePointsSensor_TestMode);
                ReferencePointsSensor.SavePoint += new TestModeHandler(ReferencePointsSensor_SavePoint);
            }

            if (ReferencePointsMap != null)
            {
                ReferencePointsMap.SelectPoint += new DoubleClickEventHandler(ReferencePointsMap_SelectPoint);
                ReferencePointsMap.TestMode += new TestModeHandler(ReferencePointsMap_TestMode);
                ReferencePointsMap.SavePoint += new TestModeHandler(ReferencePointsMap_SavePoint);
            }
        }

        /// <summary>
        /// unregister events
        /// </summary>
        private void UnregisterEvents()
        {
            if (ReferencePointsSensor != null)
            {
                // Removal with a new delegate works because C# matches delegates on target and
                // method, so this is harmless when nothing is attached, which lets LoadSettings
                // call it unconditionally.
                ReferencePointsSensor.SelectPoint -= new DoubleClickEventHandler(ReferencePointsSensor_SelectPoint);
                ReferencePointsSensor.TestMode -= new TestModeHandler(ReferencePointsSensor_TestMode);
                ReferencePointsSensor.SavePoint -= new TestModeHandler(ReferencePointsSensor_SavePoint);
            }

            if (ReferencePointsMap != null)
            {
                ReferencePointsMap.SelectPoint -= new DoubleClickEventHandler(ReferencePointsMap_SelectPoint);
                ReferencePointsMap.TestMode -= new TestModeHandler(ReferencePointsMap_TestMode);
                ReferencePointsMap.SavePoint -= new TestModeHandler(ReferencePointsMap_SavePoint);
            }
        }

        /// <summary>
        /// open current sensor
        /// </summary>
        /// <param name="selSensor"></param>
        /// <param name="originalMap"></param>
        /// <param name="updatedMap"></param>
        public void LoadSettings(int selSensor, Map originalMap, Map updatedMap)
        {
            // An index of -1 means no sensor is selected. Nothing is loaded, and the hooks and
            // state stay as they were.
            if (selSensor == -1)
            {
                return;
            }

            // The two draw controls raise selection and test events that keep both sides paired.
            // They must be hooked before the points are loaded, and only once: a second SavePoint
            // handler would refuse the point the first one has just added.
            UnregisterEvents();
            RegisterEvents();

            this.SelectedSensor_ = selSensor;
            this.UpdatedMap = updatedMap;
            OriginalMap = originalMap;
            IsEnableTestMode = false;
            // Next and previous navigation is only enabled with two or more sensors.
            MapManageButtons.EnableMapsSensors = UpdatedMap.MapSensors.Count > 1;

            LoadSensorSettings();
        }

        /// <summary>
        /// load reference points 
        /// </summary>
        /// <param name="points"></param>
        public void LoadReferencePoints(List<ReferencePointsPair> points)
        {
            // Both sides are cleared first, so a null list leaves the editor empty instead of
            // still showing the previous sensor's points.
            ReferencePointsSensor.DeleteAllRefPoints();
            ReferencePointsMap.DeleteAllRefPoints();

            if (points == null)
            {
                return;
            }

            List<System.Windows.Point> pointsSensor = new List<System.Windows.Point>();
            List<System.Windows.Point> pointsMap = new List<System.Windows.Point>();
            // Splits each pair into two lists aligned by index, which GetReferencePoints later
            // zips back together.
            for (int i = 0; i < points.Count; i++)
            {
                pointsSensor.Add(points[i].SensorRefPoint);
                pointsMap.Add(points[i].MapRefPoint);
            }

            ReferencePointsSensor.LoadRefPoints(pointsSensor);
            ReferencePointsMap.LoadRefPoints(pointsMap);

            // Test mode becomes available only if the loaded pairs already meet the minimum on
            // both sides.
            IsEnableTestMode = CheckMaxReferencePoints();
        }

        /// <summary>
        /// validate reference points: min and equal count
        /// </summary>
        /// <returns>null - if valid, otherwise the user's answer to the warning</returns>
        private bool? CheckReferencePoints()
        {
            // Returns null when both sides have at least MIN_REF_POINTS points and equal counts.
            // Otherwise it shows a warning and returns the user's answer. For example, 5 sensor
            // points and 4 map points pass the minimum check but fail the equality check.
            List<System.Windows.Point> points1 = ReferencePointsSensor.GetRefPoints();
            List<System.Windows.Point> points2 = ReferencePointsMap.GetRefPoints();

            if (points1.Count < MIN_REF_POINTS || points2.Count < MIN_REF_POINTS)
            {
                var umsg = new UserMessage(ImageType.Warning, Properties.Resources.CAP_REF_POINTS,
                    String.Format(Properties.Resources.MSG_MIN_ASSOCIATED_POINTS, MIN_REF_POINTS));
                return umsg.ShowDialog();
            }

            if (points1.Count != points2.Count)
            {
                var umsg = new UserMessage(ImageType.Warning, Properties.Resources.CAP_REF_POINTS,
                    Properties.Resources.MSG_UNSAVED_CHANGES_EQUAL);
                return umsg.ShowDialog();
            }

            return null;
        }

        public bool CheckMaxReferencePoints()
        {
            // Checks only the minimum. With 4 sensor points and 6 map points this returns true
            // even though the counts differ, and test mode then pairs only the first 4.
            List<System.Windows.Point> points1 = ReferencePointsSensor.GetRefPoints();
            List<System.Windows.Point> points2 = ReferencePointsMap.GetRefPoints();
            if (points1.Count < MIN_REF_POINTS || points2.Count < MIN_REF_POINTS)
            {
                return false;
            }

            return true;
        }

        /// <param name="isSensorToMap"></param>
        /// <param name="isTestMode"></param>
        public List<ReferencePointsPair> GetReferencePoints(bool isSensorToMap, bool isTestMode)
        {
            var result = new List<ReferencePointsPair>();
            // Outside test mode, unequal counts return null. In test mode the shorter count is
            // used, so unpaired trailing points are ignored.
            List<System.Windows.Point> points1 = ReferencePointsSensor.GetRefPoints();
            List<System.Windows.Point> points2 = ReferencePointsMap.GetRefPoints();

            // count of sensor reference point pairs != count of map reference points pairs
            if (!isTestMode && points1.Count != points2.Count)
            {
                return null;
            }

            int count = points1.Count <= points2.Count ? points1.Count : points2.Count;
            for (int i = 0; i < count; i++)
            {
                // True passes the sensor point as the first constructor argument and false swaps
                // the order, which the map-side test handler uses to project from map to sensor.
                if (isSensorToMap)
                {
                    result.Add(new ReferencePointsPair(points1[i], points2[i]));
                }
                else
                {
                    result.Add(new ReferencePointsPair(points2[i], points1[i]));
                }
            }

            return result;
        }

        /// <summary>
        /// when save sensor
        /// </summary>
        /// <param name="saveMode"></param>
        public bool CheckAndSaveSensor(SaveMode saveMode)
        {
            this.SaveMode = saveMode;

            // Anything other than a definite false is treated as modified. An unmodified sensor
            // skips straight to navigation.
            var bIsModified = IsSensorUpdated();
            if (bIsModified == true || bIsModified == null)
            {
                bool? result = CheckReferencePoints();

                // error
                if (result != null)
                {
                    // When validation fails, the user's answer is returned. For next and previous,
                    // a true answer discards the edits by clearing the changed flag and moving on.
                    if (saveMode == SaveMode.NextSensor || saveMode == SaveMode.PrevSensor)
                    {
                        // exit and start next/prev sensor
                        if (result == true)
                        {
                            MapManageButtons.IsMapChanged = false;
                            LoadSensor(saveMode);
                        }
                    }

                    return (bool)result;
                }

                // LoadSensor mode saves without asking, while every other mode asks first. If the
                // user declines, the edits are not written and true is returned. Next and previous
                // move on, SaveSensor reloads the current index because LoadSensor has no case for
                // it, and CloseSensor reloads nothing.
                if (saveMode != SaveMode.LoadSensor)
                {
                    var umsg = new UserMessage(ImageType.Warning, Properties.Resources.CAP_REF_POINTS,
                        Properties.Resources.MSG_UNSAVED_CHANGES);
                    var resultmsg = umsg.ShowDialog();
                    if (resultmsg == false)
                    {
                        // close sensor
                        // not load sensor
                        if (saveMode != SaveMode.CloseSensor)
                        {
                            LoadSensor(saveMode);
                        }

                        return true;
                    }
                }

                // Reached only after validation passes and the user confirms, or in LoadSensor
                // mode.
                LastSensorUpdatedID = (int)UpdatedSensor.Id;

                // Where returns a deferred sequence, so Count and First each run the lookup again.
                var orSensor = OriginalMap.MapSensors.Where((IVideoSensor s) => { return s.Id == UpdatedSensor.Id; });
                if (orSensor == null || orSensor.Count() == 0)
                {
                    // The sensor is not yet in the original map, so its pairs are stored on
                    // UpdatedSensor and that same object is added. The counts were validated as
                    // equal above, so the list is not null.
                    UpdatedSensor.ReferencePoints = GetReferencePoints(true, false);
                    OriginalMap.MapSensors.Add(UpdatedSensor);
                }
                else
                {
                    // The sensor already exists, so only its ReferencePoints are replaced and its
                    // other fields stay unchanged.
                    orSensor.First().ReferencePoints = GetReferencePoints(true, false);
                }

                if (SaveMapSettings != null)
                {
                    SaveMapSettings(new MapSettingsEventArgs(OriginalMap));
                }
            }

            // Navigation after a successful save, or when nothing had changed.
            if (saveMode == SaveMode.NextSensor || saveMode == SaveMode.PrevSensor)
            {
                LoadSensor(saveMode);
            }

            return true;
        }

        /// <summary>
        /// A sensor missing from the original map counts as updated. Otherwise the original's
        /// stored pairs are compared with the current ones in sensor-to-map order.
        /// </summary>
        public bool? IsSensorUpdated()
        {
            var origSensor = OriginalMap.MapSensors.Where((IVideoSensor s) => { return s.Id == UpdatedSensor.Id; });
            if (origSensor == null || origSensor.Count() == 0)
            {
                return true;
            }

            var points = GetReferencePoints(true, false);

            return IsSensorReferencePointsUpdated(((VideoSensorMapInfo)origSensor.First()).ReferencePoints, points);
        }

        #region private methods

        private void LoadSensorSettings()
        {
            // The index must be in range for UpdatedMap.MapSensors, and the element is cast to
            // VideoSensorMapInfo.
            UpdatedSensor = (VideoSensorMapInfo)UpdatedMap.MapSensors[SelectedSensor_];

            ReferencePointsSensor.LoadImage(UpdatedSensor.ReferenceImage);
            ReferencePointsMap.LoadImage(UpdatedMap.MapImage);

            LoadReferencePoints(UpdatedSensor.ReferencePoints);
        }

        /// <param name="saveMode"></param>
        private void LoadSensor(SaveMode saveMode)
        {
            // Wraps around: with 3 sensors, next from index 2 goes to 0 and previous from 0 goes
            // to 2. Any other mode keeps the index and just reloads it.
            SaveMode eSaveMode = saveMode;
            switch (eSaveMode)
            {
                case SaveMode.NextSensor:
                    if (SelectedSensor_ == UpdatedMap.MapSensors.Count - 1)
                    {
                        SelectedSensor_ = 0;
                    }
                    else
                    {
                        SelectedSensor_++;
                    }
                    break;
                case SaveMode.PrevSensor:
                    if (SelectedSensor_ == 0)
                    {
                        SelectedSensor_ = UpdatedMap.MapSensors.Count - 1;
                    }
                    else
                    {
                        SelectedSensor_--;
                    }
                    break;
            }

            LoadSensorSettings();
        }

        /// <param name="oldPoints"></param>
        /// <param name="newPoints"></param>
        private bool IsSensorReferencePointsUpdated(List<ReferencePointsPair> oldPoints, List<ReferencePointsPair> newPoints)
        {
            // A null or empty current list counts as a change, even if the original had no pairs
            // either. A null list arises when the two sides have unequal counts.
            if (newPoints == null || newPoints.Count == 0)
            {
                return true;
            }

            if (oldPoints == null && newPoints.Count != 0)
            {
                return true;
            }

            if (oldPoints.Count != newPoints.Count)
            {
                return true;
            }

            // Each coordinate is compared after rounding to two decimals. So 10.004 and 10.001
            // both become 10.00 and count as equal, while 10.004 and 10.006 become 10.00 and 10.01
            // and count as different.
            for (int i = 0; i < newPoints.Count; i++)
            {
                try
                {
                    if (Math.Round((decimal)newPoints[i].MapRefPoint.X, 2) != Math.Round((decimal)oldPoints[i].MapRefPoint.X, 2)
                        || Math.Round((decimal)newPoints[i].MapRefPoint.Y, 2) != Math.Round((decimal)oldPoints[i].MapRefPoint.Y, 2)
                        || Math.Round((decimal)newPoints[i].SensorRefPoint.X, 2) != Math.Round((decimal)oldPoints[i].SensorRefPoint.X, 2)
                        || Math.Round((decimal)newPoints[i].SensorRefPoint.Y, 2) != Math.Round((decimal)oldPoints[i].SensorRefPoint.Y, 2))
                    {
                        return true;
                    }
                }
                catch
                {
                }
            }

            return false;
        }

        #endregion

        #region Event handlers

        /// <param name="e"></param>
        private void ReferencePointsMap_SelectPoint(SelsectedSensorEventArgs e)
        {
            // Selecting a map point selects the point at the same index on the sensor image, so
            // its partner is highlighted.
            ReferencePointsSensor.SelectPointPair(e.SelectedIndex);
        }

        /// <param name="e"></param>
        private void ReferencePointsSensor_SelectPoint(SelsectedSensorEventArgs e)
        {
            ReferencePointsMap.SelectPointPair(e.SelectedIndex);
        }

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bt_Draw_Click(object sender, RoutedEventArgs e)
        {
            // Leaving test mode removes the projected test points. Both controls switch mode
            // together, with the last mode kept in step.
            ReferencePointsMap.ClearTestPoints();
            ReferencePointsSensor.ClearTestPoints();

            ReferencePointsMap.ReferencePointsMode = ReferencePointsSensor.ReferencePointsMode = ReferencePointsMode.Add;
            ReferencePointsMap.LastReferencePointsMode = ReferencePointsSensor.LastReferencePointsMode = ReferencePointsMode.Add;
        }

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bt_Select_Click(object sender, RoutedEventArgs e)
        {
            // Clears any current selection on both sides before switching to selection.
            ReferencePointsSensor.UnselectPoint();
            ReferencePointsMap.UnselectPoint();

            ReferencePointsMap.ReferencePointsMode = ReferencePointsSensor.ReferencePointsMode = ReferencePointsMode.Select;
            ReferencePointsMap.LastReferencePointsMode = ReferencePointsSensor.LastReferencePointsMode = ReferencePointsMode.Select;
        }

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bt_Delete_Click(object sender, RoutedEventArgs e)
        {
            // Deletes the selected point on each side. This relies on both sides having the same
            // index selected, which the SelectPoint handlers maintain.
            ReferencePointsSensor.DeleteRefPoint();
            ReferencePointsMap.DeleteRefPoint();

            ReferencePointsMap.ReferencePointsMode = ReferencePointsSensor.ReferencePointsMode = ReferencePointsMode.Normal;
            ReferencePointsMap.LastReferencePointsMode = ReferencePointsSensor.LastReferencePointsMode = ReferencePointsMode.Normal;
            MapManageButtons.IsMapChanged = true;
        }

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bt_Clear_Click(object sender, RoutedEventArgs e)
        {
            // Removes every pair, which drops both sides below the minimum.
            ReferencePointsSensor.DeleteAllRefPoints();
            ReferencePointsMap.DeleteAllRefPoints();

            ReferencePointsMap.ReferencePointsMode = ReferencePointsSensor.ReferencePointsMode = ReferencePointsMode.Normal;
            ReferencePointsMap.LastReferencePointsMode = ReferencePointsSensor.LastReferencePointsMode = ReferencePointsMode.Normal;
            MapManageButtons.IsMapChanged = true;
        }

        /// <param name="e"></param>
        private void ReferencePointsMap_SavePoint(TestModeEventArgs e)
        {
            // A new point is refused on a side that is already ahead, so points are added in
            // turns. With 3 map points and 2 sensor points, a map click only shows a warning. A
            // side that is equal or behind may add.
            if (ReferencePointsMap.RefPointsList.Count - ReferencePointsSensor.RefPointsList.Count > 0)
            {
                var umsg = new UserMessage(ImageType.Exclamation, Properties.Resources.CAP_REF_POINTS,
                    Properties.Resources.MSG_ASSOCIATED_POINTS);
                umsg.ShowDialog();
                return;
            }
             
            ReferencePointsMap.AddRefPoint(e.TestPoint);
            // Test mode becomes available once both sides reach MIN_REF_POINTS.
            IsEnableTestMode = CheckMaxReferencePoints();
            MapManageButtons.IsMapChanged = true;
        }

        /// <param name="e"></param>
        private void ReferencePointsSensor_SavePoint(TestModeEventArgs e)
        {
            // Mirror of the map handler: the sensor side may add only when it is not ahead of the
            // map side.
            if (ReferencePointsSensor.RefPointsList.Count - ReferencePointsMap.RefPointsList.Count > 0)
            {
                var umsg = new UserMessage(ImageType.Exclamation, Properties.Resources.CAP_REF_POINTS,
                    Properties.Resources.MSG_ASSOCIATED_POINTS);
                umsg.ShowDialog();
                return;
            }

            ReferencePointsSensor.AddRefPoint(e.TestPoint);
            IsEnableTestMode = CheckMaxReferencePoints();
            MapManageButtons.IsMapChanged = true;
        }

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bt_TestMode_Click(object sender, RoutedEventArgs e)
        {
            s_log.Info("Start test mode.");
            // Both controls enter test mode, and their TestMode events then drive the projection
            // handlers below.
            ReferencePointsMap.ReferencePointsMode = ReferencePointsSensor.ReferencePointsMode = ReferencePointsMode.Test;
            ReferencePointsMap.LastReferencePointsMode = ReferencePointsSensor.LastReferencePointsMode = ReferencePointsMode.Test;
        }

        /// <param name="e"></param>
        private void ReferencePointsMap_TestMode(TestModeEventArgs e)
        {
            // Projects from map to sensor, so the pairs are built with the map point first. Test
            // mode tolerates unequal counts by using only the shorter side.
            List<ReferencePointsPair> refPoints = GetReferencePoints(false, true);
            System.Windows.Point testPoint = MapUtils.CalculatePoint(e.TestPoint, refPoints);

            ReferencePointsSensor.DrawTestPoint(testPoint);
        }

        /// <param name="e"></param>
        private void ReferencePointsSensor_TestMode(TestModeEventArgs e)
        {
            // Projects from sensor to map with sensor-first pairs, and draws the result on the map
            // image.
            List<ReferencePointsPair> refPoints = GetReferencePoints(true, true);
            System.Windows.Point testPoint = MapUtils.CalculatePoint(e.TestPoint, refPoints);

            ReferencePointsMap.DrawTestPoint(testPoint);
        }

        private void MapManageButtons_NextSensor(object sender, EventArgs e)
        {
            // Saves or discards through CheckAndSaveSensor, which then moves to the following
            // sensor.
            CheckAndSaveSensor(SaveMode.NextSensor);
        }

        private void MapManageButtons_PrevSensor(object sender, EventArgs e)
        {
            // Same as next, but moves backward with wrap-around.
            CheckAndSaveSensor(SaveMode.PrevSensor);
        }

        private void MapManageButtons_CancelUpdateSensor(object sender, EventArgs e)
        {
            // Only forwards the request. Nothing is checked or saved here.
            if (CancelUpdateSensor != null)
            {
                CancelUpdateSensor(this, new EventArgs());
            }
        }

        private void MapManageButtons_SaveSensor(object sender, EventArgs e)
        {
            // Checks and saves the current sensor and stays on it, with no navigation.
            CheckAndSaveSensor(SaveMode.SaveSensor);
        }

        #endregion
    }
}
