using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LanveRel.InformationSharing;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSharing.Tools.PDF;
using LanveRel.IntelliAppServices;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Managers;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.StudioModel {
    /// <summary>
    /// A PrismDocument is a PDS document. It contains a collection of PrismPages.
    /// </summary>
    /// <remarks>
    /// You must call Dispose when done.
    /// </remarks>
    public sealed class PrismDocument : ModelWrapBase<LanveRel.InformationSharing.Documents.PrismDocument> {
        // List of pages in the document.
        private List<PrismPage> _pages = new List<PrismPage>();

        /// <summary>
        /// Construct a Prism doc based on an existing native doc
        /// </summary>
        internal PrismDocument(LanveRel.InformationSharing.Documents.PrismDocument pdoc)
            : base(pdoc) {
            /* Add all the existing pages (SheetDocuments) */
            foreach(var sheet in pdoc.Children.OfType<SheetDocument>())
                _pages.Add(new PrismPage(sheet));
        }

        /// <summary>
        /// The collection of PrismPage elements in the document.
        /// </summary>
        public IEnumerable<PrismPage> Pages {
            get {
                VerifyNotDisposed();
                return _pages;
            }
        }

        /// <summary>
        /// Refreshes the entire document by regenerating all source queries for each project
        /// and related child object in this PrismDocument.
        /// </summary>
        /// <exception cref="ObjectDisposedException">Calling Dispose has already been called.</exception>
        public void Refresh() {
            VerifyNotDisposed();
            UnderlyingModel.CreateContextCommand("IntelliApp_RefreshElement").Execute();
            UpdateUI();
        }

        /// <summary>
        /// Save the document to its known file name.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">Calling Dispose has already been called.</exception>
        /// <exception cref="System.UnauthorizedAccessException">The save has failed due to insufficient file access permissions.</exception>
        public void Save() {
            VerifyNotDisposed();
            SaveAs(UnderlyingModel.FullPath);
        }

        /// <summary>
        /// Save the document to the given pds file name.
        /// </summary>
        /// <param name="filename">Name of the file.</param>
        /// <exception cref="System.ObjectDisposedException">Calling Dispose has already been called.</exception>
        /// <exception cref="System.UnauthorizedAccessException">The save has failed due to insufficient file access permissions.</exception>
        /// <exception cref="PrismNullArgumentException"><paramref name="filename"/> is not specified</exception>
        public void SaveAs(string filename) {
            VerifyNotDisposed();
            PrismNullArgumentException.VerifyNotNullOrEmpty(filename, "filename");
            // savefile is the caller's target; tempfile becomes savefile plus ".tmp" only when the
            // target already exists, so a failed save never damages an existing file. A new file
            // is written in place.
            string savefile = filename; //This is the file we WOULD have saved to if there were no errors.
            string tempfile = savefile; //This is the actual file we will save to - tempfile might == savefile
            bool fileExisted = false;
            var finfo = new FileInfo(savefile);
            if (finfo.Exists) { //Don't save to the actual file until we are sure save succeeded
                fileExisted = true;
                // For example "report.pds" is written first as "report.pds.tmp". A stale temp file
                // from an earlier failed save is deleted first, and a failure to delete it is
                // ignored.
                tempfile = savefile + ".tmp";
                var tfinfo = new FileInfo(tempfile);
                if (tfinfo.Exists) { //Remove existing temp files we might have created earlier
                    try {
                        tfinfo.Delete();
                    } catch {}
                }
            }
            // saveSuccess stays false if the storage constructor, Connect or UpdateStorage throws,
            // so the finally block discards the temp file and the exception still propagates.
            var saveSuccess = false;
            PrismDocumentStorage pds = null;
            try {
                pds = new PrismDocumentStorage(UnderlyingModel, tempfile);
                pds.Connect(false);
                saveSuccess = pds.UpdateStorage(); //Save to temp file
            } finally {
                if (pds != null) {
                    // A document with no children is treated as a failed save even when
                    // UpdateStorage reported success, so an existing file is never replaced by an
                    // empty one.
                    if (UnderlyingModel.Children.Count == 0)
                        saveSuccess = false; //Can't save empty file...
                    try {
                        pds.Disconnect(saveSuccess, true); //updates and disconnects but leaves the stream open
                    } catch {
                        // If the normal disconnect throws, a second disconnect without updating is
                        // tried and the save counts as failed, so the temp file is removed rather
                        // than promoted.
                        pds.Disconnect(false, false); //lean hard on the Disconnect
                        saveSuccess = false;
                    }
                    pds.Dispose(); //close the stream so the temp file can be moved or removed
                    // For a file that did not exist before, tempfile equals savefile, so there is
                    // nothing to promote or clean up here; a failed first save may leave that
                    // partial file in place.
                    if (fileExisted) {
                        if (saveSuccess) { //Copy temp to file (overwritting existing)
                            // File.Replace puts the temp file in place of the old file in one step,
                            // so the old file is kept if it fails, and the error reaches the caller.
                            System.IO.File.Replace(tempfile, savefile, null);
                            try {
                                var nfinfo = new FileInfo(savefile);
                                // Clears attributes the storage layer may set on the temp file, so
                                // the saved document is visible and writable.
                                nfinfo.Attributes = nfinfo.Attributes & ~(FileAttributes.Temporary |
                                                                           FileAttributes.Hidden | FileAttributes.ReadOnly |
                                                                           FileAttributes.System);
                            } catch {}
                        } else { //Remove temp
                            if (File.Exists(tempfile))
                                try {
                                    var tfinfo = new FileInfo(tempfile);
                                    // ReadOnly, Hidden or System would make Delete fail, so they
                                    // are cleared first.
                                    tfinfo.Attributes = tfinfo.Attributes & ~(FileAttributes.ReadOnly | FileAttributes.Hidden |
                                                                               FileAttributes.System); //Reset to writable
                                    tfinfo.Delete();
                                } catch {}
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exports this document to PDF
        /// </summary>
        /// <param name="filename">Name of the file.</param>
        /// <exception cref="System.ObjectDisposedException">Calling Dispose has already been called.</exception>
        /// <exception cref="PrismNullArgumentException"><paramref name="filename"/> is not specified</exception>
        public void SaveAsPdf(string filename) {
            VerifyNotDisposed();
            PrismNullArgumentException.VerifyNotNullOrEmpty(filename, "filename");
            // Every page is selected, so the PDF contains the whole document.
            var args = new ExportToPdfViewArgs(UnderlyingModel, false);
            args.FileName = filename;
            args.SelectedPages = args.AllPages;
            new Generator(args).Generate();
        }

        /// <summary>
        /// Updates the UI elements so we don't timeout waiting for something and so we don't rely
        /// on a background thread to process a render pass.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">Calling Dispose has already been called.</exception>
        internal override void UpdateUI() {
            VerifyNotDisposed();
            ((Form)UnderlyingModel.GetEnvironment().GetEnvironmentWindow()).Refresh(); //Force rerender for Exchange Data(otherwise queries might timeout)
            Application.DoEvents();
        }

        /// <summary>
        /// Opens a document from a PDS file given the full paths to the file.
        /// </summary>
        /// <param name="filename">The filename... can be anything unlike IntelliImport.</param>
        /// <exception cref="System.IO.FileNotFoundException">There was an error trying to locate the file</exception>
        public static PrismDocument Open(string filename) {
            PrismNullArgumentException.VerifyNotNull(filename, "filename");
            // Only null is rejected here, so an empty name reaches File.Exists, returns false and
            // gives FileNotFoundException.
            if (!File.Exists(filename))
                throw new FileNotFoundException(string.Format("The file, '{0}', was not found", filename));
            var lockedfilename = filename;
            // A locked file is copied to a temporary file and read from the copy; the copy is made
            // writable and hidden.
            if (CommonFunctions.IsFileLocked(new FileInfo(filename))) {
                lockedfilename = TemporaryFilesDocument.Instance.GetTempFileName(Path.GetFileName(filename), "temp");
                     File.Copy(filename, lockedfilename, true);
                File.SetAttributes(lockedfilename, File.GetAttributes(lockedfilename) & ~FileAttributes.ReadOnly
                                                   & ~FileAttributes.System | FileAttributes.Hidden);
            }
            PrismDocument pdoc = null;
            // The environment is created before loading, so the catch below can close it if
            // anything fails, before rethrowing.
            var env = ApplicationInstance.Instance.CreateEnvironment(PrismEnvironmentType.Dataviz);
            try {
                LanveRel.InformationSharing.Documents.PrismDocument doc;
                using (var pds = new PrismDocumentStorage(lockedfilename)) {
                    pds.Connect(true);
                    doc = pds.CreateDocument(env);
                    // The storage is disconnected without saving because the document now lives in
                    // memory.
                    pds.Disconnect(false, false);
                }
                doc.IntelliApp.QueryManager.QueryThread.Notify = false;
                doc.IntelliApp.ConnectionManager = new ConnectionManager();
                // The file name is reset to the caller's path, not the temporary copy, so Save
                // writes back to the original file.
                doc.SetFileName(filename, false);
                doc.CreateContextCommand("PDoc_LoadedCommand").Execute();
                doc.Activate();
                doc.GetEnvironment().Activate();
                pdoc = new PrismDocument(doc);
            } catch {
                ApplicationInstance.Instance.CloseEnvironment(env);
                throw;
            } finally {
                // The temporary copy is deleted on success and failure alike; a failed delete is
                // ignored.
                if (filename != lockedfilename)
                    try {
                        File.Delete(lockedfilename);
                    } catch {}
            }
            return pdoc;
        }

        /// <summary>
        /// Dispose of the document, closing its environment and disposing its pages.
        /// </summary>
        public override void Dispose() {
            if (IsDisposed)
                return;
            // The environment is read before base.Dispose, because UnderlyingModel may no longer
            // be usable afterwards.
            var env = UnderlyingModel.GetEnvironment();
            env.RDT.RemoveDocument(UnderlyingModel);
            ApplicationInstance.Instance.CloseEnvironment(env);
            // Pages are disposed after the environment closes; _pages is set to null, so the Pages
            // getter relies on VerifyNotDisposed to throw first.
            _pages.ForEach(p => p.Dispose());
            _pages=null;
            base.Dispose();
        }
    }
}
