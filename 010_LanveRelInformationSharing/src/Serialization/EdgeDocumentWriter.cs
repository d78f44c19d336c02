/*
 * Writes an EdgeDocument as an EdgeDocument element: the base required values, then StartPoint and
 * EndPoint elements that each carry DID and Location attributes, then a Type element, and
 * optionally the history. EdgeDocumentReader scans for these in the same order, so reordering them
 * here breaks reading.
 */
using System;
using System.Xml;

using LanveRel.InformationSharing.Documents;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.InformationSharing.Serialization
{
    public class EdgeDocumentWriter : DocumentWriter
    {
        /// <summary>
        /// Writes history by default.
        /// </summary>
        public EdgeDocumentWriter(string ssid, EdgeDocument document)
            : base(ssid, document, true)
        {
            StartElement = "EdgeDocument";
        }

        public EdgeDocumentWriter(string ssid, EdgeDocument document, bool shouldSerializeHistory)
            : base(ssid, document, shouldSerializeHistory)
        {
            StartElement = "EdgeDocument";
        }

        protected override void serializeObject(XmlTextWriter xtw)
        {
            serializeRequiredValues(xtw);

            if (ShouldSerializeHistory)
            {
                serializeHistory(xtw);
            }
        }

        protected override void serializeRequiredValues(XmlTextWriter xtw)
        {
            base.serializeRequiredValues(xtw);

            EdgeDocument edge = ObjectToWrite as EdgeDocument;

            // serialize start point
            xtw.WriteStartElement("StartPoint");
            xtw.WriteAttributeString("DID", edge.StartPointDID);
            // The location is written as its integer value, which the reader parses and narrows
            // back to a byte.
            xtw.WriteAttributeString("Location", ((int)edge.StartPointLocation).ToString());
            xtw.WriteEndElement();

            // serialize end point
            xtw.WriteStartElement("EndPoint");
            xtw.WriteAttributeString("DID", edge.EndPointDID);
            xtw.WriteAttributeString("Location", ((int)edge.EndPointLocation).ToString());
            xtw.WriteEndElement();

            // The type is element text rather than an attribute, and the reader steps into the
            // element to reach it.
            xtw.WriteElementString("Type", edge.Type.ToString());
        }
    }
}
