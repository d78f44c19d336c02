using System;
using System.Windows.Data;
using LanveRel.InformationSourceManager;
using Prism.Libraries.QuestionComposition.Databases;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    /// <summary>
	/// Represents a converter that converts a <see cref="TableViewModel"/> with <see cref="IConnectionStringConnectionProperties"/> as its <see cref="ConnectionProperties"/> to a <see cref="String"/> - value of its <see cref="IConnectionStringConnectionProperties.ConnectionString"/>.
	/// </summary>
	[ValueConversion(typeof(TableViewModel), typeof(String))]
	public class TableToConnectionStringConverter : IValueConverter
	{
	    /// <summary>
		/// Gets the singleton instance of <see cref="TableToConnectionStringConverter"/>.
		/// </summary>
		public static readonly TableToConnectionStringConverter Instance = new TableToConnectionStringConverter();

		/// <summary>
		/// Converts a <see cref="TableViewModel"/> with <see cref="IConnectionStringConnectionProperties"/> as its <see cref="ConnectionProperties"/> to a  <see cref="String"/> - value of its <see cref="IConnectionStringConnectionProperties.ConnectionString"/>.
		/// </summary>
		/// <param name="value">The <see cref="TableViewModel"/> to convert.</param>
		/// <param name="targetType">This parameter is not used.</param>
		/// <param name="parameter">This parameter is not used.</param>
		/// <param name="culture">This parameter is not used.</param>
		/// <returns>The <see cref="String"/> - value of <see cref="IConnectionStringConnectionProperties.ConnectionString"/>, if the input <see cref="TableViewModel"/> has <see cref="IConnectionStringConnectionProperties"/> as its <see cref="ConnectionProperties"/>, otherwise null.</returns>
		public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
		{
			var sourceTable = value as TableViewModel;
			if (sourceTable == null) return null;

			// Only connections exposing a connection string produce a value; any other kind gives
			// null.
			if (sourceTable.Model.ConnectionProperties is IConnectionStringConnectionProperties)
			{
				var connectionProperties = (sourceTable.Model.ConnectionProperties as IConnectionStringConnectionProperties);
				
				// The connection string is returned unchanged and is shown in the tooltip as
				// stored.
				return connectionProperties.ConnectionString;
			}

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
