/*
 * Decides whether a table's menu item is shown. It is Visible only for a loaded table view model
 * whose model is not derived and whose connection is neither AdWords nor Google Analytics.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using LanveRel.Abacus.UI.Diagram.ViewModels;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Libraries.QuestionComposition.Databases.Google.Adwords;
using Prism.Libraries.QuestionComposition.Databases.Google.Analytics;

namespace LanveRel.Abacus.UI.Resources.Converters
{
	public class IsAccumulativeTableMenuItem : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values == null || values == DependencyProperty.UnsetValue)
				return Visibility.Collapsed;

			// The table is found by type among the bound values; if none is present, the item
			// stays collapsed.
			var table = values.OfType<TableViewModel>().FirstOrDefault();

			if (table == null || !table.IsLoaded)
				return Visibility.Collapsed;

			Table model = table.Model;

			if (!model.IsDerived)
			{
				// A null connection matches neither type test, so it also leads to Visible.
				var connection = model.ConnectionProperties;

				if (connection is AdwordsConnectionProperties || connection is GAnalyticsConnectionProperties)
					return Visibility.Collapsed;

				return Visibility.Visible;
			}

			return Visibility.Collapsed;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#region Singleton

		static IsAccumulativeTableMenuItem()
		{
			Instance = new IsAccumulativeTableMenuItem();
		}
		public static IsAccumulativeTableMenuItem Instance;

		#endregion Singleton
	}
}
