/*
 * Lets the user edit client settings in a modal dialog without touching the caller's settings
 * until Accept. The constructor makes two copies of the given SettingsManager: one is left as it
 * was, and the other is edited. LoadSettings turns the edited copy's values into radio button
 * choices, and each Checked or Unchecked handler writes the user's choice straight back into that
 * copy. Accept compares units against the untouched copy, saves, and closes with DialogResult
 * true. Cancel closes with false without saving. The two browse buttons open folder pickers that
 * set the export folder and the default clips folder.
 */
using PelnoNix.Client.Core.Controls;
using LantaDor.Properties;
using log4net;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using VideoOS.Platform;
using RalleBex.Data;
using WPFUtils;
using System.Windows.Forms;

namespace LantaDor.Client
{
    /// <summary>
    /// Interaction logic for OptionsWindow.xaml
    /// </summary>
    public partial class OptionsWindow : DialogWindow
    {
        private static readonly ILog s_log = LogManager.GetLogger(typeof(OptionsWindow));
        /// <summary>
        /// Byte-array dependency property for a help tooltip icon so XAML can bind to it; it has no
        /// default, so it stays null until set.
        /// </summary>
        public static readonly DependencyProperty HelpToolTipIconProperty =
            DependencyProperty.Register("HelpToolTipIcon", typeof(byte[]), typeof(OptionsWindow), new UIPropertyMetadata());
        /// <summary>
        /// Bindable flag that defaults to false.
        /// </summary>
        public static readonly DependencyProperty EnableOfflineSearchProperty =
            DependencyProperty.Register("EnableOfflineSearch", typeof(bool), typeof(OptionsWindow), new UIPropertyMetadata(false));
        /// <summary>
        /// Set to true only by Accept, when the units differ from the values at open; nothing here
        /// sets it back to false.
        /// </summary>
        public bool IsUnitsChanged { get; set; }
        /// <summary>
        /// Never edited after construction, so it keeps the settings as they were when the dialog
        /// opened.
        /// </summary>
        public SettingsManager OrigSettingsManager_;
        public SettingsManager Settings_Manager { get; set; }
        public byte[] HelpToolTipIcon
        {
            get { return (byte[])GetValue(HelpToolTipIconProperty); }
            set { SetValue(HelpToolTipIconProperty, value); }
        }
        public bool EnableOfflineSearch
        {
            get { return (bool)GetValue(EnableOfflineSearchProperty); }
            set { SetValue(EnableOfflineSearchProperty, value); }
        }

        public OptionsWindow(SettingsManager manager)
        {
            OrigSettingsManager_ = new SettingsManager(manager); // copy for compare
            Settings_Manager = new SettingsManager(manager);
            // Both copies must exist before InitializeComponent, because the handlers dereference
            // Settings_Manager and WPF can raise Checked for buttons that are checked in markup.
            Settings_Manager.StartTracking();

            InitializeComponent();
            LoadSettings();
        }

        private void LoadSettings()
        {
            // Each setting picks one button of its pair, so exactly one shows checked: Metric
            // checks Meters, and any other unit checks Feet.
            if (Settings_Manager.UnitsOfMeasurement == UnitSystemEnum.Metric)
                rb_Meters.IsChecked = true;
            else
                rb_Feets.IsChecked = true;

            if (Settings_Manager.PauseOnPlaybackStart)
                rb_PauseOnStartup.IsChecked = true;
            else
                rb_PlayOnStartup.IsChecked = true;

            if (Settings_Manager.EnableVirtualPTZ)
                rb_EnableVirtualPTZYes.IsChecked = true;
            else
                rb_EnableVirtualPTZNo.IsChecked = true;

            if (Settings_Manager.ZoomThumbs)
                rb_ZoomThumbsYes.IsChecked = true;
            else
                rb_ZoomThumbsNo.IsChecked = true;

            // Only Sunday checks Yes. A stored Saturday shows as No and stays Saturday until the
            // user picks Yes and then No, which writes Monday.
            if (Settings_Manager.StartOfWeek == DayOfWeek.Sunday)
                rb_StartWeekYes.IsChecked = true;
            else
                rb_StartWeekNo.IsChecked = true;

            if (Settings_Manager.ShowBoundingBoxes)
                rb_ShowBoxesYes.IsChecked = true;
            else
                rb_ShowBoxesNo.IsChecked = true;

            // True means descending order, so true checks the Desc button.
            if (Settings_Manager.SortResults)
                rb_SortResultsDesc.IsChecked = true;
            else
                rb_SortResultsAsc.IsChecked = true;

            if (Settings_Manager.LargeVideoPlayback)
                rb_PlaybackSizeLarge.IsChecked = true;
            else
                rb_PlaybackSizeSmall.IsChecked = true;
        }

