/*
 * Picks the tooltip of the logs toggle from two bound values. It returns the no-logs text when
 * either value is missing, no tooltip when the first boolean among them is true, and the branded
 * collapsed text otherwise.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using LanveRel.Abacus.UI.Resources.Localized;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;

namespace LanveRel.Abacus.UI.Resources.Converters
{
	public class LogsToggleTooltipProvider : IMultiValueConverter
	{
		#region Public Methods

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values == null || values.Length != 2 || values.Any(v => v == null))
				return Logs.ToggleTooltip_noLogs;

			// If neither value is a bool, FirstOrDefault gives false and the branded text is
			// returned.
			bool collapsed = values.OfType<bool>().FirstOrDefault();

			if (collapsed)
				return null;

			return BrandStringFormatter.Convert(Logs.ToggleTooltip_collapsed, Brand.Brand_rennetia);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion Public Methods

		#region Singleton

		static LogsToggleTooltipProvider()
		{
			Instance = new LogsToggleTooltipProvider();
		}
		public static LogsToggleTooltipProvider Instance;

		#endregion Singleton
	}
}
