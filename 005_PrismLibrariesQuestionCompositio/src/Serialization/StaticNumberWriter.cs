using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.UalClient;

using Prism.Runtime.Common.Serialization;

using System.Globalization;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	/// <summary>
	///   Serializer for <see cref="StaticNumber"/>.
	/// </summary>
	public class StaticNumberWriter : GenericWriter
	{
		internal const string START_ELEMENT						= "StaticNumber";

		internal const string ATTR_NUMBER						= "Number";


		public StaticNumberWriter()
		{
		}

		protected override void WriteStartElement(object o, SerializationContext context, SerializationType type)
		{
			xtw.WriteStartElement(START_ELEMENT);
		}

		/// <summary>
		/// The value is written with the invariant culture, so 1.5 is always stored as "1.5"
		/// whatever the current culture.
		/// </summary>
		protected override bool WriteStartElementAttributes(object o, SerializationContext context, SerializationType type)
		{
			StaticNumber staticNumber = (StaticNumber) o;

			xtw.WriteAttributeString(ATTR_NUMBER, ((double) staticNumber).ToString("R", CultureInfo.InvariantCulture));

			return false;
		}
		
	}
}
