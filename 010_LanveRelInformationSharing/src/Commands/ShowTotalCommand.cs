/*
 * A toggle command for a members combo box that copies its boolean State into ShowTotal. Both
 * constructors reject any other document type, start State at true, turn undo off and mark the
 * command as UI-related.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute(Key, CommandSettingsAttribute.RegisterIn.PackageManager,CommandSettingsAttribute.ClearMrbOnExecut.Yes)]
    public class ShowTotalCommand : StateCommand
    {
        public const string Key = "Combo_ShowTotal";
        public ShowTotalCommand(IContext document)
            : base(document)
        {
            TypeErrorException.CheckType<MembersComboBoxDocument>(document);
            this.SupportUndo = false;
            this.SupportUI = true;
            this.State = true;
        }

        public ShowTotalCommand(IContext document, object[] args)
            : base(document, args)
        {
            TypeErrorException.CheckType<MembersComboBoxDocument>(document);
            this.SupportUndo = false;
            this.SupportUI = true;
            this.State = true;
        }

        public override void ExecutionBody()
        {
            // State is copied as is: true shows the total and false hides it.
            Document.ShowTotal = State;
        }

        public MembersComboBoxDocument Document
        {
            get { return base.Document as MembersComboBoxDocument; }
        }

        public override object Clone()
        {
            // The clone is built on the same document, and its State resets to the constructor's
            // true.
            return new ShowTotalCommand(_document);
        }
   }
}
