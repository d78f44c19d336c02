/*
 * Turns a quick-start step number into an emphasis brush, for either text or backgrounds, with one
 * shared instance per kind. Values 1 and 2 get the emphasis brush while the user still counts as
 * new under EmphasisNewUserProvider; every other value gets the default brush.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace LanveRel.Abacus.UI.Resources.Converters
{
	public class EmphasisQuickStartProvider : IValueConverter
	{
		/// <summary>
		/// Selects which pair of brushes Converter builds.
		/// </summary>
		public enum ConvertionTypes
		{
			Foreground,
			Background
		}

		private EmphasisNewUserProvider<Brush> _converter;
		private ConvertionTypes _convertionType;


		#region Constructors

		public EmphasisQuickStartProvider(ConvertionTypes cType)
		{
			ConvertionType = cType;
		}

		#endregion Constructors

		#region Public Properties

		public ConvertionTypes ConvertionType 
		{
			get { return _convertionType; }
			private set { _convertionType = value; } 
		}
		/// <summary>
		/// Built lazily from ConvertionType. Backgrounds use Transparent as the default and a
		/// colour with alpha 200 of 255, so partly see-through, as emphasis. Text uses two opaque
		/// colours.
		/// </summary>
		public EmphasisNewUserProvider<Brush> Converter
		{
			get
			{
				if (_converter == null)
				{
					switch (ConvertionType)
					{
						case ConvertionTypes.Background:
							_converter =
								new EmphasisNewUserProvider<Brush>(
									Brushes.Transparent,
									new SolidColorBrush(Color.FromArgb(200, 255, 232, 157)));
							break;
						case ConvertionTypes.Foreground:
							_converter =
								new EmphasisNewUserProvider<Brush>(
									new SolidColorBrush(Color.FromRgb(115, 184, 223)),
									new SolidColorBrush(Color.FromRgb(34, 108, 148)));
							break;
					}
				}

				return _converter;
			}
		}

		#endregion Public Properties

		#region Public Methods

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			int numberValue = -1;

			// The same gate as the background-only converter. For example, value "1" with a
			// counter of 3 gives the emphasis brush, and value 0 gives the default.
			if (value == null ||
				value == DependencyProperty.UnsetValue ||
				!int.TryParse(value.ToString(), out numberValue) ||
				numberValue > 2 || numberValue < 1)
				return Converter.DefaultValue;

			return Converter.Convert(value, targetType, parameter, culture);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion Public Methods

		#region Singleton
		public static EmphasisQuickStartProvider ForeInstance = new EmphasisQuickStartProvider(ConvertionTypes.Foreground);
		public static EmphasisQuickStartProvider BackInstance = new EmphasisQuickStartProvider(ConvertionTypes.Background);
		#endregion Singleton
	}
}
