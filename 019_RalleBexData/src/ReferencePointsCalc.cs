using System;
using System.Collections.Generic;
using System.Windows;

namespace RalleBex.Data
{
    /// <summary>
    /// Warps points from the camera image to the map through the perspective transform that best
    /// fits the sensor's reference point pairs (least squares over all pairs, exact for four).
    /// </summary>
    public class ReferencePointsCalc
    {
        // h[0..7] of the transform x' = (h0 x + h1 y + h2) / (h6 x + h7 y + 1),
        // y' = (h3 x + h4 y + h5) / (h6 x + h7 y + 1).
        private readonly double[] h_;

        /// <summary>
        /// Needs at least four pairs, no three of whose sensor points lie on one line.
        /// </summary>
        public ReferencePointsCalc(List<ReferencePointsPair> points)
        {
            if (points == null || points.Count < 4)
                throw new ArgumentException("At least four reference point pairs are needed.", "points");

            // Normal equations AtA h = Atb of the two linear equations each pair gives.
            var ata = new double[8, 9];
            foreach (var pair in points)
            {
                double x = pair.SensorRefPoint.X, y = pair.SensorRefPoint.Y;
                double u = pair.MapRefPoint.X, v = pair.MapRefPoint.Y;
                AddEquation(ata, new[] { x, y, 1, 0, 0, 0, -x * u, -y * u }, u);
                AddEquation(ata, new[] { 0, 0, 0, x, y, 1, -x * v, -y * v }, v);
            }
            h_ = Solve(ata);
        }

        public Point WarpPoint(Point point)
        {
            double w = h_[6] * point.X + h_[7] * point.Y + 1;
            return new Point((h_[0] * point.X + h_[1] * point.Y + h_[2]) / w,
                             (h_[3] * point.X + h_[4] * point.Y + h_[5]) / w);
        }

        private static void AddEquation(double[,] ata, double[] row, double b)
        {
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 8; j++)
                    ata[i, j] += row[i] * row[j];
                ata[i, 8] += row[i] * b;
            }
        }

        // Gauss-Jordan elimination with partial pivoting on the augmented 8x9 matrix.
        private static double[] Solve(double[,] m)
        {
            for (int col = 0; col < 8; col++)
            {
                int pivot = col;
                for (int r = col + 1; r < 8; r++)
                    if (Math.Abs(m[r, col]) > Math.Abs(m[pivot, col]))
                        pivot = r;
                if (Math.Abs(m[pivot, col]) < 1e-12)
                    throw new ArgumentException("The reference points do not define a transform.");
                for (int j = 0; j < 9; j++)
                {
                    double t = m[col, j]; m[col, j] = m[pivot, j]; m[pivot, j] = t;
                }
                for (int r = 0; r < 8; r++)
                {
                    if (r == col)
                        continue;
                    double f = m[r, col] / m[col, col];
                    for (int j = col; j < 9; j++)
                        m[r, j] -= f * m[col, j];
                }
            }
            var h = new double[8];
            for (int i = 0; i < 8; i++)
                h[i] = m[i, 8] / m[i, i];
            return h;
        }
    }
}
