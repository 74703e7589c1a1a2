/*
 * Hosts one map image and its video sensors. InitMapControl stores the map and sizes its image to
 * fit a 790 by 480 box. LoadMapReferencePointsForSensor redraws the reference points for one
 * sensor. Grid_Drop turns a dropped sensor into one of two outcomes: a MappedSensor notice if it
 * is already mapped, or an AddSensors request if it is new to this map. The control itself never
 * adds the sensor to MapSettings; listeners of AddSensors do that.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RalleBex.Data;


namespace MapManagementView
{
    /// <summary>
    /// Interaction logic for MapControl.xaml
    /// </summary>
    public partial class MapControl : UserControl
    {
        private static log4net.ILog s_log = log4net.LogManager.GetLogger(typeof(MapControl));

        /// <summary>
        /// Reference box the map image is scaled to fit; it is passed to
        /// MapUtils.CalculateImageSize together with the bitmap's own width and height.
        /// </summary>
        private const uint BASE_WIDTH = 790;
        private const uint BASE_HEIGHT = 480;

        public static readonly DependencyProperty MapSettingsProperty = DependencyProperty.Register("MapSettings", typeof(Map), typeof(MapControl), new UIPropertyMetadata(default(Map)));
      
        public event VideoSensorsEventHandler AddSensors;
        public event MappedSensorEventHandler MappedSensor;

        public Map MapSettings
        {
            get { return (Map)GetValue(MapSettingsProperty); }
            set { SetValue(MapSettingsProperty, value); }
        }

        public MapControl()
        {
            InitializeComponent();
        }

        public void InitMapControl(Map map)
        {
            MapSettings = map;
            System.Windows.Media.Imaging.BitmapFrame bitmapFrame = DataUtils.ByteToBitmapFrame(MapSettings.MapImage);
            // Needs a non-null map with a non-null MapImage, since both are dereferenced without a
            // check; MapImageSize is recomputed from the decoded image each time a map is set.
            MapSettings.MapImageSize = MapUtils.CalculateImageSize(bitmapFrame.Width, bitmapFrame.Height, BASE_WIDTH, BASE_HEIGHT);
        }

        public void LoadMapReferencePointsForSensor(int sensorId)
        {
            // The old points are cleared first, so passing -1 empties the display without drawing
            // new points.
            if (MapSettings.MapReferencePoints != null)
            {
                MapSettings.MapReferencePoints.Clear();
            }
            if (sensorId == -1)
            {
                return;
            }

            // Only -1 is treated as no sensor; any other id is cast to uint here.
            MapUtils.DrawMapReferencePointsFoSensor(MapSettings, (uint)sensorId);
        }

        private void Grid_Drop(object sender, DragEventArgs e)
        {
            // Drops carrying any other data format are ignored.
            if (e.Data.GetDataPresent("myVideoSensor"))
            {
                VideoSensorMapInfo info = e.Data.GetData("myVideoSensor") as VideoSensorMapInfo;

                if(info == null)
                {return;}
                // A sensor that is already mapped is not added again; subscribers get its id
                // instead.
                if (info.IsMapped)
                {
                    if (MappedSensor != null)
                    {
                        MappedSensor(new MappedSensorEventArgs(info.Id));
                    }
                    return;
                }
                IEnumerable<IVideoSensor> result = MapSettings.MapSensors.Where(s => s.Id == info.Id);
                // A sensor already in this map's sensor list is ignored without any notice.
                if (result != null && result.Count<IVideoSensor>() != 0)
                {
                    return;
                }

                if (AddSensors != null)
                {
                    // The single dropped sensor is wrapped in a collection because the event
                    // argument carries a list.
                    ObservableCollection<IVideoSensor> sensors = new ObservableCollection<IVideoSensor>();
                    sensors.Add(info);
                    AddSensors(new VideoSensorsEventArgs(sensors));
                }
            }
        }
    }
}
