/*
 * Message-only exception raised when the assembly an embedded folder names cannot be found.
 */
using System;

namespace Prism.Web
{
	public class AssemblyNotFoundException : Exception
	{
		public AssemblyNotFoundException(string message) : base(message) { }
	}
}
