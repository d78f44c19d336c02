using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.UalClient;

using Prism.Runtime.Common.Serialization;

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
		/// The value is written with the culture-dependent double.ToString; with a comma decimal
		/// culture 1.5 becomes "1,5", which only reads back under a matching culture.
		/// </summary>
		protected override bool WriteStartElementAttributes(object o, SerializationContext context, SerializationType type)
		{
			StaticNumber staticNumber = (StaticNumber) o;

			xtw.WriteAttributeString(ATTR_NUMBER, ((double) staticNumber).ToString());

			return false;
		}
		
	}
}
