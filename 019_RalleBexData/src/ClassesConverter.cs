/*
 * Formats a number as a percentage with a localized class label in front, for one-way WPF binding.
 * The converter parameter chooses the label: 0 is person, 1 vehicle, 2 object and 3 unknown. A
 * null value, or a parameter that is not one of these, gives an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using RalleBex.Data.Properties;

namespace RalleBex.Data
{
    public class ClassesConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return String.Empty;
            }

            // F1 keeps one decimal, so 42.16 becomes "42.2". No format provider is passed, so the
            // current thread's culture decides the decimal separator.
            string fltValue = String.Format("{0:F1}", value);
            try
            {
                // A null parameter or non-numeric parameter text throws here. The catch then
                // returns an empty string, the same result as an unknown class number.
                int objValue = Int32.Parse(parameter.ToString());

                switch (objValue)
                {
                    case 0: return String.Format("{0}: {1}%", Resources.RES_Person, fltValue);
                    case 1: return String.Format("{0}: {1}%", Resources.RES_Vehicle, fltValue);
                    case 2: return String.Format("{0}: {1}%", Resources.RES_Object, fltValue);
                    case 3: return String.Format("{0}: {1}%", Resources.RES_Unknown, fltValue);
                    default: return String.Empty;
                }
            }
            catch
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Returns null because the binding only converts one way.
        /// </summary>
        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
