/*
 * Exports only the active page of a PrismDocument to a PDF file. BeforeExecution runs three checks
 * in order, and any failure cancels execution. First, the document must have children. Second, the
 * first context document must be one of those children. Third, the user must confirm a file name
 * in a save dialog. That dialog step also builds the shared _args: file name, resolution and a
 * single selected page. ExecutionBody then passes _args to the PDF Generator and, on success, asks
 * whether to open the new file.
 */
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Tools.PDF;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// Exports the active page of the document to a PDF file.
    /// </summary>
    [CommandSettings(Key, Undoable = true, useAES = true)]
    public class ExportActiveToPDFCommand : DocCommand
    {
        public const string Key = "PDOC_ExportActiveToPDF";

        Margins _margins;
        string _pass;
        /// <summary>
        /// Set by SearchFirstPopulatedPage to the active page's index among the document's
        /// children. It stays -1 until a match is found.
        /// </summary>
        int _firstPopulatedPage = -1;
        /// <summary>
        /// Created in ShowExportToPdfView and later read by ExecutionBody and ShowPDF. It is null
        /// until BeforeExecution reaches the dialog step.
        /// </summary>
        private ExportToPdfViewArgs _args;

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="document"></param>
        public ExportActiveToPDFCommand(PrismDocument document) : base(document)
        {
            _isChangingDocument = false;
            ShowHourGlass = false;
            this.SupportUndo = false;
        }

        /// <summary>
        /// Gets whether the user has viewerrights
        /// </summary>
        public bool IsViewer
        {
            get
            {
                // A read-only environment marks the user as a viewer. A missing environment
                // reports false.
                return this._env != null && _env.ReadOnly;
            }
        }

        /// <summary>
        /// Gets the document associated with this command
        /// </summary>
        public PrismDocument Document
        {
            get
            {
                return base.Document as PrismDocument;
            }
        }

        /****          FUNCTIONS          ****/
        
        /// <summary>
        /// Shows the save file dialog.  Returns FAIL if the user presses cancel.
        /// </summary>
        /// <returns></returns>
        PDFMasterData.RESULT ShowExportToPdfView()
        {
            // The args are built before the dialog opens, because they supply the default file
            // name. A cancelled dialog still leaves _args set.
            this._args = new ExportToPdfViewArgs(this.Document, this.IsViewer);
            
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.FileName = this._args.FileName;
            dlg.Filter = "PDF (*.pdf)|*.pdf";
            // Overwrite asks for confirmation before replacing a file. CheckFileExists is false,
            // so a new file name is accepted.
            dlg.OverwritePrompt = true;
            dlg.Title = "Save as PDF";
            dlg.CheckPathExists = true;
            dlg.CheckFileExists = false;
            if (dlg.ShowDialog() != DialogResult.OK)
            {
                return PDFMasterData.RESULT.FAIL;
            }
            this._args.FileName = dlg.FileName;
            // The resolution is fixed at 110. The page selection holds only ContextDocuments[0],
            // the active page, cast to PageDocument.
            this._args.Resolution = 110;
            this._args.SelectedPages = new List<PageDocument>();
            this._args.SelectedPages.Add((PageDocument)this.Document.ContextDocuments[0]);
            return PDFMasterData.RESULT.SUCCESS;
        }


        private void CloseFile()
        {
        }


        /// <summary>
        /// Opens up a dialog asking the user how to open the PDF.
        /// </summary>
        private void OpenChooseProgramDialog()
        {
            // No process is started when no file name has been chosen yet.
            if (_args == null || String.IsNullOrEmpty(_args.FileName))
                return;

            ProcessStartInfo psi = new ProcessStartInfo(@"C:\WINDOWS\system32\rundll32.exe");
            psi.Arguments = " C:\\WINDOWS\\system32\\shell32.dll, OpenAs_RunDLL.dat";
            Process.Start(psi);
        }

        /// <summary>
        /// Shows the PDF
        /// </summary>
        private void ShowPDF()
        {
            try
            {
                // Starting a process with a file path lets the shell open the PDF with its
                // associated program. Any failure is shown in an error box with the exception
                // message instead of propagating.
                System.Diagnostics.Process.Start(_args.FileName);
            }
            catch (Exception e)
            {
                _env.FrameManager.ShowErrorMessageBox("Cannot open this file:\n" + e.Message, "Failed to open", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Checks if the document has at least one page
        /// </summary>
        /// <returns>
        /// True if the document has no pages
        /// </returns>
        bool NoPagesInDocument()
        {
            // Only the child count is checked here, so any kind of child counts as a page.
            bool no_pages = Document.Children.Count == 0;

            if (no_pages)
            {
                _env.FrameManager.ShowErrorMessageBox("No pages found in current document.\nPDF creation is aborted.", "Empty Document", MessageBoxButtons.OK);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Searches for the active page among the pages of the document.
        /// </summary>
        /// <returns>
        /// SUCCESS if the active page is found, FAIL otherwise
        /// </returns>
        private PDFMasterData.RESULT SearchFirstPopulatedPage()
        {
            for (int i = 0; i < Document.Children.Count; i++)
            {
                // This is a reference comparison: the active page must be the same object as one
                // of the document's children. The first match stores its index and ends the
                // search.
                if (this.Document.ContextDocuments[0] == Document.Children[i])
                {
                    _firstPopulatedPage = i;
                    return PDFMasterData.RESULT.SUCCESS;
                }
            }
            // Reached when the active page is not among the document's children.
            _env.FrameManager.ShowErrorMessageBox("Active page on this document is blank.\nPDF creation is aborted.", "Empty Document", MessageBoxButtons.OK);
            return PDFMasterData.RESULT.FAIL;
        }

        /// <summary>
        /// Runs the PDF schedualer
        /// </summary>
        private void RunScheduler()
        {

        }

        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);

            // A cancellation already made by the base class is respected before any check or
            // dialog runs.
            if (!continueExecution) return;

            // The page checks come before the save dialog. Each shows its own error, so an empty
            // document never prompts for a file name.
            if (this.NoPagesInDocument())
            {
                continueExecution = false;
                return;
            }

            if (this.SearchFirstPopulatedPage() == PDFMasterData.RESULT.FAIL)
            {
                continueExecution = false;
                return;
            }

            if (this.ShowExportToPdfView() == PDFMasterData.RESULT.FAIL)
            {
                continueExecution = false;
                return;
            }

            return;
        }

        /// <summary>
        /// Executes The conversion.
        /// </summary>
        public override void ExecutionBody()
        {
            try
            {
                // The waiting indicator is set before generation starts. The finally block
                // releases it on both the success and failure paths.
                _env.WaitingHandler.SetWaiting(true, false, false);
                Generator gen = new Generator(this._args);
                gen.Generate();
                // After successful generation, a tracking entry records the exported document's
                // title.
                OxygenTracking.Instance.WriteTrack("psm", "bis_pdf", new System.Dynamic.obj(new
                {
                    psm = this._args.Document.Title
                }));
            }
            catch (Exception e)
            {
                // On failure, a generic error box is shown and the method returns before the
                // view-file question. The exception's message is not shown.
                _env.WaitingHandler.ReleaseWaiting();
                _env.FrameManager.ShowErrorMessageBox("Fail to create the PDF file.", "Fail", MessageBoxButtons.OK);
                return;
            }
            finally
            {
                _env.WaitingHandler.ReleaseWaiting();
            }

            // Only reached when generation completed without an exception.
            DialogResult openFile = _env.FrameManager.ShowQuestionMessageBox(_args.FileName + "\nwas created successfully." + "\n\nView File?", "Notice", MessageBoxButtons.YesNo);
            if (openFile == DialogResult.Yes)
            {
                this.ShowPDF();
            }
        }


        public override object Clone()
        {
            // The clone is a fresh command: _args and the page index are not copied. The clone
            // therefore goes through BeforeExecution and its dialog again.
            return new ExportActiveToPDFCommand(Document);
     
        }
    }
}
