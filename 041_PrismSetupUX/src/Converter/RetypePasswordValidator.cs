using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Prism.Setup.UX.ViewModel;

namespace Prism.Setup.UX.Converter
{
    /// <summary>
    /// Validates the retyped password against the password on the LicenseViewModel and reports
    /// either an error text or an open flag, depending on Mode.
    /// </summary>
    public class RetypePasswordValidator : IMultiValueConverter
    {
        /// <summary>
        /// Error mode returns a message string, or string.Empty when there is no error.
        /// </summary>
        public static RetypePasswordValidator ErrorInstance = new RetypePasswordValidator(Modes.Error);
        /// <summary>
        /// IsOpen mode returns true when there is an error to show and false otherwise.
        /// </summary>
        public static RetypePasswordValidator IsOpenInstance = new RetypePasswordValidator(Modes.IsOpen);
        
        public enum Modes
        {
            Error,
            IsOpen
        }

        #region Mode
        /// <summary>
        /// The _mode
        /// </summary>
        private Modes _mode;
        /// <summary>
        /// The mode
        /// </summary>
        public Modes Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }
        #endregion

        public RetypePasswordValidator(Modes mode)
        {
            Mode = mode;
        }

        /// <summary>
        /// Gets the success result[false or string.Empty].
        /// </summary>
        /// <returns>The success result.</returns>
        public object GetSuccessResult()
        {
            // In IsOpen mode "no error" is false; in Error mode it is an empty string.
            if (Mode == Modes.IsOpen)
                return false;
            return string.Empty;
        }

        /// <summary>
        ///   Converts source values to a value for the binding target. The data binding engine calls this method when it propagates the values from source bindings to the binding target.</summary>
        /// <param name="values">The array of values that the source bindings in the <see cref="T:System.Windows.Data.MultiBinding" /> produces. The value <see cref="F:System.Windows.DependencyProperty.UnsetValue" /> indicates that the source binding has no value to provide for conversion.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        ///   A converted value.If the method returns null, the valid null value is used.A return value of <see cref="T:System.Windows.DependencyProperty" />.<see cref="F:System.Windows.DependencyProperty.UnsetValue" />
        ///   indicates that the converter did not produce a value, and that the binding will use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue" /> if it is available, or else will use the default value.A return value of <see cref="T:System.Windows.Data.Binding" />.<see cref="F:System.Windows.Data.Binding.DoNothing" />
        ///   indicates that the binding does not transfer the value or use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue" /> or the default value.</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Missing view model, missing bools, or any false bool means nothing is reported, so
            // the result is the no-error value rather than an error.
            if (values == null ||
                (values == DependencyProperty.UnsetValue) ||
                (values.OfType<LicenseViewModel>().Count() == 0) ||
                (values.OfType<bool>().Count() == 0) ||
                (values.OfType<bool>().Any(b => !b)))
                return GetSuccessResult();

            var vm = values.OfType<LicenseViewModel>().First();
            // The retyped password is only judged once the first password is valid (at least 8
            // characters) and the retype field is not blank, so the first field's own error takes
            // priority.
            if (vm.LicenseRegistrationState != RegistrationState.NewUser || // only in new user mode
                String.IsNullOrWhiteSpace(vm.Password) || // make sure password is filled & valid
                (vm.Password.Length < 8) ||
                String.IsNullOrWhiteSpace(vm.RetypePassword))
                return GetSuccessResult();

            // The length check comes before the match check, so a short retype reports a length
            // error even if it also differs.
            if (vm.RetypePassword.Length < 8)
            {
                if (Mode == Modes.IsOpen)
                    return true;
                else
                    return Resources.Localized.Validation.error_passwordLength;
            }

            // The comparison is ordinal and case-sensitive.
            if (vm.RetypePassword != vm.Password)
            {
                if (Mode == Modes.IsOpen)
                    return true;
                else
                    return Resources.Localized.Validation.error_passwordNotMuch;
            }

            return GetSuccessResult();
        }

        /// <summary>
        ///   Converts a binding target value to the source binding values.</summary>
        /// <param name="value">The value that the binding target produces.</param>
        /// <param name="targetTypes">The array of types to convert to. The array length indicates the number and types of values that are suggested for the method to return.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        ///   An array of values that have been converted from the target value back to the source values.</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
