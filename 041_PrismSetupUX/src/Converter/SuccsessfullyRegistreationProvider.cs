/*
 * Builds the localized message shown after a successful activation from a bool, passing the brand
 * name and, when the bool is true, the trial wording into the format string.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Prism.Setup.UX.ViewModel;
using Prism.Setup.UX.Resources.Localized;

namespace Prism.Setup.UX.Converter
{
    public class SuccsessfullyRegistreationProvider : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value == null ||
               value == DependencyProperty.UnsetValue ||
               !(value is bool))
                return null;
            else if ((bool)value) {
                // The second format argument is the trial text when true and an empty string when
                // false, so the format must have a placeholder for it.
                return string.Format(License.txtSuccessfullyActivate, Brand.brand, License.txtSuccessfullyTrial);
            }
            else return string.Format(License.txtSuccessfullyActivate, Brand.brand, string.Empty);
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }

        public static SuccsessfullyRegistreationProvider Instance = new SuccsessfullyRegistreationProvider();
    }
}
