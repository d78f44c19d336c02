/*
 * Writes a StaticBoolean as a StaticBoolean element whose single Boolean attribute holds the
 * value.
 */
using System;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.UalClient;

using Prism.Runtime.Common.Serialization;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	/// <summary>
	///   Serialization Writer for <see cref="StaticBoolean"/>.
	/// </summary>
	public class StaticBooleanWriter : GenericWriter
	{

		internal const string START_ELEMENT						= "StaticBoolean";

		internal const string ATTR_BOOLEAN						= "Boolean";


		public StaticBooleanWriter()
		{
		}

		protected override void WriteStartElement(object o, SerializationContext context, SerializationType type)
		{
			xtw.WriteStartElement(START_ELEMENT);
		}

		protected override bool WriteStartElementAttributes(object o, SerializationContext context, SerializationType type)
		{
			StaticBoolean staticBoolean = (StaticBoolean) o;

			// The value is taken through the explicit bool conversion and written as True or
			// False, the form StaticBooleanReader parses.
			xtw.WriteAttributeString(ATTR_BOOLEAN, ((bool) staticBoolean).ToString());

			// Returns false, since the attribute already holds the whole value.
			return false;
		}

	}
}
