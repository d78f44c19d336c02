/*
 * Rebuilds a SlicerDocument from a "SlicerDocument" element: its data source DID, an optional
 * dimensionality, parameter and filter children, and the slicer itself, given either as a unique
 * ID or as an embedded SlicerObject. DeserializeRequiredValues gathers these into the values
 * table. For an embedded slicer, it also opens or joins a serialization context in the manager's
 * SCMAP, keyed by SSID and data source DID. ReadElement applies the values in order: data source,
 * history, children, slicer, dimensionality. The two fields carry the context into ReadElement's
 * finally block, which turns CloneSlicers back on and ends only a context this reader began.
 */
using System;
using System.Collections;
using System.Xml;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices.Serialization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Common.Serialization;
using Environment=Prism.Runtime.AES.Host.Environment;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace LanveRel.InformationSharing.Serialization
{
    public class SlicerDocumentReader : ElementDocumentReader
    {
        /// <summary>
        /// True when this reader began the SCMAP context itself, so that ReadElement ends it; a
        /// context that already existed is left open.
        /// </summary>
        private bool _endContext;
        /// <summary>
        /// The context the embedded slicer was read with; it is kept so that its CloneSlicers flag
        /// can be set back to true afterwards.
        /// </summary>
        private SerializationContext _context;

        public SlicerDocumentReader(string ssid, Environment environment, IContext parentDocument)
            : base(ssid, environment, parentDocument)
        {
        }

        public SlicerDocumentReader(string ssid, Environment environment, IContext parentDocument,
                                    bool shouldDeserializeHistory)
            : base(ssid, environment, parentDocument, shouldDeserializeHistory)
        {
        }

        public SlicerDocumentReader(string ssid, Environment environment)
            : base(ssid, environment)
        {
        }

        public override void ReadElement(XmlTextReader reader)
        {
            DataSourceDocument dataSourceDocument = null;
            try
            {
                VerifyNode(reader, "SlicerDocument");
                DeserializeRequiredValues(reader);

                SlicerDocument slicerDocument;
                // The parent is cast with as, so a parent that is not a QuestionDocument reaches
                // the constructor as null.
                if (parentDocument != null)
                {
                    slicerDocument = new SlicerDocument(parentDocument as QuestionDocument, (string) values["did"]);
                }
                else
                {
                    slicerDocument = new SlicerDocument(environment, (string) values["did"]);
                }

                objectToRead = newDocument = slicerDocument;

                SetDocumentValues();
                // The data source is set before the children and the slicer are applied, and
                // before DataSourceDocument is read further down.
                slicerDocument.SetDataSource((string) values["slicer:datasource"]);

                if (IsDeserializeHistory)
                {
                    DeserializeHistory(reader);
                }

                if (ShouldDeserializeChildren)
                {
                    DeserializeChildren("ParameterDocuments", reader);
                }

                // DeserializeRequiredValues stores at most one of these two keys, because its scan
                // stops at whichever of SlicerUniqueID or SlicerObject comes first. An empty
                // unique ID stores neither key, so no slicer is set.
                if (values.ContainsKey("slicer:slicerid"))
                {
                    slicerDocument.SetSlicer((string) values["slicer:slicerid"], true, false);
                }
                else if (values.ContainsKey("slicer:slicer"))
                {
                    slicerDocument.SetSlicer((ISlicer) values["slicer:slicer"], true, false);
                }

                dataSourceDocument = slicerDocument.DataSourceDocument;
                if (dataSourceDocument != null)
                {
                    // The dimensionality name is looked up first among the data source's
                    // dimensions and then among its measure dimensions. A name found in neither
                    // leaves Dimensionality unchanged.
                    if (values.ContainsKey("slicer:dimensionality"))
                    {
                        string dimensionality = (string)values["slicer:dimensionality"];
                        if (dataSourceDocument.DataSource.Dimensions.Contains(dimensionality))
                            slicerDocument.Dimensionality = dataSourceDocument.DataSource.Dimensions[dimensionality];
                        else if (dataSourceDocument.DataSource.MeasureDimensions.Contains(dimensionality))
                            slicerDocument.Dimensionality = dataSourceDocument.DataSource.MeasureDimensions[dimensionality];
                    }
                }
            }
            finally
            {
                // This runs even when reading throws, so CloneSlicers, which was switched off for
                // the read, is always turned back on.
                if (_context != null)
                    _context.CloneSlicers = true;
                // dataSourceDocument is assigned only after the slicer has been set, so an
                // exception before that point leaves it null and End is not called here.
                if (_endContext && dataSourceDocument != null)
                {
                    InformationSourceManagerDocument.GetManager().SCMAP.End(SSID, dataSourceDocument.DID);
                }
            }

            // This is reached only when no exception was thrown; it moves the reader past the
            // closing SlicerDocument tag.
            ReadAfter(reader, "SlicerDocument", XmlNodeType.EndElement);
        }

        protected override void DeserializeRequiredValues(XmlTextReader reader)
        {
            base.DeserializeRequiredValues(reader);

            SkipTo(reader, "DataSourceDocument");

            var datasourceDocDID = string.Empty;
            // The Name check covers the case where SkipTo stopped somewhere else. Reads follow the
            // same pattern: move to the text, store the DID, then step past the text and the end
            // tag.
            if (reader.Name.Equals("DataSourceDocument"))
            {
                reader.Read();
                datasourceDocDID = reader.Value;
				values.Add("slicer:datasource", datasourceDocDID);
                reader.Read();
                reader.Read();
            }

            // Dimensionality is optional and uses the same three-step read as the data source DID.
            if (reader.Name.Equals("Dimensionality"))
            {
                reader.Read();
                values.Add("slicer:dimensionality", reader.Value);
                reader.Read();
                reader.Read();
            }

            // Scans forward until one of the two slicer forms is reached or the input runs out.
            while (!reader.Name.Equals("SlicerUniqueID") && !reader.Name.Equals("SlicerObject") && reader.Read())
                ;

            if (reader.Name.Equals("SlicerUniqueID"))
            {
                reader.Read();
                if (!reader.Value.Equals(string.Empty))
                {
					values.Add("slicer:slicerid", reader.Value);
                }
            }

            if (reader.Name.Equals("SlicerObject"))
            {
                DataSourceDocument dataSourceDocument = null;
                // The data source document is looked up through the manager using the DID read
                // above; the embedded slicer is read against it.
                if (datasourceDocDID != null)
                {
                    dataSourceDocument = InformationSourceManagerDocument.GetManager().GetDataSource(datasourceDocDID);
                }
                else
                {
                    dataSourceDocument =
                        InformationSourceManagerDocument.GetManager().GetDataSource(
                            parentDocument as QuestionDocument);
                }


                // Consumes the SlicerObject start tag, so SlicerReader starts at the slicer
                // content.
                reader.ReadStartElement("SlicerObject");

                // A context is begun only if none exists yet for this SSID and data source;
                // _endContext records that this reader owns it.
                if (!InformationSourceManagerDocument.GetManager().SCMAP.Contains(SSID, dataSourceDocument.DID))
                {
                    InformationSourceManagerDocument.GetManager().SCMAP.Begin(SSID, dataSourceDocument.DID);
                    _endContext = true;
                }

                _context = InformationSourceManagerDocument.GetManager().SCMAP.Get(SSID, dataSourceDocument.DID);
                // CloneSlicers stays off while the slicer is read; the finally block in
                // ReadElement turns it back on.
                _context.CloneSlicers = false;

                // Puts the parent question's existing slicers into the context, so the embedded
                // slicer is read with them already present.
                if (parentDocument != null)
                {
                    var questionDocument = parentDocument as QuestionDocument;
                    var slicers = questionDocument.Slicers;
                    foreach (DictionaryEntry entry in slicers)
                        _context.AddSlicer(entry.Value as Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer);
                }

                var sr = new SlicerReader(dataSourceDocument.Parent.UalSession, dataSourceDocument.DataSource.Name) ;
                // The as cast gives null if the reader returns something other than an ISlicer,
                // and a null slicer stores no value.
                var slicer = sr.Read(reader, _context) as ISlicer;
                reader.ReadEndElement();

                {
                    // When new DIDs are requested, the slicer is replaced by a shallow clone, and
                    // its input values are moved across. For example, if the original holds two
                    // assignables, they are captured, the original is cleared to zero, and the
                    // clone is assigned those two.
                    if (CreateNewDID)
                    {
                        var newSlicer = slicer.ShallowClone();
                        if (slicer.InputParameter != null)
                        {
                            var iassignableArray = slicer.InputParameter.Value.AsActualIAssignableArray;
                            slicer.InputParameter.Value.Clear();
                            if (iassignableArray != null && iassignableArray.Length > 0)
                            {
                                newSlicer.InputParameter.Assign(iassignableArray);
                            }
                        }
                        slicer = newSlicer;
                    }
                }
                if (slicer != null)
					values.Add("slicer:slicer", slicer);
            }
        }

        protected override void DeserializeChild(string childName, string collectionName, XmlTextReader reader)
        {
            while (!reader.Name.Equals("Parameter") && !reader.Name.Equals("Filter")) reader.Read();

            DocumentReader newReader;
            if (reader.Name.Equals("Parameter"))
            {
                newReader = new ParamterDocumentReader(SSID, environment, newDocument as SlicerDocument,
                                                       IsDeserializeHistory);
            }
            else
            {
                newReader = new FilterDocumentReader(SSID, environment, newDocument as SlicerDocument,
                                                     IsDeserializeHistory);
            }

            // The child inherits CreateNewDID, so its DIDs are handled the same way as the slicer
            // document's.
            newReader.CreateNewDID = CreateNewDID;
            newReader.ReadElement(reader);
        }
    }
}
