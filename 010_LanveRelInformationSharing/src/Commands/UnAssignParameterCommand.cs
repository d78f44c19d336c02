/*
 * Clears the value assigned to a ParameterDocument's parameter, and can restore it. ExecutionBody
 * saves the current actual values in oPrevIAssignableValue and sets oWasAssigned before calling
 * Unassign. Undo replays that saved collection through an AssignParameterCommand created from the
 * context, and Redo runs a non-undoable clone. The saved values travel with the command through
 * Serialize/DeserializeCustomData as a PREV element. They are written and read using the variables
 * and slicers of the owning question's data source.
 */
namespace LanveRel.InformationSharing.Commands
{
    using System;
    using System.Xml;

    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Commands;
    using Prism.Runtime.AES.Documents;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Common.Resources;
    using LanveRel.InformationSharing.Documents.Slicers;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;
    using Prism.Libraries.QuestionComposition.Serialization;
    using LanveRel.InformationSourceManager.Documents;
    using LanveRel.InformationSharing.Documents;

    // ======================================================================================================
    [CommandSettings(Key, true, true)]
    public class UnAssignParameterCommand : DocCommand
    {
        public const string Key = "UnAssignParameter";

        /// <summary>
        /// Name of the element that wraps the saved collection in the command's custom data.
        /// </summary>
        private const string _PrevDataNode = "PREV";

        /// <summary>
        /// Values the parameter held before unassigning. Null until ExecutionBody or
        /// DeserializeCustomData fills it.
        /// </summary>
        private AssignableCollection oPrevIAssignableValue;

        /// <summary>
        /// Whether there was anything to restore; Undo does nothing when this is false.
        /// </summary>
        private bool oWasAssigned;

        // ====================================================================================================
        public UnAssignParameterCommand(IContext document)
            : base(document)
        {
            if (!(document is ParameterDocument))
            {
                throw TypeErrorException.Generate(document.GetType(), typeof(ParameterDocument));
            }

            SupportUI = true;
            SupportUndo = true;
        }

        // ====================================================================================================
        public UnAssignParameterCommand(IContext document, object[] args)
            : base(document, args)
        {
            if (!(document is ParameterDocument))
            {
                throw TypeErrorException.Generate(document.GetType(), typeof(ParameterDocument));
            }

            SupportUI = true;
            SupportUndo = true;
        }

        // ====================================================================================================
        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);

            // A parameter that is not assigned stops the command before ExecutionBody runs.
            if (!(Document as ParameterDocument).Parameter.IsAssigned)
            {
                cancel = false;
            }
        }

        // ====================================================================================================
        public override void ExecutionBody()
        {
            Parameter parameter = (Document as ParameterDocument).Parameter;

            if (parameter.IsAssigned)
            {
                oWasAssigned = true;
                // Saved before Unassign below, so Undo has the values to reassign.
                oPrevIAssignableValue = parameter.Value.GetActualValues.ToCollection();
            }
            else
            {
                // Set explicitly so a value of true left from an earlier run does not remain.
                oWasAssigned = false;
            }

            (Document as ParameterDocument).Parameter.Unassign();

        }

        // ====================================================================================================
        public override void Undo()
        {
            if (oWasAssigned)
            {
                // Undo delegates to AssignParameterCommand obtained from the context by its key,
                // and turns off its undo support so the restoration is not offered as its own undo
                // step.
                AssignParameterCommand cmd = _document.CreateContextCommand(AssignParameterCommand.Key) as AssignParameterCommand;
                cmd.SupportUndo = false;

                // When no collection was saved, nothing is reassigned.
                if (oPrevIAssignableValue != null)
                {
                    cmd.Execute(oPrevIAssignableValue);
                }
            }
        }

        // ====================================================================================================
        public override void Redo()
        {
            // Redo does not reuse this instance; the clone starts with empty fields and saves the
            // values again during its own execution.
            UnAssignParameterCommand cmd = this.Clone() as UnAssignParameterCommand;
            cmd.SupportUndo = false;
            cmd.Execute();
        }

        // ====================================================================================================
        protected override void DeserializeCustomData(XmlTextReader reader)
        {
            // Without an owning question there is no data source context, so nothing is read and
            // both fields keep their current values.
            QuestionDocument doc = QuestionDocument.GetQuestion(this.Document);
            if (doc == null)
            {
                return;
            }

            var dataSourceDocument = doc.DataSourceDocument as DataSourceDocument;

            SerializationContext ctx = new SerializationContext();
            // The context is built the same way as in SerializeCustomData, keyed by the data
            // source name, so the reader resolves the same variables and slicers. The slicer table
            // is cloned before use.
            ctx.SetVariables(dataSourceDocument.DataSource.Name, new VariableDictionary(doc.Variables));
            ctx.SetSlicers(dataSourceDocument.DataSource.Name, doc.Slicers.Clone() as System.Collections.Hashtable);

            AssignableCollectionReader acr = new AssignableCollectionReader(dataSourceDocument.Parent.UalSession, dataSourceDocument.DataSource.Name);

            // Reads only when the reader is positioned on PREV. The first Read steps inside the
            // element, acr.Read consumes the collection, and the second Read moves on past it.
            if (reader.Name.Equals(_PrevDataNode))
            {
                reader.Read();
                this.oPrevIAssignableValue = (AssignableCollection)acr.Read(reader, ctx);
                reader.Read();
            }

            // Derived from the collection: a missing or empty one means nothing to restore. A
            // command serialized while nothing was assigned writes an empty collection and loads
            // back with oWasAssigned false.
            this.oWasAssigned = (this.oPrevIAssignableValue != null) && (this.oPrevIAssignableValue.Count > 0);
        }

        // ====================================================================================================
        protected override void SerializeCustomData(XmlTextWriter writer)
        {
            QuestionDocument doc = QuestionDocument.GetQuestion(this.Document);
            if (doc == null)
            {
                return;
            }

            var dataSourceDocument = doc.DataSourceDocument as DataSourceDocument;

            SerializationContext ctx = new SerializationContext();
            ctx.SetVariables(dataSourceDocument.DataSource.Name, new VariableDictionary(doc.Variables));
            ctx.SetSlicers(dataSourceDocument.DataSource.Name, doc.Slicers.Clone() as System.Collections.Hashtable);

            var acw = new AssignableCollectionWriter();

            // When nothing was assigned, an empty collection replaces the field, so the PREV
            // element is always written.
            if (!this.oWasAssigned)
            {
                this.oPrevIAssignableValue = new AssignableCollection();
            }
            writer.WriteStartElement(_PrevDataNode);
            // SerializationType.All is passed together with the same data-source context that the
            // deserializer builds.
            acw.Write(this.oPrevIAssignableValue, writer, ctx, SerializationType.All);
            writer.WriteEndElement();
        }

        // ====================================================================================================
        public override object Clone()
        {
            // The clone carries only the context, with no saved values and oWasAssigned false.
            return new UnAssignParameterCommand(this._document);
        }

        // ====================================================================================================
    }
}
