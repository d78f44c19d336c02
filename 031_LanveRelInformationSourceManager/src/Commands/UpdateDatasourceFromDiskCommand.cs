/*
 * Loads a data source from a file on disk, then either creates it or updates the existing one with
 * the same DID. BeforeExecution rejects a missing file, a file already being processed, or a
 * storage other than LocalFileSystemStorage. For accepted files, it locks the file name and reads
 * the data source and information source info from the file. The lock table belongs to the
 * instance registered under Key on the manager document, so all instances share it; the name is
 * unlocked on finish or cancel.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

using LanveRel.RepositoryServices;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Serialization;


namespace LanveRel.InformationSourceManager.Commands
{
    [CommandSettings(Key)]
    public class UpdateDatasourceFromDiskCommand : ApplicationCommand
    {
        #region class memvers

        public const string Key = "AddDatasourceFromDisk";

        DatasourceInfo _dsinfo;
        InfosourceInfo _isinfo;
        string _filename;

        /// <summary>
        /// File names currently being processed. Only the dictionary of the registered instance is
        /// consulted, through Origin.
        /// </summary>
        Dictionary<string, bool> _runningUpdates;

        #endregion

        #region ctors and dtors

        public UpdateDatasourceFromDiskCommand(InformationSourceManagerDocument doc)
            : base(doc)
        {
            this.ShowHourGlass = true;
            this.SaveExecutingEnvironment = true;
            
            _runningUpdates = new Dictionary<string, bool>();
            _notifyAllEnvironmentsEvenIfExecutingEnvironmentSet = false;
        }

        /// <summary>
        /// The command instance registered on the document under Key; its _runningUpdates is the
        /// shared lock table.
        /// </summary>
        private UpdateDatasourceFromDiskCommand Origin
        {
            get
            {
                return Document.Commands[Key] as UpdateDatasourceFromDiskCommand;
            }
        }

        /// <summary>
        /// True while some run holds the lock on this file name; names are compared as exact
        /// strings.
        /// </summary>
        private bool IsLocked(string filename)
        {
            return Origin._runningUpdates.ContainsKey(filename);
        } // IsLocked

        private void Lock(string filename)
        {
            Origin._runningUpdates[filename] = true;
        } // Lock

        private void Unlock(string filename)
        {
            Origin._runningUpdates.Remove(filename);
        } // Unlock
        #endregion ctors and dtors

        #region properties

        /// <summary>
        /// True when no data source with the file's DID existed and a new one was created.
        /// </summary>
        public bool IsNewDatasource { get; private set; } // IsNewDatasource
        public DataSourceDocument Datasource{ get; private set; }// Datasource

        #endregion

        protected override void OnExecutionCanceled(CommandEventArgs e)
        {
            base.OnExecutionCanceled(e);

            // BeforeExecution nulls _filename on every rejection made before Lock, so those paths
            // do not unlock a name they did not lock.
            if (_filename != null)
                Unlock(_filename);
        }

        protected override void ExecutionFinished(CommandEventArgs e)
        {
            if (_filename != null)
                Unlock(_filename);

            // Without a resulting data source, the base finish that closes the wizard is skipped.
            if (Datasource == null)
                return;

            base.ExecutionFinished(e); //Close Wizard
        }


        public void Execute(string filename)
        {
            _filename = filename;
            base.Execute();
        }

        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);

            // A null, empty or nonexistent path stops the run before anything is locked.
            if (string.IsNullOrEmpty(_filename) ||
                !File.Exists(_filename))
            {
                _filename = null;
                continueExecution = false;
                return;
            }

            if (IsLocked(_filename))
            {
                _filename = null;
                continueExecution = false;
                return;
            }

            // Reading the file requires the local file-system storage; any other storage stops the
            // run.
            if (!(LocalManagerService.Storage is LocalFileSystemStorage))
            {
                _filename = null;
                continueExecution = false;
                return;
            }
            Lock(_filename);

            (LocalManagerService.Storage as LocalFileSystemStorage).ReadDatasourceInfo(_filename, out _dsinfo, out _isinfo);

            // Missing data source info, missing information source info or missing Abacus data
            // stops the run after the lock was taken.
            if (_dsinfo == null || _isinfo == null || _dsinfo.AbacusData == null)
                continueExecution = false;
        } // BeforeExecution

        public override void ExecutionBody()
        {
            var doc = InformationSourceManagerDocument.GetManager();

			// Looked up by the DID read from the file; null means the data source is new.
			Datasource = Document.GetDataSource(_dsinfo.DID);
			if ((Datasource == null))
			{
				// new datasource
                IsNewDatasource = true;
				Datasource = DataSourceDocument.CreateDatasource(_dsinfo.AbacusData);
			}
			else
			{
                // update
				Datasource.DataSource.Disconnect();
                DataSourceDocument.UpdateDatasource(Datasource, _dsinfo.AbacusData);
            }

            // The executing environment is set to the application's first environment, or null if
            // there is none.
            _env = ApplicationInstance.Instance.Environments.FirstOrDefault();
            return;
        } // ExecutionCommandLogic

        public InformationSourceManagerDocument Document
        { get { return base.Document as InformationSourceManagerDocument; } }

    } // UpdateDatasourceFromDiskCommand
}
