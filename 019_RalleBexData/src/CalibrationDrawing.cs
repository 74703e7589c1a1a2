/*
 * Draws a calibration mark as a WPF shape: a straight segment crossing the line between two points
 * at its midpoint, at a right angle, reaching LineHeight_ out to each side. WPF reads
 * DefiningGeometry, which traces the path through InternalDrawArrowGeometry, and
 * CalibrationGeometry rebuilds the same geometry on every read.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Effects;

namespace RalleBex.Data
{

    public sealed class CalibrationDrawing : Shape
    {
        public static readonly DependencyProperty CalibrationGeometryProperty = DependencyProperty.Register("CalibrationGeometry", typeof(Geometry), typeof(CalibrationDrawing), new UIPropertyMetadata());

        private Point StartPoint_;
        private Point EndPoint_;
        private double LineLength_;
        private double LineHeight_;

        public CalibrationDrawing(Point startPoint, Point endPoint, double length, double height)
        {
            StartPoint_ = startPoint;
            EndPoint_ = endPoint;
            LineLength_ = length;
            LineHeight_ = height;
        }

        public Geometry CalibrationGeometry
        {
            get
            {
                CalibrationGeometry = DefiningGeometry;
                return (Geometry)GetValue(CalibrationGeometryProperty);
            }
            set { SetValue(CalibrationGeometryProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                StreamGeometry streamGeometry = new StreamGeometry();
                streamGeometry.FillRule = FillRule.EvenOdd;

                using (StreamGeometryContext context = streamGeometry.Open())
                {
                    InternalDrawArrowGeometry(context);
                }
                streamGeometry.Freeze();

                return streamGeometry;
            }
        }

        public void InternalDrawArrowGeometry(StreamGeometryContext context)
        {
            // The figure starts at the midpoint, goes out to one end and then straight across to
            // the other, so the stroke spans 2 × LineHeight_.
            Point middle = new Point((StartPoint_.X + EndPoint_.X) / 2, (StartPoint_.Y + EndPoint_.Y) / 2);
            Point point1 = GetPerpendicularPoint(StartPoint_, EndPoint_, middle, -LineHeight_);
            Point point2 = GetPerpendicularPoint(StartPoint_, EndPoint_, middle, LineHeight_);

            context.BeginFigure(middle, true, false);
            context.LineTo(point1, true, true);
            context.LineTo(point2, true, true);
        }

        /// <summary>
        /// Offsets middle by distance along the unit normal (y, -x) / dist of p1→p2. For p1 (0,0),
        /// p2 (10,0), middle (5,0) and distance 3, the result is (5, -3). Equal p1 and p2 give dist
        /// 0 and NaN coordinates, and the float cast rounds to single precision.
        /// </summary>
        public static Point GetPerpendicularPoint(Point p1, Point p2, Point middle, double distance)
        {
            double x = p2.X - p1.X;
            double y = p2.Y - p1.Y;
            double dist = Math.Sqrt(x * x + y * y);

            double pdx = middle.X + distance * y / dist;
            double pdy = middle.Y - distance * x / dist;

            Point perpenticularPoint = new Point((float)pdx, (float)pdy);

            return perpenticularPoint;
        }
    }
}
