/*
 * Writes a StaticString as a StaticString element whose String attribute holds the text.
 */
using System;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.UalClient;

using Prism.Runtime.Common.Serialization;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	/// <summary>
	///   Serialization Writer for <see cref="StaticString"/>.
	/// </summary>
	public class StaticStringWriter : GenericWriter
	{

		internal const string START_ELEMENT						= "StaticString";

		internal const string ATTR_STRING						= "String";


		public StaticStringWriter()
		{
		}


		protected override void WriteStartElement(object o, SerializationContext context, SerializationType type)
		{
			xtw.WriteStartElement(START_ELEMENT);
		}

		protected override bool WriteStartElementAttributes(object o, SerializationContext context, SerializationType type)
		{
			StaticString staticString = (StaticString) o;
			// The text comes through the explicit string conversion, and XmlTextWriter escapes
			// markup characters in the attribute value. A null value is written as an empty
			// attribute, which reads back as an empty string.
			xtw.WriteAttributeString(ATTR_STRING, (string) staticString);

			return false;
		}


	}
}
