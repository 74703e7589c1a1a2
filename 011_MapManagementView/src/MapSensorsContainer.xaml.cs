using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalleBex.Data;

namespace MapManagementView
{
    /// <summary>
    /// List of the sensors assigned to the open map. It edits the map's own sensor collection:
    /// sensors dropped here are assigned, sensors dragged out to the VideoSensorsContainer are
    /// unassigned there. Selecting a sensor shows its reference points on the map, a double click
    /// opens them for editing.
    /// </summary>
    public partial class MapSensorsContainer : UserControl
    {
        public static readonly DependencyProperty MapSensorsProperty = DependencyProperty.Register("MapSensors",
            typeof(ObservableCollection<IVideoSensor>), typeof(MapSensorsContainer), new UIPropertyMetadata());

        private Point StartPoint_;

        /// <summary>
        /// raised with the sensors dropped here, already added to MapSensors
        /// </summary>
        public event VideoSensorsEventHandler AssignSensors;

        /// <summary>
        /// raised instead of an assignment when the dropped sensor is on another map
        /// </summary>
        public event MappedSensorEventHandler MappedSensor;

        /// <summary>
        /// raised on selection with the sensor's id, -1 for none
        /// </summary>
        public event DoubleClickEventHandler LoadMapRefPointsForSensor;

        /// <summary>
        /// raised on double click with the sensor's index in MapSensors
        /// </summary>
        public event DoubleClickEventHandler LoadRefPointsAssignControl;

        public MapSensorsContainer()
        {
            InitializeComponent();
        }

        public ObservableCollection<IVideoSensor> MapSensors
        {
            get { return (ObservableCollection<IVideoSensor>)GetValue(MapSensorsProperty); }
            set { SetValue(MapSensorsProperty, value); }
        }

        public void InitMapSensors(ObservableCollection<IVideoSensor> mapSensors)
        {
            MapSensors = mapSensors;
        }

        public void AddSensors(ObservableCollection<IVideoSensor> sensors)
        {
            foreach (IVideoSensor sensor in sensors)
            {
                if (!MapSensors.Any(s => s.Id == sensor.Id))
                {
                    MapSensors.Add(sensor);
                }
            }
        }

        public void RemoveSensors(ObservableCollection<IVideoSensor> sensors)
        {
            foreach (IVideoSensor sensor in sensors)
            {
                IVideoSensor mapSensor = MapSensors.FirstOrDefault(s => s.Id == sensor.Id);
                if (mapSensor != null)
                {
                    MapSensors.Remove(mapSensor);
                }
            }
        }

        public void SelectSensorById(int sensorId)
        {
            ListBoxMapSensors.SelectedItem = MapSensors.FirstOrDefault(s => (int)s.Id == sensorId);
        }

        private void ListBoxMapSensors_Drop(object sender, DragEventArgs e)
        {
            VideoSensorMapInfo sensor = e.Data.GetData("myVideoSensor") as VideoSensorMapInfo;
            if (sensor == null || MapSensors == null || MapSensors.Any(s => s.Id == sensor.Id))
            {
                return;
            }
            if (sensor.IsMapped)
            {
                if (MappedSensor != null)
                {
                    MappedSensor(new MappedSensorEventArgs(sensor.Id));
                }
                return;
            }

            ObservableCollection<IVideoSensor> sensors = new ObservableCollection<IVideoSensor>();
            sensors.Add(sensor);
            AddSensors(sensors);
            if (AssignSensors != null)
            {
                AssignSensors(new VideoSensorsEventArgs(sensors));
            }
        }

        private void ListBoxMapSensors_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            StartPoint_ = e.GetPosition(null);
        }

        /// <summary>
        /// Drags the selected sensor with the same data the VideoSensorsContainer drags, so that
        /// dropping it there unassigns it.
        /// </summary>
        private void ListBoxMapSensors_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            Point position = e.GetPosition(null);
            if (e.LeftButton != MouseButtonState.Pressed || ListBoxMapSensors.SelectedItem == null ||
                (Math.Abs(position.X - StartPoint_.X) <= SystemParameters.MinimumHorizontalDragDistance &&
                 Math.Abs(position.Y - StartPoint_.Y) <= SystemParameters.MinimumVerticalDragDistance))
            {
                return;
            }
            DragDrop.DoDragDrop(ListBoxMapSensors, new DataObject("myVideoSensor", ListBoxMapSensors.SelectedItem), DragDropEffects.Move);
        }

        private void ListBoxMapSensors_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IVideoSensor sensor = ListBoxMapSensors.SelectedItem as IVideoSensor;
            if (LoadMapRefPointsForSensor != null)
            {
                LoadMapRefPointsForSensor(new SelsectedSensorEventArgs(sensor == null ? -1 : (int)sensor.Id));
            }
        }

        private void ListBoxMapSensors_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ListBoxMapSensors.SelectedIndex != -1 && LoadRefPointsAssignControl != null)
            {
                LoadRefPointsAssignControl(new SelsectedSensorEventArgs(ListBoxMapSensors.SelectedIndex));
            }
        }
    }
}
