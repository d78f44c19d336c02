/*
 * Exception that carries only a message, for a source not found.
 */
using System;

namespace Prism.Web
{
	public class SourceNotFoundException : Exception
	{
		public SourceNotFoundException(string message)
			: base(message)
		{
		}
	}
}
