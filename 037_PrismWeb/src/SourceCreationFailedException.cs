/*
 * Exception that wraps the inner exception from a failed source creation.
 */
using System;

namespace Prism.Web
{
	public class SourceCreationFailedException : Exception
	{
		public SourceCreationFailedException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
