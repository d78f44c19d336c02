/*
 * Writes one value range as a Value element with its index and unmasked value, plus a
 * Range.DataBoundStyle child when a style is set; a null range writes nothing.
 */
using System;
using Prism.Runtime.Common.Serialization;
using System.Xml;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.GridServices
{
	public class ValueRangeWriter
	{        
		public static string VALUE_TAG = "Value";



		public ValueRangeWriter()
		{
		}

		public void Serialize(ValueRange vRange, string index, XmlTextWriter xtw)
		{
			if (vRange == null)
				return;

			xtw.WriteStartElement(ValueRangeWriter.VALUE_TAG);
			xtw.WriteAttributeString("index", index);
			xtw.WriteAttributeString("value", vRange.UnMaskedValue);
			// ValueRangesReader attaches this wrapped style to the value read just before it.
			if (vRange.DataBoundStyle != null)
			{
				xtw.WriteStartElement("Range.DataBoundStyle");
				vRange.DataBoundStyle.GetXml().WriteTo(xtw);
				xtw.WriteEndElement();
			}
			xtw.WriteEndElement();
		}
	}
}
