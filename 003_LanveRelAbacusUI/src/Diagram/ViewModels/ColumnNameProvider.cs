/*
 * Multi-value converter that shows a column's name, adding a localized marker when a custom column
 * is invalid or still has its default expression, the same test ColumnImageProvider uses for its
 * error icon; it yields null until the column is loaded.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using LanveRel.InformationSourceManager.Abacus.Model;
using DiagramResources = LanveRel.Abacus.UI.Resources.Localized.Diagram;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
	public class ColumnNameProvider : IMultiValueConverter
	{
		// Singleton instance
		public static readonly ColumnNameProvider Instance = new ColumnNameProvider();

		public object Convert(object[] value, Type targetType, object parameter,
			CultureInfo culture)
		{
			var column = value[0] as ColumnViewModel;

			if (column == null || !column.IsLoaded)
				return null;

			if (column.Model.IsCustom && (!column.Model.IsValid || column.Model.FirstTransformation.IsDefaultExpression))
			{
				return column.Model.Name + DiagramResources.ColumnName_ExpressionMissing;
			}
			
			return column.Model.Name;
		}

		public object[] ConvertBack(object value, Type[] targetType, object parameter,
			CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
