/*
 * Reads and writes a document as a compound storage file. The root holds attribute, settings,
 * schedule and visual streams, an IAPP folder holds relations and query info, and a Pages folder
 * holds one numbered folder per sheet or question page, with a numbered stream per widget.
 * CreateDocument switches to the serialization culture and builds a progress tree. It then reads
 * attributes, settings and schedule, constructs the document, and loads the data host, IntelliApp
 * data, pages and visual, checking for cancel between steps. UpdateStorage writes in a similar
 * order and compares each numbered entry with what is already stored, so unchanged items are
 * skipped and leftovers are deleted. The static GetUserRights opens a file only to work out the
 * running user's rights, and the _atts, _settings and _pmanager fields are shared by the rights,
 * read and create paths.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Printing;
using LanveRel.InformationSharing.Tools.ScheduledActions;
using LanveRel.IntelliAppServices.Serialization;
using LanveRel.IntelliAppServices.Tools;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Serialization;
using LanveRel.Visualization.Canvas.Printing;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Managers;
using Prism.Runtime.AES.Managers.Timelines;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Runtime.Common.Serialization;
using Prism.Runtime.Common.Serialization.Compound;
using Prism.Runtime.Common.Tools.ProgressReporting;
using Environment = System.Environment;

namespace LanveRel.InformationSharing.Serialization
{
    /// <summary>
    /// Serialization access dedicated for prism document format
    /// </summary>
    public class PrismDocumentStorage : ISMStorage
    {
        /// <summary>
        /// Written into the attributes by SaveAttributes on each save as the lowest version allowed
        /// to open the file; GetUserRights throws UnsupportedVersionException when the running
        /// version is below the stored value.
        /// </summary>
        internal static readonly Version MinVersion = new Version("2.8.2010");
        /// <summary>
        /// Documents whose attributes say they were last saved below this version get their pages
        /// or page children marked dirty in HandlePreSerialization, so the next save rewrites them
        /// instead of keeping the stored copies.
        /// </summary>
        internal static readonly Version NoneSharedContextMinVersion = new Version("2.8.2007");
        internal static readonly Version PivotSelectionExclusionsMinVersion = new Version("2.8.2009");

        #region public constants
        /// <summary>
        /// composite file extension.
        /// </summary>
        public const string Extension = "psm";
        #endregion

        #region Storage 'Documents' Report node types
        /// <summary>
        /// Type strings for progress nodes: one node of the attribute type starts both trees, and
        /// WriteSheet and ReadSheet add one widget-type node per widget.
        /// </summary>
        public const string ReportNodeType_Attributes = "ATTRIBUTES";
        public const string ReportNodeType_Widget = "WIDGET";
        public const string ReportNodeType_Page = "PAGE";
        #endregion

        #region Some Private constant properties.
        /// <summary>
        /// Width of the zero-padded index that starts every page folder and widget stream name;
        /// with 7 digits, write index 3 becomes "0000003", and GetNumericValue parses it back to 3
        /// when sorting.
        /// </summary>
        private const int Name_DigitCount = 7;
        private const int _Progress_MaxDatasourceValue = 30; //Temp solution
        /// <summary>
        /// Fixed per-page stream names, built as base name, dot, extension, for example "question"
        /// + "." + "doc" gives "question.doc"; GetNumericallySortedFiles leaves these four out so
        /// only numbered widget streams remain.
        /// </summary>
        private static readonly string FILENAME_Question = "question" + FILENAME_Seperator + FILENAME_DocumentExt;
        private static readonly string FILENAME_QuestionVisual = "question" + FILENAME_Seperator + FILENAME_VisualExt;
        private static readonly string FILENAME_Sheet = "sheet" + FILENAME_Seperator + FILENAME_DocumentExt;
        private static readonly string FILENAME_SheetVisual = "sheet" + FILENAME_Seperator + FILENAME_VisualExt;
        /// <summary>
        /// Root stream holding the document-level visual, stored through WriteCompressedData and
        /// read back with ReadCompressedData.
        /// </summary>
        private static readonly string FILENAME_PrismDocumentVisual = "pdoc" + FILENAME_Seperator + FILENAME_VisualExt;
        /// <summary>
        /// Root folder holding one numbered sub-folder per page. CreateProgressTreeForLoadProcess
        /// also counts these sub-folders to size the load progress tree.
        /// </summary>
        public const string FOLDER_Pages = "Pages";
        /// <summary>
        /// Folder holding the relations and query info streams written by WriteIntelliApp and read
        /// by ReadIntelliApp.
        /// </summary>
        public const string FOLDER_IntelliApp = "IAPP";
        private const string FILENAME_IAppQueryInfo = @"queryinfo.dat";
        private const string FILENAME_IAppRelationShips = @"relations.dat";
        private const string FILENAME_Atts = "pdoc.att";
        /// <summary>
        /// Stream holding the scheduled refresh action; SaveScheduleRefresh deletes it when the
        /// document has no schedule, so an old schedule is not reloaded.
        /// </summary>
        private const string FILENAME_ScheduleRefresh = "pdoc.cia";
        private const string FILENAME_Settings = "pdoc.dat";
        private const string FILENAME_IntelliApp = "iapp.dat";
        private const string FILENAME_Prereq = "prerequisites.dat";
        private const string FILENAME_DocumentExt = "doc";
        private const string FILENAME_VisualExt = "vis";
        private const string FILENAME_Seperator = ".";

        /// <summary>
        /// Progress report tags
        /// </summary>
        protected const string PROGRESS_PAGE_TAG = "PAGE";
        /// <summary>
        /// Progress report tags
        /// </summary>
        protected const string PROGRESS_LMNT_TAG = "LMNT";

        /// <summary>
        /// ProgressHandler
        /// </summary>
        private ProgressReportHandler _progressHandler;

        /// <summary>
        /// Print manager, attributes and settings. They are taken from the document in the
        /// constructor or when saving, or read from the file by ReadAttributes and ReadSettings,
        /// and are then passed to the PrismDocument constructor in CreateDocument_Internal.
        /// </summary>
        private PrintingSystem _pmanager;
        private PrismDocumentAtts _atts;
        private PrismDocumentSettings _settings;
        /// <summary>
        /// Set only by ReadScheduleRefresh; it stays null when the file has no schedule stream,
        /// when reading fails, or when the created action is not a RefreshPrismDocumentAction.
        /// </summary>
        private RefreshPrismDocumentAction _scheduleRefresh;
        #endregion

        /// <summary>
        /// Set when a sheet, widget or question fails to read. Loading goes on without that item,
        /// the error is reported, and callers can check HadOpenErrors afterwards.
        /// </summary>
        bool _hadOpenErrors;

        #region Ctors
        /// <summary>
        /// Creates an IDocument for the given document.
        /// </summary>
        public PrismDocumentStorage(string filename)
            : this(null, filename)
        {
        }

        /// <summary>
        /// Formatted once per instance from the brand name.
        /// </summary>
        public readonly string Title = BrandStringFormatter.Convert("{0} Documents", Brand.Brand_prism);

        /// <summary>
        /// Creates an IDocument for the given document.
        /// </summary>
        /// <param name="pdoc">pdoc can be null in order to crate this instance for reading only purposes</param>
        /// <param name="filename">the file from which to load the document's data and/or save to</param>
        public PrismDocumentStorage(PrismDocument pdoc, string filename)
            : base(pdoc, filename)
        {
            // With a null pdoc the fields stay null, and GetUserRights fills them from the file
            // through ReadSettings and ReadAttributes, which is how the static rights check uses a
            // storage made from a filename only.
            if (pdoc != null)
            {
                _atts = pdoc.Attributes;
                _settings = pdoc.Settings;
                _pmanager = pdoc.PrintManager;

                // The document's settings decide what the base storage saves: raw data, login
                // credentials and repository metadata.
                SaveRawData = _settings.SaveRawData;
                SaveLogin = _settings.SaveLoginCredentials;
                SavePrismMetadata = _settings.SaveRepository;
            }
        }
        #endregion

        #region Document files and folders
        CFolder GetPagesFolder(bool createIfNotFound)
        {
            return GetFolder(FOLDER_Pages, createIfNotFound);
        }

        CFolder GetIntelliAppFolder(bool createIfNotFound)
        {
            return GetFolder(FOLDER_IntelliApp, createIfNotFound);
        }
        
        private CFile GetQuestionFileFile(bool createIfNotFound)
        {
            return GetFile(FILENAME_Settings, true);
        }

        private CFile GetPrismDocumentVisualFile()
        {
            return GetFile(FILENAME_PrismDocumentVisual, true);
        }
        
        private CFile GetPrerequisitesFile(bool createIfNotFound)
        {
            return GetFile(FILENAME_Prereq, true);
        }

        private CFile GetSettingsFile(bool createIfNotFound)
        {
            return GetFile(FILENAME_Settings, true);
        }

        private CFile GetAttributesFile(bool createIfNotFound)
        {
            return GetFile(FILENAME_Atts, true);
        }
        
        private CFile GetScheduleRefreshFile(bool createIfNotFound)
        {
            return GetFile(FILENAME_ScheduleRefresh, true);
        }

        private CFile GetIntelliAppRelationsFile(bool createIfNotFound)
        {
            // The flag is passed both to the folder lookup and to the file lookup inside it, so a
            // read with false goes through the IAPP folder as it is stored.
            return GetIntelliAppFolder(createIfNotFound).GetFile(FILENAME_IAppRelationShips, createIfNotFound);
        }

        private CFile GetIntelliAppQueryInfoFile(bool createIfNotFound)
        {
            return GetIntelliAppFolder(createIfNotFound).GetFile(FILENAME_IAppQueryInfo, createIfNotFound);
        }
        #endregion

        #region Misc Private Helpers
        /// <summary>
        /// Returns the text before the first '.', or the whole name when there is no dot or the dot
        /// is the first character. For example, "0000012.doc" gives "0000012", and ".doc" stays
        /// ".doc".
        /// </summary>
        string GetFirstFilenamePart(string cfilename)
        {
            //First try to return the number before the first '.'
            string ret = cfilename;

            int indexof = cfilename.IndexOf('.');
            if (indexof > 0)
            {
                ret = cfilename.Substring(0, indexof);
            }
            return ret;
        }

        /// <summary>
        /// int.TryParse writes 0 to value when parsing fails, so the -1 start never survives. A
        /// name such as "sheet.doc" sorts as 0, the same key as "0000000.doc".
        /// </summary>
        int GetNumericValue(string name)
        {
            int value = -1;
            string retstr = GetFirstFilenamePart(name);
            int.TryParse(retstr, out value);
            return value;
        }

        /// <summary>
        /// Collects a page folder's widget streams, skipping the four fixed sheet and question
        /// streams, and orders them by numeric prefix so that index k lines up with the k-th widget
        /// WriteSheet numbers, and ReadSheet loads widgets in that order.
        /// </summary>
        List<CFile> GetNumericallySortedFiles(CFolder parent)
        {
            List<CFile> ret = new List<CFile>(parent.CFiles.Count);

            for (int i = 0; i < parent.CFiles.Count; i++)
            {
                if (!(parent.CFiles[i].Name.Equals(FILENAME_Sheet) ||
                        parent.CFiles[i].Name.Equals(FILENAME_SheetVisual) ||
                        parent.CFiles[i].Name.Equals(FILENAME_Question) ||
                        parent.CFiles[i].Name.Equals(FILENAME_QuestionVisual)))
                {
                    ret.Add(parent.CFiles[i]);
                }
            }

            // Compares parsed prefixes rather than strings, so "0000002.doc" comes before
            // "0000010.doc" and unpadded names such as "10.doc" still sort by value; equal keys
            // compare as 0 and their relative order is not fixed.
            ret.Sort((a, b) =>
            {
                int i = GetNumericValue(a.Name);
                int o = GetNumericValue(b.Name);

                if (i < o)
                    return -1;
                else if (i == o)
                    return 0;
                else
                    return 1;
            }
                );

            return ret;
        }

        /// <summary>
        /// Same numeric order for page folders. A folder named "0000001.sheet.doc" parses to 1
        /// because only the text before the first dot is used, and the sheet or question suffix
        /// does not affect the order.
        /// </summary>
        List<CFolder> GetNumericallySortedFolders(CFolder parent)
        {
            List<CFolder> ret = new List<CFolder>(parent.CFolders.Count);

            for (int i = 0; i < parent.CFolders.Count; i++)
            {
                ret.Add(parent.CFolders[i]);
            }

            ret.Sort((a, b) =>
                         {
                             int i = GetNumericValue(a.Name);
                             int o = GetNumericValue(b.Name);

                             if (i < o)
                                 return -1;
                             else if (i == o)
                                 return 0;
                             else
                                 return 1;
                         }
                );

            return ret;
        }

        #endregion Misc Private Helpers

        #region Public Properties
        /// <summary>
        /// Document save scheduling infomation.
        /// </summary>
        public RefreshPrismDocumentAction ScheduleInfo
        {
            get
            {
                return _scheduleRefresh;
            }
        }

        /// <summary>
        /// Checks for read errors of any component of the document (non-critical)
        /// </summary>
        public bool HadOpenErrors
        {
            get
            {
                return _hadOpenErrors;
            }
        }

        /// <summary>
        /// returns the Document currently associated with this storage
        /// </summary>
        new public PrismDocument Document
        {
            get
            {
                return base.Document as PrismDocument;
            }
        }

        /// <summary>
        /// Gets or sets progress reporting event for read operations
        /// </summary>
        internal ProgressReportHandler ProgressHandler
        {
            get
            {
                return _progressHandler;
            }
            set
            {
                _progressHandler = value;
            }
        }
        #endregion

        /// <summary>
        /// Works out the running user's rights from the loaded attributes and settings. The checks
        /// run in this order: the debug author switch, the version gate, a saver or author match,
        /// distributed bits, a distributor or same-account saver, a trial license, and finally the
        /// rights from the settings.
        /// </summary>
        private DocumentRight GetUserRights()
        {
            // Covers bits 5 to 15. For example, settings rights of 0x40 give 0x40 & 0xFFE0 = 0x40,
            // which is not zero, so Distributed is returned; any value up to 0x1F masks to 0 and
            // falls through to the later checks.
            const int DistributedRightsMask = 0xFFE0;

            // Settings and attributes are read lazily, so this works on a storage built without a
            // document once it is connected.
            if (_settings == null)
                ReadSettings();

            if (_atts == null)
                ReadAttributes();

            // In debug builds an "author" command-line argument grants Write before the version
            // gate or any other check runs.
            if (CommonConstants.IsDebug && ApplicationInstanceCmdArgs.ParsedArgs != null && ApplicationInstanceCmdArgs.ParsedArgs.Contains("author"))
            {
                return DocumentRight.Write;
            }

            // Files that need a newer version than the running one are rejected here; the static
            // overload catches this exception and shows the required version.
            if (new Version(CommonConstants.Version) < _atts.MinRequiredVersion)
            {
                throw new Runtime.Base.Exceptions.UnsupportedVersionException(_atts.MinRequiredVersion.ToString());
            }

            // Matches the license email, case-insensitively, against the last saver and the
            // author, so either of them gets Write whatever the settings say.
            if (_atts.LastSavedBy.Equals(OxygenLicense.Instance.Info.Email, StringComparison.OrdinalIgnoreCase)
                || _atts.Author.Equals(OxygenLicense.Instance.Info.Email, StringComparison.OrdinalIgnoreCase))
            {
                return DocumentRight.Write;
            }

            bool isPassword;

            // The rights the settings give the running user; the remaining checks decide whether
            // these are returned or replaced by Distributed or Trial.
            DocumentRight drights = _settings.GetRightsForRunningUser(out isPassword);

            if (((int)drights & DistributedRightsMask) != 0)
            {
                return DocumentRight.Distributed;
            }

            // A file saved by a distributor, or by a user of the same license account, returns the
            // settings rights before the trial check, so a trial user opening such a file is not
            // reduced to Trial.
            if (_atts.LastSavedByDistributor)
            {
                return drights;
            }

            if (!string.IsNullOrEmpty(_atts.LastSavedByAccountId) && OxygenLicense.Instance.Info.Account == _atts.LastSavedByAccountId)
            {
                return drights;
            }

            // Reached only when no earlier rule matched; a trial license then gets Trial instead
            // of the settings rights.
            if (OxygenLicense.Instance.Info.IsTrial)
            {
                return DocumentRight.Trial;
            }

            return drights;
        }

        /// <summary>
        /// Returns the user rights for the given document file
        /// </summary>
        /// <param name="filename">path to document file</param>
        /// <param name="author"></param>
        /// <returns>the rights on the given document, 'DocumentRight.None' if none</returns>
        public static DocumentRight GetUserRights(string filename, out string author)
        {
            // The out parameter is set first so it has a value on every return, including the
            // early ones and the error paths that never read the file.
            author = string.Empty;

            PrismNullArgumentException.VerifyNotNullOrEmpty(filename, "filename");

            if (!File.Exists(filename))
                throw new FileNotFoundException(BrandStringFormatter.Convert("{0} Document File not found", Brand.Brand_prism), filename);

            // A file that is not a compound storage is given Write without being opened.
            if (!CompoundStorage.IsCompound(filename))
            { //NOTE: file should have already gone through an upgrade process if it was old format
                return DocumentRight.Write;
            }

            bool cachedFile = false;

            // A locked file is copied to a temporary path and read from the copy; if copying
            // fails, ReadOnly is returned without opening anything.
            if (CommonFunctions.IsFileLocked(new FileInfo(filename)))
            {
                //Check if this file is currently locked, if so, then copy it to
                //temp and read from there.
                
                string tmpSourcePath;

                try
                {
                    tmpSourcePath = TemporaryFilesDocument.Instance.GetTempFileName(Path.GetFileName(filename), "temp");

                    File.Copy(filename, tmpSourcePath, true);

                    // Clearing read-only on the copy lets the File.Delete in the finally block
                    // remove it, since File.Delete fails on read-only files.
                    new FileInfo(tmpSourcePath).IsReadOnly = false;

                    filename = tmpSourcePath;
                    cachedFile = true;
                }
                catch (Exception)
                {
                    return DocumentRight.ReadOnly;
                }
            }

            // ReadOnly is what comes back when an unexpected exception is caught by the general
            // handler below, which reports the error but does not change this value.
            DocumentRight rights = DocumentRight.ReadOnly;
            PrismDocumentStorage pstorage = null;

            try
            {
                pstorage = new PrismDocumentStorage(filename);

                pstorage.Connect(true);

                // Uses the private overload, which reads settings and attributes from the
                // connected file before applying the rules.
                rights = pstorage.GetUserRights();
                // The author returned to the caller is the last saver, not the Author attribute.
                author = pstorage._atts.LastSavedBy;
            }
            catch (UnsupportedVersionException)
            {
                // The message shows the file's name without extension and the minimum version read
                // from its attributes.
                string msg = "A newer version is required in order to open '" + Path.GetFileNameWithoutExtension(filename) + "'" + Environment.NewLine + Environment.NewLine + 
                            "Please upgrade to version " + pstorage._atts.MinRequiredVersion + ".";

                System.Windows.Forms.MessageBox.Show(msg,
                    BrandStringFormatter.Convert("{0} Version is Unsupported", Brand.Brand_prism), System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Warning);

                // Each handled error shows its own message and returns -1 cast to DocumentRight,
                // which callers can tell apart from the ReadOnly default left by unexpected
                // errors.
                rights = (DocumentRight)(-1);
            }
            catch (System.Runtime.InteropServices.COMException ce)
            {
                // COM errors are matched by the error code text in their message. Known codes show
                // a specific message, and any other code is sent to error reporting instead.
                if (ce.Message.Contains("0x8003001E"))
                {
                    System.Windows.Forms.MessageBox.Show("A disk error occured while trying to read file." + Environment.NewLine + Environment.NewLine +
                        "Please make sure the destination drive is connected and working and try again.",
                        "Error Reading File",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Warning);
                }
                else if (ce.Message.Contains("0x80070040") || ce.Message.Contains("0x80070035"))
                {
                    System.Windows.Forms.MessageBox.Show("An error occured while trying to read file from a network drive." + Environment.NewLine + Environment.NewLine +
                        "Please make sure the network resource is connected and try again.",
                        "Error Reading File from Network",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Warning);
                }
                else if (ce.Message.Contains("0x80030005") || ce.Message.Contains("0x80030020"))
                {
                    System.Windows.Forms.MessageBox.Show("An Access error occured while trying to read file." + Environment.NewLine + Environment.NewLine +
                        "Please make sure the destination file is not locked by other process and try again.",
                        "Error Reading File");
                }
                else if (ce.Message.Contains("0x80030109"))
                {
                    System.Windows.Forms.MessageBox.Show("An Access error occured while trying to read file." + Environment.NewLine + Environment.NewLine +
                        "It seems that the file you are trying to read is corrupted.",
                        "Error Reading File");
                }
                else
                {
                    ErrorReporting.ReportException(new PrismExceptionWrap(ce, true, "Document.GetUserRights"));
                }

                rights = (DocumentRight)(-1);
            }
            catch (PathTooLongException)
            {
                System.Windows.Forms.MessageBox.Show("The file path is too long to be supported by your Operating System." + Environment.NewLine + Environment.NewLine +
                        "Please change the destination folder and try again.",
                        "Error Reading File",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Warning);
                rights = (DocumentRight)(-1);
            }
            catch (DriveNotFoundException)
            {
                System.Windows.Forms.MessageBox.Show("An error occured while trying to read file." + Environment.NewLine + Environment.NewLine +
                        "Please make sure the destination drive is connected and working and try again.",
                        "Error Reading File",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Warning);
                rights = (DocumentRight)(-1);
            }
            catch (UnauthorizedAccessException)
            {
                System.Windows.Forms.MessageBox.Show("The file cannot be written due to insufficient rights." + Environment.NewLine + Environment.NewLine +
                        "Please make sure you are authorized to read the file and try again.",
                        "Error Read File");
                rights = (DocumentRight)(-1);
            }
            catch (DirectoryNotFoundException)
            {
                System.Windows.Forms.MessageBox.Show("An error occured while trying to read file." + Environment.NewLine + Environment.NewLine +
                        "Please make sure the directory you are trying to read from exists and try again.",
                        "Error Reading File",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Warning);
                rights = (DocumentRight)(-1);
            }
            catch (InvalidCompoundStorageException)
            {
                // A file that fails as a compound storage is given Write, the same result as the
                // non-compound branch above.
                rights = DocumentRight.Write;
            }
            catch (Exception e)
            {
                // Unexpected errors are reported and rights keep their ReadOnly default.
                ErrorReporting.ReportException(new PrismExceptionWrap(e, true, "Document.GetUserRights"));
            }
            finally
            {
                // The storage is disconnected without committing, and a temporary copy is then
                // deleted on a best-effort basis; a failed delete is ignored.
                pstorage?.Disconnect( /*Commit*/ false, /*close document*/false);

                if (cachedFile)
                {
                    try
                    {
                        File.Delete(filename);
                    }
                    catch { }
                }
            }

            return rights;
        }

        #region Setting/Reading Data

        /// <summary>
        /// Called by SaveSettings before serialization; it makes no changes to the settings.
        /// </summary>
        void UpdateDocumentSettingsBeforeSave()
        {
        }

        /// <summary>
        /// Stamps the attributes before SaveAttributes writes them. The minimum and last-saved
        /// versions are set, and the non-shared context flag is set to true, which
        /// HandleDatasourceConsumerEnd later reads to choose how consumer mapping is ended.
        /// </summary>
        void UpdateDocumentAttributesBeforeSave()
        {
            _atts.MinRequiredVersion = MinVersion;
            _atts.LastSavedVersionString = CommonConstants.Version;
            _atts.IsNoneSharedSerializationContext = true;

            // Saver identity fields are overwritten only when the environment is writable, so a
            // read-only (distributed) save keeps the previous saver and account.
            if (!Document.GetEnvironment().ReadOnly)
            {
                //for read only  levels (distributed) preserve last saved by / author.
                _atts.LastSavedBy = OxygenLicense.Instance.Info.Email;
                _atts.LastSavedByDistributor = OxygenLicense.Instance.Info.GetPropertyOrDefault<bool>("distributor", false);
                _atts.LastSavedByAccountId = OxygenLicense.Instance.Info.Account;
            }

            // Author is filled in only when empty, so the first saver stays the author across
            // later saves.
            if (string.IsNullOrEmpty(_atts.Author))
                _atts.Author = OxygenLicense.Instance.Info.Email;
        }

        /// <summary>
        /// Takes the settings from the document, refreshes the field, and writes them as XML into
        /// the settings stream; the stream is closed in finally even when serialization throws.
        /// </summary>
        void SaveSettings()
        {
            //Docu can't be null?
            if (Document == null)
            {
                throw new InvalidOperationException("Cannot save settings for a storage which havn't been deserialized");
            }

            _settings = Document.Settings;

            //create compound file.
            CFile settings = GetSettingsFile(true);

            try
            {
                UpdateDocumentSettingsBeforeSave();

                using (XmlTextWriter writer = CreateXmlWriter(WrapWithStreamForWrite(settings)))
                {
                    _settings.Serialize(writer);
                    writer.Flush();
                }
            }
            finally
            {
                CloseStream(settings);
            }
        }

        void ReadSettings()
        {
            // A file without a settings stream gets default settings, so GetUserRights and
            // CreateDocument always have a settings object to work with.
            if (!base.CFiles.Contains(FILENAME_Settings))
            {
                _settings = new PrismDocumentSettings();
                return;
            }

            CFile settings = null;
            try
            {
                // Reached only when the stream name is listed in the root, so the read uses the
                // stored stream.
                settings = GetSettingsFile(false);

                using (XmlTextReader reader = CreateXmlReader(WrapWithStreamForRead(settings)))
                {
                    _settings = new PrismDocumentSettings(reader);
                }
            }
            finally
            {
                //settings can be be null, if FILENAME_SETTINGS was not 
                //part of the saved document, which might happen for older documents,
                //or if a document had all its problematic pages/metadata removed,
                //so no need to save in the first place.
                if (settings != null)
                {
                    //just in case settings was deleted from disk with its opened stream still used.
                    CloseStream(settings);
                }
            }
        }

        /// <summary>
        /// Writes only when the document has a visual that returns non-null XML; otherwise any
        /// stored visual stream is left unchanged.
        /// </summary>
        void SavePrismDocumentVisual()
        {
            if (Document.Visual == null)
            {
                return;
            }

            XElement xele = Document.Visual.GetXml();

            if (xele == null)
            {
                return;
            }

            WriteCompressedData(GetFile(FILENAME_PrismDocumentVisual, true), xele);
        }

        void ReadPrismDocumentVisual(PrismDocument pdoc)
        {
            if (pdoc.Visual == null)
            {
                return;
            }

            // A null result means no stored visual, and the document's visual keeps its current
            // state.
            CFile visual = GetFile(FILENAME_PrismDocumentVisual, false, false);

            if (visual == null)
            {
                return;
            }

            pdoc.Visual.LoadXml(ReadCompressedData(visual));
        }

        /// <summary>
        /// Writes the attributes and then the print manager into a single stream, wrapped in one
        /// element named after the stream; ReadAttributes reads them back in the same order.
        /// </summary>
        void SaveAttributes()
        {
            //Docu can't be null?
            if (Document == null)
            {
                throw new InvalidOperationException("Cannot save settings for a storage which havn't been deserialized");
            }

            _atts = Document.Attributes;
            _pmanager = Document.PrintManager;

            //create compound file.
            CFile file = GetAttributesFile(true);

            try
            {
                UpdateDocumentAttributesBeforeSave();

                using (XmlTextWriter writer = CreateXmlWriter(WrapWithStreamForWrite(file)))
                {
                    writer.WriteStartElement(FILENAME_Atts);
                    _atts.Serialize(writer);
                    if (_pmanager != null)
                        _pmanager.Serialize(writer);
                    writer.WriteEndElement();
                    writer.Flush();
                }
            }
            finally
            {
                CloseStream(file);
            }
        }

        /// <summary>
        /// A file without an attributes stream gets default attributes and a new print manager.
        /// Inside the stream, a corrupt attribute block falls back to defaults and a failing print
        /// manager falls back to a new one, so only errors from opening the stream escape.
        /// </summary>
        void ReadAttributes()
        {
            if (!base.CFiles.Contains(FILENAME_Atts))
            {
                _pmanager = new PrintingManger();
                _atts = new PrismDocumentAtts(null);
                return;
            }

            CFile file = null;
            try
            {
                file = GetAttributesFile(false);

                using (XmlTextReader reader = CreateXmlReader(WrapWithStreamForRead(file)))
                {
                    try
                    {
                        _atts = new PrismDocumentAtts(null, reader);
                    }
                    catch (Exception)
                    {
                        _atts = new PrismDocumentAtts(null);
                    }
                    try
                    {
                        // Moves the reader one node on from where the attribute parse stopped
                        // before the print manager is parsed; any failure there is caught below.
                        reader.Read();
                        _pmanager = new PrintingManger(reader);
                    }
                    catch (Exception)
                    {
                        // ignored
                        _pmanager = new PrintingManger();
                    }
                }
            }
            finally
            {
                if (file != null)
                {
                    CloseStream(file);
                }
            }
        }

        /// <summary>
        /// With a schedule, its XML is written through the raw stream from OpenWrite and closed
        /// with file.Close. Without one, an existing schedule stream is deleted so the old schedule
        /// does not come back on the next load.
        /// </summary>
        void SaveScheduleRefresh()
        {
            //Docu can't be null?
            if (Document == null)
            {
                throw new InvalidOperationException("Cannot save ScheduleInfo for a storage which havn't been deserialized");
            }

            if (Document.ScheduleRefresh != null)
            {
                CFile file = null;
                try
                {
                    file = GetScheduleRefreshFile(true);
                    using (XmlTextWriter writer = CreateXmlWriter(file.OpenWrite()))
                    {
                        Document.ScheduleRefresh.Serialize(writer);
                        writer.Flush();
                    }
                }
                finally
                {
                    if (file != null)
                        file.Close();
                }
            }
            else if (CFiles.Contains(FILENAME_ScheduleRefresh))
            {
                DeleteCFile(FILENAME_ScheduleRefresh);
            }
        }

        /// <summary>
        /// Errors are reported rather than thrown, so a bad schedule leaves _scheduleRefresh null
        /// and document loading continues; the environment is needed to create the timed action.
        /// </summary>
        void ReadScheduleRefresh(Prism.Runtime.AES.Host.Environment env)
        {
            if (!CFiles.Contains(FILENAME_ScheduleRefresh))
            {
                return;
            }

            CFile file = null;
            try
            {
                file = GetScheduleRefreshFile(false);
                using (XmlTextReader reader = CreateXmlReader(file.OpenRead()))
                {
                    // The as-cast yields null when the stored action is some other TimedActionBase
                    // type.
                    _scheduleRefresh = TimedActionBase.CreateTimedAction(env, reader) as RefreshPrismDocumentAction;
                }
            }
            catch (Exception e)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(e, true, "DocumentStorage.ReadScheduleRefresh"));
            }
            finally
            {
                if (file != null)
                    file.Close();
            }
        }

        /// <summary>
        /// For documents last saved below NoneSharedContextMinVersion, pages with no children are
        /// marked dirty, and otherwise each of their children is. ShouldSaveDocument then sees
        /// IsDirty and rewrites them in the current format.
        /// </summary>
        void HandlePreSerialization(PrismDocument pdoc)
        {
            if (pdoc == null || pdoc.Attributes == null)
            {
                return;
            }

            if (pdoc.Attributes.LastSavedVersion < NoneSharedContextMinVersion)
            {
                //mark all Datasources, Sheets, RenneTias and all other as dirty in order
                //to make sure they are saved when resaving, also for the new circular
                //context version.
                //Exception: (Widgets which haven't been serialized will also be treated as dirty)
                foreach (IDocument page in pdoc.Children)
                {
                    if (page.Children.Count == 0)
                    {
                        page.IsDirty = true;
                    }
                    else
                    {
                        foreach (IDocument dso in page.Children)
                        {
                            dso.IsDirty = true;
                        }
                    }
                }
            }
        }
        #endregion

        #region IntelliApp
        /// <summary>
        /// Writes the relations stream and then the query info stream in the IAPP folder. Each
        /// stream is closed in its own finally, and a failure in the first stops the method before
        /// the second is written.
        /// </summary>
        void WriteIntelliApp()
        {
            //Docu can't be null?
            if (Document == null)
            {
                throw new InvalidOperationException("Cannot save IntelliApp for a storage which havn't been deserialized");
            }

            //relations file
            CFile relations = GetIntelliAppRelationsFile(true);

            try
            {
                using (XmlTextWriter writer = CreateXmlWriter(WrapWithStreamForWrite(relations)))
                {
                    // The relations writer takes the storage's SSID and the document's IntelliApp
                    // data.
                    RelationshipsWriter rwriter = new RelationshipsWriter(SSID, Document.IntelliApp);
                    rwriter.Serialize(writer);
                    writer.Flush();
                }
            }
            finally
            {
                CloseStream(relations);
            }

            CFile queryinfo = GetIntelliAppQueryInfoFile(true);

            try
            {
                using (XmlTextWriter writer = CreateXmlWriter(WrapWithStreamForWrite(queryinfo)))
                {
                    QueryTools.SaveQueryInfo(Document.IntelliApp, writer);
                }
            }
            finally
            {
                CloseStream(queryinfo);
            }

        }

        /// <summary>
        /// Reads the relations stream and then the query info stream, in the same order as
        /// WriteIntelliApp; exceptions are not caught here and reach CreateDocument.
        /// </summary>
        void ReadIntelliApp(PrismDocument pdoc)
        {
            PrismNullArgumentException.VerifyNotNull(pdoc, "pdoc");

            //relations file
            CFile relations = null;

            try
            {
                relations = GetIntelliAppRelationsFile(false);

                using (XmlTextReader reader = CreateXmlReader(WrapWithStreamForRead(relations)))
                {
                    RelationshipsReader rreader = new RelationshipsReader(SSID, pdoc.IntelliApp);
                    rreader.ReadElement(reader);
                }
            }
            finally
            {
                if (relations != null)
                {
                    CloseStream(relations);
                }
            }
            // Reset so that the second finally only closes a stream obtained by the second lookup.
            relations = null;
            try
            {
                relations = GetIntelliAppQueryInfoFile(false);
                using (XmlTextReader reader = CreateXmlReader(WrapWithStreamForRead(relations)))
                {
                    QueryTools.LoadQueryInfo(pdoc.IntelliApp, reader);
                }
            }
            finally
            {
                if (relations != null)
                {
                    CloseStream(relations);
                }
            }
        }
        #endregion

        #region IISM Implmentation
        /// <summary>
        /// Ends consumer mapping after each item is read or written. With no attributes loaded it
        /// does nothing. When the attributes are not flagged as non-shared context, all custom
        /// metadata for SSID is cleared. Otherwise only the consumer's data source is ended, or the
        /// whole SSID when the consumer is null or has no data source DID.
        /// </summary>
        private void HandleDatasourceConsumerEnd(IDatasourceConsumer dsconsumer)
        {
            if (_atts == null)
            {
                return;
            }

            if (!_atts.IsNoneSharedSerializationContext)
            {
                InformationSourceManagerDocument.GetManager().SCMAP.ClearAllCustomMetadata(SSID);
            }
            else
            {
                if (dsconsumer != null && !string.IsNullOrEmpty(dsconsumer.DataSourceDID))
                {
                    InformationSourceManagerDocument.GetManager().SCMAP.End(SSID, dsconsumer.DataSourceDID);
                }
                else
                {
                    InformationSourceManagerDocument.GetManager().SCMAP.End(SSID);
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns a page folder's main stream, checking for a sheet first and a question second,
        /// or null when neither exists; a null result makes ShouldSaveDocument choose rewrite
        /// without removal.
        /// </summary>
        private CFile GetPageFile(CFolder page_folder)
        {
            if (page_folder.CFiles.Contains(FILENAME_Sheet))
            {
                return page_folder.GetFile(FILENAME_Sheet, false);
            }
            else if (page_folder.CFiles.Contains(FILENAME_Question))
            {
                return page_folder.GetFile(FILENAME_Question, false);
            }
            return null;
        }

        /// <summary>
        /// if no existing or no new document, rewrite=false, remove=false
        /// if name changed, rewrite=true, remove=true
        /// if (timestamp new or data dirty) and not something else weird, rewrite=true remove=true
        /// if the relationship between DID's is different, rewrite=true, remove=true
        /// </summary>
        /// <param name="parent_folder"></param>
        /// <param name="doc_to_write"></param>
        /// <param name="file_existing"></param>
        /// <param name="name_existing"></param>
        /// <param name="name_new"></param>
        /// <param name="remove_existing"></param>
        /// <param name="rewrite"></param>
        private void ShouldSaveDocument(CFolder parent_folder, IDocument doc_to_write, CFile file_existing, string name_existing, string name_new, out bool remove_existing, out bool rewrite)
        {
            // Checks are made in this order: missing or disposed document, no stored stream,
            // changed name, unreadable header, different DID, and then timestamp or dirty flag.
            // For example, a stored "0000002.sheet.doc" slot that now holds a question named
            // "0000002.question.doc" fails the name check, so the result is rewrite and remove.
            rewrite = true;
            remove_existing = false;

            if (doc_to_write == null || doc_to_write.Disposed)
            {
                rewrite = false;
                remove_existing = false;
                return;
            }

            if (file_existing == null)
            {
                rewrite = true;
                remove_existing = false; //nothing to remove
                return;
            }

            if (name_new != name_existing)
            {
                rewrite = true;
                remove_existing = true;
                return;
            }

            // Only the DocDef header of the stored stream is read, for its DID and last-modified
            // value; a parse failure leaves docdef null, which forces rewrite and remove below.
            DocDef docdef = null;

            try
            {
                if (file_existing != null)
                {
                    using (XmlTextReader reader = CreateXmlReader(file_existing.OpenRead()))
                    {
                        docdef = new DocDef(reader);
                    }
                }
            }
            catch (Exception)
            {
                //type, ignore
            }
            finally
            {
                if (file_existing != null && file_existing.IsOpened)
                    file_existing.Close();
            }

            if (file_existing == null || docdef == null)
            {
                rewrite = true;
                remove_existing = true;
                return;
            }

            // A different DID means another document now sits at this index, for example after an
            // earlier item was deleted and later items moved up one slot.
            if (docdef.DID != doc_to_write.DID)
            {
                rewrite = true;
                remove_existing = true;
                return;
            }

            // A newer timestamp or the dirty flag rewrites in place, keeping rewrite true and
            // remove false. For example, a stored value of 100 against a document value of 120 is
            // rewritten, while equal values on a clean document are skipped.
            if ((doc_to_write.LastModified > docdef.LastModified) || doc_to_write.IsDirty)
            {
                return;
            }
            else
            {
                rewrite = false;
                remove_existing = false;
                return;
            }
        }

        /// <summary>
        /// Writes the question and its children into the page folder's question stream, then its
        /// visual. A serialization error is rethrown as a SerializationException naming the
        /// question, and in every case consumer mapping is ended and the stream closed.
        /// </summary>
        bool WriteQuestion(CFolder pageFolder, QuestionDocument qdoc)
        {
            bool written = false;

            CFile cfile = pageFolder.GetFile(FILENAME_Question, true);
            try
            {
                using (XmlTextWriter writer = CreateXmlWriter(cfile.OpenWrite()))
                {
                    QuestionDocumentWriter qdserializer = new QuestionDocumentWriter(SSID, qdoc);

                    qdserializer.SerializeChildren = true;
                    qdserializer.ShouldSerializeHistory = false;
                    qdserializer.Serialize(writer);

                    writer.Flush();
                }

                written = true;
            }
            catch (Exception e)
            {
                throw new SerializationException("Error saving '" + qdoc.Title + "'. Please remove the problematic question and try again.", e);
            }
            finally
            {
                HandleDatasourceConsumerEnd(qdoc);
                cfile.Close();
                
            }

            // The visual stream is written or removed to match the current visual, so a visual
            // from an earlier save is not read back.
            if (qdoc.Visual != null)
            {
                WriteCompressedData(pageFolder.GetFile(FILENAME_QuestionVisual, true),
                    qdoc.Visual.GetXml());
            }
            else
            {
                pageFolder.TryDeleteCFile(FILENAME_QuestionVisual);
            }

            return written;
        }

        /// <summary>
        /// Writes the sheet header without its children, then its visual, then each widget as its
        /// own numbered stream. Stored streams past the last widget written are deleted, and false
        /// is returned when progress stops during the widget loop.
        /// </summary>
        bool WriteSheet(CFolder pageFolder, SheetDocument sdoc)
        {
            bool statusOk;

            CFile cfile = pageFolder.GetFile(FILENAME_Sheet, true);
            try
            {
                using (XmlTextWriter writer = CreateXmlWriter(cfile.OpenWrite()))
                {
                    SheetDocumentWriter sdserializer = new SheetDocumentWriter(SSID, sdoc);

                    sdserializer.SerializeChildren = false;
                    sdserializer.ShouldSerializeHistory = false;
                    sdserializer.Serialize(writer);

                    writer.Flush();
                }

            }
            catch (Exception e)
            {
                throw new SerializationException("Error saving '" + sdoc.Title + "'. Please remove the problematic sheet and try again.", e);
            }
            finally
            {
                cfile.Close();
            }

            if (sdoc.Visual != null)
            {
                WriteCompressedData(pageFolder.GetFile(FILENAME_SheetVisual, true),
                    sdoc.Visual.GetXml());
            }
            else
            {
                pageFolder.TryDeleteCFile(FILENAME_SheetVisual);
            }

            bool error = false;

            //open any widgets
            {
                //get all existing files present
                List<CFile> files = GetNumericallySortedFiles(pageFolder);
                // Counts widgets that are not disposed. It is both the number in the stream name
                // and the index into the sorted stored streams, so widget k is compared with the
                // k-th stored stream.
                int write_iterator = -1;
                bool remove_existing, rewrite;
                IDocument widget;
                string name;

                // One progress node per widget, named by title; each loop pass advances it before
                // the widget is handled.
                ProgressTree_CreateNodes(sdoc.Children.Select((w) => { return w.Title; }), ReportNodeType_Widget, PROGRESS_LMNT_TAG);

                // The index is moved forward by hand: disposed and unchanged widgets move on at
                // once, a written widget moves on in the finally block, and a failed write throws
                // out of the loop.
                for (int i = 0; i < sdoc.Children.Count; )
                {
                    if (!ProgressTreeMoveNext())
                    {
                        statusOk = false; //it doesnt really matter how we report this
                        return statusOk;
                    }

                    widget = sdoc.Children[i];

                    remove_existing = false;
                    rewrite = true; //default to true as means for compatibility, no chart type actually should be set to false here, by default anyways

                    // Disposed widgets take no number, so later widgets move down one index. The
                    // stored stream at that index then usually has a different DID, which leads
                    // ShouldSaveDocument to rewrite and remove.
                    if (widget.Disposed)
                    {
                        i++;
                        continue;
                    }

                    write_iterator++;
                    name = CommonFunctions.PrependWithZeros(write_iterator, Name_DigitCount) + FILENAME_Seperator + FILENAME_DocumentExt;

                    // Widgets past the stored stream count skip the comparison and keep the
                    // defaults: rewrite without removal.
                    if (write_iterator < files.Count)
                    {
                        ShouldSaveDocument(pageFolder, widget, files[write_iterator], files[write_iterator].Name, name, out remove_existing, out rewrite);
                    }

                    if (!rewrite)
                    {
                        //document hasn't been changeied nor has its name, move on..
                        i++;
                        continue;
                    }

                    //we still need to remove it.
                    if (remove_existing)
                    {
                        // The stored stream is removed before the new one of the same index is
                        // created.
                        pageFolder.DeleteCFile(files[write_iterator].Name);
                    }

                    //for any reason (like a signal), document should not be affected.
                    widget.IsDirty = false;

                    bool widget_serilizaed = false;

                    CFile widgetfile = pageFolder.GetFile(name, true);
                    try
                    {
                        // HierarchyFactory picks the writer for the widget's type; the settings
                        // decide whether query results are saved, and children are serialized but
                        // history is not.
                        DocumentWriter writer = HierarchyFactory.GetWriter(SSID, widget, SerializationMethod.NotSet, false, Document.Settings.IsSavingQueryResult);
                        using (XmlTextWriter xmlwriter = CreateXmlWriter(widgetfile.OpenWrite()))
                        {
                            writer.SerializeChildren = true;
                            writer.ShouldSerializeHistory = false;

                            writer.Serialize(xmlwriter);

                            xmlwriter.Flush();
                        }
                        widget_serilizaed = true;
                    }
                    catch (Exception e)
                    {
                        error = true;
                        widget_serilizaed = false;
                        throw new SerializationException("Error saving '" + widget.Parent.Title + @"\" + widget.Title + "'. Please remove the problematic widget and try again.", e);
                    }
                    finally
                    {
                        if (widget is IDatasourceConsumer)
                        {
                            HandleDatasourceConsumerEnd(widget as IDatasourceConsumer);
                        }

                        if (widgetfile != null)
                        {
                            // The stream is closed only while it is still listed in the folder.
                            if (pageFolder.CFiles.Contains(widgetfile.Name))
                            {
                                widgetfile.Close();
                            }
                        }

                        if (widget_serilizaed)
                        {
                            //only iterate to next file in case we managed to actually write
                            //it. When we have an error, do not.
                            i++;
                        }
                    }
                }

                //delete excess widgets
                write_iterator++;
                for (int i = write_iterator; i < files.Count; i++)
                {
                    pageFolder.DeleteCFile(files[i].Name);
                }
                return !error;
            }
        }

        #region Serializing/Deserializing
        /// <summary>
        /// Does at page level what WriteSheet does for widgets. Each page gets a folder named by
        /// its index and type, which is compared with the stored folder at the same sorted index
        /// and skipped, rewritten or replaced, and leftover folders are deleted at the end.
        /// </summary>
        void WriteDocumentHierarchy()
        {
            //Docu can't be null?
            if (Document == null)
            {
                throw new InvalidOperationException("Cannot save Document Hierarchy for a storage which havn't been deserialized");
            }

            //create compound file.
            CFolder pagesFolder = GetPagesFolder(true);

            //Pages can be sheets or widgets

            PageDocument pdoc;

            //per IDocument file status reset
            bool write, remove_existing;

            bool issheet, isquestion;
            string name = null;

            //get all existing streams present
            List<CFolder> files = GetNumericallySortedFolders(pagesFolder);

            // Plays the same role as write_iterator in WriteSheet. Children that are not pages
            // take no number, but unsupported page types do, because the count is raised before
            // the type check.
            int nexists = -1;

            for (int i = 0; i < Document.Children.Count; )
            {
                pdoc = Document.Children[i] as PageDocument;

                write = true;
                remove_existing = false;

                if (pdoc == null)
                {
                    i++;
                    continue;
                }

                ++nexists;

                issheet = pdoc is SheetDocument;
                isquestion = pdoc is QuestionDocument;

                if (issheet)
                {
                    // Example: the second page, at index 1, gets "0000001.sheet.doc" as a sheet or
                    // "0000001.question.doc" as a question, so changing a page's type changes its
                    // folder name and forces removal.
                    name = CommonFunctions.PrependWithZeros(nexists, Name_DigitCount) + FILENAME_Seperator + FILENAME_Sheet;
                }
                else if (isquestion)
                {
                    name = CommonFunctions.PrependWithZeros(nexists, Name_DigitCount) + FILENAME_Seperator + FILENAME_Question;
                }
                else
                {
                    ErrorReporting.Assert(false, "DocumentStorage", "WriteDocumentHeirarchy", "Unsupported Page Type");
                    i++;
                    continue;
                }

                if (nexists < files.Count)
                {
                    // The page's main stream stands in as the stored file, so the header
                    // comparison uses the sheet or question stream inside the stored folder.
                    ShouldSaveDocument(
                        null,
                        pdoc,
                        GetPageFile(files[nexists]),
                        files[nexists].Name,
                        name,
                        out remove_existing,
                        out write);
                }

                // Progress is advanced for skipped pages too, keeping the pass in step with the
                // page nodes built from Document.Children.
                if (!write)
                {
                    //write: whether we need to change anything
                    //remove_existing: whether to remove existing (regardless)
                    //next file..
                    if (!ProgressTreeMoveNext())
                        return;
                    i++;
                    continue;
                }

                if (remove_existing)
                {
                    // Deleting the folder also drops its widget streams, so the page is written
                    // into a fresh folder; when only the dirty flag or timestamp triggers a
                    // rewrite, the folder is kept and WriteSheet compares widgets one by one.
                    pagesFolder.DeleteCFolder(files[nexists].Name);
                }

                //for any reason (like a signal), document should not be affected.
                pdoc.IsDirty = false;

                if (issheet)
                {
                    WriteSheet(pagesFolder.GetFolder(name, true), pdoc as SheetDocument);
                }
                else if (isquestion)
                {
                    WriteQuestion(pagesFolder.GetFolder(name, true), pdoc as QuestionDocument);
                }

                if (!ProgressTreeMoveNext())
                    return;
                i++;
            }

            //delete excess pages
            for (int i = nexists + 1; i < files.Count; i++)
            {
                pagesFolder.DeleteCFolder(files[i].Name);
            }
        }

        /// <summary>
        /// Reads the sheet header without children, running on the environment's thread when
        /// required, then each widget stream in numeric order, then the sheet's visual. Returns
        /// null when the header fails or progress stops.
        /// </summary>
        SheetDocument ReadSheet(PrismDocument pdoc, CFolder pageFolder)
        {
            //read the sheet
            CFile file = null;
            SheetDocument sobj = null;
            SheetDocumentReader sdreader = null;

            try
            {
                file = pageFolder.GetFile(FILENAME_Sheet, false);

                Action action = null;

                using (XmlTextReader reader = CreateXmlReader(file.OpenRead()))
                {
                    sdreader = new SheetDocumentReader(SSID, pdoc, false);
                    sdreader.ShouldDeserializeChildren = false;
                    sdreader.IsDeserializeHistory = false;

                    // When the environment requires it, the read is run through host.Invoke on its
                    // thread, with the reader and XML reader captured by the lambda.
                    if (pdoc.GetEnvironment().InvokeRequired)
                    {
                        var host = pdoc.GetEnvironment();
                        if (action == null)
                        {
                            action = () => sdreader.ReadElement(reader);
                        }

                        host.Invoke(action);
                    }
                    else
                    {
                        sdreader.ReadElement(reader);
                    }
                    sobj = sdreader.ObjectToRead as SheetDocument;
                }
            }
            catch (Exception e)
            {
                // On failure, any partly built sheet is deleted, the error is reported and
                // _hadOpenErrors is set; sobj stays null and the method returns before reading
                // widgets.
                if (sdreader != null)
                {
                    if (sdreader.ObjectToRead != null)
                        (sdreader.ObjectToRead as IDocument).Delete();
                }

                _hadOpenErrors = true;
                ErrorReporting.ReportException(new PrismExceptionWrap(e, true, "Document.Open.Sheet"));
            }
            finally
            {
                if (file != null)
                {
                    file.Close();
                }
            }

            if (sobj == null)
            {
                return null;
            }

            CFile cfile = null;

            IDocument pobj = null;
            DocumentReader reader2 = null;
            string nodename = "NA";

            //get all existing streams present
            List<CFile> files = GetNumericallySortedFiles(pageFolder);

            // Names the current progress node after the sheet and adds one widget node per stored
            // widget stream.
            _progressTree.Current.ModelName = sobj.Title;
            ProgressTree_CreateNodes(files.Select((f) => { return f.Name; }), sobj.Title, ReportNodeType_Widget, PROGRESS_LMNT_TAG);

            int count;

            for (count = 0; count < files.Count; count++)
            {
                if (!ProgressTreeMoveNext())
                    return null;

                cfile = files[count];
                reader2 = null;

                try
                {
                    nodename = "NA";

                    using (XmlTextReader reader = CreateXmlReader(cfile.OpenRead()))
                    {
                        // The root element name of each stream chooses the reader through
                        // HierarchyFactory, with the sheet passed as the parent.
                        nodename = reader.Name;

                        reader2 = HierarchyFactory.GetReader(SSID, nodename, null, sobj, SerializationMethod.NotSet, false);
                        reader2.ShouldDeserializeChildren = true;
                        reader2.IsDeserializeHistory = false;
                        reader2.ReadElement(reader);

                        pobj = reader2.ObjectToRead as IDocument;
                    }
                }
                catch (Exception e)
                {
                    // A failure while cancel is requested returns null at once, without reporting
                    // or setting _hadOpenErrors.
                    if (CancelRequested)
                    {
                        return null;
                    }

                    _hadOpenErrors = true;
                    // Any partly built widget is deleted, so a failed stream leaves no half-read
                    // widget under the sheet.
                    if (reader2 != null)
                    {
                        if (reader2.ObjectToRead != null)
                            (reader2.ObjectToRead as IDocument).Delete();
                    }

                    ErrorReporting.ReportException(new PrismExceptionWrap(e, true, "Document.Open." + nodename));
                }
                finally
                {
                    if (cfile != null)
                    {
                        cfile.Close();
                    }

                    HandleDatasourceConsumerEnd(pobj as IDatasourceConsumer);
                }
            }

            if (sobj.Visual != null)
            {
                cfile = pageFolder.GetFile(FILENAME_SheetVisual, false, false);
                if (cfile != null)
                {
                    XElement xele = ReadCompressedData(cfile);
                    if (xele != null && xele.HasElements)
                    {
                        // Only the first child element of the stored visual XML is loaded into the
                        // sheet's visual.
                        sobj.Visual.LoadXml(xele.Elements().First());
                    }
                }
            }

            return sobj;
        }

        /// <summary>
        /// Reads the question and its children in a single pass, then its visual, and names the
        /// current progress node after it. Unlike ReadSheet, the read is not marshalled to the
        /// environment's thread.
        /// </summary>
        QuestionDocument ReadQuestion(PrismDocument pdoc, CFolder pageFolder)
        {
            CFile file = null;

            QuestionDocumentReader qdreader = null;
            QuestionDocument qobj = null;

            try
            {
                file = pageFolder.GetFile(FILENAME_Question, false);

                using (XmlTextReader reader = CreateXmlReader(file.OpenRead()))
                {
                    qdreader = new QuestionDocumentReader(SSID, pdoc, false);
                    qdreader.ShouldDeserializeChildren = true;
                    qdreader.IsDeserializeHistory = false;
                    qdreader.ReadElement(reader);
                    qobj = qdreader.ObjectToRead as QuestionDocument;
                }
            }
            catch (Exception e)
            {
                // As in ReadSheet, a failure during cancel returns null without reporting.
                if (CancelRequested)
                {
                    return null;
                }

                _hadOpenErrors = true;
                qobj = null;

                if (qdreader != null )
                {
                    if (qdreader.ObjectToRead != null)
                        (qdreader.ObjectToRead as IDocument).Delete();
                }

                ErrorReporting.ReportException(new PrismExceptionWrap(e, true, "Document.Open.Question"));
            }
            finally
            {
                // Mapping for SSID is ended and the question's consumer mapping handled whether or
                // not the read succeeded.
                InformationSourceManagerDocument.GetManager().SCMAP.End(SSID);
                HandleDatasourceConsumerEnd(qobj);

                if (file != null)
                {
                    file.Close();
                }
            }

            if (qobj != null && qobj.Visual != null)
            {
                CFile visualfile = pageFolder.GetFile(FILENAME_QuestionVisual, false, false);

                if (visualfile != null)
                {
                    XElement xele = ReadCompressedData(visualfile);
                    if (xele != null && xele.HasElements)
                    {
                        qobj.Visual.LoadXml(xele.Elements().First());
                    }
                }
            }

            // The progress node shows "N/A" when the question could not be read.
            if (qobj != null)
            {
                _progressTree.Current.ModelName = qobj.Title;
            }
            else
            {
                _progressTree.Current.ModelName = "N/A";
            }
            
            return qobj;
        }

        /// <summary>
        /// Reads page folders in numeric order. Sheets are checked before questions, and folders
        /// with neither stream are skipped but still advance progress. The readers get pdoc as the
        /// parent, their return values are not used here, and custom metadata for SSID is cleared
        /// after each page.
        /// </summary>
        void ReadDocumentHierarchy(PrismDocument pdoc)
        {
            CFolder parent;
            CFolder pagesFolder = GetPagesFolder(false);

            List<CFolder> pages = GetNumericallySortedFolders(pagesFolder);

            for (int i = 0; i < pages.Count; i++)
            {
                parent = pages[i];

                if (parent.CFiles.Contains(FILENAME_Sheet))
                {
                    ReadSheet(pdoc, parent);
                }
                else if (parent.CFiles.Contains(FILENAME_Question))
                {
                    ReadQuestion(pdoc, parent);
                }

                InformationSourceManagerDocument.GetManager().SCMAP.ClearAllCustomMetadata(SSID);

                if (!ProgressTreeMoveNext())
                    return;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="callback">first parameter is the root of the document node. return true if you have changed the node and want it rewritten</param>
        public void EnumerateDocumentHierarchy(GenericArgReturnCallback<XElement, bool> callback)
        {
            PrismNullArgumentException.VerifyNotNull(callback, "callback");

            CFolder pagesFolder = GetPagesFolder(false);

            foreach (var ifolder in pagesFolder.CFolders)
            {
                foreach (var f in ifolder.CFiles)
                {
                    try
                    {
                        Stream stream = f.OpenRead();
                        XmlTextReader read = CreateXmlReader(stream);
                        XElement element;
                        
                        try
                        {
                            element = XElement.Load(read);
                        }
                        finally
                        {
                            read?.Dispose();
                        }

                        if (callback(element))
                        {
                            // The read stream is closed before the same stream is reopened for
                            // writing.
                            f.Close();

                            stream = f.OpenWrite();
                            XmlTextWriter write = CreateXmlWriter(stream);
                            try
                            {
                                element.WriteTo(write);
                            }
                            finally
                            {
                                write?.Dispose();
                            }
                        }
                    }
                    finally
                    {
                        f.Close();
                    }
                }
            }
        }

        #endregion

        #region ProgressReporting

        /// <summary>
        /// The page title is stored alongside the caption, and the page tag fills both tag
        /// arguments.
        /// </summary>
        protected ProgNode CreatePageProgNode(ProgNode parent, string caption, string pageTitle)
        {
            return parent.CreateChild(caption, pageTitle, PROGRESS_PAGE_TAG, PROGRESS_PAGE_TAG);
        }

        /// <summary>
        /// Builds the save progress tree: one attributes node, one node per data source in the
        /// consumers map, then one node per document child. UpdateStorage and
        /// WriteDocumentHierarchy advance through these in that order.
        /// </summary>
        private ProgTree CreateProgressTreeForSaveProcess(ConsumersMap consumersmap)
        {
            ProgTree ret = new ProgTree(_progressHandler, "Saving...");

            ret.CreateChild("Attributes", string.Empty, ReportNodeType_Attributes);

            //* Consumers...
            foreach (DataSourceDocument dsdoc in consumersmap.Datasources)
            {
                CreateDatasourceProgNode(ret, dsdoc.Title, dsdoc.Title);
            }

            for (int i = 0; i < Document.Children.Count; i++)
            {
                CreatePageProgNode(ret, Document.Children[i].Title, Document.Children[i].Title);
            }

            return ret;
        }

        /// <summary>
        /// Built before anything is read, so the nodes have empty captions: one attributes node,
        /// one node per second-level folder under the ISM root, and one per page folder. ReadSheet
        /// and ReadQuestion set model names later.
        /// </summary>
        ProgTree CreateProgressTreeForLoadProcess(CFolder pagesfolder, CFolder ismfolder)
        {
            ProgTree ret = new ProgTree(_progressHandler, string.Empty);

            ret.CreateChild("Attributes", string.Empty, ReportNodeType_Attributes);

            for (int i = 0; i < ismfolder.CFolders.Count; i++)
            {
                for (int j = 0; j < ismfolder.CFolders[i].CFolders.Count; j++)
                {
                    CreateDatasourceProgNode(ret, string.Empty, string.Empty);
                }
            }

            for (int i = 0; i < pagesfolder.CFolders.Count; i++)
            {
                CreatePageProgNode(ret, string.Empty, string.Empty);
            }

            return ret;
        }
        #endregion

        #region Create Document

        private delegate PrismDocument CreateDocument_InternalHandler(Prism.Runtime.AES.Host.Environment environment);

        /// <summary>
        /// When the environment requires it, the method calls itself again through env.Invoke, so
        /// the constructor runs on the environment's thread; the document gets the settings,
        /// attributes and print manager read earlier.
        /// </summary>
        private PrismDocument CreateDocument_Internal(Prism.Runtime.AES.Host.Environment env)
        {
            if (env.InvokeRequired)
            {
                return
                    (PrismDocument)
                        env.Invoke(
                            new CreateDocument_InternalHandler(CreateDocument_Internal),
                            new object[] { env });
            }

            return new PrismDocument(env, base.Dead_DID, _settings, _atts, _pmanager);
        }

        /// <summary>
        /// Creates an EnvironmentDocument instance from the storage's file
        /// </summary>
        /// <param name="env"></param>
        /// <returns></returns>
        public PrismDocument CreateDocument(Prism.Runtime.AES.Host.Environment env)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");

            if (!Connected)
            {
                throw new InvalidOperationException("Cannot Create Document from disconnected storage");
            }

            PrismDocument document = null;

            // The current thread and the environment's thread both use the serialization culture
            // while reading, so values parse as they were written; both are restored in finally.
            CultureInfo tmpCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = CommonConstants.Serialization_Culture;
            env.Thread.CurrentCulture = CommonConstants.Serialization_Culture;

            try
            {
                _progressTree = CreateProgressTreeForLoadProcess(
                    GetPagesFolder(false),
                    base.ISMRoot);
                _progressTree.Start();

                //pregression..
                if (!ProgressTreeMoveNext())
                    return null;

                // All three are read before the document is built because CreateDocument_Internal
                // passes them to its constructor; ReadScheduleRefresh needs the environment to
                // create the timed action.
                ReadAttributes();
                ReadSettings();
                ReadScheduleRefresh(env);

                document = CreateDocument_Internal(env);

                if (CancelRequested)
                {
                    return null;
                }

                // The document is registered with the environment before loading; on cancel the
                // finally removes it from there, or disposes it if it is not registered.
                env.RDT.AddDocument(document);

                if (CancelRequested)
                {
                    return null;
                }

                // Loading stays true until the finally block clears it and raises deserialization
                // completed.
                document.Loading = true;
                document.Activate();

                //pregression..
                if (!ProgressTreeMoveNext())
                    return null;

                // The data host is loaded from the file name before the IntelliApp data and the
                // page hierarchy are read.
                ISMLoadArgs loadargs = new ISMLoadArgs(FileName, new LanveRel.RepositoryServices.RepositoryStorage.RepositoryLoadArgs());
                LoadDataHost(loadargs, document);

                if (loadargs.Canceled || CancelRequested)
                {
                    return null;
                }

                if (CancelRequested)
                {
                    return null;
                }

                ReadIntelliApp(document);

                if (CancelRequested)
                {
                    return null;
                }

                ReadDocumentHierarchy(document);

                if (CancelRequested)
                {
                    return null;
                }

                ReadPrismDocumentVisual(document);

                if (CancelRequested)
                {
                    return null;
                }

                _progressTree.End(new ProgNode("done", string.Empty, "EOF", 0));
            }
            finally
            {
                // document is null when the constructor was never reached. On cancel the document
                // is removed or disposed and the method returns null; otherwise loading is marked
                // finished and completion is raised, and either way mapping for SSID is ended.
                if (document != null)
                {
                    if (CancelRequested && document != null)
                    {
                        if (env.RDT.ContainsDocument(document.DID))
                        {
                            env.RDT.RemoveDocument(document);
                        }
                        else
                        {
                            document.Dispose();
                        }
                        
                        document = null;
                    }
                    else
                    {
                        document.Loading = false;
                        InvokeDeserializationCompleted(document);
                    }

                    InformationSourceManagerDocument.GetManager().SCMAP.End(SSID);
                }

                System.Threading.Thread.CurrentThread.CurrentCulture = tmpCulture;
                env.Thread.CurrentCulture = tmpCulture; //might not be neccesary
            }

            return document;
        }
        #endregion

        #region Update Document
        /// <summary>
        /// Needs a document and a connected storage. It writes the root streams, the data host, the
        /// IntelliApp data and the pages in that order, and returns false on cancel or when
        /// progress stops.
        /// </summary>
        public bool UpdateStorage()
        {
            if (Document == null)
            {
                throw new InvalidOperationException("Cannot update Storage when no Document was set the the PDS instance");
            }

            if (!Connected)
            {
                throw new InvalidOperationException("Cannot Update Document to disconnected storage");
            }

            bool statusok = false;

            Document.Saving = true;
            // Stamps the document's last-modified time in UTC ticks before anything is written.
            Document.LastModified = DateTime.Now.ToUniversalTime().Ticks;

            // Only the current thread switches to the serialization culture here, not the
            // environment's thread, and it is restored in finally.
            CultureInfo tmpCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = CommonConstants.Serialization_Culture;


            // Built once and used both for the data source progress nodes and by WriteDataHost.
            ConsumersMap map = new ConsumersMap(Document, false);

            try
            {
                _progressTree = CreateProgressTreeForSaveProcess(map);
                _progressTree.Start();

                // Runs before any write, so pages from old-version files are dirty when
                // ShouldSaveDocument compares them.
                HandlePreSerialization(Document);

                if (!ProgressTreeMoveNext())
                    return false;

                // SaveAttributes runs first and stamps the version and saver fields through
                // UpdateDocumentAttributesBeforeSave.
                SaveAttributes();
                SaveSettings();
                SaveScheduleRefresh();
                SavePrismDocumentVisual();

                if (CancelRequested)
                {
                    return false;
                }

                if (!ProgressTreeMoveNext())
                    return false;

                // Written after the root streams and before the IntelliApp data and pages, with
                // cancel checked after each step.
                WriteDataHost(Document, map);

                if (CancelRequested)
                {
                    return false;
                }

                WriteIntelliApp();

                if (CancelRequested)
                {
                    return false;
                }

                WriteDocumentHierarchy();

                if (CancelRequested)
                {
                    return false;
                }

                _progressTree.End();

                statusok = true;
            }
            finally
            {
                // Only a save that finished clears the dirty flag; a cancel or exception leaves
                // the document dirty so it can be saved again, while Saving and the culture are
                // reset in every case.
                if (statusok)
                {
                    Document.IsDirty = false;
                }

                InformationSourceManagerDocument.GetManager().SCMAP.End(SSID);
                Document.Saving = false;

                System.Threading.Thread.CurrentThread.CurrentCulture = tmpCulture;
                _progressTree.End();
            }

            return statusok;
        }
        #endregion
    }
}
