/*
 * Saves a PrismDocument under a PrismDocument root element: attributes and settings, then its
 * information sources according to the chosen DataSourceSerializationType, then its pages,
 * relationships and query information. Each writer uses a new GUID as its session ID and ends the
 * information source manager's session for that ID when saving finishes or throws, with the
 * document's Saving flag held true meanwhile. The consumers map gathered while saving is exposed
 * as Cache for the caller.
 */
using System;
using System.Xml;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Tools;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Base;
using LanveRel.IntelliAppServices.Serialization;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.InformationSourceManager.Serialization;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices.Tools;

namespace LanveRel.InformationSharing.Serialization
{
    public class PrismDocumentWriter : DocumentWriter
    {
        #region Public Constants

        /// <summary>
        /// The root element of the saved document.
        /// </summary>
        public const string _PrismDocumentRoot = "PrismDocument";

        #endregion

        #region Public Properties

        public LanveRel.InformationSharing.Documents.PrismDocument PrismDocument
        {
            get { return document as LanveRel.InformationSharing.Documents.PrismDocument; }
        }

        /// <summary>
        /// Set only by serializeObject, and only in the Full and CollectData modes; otherwise it
        /// stays null.
        /// </summary>
        public LanveRel.InformationSourceManager.Serialization.ISMStorage.ConsumersMap Cache { get;  private set; }

        public DataSourceSerializationType DataSourceSerializationType { get; private set; }

        #endregion

        #region Public Methods
        public PrismDocumentWriter(LanveRel.InformationSharing.Documents.PrismDocument document, DataSourceSerializationType datasourceSerializationType)
            : base(System.Guid.NewGuid().ToString(), document, true)
        {
            StartElement = _PrismDocumentRoot;
            // History is turned off here even though the base is given true.
            ShouldSerializeHistory = false;
            DataSourceSerializationType = datasourceSerializationType;
        }

        #endregion

        #region Protected Methods

        protected override void serializeChildren(string collectionName, XmlTextWriter xtw)
        {
            if (!SerializeChildren)
                return;

            xtw.WriteStartElement(collectionName);
            for (int i = 0; i < document.Children.Count; i++)
            {
                // Only page children are written; other children are skipped.
                if (document.Children[i] is PageDocument)
                {
                    (document.Children[i] as IDocumentSerialize).Serialize(SSID, ShouldSerializeHistory, xtw);
                }
            }
            xtw.WriteEndElement();
        }

        protected override void serializeRequiredValues(XmlTextWriter xtw)
        {
            PrismDocument document = ObjectToWrite as PrismDocument;

            //General Information
            xtw.WriteAttributeString("title", document.Title);
            xtw.WriteAttributeString("did", document.DID);
            // LastModified is written with its default ToString format.
            xtw.WriteAttributeString("lm", document.LastModified.ToString());

            //Object information
            xtw.WriteAttributeString("assembly", Assemblies.GetShortName(document.GetType().Assembly));
            xtw.WriteAttributeString("type", document.GetType().ToString());

            document.Attributes.Serialize(xtw);
            document.Settings.Serialize(xtw);
        }

        protected override void serializeObject(XmlTextWriter xtw)
        {
            PrismDocument document = PrismDocument;
            InformationSourceManagerDocument manager = InformationSourceManagerDocument.GetManager(); 
            // Forced on so the pages are written regardless of earlier settings.
            SerializeChildren = true;
            
            try
            {
                document.Saving = true;
                serializeRequiredValues(xtw);

                // Full writes the information sources and keeps their consumers map; CollectData
                // writes none but opens a session on a new consumers map and keeps it; any other
                // mode neither writes sources nor sets Cache.
                if (DataSourceSerializationType == DataSourceSerializationType.Full)
                {
                    DataHostWriter wr = new DataHostWriter(SSID, document, false);
                    wr.Serialize(xtw);
                    Cache = wr.ConsumersMap;
                }
                else if (DataSourceSerializationType == DataSourceSerializationType.CollectData)
                {
                    DataHostWriter wr = new DataHostWriter(SSID, document, false);
                    wr.ConsumersMap.BeginSerializationSession(SSID, true);
                    Cache = wr.ConsumersMap;
                }

                base.serializeChildren("Pages", xtw);

                // Relationships and query info follow the pages, the order PrismDocumentReader
                // reads them in.
                new RelationshipsWriter(SSID, document.IntelliApp).Serialize(xtw);
                QueryTools.SaveQueryInfo(document.IntelliApp, xtw);
            }
            finally
            {
                document.Saving = false;
                // Ends the manager session for this SSID even when writing threw.
                InformationSourceManagerDocument.GetManager().SCMAP.End(SSID);
            }
        }

        #endregion
    }
}
