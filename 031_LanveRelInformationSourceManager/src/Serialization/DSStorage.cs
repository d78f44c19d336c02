/*
 * Reads and writes one data source as a compound file with the psmd extension. Built with a
 * document, it can save that document; built from a file name alone, it can only load. Loading
 * expects the root's first folder to be an information source folder whose own first folder is a
 * data source folder. It then imports the information source and the data source, optionally loads
 * repository objects, and raises deserialization-completed. The finally block calls SCMAP.End with
 * this storage's SSID on every exit path.
 */
using System;


using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.UalClient;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Serialization.Compound;
using Prism.Runtime.Common.Serialization;

namespace LanveRel.InformationSourceManager.Serialization
{
	[System.Reflection.Obfuscation(Exclude = true)]
	public class DSStorage : ISMStorage
	{
		public const string Extension = "psmd";
		public const string Title = "Data Sources";

        /// <summary>
        /// This constructor passes a null document, so SaveDatasourceStorage throws on an instance
        /// built this way.
        /// </summary>
        public DSStorage(string fileName) : this(null, fileName)
		{
        }

        public DSStorage(DataSourceDocument dsdoc, string fileName)
            : base(dsdoc, fileName)
		{
		}

		#region Properties

        public new DataSourceDocument Document
        {
            get { return base.Document as DataSourceDocument; }
        }

		#endregion

        #region Save

        public void SaveDatasourceStorage()
        {
            // Saving needs the document that was given to the constructor; RewriteDatasource
            // writes it.
            if (this.Document == null)
                throw new InvalidOperationException("Cannot Save a DSStorage created in OPEN mode");

            this.RewriteDatasource(this.Document);
        }

        #endregion

		#region Load

        public bool LoadDatasourceStorage(ISMStorage.ISMLoadArgs args)
		{
            PrismNullArgumentException.VerifyNotNull(args, "args");

			// The storage must already be connected, or the load throws before the try block, and
			// so before the finally runs.
			if(!base.Connected)
				throw new InvalidOperationException("Cannot load datasource from disconnected storage");

            try
            {
                bool added = false;
                var root = base.ISMRoot;

                #region check that document is valid and has good structure

                // Only the first folder at each level is inspected. Anything else throws a
                // not-found exception tagged "@PSMD".
                if (root.CFolders.Count == 0 || !IsInfosourceFolder(root.CFolders[0]))
                {
                    throw new ExpectedInfosourceFolderNotFound("@PSMD");
                }

                var infosourceFolder = base.ISMRoot.CFolders[0];

                if (infosourceFolder.CFolders.Count == 0 || !IsDatasourceFolder(infosourceFolder.CFolders[0]))
                {
                    throw new ExpectedDatasourceFolderNotFound("@PSMD");
                }

                var datasourceFolder = infosourceFolder.CFolders[0];

                #endregion

                InformationSourceDocument isdoc;

                added |= this.TryImportInfosource(infosourceFolder, args, out isdoc);

                // When no information source document comes back, the args are marked canceled and
                // false is returned. The finally block still runs.
                if (isdoc == null)
                {
                    args.Canceled = true;
                    return false;
                }

                DatasourceInfo dsinfo = this.TryGetDatasourceInfo(datasourceFolder);
                DataSourceDocument dsdoc;

                this.TryImportDatasource(isdoc, datasourceFolder, args, dsinfo, out dsdoc);

                // Success is judged by whether dsdoc came back non-null; a null marks the load as
                // canceled.
                if (dsdoc == null)
                {
                    args.Canceled = true;
                    return false;
                }

                // Repository objects are read from the same data source folder, and only when the
                // args ask for them.
                if (args.ShouldImportRepository())
                {
                    var repo = new RepositoryServices.RepositoryStorage(this, datasourceFolder);
                    repo.LoadRepositoryObjects(new RepositoryServices.RepositoryStorage.RepositoryLoadArgs());
                }

                this.InvokeDeserializationCompleted(dsdoc);
            }
            finally
            {
                InformationSourceManagerDocument.GetManager().SCMAP.End(this.SSID);
            }

            return true;
		}

        #endregion

    }
}
