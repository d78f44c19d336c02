/*
 * Builds the display name of a table, a column, or both for a log line from two bound strings,
 * table first and column second. Names containing spaces or tabs are wrapped in square brackets.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using LanveRel.Abacus.UI.Resources.Localized;
using Prism.Runtime.Common.Resources.Branding;

namespace LanveRel.Abacus.UI.Resources.Converters
{
	public class LogTableOrColumnName : IMultiValueConverter
	{
		#region Public Methods

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values == null)
				return string.Empty;

			// Each value counts only if present, not unset, and non-empty; a present value must be
			// a string or null for the cast to succeed.
			bool hasTableName = values.Length > 0 && values[0] != DependencyProperty.UnsetValue && !string.IsNullOrEmpty((string)values[0]);
			bool hasColumnName = values.Length > 1 && values[1] != DependencyProperty.UnsetValue && !string.IsNullOrEmpty((string)values[1]);

			string tableName = hasTableName ? (string)values[0] : string.Empty;
			string columnName = hasColumnName ? (string)values[1] : string.Empty;

			if (IsBracketsNeeded(tableName))
				tableName = GetBracketized(tableName);

			if (IsBracketsNeeded(columnName))
				columnName = GetBracketized(columnName);

			// For example, table "Order Items" and column "id" fill the localized both-format with
			// "[Order Items]" and "id". A column alone is returned by itself, and empty names
			// never get brackets.
			if (hasColumnName)
			{
				if (hasTableName)
					return string.Format(Logs.TableOrColumnBody_both, tableName, columnName);

				return columnName;
			}

			if (hasTableName)
				return tableName;

			return string.Empty;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
		#endregion Public Methods

		#region Private Methods

		private bool IsBracketsNeeded(string text)
		{
			return text.Contains(" ") || text.Contains("\t");
		}

		private string GetBracketized(string text)
		{
			return string.Format("[{0}]", text);
		}

		#endregion Private Methods

		#region Singleton

		public static readonly LogTableOrColumnName Instance = new LogTableOrColumnName();

		#endregion Singleton
	}
}
