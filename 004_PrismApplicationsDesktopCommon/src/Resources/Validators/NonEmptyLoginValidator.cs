/*
 * Validation rules for login fields that reject null, empty or whitespace-only text. The abstract
 * base does the check, and each subclass supplies only the localized message for its field:
 * address, user or password.
 */
#region

using System.Globalization;
using System.Windows.Controls;
using Prism.Applications.Desktop.Common.Resources.Localized;

#endregion

namespace Prism.Applications.Desktop.Common.Resources.Validators
{
    public  abstract class NonEmptyLoginValidator : ValidationRule
    {
        /// <summary>
        /// Message placed in the failing ValidationResult; each concrete subclass returns its own
        /// localized text.
        /// </summary>
        protected abstract string ErrorMessage { get; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // The direct cast throws InvalidCastException for a non-string value, while null casts
            // to null and fails; input such as "   " also fails.
            if (string.IsNullOrWhiteSpace((string) value))
                return new ValidationResult(false, ErrorMessage);
            return new ValidationResult(true, null);
        }
    }

    public class NonEmptyAddressValidator : NonEmptyLoginValidator
    {
        #region Overrides of NonEmptyLoginValidator

        protected override string ErrorMessage
        {
            get { return Localized.Publish.Error_emptyAddress; }
        }

        #endregion
    }

    public class NonEmptyUserValidator : NonEmptyLoginValidator
    {
        #region Overrides of NonEmptyLoginValidator

        protected override string ErrorMessage
        {
            get { return Localized.Publish.Error_emptyUser; }
        }

        #endregion
    }

    public class NonEmptyPasswordValidator : NonEmptyLoginValidator
    {
        #region Overrides of NonEmptyLoginValidator

        protected override string ErrorMessage
        {
            get { return Localized.Publish.Error_emptyPassword; }
        }

        #endregion
    }
}
