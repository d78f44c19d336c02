/*
 * Binding converter that scales and shifts a double and clamps the result, and applies the inverse
 * on the way back. Null, unset and NaN inputs skip the arithmetic and return values that can be
 * set.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace Prism.Dravovex
{
    [ValueConversion(typeof(double), typeof(double))]
    public class DoubleConverter : CoverterBase
    {
        public DoubleConverter(Double delta, Double multiplier)
        {
            this.Delta = delta;
            this.Multiplier = multiplier;
            this.Denominator = 1;
            this.Numerator = 1;
            this.ValueIfNaN = Double.NaN;
            this.ValueIfNotSet = Double.NaN;
            this.MaxValue = Double.MaxValue;
            this.MinValue = Double.MinValue;
        }

        public DoubleConverter(Double delta)
            : this(delta, 1)
        {
        }

        public DoubleConverter()
            : this(0, 1)
        {
        }

        public Double Multiplier
        {
            get;
            set;
        }

        public Double MinValue
        {
            get;
            set;
        }

        public Double MaxValue
        {
            get;
            set;
        }

        public Double Delta
        {
            get;
            set;
        }

        public Double Denominator
        {
            get;
            set;
        }

        public Double Numerator
        {
            get;
            set;
        }

        public Double ValueIfNaN
        {
            get;
            set;
        }

        public Double ValueIfNotSet
        {
            get;
            set;
        }

        /// <summary>
        /// The result is Numerator × Multiplier × (value + Delta) ÷ Denominator, clamped into
        /// [MinValue, MaxValue]. Example: Delta 2, Multiplier 3, Denominator 2 and value 4 give 3 ×
        /// 6 ÷ 2 = 9. With the default bounds, an infinite result becomes ±Double.MaxValue.
        /// </summary>
        protected override Object ConvertCore(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            Double number;

            if (value == DependencyProperty.UnsetValue || value == null) return this.ValueIfNotSet;

            // Unboxing needs a boxed double, so an int or a string throws InvalidCastException.
            number = (Double)value;
            if (Double.IsNaN(number) == true) return this.ValueIfNaN;

            // MinValue is applied last, so if MinValue is greater than MaxValue the result is
            // always MinValue.
            return Math.Max(this.MinValue, Math.Min(this.MaxValue, (this.Numerator * (this.Multiplier * (number + this.Delta))) / this.Denominator));
        }

        /// <summary>
        /// Undoes ConvertCore with the same settings: for the example above, 9 × (2 ÷ 3) − 2 = 4. A
        /// NaN input returns ValueIfNaN without clamping.
        /// </summary>
        protected override Object ConvertBackCore(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            Double number;

            if (value == DependencyProperty.UnsetValue || value == null) return this.ValueIfNotSet;

            number = (Double)value;
            if (Double.IsNaN(number) == true) return this.ValueIfNaN;

            // Divides by Numerator * Multiplier / Denominator first and then subtracts Delta.
            return Math.Max(this.MinValue, Math.Min(this.MaxValue, number * (this.Denominator / (this.Numerator * this.Multiplier)) - this.Delta));
        }

        /// <summary>
        /// Shared converter that negates, so 5 becomes −5 and turns back into 5.
        /// </summary>
        public static readonly DoubleConverter Reverse = new DoubleConverter(0, -1);
    }
}
