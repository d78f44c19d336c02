/*
 * A generic value converter that returns one of two preset values depending on the
 * ManagerUpCounter setting. The bound value, target type and parameter are not read.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace LanveRel.Abacus.UI.Resources.Converters
{
	public class EmphasisNewUserProvider<T> : IValueConverter
	{
		#region Enums

		public enum Styles
		{
			FontWeight
		}
		#endregion Enums
		#region Public Constants

		public const int EXPERIENCED = 5;

		#endregion Public Constants

		#region Constructors

		public EmphasisNewUserProvider(T defaultValue, T emphValue)
		{
			DefaultValue = defaultValue;
			EmphValue = emphValue;
		}

		#endregion Constructors
		#region Public Properties

		public T DefaultValue
		{
			get { return _defaultValue; }
			set { _defaultValue = value; }
		}

		public T EmphValue
		{
			get { return _emphValue; }
			set { _emphValue = value; }
		}

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// A counter above EXPERIENCED gives DefaultValue, otherwise EmphValue. For example, a
		/// counter of 5 still returns the emphasized value, while 6 returns the default.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (AbacusSettings.Instance.ManagerUpCounter > EXPERIENCED)
				return _defaultValue;
			return _emphValue;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion Public Methods

		#region Private Fields

		private T _defaultValue;
		private T _emphValue;
		#endregion Private Fields
	}
}
