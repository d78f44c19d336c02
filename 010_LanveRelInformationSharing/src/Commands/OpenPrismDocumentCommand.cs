/*
 * Opens a document as an asynchronous command. BeforeExecution runs under a lock on
 * ApplicationInstance.Instance and resolves the source, either from an open-file dialog or from a
 * preset Uri. It hands workbook, CSV, database, PSMD and cube files to DataFilesService, stops on
 * duplicates and chooses the target environment type. ExecutionBody picks or creates the
 * destination environment, downloads remote Uris to a temporary file, and reads the document
 * either with the serial reader or through PrismDocumentStorage. ExecutionFinished then activates
 * and registers the result. A per-command UIHandlerBase instance shows progress, and its calls are
 * marshalled to the destination environment's thread; a failed read creates an error copy and
 * rolls back the environment's document table through a snapshot.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSharing.Tools;
using LanveRel.InformationSourceManager;
using LanveRel.Visualization;
using LanveRel.Visualization.Canvas.Hints;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Managers;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Runtime.Common.Resources.UI;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Common.Serialization.Compound;
using Prism.Runtime.Common.Tools.ProgressReporting;
using Prism.Dravovex.ViewModels;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Commands {
    /// <summary>
    /// GetCommand and Open obtain instances by calling the template's CreateCommand with this Key
    /// and casting the result to this type.
    /// </summary>
    [CommandSettings(Key, true, false)]
    public class OpenPrismDocumentCommand : DocTemplateCommand 
    {
        public new const string RECENT_FILES = "PrismRecentFiles";
        public new const string Key = "OpenPrismDocument";
        
        /// <summary>
        /// Source of the document, either preset by the caller or filled in from the dialog in
        /// BeforeExecution. Any absolute Uri that is not a file Uri counts as remote, and its
        /// ToString form is the key registered with the template while loading.
        /// </summary>
        private Uri _uri = null;
        /// <summary>
        /// Local path to read. It is null for a remote Uri until DownloadDocument replaces it with
        /// the path of the downloaded temporary file.
        /// </summary>
        private string _filename = null;
        /// <summary>
        /// Type of environment the document opens into. FilterDump is the starting value, and when
        /// DetermineEnvironmentType returns FilterDump, BeforeExecution stops the command.
        /// </summary>
        private PrismEnvironmentType _envType = PrismEnvironmentType.FilterDump;
        /// <summary>
        /// The default combines all five flags. Code that compares this value to PowerBuilder uses
        /// equality, so the dialog filter and DetermineEnvironmentType force PowerBuilder only when
        /// exactly that single flag was requested.
        /// </summary>
        private PrismEnvironmentType _reqEnvType = PrismEnvironmentType.Prism | PrismEnvironmentType.PSMStudio | PrismEnvironmentType.PowerGrid | PrismEnvironmentType.PowerBuilder | PrismEnvironmentType.FilterDump;

        /// <summary>
        /// Text passed to the UI handler's End. ExecutionBody sets it to "error." before reading
        /// and to "done" after a successful read; DownloadDocument replaces it when the download
        /// throws.
        /// </summary>
        private string _goodbyeMessage = null;
        /// <summary>
        /// Set by Cancel. It is polled by the download progress callback, by ExecutionBody after
        /// CreateDocument, and by ExecutionFinished.
        /// </summary>
        private bool _cancelRequested = false;
        /// <summary>
        /// Becomes true when the file is locked and a temporary copy is read instead; it is passed
        /// to SetFileName so the document opens read-only.
        /// </summary>
        private bool _readonlyMode = false;
        /// <summary>
        /// Destination environment chosen at the start of ExecutionBody. Every UI handler call and
        /// storage progress callback checks whether it is null, closing or closed before acting.
        /// </summary>
        private Environment _newEnv = null;
        private PrismDocument _pdoc = null;
        private IPDocFileReader _fileReader = null;
        /// <summary>
        /// Held in a field so that Cancel can forward the request to it while reading, and so that
        /// ExecutionFinished can take its ScheduleInfo.
        /// </summary>
        private PrismDocumentStorage _storage = null;
        /// <summary>
        /// Dialog filter strings cached per environment type, using the integer value of the flags
        /// as the key. The dictionary is static, so all instances share it, and it is created on
        /// first use.
        /// </summary>
        private static Dictionary<int, string> _extensionString = null;
        
        /// <summary>
        /// Each command builds its own UI handler by instantiating the runtime type of
        /// DefaultUIHandler through a parameterless constructor. The static prototype itself is
        /// never attached, and EndUIHandler disposes and drops the per-command copy. When
        /// DefaultUIHandler is null, the open runs without progress UI.
        /// </summary>
        public OpenPrismDocumentCommand(Environment env, Prism.Runtime.AES.Documents.IDocumentTemplate docTemplate) : base(env, docTemplate)
        {
            Asynch = true;
            ShowHourGlass = false;
            SyncWithApplicationInstance = true;

            // When this is left true, BeforeExecution derives the environment type from the file;
            // when it is false, RequestedEnvironmentType is used unchanged.
            IsDetermineEnvironmentType = true;

            if (DefaultUIHandler != null) {
                UIHandler = Activator.CreateInstance(DefaultUIHandler.GetType()) as UIHandlerBase;
            }                     
        }
        public UIHandlerBase UIHandler { get; set; }

        #region execution parameters
        /// <summary>
        /// When true, ExecutionFinished runs IntelliApp_RefreshElement on the loaded document.
        /// </summary>
        public bool RefreshDocument { get; set; }
        /// <summary>
        /// When false, BeforeExecution stops if the same Uri is loading in any environment, and it
        /// reactivates an already open document instead of loading it again.
        /// </summary>
        public bool AllowDuplicates { get; set; }
        public PrismEnvironmentType RequestedEnvironmentType {
            get { return _reqEnvType; }
            set { _reqEnvType = value; }
        }
        /// <summary>
        /// Holds the newly read document, or the existing one that was reactivated as a duplicate.
        /// It stays null when nothing was opened or read.
        /// </summary>
        public virtual PrismDocument OpenedDocument {
            get { return _pdoc; }
        }
        #endregion

        public Uri Uri {
            get { return _uri; }
            set { _uri = value; }
        }
        public bool IsDetermineEnvironmentType { get; set; }
        /// <summary>
        /// False while no Uri is set. True for any absolute non-file Uri, and that makes
        /// ExecutionBody download the document before reading it.
        /// </summary>
        public bool IsRemoteUri {
            get { return _uri != null && !_uri.IsFile; }
        }

        /// <summary>
        /// Progress callback from PrismDocumentStorage. Setting report.Cancel when the destination
        /// environment is missing, closing or closed asks the reader to stop; otherwise the report
        /// is forwarded to the UI handler.
        /// </summary>
        private void Reader_ProgressChanged(ProgressReport report) {
            if (_newEnv == null || _newEnv.Closing || _newEnv.Closed) {
                report.Cancel = true;
                return;
            }
            else {
                UpdateUIHandler(report);
            }
        }
        /// <summary>
        /// Attaches the handler to the destination environment and passes it the filename and this
        /// command. Begin is then called on that environment's thread, through Invoke when the
        /// caller is a worker thread. For a remote Uri the filename is still null here, and the
        /// Filename setter turns it into an empty string.
        /// </summary>
        private void BeginUIHandler() {
            if (UIHandler == null || (_newEnv == null || _newEnv.Closed || _newEnv.Closing)) return;
            UIHandler.AttachEnvironment(_newEnv, true);
            UIHandler.Filename = _filename;
            UIHandler.Command = this;
            if (_newEnv.InvokeRequired) {
                _newEnv.Invoke(new NullHandler(UIHandler.Begin));
            }
            else {
                UIHandler.Begin();
            }
        }
        /// <summary>
        /// Runs End and Dispose together on the environment's thread, then drops the reference so
        /// that a second call does nothing. If the destination environment is already closed or
        /// closing, it returns before touching the handler.
        /// </summary>
        private void EndUIHandler(string goodbyeMessage) {
            if (UIHandler == null || (_newEnv == null || _newEnv.Closed || _newEnv.Closing)) return;
            if (_newEnv.InvokeRequired) {
                _newEnv.Invoke(new NullHandler(() => {
                    UIHandler.End(goodbyeMessage);
                    UIHandler.Dispose();
                }));
            }
            else {
                UIHandler.End(goodbyeMessage);
                UIHandler.Dispose();
            }
            UIHandler = null;
        }
        /// <summary>
        /// Invoke blocks the worker thread until the UI thread has applied the report, so progress
        /// updates keep pace with the reading.
        /// </summary>
        private void UpdateUIHandler(ProgressReport report) {
            if (UIHandler == null || (_newEnv == null || _newEnv.Closed || _newEnv.Closing)) return;
            if (_newEnv.InvokeRequired) {
                _newEnv.Invoke(new NullHandler(() => {
                    UIHandler.Update(report);
                }));
            }
            else {
                UIHandler.Update(report);
            }
        }
        
        /// <summary>
        /// A remote Uri that has not been downloaded yet (BeforeExecution sets _filename to null
        /// for it) gets PowerBuilder without inspecting the file. Otherwise the application
        /// instance examines the file with specific licensing, and a FilterDump result passes
        /// through unchanged. A detected PowerGrid becomes PowerBuilder when exactly PowerBuilder
        /// was requested; otherwise any type becomes PowerBuilder when the source environment is
        /// read-only. Example: a PowerGrid file, the default combined request and a writable
        /// environment stay PowerGrid.
        /// </summary>
        private PrismEnvironmentType DetermineEnvironmentType() {
            if (IsRemoteUri) {
                if (_filename == null || !File.Exists(_filename)) {
                    return PrismEnvironmentType.PowerBuilder;
                }
            }

            string msg = null;
            bool specificLicensing = true;
            DocumentRight rights = default(DocumentRight);
            PrismEnvironmentType envType = Prism.Runtime.AES.ApplicationInstance.Instance.DetermineEnvType(_filename, specificLicensing, out rights, out msg);
            if (envType != PrismEnvironmentType.FilterDump) {
                if (envType == PrismEnvironmentType.PowerGrid && RequestedEnvironmentType == PrismEnvironmentType.PowerBuilder) {
                    envType = PrismEnvironmentType.PowerBuilder;
                }
                else if (_env.ReadOnly) {
                    envType = PrismEnvironmentType.PowerBuilder;
                }
            }
            return envType;
        }
        /// <summary>
        /// May be called from another thread. If the storage already exists it is told directly;
        /// otherwise the flag is checked after CreateDocument returns.
        /// </summary>
        public void Cancel() {
            _cancelRequested = true;
            if (_storage != null) {
                _storage.CancelRequested = true;
            }
        }

        /// <summary>
        /// Local Uris succeed immediately. A remote one is saved under a temporary name built from
        /// the last path segment: a segment of report.psm becomes report, and GetTempFileName is
        /// then given "psm" separately. An empty segment, as after a trailing slash, falls back to
        /// a name derived from a new Guid. Any exception leaves the result false and sets the
        /// goodbye message. A completed download also counts as failed when cancel was requested or
        /// the source environment closed meanwhile.
        /// </summary>
        private bool DownloadDocument() {
            bool result = false;
            if (!IsRemoteUri) return true;

            string localFilename;
            try {
                localFilename = _uri.AbsoluteUri.Substring(_uri.AbsoluteUri.LastIndexOf('/') + 1);
                if (string.IsNullOrEmpty(localFilename)) {
                    localFilename = System.Guid.NewGuid().ToString().Substring(0, 32).ToCharactersOnlyKeepLength();
                }
                // The comparison ignores case because of ToLower. The extension is removed so that
                // it is not repeated when the temp name adds "psm".
                if (localFilename.ToLower().EndsWith(".psm")) {
                    localFilename = localFilename.Substring(0, localFilename.Length - 4);
                }
                localFilename = ApplicationInstance.Instance.TemporaryFilesDocument.GetTempFileName(localFilename, "psm");
                
                FileDownloader fileDownloader = new FileDownloader();
                // The callback runs while Download is in progress. Setting args.Cancel stops the
                // transfer once cancel is requested or the source environment starts closing.
                fileDownloader.ProgressChanged += new FileDownloader.DownloadProgressHandler((obj, args) => {
                    if (_cancelRequested || _env.Closed || _env.Closing) {
                        args.Cancel = true;
                        return;
                    }
                    string message = null;
                    if (fileDownloader.IsProgressKnown) {
                        message = "downloading... " + fileDownloader.Downloaded + '/' + fileDownloader.Total + " (" + args.Value + "%)";
                    }
                    else {
                        message = "downloading... size unknown. ";
                    }

                    UpdateUIHandler(new ProgressReport(new ProgNode(message, string.Empty, "DL"), message, args.Value));
                });

                // While this is set, the handler's IsDownloading reports true; it is cleared after
                // Download returns normally.
                if (UIHandler != null) {
                    UIHandler.FileDownloader = fileDownloader;
                }
                
                this.UpdateUIHandler(new ProgressReport(new ProgNode("connecting...", string.Empty, "DL"), "connecting...", 0));
                fileDownloader.Download(_uri.ToString(), localFilename);

                if (UIHandler != null) {
                    UIHandler.FileDownloader = null;
                }
                // From here on the rest of the command reads the downloaded temporary file instead
                // of the Uri.
                _filename = localFilename;
                result = true;
            }
            catch (Exception) {
                _goodbyeMessage = "Error downloading " + _uri.ToString();
            }
            // Combines with the outcome of the try block, so the result is true only after a
            // successful download with no cancel and a source environment that is still open.
            result &= !_cancelRequested && !_env.Closing && !_env.Closed;
            
            if (UIHandler != null) {
                UIHandler.DownloadFailure = result;
            }
            return result;
        }
        /// <summary>
        /// Only runs when the static IsCachingDocuments is set and the file exists. The file is
        /// copied into PsmCacheFolder under the same name, replacing any earlier copy. Hidden,
        /// read-only and system attributes are cleared before the delete, because FileInfo.Delete
        /// fails on read-only files, and cleared again on the new copy. Errors are reported but not
        /// rethrown, so a caching failure does not fail the open.
        /// </summary>
        private void CacheDocument(string filename) {
            if (!IsCachingDocuments) return;
            if (string.IsNullOrEmpty(filename)) return;
            if (!File.Exists(filename)) return;

            try {
                string cachedFilename = Path.Combine(CommonConstants.PsmCacheFolder, Path.GetFileName(filename));
                if (!Directory.Exists(CommonConstants.PsmCacheFolder)) {
                    Directory.CreateDirectory(CommonConstants.PsmCacheFolder);
                }
                // This compares path strings, so a file opened directly from the cache folder
                // under the same spelling is not copied onto itself.
                if (cachedFilename != filename) {
                    FileInfo info = new FileInfo(cachedFilename);
                    if (info.Exists) {
                        info.Attributes &= ~FileAttributes.Hidden;
                        info.Attributes &= ~FileAttributes.ReadOnly;
                        info.Attributes &= ~FileAttributes.System;
                        info.Delete();
                    }
                    UpdateUIHandler(new ProgressReport(new ProgNode("Caching Document...", null, "CACHE"), "Caching Document...", 100));
                    File.Copy(filename, cachedFilename);
                    info = new FileInfo(cachedFilename);
                    info.Attributes &= ~FileAttributes.System;
                    info.Attributes &= ~FileAttributes.Temporary;
                    info.Attributes &= ~FileAttributes.ReadOnly;
                    info.Attributes &= ~FileAttributes.Hidden;
                }
            }
            catch (Exception exc) {
                ErrorReporting.ReportException(new PrismExceptionWrap(exc, true, "Document.Open.Cache"));
            }
        }
        /// <summary>
        /// Scans the PrismDocumentTemplate of every environment for a registered loading key equal
        /// to this command's Uri string.
        /// </summary>
        private bool IsLoadingDocument() {
            foreach (Environment env in ApplicationInstance.Instance.Environments) {
                PrismDocumentTemplate template = env.RDT.GetDocumentTemplate(typeof(PrismDocumentTemplate)) as PrismDocumentTemplate;
                if (template != null) {
                    if (template.IsLoadingDocument(_uri.ToString())) {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// The current environment is reused only when its type equals _envType, its template is
        /// not loading other documents, and it holds either no documents or a single empty one,
        /// which is removed first. Any other case creates a new environment of _envType. Example: a
        /// PowerGrid environment holding one empty document, opening a PowerGrid file, drops that
        /// document and reuses the environment.
        /// </summary>
        private Environment GetDestinationEnvironment() {
            Environment destinationEnvironment = null;

            _env.WaitingHandler.SetWaiting(true, false, false);
            bool isEmptyDoc = _env.RDT.EnvironmentDocsCount == 1 && _env.RDT.GetEnvironmentDocument(0).IsEmpty;
            if (_env.Type == _envType && !(_docTemplate as PrismDocumentTemplate).IsLoadingOtherDocuments(_uri.ToString())) {
                if (_env.RDT.EnvironmentDocsCount == 0 || isEmptyDoc) {
                    if (isEmptyDoc) {
                        _env.RDT.RemoveDocument(_env.RDT.GetEnvironmentDocument(0));
                    }
                    destinationEnvironment = _env;
                }
                else {
                    destinationEnvironment = ApplicationInstance.Instance.CreateEnvironment(_envType);
                }
            }
            else {
                destinationEnvironment = ApplicationInstance.Instance.CreateEnvironment(_envType);
            }
            _env.WaitingHandler.ReleaseWaiting();

            return destinationEnvironment;
        }
        /// <summary>
        /// Unregisters the loading key so that later opens of the same Uri are not blocked, then
        /// closes the progress UI. It is called both on cancel and at the end of ExecutionBody.
        /// </summary>
        private void HandleBeforeLeave(string goodbyeMessage) {
            if (_uri != null) {
                (_docTemplate as PrismDocumentTemplate).UnregisterLoadingDocument(_uri.ToString());
            }
            EndUIHandler(goodbyeMessage);
        }
        #region statics
        /// <summary>
        /// Acts as a prototype: only its runtime type is used, to create each command's handler.
        /// </summary>
        public new static UIHandlerBase DefaultUIHandler { get; set; }
        /// <summary>
        /// Gates CacheDocument; IsRegisteringRecentFiles below gates adding opened local files to
        /// the "psms" recent list.
        /// </summary>
        new public static bool IsCachingDocuments { get; set; }
        new public static bool IsRegisteringRecentFiles { get; set; }
        /// <summary>
        /// Throws when env is null, then asks the environment's PrismDocumentTemplate for a new
        /// command under Key.
        /// </summary>
        new public static OpenPrismDocumentCommand GetCommand(Environment env) {
            PrismNullArgumentException.VerifyNotNull(env, "env");
            PrismDocumentTemplate template = (PrismDocumentTemplate)env.RDT.GetDocumentTemplate(typeof(PrismDocumentTemplate));
            return (OpenPrismDocumentCommand)template.CreateCommand(Key);
        }
        /// <summary>
        /// Returns null when the text is not an absolute Uri. An absolute local path becomes a file
        /// Uri.
        /// </summary>
        new public static Uri TryGetUri(string filename) {
            Uri uri = null;
            Uri.TryCreate(filename, UriKind.Absolute, out uri);
            return uri;
        }
        /// <summary>
        /// Builds an OpenFileDialog filter made of label|pattern pairs. The first pair lists every
        /// supported pattern together, and one pair follows for each format. Support is probed by
        /// passing names such as 1.xls to IsSupportedExtension. Example: for PowerBuilder every
        /// probe is false, giving only the combined psm entry followed by the psm title entry. The
        /// result is stored per environment type and returned from the cache on later calls.
        /// </summary>
        internal static string OpenDialogExtString(PrismEnvironmentType envType) {
            if (_extensionString == null) {
                _extensionString = new Dictionary<int, string>();
            }
            if (_extensionString.ContainsKey((int)envType)) {
                return _extensionString[(int)envType];
            }

            bool excel = IsSupportedExtension("1.xls", envType);
            bool csv = IsSupportedExtension("1.csv", envType);
            bool xml = false;
            bool access = IsSupportedExtension("1.mdb", envType);
            bool psmd = IsSupportedExtension("1.psmd", envType);
            bool cube = IsSupportedExtension("1.ecube", envType);

            //BUILD the string
            StringBuilder sb = new StringBuilder();
            string name;
            name = Brand.Brand_prism;
            sb.Append(BrandStringFormatter.Convert("All {0} files ", name));
            sb.Append("(*.psm");
            if (cube) {
                sb.Append("; *.ecube");
            }
            if (psmd) {
                sb.Append("; *.psmd");
            }
            if (xml) {
                sb.Append("; *.xml");
            }
            if (access) {
                sb.Append("; *.mdb"); sb.Append("; *.accdb");
            }
            if (excel) {
                sb.Append("; *.xls"); sb.Append("; *.xlsx");
            }
            if (csv) {
                sb.Append("; *.csv");
                sb.Append("; *.txt");
            }
            sb.Append(")");

            sb.Append("|*.psm");
            if (cube) {
                sb.Append("; *.ecube");
            }
            if (psmd) {
                sb.Append("; *.psmd");
            }
            if (xml) {
                sb.Append("; *.xml");
            }
            if (access) {
                sb.Append("; *.mdb"); sb.Append("; *.accdb");
            }
            if (excel) {
                sb.Append("; *.xls"); sb.Append("; *.xlsx");
            }
            if (csv) {
                sb.Append("; *.csv");
                sb.Append("; *.txt");
            }
            sb.Append("|");

            // PDoc file
            sb.Append(PDocZipWriter.GetTitle());
            sb.Append(" (*.psm)|*.psm");
            if (cube) {
                name = Brand.Brand_rennetia;
                sb.Append("|" + BrandStringFormatter.Convert("{0} files", name) + " (*.ecube)|*.ecube");
            }
            if (psmd) {
                name = "Data Sources";
                sb.Append("|" + name + " (*.psmd)|*.psmd");
            }
            // PDoc XML file
            if (xml) {
                sb.Append("|" + PDocXmlFileWriter.GetTitle()); sb.Append(" (*.xml)|*.xml");
            }
            // MS Access file(s)
            if (access) {
                sb.Append("|Microsoft Access (*.mdb;*.accdb)|*.mdb;*.accdb");
            }
            // Excel file(s)
            if (excel) {
                sb.Append("|Excel 97-2003 Workbook (*.xls;*.xlsx)|*.xls;*.xlsx");
            }
            // CSV file(s)
            if (csv) {
                sb.Append("|CSV file (*.csv;*.txt)|*.csv;*.txt");
            }

            _extensionString[(int)envType] = sb.ToString();

            return _extensionString[(int)envType];

        }
        /// <summary>
        /// Takes the extension in lower case without its dot. The PowerBuilder flag is tested
        /// first, so a value containing both flags accepts only psm and xml. A null name, or a type
        /// with neither flag, returns false.
        /// </summary>
        public static bool IsSupportedExtension(string fileName, PrismEnvironmentType destEnv) {
            if (fileName == null) return false;
            string ext = Path.GetExtension(fileName).ToLower();
            if (ext.StartsWith(".")) {
                ext = ext.Substring(1);
            }
            if ((destEnv & PrismEnvironmentType.PowerBuilder) != 0) {
                return ext.Equals("psm") || ext.Equals("xml");
            }
            else if ((destEnv & PrismEnvironmentType.PowerGrid) != 0) {
                return ext.Equals("xml") || ext.Equals("psm") || DataFilesService.IsPSMDFile(fileName) || DataFilesService.IsRenneTiaile(fileName);
            }

            return false;
        }
        /// <summary>
        /// Every file that exists and is supported for the environment's type gets its own fresh
        /// command, which is executed; names that cannot form an absolute Uri are skipped without
        /// notice. Here the template is looked up by the type's name string.
        /// </summary>
        public static void Open(Prism.Runtime.AES.Host.Environment env, string[] files) {
            if (files == null) return;
            if (env == null) return;
            PrismDocumentTemplate template = env.RDT.GetDocumentTemplate(typeof(PrismDocumentTemplate).ToString()) as PrismDocumentTemplate;

            Uri uri;
            for (int i = 0; i < files.Length; i++) {
                if (File.Exists(files[i]) && OpenPrismDocumentCommand.IsSupportedExtension(files[i], env.Type)) {
                    OpenPrismDocumentCommand command = template.CreateCommand(Key) as OpenPrismDocumentCommand;
                    
                    if (Uri.TryCreate(files[i], UriKind.Absolute, out uri)) {
                        command.Uri = uri;
                        command.Execute();
                    }
                }
            }
        }
        /// <summary>
        /// Returns true as soon as one file exists and is supported for the given types; a null or
        /// empty array returns false.
        /// </summary>
        public static bool CanOpen(string[] files, PrismEnvironmentType destEnvs) {
            if (files == null) return false;
            for (int i = 0; i < files.Length; i++) {
                if (File.Exists(files[i]) && OpenPrismDocumentCommand.IsSupportedExtension(files[i], destEnvs)) {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Copies the document to a sibling whose last four characters are replaced, so plan.psm
        /// becomes plan_Error.psm, overwriting any earlier copy after clearing its attributes. The
        /// document is then flagged and rebound to the copy, so saving does not overwrite the
        /// original. It does nothing when pdoc is null or its file is missing, and it reports any
        /// exception instead of throwing.
        /// </summary>
        public static void SetErrorStateToDocument(PrismDocument pdoc) {
            if (pdoc == null || !File.Exists(pdoc.FullPath)) return;
            string errorFilename = pdoc.FullPath.Substring(0, pdoc.FullPath.Length - 4) + "_Error.psm";
            try {
                FileInfo info = new FileInfo(errorFilename);
                if (info.Exists) {
                    info.Attributes &= ~FileAttributes.Hidden;
                    info.Attributes &= ~FileAttributes.ReadOnly;
                    info.Attributes &= ~FileAttributes.System;
                    info.Delete();
                }
                File.Copy(pdoc.FullPath, errorFilename);
                info = new FileInfo(errorFilename);
                info.Attributes &= ~FileAttributes.System;
                info.Attributes &= ~FileAttributes.Temporary;
                info.Attributes &= ~FileAttributes.ReadOnly;
                info.Attributes &= ~FileAttributes.Hidden;
                pdoc.IsLoadedWithErrors = true;
                pdoc.SetFileName(errorFilename, false);
            }
            catch(Exception exc) {
                ErrorReporting.ReportException(new PrismExceptionWrap(exc, true, "Document.Open.SetErrorStateToDocument"));
            }
        }
        #endregion

        public override bool AlreadyExecuted {
            get { return false; }
        }

        /// <summary>
        /// The whole decision runs under a lock on the application instance, so concurrent opens
        /// see each other's loading registrations. Setting continueExecution to false ends the
        /// command there. The loading key is registered only at the very end, after every early
        /// return, so a registration exists only for runs that go on to ExecutionBody or are later
        /// canceled.
        /// </summary>
        protected override void BeforeExecution(ref bool continueExecution) {
            lock (ApplicationInstance.Instance) {
                base.BeforeExecution(ref continueExecution);

                #region determine open method and locate the proper file
                // With no preset Uri, a single-selection dialog is shown, using the filter for the
                // current environment type, or for PowerBuilder when exactly that was requested.
                if (_uri == null) {
                    OpenFileDialog openFile = new OpenFileDialog();
                    PrismEnvironmentType fileDialogEnvType = _env.Type;
                    if (_reqEnvType == PrismEnvironmentType.PowerBuilder) {
                        fileDialogEnvType = PrismEnvironmentType.PowerBuilder;
                    }
                    openFile.Filter = OpenDialogExtString(fileDialogEnvType);
                    openFile.CheckPathExists = true;
                    openFile.CheckFileExists = true;
                    openFile.AddExtension = true;
                    openFile.RestoreDirectory = true;
                    openFile.Multiselect = false;

                    DialogResult result = openFile.ShowDialog(_env.GetEnvironmentWindow());
                    _filename = openFile.FileName;
                    // The checks run in order: a canceled or empty selection, an unsupported
                    // extension, then a missing file; each one stops the command.
                    if (string.IsNullOrEmpty(_filename) || result == DialogResult.Cancel) {
                        continueExecution = false;
                    }
                    else if (!IsSupportedExtension(_filename, _env.Type)) {
                        _env.FrameManager.ShowErrorMessageBox(BrandStringFormatter.Convert("The file you are trying to open is invalid {0} file.", Brand.Brand_prism), "Unsupported Prism File", MessageBoxButtons.OK);
                        continueExecution = false;
                    }
                    else if (!File.Exists(openFile.FileName)) {
                        string message = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "CANT_FIND_FILE_MSG") + " " + openFile.FileName;
                        string caption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "CANT_FIND_FILE_TITLE");
                        _env.FrameManager.ShowErrorMessageBox(message, caption, MessageBoxButtons.OK);
                        continueExecution = false;
                    }
                    openFile.Dispose();

                    // The selected path is turned into a file Uri and stored in _uri, so every
                    // later step can use _uri.LocalPath for both sources.
                    if (continueExecution && !Uri.TryCreate(_filename, UriKind.Absolute, out _uri)) {
                        string message = string.Format("The file '{0}' cannot be resolved", openFile.FileName);
                        string caption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "CANT_FIND_FILE_TITLE");
                        _env.FrameManager.ShowErrorMessageBox(message, caption, MessageBoxButtons.OK);
                        continueExecution = false;
                    }


                    if (!continueExecution) return;
                }
                else {
                    // A preset local Uri whose file is gone is removed from the "psms" recent list
                    // and reported, and the command stops.
                    if (_uri.IsFile) {
                        if (!File.Exists(_uri.LocalPath)) {
                            RecentService.Remove("psms", _uri.LocalPath);
                            _env.FrameManager.ShowErrorMessageBox("The file '" + _uri.LocalPath + "' could not be found.", "File Not Found", MessageBoxButtons.OK);
                            continueExecution = false;
                            return;
                        }
                    }

                    if (_uri.IsFile) {
                        _filename = _uri.LocalPath;
                    }
                    else {
                        // A remote source has no local path until DownloadDocument runs.
                        _filename = null;
                    }
                }
                #endregion

                #region ensure that open command is not to an exported file
                // These formats are opened by DataFilesService in the source environment, and the
                // command itself stops. For a remote Uri, LocalPath is the Uri's path, so these
                // checks look at its extension.
                if (DataFilesService.IsExcelFile(_uri.LocalPath)) {
                    DataFilesService.OpenExcelFile(_env, _uri.LocalPath);
                    continueExecution = false;
                    return;
                }
                if (DataFilesService.IsCSVFile(_uri.LocalPath)) {
                    DataFilesService.OpenCSVFile(_env, _uri.LocalPath);
                    continueExecution = false;
                    return;
                }
                if (DataFilesService.IsAccessFile(_uri.LocalPath)) {
                    DataFilesService.OpenAccessFile(_env, _uri.LocalPath);
                    continueExecution = false;
                    return;
                }
                #endregion

                #region if non-pdoc
                if (DataFilesService.IsPSMDFile(_uri.LocalPath)) {
                    DataFilesService.OpenPSMD(_uri.LocalPath);
                    continueExecution = false;
                    return;
                }
                if (DataFilesService.IsRenneTiaile(_uri.LocalPath)) {
                    DataFilesService.OpenRenneTiaFile(_env, _uri.LocalPath);
                    continueExecution = false;
                    return;
                }
                #endregion

                #region ensure not loading the same document already loading.
                // First duplicate check: the same Uri is already loading in some environment.
                if (!AllowDuplicates && IsLoadingDocument()) {
                    continueExecution = false;
                    return;
                }
                #endregion

                #region determine environment
                if (IsDetermineEnvironmentType) {
                    _envType = DetermineEnvironmentType();
                    if (_envType == PrismEnvironmentType.FilterDump) {
                        continueExecution = false;
                        return;
                    }
                }
                else {
                    _envType = _reqEnvType;
                }
                #endregion

                #region handle duplicates (again now that we know the environment type)
                // The second check needs _envType. A document with the same path that is already
                // open in an environment of that type becomes OpenedDocument and is activated, and
                // the command stops. Otherwise the Uri is registered as loading until
                // HandleBeforeLeave unregisters it.
                if (!AllowDuplicates) {
                    PrismDocument pdoc = ApplicationInstance.Instance.FindEnvironmentDocumentByFilename(_uri.LocalPath, _envType) as PrismDocument;
                    if (pdoc != null) {
                        _pdoc = pdoc;
                        continueExecution = false;
                        pdoc.ActivateContext();
                        pdoc.GetEnvironment().Activate();
                        return;
                    }
                    else {
                        (_docTemplate as PrismDocumentTemplate).RegisterLoadingDocument(_uri.ToString());
                    }
                }
                #endregion

            };//lock
        }
        /// <summary>
        /// Releases the loading registration and closes the progress UI with "canceled.".
        /// </summary>
        protected override void OnExecutionCanceled(CommandEventArgs e) {
            base.OnExecutionCanceled(e);
            HandleBeforeLeave("canceled.");
        }
        /// <summary>
        /// Skipped when the source environment is missing or already closed.
        /// </summary>
        protected override void TriggerExecutionFinished() {
            if (_env == null || _env.Closed) return;
            ExecutionFinished(new CommandEventArgs(this));
        }
        /// <summary>
        /// Post-load steps for the loaded document: it is marked clean and non-empty, the title is
        /// updated, PDoc_LoadedCommand runs, and the document and its environment are activated.
        /// The closing checks are repeated because each command can close the environment. Only
        /// local Uris go into the recent list, since remote ones were read from a temporary
        /// download. base.ExecutionFinished always runs because of the finally block, even after an
        /// early return.
        /// </summary>
        protected override void ExecutionFinished(CommandEventArgs e) {
            try {

                if (_pdoc == null) return;
                if (_newEnv == null || _newEnv.Closing || (_newEnv.Closing || _newEnv.Closed) || _cancelRequested) return;
                _pdoc.IsDirty = false;
                _pdoc.IsEmpty = false;
                _pdoc.GetEnvironment().GetEnvironmentWindow().UpdateTitle(_pdoc);
                _pdoc.CreateContextCommand("PDoc_LoadedCommand").Execute();
                if (_newEnv.Closing || _newEnv.Closed) return;

                _pdoc.Activate();
                _pdoc.GetEnvironment().Activate();
                if (_newEnv.Closing || _newEnv.Closed) return;
                
                if (IsRegisteringRecentFiles && _uri.IsFile) {
                    RecentService.Add("psms", _uri.LocalPath);
                }
                // Set by SetErrorStateToDocument when reading failed, or possibly by the reader;
                // the message explains the renamed error copy.
                if (_pdoc.IsLoadedWithErrors) {
                    ExceptionWindow.ShowWindow(new PrismExceptionWrap(new Exception(), true, "Document.Open"),
                        "Due to these errors some Widgets were removed from one or more sheets to allow the document to successfully open." + System.Environment.NewLine + System.Environment.NewLine +
                        "To prevent saving over your original document, this file was opened under a different name (with the suffix 'error')." + System.Environment.NewLine + System.Environment.NewLine +
                        "For assistance, please contact support.", 
                        "Errors encountered while loading", 
                        "sorry for the inconvenience");

                }

                // ScheduleInfo exists only on the compound-storage path, so documents read by the
                // serial reader keep their schedule untouched.
                if (_storage != null && _storage.ScheduleInfo != null) {
                    _pdoc.ScheduleRefresh = _storage.ScheduleInfo;
                }

                if (_newEnv.Closing || _newEnv.Closed) return;

                if (RefreshDocument) {
                    _pdoc.CreateContextCommand("IntelliApp_RefreshElement").Execute();
                }

                if (_newEnv.Closing || _newEnv.Closed) return;

                OxygenTracking.Instance.WriteTrack("psm", "bis_psmopen",
                        new obj().Set("psm", _pdoc.Title));

            }
            finally {
                base.ExecutionFinished(e);
            }
        }
        /// <summary>
        /// Runs after a successful BeforeExecution. A snapshot of the document table is taken
        /// before reading, so a failure can remove the partly added document and restore it.
        /// Non-compound files go through the serial reader, and that early return still passes
        /// through both finally blocks. For compound files, a locked original is first copied to a
        /// hidden temporary file and opened read-only.
        /// </summary>
        public override void ExecutionBody() {
            _newEnv = GetDestinationEnvironment();
            try {
                BeginUIHandler();
                if (IsRemoteUri) {
                    if (!DownloadDocument()) {
                        _executionException = true;
                        return;
                    }
                }
                _newEnv.RDT.TakeSnapshot();
                string filenameToOpen = _filename;
                _goodbyeMessage = "error.";
                try {
                    
                    if (!CompoundStorage.IsCompound(_filename)) {
                        _pdoc = new PDocFileReader(_newEnv).OLD_SERIAL_OPEN(_filename);
                        _goodbyeMessage = "done";
                        return;
                    }
                    else {
                        
                        if (CommonFunctions.IsFileLocked(new FileInfo(_filename))) {
                            _readonlyMode = true;
                            filenameToOpen = TemporaryFilesDocument.Instance.GetTempFileName(Path.GetFileName(_filename), "temp");
                            File.Copy(_filename, filenameToOpen, true);
                            File.SetAttributes(filenameToOpen, (File.GetAttributes(filenameToOpen) & (~FileAttributes.ReadOnly)) & (~FileAttributes.System) | FileAttributes.Hidden);
                        }

                        _storage = new PrismDocumentStorage(filenameToOpen);
                        _storage.ProgressHandler = new ProgressReportHandler(Reader_ProgressChanged);
                        _storage.Connect(true);
                        _pdoc = _storage.CreateDocument(_newEnv);
                        // An aborted read stops here without a file name or caching; the finally
                        // blocks still disconnect the storage, delete any temporary copy and clear
                        // the snapshot.
                        if (_env.Closed || _env.Closing || _cancelRequested || _pdoc == null) {
                            _executionAborted = true;
                            return;
                        }
                        
                        // The original path is used, not the temporary copy, so the title and
                        // later saves refer to the real file.
                        _pdoc.SetFileName(_filename, _readonlyMode);
                        _goodbyeMessage = "done";

                        CacheDocument(_filename);
                    }
                }
                catch (Exception exc) {
                    // This catch marks the execution as failed, turns the document into an error
                    // copy when one was created and its file exists, and shows the exception. If
                    // documents remain, it removes the last one and restores the snapshot.
                    _executionException = true;
                    UpdateUIHandler(new ProgressReport(new ProgNode("Setting error state...", null, "ERROR"), "Setting error state...", 100));
                    SetErrorStateToDocument(_pdoc);
                    ExceptionWindow.ShowWindow(new PrismExceptionWrap(exc, true, "Document.Open"), "Error Occured while reading file");
                    if (!_newEnv.Closed && !_newEnv.Closing && _newEnv.RDT.EnvironmentDocsCount > 0) {
                        _newEnv.RDT.RemoveDocument(_newEnv.RDT.GetEnvironmentDocument(_newEnv.RDT.EnvironmentDocsCount - 1));
                        _newEnv.RDT.RestoreSnapshot();
                    }
                }
                finally {
                    // Always disconnects the storage. The temporary copy of a locked file is
                    // deleted, and a delete error is ignored. The snapshot is then cleared unless
                    // the environment is closing.
                    if (_storage != null) {
                        if (_storage.Connected) {
                            _storage.Disconnect(false, false);
                        }
                    }
                    if (!filenameToOpen.Equals(_filename)) {
                        if (File.Exists(filenameToOpen)) {
                            try {
                                File.Delete(filenameToOpen);
                            }
                            catch {
                            }
                        }
                    }
                    if (!_newEnv.Closed && !_newEnv.Closing) {
                        _newEnv.RDT.ClearSnapshot();
                    }
                }
            }
            finally {
                // Runs on every exit from the body, including the download failure, so the loading
                // key is always released and the UI ended.
                HandleBeforeLeave(_goodbyeMessage);
            }
        }

        /// <summary>
        /// The clone starts fresh: no Uri, options or state from this instance are carried over.
        /// </summary>
        public override object Clone() {
            return new OpenPrismDocumentCommand(_env, _docTemplate);
        }

        /// <summary>
        /// A view model for load progress. The command calls Begin, Update and End on the
        /// destination environment's thread, and Dispose detaches the environment and the command.
        /// </summary>
        public abstract class UIHandlerBase : ViewModelBase<Environment>, IDisposable {
            private string _filename;

            protected UIHandlerBase(Environment env) : base(env) {

            }
            protected UIHandlerBase() : base() {

            }


            //public
            public bool IsDownloading { get { return FileDownloader != null; } }
            /// <summary>
            /// Set by DownloadDocument while a remote file is being fetched.
            /// </summary>
            public FileDownloader FileDownloader { get; internal set; }
            public OpenPrismDocumentCommand Command { get; set; }
            /// <summary>
            /// Null is stored as an empty string, and a change notification is raised only when the
            /// value actually differs.
            /// </summary>
            public string Filename {
                get { return _filename; }
                set {
                    if (value == null) value = string.Empty;
                    if (_filename == value) return;
                    _filename = value;
                    RaisePropertyChangedSafe("Filename");
                }
            }
            /// <summary>
            /// DownloadDocument stores its final result value here.
            /// </summary>
            public bool DownloadFailure { get; internal set; }
            
            public abstract void Begin();
            public abstract void End(string goodbyeMessage);
            public abstract void Update(ProgressReport report);


            public virtual void Dispose() {
                this.AttachEnvironment(null, false);
                this.Command = null;
            }
        }
        /// <summary>
        /// Shows progress as a ProgressHint opened through the environment's Env_Show command.
        /// Begin creates the hint and sets the waiting state unless one is already installed. End
        /// writes the goodbye message at 100 percent, releases waiting and hides the hint.
        /// </summary>
        public class WinformsUIHandler : UIHandlerBase {
            private ProgressHint _hint = null;
            public WinformsUIHandler() : base() {

            }
            /// <summary>
            /// Does nothing before Begin has created the hint, after Dispose, or once the
            /// environment is closed.
            /// </summary>
            public override void Update(ProgressReport report) {
                if (_hint == null) return;
                if (Environment == null || Environment.Closed) return;
                _hint.Text = "loading... " + report.MSG;
                _hint.Progress = report.Progress;
            }
            public override void Begin() {
                if (Environment == null || Environment.Closed) return;
                if (!Environment.WaitingHandler.Installed) {
                    Environment.WaitingHandler.SetWaiting(true, true, false);
                }
                _hint = new ProgressHint();
                _hint.Text = "preparing to load " + Path.GetFileName(this.Filename) + "...";
                (Environment.CreateCommand("Env_Show") as ShowCommand).Execute(_hint);
            }
            public override void End(string goodbyeMessage) {
                if (_hint == null) return;
                if (Environment == null || Environment.Closed) return;
                if (!string.IsNullOrEmpty(goodbyeMessage)) {
                    Update(new ProgressReport(new ProgNode(goodbyeMessage, string.Empty, "EOF"), goodbyeMessage, 100));
                }
                Environment.WaitingHandler.ReleaseWaiting();
                (Environment.CreateCommand("Env_Hide") as HideCommand).Execute(_hint);
            }

            /// <summary>
            /// Disposes the hint before the base detaches the environment and the command.
            /// </summary>
            public override void Dispose() {
                if (_hint != null) {
                    _hint.Dispose();
                    _hint = null;
                }
                base.Dispose();
            }
        }
    }
}
