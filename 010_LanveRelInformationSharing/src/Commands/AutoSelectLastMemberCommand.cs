/*
 * A state command that switches a members combo box to auto-select its last member. Run with State
 * false, it does not clear the mode itself. Instead it sets the first-member command's state to
 * true, executes a new instance of that command, and cancels its own body. Undo also falls back to
 * first-member selection, and Redo replays a clone that carries the same state.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Libraries.QuestionComposition.Serialization;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute(Key, CommandSettingsAttribute.RegisterIn.PackageManager, CommandSettingsAttribute.ClearMrbOnExecut.Yes)]
    public class AutoSelectLastMemberCommand : StateCommand
    {
        public const string Key = "Combo_AutoSelectLastMember";
        public AutoSelectLastMemberCommand(IContext document)
            : base(document)
        {
            if (!(document is MembersComboBoxDocument))
            {
                throw TypeErrorException.Generate(document.GetType(), typeof(MembersComboBoxDocument));
            }
            SupportUndo = false;
            ShowHourGlass = true;
        }

        public AutoSelectLastMemberCommand(IContext document, object[] args)
            : base(document, args)
        {
            if (!(document is MembersComboBoxDocument))
            {
                throw TypeErrorException.Generate(document.GetType(), typeof(MembersComboBoxDocument));
            }
            SupportUndo = false;
            ShowHourGlass = true;
        }

        /// <summary>
        /// Turning this option off means switching to first-member selection. For example, with
        /// State false the first-member command's state is set to true and that command is
        /// executed. continueExecution is then set to false, so ExecutionBody never runs.
        /// </summary>
        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);

            //Cannot be executed manually
            if (State == false)
            {
                IStateCommand stcmd = Document.ContextCommands[AutoSelectFirstMemberCommand.Key] as IStateCommand;
                stcmd.State = true;

                Command cmd = (Command)Document.CreateContextCommand(AutoSelectFirstMemberCommand.Key);
                cmd.Execute();

                continueExecution = false;
                return;
            }
        }

        public override void ExecutionBody()
        {
            (Document as MembersComboBoxDocument).AutoselectionType = AutoSelectionType.LastMember;
        }

        /// <summary>
        /// Undo always restores first-member selection, whatever mode was active before, and runs
        /// that command with undo off.
        /// </summary>
        public override void Undo()
        {
            AutoSelectFirstMemberCommand hidecmd = Document.CreateContextCommand("Combo_AutoSelectFirstMember") as LanveRel.InformationSharing.Commands.AutoSelectFirstMemberCommand;
            hidecmd.SupportUndo = false;
            hidecmd.Execute();
        }

        public override void Redo()
        {
            AutoSelectLastMemberCommand cmd = this.Clone() as AutoSelectLastMemberCommand;
            cmd.SupportUndo = false;
            cmd.Execute();
        }

        public override object Clone()
        {
            // oState is copied into the clone so that Redo repeats the same on/off choice.
            return new AutoSelectLastMemberCommand(_document) { oState = this.oState };
        }
    }
}
