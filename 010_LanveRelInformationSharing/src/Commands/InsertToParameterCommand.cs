/*
 * Inserts a collection of assignables into a parameter's value at a given index, or assigns it
 * outright when the parameter has no value yet, and supports undo, redo and persistence. The
 * overloads without an index use the current value count, so the items are appended at the end.
 * Undo removes the inserted items by unique id through RemoveFromParameterCommand, or unassigns
 * the parameter if it had no value before. The collection travels in custom XML data under an ASS
 * element, while the index and the was-assigned flag travel as strings in the command data
 * dictionary.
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
using Prism.Runtime.Common.Serialization;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings(Key, true, true)]
    public class InsertToParameterCommand : DocCommand
    {
        /// <summary>
        /// Command key <see cref="DocCommand.Key"/>.
        /// </summary>
        public const string Key = "InsertToParameter";

        /// <summary>
        /// Element name that wraps the inserted collection in the custom XML data.
        /// </summary>
        private const string _IAssNode = "ASS";

        /// <summary>
        /// Keys in the command data dictionary; the flag under ASSIGNED is stored as "1" or "0".
        /// </summary>
        private const string _IndexKey = "IDX";
        private const string _WasAssignedKey = "ASSIGNED";

        private AssignableCollection oNewIAssignableValue;
        private bool oWasAssigned;
        /// <summary>
        /// Position passed to InsertWithWrappers; it is ignored when the parameter was unassigned,
        /// since then the whole value is assigned.
        /// </summary>
        private int oIndex;

        public InsertToParameterCommand(IContext document)
            : base(document)
        {
            if (!(document is ParameterDocument))
                throw TypeErrorException.Generate(document.GetType(), typeof(ParameterDocument));
            SupportUndo = true;
        }
        public InsertToParameterCommand(IContext document, object[] args)
            : base(document, args)
        {
            if (!(document is ParameterDocument))
                throw TypeErrorException.Generate(document.GetType(), typeof(ParameterDocument));
            SupportUndo = true;
        }
        public void SetValue(int index, AssignableCollection vals)
        {
            oIndex = index;
            oNewIAssignableValue = vals;
        }
        public void SilentExecute(int index, AssignableCollection vals)
        {
            SetValue(index, vals);
            base.SilentExecute();
        }
        public void SilentExecute(AssignableCollection vals)
        {
            // The count is read before execution: with a value of four items the index is 4, so
            // the collection goes after the last item.
            int index = (Document as ParameterDocument).Parameter.Value.Count;
            SetValue(index, vals);
            base.SilentExecute();
        }
        public void Execute(int index, AssignableCollection vals)
        {
            SetValue(index, vals);
            base.Execute();
        }
        public void Execute(AssignableCollection vals)
        {
            int index = (Document as ParameterDocument).Parameter.Value.Count;
            SetValue(index, vals);
            base.Execute();
        }

        public override void ExecutionBody()
        {
            Parameter par = (Document as ParameterDocument).Parameter;
            // Recorded before any change so that Undo knows whether to remove the items or
            // unassign the whole parameter.
            oWasAssigned = par.IsAssigned;
            if (par.IsAssigned)
            {
                // A null collection leaves the parameter untouched in both branches, though
                // oWasAssigned is still recorded.
                if (oNewIAssignableValue != null)
                {
                    par.Value.InsertWithWrappers(oIndex, oNewIAssignableValue as IAssignableEnumerator);
                }
            }
            else
            {
                if (oNewIAssignableValue != null)
                {
                    par.Value.AssignWithWrappers(oNewIAssignableValue as IAssignableEnumerator);
                }
            }
        }
        public override void Undo()
        {
            if (oWasAssigned)
            {
                // Removal matches by unique id, so it takes out the inserted items wherever they
                // now sit rather than by oIndex.
                RemoveFromParameterCommand rcmd = _document.CreateContextCommand(RemoveFromParameterCommand.Key) as RemoveFromParameterCommand;

                // Stop add command into history manager.
                rcmd.SupportUndo = false;
                if (oNewIAssignableValue != null)
                    rcmd.Execute(oNewIAssignableValue);
            }
            else
            {
                // The parameter had no value before execution, so the whole parameter is
                // unassigned instead of removing items.
                UnAssignParameterCommand rcmd = _document.CreateContextCommand(UnAssignParameterCommand.Key) as UnAssignParameterCommand;

                // Stop add command into history manager.
                rcmd.SupportUndo = false;
                rcmd.Execute();
            }
        }
        public override void Redo()
        {
            InsertToParameterCommand cmd = Clone() as InsertToParameterCommand;

            // Stop add command into history manager.
            cmd.SupportUndo = false;
            // oIndex and the collection are passed explicitly because Clone copies only the
            // document; a null collection reaches ExecutionBody and changes nothing.
            cmd.Execute(oIndex, oNewIAssignableValue);
        }
        public AssignableCollection NewIAssignableValue
        {
            get { return oNewIAssignableValue; }
        }

        protected override void DeserializeCustomData(System.Xml.XmlTextReader reader)
        {
            QuestionDocument qqd = QuestionDocument.GetQuestion(Document);
            if (qqd == null)
                return;

            DataSourceDocument dsd = qqd.DataSourceDocument;

            SerializationContext context = new SerializationContext();
            context.SetVariables(dsd.DataSource.Name, new Prism.Libraries.QuestionComposition.Data.Parameterization.Variables.VariableDictionary(qqd.Variables));
            context.SetSlicers(dsd.DataSource.Name, qqd.Slicers.Clone() as Hashtable);
            AssignableCollectionReader aReader = new AssignableCollectionReader(dsd.Parent.UalSession, dsd.DataSource.Name);
            // Only the collection is read here, while the index and the flag come from
            // DeserializeCommandData. The first Read enters ASS, and the last steps past the
            // consumed collection.
            if (reader.Name.Equals(_IAssNode))
            {
                reader.Read();
                oNewIAssignableValue = aReader.Read(reader, context) as AssignableCollection;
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

            writer.WriteStartElement(_IAssNode);

            AssignableCollectionWriter aw = new AssignableCollectionWriter();
            aw.Write(oNewIAssignableValue, writer, context, SerializationType.Changed);

            writer.WriteEndElement();
        }
        protected override void SerializeCommandData(GenericDictionary cmdata)
        {
            // The index is written as decimal text, which DeserializeCommandData parses back with
            // int.Parse.
            cmdata.Add(_IndexKey, oIndex.ToString());
            cmdata.Add(_WasAssignedKey, oWasAssigned ? "1" : "0");
        }
        protected override void DeserializeCommandData(GenericDictionary cmdata)
        {
            // Missing keys leave the fields unchanged, for example 0 and false on a fresh
            // instance; int.Parse throws on a non-numeric index string, and any flag text other
            // than "1" reads back as false.
            if (cmdata.ContainsKey(_IndexKey))
                oIndex = int.Parse(cmdata[_IndexKey]);
            if (cmdata.ContainsKey(_WasAssignedKey))
                oWasAssigned = cmdata[_WasAssignedKey] == "1";
        }
        public override object Clone()
        {
            return new InsertToParameterCommand(_document);
        }
    }
}
