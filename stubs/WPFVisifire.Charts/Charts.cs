// Stand-in for the Visifire WPF chart library (assembly WPFVisifire.Charts), which no package
// serves: only the members ChartControl's StatisticsControl uses. It draws the data points of
// its series as labelled columns.
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Visifire.Charts
{
    public enum RenderAs
    {
        Column
    }

    public enum LabelStyles
    {
        OutSide,
        Inside
    }

    public class AxisLabels
    {
        public Brush FontColor { get; set; }
    }

    public class Axis : FrameworkElement
    {
        public Axis()
        {
            AxisLabels = new AxisLabels();
        }

        public AxisLabels AxisLabels { get; set; }
        public Brush LineColor { get; set; }
        public Brush TitleFontColor { get; set; }
    }

    public class DataPoint
    {
        public string AxisXLabel { get; set; }
        public double YValue { get; set; }
        public bool LabelEnabled { get; set; }
        public string LabelText { get; set; }
        public Brush LabelFontColor { get; set; }
        public LabelStyles LabelStyle { get; set; }
    }

    public class DataSeries : FrameworkElement
    {
        public DataSeries()
        {
            DataPoints = new ObservableCollection<DataPoint>();
        }

        public ObservableCollection<DataPoint> DataPoints { get; }
        public RenderAs RenderAs { get; set; }
        public double LineThickness { get; set; }
        public string LegendText { get; set; }
    }

    public class Chart : Control
    {
        /// <summary>
        /// ColorSet is never read. Series take these four brushes by index and cycle after the
        /// fourth, whereas Visifire takes the palette named by ColorSet.
        /// </summary>
        private static readonly Brush[] s_ColorSet = { Brushes.SteelBlue, Brushes.DarkOrange, Brushes.SeaGreen, Brushes.IndianRed };

        public Chart()
        {
            AxesX = new ObservableCollection<Axis>();
            AxesY = new ObservableCollection<Axis>();
            Series = new ObservableCollection<DataSeries>();
            SizeChanged += (s, e) => InvalidateVisual();
        }

        public ObservableCollection<Axis> AxesX { get; }
        public ObservableCollection<Axis> AxesY { get; }
        public ObservableCollection<DataSeries> Series { get; }
        public string ColorSet { get; set; }

        public override void EndInit()
        {
            base.EndInit();
            InvalidateVisual();
        }

        /// <summary>
        /// One slot per data point index; the series of a slot stand side by side, scaled to the
        /// highest YValue. The X label goes under the slot, the label text in or above the column.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            double width = ActualWidth, height = ActualHeight;
            dc.DrawRectangle(Background ?? Brushes.Transparent, null, new Rect(0, 0, width, height));
            int slots = Series.Count == 0 ? 0 : Series.Max(s => s.DataPoints.Count);
            if (slots == 0 || width <= 0 || height <= 40)
                return;

            Brush labelBrush = (AxesX.Count > 0 ? AxesX[0].AxisLabels.FontColor : null) ?? Brushes.Black;
            // AxesY, LineThickness and LegendText are never read, so no Y axis, axis title or
            // legend is drawn, unlike Visifire. The scale top is at least 1, so values of 0.5 and
            // 0.2 scale against 1, not 0.5.
            double max = Math.Max(1, Series.SelectMany(s => s.DataPoints).Max(p => p.YValue));
            double plotHeight = height - 20, slot = width / slots, column = slot * 0.8 / Series.Count;
            dc.DrawLine(new Pen((AxesX.Count > 0 ? AxesX[0].LineColor : null) ?? labelBrush, 1), new Point(0, plotHeight), new Point(width, plotHeight));
            for (int s = 0; s < Series.Count; s++)
            {
                for (int i = 0; i < Series[s].DataPoints.Count; i++)
                {
                    DataPoint point = Series[s].DataPoints[i];
                    double top = plotHeight - point.YValue / max * (plotHeight - 15);
                    double left = i * slot + slot * 0.1 + s * column;
                    dc.DrawRectangle(s_ColorSet[s % s_ColorSet.Length], null, new Rect(left, top, column, plotHeight - top));
                    if (point.LabelEnabled && point.LabelText != null)
                    {
                        FormattedText text = Text(point.LabelText, point.LabelStyle == LabelStyles.Inside ? point.LabelFontColor ?? labelBrush : labelBrush);
                        dc.DrawText(text, new Point(left + (column - text.Width) / 2, point.LabelStyle == LabelStyles.Inside && plotHeight - top > text.Height ? top : top - text.Height));
                    }
                    if (s == 0 && point.AxisXLabel != null)
                    {
                        FormattedText text = Text(point.AxisXLabel, labelBrush);
                        text.MaxTextWidth = slot;
                        text.MaxLineCount = 1;
                        dc.DrawText(text, new Point(i * slot, plotHeight + 2));
                    }
                }
            }
        }

        private FormattedText Text(string text, Brush brush)
        {
            return new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 10, brush, VisualTreeHelper.GetDpi(this).PixelsPerDip);
        }
    }
}
