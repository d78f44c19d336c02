/*
 * A validation rule that accepts only text that parses as a whole number of 1 or more within the
 * range of a 64-bit long. A shared instance is available for bindings.
 */
using System.Globalization;
using System.Windows.Controls;

using LanveRel.Abacus.UI.Diagram.Views;

namespace LanveRel.Abacus.UI.Diagram.Data
{
    public class NaturalLongNumberValidator : ValidationRule
    {
        #region Singleton

        /// <summary>
        /// Gets the singleton instance of <see cref="NaturalLongNumberValidator"/>.
        /// </summary>
        public static readonly NaturalLongNumberValidator Instance = new NaturalLongNumberValidator ();
        #endregion

        #region Constructors / Finalizer

        public NaturalLongNumberValidator ()
        {
        }
        #endregion


        /// <summary>
        /// The value must be a string or null; any other type fails at the cast. The checks run in
        /// order: empty text, parse failure, then values below 1. For example, "0" and "-4" parse
        /// but get the non-negative message, "abc" gets the digits-only message, and "3000000000"
        /// passes because it fits in a long.
        /// </summary>
        public override ValidationResult Validate (object value, CultureInfo cultureInfo)
        {
            var val = (string) value;
            long tempVal = 0;
            ValidationResult validationResult = null;
            if (string.IsNullOrEmpty (val))
            {
                validationResult = new ValidationResult (false, Resources.Localized.Diagram.ColumnEditor_ValidationError_NaturalNumber_EmptyValue);
            }
            else if (!long.TryParse (val, out tempVal))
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
