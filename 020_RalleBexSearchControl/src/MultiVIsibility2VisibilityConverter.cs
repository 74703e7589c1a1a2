/*
 * Combines two bound Visibility values for a WPF MultiBinding, giving Visible only when the first
 * two values are both Visible. Every other case gives Collapsed, including null input, a null
 * entry, fewer than two values or a value that is not a Visibility. Values after the second are
 * ignored.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace RalleBex.SearchControl
{
    [ValueConversion(typeof(Visibility), typeof(Visibility))]
    public class MultiVIsibility2VisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter,
                          System.Globalization.CultureInfo culture)
        {
            // The catch turns failed casts and missing entries, such as
            // DependencyProperty.UnsetValue while a binding is still resolving, into Collapsed
            // instead of an exception.
            try
            {
                if (value == null)
                {
                    return Visibility.Collapsed;
                }

                if (value[0] == null || value[1] == null)
                    return Visibility.Collapsed;

                var first = (Visibility) value[0];
                var second = (Visibility) value[1];


                // Hidden counts as not visible: Visible with Hidden gives Collapsed.
                if (first == Visibility.Visible && second == Visibility.Visible)
                    return Visibility.Visible;
                
                return Visibility.Collapsed;

            }
            catch
            {
                return Visibility.Collapsed;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
                                   System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
