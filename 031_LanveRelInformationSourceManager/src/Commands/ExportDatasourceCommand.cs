/*
 * Exports one data source to a .psmd file. BeforeExecution refuses to start while the command
 * registered under this name on the document is already running. Unless Filename was preset, it
 * asks for a path with a save dialog whose FileOk handler rejects read-only or locked files, and
 * deletes any existing file at the chosen path. ExecutionBody, which runs asynchronously, writes
 * the file through DSStorage with the chosen login, metadata and raw-data options and disconnects
 * the storage in a finally block. Errors go to the exception window.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Properties;
using Prism.Runtime.Common;
using LanveRel.InformationSourceManager.Properties;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Serialization;
using Prism.Libraries.QuestionComposition.Metadata;

using Abacus;



namespace LanveRel.InformationSourceManager.Commands
{
    [CommandSettings(Key)]
    public class ExportDatasourceCommand : ApplicationCommand
    {
        public const string Key = "DSD.Export";

        #region ctor and dtor
        public ExportDatasourceCommand(DataSourceDocument document)
            : base(document)
        {
            this.SaveExecutingEnvironment = true;
            // The export runs asynchronously without undo support or an hourglass cursor.
            this.Asynch = true;
            this.SupportUndo = false;
            this.ShowHourGlass = false;
            _notifyAllEnvironmentsEvenIfExecutingEnvironmentSet = true;
        } // ctor and dtor
        #endregion



        #region private funcions
        private void InitStatusHost()
        {
        }

        private void UpdateStatusHost(string newStatus)
        {
        }

        private void EndStatusHost()
        {
        } // EndStatusHost
        #endregion

        /// <summary>
        /// Builds the filter string "Data Sources (*.psmd)|*.psmd" on first use and caches it. In
        /// the WinForms filter format, the text before the bar is the label and the text after it
        /// is the file pattern.
        /// </summary>
        internal static string SaveDialogExtString
        {
            get 
            {
                    if (_extensionString == null)
                    {
                        System.Text.StringBuilder filter = new StringBuilder();
                        filter.Append("Data Sources");
                        filter.Append(" (*.");
                        filter.Append("psmd");
                        filter.Append(")|*.");
                        filter.Append("psmd");

                        _extensionString = filter.ToString();    

                    }

                    return _extensionString; 
            }
        }

        /// <summary>
        /// Cache for SaveDialogExtString, shared by all instances.
        /// </summary>
        private static string _extensionString = null;

        /// <summary>
        /// Target path. Callers exporting from the manager preset it; otherwise the save dialog in
        /// BeforeExecution fills it.
        /// </summary>
        string _filename;

        #region Propertiesz

        public DataSourceDocument Document
        { get { return base.Document as DataSourceDocument; } }

        public string Filename
        { get { return _filename; } set { _filename = value; } }

        /// <summary>
        /// This flag and the two below are copied into DSStorage in ExecutionBody; each defaults to
        /// false.
        /// </summary>
        bool _saveRawData;
        public bool SaveRawData
        {
            get { return _saveRawData; }
            set { _saveRawData = value; }
        }

        bool _savePrismMetadata;
        public bool SavePrismMetadata
        {
            get { return _savePrismMetadata; }
            set { _savePrismMetadata = value; }
        }

        bool _saveLoginCredentials;
        public bool SaveLoginCredentials
        {
            get { return _saveLoginCredentials; }
            set { _saveLoginCredentials = value; }
        } //SaveLoingCredentials
        #endregion

        #region command overrided functions
        /// <summary>
        /// Flags the exception and shows the exception window, with a caption built from the data
        /// source title.
        /// </summary>
        protected override void HandleCommandException(Exception e)
        {
            _executionException = true;

            string exceptionCaption = "An unexpected error occured while Exporting " + this.Document.Title + ".";

            ExceptionWindow.ShowWindow(new Prism.Runtime.Base.Exceptions.PrismExceptionWrap(e, true, "Command.ExportDatasourceCommand", string.Empty),
                exceptionCaption.ToString() );
        } //HandleCommandException

        /// <summary>
        /// EndStatusHost is called after both a finished and a canceled run.
        /// </summary>
        protected override void ExecutionFinished(CommandEventArgs e)
        {
            base.ExecutionFinished(e);

            EndStatusHost();
        } // ExecutionFinished

        protected override void OnExecutionCanceled(CommandEventArgs e)
        {
            base.OnExecutionCanceled(e);

            EndStatusHost();
        } // OnExecutionCanceled


        protected override void BeforeExecution(ref bool continueExecution)
        {

            // A second export on the same document is refused while the registered instance is
            // running.
            if (this.Document.Commands[this.Name].Running)
            {
                continueExecution = false;
                return;
            }

            base.BeforeExecution(ref continueExecution);

            // if filename was not preset by exprt from datasources manager - show file save dialog
            // other wise it means that file already exists andf we're to overwrite it
            if (!string.IsNullOrEmpty(_filename))
                return;    // file name was preset - theexport is done from DSM

            // The dialog starts in the user's personal folder, appends .psmd, prompts before
            // overwriting, and runs the writability check in saveDialog_FileOk.
            SaveFileDialog saveDialog = new System.Windows.Forms.SaveFileDialog();
            saveDialog.AddExtension = true;
            saveDialog.CheckPathExists = true;
            saveDialog.DefaultExt = "." + "psmd";
            saveDialog.Filter = SaveDialogExtString;
            saveDialog.FilterIndex = 1;
            saveDialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            saveDialog.OverwritePrompt = true;
            saveDialog.RestoreDirectory = true;
            saveDialog.FileOk += new System.ComponentModel.CancelEventHandler(saveDialog_FileOk);
            DialogResult r = saveDialog.ShowDialog();

            // Cancel or an empty name stops the command before anything is written.
            if (r != DialogResult.OK || string.IsNullOrEmpty(saveDialog.FileName))
            {
                saveDialog.Dispose();
                continueExecution = false;
                return;
            }

            _filename = saveDialog.FileName;

            // overwrite
            if (File.Exists(_filename))
                File.Delete(_filename);
            saveDialog.Dispose();

        } // BeforeExecution

        #endregion

        #region Overriden Functions

        //--------------------------------------------------------------------
        /// <summary>
        ///  CommandLogic - aka The Core of the command
        /// </summary>
        public override void ExecutionBody()
        {
            this.InitStatusHost();

            // Declared outside the try so that finally can reach it; it stays null only if the
            // DSStorage constructor throws.
            DSStorage storage = null;
            try
            {
                // set settings depending on what was set
                storage = new DSStorage(this.Document, _filename);

                // The three options must be set before Connect and SaveDatasourceStorage so they
                // apply to this export.
                storage.SaveLogin = _saveLoginCredentials;

                storage.SavePrismMetadata = _savePrismMetadata;
                storage.SaveRawData = _saveRawData;

                // export
                storage.Connect(false);
                storage.SaveDatasourceStorage();
            }
            finally
            {
                // Disconnect(true, true) also runs when saving throws.
                if (storage != null)
                    storage.Disconnect(true, true);
            }
        } // CommandLogic

        /// <summary>
        /// Only the document is copied; Filename and the three save options are not carried over.
        /// </summary>
        public override object Clone()
        {
            return new ExportDatasourceCommand(this.Document);
        }

        #endregion

        #region handling file selection

        // user button selection event handler
        void saveDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Runs when the user confirms a path. For an existing file that is read-only or
            // locked, a warning is shown and e.Cancel keeps the dialog open, so another path can
            // be chosen.
            SaveFileDialog saveDialog = (sender as System.Windows.Forms.SaveFileDialog);

            FileInfo fi = new System.IO.FileInfo(saveDialog.FileName);

            // no  file name - default dialog will show warning
            // if file doesnt exits 
            if (fi.Exists)
            {

                if (fi.IsReadOnly || CommonFunctions.IsFileLocked(fi))
                {
                    // do not show ask for overwrite dialog
                    // show message

                    StringBuilder sb = new StringBuilder();
                    // The message reads "Cannot write to <path>", followed by a blank line and
                    // then the hint.
                    sb.Append("Cannot write to ");
                    sb.Append(saveDialog.FileName);

                    sb.Append(System.Environment.NewLine);
                    sb.Append(System.Environment.NewLine);

                    sb.Append("Make sure the file is not read-only or being used by other process.");

                    sb.Append(System.Environment.NewLine);
                    sb.Append(System.Environment.NewLine);


                    _env.FrameManager.ShowWarningMessageBox(sb.ToString(), "File Access Denied", MessageBoxButtons.OK);

                    // Setting Cancel in FileOk keeps the SaveFileDialog open instead of closing it
                    // with OK.
                    e.Cancel = true;
                }

            }
        } // saveDialog_FileOk
        #endregion
    }
}
