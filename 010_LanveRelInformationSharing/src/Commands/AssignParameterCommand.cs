/*
 * Replaces the whole value of the parameter held by a ParameterDocument with a new collection of
 * assignables, and lets that replacement be undone, redone and written to XML. ExecutionBody first
 * records whether the parameter had a value and, if so, a snapshot of it with wrappers, then
 * assigns the new collection. Undo either reassigns that snapshot or unassigns the parameter. Undo
 * and Redo run fresh clones with SupportUndo off and pass the stored collections in, because Clone
 * copies only the document. The XML form keeps both collections under NEW and PREV elements, and
 * reading them back rebuilds the was-assigned flag from PREV.
 */
using System;
using Prism.Runtime.AES.Commands;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.Documents;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using System.Xml;
using Prism.Libraries.QuestionComposition.Serialization;
using LanveRel.InformationSourceManager.Documents;
using System.Collections;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSharing.Documents.Slicers;
using Prism.Runtime.AES;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings(Key, true, true)]
    public class AssignParameterCommand : DocCommand
    {
        /// <summary>
        /// Command key <see cref="DocCommand.Key"/>.
        /// </summary>
        public const string Key = "AssignParameter";

        /// <summary>
        /// Element names that wrap the new and previous collections in the custom XML data; the
        /// reader takes NEW before PREV, matching the order they are written.
        /// </summary>
        private const string _PrevIAssNode = "PREV";
        private const string _NewIAssNode = "NEW";

        /// <summary>
        /// Value captured just before ExecutionBody assigns; it stays null when the parameter was
        /// unassigned, until SerializeCustomData puts an empty collection in its place.
        /// </summary>
        private AssignableCollection oPrevIAssignableValue;
        private AssignableCollection oNewIAssignableValue;
        /// <summary>
        /// True when the parameter already had a value at execution, which decides whether Undo
        /// reassigns oPrevIAssignableValue or unassigns the parameter.
        /// </summary>
        private bool oWasAssigned;

        public AssignParameterCommand(IContext document)
            : base(document)
        {
            // Only parameter documents are accepted, because ExecutionBody casts Document to
            // ParameterDocument and reads its Parameter.
            if (!(document is ParameterDocument))
                throw TypeErrorException.Generate(document.GetType(), typeof(ParameterDocument));
            SupportUndo = true;
        }
        public AssignParameterCommand(IContext document, object[] args)
            : base(document, args)
        {
            if (!(document is ParameterDocument))
                throw TypeErrorException.Generate(document.GetType(), typeof(ParameterDocument));
            SupportUndo = true;
        }
        public void SetValue(AssignableCollection vals)
        {
            oNewIAssignableValue = vals;
        }
        public void Execute(AssignableCollection vals)
        {
            // SetValue must come before base.Execute so that ExecutionBody sees the new
            // collection.
            SetValue(vals);
            base.Execute();
        }
        public void Execute(IAssignable[] vals)
        {
            SetValue(new AssignableCollection(vals));
            base.Execute();
        }
        public void SilentExecute(AssignableCollection vals)
        {
            SetValue(vals);
            base.SilentExecute();
        }
        public override void ExecutionBody()
        {
            Parameter par = (Document as ParameterDocument).Parameter;
            if (par.IsAssigned)
            {
                oWasAssigned = true;
                oPrevIAssignableValue = par.Value.GetValuesWithWrappers;
            }
            else
            {
                oWasAssigned = false;
            }
            // The snapshot above has to be taken before this call, since assigning overwrites the
            // value that Undo needs.
            par.Value.AssignWithWrappers(oNewIAssignableValue as IAssignableEnumerator);            
        }
        public override void Undo()
        {
            if (oWasAssigned)
            {
                // Clone copies only the document, so the previous collection is handed to the
                // clone through Execute; if the snapshot is null, nothing is reassigned.
                AssignParameterCommand rcmd = Clone() as AssignParameterCommand;

                // Stop add command into history manager.
                rcmd.SupportUndo = false;
                if (oPrevIAssignableValue != null)
                    rcmd.Execute(oPrevIAssignableValue);
            }
            else
            {
                // The parameter had no value before, so undo unassigns it through a separate
                // command instead of assigning an empty collection.
                UnAssignParameterCommand rcmd = _document.CreateContextCommand(UnAssignParameterCommand.Key) as UnAssignParameterCommand;

                // Stop add command into history manager.
                rcmd.SupportUndo = false;
                rcmd.Execute();
            }
        }
        public override void Redo()
        {
            // Replays the same new collection on a fresh clone; a null collection makes Redo do
            // nothing.
            AssignParameterCommand cmd = Clone() as AssignParameterCommand;

            // Stop add command into history manager.
            cmd.SupportUndo = false;
            if (oNewIAssignableValue != null)
                cmd.Execute(oNewIAssignableValue);
        }
        public AssignableCollection NewIAssignableValue
        {
            get { return oNewIAssignableValue; }
        }
        public AssignableCollection PreviousIAssignableValue
        {
            get { return oPrevIAssignableValue; }
        }
        protected override void DeserializeCustomData(System.Xml.XmlTextReader reader)
        {
            // Without an owning question there is no data source to resolve the collections
            // against, so nothing is read and the fields keep their values.
            QuestionDocument qqd = QuestionDocument.GetQuestion(Document);
            if (qqd == null)
                return;

            DataSourceDocument dsd = qqd.DataSourceDocument;

            // The context maps the data source name to the question's variables and to a copy of
            // its slicer table, for the collection reader to use.
            SerializationContext context = new SerializationContext();
            context.SetVariables(dsd.DataSource.Name, new Prism.Libraries.QuestionComposition.Data.Parameterization.Variables.VariableDictionary(qqd.Variables));
            context.SetSlicers(dsd.DataSource.Name, qqd.Slicers.Clone() as Hashtable);
            AssignableCollectionReader aReader = new AssignableCollectionReader(dsd.Parent.UalSession, dsd.DataSource.Name);
            // The reader must be positioned on the NEW element; the first Read enters it, and the
            // trailing Read steps past what the collection reader consumed.
            if (reader.Name.Equals(_NewIAssNode))
            {
                reader.Read();
                oNewIAssignableValue = aReader.Read(reader, context) as AssignableCollection;
                reader.Read();
            }
            if (reader.Name.Equals(_PrevIAssNode))
            {
                reader.Read();
                oPrevIAssignableValue = aReader.Read(reader, context) as AssignableCollection;
                reader.Read();
            }
            // The flag is rebuilt from PREV. An empty collection, which SerializeCustomData writes
            // for an unassigned parameter, reads back as false; a collection of two items reads
            // back as true.
            oWasAssigned = (oPrevIAssignableValue != null) && (oPrevIAssignableValue.Count > 0);
        }
        protected override void SerializeCustomData(System.Xml.XmlTextWriter writer)
        {
            QuestionDocument qqd = QuestionDocument.GetQuestion(Document);
            if (qqd == null)
                return;
            DataSourceDocument dsd = qqd.DataSourceDocument;

            SerializationContext context = new SerializationContext();
            context.SetVariables(dsd.DataSource.Name, new Prism.Libraries.QuestionComposition.Data.Parameterization.Variables.VariableDictionary(qqd.Variables));
            context.SetSlicers(dsd.DataSource.Name, qqd.Slicers.Clone() as Hashtable);

            writer.WriteStartElement(_NewIAssNode);

            AssignableCollectionWriter aw = new AssignableCollectionWriter();
            aw.Write(oNewIAssignableValue, writer, context, SerializationType.Changed);

            writer.WriteEndElement();

            // An unassigned parameter has a null snapshot, so an empty collection is written in
            // its place; this empty PREV is what later deserializes to oWasAssigned false.
            if (!oWasAssigned)
            {
                oPrevIAssignableValue = new AssignableCollection();
            }
            writer.WriteStartElement(_PrevIAssNode);

            aw.Write(oPrevIAssignableValue, writer, context, SerializationType.Changed);

            writer.WriteEndElement();
        }
        /// <summary>
        /// Only the document is carried over; callers pass values through Execute or SetValue.
        /// </summary>
        public override object Clone()
        {
            return new AssignParameterCommand(_document);
        }
    }
}
