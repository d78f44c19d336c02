/*
 * Maps a RegistrationState binding value to a Visibility for WPF bindings. The element is Visible
 * when the value shares at least one bit with the configured State mask, and Collapsed otherwise.
 * The static instances give ready-made masks for XAML to reference.
 */
using Prism.Setup.UX.ViewModel;
using System;
using System.Windows;
using System.Windows.Data;

namespace Prism.Setup.UX.Converter
{
    public class LicenseStateVisibilityProvider : IValueConverter
    {
        private RegistrationState _state;

        public RegistrationState State
        {
            get { return _state; }

            set { _state = value; }
        }

        public LicenseStateVisibilityProvider(RegistrationState state)
        {
            State = state;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null, unset or wrongly typed input collapses the element instead of throwing, so an
            // unresolved binding just hides it.
            if(value == null || value == DependencyProperty.UnsetValue || !(value is RegistrationState))
            {
                return Visibility.Collapsed;
            }

            RegistrationState foundState = (RegistrationState)value;

            // This is a bitwise overlap test, not an equality test. For example,
            // ActivationInstance shows the element for a value of Trial because Trial is one of
            // its mask bits. A mask equal to None never matches.
            if((foundState & State) != RegistrationState.None)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings work with this converter.
            throw new NotImplementedException();
        }

        /// <summary>
        /// These instances are shared, and State has a public setter, so changing one changes every
        /// binding that uses it. ActivationBackInstance differs from ActivationInstance only by
        /// leaving out ExpiredActivation.
        /// </summary>
        public static LicenseStateVisibilityProvider SummaryInstance = new LicenseStateVisibilityProvider(RegistrationState.Summary);
        public static LicenseStateVisibilityProvider ActivationInstance = new LicenseStateVisibilityProvider(RegistrationState.Trial | RegistrationState.NotActivated | RegistrationState.ExpiredActivation);
        public static LicenseStateVisibilityProvider ActivationBackInstance = new LicenseStateVisibilityProvider(RegistrationState.Trial | RegistrationState.NotActivated);
    }
}
