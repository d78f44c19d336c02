/*
 * Opens the indicator data editor as a floating modal window for the element document behind this
 * command. It marks itself as not changing the document and not undoable, so running it only shows
 * the editor.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Views.IndicatorDataEditor;
using Prism.Runtime.AES.Commands;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings("EditIndicatorData", true, true)]
    public class EditIndicatorDataCommand : DocCommand
    {
        public EditIndicatorDataCommand(IContext document)
            : base(document)
        {
            _isChangingDocument = false;
            SupportUndo = false;
        }

        public EditIndicatorDataCommand(IContext document, object[] args)
            : base(document, args)
        {
            _isChangingDocument = false;
            SupportUndo = false;
        }

        public override void ExecutionBody()
        {
            // The document is passed as the editor's single constructor argument; the as-cast
            // gives null when the document is not an ElementDocument.
            _env.FrameManager.ShowFloatingModal(typeof(IndicatorDataEditorView),
                new object[] {  this._document as ElementDocument });
        }

        public override object Clone()
        {
            return new EditIndicatorDataCommand(_document);
        }

    }
}
