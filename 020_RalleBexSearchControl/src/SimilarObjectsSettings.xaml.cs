namespace RalleBex.SearchControl
{
    using PelnoNix.Client.Core.Controls;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    /// <summary>
    /// This Settings is used to save the settings of similar objects search parameters.
    /// </summary>
    public partial class SimilarObjectsSettings : DialogWindow
    {

        #region Fields

        DateTime CurrentObjectsTime_;
        DateTime StartObjectsTime_;
        DateTime EndObjectsTime_;
        ObjectTimeSettings ObjectTimeSettings_;
        ObjectSensorsSettings ObjectSensorsSettings_;
        #endregion Fields

        #region Events
        /// <summary>
        /// Event fired when the user requests to select the sensors and when it is already selected.
        /// </summary>
        public event EventHandler SelectSensors;
        #endregion Events
        #region Properties
        /// <summary>
        /// Indicates the time settings.
        /// </summary>
        public ObjectTimeSettings TimeSettings
        {
            get { return ObjectTimeSettings_; }
            set { ObjectTimeSettings_ = value; }
        }
        /// <summary>
        /// Indicates the colors settings.
        /// </summary>
        public ObjectParamSettings ColorsSettings
        {
            get;
            set;
        }
        /// <summary>
        /// Indicates the Sensors settings.
        /// </summary>
        public ObjectSensorsSettings SensorsSettings
        {
            get { return ObjectSensorsSettings_; }
            set { ObjectSensorsSettings_ = value; }
        }
        /// <summary>
        /// Return tha search time start.
        /// </summary>
        /// <returns>Startg time</returns>
        public DateTime StartObjectsTime() { return StartObjectsTime_; }
        /// <summary>
        /// Return tha search time end.
        /// </summary>
        /// <returns>Stop time</returns>
        public DateTime EndObjectsTime() { return EndObjectsTime_; }
        private bool IsSearch_;
        /// <summary>
        /// Indicates that is search mode.
        /// </summary>
        public bool IsSearch
        {
            get { return IsSearch_; }
        }
        #endregion Properties
       
        #region Constructors
        /// <summary>
        /// Creates a new instance of the <see cref="SimilarObjectsSettings"/> class specifing the objects time and the settings.
        /// </summary>
        /// <param name="objTime">Object time</param>
        /// <param name="settings">Settings</param>
        public SimilarObjectsSettings(DateTime objTime,ObjectParamSettings settings)
        {
            InitializeComponent();
            CurrentObjectsTime_ = objTime;
            // This syncs the enabled state with the default radio choice from the XAML. The
            // Checked handler for the initial IsChecked value may fire during InitializeComponent,
            // before the handlers see a consistent state.
            SetTimeControlsEnable(rb_NewTime.IsChecked);
            ColorsSettings = settings;
        }
        #endregion Constructors

        #region Event handling
        #region Control events
        private void bt_Accept_Click(object sender, RoutedEventArgs e)
        {
            // IsSearch tells the caller which button was pressed. Both Search and Load return
            // DialogResult true, so this flag is the only way to tell them apart.
            IsSearch_ = true;
            SaveParams();
        }
        private void bt_Load_Click(object sender, RoutedEventArgs e)
        {
            IsSearch_ = false;
            SaveParams();
        }
        /// <summary>
        /// Save the changes
        /// </summary>
        private void SaveParams()
        {
            // Settings must be read before DialogResult is set, because setting DialogResult
            // closes a modal dialog and the caller reads the properties right after ShowDialog
            // returns.
            GetSettings();
            DialogResult = true;
            Close();
        }
        /// <summary>
        /// Get the object's param settings.
        /// </summary>
        private void GetSettings()
        {
            // Both bounds are computed even when "Keep the same time" is chosen. Callers should
            // read TimeSettings to know whether StartObjectsTime and EndObjectsTime apply.
            StartObjectsTime_ = GetSimilarObjectsTime(true);
            EndObjectsTime_ = GetSimilarObjectsTime(false);
            GetObjectTimeSettings();
            GetObjectSensorsSettings();
        }
        /// <summary>
        /// Get Time settings.
        /// </summary>
        private void GetObjectTimeSettings()
        {
            if (rb_SameTime.IsChecked == true)
            {
                ObjectTimeSettings_ = ObjectTimeSettings.ObjectSameTime;
            }
            else
                ObjectTimeSettings_ = ObjectTimeSettings.ObjectNewTime;
        }
        /// <summary>
        /// Get the sensors settings.
        /// </summary>
        private void GetObjectSensorsSettings()
        {
            // The three radio buttons share one group, so exactly one is checked. If none of the
            // first two is checked, the selection falls through to the selected-sensors option.
            if (rb_SameSensor.IsChecked == true)
            {
                ObjectSensorsSettings_ = ObjectSensorsSettings.ObjectSameSensor;
            }
            else if (rb_AllSensors.IsChecked == true)
            {
                ObjectSensorsSettings_ = ObjectSensorsSettings.ObjectAllSensors;
            }
            else
                ObjectSensorsSettings_ = ObjectSensorsSettings.ObjectSelectedSensor;
        }
        /// <summary>
        /// Get the time searched.
        /// </summary>
        /// <param name="IsBefore">Is the time before (or after) the current time</param>
        /// <returns>The time</returns>
        private DateTime GetSimilarObjectsTime(bool IsBefore)
        {
            // A DateTime without arguments is only a placeholder; both branches overwrite it.
            DateTime objTime = new DateTime();
            int timeUnits = 1;
            if (IsBefore)
            {

                if (cmb_UnitsBefore.SelectedIndex == 0)
                {
                    timeUnits = 1;
                }
                else if (cmb_UnitsBefore.SelectedIndex == 1)
                {
                    timeUnits = 60;
                }
                else
                    timeUnits = 60 * 24;
                // Minutes per unit come from the combo index: 0 is minutes (1), 1 is hours (60),
                // and any other index is days (1440). For example, 2 hours before 14:00 gives 2 *
                // 60 = 120 minutes, so the start is 12:00. The product is cast to int, so the
                // value range of 0 to 1000 days (1,440,000 minutes) stays well within int.
                objTime = DateTime.SpecifyKind(CurrentObjectsTime_.Subtract(new TimeSpan(
                    0, (int)tb_TimeBefore.Value * timeUnits, 0)),DateTimeKind.Local);
            }
            else
            {
                if (cmb_UnitsAfter.SelectedIndex == 0)
                {
                    timeUnits = 1;
                }
                else if (cmb_UnitsAfter.SelectedIndex == 1)
                {
                    timeUnits = 60;
                }
                else
                    timeUnits = 60 * 24;
                // The end is the object time plus the after-offset. It is clamped to the current
                // clock so the window never reaches into the future. For example, with the object
                // at 10 minutes ago and 60 minutes after, the end becomes now.
                objTime = CurrentObjectsTime_.AddMinutes(
                    (double)tb_TimeAfter.Value * timeUnits);
                if (objTime > DateTime.Now) objTime = DateTime.Now;
            }
            return objTime;
        }
        private void bt_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
        private void rb_NewTime_Checked(object sender, RoutedEventArgs e)
        {
            SetTimeControlsEnable(rb_NewTime.IsChecked);

        }
        /// <summary>
        /// Set the time controls IsEnabled prop.
        /// </summary>
        /// <param name="IsEnabled">Is enabled value</param>
        private void SetTimeControlsEnable(bool? IsEnabled)
        {
            // A null value leaves every control as it was.
            if (IsEnabled.HasValue)
            {
                lb_After.IsEnabled = IsEnabled.Value;
                lb_EndTime.IsEnabled = IsEnabled.Value;
                lb_StartTime.IsEnabled = IsEnabled.Value;
                lb_Before.IsEnabled = IsEnabled.Value;
                tb_TimeAfter.IsEnabled = IsEnabled.Value;
                tb_TimeBefore.IsEnabled = IsEnabled.Value;
                cmb_UnitsAfter.IsEnabled = IsEnabled.Value;
                cmb_UnitsBefore.IsEnabled = IsEnabled.Value;

            }
        }

        private void rb_SelectSensor_Checked(object sender, RoutedEventArgs e)
        {
            // SelectSensors is raised every time this option becomes checked, so subscribers may
            // be asked to choose sensors again after a previous choice.
            if (rb_SelectSensor.IsChecked == true)
            {
                if (SelectSensors != null)
                    SelectSensors(this, new EventArgs());

            }
        }
        private void rb_SameTime_Checked(object sender, RoutedEventArgs e)
        {
            // The time controls are enabled exactly when "Keep the same time" is not checked. A
            // null check state is passed through, and SetTimeControlsEnable then leaves the
            // controls unchanged.
            SetTimeControlsEnable(rb_SameTime.IsChecked == null ? (bool?)null : !rb_SameTime.IsChecked.Value);
        }
        #endregion Control events
        #endregion Event handling
    }
}
