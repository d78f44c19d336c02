	
	/*
	 * Accepts any non-empty string; null, "" and values that are not strings at all get the
	 * String_NonEmpty error.
	 */
	namespace Prism.Shell.Parameters.Validators
	{
	    public class ValidateNonEmptyString : IParameterValueValidator
	    {
	        public ParameterValidationResult Validate(Parameter parameter, object value)
	        {
	            var str = value as string;
	            if (string.IsNullOrEmpty(str))
	            {
	                return ParameterValidationResult.CreateError(Resources.ValidationErrors.String_NonEmpty);
	            }
	
	            return ParameterValidationResult.CreateValid(value);
	        }
	
	    }
	}
