/*
 * Writes a QuestionDocument as a Question element in the layout QuestionDocumentReader expects:
 * after the page values come DataSourceDID, then SlicerObjects and Variables. When the question
 * has a data source, serializeRequiredValues gets the session's SCMAP context for it and writes
 * slicers and variables through that context. serializeObject then clears the context and ends it
 * only if it did not exist beforehand. Without a data source, the three elements are written
 * empty. Each child is written by a writer that HierarchyFactory picks for it.
 */
using System;
using System.Collections;
using System.Xml;

using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Serialization;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Common.Serialization;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace LanveRel.InformationSharing.Serialization
{
    public class QuestionDocumentWriter : PageDocumentWriter
    {
        /// <summary>
        /// Set when SCMAP had no context for this session and data source before writing, so the
        /// context obtained here must be ended.
        /// </summary>
        bool oEndContext = false;
        SerializationContext _context = null;

        #region constructors

        /// <summary>
        /// This constructor does not write history.
        /// </summary>
        public QuestionDocumentWriter(string ssid, QuestionDocument document)
            : base(ssid, document, false)
        {
            StartElement = "Question";
        }

        public QuestionDocumentWriter(string ssid, QuestionDocument document, 
            bool shouldSerializeHistory) 
            : base(ssid, document, shouldSerializeHistory)
        {
            StartElement = "Question";
        }

        #endregion


        private void SerializeSlicers(XmlTextWriter xtw, QuestionDocument qdoc)
        {
            AssignableCollection ac = new AssignableCollection();
            ISlicer slicer;

            // collect the slicers of the question
            IDictionaryEnumerator slicers = qdoc.Slicers.GetEnumerator();
            // Slicers are written in the table's enumeration order, and each must implement
            // IAssignable or the cast throws.
            while (slicers.MoveNext())
            {
                slicer = slicers.Value as ISlicer;
                ac.Add((IAssignable)slicer);
            }

            // The reader consumes this wrapper with ReadStartElement and ReadEndElement around the
            // collection.
            xtw.WriteStartElement("SlicerObjects");
            AssignableCollectionWriter aw = new AssignableCollectionWriter();
            aw.Write(ac, xtw, _context, SerializationType.Database);
            xtw.WriteEndElement();
        }

        private void SerializeVariables(XmlTextWriter xtw, QuestionDocument qdoc)
        {
            // The element is written even when there are no variables, and the reader accepts it
            // as empty.
            xtw.WriteStartElement("Variables");
            for (int i = 0; i < qdoc.Variables.Count; i++)
            {
                // Each variable yields its own XML string, which is inserted into the output under
                // Variables.
                AddSerializedXmlString(((Prism.Libraries.QuestionComposition.Serialization.ISerializable)qdoc.Variables[i]).Serialize(_context, SerializationType.Database), xtw);
            }
            xtw.WriteEndElement();
        }

        protected override void serializeRequiredValues(XmlTextWriter xtw)
        {
            QuestionDocument doc = ObjectToWrite as QuestionDocument;
            DataSourceDocument dsDoc = doc.DataSourceDocument;

            base.serializeRequiredValues(xtw);

            if (dsDoc != null)
            {
                // Checked before Get, so the decision reflects the state before this writer asked
                // for the context.
                if (!InformationSourceManagerDocument.GetManager().SCMAP.Contains(SSID, dsDoc.DID))
                {
                    oEndContext = true;
                }

                _context = InformationSourceManagerDocument.GetManager().SCMAP.Get(SSID, dsDoc.DID, true, false);
                xtw.WriteElementString("DataSourceDID", doc.DataSourceDID);

                SerializeSlicers(xtw, doc);
                SerializeVariables(xtw, doc);
            }
            else
            {
                // These empty elements keep the layout fixed; the reader does not parse them when
                // the DID is empty.
                xtw.WriteElementString("DataSourceDID", string.Empty);
                xtw.WriteElementString("SlicerObjects", string.Empty);
                xtw.WriteElementString("Variables", string.Empty);
            }
        }

        protected override void serializeObject(XmlTextWriter xtw)
        {
            try
            {
                // _context is filled during the base serialization only when the question has a
                // data source.
                base.serializeObject(xtw);

                if (_context != null)
                {
                    _context.ClearAllSlicers();
                    _context.ClearAllCalculatedMembers();
                }
            }
            finally
            {
                // if a context was built here... close it
                if (oEndContext)
                {
                    // Runs even when writing fails.
                    InformationSourceManagerDocument.GetManager().SCMAP.End(SSID, (ObjectToWrite as QuestionDocument).DataSourceDID);
                }
            }
        }

        protected override void serializeChildren(string collectionName, XmlTextWriter xtw)
        {

            if (SerializeChildren == false)            
            {
                return;
            }

            // The collection element is written even when there are no children; when
            // SerializeChildren is false, nothing at all is written.
            xtw.WriteStartElement(collectionName);
                        
            for (int i = 0; i < document.Children.Count; i++)
            {
                DocumentWriter dw = HierarchyFactory.GetWriter(SSID, document.Children[i], SerializationMethod.Database, ShouldSerializeHistory);
                dw.Serialize(xtw);   
            }

            xtw.WriteEndElement();
        }
    }
}
