/*
 * Writes an RTBElementDocument as an "RTBElement" element: first the base required values, then an
 * RTF element holding the document's RTF text, then the theme. History follows only when it was
 * requested. The RTF-then-Theme order is the order RTBElementDocumentReader consumes.
 */
using System.Xml;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices.Serialization;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Serialization;
using Environment=Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Serialization
{
    public class RTBElementDocumentWriter : ElementDocumentWriter
    {
        public const string _XmlAutoSizeAtt = "AutoSize";

        public RTBElementDocumentWriter(string ssid, RTBElementDocument document)
            : base(ssid, document)
        {
            StartElement = "RTBElement";
        }

        public RTBElementDocumentWriter(string ssid, RTBElementDocument document, bool shouldSerializeHistory)
            : base(ssid, document, shouldSerializeHistory)
        {
            StartElement = "RTBElement";
        }

        protected override void serializeRequiredValues(XmlTextWriter xtw)
        {
            RTBElementDocument document = ObjectToWrite as RTBElementDocument;

            base.serializeRequiredValues(xtw);
            xtw.WriteElementString("RTF", document.RTF);
            document.Theme.Serialize(xtw);
        }

        protected override void serializeObject(XmlTextWriter xtw)
        {
            // No children are written; only the required values and the optional history make up
            // the element body.
            serializeRequiredValues(xtw);

            if (ShouldSerializeHistory)
            {
                serializeHistory(xtw);
            }
        }
    }
}
