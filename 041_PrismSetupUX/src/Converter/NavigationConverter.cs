/*
 * Provides the converters that drive visibility on the navigation and registration screens. The
 * first maps the installation state to the license bar's visibility, also reading the
 * reactivate-only flag through the global view's data context. The second shows a part of the
 * registration panel only when the current registration state's flags all fall within the flag set
 * fixed on that instance.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using Prism.Setup.UX.ViewModel;

namespace Prism.Setup.UX.Converter {
    public class StateToLicenseBarVisibilityProvider : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // An unknown or non-state value keeps the license bar visible.
            if (value == null || value == DependencyProperty.UnsetValue || !(value is InstallationState)) {
                    return Visibility.Visible;
            }

            // Reactivate-only defaults to false when no view exists yet or its DataContext is not
            // a RootViewModel.
            bool reactivate = false;
            if (WixUx.View != null) {
                var root = WixUx.View.DataContext as RootViewModel;
                if (root != null)
                    reactivate = root.InstallationViewModel.IsReactivateOnly;
            }

            // Hidden keeps the bar's layout space while Collapsed releases it, so the states that
            // hide the bar do not shift the surrounding layout and the default case does.
            switch ((InstallationState)value) {
                case InstallationState.Initializing:
                case InstallationState.Cancel:
                    // In these two states the bar is shown only for a reactivate-only run.
                    return reactivate ? Visibility.Visible : Visibility.Hidden;

                case InstallationState.Uninstall:
                case InstallationState.Uninstalling:
                    return Visibility.Hidden;

                case InstallationState.Failed:
                    return Visibility.Hidden;

                case InstallationState.PreWelcomeScreen:
                case InstallationState.Registration:
                    return Visibility.Visible;

                default:
                    return Visibility.Collapsed;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }

        public static StateToLicenseBarVisibilityProvider Instance = new StateToLicenseBarVisibilityProvider();
    }

    /// <summary>
    /// Each instance holds a RegistrationState flag set, and a panel bound through it shows only
    /// for states within that set.
    /// </summary>
    public class StateVisibilityProvider : IValueConverter {
        private RegistrationState _state;
        public StateVisibilityProvider(RegistrationState state) {
            State = state;
        }
        public RegistrationState State {
            get { return _state; }
            set { _state = value; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value == null ||
                value == DependencyProperty.UnsetValue ||
                !(value is RegistrationState))
                return Visibility.Collapsed;

            RegistrationState v = (RegistrationState)value;
            // Tests whether every bit set in v is also set in State. SignInInstance holds
            // FireWalled | SignIn, so v equal to SignIn or FireWalled shows the element. A value
            // with no bits set passes for every State.
            if ((v & State) == v) {
                return Visibility.Visible;
            }
            else return Visibility.Collapsed;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The sign-in part also stays visible in the firewalled state.
        /// </summary>
        public static StateVisibilityProvider SignInInstance = new StateVisibilityProvider(RegistrationState.FireWalled | RegistrationState.SignIn);
        public static StateVisibilityProvider NewUserInstance = new StateVisibilityProvider(RegistrationState.NewUser);
        public static StateVisibilityProvider FirewallInstance = new StateVisibilityProvider(RegistrationState.FireWalled);
    }
}
