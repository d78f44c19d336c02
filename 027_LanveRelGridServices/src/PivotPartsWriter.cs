/*
 * Serializes a table of pivot positions and rectangles as a RectangleParts element that records
 * the number of entries. Each entry becomes a RectanglePart with the pivot's X and Y location and
 * the rectangle's top, left, width and height.
 */
#region Using Directives

using System;
using Prism.Runtime.Common.Serialization;
using System.Drawing;
using System.Xml;
using System.Collections;

#endregion

namespace LanveRel.GridServices
{
	public class PivotPartsWriter : AbstractWriter
	{
		public const string VALUES_TAG = "RectangleParts";
		public const string VALUE_TAG = "RectanglePart";

		protected Hashtable values;

		public PivotPartsWriter(Hashtable rects)
			: base("SSID", rects)
		{
			values = rects;
			this.StartElement = ValueRangesWriter.VALUES_TAG;
		}

		protected override void serializeObject(XmlTextWriter xtw)
		{
			IDictionaryEnumerator idi = this.values.GetEnumerator();
			xtw.WriteStartElement(VALUES_TAG);
			xtw.WriteAttributeString("CountOfRects", values.Count.ToString());

			while (idi.MoveNext())
			{
				// Each value must be a boxed Rectangle, or the unboxing cast throws.
				Rectangle rect = (Rectangle)idi.Value;
				// Keys are "x,y" strings: key "3,5" gives PivotXLocation 3 and PivotYLocation 5,
				// and a key without a comma fails at index 1.
				string[] pivotAddresses = idi.Key.ToString().Split(',');

				xtw.WriteStartElement(VALUE_TAG);

				xtw.WriteAttributeString("PivotXLocation", pivotAddresses[0]);
				xtw.WriteAttributeString("PivotYLocation", pivotAddresses[1]);

				xtw.WriteAttributeString("Top", rect.Top.ToString());
				xtw.WriteAttributeString("Left", rect.Left.ToString());
				xtw.WriteAttributeString("Width", rect.Width.ToString());
				xtw.WriteAttributeString("Height", rect.Height.ToString());

				xtw.WriteEndElement();
			}
			xtw.WriteEndElement();
		}
	}
}
