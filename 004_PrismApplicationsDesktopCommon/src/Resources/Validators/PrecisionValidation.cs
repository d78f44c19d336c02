/*
 * Validation rule that fails with a localized empty-value message when the value is null, unset or
 * blank after trimming; it checks only for presence, not numeric content.
 */
#region

using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Prism.Applications.Desktop.Common.Resources.Localized;

#endregion

namespace Prism.Applications.Desktop.Common.Resources.Validators
{
    public class PrecisionValidation : ValidationRule
    {
        public static PrecisionValidation Instance = new PrecisionValidation();

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // The order matters: null and unset are tested before the string cast, and "  " trims
            // to empty and fails.
            if (value == null || value == DependencyProperty.UnsetValue || string.IsNullOrEmpty(((string) value).Trim()))
                return new ValidationResult(false, DataFormatting.error_emptyValue);
            return ValidationResult.ValidResult;
        }
    }
}
