namespace LanveRel.InformationSharing.Commands
{
    using LanveRel.InformationSharing.Documents;
    using LanveRel.InformationSharing.Tools;
    using LanveRel.IntelliAppServices;
    using LanveRel.IntelliAppServices.Data;
    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Commands;
    using Prism.Runtime.AES.Documents;
    using Prism.Runtime.Base.Exceptions;
    using LanveRel.InformationSourceManager.Documents;

    /// <summary>
    /// Summary description for UpdateComboToSingleSelectionCommand
    /// </summary>
    [CommandSettings(UpdateComboToSingleSelectionCommand.Key, Undoable = true, useAES = false)]
    public class UpdateComboToSingleSelectionCommand : StateCommand
    {
        public const string Key = "UpdateComboToSingleSelection";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="document">The document associated with the command</param>
        public UpdateComboToSingleSelectionCommand(IContext document) : base(document)
        {
            if (!(document is MembersComboBoxDocument)) throw TypeErrorException.Generate(document.GetType(), typeof(MembersComboBoxDocument));
            this.SupportUndo = false;
        }

        public UpdateComboToSingleSelectionCommand(IContext document, object[] args) : base(document, args)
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

            // A state of false hands off to the multi-selection command and skips this body,
            // mirroring UpdateComboToMultiSelection.
            if (!this.State)
            {
                ((StateCommand)_document.ContextCommands["UpdateComboToMultiSelection"]).State = true;
                _document.CreateContextCommand("UpdateComboToMultiSelection").Execute();

                continueExecution = false;
            }
        }
        
        /// <summary>
        /// Executes the command and performs the requested action
        /// </summary>
        public override void ExecutionBody()
        {
            (_document as MembersComboBoxDocument).ComboType = ComboType.SingleSelection;
        }

        public override object Clone()
        {
            // The state is copied so a clone takes the same path in BeforeExecution.
            return new UpdateComboToSingleSelectionCommand(_document) { oState = this.oState };
        }
    }
}
