/*
 * Chooses the localized prefix word for a log line from a table name and a column name. It returns
 * the column prefix when a column name is present, else the table prefix when a table name is
 * present, else an empty string.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using LanveRel.Abacus.UI.Resources.Localized;
using Prism.Runtime.Common.Resources.Branding;

namespace LanveRel.Abacus.UI.Resources.Converters
{
	public class LogTableOrColumnPrefix : IMultiValueConverter
	{
		#region Public Methods

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values == null)
				return string.Empty;

			bool hasTableName = values.Length > 0 && values[0] != DependencyProperty.UnsetValue && !string.IsNullOrEmpty((string)values[0]);
			bool hasColumnName = values.Length > 1 && values[1] != DependencyProperty.UnsetValue && !string.IsNullOrEmpty((string)values[1]);

			// The column check comes first, so with both names present the column prefix wins.
			if (hasColumnName)
				return Logs.TableOrColumnPrefix_column;

			if (hasTableName)
				return Logs.TableOrColumnPrefix_table;

			return string.Empty;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion Public Methods

		#region Singleton

		public static readonly LogTableOrColumnPrefix Instance = new LogTableOrColumnPrefix();

		#endregion Singleton
	}
}
