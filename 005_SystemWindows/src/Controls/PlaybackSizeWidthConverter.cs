/*
 * Maps a PlaybackSize value to a fixed double for a one-way binding. TwoByTwo gives 414.0,
 * ThreeByThree and TwoByThree give 628.0, and TwoByFour and any other value give 834.0.
 */
using System;
using System.Windows.Controls;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Effects;
using System.Globalization;
namespace System.Windows.Controls
{
    [ValueConversion(typeof(PlaybackSize), typeof(double))]
    public class PlaybackSizeWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing assumes value is a PlaybackSize. A value of another type or null throws
            // before any case is chosen.
            switch ((PlaybackSize)value)
            {
                case PlaybackSize.TwoByTwo: return 414.0;
                case PlaybackSize.ThreeByThree:
                case PlaybackSize.TwoByThree:
                    return 628.0;
                case PlaybackSize.TwoByFour:
                    return 834.0;
                default:
                    return 834.0;
            }
        }



        /// <summary>
        /// No reverse mapping exists, so a binding that writes back receives null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
