/*
 * Turns an object's start and end time and the user's choices into a time window and two settings:
 * the object's own time or a new time, and the event's sensors or the same sensor. Accept and Load
 * both compute these values, set DialogResult to true and close; IsSearch tells the caller which
 * of the two was used. The before and after amounts are scaled by the chosen unit, and the end of
 * the window is capped at the current time. The time controls are enabled and disabled by the
 * new-time and same-time radio buttons.
 */
#region Using Directives

using System;
using System.Windows;
using System.Windows.Controls;
using RalleBex.Data;

#endregion

namespace RalleBex.SearchControl
{
    /// <summary>
    /// Interaction logic for MultipleSensorsQuerySettings.xaml
    /// </summary>
    public partial class MultipleSensorsQuerySettings : PelnoNix.Client.Core.Controls.DialogWindow
    {
        /// <summary>
        /// The object's own times, which the computed window is built around.
        /// </summary>
        private DateTime ObjectsStartTime_;
        private DateTime ObjectsEndTime_;

        /// <summary>
        /// Window bounds set by GetSettings and read through StartObjectsTime() and
        /// EndObjectsTime().
        /// </summary>
        private DateTime StartObjectsTime_;
        private DateTime EndObjectsTime_;
        private ObjectTimeSettings ObjectTimeSettings_;
        private ObjectSensorsSettings ObjectSensorsSettings_;

        public ObjectTimeSettings TimeSettings { get { return ObjectTimeSettings_; } set { ObjectTimeSettings_ = value;} }
        public ObjectSensorsSettings SensorsSettings { get { return ObjectSensorsSettings_; } set { ObjectSensorsSettings_ = value;} }

        public DateTime StartObjectsTime() { return StartObjectsTime_; }
        public DateTime EndObjectsTime() { return EndObjectsTime_; }

        private bool IsSearch_;
        public bool IsSearch { get { return IsSearch_; } }

        public MultipleSensorsQuerySettings(DateTime objStartEventTime, DateTime objEndEventTime)
            : base()
        {
            InitializeComponent();

            ObjectsStartTime_ = objStartEventTime;
            ObjectsEndTime_ = objEndEventTime;

            SetTimeControlsEnable(rb_NewTime.IsChecked);
        }

        private void bt_Accept_Click(object sender, RoutedEventArgs e)
        {
            GetSettings();
            IsSearch_ = true;
            this.Close();
        }

        private void GetSettings()
        {
            // The window is computed even when the same-time option is chosen.
            StartObjectsTime_ = GetSimilarObjectsTime(true);
            EndObjectsTime_ = GetSimilarObjectsTime(false);

            GetObjectTimeSettings();
            GetObjectSensorsSettings();
            
            this.DialogResult = true;
        }

        private void GetObjectTimeSettings()
        {
            if (rb_SameTime.IsChecked == true)
            {
                ObjectTimeSettings_ = ObjectTimeSettings.ObjectSameTime;
            }
            else
            {
                ObjectTimeSettings_ = ObjectTimeSettings.ObjectNewTime;
            }
        }

        /// <summary>
        /// If neither sensor option is checked, the earlier value is kept, which is the enum's
        /// default when nothing was set before.
        /// </summary>
        private void GetObjectSensorsSettings()
        {
            if (rb_EventsSensors.IsChecked == true)
            {
                ObjectSensorsSettings_ = ObjectSensorsSettings.ObjectEventsSensors;
            }
            else if (rb_SameSearch.IsChecked == true)
            {
                ObjectSensorsSettings_ = ObjectSensorsSettings.ObjectSameSensor;
            }
        }
        /// <summary>
        /// Unit index 0 counts minutes, 1 hours (60) and any other index days (60 * 24 = 1440).
        /// Example: 2 before in hours moves the start 120 minutes earlier.
        /// </summary>
        private DateTime GetSimilarObjectsTime(bool IsBefore)
        {
            DateTime retTime = new DateTime();

            int timeMultiplayer = 1;

            if (IsBefore)
            {
                if (cmb_UnitsBefore.SelectedIndex == 0)
                {
                    timeMultiplayer = 1;
                }
                else if (cmb_UnitsBefore.SelectedIndex == 1)
                {
                    timeMultiplayer = 60;
                }
                else
                {
                    timeMultiplayer = 60 * 24;
                }

                // The int cast drops any fraction of the before amount before it is scaled, and
                // the result is marked Local without its value being converted.
                retTime = DateTime.SpecifyKind(ObjectsStartTime_.Subtract(new TimeSpan(0, (int)tb_TimeBefore.Value * timeMultiplayer, 0)), DateTimeKind.Local);
            }
            else
            {
                if (cmb_UnitsAfter.SelectedIndex == 0)
                {
                    timeMultiplayer = 1;
                }
                else if (cmb_UnitsAfter.SelectedIndex == 1)
                {
                    timeMultiplayer = 60;
                }
                else
                {
                    timeMultiplayer = 60 * 24;
                }
                
                // The after amount is not truncated, and an end that lies in the future is cut
                // back to the present.
                retTime = ObjectsEndTime_.AddMinutes(tb_TimeAfter.Value * timeMultiplayer);
                
                if (retTime > DateTime.Now)
                {
                    retTime = DateTime.Now;
                }
            }
           return retTime;
        }

        private void bt_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        private void rb_NewTime_Checked(object sender, RoutedEventArgs e)
        {
            SetTimeControlsEnable(rb_NewTime.IsChecked);
        }

        /// <summary>
        /// A null state leaves the controls as they are.
        /// </summary>
        private void SetTimeControlsEnable(bool? IsEnabled)
        {
            if (IsEnabled != null)
            {
                lb_After.IsEnabled = (bool)IsEnabled;
                lb_EndTime.IsEnabled = (bool)IsEnabled;
                lb_StartTime.IsEnabled = (bool)IsEnabled;
                lb_Before.IsEnabled = (bool)IsEnabled;
                tb_TimeAfter.IsEnabled = (bool)IsEnabled;
                tb_TimeBefore.IsEnabled = (bool)IsEnabled;
                cmb_UnitsAfter.IsEnabled = (bool)IsEnabled;
                cmb_UnitsBefore.IsEnabled = (bool)IsEnabled;
            }
        }

        private void rb_SameTime_Checked(object sender, RoutedEventArgs e)
        {
            // Negating the nullable keeps null as null, so an undetermined state changes nothing.
            SetTimeControlsEnable(!rb_SameTime.IsChecked);
        }

        /// <summary>
        /// Same as Accept except that IsSearch stays false, so the caller can tell a load from a
        /// search while DialogResult is true in both cases.
        /// </summary>
        private void bt_Load_Click(object sender, RoutedEventArgs e)
        {
            GetSettings();
            IsSearch_ = false;
            this.Close();
        }
    }
}
