/*
 * Exports the pages of a PrismDocument to PDF through a floating modal ExportToPdfView.
 * BeforeExecution runs three steps in order, and any failure cancels the export. It checks that
 * the document has pages, looks for the first page holding any elements, and shows the view with
 * the shared _args. Viewers in a read-only environment are handled differently: QuestionDocument
 * children do not count as pages and are skipped in the search. ExecutionBody runs the Generator
 * on _args, writes a tracking entry, and offers to open the result.
 */
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Tools.PDF;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// Exports the pages of the document to a PDF file.
    /// </summary>
    [CommandSettings(Key, Undoable = true, useAES = true)]
    public class ExportToPDFCommand : DocCommand
    {
        public const string Key = "PDOC_ExportToPDF";

        Margins _margins;
        string _pass;
        /// <summary>
        /// Set by SearchFirstPopulatedPage to the index of the first child page that has elements.
        /// It stays -1 until one is found.
        /// </summary>
        int _firstPopulatedPage = -1;
        /// <summary>
        /// Created in ShowExportToPdfView and passed to the modal view. ExecutionBody and ShowPDF
        /// read it afterwards.
        /// </summary>
        private ExportToPdfViewArgs _args;

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="document"></param>
        public ExportToPDFCommand(PrismDocument document) : base(document)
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
        /// Shows the export to pdf dialog.  Returns FAIL if the user presses cancel.
        /// </summary>
        /// <returns></returns>
        PDFMasterData.RESULT ShowExportToPdfView()
        {
            // The second argument is !IsViewer, so editors pass true and viewers pass false. Any
            // dialog result other than OK, such as a cancel, returns FAIL and stops the export.
            this._args = new ExportToPdfViewArgs(this.Document, !IsViewer);
            Runtime.Common.PrismDialogResultArgs args = this._env.FrameManager.ShowFloatingModal(typeof(ExportToPdfView), this._args);
            if (args.DialogResult != DialogResult.OK)
            {
                return PDFMasterData.RESULT.FAIL;
            }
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
                // message.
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
            // Editors only need at least one child. For viewers, the document counts as empty
            // unless some child is a PageDocument that is not a QuestionDocument. For example,
            // children [QuestionDocument, QuestionDocument] count as no pages for a viewer but as
            // two for an editor.
            bool no_pages = Document.Children.Count == 0;

            if (this.IsViewer && !no_pages)
            {
                no_pages = true;
                for (int i = 0; i < Document.Children.Count; i++)
                {
                    if (Document.Children[i] is PageDocument && !(Document.Children[i] is QuestionDocument))
                    {
                        no_pages = false;
                        break;
                    }
                }
            }

            if (no_pages)
            {
                _env.FrameManager.ShowErrorMessageBox("No pages found in current document.\nPDF creation is aborted.", "Empty Document", MessageBoxButtons.OK);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Searches for the first page with an element.
        /// </summary>
        /// <returns>
        /// SUCCESS if an element is found, FAIL otherwise
        /// </returns>
        private PDFMasterData.RESULT SearchFirstPopulatedPage()
        {
            // Both branches cast each child with "as PageDocument" and take the first one whose
            // Children.Count is above zero. Only the viewer branch skips QuestionDocuments. For
            // example, children [empty page, page with 3 elements] give index 1.
            if (this.IsViewer)
            {
                for (int i = 0; i < Document.Children.Count; i++)
                {
                    if (Document.Children[i] is QuestionDocument)
                    {
                        continue;
                    }

                    PageDocument doc = Document.Children[i] as PageDocument;
                    if (doc.Children.Count > 0)
                    {
                        _firstPopulatedPage = i;
                        return PDFMasterData.RESULT.SUCCESS;
                    }
                }
            }
            else
            {
                for (int i = 0; i < Document.Children.Count; i++)
                {
                    PageDocument doc = Document.Children[i] as PageDocument;
                    if (doc.Children.Count > 0)
                    {
                        _firstPopulatedPage = i;
                        return PDFMasterData.RESULT.SUCCESS;
                    }
                }
            }
            // Reached when none of the searched pages has any elements.
            _env.FrameManager.ShowErrorMessageBox("All pages currently on this document are blank.\nPDF creation is aborted.", "Empty Document", MessageBoxButtons.OK);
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

            // The page checks come before the modal view, and each shows its own error. An empty
            // or blank document therefore never opens the export view.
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
                // After successful generation, a tracking entry under the key "psm_pdfexport"
                // records the document title.
                OxygenTracking.Instance.WriteTrack("psm_pdfexport", new System.Dynamic.obj(new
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

            // Only reached when generation completed without an exception. The file name comes
            // from _args as it stands after the modal view closes.
            DialogResult openFile = _env.FrameManager.ShowQuestionMessageBox(_args.FileName + "\nwas created successfully." + "\n\nView File?", "Notice", MessageBoxButtons.YesNo);
            if (openFile == DialogResult.Yes)
            {
                this.ShowPDF();
            }
        }


        public override object Clone()
        {
            // The clone is a fresh command: _args and the page index are not copied. The clone
            // therefore goes through BeforeExecution and the modal view again.
            return new ExportToPDFCommand(Document);
     
        }
    }
}
