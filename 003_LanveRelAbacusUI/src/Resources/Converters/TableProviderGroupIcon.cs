/*
 * Chooses an 18×18 icon for a diagram table from the kind of its data source and whether the table
 * is visible in the default view. Each image is loaded once and then reused from a cache.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.Abacus.UI.Diagram.ViewModels;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Google.Adwords;
using Prism.Libraries.QuestionComposition.Databases.Google.Analytics;
using Prism.Libraries.QuestionComposition.Databases.Google.Spreadsheets;
using Prism.Libraries.QuestionComposition.Databases.PostgreSQL;
using Prism.Libraries.QuestionComposition.Databases.QuickBase;
using Prism.Libraries.QuestionComposition.Databases.SalesForce;
using Prism.Libraries.QuestionComposition.Databases.Zendesk;
using Prism.Runtime.Base;
using Prism.Runtime.Common.Resources;

namespace LanveRel.Abacus.UI.Resources.Converters
{
	public class TableProviderGroupIcon : IMultiValueConverter
	{
		/// <summary>
		/// Resolved inside this assembly's resources. The file name is the icon name, a _white or
		/// _gray suffix, and "_18x18.png".
		/// </summary>
		public const string FilesRelativePath = "Resources/Images/diagram/blueset/tables/";

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values == null || values == DependencyProperty.UnsetValue)
				return null;

			// Only a loaded table view model found among the bound values gets an icon; otherwise
			// the binding receives null.
			var table = values.OfType<TableViewModel>().FirstOrDefault();

			if (table == null || !table.IsLoaded)
				return null;

			var model = table.Model;

			string bitmapName = string.Empty;
			ConnectionProperties cp;

			if (model.IsDerived)
			{
				bitmapName = "custom";
			}
			else
			{
				// The type tests run in order, so a connection matching several branches gets the
				// first branch's icon. PostgreSQL connections are split by provider name, with
				// RedShift and HerokuPostgres getting the globe icon. A connection matching none
				// of the kinds, including null, gives no icon.
				cp = model.ConnectionProperties;

				if (cp is IFileConnectionProperties)
					bitmapName = "file";
				else if (cp is NpgsqlConnectionProperties)
				{
					if (cp.Provider == "RedShift" || cp.Provider == "HerokuPostgres")
						bitmapName = "globe";
					else
						bitmapName = "db";
				}
				else if (cp is QuickBaseConnectionProperties)
					bitmapName = "globe";
				else if (cp is ZendeskConnectionProperties)
					bitmapName = "globe";
				else if (cp is SalesForceConnectionProperties)
					bitmapName = "globe";
				else if (cp is IDatabaseConnectionProperties || cp is IConnectionStringConnectionProperties)
					bitmapName = "db";
				else if (cp is GAnalyticsConnectionProperties || cp is AdwordsConnectionProperties || cp is GSpreadsheetConnectionProperties)
					bitmapName = "globe";
				else
					return null;
			}

			BitmapImage cachedImage = null;

			// For example, a visible SalesForce table resolves to "globe_white" and loads
			// ".../tables/globe_white_18x18.png", while a hidden derived table resolves to
			// "custom_gray".
			if (table.IsVisibleInDefaultView)
				bitmapName += "_white";
			else
				bitmapName += "_gray";

			// With four base names and two suffixes, the cache holds at most eight images. Freeze
			// makes each image read-only so one instance can serve every binding.
			if (!_cache.TryGetValue(bitmapName, out cachedImage))
			{
				cachedImage = new BitmapImage();
				cachedImage.BeginInit();
				cachedImage.UriSource =
					ResourceExtractor.GetResourceUri(
						Assemblies.GetShortName(GetType().Assembly),
						FilesRelativePath + bitmapName + "_18x18.png");

				cachedImage.EndInit();
				cachedImage.Freeze();

				_cache.Add(bitmapName, cachedImage);
			}

			return cachedImage;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Keyed by the full icon name; every binding that goes through the shared Instance also
		/// shares this cache.
		/// </summary>
		private Dictionary<string, BitmapImage> _cache = new Dictionary<string, BitmapImage>();

		#region Singleton

		static TableProviderGroupIcon()
		{
			Instance = new TableProviderGroupIcon();
		}
		public static TableProviderGroupIcon Instance;

		#endregion Singleton
	}
}
