/*
 * Turns a quick-start step number into a background brush. Only the values 1 and 2 can be
 * highlighted, and whether they are depends on the new-user rule in EmphasisNewUserProvider.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace LanveRel.Abacus.UI.Resources.Converters
{
	public class EmphasisQuickStartBackProvider : IValueConverter
	{
		#region Constructors

		public EmphasisQuickStartBackProvider()
		{
		}

		#endregion Constructors

		#region Public Properties

		/// <summary>
		/// Created on first access, with Transparent as the default brush and Yellow as the
		/// emphasis brush.
		/// </summary>
		public EmphasisNewUserProvider<Brush> Converter
		{
			get
			{
				if (_converter == null)
				{
					_converter =
						new EmphasisNewUserProvider<Brush>(
							Brushes.Transparent,
							Brushes.Yellow);
				}

				return _converter;
			}
		}

		#endregion Public Properties

		#region Public Methods

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			int numberValue = -1;

			// Null, unset, non-integer, or out-of-range values get Transparent without consulting
			// the counter. For example, "3" gives Transparent, while 2 gives Yellow as long as
			// ManagerUpCounter is at most 5.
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

		#region Private Fields
			private EmphasisNewUserProvider<Brush> _converter;
		#endregion Private Fields

		#region Singleton

		static EmphasisQuickStartBackProvider()
		{
			Instance = new EmphasisQuickStartBackProvider();
		}
		public static EmphasisQuickStartBackProvider Instance;

		#endregion Singleton
	}
}
