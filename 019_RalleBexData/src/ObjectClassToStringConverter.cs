/*
 * Turns a RuleObjectType into its localized display text for one-way WPF bindings. Converting back
 * always yields null.
 */
using System;
using System.Windows.Data;
using RalleBex.Data.Properties;

namespace RalleBex.Data
{
    /// <summary>
    /// Shows a rule's object type as display text.
    /// </summary>
    [ValueConversion(typeof(RuleObjectType), typeof(String))]
    public class ObjectClassToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws if the bound value is null or is not a RuleObjectType.
            switch ((RuleObjectType)value)
            {
                case RuleObjectType.Person:
                    return Resources.RES_Person;
                case RuleObjectType.Vehicle:
                    return Resources.RES_Vehicle;
                case RuleObjectType.Object:
                    return Resources.RES_Object;
                case RuleObjectType.Any:
                    return Resources.RES_Any;
                // Face falls here and shows the unknown text, even though Rule assigns it to face
                // rules. So does any other value outside the four cases.
                default:
                    return Resources.RES_Unknown;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
