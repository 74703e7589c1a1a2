/*
 * A dialog that shows one sensor result over a reference image, either as copies of heatmap cell
 * borders or as a rendered paths image. Both public init methods first call InitCommonSettings,
 * which clears earlier cells, resets PathsImage and derives FullResolutionSize and ControlHeight
 * from the reference image. The paths variant then renders its geometry at that size. Copied cells
 * react to a left click: every cell's child is cleared and the clicked cell gets a blue inner
 * frame, so at most one cell shows as selected.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RalleBex.Data;
using System.Windows.Input;

namespace RalleBex.SearchControl
{
    /// <summary>
    /// Interaction logic for FullResolutionHeatmapView.xaml
    /// </summary>
    public partial class FullResolutionHeatmapView : PelnoNix.Client.Core.Controls.DialogWindow
    {
        /// <summary>
        /// These properties are registered with default metadata, so each holds its type's default
        /// (an empty Size, 0.0 or null) until an init method sets it.
        /// </summary>
        public static readonly DependencyProperty FullResolutionSizeProperty =
           DependencyProperty.Register("FullResolutionSize",
           typeof(System.Windows.Size),
           typeof(FullResolutionHeatmapView), new UIPropertyMetadata());
        public static readonly DependencyProperty ControlHeightProperty =
          DependencyProperty.Register("ControlHeight",
          typeof(double),
          typeof(FullResolutionHeatmapView), new UIPropertyMetadata());
        public static readonly DependencyProperty SensorNameProperty =
         DependencyProperty.Register("SensorName",
         typeof(string),
         typeof(FullResolutionHeatmapView), new UIPropertyMetadata());
        public static readonly DependencyProperty ResultTypeProperty =
         DependencyProperty.Register("ResultType",
         typeof(string),
         typeof(FullResolutionHeatmapView), new UIPropertyMetadata());
        public static readonly DependencyProperty RefImageProperty =
         DependencyProperty.Register("RefImage",
         typeof(ImageSource),
         typeof(FullResolutionHeatmapView), new UIPropertyMetadata());
        public static readonly DependencyProperty PathsImageProperty =
        DependencyProperty.Register("PathsImage",
        typeof(ImageSource),
        typeof(FullResolutionHeatmapView), new UIPropertyMetadata());

        public System.Windows.Size FullResolutionSize
        {
            get { return (System.Windows.Size)GetValue(FullResolutionSizeProperty); }
            set { SetValue(FullResolutionSizeProperty, value); }
        }

        public double ControlHeight
        {
            get { return (double)GetValue(ControlHeightProperty); }
            set { SetValue(ControlHeightProperty, value); }
        }

        public string SensorName
        {
            get { return (string)GetValue(SensorNameProperty); }
            set { SetValue(SensorNameProperty, value); }
        }

        public string ResultType
        {
            get { return (string)GetValue(ResultTypeProperty); }
            set { SetValue(ResultTypeProperty, value); }
        }

        public ImageSource RefImage
        {
            get { return (ImageSource)GetValue(RefImageProperty); }
            set { SetValue(RefImageProperty, value); }
        }

        public ImageSource PathsImage
        {
            get { return (ImageSource)GetValue(PathsImageProperty); }
            set { SetValue(PathsImageProperty, value); }
        }
        
        /// <summary>
        /// constant screen resolution
        /// </summary>
        private const uint MAX_WIDTH = 1200;
        /// <summary>
        /// Images must be strictly smaller than both limits to keep their own size.
        /// </summary>
        private const uint MAX_HEIGHT = 900;

        public FullResolutionHeatmapView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only Border elements in the collection are copied; any other element type is skipped,
        /// and the source borders are left unchanged.
        /// </summary>
        public void InitHeatMapResults(string name, string type, ImageSource refImage, UIElementCollection collection)
        {
            InitCommonSettings(name, type, refImage);

            foreach (UIElement ui in collection)
            {
                if (ui is System.Windows.Controls.Border)
                {
                    Border b = (Border)ui;
                    // The copy takes only these five values from its source; BorderThickness, size
                    // and attached layout values are not carried over.
                    Border fullResBorder = new Border();
                    fullResBorder.BorderBrush = b.BorderBrush;
                    fullResBorder.Background = b.Background;
                    fullResBorder.Opacity = b.Opacity;
                    fullResBorder.Margin = b.Margin;
                    fullResBorder.ToolTip = b.ToolTip;
                    // Each copy gets the click handler, which is what makes it selectable in this
                    // window.
                    fullResBorder.MouseLeftButtonUp += new MouseButtonEventHandler(border_MouseLeftButtonUp);
                    Grid_FullResHeatMap.Children.Add(fullResBorder);
                }
            }
        }

        /// <summary>
        /// FullResolutionSize must already be set when SavePathImage runs, because it is passed as
        /// the target size; calling InitCommonSettings first guarantees that. The three geometry
        /// dictionaries are passed through unchanged.
        /// </summary>
        public void InitPathsResults(string name, string type, ImageSource refImage, double movementPathWidth, double movementPathHeight,
                            Dictionary<ulong, StreamGeometry> movementGeometryList, Dictionary<ulong, StreamGeometry> arrowsGeometryList,
                            Dictionary<ulong, StreamGeometry> nmdGeometryList_)
        {
            InitCommonSettings(name, type, refImage);
            PathsImage = DataUtils.SavePathImage(movementPathWidth, movementPathHeight, movementGeometryList, arrowsGeometryList, nmdGeometryList_, FullResolutionSize);
        }

        /// <summary>
        /// refImage must not be null, since its Width and Height are read without a check.
        /// </summary>
        private void InitCommonSettings(string name, string type, ImageSource refImage)
        {
            if (Grid_FullResHeatMap.Children != null)
            {
                // Clearing here stops cells from an earlier call from stacking under the new
                // results.
                Grid_FullResHeatMap.Children.Clear();
            }
            // Reset so a heatmap call leaves no paths image from an earlier paths call.
            PathsImage = null;
            SensorName = name;
            ResultType = type;
            // For example, 800x600 keeps its size, while 1200x600 goes to CalculateImageSize
            // because its width equals MAX_WIDTH and the test is strict.
            if (refImage.Width < MAX_WIDTH && refImage.Height < MAX_HEIGHT)
            {
                FullResolutionSize = new System.Windows.Size(refImage.Width, refImage.Height);
            }
            else 
            {
                FullResolutionSize = MapUtils.CalculateImageSize(refImage.Width, refImage.Height, MAX_WIDTH, MAX_HEIGHT);
            }
            // The height is the image height plus 80, so an image 600 high gives 680.
            ControlHeight = FullResolutionSize.Height + 80;
            RefImage = refImage;
        }


        /// <summary>
        /// Senders that are not Border are ignored.
        /// </summary>
        private void border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is Border)
            {
                Border border = (Border)sender;
                UnselectAllCells();
                SelectCell(ref border);
            }
        }

        /// <summary>
        /// Any existing child of the cell is replaced by a new 2-unit blue border; a null cell is
        /// ignored.
        /// </summary>
        private void SelectCell(ref Border border)
        {
            if (border == null)
                return;

            Border innerBorder = new Border();
            innerBorder.BorderThickness = new Thickness(2.0);
            innerBorder.BorderBrush = Brushes.Blue;

            border.Child = innerBorder;
        }

        /// <summary>
        /// Sets Child to null on every Border in the grid, which removes the selection frame along
        /// with any other child a cell had.
        /// </summary>
        private void UnselectAllCells()
        {
            foreach (Object o in Grid_FullResHeatMap.Children)
            {
                Border border = o as Border;
                if (border != null)
                {
                    border.Child = null;
                }
            }
        }
    }
}
