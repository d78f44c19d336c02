/*
 * Writes a CriteriaGroupDocument as a CriteriaGroup element: required values, optional history,
 * then its criteria under a Criterias collection, the layout CriteriaGroupDocumentReader reads
 * back.
 */
using System;
using System.Xml;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Slicers;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;


namespace LanveRel.InformationSharing.Serialization
{
    public class CriteriaGroupDocumentWriter : DocumentWriter
    {
        #region Constructor
        public CriteriaGroupDocumentWriter(String ssid, CriteriaGroupDocument document)
            : base(ssid, document, true)
        {
            StartElement = "CriteriaGroup";
            // Children are on by default so the criteria are saved with the group.
            SerializeChildren = true;
        }

        public CriteriaGroupDocumentWriter(String ssid, CriteriaGroupDocument document, bool shouldSerializeHistory)
            : base(ssid, document, shouldSerializeHistory)
        {
            StartElement = "CriteriaGroup";
            SerializeChildren = true;
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Adds nothing beyond the base required values.
        /// </summary>
        protected override void serializeRequiredValues(XmlTextWriter xtw)
        {
            base.serializeRequiredValues(xtw);
        }

        protected override void serializeObject(XmlTextWriter xtw)
        {
            serializeRequiredValues(xtw);

            if (ShouldSerializeHistory)
                serializeHistory(xtw);

            // The name "Criterias" must match the collection name the reader passes to
            // DeserializeChildren.
            if (SerializeChildren)
                serializeChildren("Criterias", xtw);
        }
        #endregion
    }
}