        private bool SetSettings()
        {
            try
            {
                // Exceptions from saving are logged here and are not rethrown to the Accept
                // handler.
                Settings_Manager.SaveSettings();
            }
            catch (Exception exc)
            {
                s_log.Error("SetSettings Error:", exc);
            }
            return true;
        }

        private void OpenExportVideoClipsFileDialog()
        {
            // The WinForms folder picker is used, so DialogResult below is fully qualified to keep
            // it apart from the WPF window's DialogResult property.
            FolderBrowserDialog folderDialog = new FolderBrowserDialog();
            folderDialog.Description = Properties.Resources.RES_EXPORT;
            // This is the starting folder the picker falls back to when the configured location
            // cannot be created or used.
            folderDialog.SelectedPath = "C:\\TelreTo\\Exports";
            try
            {
                // Creates the configured folder if it is missing, so the picker can open in it. If
                // creating it or checking it throws, for example on an invalid path, the error is
                // logged and the fallback stays.
                if (!System.IO.Directory.Exists(Settings_Manager.LocationVideoClips))
                {
                    System.IO.Directory.CreateDirectory(Settings_Manager.LocationVideoClips);
                }
                folderDialog.SelectedPath = Settings_Manager.LocationVideoClips;
            }
            catch (Exception ex)
            {
                s_log.Error("Cannot create directory: " + Settings_Manager.LocationVideoClips);
                s_log.Error(ex);
            }
            DialogResult result = folderDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // The chained assignment puts the same chosen path into both the text box and the
                // setting. A cancelled dialog changes neither.
                this.Settings_Manager.LocationVideoClips = this.tb_LocationVideoClips.Text = folderDialog.SelectedPath;
            }
        }

