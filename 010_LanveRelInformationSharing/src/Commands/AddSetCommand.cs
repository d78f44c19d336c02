/*
 * Adds a set to a report panel as an undoable command. Execute or SilentExecute store the set and
 * panel before the base run. BeforeExecution resolves the data source DID, and ExecutionBody
 * snapshots the set, adds it and wraps the resulting slicer range in a document. Undo removes the
 * set's dimension, and Redo re-adds the snapshot through a fresh non-undoable AddSetCommand.
 * SerializeCustomData writes iSet, undoSet and Attributes in that order, and DeserializeCustomData
 * must read them back in the same order.
 */
using System;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using LanveRel.GridServices;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Serialization;
using System.Xml;
using LanveRel.IntelliAppServices;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings("AddSet",true,true)]
    public class AddSetCommand:ManipulateDataCommand
    {
        #region Private Data

        /// <summary>
        /// Set being added; GetDataSource, BeforeExecution, ExecutionBody, Undo and NewSlicer all
        /// dereference it, so it must be assigned through Execute, SilentExecute or NewSet first.
        /// </summary>
        private Set iSet;
        /// <summary>
        /// Target panel for the set; Redo swaps it for the report's current row or column panel
        /// with the same direction.
        /// </summary>
        private ReportPanel panel;
        /// <summary>
        /// DID of the SlicerRangeDocument created in ExecutionBody; it keeps its previous value
        /// when Report.AddSet returns null.
        /// </summary>
        private string newSlicerRangeDocDID;
        private ReportPanel reportPanel;
        /// <summary>
        /// Deep clone of iSet taken before Report.AddSet runs, so Redo re-adds the set as it was
        /// passed in and not as the report later changed it.
        /// </summary>
        private Set undoSet;
        #endregion

        #region Constructors
        public AddSetCommand(IContext document)
            : base(document)
        {
            // Undo support makes Undo and Redo reachable for this command.
            SupportUndo = true;
        }

        public AddSetCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUndo = true;
        }
        #endregion

        /// <summary>
        /// Allows you to execute without recording the undo action.
        /// </summary>
        /// <param name="iSet">The set to be Added to the panel</param>
        /// <param name="panel">The panel that this new set should go on</param>
        public void SilentExecute(Set iSet, ReportPanel panel)
        {
            this.iSet = iSet;
            this.panel = panel;
            base.SilentExecute();
        }

        #region User Data Processes
        /// <summary>
        /// Same field assignments as SilentExecute, but runs through base.Execute so the action is
        /// recorded for undo.
        /// </summary>
        public void Execute(Set iSet, ReportPanel panel)
        {
            this.iSet = iSet;
            this.panel = panel;
            base.Execute();
        }
        #endregion

        #region Command Routines
        /// <summary>
        /// Returns the data source of the set's slicer; throws if iSet is still null.
        /// </summary>
        public override DataSource GetDataSource()
        {
            return iSet.Slicer.DataSource;
        }

        /// <summary>
        /// Base runs first and may set cancel; the DID lookup then requires the manager's data
        /// source document to be an ApplicationDocument, otherwise the cast yields null and reading
        /// DID throws.
        /// </summary>
        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);
            GridDocument doc = _document as GridDocument;

            // With no set assigned yet, dataSourceDID keeps whatever value it already had.
            if (iSet != null)
            {
                this.dataSourceDID = ((InformationSourceManagerDocument.GetManager().GetDataSource(iSet.Dimensionality.ParentDataSource)) as ApplicationDocument).DID;
            }
        }

        public override void ExecutionBody()
        {     
            GridDocument doc = _document as GridDocument;

            // Snapshot taken before the add, so later changes the report makes to iSet do not
            // reach undoSet.
            this.undoSet = iSet.DeepClone(true) as Set;

            SlicerRange newSlicerRange = doc.Report.AddSet(iSet, panel);
            // AddSet may return null, in which case no range document is created and
            // newSlicerRangeDocDID is left unchanged.
            if (newSlicerRange != null)
            {
                // The new document gets the report, the slicer caption as its name and the grid
                // document; only its DID is kept.
                SlicerRangeDocument newSlicerRangeDoc = new LanveRel.InformationSharing.Documents.SlicerRangeDocument(newSlicerRange, doc.Report, newSlicerRange.Slicer.Caption, doc);
                newSlicerRangeDocDID = newSlicerRangeDoc.DID;
            }
        } 

        /// <summary>
        /// Removes the set's whole dimension from the report; when no dimension ranges remain,
        /// FreezeGridView is run with false.
        /// </summary>
        public override void Undo()
        {
            base.Undo();
            GridDocument doc = _document as GridDocument;
            doc.Report.RemoveDimension(iSet.Dimensionality);

            if (doc.Report.Matrix.DimensionRanges.Count == 0)
            {
                FreezeGridViewCommand unfreezeGridViewCommand = doc.CreateContextCommand("FreezeGridView") as FreezeGridViewCommand;
                unfreezeGridViewCommand.Execute(false);
            }
        }
        /// <summary>
        /// The stored panel is replaced by the report's current RowPanel (vertical) or ColumnPanel
        /// (horizontal); any other direction keeps the stored panel. The snapshot is then re-added
        /// by a new command with undo turned off.
        /// </summary>
        public override void Redo()
        {
            base.Redo();
            GridDocument doc = _document as GridDocument;
            if (panel.Direction == LayoutDirection.vertical)
            {
                panel = doc.Report.RowPanel;
            }
            else if (panel.Direction == LayoutDirection.horizontal)
            {
                panel = doc.Report.ColumnPanel;
            }

            AddSetCommand c = new AddSetCommand(this.Document);
            c.SupportUndo = false;
            c.Execute(undoSet, panel);
        }

        public ReportPanel Panel
        {
            get { return panel; }
            set { panel = value; }
        }

        public Set NewSet
        {
            get { return iSet; }
            set { iSet = value; }
        }

        /// <summary>
        /// Throws if iSet is null.
        /// </summary>
        public ISlicer NewSlicer
        {
            get { return iSet.Slicer; }
        }

        /// <summary>
        /// Null until an execution in which AddSet returned a range, or until deserialization reads
        /// the attribute.
        /// </summary>
        public String NewSlicerRangeDocDID
        {
            get { return newSlicerRangeDocDID; }
        }

        /// <summary>
        /// Clone copies only the document; the set, panel and snapshot are not carried over.
        /// </summary>
        public override Object Clone()
        {
            return new AddSetCommand(_document);
        }
        #endregion
        /// <summary>
        /// Writes three sibling elements in the order that DeserializeCustomData expects, and both
        /// sets share one serialization context.
        /// </summary>
        protected override void SerializeCustomData(XmlTextWriter writer)
        {
            InformationSourceManagerDocument ispManagerDocument = InformationSourceManagerDocument.GetManager();
            DataSourceDocument iDataSource = ispManagerDocument.GetDataSource(dataSourceDID);
            SerializationContext context = InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC();

            writer.WriteStartElement("iSet");
            SetWriter sWriter = new SetWriter();
            sWriter.Write(iSet, writer, context, Prism.Libraries.QuestionComposition.Serialization.SerializationType.Xml);
            writer.WriteEndElement();

            writer.WriteStartElement("undoSet");
            sWriter = new SetWriter();
            sWriter.Write(undoSet, writer, context, Prism.Libraries.QuestionComposition.Serialization.SerializationType.Xml);
            writer.WriteEndElement();

            writer.WriteStartElement("Attributes");
                // The direction is written as its enum name so Enum.Parse can read it back.
                writer.WriteAttributeString("panelDirection", panel.Direction.ToString());
                writer.WriteAttributeString("newSlicerRangeDocDID", newSlicerRangeDocDID);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Each loop advances the reader until the closing tag of its element, so the elements must
        /// appear in the written order: iSet, then undoSet, then Attributes.
        /// </summary>
        protected override void DeserializeCustomData(XmlTextReader reader)
        {
            DataSourceDocument iDoc = InformationSourceManagerDocument.GetManager().GetDataSource((Document as IWidget).DataSourceDID);
            GridDocument gridDocument = this._document as GridDocument;
            SerializationContext context = InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC();

            while (!(reader.Name.Equals("iSet") && reader.NodeType == XmlNodeType.EndElement))
            {
                if (reader.Name.Equals("iSet") && reader.NodeType == XmlNodeType.Element)
                {
                    // Moves past the start tag so SetReader begins at the set's content.
                    reader.Read();
                    SetReader sReader = new SetReader(iDoc.Parent.UalSession, iDoc.DataSource.Name);
                    iSet = sReader.Read(reader, context) as Set;
                }
                else
                {
                    reader.Read();
                }
            }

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

            // Attributes carries only attributes, so XmlTextWriter emits it as a self-closing
            // element with no separate end node; the IsEmptyElement break below stops the loop in
            // that case.
            while (!(reader.Name.Equals("Attributes") && reader.NodeType == XmlNodeType.EndElement))
            {
                if (reader.Name.Equals("Attributes") && reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.HasAttributes)
                    {                        
                        // Enum.Parse throws if panelDirection is missing or is not a
                        // LayoutDirection name.
                        LayoutDirection direction = (LayoutDirection) Enum.Parse(typeof(LayoutDirection), reader.GetAttribute("panelDirection"));
                        // The panel is looked up from the dimension of the set read earlier, so
                        // iSet has to be deserialized before Attributes.
                        panel = gridDocument.Report.Layout.FindPanelByDimension(iSet.Dimensionality);
                        newSlicerRangeDocDID = reader.GetAttribute("newSlicerRangeDocDID");
                    }
                    if (reader.IsEmptyElement)
                    {
                        break;
                    }
                }

                reader.Read();
            }
        }
    }
}
