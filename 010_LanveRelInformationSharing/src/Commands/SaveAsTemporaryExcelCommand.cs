/*
 * Exports the text on the Windows clipboard to Excel for a widget document. It does this by
 * running the document's ExportQADataToExcel command with UI and undo turned off. Both
 * constructors reject any context that is not an IWidget. The command is also flagged as not
 * changing the document.
 */
using System;
using System.Windows.Forms;
using LanveRel.IntelliAppServices;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings(Key, true, false)]
    public class SaveAsTemporaryExcelCommand : DocCommand
    {
        public const string Key = "SaveAsTemporaryExcel";

        public SaveAsTemporaryExcelCommand(IContext document) : base(document)
        {
  
            // The check runs after the base constructor has already run, so a wrong context fails
            // here with ArgumentException.
            if (!(document is IWidget))
            {
                throw new ArgumentException("Expecting IWidget");
            }

            _isChangingDocument = false;
            SupportUndo = false;
        }

        public SaveAsTemporaryExcelCommand(IContext document, object[] args)
            : base(document, args)
        {
          
            if (!(document is IWidget))
            {
                throw new ArgumentException("Expecting IWidget");
            }

            _isChangingDocument = false;
            SupportUndo = false;
        }

        public override void ExecutionBody()
        {
            // sText stays empty when the clipboard holds no text, and the export still runs with
            // that empty string.
            string sText = string.Empty;
            // WinForms clipboard access needs a single-threaded apartment thread, so this body
            // must run on one.
            IDataObject obj = Clipboard.GetDataObject();
           
            if (obj.GetDataPresent(DataFormats.Text))
            {
                sText = obj.GetData(DataFormats.Text).ToString();
            }

            ExportQADataToExcelCommand cmd =
                Document.CreateContextCommand("ExportQADataToExcel")
                as ExportQADataToExcelCommand;
            // With UI and undo off, the export runs without its own prompts or undo entry.
            cmd.SupportUI = false;
            cmd.SupportUndo = false;
            cmd.Execute(sText);
        }

        public override object Clone()
        {
            return new SaveAsTemporaryExcelCommand(_document);
        }
    }
}
