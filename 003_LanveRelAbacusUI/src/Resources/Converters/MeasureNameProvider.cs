/*
 * Translates the English names of aggregate measures into localized display strings; null, unset,
 * and unrecognised values pass through unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace LanveRel.Abacus.UI.Resources.Converters
{
	public class MeasureNameProvider : IValueConverter
	{
		#region Constructors

		public MeasureNameProvider()
		{
		}

		#endregion Constructors

		#region Public Methods

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null || value == DependencyProperty.UnsetValue)
				return value;
			// The value is matched by its ToString text, exactly and case-sensitively: "Sum"
			// becomes the localized sum label, while "sum" or "Median" is returned as given. Each
			// plain count name has a "Duplicate" or "Duplicates" variant that maps to its own
			// label.
			switch (value.ToString())
			{
				case "Count":
					return Localized.Diagram.agg_count;
				case "Count Duplicates":
					return Localized.Diagram.agg_countdup;
				case "Sum":
					return Localized.Diagram.agg_sum;
				case "Average":
					return Localized.Diagram.agg_avg;
				case "Min":
					return Localized.Diagram.agg_min;
				case "Max":
					return Localized.Diagram.agg_max;
				case "Count Days":
					return Localized.Diagram.agg_countdays;
				case "Count Duplicate Days":
					return Localized.Diagram.agg_countdaysdup;
				case "Count Months":
					return Localized.Diagram.agg_countmonths;
				case "Count Duplicate Months":
					return Localized.Diagram.agg_countmonthsdup;
				case "Count Quarters":
					return Localized.Diagram.agg_countquarters;
				case "Count Duplicate Quarters":
					return Localized.Diagram.agg_countquartersdup;
				case "Count Years":
					return Localized.Diagram.agg_countyears;
				case "Count Duplicate Years":
					return Localized.Diagram.agg_countyearsdup;
				// The original object, not its string form, is returned, so unknown non-string
				// values keep their type.
				default:
					return value;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion Public Methods

		#region Singleton
		public static MeasureNameProvider Instance = new MeasureNameProvider();
		#endregion Singleton
	}
}
