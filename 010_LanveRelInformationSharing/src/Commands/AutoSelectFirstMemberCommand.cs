/*
 * Turns automatic selection of the first member on or off for a members combo box document,
 * working as one half of a pair with the "Combo_AutoSelectLastMember" command. When State is true,
 * the command sets the combo's AutoselectionType to FirstMember. When State is false, it hands
 * control to the last-member command and skips its own body. Undo runs the last-member command,
 * and Redo runs a clone of this command. Both switch SupportUndo off on the command they run.
 */
namespace LanveRel.InformationSharing.Commands
{
    using LanveRel.IntelliAppServices.Data;
    using LanveRel.IntelliAppServices.Parameters;
    using LanveRel.IntelliAppServices.Tools;
    using LanveRel.InformationSharing.Documents;
    using LanveRel.InformationSharing.Tools;
    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Commands;
    using Prism.Runtime.AES.Documents;
    using Prism.Runtime.Base.Exceptions;
    using LanveRel.InformationSourceManager.Documents;

    /// <summary>
    /// This will automatically select the first member, if state == false, the command will first set the other commands to true and execute it, then doesn't execute the command by its own
    /// </summary>
    [CommandSettings(AutoSelectFirstMemberCommand.Key, Undoable = true, useAES = false, requireIntellisenseData = true)]
    public class AutoSelectFirstMemberCommand : StateCommand
    {
        public const string Key = "Combo_AutoSelectFirstMember";

        public AutoSelectFirstMemberCommand(IContext document) : base(document)
        {
            // ExecutionBody casts _document to MembersComboBoxDocument, and that cast depends on
            // this check. Any other document type fails here with a type error, at construction
            // time.
            if (!(document is MembersComboBoxDocument)) throw TypeErrorException.Generate(document.GetType(), typeof(MembersComboBoxDocument));
            this.SupportUndo = true;
            this.ShowHourGlass = true;
        }
        public AutoSelectFirstMemberCommand(IContext document, object[] args) : base(document, args)
        {
            if (!(document is MembersComboBoxDocument)) throw TypeErrorException.Generate(document.GetType(), typeof(MembersComboBoxDocument));
            this.ShowHourGlass = true;
            this.SupportUndo = true;
        }

        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);

            // With State false, the partner entry in ContextCommands is marked true. A newly
            // created instance of the partner is then executed. Setting continueExecution to false
            // keeps this command's own ExecutionBody from running.
            if (!this.State)
            {
                ((StateCommand)_document.ContextCommands["Combo_AutoSelectLastMember"]).State = true;
                _document.CreateContextCommand("Combo_AutoSelectLastMember").Execute();

                continueExecution = false;
            }
        }
        public override void ExecutionBody()
        {
            (_document as MembersComboBoxDocument).AutoselectionType = AutoSelectionType.FirstMember;
        }
        public override void Undo()
        {
            // Undo always runs the last-member command, whatever autoselection type the combo held
            // before this command executed.
            AutoSelectLastMemberCommand command = (this.Document.CreateContextCommand("Combo_AutoSelectLastMember") as AutoSelectLastMemberCommand);
            command.SupportUndo = false;
            command.Execute();
        }
        public override void Redo()
        {
            // The clone carries the same oState, so its BeforeExecution takes the same branch that
            // the original run took.
            AutoSelectFirstMemberCommand command = (this.Clone() as AutoSelectFirstMemberCommand);
            command.SupportUndo = false;
            command.Execute();
        }

        public override object Clone()
        {
            // Copying oState keeps the toggle state in the clone. Construction arguments are not
            // carried over, because the clone uses the single-argument constructor.
            return new AutoSelectFirstMemberCommand(_document) { oState = this.oState };
        }
    }
}
