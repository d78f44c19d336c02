/*
 * Checks that a bound string is a usable numeric format pattern by formatting a sample double with
 * it. Null or unset values pass, any exception from formatting becomes a failed result with a
 * localized message, and a shared static instance is exposed for reuse.
 */
#region

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Prism.Applications.Desktop.Common.Resources.Localized;

#endregion

namespace Prism.Applications.Desktop.Common.Resources.Validators
{
    public class FormatValidation : ValidationRule
    {
        public static FormatValidation Instance = new FormatValidation();

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
                return ValidationResult.ValidResult;
            var format = (string) value;
            ValidationResult result;
            try
            {
                // The formatted text is discarded; only whether this call throws, for example
                // FormatException on a bad pattern, decides the result.
                1234.123.ToString(format);
                result = ValidationResult.ValidResult;
            }
            catch (Exception)
            {
                result = new ValidationResult(false, DataFormatting.error_invalidFormat);
            }
            return result;
        }
    }
}
