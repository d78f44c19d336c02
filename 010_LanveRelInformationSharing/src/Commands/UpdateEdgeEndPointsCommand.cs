using System;
using System.Xml;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using LanveRel.GridServices;
using Prism.Runtime.AES.Commands;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// Command that updates the edge start and end points
    /// </summary>
    [CommandSettings(Key, true, true)]
    public class UpdateEdgeEndPointsCommand : DocCommand
    {
        /// <summary>
        /// Command Key
        /// </summary>
        public const string Key = "UpdateEdgeEndPoints";

        #region Serialization & Deserialization
        /// <summary>
        /// XML element names for the saved new and previous edge data; changing them makes data
        /// saved earlier unreadable.
        /// </summary>
        public const string _NewDataNode = "NEW";
        public const string _PrevDataNode = "PREV";
        #endregion

        #region Instance Variables
        private EdgeData oPreviousData;
        private EdgeData oNewData;
        #endregion

        #region NewInstance
        /// <summary>
        /// Constructor.
        /// </summary>
        public UpdateEdgeEndPointsCommand(IContext document) : base(document) 
        {
            // Rejects any context that is not an EdgeDocument, so the Document property's cast is
            // never null for a constructed command.
            TypeErrorException.CheckType<EdgeDocument>(document);
            SupportUndo = true;
            // ForceContext makes GiveParentContext register the edge's parent with the enclosing
            // context.
            ForceContext = true;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="document">Context of the command.</param>
        /// <param name="args">Additional arguments.</param>
        public UpdateEdgeEndPointsCommand(IContext document, object[] args) : base(document, args) 
        {
            TypeErrorException.CheckType<EdgeDocument>(document);
            SupportUndo = true;
            ForceContext = true;
        }
        #endregion

        #region Abstract implementation
        /// <summary>
        /// Execute the command with additional arguments (new edge data).
        /// </summary>
        public void Execute(EdgeData data)
        {
            oNewData = data;
            Execute();
        }

        /// <summary>
        /// Worker function of the command.
        /// </summary>
        public override void ExecutionBody()
        {
            // Execute must be given data first; a command without new data fails here instead of
            // clearing the edge.
            if (oNewData == null)
                throw Exceptions.NullReference("oNewData");

            // The current data is captured before being replaced, so Undo can restore exactly what
            // was there.
            oPreviousData = Document.EdgeData;
            Document.EdgeData = oNewData;
        }

        /// <summary>
        /// Undo changes done by the execution of this command.
        /// </summary>
        public override void Undo()
        {
            // Undo and redo run on clones with undo off, so restoring is not pushed as another
            // undoable step.
            UpdateEdgeEndPointsCommand oCommand = Clone() as UpdateEdgeEndPointsCommand;
            oCommand.SupportUndo = false;
            oCommand.Execute(oPreviousData);
        }

        /// <summary>
        /// Redo changes removed by the undo on this command.
        /// </summary>
        public override void Redo()
        {
            UpdateEdgeEndPointsCommand oCommand = Clone() as UpdateEdgeEndPointsCommand;
            oCommand.SupportUndo = false;
            oCommand.Execute(oNewData);
        }
        #endregion

        #region Desearilize
        /// <summary>
        /// Deserialize additional arguments of the specified command from the string.
        /// </summary>
        protected override void DeserializeCustomData(XmlTextReader reader)
        {
            // The new-data element is expected before the previous-data element, matching the
            // order SerializeCustomData writes them.
            if (reader.Name.Equals(_NewDataNode) == true)
            {
                // The first Read moves into the element's content for EdgeData to parse; the
                // second moves past it so the next check sees the following node.
                reader.Read();
                oNewData = new EdgeData(reader);
                reader.Read();
            }
            if (reader.Name.Equals(_PrevDataNode) == true)
            {
                reader.Read();
                oPreviousData = new EdgeData(reader);
                reader.Read();
            }
        }

        /// <summary>
        /// Serializes additional arguments of the specified command to the specified data.
        /// </summary>
        protected override void SerializeCustomData(XmlTextWriter writer)
        {
            // Null data is skipped entirely, so a command saved before running carries no PREV
            // element and oPreviousData stays null after loading.
            if (oNewData != null)
            {
                writer.WriteStartElement(_NewDataNode);
                oNewData.Serialize(writer);
                writer.WriteEndElement();
            }
            if (oPreviousData != null)
            {
                writer.WriteStartElement(_PrevDataNode);
                oPreviousData.Serialize(writer);
                writer.WriteEndElement();
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Check if the element has changed.
        /// </summary>
        public bool StartPointElementChanged
        {
            // Both data objects must be set; before execution oPreviousData is null and this
            // throws.
            get { return oNewData.StartPointDID.Equals(oPreviousData.StartPointDID) == false; }
        }
        /// <summary>
        /// Check if the element has changed.
        /// </summary>
        public bool EndPointElementChanged
        {
            get { return oNewData.EndPointDID.Equals(oPreviousData.EndPointDID) == false; }
        }

        /// <summary>
        /// Gets the new edge data
        /// </summary>
        public EdgeData NewEdgeData
        {
            get { return oNewData; }
        }

        /// <summary>
        /// Gets the previous edge data
        /// </summary>
        public EdgeData PreviousEdgeData
        {
            get { return oPreviousData; }
        }

        /// <summary>
        /// Gets the Edge Document
        /// </summary>
        public EdgeDocument Document
        {
            get { return _document as EdgeDocument; }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Provides the parent with its context.
        /// Parent is updated with the context so that the visualizer can show 
        /// multiple versions of the data for compare purpose.
        /// </summary>
        protected override void GiveParentContext()
        {
            // Registers the edge's parent in the grandparent context once; the ContainsKey check
            // avoids updating a context that already has it.
            if (ForceContext && Document.Parent != null)
            {
                IContext oParentContext = Document.Parent.Parent as IContext;
                if (oParentContext != null && oParentContext.ContextDocuments.ContainsKey(Document.Parent.DID) == false)
                    oParentContext.UpdateContext(Document.Parent.DID);
            }
        }
        #endregion

        #region ICloneable
        /// <summary>
        /// Create a copy of this command.
        /// </summary>
        public override object Clone()
        {
            // The clone carries only the document; edge data is passed in through Execute.
            return new UpdateEdgeEndPointsCommand(_document);
        }
        #endregion
    }
}
