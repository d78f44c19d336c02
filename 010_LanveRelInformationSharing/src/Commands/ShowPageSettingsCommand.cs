/*
 * Opens PageSettingsView as a floating modal window and passes the command's document as its only
 * argument. The command itself marks no document change and supports no undo.
 */
using LanveRel.InformationSharing.Views.PageSettings;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings(ShowPageSettingsCommand.Key, true, false)]
    public class ShowPageSettingsCommand : DocCommand
    {
        public const string Key = "PageDocument_ShowPageSettings";

        public ShowPageSettingsCommand(IContext document)
            : base(document)
        {
            _isChangingDocument = false;
            SupportUndo = false;
        }

        public ShowPageSettingsCommand(IContext document, object[] args)
            : base(document, args)
        {
            _isChangingDocument = false;
            SupportUndo = false;
        }

        public override void ExecutionBody()
        {
            // The document goes in an object array, which is the argument form ShowFloatingModal
            // takes for the view.
            _env.FrameManager.ShowFloatingModal(typeof(PageSettingsView), new object[] { base.Document });
        }

        public override object Clone()
        {
            return new ShowPageSettingsCommand(_document);
        }
    }
}
