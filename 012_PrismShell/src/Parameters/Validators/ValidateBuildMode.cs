	/*
	 * Turns a build-mode word into a ProcessType value and rejects anything else.
	 */
	using RenneTia.Shared.Types;

	namespace Prism.Shell.Parameters.Validators
	{
	    public class ValidateBuildMode : IParameterValueValidator
	    {
	        public ParameterValidationResult Validate(Parameter parameter, object value)
	        {
	            var buildModeStr = value as string;
	            // Matching is exact and case-sensitive, so "Full", null or a non-string value all
	            // fall through to null and get the BuildMode_Unexpected error.
	            var type = buildModeStr == "full" ? (ProcessType?)ProcessType.Full :
	                       buildModeStr == "changes" ? ProcessType.DataUpdate :
	                       buildModeStr == "restart" ? ProcessType.DataRestart :
	                       buildModeStr == "metadataonly" ? ProcessType.MetaDataUpdate : null;

	            if(type == null)
	                return ParameterValidationResult.CreateError(Resources.ValidationErrors.BuildMode_Unexpected);

	            // The result carries the ProcessType value, not the original string.
	            return ParameterValidationResult.CreateValid(type);
	        }

	    }
	}
