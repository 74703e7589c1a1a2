/*
 * Turns the start point of a line geometry's first figure into a left/top margin, used to place an
 * element next to that point.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace RalleBex.Data
{
    [ValueConversion(typeof(PathGeometry), typeof(Thickness))]
    public class PointToMarginConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                // Returns null for a null value, and below for a geometry without figures.
                return null;
            }

            var margin = new Thickness();
            if (value is PathGeometry)
            {
                PathGeometry geo = (PathGeometry)value;
                if (geo.Figures == null || geo.Figures.Count == 0)
                {
                    return null;
                }
                Point point = geo.Figures[0].StartPoint;
                // Example: (50, 30) gives Left 40 and Top 25, while (4, 8) gives Left 14 and Top
                // 8, staying off the left edge. Right and Bottom stay 0.
                if (point.X > 10)
                {
                    margin.Left = point.X - 10;
                }
                else
                {
                    margin.Left = point.X + 10;
                }
                if (point.Y > 10)
                {
                    margin.Top = point.Y - 5;
                }
                else
                {
                    margin.Top = point.Y;
                }
            }
            // A value that is not a PathGeometry yields an all-zero margin.
            return margin;
        }

        public Object ConvertBack(Object value, Type targetTypes, Object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
