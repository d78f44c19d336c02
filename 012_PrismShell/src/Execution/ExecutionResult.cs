	using System;
	using Prism.Runtime.Base.Exceptions;
	using Prism.Runtime.Base.Serialization;
	
	namespace Prism.Shell.Execution
	{
	    /// <summary>
	    /// Represents the results of an execution of a particular <see cref="ExecutionMethod"/>
	    /// </summary>
	    public sealed class ExecutionResult
	    {
	        /// <summary>
	        /// Instances exist only through the factories, so IsError and the payload stay
	        /// consistent.
	        /// </summary>
	        private ExecutionResult() { }
	
	        /// <summary>
	        /// Gets result of execution if there was no error (<see cref="IsError"/> was false)
	        /// </summary>
	        public Object Result { get; private set; }
	
	        /// <summary>
	        /// Gets error message if <see cref="IsError"/> flag is true
	        /// </summary>
	        public bool IsError { get; private set; }
	
	        /// <summary>
	        /// Gets an error message if there was an error (<see cref="IsError"/> was true)
	        /// </summary>
	        public string ErrorMessage { get; private set; }
	
	
	        /// <summary>
	        /// Create an instance of <see cref="ExecutionResult"/> that represents an error
	        /// </summary>
	        /// <param name="message">Message to be associated with this results instance</param>
	        /// <returns>Instance of an error results</returns>
	        public static ExecutionResult CreateError(string message)
	        {
	            // Result stays null on errors.
	            return new ExecutionResult()
	            {
	                IsError = true,
	                ErrorMessage = message
	            };
	        }
	
	
	        /// <summary>
	        /// Create an instance of <see cref="ExecutionResult"/> that represents a valid result
	        /// </summary>
	        /// <param name="result">The result as will be encapsalted by this <see cref="ExecutionResult"/> instance</param>
	        /// <returns>Instance of a valid results</returns>
	        public static ExecutionResult CreateValid(object result = null)
	        {
	            // A null result is still a success, because IsError is false.
	            return new ExecutionResult()
	            {
	                Result = result
	            };
	        }
	
	    }
	}
