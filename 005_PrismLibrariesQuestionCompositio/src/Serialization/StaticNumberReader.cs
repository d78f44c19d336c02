using System;
using System.Collections.Specialized;
using System.Globalization;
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
			// The writer uses the invariant culture; text that does not parse that way comes from
			// an older file written with the current culture.
			double number;
			if (!double.TryParse(staticNumber, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				number = Convert.ToDouble(staticNumber);
			return new StaticNumber(number);
		}
				
	}
}
