using System;
using System.Windows.Data;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Google.Spreadsheets;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    /// <summary>
	/// Represents a converter that converts a <see cref="TableViewModel"/> with <see cref="IDatabaseConnectionProperties"/> as its <see cref="ConnectionProperties"/> to a <see cref="String"/> value of <see cref="IDatabaseConnectionProperties.Database"/> of its database.
	/// </summary>
	[ValueConversion(typeof(TableViewModel), typeof(String))]
	public class TableToDatabaseNameConverter : IValueConverter
	{
	    /// <summary>
		/// Gets the singleton instance of <see cref="TableToDatabaseNameConverter"/>.
		/// </summary>
		public static readonly TableToDatabaseNameConverter Instance = new TableToDatabaseNameConverter();

		/// <summary>
		/// Converts a <see cref="TableViewModel"/> with <see cref="IDatabaseConnectionProperties"/> as its <see cref="ConnectionProperties"/> to a <see cref="String"/> value of <see cref="IDatabaseConnectionProperties.Database"/> of its database. 
		/// </summary>
		/// <param name="value">The <see cref="TableViewModel"/> to convert.</param>
		/// <param name="targetType">This parameter is not used.</param>
		/// <param name="parameter">This parameter is not used.</param>
		/// <param name="culture">This parameter is not used.</param>
		/// <returns>The <see cref="String"/> - value of  <see cref="IDatabaseConnectionProperties.Database"/> of this table's database, if the input <see cref="TableViewModel"/> has <see cref="IDatabaseConnectionProperties"/> as its <see cref="ConnectionProperties"/>, otherwise null.</returns>
		public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
		{
			var sourceTable = value as TableViewModel;
			if (sourceTable == null) return null;

			var connectionProperties = sourceTable.Model.ConnectionProperties;
			// Database connections are checked first; a Google spreadsheet has its own Database
			// property and is handled separately below.
			if (connectionProperties is IDatabaseConnectionProperties)
			{
				var databaseConnectionProperties = (connectionProperties as IDatabaseConnectionProperties);
				return databaseConnectionProperties.Database;
			}

			if (connectionProperties is GSpreadsheetConnectionProperties)
			{
				var databaseConnectionProperties = (connectionProperties as GSpreadsheetConnectionProperties);
				// The spreadsheet's Database value is shown in the database field of the tooltip.
				return databaseConnectionProperties.Database;
			}
		    
			// Null is returned for any other connection kind.
			return null;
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
