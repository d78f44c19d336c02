/*
 * Reads a Question element into a QuestionDocument, including its data source link, slicers and
 * variables. When a data source DID is present, DeserializeRequiredValues looks up the data
 * source, makes sure the manager's SCMAP holds a serialization context for this session and data
 * source, and reads slicers and variables through that context into the values table.
 * SetDocumentValues then applies them while the document's Loading flag is set. ReadElement
 * restores and clears the shared context in its finally block and ends the context only when this
 * reader began it. Each child is read by a reader chosen from its element name.
 */
using System;
using System.Xml;

using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;
using Prism.Libraries.QuestionComposition.Serialization;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Serialization;

namespace LanveRel.InformationSharing.Serialization
{
    public class QuestionDocumentReader : PageDocumentReader
    {
        /// <summary>
        /// True only when this reader began the SCMAP context, so ReadElement knows to end it; a
        /// context that already existed is left open.
        /// </summary>
        bool _endContext = false;
        DataSourceDocument _dsdoc = null;
        /// <summary>
        /// Shared context from SCMAP; slicer cloning is turned off on it while reading and turned
        /// back on in ReadElement.
        /// </summary>
        SerializationContext _context = null;

        /// <summary>
        /// Unlike the other constructors, this one does not read history.
        /// </summary>
        public QuestionDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment, IContext parentDocument)
            : base(ssid, environment, parentDocument, false)
        {
        }

        public QuestionDocumentReader(string ssid, Prism.Runtime.AES.Host.Environment environment, IContext parentDocument, bool shouldDeserializeHistory)
            : base(ssid, environment, parentDocument, shouldDeserializeHistory)
        {
        }


        /// <summary>
        /// Takes the environment from the parent, which must implement IHierarchy or the cast
        /// throws.
        /// </summary>
        public QuestionDocumentReader(string ssid, IContext parentDocument, bool shouldDeserializeHistory)
            : base(ssid, ((IHierarchy)parentDocument).GetEnvironment(), parentDocument, shouldDeserializeHistory)
        {
        }

        protected override void DeserializeRequiredValues(XmlTextReader reader)
        {
            base.DeserializeRequiredValues(reader);

            // If no DataSourceDID element follows, the scan stops at the end of the stream and the
            // method adds no question values.
            while (reader.Name != "DataSourceDID")
            {
                if (!reader.Read())
                {
                    break;
                }
            }

            string didVal = string.Empty;
            if (reader.Name.Equals("DataSourceDID"))
            {
                // For <DataSourceDID>abc</DataSourceDID>, this Read lands on the text "abc", the
                // next Read on the closing tag and the final Read past it. With no text, this Read
                // lands on the closing tag, whose value is empty, so only the final Read follows.
                reader.Read();

                didVal = reader.Value;
                if (!(didVal.Equals(string.Empty)))
                {
                    values.Add("question:datasourcedid", didVal);
                    reader.Read();
                }

                reader.Read();
            }

            // With an empty DID, the SlicerObjects and Variables elements are not parsed here.
            if (!didVal.Equals(string.Empty))
            {
                // the context is set up here so that the slicers deserialize correctly;
                // the slicers are deserialized before the information sources are read into the document.
                _dsdoc = InformationSourceManagerDocument.GetManager().GetDataSource(didVal);
                _endContext = false;
                if (!InformationSourceManagerDocument.GetManager().SCMAP.Contains(SSID, _dsdoc.DID))
                {
                    InformationSourceManagerDocument.GetManager().SCMAP.Begin(SSID, _dsdoc.DID);
                    _endContext = true;
                }

                if (reader.Name.Equals("InformationSources"))
                {
                    // Information sources are skipped as a whole and are not used to build the
                    // question.
                    ReadAfter(reader, "InformationSources", XmlNodeType.EndElement);
                }

                _context = InformationSourceManagerDocument.GetManager().SCMAP.Get(SSID, _dsdoc.DID, true, false);
                // Stays off until the finally block in ReadElement turns it back on.
                _context.CloneSlicers = false;
                if (reader.Name.Equals("SlicerObjects"))
                {
                    // The wrapper element is consumed on both sides of the collection, so the
                    // reader lands on the element that follows.
                    reader.ReadStartElement();

                    AssignableCollectionReader ar = new AssignableCollectionReader(_dsdoc.Parent.UalSession, _dsdoc.DataSource.Name);
                    AssignableCollection temp = (AssignableCollection)ar.Read(reader, _context);

                    reader.ReadEndElement();

                    values.Add("question:slicerobjects", temp);
                }

                VariableDictionary varDict = new VariableDictionary();

                if (reader.Name.Equals("Variables"))
                {
                    if (reader.IsEmptyElement)
                    {
                        reader.Read();
                    }
                    else
                    {
                        reader.Read();

                        // Each ReadVariable call must move the reader forward; the loop stops at
                        // the closing Variables tag, which it leaves unread.
                        while (reader.Name != "Variables" && reader.NodeType != XmlNodeType.EndElement)
                        {
                            varDict.Add(VariableReader.ReadVariable(reader, _dsdoc.Parent.UalSession, _dsdoc.DataSource.Name, _context));
                        }
                    }
                }

                // An empty dictionary is not stored, so SetDocumentValues leaves the document's
                // variables untouched.
                if (varDict.Count > 0)
                {
                    values.Add("Variables", varDict);
                }
            }
        }

