/*
 * Holds a caption, an icon and a license-sensitivity flag as dependency properties so WPF bindings
 * can observe them. The constructor takes a GDI+ bitmap but keeps only its PNG-encoded bytes.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;
using RalleBex.Data;

namespace RalleBex.SearchControl
{
    public class CaptionManager : DependencyObject
    {
        /// <summary>
        /// Registered with empty metadata, so there is no change callback and the value stays null
        /// until the constructor assigns it.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register("Caption", typeof(string), typeof(CaptionManager), new UIPropertyMetadata());

        public string Caption
        {
            get => (string)GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }



        public static readonly DependencyProperty IconProperty =
            DependencyProperty.Register("Icon", typeof(byte[]), typeof(CaptionManager), new UIPropertyMetadata());

        public byte[] Icon
        {
            get => (byte[])GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        /// <summary>
        /// With empty metadata the default is false; the constructor overwrites it on every
        /// instance.
        /// </summary>
        public static readonly DependencyProperty IsLicenseSensitiveProperty =
            DependencyProperty.Register("IsLicenseSensitive", typeof(bool), typeof(CaptionManager), new UIPropertyMetadata());

        public bool IsLicenseSensitive
        {
            get => (bool)GetValue(IsLicenseSensitiveProperty);
            set => SetValue(IsLicenseSensitiveProperty, value);
        }

        public CaptionManager(string caption, Bitmap icon, bool licenseSensitive)
        {
            Caption = caption;
            // The bitmap is encoded as PNG through the data helper and the byte array is stored,
            // so anything displaying the icon must decode these bytes.
            Icon = DataUtils.ConvertImageToByteArray(icon, ImageFormat.Png);
            IsLicenseSensitive = licenseSensitive;
        }

    }
}
