/*
 * Multi-value converter that picks the 16x16 icon for a column from its value type and the
 * instance's image type, with one static instance per image type. The file name is a type stem
 * (datetime, floating, numeric or text) plus a suffix for the image type, loaded from the
 * assembly's column image folder. Each instance keeps its own cache, so an image is loaded once
 * per instance and file name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base;
using Prism.Runtime.Common.Resources;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
	public class ColumnImageProvider : IMultiValueConverter
	{
		public enum ImageTypes
		{
			Error = 0,
			Hover,
			Regular,
			Selected,
			Search
		}

		// Singleton instances
		public static readonly ColumnImageProvider Instance = new ColumnImageProvider(ImageTypes.Regular);
		public static readonly ColumnImageProvider HoverInstance = new ColumnImageProvider(ImageTypes.Hover);
		public static readonly ColumnImageProvider SelectedInstance = new ColumnImageProvider(ImageTypes.Selected);
		public static readonly ColumnImageProvider ErrorInstance = new ColumnImageProvider(ImageTypes.Error);
		public static readonly ColumnImageProvider SearchInstance = new ColumnImageProvider(ImageTypes.Search);

		private const string FilesRelativePath = "Resources/Images/diagram/blueset/columns/";
		private ImageTypes _imageType;
		
		public ColumnImageProvider() : this (ImageTypes.Regular)
		{
		}

		private Dictionary<string, BitmapImage> _cache = new Dictionary<string,BitmapImage>();

		public ColumnImageProvider(ImageTypes iType)
		{
			ImageType = iType;
		}

		public ImageTypes ImageType
		{
			get { return _imageType;}
			set { _imageType = value;}
		}

		/// <summary>
		/// Hover and Search share the regular suffix; only Error and Selected have their own.
		/// </summary>
		private string GetSuffix()
		{
			switch (ImageType)
			{
				case ImageTypes.Hover:
				case ImageTypes.Regular:
				case ImageTypes.Search:
					return "_regular_16x16.png";
				case ImageTypes.Error:
					return "_error_16x16.png";
				case ImageTypes.Selected:
					return "_selected_16x16.png";
				default:
					return "_regular_16x16.png";
			}
		}

		public object Convert(object[] value, Type targetType, object parameter,
			CultureInfo culture)
		{
			var column = value[0] as ColumnViewModel;

			if (column == null || !column.IsLoaded)
				return null;

			if (ImageType != ImageTypes.Search)
			{
				if (ImageType == ImageTypes.Hover || ImageType == ImageTypes.Regular)
				{
					// Regular and hover icons of custom columns that are invalid or still on their
					// default expression are produced by ErrorInstance, with its cache and error
					// suffix; selected and search icons never switch.
					if (column.Model.IsCustom && (!column.Model.IsValid || column.Model.FirstTransformation.IsDefaultExpression))
					{
						return ErrorInstance.Convert(value, targetType, parameter, culture);
					}
				}
			}
			

			string fileName = null;

			// Checked in this order, so a column flagged both date-time and double gets the
			// datetime stem. Example: a double column on SelectedInstance gives
			// floating_selected_16x16.png.
			if (column.Model.IsDateTime)
				fileName = "datetime";
			else if (column.Model.IsDouble)
				fileName = "floating";
			else if (column.Model.IsInteger)
				fileName = "numeric";
			else
				fileName = "text";

			fileName += GetSuffix();

			BitmapImage imageSource;

			if (!_cache.TryGetValue(fileName, out imageSource))
			{
				imageSource = new BitmapImage();
				imageSource.BeginInit();
				imageSource.UriSource =
				ResourceExtractor.GetResourceUri(Assemblies.GetShortName(GetType().Assembly), FilesRelativePath + fileName);
				imageSource.EndInit();
				// Freezing makes the cached image read-only, so one instance can be handed to
				// every binding and used across threads.
				imageSource.Freeze();
				_cache.Add(fileName, imageSource);
			}

			return imageSource;
		}

		public object[] ConvertBack(object value, Type[] targetType, object parameter,
			CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
