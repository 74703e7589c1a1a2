/*
 * Code-behind for a button panel user control over a video view, whose XAML toggle and click
 * buttons are routed to the private handlers here. Dependency properties carry the checked states,
 * the visibility of each button, a tooltip text and an icon, so the XAML can bind to them. Each
 * handler re-raises the action as a public event, and some first update panel state, such as the
 * tooltip, the expand/shrink mode or the thumbnails button visibility. The private mode field
 * chooses which tooltip texts the virtual PTZ toggle uses. The converter classes turn these states
 * into PNG byte arrays or resource strings for one-way bindings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Drawing.Imaging;
using System.Globalization;
using System.Windows.Controls.Primitives;

using RalleBex.Data;


namespace RalleBex.SearchControl
{
    public partial class ViewVideoButtonsPanel : UserControl
    {
        /// <summary>
        /// Nullable with a default of null; the image converter treats null the same as true and
        /// shows the PTZSensorOK icon.
        /// </summary>
        public static readonly DependencyProperty IsVirtualPTZCheckedProperty =
           DependencyProperty.Register("IsVirtualPTZChecked", typeof(bool?), typeof(ViewVideoButtonsPanel), new UIPropertyMetadata(null));

        public bool? IsVirtualPTZChecked
        {
            get { return (bool?)GetValue(IsVirtualPTZCheckedProperty); }
            set { SetValue(IsVirtualPTZCheckedProperty, value); }
        }

        /// <summary>
        /// Defaults to null, which the show-boxes image converter renders like true, with the
        /// EnableBoxes icon.
        /// </summary>
        public static readonly DependencyProperty IsShowBoxesCheckedProperty =
           DependencyProperty.Register("IsShowBoxesChecked", typeof(bool?), typeof(ViewVideoButtonsPanel), new UIPropertyMetadata(null));

        public bool? IsShowBoxesChecked
        {
            get { return (bool?)GetValue(IsShowBoxesCheckedProperty); }
            set { SetValue(IsShowBoxesCheckedProperty, value); }
        }

        /// <summary>
        /// Defaults to null, which the sort image converter renders like false, with the
        /// SortResultsAsc icon.
        /// </summary>
        public static readonly DependencyProperty IsSortResultsDescProperty =
           DependencyProperty.Register("IsSortResultsDesc", typeof(bool?), typeof(ViewVideoButtonsPanel), new UIPropertyMetadata(null));

        public bool? IsSortResultsDesc
        {
            get { return (bool?)GetValue(IsSortResultsDescProperty); }
            set { SetValue(IsSortResultsDescProperty, value); }
        }

      
        /// <summary>
        /// Holds PNG-encoded image bytes rather than an image object; the constructor fills it from
        /// the expand resource, and it stays null until then.
        /// </summary>
        public static readonly DependencyProperty FullResolutionIconProperty =
           DependencyProperty.Register("FullResolutionIcon", typeof(byte[]), typeof(ViewVideoButtonsPanel), new UIPropertyMetadata(null));

        public byte[] FullResolutionIcon
        {
            get { return (byte[])GetValue(FullResolutionIconProperty); }
            set { SetValue(FullResolutionIconProperty, value); }
        }

        /// <summary>
        /// Visibility defaults differ per button: the virtual PTZ, full-resolution panel and
        /// show-boxes buttons start Visible, while the full-resolution, sort, expand/shrink and
        /// retrieve-thumbnails buttons start Collapsed.
        /// </summary>
        public static readonly DependencyProperty VirtualPTZVisProperty =
           DependencyProperty.Register("VirtualPTZVis", typeof(Visibility), typeof(ViewVideoButtonsPanel), new UIPropertyMetadata(Visibility.Visible));

        public Visibility VirtualPTZVis
        {
            get { return (Visibility)GetValue(VirtualPTZVisProperty); }
            set { SetValue(VirtualPTZVisProperty, value); }
        }

        public static readonly DependencyProperty FullResVisProperty =
           DependencyProperty.Register("FullResVis", typeof(Visibility), typeof(ViewVideoButtonsPanel), new UIPropertyMetadata(Visibility.Collapsed));

        public Visibility FullResVis
        {
            get { return (Visibility)GetValue(FullResVisProperty); }
            set { SetValue(FullResVisProperty, value); }
        }

        public static readonly DependencyProperty PanelFullResVisProperty =
          DependencyProperty.Register("PanelFullResVis", typeof(Visibility), typeof(ViewVideoButtonsPanel), new UIPropertyMetadata(Visibility.Visible));

        public Visibility PanelFullResVis
        {
            get { return (Visibility)GetValue(PanelFullResVisProperty); }
            set { SetValue(PanelFullResVisProperty, value); }
        }

        public static readonly DependencyProperty ShowBoxesVisProperty =
          DependencyProperty.Register("ShowBoxesVis", typeof(Visibility), typeof(ViewVideoButtonsPanel), new UIPropertyMetadata(Visibility.Visible));

        public Visibility ShowBoxesVis
        {
            get { return (Visibility)GetValue(ShowBoxesVisProperty); }
            set { SetValue(ShowBoxesVisProperty, value); }
        }

        public static readonly DependencyProperty SortResultsVisProperty =
          DependencyProperty.Register("SortResultsVis", typeof(Visibility), typeof(ViewVideoButtonsPanel), new UIPropertyMetadata(Visibility.Collapsed));

        public Visibility SortResultsVis
        {
            get { return (Visibility)GetValue(SortResultsVisProperty); }
            set { SetValue(SortResultsVisProperty, value); }
        }

        //ExpandShrink
        public static readonly DependencyProperty ExpandShrinkStateProperty =
            DependencyProperty.Register("ExpandShrinkState", typeof(ExpandShrinkMode),
            typeof(ViewVideoButtonsPanel), new UIPropertyMetadata(ExpandShrinkMode.Shrink));

        /// <summary>
        /// Defaults to Shrink, and the constructor sets Shrink again. The expand/shrink toggle
        /// handlers switch it to Expand on Checked and back to Shrink on Unchecked.
        /// </summary>
        public ExpandShrinkMode ExpandShrinkState
        {
            get { return (ExpandShrinkMode)GetValue(ExpandShrinkStateProperty); }
            set { SetValue(ExpandShrinkStateProperty, value); }
        }

        public static readonly DependencyProperty ExpandShrinkVisibilityProperty =
           DependencyProperty.Register("ExpandShrinkVisibility", typeof(Visibility), typeof(ViewVideoButtonsPanel), new UIPropertyMetadata(Visibility.Collapsed));

        public Visibility ExpandShrinkVisibility
        {
            get { return (Visibility)GetValue(ExpandShrinkVisibilityProperty); }
            set { SetValue(ExpandShrinkVisibilityProperty, value); }
        }
        
        /// <summary>
        /// Stays null until the virtual PTZ toggle is first checked or unchecked, because only
        /// those handlers assign it.
        /// </summary>
        public static readonly DependencyProperty EnableVirtualPTZToolTipProperty =
           DependencyProperty.Register("EnableVirtualPTZToolTip", typeof(string), typeof(ViewVideoButtonsPanel), new UIPropertyMetadata(null));

        public string EnableVirtualPTZToolTip
        {
            get { return (string)GetValue(EnableVirtualPTZToolTipProperty); }
            set { SetValue(EnableVirtualPTZToolTipProperty, value); }
        }

        /// <summary>
        /// This class only ever sets it to Collapsed, after a retrieve click; showing the button is
        /// left to whoever owns the panel.
        /// </summary>
        public static readonly DependencyProperty RetrieveThumbsVisProperty =
            DependencyProperty.Register("RetrieveThumbsVis", typeof(Visibility), typeof(ViewVideoButtonsPanel), new UIPropertyMetadata(Visibility.Collapsed));

        public Visibility RetrieveThumbsVis
        {
            get { return (Visibility)GetValue(RetrieveThumbsVisProperty); }
            set { SetValue(RetrieveThumbsVisProperty, value); }
        }
        //VirtualPTZ
        public event VirtualPTZCheckedHandler VirtualPTZChecked;
        public event VirtualPTZUncheckedHandler VirtualPTZUnchecked;

        /// <summary>
        /// The icon is assigned before InitializeComponent, so the property already holds its bytes
        /// when the XAML content is created. The mode then starts as Mode_Video, so the toggle uses
        /// the video tooltip texts until the mode is changed.
        /// </summary>
        public ViewVideoButtonsPanel()
        {
            FullResolutionIcon = DataUtils.ConvertImageToByteArray(Properties.Resources.expand, ImageFormat.Png);
            InitializeComponent();

            VirtalPTZ_Mode = VirtalPTZMode.Mode_Video;
            //ExpandShrink initialization
            ExpandShrinkState = ExpandShrinkMode.Shrink;
        }

       
        /// <summary>
        /// Backing field for the mode; the virtual PTZ handlers read this field directly rather
        /// than going through the property.
        /// </summary>
        private VirtalPTZMode VirtalPTZMode_;
        /// <summary>
        /// Internal, so only code in the same assembly can switch the panel to Mode_Bookmarks and
        /// change which tooltip texts the toggle uses.
        /// </summary>
        internal VirtalPTZMode VirtalPTZ_Mode
        {
            get { return VirtalPTZMode_; }
            set { VirtalPTZMode_ = value; }
        }

        /// <summary>
        /// The tooltip is updated before the event is raised, so subscribers already see the new
        /// text. For example, in Mode_Bookmarks it becomes MSG_ENABLE_ZOOM_THUMBS, and in
        /// Mode_Video or any other mode it becomes RES_VIRTUAL_PTZ_ENABLED.
        /// </summary>
        private void bt_EnableVirtualPTZ_Checked(object sender, RoutedEventArgs e)
        {

            switch (VirtalPTZMode_)

        { 
            case VirtalPTZMode.Mode_Bookmarks:
                    EnableVirtualPTZToolTip = Properties.Resources.MSG_ENABLE_ZOOM_THUMBS;
                        break;
                    default:
                    EnableVirtualPTZToolTip = Properties.Resources.RES_VIRTUAL_PTZ_ENABLED;
                        break;
        }

            // With no subscribers the check skips the call; otherwise the panel is passed as
            // sender, with the original routed event args.
            if (VirtualPTZChecked != null)
                VirtualPTZChecked(this, e);
        }
        /// <summary>
        /// Mirrors the Checked handler: Mode_Bookmarks gives MSG_DISABLE_ZOOM_THUMBS, any other
        /// mode gives RES_VIRTUAL_PTZ_DISABLED, and then VirtualPTZUnchecked is raised.
        /// </summary>
        private void bt_EnableVirtualPTZ_Unchecked(object sender, RoutedEventArgs e)
        {
            switch (VirtalPTZMode_)
            {
                case VirtalPTZMode.Mode_Bookmarks:
                    EnableVirtualPTZToolTip = Properties.Resources.MSG_DISABLE_ZOOM_THUMBS;
                    break;
                default:
                    EnableVirtualPTZToolTip = Properties.Resources.RES_VIRTUAL_PTZ_DISABLED;
                    break;
            }
            if (VirtualPTZUnchecked != null)
                VirtualPTZUnchecked(this, e);
        }


        public event ShowBoxesCheckedHandler ShowBoxesChecked;
        public event ShowBoxesUncheckedHandler ShowBoxesUnchecked;
        /// <summary>
        /// Pure forwarding; the panel keeps no state of its own for the boxes toggle.
        /// </summary>
        private void tb_ShowBoxes_Checked(object sender, RoutedEventArgs e)
        {
            if (ShowBoxesChecked != null)
                ShowBoxesChecked(this, e);

        }
        private void tb_ShowBoxes_Unchecked(object sender, RoutedEventArgs e)
        {
            if (ShowBoxesUnchecked != null)
                ShowBoxesUnchecked(this, e);

        }

        public event StartFullResolutionHandler StartFullResolution;
        /// <summary>
        /// A click only raises StartFullResolution; visibility and icon are left unchanged.
        /// </summary>
        private void bt_FullResolution_Click(object sender, RoutedEventArgs e)
        {
            if (StartFullResolution != null)
                StartFullResolution(this, e);
        }

        public event SortResultsCheckedHandler SortResultsAsc;
        public event SortResultsUncheckedHandler SortResultsDesc;
        /// <summary>
        /// The checked state means descending, so Checked raises SortResultsDesc and Unchecked
        /// raises SortResultsAsc. This matches the sort image converter, which shows the descending
        /// icon for true.
        /// </summary>
        private void bt_SortResults_Checked(object sender, RoutedEventArgs e)
        {
            if (SortResultsDesc != null)
                SortResultsDesc(this, e);
        }
        private void bt_SortResults_Unchecked(object sender, RoutedEventArgs e)
        {
            if (SortResultsAsc != null)
                SortResultsAsc(this, e);
        }

        //ExpandShrink
        public event ExpandVideoHandler ExpandVideo;
        public event ShrinkVideoHandler ShrinkVideo;

        public event RetrieveThumbnailsHandler RetrieveThumbnails;
        //ExpandShrink
        private void tb_ExpandShrink_Checked(object sender, RoutedEventArgs e)
        {
            // The event is raised before the state changes, so ShrinkVideo subscribers still read
            // ExpandShrinkState as Shrink. Setting Expand afterwards makes the bound converters
            // show the expand icon and text and report the toggle as checked.
            if (ShrinkVideo != null)
                ShrinkVideo(this, e);
            ExpandShrinkState = ExpandShrinkMode.Expand;
        }
        /// <summary>
        /// ExpandVideo is raised while the state is still Expand, and only then is it reset to
        /// Shrink, which flips the icon and text back to their shrink forms.
        /// </summary>
        private void tb_ExpandShrink_Unchecked(object sender, RoutedEventArgs e)
        {
            if (ExpandVideo != null)
                ExpandVideo(this, e);
            ExpandShrinkState = ExpandShrinkMode.Shrink;
        }
     
        //RetrieveThumbs
        private void bt_RetrieveThumbs_Click(object sender, RoutedEventArgs e)
        {
            // The button is hidden right after the event is raised, so each showing of it allows a
            // single retrieve request.
            if (RetrieveThumbnails != null)
                RetrieveThumbnails(this, e);
            RetrieveThumbsVis = Visibility.Collapsed;
        }
    }


    /// <summary>
    /// The bound value must be null or a bool, since any other type fails the cast. Null and true
    /// both give the PTZSensorOK icon; only false gives PTZSensorFault. Each call encodes the
    /// resource image to PNG again and returns a new byte array.
    /// </summary>
    [ValueConversion(typeof(byte[]), typeof(bool?))]
    public class BoolToVirtualPTZImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            if (value == null)
                return DataUtils.ConvertImageToByteArray(Properties.Resources.PTZSensorOK, ImageFormat.Png);
            else
            {
                if ((bool)value == false)
                    return DataUtils.ConvertImageToByteArray(Properties.Resources.PTZSensorFault, ImageFormat.Png);
                else
                    return DataUtils.ConvertImageToByteArray(Properties.Resources.PTZSensorOK, ImageFormat.Png);
            }
        }

        // No need to implement converting back on a one-way binding 
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
    
     [ValueConversion(typeof(byte[]), typeof(bool?))]
    public class BoolToRetrieveThumbsImageConverter : IValueConverter
    {
        /// <summary>
        /// The bound value is ignored; every call returns the Refresh image encoded as PNG.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
                return DataUtils.ConvertImageToByteArray(Properties.Resources.Refresh, ImageFormat.Png);
           
        }

        // No need to implement converting back on a one-way binding 
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    [ValueConversion(typeof(byte[]), typeof(bool?))]
    public class BoolToShowBoxesImageConverter : IValueConverter
    {
        /// <summary>
        /// Null and true map to the EnableBoxes icon and false to DisableBoxes, so an unset toggle
        /// looks the same as an enabled one.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return DataUtils.ConvertImageToByteArray(Properties.Resources.EnableBoxes, ImageFormat.Png);
            else
            {
                if ((bool)value == false)
                    return DataUtils.ConvertImageToByteArray(Properties.Resources.DisableBoxes, ImageFormat.Png);
                else
                    return DataUtils.ConvertImageToByteArray(Properties.Resources.EnableBoxes, ImageFormat.Png);
            }
        }

        // No need to implement converting back on a one-way binding 
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    [ValueConversion(typeof(byte[]), typeof(ExpandShrinkMode))]
    public class ExpandShrinkToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The icon shows the action a click would perform. In Expand it offers ExpandVideo,
            // and in Shrink or null it offers ShrinkVideo.
            if (value == null)
                return DataUtils.ConvertImageToByteArray(Properties.Resources.ShrinkVideo, ImageFormat.Png);
            else
            {
                // The value is cast to ExpandShrinkMode, so the binding source must supply that
                // enum, as the ExpandShrinkState property does.
                if ((ExpandShrinkMode)value == ExpandShrinkMode.Expand)
                    return DataUtils.ConvertImageToByteArray(Properties.Resources.ExpandVideo, ImageFormat.Png);
                else
                    return DataUtils.ConvertImageToByteArray(Properties.Resources.ShrinkVideo, ImageFormat.Png);
            }
        }

        // No need to implement converting back on a one-way binding 
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    [ValueConversion(typeof(string), typeof(ExpandShrinkMode))]
    public class ExpandShrinkToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The text follows the same rule as the image converter: Expand offers expanding, and
            // anything else, including null, offers shrinking.
            if (value == null)
                return Properties.Resources.RES_SHRINK_VIDEO;
            else
            {
                // Returns the localized resource string itself rather than image bytes, so the
                // bound target receives text.
                if ((ExpandShrinkMode)value == ExpandShrinkMode.Expand)
                    return Properties.Resources.RES_EXPAND_VIDEO;
                else
                    return Properties.Resources.RES_SHRINK_VIDEO;

            }
        }

        // No need to implement converting back on a one-way binding 
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    [ValueConversion(typeof(byte[]), typeof(ExpandShrinkMode))]
    public class ExpandShrinkToIsCheckedConverter : IValueConverter
    {
        /// <summary>
        /// Expand and null map to true, and any other mode to false. This agrees with the toggle
        /// handlers, where Checked sets Expand and Unchecked sets Shrink, so the checked state and
        /// the mode stay in step.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return true;
            else
            {
                if ((ExpandShrinkMode)value == ExpandShrinkMode.Expand)
                    return true;
                else
                    return false;
            }
        }

        // No need to implement converting back on a one-way binding 
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    [ValueConversion(typeof(byte[]), typeof(bool?))]
    public class BoolToSortResultsImageConverter : IValueConverter
    {
        /// <summary>
        /// Null and false give the ascending icon and true the descending one, matching the sort
        /// handlers, where the checked state raises SortResultsDesc.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return DataUtils.ConvertImageToByteArray(Properties.Resources.SortResultsAsc, ImageFormat.Png);
            else
            {
                if ((bool)value == false)
                    return DataUtils.ConvertImageToByteArray(Properties.Resources.SortResultsAsc, ImageFormat.Png);
                else
                    return DataUtils.ConvertImageToByteArray(Properties.Resources.SortResultsDesc, ImageFormat.Png);
            }
        }

        // No need to implement converting back on a one-way binding 
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

}
