/*
 * Backs an about dialog that shows localized text about the application. The constructor builds
 * the UI from markup, then fills five string dependency properties from resources; the version
 * line is built from the running assembly's version number. Two link handlers start external
 * programs to open a web page and a new mail message, and show a modal error message if starting
 * them throws. A button handler closes the window.
 */
using System;
using LantaDor.Properties;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using WPFUtils;
using System.Windows.Controls;


namespace LantaDor.Client
{
    public partial class HelpAbout
    {
        /// <summary>
        /// Dependency properties with default metadata, so the markup can bind to them and update
        /// when they change; each has a matching CLR wrapper below.
        /// </summary>
        public static readonly DependencyProperty AboutTitleProperty = DependencyProperty.Register("AboutTitle", typeof(string), typeof(HelpAbout), new UIPropertyMetadata());
        public static readonly DependencyProperty VersionProperty = DependencyProperty.Register("Version", typeof(string), typeof(HelpAbout), new UIPropertyMetadata());
        public static readonly DependencyProperty CopyrightProperty = DependencyProperty.Register("Copyright", typeof(string), typeof(HelpAbout), new UIPropertyMetadata());
        public static readonly DependencyProperty RightsProperty = DependencyProperty.Register("Rights", typeof(string), typeof(HelpAbout), new UIPropertyMetadata());
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(HelpAbout), new UIPropertyMetadata());


        public HelpAbout()
        {
            // Builds the markup-defined content before the displayed values are assigned.
            InitializeComponent();
            AboutTitle = Properties.Resources.MSG_ABOUT_TITLE;
            // Appends the executing assembly's version to the resource prefix, formatted as
            // major.minor.build.revision, for example 1.2.0.0.
            Version = Properties.Resources.MSG_VERSION + Assembly.GetExecutingAssembly().GetName().Version.ToString();
            Copyright = Properties.Resources.MSG_COPYRIGHT;
            Rights = Properties.Resources.MSG_RIGHTS;
            Description = Properties.Resources.MSG_DESCRIPTION;
        }

        /// <summary>
        /// The wrappers only call GetValue and SetValue, because bindings set the dependency
        /// property directly and would skip any extra logic placed here.
        /// </summary>
        public string AboutTitle
        {
            get
            {
                return (string)GetValue(AboutTitleProperty);
            }
            set
            {
                SetValue(AboutTitleProperty, value);
            }
        }

        public string Version
        {
            get
            {
                return (string)GetValue(VersionProperty);
            }
            set
            {
                SetValue(VersionProperty, value);
            }
        }

        public string Copyright
        {
            get
            {
                return (string)GetValue(CopyrightProperty);
            }
            set
            {
                SetValue(CopyrightProperty, value);
            }
        }


        public string Rights
        {
            get
            {
                return (string)GetValue(RightsProperty);
            }
            set
            {
                SetValue(RightsProperty, value);
            }
        }

        public string Description
        {
            get
            {
                return (string)GetValue(DescriptionProperty);
            }
            set
            {
                SetValue(DescriptionProperty, value);
            }
        }

        private void hyperAgent_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from starting the browser, such as a missing executable, is caught
                // by the bare catch and reported to the user instead of propagating.
                Process.Start("IExplore.exe", "www.product-vendor.example");
            }
            catch
            {
                UserMessage userMessage = new UserMessage(ImageType.Error, Properties.Resources.CAPTION_HELP_ABOUT, Properties.Resources.MSG_HELP_ABOUT);
                // Shown modally, so the about window waits until the user dismisses the error.
                userMessage.ShowDialog();
            }
        }

        private void hyperSupport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Asks the mail client to compose a new note to the support address; a failure
                // falls through to the same error dialog with a support-specific message.
                Process.Start("outlook.exe", "/c ipm.note /m support@product-vendor.example");
            }
            catch
            {
                UserMessage userMessage = new UserMessage(ImageType.Error, Properties.Resources.CAPTION_HELP_ABOUT, Properties.Resources.MSG_HELP_SUPPORT);
                userMessage.ShowDialog();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Closes the about window; it holds no state that needs saving.
            this.Close();
        }
    }
}
