/*
 * Holds a message and its timestamp as dependency properties on a DependencyObject, so WPF data
 * binding can observe changes to either value.
 */
using System;
using System.Windows;

namespace WPFUtils
{
    public class SystemNotification : DependencyObject
    {
        public SystemNotification()
        {

        }
        // message
        public static readonly DependencyProperty MessageProperty =
           DependencyProperty.Register("Message", typeof(string), typeof(SystemNotification), new UIPropertyMetadata());
        public string Message
        {
            get
            {
                return (string)GetValue(MessageProperty);
            }
            set
            {
                SetValue(MessageProperty, value);
            }
        }
        // timestamp
        public static readonly DependencyProperty TimestampProperty =
           DependencyProperty.Register("Timestamp", typeof(DateTime), typeof(SystemNotification), new UIPropertyMetadata());
        /// <summary>
        /// A DateTime value, so reading it never yields null.
        /// </summary>
        public DateTime Timestamp
        {
            get
            {
                return (DateTime)GetValue(TimestampProperty);
            }
            set
            {
                SetValue(TimestampProperty, value);
            }
        }
    }
}
