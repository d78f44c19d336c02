/*
 * Removes sheets from a PrismDocument as an undoable command paired with AddSheet. A single sheet
 * flagged IsRemovable skips undo and every check. Removing a single non-removable sheet that still
 * has children asks the user for confirmation first.
 */
using System.Windows.Forms;
using System.Text;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

using Prism.Runtime.Common.Resources;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Base.Exceptions;


namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute(Key, true, true)]
    public class RemoveSheetsCommand : RemoveDocumentsCommand
    {
        public const string Key = "RemoveSheets";

        public RemoveSheetsCommand(Runtime.AES.Documents.IContext document)
            : base(document)
        {
            if (!(document is PrismDocument))
                throw TypeErrorException.Generate(document.GetType(), typeof(PrismDocument));

            ShowHourGlass = true;
            SupportUndo = true;
            SupportUI = true;
        }

        public RemoveSheetsCommand(Runtime.AES.Documents.IContext document, object[] args)
            : base(document, args)
        {
            if (!(document is PrismDocument))
                throw TypeErrorException.Generate(document.GetType(), typeof(PrismDocument));

            ShowHourGlass = true;
            SupportUndo = true;
            SupportUI = true;
        }

        protected override void BeforeExecution(ref bool cancel)
        {
            // A lone sheet flagged IsRemovable is removed without undo support, without the base
            // checks and without the confirmation prompt.
            if (IdsToRemove != null && IdsToRemove.Length == 1)
            {
                SheetDocument sd = _env.RDT.GetDocument(IdsToRemove[0]) as SheetDocument;

                if (sd.IsRemovable)
                {
                    SupportUndo = false;
                    return;
                }
            }

            base.BeforeExecution(ref cancel);
            // The rest runs only while the base left the flag true.
            if (!cancel)
                return;

            // Undo and redo replays never prompt.
            if (UndoRedoState != UndoRedoState.None)
                return;

            if (IdsToRemove.Length == 1)
            {
                SheetDocument sd = _env.RDT.GetDocument(IdsToRemove[0]) as SheetDocument;

                // Only a lone non-removable sheet with children asks, and not when the command
                // runs silently. The flag stays true unless the user answers No.
                if (!sd.IsRemovable && sd.Children.Count > 0 && !_executedSilentrly)
                {
                    string fullMessage = ResourceExtractor.GetString("Prism.RunTime.Common.Resources.UI.PrismDocument", "RemoveSheetMessage.Text") + " " + sd.Title + "?";
                    string fullTitle = ResourceExtractor.GetString("Prism.RunTime.Common.Resources.UI.PrismDocument", "RemoveSheetMessage.Title");

                    DialogResult res = _env.FrameManager.ShowWarningMessageBox(fullMessage, fullTitle, MessageBoxButtons.YesNo);

                    cancel = (res != DialogResult.No);
                }
            }
        }

        protected override string AddCommandName
        {
            get { return AddSheetCommand.Key; }
        }

        public override object Clone()
        {
            // Like AddSheetCommand, the clone keeps only the document.
            return new RemoveSheetsCommand(_document);
        }
    }
}
