	/*
	 * Accepts a value only when it is a non-empty string naming an existing file, and passes the
	 * original value through unchanged.
	 */
	using System.IO;
	
	namespace Prism.Shell.Parameters.Validators
	{
	    public class ValidateFileExists : IParameterValueValidator
	    {
	        public ParameterValidationResult Validate(Parameter parameter, object value)
	        {
	            var filePath = value as string;
	            // A non-string value also lands here, since the as cast gives null.
	            if (string.IsNullOrEmpty(filePath))
	            {
	                return ParameterValidationResult.CreateError(Resources.ValidationErrors.String_NonEmpty);
	            }
	
	            if (!File.Exists(filePath))
	            {
	                return ParameterValidationResult.CreateError(
	                        string.Format(Resources.ValidationErrors.File_NotFound, filePath));
	            }
	            return ParameterValidationResult.CreateValid(value);
	        }
	
	    }
	}
