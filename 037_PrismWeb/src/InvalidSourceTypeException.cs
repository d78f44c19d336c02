/*
 * Exception that carries only a message, for an invalid source type.
 */
using System;

namespace Prism.Web
{
	public class InvalidSourceTypeException : Exception
	{
		public InvalidSourceTypeException(string message)
			: base(message)
		{
		}
	}
}
