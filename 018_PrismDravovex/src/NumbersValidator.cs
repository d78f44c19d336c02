/*
 * Three validation rules for numeric text fields, from loosest to strictest: any double, any
 * 32-bit integer, and integers of at least one. Each rule casts the value to a string and rejects
 * null or empty text first, then text that fails to parse. The messages come from the localized
 * Validation resources, and each rule exposes a shared Instance that keeps no state.
 */
using System;
using System.Windows.Controls;

using Prism.Dravovex.Resources.Localized;
using Validation = Prism.Dravovex.Resources.Localized.Validation;

namespace Prism.Dravovex
{
    public class NumbersValidator : ValidationRule
    {
        #region Constructors

        public NumbersValidator()
        {
        }
        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Double.TryParse uses the current culture, not the cultureInfo argument. It accepts
        /// signs, thousands separators and exponents, so "1e3" passes, and "-2.5" passes where the
        /// culture uses a decimal point.
        /// </summary>
        public override ValidationResult Validate(Object value, System.Globalization.CultureInfo cultureInfo)
        {
            // This is a direct cast, so a value that is not a string throws InvalidCastException,
            // while null passes and is reported as empty.
            String numericalValue = (String)value;
            Double result = 0;
            ValidationResult validationResult = null;

            if(String.IsNullOrEmpty(numericalValue))
            {
                validationResult = new ValidationResult(false, Validation.NaturalNumber_EmptyValue);
            }
            else if(Double.TryParse(numericalValue, out result) == false)
            {
                validationResult = new ValidationResult(false, String.Format(Validation.NaturalNumber_DigitsOnly, numericalValue));
            }
            else
            {
                validationResult = ValidationResult.ValidResult;
            }
            return validationResult;
        }

        #endregion Public Methods

        #region Fields

        /// <summary>
        /// The rule keeps no state, so one shared instance serves every binding.
        /// </summary>
        public static readonly NumbersValidator Instance = new NumbersValidator();
        #endregion Fields
    }

    public class IntegerNumbersValidator : ValidationRule
    {
        #region Constructors

        public IntegerNumbersValidator()
        {
        }
        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Int32.TryParse with its defaults allows spaces around the text and a leading sign. It
        /// allows no decimal point, exponent or separators, so "1e3" and "2.0" fail, and so does
        /// "2147483648", which overflows Int32.
        /// </summary>
        public override ValidationResult Validate(Object value, System.Globalization.CultureInfo cultureInfo)
        {
            String numericalValue = (String)value;
            Int32 result = 0;
            ValidationResult validationResult = null;

            if (String.IsNullOrEmpty(numericalValue))
            {
                validationResult = new ValidationResult(false, Validation.NaturalNumber_EmptyValue);
            }
            else if (Int32.TryParse(numericalValue, out result) == false)
            {
                validationResult = new ValidationResult(false, String.Format(Validation.NaturalNumber_DigitsOnly, numericalValue));
            }
            else
            {
                validationResult = ValidationResult.ValidResult;
            }
            return validationResult;
        }

        #endregion Public Methods

        #region Fields

        public static readonly IntegerNumbersValidator Instance = new IntegerNumbersValidator();
        #endregion Fields
    }

    public class NaturalNumbersValidator : ValidationRule
    {
        #region Constructors

        public NaturalNumbersValidator()
        {
        }
        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// Adds a lower bound after parsing: "0" and "-5" fail with the NonNegative message, and
        /// "1" passes. Because of this order, text that does not parse never reaches the bound
        /// check.
        /// </summary>
        public override ValidationResult Validate(Object value, System.Globalization.CultureInfo cultureInfo)
        {
            String naturalNumber = (String)value;
            Int32 result = 0;
            ValidationResult validationResult = null;

            if(String.IsNullOrEmpty(naturalNumber))
            {
                validationResult = new ValidationResult(false, Validation.NaturalNumber_EmptyValue);
            }
            else if(Int32.TryParse(naturalNumber, out result) == false)
            {
                validationResult = new ValidationResult(false, String.Format(Validation.NaturalNumber_DigitsOnly, naturalNumber));
            }
            else if(result < 1)
            {
                validationResult = new ValidationResult(false, String.Format(Validation.NaturalNumber_NonNegative, naturalNumber));
            }
            else
            {
                validationResult = ValidationResult.ValidResult;
            }
            return validationResult;
        }

        #endregion Public Methods

        #region Fields

        public static readonly NaturalNumbersValidator Instance = new NaturalNumbersValidator();
        #endregion Fields
    }
}
