using System;
using System.Windows.Data;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    /// <summary>
    /// Represents a converter that converts a <see cref="TableViewModel"/> with google analytics or adwords connection into a string displayable to the user, containing the google account.
    /// </summary>
	[ValueConversion(typeof(TableViewModel), typeof(string))]
    public class TableToEmailConverter : IValueConverter
    {
    	/// <summary>
		/// Gets the singleton instance of <see cref="TableToEmailConverter"/>.
		/// </summary>
		public static readonly TableToEmailConverter Instance = new TableToEmailConverter();

		/// <summary>
		/// Converts a <see cref="TableViewModel"/> with google analytics or adwords connection into a string displayable to the user, containing the google account.
		/// </summary>
		/// <param name="value">The <see cref="TableViewModel"/> to convert.</param>
		/// <param name="targetType">This parameter is not used.</param>
		/// <param name="parameter">This parameter is not used.</param>
		/// <param name="culture">This parameter is not used.</param>
		/// <returns>If <see cref="TableViewModel"/> is google analytics or adwords connection, returns the google account in the string, otherwise null.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
			var sourceTable = value as TableViewModel;
			if (sourceTable == null) return null;

	    	// Analytics and AdWords connections both expose Email; these are the only kinds that
	    	// produce an account string.
	    	if (sourceTable.Model.ConnectionProperties is Prism.Libraries.QuestionComposition.Databases.Google.Analytics.GAnalyticsConnectionProperties)
			{
				var connectionProperties = sourceTable.Model.ConnectionProperties as Prism.Libraries.QuestionComposition.Databases.Google.Analytics.GAnalyticsConnectionProperties;
				return connectionProperties.Email;
			}

	    	if (sourceTable.Model.ConnectionProperties is Prism.Libraries.QuestionComposition.Databases.Google.Adwords.AdwordsConnectionProperties)
			{
				var connectionProperties = sourceTable.Model.ConnectionProperties as Prism.Libraries.QuestionComposition.Databases.Google.Adwords.AdwordsConnectionProperties;
				return connectionProperties.Email;
			}
	    	
			// Null is returned for every other connection kind.
			return null;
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
