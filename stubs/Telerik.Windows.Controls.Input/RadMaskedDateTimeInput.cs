// Stand-in for Telerik's masked date/time input (Telerik.Windows.Controls.RadMaskedDateTimeInput in
// Telerik.Windows.Controls.Input), which is not to be had: a text box that shows Value in the Mask's
// format (e.g. "HH:mm") and sets Value from what is typed, keeping Value's date.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]

namespace Telerik.Windows.Controls
{
    public class RadMaskedDateTimeInput : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(DateTime?),
            typeof(RadMaskedDateTimeInput), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((RadMaskedDateTimeInput)d).ShowValue()));

        public static readonly DependencyProperty MaskProperty = DependencyProperty.Register("Mask", typeof(string),
            typeof(RadMaskedDateTimeInput), new PropertyMetadata("g", (d, e) => ((RadMaskedDateTimeInput)d).ShowValue()));

        public DateTime? Value
        {
            get { return (DateTime?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }

        private void ShowValue()
        {
            Text = Value.HasValue ? Value.Value.ToString(Mask, CultureInfo.CurrentCulture) : string.Empty;
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            DateTime typed;
            if (DateTime.TryParseExact(Text, Mask, CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out typed))
                Value = (Value ?? DateTime.Today).Date + typed.TimeOfDay;
            ShowValue();
        }
    }
}
