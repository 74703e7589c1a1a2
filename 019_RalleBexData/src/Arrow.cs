/*
 * Draws an arrow as a WPF shape: a shaft from (X1, Y1) to (X2, Y2) with a V-shaped head at the
 * second point, or, for a flow line, only the head. The coordinates and sizes live in dependency
 * properties, which one of the two constructors sets. WPF asks DefiningGeometry for the outline.
 * That property opens a stream geometry and lets InternalDrawArrowGeometry trace the path.
 * ArrowGeometry runs the same steps on every read, so the path can also be bound elsewhere. The
 * size of the head follows ArrowLength alone.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;


namespace RalleBex.Data
{
    public sealed class Arrow : Shape
    {
        public static readonly DependencyProperty ArrowLengthProperty = DependencyProperty.Register("ArrowLength", typeof(double), typeof(Arrow), new UIPropertyMetadata());
        public static readonly DependencyProperty X1Property = DependencyProperty.Register("X1", typeof(double), typeof(Arrow), new UIPropertyMetadata());
        public static readonly DependencyProperty Y1Property = DependencyProperty.Register("Y1", typeof(double), typeof(Arrow), new UIPropertyMetadata());
        public static readonly DependencyProperty HeadHeightProperty = DependencyProperty.Register("HeadHeight", typeof(double), typeof(Arrow), new UIPropertyMetadata());
        public static readonly DependencyProperty X2Property = DependencyProperty.Register("X2", typeof(double), typeof(Arrow), new UIPropertyMetadata());
        public static readonly DependencyProperty Y2Property = DependencyProperty.Register("Y2", typeof(double), typeof(Arrow), new UIPropertyMetadata());
        public static readonly DependencyProperty HeadWidthProperty = DependencyProperty.Register("HeadWidth", typeof(double), typeof(Arrow), new UIPropertyMetadata());
        /// <summary>
        /// Holds the geometry last built by the ArrowGeometry getter.
        /// </summary>
        public static readonly DependencyProperty ArrowGeometryProperty = DependencyProperty.Register("ArrowGeometry", typeof(Geometry), typeof(Arrow), new UIPropertyMetadata());

        /// <summary>
        /// When true, the figure starts at the tip and draws only the two head strokes, leaving out
        /// the shaft.
        /// </summary>
        private bool IsFlowLine_;

        /// <summary>
        /// Builds an arrow with a shaft. ArrowLength keeps its registered default unless it is set
        /// afterwards, and the head points are derived from it.
        /// </summary>
        public Arrow(double x1, double y1, double x2, double y2,
                 double headHeight, double headWidth)
        {
            X1 = x1;
            Y1 = y1;
            X2 = x2;
            Y2 = y2;
            HeadHeight = headHeight;
            HeadWidth = headWidth;
            IsFlowLine_ = false;
        }

        /// <summary>
        /// Sets the head size through ArrowLength and chooses between a full arrow and a head-only
        /// flow line.
        /// </summary>
        public Arrow(double x1, double y1, double x2, double y2,
                 double length, bool IsLineFlow)
        {
            X1 = x1;
            Y1 = y1;
            X2 = x2;
            Y2 = y2;
            ArrowLength = length;
            IsFlowLine_ = IsLineFlow;
        }

        [System.ComponentModel.TypeConverter(typeof(System.Windows.LengthConverter))]
        public double X1
        {
            get { return (double)GetValue(X1Property); }
            set { SetValue(X1Property, value); }
        }
        [System.ComponentModel.TypeConverter(typeof(System.Windows.LengthConverter))]
        public double Y1
        {
            get { return (double)GetValue(Y1Property); }
            set { SetValue(Y1Property, value); }
        }
        public double X2
        {
            get { return (double)GetValue(X2Property); }
            set { SetValue(X2Property, value); }
        }

        [System.ComponentModel.TypeConverter(typeof(System.Windows.LengthConverter))]
        public double Y2
        {
            get { return (double)GetValue(Y2Property); }
            set { SetValue(Y2Property, value); }
        }

        [System.ComponentModel.TypeConverter(typeof(System.Windows.LengthConverter))]
        public double HeadHeight
        {
            get { return (double)GetValue(HeadHeightProperty); }
            set { SetValue(HeadHeightProperty, value); }
        }

        [System.ComponentModel.TypeConverter(typeof(System.Windows.LengthConverter))]
        public double HeadWidth
        {
            get { return (double)GetValue(HeadWidthProperty); }
            set { SetValue(HeadWidthProperty, value); }
        }

        public double ArrowLength
        {
            get { return (double)GetValue(ArrowLengthProperty); }
            set { SetValue(ArrowLengthProperty, value); }
        }

        public Geometry ArrowGeometry
        {
            get
            {
                // Rebuilds the geometry from the current properties on each read and stores it, so
                // the returned value matches the endpoints and ArrowLength at the time of the
                // call.
                ArrowGeometry = DefiningGeometry;
                return (Geometry)GetValue(ArrowGeometryProperty);
            }
            set { SetValue(ArrowGeometryProperty, value); }
        }


        protected override Geometry DefiningGeometry
        {
            get
            {
                StreamGeometry streamGeometry = new StreamGeometry();
                // EvenOdd decides which enclosed regions count as inside when the filled figure
                // overlaps itself.
                streamGeometry.FillRule = FillRule.EvenOdd;

                using (StreamGeometryContext context = streamGeometry.Open())
                {
                    InternalDrawArrowGeometry(context);
                }
                // Freezing makes the finished geometry read-only, so WPF can share it without
                // change tracking and across threads.
                streamGeometry.Freeze();


                return streamGeometry;
            }
        }





        public void InternalDrawArrowGeometry(StreamGeometryContext context)
        {
            // theta is the shaft direction from the first point to the second. Atan2 covers the
            // full circle, and for identical points it returns 0, so the head then opens toward
            // negative x.
            double theta = Math.Atan2(Y2 - Y1, X2 - X1);
            double cosine = Math.Cos(theta);
            double sine = Math.Sin(theta);
            Point point1 = new Point(X1, Y1);
            Point point2 = new Point(X2, Y2);

            // point3 lies ArrowLength back from the tip along the shaft and ArrowLength / 2 to one
            // side of it. For example, (0,0)→(10,0) with length 4 gives theta 0 and point3 (6, 2).
            // The float cast rounds the offset to single precision.
            double x = X2 + (float)(-ArrowLength * cosine - (ArrowLength / 2.0) * sine);
            double y = Y2 + (float)(-ArrowLength * sine + (ArrowLength / 2.0) * cosine);
            Point point3 = new Point(x, y);


            // point4 mirrors point3 across the shaft; the same example gives (6, -2).
            double X = (double)(X2 + (float)(-ArrowLength * cosine + (ArrowLength / 2.0) * sine));
            double Y = (double)(Y2 - (float)((ArrowLength / 2.0) * cosine + ArrowLength * sine));
            Point point4 = new Point(X, Y);

            if (!IsFlowLine_)
            {
                // The figure is filled but left open; the shaft runs from the start point to the
                // tip.
                context.BeginFigure(point1, true, false);
                context.LineTo(point2, true, true);
            }
            else
            {
                context.BeginFigure(point2, true, false);
            }
            // The head strokes go out to one barb, back to the tip and out to the other, so both
            // sides meet at point2.
            context.LineTo(point3, true, true);
            context.LineTo(point2, true, true);
            context.LineTo(point4, true, true);
        }
    }
}
