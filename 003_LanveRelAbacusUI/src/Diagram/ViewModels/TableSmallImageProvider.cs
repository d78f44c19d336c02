using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Prism.Runtime.Base;
using Prism.Runtime.Common.Resources;
using System.Collections.Generic;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
	/// <summary>
	/// Represents a converter that return small image for table represenation in tree view.
	/// </summary>
	public class TableSmallImageProvider : IValueConverter
	{
		/// <summary>
		/// Gets singleton instance of <see cref="TableSmallImageProvider"/>.
		/// </summary>
		public static readonly TableSmallImageProvider Instance = new TableSmallImageProvider();

		/// <summary>
		/// Represents a table's images cache.
		/// </summary>
		private Dictionary<string, BitmapImage> _cache = new Dictionary<string, BitmapImage>();

		/// <summary>
		/// Converts a <see cref="TableViewModel"/> to a small image for the specified table.
		/// </summary>
		/// <param name="value">The <see cref="TableViewModel"/> to convert.</param>
		/// <param name="targetType">This parameter is not used.</param>
		/// <param name="parameter">This parameter is not used.</param>
		/// <param name="culture">This parameter is not used.</param>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			TableViewModel table = value as TableViewModel;
			if (table == null) return null;
			string path = null;
			// Only two icons exist: one for derived tables and a gray one for all others; the
			// connection kind does not affect the icon.
			if (table.Model.IsDerived)
			{
				path = "Resources/Images/diagram/elements/custom_table.png";
			}
			else
			{
			    path = "Resources/Images/diagram/elements/table_gray.png";
			}

		    BitmapImage image;
			// Images are cached by resource path, so each icon is decoded once and shared across
			// all tables. The cache is a plain dictionary used without locking.
			if (_cache.TryGetValue(path, out image) == false)
			{
				image = new BitmapImage();
				image.BeginInit();
				image.UriSource = ResourceExtractor.GetResourceUri(Assemblies.GetShortName(GetType().Assembly), path);
				image.EndInit();
				// Freezing makes the shared bitmap read-only and usable across threads; it must be
				// done before caching because the same instance is handed to many bindings.
				image.Freeze();
				_cache.Add(path, image);
			}
			return image;
		}
		/// <summary>
		/// Creates a <see cref="NotImplementedException"/>.
		/// </summary>
		/// <param name="value">This parameter is not used.</param>
		/// <param name="targetType">This parameter is not used.</param>
		/// <param name="parameter">This parameter is not used.</param>
		/// <param name="culture">This parameter is not used.</param>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Not implemented.
			throw new NotImplementedException();
		}
	}
}
