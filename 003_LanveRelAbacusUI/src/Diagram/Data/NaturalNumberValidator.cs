/*
 * A validation rule that accepts only text that parses as a whole number from 1 up to the 32-bit
 * int maximum of 2147483647. A shared instance is available for bindings.
 */
using System.Globalization;
using System.Windows.Controls;

using LanveRel.Abacus.UI.Diagram.Views;

namespace LanveRel.Abacus.UI.Diagram.Data
{
    public class NaturalNumberValidator : ValidationRule
    {
        #region Singleton

        /// <summary>
        /// Gets the singleton instance of <see cref="NaturalNumberValidator"/>.
        /// </summary>
        public static readonly NaturalNumberValidator Instance = new NaturalNumberValidator ();
        #endregion

        #region Constructors / Finalizer

        public NaturalNumberValidator ()
        {
        }
        #endregion


        /// <summary>
        /// The value must be a string or null; any other type fails at the cast. The checks run in
        /// order: empty text, parse failure, then values below 1. For example, "0" gets the
        /// non-negative message and "42" is valid.
        /// </summary>
        public override ValidationResult Validate (object value, CultureInfo cultureInfo)
        {
            var val = (string) value;
            int tempVal = 0;
            ValidationResult validationResult = null;
            if (string.IsNullOrEmpty (val))
            {
                validationResult = new ValidationResult (false, Resources.Localized.Diagram.ColumnEditor_ValidationError_NaturalNumber_EmptyValue);
            }
            else if (!int.TryParse (val, out tempVal))
            {
                validationResult = new ValidationResult (false,
                                                         string.Format (
                                                             Resources.Localized.Diagram.ColumnEditor_ValidationError_NaturalNumber_DigitsOnly, val));
            }
            else if (tempVal < 1)
            {
                validationResult = new ValidationResult (false,
                                                         string.Format (
                                                             Resources.Localized.Diagram.ColumnEditor_ValidationError_NaturalNumber_NonNegative, val));
            }
            else
            {
                validationResult = ValidationResult.ValidResult;
            }

            return validationResult;
        }
    }
}
