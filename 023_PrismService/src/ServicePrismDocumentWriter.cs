/*
 * Writes a PrismDocument as XML. It writes the title and did attributes, a Pages element holding
 * only SheetDocument children, and then the relationships. The Saving flag and an SCMAP session
 * for each of the document's data sources surround the write.
 */
using System.Xml;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Serialization;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Serialization;
using LanveRel.InformationSourceManager.Documents;

namespace Prism.Service
{
    public class ServicePrismDocumentWriter : PrismDocumentWriter
    {
        /// <summary>
        /// The base writer is configured with the Settings data-source serialization type.
        /// </summary>
        public ServicePrismDocumentWriter(PrismDocument pdoc)
			: base(pdoc, DataSourceSerializationType.Settings)
        {

        }

        protected override void serializeChildren(string collectionName, XmlTextWriter xtw)
        {
            if (!SerializeChildren)
            { return; }

            xtw.WriteStartElement(collectionName);
            // Children that are not SheetDocuments are skipped, so they are absent from the saved
            // Pages element.
            for (var i = 0; i < document.Children.Count; i++)
            {
                if (document.Children[i] is SheetDocument)
                {
                    new SheetDocumentWriter(this.SSID, (SheetDocument)document.Children[i]).Serialize(xtw);
                }
            }
            xtw.WriteEndElement();
        }

        protected override void serializeRequiredValues(XmlTextWriter xtw)
        {
            var doc = ObjectToWrite as PrismDocument;
            // These attribute names match the ones ServicePrismDocumentReader reads.
            xtw.WriteAttributeString("title", doc.Title);
			xtw.WriteAttributeString("did", doc.DID);
        }

        protected override void serializeObject(XmlTextWriter xtw)
        {
            var pdoc = PrismDocument;
			// The flag is switched on because serializeChildren returns without writing anything
			// while it is false.
			SerializeChildren = true;

            var ismdoc = InformationSourceManagerDocument.GetManager();
            
            try
            {
                pdoc.Saving = true;

                // Only this document's data sources are opened here, whereas the reader opens
                // every data source the manager holds.
                foreach (var ds in pdoc.DataSources)
			    {
                    ismdoc.SCMAP.Begin(this.SSID, ds.DID, true, null);
			    }

                serializeRequiredValues(xtw);
                serializeChildren("Pages", xtw);
                new RelationshipsWriter(this.SSID, pdoc.IntelliApp).Serialize(xtw);
            }
            finally
            {
				// Saving is reset and the session ended even if writing throws.
				pdoc.Saving = false;
                ismdoc.SCMAP.End(this.SSID);
            }
        }        
    }
}
