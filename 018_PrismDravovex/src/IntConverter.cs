/*
 * Converts an int by adding Delta and multiplying by Multiplier, and back by subtracting Delta and
 * dividing. Each result is clamped to MinValue..MaxValue, which start as the full int range.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Prism.Dravovex
{
    [ValueConversion(typeof(int), typeof(int))]
    public class IntConverter : IValueConverter
    {
        /// <summary>
        /// With Delta 0 and Multiplier -1 it negates: 7 converts to -7, and -7 converts back to 7.
        /// </summary>
        public static readonly IntConverter Reverse = new IntConverter(0, -1);

        public IntConverter(int delta, int multiplier)
        {
            Delta = delta;
            Multiplier = multiplier;
            MaxValue = Int32.MaxValue;
            MinValue = Int32.MinValue;
        }

        public IntConverter(int delta) : this(delta, 1)
        {
        }

        public IntConverter() : this(0, 1)
        {
        }

        public int Multiplier { get; set; }
        public int MinValue { get; set; }
        public int MaxValue { get; set; }

        public int Delta { get; set; }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Math.Max(MinValue, Math.Min(MaxValue, Multiplier * ((int)value + Delta)));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Integer division truncates toward zero: with Delta 0 and Multiplier 2, 7 converts
            // back to 3.
            return Math.Max(MinValue, Math.Min(MaxValue, ((int)value - Delta) / Multiplier));
        }

        #endregion
    }
}
