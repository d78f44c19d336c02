/*
 * Exception type for provider errors. It can be built with no arguments or with a message passed
 * on to the base Exception.
 */
using System;

namespace Prism.Runtime.UAS.Providers
{
	#region Class UalProviderException
	/// <summary>
	/// Summary description for UalProviderException.
	/// </summary>
	public class UalProviderException : Exception
	{
		public UalProviderException() 
		{
		}

		public UalProviderException(string message) 
			: base(message)
		{
		}
	}
	#endregion Class UalProviderException
}
