using System;
using System.Windows.Data;
using LanveRel.InformationSourceManager;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    /// <summary>
	/// Represents a converter that converts a <see cref="TableViewModel"/> to a <see cref="String"/> value of the <see cref="ITableCreationProviders"/> friendly name.
	/// </summary>
	[ValueConversion(typeof(TableViewModel), typeof(String))]
	public class TableToProviderNameConverter : IValueConverter
	{
	    /// <summary>
		/// Gets the singleton instance of <see cref="TableToProviderNameConverter"/>.
		/// </summary>
		public static readonly TableToProviderNameConverter Instance = new TableToProviderNameConverter();

		/// <summary>
		/// Converts a <see cref="TableViewModel"/> to a <see cref="String"/> value of the <see cref="ITableCreationProviders"/> friendly name. 
		/// </summary>
		/// <param name="value">The <see cref="TableViewModel"/> to convert.</param>
		/// <param name="targetType">This parameter is not used.</param>
		/// <param name="parameter">This parameter is not used.</param>
		/// <param name="culture">This parameter is not used.</param>
		/// <returns>The <see cref="String"/> value of the <see cref="ITableCreationProviders"/> friendly name.</returns>
		public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
		{
			var sourceTable = value as TableViewModel;
			if (sourceTable == null) return null;

			// The friendly name comes from the connection's provider; the connection properties
			// are read without a null check.
			return ProvidersService.GetProviderFriendlyName(sourceTable.Model.ConnectionProperties.Provider);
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
