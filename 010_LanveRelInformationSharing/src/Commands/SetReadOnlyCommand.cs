using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute(Key, true, true)]
    public class SetReadOnlyCommand : StateCommand
    {
        /// <summary>
        /// The key hides the base command's Key. Undo looks up this key to get a fresh instance of
        /// this command.
        /// </summary>
        public new const string Key = "PDOC_SetReadOnly";
        private bool _readOnly;

        /// <summary>
        /// <para>Represents the creation of a new SetReadOnlyCommand object.</para>
        /// <para><see cref="PrismDocument"/></para>
        /// </summary>
        /// <param name="document">
        /// <para>Represents the owner for the command.</para>
        /// <para><see cref="PrismDocument"/></para>
        /// </param>
        public SetReadOnlyCommand(PrismDocument document)
            : base(document)
        {
            SupportUndo = true;
        }

        /// <summary>
        /// <para>Represents the creation of a new SetReadOnlyCommand object.</para>
        /// <para><see cref="PrismDocument"/></para>
        /// </summary>
        /// <param name="document">
        /// <para>Represents the owner for the command.</para>
        /// <para><see cref="PrismDocument"/></para>
        /// </param>
        /// <param name="args">
        /// <para>Represents an array of parameters that will be sent to the command when it is executed.</para>
        /// </param>
        public SetReadOnlyCommand(PrismDocument document, object[] args)
            : base(document, args)
        {
            SupportUndo = true;
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; }
        }

        /// <summary>
        /// Sets ReadOnly and then runs the command. ExecutionBody applies State, not ReadOnly.
        /// </summary>
        public void Execute(bool readOnly)
        {
            ReadOnly = readOnly;
            base.Execute();
        }

        public override void ExecutionBody()
        {
            (Document as PrismDocument).ReadOnly = State;
        }

        /// <summary>
        /// Undo runs a new command that applies the opposite state. Its undo support is turned off
        /// so undoing does not record a new undo step.
        /// </summary>
        public override void Undo()
        {
            SetReadOnlyCommand command = Document.CreateContextCommand(Key) as SetReadOnlyCommand;
            command.SupportUndo = false;
            command.State = !State;
            command.Execute(!State);
        }

        /// <summary>
        /// Redo re-applies the same state through a clone that, like undo, records no undo entry.
        /// </summary>
        public override void Redo()
        {
            SetReadOnlyCommand command = Clone() as SetReadOnlyCommand;
            command.SupportUndo = false;
            command.Execute(State);
        }

        public override object Clone()
        {
            // Only State is copied. ReadOnly is not carried over to the clone.
            SetReadOnlyCommand newCommand = new SetReadOnlyCommand(_document as PrismDocument);
            newCommand.State = State;

            return newCommand;
        }
    }
}
