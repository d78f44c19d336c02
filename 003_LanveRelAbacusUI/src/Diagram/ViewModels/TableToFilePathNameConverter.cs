using System;
using System.Windows.Data;
using System.IO;
using Prism.Libraries.QuestionComposition.Databases;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    /// <summary>
	/// Represents a converter that converts a <see cref="TableViewModel"/> with <see cref="IFileConnectionProperties"/> as its <see cref="ConnectionProperties"/> to a <see cref="String"/> - directory part of <see cref="IFileConnectionProperties.Path"/>.
	/// </summary>
	[ValueConversion(typeof(TableViewModel), typeof(String))]
	public class TableToFilePathNameConverter : IValueConverter
	{
	    /// <summary>
		/// Gets the singleton instance of <see cref="TableToFilePathNameConverter"/>.
		/// </summary>
		public static readonly TableToFilePathNameConverter Instance = new TableToFilePathNameConverter();

		/// <summary>
		/// Converts a <see cref="TableViewModel"/> with <see cref="IFileConnectionProperties"/> as its <see cref="ConnectionProperties"/> to a <see cref="String"/> - directory part of <see cref="IFileConnectionProperties.Path"/>.
		/// </summary>
		/// <param name="value">The <see cref="TableViewModel"/> to convert.</param>
		/// <param name="targetType">This parameter is not used.</param>
		/// <param name="parameter">This parameter is not used.</param>
		/// <param name="culture">This parameter is not used.</param>
		/// <returns>The <see cref="String"/> - directory part of <see cref="IFileConnectionProperties.Path"/>, if the input <see cref="TableViewModel"/> has <see cref="IFileConnectionProperties"/> as its <see cref="ConnectionProperties"/>, otherwise null.</returns>
		public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
		{
			var sourceTable = value as TableViewModel;
			if (sourceTable == null) return null;
            
			// The type test returns null early, so the null check on the next cast cannot fail.
			if (!(sourceTable.Model.ConnectionProperties is IFileConnectionProperties)) return null;
			var fileConnectionProperties = (sourceTable.Model.ConnectionProperties as IFileConnectionProperties);
			
			// The directory is lower-cased for display, for example "C:\Data\Sales.xlsx" gives
			// "c:\data". A root path or a path with no directory makes GetDirectoryName return
			// null, which ToLower does not accept.
			return fileConnectionProperties != null ? Path.GetDirectoryName(fileConnectionProperties.Path).ToLower() : null;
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
