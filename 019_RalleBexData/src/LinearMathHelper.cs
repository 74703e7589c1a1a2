using System;
using System.Drawing;

namespace RalleBex.Data
{
    /// <summary>
    /// Plane geometry for drawing detection areas and crossing lines in image pixels.
    /// </summary>
    public static class LinearMathHelper
    {
        /// <summary>
        /// Returns the point at the signed distance dist from middle along the normal of p1-p2.
        /// </summary>
        public static PointF GetPerpendicularPoint(Point p1, Point p2, Point middle, double dist)
        {
            var p = CalibrationDrawing.GetPerpendicularPoint(new System.Windows.Point(p1.X, p1.Y),
                new System.Windows.Point(p2.X, p2.Y), new System.Windows.Point(middle.X, middle.Y), dist);
            return new PointF((float)p.X, (float)p.Y);
        }

        /// <summary>
        /// Tells whether newPoint may follow points: the new segment from the last point must not
        /// cross an earlier segment, and for a polygon neither may the closing segment back to the
        /// first point.
        /// </summary>
        public static bool IsAreaValid(Point[] points, Point newPoint, bool isPolygon)
        {
            Point last = points[points.Length - 1];
            for (int i = 0; i < points.Length - 2; i++)
            {
                if (IsLinesIntersect(points[i], points[i + 1], last, newPoint))
                    return false;
            }
            if (isPolygon)
            {
                for (int i = 1; i < points.Length - 1; i++)
                {
                    if (IsLinesIntersect(points[i], points[i + 1], newPoint, points[0]))
                        return false;
                }
            }
            return true;
        }

        // Segments a-b and c-d cross when each one's ends lie strictly on both sides of the other.
        private static bool IsLinesIntersect(Point a, Point b, Point c, Point d)
        {
            return Side(a, b, c) * Side(a, b, d) < 0 && Side(c, d, a) * Side(c, d, b) < 0;
        }

        private static int Side(Point a, Point b, Point p)
        {
            return Math.Sign((long)(b.X - a.X) * (p.Y - a.Y) - (long)(b.Y - a.Y) * (p.X - a.X));
        }
    }
}
