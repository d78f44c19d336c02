/*
 * Formats the start time of a publish session log entry as a header, long date followed by short
 * time. Returns null when no valid entry or start time is bound.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using LanveRel.InformationSourceManager.Abacus;

namespace LanveRel.Abacus.UI.Resources.Converters
{
	public class HeaderTimeProvider : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Exactly two bound values are required. The entry is picked from them by type, so its
			// position does not matter.
			if (values == null || values.Count() != 2)
				return null;

			var log = values.OfType<PublishSessionLogEntry>().FirstOrDefault();

			if (log == null || !log.IsValidStartTime)
				return null;

			return string.Format(
				"{0} {1}", 
				log.StartTime.ToLongDateString(), 
				log.StartTime.ToShortTimeString());
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#region Singleton

		static HeaderTimeProvider()
		{
			Instance = new HeaderTimeProvider();
		}
		public static HeaderTimeProvider Instance;

		#endregion Singleton
	}
}
