/*
 * Turns a ProgressIndications value into the localized status text for it, and turns that text
 * back. Only ContextSet has text; every other value, and missing input, gives an empty string.
 */
using System;
using System.Windows;
using System.Windows.Data;
using LanveRel.Abacus.UI.Resources.Localized;
using ProgressIndications = LanveRel.Abacus.UI.Browser.Data.AvailableCloud.ProgressIndications;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class CloudInidicationProvider : IValueConverter
    {
        #region +Public+

        public static CloudInidicationProvider Instance = new CloudInidicationProvider();

        #endregion

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
                return string.Empty;

            // This is an unboxing cast, so the value must be a boxed ProgressIndications; any
            // other type throws InvalidCastException instead of reaching default.
            switch ((ProgressIndications)value)
            {
                case ProgressIndications.ContextSet:
                    return ManageRenneTias.DataContext_setSuccessfully;
            default:
                    return string.Empty;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null, unset or blank text maps back to None. The string cast throws if the value is
            // not a string.
            if (value == null || value == DependencyProperty.UnsetValue || string.IsNullOrWhiteSpace((string)value))
                return ProgressIndications.None;

            string valueSTR = (string)value;

            // string.Equals compares ordinally, so only text identical to the resource string that
            // Convert returns maps back to ContextSet.
            if (valueSTR.Equals(ManageRenneTias.DataContext_setSuccessfully))
                return ProgressIndications.ContextSet;

            return string.Empty;
        }

        #endregion
    }
}
