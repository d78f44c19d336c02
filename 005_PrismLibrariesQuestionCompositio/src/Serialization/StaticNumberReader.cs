using System;
using System.Collections.Specialized;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.UalClient;

using Prism.Runtime.Common.Serialization;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	/// <summary>
	///   Serialization Reader for <see cref="StaticNumber"/>.
	/// </summary>
	public class StaticNumberReader : GenericReader
	{

		protected override object ReadContent(SerializationContext context, NameValueCollection startElementAttributes)
		{
			string staticNumber = startElementAttributes[StaticNumberWriter.ATTR_NUMBER];
			return new StaticNumber(Convert.ToDouble(staticNumber));
		}
				
	}
}
