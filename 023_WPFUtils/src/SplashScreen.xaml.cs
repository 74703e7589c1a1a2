/*
 * Shows a topmost splash window that closes itself after a few seconds or on a double-click. The
 * constructor first converts the background image to GIF bytes and the icon to a WPF ImageSource.
 * It then stores them, together with the caption, in dependency properties, which WPF data binding
 * can observe, and only after that loads the XAML. A one-second DispatcherTimer counts ticks and
 * closes the window once the count passes DisplaySplashScreenInterval.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using log4net;


namespace WPFUtils
{
    /// <summary>
    /// Interaction logic for SplashScreen.xaml
    /// </summary>
    public partial class SplashScreen : Window
    {
        /// <summary>
        /// The close check uses greater-than, so the window stays open for this many ticks plus one
        /// more before the closing tick.
        /// </summary>
        const int DisplaySplashScreenInterval = 4;
        private int CurTime = 0;
        private DispatcherTimer Timer_ = new DispatcherTimer();
        static ILog s_log;
        public SplashScreen(AppType appType, string appCaption, System.Drawing.Image backgroundImage, System.Drawing.Icon icon)
        {
            s_log = LogManager.GetLogger(typeof(SplashScreen));
            try
            {
                // With a null background image the property keeps its default value; the icon, by
                // contrast, is converted regardless.
                if (backgroundImage != null)
                    SplashScreenBackgroundImage = CommonUtils.ConvertImageToByteArray(backgroundImage, System.Drawing.Imaging.ImageFormat.Gif);
                IconSplashScreen = BitmapUtils.IconToImageSource(icon);
                AppCaption = appCaption;
                InitializeComponent();
                this.Topmost = true;
                // DispatcherTimer raises Tick on the UI thread, so the handler can call Close
                // directly.
                Timer_.Interval = TimeSpan.FromMilliseconds(1000);
                Timer_.Tick += new EventHandler(HandleTimerTick);
                Timer_.Start();
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the constructor still returns a
                // window even if a step above failed.
                s_log.Error(ex.ToString());
                
            }
        }

        private void HandleTimerTick(object sender, EventArgs e)
        {
            // CurTime starts at 0 and grows by one per tick. The first five ticks see 0 to 4, so
            // the sixth tick, about six seconds in, stops the timer and closes the window.
            if (CurTime > DisplaySplashScreenInterval)
            {
                Timer_.Stop();
                this.Close();
            }
            CurTime++;
        }

        public static readonly DependencyProperty SplashScreenBackgroundImageProperty = DependencyProperty.Register
                               ("SplashScreenBackgroundImage", typeof(byte[]), typeof(SplashScreen), new UIPropertyMetadata());
        public byte[] SplashScreenBackgroundImage
        {
            get
            {
                return (byte[])GetValue(SplashScreenBackgroundImageProperty);
            }
            set
            {
                SetValue(SplashScreenBackgroundImageProperty, value);
            }
        }

        /// <summary>
        /// A double-click closes the window at once. Close raises no Tick, but the timer is stopped
        /// only in the tick handler.
        /// </summary>
        private void Window_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }


        public static readonly DependencyProperty AppCaptionProperty =
           DependencyProperty.Register("AppCaption", typeof(string), typeof(SplashScreen), new UIPropertyMetadata());
        public string AppCaption
        {
            get
            {
                return (string)GetValue(AppCaptionProperty);
            }
            set
            {
                SetValue(AppCaptionProperty, value);
            }
        }

        // IconSplashScreen
        public static readonly DependencyProperty IconSplashScreenProperty =
            DependencyProperty.Register("IconSplashScreen", typeof(ImageSource), typeof(SplashScreen), new UIPropertyMetadata());
        public ImageSource IconSplashScreen
        {
            get
            {
                return (ImageSource)GetValue(IconSplashScreenProperty);
            }
            set
            {
                SetValue(IconSplashScreenProperty, value);
            }
        }
    }
}
