using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Xml.Linq;

using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Resources;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base;

namespace LanveRel.InformationSharing.Serialization
{

    /// <summary>
    /// Abstract customizable DocumentReader for deserializing a visual element from an xml
    /// </summary>
    public abstract class ElementDocumentReader : DocumentReader
    {

        #region Instance Variables (3)

        /// <summary>
        /// Determines if the either object this ElementDocumentWriter was created to
        /// serialize, or its parent Document, implements the IIntelliDataObject interface
        /// and therefore can be databound
        /// </summary>
        private bool _hasDatasource;

        /// <summary>
        /// Determines whether or not there was a SerializationContext object for the
        /// current DataSource when this document was created
        /// </summary>
        private bool _hadSerializationContext;

        /// <summary>
        /// document ID of document's databound datasource
        /// </summary>
        private string _dsdocid;

        #endregion Instance Variables

        #region Constructors (3)

        /// <summary>
        /// Constructor, created DocumentReader with parameters and DocumentDeserializeMode.Background
        /// </summary>
        /// <param name="ssid">SessionState ID string used to retrieve the SessionState from the Environment being used to deserialize</param>
        /// <param name="environment">Address Space this deserialized object will be created into during deserialization</param>
        /// <param name="parentDocument">Parent Document this deserialized object will be owned by</param>
        public ElementDocumentReader(string ssid, Runtime.AES.Host.Environment environment, Runtime.AES.Documents.IContext parentDocument)
            : base(ssid, environment, parentDocument, true)
        {
        }

        /// <summary>
        /// Constructor, created DocumentReader with parameters and DocumentDeserializeMode.Background
        /// </summary>
        /// <param name="ssid">SessionState ID string used to retrieve the SessionState from the Environment being used to deserialize</param>
        /// <param name="environment">Address Space this deserialized object will be created into during deserialization</param>
        /// <param name="parentDocument">Parent Document this deserialized object will be owned by</param>
        public ElementDocumentReader(string ssid, Runtime.AES.Host.Environment environment, Runtime.AES.Documents.IContext parentDocument, bool shouldSerializeHistoy)
            : base(ssid, environment, parentDocument, shouldSerializeHistoy)
        {
        }

        /// <summary>
        /// Constructor, created DocumentReader with parameters and DocumentDeserializeMode.Background
        /// </summary>
        /// <param name="ssid">SessionState ID string used to retrieve the SessionState from the Environment being used to deserialize</param>
        /// <param name="environment">Address Space this deserialized object will be created into during deserialization</param>
        public ElementDocumentReader(string ssid, Runtime.AES.Host.Environment environment)
            : base(ssid, environment, false)
        {
        }

        #endregion Constructors

        #region Properties (1)

        /// <summary>
        /// Current SerializationContext for this element's DataSource
        /// </summary>
        protected SerializationContext SerializationContext
        {
            // Returns null when BeginDataDeserialization found no datasource, so callers must
            // handle a null context for unbound elements.
            get
            {
                if (!this._hasDatasource)
                    return null;

                // Fetched from the shared map on every access rather than cached, so it reflects
                // whichever context Begin registered for this session and datasource.
                return InformationSourceManagerDocument.GetManager().SCMAP.Get(SSID, this._dsdocid, true, false);
            }
        }

        #endregion Properties

        #region Methods (6)

        /// <summary>
        /// Creates a datasource if the datasource is not already created and begins the data deserialization
        /// </summary>
        /// <param name="datasourcedid">serialized document name of the datasource</param>
        protected void BeginDataDeserialization(string datasourcedid)
        {
            // The id is kept even when the datasource is missing; only _hasDatasource decides
            // whether End will run later.
            this._dsdocid = datasourcedid;
            // With no datasource the flags stay false, so SerializationContext returns null and
            // EndDataDeserialization does nothing.
            if (InformationSourceManagerDocument.GetManager().GetDataSource(this._dsdocid) == null)
                return;

            this._hasDatasource = true;

            // Records whether an outer reader already opened a context for this session and
            // datasource, so nested reads share it instead of opening a second one.
            this._hadSerializationContext = InformationSourceManagerDocument.GetManager().SCMAP.Contains(SSID, this._dsdocid);

            // Only the reader that opens the context ends it; EndDataDeserialization checks the
            // same flag, keeping Begin and End paired.
            if (!this._hadSerializationContext)
                InformationSourceManagerDocument.GetManager().SCMAP.Begin(SSID, this._dsdocid, true, null);
        }

