using System;
using System.Windows.Controls;

namespace LanveRel.IntelliAppServices.Parameters
{
    /// <summary>
    /// This class is basically the same as the WPF's validation result. 
    /// Conversion operators are defined so the client code can be free from referencing PresentationFramework only for ValidationResult class.
    /// </summary>
    public class IntelliValidationResult
    {
        public IntelliValidationResult(bool isValid, Object errorContent)
        {
            IsValid = isValid;
            ErrorContent = errorContent;
        }

        public object ErrorContent { get; private set; }

        public bool IsValid { get; private set; }

        /// <summary>
        /// Conversion operator to ValidationResult
        /// </summary>
        public static implicit operator ValidationResult(IntelliValidationResult a)
        {
            return new ValidationResult(a.IsValid, a.ErrorContent);
        }

        /// <summary>
        /// Conversion operator from ValidationResult
        /// </summary>
        public static implicit operator IntelliValidationResult(ValidationResult a)
        {
            return new IntelliValidationResult(a.IsValid, a.ErrorContent);
        }

        /// <summary>
        /// Returns a new instance on every access, so compare IsValid rather than references.
        /// </summary>
        public static IntelliValidationResult ValidResult { get { return new IntelliValidationResult(true, null); } }
    }
}
