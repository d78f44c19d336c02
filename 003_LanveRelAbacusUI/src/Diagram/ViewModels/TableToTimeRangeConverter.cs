using System;
using System.Windows.Data;
using Prism.Libraries.QuestionComposition.Databases.Google.Analytics;
using Prism.Dravovex;
using Prism.Libraries.QuestionComposition.Databases.Google.Adwords;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
	/// <summary>
	/// Represents a converter that converts a <see cref="TableViewModel"/> with google analytics or adwords connection into a string displayable to the user, containing the shot representation of start and end dates.
	/// </summary>
	[ValueConversion(typeof(TableViewModel), typeof(string))]
	public class TableToTimeRangeConverter : IValueConverter
	{
		/// <summary>
		/// Gets the singleton instance of <see cref="TableToTimeRangeConverter"/>.
		/// </summary>
		public static readonly TableToTimeRangeConverter Instance = new TableToTimeRangeConverter();

		/// <summary>
		/// Converts a <see cref="TableViewModel"/> with google analytics or adwords connection into a string displayable to the user, containing the shot representation of start and end dates.
		/// </summary>
		/// <param name="value">The <see cref="TableViewModel"/> to convert.</param>
		/// <param name="targetType">This parameter is not used.</param>
		/// <param name="parameter">This parameter is not used.</param>
		/// <param name="culture">This parameter is not used.</param>
		/// <returns>If <see cref="TableViewModel"/> is google analytics or adwords connection, returns shot representation of start and end dates in a string, otherwise null.</returns>
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var sourceTable = value as TableViewModel;
			if (sourceTable == null) return null;

			// DateTime.MinValue marks "no date"; it stays in place for any connection that is
			// neither Analytics nor AdWords, which then yields null.
			var startDate = DateTime.MinValue;
			var endDate = DateTime.MinValue;

			if (sourceTable.Model.ConnectionProperties is GAnalyticsConnectionProperties)
			{
				var connectionProperties = sourceTable.Model.ConnectionProperties as GAnalyticsConnectionProperties;
				startDate = connectionProperties.StartDate;
				endDate = connectionProperties.EndDate;
			}
			else if (sourceTable.Model.ConnectionProperties is AdwordsConnectionProperties)
			{
				var connectionProperties = sourceTable.Model.ConnectionProperties as AdwordsConnectionProperties;
				startDate = connectionProperties.StartDate;
				endDate = connectionProperties.EndDate;
			}
			
			string result = null;
			// Without a start date nothing is shown, even if an end date is set. With both set the
			// result is, for example, "1/1/2012 - 1/31/2012" in the current culture's short date
			// format; with only a start date, just that date.
			if (startDate != DateTime.MinValue) {
				result = startDate.ToShortDateString();
				if (endDate != DateTime.MinValue) {
					result += " - " + endDate.ToShortDateString();
				}
			}

			return result;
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
