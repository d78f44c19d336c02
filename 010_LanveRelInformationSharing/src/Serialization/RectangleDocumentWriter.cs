/*
 * Writes a rectangle document to XML under a RectangleDocument start element: the required values,
 * then the custom data, then the history when enabled.
 */
using System.Xml;

using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Serialization
{
	public class RectangleDocumentWriter : ElementWithHeaderDocumentWriter
	{
		public RectangleDocumentWriter(string ssid, RectangleDocument document)
			: base(ssid, document)
		{
			StartElement = "RectangleDocument";
		}

		public RectangleDocumentWriter(string ssid, RectangleDocument document, bool shouldSerializeHistory)
			: base(ssid, document, shouldSerializeHistory)
		{
			StartElement = "RectangleDocument";
		}

		#region IInformationElementSerializer Members

		/// <summary>
		/// Unlike the indicator writer, these steps are not wrapped in a Begin/EndDataSerialization
		/// pair.
		/// </summary>
		protected override void serializeObject(XmlTextWriter xtw)
		{
			serializeRequiredValues(xtw);
			SerializeCustomData(xtw);

			if (ShouldSerializeHistory)
				serializeHistory(xtw);
		}
		#endregion
	}
}