        private void bt_Accept_Click(object sender, RoutedEventArgs e)
        {
            // Compares with the untouched copy, so a user who switches Metric to Feet and back to
            // Meters before Accept leaves IsUnitsChanged false.
            if (OrigSettingsManager_.UnitsOfMeasurement != Settings_Manager.UnitsOfMeasurement)
                IsUnitsChanged = true;

            if (SetSettings())
            {
                // Setting DialogResult gives ShowDialog its return value for the caller.
                this.DialogResult = true;
                this.Close();
            }
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void bt_Browse_Click(object sender, RoutedEventArgs e)
        {
            // Saves the process current directory and restores it after the picker, so any change
            // the picker makes does not outlast the call.
            string curDir = System.Environment.CurrentDirectory;
            this.OpenExportVideoClipsFileDialog();
            System.Environment.CurrentDirectory = curDir;
        }

        private void rb_Meters_Checked(object sender, RoutedEventArgs e)
        {
            Settings_Manager.UnitsOfMeasurement = UnitSystemEnum.Metric;
        }

        /// <summary>
        /// Only the Meters button has handlers, so its Unchecked event stands for the user choosing
        /// Feet.
        /// </summary>
        private void rb_Meters_Unchecked(object sender, RoutedEventArgs e)
        {
            Settings_Manager.UnitsOfMeasurement = UnitSystemEnum.Imperial;
        }

        private void rb_PauseOnStartup_Checked(object sender, RoutedEventArgs e)
        {
            Settings_Manager.PauseOnPlaybackStart = true;
        }

        private void rb_PauseOnStartup_Unchecked(object sender, RoutedEventArgs e)
        {
            Settings_Manager.PauseOnPlaybackStart = false;
        }
        /// <summary>
        /// The handlers sit on the No button, so Checked stores false and Unchecked stores true.
        /// </summary>
        private void rb_NotifyIssuesNo_Checked(object sender, RoutedEventArgs e)
        {
            Settings_Manager.NotifyOnSensorConfigurationIssues = false;
        }

        private void rb_NotifyIssuesNo_Unchecked(object sender, RoutedEventArgs e)
        {
            Settings_Manager.NotifyOnSensorConfigurationIssues = true;
        }

        private void rb_GarsaRenDisabledYes_Checked(object sender, RoutedEventArgs e)
        {
            Settings_Manager.SearchOnGarsaRenDisabledSensors = true;
        }

        private void rb_GarsaRenDisabledYes_Unchecked(object sender, RoutedEventArgs e)
        {
            Settings_Manager.SearchOnGarsaRenDisabledSensors = false;
        }

        private void rb_EnableVirtualPTZYes_Checked(object sender, RoutedEventArgs e)
        {
            Settings_Manager.EnableVirtualPTZ = true;
        }

        private void rb_EnableVirtualPTZYes_Unchecked(object sender, RoutedEventArgs e)
        {
            Settings_Manager.EnableVirtualPTZ = false;
        }

        /// <summary>
        /// This pair also sits on the No button, so the stored values are reversed from the button
        /// name.
        /// </summary>
        private void rb_ZoomThumbsNo_Checked(object sender, RoutedEventArgs e)
        {
            Settings_Manager.ZoomThumbs = false;
        }

        private void rb_ZoomThumbsNo_Unchecked(object sender, RoutedEventArgs e)
        {
            Settings_Manager.ZoomThumbs = true;
        }

        private void rb_StartWeekYes_Checked(object sender, RoutedEventArgs e)
        {
            Settings_Manager.StartOfWeek = DayOfWeek.Sunday;
        }

        private void rb_StartWeekYes_Unchecked(object sender, RoutedEventArgs e)
        {
            Settings_Manager.StartOfWeek = DayOfWeek.Monday;
        }

        /// <summary>
        /// The boxes are shown when the No button is unchecked.
        /// </summary>
        private void rb_ShowBoxesNo_Checked(object sender, RoutedEventArgs e)
        {
            Settings_Manager.ShowBoundingBoxes = false;
        }

        private void rb_ShowBoxesNo_Unchecked(object sender, RoutedEventArgs e)
        {
            Settings_Manager.ShowBoundingBoxes = true;
        }

        /// <summary>
        /// The handler name is spelled Des, while the radio button is named Desc.
        /// </summary>
        private void rb_SortResultsDes_Checked(object sender, RoutedEventArgs e)
        {
            Settings_Manager.SortResults = true;
        }

        private void rb_SortResultsDes_Unchecked(object sender, RoutedEventArgs e)
        {
            Settings_Manager.SortResults = false;
        }

        private void rb_PlaybackSizeLarge_Checked(object sender, RoutedEventArgs e)
        {
            Settings_Manager.LargeVideoPlayback = true;
        }

        private void rb_PlaybackSizeLarge_Unchecked(object sender, RoutedEventArgs e)
        {
            Settings_Manager.LargeVideoPlayback = false;
        }

        private void bt_Browse2_Click(object sender, RoutedEventArgs e)
        {
            // The current directory is restored after the picker, the same way as in
            // bt_Browse_Click.
            string currDir = System.Environment.CurrentDirectory;
            this.OpenDefaultClipsLocationDialog();
            System.Environment.CurrentDirectory = currDir;
        }

        private void OpenDefaultClipsLocationDialog()
        {
            FolderBrowserDialog folderDialog = new FolderBrowserDialog();
            folderDialog.Description = Properties.Resources.RES_EXPORT;
            // Unlike the export picker, this one does not create a missing folder; it starts at
            // C:\ unless the stored folder already exists.
            folderDialog.SelectedPath = "C:\\";
            try
            {
                if (System.IO.Directory.Exists(Settings_Manager.DefaultClipsLocation))
                {
                    folderDialog.SelectedPath = Settings_Manager.DefaultClipsLocation;
                }
            }
            catch (Exception ex)
            {
                s_log.Error(ex);
            }
            DialogResult result = folderDialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // The chosen path updates the default clips setting and its text box together.
                Settings_Manager.DefaultClipsLocation = this.tb_DefaultVideoClipsLocation.Text = folderDialog.SelectedPath;
            }
        }
    }
    
    [ValueConversion(typeof(String), typeof(Int32))]
    public class LocationVideoClipsConverter : IValueConverter
    {
        /// <summary>
        /// An empty string becomes C:\ for display. Null is not equal to Empty, so it passes
        /// through as null, and a value that is not a string throws on the cast.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((string)value == string.Empty)
            {
                return @"C:\";
            }
            return value;
        }
        /// <summary>
        /// Passes values back unchanged, so a displayed C:\ that came from an empty string is
        /// written back as C:\.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }

    /// <summary>
    /// VMSName is a plain CLR property, not a dependency property, so bindings are not told when it
    /// changes.
    /// </summary>
    public class VMSInfo : DependencyObject
    {
        public string VMSName { get; set; }
        public VMSInfo(string name)
        {
            VMSName = name;
        }
    }
}
