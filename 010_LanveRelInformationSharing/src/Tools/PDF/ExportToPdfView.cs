/*
 * Runs a modal dialog where the user picks a destination PDF path, chooses which non-empty
 * document pages to export through a checkbox grid, and sets an export resolution. LoadView must
 * run first, because it stores the argument object that every other member reads, and
 * TriggerAfterShown reads its Document without a null check. TriggerAfterShown then fills in the
 * file name and the grid and sets the OK state. Each grid row carries its PageDocument in its Tag,
 * and GetSelectedPages reads them back from there. OK validates the path and tests that the file
 * can be created, then writes the file name, resolution and selected pages back into the argument
 * object and closes the frame.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.Editors;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;

namespace LanveRel.InformationSharing.Tools.PDF
{
    /// <summary>
    /// The caller gets its results from the same ExportToPdfViewArgs instance it passed to
    /// LoadView. The OK handler writes FileName, Resolution and SelectedPages into that object
    /// before it closes with DialogResult.OK.
    /// </summary>
    public class ExportToPdfView : FloatingView
    {
        #region Constants

        /// <summary>
        /// Used as the prefix of error-report context strings, for example
        /// "ExportToPdfView.CreateFile." followed by the file name, or
        /// "ExportToPdfViewGetFileInfo", which has no dot.
        /// </summary>
        private const String DIALOG_ID = "ExportToPdfView";
        /// <summary>
        /// DataGridView reports RowIndex -1 for clicks on a column header, so the click handler
        /// compares against this value to ignore header clicks.
        /// </summary>
        private const int HEADER_ROWS = -1;
        /// <summary>
        /// These indices must match the order in which InitializeComponent adds the columns:
        /// colExport, colPage, colPageType.
        /// </summary>
        private const int COLUMN_EXPORT = 0;
        private const int COLUMN_NAME = 1;
        private const int COLUMN_TYPE = 2;
        private const String DISPLAY_NAME_SHEET = "Sheet";
        private const String DISPLAY_NAME_QUESTION = "Question";
        /// <summary>
        /// Returned by the _fileName getter when there is no file name, and joined to the Personal
        /// folder to form the default path.
        /// </summary>
        private const String DISPLAY_NAME_UNSAVED_FILE = "Document.pdf";
        #endregion
        #region Types

        /// <summary>
        /// Used only to choose the text of the hidden page-type column in PopulateGrid.
        /// </summary>
        private enum PAGE_TYPES
        {
            /// <summary>
            /// General page type
            /// </summary>
            SHEET,

            /// <summary>
            /// Question pages have a specific behavior and content,
            /// so we distinguish and treat them differently.
            /// </summary>
            QUESTION
        }

        #endregion
        #region Members

        /// <summary>
        /// Dialog arguments
        /// </summary>
        private ExportToPdfViewArgs _args;

        private IContainer components;
        private Button btnCancel;
        private Button btnOK;
        private Label lblCheckAll;
        private Label lblUncheckAll;
        private Label lblCurrentPageOnly;
        private GroupPanel groupPanel2;
        private LabelX labelX1;
        private GroupPanel groupPanel1;
        private LabelX labelX2;
        private Button btnFile;
        private DataGridViewX gridPages;
        private DataGridViewCheckBoxColumn colExport;
        private DataGridViewTextBoxColumn colPage;
        private DataGridViewTextBoxColumn colPageType;
        private TextBox txtBoxFileName;
        private GroupPanel groupPanel3;
        private LabelX lblDPI;
        private RadioButton rdBtnAcrobat;
        private RadioButton rdBtnOther;
        private RadioButton rdBtnCustom;
        private IntegerInput txtBoxCustomResolution;

        #endregion

        #region Constructors

        /// <summary>
        /// Unlike the environment constructor, this one does not attach the LostFocus handler to
        /// the file-name box.
        /// </summary>
        public ExportToPdfView() 
        {
            FloatingFrameType = FloatingFrameType.Modal;
            InitializeComponent();

            Title = "Export To PDF";
            SubTitle = "Select a destination file and pages to export.";

            // Setting the minimum, maximum and default sizes to the designer size of 420x445 fixes
            // the view at that size.
            MinSize = MaxSize = ViewDefaultSize = Size;
            OKButton = btnOK;
            CancelButton = btnCancel;
        }


        /// <summary>
        /// This is the most commonly used constructor
        /// </summary>
        public ExportToPdfView(Prism.Runtime.AES.Host.Environment env) : base(env)
        {
            FloatingFrameType = FloatingFrameType.Modal;
            InitializeComponent();

            // When focus leaves the box, the caret moves to the end of the text.
            this.txtBoxFileName.LostFocus += new EventHandler(txtBoxFileName_LostFocus);

            Title = "Export To PDF";
            SubTitle = "Select a destination file and pages to export.";

            MinSize = MaxSize = ViewDefaultSize = Size;
            OKButton = btnOK;
            CancelButton = btnCancel;
        }

        #endregion


        #region Properties

        /// <summary>
        /// File name to write to
        /// </summary>
        private String _fileName
        {
            // The getter never returns null or empty, because it falls back to "Document.pdf". As
            // a result, the empty-name test in UpdateOkButton never fails, and the OK state
            // depends only on the grid selection.
            get
            {
                if (_args == null || String.IsNullOrEmpty(_args.FileName))
                    return DISPLAY_NAME_UNSAVED_FILE;

                return _args.FileName;
            }

            set
            {
                // Null or empty values are ignored, as are all values when no arguments were
                // loaded. Otherwise the chained assignment writes the same value to _args.FileName
                // and to the text box, which keeps the two in step.
                if (_args == null || String.IsNullOrEmpty(value))
                    return;

                txtBoxFileName.Text = _args.FileName = value;
            }
        }

        /// <summary>
        /// List of all the pages in the document, or null when there are no dialog arguments.
        /// </summary>
        private System.Collections.Generic.List<PageDocument> _pages
        {
            get
            {
                if (_args == null)
                    return null;

                return _args.AllPages;
            }
        }

        /// <summary>
        /// List of the non-empty pages in the document, or null when there are no dialog arguments.
        /// </summary>
        private System.Collections.Generic.List<PageDocument> _nonEmptyPages
        {
            get
            {
                if (_args == null)
                    return null;

                return _args.NonEmptyPages;
            }
        }

        /// <summary>
        /// Pages to export
        /// </summary>
        private System.Collections.Generic.List<PageDocument> _selectedPages
        {
            set
            {
                if (_args == null)
                    return;

                _args.SelectedPages = value;
            }
        }

        private PrismDocument _document
        {
            get
            {
                if (_args == null)
                    return null;

                return _args.Document;
            }
        }

        /// <summary>
        /// Export resolution, based on the radio-button and input values
        /// </summary>
        private int _resolution
        {
            // The Adobe radio gives 110 and the Standard radio gives 96. Otherwise the custom
            // input's value is used, which the designer limits to 30..600; for example, Custom
            // with 150 gives 150. Adobe is checked by default, so the initial value is 110.
            get
            {
                if (rdBtnAcrobat.Checked)
                    return 110;
                else if (rdBtnOther.Checked)
                    return 96;
                else
                    return txtBoxCustomResolution.Value;
            }
        }

        #endregion

        #region Methods

        public override bool LoadView(params Object[] args)
        {
            // Exactly one argument is required, and zero or several throw. If that argument is not
            // an ExportToPdfViewArgs, the "as" cast leaves _args null, and the property getters
            // then return their null or default fallbacks.
            if (args.Length != 1)
            {
                // this is the only call we want to tolerate
                Exception e = new Exception("No arguments passed to the ExportToPdfView");

                throw e;
            }

            this._args = args[0] as ExportToPdfViewArgs;

            return base.LoadView(args);
        }

        public override void TriggerAfterShown()
        {
            base.TriggerAfterShown();

            Cursor = Cursors.WaitCursor;

            // Update the actual fileName
            _fileName = String.IsNullOrEmpty(_args.Document.FullPath) || String.IsNullOrEmpty(_args.FileName) ?
                            Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), DISPLAY_NAME_UNSAVED_FILE) :
                            _args.FileName;
                            
            txtBoxFileName.Select(txtBoxFileName.Text.Length, 0);

            // populate the grid
            PopulateGrid();
            // This call must come after PopulateGrid, because the OK check scans the grid rows.
            // With no rows, OK stays disabled.
            UpdateOkButton();

            Cursor = Cursors.Default;
        }


        /// <summary>
        /// Return a display name for the given type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private String GetTypeDisplayName(PAGE_TYPES type)
        {
            // Any value other than the two defined members maps to an empty string.
            switch (type)
            {
                case PAGE_TYPES.SHEET:
                    return DISPLAY_NAME_SHEET;
                case PAGE_TYPES.QUESTION:
                    return DISPLAY_NAME_QUESTION;
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Update the state of the 'Ok' button, based on how many pages are selected
        /// </summary>
        private void UpdateOkButton()
        {
            // enable the 'OK' button, only if there at least one page selected
            btnOK.Enabled = !String.IsNullOrEmpty(_fileName) && IsAtLeastOnePageSelected();
        }

        /// <summary>
        /// Returns true if at least one page is selected
        /// </summary>
        /// <returns></returns>
        private bool IsAtLeastOnePageSelected()
        {
            // The method returns on the first checked cell, and returns false for an empty grid.
            // The cast to Boolean relies on every export cell holding a bool, which PopulateGrid
            // and the click handlers ensure by writing only true or false.
            for (int i = 0; i < gridPages.Rows.Count; i++)
            {
                if ((Boolean)(gridPages.Rows[i].Cells[COLUMN_EXPORT] as DataGridViewCheckBoxCell).Value)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Populate the grid with document pages
        /// </summary>
        private void PopulateGrid()
        {
            // _pages is checked only for null. The rows come from NonEmptyPages, so empty pages
            // never appear and cannot be exported.
            if (_pages == null)
                return;
            
            System.Collections.Generic.List<PageDocument> pages = _nonEmptyPages;
            if (pages == null)
                return;

            for (int i = 0; i < pages.Count; i++)
            {
                // Set the display name in the type column
                String typeDisplayName = pages[i].PageType == IntelliPageType.Question ?
                                            GetTypeDisplayName(PAGE_TYPES.QUESTION) :
                                            GetTypeDisplayName(PAGE_TYPES.SHEET);

                // Values are given in column order (export, title, type), and every row starts
                // checked. Rows.Add returns the new row's index, which is used to attach the page
                // as the Tag. The type column is filled even though the designer hides it.
                int row = gridPages.Rows.Add(new object[] { true, pages[i].Title, typeDisplayName });

                // save page pointer in the 'Tag' and use it in GetSelectedPages()
                // to get the selected pages
                gridPages.Rows[row].Tag = pages[i];
            }
        }

        /// <summary>
        /// Return the list of selected (checked) pages
        /// </summary>
        /// <returns></returns>
        private System.Collections.Generic.List<PageDocument> GetSelectedPages()
        {
            // The list holds the Tags of checked rows in grid order, which is the order of
            // NonEmptyPages. If nothing is checked, the list is empty.
            System.Collections.Generic.List<PageDocument> pages = new System.Collections.Generic.List<PageDocument>();

            for (int i = 0; i < gridPages.Rows.Count; i++)
            {
                if ((Boolean)(gridPages.Rows[i].Cells[COLUMN_EXPORT] as DataGridViewCheckBoxCell).Value)
                    pages.Add(gridPages.Rows[i].Tag as PageDocument);
            }

            return pages;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The grid and the export column are read-only, so a checkbox is not toggled by normal
        /// cell editing. Instead, a click anywhere in a row flips that row's box.
        /// </summary>
        private void gridPages_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // hit test the column header selection toggle
            if (e.RowIndex == HEADER_ROWS)
                return;

            // toggle the row selected
            (gridPages.Rows[e.RowIndex].Cells[COLUMN_EXPORT] as DataGridViewCheckBoxCell).Value =
                !(Boolean)(gridPages.Rows[e.RowIndex].Cells[COLUMN_EXPORT] as DataGridViewCheckBoxCell).Value;

            UpdateOkButton();
        }

        private void lblCheckAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < gridPages.Rows.Count; i++)
                (gridPages.Rows[i].Cells[COLUMN_EXPORT] as DataGridViewCheckBoxCell).Value = true;
            
            UpdateOkButton();
        }

        /// <summary>
        /// No row is checked after this loop, so OK is disabled directly; this is the same result
        /// UpdateOkButton would give.
        /// </summary>
        private void lblUncheckAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < gridPages.Rows.Count; i++)
                (gridPages.Rows[i].Cells[COLUMN_EXPORT] as DataGridViewCheckBoxCell).Value = false;

            btnOK.Enabled = false;
        }

        /// <summary>
        /// With no rows, the method does nothing. When the environment is read-only and the current
        /// page is a QuestionDocument, the first row is checked in addition to any row whose Tag
        /// equals the current page. For example, with three rows and none matching, only row 0 ends
        /// up checked. Otherwise only matching rows are checked.
        /// </summary>
        private void lblCurrentPageOnly_Click(object sender, EventArgs e)
        {
            if (gridPages.Rows.Count < 1)
                return;

            var isPublishMode = _env != null && _env.ReadOnly;
            var isQuestionInPublishedIntelliPad = isPublishMode && _document.CurrentPage is QuestionDocument;

            // select only the active page (the first row for a question page in publish mode)
            for (int i = 0; i < gridPages.Rows.Count; i++)
            {
                var currentPage = (gridPages.Rows[i].Tag as PageDocument);
                (gridPages.Rows[i].Cells[COLUMN_EXPORT] as DataGridViewCheckBoxCell).Value = (isQuestionInPublishedIntelliPad && i == 0)
                                                                                                || currentPage == _document.CurrentPage;
            }

            UpdateOkButton();
        }

        /// <summary>
        /// The dialog asks nothing about existing or missing files, because the OK handler asks
        /// about replacing and about creating the directory itself. The proposed name is the
        /// document title plus ".pdf". Cancelling leaves the current file name unchanged.
        /// </summary>
        private void btnFile_Click(object sender, EventArgs e)
        {
            SaveFileDialog fd = new SaveFileDialog();
            fd.Filter = "PDF File (*.pdf)|*.pdf";
            fd.AddExtension = true;
            fd.CheckFileExists = false;
            fd.CheckPathExists = false;
            fd.CreatePrompt = false;
            fd.OverwritePrompt = false;
            fd.Title = "Destination PDF File";

            if (_args.Document != null)
                fd.FileName = _args.Document.Title + ".pdf";

            DialogResult result = fd.ShowDialog();
            if (result != DialogResult.OK)
                return;

            // The setter updates both the arguments and the text box.
            _fileName = fd.FileName;

            txtBoxFileName.Select(txtBoxFileName.Text.Length, 0);
            UpdateOkButton();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            PrismDialogResult.DialogResult = DialogResult.Cancel;
            ParentFrame.Close();
        }

        /// <summary>
        /// Checks run in this order, and any failure returns with the dialog still open: empty
        /// text, invalid path syntax, missing ".pdf" extension, confirmation to replace an existing
        /// file, missing drive root, offer to create a missing directory, and finally a test
        /// creation of the file.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The name is read from the text box, not from _fileName, so text the user typed by
            // hand is used.
            String fileName = txtBoxFileName.Text.Trim();

            if (String.IsNullOrEmpty(fileName))
            {
                _env.FrameManager.ShowErrorMessageBox(
                    "File name cannot be empty",
                    "No File Entered",
                    MessageBoxButtons.OK);

                return;
            }

            FileInfo fileInfo;
            try
            {
                fileInfo = new FileInfo(fileName);
                // The comparison ignores case, so "Report.PDF" is kept unchanged. Other names get
                // ".pdf" appended: "out" becomes "out.pdf" and "notes.txt" becomes
                // "notes.txt.pdf".
                if (fileInfo.Extension.ToLower() != ".pdf")
                {
                    fileName += ".pdf";
                    txtBoxFileName.Text = fileName;
                    fileInfo = new FileInfo(fileName);
                }
            }
            catch (Exception ex)
            {
                // An ArgumentException from FileInfo only shows a syntax message. Any other
                // exception is shown and also reported.
                if (ex is ArgumentException)
                {
                    _env.FrameManager.ShowErrorMessageBox(
                        "Illegal file syntax, choose a legal name.",
                        "Illegal syntax",
                        MessageBoxButtons.OK);
                }
                else
                {
                    // show a more general message about failing for other reasons
                    _env.FrameManager.ShowErrorMessageBox("Failed to create file.\n" + ex.Message,
                        "Failed to create",
                        MessageBoxButtons.OK);

                    // report the error
                    ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, DIALOG_ID + "GetFileInfo"));
                }

                return;
            }

            // the file already exists (warning the user)
            if (fileInfo.Exists)
            {
                // Answering No cancels the OK action but keeps the dialog open, so the user can
                // choose another name.
                DialogResult result = _env.FrameManager.ShowQuestionMessageBox(
                    "File " + txtBoxFileName.Text + " already exists.\nDo you want to replace it?",
                    "Replace File",
                    MessageBoxButtons.YesNo
                );

                if (result != DialogResult.Yes)
                    return;
            }

            // This validation is the final dispatching in checking the destination is okay
            if (!fileInfo.Directory.Root.Exists)
            {
                // Can't write to this drive at all, say so in a fancy manner
                _env.FrameManager.ShowErrorMessageBox(
                    "Could not access drive " + fileInfo.Directory.Root.Name.Substring(0, 1).ToUpper() + ".",
                    "Failed to create file",
                    MessageBoxButtons.OK);

                return;
            }
            else if (!fileInfo.Directory.Exists) // if directory doesn't exist, offer to create it
            {
                // Directory.CreateDirectory also creates any missing parent directories in the
                // path. If it fails, a plain MessageBox is shown and the OK action stops.
                DialogResult result = _env.FrameManager.ShowQuestionMessageBox(
                    "Directory does not exist, Would you like to create it?",
                    "Directory does not exist",
                    MessageBoxButtons.YesNo);

                if (result != DialogResult.Yes)
                    return;

                try
                {
                    System.IO.Directory.CreateDirectory(fileInfo.Directory.FullName);
                }
                catch
                {
                    // there was a problem creating the directory, possibly the invlid chars in name
                    MessageBox.Show("Invalid directory name, Choose a valid name", "Invalid Directory",
                                    MessageBoxButtons.OK, MessageBoxIcon.Hand);

                    return;
                }
            }

            // we think we have a legitimate directory, try creating the file (check write-rights etc)
            FileStream outStream = null;
            try
            {
                // File.Create makes a new file, or cuts an existing one to zero length, which
                // proves the path can be written. The stream is disposed at once so that no handle
                // stays open.
                outStream = File.Create(txtBoxFileName.Text);

                if (outStream != null)
                    outStream.Dispose();
            }
            catch (Exception ex)
            {
                _env.FrameManager.ShowErrorMessageBox(ex.Message, "Failed to create file", MessageBoxButtons.OK);
                
                // Every failure is shown to the user. Failures whose messages start with these
                // sharing or access texts are not reported; all others are reported with the file
                // name in the context string.
                if (!(ex.Message.StartsWith("The process cannot access the file", StringComparison.InvariantCultureIgnoreCase))
                    && !(ex.Message.StartsWith("Access to the path", StringComparison.InvariantCultureIgnoreCase)))
                {
                    ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, DIALOG_ID + ".CreateFile." + fileName));
                }

                return;
            }

            if (outStream != null)
                outStream.Dispose();

            // The final name, including any appended ".pdf", is stored in the arguments through
            // the setter.
            _fileName = fileName;
            
            // These values and the OK result are what the caller reads after the frame closes.
            _args.Resolution = _resolution;
            _args.SelectedPages = GetSelectedPages();

            PrismDialogResult.DialogResult = DialogResult.OK;
            ParentFrame.Close();
        }

        private void txtBoxFileName_LostFocus(object sender, EventArgs e)
        {
            txtBoxFileName.Select(txtBoxFileName.Text.Length, 0);
        }

        /// <summary>
        /// The custom input is enabled only while Custom is checked. _resolution ignores its value
        /// in every other case.
        /// </summary>
        private void rdBtnCustom_CheckedChanged(object sender, EventArgs e)
        {
            this.txtBoxCustomResolution.Enabled = rdBtnCustom.Checked;
        }

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This is the designer layout. OK starts disabled, the Adobe resolution is checked, the
        /// custom resolution allows 30..600 with a default of 96, and the page-type column is
        /// hidden. The placeholder text in the file box is replaced in TriggerAfterShown.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle columnHeadersStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeadersStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowsStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle colExportStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle colPageStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle colPageTypeStyle = new DataGridViewCellStyle();
            this.btnCancel = new Button();
            this.btnOK = new Button();
            this.lblCheckAll = new Label();
            this.lblUncheckAll = new Label();
            this.lblCurrentPageOnly = new Label();
            this.groupPanel2 = new GroupPanel();
            this.labelX1 = new LabelX();
            this.groupPanel1 = new GroupPanel();
            this.labelX2 = new LabelX();
            this.btnFile = new Button();
            this.gridPages = new DataGridViewX();
            this.colExport = new DataGridViewCheckBoxColumn();
            this.colPage = new DataGridViewTextBoxColumn();
            this.colPageType = new DataGridViewTextBoxColumn();
            this.txtBoxFileName = new TextBox();
            this.groupPanel3 = new GroupPanel();
            this.lblDPI = new LabelX();
            this.rdBtnAcrobat = new RadioButton();
            this.rdBtnOther = new RadioButton();
            this.rdBtnCustom = new RadioButton();
            this.txtBoxCustomResolution = new IntegerInput();
            ((ISupportInitialize)(this.gridPages)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnCancel.Location = new Point(335, 412);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Enabled = false;
            this.btnOK.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnOK.Location = new Point(254, 412);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // lblCheckAll
            // 
            this.lblCheckAll.AutoSize = true;
            this.lblCheckAll.Cursor = Cursors.Hand;
            this.lblCheckAll.Font = new Font("Verdana", 8.25F, FontStyle.Underline, GraphicsUnit.Point, ((byte)(0)));
            this.lblCheckAll.ForeColor = Color.DodgerBlue;
            this.lblCheckAll.Location = new Point(7, 124);
            this.lblCheckAll.Name = "lblCheckAll";
            this.lblCheckAll.Size = new Size(60, 13);
            this.lblCheckAll.TabIndex = 3;
            this.lblCheckAll.Text = "Select All";
            this.lblCheckAll.Click += new EventHandler(this.lblCheckAll_Click);
            // 
            // lblUncheckAll
            // 
            this.lblUncheckAll.AutoSize = true;
            this.lblUncheckAll.Cursor = Cursors.Hand;
            this.lblUncheckAll.Font = new Font("Verdana", 8.25F, FontStyle.Underline, GraphicsUnit.Point, ((byte)(0)));
            this.lblUncheckAll.ForeColor = Color.DodgerBlue;
            this.lblUncheckAll.Location = new Point(73, 124);
            this.lblUncheckAll.Name = "lblUncheckAll";
            this.lblUncheckAll.Size = new Size(73, 13);
            this.lblUncheckAll.TabIndex = 4;
            this.lblUncheckAll.Text = "Unselect All";
            this.lblUncheckAll.Click += new EventHandler(this.lblUncheckAll_Click);
            // 
            // lblCurrentPageOnly
            // 
            this.lblCurrentPageOnly.AutoSize = true;
            this.lblCurrentPageOnly.Cursor = Cursors.Hand;
            this.lblCurrentPageOnly.Font = new Font("Verdana", 8.25F, FontStyle.Underline, GraphicsUnit.Point, ((byte)(0)));
            this.lblCurrentPageOnly.ForeColor = Color.DodgerBlue;
            this.lblCurrentPageOnly.Location = new Point(151, 124);
            this.lblCurrentPageOnly.Name = "lblCurrentPageOnly";
            this.lblCurrentPageOnly.Size = new Size(113, 13);
            this.lblCurrentPageOnly.TabIndex = 5;
            this.lblCurrentPageOnly.Text = "Select Active Page";
            this.lblCurrentPageOnly.Click += new EventHandler(this.lblCurrentPageOnly_Click);
            // 
            // groupPanel2
            // 
            this.groupPanel2.ColorSchemeStyle = eDotNetBarStyle.Office2007;
            this.groupPanel2.Font = new Font("Verdana", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.groupPanel2.Location = new Point(8, 30);
            this.groupPanel2.Name = "groupPanel2";
            this.groupPanel2.Size = new Size(404, 3);
            this.groupPanel2.Style.BackColor = Color.FromArgb(196, 255, 130, 0);
            this.groupPanel2.Style.BackColor2 = Color.FromArgb(102, 255, 227, 198);
            this.groupPanel2.Style.BackColorGradientAngle = 45;
            this.groupPanel2.Style.BorderBottom = eStyleBorderType.Solid;
            this.groupPanel2.Style.BorderBottomColor = Color.Transparent;
            this.groupPanel2.Style.BorderBottomWidth = 1;
            this.groupPanel2.Style.BorderColor = Color.Transparent;
            this.groupPanel2.Style.BorderGradientAngle = 45;
            this.groupPanel2.Style.BorderLeft = eStyleBorderType.Solid;
            this.groupPanel2.Style.BorderLeftColorSchemePart = eColorSchemePart.PanelBorder;
            this.groupPanel2.Style.BorderLeftWidth = 1;
            this.groupPanel2.Style.BorderRight = eStyleBorderType.Solid;
            this.groupPanel2.Style.BorderRightWidth = 1;
            this.groupPanel2.Style.BorderTop = eStyleBorderType.Solid;
            this.groupPanel2.Style.BorderTopWidth = 1;
            this.groupPanel2.Style.CornerDiameter = 4;
            this.groupPanel2.Style.TextColorSchemePart = eColorSchemePart.PanelText;
            this.groupPanel2.Style.TextLineAlignment = eStyleTextAlignment.Near;
            this.groupPanel2.TabIndex = 44;
            // 
            // labelX1
            // 
            this.labelX1.BackColor = Color.Transparent;
            this.labelX1.Font = new Font("Verdana", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelX1.Location = new Point(10, 12);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new Size(140, 20);
            this.labelX1.Style = eDotNetBarStyle.OfficeXP;
            this.labelX1.TabIndex = 43;
            this.labelX1.Text = "<font color=\"#0F243E\">Destination PDF File</font>";
            // 
            // groupPanel1
            // 
            this.groupPanel1.ColorSchemeStyle = eDotNetBarStyle.Office2007;
            this.groupPanel1.Font = new Font("Verdana", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.groupPanel1.Location = new Point(8, 106);
            this.groupPanel1.Name = "groupPanel1";
            this.groupPanel1.Size = new Size(404, 3);
            this.groupPanel1.Style.BackColor = Color.FromArgb(196, 255, 130, 0);
            this.groupPanel1.Style.BackColor2 = Color.FromArgb(102, 255, 227, 198);
            this.groupPanel1.Style.BackColorGradientAngle = 45;
            this.groupPanel1.Style.BorderBottom = eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderBottomColor = Color.Transparent;
            this.groupPanel1.Style.BorderBottomWidth = 1;
            this.groupPanel1.Style.BorderColor = Color.Transparent;
            this.groupPanel1.Style.BorderGradientAngle = 45;
            this.groupPanel1.Style.BorderLeft = eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderLeftColorSchemePart = eColorSchemePart.PanelBorder;
            this.groupPanel1.Style.BorderLeftWidth = 1;
            this.groupPanel1.Style.BorderRight = eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderRightWidth = 1;
            this.groupPanel1.Style.BorderTop = eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderTopWidth = 1;
            this.groupPanel1.Style.CornerDiameter = 4;
            this.groupPanel1.Style.TextColorSchemePart = eColorSchemePart.PanelText;
            this.groupPanel1.Style.TextLineAlignment = eStyleTextAlignment.Near;
            this.groupPanel1.TabIndex = 46;
            // 
            // labelX2
            // 
            this.labelX2.BackColor = Color.Transparent;
            this.labelX2.Font = new Font("Verdana", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelX2.Location = new Point(10, 88);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new Size(140, 20);
            this.labelX2.Style = eDotNetBarStyle.OfficeXP;
            this.labelX2.TabIndex = 45;
            this.labelX2.Text = "<font color=\"#0F243E\">Pages To Export</font>";
            // 
            // btnFile
            // 
            this.btnFile.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnFile.Location = new Point(335, 46);
            this.btnFile.Name = "btnFile";
            this.btnFile.Size = new Size(75, 23);
            this.btnFile.TabIndex = 47;
            this.btnFile.Text = "Browse...";
            this.btnFile.UseVisualStyleBackColor = true;
            this.btnFile.Click += new EventHandler(this.btnFile_Click);
            // 
            // gridPages
            // 
            this.gridPages.AllowUserToAddRows = false;
            this.gridPages.AllowUserToDeleteRows = false;
            this.gridPages.AllowUserToResizeColumns = false;
            this.gridPages.AllowUserToResizeRows = false;
            this.gridPages.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.gridPages.BackgroundColor = Color.White;
            this.gridPages.BorderStyle = BorderStyle.Fixed3D;
            columnHeadersStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            columnHeadersStyle.BackColor = Color.White;
            columnHeadersStyle.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            columnHeadersStyle.ForeColor = SystemColors.WindowText;
            columnHeadersStyle.SelectionBackColor = Color.White;
            columnHeadersStyle.SelectionForeColor = Color.Black;
            columnHeadersStyle.WrapMode = DataGridViewTriState.True;
            this.gridPages.ColumnHeadersDefaultCellStyle = columnHeadersStyle;
            this.gridPages.ColumnHeadersHeight = 20;
            this.gridPages.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.gridPages.Columns.AddRange(new DataGridViewColumn[] {
            this.colExport,
            this.colPage,
            this.colPageType});
            this.gridPages.Cursor = Cursors.Arrow;
            defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.BackColor = Color.White;
            defaultCellStyle.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            defaultCellStyle.ForeColor = SystemColors.ControlText;
            defaultCellStyle.SelectionBackColor = Color.White;
            defaultCellStyle.SelectionForeColor = SystemColors.ControlText;
            defaultCellStyle.WrapMode = DataGridViewTriState.False;
            this.gridPages.DefaultCellStyle = defaultCellStyle;
            this.gridPages.GridColor = Color.FromArgb(208, 215, 229);
            this.gridPages.HighlightSelectedColumnHeaders = false;
            this.gridPages.Location = new Point(10, 140);
            this.gridPages.MultiSelect = false;
            this.gridPages.Name = "gridPages";
            this.gridPages.ReadOnly = true;
            rowHeadersStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            rowHeadersStyle.BackColor = Color.White;
            rowHeadersStyle.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            rowHeadersStyle.ForeColor = Color.Black;
            rowHeadersStyle.SelectionBackColor = Color.White;
            rowHeadersStyle.SelectionForeColor = Color.Black;
            rowHeadersStyle.WrapMode = DataGridViewTriState.True;
            this.gridPages.RowHeadersDefaultCellStyle = rowHeadersStyle;
            this.gridPages.RowHeadersVisible = false;
            rowsStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowsStyle.BackColor = Color.White;
            rowsStyle.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            rowsStyle.ForeColor = Color.Black;
            rowsStyle.SelectionBackColor = Color.White;
            rowsStyle.SelectionForeColor = Color.Black;
            this.gridPages.RowsDefaultCellStyle = rowsStyle;
            this.gridPages.RowTemplate.DefaultCellStyle.BackColor = Color.White;
            this.gridPages.RowTemplate.DefaultCellStyle.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.gridPages.RowTemplate.DefaultCellStyle.ForeColor = Color.Black;
            this.gridPages.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.White;
            this.gridPages.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.Black;
            this.gridPages.RowTemplate.Height = 20;
            this.gridPages.SelectAllSignVisible = false;
            this.gridPages.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.gridPages.ShowCellErrors = false;
            this.gridPages.ShowEditingIcon = false;
            this.gridPages.Size = new Size(400, 182);
            this.gridPages.TabIndex = 49;
            this.gridPages.CellMouseClick += new DataGridViewCellMouseEventHandler(this.gridPages_CellMouseClick);
            // 
            // colExport
            // 
            colExportStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            colExportStyle.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            colExportStyle.ForeColor = Color.Black;
            colExportStyle.NullValue = false;
            colExportStyle.SelectionForeColor = Color.Black;
            this.colExport.DefaultCellStyle = colExportStyle;
            this.colExport.FillWeight = 16.67303F;
            this.colExport.HeaderText = "";
            this.colExport.Name = "colExport";
            this.colExport.ReadOnly = true;
            // 
            // colPage
            // 
            colPageStyle.BackColor = Color.White;
            colPageStyle.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            colPageStyle.ForeColor = Color.Black;
            colPageStyle.SelectionBackColor = Color.White;
            colPageStyle.SelectionForeColor = Color.Black;
            this.colPage.DefaultCellStyle = colPageStyle;
            this.colPage.FillWeight = 228.4823F;
            this.colPage.HeaderText = "Title";
            this.colPage.Name = "colPage";
            this.colPage.ReadOnly = true;
            this.colPage.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // colPageType
            // 
            colPageTypeStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            colPageTypeStyle.BackColor = Color.White;
            colPageTypeStyle.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            colPageTypeStyle.ForeColor = Color.Black;
            colPageTypeStyle.SelectionBackColor = Color.White;
            colPageTypeStyle.SelectionForeColor = Color.Black;
            this.colPageType.DefaultCellStyle = colPageTypeStyle;
            this.colPageType.FillWeight = 54.8446F;
            this.colPageType.HeaderText = "Page Type";
            this.colPageType.Name = "colPageType";
            this.colPageType.ReadOnly = true;
            this.colPageType.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.colPageType.Visible = false;
            // 
            // txtBoxFileName
            // 
            this.txtBoxFileName.BackColor = Color.White;
            this.txtBoxFileName.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtBoxFileName.Location = new Point(10, 46);
            this.txtBoxFileName.Name = "txtBoxFileName";
            this.txtBoxFileName.Size = new Size(319, 21);
            this.txtBoxFileName.TabIndex = 50;
            this.txtBoxFileName.Text = "Not selected yet...";
            // 
            // groupPanel3
            // 
            this.groupPanel3.ColorSchemeStyle = eDotNetBarStyle.Office2007;
            this.groupPanel3.Font = new Font("Verdana", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.groupPanel3.Location = new Point(8, 356);
            this.groupPanel3.Name = "groupPanel3";
            this.groupPanel3.Size = new Size(404, 3);
            this.groupPanel3.Style.BackColor = Color.FromArgb(196, 255, 130, 0);
            this.groupPanel3.Style.BackColor2 = Color.FromArgb(102, 255, 227, 198);
            this.groupPanel3.Style.BackColorGradientAngle = 45;
            this.groupPanel3.Style.BorderBottom = eStyleBorderType.Solid;
            this.groupPanel3.Style.BorderBottomColor = Color.Transparent;
            this.groupPanel3.Style.BorderBottomWidth = 1;
            this.groupPanel3.Style.BorderColor = Color.Transparent;
            this.groupPanel3.Style.BorderGradientAngle = 45;
            this.groupPanel3.Style.BorderLeft = eStyleBorderType.Solid;
            this.groupPanel3.Style.BorderLeftColorSchemePart = eColorSchemePart.PanelBorder;
            this.groupPanel3.Style.BorderLeftWidth = 1;
            this.groupPanel3.Style.BorderRight = eStyleBorderType.Solid;
            this.groupPanel3.Style.BorderRightWidth = 1;
            this.groupPanel3.Style.BorderTop = eStyleBorderType.Solid;
            this.groupPanel3.Style.BorderTopWidth = 1;
            this.groupPanel3.Style.CornerDiameter = 4;
            this.groupPanel3.Style.TextColorSchemePart = eColorSchemePart.PanelText;
            this.groupPanel3.Style.TextLineAlignment = eStyleTextAlignment.Near;
            this.groupPanel3.TabIndex = 52;
            // 
            // lblDPI
            // 
            this.lblDPI.BackColor = Color.Transparent;
            this.lblDPI.Font = new Font("Verdana", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblDPI.Location = new Point(10, 338);
            this.lblDPI.Name = "lblDPI";
            this.lblDPI.Size = new Size(140, 20);
            this.lblDPI.Style = eDotNetBarStyle.OfficeXP;
            this.lblDPI.TabIndex = 51;
            this.lblDPI.Text = "<font color=\"#0F243E\">Resolution (DPI)</font>";
            // 
            // rdBtnAcrobat
            // 
            this.rdBtnAcrobat.AutoSize = true;
            this.rdBtnAcrobat.Checked = true;
            this.rdBtnAcrobat.Location = new Point(10, 371);
            this.rdBtnAcrobat.Name = "rdBtnAcrobat";
            this.rdBtnAcrobat.Size = new Size(83, 17);
            this.rdBtnAcrobat.TabIndex = 53;
            this.rdBtnAcrobat.TabStop = true;
            this.rdBtnAcrobat.Text = "110 (Adobe)";
            this.rdBtnAcrobat.UseVisualStyleBackColor = true;
            // 
            // rdBtnOther
            // 
            this.rdBtnOther.AutoSize = true;
            this.rdBtnOther.Location = new Point(131, 371);
            this.rdBtnOther.Name = "rdBtnOther";
            this.rdBtnOther.Size = new Size(89, 17);
            this.rdBtnOther.TabIndex = 54;
            this.rdBtnOther.Text = "96 (Standard)";
            this.rdBtnOther.UseVisualStyleBackColor = true;
            // 
            // rdBtnCustom
            // 
            this.rdBtnCustom.AutoSize = true;
            this.rdBtnCustom.Location = new Point(258, 371);
            this.rdBtnCustom.Name = "rdBtnCustom";
            this.rdBtnCustom.Size = new Size(60, 17);
            this.rdBtnCustom.TabIndex = 55;
            this.rdBtnCustom.Text = "Custom";
            this.rdBtnCustom.UseVisualStyleBackColor = true;
            this.rdBtnCustom.CheckedChanged += new EventHandler(this.rdBtnCustom_CheckedChanged);
            // 
            // txtBoxCustomResolution
            // 
            this.txtBoxCustomResolution.BackgroundStyle.Class = "DateTimeInputBackground";
            this.txtBoxCustomResolution.Enabled = false;
            this.txtBoxCustomResolution.Location = new Point(319, 369);
            this.txtBoxCustomResolution.MaxValue = 600;
            this.txtBoxCustomResolution.MinValue = 30;
            this.txtBoxCustomResolution.Name = "txtBoxCustomResolution";
            this.txtBoxCustomResolution.ShowUpDown = true;
            this.txtBoxCustomResolution.Size = new Size(89, 20);
            this.txtBoxCustomResolution.TabIndex = 56;
            this.txtBoxCustomResolution.Value = 96;
            // 
            // ExportToPdfView
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.txtBoxCustomResolution);
            this.Controls.Add(this.rdBtnCustom);
            this.Controls.Add(this.rdBtnOther);
            this.Controls.Add(this.rdBtnAcrobat);
            this.Controls.Add(this.groupPanel3);
            this.Controls.Add(this.lblDPI);
            this.Controls.Add(this.txtBoxFileName);
            this.Controls.Add(this.gridPages);
            this.Controls.Add(this.btnFile);
            this.Controls.Add(this.groupPanel1);
            this.Controls.Add(this.labelX2);
            this.Controls.Add(this.groupPanel2);
            this.Controls.Add(this.labelX1);
            this.Controls.Add(this.lblCurrentPageOnly);
            this.Controls.Add(this.lblUncheckAll);
            this.Controls.Add(this.lblCheckAll);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Name = "ExportToPdfView";
            this.Size = new Size(420, 445);
            ((ISupportInitialize)(this.gridPages)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
