/*
 * Tree of video sensors with check boxes, plus a combo box of maps and a search box. Checking or
 * unchecking a sensor re-evaluates the map that contains it and raises OnSensorSelectionChanged
 * with the sensor and whether it was added. Checking a map sets every sensor of that map found in
 * Sensors to the same state. Two flags stop these updates from feeding back into each other.
 * MapCheckedChangedOutside_ marks a map write made by ChangeMapStatus so the map handlers ignore
 * it. MapInitialization_ marks sensor writes made by CheckMapSensors so ChangeMapStatus skips
 * them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using RalleBex.Data;

namespace RalleBex.SearchControl
{
    /// <summary>
    /// Couples an array of 64-bit ids with one sensor id; the array is stored by reference.
    /// </summary>
    public struct Pair
    {
        public UInt64[] Ids;
        public UInt32 SensorId;
    
        public Pair(UInt64[] ids, UInt32 sensorId)
        {
            Ids = ids;
            SensorId = sensorId;
        }
    }

    public partial class SensorsTreeControl : UserControl
    {
        public event SensorSelectionChangedEventHandler OnSensorSelectionChanged;
        public ObservableCollection<Site> Sites { get; set; }

        public static readonly DependencyProperty TelreToListProperty =
           DependencyProperty.Register("TelreToList", typeof(ObservableCollection<TelreTo>),
           typeof(SensorsTreeControl), new UIPropertyMetadata());

        public ObservableCollection<TelreTo> TelreToList
        {
            set { SetValue(TelreToListProperty, value); }
            get { return (ObservableCollection<TelreTo>)GetValue(TelreToListProperty); }
        }

        public static readonly DependencyProperty SensorsProperty =
           DependencyProperty.Register("Sensors", typeof(ObservableCollection<VideoSensor>),
           typeof(SensorsTreeControl), new UIPropertyMetadata());
       
        public ObservableCollection<VideoSensor> Sensors
        {
            set { SetValue(SensorsProperty, value); }
            get { return (ObservableCollection<VideoSensor>)GetValue(SensorsProperty); }
        }

        public static readonly DependencyProperty MapsProperty =
           DependencyProperty.Register("Maps", typeof(ObservableCollection<Map>),
           typeof(SensorsTreeControl), new UIPropertyMetadata());
       
        public ObservableCollection<Map> Maps
        {
            set { SetValue(MapsProperty, value); }
            get { return (ObservableCollection<Map>)GetValue(MapsProperty); }
        }
        
        /// <summary>
        /// MapInitialization_ is set by CheckMapSensors and cleared by the next ChangeMapStatus
        /// call. MapCheckedChangedOutside_ is true only while ChangeMapStatus writes a map's
        /// IsChecked, or until a map handler consumes it.
        /// </summary>
        bool MapInitialization_, MapCheckedChangedOutside_;
        public SensorsTreeControl()
        {
            // The collections are created before InitializeComponent, so none of them is null when
            // the XAML content is built.
            TelreToList = new ObservableCollection<TelreTo>();
            Sites = new ObservableCollection<Site>();
            Sensors = new ObservableCollection<VideoSensor>();
            Maps = new ObservableCollection<Map>();
            MapInitialization_ = MapCheckedChangedOutside_ = false;
            InitializeComponent();
        }

        void SensorCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            VideoSensor sensor = GetSensorForCheckBoxSelection((DependencyObject)e.OriginalSource);
            if (sensor == null)
                return;

            ChangeMapStatus(sensor);

            OnSensorSelectionChangedEventArgs args = new OnSensorSelectionChangedEventArgs(sensor);
            args.Added = true;
            if (OnSensorSelectionChanged != null)
            {
                OnSensorSelectionChanged(this, args);
            }
        }

        void SensorCheckbox_UnChecked(object sender, RoutedEventArgs e)
        {
            VideoSensor sensor = GetSensorForCheckBoxSelection((DependencyObject)e.OriginalSource);
            if (sensor == null)
                return;

            ChangeMapStatus(sensor);

            OnSensorSelectionChangedEventArgs args = new OnSensorSelectionChangedEventArgs(sensor);
            args.Added = false;
            if (OnSensorSelectionChanged != null)
            {
                OnSensorSelectionChanged(this, args);
            }
        }

        /// <summary>
        /// Climbs the visual tree to the nearest TreeViewItem. Returns null if there is none or if
        /// its Header is not a VideoSensor, and the check handlers then return without raising an
        /// event.
        /// </summary>
        VideoSensor GetSensorForCheckBoxSelection(DependencyObject dep)
        {
            while (dep != null && !(dep is TreeViewItem))
                dep = VisualTreeHelper.GetParent(dep);
            if (dep == null)
                return null;

            TreeViewItem item = (TreeViewItem)dep;
            return item.Header as RalleBex.Data.VideoSensor;
        }

        /// <summary>
        /// Like GetSensorForCheckBoxSelection but stops at a ComboBoxItem. It also selects that
        /// item, so checking a map's box makes that map the combo box selection.
        /// </summary>
        Map GetMapForCheckBoxSelection(DependencyObject dep)
        {
            while (dep != null && !(dep is ComboBoxItem))
                dep = VisualTreeHelper.GetParent(dep);
            if (dep == null)
                return null;

            ComboBoxItem item = (ComboBoxItem)dep;
            item.IsSelected = true;
            return item.Content as RalleBex.Data.Map;
        }

        /// <summary>
        /// Clears both flags so no stale suppression carries over to the new list, then selects the
        /// first map.
        /// </summary>
        public void SetMaps(ObservableCollection<Map> maps)
        {
            Maps = maps;
            MapCheckedChangedOutside_ = MapInitialization_ = false;
            cb_Maps.SelectedIndex = 0;
        }

        /// <summary>
        /// Returns at once, clearing the flag, after CheckMapSensors changed a sensor. Otherwise an
        /// unchecked sensor unchecks its map. A checked sensor checks the map only if no map sensor
        /// present in Sensors is explicitly false. IsChecked null counts as checked, and sensors
        /// missing from Sensors are ignored. Example: map sensors 1, 2 and 3, with 1 true, 2 null
        /// and 3 absent, give a checked map.
        /// </summary>
        public void ChangeMapStatus(VideoSensor sensor)
        {
            if (MapInitialization_)
            {
                MapInitialization_ = false;
                return;
            }
            if (Maps == null || Maps.Count == 0)
                return;

            Map map = MapUtils.GetMapBySensorId(Maps.ToList(), sensor.Id);
            if (null == map)
                return;

            // Set before the map write, so a Map_Checked or Map_UnChecked fired by that write
            // ignores it instead of pushing the state to all sensors. It is cleared afterwards for
            // the case where the state did not change and no handler ran.
            MapCheckedChangedOutside_ = true;
            if (sensor.IsChecked == false)
            {
                map.IsChecked = false;
                MapCheckedChangedOutside_ = false;
                return;
            }

            bool allSensorsAreChecked = true;
            foreach (VideoSensor mapSensor in map.MapSensors)
            {
                IEnumerable<VideoSensor> selSensors = Sensors.Where(s => s.Id == mapSensor.Id);
                if (selSensors.Count() < 1)
                {
                    continue;
                }
                bool? sensorChecked = selSensors.First().IsChecked;
                if ( sensorChecked == false)
                {
                    allSensorsAreChecked = false;
                    break;
                }
            }
            map.IsChecked = allSensorsAreChecked;
            MapCheckedChangedOutside_ = false;
        }

        /// <summary>
        /// Acts only when the event source is the CheckBox itself. It does nothing for a map
        /// without sensors, and skips map sensors that are not in Sensors.
        /// </summary>
        void CheckMapSensors(DependencyObject dep, bool isMapChecked)
        {
            if (dep is CheckBox)
            {
                Map item = GetMapForCheckBoxSelection(dep);
                if (item == null || item.MapSensors == null || item.MapSensors.Count == 0)
                    return;

                foreach (VideoSensor mapSensor in item.MapSensors)
                {
                    IEnumerable<VideoSensor> sensors = Sensors.Where(s => s.Id == mapSensor.Id);
                    if (sensors.Count() < 1)
                        continue;

                    VideoSensor sensor = sensors.First();
                    // Set for each sensor whose state the write below changes, because only such a
                    // write triggers a ChangeMapStatus call that consumes it.
                    MapInitialization_ = sensor.IsChecked != isMapChecked;
                    sensor.IsChecked = isMapChecked;
                }
            }
        }

        /// <summary>
        /// Scans sites in order and selects the first sensor whose name starts with the typed text,
        /// ignoring case under the current culture. The scan stops at the first site with a match,
        /// and other selections are left as they are. For example, "ca" against a site holding Door
        /// and Cam2 selects Cam2. Empty text or no match clears IsSelected on every sensor of every
        /// site.
        /// </summary>
        void TextBox_Search_KeyUp(object sender, KeyEventArgs e)
        {
            IEnumerable<VideoSensor> sensors_;
            bool isSensorFound = false;
            if ( TextBox_Search.Text.Length > 0)
            {
                foreach (Site s in Sites)
                {
                    if (s.Sensors == null)
                        continue;
                    sensors_ = s.Sensors.Where(s_ => s_.Name.StartsWith(TextBox_Search.Text, StringComparison.CurrentCultureIgnoreCase));
                    if (sensors_.Count() >= 1)
                    {
                        sensors_.First().IsSelected = true;
                        isSensorFound = true;
                        break;
                    }
                }
            }
            if ( false == isSensorFound)
            {
                foreach (Site s in Sites)
                {
                    if (s.Sensors == null)
                        continue;

                    foreach (RalleBex.Data.VideoSensor v in s.Sensors)
                        v.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Return checks the sensor currently selected in the search combo box. Other keys, or a
        /// selection that is not a VideoSensor, do nothing.
        /// </summary>
        void TextBox_Search_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;

            RalleBex.Data.VideoSensor sensor = ((WPFUtils.AutoFilteredComboBox)sender).SelectedItem as VideoSensor;
            if (sensor == null)
                return;
            sensor.IsChecked = true;
            return;
        }

        /// <summary>
        /// A pending MapCheckedChangedOutside_ means ChangeMapStatus made this change. The flag is
        /// consumed, and the map's sensors are left alone.
        /// </summary>
        void Map_Checked(object sender, RoutedEventArgs e)
        {
            if (MapCheckedChangedOutside_)
            {
                MapCheckedChangedOutside_ = false;
                return;
            }
            CheckMapSensors((DependencyObject)e.OriginalSource, true);
        }

        void Map_UnChecked(object sender, RoutedEventArgs e)
        {
            if (MapCheckedChangedOutside_)
            {
                MapCheckedChangedOutside_ = false;
                return;
            }
            CheckMapSensors((DependencyObject)e.OriginalSource, false);
        }
    }

    /// <summary>
    /// Sensor is the one whose box changed; Added is true for a check and false for an uncheck.
    /// </summary>
    public class OnSensorSelectionChangedEventArgs: EventArgs
    {
        public OnSensorSelectionChangedEventArgs(VideoSensor sensor)
        {
            Sensor = sensor;
        }

        public bool Added { get; set; }
        public VideoSensor Sensor { get; set; }
    }
}
