/*
 * Prepares a PrismDocument for mailing by making sure it is saved to a real file first.
 * BeforeExecution runs save-as when the document has no usable path, and ExecutionBody saves a
 * dirty document. Both run their save commands synchronously and stop when the save is aborted or
 * throws.
 */
using System;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute(Key, true, true)]
    public class SendByMailCommand : DocCommand
    {
        public const string Key = "PDOC_SendByMail";

        public SendByMailCommand(PrismDocument document)
            : base(document)
        {
            // The command itself runs asynchronously, does not mark the document as changed and
            // records no undo.
            _isChangingDocument = false;
            Asynch = true;
            ShowHourGlass = false;
            SupportUndo = false;
        }

        public PrismDocument Document
        {
            get
            {
                return base.Document as PrismDocument;
            }
        }

        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);

            // Save-as is needed when there is no path, when the full path is just the file name,
            // or when the name has no dot. For example, FullPath "Report" with FileName "Report"
            // matches both of the last two tests.
            if (String.IsNullOrEmpty(Document.FullPath) || Document.FullPath.Equals(Document.FileName)
                || Document.FileName.IndexOf(".") < 0)
            {
                SaveAsPrismDocumentCommand saveAsCommand = Document.CreateContextCommand("SaveAsPrismDocument") as SaveAsPrismDocumentCommand;
                saveAsCommand.ExecuteSave = false;
                // Runs synchronously so its abort and exception flags are final when they are read
                // below.
                saveAsCommand.Asynch = false;
                saveAsCommand.Execute();
                if (saveAsCommand.ExecutionAborted ||
                    saveAsCommand.ExecutionException)
                    continueExecution = false;
            }
        }
        public override void ExecutionBody()
        {
            if(Document.IsDirty)
            {
                SavePrismDocumentCommand saveCommand = Document.CreateContextCommand("SavePrismDocument") as SavePrismDocumentCommand;
                saveCommand.Asynch = false;
                saveCommand.Execute();
                if (saveCommand.ExecutionAborted ||
                    saveCommand.ExecutionException)
                    return;
            }
        }



        public override object Clone()
        {
            return new SendByMailCommand(this.Document);
        }
    }
}
