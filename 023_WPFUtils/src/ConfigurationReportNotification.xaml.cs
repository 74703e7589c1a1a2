using PelnoNix.Client.Core.Controls;
using System.Windows;

namespace WPFUtils
{
    /// <summary>
    /// Interaction logic for ConfigurationReportNotification.xaml
    /// </summary>
    public partial class ConfigurationReportNotification : DialogWindow
    {
        /// <summary>
        /// Dependency property for IsEnableSearch
        /// </summary>
        public static readonly DependencyProperty IsEnableSearchProperty =
            DependencyProperty.Register("IsEnableSearch", typeof(bool), typeof(ConfigurationReportNotification), new UIPropertyMetadata(true));

        /// <summary>
        /// Dependency property for OpacityEnableSearch
        /// </summary>
        public static readonly DependencyProperty OpacityEnableSearchProperty =
            DependencyProperty.Register("OpacityEnableSearch", typeof(double), typeof(ConfigurationReportNotification), new UIPropertyMetadata(1.0));

        /// <summary>
        /// Report type
        /// </summary>
        private Report_Type ReportType_;

        /// <summary>
        /// Report type
        /// </summary>
        public Report_Type ReportType
        {
            get { return ReportType_; }
            set { ReportType_ = value; }
        }

        /// <summary>
        /// Gets or sets the IsEnableSearch property.
        /// </summary>
        /// <value>
        /// Returns true if the search options are enabled.
        /// </value>
        public bool IsEnableSearch
        {
            get { return (bool)GetValue(IsEnableSearchProperty); }
            set { SetValue(IsEnableSearchProperty, value); }
        }

        /// <summary>
        /// Gets or sets the OpacityEnableSearch property.
        /// </summary>
        /// <value>
        /// Returns opacity value for the search options.
        /// </value>
        public double OpacityEnableSearch
        {
            get { return (double)GetValue(OpacityEnableSearchProperty); }
            set { SetValue(OpacityEnableSearchProperty, value); }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="enableSearch">true if enable search enabled</param>
        public ConfigurationReportNotification(bool enableSearch)
        {
            // Both values are set before InitializeComponent so the search radio buttons read the
            // final IsEnabled and Opacity from their bindings when the XAML is built.
            IsEnableSearch = enableSearch;
            // Disabled search options are dimmed to half opacity, so true gives 1.0 and false
            // gives 0.5. Setting IsEnableSearch later does not update this value.
            OpacityEnableSearch = IsEnableSearch ? 1.0 : 0.5;
            InitializeComponent();

            // This matches cb_View, which is checked in XAML, so the default is a view even if
            // that Checked event never reaches the handler.
            ReportType_ = Report_Type.Report_View;
        }

        /// <summary>
        /// OnClick event of the button OK
        /// Handles the click event of the OK button.
        /// Closes the current notification windows
        /// </summary>
        /// <param name="sender">Sender of the clilcked item</param>
        /// <param name="e">click event argument</param>
        private void bt_OK_Click(object sender, RoutedEventArgs e)
        {
            // Only closes the dialog. Callers read ReportType afterwards to learn which option was
            // chosen.
            Close();
        }

        /// <summary>
        /// Handles the Checked event of the cb_View control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void cb_View_Checked(object sender, RoutedEventArgs e)
        {
            // The three radio buttons share one group, so only the last Checked handler to run
            // decides ReportType.
            ReportType_ = Report_Type.Report_View;
        }

        /// <summary>
        /// Handles the Checked event of the cb_Perform control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void cb_Perform_Checked(object sender, RoutedEventArgs e)
        {
            ReportType_ = Report_Type.Perform_Search;
        }

        /// <summary>
        /// Handles the Checked event of the cb_Cancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void cb_Cancel_Checked(object sender, RoutedEventArgs e)
        {
            ReportType_ = Report_Type.Cancel_Search;
        }
    }
}
