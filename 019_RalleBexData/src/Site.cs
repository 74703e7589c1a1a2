/*
 * Wraps a gateway site as a WPF dependency object for the sensors tree, with its id, name, sensors
 * and check state as bindable properties. Only IsChecked has a change callback, which copies a
 * definite true or false down to each sensor in Sensors. The TelreTo reference and the Sensors
 * collection are assigned after construction.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace RalleBex.Data
{
    /// <summary>
    /// Site node of the sensors tree. Checking or unchecking it does the same to all its sensors;
    /// the sensors in turn set it to null when only some of them are checked.
    /// </summary>
    public class Site : DependencyObject
    {
        public static readonly DependencyProperty IdProperty =
            DependencyProperty.Register("Id", typeof(uint), typeof(Site), new UIPropertyMetadata());

        public static readonly DependencyProperty NameProperty =
            DependencyProperty.Register("Name", typeof(string), typeof(Site), new UIPropertyMetadata());

        public static readonly DependencyProperty SensorsProperty =
            DependencyProperty.Register("Sensors", typeof(ObservableCollection<VideoSensor>), typeof(Site), new UIPropertyMetadata());

        /// <summary>
        /// Starts false. bool? lets the tree show a third, indeterminate state.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool?), typeof(Site), new FrameworkPropertyMetadata(false, OnIsCheckedChanged));

        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(Site), new UIPropertyMetadata());

        /// <summary>
        /// Sensors stays null here, so checking the site before sensors are attached changes no
        /// sensor.
        /// </summary>
        public Site(WSManager.ViGateway.SiteInfo site)
        {
            Id = site.Id;
            Name = site.Name;
        }

        public uint Id
        {
            get { return (uint)GetValue(IdProperty); }
            set { SetValue(IdProperty, value); }
        }

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public ObservableCollection<VideoSensor> Sensors
        {
            get { return (ObservableCollection<VideoSensor>)GetValue(SensorsProperty); }
            set { SetValue(SensorsProperty, value); }
        }

        public bool? IsChecked
        {
            get { return (bool?)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// This is a plain CLR property, so bindings get no change notification for it.
        /// </summary>
        public TelreTo TelreTo { get; set; }

        private static void OnIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            bool? isChecked = (bool?)e.NewValue;
            var site = (Site)d;
            // Returning on null keeps each sensor's own value when the site turns indeterminate.
            if (isChecked == null || site.Sensors == null)
                return;

            foreach (var sensor in site.Sensors)
            {
                sensor.IsChecked = isChecked;
            }
        }
    }

    /// <summary>
    /// Root of the sensors tree: the system, its sites and its maps.
    /// </summary>
    public class TelreTo
    {
        public TelreTo(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        /// <summary>
        /// Sites and Maps start null and must be assigned before use.
        /// </summary>
        public ObservableCollection<Site> Sites { get; set; }
        public ObservableCollection<Map> Maps { get; set; }
    }
}
