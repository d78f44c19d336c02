/*
 * A toggle command for a members combo box that copies its boolean State into the document's
 * AllowDrill flag. Both constructors reject any other document type, start State at true, turn
 * undo off and mark the command as UI-related.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// The command is registered with the package manager under Key, and the attribute asks for the
    /// MRB to be cleared when it executes.
    /// </summary>
    [CommandSettingsAttribute(Key, CommandSettingsAttribute.RegisterIn.PackageManager, CommandSettingsAttribute.ClearMrbOnExecut.Yes)]
    public class AllowDrillCommand : StateCommand
    {
        public const string Key = "Combo_AllowDrill";
        public AllowDrillCommand(IContext document)
            : base(document)
        {
            TypeErrorException.CheckType<MembersComboBoxDocument>(document);
            this.SupportUndo = false;
            this.SupportUI = true;
            this.State = true;
        }

        public AllowDrillCommand(IContext document, object[] args)
            : base(document, args)
        {
            TypeErrorException.CheckType<MembersComboBoxDocument>(document);
            this.SupportUndo = false;
            this.SupportUI = true;
            this.State = true;
        }

        public override void ExecutionBody()
        {
            Document.AllowDrill = State;
        }

        public MembersComboBoxDocument Document
        {
            get { return base.Document as MembersComboBoxDocument; }
        }

        public override object Clone()
        {
            // The clone is a fresh command on the same document, so its State comes back as the
            // constructor's true rather than being copied from this instance.
            return new AllowDrillCommand(_document);
        }
   }
}
