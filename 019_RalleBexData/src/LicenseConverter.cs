/*
 * Maps two or three boolean flags from a multi-binding to a status icon. A false leading flag
 * gives N/A, a false or non-boolean last flag gives NO, and anything else gives OK. A null array,
 * or null in either of the first two entries, also gives OK.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace RalleBex.Data
{
    [ValueConversion(typeof(ImageSource), typeof(Boolean))]
    public class LicenseConverter : IMultiValueConverter
    {
        public Object Convert(Object[] value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return ReportImages.ImageOK;
            }

            // Equals value.Length. Arrays shorter than two throw on the index checks below.
            int count = System.Linq.Enumerable.Count<Object>(value);
            if (value[0] == null || value[1] == null)
            {
                return ReportImages.ImageOK;
            }

            // A non-boolean value[0] becomes null rather than false, so it passes this check.
            if ((value[0] as Boolean?) == false)
            {
                return ReportImages.ImageNA;
            }
            if (count == 2)
            {
                if ((value[1] as Boolean? ?? false) == false)
                {
                    return ReportImages.ImageNO;
                }
                return ReportImages.ImageOK;
            }
            // With three flags, value[1] acts as a second leading flag and value[2] is the one
            // that can give NO.
            if (count == 3)
            {
                if ((value[1] as Boolean?) == false)
                {
                    return ReportImages.ImageNA;
                }
                if ((value[2] as Boolean? ?? false) == false)
                {
                    return ReportImages.ImageNO;
                }
                return ReportImages.ImageOK;
            }
            // Arrays longer than three give OK once value[0] is not false.
            return ReportImages.ImageOK;
        }

        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
