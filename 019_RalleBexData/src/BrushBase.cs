/*
 * Supplies data holders and WPF value converters for showing colours and rule types in bindings.
 * WPFBrushList builds a fixed palette of named preset entries, and Init later overwrites their hex
 * strings with the colours reported for each preset. The converters turn arrays of RgbColorArea
 * into arrays of WPFBrushPercent or WPFBrushMatch. Each colour is formatted as a "#RRGGBB" string,
 * and its area share and HSV parts are rounded. The matching variant also checks each colour's
 * preset against a list of preset numbers. Other converters render a DateTime as its time of day
 * and a RuleType as localized text; only the time converter converts back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WSManager.ViGateway;

namespace RalleBex.Data
{
    /// <summary>
    /// Simple Brush Data holder for use with dependency properties
    /// that are holding a list of Brushes.
    /// </summary>
    public class WPFBrushList : List<WPFBrush>
    {
        /// <summary>
        /// With initList false the list stays empty. Otherwise it holds an "All" entry followed by
        /// thirteen preset entries, all starting with the placeholder hex "#FFFFFFFF" until Init
        /// supplies real values.
        /// </summary>
        public WPFBrushList(bool initList)
        {
            if (!initList)
                return;

            var allColorsType = typeof(System.Windows.Media.Brushes);
            var allColors = allColorsType.GetProperties();

            var TransparentARGB = "#FFFFFFFF";

            var converter = new  System.Windows.Media.BrushConverter();

            // This first entry is built without a preset argument, so its Preset keeps the field's
            // default value.
            Add(new WPFBrush(Data.Properties.Resources.RES_All1, TransparentARGB)); // All
            Add(new WPFBrush(Data.Properties.Resources.RES_White, TransparentARGB, ColorPreset.ColorPresetWhite));
            Add(new WPFBrush(Data.Properties.Resources.RES_Gray, TransparentARGB, ColorPreset.ColorPresetGray));
            Add(new WPFBrush(Data.Properties.Resources.RES_Black, TransparentARGB, ColorPreset.ColorPresetBlack));
            Add(new WPFBrush(Data.Properties.Resources.RES_DarkBlue, TransparentARGB, ColorPreset.ColorPresetDarkBlue));
            Add(new WPFBrush(Data.Properties.Resources.RES_LightBlue, TransparentARGB, ColorPreset.ColorPresetLightBlue));
            Add(new WPFBrush(Data.Properties.Resources.RES_DarkGreen, TransparentARGB, ColorPreset.ColorPresetDarkGreen));
            Add(new WPFBrush(Data.Properties.Resources.RES_LightGreen, TransparentARGB, ColorPreset.ColorPresetLightGreen));
            Add(new WPFBrush(Data.Properties.Resources.RES_Yellow, TransparentARGB, ColorPreset.ColorPresetYellow));
            Add(new WPFBrush(Data.Properties.Resources.RES_Orange, TransparentARGB, ColorPreset.ColorPresetOrange));
            Add(new WPFBrush(Data.Properties.Resources.RES_Pink, TransparentARGB, ColorPreset.ColorPresetPink));
            Add(new WPFBrush(Data.Properties.Resources.RES_Purple, TransparentARGB, ColorPreset.ColorPresetPurple));
            Add(new WPFBrush(Data.Properties.Resources.RES_Red, TransparentARGB, ColorPreset.ColorPresetRed));
            Add(new WPFBrush(Data.Properties.Resources.RES_Brown, TransparentARGB, ColorPreset.ColorPresetBrown));
        }

        /// <summary>
        /// For each reported colour, the first list entry with the same Preset gets that colour's
        /// "#RRGGBB" text. Colours with no matching entry are skipped, and entries with no reported
        /// colour keep their earlier hex. When a preset appears twice in colors, the later one
        /// wins. A null array throws as soon as the loop starts.
        /// </summary>
        public void Init(RgbColor[] colors)
        {
            foreach(var color in colors)
            {
                string hex = WPFBrush.RgbToHex(color);

                // The Where query is enumerated again by both Count and First, each scanning the
                // list from the start.
                var matchedColors = this.Where(b => b.Preset == color.Preset);
                if(matchedColors.Count()>0)
                {
                    matchedColors.First().Hex = hex;
                }
            }
        }
    }

    /// <summary>
    /// Simple Brush Data holder for use with dependency properties.
    /// </summary>
    public class WPFBrush : DependencyObject
    {
        public static readonly DependencyProperty NameProperty =
            DependencyProperty.Register("Name", typeof(String), typeof(WPFBrush), new UIPropertyMetadata());

        public static readonly DependencyProperty HexProperty =
            DependencyProperty.Register("Hex", typeof(String), typeof(WPFBrush), new UIPropertyMetadata());

        /// <summary>
        /// A plain field, not a dependency property, so changing it raises no binding notification;
        /// Init matches entries on it.
        /// </summary>
        public ColorPreset Preset;

        public WPFBrush(string name, string hex)
        {
            this.Name = name;
            this.Hex = hex;
        }

        public WPFBrush(string name, string hex, ColorPreset preset)
        {
            this.Name = name;
            this.Hex = hex;
            this.Preset = preset;
        }



        public String Name
        {
            get { return (string)this.GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public String Hex
        {
            get { return (string)this.GetValue(HexProperty); }
            set { SetValue(HexProperty, value); }
        }

        /// <summary>
        /// Joins the three channel hex strings behind "#" with no alpha part; the digit formatting
        /// comes from DataUtils.ByteToHex.
        /// </summary>
        public static string RgbToHex(RgbColor rgb)
        {
            return "#" + DataUtils.ByteToHex(rgb.R)
                + DataUtils.ByteToHex(rgb.G) + DataUtils.ByteToHex(rgb.B);
        }

        /// <summary>
        /// Reads characters 1 to 6 as three two-digit hex pairs and ignores the leading character
        /// and anything after the sixth. For "#FF8000" the result is R 255, G 128, B 0, and
        /// "#FFFFFFFF" yields its first three pairs. A null string, a string shorter than seven
        /// characters or a non-hex digit makes the parse throw, and the catch turns that into a
        /// null result.
        /// </summary>
        public static RgbColor HexToRGB(string hex)
        {
            try
            {
                byte r = byte.Parse(
                     hex[1].ToString()
                     + hex[2].ToString(), System.Globalization.NumberStyles.AllowHexSpecifier);
                byte g = byte.Parse(
                     hex[3].ToString()
                     + hex[4].ToString(), System.Globalization.NumberStyles.AllowHexSpecifier);
                byte b = byte.Parse(
                     hex[5].ToString()
                     + hex[6].ToString(), System.Globalization.NumberStyles.AllowHexSpecifier);

                RgbColor rgb = new RgbColor();
                rgb.R = r;
                rgb.G = g;
                rgb.B = b;

                return rgb;
            } catch { return null; }
        }


    }


    public class WPFBrushPercent : WPFBrush
    {
        /// <summary>
        /// Stores the area share as given and derives HSV from the RGB colour. Hue is rounded to a
        /// whole number, and saturation and value to two decimals, so 0.4567 becomes 0.46.
        /// </summary>
        public WPFBrushPercent(string name, string hex, float percent, RgbColor rgb) : base(name, hex)
        {
            PercentAsFloat = percent;

            double h=0, s=0, v=0;
            DataUtils.ColorToHSV(rgb,out h, out s, out v);

            Hue = Math.Round(h,0);
            Saturation = Math.Round(s,2);
            Value = Math.Round(v,2);

            
        }

        /// <summary>
        /// Formats with the current culture, so 12.5 shows as "12.5%" or "12,5%" depending on the
        /// decimal separator.
        /// </summary>
        public string Percent { get { return PercentAsFloat.ToString() + "%"; } }
        public float PercentAsFloat { get; set; }

        public double Hue { get; set; }
        public double Saturation { get; set; }
        public double Value { get; set; }


        

    }

    public class WPFBrushMatch : WPFBrushPercent
    {
        /// <summary>
        /// Builds the same percentage and HSV data as WPFBrushPercent from the forwarded name, hex,
        /// percent and colour.
        /// </summary>
        public WPFBrushMatch(string name, string hex, float percent, bool match, RgbColor rgb)
            : base(name, hex, percent, rgb)
        {
        }
    }

    /// <summary>
    /// A simple value converter to make a DateTime value show just time.
    /// </summary>
    [System.Windows.Data.ValueConversion(typeof(DateTime), typeof(String))]
    public class ShortTimeConverter : System.Windows.Data.IValueConverter
    {

        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // Throws if the bound value is not a DateTime. TimeSpan's default text is hh:mm:ss,
            // with a fractional part added only when the time has one, for example 14:05:30.
            return ((DateTime)value).TimeOfDay.ToString();
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            String strValue = value.ToString();
            DateTime resultDateTime;
            // A time-only string parses onto the current date; text that does not parse is
            // returned unchanged.
            if (DateTime.TryParse(strValue, out resultDateTime))
            {
                return resultDateTime;
            }
            return value;
        }
    }

    /// <summary>
    /// A simple value converter to show a rule type as display text.
    /// </summary>
    [System.Windows.Data.ValueConversion(typeof(RuleType), typeof(String))]
    public class UIRuleTypeConverter : System.Windows.Data.IValueConverter
    {

        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // Several rule types share one text: person and vehicle moving both map to RES_Moving,
            // and the four Any types all map to RES_Any.
            switch ((RuleType)value)
            {
                case RuleType.PersonMoving:
                    return Data.Properties.Resources.RES_Moving;
                case RuleType.PersonLineCrossing:
                    return Data.Properties.Resources.RES_CrossingLine;
                case RuleType.VehicleMoving:
                    return Data.Properties.Resources.RES_Moving;
                case RuleType.VehicleStopped:
                    return Data.Properties.Resources.RES_Stopped;
                case RuleType.VehicleLineCrossing:
                    return Data.Properties.Resources.RES_CrossingLine;
                case RuleType.ObjectRemoval:
                    return Data.Properties.Resources.RES_Removed;
                case RuleType.PersonOccupancy:
                    return Data.Properties.Resources.RES_Occupancy;
                case RuleType.PersonCrowding:
                    return Data.Properties.Resources.RES_Crowding;
                case RuleType.ObjectSuspicious:
                    return Data.Properties.Resources.RES_Suspicious;
                case RuleType.PersonAny:
                case RuleType.VehicleAny:
                case RuleType.ObjectAny:
                case RuleType.AnyAny:
                    return Data.Properties.Resources.RES_Any;
                // Any value not listed above falls back to the suspicious-object text.
                default:
                    return Data.Properties.Resources.RES_Suspicious;

            }
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: returning null gives the source no value back.
            return null;
        }


    }

    /// <summary>
    /// Single Value Value Converter
    /// Converts an array of RgbColorArea to an array of WPFBrushPercent
    /// </summary>
    /// <returns>array of brushes with hex rgb colors and area percentages</returns>
    [System.Windows.Data.ValueConversion(typeof(RgbColor), typeof(WPFBrush))]
    public class WSColorsConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // A null source yields an empty string rather than an empty array. Any value that is
            // not an RgbColorArea[] throws on the cast below.
            if (value == null) return string.Empty;

            string sHex = string.Empty;

            List<WPFBrush> brushes_ = new List<WPFBrush>();
            foreach (var item in (RgbColorArea[])value)
            {
                // Builds "#RRGGBB" with zero-padded channels, so R 10, G 200, B 0 gives "#0AC800".
                sHex = "#" + ByteToHex(item.Color.R) + ByteToHex(item.Color.G) + ByteToHex(item.Color.B);
                // AreaCover is rounded to two decimals before narrowing to float, so 0.12345 is
                // stored as about 0.12; the name is left empty.
                brushes_.Add(new WPFBrushPercent("", sHex, (float)Math.Round(item.AreaCover, 2), item.Color));
            }

            // Returns a WPFBrush[] although each element is a WPFBrushPercent.
            return brushes_.ToArray();
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// Uppercase hex with a leading zero for values below 16: 5 gives "05" and 255 gives "FF".
        /// </summary>
        public string ByteToHex(byte number)
        {
            string byteString = number.ToString("X");
            if (byteString.Length == 1)
                return "0" + byteString;
            else
                return byteString;
        }

    }

    /// <summary>
    /// Multi Value Value Converter
    /// Converts an array of RgbColorArea and an array of uint presets to an array of WPFBrushMatch
    /// </summary>
    [System.Windows.Data.ValueConversion(typeof(QueryResultObjectInstance), typeof(WPFBrush))]
    public class WSColorsMatchConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // A null array or a null first element yields an empty string. The array needs at
            // least two elements, or reading value[1] throws.
            if (value == null) return string.Empty;
            if (value[0] == null) return string.Empty;

            string sHex = string.Empty;

            List<WPFBrush> brushes_ = new List<WPFBrush>();
            RgbColorArea[] colors = value[0] as RgbColorArea[];
            if (colors == null) return string.Empty;

            // The hard cast throws if the second binding supplies something other than a uint[]. A
            // null is allowed here and means no colour matches.
            uint[] colorPresets = (uint[])value[1];
            if (colors == null) return string.Empty;


            foreach (var item in colors)
            {
                var its_match = false;
                // A colour matches when its preset, taken as a number, equals any entry in
                // colorPresets, so presets {2, 5} match a colour whose preset value is 5.
                if (colorPresets != null)
                    its_match = colorPresets.Where(c => (uint)item.Color.Preset == c).Count() > 0;

                sHex = "#" + ByteToHex(item.Color.R) + ByteToHex(item.Color.G) + ByteToHex(item.Color.B);
                brushes_.Add(new WPFBrushMatch("", sHex, (float)Math.Round(item.AreaCover, 2), its_match, item.Color));
            }

            return brushes_.ToArray();
        }

        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        /// <summary>
        /// Formats the same way as WSColorsConverter.ByteToHex, so 12 gives "0C".
        /// </summary>
        public string ByteToHex(byte number)
        {
            string byteString = number.ToString("X");
            if (byteString.Length == 1)
                return "0" + byteString;
            else
                return byteString;
        }

    }
}
