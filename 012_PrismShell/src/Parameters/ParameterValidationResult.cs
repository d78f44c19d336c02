	using System;
	
	namespace Prism.Shell.Parameters
	{
	    /// <summary>
	    /// Represents the results of a specific parameter validation
	    /// </summary>
	    public sealed class ParameterValidationResult
	    {
	        /// <summary>
	        /// Built only through the factories below.
	        /// </summary>
	        private ParameterValidationResult() { }
	
	
	        /// <summary>
	        /// Gets validated value of the parameter, same as direct value in case of <see cref="IsError"/> flag is false
	        /// </summary>
	        public Object Result { get; private set; }
	
	        /// <summary>
	        /// Gets an indicator to the error flag that occured
	        /// </summary>
	        public bool IsError { get; private set; }
	
	        /// <summary>
	        /// Gets an error message back to the user. This message is valid if the <see cref="IsError"/> flag is true.
	        /// </summary>
	        public string ErrorMessage { get; private set; }
	
	
	
	        /// <summary>
	        /// Create an instance of <see cref="ParameterValidationResult"/> that represents an error where the value did not pass the validations
	        /// </summary>
	        /// <param name="message">Message to be associated with this result instance</param>
	        /// <returns></returns>
	        public static ParameterValidationResult CreateError(string message)
	        {
	            // Result is null, so callers must check IsError first.
	            return new ParameterValidationResult()
	            {
	                IsError = true,
	                ErrorMessage = message
	            };
	        }
	
	        /// <summary>
	        /// Create an instance of <see cref="ParameterValidationResult"/> that represents a valid result
	        /// </summary>
	        /// <param name="result">The result as encapsuleted by this <see cref="ParameterValidationResult"/> instance</param>
	        /// <returns></returns>
	        public static ParameterValidationResult CreateValid(object result)
	        {
	            // Result may differ from the raw input. For example, ValidateBuildMode returns a
	            // ProcessType, not the string.
	            return new ParameterValidationResult()
	            {
	                Result = result
	            };
	        }
	    }
	}
