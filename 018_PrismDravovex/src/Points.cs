using System;
using System.Windows;

namespace Prism.Dravovex
{
    /// <summary>
    /// Conversions and arithmetic on WPF points.
    /// </summary>
    public static class Points
    {
        public static readonly Point Empty = new Point(0, 0);
        /// <summary>
        /// Used as the "unknown position" result of MouseTools.GetPosition.
        /// </summary>
        public static readonly Point MinPoint = new Point(double.MinValue, double.MinValue);
        public static readonly Point NanPoint = new Point(double.NaN, double.NaN); 

        /// <summary>
        /// Converts a GDI to a WPF
        /// </summary>
        public static Point Convert(this System.Drawing.Point pt)
        {
            return new Point() {X = pt.X, Y = pt.Y};
        }

        /// <summary>
        /// Converts a WPF point to GDI
        /// </summary>
        public static System.Drawing.Point Convert(Point pt)
        {
            // Rounds to the nearest integer. Math.Round defaults to banker's rounding, so 2.5
            // becomes 2 and 3.5 becomes 4.
            return new System.Drawing.Point((int) Math.Round(pt.X), (int) Math.Round(pt.Y));
        }

        public static bool IsNanOrInfinity(this Point p)
        {
            return double.IsNaN(p.X) || double.IsInfinity(p.X) ||
                   double.IsNaN(p.Y) || double.IsInfinity(p.Y);
        }

        public static Point Floor(this Point p)
        {
            // The cast to int can overflow for values outside the int range, and NaN does not
            // survive it.
            return new Point((int) Math.Floor(p.X), (int) Math.Floor(p.Y));
        }
        public static Point Ceil(Point p)
        {
            return new Point((int) Math.Ceiling(p.X), (int) Math.Ceiling(p.Y));
        }
        public static Point Round(this Point p)
        {
            return new Point((int)Math.Round(p.X), (int)Math.Round(p.Y));
        }


        /// <summary>
        /// Sign matters: the result is a minus b.
        /// </summary>
        public static double GetXDelta(Point a, Point b)
        {
            return a.X - b.X;
        }

        public static double GetYDelta(Point a, Point b)
        {
            return a.Y - b.Y;
        }

        /// <summary>
        /// Euclidean distance between a and b. For example, (0,0) to (3,4) gives 5.
        /// </summary>
        public static double GetPitagorasDelta(this Point a, Point b)
        {
            var deltaX = Math.Abs(a.X - b.X);
            var deltaY = Math.Abs(a.Y - b.Y);
            return Math.Sqrt((deltaX*deltaX) + (deltaY*deltaY));
        }

        /// <summary>
        /// Distance from the origin.
        /// </summary>
        public static double GetPitagorasDelta(this Point pt)
        {
            return Math.Sqrt((pt.X*pt.X) + (pt.Y*pt.Y));
        }

        public static Point Subtract(this Point a, Point b)
        {
            return new Point(a.X - b.X, a.Y - b.Y);
        }
             
        public static Point Reverse(this Point pt)
        {
            return new Point(-pt.X, -pt.Y);
        }

        public static Point Avg(this Point a, Point b)
        {
            // Midpoint, written as the minimum plus half the span. For example, (2,8) and (6,4)
            // give (4,6).
            return new Point(Math.Min(a.X, b.X) + Math.Abs(a.X-b.X)/2.0, Math.Min(a.Y, b.Y) + Math.Abs(a.Y-b.Y)/2.0);
        }
        
        /// <summary>
        /// Adds two points.
        /// </summary>
        public static Point Add(this Point a, Point b)
        {
            return new Point(a.X + b.X, a.Y + b.Y);
        }

        public static bool IsNan(this Point pt)
        {
            return double.IsNaN(pt.X) || double.IsNaN(pt.Y);
        }


        /// <summary> Check whether the given value is zero. </summary>
        /// <param name="value"> The value to check </param>
        /// <returns> true if value is zero (or very close to 0) </returns>
        public static bool IsEmpty(double value)
        {
            // Tolerance is 1e-5, so tiny rounding residues count as zero.
            return Math.Abs(value) < 0.00001;
        }

        /// <summary> Check whether X and Y are both zero. </summary>
        /// <param name="pt"> The point to check </param>
        /// <returns> true if the point is empty (all components have been set to zero) </returns>
        public static bool IsEmpty(this Point pt)
        {
            return IsEmpty(pt.X) && IsEmpty(pt.Y);
        }

        /// <summary> Check whether X or Y is zero. </summary>
        /// <param name="pt"> The point to check </param>
        /// <returns> true if any components have been set to zero </returns>
        public static bool IsEitherEmpty(this Point pt)
        {
            return IsEmpty(pt.X) || IsEmpty(pt.Y);
        }

        /// <summary> Check whether X and Y are both non-zero. </summary>
        /// <param name="pt"> The point to check </param>
        /// <returns> true if all components are non-zero </returns>
        public static bool IsEitherNonEmpty(this Point pt)
        {
            // The name suggests "either", but this is true only when both components are non-zero.
            return !IsEitherEmpty(pt);
        }
    }
}
