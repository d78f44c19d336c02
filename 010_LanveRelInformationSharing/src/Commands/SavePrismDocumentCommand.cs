/*
 * Writes a PrismDocument to its .psm file, going through a temporary file when the target already
 * exists. BeforeExecution refuses to start while this key's command is running. It then loops
 * through SaveAsPrismDocumentCommand until the document has a usable, writable path. ExecutionBody
 * runs asynchronously and may first back up a file saved by an older version. It writes through
 * PrismDocumentStorage, checks that the result is a compound file, swaps it into place and clears
 * IsDirty only on success. A progress hint shows during the run, and a document left without
 * sheets is closed afterwards without a save prompt.
 */
using Prism.Runtime.Base;
using System;
using System.IO;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;

using LanveRel.InformationSharing.Serialization;

using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Common.Serialization.Compound;

using LanveRel.Visualization.Canvas.Hints;
using Prism.Runtime.Common.Tools.ProgressReporting;
using Prism.Runtime.Common.Serialization;

using Prism.Runtime.Common;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSharing.Commands;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings(Key, true, false)]
    public class SavePrismDocumentCommand : DocCommand
    {
        public const string Key = "SavePrismDocument";

        /// <summary>
        /// When true, the existing file is not copied into the temporary file, so storage starts
        /// with no prior content. It is set by Save As, by a path change in BeforeExecution, or
        /// after a version backup.
        /// </summary>
        private bool _rewriteDocument;
        private bool _backupOldDocuments = false;

        /// <summary>
        /// Progress hint that exists only between ShowStatus and HideStatus; null means no hint is
        /// shown.
        /// </summary>
        private ProgressHint _hint = null;

        public SavePrismDocumentCommand(IContext document)
            : base(document)
        {
            Asynch = true;
            _isChangingDocument = false;
            ShowHourGlass = false;
            this.SupportUndo = false;
        }

        #region PROPERTIES

        public bool RewriteDocument
        {
            get { return _rewriteDocument; }
            set { _rewriteDocument = value; }
        }

        public bool BackupOldDocuments
        {
            get { return _backupOldDocuments; }
            set { _backupOldDocuments = value; }
        }

        public PrismDocument Document
        {
            get { return _document as PrismDocument; }
        }

        #endregion

        #region STATIC METHODS

        /// <summary>
        /// Copies the document's existing file into CommonConstants.PsmBackupFolder, and copies
        /// nothing when the document is null, has no path or its file is missing. The backup name
        /// is the base name plus year_month_day,hour_minute with no zero padding. Two backups in
        /// the same minute therefore share a name, and the older one is deleted first. Errors are
        /// reported, not thrown.
        /// </summary>
        public static bool BackupDocument(PrismDocument pdoc)
        {
            if (null == pdoc) return false;

            if (string.IsNullOrEmpty(pdoc.FullPath)) return false;

            if (!System.IO.File.Exists(pdoc.FullPath)) return false;

            try
            {
                DateTime msgDate = DateTime.Now;
                string backupFilename = System.IO.Path.GetFileNameWithoutExtension(pdoc.FullPath) + "_" +
                    msgDate.Year + '_' + msgDate.Month + '_' + msgDate.Day + ',' +
                    msgDate.Hour + '_' + msgDate.Minute + ".psm";

                string backupFullFilename = System.IO.Path.Combine(CommonConstants.PsmBackupFolder, backupFilename);

                if (!System.IO.Directory.Exists(CommonConstants.PsmBackupFolder))
                    System.IO.Directory.CreateDirectory(CommonConstants.PsmBackupFolder);

                System.IO.FileInfo fi = new System.IO.FileInfo(backupFullFilename);
                if (fi.Exists)
                {
                    // Read-only and similar attributes are cleared before deleting an older backup
                    // with the same name.
                    fi.Attributes &= ~(System.IO.FileAttributes.ReadOnly | System.IO.FileAttributes.Hidden | System.IO.FileAttributes.System);
                    fi.Delete();
                }

                System.IO.File.Copy(pdoc.FullPath, backupFullFilename);

                fi = new System.IO.FileInfo(backupFullFilename);
                // The copy's read-only, hidden, system and temporary attributes are cleared,
                // leaving the backup visible and writable.
                fi.Attributes &= ~(System.IO.FileAttributes.ReadOnly | System.IO.FileAttributes.Hidden | System.IO.FileAttributes.System | System.IO.FileAttributes.Temporary);
            }
            catch (Exception ex)
            {
                PrismExceptionWrap pex = new PrismExceptionWrap(ex, true, "Document.BackupOldVersion");
                Prism.Runtime.Base.Online.ErrorReporting.ReportException(pex);
            }
            return false;
        }

        #endregion

        #region UPDATE STATUS

        private void UpdateStatus(string newStatus, int progress)
        {
            if (_hint == null)
                return;

            _hint.Text = newStatus;
            _hint.Progress = progress;
        }

        private void ShowStatus()
        {
            // The waiting handler is set only if it is not installed yet; HideStatus releases it.
            if (!_env.WaitingHandler.Installed)
            {
                _env.WaitingHandler.SetWaiting(true, true, false);
            }
            _hint = new ProgressHint();
            _hint.Text = "Preparing to write " + Document.FileName + "...          ";

            ShowCommand showCmd = _env.CreateCommand("Env_Show") as ShowCommand;
            showCmd.Execute(_hint);
        }

        /// <summary>
        /// Storage progress callback; UpdateStatus ignores it once the hint is gone.
        /// </summary>
        private void Writer_ProgressChanged(ProgressReport report)
        {
            UpdateStatus(report.MSG, report.Progress);
        }

        private void HideStatus(string goodbyeMessage)
        {
            // Returns at once when no hint is shown, so OnExecutionCanceled and ExecutionFinished
            // can both call it.
            if (_hint == null)
                return;
            UpdateStatus(goodbyeMessage, 100);

            _env.WaitingHandler.ReleaseWaiting();

            HideCommand hideCmd = _env.CreateCommand("Env_Hide") as HideCommand;
            hideCmd.Execute(_hint);
            _hint.Dispose();
            _hint = null;
        }

        #endregion

        #region DocCommand Overrides

        protected override void BeforeExecution(ref bool continueExecution)
        {

            // If this document's command for this key is already running, a save is under way and
            // this run stops.
            if (this.Document.ContextCommands[Key].Running)
            {
                continueExecution = false;
                return;
            }

            PrismDocument pdoc = Document;
            base.BeforeExecution(ref continueExecution);

            // Each pass checks the current path. After Save As sets a new one the loop checks
            // again, so it ends only when the path is usable and writable or the user cancels.
            while (true)
            {
                // An empty path, a path that is only the bare file name, or a file name with no
                // dot means the document has no real file yet.
                if (string.IsNullOrEmpty(pdoc.FullPath) || pdoc.FullPath.Equals(pdoc.FileName) || (pdoc.FileName.IndexOf(".") < 0))
                {
                    // Running is turned off while Save As runs and back on after it, and the save
                    // is set to rewrite because the target has changed.
                    this.Running = false;
                    _rewriteDocument = true;
                    SaveAsPrismDocumentCommand sacmd = pdoc.CreateContextCommand(SaveAsPrismDocumentCommand.Key) as SaveAsPrismDocumentCommand;
                    sacmd.ExecuteSave = false;
                    sacmd.Execute();
                    // Save As runs synchronously, so its outcome is known here, and a cancelled
                    // dialog stops this save too.
                    continueExecution = !sacmd.ExecutionAborted && !sacmd.ExecutionException;
                    if (!continueExecution)
                    {
                        break;
                    }
                    this.Running = true;
                }
                else
                {
                    System.IO.FileInfo file = new System.IO.FileInfo(pdoc.FullPath);
                    // A read-only or locked existing file cannot be replaced, so the user is sent
                    // to pick another path.
                    if (file.Exists && (file.IsReadOnly || Prism.Runtime.Base.CommonFunctions.IsFileLocked(file)))
                    {
                        this.Running = false;
                        _rewriteDocument = true;
                        SaveAsPrismDocumentCommand sacmd = pdoc.CreateContextCommand(SaveAsPrismDocumentCommand.Key) as SaveAsPrismDocumentCommand;
                        sacmd.ExecuteSave = false;
                        sacmd.Execute();
                        continueExecution = !sacmd.ExecutionAborted && !sacmd.ExecutionException;
                        if (!continueExecution)
                        {
                            break;
                        }
                        this.Running = true;
                    }
                    else
                    {
                        break;
                    }
                }

            }


        }

        public override void ExecutionBody()
        {
            ShowStatus();

            // For example, a last saved version of 1.2 and a current version of 1.3 make 1.2 < 1.3
            // true, so the old file is backed up and the document is rewritten in full. Documents
            // with no stored version, and saves already set to rewrite, skip this.
            System.Version currentVersion = new System.Version(CommonConstants.Version);
            System.Version lastSavedVersion = null;
            if (!String.IsNullOrEmpty(this.Document.Attributes.LastSavedVersionString))
            {
                lastSavedVersion = new System.Version(this.Document.Attributes.LastSavedVersionString);
            }
            if (!_rewriteDocument && (lastSavedVersion != null))
            {
                if (lastSavedVersion < currentVersion)
                {
                    BackupDocument(this.Document);
                    _rewriteDocument = true;
                }
            }

            string fullFilename = Document.FullPath;
            string tempFilename = fullFilename;

            bool temporaryMode = false;

            System.IO.FileInfo oldfi = new System.IO.FileInfo(fullFilename);
            // When the target exists, writing goes to the name plus .tmp, so the original stays
            // intact until the new file has passed validation.
            if (oldfi.Exists)
            {
                temporaryMode = true;

                tempFilename = fullFilename + ".tmp";

                System.IO.FileInfo fiTemp = new System.IO.FileInfo(tempFilename);
                if (fiTemp.Exists)
                {
                    try
                    {
                        // A leftover temp file is removed first; a failure here is reported and
                        // saving goes on.
                        fiTemp.Delete();
                    }
                    catch (Exception ex)
                    {
                        PrismExceptionWrap pex = new PrismExceptionWrap(ex, true, "Document.BeforeSave", "Happened when trying to remove an existing temporary file");
                        Prism.Runtime.Base.Online.ErrorReporting.ReportException(pex);
                    }
                }

                try
                {
                    // Without a rewrite, storage works on a copy of the current file. A failed
                    // copy is reported and saving continues without it.
                    if (!_rewriteDocument)
                    {
                        System.IO.File.Copy(fullFilename, tempFilename);
                    }
                }
                catch (Exception ex)
                {
                    PrismExceptionWrap pex = new PrismExceptionWrap(ex, true, "Document.BeforeSave", "AutoNotif: Happened when trying to copy temporary file");
                    pex.AdditionalInfo = "Orig: " + fullFilename + " Dest: " + tempFilename;
                    Prism.Runtime.Base.Online.ErrorReporting.ReportException(pex);
                }
            }

            bool successSaving = false;
            PrismDocumentStorage storage = null;
            try
            {
                storage = new PrismDocumentStorage(Document, tempFilename);
                storage.ProgressHandler = new ProgressReportHandler(Writer_ProgressChanged);
                storage.Connect(false);

                successSaving = storage.UpdateStorage();
            }
            finally
            {
                if (storage != null)
                {
                    // A document with no sheets counts as a failed save, so in temp mode the
                    // original file is kept.
                    if (Document.Children.Count == 0)
                    {
                        successSaving = false;
                    }

                    try
                    {
                        // The written file must read as compound storage. Otherwise it disconnects
                        // again with false and the save counts as failed.
                        storage.Disconnect(successSaving, true);

                        //Validation
                        if (CompoundStorage.IsCompound(tempFilename) == false)
                        {
                            throw new FileValidationException(fullFilename);
                        }
                    }
                    catch (Exception ex)
                    {
                        HandleCommandException(new PrismExceptionWrap(ex, true, "Document.AfterSave.Disconnection_And_Validation"), ex);
                        storage.Disconnect(false, false);
                        successSaving = false;
                    }

                    if (temporaryMode)
                    {
                        if (successSaving)
                        {
                            try
                            {
                                // The original is deleted and replaced by the temp file, whose
                                // attributes are cleared and which is checked again in its final
                                // place; any error marks the save as failed.
                                System.IO.File.Delete(fullFilename);
                                System.IO.File.Move(tempFilename, fullFilename);

                                System.IO.FileInfo fi = new System.IO.FileInfo(fullFilename);
                                fi.Attributes &= ~(System.IO.FileAttributes.ReadOnly | System.IO.FileAttributes.Hidden | System.IO.FileAttributes.System | System.IO.FileAttributes.Temporary);

                                //Validation
                                if (CompoundStorage.IsCompound(fullFilename) == false)
                                {
                                    throw new FileValidationException(fullFilename);
                                }
                            }
                            catch (Exception ex)
                            {
                                HandleCommandException(new PrismExceptionWrap(ex, true, "Document.AfterSave.TempFileMode"), ex);
                                successSaving = false;
                            }
                        }
                        else
                        {
                            // A failed save leaves the original file untouched and removes the
                            // temp file.
                            if (System.IO.File.Exists(tempFilename))
                            {
                                try
                                {
                                    System.IO.FileInfo fi = new System.IO.FileInfo(tempFilename);
                                    fi.Attributes &= ~(System.IO.FileAttributes.ReadOnly | System.IO.FileAttributes.Hidden | System.IO.FileAttributes.System);
                                    fi.Delete();
                                }
                                catch (Exception ex)
                                {
                                    PrismExceptionWrap pex = new PrismExceptionWrap(ex, true, "Document.AfterSave", "Happened after trying to remove a failed file");
                                    Prism.Runtime.Base.Online.ErrorReporting.ReportException(pex);
                                }
                            }
                        }
                    }
                }

                // Without temp mode the file was written straight to its final path. In either
                // mode IsDirty is cleared only on success, and exceptions from Connect or
                // UpdateStorage still propagate after this block.
                if (successSaving)
                    Document.IsDirty = false;
            }
        }

        protected override void OnExecutionCanceled(CommandEventArgs e)
        {
            HideStatus("Error.");
            base.OnExecutionCanceled(e);
        }

        protected override void ExecutionFinished(CommandEventArgs e)
        {
            base.ExecutionFinished(e);

            HideStatus("done");

            // A document with no sheets is closed right after saving, with TrySaveDocument false
            // so the close does not prompt again.
            if (Document.Children.Count == 0)
            {
                ClosePrismDocumentCommand cmd = Document.CreateContextCommand(ClosePrismDocumentCommand.Key) as ClosePrismDocumentCommand;
                cmd.TrySaveDocument = false;
                cmd.Execute();
            }
            else
            {
                // The title, the recent list and tracking update only after a run that was neither
                // aborted nor failed.
                if (_executionAborted || _executionException)
                    return;

                _env.GetEnvironmentWindow().UpdateTitle(Document);
                Prism.Runtime.Base.RecentService.Add("psms", Document.FullPath);

                OxygenTracking.Instance.WriteTrack("psm", "bis_psmsave", new System.Dynamic.obj(new { psm = Document.Title }));
                
            }
        }
        #endregion
        #region ICloneable Members

        public override object Clone()
        {
            return new SavePrismDocumentCommand(_document);
        }

        #endregion

    }
    /// <summary>
    /// Raised when a written file fails the compound-storage check. The message shows the name
    /// without its extension, while Filename keeps the full path.
    /// </summary>
    public class FileValidationException : IOException
    {
        public FileValidationException(string filename)
            : base(String.Format("The filename, '{0}', has not passed validation.", Path.GetFileNameWithoutExtension(filename)))
        {
            this.Filename = filename;
        }


        public string Filename { get; private set; }

    }
}
