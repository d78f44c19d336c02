/*
 * Reads a WidgetHeader XML element back into a new WidgetHeaderDocument. The document is attached
 * to a parent ElementWithHeaderDocument when the first constructor supplied one; otherwise it is
 * created from the environment alone. History is read only when it is enabled.
 */
using System;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Serialization
{
    public class ElementHeaderReader:Prism.Runtime.AES.Serialization.DocumentReader
    {
        public ElementHeaderReader(string ssid,LanveRel.InformationSharing.Documents.ElementWithHeaderDocument parentDocument,
            bool shouldSerializeHistoy):
            base(ssid,parentDocument.GetEnvironment(),parentDocument,shouldSerializeHistoy)
        {
        }

        public ElementHeaderReader(string ssid,
            Prism.Runtime.AES.Host.Environment environment, bool shouldSerializeHistoy) :
            base(ssid, environment, shouldSerializeHistoy)
        {
        }

        public override void  ReadElement(System.Xml.XmlTextReader reader)
        {
	        // The node is checked before any values are read, so that a wrong element fails early.
	        base.VerifyNode(reader, "WidgetHeader");

            // This fills values, including the "did" entry used as the new document's identifier.
            this.DeserializeRequiredValues(reader);
            
            // The parent is null only when the second constructor was used.
            if (this.parentDocument == null)
                this.objectToRead = this.newDocument = new WidgetHeaderDocument(this.environment,
                    (string)this.values["did"]);
            else
                this.objectToRead = this.newDocument = new WidgetHeaderDocument(
                    this.parentDocument as ElementWithHeaderDocument,
                    (string)this.values["did"]);

	        if (this.IsDeserializeHistory)
	        {
		        this.DeserializeHistory(reader);
		        // The reader skips to the header's end tag so that the following Read moves past
		        // the whole element.
		        base.ReadTo(reader, "WidgetHeader", System.Xml.XmlNodeType.EndElement);
	        }

            // Go to the next node
            reader.Read();
        }

    }
}
