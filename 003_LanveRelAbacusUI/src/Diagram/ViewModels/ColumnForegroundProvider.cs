/*
 * A multi-binding converter that picks a column view's text brush from three frozen brushes taken
 * from application resources. An editing or connected column gets SelectedBrush. A custom column
 * that is invalid, or whose first transformation still has its default expression, gets
 * ErrorBrush. Everything else gets DefaultBrush.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using LanveRel.Abacus.UI.Diagram.ViewModels;
using LanveRel.Abacus.UI.Diagram.Views;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
	public class ColumnForegroundProvider : IMultiValueConverter
	{
		public static readonly ColumnForegroundProvider Instance = new ColumnForegroundProvider();

		/// <summary>
		/// Runs on first use of the class and reads Application.Current.Resources, so the
		/// application and all three brush keys must exist by then. Freezing lets the shared static
		/// brushes be used from any thread and makes them unmodifiable.
		/// </summary>
		static ColumnForegroundProvider()
		{
			DefaultBrush  = Application.Current.Resources["blueset_foreground_visible_brush"] as SolidColorBrush;
            DefaultBrush.Freeze();

            ErrorBrush    = Application.Current.Resources["blueset_error_brush"] as SolidColorBrush;
            ErrorBrush.Freeze();

            SelectedBrush = Application.Current.Resources["blueset_blue_brush"] as SolidColorBrush;
            SelectedBrush.Freeze();
		}

		public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only the first bound value is read. Anything that is not a ColumnView with a Column
			// yields null.
			ColumnView colView = value[0] as ColumnView;
			if (colView == null || colView.Column == null) return null;
			

            // The editing and connected checks come first, so such a column shows SelectedBrush
            // even when it is invalid.
            if (colView.ViewModel.IsEditing || colView.ViewModel.Model.IsConnected)
				return SelectedBrush;

		    if (colView.ViewModel.Model.IsCustom)
		    {
                if (!colView.ViewModel.Model.IsValid || colView.ViewModel.Model.FirstTransformation.IsDefaultExpression)
		            return ErrorBrush;
		    }

		    return DefaultBrush;
		}

		public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		public static readonly SolidColorBrush DefaultBrush;
        public static readonly SolidColorBrush ErrorBrush;
		public static readonly SolidColorBrush SelectedBrush;
	}
}
