/*
 * Multi-value converter that shows the duplicate-column image only when the first value is a
 * ColumnViewModel, the second is true and the third, the mouse-over flag, is true; any other
 * combination collapses it.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
	public class ColumnDuplicationsImageVisibilityProvider : IMultiValueConverter
	{
		// Singleton instances
		public static readonly ColumnDuplicationsImageVisibilityProvider Instance = new ColumnDuplicationsImageVisibilityProvider();

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			var column = values[0] as ColumnViewModel;
			// UnsetValue arrives while a binding has no value yet, so the image stays collapsed
			// instead of failing the casts below.
			if(column == null || values[1] == DependencyProperty.UnsetValue || values[2] == DependencyProperty.UnsetValue)
				return Visibility.Collapsed;

			bool? isDup = (bool?)values[1];
			if (!isDup.HasValue || !isDup.Value)
				return Visibility.Collapsed;

			bool isMouseOver = (bool)values[2];
			if (!isMouseOver)
				return Visibility.Collapsed;

			return Visibility.Visible;
		}

		public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
