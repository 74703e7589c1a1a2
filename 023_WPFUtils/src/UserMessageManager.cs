/*
 * Shows user messages either as a standard WPF MessageBox or, for one application type, as the
 * custom modal UserMessage window. ShowMessage picks the route, and ShowUserMessage maps the
 * ImageType to buttons and icon.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

using System.Windows.Threading;

using System.Drawing;

namespace WPFUtils
{
    public static class UserMessageManager
    {
        /// <summary>
        /// Error, information and warning types get an OK button with hand, asterisk or exclamation
        /// icons. Query gets OK/Cancel with a question icon. Any other type keeps the OK/asterisk
        /// defaults, and the chosen button is not returned.
        /// </summary>
        public static void ShowUserMessage(Icon icon, ImageType type, string caption, string mess)
        {
            MessageBoxButton button = MessageBoxButton.OK;
            MessageBoxImage image = MessageBoxImage.Asterisk;
            switch (type)
            {
                case ImageType.IMAGE_ERROR:
                    button = MessageBoxButton.OK;
                    image = MessageBoxImage.Hand;
                    break;
                case ImageType.IMAGE_INFORMATION:
                    button = MessageBoxButton.OK;
                    image = MessageBoxImage.Asterisk;
                    break;
                case ImageType.IMAGE_WARNING:
                    button = MessageBoxButton.OK;
                    image = MessageBoxImage.Exclamation;
                    break;
                case ImageType.IMAGE_QUERY:
                    button = MessageBoxButton.OKCancel;
                    image = MessageBoxImage.Question;
                    break;
            }

            MessageBox.Show(mess, caption, button, image);
        }

        public static void ShowMessage(AppType appType, Icon icon, ImageType type, string caption, string mess)
        {
            // Only APP_GARSAREN gets the custom modal UserMessage; every other app type gets the
            // plain box.
            if (appType == AppType.APP_GARSAREN)
            {
                // ShowDialog blocks until the user closes the custom window.
                UserMessage userMessage = new UserMessage(type, caption, mess);
                userMessage.ShowDialog();
            }
            else
            {
                ShowUserMessage(icon, type, caption, mess);
            }
        }
    }
}
