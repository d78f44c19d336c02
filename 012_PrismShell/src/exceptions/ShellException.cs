	/*
	 * Exception type for the shell, carrying no message or data.
	 */
	using System;
	
	namespace Prism.Shell.exceptions
	{
	    public class ShellException : Exception
	    {
	        public ShellException()
	            : base()
	        {
	
	        }
	    }
	}
