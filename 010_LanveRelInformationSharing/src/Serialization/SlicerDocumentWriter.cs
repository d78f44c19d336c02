/*
 * Writes a SlicerDocument as a "SlicerDocument" element containing the data source DID, the
 * dimensionality and then the slicer. The slicer is written by its unique ID, or, when history is
 * serialized or ForceSlicerSerialization is set, as an embedded SlicerObject. Embedding uses an
 * SCMAP serialization context keyed by SSID and data source DID. When this writer begins that
 * context, it also fills it with the parent question's other slicers, and serializeObject's
 * finally block ends it. Parameter documents follow as children, in the order SlicerDocumentReader
 * reads them.
 */
using System.Collections;
using System.Xml;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices.Serialization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Common.Serialization;
using Environment=Prism.Runtime.AES.Host.Environment;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace LanveRel.InformationSharing.Serialization
{
    public class SlicerDocumentWriter : ElementDocumentWriter
    {
        /// <summary>
        /// When set, the slicer is embedded as a SlicerObject even when history is not being
        /// serialized.
        /// </summary>
        private bool _forceSlicerSerialization;
        /// <summary>
        /// True when this writer began the SCMAP context itself, so that serializeObject ends it; a
        /// context that already existed is left open.
        /// </summary>
        private bool _endContext;
        /// <summary>
        /// Defaults to ServerState; only that value makes the input parameter's values be added to
        /// the context before writing.
        /// </summary>
        private SerializationType _type = SerializationType.ServerState;

        public SlicerDocumentWriter(string ssid, SlicerDocument document)
            : base(ssid, document)
        {
            StartElement = "SlicerDocument";
            SerializeChildren = true;
        }

        public SlicerDocumentWriter(string ssid, SlicerDocument document, bool shouldSerializeHistory)
            : base(ssid, document, shouldSerializeHistory)
        {
            StartElement = "SlicerDocument";
            SerializeChildren = true;
        }

        public SerializationType SerializationType
        {
            get { return _type; }
            set { _type = value; }
        }

        public bool ForceSlicerSerialization
        {
            get { return _forceSlicerSerialization; }
            set { _forceSlicerSerialization = value; }
        }

        protected override void serializeRequiredValues(XmlTextWriter xtw)
        {
            base.serializeRequiredValues(xtw);

            SlicerDocument document = ObjectToWrite as SlicerDocument;

            xtw.WriteElementString("DataSourceDocument", document.DataSourceDID);

            // "N//A" is written when the document has no dimensionality.
            string dimensionality = "N//A";
            if (document.Dimensionality != null)
                dimensionality = document.Dimensionality.UniqueName;
            xtw.WriteElementString("Dimensionality", dimensionality);
            // There are three outcomes. A null ID writes an empty SlicerUniqueID. An ID with
            // history or force embeds a SlicerObject, but only when both the slicer and the data
            // source document exist; otherwise nothing is written for the slicer. Any other ID is
            // written as SlicerUniqueID.
            if (document.SlicerUniqueID != null)
            {
                if (ShouldSerializeHistory || ForceSlicerSerialization)
                {
                    ISlicer slicer = document.Slicer;
                    DataSourceDocument datasourceDocument = document.DataSourceDocument;
                    if (slicer != null && datasourceDocument != null)
                    {

                        if (!InformationSourceManagerDocument.GetManager().SCMAP.Contains(SSID, datasourceDocument.DID))
                        {
                            InformationSourceManagerDocument.GetManager().SCMAP.Begin(SSID, datasourceDocument.DID);
                            _endContext = true;
                        }

                        var context = InformationSourceManagerDocument.GetManager().SCMAP.Get(SSID,
                                                                                              datasourceDocument.DID,
                                                                                              true, false);
                        // Only a context this writer just began is filled. It receives the parent
                        // question's slicers that have a data source, except the slicer being
                        // written.
                        if (_endContext)
                        {
                            foreach (DictionaryEntry dummy in document.ParentQuestion.Slicers)
                            {
                                var s = dummy.Value as ISlicer;
                                if (s.DataSource != null && dummy.Value != slicer)
                                {
                                    context.AddSlicer(dummy.Value as ISlicer);
                                }
                            }
                        }

                        if (_type == SerializationType.ServerState)
                        {
                            if (slicer.InputParameter != null)
                            {
                                // Each value of the input parameter is added to the context unless
                                // the context already holds it.
                                for (int i = 0; i < slicer.InputParameter.Value.Count; i++)
                                {
                                    var parm = slicer.InputParameter.Value[i];
                                    if (!context.ContainsSlicer(parm as ISlicer))
                                    {
                                        context.AddSlicer(parm as ISlicer);
                                    }
                                }
                            }
                        }

                        xtw.WriteStartElement("SlicerObject");
                        // The slicer is always written in ThinClient form; _type affects only how
                        // the context is filled.
                        AddSerializedXmlString(slicer.Serialize(context, SerializationType.ThinClient), xtw);
                        xtw.WriteEndElement();
                    }
                }
                else
                {
                    xtw.WriteElementString("SlicerUniqueID", document.SlicerUniqueID);
                }
            }
            else
            {
                xtw.WriteElementString("SlicerUniqueID", string.Empty);
            }
        }

        protected override void serializeObject(XmlTextWriter xtw)
        {
            try
            {
                serializeRequiredValues(xtw);

                if (ShouldSerializeHistory)
                {
                    serializeHistory(xtw);
                }

                serializeChildren("ParameterDocuments", xtw);
            }
            finally
            {
                // This ends the context even when writing throws, but only when this writer began
                // it and the document still has a data source document.
                if (_endContext && ((objectToWrite as SlicerDocument).DataSourceDocument != null))
                {
                    InformationSourceManagerDocument.GetManager().SCMAP.End(
                        SSID,
                        (objectToWrite as SlicerDocument).DataSourceDID);
                }
            }
        }
    }
}
