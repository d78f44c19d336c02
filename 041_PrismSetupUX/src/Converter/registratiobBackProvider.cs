/*
 * Picks the brush for a registration option's label, highlighting the option that matches the
 * current registration state. The option is identified by the converter parameter, which is
 * compared with localized label strings.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Globalization;
using Prism.Setup.UX.ViewModel;
using Prism.Setup.UX.Resources.Localized;

namespace Prism.Setup.UX.Converter {
    public class registratiobBackProvider : IValueConverter {

        /// <summary>
        /// Instance fields, so each converter instance owns its own pair of brushes and the shared
        /// Instance uses a single pair.
        /// </summary>
        public Brush DEFAULT = new SolidColorBrush(Colors.RoyalBlue);
        public Brush HIGHLIGHT = new SolidColorBrush(Colors.DarkBlue);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // A missing value or a missing or blank parameter gives the default brush.
            if (value == null ||
               value == DependencyProperty.UnsetValue ||
               !(parameter is string) ||
               string.IsNullOrWhiteSpace((string)parameter)) {

                return DEFAULT;
            }

            // Any non-null value that is not a RegistrationState fails this cast and throws.
            RegistrationState state = (RegistrationState)value;

            // The parameter must equal the localized text exactly, so the XAML parameter has to
            // come from the same resource strings. The register label is highlighted in the SignIn
            // state.
            if (parameter.ToString() == License.txt_register && state == RegistrationState.SignIn) {
                return HIGHLIGHT;
            }
            else if (parameter.ToString() == License.txt_serialNumber && state == RegistrationState.SerialNumber) {
                return HIGHLIGHT;
            }
            else if (parameter.ToString() == License.txt_firewalled && state == RegistrationState.FireWalled) {
                return HIGHLIGHT;
            }
            else return DEFAULT;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }

        public static registratiobBackProvider Instance = new registratiobBackProvider();
    }
}
