/*
 * Validation rule that hands each value to a callback supplied by the caller and returns whatever
 * ValidationResult it gives. This lets one class host ad hoc rules without a subclass for each
 * rule.
 */
using System;
using System.Windows.Controls;

using Prism.Runtime.Base;

using Prism.Dravovex.Resources.Localized;

namespace Prism.Dravovex
{
    public class GenericValidator : ValidationRule
    {
        #region Constructors

        public GenericValidator(GenericArgReturnCallback<Object, ValidationResult> validationCallback)
        {
            this.ValidationCallback = validationCallback;
        }
        #endregion Constructors

        #region Properties
        public GenericArgReturnCallback<Object, ValidationResult> ValidationCallback
        {
            get;
            set;
        }
        #endregion Properties

        #region Public Methods

        /// <summary>
        /// With no callback, every value passes. The culture argument is not passed on to the
        /// callback.
        /// </summary>
        public override ValidationResult Validate(Object value, System.Globalization.CultureInfo cultureInfo)
        {
            if(this.ValidationCallback == null)
                return ValidationResult.ValidResult;
            return this.ValidationCallback(value);
        }
        #endregion Public Methods
    }
}