        /// <summary>
        /// Ends the data deserialization.
        /// </summary>
        protected void EndDataDeserialization()
        {

            // Mirrors the condition in BeginDataDeserialization so a context opened by an outer
            // caller is left open for that caller to end.
            if (this._hasDatasource && !this._hadSerializationContext)
                InformationSourceManagerDocument.GetManager().SCMAP.End(SSID, this._dsdocid);
        }

        /// <summary>
        /// Used to deserialize custom document attributes not in the Base Document class
        /// </summary>
        /// <param name="reader">XmlTextReader to the head of the document xml</param>
        /// <param name="document">ElementDocument object to deserializing the reader into</param>
        protected virtual void DeserializeCustomNodes(XmlTextReader reader, ElementDocument document)
        {
            // View models are created before the visual host and view are read, because LoadXml
            // below is applied to document.VisualHost and document.View.
            if (HierarchyFactory.AutoLoadElementVisuals)
                HierarchyFactory.CreateViewModels(document, null, true);

            // read in visual host for book keeping
            if (reader.Name.Equals("ElementDocument.VisualHost"))
            {
                // Steps from the wrapper start tag onto its single child element, which ReadFrom
                // then consumes whole.
                reader.Read();

                // When the host cannot load XML, the child is not consumed here; ReadAfter still
                // skips to the wrapper's end tag, so the stream stays aligned.
                if (document.VisualHost is IXmlAble)
                {
                    var e = XNode.ReadFrom(reader) as XElement;
                    (document.VisualHost as IXmlAble).LoadXml(e);
                }
                // Leaves the reader just past the wrapper so the next check sees the following
                // sibling.
                ReadAfter(reader, "ElementDocument.VisualHost", XmlNodeType.EndElement);
            }

            // Must come after the visual host block; the writer emits VisualHost before Visual,
            // and the reader only moves forward.
            if (reader.Name.Equals("ElementDocument.Visual"))
            {
                reader.Read();

                if (document.View is IXmlAble)
                {
                    var e = XNode.ReadFrom(reader) as XElement;
                    (document.View as IXmlAble).LoadXml(e);
                }

                ReadAfter(reader, "ElementDocument.Visual", XmlNodeType.EndElement);
            }
        }

        /// <summary>
        /// This method will set an ElementDocument's IsCanvasHeaderEnabled and IsLocked attributes
        /// and, if present, the auto update setting of a selection widget
        /// </summary>
        /// <param name="atts">Dictionary of attributes</param>
        /// <param name="doc">the wrapping document object being deserialized </param>
        protected override void SetAttributes(Dictionary<string, string> atts, IDocument doc)
        {
            base.SetAttributes(atts, doc);

            ElementDocument element = doc as ElementDocument;

            // A missing attribute means the header is shown, so files written without this
            // attribute load with a visible header.
            if (atts.ContainsKey(ElementDocumentWriter._XmlIsCanvasHeaderEnabledAtt))
                element.SetIsCanvasHeaderVisible(
                    IobjectTools.GetBoolValue(atts[ElementDocumentWriter._XmlIsCanvasHeaderEnabledAtt]), false);
            else
                element.SetIsCanvasHeaderVisible(true, false);

            // A missing attribute means unlocked.
            if (atts.ContainsKey(ElementDocumentWriter._XmlIsLockedAtt))
                element.SetIsLocked(
                    IobjectTools.GetBoolValue(atts[ElementDocumentWriter._XmlIsLockedAtt]), false);
            else
                element.SetIsLocked(false, false);

            // Only selection widgets write this attribute, so the cast assumes the document is an
            // ISelectionWidget whenever the attribute is present.
            if (atts.ContainsKey("IsAutoUpdateEnabled"))
                ((ISelectionWidget)element).IsAutoUpdateEnabled =
                    IobjectTools.GetBoolValue(atts["IsAutoUpdateEnabled"]);
        }

