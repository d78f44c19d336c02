/*
 * Exception raised by the embedded database code, for example when a named embedded table does not
 * exist.
 */
using System;

namespace Prism.Libraries.QuestionComposition.EmbeddedDatabase
{
	public class EmbeddedDbException : Exception
	{
		public EmbeddedDbException() : base() {}
		public EmbeddedDbException(string message) : base(message) {}
	}
}
