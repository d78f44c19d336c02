/*
 * Exception thrown by TryCreate when a CustomApp handler cannot be resolved.
 */
using System;

namespace Prism.Web
{
	public class ManifestNotFoundException : Exception
	{
		public ManifestNotFoundException(string message)
			: base(message)
		{
		}
	}
}