        /// <summary>
        /// Used to deserialize document attributes in the Base Document class
        /// In this case, overrides the Deserialize the base method which deserializes all
        /// attributes in the docuemnt tag and sets the element location
        /// </summary>
        /// <param name="reader">XmlTextReader set at the head of the document's xml </param>
        protected override void DeserializeRequiredValues(XmlTextReader reader)
        {
            base.DeserializeRequiredValues(reader);

            // Skips forward to Location. The skip stops at end of stream, so a document
            // without Location leaves the reader there.
            SkipTo(reader, "Location");
            #region Location
            if (reader.Name.Equals("Location"))
            {
                int x = 0;
                int y = 0;

                // Missing X or Y keeps 0; a value that is not an integer makes int.Parse throw and
                // abort the read.
                if (reader.HasAttributes)
                    while (reader.MoveToNextAttribute())
                    {
                        if (reader.Name.Equals("X"))
                            x = int.Parse(reader.Value);
                        if (reader.Name.Equals("Y"))
                            y = int.Parse(reader.Value);
                    }
                // Adding to values throws if the key already exists, so each reader instance reads
                // only one document.
                values.Add("element:location", new Point(x, y));
                // Location, Size, MinimizedSize and Minimized must appear in this order, matching
                // serializeRequiredValues in the writer.
                SkipTo(reader, "Size");
            }
            #endregion Location

            #region Size
            if (reader.Name.Equals("Size"))
            {
                int w = 0;
                int h = 0;

                if (reader.HasAttributes)
                    while (reader.MoveToNextAttribute())
                    {
                        if (reader.Name.Equals("Width"))
                            w = int.Parse(reader.Value);
                        if (reader.Name.Equals("Height"))
                            h = int.Parse(reader.Value);
                    }

                // Missing Width or Height defaults to 0, for example <Size Width="300"/> gives 300
                // x 0.
                values.Add("element:size", new Size(w, h));

                SkipTo(reader, "MinimizedSize");
            }
            #endregion Size

            #region MinimizedSize
            if (reader.Name.Equals("MinimizedSize"))
            {
                int w = 0;
                int h = 0;

                if (reader.HasAttributes)
                    while (reader.MoveToNextAttribute())
                    {
                        if (reader.Name.Equals("Width"))
                            w = int.Parse(reader.Value);
                        if (reader.Name.Equals("Height"))
                            h = int.Parse(reader.Value);
                    }

                values.Add("element:minimizedsize", new Size(w, h));
                SkipTo(reader, "Minimized");
            }
            #endregion MinimizedSize

            #region Minimized
            if (reader.Name.Equals("Minimized"))
            {
                // The writer stores "1" or "0"; any other integer is kept here and later counts as
                // not minimized.
                values.Add("element:minimizedstate", int.Parse(reader.ReadString()));
            }

            // Runs even when Minimized was absent, so one node is always consumed at this point.
            reader.Read(); //move past EndElement for Minimized
            #endregion Minimized
        }

        /// <summary>
        /// Used to apply all DeserializedRequiredValues to the document, creates a new document if it hasn't
        /// already been created
        /// </summary>
        protected override void SetDocumentValues()
        {
            base.SetDocumentValues();

            ElementDocument newElementDocument = newDocument as ElementDocument;
            // All four keys are required; a missing entry makes the indexer throw. The minimized
            // size is set before size and location, and every setter is called with false.
            newElementDocument.SetMinimizedSize((Size)this.values["element:minimizedsize"], false);
            newElementDocument.SetSize((Size)this.values["element:size"], false);
            newElementDocument.SetLocation((Point)this.values["element:location"], false);

            // Only the value 1 means minimized; 0 or any other number restores the normal state.
            newElementDocument.SetIsMinimized((int)this.values["element:minimizedstate"] == 1, false);

        }
        #endregion Methods
    }
}
