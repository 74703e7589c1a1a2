/*
 * Converts a text of four numbers into a Thickness for binding margins, trying comma separators
 * first and then dots. Any other input gives an all-zero Thickness.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace WPFUtils
{
    [ValueConversion(typeof(String), typeof(Thickness))]
    public class MarginConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// "1,2,3,4" gives Left 1, Top 2, Right 3, Bottom 4. "5" splits into one part both ways and
        /// returns zero margins. Parts are parsed with the current culture, not the culture
        /// argument, and a non-numeric part makes double.Parse throw.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Thickness thickness = new Thickness();

            if (value == null)
                return thickness;

            string params_ = value.ToString();
            if (params_ != string.Empty)
            {
                string[] margins = params_.Split(',');
                if (margins == null || margins.Count() != 4)
                    margins = params_.Split('.');

                if (margins != null && margins.Count() == 4)
                {
                    thickness.Left = double.Parse(margins[0]);
                    thickness.Top = double.Parse(margins[1]);
                    thickness.Right = double.Parse(margins[2]);
                    thickness.Bottom = double.Parse(margins[3]);
                    return thickness;
                }

                return thickness;
            }

            return thickness;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        #endregion
    }
}
