/*
 * A WPF window that shows an image chosen by application type; the image is set before the XAML
 * initializes, and its dispatcher is shut down on completion.
 */
using System.Windows;
using System.Windows.Media.Imaging;

namespace MiraTia.Utils
{
    public partial class SplashScreen : Window, ISplashScreen
    {
        public BitmapImage SplashScreenImage { get; set; }

        public SplashScreen(ApplicationType appType)
        {
            SplashScreenImage = ResourcesUtils.LoadSplashScreenImage(appType);
            InitializeComponent();
        }

        #region ISplashScreen Members

        /// <summary>
        /// Loading of the MainWindow is complete, the splashscreen can close.
        /// </summary>
        public void LoadComplete()
        {
            // Shuts down this window's dispatcher, ending its thread's message processing rather
            // than only closing the window.
            Dispatcher.InvokeShutdown();
        }

        #endregion
    }
}
