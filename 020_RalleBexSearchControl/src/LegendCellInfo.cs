/*
 * Pairs a text value with a solid brush for one legend cell, held as WPF dependency properties so
 * bindings and styles can read and change them.
 */
using System.Windows;
using System.Windows.Media;

namespace RalleBex.SearchControl
{
    public class LegendCellInfo : DependencyObject
    {
        /// <summary>
        /// Both properties default to null, so only the constructor gives a cell its text and
        /// brush.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value",
            typeof (string), typeof (LegendCellInfo), new UIPropertyMetadata((null)));

        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color",
            typeof (SolidColorBrush), typeof (LegendCellInfo), new UIPropertyMetadata((null)));

        public string Value
        {
            get { return (string) GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public SolidColorBrush Color
        {
            get { return (SolidColorBrush) GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        public LegendCellInfo(string val, SolidColorBrush color)
        {
            Value = val;
            Color = color;
        }
    }
}
