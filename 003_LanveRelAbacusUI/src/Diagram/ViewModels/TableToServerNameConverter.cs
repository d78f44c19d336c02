using System;
using System.Windows.Data;
using Prism.Libraries.QuestionComposition.Databases;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    /// <summary>
	/// Represents a converter that converts a <see cref="TableViewModel"/> with <see cref="IDatabaseConnectionProperties"/> as its <see cref="ConnectionProperties"/> to a <see cref="String"/> value of <see cref="IDatabaseConnectionProperties.Server"/> of its database.
	/// </summary>
	[ValueConversion(typeof(TableViewModel), typeof(String))]
	public class TableToServerNameConverter : IValueConverter
	{
	    /// <summary>
		/// Gets the singleton instance of <see cref="TableToServerNameConverter"/>.
		/// </summary>
		public static readonly TableToServerNameConverter Instance = new TableToServerNameConverter();

		/// <summary>
		/// Converts a <see cref="TableViewModel"/> with <see cref="IDatabaseConnectionProperties"/> as its <see cref="ConnectionProperties"/> to a <see cref="String"/> value of <see cref="IDatabaseConnectionProperties.Server"/> of its database. 
		/// </summary>
		/// <param name="value">The <see cref="TableViewModel"/> to convert.</param>
		/// <param name="targetType">This parameter is not used.</param>
		/// <param name="parameter">This parameter is not used.</param>
		/// <param name="culture">This parameter is not used.</param>
		/// <returns>The <see cref="String"/> - value of  <see cref="IDatabaseConnectionProperties.Server"/> of this table's database, if the input <see cref="TableViewModel"/> has <see cref="IDatabaseConnectionProperties"/> as its <see cref="ConnectionProperties"/>, otherwise null.</returns>
		public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
		{
			var sourceTable = value as TableViewModel;
			if (sourceTable == null) return null;

			// Only database connections have a server; files, web services and derived tables give
			// null.
			if (!(sourceTable.Model.ConnectionProperties is IDatabaseConnectionProperties)) return null;
			var databaseConnectionProperties = (sourceTable.Model.ConnectionProperties as IDatabaseConnectionProperties);
			
			// The server value is returned as stored, without any formatting.
			return databaseConnectionProperties != null ? databaseConnectionProperties.Server : null;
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
