/*
 * Rebuilds a StaticString from the String attribute written by StaticStringWriter.
 */
using System.Collections.Specialized;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.UalClient;

using Prism.Runtime.Common.Serialization;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	/// <summary>
	///   Serialization Reader for <see cref="StaticString"/>.
	/// </summary>
	public class StaticStringReader : GenericReader
	{
		protected override object ReadContent(SerializationContext context, NameValueCollection startElementAttributes)
		{
			// A missing attribute gives null, which is passed to the StaticString constructor
			// unchanged.
			string staticString	= startElementAttributes[StaticStringWriter.ATTR_STRING];
			return new StaticString(staticString);
		}
	}
}
