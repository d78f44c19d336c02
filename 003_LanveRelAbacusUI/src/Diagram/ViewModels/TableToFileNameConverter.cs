using System;
using System.Windows.Data;
using System.IO;
using Prism.Libraries.QuestionComposition.Databases;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    /// <summary>
	/// Represents a converter that converts a <see cref="TableViewModel"/> with <see cref="IFileConnectionProperties"/> as its <see cref="ConnectionProperties"/> to a <see cref="String"/> - file name part of <see cref="IFileConnectionProperties.Path"/>.
	/// </summary>
	[ValueConversion(typeof(TableViewModel), typeof(String))]
	public class TableToFileNameConverter : IValueConverter
	{
	    /// <summary>
		/// Gets the singleton instance of <see cref="TableToFileNameConverter"/>.
		/// </summary>
		public static readonly TableToFileNameConverter Instance = new TableToFileNameConverter();

		/// <summary>
		/// Converts a <see cref="TableViewModel"/> with <see cref="IFileConnectionProperties"/> as its <see cref="ConnectionProperties"/> to a <see cref="String"/> - file name part of <see cref="IFileConnectionProperties.Path"/>.
		/// </summary>
		/// <param name="value">The <see cref="TableViewModel"/> to convert.</param>
		/// <param name="targetType">This parameter is not used.</param>
		/// <param name="parameter">This parameter is not used.</param>
		/// <param name="culture">This parameter is not used.</param>
		/// <returns>The <see cref="String"/> - file name part of <see cref="IFileConnectionProperties.Path"/>, if the input <see cref="TableViewModel"/> has <see cref="IFileConnectionProperties"/> as its <see cref="ConnectionProperties"/>, otherwise null.</returns>
		public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
		{
			var sourceTable = value as TableViewModel;
			if (sourceTable == null) return null;

			// Only file-based connections have a name to show; everything else yields null.
			if (!(sourceTable.Model.ConnectionProperties is IFileConnectionProperties)) return null;
			var fileConnectionProperties = (sourceTable.Model.ConnectionProperties as IFileConnectionProperties);

			// The extension is dropped and the name lower-cased, for example "C:\Data\Sales.xlsx"
			// gives "sales".
			return fileConnectionProperties != null ? Path.GetFileNameWithoutExtension(fileConnectionProperties.Path).ToLower() : null;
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
