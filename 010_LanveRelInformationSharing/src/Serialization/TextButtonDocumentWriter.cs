/*
 * Writes a TextButtonDocument as a "TextButtonDocument" element containing the base required
 * values, an EmbeddedAction element, the theme, and custom data. History follows only when it was
 * requested. This is the order TextButtonDocumentReader consumes.
 */
using System.Xml;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices.Serialization;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Serialization;
using Environment=Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Serialization
{
    public class TextButtonDocumentWriter : ElementDocumentWriter
    {
        public const string _EnbeddedAction = "EmbeddedAction";

        public TextButtonDocumentWriter(string ssid, TextButtonDocument document)
            : base(ssid, document)
        {
            StartElement = "TextButtonDocument";
        }

        public TextButtonDocumentWriter(string ssid, TextButtonDocument document, bool shouldSerializeHistory)
            : base(ssid, document, shouldSerializeHistory)
        {
            StartElement = "TextButtonDocument";
        }

        protected override void serializeRequiredValues(XmlTextWriter xtw)
        {
            base.serializeRequiredValues(xtw);
            TextButtonDocument txtButtonDocument = objectToWrite as TextButtonDocument;
            // The EmbeddedAction element is written even when Action is null, so it is then empty.
            // The reader uses IsEmptyElement to decide whether to create an action.
            xtw.WriteStartElement(_EnbeddedAction);
            if (txtButtonDocument.Action != null)
            {
                txtButtonDocument.Action.Serialize(SSID, xtw);
            }
            xtw.WriteEndElement();
            txtButtonDocument.Theme.Serialize(xtw);
        }

        protected override void serializeObject(XmlTextWriter xtw)
        {
            serializeRequiredValues(xtw);
            // Custom data is written after the required values and before history, which matches
            // where the reader calls DeserializeCustomNodes.
            SerializeCustomData(xtw);

            if (ShouldSerializeHistory)
            {
                serializeHistory(xtw);
            }
        }
    }
}
