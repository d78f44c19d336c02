/*
 * Writes a CriteriaDocument as a Criteria element holding the required values and, optionally, its
 * history, the order CriteriaDocumentReader consumes.
 */
using System;
using System.Xml;
using LanveRel.InformationSharing.Documents.Slicers;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;

namespace LanveRel.InformationSharing.Serialization
{
    public class CriteriaDocumentWriter : DocumentWriter
    {
        #region Constructor
        public CriteriaDocumentWriter(String ssid, CriteriaDocument document)
            : base(ssid, document, true)
        {
            // The name must stay "Criteria", since the reader only acts on an element with that
            // name.
            StartElement = "Criteria";
        }

        public CriteriaDocumentWriter(String ssid, CriteriaDocument document, bool shouldSerializeHistory)
            : base(ssid, document, shouldSerializeHistory)
        {
            StartElement = "Criteria";
        }
        #endregion

        #region Protected Methods
        protected override void serializeRequiredValues(XmlTextWriter xtw)
        {
            base.serializeRequiredValues(xtw);
        }

        protected override void serializeObject(XmlTextWriter xtw)
        {
            // Required values come first and history second, matching the reader, which calls
            // DeserializeHistory only after the required values.
            serializeRequiredValues(xtw);

            if (ShouldSerializeHistory)
                serializeHistory(xtw);
        }
        #endregion
    }
}
