/*
 * Collapses an element unless the map sensor view is not Off and the available size exceeds both
 * limits. The inputs are a MapSensorsView in value[0], a Size in value[1], a minimum width in
 * value[2] and a minimum height in value[3]. Any null entry collapses it.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace RalleBex.Data
{
    public class MapSensorsViewToVisibilityConverter : IMultiValueConverter
    {
        // Methods
        public Object Convert(Object[] value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value[0] == null || value[1] == null || value[2] == null || value[3] == null)
            {
                return Visibility.Collapsed;
            }

            if (value[0] is MapSensorsView && (MapSensorsView) (value[0]) == MapSensorsView.Off)
            {
                return Visibility.Collapsed;
            }

            // If any of these has another type, the size test is skipped and the element stays
            // visible. Example: a Size of 300x200 with limits 300 and 100 collapses, because the
            // width must strictly exceed 300.
            if (value[1] is Size && value[2] is Double && value[3] is Double)
            {
                Size s = (Size) value[1];
                if (s.Width <= (Double) value[2])
                {
                    return Visibility.Collapsed;
                }
                if (s.Height <= (Double) value[3])
                {
                    return Visibility.Collapsed;
                }
            }

            return Visibility.Visible;
        }

        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
