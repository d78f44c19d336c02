/*
 * Writes a ParameterDocument as a Parameter element that holds the base required values and, when
 * enabled, the history; unlike the filter writer, it writes no children. ParamterDocumentReader
 * reads it back.
 */
using System.Xml;

using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSharing.Documents;

using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.InformationSharing.Serialization
{
    public class ParameterDocumentWriter : DocumentWriter
    {
        public ParameterDocumentWriter(string ssid, ParameterDocument document)
            : base(ssid, document, true)
        {
            StartElement = "Parameter";
        }

        public ParameterDocumentWriter(string ssid, ParameterDocument document, bool shouldSerializeHistory)
            : base(ssid, document, shouldSerializeHistory)
        {
            StartElement = "Parameter";
        }

        /// <summary>
        /// Adds nothing beyond the base values; the reader needs only the title and did from them.
        /// </summary>
        protected override void serializeRequiredValues(XmlTextWriter xtw)
        {
            base.serializeRequiredValues(xtw);
        }

        protected override void serializeObject(XmlTextWriter xtw)
        {
            serializeRequiredValues(xtw);

            if (ShouldSerializeHistory)
            {
                serializeHistory(xtw);
            }
        }
    }
}
