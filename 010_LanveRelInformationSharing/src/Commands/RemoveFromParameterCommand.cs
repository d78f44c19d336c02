/*
 * Removes a set of assignables from a parameter's value by matching each one's unique id, with
 * undo, redo and XML persistence of the removed set. The removed collection is the command's only
 * state, and ExecutionBody, Undo, Redo and the serializers all work from it. Undo inserts that
 * collection again through InsertToParameterCommand at the current end of the value. Redo replays
 * the removal on a fresh clone.
 */
using System;
using Prism.Runtime.AES.Commands;
using LanveRel.InformationSharing.Documents.Slicers;
using Prism.Runtime.AES.Documents;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using System.Xml;
using Prism.Libraries.QuestionComposition.Serialization;
using LanveRel.InformationSourceManager.Documents;
using System.Collections;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;


namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings(Key, true, true)]
    public class RemoveFromParameterCommand : DocCommand
    {
        /// <summary>
        /// Command key <see cref="DocCommand.Key"/>.
        /// </summary>
        public const string Key = "RemoveFromParameter";

        /// <summary>
        /// Element name that wraps the removed collection in the custom XML data.
        /// </summary>
        private const string _AssignableNode = "ASS";
        /// <summary>
        /// Items to remove; execution uses only their UniqueID values, while Undo inserts the full
        /// items again.
        /// </summary>
        private AssignableCollection oIAssignableValue;

        public RemoveFromParameterCommand(IContext document)
            : base(document)
        {
            if (!(document is ParameterDocument))
                throw TypeErrorException.Generate(document.GetType(), typeof(ParameterDocument));
            SupportUndo = true;
        }
        public RemoveFromParameterCommand(IContext document, object[] args)
            : base(document, args)
        {
            if (!(document is ParameterDocument))
                throw TypeErrorException.Generate(document.GetType(), typeof(ParameterDocument));
            SupportUndo = true;
        }
        public void SetValue(AssignableCollection vals)
        {
            oIAssignableValue = vals;
        }
        public void SilentExecute(AssignableCollection vals)
        {
            SetValue(vals);
            base.SilentExecute();
        }
        public void Execute(AssignableCollection vals)
        {
            SetValue(vals);
            base.Execute();
        }

        public override void ExecutionBody()
        {
            Parameter par = (Document as ParameterDocument).Parameter;
            // A null collection removes nothing.
            if (oIAssignableValue != null)
            {
                for (Int32 i = 0; i < oIAssignableValue.Count; i++)
                {
                    // IsAssigned is checked before every removal, so on an unassigned parameter
                    // every iteration is skipped.
                    if (par.IsAssigned) par.Value.RemoveByUniqueIdWithWrappers(oIAssignableValue[i].UniqueID);
                }
            }
        }

        public override void Undo()
        {
            Parameter par = (Document as ParameterDocument).Parameter;
            // Count is read before the items go back in, so with three items left the removed ones
            // are inserted from index 3, after the current last item, rather than at their former
            // positions.
            Int32 index = par.Value.Count;
            // The insert command's own undo is switched off so that reversing this removal adds no
            // entry to the history.
            InsertToParameterCommand rcmd = _document.CreateContextCommand(InsertToParameterCommand.Key) as InsertToParameterCommand;
            // Stop add command into history manager.
            rcmd.SupportUndo = false;
            if (oIAssignableValue != null)
                rcmd.Execute(index, oIAssignableValue);
        }
        public override void Redo()
        {
            // Clone copies only the document, so the removed collection is passed through Execute;
            // a null collection makes Redo do nothing.
            RemoveFromParameterCommand cmd = Clone() as RemoveFromParameterCommand;

            // Stop add command into history manager.
            cmd.SupportUndo = false;
            if (oIAssignableValue != null)
                cmd.Execute(oIAssignableValue);
        }
        public AssignableCollection IAssignableValue
        {
            get { return oIAssignableValue; }
        }

        protected override void DeserializeCustomData(System.Xml.XmlTextReader reader)
        {
            // Without an owning question nothing is read, and oIAssignableValue keeps its current
            // value.
            QuestionDocument qqd = QuestionDocument.GetQuestion(Document);
            if (qqd == null)
                return;

            DataSourceDocument dsd = qqd.DataSourceDocument;

            SerializationContext context = new SerializationContext();
            context.SetVariables(dsd.DataSource.Name, new Prism.Libraries.QuestionComposition.Data.Parameterization.Variables.VariableDictionary(qqd.Variables));
            context.SetSlicers(dsd.DataSource.Name, qqd.Slicers.Clone() as Hashtable);
            AssignableCollectionReader aReader = new AssignableCollectionReader(dsd.Parent.UalSession, dsd.DataSource.Name); 
            // The reader must be positioned on the ASS element; the first Read enters it, and the
            // trailing Read steps past what the collection reader consumed.
            if (reader.Name.Equals(_AssignableNode))
            {
                reader.Read();
                oIAssignableValue = aReader.Read(reader, context) as AssignableCollection;
                reader.Read();
            }
        }
        protected override void SerializeCustomData(System.Xml.XmlTextWriter writer)
        {
            QuestionDocument qqd = QuestionDocument.GetQuestion(Document);
            // With no owning question, neither the element nor the collection is written.
            if (qqd == null)
                return;
            
            DataSourceDocument dsd = qqd.DataSourceDocument;

            SerializationContext context = new SerializationContext();
            context.SetVariables(dsd.DataSource.Name, new Prism.Libraries.QuestionComposition.Data.Parameterization.Variables.VariableDictionary(qqd.Variables));
            context.SetSlicers(dsd.DataSource.Name, qqd.Slicers.Clone() as Hashtable);

            writer.WriteStartElement(_AssignableNode);

            AssignableCollectionWriter aw = new AssignableCollectionWriter();
            aw.Write(oIAssignableValue, writer, context, SerializationType.Changed);

            writer.WriteEndElement();
        }
        public override object Clone()
        {
            // Only the document is carried over; the collection to remove is supplied later
            // through SetValue or Execute.
            return new RemoveFromParameterCommand(_document);
        }
    }
}
