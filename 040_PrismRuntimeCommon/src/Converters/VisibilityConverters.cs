/*
 * WPF binding converters from values to Visibility: one tests for a non-empty string, the other
 * negates a bool. Both accept any object. A non-string counts as empty and a non-bool as false.
 * Only the bool converter converts back.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Prism.Runtime.Common.Converters
{
	/// <summary>
	/// A null or empty string gives StringIfEmpty, any other value StringIfNotEmpty.
	/// </summary>
	public class StringVisibilityConverter : IValueConverter
	{
		public StringVisibilityConverter()
		{
			StringIfEmpty = Visibility.Collapsed;
			StringIfNotEmpty = Visibility.Visible;
		}

		public Visibility StringIfEmpty { get; set; }

		public Visibility StringIfNotEmpty { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// The as cast makes a non-string such as 5 count as empty, giving StringIfEmpty.
			return string.IsNullOrEmpty(value as string) ? StringIfEmpty : StringIfNotEmpty;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// The inverse of BooleanToVisibilityConverter: true gives Collapsed, false Visible.
	/// </summary>
	public class BoolVisibilityConverterNot : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return (value is bool && (bool)value) ? Visibility.Collapsed : Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Hidden and Collapsed both give true, and a value that is not a Visibility gives
			// false.
			return value is Visibility && (Visibility)value != Visibility.Visible;
		}
	}
}
