/*
 * Reads a Filter element into a FilterDocument, then gives each nested criteria group to a
 * CriteriaGroupDocumentReader that attaches it to the new filter. ReadElement creates the document
 * before it reads children, because DeserializeChild uses newDocument as the parent of each group.
 */
using System;
using System.Xml;

using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSharing.Documents;


using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Common.Serialization;


namespace LanveRel.InformationSharing.Serialization
{
    public class FilterDocumentReader : DocumentReader
    {
        public FilterDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment, IContext parentDocument)
            : base(ssid, environment, parentDocument, true)
        {
        }

        public FilterDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment, IContext parentDocument, bool shouldDeserializeHistory)
            : base(ssid, environment, parentDocument, shouldDeserializeHistory)
        {
        }

        protected override void DeserializeChild(string childName, string collectionName, XmlTextReader reader)
        {
            // collectionName is not consulted, so every child is read as a criteria group whatever
            // its element name.
            SkipTo(reader, childName);

            DocumentReader dr = (DocumentReader)new CriteriaGroupDocumentReader(SSID, environment, (IContext)(newDocument as FilterDocument), IsDeserializeHistory);
            // Child readers take this reader's setting for creating new DIDs and reading history.
            dr.CreateNewDID = CreateNewDID;
            dr.ReadElement(reader);
        }

        public override void ReadElement(XmlTextReader reader)
        {
            if (reader.Name.Equals("Filter"))
            {
                DeserializeRequiredValues(reader);

                // The parent is used only when it is a SlicerDocument; otherwise the filter is
                // built with a null parent.
                base.ObjectToRead = new FilterDocument((IContext)parentDocument as SlicerDocument, (string)values["did"]);

                newDocument = (IDocument)ObjectToRead;

                SetDocumentValues();

                if (IsDeserializeHistory)
                {
                    DeserializeHistory(reader);
                }

                // Children come after history, in the order FilterDocumentWriter writes them.
                if (ShouldDeserializeChildren)
                {
                    DeserializeChildren("CriteriaGroups", reader);
                }

                ReadAfter(reader, "Filter", XmlNodeType.EndElement);
            }
        }
    }
}
