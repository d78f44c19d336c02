/*
 * Validation rule that rejects null or empty text with a localized empty-name message; a shared
 * static instance is exposed.
 */
#region

using System.Globalization;
using System.Windows.Controls;
using Prism.Applications.Desktop.Common.Resources.Localized;

#endregion

namespace Prism.Applications.Desktop.Common.Resources.Validators
{
    public class NonEmptyStringValidator : ValidationRule
    {
        public static NonEmptyStringValidator Instance = new NonEmptyStringValidator();

        public NonEmptyStringValidator()
        {
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // The as cast turns non-string values into null, so they fail too; whitespace-only
            // text such as " " passes.
            if (string.IsNullOrEmpty(value as string))
                return new ValidationResult(false, DataFormatting.Error_EmptyName);
            return new ValidationResult(true, null);
        }
    }
}
