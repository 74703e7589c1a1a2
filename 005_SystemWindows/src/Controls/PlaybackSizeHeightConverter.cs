/*
 * Maps a PlaybackSize value to a fixed double for a one-way binding. TwoByTwo and TwoByThree give
 * 415.0, and TwoByFour and every other value give 625.0.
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
    public class PlaybackSizeHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,  System.Globalization.CultureInfo culture)
        {
            // Unboxing assumes value is a PlaybackSize. Any other type throws, and so does null.
            // ThreeByThree has no case here, so it falls to the default and yields 625.0.
            switch ((PlaybackSize)value)
            {
                case PlaybackSize.TwoByTwo:
                case PlaybackSize.TwoByThree:
                    return 415.0;
                case PlaybackSize.TwoByFour:
                    return 625.0;
                default:
                    return 625.0;
            }
        }



        /// <summary>
        /// No reverse mapping exists, so a binding that writes back receives null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter,  System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
