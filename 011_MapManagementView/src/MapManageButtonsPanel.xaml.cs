using System;
using System.Windows;
using System.Windows.Controls;

namespace MapManagementView
{
    /// <summary>
    /// Save, cancel, previous and next buttons of the map settings (MapMode) and of the reference
    /// points of one sensor (SensorMode); the image can be replaced in MapMode only.
    /// </summary>
    public partial class MapManageButtonsPanel : UserControl
    {
        /// <summary>
        /// The change callback is not called for the default MapMode. The constructor therefore
        /// applies the initial mode itself.
        /// </summary>
        public static readonly DependencyProperty MapManageButtonsModeProperty = DependencyProperty.Register("MapManageButtonsMode",
            typeof(MapManageButtonsMode), typeof(MapManageButtonsPanel), new UIPropertyMetadata(MapManageButtonsMode.MapMode, OnMapManageButtonsModeChanged));

        public static readonly DependencyProperty IsMapChangedProperty = DependencyProperty.Register("IsMapChanged",
            typeof(bool), typeof(MapManageButtonsPanel), new UIPropertyMetadata(false));

        public static readonly DependencyProperty EnableMapsSensorsProperty = DependencyProperty.Register("EnableMapsSensors",
            typeof(bool), typeof(MapManageButtonsPanel), new UIPropertyMetadata(false));

        public event EventHandler SaveMap;
        public event EventHandler CancelUpdateMap;
        public event EventHandler NextMap;
        public event EventHandler PrevMap;
        public event EventHandler ReplaceMap;
        public event EventHandler SaveSensor;
        public event EventHandler CancelUpdateSensor;
        public event EventHandler NextSensor;
        public event EventHandler PrevSensor;

        public MapManageButtonsPanel()
        {
            InitializeComponent();
            // Sets the texts and the Replace visibility for the default mode. XAML or code can
            // still change the mode later.
            ShowMode();
        }

        public MapManageButtonsMode MapManageButtonsMode
        {
            get { return (MapManageButtonsMode)GetValue(MapManageButtonsModeProperty); }
            set { SetValue(MapManageButtonsModeProperty, value); }
        }

        public bool IsMapChanged
        {
            get { return (bool)GetValue(IsMapChangedProperty); }
            set { SetValue(IsMapChangedProperty, value); }
        }

        public bool EnableMapsSensors
        {
            get { return (bool)GetValue(EnableMapsSensorsProperty); }
            set { SetValue(EnableMapsSensorsProperty, value); }
        }

        private static void OnMapManageButtonsModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((MapManageButtonsPanel)d).ShowMode();
        }

        private void ShowMode()
        {
            bool mapMode = MapManageButtonsMode == MapManageButtonsMode.MapMode;
            bt_Prev.Content = mapMode ? Properties.Resources.RES_PREV_MAP : Properties.Resources.RES_PREV_SENSOR;
            bt_Next.Content = mapMode ? Properties.Resources.RES_NEXT_MAP : Properties.Resources.RES_NEXT_SENSOR;
            bt_Replace.Visibility = mapMode ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Raise(EventHandler mapEvent, EventHandler sensorEvent)
        {
            // The mode is read at click time, so a mode switch redirects the buttons at once. With
            // no subscriber the click does nothing.
            EventHandler handler = MapManageButtonsMode == MapManageButtonsMode.MapMode ? mapEvent : sensorEvent;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        private void bt_Save_Click(object sender, RoutedEventArgs e)
        {
            Raise(SaveMap, SaveSensor);
        }

        private void bt_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Raise(CancelUpdateMap, CancelUpdateSensor);
        }

        private void bt_Prev_Click(object sender, RoutedEventArgs e)
        {
            Raise(PrevMap, PrevSensor);
        }

        private void bt_Next_Click(object sender, RoutedEventArgs e)
        {
            Raise(NextMap, NextSensor);
        }

        private void bt_Replace_Click(object sender, RoutedEventArgs e)
        {
            // There is no sensor counterpart. In SensorMode the button is collapsed, and a click
            // would raise nothing.
            Raise(ReplaceMap, null);
        }
    }
}
