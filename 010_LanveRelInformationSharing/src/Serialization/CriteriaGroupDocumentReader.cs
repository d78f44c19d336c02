/*
 * Reads a CriteriaGroup element into a CriteriaGroupDocument under a filter, then reads its nested
 * Criteria elements with one CriteriaDocumentReader per child. The group document is created first
 * so each child can attach to it as parent, and the group reader passes its history and new-DID
 * settings down to every child reader.
 */
using System;
using System.Xml;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Slicers;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Common.Serialization;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Serialization
{
    public class CriteriaGroupDocumentReader : DocumentReader
    {
        #region Constructor
        public CriteriaGroupDocumentReader(String ssid, Environment environment, IContext parentDocument)
            : base(ssid, environment, parentDocument, true) { }

        public CriteriaGroupDocumentReader(String ssid, Environment environment, IContext parentDocument, bool shouldDeserializeHistory)
            : base(ssid, environment, parentDocument, shouldDeserializeHistory) { }
        #endregion

        #region Protected Methods

        protected override void DeserializeChild(string childName, string collectionName, XmlTextReader reader)
        {
            // Moves to the child's element so CriteriaDocumentReader sees a Criteria start
            // element; otherwise its ReadElement would do nothing.
            SkipTo(reader, childName);

            DocumentReader dr = new CriteriaDocumentReader(SSID, environment, newDocument as CriteriaGroupDocument, this.IsDeserializeHistory);
            dr.CreateNewDID = this.CreateNewDID;
            dr.ReadElement(reader);
        }

        #endregion

        #region Public Methods
        public override void ReadElement(XmlTextReader reader)
        {
            // Only the name is checked here, unlike the Criteria reader, which also requires an
            // element node.
            if (reader.Name.Equals("CriteriaGroup"))
            {
                DeserializeRequiredValues(reader);

                ObjectToRead = new CriteriaGroupDocument(parentDocument as FilterDocument, (String)values["did"]);

                newDocument = (IDocument)ObjectToRead;
                SetDocumentValues();

                if (this.IsDeserializeHistory)
                    DeserializeHistory(reader);

                if (ShouldDeserializeChildren)
                    DeserializeChildren("Criterias", reader);

                // Leaves the reader just after the CriteriaGroup end element, ready for the next
                // sibling.
                ReadAfter(reader, "CriteriaGroup", XmlNodeType.EndElement);
            }
        }
        #endregion
    }
}
