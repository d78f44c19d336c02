/*
 * Reads a Sheet element into a SheetDocument: required values, an optional theme and scope
 * container, then the page content handled by PageDocumentReader, and finally steps past the Sheet
 * end tag. When children are enabled, each one is read through a reader HierarchyFactory picks
 * from its element name and type attribute. After a widget child is read, the serialization
 * context of its data source for this session has its slicers and calculated members cleared, as
 * SheetDocumentWriter does on save. SkipReadBody lets an existing sheet receive children without
 * reading the sheet's own header.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Xml;
using System.Windows.Forms;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices.Data;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Serialization;
using Environment = Prism.Runtime.AES.Host.Environment;


namespace LanveRel.InformationSharing.Serialization
{
    public class SheetDocumentReader : PageDocumentReader
    {
        #region Private Fields

        private bool _forceIsRemovable = false;
        /// <summary>
        /// The sheet built by ReadElement; protected so derived readers can reach it.
        /// </summary>
        protected SheetDocument _sheet;

        #endregion

        #region Constructor
        public SheetDocumentReader(String ssid, Environment environment, IContext parentDocument) :
            base(ssid, environment, parentDocument, true) { }

        public SheetDocumentReader(String ssid, Environment environment) :
            base(ssid, environment) { }

        public SheetDocumentReader(String ssid, Environment environment, IContext parentDocument, bool shouldDeserializeHistory) :
            base(ssid, environment, parentDocument, shouldDeserializeHistory) { }

        public SheetDocumentReader(String ssid, IContext parentDocument, bool shouldDeserializeHistory) :
            base(ssid, parentDocument.GetEnvironment(), parentDocument, shouldDeserializeHistory) { }

        #endregion

        #region Protected Methods

        protected override void SetAttributes(Dictionary<string, string> atts, IDocument doc)
        {
            base.SetAttributes(atts, doc);
            SheetDocument doc2 = doc as SheetDocument;
            // IsRemovable changes only when the Removable attribute is present; otherwise it keeps
            // the value the SheetDocument starts with.
            if (atts.ContainsKey(SheetDocumentWriter.IsRemovableAtt))
            {
                // With ForceIsRemovable set the result is true whatever was stored; a sheet saved
                // as non-removable becomes removable.
                doc2.IsRemovable = _forceIsRemovable 
                    || IobjectTools.GetBoolValue(atts[SheetDocumentWriter.IsRemovableAtt]);
            }
        }


        #endregion

        #region Public Properties

        /// <summary>
        /// Tells the reader to make this sheet removable even if the serialized version is 
        /// not removable. This is to be used when a sheet is being inserted into another 
        /// document.
        /// </summary>
        public bool ForceIsRemovable 
        {
            get { return _forceIsRemovable; }
            internal set { _forceIsRemovable = value;    }
        }

        /// <summary>
        /// When set to true, read element expects an already created sheet document. Children are read and added to the sheet.
        /// </summary>
        public bool SkipReadBody { get; set; }

        #endregion

        #region Public Methods

        public override void ReadElement(XmlTextReader reader)
        {
            // When skipped, no sheet is created here and _sheet keeps whatever value it had.
            if (!SkipReadBody)
            {
                DeserializationException.VerifyNode(reader, "Sheet");

                //Retreive required values and assign to array for access later.
                DeserializeRequiredValues(reader);

                ObjectToRead = newDocument =
                    _sheet = new SheetDocument(parentDocument, GetStringValue("did"));

                // Loading stays true only while the theme and scope container are read.
                _sheet.Loading = true;
                if (reader.Name.Equals("Theme"))
                {
                    // The theme is optional and is built with the new sheet's DID.
                    _sheet.Theme = new Theme(environment, reader, newDocument.DID);
                }

                // The scope container is optional and is read only when the current element is
                // one.
                if (IobjectTools.IsAt(reader, typeof(ScopeContainer)))
                {
                    _sheet.ScopeContainer = (ScopeContainer) IobjectTools.Create(reader,SSID, new object[] { environment, _sheet });
                }

                _sheet.Loading = false;
            }

            base.ReadElement(reader);
            // Leaves the reader after the Sheet end element for the next sibling.
            ReadAfter(reader, "Sheet", XmlNodeType.EndElement);
        }
        #endregion

        #region Protected Methods
        protected override void DeserializeChild(string childName, string collectionName, XmlTextReader reader)
        {
            if (!ShouldDeserializeChildren)
                return;
            var manager = LanveRel.InformationSourceManager.Documents.InformationSourceManagerDocument.GetManager();
            // The reader is chosen from the element name and its type attribute, with the sheet as
            // parent.
            DocumentReader dr = HierarchyFactory.GetReader(SSID, reader.Name, reader.GetAttribute("type"), newDocument, SerializationMethod.Serialize, this.IsDeserializeHistory);
            dr.CreateNewDID = this.CreateNewDID;
            dr.ReadElement(reader);
            // For a widget whose data source has a context in this session, slicers and calculated
            // members are cleared, matching what SheetDocumentWriter does after writing each
            // widget.
            if (dr.ObjectToRead is LanveRel.IntelliAppServices.IWidget)
            {
                var w=(dr.ObjectToRead as LanveRel.IntelliAppServices.IWidget);
                var ds = LanveRel.InformationSourceManager.Documents.InformationSourceManagerDocument.GetManager().GetDataSource(w);
                Prism.Libraries.QuestionComposition.Serialization.SerializationContext ctx;
                if (ds != null &&
                    manager.SCMAP.TryGet(this.SSID, ds.DID, out ctx))
                {
                    ctx.ClearAllSlicers();
                    ctx.ClearAllCalculatedMembers();
                }
            }
        }

        #endregion
    }
}
