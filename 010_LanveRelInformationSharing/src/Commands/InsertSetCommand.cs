/*
 * Inserts a copy of a set next to the set of an existing slicer, inside the panel that holds that
 * slicer, using the base InsertAndBatchUpdate. Execute deep-clones the incoming set, so the
 * caller's object is never inserted itself. ExecutionBody takes a second clone as undoSet and
 * registers the new dimension with the grid for the panel's type before inserting. Serialization
 * stores undoSet, existingSlicer and insertMode in a fixed order that the reader follows.
 */
using System;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using LanveRel.InformationSharing.Documents;
using LanveRel.GridServices;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Serialization;
using System.Xml;
using LanveRel.IntelliAppServices;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings("InsertSet",true,true)]
    public class InsertSetCommand:ManipulateDataCommand
    {
        #region Private Data
        /// <summary>
        /// Dimensionality of the inserted set, captured in ExecutionBody.
        /// </summary>
        private IDimension dimension;
        private Set iSet;
        /// <summary>
        /// Anchor slicer; its dimensionality selects both the panel and the set the new one is
        /// inserted relative to.
        /// </summary>
        private ISlicer existingSlicer;
        /// <summary>
        /// Position relative to the existing set, passed unchanged to InsertAndBatchUpdate.
        /// </summary>
        private SlicerInsertMode insertMode;
        private Set undoSet;
        #endregion

        #region Constructors
        public InsertSetCommand(Prism.Runtime.AES.Documents.IContext document)
            : base(document)
        {
            // Runs without undo and without the hourglass cursor.
            SupportUndo = false;
            ShowHourGlass = false;
        }

        public InsertSetCommand(Prism.Runtime.AES.Documents.IContext document, object[] args)
            : base(document, args)
        {
            SupportUndo = false;
            ShowHourGlass = false;
        }
        #endregion

        #region Command Routines
        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);
        }

        public void Execute(Set iSet, ISlicer existingSlicer, SlicerInsertMode insertMode)
        {
            // Clones so the report receives its own copy of the set.
            this.iSet = iSet.DeepClone(true) as Set;
            this.insertMode = insertMode;
            this.existingSlicer = existingSlicer;
            base.Execute();
        }

        public override void ExecutionBody()
        {
            GridDocument doc = _document as GridDocument;
            Report report = (_document as GridDocument).Report;            
            // If the existing slicer's dimension is in no panel, panel is null and reading its
            // Direction throws.
            ReportPanel panel = report.Layout.FindPanelByDimension(existingSlicer.Dimensionality);
            // Clone of the working copy taken before insertion, kept as undoSet for serialization.
            this.undoSet = this.iSet.DeepClone(true) as Set;
            this.dimension = iSet.Dimensionality;

            // Vertical maps to ROW, horizontal to COLUMN, and any other direction to
            // ExternalSlicer; for example, a slicer in the column panel registers the new
            // dimension under COLUMN.
            PanelType panelType = panel.Direction == LayoutDirection.vertical ? PanelType.ROW : (panel.Direction == LayoutDirection.horizontal ? PanelType.COLUMN : PanelType.ExternalSlicer);
            DimensionDictionary dDictionary = doc.GetDimensions(panelType);
            // The dimension is added to the grid's dictionary for that panel type before the set
            // enters the report.
            dDictionary.Add(this.iSet.Dimensionality);
            // The set currently holding the anchor slicer's dimension is the reference point for
            // insertMode.
            Set previousSet = doc.Report.FindSetByDimensionality(existingSlicer.Dimensionality);
            this.InsertAndBatchUpdate(previousSet, iSet, insertMode);
        }

        /// <summary>
        /// Writes undoSet, existingSlicer and Attributes in the order DeserializeCustomData
        /// consumes them; both objects share one serialization context.
        /// </summary>
        protected override void SerializeCustomData(XmlTextWriter writer)
        {
            InformationSourceManagerDocument ispManagerDocument = InformationSourceManagerDocument.GetManager();
            DataSourceDocument iDataSource = ispManagerDocument.GetDataSource((Document as IWidget).DataSourceDID);
            SerializationContext context = InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC();

            writer.WriteStartElement("undoSet");
            SetWriter sWriter = new SetWriter();
            sWriter.Write(undoSet, writer, context, Prism.Libraries.QuestionComposition.Serialization.SerializationType.Xml);
            writer.WriteEndElement();

            writer.WriteStartElement("existingSlicer");
            SlicerWriter slicerWriter = new SlicerWriter();
            slicerWriter.Write(existingSlicer, writer, context, Prism.Libraries.QuestionComposition.Serialization.SerializationType.Xml);
            writer.WriteEndElement();

            writer.WriteStartElement("Attributes");
                writer.WriteAttributeString("insertMode", insertMode.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Each loop reads forward to its element's closing tag, so the order is fixed. The set and
        /// slicer readers are built from the widget's data source session and name.
        /// </summary>
        protected override void DeserializeCustomData(XmlTextReader reader)
        {
            DataSourceDocument iDoc = InformationSourceManagerDocument.GetManager().GetDataSource((Document as IWidget).DataSourceDID);
            GridDocument gridDocument = this._document as GridDocument;
            SerializationContext context = InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC();

            while (!(reader.Name.Equals("undoSet") && reader.NodeType == XmlNodeType.EndElement))
            {
                if (reader.Name.Equals("undoSet") && reader.NodeType == XmlNodeType.Element)
                {
                    reader.Read();
                    SetReader sReader = new SetReader(iDoc.Parent.UalSession, iDoc.DataSource.Name);
                    undoSet = sReader.Read(reader, context) as Set;
                }
                else
                {
                    reader.Read();
                }
            }

            while (!(reader.Name.Equals("existingSlicer") && reader.NodeType == XmlNodeType.EndElement))
            {
                if (reader.Name.Equals("existingSlicer") && reader.NodeType == XmlNodeType.Element)
                {
                    // Steps past the start tag so the slicer reader starts at the slicer content.
                    reader.Read();
                    SlicerReader sReader = new SlicerReader(iDoc.Parent.UalSession, iDoc.DataSource.Name);
                    existingSlicer = sReader.Read(reader, context) as ISlicer;
                }
                else
                {
                    reader.Read();
                }
            }

            while (!(reader.Name.Equals("Attributes") && reader.NodeType == XmlNodeType.EndElement))
            {
                // Attributes is written with no content and so comes back as a self-closing
                // element without an end node; the IsEmptyElement break stops the loop. Enum.Parse
                // throws if insertMode is missing or unknown.
                if (reader.Name.Equals("Attributes") && reader.NodeType == XmlNodeType.Element && reader.HasAttributes)
                {
                    insertMode = (SlicerInsertMode)Enum.Parse(typeof(SlicerInsertMode), reader.GetAttribute("insertMode"));
                    if (reader.IsEmptyElement)
                        break;
                }
                reader.Read();
            }
        }

        /// <summary>
        /// Throws if iSet is null.
        /// </summary>
        public ISlicer NewSlicer
        {
            get { return iSet.Slicer; }
        }

        public ISlicer ExistingSlicer
        {
            get { return existingSlicer; }
            set { existingSlicer = value; }
        }

        public SlicerInsertMode InsertMode
        {
            get { return insertMode; }
            set { insertMode = value; }
        }

        /// <summary>
        /// Clone copies only the document, not the set, slicer or mode.
        /// </summary>
        public override Object Clone()
        {
            return new InsertSetCommand(_document);
        }
        #endregion
    }
}
