/*
 * Converts between double and GridLength in either direction, since Convert and ConvertBack each
 * hand off to the other when given the opposite type.
 */
using System;

using System.Windows;
using System.Windows.Data;

using System.Globalization;

namespace Prism.Dravovex
{
	[ValueConversion(typeof(GridLength), typeof(double))]
	public class GridLengthDoubleConverter : IValueConverter
	{
		public GridLengthDoubleConverter()
		{
			Multiplier = 1.0;
			Delta = 0.0;

			MinValue = 0.0;
			MaxValue = 20000.0;
		}

		public GridUnitType GridUnitType { get; set; }
		public double Multiplier { get; set; }

		public double MinValue { get; set; }
		public double MaxValue { get; set; }
		public double Delta { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is GridLength)
				return ConvertBack(value, targetType, parameter, culture);
			

			// Example: Multiplier 2, Delta 5 and value 10 give 2 * 15 = 30, then the result is
			// clamped into [MinValue, MaxValue]. The value must be a boxed double, and
			// GridUnitType defaults to Auto.
			return new GridLength(Math.Max(MinValue, Math.Min(MaxValue, Multiplier * ((double)value + Delta))), GridUnitType);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is double)
				return Convert(value, targetType, parameter, culture);

			return ((GridLength)value).Value;
		}

		public static GridLengthDoubleConverter Instance = new GridLengthDoubleConverter();

	}

}
