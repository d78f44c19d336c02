/*
 * Writes a Filter element: the base required values, then the history if enabled, then the
 * document's children inside a CriteriaGroups element. FilterDocumentReader expects that same
 * order.
 */
using System.Xml;

using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSharing.Documents;

using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.InformationSharing.Serialization
{
    public class FilterDocumentWriter : DocumentWriter
    {
        public FilterDocumentWriter(string ssid, ParameterDocument document)
            : base(ssid, document, true)
        {
            StartElement = "Filter";
            // Children are written unless this flag is cleared after construction.
            SerializeChildren = true;
        }

        public FilterDocumentWriter(string ssid, ParameterDocument document, bool shouldSerializeHistory)
            : base(ssid, document, shouldSerializeHistory)
        {
            StartElement = "Filter";
            SerializeChildren = true;
        }

        /// <summary>
        /// Adds nothing to the base values, so a filter carries only what the base writer emits.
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

            if (SerializeChildren)
            {
                // write the criteria groups collection
                serializeChildren("CriteriaGroups", xtw);
            }
        }
    }
}
