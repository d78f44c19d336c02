/*
 * Writes the attributes every variable shares, UniqueID, Caption, Description and InputWidgetKey,
 * followed by a DefaultValue child element. The context and serialization type given to the
 * constructor are kept so the default value is serialized with them.
 */
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;

using Prism.Runtime.Common.Serialization;
using System.Xml;
using System;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	/// <summary>
	///   Serializes <see cref="IVariable">variables</see>.
	/// </summary>
	public abstract class VariableWriter : AbstractWriter
	{
		protected SerializationContext context;
		protected SerializationType type;

		public VariableWriter(string ssid, IVariable var, SerializationContext context, SerializationType type)
			: base(ssid, var)
		{
			this.context = context;
			this.type = type;
		}

		#region AbstractWriter members

		protected override void serializeObject(XmlTextWriter xtw)
		{
			IVariable v = (IVariable) ObjectToWrite;

			// Null caption, description and widget key are written as empty strings, so they read
			// back as empty rather than null.
			string caption = (v.Caption == null) ? string.Empty : v.Caption;
			string description = (v.Description == null) ? string.Empty : v.Description;

			xtw.WriteAttributeString("UniqueID", v.UniqueID);
			xtw.WriteAttributeString("Caption", caption);
			xtw.WriteAttributeString("Description", description);
			xtw.WriteAttributeString("InputWidgetKey", (v.InputWidgetKey!=null)?v.InputWidgetKey:String.Empty);


			// The default value serializes itself to an XML string, which is then embedded inside
			// DefaultValue. The element is written even when there is no default, and then stays
			// empty.
			string serializedDefaultValue = string.Empty;
			if (v.DefaultValue != null)
			{
				serializedDefaultValue = ((Prism.Libraries.QuestionComposition.Serialization.ISerializable)v.DefaultValue).Serialize(context, type);
			}
			xtw.WriteStartElement("DefaultValue");
			AddSerializedXmlString(serializedDefaultValue, xtw);
			xtw.WriteEndElement();

		}
		#endregion
	}
}
