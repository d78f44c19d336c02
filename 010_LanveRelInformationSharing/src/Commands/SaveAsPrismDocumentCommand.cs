/*
 * Asks the user for a .psm path and assigns it to a PrismDocument, optionally saving it there.
 * BeforeExecution shows a SaveFileDialog whose FileOk handler rejects read-only or locked files,
 * then makes the chosen name end in a single .psm. ExecutionBody clears SharedId and sets the file
 * name. Unless ExecuteSave is false, it also runs SavePrismDocumentCommand with RewriteDocument
 * set. SavePrismDocumentCommand itself runs this command with ExecuteSave false just to pick a
 * path. Asynch is false, so callers can read the outcome right after Execute.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Text;

using Prism.Runtime.Base;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Serialization;
using Prism.Runtime.Common.Resources;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings(Key, true, false)]
    public class SaveAsPrismDocumentCommand : DocCommand
    {
        public const string Key = "SaveAsPrismDocument";

        private string _filename;
        /// <summary>
        /// False when a caller only needs the path chosen and does the saving itself.
        /// </summary>
        private bool _executeSave = true;
        private static string _extensionString = null;

        public SaveAsPrismDocumentCommand(PrismDocument document)
            : base(document)
        {
            Asynch = false;
            SupportUndo = false;
            ShowHourGlass = false;
            _isChangingDocument = false;
        }

        public bool ExecuteSave
        {
            get { return _executeSave; }
            set { _executeSave = value; }
        }

        internal static string SaveDialogExtString
        {
            get
            {
                // Built once and cached for all instances as 'title (*.psm)|*.psm', a single
                // filter entry that FilterIndex 1 selects.
                if (_extensionString == null)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(PDocZipWriter.GetTitle());
                    sb.Append(" (*.");
                    sb.Append("psm");
                    sb.Append(")|*.");
                    sb.Append("psm");

                    _extensionString = sb.ToString();
                }
                return _extensionString;
            }
        }

        private string DefaultExtension
        {
            get { return "psm"; }
        }

        public PrismDocument Document
        {
            get { return _document as PrismDocument; }
        }

        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);

            SaveFileDialog saveDialog = new SaveFileDialog();

            saveDialog.AddExtension = true;
            saveDialog.CheckPathExists = true;
            saveDialog.DefaultExt = "." + DefaultExtension;
            saveDialog.Filter = SaveDialogExtString;
            saveDialog.FilterIndex = 1;
            saveDialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            saveDialog.OverwritePrompt = true;
            saveDialog.RestoreDirectory = true;
            saveDialog.ValidateNames = true;
            // Runs before the dialog closes; cancelling there keeps the dialog open so the user
            // can pick another file.
            saveDialog.FileOk += new CancelEventHandler(saveDialog_FileOk);

            DialogResult res = saveDialog.ShowDialog(_env.GetEnvironmentWindow());
            // A cancelled dialog or an empty name stops the command before ExecutionBody.
            if (res != DialogResult.OK || string.IsNullOrEmpty(saveDialog.FileName))
            {
                saveDialog.Dispose();
                continueExecution = false;
                return;
            }

            _filename = saveDialog.FileName;
            saveDialog.Dispose();

            // Removes the extension if it is already there, it is appended below

            int lastDotIndex = _filename.LastIndexOf('.');
            int lastSlashIndex = _filename.LastIndexOf('\\');
            string psmExtension = "psm";

            // Strips only a three-letter extension after the last backslash that equals psm
            // ignoring case. For example, 'report.PSM' becomes 'report' and then 'report.psm',
            // while 'report.txt' becomes 'report.txt.psm'. This keeps a name from ending in
            // '.psm.psm'.
            if (lastDotIndex > lastSlashIndex && ((_filename.Length - lastDotIndex) == 4))
            {
                string filenameExtension = _filename.Substring(lastDotIndex + 1);
                if (filenameExtension.ToLower().Equals(psmExtension))
                {
                    _filename = _filename.Substring(0, lastDotIndex);
                }
            }

            _filename = _filename + "." + psmExtension;
        }

        public override void ExecutionBody()
        {
            Document.SharedId = string.Empty;
            Document.SetFileName(_filename, false);
            if (_executeSave)
            {
                SavePrismDocumentCommand cmd = Document.CreateContextCommand(SavePrismDocumentCommand.Key) as SavePrismDocumentCommand;
                // RewriteDocument makes the save skip copying any existing file at the new path
                // into its temporary file, so the content comes only from the document.
                cmd.RewriteDocument = true;
                cmd.Execute();
            }
        }

        protected override void ExecutionFinished(CommandEventArgs e)
        {
            base.ExecutionFinished(e);
        }

        public override bool AlreadyExecuted
        {
            get
            {
                // Always reports not executed, whatever happened during the run.
                return false;
            }
        }

        #region ICloneable Members

        public override object Clone()
        {
            return new SaveAsPrismDocumentCommand(Document);
        }

        #endregion

        private void saveDialog_FileOk(object sender, CancelEventArgs e)
        {
            SaveFileDialog sd = sender as SaveFileDialog;

            FileInfo fi = new FileInfo(sd.FileName);
            // Only existing files are checked, so a new name passes. A read-only or locked target
            // shows a warning and sets e.Cancel.
            if (fi.Exists)
            {
                if (fi.IsReadOnly || CommonFunctions.IsFileLocked(fi))
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("Cannot write to ");
                    sb.Append(sd.FileName);
                    sb.Append(System.Environment.NewLine);
                    sb.Append(System.Environment.NewLine);
                    sb.Append("Make sure the file is not read-only or being used by other process.");
                    sb.Append(System.Environment.NewLine);
                    sb.Append(System.Environment.NewLine);

                    _env.FrameManager.ShowWarningMessageBox(sb.ToString(), "File Access Denied", MessageBoxButtons.OK);

                    e.Cancel = true;
                    return;
                }
            }
        }
    }
}
