namespace LanveRel.InformationSharing.Commands
{
    using LanveRel.InformationSharing.Documents;
    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Commands;
    using Prism.Runtime.AES.Documents;
    using Prism.Runtime.Base.Exceptions;
    using LanveRel.InformationSharing.Tools;
    using LanveRel.IntelliAppServices;
    using LanveRel.InformationSourceManager.Documents;

    /// <summary>
    /// Summary description for UpdateComboToMultiSelectionCommand
    /// </summary>
    [CommandSettings(UpdateComboToMultiSelectionCommand.Key, Undoable = true, useAES = false)]
    public class UpdateComboToMultiSelectionCommand : StateCommand
    {
        public const string Key = "UpdateComboToMultiSelection";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="document">The document associated with the command</param>
        public UpdateComboToMultiSelectionCommand(IContext document)
            : base(document)
        {
            if (!(document is MembersComboBoxDocument)) throw TypeErrorException.Generate(document.GetType(), typeof(MembersComboBoxDocument));
            this.SupportUndo = false;
        }

        public UpdateComboToMultiSelectionCommand(IContext document, object[] args)
            : base(document, args)
        {
            if (!(document is MembersComboBoxDocument)) throw TypeErrorException.Generate(document.GetType(), typeof(MembersComboBoxDocument));
            this.SupportUndo = false;
        }

        /// <summary>
        /// Before executing, check if there are other commands that need to be executed first
        /// </summary>
        /// <param name="continueExecution"> Set to false if we shall not continue</param>
        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);

            // A state of false means the opposite mode was requested: the single-selection command
            // is set and run in this one's place, and this command's body is skipped.
            if (!this.State)
            {
                ((StateCommand)_document.ContextCommands["UpdateComboToSingleSelection"]).State = true;
                _document.CreateContextCommand("UpdateComboToSingleSelection").Execute();

                continueExecution = false;
            }
        }

        /// <summary>
        /// Executes the command and performs the requested action
        /// </summary>
        public override void ExecutionBody()
        {
            (_document as MembersComboBoxDocument).ComboType = ComboType.MultiSelection;
        }

        public override object Clone()
        {
            // The state is copied so a clone takes the same path in BeforeExecution.
            return new UpdateComboToMultiSelectionCommand(_document) { oState = this.oState };
        }
    }

}
