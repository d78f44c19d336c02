/*
 * Closes a PrismDocument and, when it has unsaved changes, first asks whether to save it.
 * BeforeExecution can clear continueExecution to stop the close. On a Yes answer it runs
 * SavePrismDocumentCommand and waits for it to end. ExecutionBody then clears the window title and
 * removes the document from _env.RDT. Setting TrySaveDocument to false skips the prompt, and
 * SavePrismDocumentCommand does this when the document has no sheets left.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Text;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Common.Resources;

using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute(Key, true, true)]
    public class ClosePrismDocumentCommand : DocCommand
    {
        public const string Key = "ClosePrismDocument";

        private bool _trySaveDocument = true;

        public ClosePrismDocumentCommand(PrismDocument document)
            : base(document)
        {
            _isChangingDocument = false;
            ShowHourGlass = false;
            this.SupportUndo = false;
        }

        #region PROPERTIES

        public PrismDocument Document
        {
            get { return _document as PrismDocument; }
        }

        public bool TrySaveDocument
        {
            get { return _trySaveDocument; }
            set { _trySaveDocument = value; }
        }

        #endregion

        #region DocCommand Overrides

        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);
            // With saving turned off the document closes without a prompt, even when it is dirty.
            if (!_trySaveDocument)
                return;

            //Test to check if the file document is dirty, if it is should try to save it
            if (!_document.IsDirty)
                return;

            bool shouldTrySave = false;

            // If the app is in read only mode, and the file does not exist, close it without trying to save it
            if (Document.GetEnvironment().ReadOnly && !File.Exists(Document.FullPath))
            {
                shouldTrySave = false;
            }
            else
            {
                string titleArg = ResourceExtractor.GetString("Prism.RunTime.Common.Resources.UI.PrismDocument", "CloseDocument.Title");

                string textArg = ResourceExtractor.GetString("Prism.RunTime.Common.Resources.UI.PrismDocument", "CloseDocument.Text") + " '" + Document.Title + "' ?";

                DialogResult res = _env.FrameManager.ShowWarningMessageBox(textArg, titleArg, MessageBoxButtons.YesNoCancel);
                if (DialogResult.Yes == res)
                {
                    shouldTrySave = true;
                }
                else
                {
                    // No keeps closing without saving; Cancel stops the close.
                    continueExecution = res != DialogResult.Cancel;
                }
            }

            if (shouldTrySave)
            {
                SavePrismDocumentCommand cmd = _document.CreateContextCommand(SavePrismDocumentCommand.Key) as SavePrismDocumentCommand;
                cmd.Execute();
                // The save command runs asynchronously, so this loop polls it every 100 ms and
                // pumps UI messages with DoEvents while the save progresses. A failed or aborted
                // save cancels the close, and a finished one lets the close proceed.
                while (true)
                {
                    if (cmd.ExecutionException || cmd.ExecutionAborted)
                    {
                        continueExecution = false;
                        return;
                    }
                    if (cmd.AlreadyExecuted)
                        return;
                    System.Threading.Thread.Sleep(100);
                    System.Windows.Forms.Application.DoEvents();
                }
            }
        }

        public override void ExecutionBody()
        {
            _env.GetEnvironmentWindow().UpdateTitle(null);
            _env.RDT.RemoveDocument(Document);
        }

        #endregion
        #region ICloneable Members

        public override object Clone()
        {
            return new ClosePrismDocumentCommand(Document);
        }

        #endregion
    }
}
