/*
 * The base exception for the UalClient namespace. Besides the standard InnerException, it keeps a
 * private copy of the wrapped exception. When only an inner exception is given, the message
 * becomes the full type name of UalException.
 */
using System;

namespace Prism.Libraries.QuestionComposition.UalClient
{

	#region UalException Class

	public class UalException : System.Exception
	{

		private System.Exception innerException = null;

		public UalException(string message) : base(message)
		{
			this.innerException = null;
		}

		public UalException() 
		{
			this.innerException = null;
		}

		/// <summary>
		/// Without an explicit message, the base message is set to the class's full name, so the
		/// wrapped exception's message appears only through InnerException.
		/// </summary>
		public UalException(Exception innerException)
			:base(typeof(UalException).FullName, innerException)
		{
			this.innerException = innerException;
		}
        

		public UalException(string message, Exception innerException)
			:base(message, innerException)
		{
			this.innerException = innerException;
		}
	}

	#endregion

}