        protected override void SetDocumentValues()
        {
            base.SetDocumentValues();

            // Values are applied only when their keys were stored, so a question read without a
            // data source DID gets none of the three.
            QuestionDocument doc = newDocument as QuestionDocument;

            // set the loading flag to true
            doc.Loading = true;

            if (values.ContainsKey("question:datasourcedid"))
            {
                doc.DataSourceDID = ((string)values["question:datasourcedid"]);
            }

            if (values.ContainsKey("question:slicerobjects"))
            {
                doc.AddSlicersToTable(values["question:slicerobjects"] as AssignableCollection);
            }

            if (values.ContainsKey("Variables"))
            {
                doc.SetVariables(values["Variables"] as VariableDictionary);
            }

            // set loading to false
            doc.Loading = false;
        }

        public override void ReadElement(XmlTextReader reader)
        {
            VerifyNode(reader, "Question");
            try
            {
                DeserializeRequiredValues(reader);

                // The document must exist before the base reader runs, because SetDocumentValues
                // and the child readers work on newDocument.
                newDocument = new QuestionDocument((IDocument)parentDocument, GetStringValue("did"), GetStringValue("title"));
                this.ObjectToRead = newDocument;

                QuestionDocument doc = newDocument as QuestionDocument;

                // set the loading flag to true
                doc.Loading = true;

                base.ReadElement(reader);

                // set loading to false
                doc.Loading = false;
            }
            finally
            {
                // Runs even when reading fails, so the shared context does not keep cloning off or
                // keep this question's slicers and calculated members.
                if (_context != null)
                {
                    _context.CloneSlicers = true;
                    _context.ClearAllSlicers();
                    _context.ClearAllCalculatedMembers();
                }

                // if the context has been set up for the this application document, end it
                if (_endContext)
                {
                    InformationSourceManagerDocument.GetManager().SCMAP.End(SSID, _dsdoc.DID);
                }

                // Also runs when reading fails.
                ReadAfter(reader, "Question", XmlNodeType.EndElement);
            }

            
        }

        protected override void DeserializeChild(string childName, string collectionName, XmlTextReader reader)
        {
            if (ShouldDeserializeChildren == false)
            {
                return;
            }

            // The reader type is chosen from the current element name, so any child kind
            // HierarchyFactory knows can appear, each attached to newDocument.
            DocumentReader dr = HierarchyFactory.GetReader(SSID, reader.Name, null, newDocument, SerializationMethod.Database, IsDeserializeHistory);
            dr.CreateNewDID = CreateNewDID;
            dr.ReadElement(reader);
        }



    }
}
