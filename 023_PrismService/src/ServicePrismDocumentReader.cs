/*
 * Reads a PrismDocument XML element into a new ServicePrismDocument. It takes the did and title
 * attributes, creates the document, adds it to the environment's RDT and activates it with Loading
 * set. Inside one SCMAP session that covers every data source known to the source manager, it
 * reads the Pages children and then the relationships. The session always ends in finally, and
 * Loading is cleared unless the document was disposed.
 */
using System.Xml;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Serialization;
using LanveRel.IntelliAppServices.Serialization;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Serialization;
using System.Linq;
using System;

namespace Prism.Service
{
    public class ServicePrismDocumentReader : PrismDocumentReader
    {
        internal ServicePrismDocumentReader(PrismDashboard dashboard, Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            Dashboard = dashboard;
        }

        public PrismDashboard Dashboard { get; private set; }

        protected override void DeserializeRequiredValues(XmlTextReader reader, out string did, out string title, out PrismDocumentAtts atts, out PrismDocumentSettings settings)
        {
            // Both outputs are always returned as null, so ReadElement creates the document from
            // did and title alone.
            atts = null;
            settings = null;

            did = reader.GetAttribute("did");
            title = reader.GetAttribute("title");

            // The attributes belong to the start element, so they are read before this call moves
            // the reader to the next node.
            reader.Read();
            if (reader.Name.Equals("PrismDocumentSettings"))
            {
                new PrismDocumentSettings(reader);
            }
        }

        protected override void DeserializeChild(string childName, string collectionName, XmlTextReader reader)
        {
            if (childName.Equals("Sheet"))
            {
                // Only Sheet children are read. newDocument is assigned before DeserializeChildren
                // runs, so the sheet reader receives the new document as its parent.
                new ServiceSheetDocumentReader(this.SSID, environment, (PrismDocument)newDocument).ReadElement(reader);
            }
        }

        public override void ReadElement(XmlTextReader reader)
        {
            if (!VerifyNode(reader, "PrismDocument"))
            {
                throw DeserializationException.Generate(reader.Name, "PrismDocument");
            }
            PrismDocument pdoc = null;
            // The manager is fetched before the try so that the finally block can always end the
            // SCMAP session on it.
            var ismdoc = InformationSourceManagerDocument.GetManager();
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(ismdoc, "ismdoc");
            try
            {
                string did, title;
                PrismDocumentAtts atts;
                PrismDocumentSettings settings;
                DeserializeRequiredValues(reader, out did, out title, out atts, out settings);

                ObjectToRead = newDocument = pdoc = new ServicePrismDocument(Dashboard, did);
                pdoc.Title = title;
                Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(environment, "environment");
                Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(environment.RDT, "environment.RDT");
                // The document is registered in the RDT and activated before any page is read.
                environment.RDT.AddDocument(pdoc);
                pdoc.Loading = true;
                pdoc.Activate();

                // ToArray takes a copy, so the loop walks a fixed snapshot of the data sources.
                foreach (var ds in ismdoc.Datasources.ToArray())
                {
                    ismdoc.SCMAP.Begin(this.SSID, ds.DID, true, null);
                }

                DeserializeChildren("Pages", reader);
                reader.Read();

                Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(pdoc.IntelliApp, "pdoc.IntelliApp");
                // The relationships are read only after the pages and need the document's
                // IntelliApp to exist.
                new RelationshipsReader(this.SSID, pdoc.IntelliApp)
                    .ReadElement(reader);

                // _completed is set only when every step succeeds. Any exception still runs the
                // finally block and then propagates.
                _completed = true;
            }
            finally
            {
                // If the document was disposed during loading, it is dropped so that Loading is
                // not touched.
                if (pdoc != null && pdoc.Disposed)
                    pdoc = null;

                ismdoc.SCMAP.End(this.SSID);
                if (pdoc != null)
                    pdoc.Loading = false;
            }
        }
    }
}
