using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Tools;

namespace LanveRel.InformationSharing.Serialization
{
    /// <summary>
    /// Abstract customizable DocumentWriter for serializing an ElementDocument
    /// </summary>
    public abstract class ElementDocumentWriter : DocumentWriter
    {
        #region Instance Variables (6)

        /// <summary>
        /// Constant for local name of the canvas header attribute
        /// </summary>
        public const string _XmlIsCanvasHeaderEnabledAtt = "CanvasHeader";

        /// <summary>
        /// Constant for local name of the locked attribute
        /// </summary>
        public const string _XmlIsLockedAtt = "Locked";

        /// <summary>
        /// Constant for local name of the saving query result attribute
        /// </summary>
        public const string _XmlIsSavingQueryResult = "IsSavingQueryResult";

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

        #region Constructors (2)

        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="document">document to be serialized</param>
        public ElementDocumentWriter(string ssid, ElementDocument document)
            : base(ssid, document, true)
        {
            // Only data objects with a datasource the manager knows about get a context; otherwise
            // Begin and End do nothing.
            if (document is IIntelliDataObject)
            {
                this._dsdocid = ((IIntelliDataObject) document).DataSourceDID;
                if (InformationSourceManagerDocument.GetManager().GetDataSource(this._dsdocid) != null)
                {
                    this._hasDatasource = true;
                    // Captured at construction time, not when serialization starts, so a context
                    // opened in between is treated as our own and ended by EndDataSerialization.
                    this._hadSerializationContext =
                        InformationSourceManagerDocument.GetManager().SCMAP.Contains(SSID, this._dsdocid);
                }
            }

            // Query results are written by default; callers can clear this before serializing.
            this.IsSavingQueryResult = true;

            // Children are not serialized with an element document.
            this.SerializeChildren = false;
        }

        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="document">document to be serialized</param>
        public ElementDocumentWriter(string ssid, ElementDocument document, bool shouldSerializeHistory)
            : base(ssid, document, shouldSerializeHistory)
        {
            if (document is IIntelliDataObject)
            {
                this._dsdocid = ((IIntelliDataObject) document).DataSourceDID;
                if (InformationSourceManagerDocument.GetManager().GetDataSource(this._dsdocid) != null)
                {
                    this._hasDatasource = true;
                    this._hadSerializationContext =
                        InformationSourceManagerDocument.GetManager().SCMAP.Contains(SSID, this._dsdocid);
                }
            }
            this.IsSavingQueryResult = true;

            this.SerializeChildren = false;
        }

        #endregion Constructors

        #region Properties (2)

        /// <summary>
        /// Determines if an HierarchyDocument saving a query result
        /// </summary>
        public bool IsSavingQueryResult { get; set; }

        /// <summary>
        /// Current SerializationContext for this element's DataSource
        /// </summary>
        protected SerializationContext SerializationContext
        {
            // Returns null for elements without a known datasource.
            get
            {
                if (!this._hasDatasource)
                    return null;

                return InformationSourceManagerDocument.GetManager().SCMAP.Get(SSID, this._dsdocid, true, false);
            }
        }

        #endregion Properties

        #region Methods (6)

        /// <summary>
        /// Paired with EndDataSerialization under the same condition, so a context owned by an
        /// outer caller is neither reopened nor closed.
        /// </summary>
        protected void BeginDataSerialization()
        {
            if (this._hasDatasource && !this._hadSerializationContext)
                InformationSourceManagerDocument.GetManager().SCMAP.Begin(SSID, this._dsdocid, true, null);
        }

        protected void EndDataSerialization()
        {
            if (this._hasDatasource && !this._hadSerializationContext)
                InformationSourceManagerDocument.GetManager().SCMAP.End(SSID, this._dsdocid);
        }

        /// <summary>
        /// Creates a map of all the serialized attributes by the base documentwriter and this class
        /// </summary>
        /// <param name="attributes">already initialized map of attributes from parent DocumentWriter classes</param>
        protected override void GetAttributes(Dictionary<string, string> attributes)
        {
            base.GetAttributes(attributes);
            ElementDocument document = this.ObjectToWrite as ElementDocument;
            // Dictionary.Add throws on a duplicate key, so subclasses must not add these names
            // again.
            attributes.Add(_XmlIsSavingQueryResult, IobjectTools.GetStringValue(this.IsSavingQueryResult));
            attributes.Add(_XmlIsCanvasHeaderEnabledAtt, IobjectTools.GetStringValue(document.IsCanvasHeaderEnabled));
            attributes.Add(_XmlIsLockedAtt, IobjectTools.GetStringValue(document.IsLocked));

            // The reader casts to ISelectionWidget whenever this attribute is present, so it must
            // only be written for selection widgets.
            if (document is ISelectionWidget)
            {
                attributes.Add("IsAutoUpdateEnabled",
                               IobjectTools.GetStringValue(((ISelectionWidget) document).IsAutoUpdateEnabled));
            }
        }

        /// <summary>
        /// Serializes the required values in this DocumentWriter to the XmlTextWriter
        /// </summary>
        /// <param name="xtw"></param>
        protected override void serializeRequiredValues(XmlTextWriter xtw)
        {
            // Element order must match ElementDocumentReader.DeserializeRequiredValues, which
            // reads forward only.
            base.serializeRequiredValues(xtw);
            ElementDocument document = this.ObjectToWrite as ElementDocument;

            xtw.WriteStartElement("Location");
            // Uses the current culture's ToString; the reader parses with int.Parse, also
            // culture-sensitive, so both sides must use the same culture.
            xtw.WriteAttributeString("X", document.Location.X.ToString());
            xtw.WriteAttributeString("Y", document.Location.Y.ToString());
            xtw.WriteEndElement();

            xtw.WriteStartElement("Size");
            xtw.WriteAttributeString("Width", document.Size.Width.ToString());
            xtw.WriteAttributeString("Height", document.Size.Height.ToString());
            xtw.WriteEndElement();

            xtw.WriteStartElement("MinimizedSize");
            xtw.WriteAttributeString("Width", document.MinimizedSize.Width.ToString());
            xtw.WriteAttributeString("Height", document.MinimizedSize.Height.ToString());
            xtw.WriteEndElement();

            // The reader treats only 1 as minimized.
            xtw.WriteElementString("Minimized", document.Minimized ? "1" : "0");
        }

        /// <summary>
        /// Serializes custom datasource and visual host information
        /// </summary>
        /// <param name="writer">XmlTextWriter to serialize data into</param>
        protected virtual void SerializeCustomData(XmlTextWriter writer)
        {
            ElementDocument document = this.ObjectToWrite as ElementDocument;

            // visual host will be null in some scenarios; do not save. visual host will
            // be recreated on demand.
            if (document.VisualHost != null && document.VisualHost is IXmlAble)
            {
                var element = (document.VisualHost as IXmlAble).GetXml();
                if (element != null)
                {
                    var e = new XElement("ElementDocument.VisualHost", element);
                    e.WriteTo(writer);
                }
            }

            // don't write out for null view
            if (document.View != null && document.View is IXmlAble)
            {
                var element = (document.View as IXmlAble).GetXml();
                if (element != null)
                {
                    var e = new XElement("ElementDocument.Visual", element);
                    e.WriteTo(writer);
                }
            }
        }

        /// <summary>
        /// This order, required values then custom data then history, is the order the reader
        /// consumes.
        /// </summary>
        protected override void serializeObject(XmlTextWriter writer)
        {
            serializeRequiredValues(writer);
            SerializeCustomData(writer);
            serializeHistory(writer);
        }

        #endregion Methods
    }
}
