/*
 * Validation rule for a color hex text field. It rejects empty input and any text that
 * ColorTools.IsValidHex refuses, and takes its messages from the ColorPicker localized resources.
 */
using System;
using System.Windows.Controls;

using Prism.Dravovex.Resources.Localized;

namespace Prism.Dravovex
{
    public class ColorHexValidator : ValidationRule
    {
        #region Constructors

        public ColorHexValidator()
        {
        }
        #endregion Constructors

        #region Public Methods

        public override ValidationResult Validate(Object value, System.Globalization.CultureInfo cultureInfo)
        {
            // This is a direct cast, so a value that is not a string throws InvalidCastException,
            // while a null value passes the cast and is reported as empty.
            String hexValue = (String)value;
            ValidationResult result = null;

            if(String.IsNullOrEmpty(hexValue))
            {
                result = new ValidationResult(false, ColorPicker.validation_NonEmptyHexString);
            }
            else if(ColorTools.IsValidHex(hexValue) == false)
            {
                // The rejected text is formatted into the message.
                result = new ValidationResult(false, String.Format(ColorPicker.validation_InvalidHexString, hexValue));
            }
            else
            {
                result = ValidationResult.ValidResult;
            }
            return result;
        }

        #endregion Public Methods

        #region Fields

        /// <summary>
        /// The rule keeps no state, so one shared instance is enough.
        /// </summary>
        public static readonly ColorHexValidator Instance = new ColorHexValidator();
        #endregion Fields
    }
}
