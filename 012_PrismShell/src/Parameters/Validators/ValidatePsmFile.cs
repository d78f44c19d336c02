	/*
	 * Checks a path in three steps and stops at the first failure: it must be a non-empty string,
	 * name an existing file, and pass CompoundStorage.IsCompound.
	 */
	using System.IO;
	using Prism.Runtime.Common.Serialization.Compound;
	
	namespace Prism.Shell.Parameters.Validators
	{
	    public class ValidatePsmFile : IParameterValueValidator
	    {
	        public ParameterValidationResult Validate(Parameter parameter, object value)
	        {
	            var uri = value as string;
	            if (string.IsNullOrEmpty(uri))
	            {
	                return ParameterValidationResult.CreateError(Resources.ValidationErrors.String_NonEmpty);
	            }
	
	            if (!File.Exists(uri))
	            {
	                return ParameterValidationResult.CreateError(
	                        string.Format(Resources.ValidationErrors.File_NotFound, uri));
	            }
	
	            // IsCompound is reached only for a file known to exist, so its error stays
	            // distinct from the not-found one.
	            if (!CompoundStorage.IsCompound(uri))
	            {
	                return ParameterValidationResult.CreateError(string.Format(Resources.ValidationErrors.File_InvalidPsm, uri));
	            }
	
	            return ParameterValidationResult.CreateValid(value);
	        }
	
	    }
	}
