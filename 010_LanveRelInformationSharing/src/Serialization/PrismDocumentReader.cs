/*
 * Reads a whole saved PrismDocument: its attributes and settings, its information sources, its
 * pages, relationships and query information, in that order. Each read runs under one session ID
 * generated per reader; the sheet and question readers used for pages share it, and the
 * information source manager's session for that ID is ended once reading finishes or throws. The
 * document is created, registered and marked as loading before its contents are read, and the
 * loading flag is cleared at the end if the document was not disposed.
 */
using System;
using System.Diagnostics.Contracts;
using System.Xml;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Serialization;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Serialization;
using LanveRel.IntelliAppServices.Serialization;
using LanveRel.IntelliAppServices.Tools;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Serialization
{
    public class PrismDocumentReader : DocumentReader
    {
        protected bool _completed = false;
        #region Private Members
        /// <summary>
        /// Consumers map given by the caller; when the file has no InformationSources element, a
        /// session is still opened on it for this SSID.
        /// </summary>
        private LanveRel.InformationSourceManager.Serialization.ISMStorage.ConsumersMap _additionalMemebers;
        #endregion

        #region Constructor
        public PrismDocumentReader(Environment environment)
            : base(System.Guid.NewGuid().ToString(), environment, false)
        {
            // A fresh GUID becomes the session ID for this read, and child pages are enabled.
            this.ShouldDeserializeChildren = true;
        }

        /// <summary> Prism Document Reader Constructor </summary>
        public PrismDocumentReader(Environment environment, LanveRel.InformationSourceManager.Serialization.ISMStorage.ConsumersMap additionalMembers)
            : this(environment)
        {
            _additionalMemebers = additionalMembers;
        }
        #endregion

        #region Protected Members
        protected virtual void DeserializeRequiredValues(XmlTextReader reader, out string did, out string title, out PrismDocumentAtts atts, out PrismDocumentSettings settings)
        {
            // did and title come from attributes of the root element, and the document attributes
            // are parsed from the same node before the reader moves on.
            did = reader.GetAttribute("did");
            title = reader.GetAttribute("title");
            atts = new PrismDocumentAtts(null, reader);

            // Steps into the first child, where the settings are expected.
            reader.Read();
            settings = new PrismDocumentSettings(reader);

            if (this.CreateNewDID)
            {
                // With CreateNewDID the stored did is discarded and a newly generated GUID is used
                // instead.
                did = KeyGen.Instance.GenerateNewGuid();
            }
        }

        protected override void DeserializeChild(string childName, string collectionName, XmlTextReader reader)
        {
            if (!this.ShouldDeserializeChildren)
                return;

            // Only Sheet and Question children are read; any other child name is passed over here.
            if (childName.Equals("Sheet"))
            {
                SheetDocumentReader sheet = new SheetDocumentReader(SSID, environment, newDocument as IContext, this.IsDeserializeHistory);
                sheet.ReadElement(reader);
            }
            else if (childName.Equals("Question"))
            {
                QuestionDocumentReader sheet = new QuestionDocumentReader(SSID, environment, newDocument as IContext, this.IsDeserializeHistory);
                sheet.ReadElement(reader);
            }
        }

        protected virtual PrismDocument CreatePrismDocument(String did, PrismDocumentAtts atts, PrismDocumentSettings settings)
        {
            // When called off the environment's thread, the document is built through
            // environment.Invoke so it is created on that thread.
            if (this.environment.InvokeRequired)
            {
                return (PrismDocument)environment.Invoke(
                    new GenericReturnCallback<PrismDocument>(delegate()
                    { return new PrismDocument(environment, did, settings, atts, new Printing.PrintingManger()); })
                    );
            }
            else
                return new PrismDocument(environment, did, settings, atts, new Printing.PrintingManger());
        }
        #endregion

        #region Public Members
        public override void ReadElement(XmlTextReader reader)
        {
            if (!VerifyNode(reader, "PrismDocument"))
            {
                throw DeserializationException.Generate(reader.Name, "PrismDocument");
            }

            PrismDocument document = null;

            InformationSourceManagerDocument manager = InformationSourceManagerDocument.GetManager();
            try
            {
                string did;
                string title;
                PrismDocumentAtts atts;
                PrismDocumentSettings settings;
                DeserializeRequiredValues(reader, out did, out title, out atts, out settings);

                ObjectToRead = newDocument = document = CreatePrismDocument(did, atts, settings);
                environment.RDT.AddDocument(document);

                // Loading stays true across all content reads and is cleared in the finally block.
                document.Loading = true;
                if (reader.Name.Equals("InformationSources"))
                {
                    // The first Read enters the element for DataHostReader and the second moves on
                    // after it.
                    reader.Read();
                    new DataHostReader(SSID, document, _additionalMemebers).ReadElement(reader);
                    reader.Read();
                }
                else if (_additionalMemebers != null)
                {
                    _additionalMemebers.BeginSerializationSession(SSID, true);
                }

                // Activation comes after information sources are read and before pages are read.
                document.Activate();

                DeserializeChildren("Pages", reader);

                reader.Read();
                new RelationshipsReader(SSID, document.IntelliApp).ReadElement(reader);
                QueryTools.LoadQueryInfo(document.IntelliApp, reader);
                _completed = true;
            }
            finally
            {
                // A disposed document is dropped so its loading flag is not touched.
                if (document != null && document.Disposed)
                {
                    document = null;
                }
                // The session for this SSID is ended whether reading succeeded or threw.
                manager.SCMAP.End(SSID);
                if (document != null)
                {
                    document.Loading = false;
                }
            }
        }
        #endregion
    }
}
