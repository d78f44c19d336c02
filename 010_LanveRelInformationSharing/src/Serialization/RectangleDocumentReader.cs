/*
 * Rebuilds a rectangle document from XML. On a RectangleDocument element, ReadElement reads the
 * required values and creates the document with the stored did. It then fills in the values and
 * custom nodes, reads history when enabled, and moves the reader past the closing tag.
 */
using System.Xml;

using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Serialization
{
	public class RectangleDocumentReader : ElementWithHeaderDocumentReader
	{
		public RectangleDocumentReader(string ssid, Environment environment, IContext parentDocument)
			: base(ssid, environment, parentDocument)
		{
		}

		public RectangleDocumentReader(string ssid, Environment environment, IContext parentDocument, bool shouldDeserializeHistory)
			: base(ssid, environment, parentDocument, shouldDeserializeHistory)
		{
		}

		public RectangleDocumentReader(string ssid, Environment environment)
			: base(ssid, environment)
		{
		}

		#region IInformationElementSerializer Members
	
		public override void ReadElement(XmlTextReader reader)
		{
			// Any other element name is ignored, and the reader is not advanced.
			if (reader.Name.Equals("RectangleDocument"))
			{
				DeserializeRequiredValues(reader);
				
				RectangleDocument document;
				// With no parent, the document is created in the environment. Otherwise it is
				// created under the parent, cast through PageDocument.
				if (parentDocument == null)
				{
					document = new RectangleDocument(environment, (string)values["did"]);
				}
				else
				{
					document = new RectangleDocument((parentDocument as PageDocument) as IContext, (string)values["did"]);
				}
				objectToRead = newDocument = document;
				// IsInitializing stays true while values, custom nodes and history are applied,
				// and is cleared only after the end tag is reached.
				document.IsInitializing = true;
				SetDocumentValues();
				DeserializeCustomNodes(reader, document);

				if (IsDeserializeHistory)
					DeserializeHistory(reader);

				this.ReadAfter(reader, "RectangleDocument", XmlNodeType.EndElement);
				document.IsInitializing = false;
			}
		}

		
		#endregion
	}
}
