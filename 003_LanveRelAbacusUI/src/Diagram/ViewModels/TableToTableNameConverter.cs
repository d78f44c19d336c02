using System;
using System.Windows.Data;
using System.IO;
using LanveRel.InformationSourceManager;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.CSV;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    /// <summary>
	/// Represents a converter that converts a <see cref="TableViewModel"/> to a <see cref="String"/> value of its table's name or, if it references a derived table, of its name.
	/// </summary>
	[ValueConversion(typeof(TableViewModel), typeof(String))]
	public class TableToTableNameConverter : IValueConverter
	{
	    /// <summary>
		/// Gets the singleton instance of <see cref="TableToTableNameConverter"/>.
		/// </summary>
		public static readonly TableToTableNameConverter Instance = new TableToTableNameConverter();

		/// <summary>
		/// Converts a <see cref="TableViewModel"/> to a <see cref="String"/> value of its table's name, if <see cref="ConnectionProperties"/> is <see cref="CSVConnectionProperties"/>, -
		/// or name if <see cref="ConnectionProperties"/> is <see cref="ITableConnectionProperties"/> or <see cref="Table.IsDerived"/> or,
		/// otherwise <see cref="Table.OriginalName"/>.
		/// </summary>
		/// <param name="value">The <see cref="TableViewModel"/> to convert.</param>
		/// <param name="targetType">This parameter is not used.</param>
		/// <param name="parameter">This parameter is not used.</param>
		/// <param name="culture">This parameter is not used.</param>
		/// <returns>The <see cref="String"/> value of table's name.</returns>
		public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
		{
			var sourceTable = value as TableViewModel;
			if (sourceTable == null) return null;

			// CSV is checked first: the file name without extension serves as the table name, for
			// example "C:\data\sales.csv" gives "sales". This must stay above the
			// ITableConnectionProperties check in case the CSV type also implements that
			// interface.
			if (sourceTable.Model.ConnectionProperties is CSVConnectionProperties)
			{
				var connectionProperties = (sourceTable.Model.ConnectionProperties as CSVConnectionProperties);
				return Path.GetFileNameWithoutExtension(connectionProperties.Path);
			}

			if (sourceTable.Model.ConnectionProperties is ITableConnectionProperties)
			{
				var connectionProperties = (sourceTable.Model.ConnectionProperties as ITableConnectionProperties);
				// For table-based connections the source table name is shown, not the diagram
				// name.
				return connectionProperties.Table;
			}

			// Derived tables have no source table, so their diagram name is used; otherwise the
			// name the table had at import.
			return sourceTable.Model.IsDerived ? sourceTable.Model.Name : sourceTable.Model.OriginalName;
		}

		/// <summary>
		/// Creates a <see cref="NotImplementedException"/>.
		/// </summary>
		/// <param name="value">This parameter is not used.</param>
		/// <param name="targetType">This parameter is not used.</param>
		/// <param name="parameter">This parameter is not used.</param>
		/// <param name="culture">This parameter is not used.</param>
		public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
		{
			// Not implemented.
			throw new NotImplementedException();
		}
    }
}
