using System;
using System.Windows;
using System.Windows.Data;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    /// <summary>
    /// Represents a converter that converts a <see cref="TableViewModel"/> with quickbooks schame connection into a string displayable to the user, containing the quickbooks version.
    /// </summary>
	[ValueConversion(typeof(TableViewModel), typeof(String))]
    public class TableToQuickbooksVersionConverter : IValueConverter
    {
    	/// <summary>
		/// Gets the singleton instance of <see cref="TableToQuickbooksVersionConverter"/>.
		/// </summary>
		public static readonly TableToQuickbooksVersionConverter Instance = new TableToQuickbooksVersionConverter();

		/// <summary>
		/// Converts a <see cref="TableViewModel"/> with quickbooks schame connection into a string displayable to the user, containing the quickbooks version.
		/// </summary>
		/// <param name="value">The <see cref="TableViewModel"/> to convert.</param>
		/// <param name="targetType">This parameter is not used.</param>
		/// <param name="parameter">This parameter is not used.</param>
		/// <param name="culture">This parameter is not used.</param>
		/// <returns>If <see cref="TableViewModel"/> has quickbooks schema connection, returns the localized string containing quickbooks version or null, otherwise.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Despite the summary, this converter expects the version string itself, not a
            // TableViewModel; any non-string, unset or null input gives null.
            if (value == null || value == DependencyProperty.UnsetValue || !(value is string))
            {
                return null;
            }

            // Matching is exact and ordinal: "1.0" and "1.1" share one caption, "4.0" and "4.1"
            // share one, and "9.0" and "10.0" both map to the 9X caption. A variant such as "1" or
            // "11.1" falls to the default.
            switch ((string)value)
            {
                case "1.0":
                case "1.1":
                    return Resources.Localized.Diagram.QuickbooksVersionCaption_1X;
                case "2.0":
                    return Resources.Localized.Diagram.QuickbooksVersionCaption_2X;
                case "3.0":
                    return Resources.Localized.Diagram.QuickbooksVersionCaption_3X;
                case "4.0":
                case "4.1":
                    return Resources.Localized.Diagram.QuickbooksVersionCaption_4X;
                case "5.0":
                    return Resources.Localized.Diagram.QuickbooksVersionCaption_5X;
                case "6.0":
                    return Resources.Localized.Diagram.QuickbooksVersionCaption_6X;
                case "7.0":
                    return Resources.Localized.Diagram.QuickbooksVersionCaption_7X;
                case "8.0":
                    return Resources.Localized.Diagram.QuickbooksVersionCaption_8X;
                case "9.0":
                case "10.0":
                    return Resources.Localized.Diagram.QuickbooksVersionCaption_9X;
                case "11.0":
                    return Resources.Localized.Diagram.QuickbooksVersionCaption_11X;
                // Unknown versions give null, not a raw version string, so the tooltip shows
                // nothing for them.
                default:
                    return null;
            }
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
