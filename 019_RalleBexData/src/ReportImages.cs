/*
 * Holds the shared OK, NO and N/A status icons used by the converters. They are built once from
 * embedded PNG resources when the class is initialized.
 */
using System.Drawing.Imaging;
using System.Windows.Media;
using RalleBex.Data.Properties;

namespace RalleBex.Data
{
    public static class ReportImages
    {
        public static ImageSource ImageOK = DataUtils.BitmapToBitmapFrame(Resources.accept, ImageFormat.Png);
        public static ImageSource ImageNO = DataUtils.BitmapToBitmapFrame(Resources.exclamation, ImageFormat.Png);
        public static ImageSource ImageNA = DataUtils.BitmapToBitmapFrame(Resources.NA, ImageFormat.Png);
    }
}
