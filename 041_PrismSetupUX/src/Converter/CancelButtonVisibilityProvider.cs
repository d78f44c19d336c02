/*
 * Decides whether the setup window's cancel button shows, based on the installation view model
 * passed among the multi-binding values. The button is collapsed in states where cancelling does
 * not apply, and during registration while a license alert prompt is open.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using System.Linq;
using Prism.Setup.UX.ViewModel;

namespace Prism.Setup.UX.Converter {
    public class CancelButtonVisibilityProvider : IMultiValueConverter {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
            if (values == null ||
                values == DependencyProperty.UnsetValue) {
                    return Visibility.Visible;
            }

            // The installation view model may sit at any position in the values array; the first
            // one found is used and the others are ignored.
            InstallationViewModel installationViewModel = (values.OfType<InstallationViewModel>()).FirstOrDefault();

            // Without a view model the state is unknown, so the button is left visible.
            if (installationViewModel == null) {
                return Visibility.Visible;
            }

            // Seven states that cover start-up, uninstalling, cancelling and applying collapse the
            // button.
            switch (installationViewModel.State) {
                case InstallationState.Initializing:
                case InstallationState.Uninstall:
                case InstallationState.Uninstalling:
                case InstallationState.Uninstaled:
                case InstallationState.Cancel:
                case InstallationState.Applying:
                case InstallationState.Applied:
                    return Visibility.Collapsed;

                // During registration the button is visible unless the license view model exists
                // and is showing an alert prompt.
                case InstallationState.Registration:
                    if (installationViewModel.LicenseViewModel != null && installationViewModel.LicenseViewModel.IsAlertPrompt) {
                        return Visibility.Collapsed;
                    }
                    return Visibility.Visible;

                case InstallationState.Checking:
                    return Visibility.Collapsed;

                // Any state not listed above, for example Failed or PreWelcomeScreen, keeps the
                // button visible.
                default:
                    return Visibility.Visible;
            }
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }

        public static CancelButtonVisibilityProvider Instance = new CancelButtonVisibilityProvider();
    }
}
