/*
 * Helpers for WPF Thickness values: preset constants, extension methods that test or add up the
 * sides, conversions to and from Rect, and setters. Because Thickness is a struct, each setter
 * returns a changed copy.
 */
using System;
using System.Windows;

namespace Prism.Dravovex
{
    public static class ThicknessTools
    {
        #region Fields

        public static readonly Thickness Empty = new Thickness(0, 0, 0, 0);
        public static readonly Thickness NaN = new Thickness(Double.NaN, Double.NaN, Double.NaN, Double.NaN);
        #endregion Fields

        #region Extensions

        public static Boolean IsEmpty(this Thickness thickness)
        {
            // True only when all four sides are exactly zero.
            return ((thickness.Top == 0) && (thickness.Left == 0) && (thickness.Right == 0) && (thickness.Bottom == 0));
        }

        public static Boolean IsNaN(this Thickness thickness)
        {
            // All four sides must be NaN, so a Thickness with only some sides NaN fails this test.
            return (double.IsNaN(thickness.Top) && double.IsNaN(thickness.Left) && double.IsNaN(thickness.Right) && double.IsNaN(thickness.Bottom));
        }

        public static Double GetVerticalLength(this Thickness thickness)
        {
            // Example: Thickness(1, 2, 3, 4) gives 2 + 4 = 6 here and 1 + 3 = 4 for the horizontal
            // length.
            return thickness.Top + thickness.Bottom;
        }

        public static Double GetHorizontalLength(this Thickness thickness)
        {
            return thickness.Left + thickness.Right;
        }

        #endregion Extensions

        /// <summary>
        /// Copies the fields by position: X to Left, Y to Top, Width to Right and Height to Bottom.
        /// The overload below copies them back the same way, so a Rect that makes the round trip
        /// comes back unchanged.
        /// </summary>
        public static Thickness Convert(Rect r)
        {
            return new Thickness(r.X, r.Y, r.Width, r.Height);
        }

        public static Rect Convert(Thickness t)
        {
            return new Rect(t.Left, t.Top, t.Right, t.Bottom);
        }

        #region Set Functions
        /// <summary>
        /// Each setter builds a new Thickness with one side replaced and leaves the argument
        /// unchanged.
        /// </summary>
        public static Thickness SetTop(Thickness thickness, Double v)
        {
            return new Thickness(thickness.Left, v, thickness.Right, thickness.Bottom);
        }

        public static Thickness SetLeft(Thickness thickness, Double v)
        {
            return new Thickness(v, thickness.Top, thickness.Right, thickness.Bottom);
        }

        public static Thickness SetRight(Thickness thickness, Double v)
        {
            return new Thickness(thickness.Left, thickness.Top, v, thickness.Bottom);
        }

        public static Thickness SetBottom(Thickness thickness, Double v)
        {
            return new Thickness(thickness.Left, thickness.Top, thickness.Right, v);
        }
        #endregion Set Functions
    }
}
