/*
 * Shows a dialog with a caption and a message, and reports the user's choice through DialogResult.
 * Both constructors load the XAML first, because LoadMessageType touches the bt_Cancel control
 * that InitializeComponent creates. They then set the Caption and Message dependency properties
 * and choose the buttons from the image type. The second constructor also fixes the window size.
 */
using System.Windows;
using System.Windows.Controls;
using PelnoNix.Client.Core.Controls;



namespace WPFUtils
{
    public partial class UserMessage : DialogWindow 
    {
        public UserMessage(ImageType imageType, string caption, string message)
        {
            InitializeComponent();
            Caption = caption;
            Message = message;
            LoadMessageType(imageType);
        }
        /// <summary>
        /// Width and Height are set before LoadMessageType; the button setup does not depend on the
        /// size.
        /// </summary>
        public UserMessage(ImageType imageType, string caption, string message, double width, double heihgt)
        {
            InitializeComponent();
            Caption = caption;
            Message = message;
            this.Width = width;
            this.Height = heihgt;
            LoadMessageType(imageType);
        }

        /// <summary>
        /// Only IMAGE_QUERY shows the Cancel button. The error, information and warning types hide
        /// it and collapse its layout space. Any other value leaves the button as the XAML defines
        /// it.
        /// </summary>
        public void LoadMessageType(ImageType imageType) {
            switch (imageType){
                case ImageType.IMAGE_ERROR:
                    bt_Cancel.Visibility = Visibility.Collapsed;
                    break;
                case ImageType.IMAGE_INFORMATION:
                    bt_Cancel.Visibility = Visibility.Collapsed;
                    break;
                case ImageType.IMAGE_WARNING:
                    bt_Cancel.Visibility = Visibility.Collapsed;
                    break;
                case ImageType.IMAGE_QUERY:
                    bt_Cancel.Visibility = Visibility.Visible;
                    break;
            }
        }

        // caption
        public static readonly DependencyProperty CaptionProperty =
           DependencyProperty.Register("Caption", typeof(string), typeof(UserMessage), new UIPropertyMetadata());
        public string Caption
        {
            get
            {
                return (string)GetValue(CaptionProperty);
            }
            set
            {
                SetValue(CaptionProperty, value);
            }
        }

        // message
        public static readonly DependencyProperty MessageProperty =
           DependencyProperty.Register("Message", typeof(string), typeof(UserMessage), new UIPropertyMetadata());
        public string Message
        {
            get
            {
                return (string)GetValue(MessageProperty);
            }
            set
            {
                SetValue(MessageProperty, value);
            }
        }

        private void bt_Cancel_Click(object sender, RoutedEventArgs e)
        {
            // false marks the user's choice as Cancel, so the caller can tell it apart from OK.
            DialogResult = false;
            this.Close();
        }

        private void bt_OK_Click(object sender, RoutedEventArgs e)
        {
            // true marks the user's choice as OK.
            DialogResult = true;
            this.Close();
        }

    }
}
