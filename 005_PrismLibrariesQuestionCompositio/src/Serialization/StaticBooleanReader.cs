/*
 * Rebuilds a StaticBoolean from the Boolean attribute written by StaticBooleanWriter.
 */
using System;
using System.Collections.Specialized;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.UalClient;

using Prism.Runtime.Common.Serialization;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	/// <summary>
	///   Serialization Reader for <see cref="StaticBoolean"/>.
	/// </summary>
	public class StaticBooleanReader : GenericReader
	{
		protected override object ReadContent(SerializationContext context, NameValueCollection startElementAttributes)
		{
			// Convert.ToBoolean turns a missing attribute into false and throws FormatException on
			// any text other than true or false in any letter case.
			string staticBoolean = startElementAttributes[StaticBooleanWriter.ATTR_BOOLEAN];
			return new StaticBoolean(Convert.ToBoolean(staticBoolean));
		}
	}
}
