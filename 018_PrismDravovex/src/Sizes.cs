/*
 * Size sentinels and helpers for exact emptiness and maximum checks, componentwise maximum, and
 * conversion between System.Drawing and WPF sizes.
 */
using System;
using System.Windows;

namespace Prism.Dravovex
{
    public static class Sizes
    {
        public static readonly Size Empty = new Size(0, 0);
        public static readonly Size Large = new Size(1000000, 1000000);
        public static readonly Size MaxSize = new Size(double.MaxValue, double.MaxValue);
        public static readonly Size Inifinity = new Size(double.PositiveInfinity, double.PositiveInfinity);
            

        /// <summary>
        /// Exact equality with no tolerance, so a width of 0.000001 counts as non-empty.
        /// </summary>
        public static bool IsEmpty(Size size)
        {
            return size.Width == 0 && size.Height == 0;
        }

        public static bool IsMax(Size size)
        {
            return size.Width == double.MaxValue && size.Height == double.MaxValue;
        }

        /// <summary>
        /// Takes each dimension separately, e.g. (3,10) and (5,2) give (5,10).
        /// </summary>
        public static Size Max(Size s1, Size s2)
        {
            return new Size(Math.Max(s1.Width, s2.Width), Math.Max(s1.Height, s2.Height));
        }

        public static Size Convert(this System.Drawing.Size size)
        {
            return new Size() {Width = size.Width, Height = size.Height};
        }

        /// <summary>
        /// Each dimension is narrowed to float, losing precision beyond float's range.
        /// </summary>
        public static System.Drawing.SizeF Convert(Size size)
        {
            return new System.Drawing.SizeF() { Width = (float)size.Width, Height = (float)size.Height };
        }

    }
}
