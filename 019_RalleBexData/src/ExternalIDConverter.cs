using System;
using System.Windows.Data;
using System.Windows.Media;
using WPFUtils;

namespace RalleBex.Data
{
    [ValueConversion(typeof(ImageSource), typeof(String))]
    public class ExternalIDConverter : IMultiValueConverter
    {
        public Object Convert(Object[] value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return ReportImages.ImageNA;
            }

            if (value[0] == null || value[1] == null)
            {
                return ReportImages.ImageNA;
            }

            if (value[0].ToString() != String.Empty)
            {
                // The cast requires value[0] to be a string once its text is non-empty; any other
                // type throws InvalidCastException.
                if (((String) value[0]).StartsWith("file:///"))
                {
                    return ReportImages.ImageNA;
                }
                return ReportImages.ImageOK;
            }

            // Reached only for an empty ID; value[1]'s text decides between N/A and NO.
            if (CommonUtils.IsPCEncoder(value[1].ToString()))
            {
                return ReportImages.ImageNA;
            }
                return ReportImages.ImageNO;
        }

        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
