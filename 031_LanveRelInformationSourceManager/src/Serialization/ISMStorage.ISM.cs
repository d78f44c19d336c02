/*
 * Saves information-source and data-source documents into a compound storage tree and loads them
 * back. The tree has an "ISM" root with one folder per information source and, inside it, one
 * folder per data source. Each folder is named by the hashed document id, and each data-source
 * folder holds datasource.doc, datasource.obj and, when present, abacus.dat, rawtable.dat,
 * datasource.scp and a REPOSITORY folder. WriteDataHost writes every information source first and
 * then every data source inside its own serialization session, then deletes folders the host no
 * longer uses. LoadDataHost walks the same folders in order, reusing or creating documents and
 * merging newer content. Both paths advance progress-tree nodes that are created per data source
 * before the matching work starts.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Tools;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.UalClient;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Common;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Serialization.Compound;
using Prism.Runtime.Common.Tools.ProgressReporting;

using LanveRel.RepositoryServices;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Cache;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Controls;

namespace LanveRel.InformationSourceManager.Serialization
{
	/// <summary>
	/// Represents a serialized DataHost.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
	public class ISMStorage : AESStorage
	{
		#region Node Types
		/// <summary>
		/// Node type given to every per-datasource progress node, both in CreateDatasourceProgNode
		/// and in the ProgressTree_CreateNode calls.
		/// </summary>
		public const string ReportNodeType_Datasource = "DATASOURCE";
		#endregion
		#region Constant Definitions
		/// <summary>
		/// Top-level folder name; IsValidISMStorage treats the storage as valid only when this
		/// folder exists.
		/// </summary>
		public const string FOLDER_ISMRoot = "ISM";
		/// <summary>
		/// File names used inside a data-source folder, except infosource.doc, which sits in the
		/// information-source folder. A folder counts as a data-source folder only when it has both
		/// datasource.doc and datasource.obj.
		/// </summary>
		public const string FILENAME_DSRawData = "rawtable.dat";
		public const string FILENAME_InfosourceDoc = "infosource.doc";
		public const string FILENAME_DSScope = "datasource.scp";
		public const string FILENAME_DatasourceDoc = "datasource.doc";
		public const string FILENAME_DatasourceObj = "datasource.obj";
		public const string FILENAME_AbacusData = "abacus.dat";

        /// <summary>
        /// Tag passed to CreateChild for datasource progress nodes.
        /// </summary>
        protected const string PROGRESS_DS_TAG = "DS";
		#endregion
		#region Members
		/// <summary>
		/// When true, WriteInfosource also writes the login data after the information-source data;
		/// false by default.
		/// </summary>
		private bool _saveLogin = false;
		/// <summary>
		/// Looked up by hashed data-source folder name in WriteDatasource; on a miss a new
		/// RepositoryStorage is built for that folder.
		/// </summary>
		private Dictionary<string, RepositoryStorage> _repositories;
		/// <summary>
		/// Manager instance taken in the constructor; it provides the serialization-context map
		/// (SCMAP), the login table (LDT) and lookup of existing documents by id.
		/// </summary>
		protected InformationSourceManagerDocument _ism;
		/// <summary>
		/// Controls whether rawtable.dat is written, and whether an existing one is deleted when it
		/// is not written.
		/// </summary>
		private bool _saveRawData = true;
		/// <summary>
		/// When false, WriteDatasource deletes any REPOSITORY folder instead of writing metadata.
		/// </summary>
		private bool _savePrismMetadata = true;
		#endregion
		#region Construction
		/// <summary>
		/// Storage with no associated document; the manager and the repository map are still set up
		/// by the other constructor.
		/// </summary>
		public ISMStorage(string fileName)
			: this(null, fileName)
		{ }
		public ISMStorage(IShareDocument document, string fileName)
			: base(document, fileName)
		{
			_repositories = new Dictionary<string, RepositoryStorage>();
			_ism = InformationSourceManagerDocument.GetManager();
		}
		#endregion
		/// <summary>
		/// Asks the base storage for the "ISM" folder with the create flag set; RemoveISM checks
		/// IsValidISMStorage before it touches this property.
		/// </summary>
		protected Prism.Runtime.Common.Serialization.Compound.CFolder ISMRoot
		{
			get { return base.GetFolder(FOLDER_ISMRoot, true); }
		}
		/// <summary>
		/// Returns the folder for one data source under its information-source folder. Both ids are
		/// hashed, so folder names are never raw ids. The descriptor files are created empty when
		/// missing, so IsDatasourceFolder holds even for a folder made here.
		/// </summary>
		private CFolder GetDatasourceFolder(string isdid, string dsdid, bool createNew)
		{
			// The hashed name becomes the folder name that WriteDatasource returns and
			// WriteDataHost uses as its key.
			dsdid = GenerateHashedFilename(dsdid);
			CFolder isfolder = GetInfosourceFolder(isdid, createNew);
			CFolder dsfolder = isfolder.GetFolder(dsdid, createNew);
			if (!dsfolder.CFiles.Contains(FILENAME_DatasourceDoc))
				dsfolder.CreateFile(FILENAME_DatasourceDoc);
			if (!dsfolder.CFiles.Contains(FILENAME_DatasourceObj))
				dsfolder.CreateFile(FILENAME_DatasourceObj);
			return dsfolder;
		}
		private CFolder GetInfosourceFolder(string isdid, bool createNew)
		{
			// Like the data-source folder, an information-source folder always ends up with
			// infosource.doc, which IsInfosourceFolder relies on.
			isdid = GenerateHashedFilename(isdid);
			CFolder isfolder = ISMRoot.GetFolder(isdid, createNew);
			if (!isfolder.CFiles.Contains(FILENAME_InfosourceDoc))
				isfolder.CreateFile(FILENAME_InfosourceDoc);
			return isfolder;
		}
		private CFile GetInfosourceDocFile(string isdid, bool createNew)
		{
			// Resolves the folder first, so the folder and infosource.doc exist before the file is
			// requested.
			CFile isdescfile = GetInfosourceDocFile(GetInfosourceFolder(isdid, createNew), createNew);
			return isdescfile;
		}
		private CFile GetInfosourceDocFile(CFolder isfolder, bool createNew)
		{
			CFile isdescfile = isfolder.GetFile(FILENAME_InfosourceDoc, createNew);
			return isdescfile;
		}
		private CFile GetDatasourceDocFile(CFolder dsfolder, bool createNew)
		{
			return dsfolder.GetFile(FILENAME_DatasourceDoc, createNew);
		}
		private CFile GetDatasourceScopeFile(CFolder dsfolder, bool createNew)
		{
			return dsfolder.GetFile(FILENAME_DSScope, createNew);
		}
		private CFile GetAbacusDataFile(CFolder dsfolder, bool createNew)
		{
			return dsfolder.GetFile(FILENAME_AbacusData, createNew);
		}
		private CFile GetDatasourceObjFile(CFolder dsfolder, bool createNew)
		{
			return dsfolder.GetFile(FILENAME_DatasourceObj, createNew);
		}
		protected bool IsInfosourceFolder(CFolder folder)
		{
			// A null folder gives false instead of throwing.
			return (folder != null && folder.CFiles.Contains(FILENAME_InfosourceDoc));
		}
		protected bool IsDatasourceFolder(CFolder folder)
		{
			// Both descriptor files must be present; only one of them is not enough.
			return (folder != null &&
				folder.CFiles.Contains(FILENAME_DatasourceDoc) &&
				folder.CFiles.Contains(FILENAME_DatasourceObj));
		}

		private void RemoveDatasource(Prism.Runtime.Common.Serialization.Compound.CFolder dsfolder)
		{
			// Deletes the folder through its parent, by name.
			dsfolder.Folder.DeleteCFolder(dsfolder.Name);
		}
		private void RemoveInfosource(Prism.Runtime.Common.Serialization.Compound.CFolder isfolder)
		{
			// Deletes index 0 again and again until the list is empty, because each deletion
			// shifts the remaining folders down.
			while (isfolder.CFolders.Count > 0)
				RemoveDatasource(isfolder.CFolders[0]);
            isfolder.Folder.DeleteCFolder(isfolder.Name);
        }

		/// <summary>
		/// Empties the whole tree, one information source at a time, then removes the root folder;
		/// when there is no root folder it does nothing.
		/// </summary>
		private void RemoveISM()
		{
			if (!IsValidISMStorage())
				return;
			CFolder ismroot = ISMRoot;
			while (ismroot.CFolders.Count > 0)
				RemoveInfosource(ismroot.CFolders[0]);
			this.DeleteCFolder(FOLDER_ISMRoot);
		}

		/// <summary>
		/// Writes an "InformationSource" XML element holding ISDATA and, if SaveLogin is set, the
		/// login data. Returns the hashed folder name, which WriteDataHost uses to spot folders
		/// written in this run.
		/// </summary>
		private string WriteInfosource(InformationSourceDocument isdoc)
		{
			CFile isdescfile = GetInfosourceDocFile(isdoc.DID, true);
			// The file is closed through CloseStream in the finally block, even if serialization
			// throws.
			Stream isdescstream = WrapWithStreamForWrite(isdescfile);
			try
			{
				using (XmlTextWriter xmlwriter = CreateXmlWriter(isdescstream))
				{
					xmlwriter.WriteStartElement("InformationSource");
					isdoc.ISDATA.Serialize(xmlwriter);
					// Login data must follow ISDATA: TryGetInfosourceInfo reads the info first,
					// then checks whether the next element is "ISM.LD".
					if (this._saveLogin)
						isdoc.LoginData.Serialize(xmlwriter);
					xmlwriter.WriteEndElement();
					xmlwriter.Flush();
				}
			}
			finally { CloseStream(isdescfile); }
			return isdescfile.Folder.Name;
		}
		/// <summary>
		/// Writes one data source in this order: the descriptor, the optional Abacus view, the
		/// definition object, the optional raw data, the scope and the repository metadata. Between
		/// the parts it moves the progress tree four times, matching the four nodes from
		/// CreateDatasourceProgressNodesForSave. Returns the hashed folder name.
		/// </summary>
		private string WriteDatasource(DataSourceDocument dsdoc, SerializationContext scontext, IAssignableEnumerator membersCollection)
		{
			// Called with the create flag, so both the information-source folder and the
			// data-source folder exist afterwards.
			CFolder dsfolder = GetDatasourceFolder(dsdoc.Parent.DID, dsdoc.DID, true);
			DatasourceInfo olddsinfo = null;

			//update attached datasource progress count
			this.ProgressTreeMoveNext();
			
			CFile dsdocfile = GetDatasourceDocFile(dsfolder, true);
			Stream dsstream = WrapWithStreamForWrite(dsdocfile);
			try
			{
				using (XmlTextWriter xmlwriter = CreateXmlWriter(dsstream))
				{
					xmlwriter.WriteStartElement("DataSourceDocument");
					dsdoc.DSINFO.Serialize(xmlwriter);
					xmlwriter.WriteEndElement();
					xmlwriter.Flush();
				}
			}
			finally { CloseStream(dsdocfile); }
			// abacus.dat is written only when the document has Abacus data; the view's cloud saves
			// straight to the stream rather than through an XML writer.
			if (dsdoc.AbacusData != null)
			{
				CFile abacusFile = GetAbacusDataFile(dsfolder, true);
				Stream abacusStream = WrapWithStreamForWrite(abacusFile);
				try
				{
					dsdoc.AbacusData.Cloud.Save(abacusStream);
				}
				finally { CloseStream(abacusFile); }
			}
			
            CFile dsobjfile = GetDatasourceObjFile(dsfolder, true);
			dsstream = WrapWithStreamForWrite(dsobjfile);
			try
			{
				using (XmlTextWriter xmlwriter = CreateXmlWriter(dsstream))
				{
					DataSourceWriter serializer = new DataSourceWriter(membersCollection);
					// Embedded data goes into datasource.obj only when the source is an
					// EmbeddedDataSource.
					serializer.SerializeEmbeddedData = (dsdoc.DataSource is EmbeddedDataSource);
					serializer.Write(dsdoc.DataSource, xmlwriter, scontext, SerializationType.DatasourceDefinition);
					xmlwriter.Flush();
				}
			}
			finally
			{
				// Runs in finally, so slicers and calculated members are cleared from the context
				// whether or not Write succeeds.
				scontext.ClearAllSlicers();
				scontext.ClearAllCalculatedMembers();
				CloseStream(dsobjfile);
			}

			this.ProgressTreeMoveNext();

			// Raw data is saved when SaveRawData is set and the source is local or embedded, or
			// when the parent information source is not independent, and never for a V1 source.
			// Example: SaveRawData false, dependent parent, not V1 gives true, so the raw data is
			// still written.
			bool shallSave = ((_saveRawData &&
				(dsdoc.DataSource.Local || dsdoc.DataSource is EmbeddedDataSource)) ||
				!dsdoc.Parent.IsIndependent) &&
				!dsdoc.IsDSV1;

			if (shallSave)
			{
				Prism.Runtime.Common.Serialization.Compound.CFilePlus cflocaldb = null;
				// An existing rawtable.dat is overwritten only when its stamp is older than the
				// document's LastSynced. On the file-time path the file's UTC ticks are compared,
				// so a file at 500 ticks with LastSynced 400 is left as it is.
				if (dsfolder.CFiles.Contains(FILENAME_DSRawData))
				{
					cflocaldb = dsfolder.CFiles[FILENAME_DSRawData] as Prism.Runtime.Common.Serialization.Compound.CFilePlus;
					if (olddsinfo != null)
						shallSave &= olddsinfo.SynchronizationInfo.LastSynced < dsdoc.SynchronizationInfo.LastSynced;
					else
						shallSave &= cflocaldb.LastModified.ToUniversalTime().Ticks <
							dsdoc.SynchronizationInfo.LastSynced;
				}
				else
				{
					// A missing raw-data file is created and always filled.
					cflocaldb = dsfolder.CreateFilePlus(FILENAME_DSRawData);
					shallSave = true;
				}
				if (shallSave)
				{ //Note: save the local database only if it's required...
					Stream dslocaldbstream = null;
					try
					{
						dslocaldbstream = WrapWithStreamForWrite(cflocaldb);
						dsdoc.DataSource.SaveLocalDatabase(dslocaldbstream);
						dslocaldbstream.Flush();
					}
					finally
					{
						CloseStream(cflocaldb);
					}
				}
			}
			else if ((!_saveRawData) && (dsfolder.CFiles.Contains(FILENAME_DSRawData)))
			{
				// Reached only when shallSave is false and SaveRawData is off. A file kept because
				// the parent is dependent is therefore not deleted here.
				dsfolder.DeleteCFilePlus(FILENAME_DSRawData);
			}

			this.ProgressTreeMoveNext();

			// The scope file exists only while the scope is not empty; an empty scope deletes any
			// stale file. Loading relies on the file's presence to decide whether to read a scope
			// and whether to create a scope progress node.
			if (!dsdoc.SynchronizationInfo.Scope.IsEmpty)
			{
				CFile scopefile = GetDatasourceScopeFile(dsfolder, true);
				Stream scopestream = WrapWithStreamForWrite(scopefile);
				try
				{
					using (XmlTextWriter xmlwriter = CreateXmlWriter(scopestream))
					{
						dsdoc.SynchronizationInfo.Scope.Serialize(xmlwriter);
						xmlwriter.Flush();
					}
				}
				finally { CloseStream(scopefile); }
			}
			else if (dsfolder.CFiles.Contains(FILENAME_DSScope))
				dsfolder.DeleteCFile(FILENAME_DSScope);

			this.ProgressTreeMoveNext();

			// Metadata is written only when the metadata cache is available. Its files come from
			// the cache entries for this data source's DID, and WriteIfOutdated decides whether
			// they are rewritten.
			if (_savePrismMetadata)
			{
				if (MetadataCache.IsAvailable)
				{
					RepositoryStorage repository = null;
					if (!_repositories.TryGetValue(dsfolder.Name, out repository))
						repository = new RepositoryStorage(this, dsfolder);
					repository.WriteIfOutdated(
						LanveRel.InformationSourceManager.Cache.MetadataCache.Instance.GetWrappedObjectsByDatasource(dsdoc.DID).GetFiles()
						);
				}
			}
			else if (dsfolder.CFolders.Contains("REPOSITORY"))
				dsfolder.DeleteCFolder("REPOSITORY");

            // Hashed folder name; WriteDataHost keeps it so the pruning pass does not delete this
            // folder.
            return dsfolder.Name;
		}

		/// <summary>
		/// Reads infosource.doc without the create flag. After building InfosourceInfo it reads one
		/// more node; if that node is "ISM.LD" it loads the login data, otherwise LoginData stays
		/// null.
		/// </summary>
		protected InfosourceInfo TryGetInfosourceInfo(CFolder isfolder)
		{
			CFile isdescfile = GetInfosourceDocFile(isfolder, false);
			Stream isdescstream = WrapWithStreamForRead(isdescfile);
			LoginData loginData = null;
			InfosourceInfo isinfo = null;
			try
			{
				using (XmlTextReader xmlreader = CreateXmlReader(isdescstream))
				{
					isinfo = new InfosourceInfo(xmlreader);
					xmlreader.Read();
					if (xmlreader.Name == "ISM.LD")
						loginData = new LoginData(xmlreader);
					isinfo.LoginData = loginData;
				}
			}
			finally { CloseStream(isdescfile); }
			return isinfo;
		}
		/// <summary>
		/// Reads the descriptor from datasource.doc and then attaches the Abacus view, which is
		/// read only after the descriptor stream is closed.
		/// </summary>
		protected DatasourceInfo TryGetDatasourceInfo(CFolder dsfolder)
		{
			CFile dsdescfile = GetDatasourceDocFile(dsfolder, false);
			Stream dsdescstream = WrapWithStreamForRead(dsdescfile);
			DatasourceInfo dsinfo = null;
			try
			{
				using (XmlTextReader xmlreader = CreateXmlReader(dsdescstream))
				{
					dsinfo = new DatasourceInfo(xmlreader);
				}
			}
			finally { CloseStream(dsdescfile); }
            dsinfo.AbacusData = TryGetAbacusData(dsfolder);
			return dsinfo;
		}

        /// <summary>
        /// Returns null when there is no abacus.dat. Otherwise it loads the saved cloud and returns
        /// its first view.
        /// </summary>
        protected View TryGetAbacusData(CFolder dsfolder)
        {
            if (!dsfolder.CFiles.Contains(FILENAME_AbacusData))
                return null;

            Stream stream;
           
                CFile abacusFile = GetAbacusDataFile(dsfolder, false);
                stream = WrapWithStreamForRead(abacusFile);

                View viewResult = null;
            try
            {
                var cloud = Cloud.Create(stream);
                viewResult = cloud.Views[0];
            }
            finally { CloseStream(abacusFile); }
            return viewResult;
        }
		/// <summary>
		/// Standalone read used by GetDatasource: it builds a new connection with its own session
		/// and a freshly generated serialization context, then fills dsinfo.Datasource.
		/// </summary>
		protected DatasourceInfo TryGetDatasource(CFolder dsfolder)
		{
			DatasourceInfo dsinfo = TryGetDatasourceInfo(dsfolder);
			UalConnection dsUalConnection = new UalConnection(); dsUalConnection.Session = new UalSession();
			SerializationContext scontext = _ism.SCMAP.GenerateSC();
			TryGetDatasource(dsfolder, dsinfo, dsUalConnection, scontext);
			return dsinfo;
		}
		/// <summary>
		/// Deserializes datasource.obj into dsinfo.Datasource over the given connection and
		/// context, and also returns it.
		/// </summary>
		protected DataSource TryGetDatasource(CFolder dsfolder, DatasourceInfo dsinfo, UalConnection parentConnection, SerializationContext scontext)
		{
			Stream stream = null;
			CFile cfDataSource = GetDatasourceObjFile(dsfolder, false);
			try
			{
				stream = WrapWithStreamForRead(cfDataSource);
				using (XmlTextReader xmlreader = CreateXmlReader(stream))
				{
                    if (dsinfo.AbacusData != null)
                    {
                        dsinfo.Datasource = DatasourceTools.CreateDatasource(dsinfo.AbacusData, parentConnection, ISMNames.GetUniqueName(dsinfo.AbacusData));
                    }
              
                    DataSourceReader reader = new DataSourceReader(parentConnection);
                    reader.DeserializeDefinition = true;
                    // The reader is told to deserialize the definition and is given a callback
                    // that returns true for every status.
                    dsinfo.Datasource = (DataSource)reader.Read(xmlreader, scontext, (status) => { return true; });
					// The datasource is tagged with the descriptor's DID.
					dsinfo.Datasource.Tag = dsinfo.DID;
				}
			}

            finally
			{
				CloseStream(cfDataSource);
				// Runs in finally: custom metadata for this session and DID is cleared from the
				// context map even when reading fails.
				_ism.SCMAP.ClearAllCustomMetadata(SSID, dsinfo.DID);
			}
			return dsinfo.Datasource;
		}

        #region Import Infosource/Datasource
		/// <summary>
		/// Reuses a manager document with the same id. Otherwise it builds a new
		/// InformationSourceDocument, taking login data first from the manager's login table, then
		/// from the file, then an empty record for that id. Returns true only when a new document
		/// was built.
		/// </summary>
		protected bool TryImportInfosource(CFolder isfolder, ISMLoadArgs args, out InformationSourceDocument result)
		{
			bool isnew = false;
			InfosourceInfo isinfo = TryGetInfosourceInfo(isfolder);
			result = _ism.GetInformationSource(isinfo.ID);
			if (result == null)
			{
				if (args.PromptImportNewInfosource(isinfo))
				{
					if (_ism.LDT.HasLoginData(isinfo.ID))
						isinfo.LoginData = _ism.LDT[isinfo.ID];
					else if (isinfo.LoginData == null)
						isinfo.LoginData = LoginData.CreateEmptyFor(isinfo.ID);
					result = new InformationSourceDocument(_ism, isinfo);
					isnew = true;
				}
			}
			return isnew;
		}
		/// <summary>
		/// Brings one saved data source into the manager. A new one gets a fresh document; an
		/// existing one is merged when it is Abacus-based, its Abacus view or raw data is older
		/// than the file's, or its LastModified differs. Always ends the context session for this
		/// DID, except on the assert return.
		/// </summary>
		protected void TryImportDatasource(InformationSourceDocument isdoc, CFolder dsfolder, ISMLoadArgs args, DatasourceInfo dsinfo, out DataSourceDocument result)
		{
			result = null;
			// Raw data can be imported only when rawtable.dat is present.
			bool willimport = dsfolder.CFiles.Contains(FILENAME_DSRawData);
			bool shouldMerge = false;
			bool shouldUpdateAbacus = false;
			
			//update attached datasource progress count
			this.ProgressTreeMoveNext();

			result = _ism.GetDataSource(dsinfo.DID);
			if (result != null)
			{
				// An existing data source stays under the information source it already belongs
				// to, not the folder's one.
				isdoc = result.Parent;
				// Raw data is reloaded only when the file's sync time is later. Example: existing
				// LastSynced 300 and file 250 means no reload, even though the file exists.
				willimport &= result.SynchronizationInfo.LastSynced < dsinfo.SynchronizationInfo.LastSynced;
				// The saved Abacus view is used only when the existing document has none or an
				// older LastUpdatedTime; otherwise it is dropped before the merge.
				shouldUpdateAbacus = ((dsinfo.AbacusData != null) && 
					((result.AbacusData == null) || (result.AbacusData.LastUpdatedTime < dsinfo.AbacusData.LastUpdatedTime)));
				if (!shouldUpdateAbacus)
				    dsinfo.AbacusData = null;
				if (result.IsAbacus || shouldUpdateAbacus || willimport || !(result.LastModified == dsinfo.LastModified))
					shouldMerge = true;
			}

			UalConnection parentUalConnection = isdoc.UalConnection;
			// For a merge, the datasource read from the file gets its own connection copy and a
			// new session rather than the parent's live connection.
			if (shouldMerge)
			{
				parentUalConnection = new UalConnection(isdoc.UalConnection.ConnectionInfo);
				parentUalConnection.Session = new UalSession();
			}
			// The context for this session and DID is fetched here and released by SCMAP.End at
			// the end of the method.
			SerializationContext context = this._ism.SCMAP.Get(SSID, dsinfo.DID);
			TryGetDatasource(dsfolder, dsinfo, parentUalConnection, context);
			// No existing document: one is created from the file, set to manual synchronization,
			// and its raw data is always loaded.
			if (result == null)
			{
				// imported datasource from shared source should not initially sync
				dsinfo.SynchronizationInfo.SyncMode = SyncInfo.SynchronizationMode.Manual;
				result = DataSourceDocument.CreateDatasource(isdoc, dsinfo);
				willimport = true;
			}

			if (!ErrorReporting.Assert(result != null, "ISMStorage", "TryImportDatasource", "No Result Datasource Created"))
				return;

			this.ProgressTreeMoveNext();

			Prism.Runtime.Common.Serialization.Compound.CFile cfDatasourceLocalDB;
			// A connected data source is disconnected while the local database is replaced, then
			// reconnected.
			if ((willimport) && (result != null) && (dsfolder.CFiles.TryGetValue(FILENAME_DSRawData, out cfDatasourceLocalDB)))
			{
				bool shouldReconnect = false;
				if (result.IsConnected)
				{
					result.DataSource.Disconnect();
					shouldReconnect = true;
				}
				try
				{
					result.DataSource.LoadLocalDatabase(WrapWithStreamForRead(cfDatasourceLocalDB));
				}
				finally { CloseStream(cfDatasourceLocalDB); }
				if (shouldReconnect)
					result.DataSource.Connect();
			}
			if ((result != null) && dsfolder.CFiles.Contains(FILENAME_DSScope))
			{
				// This progress step happens only when a scope file exists, matching the optional
				// "(Scope)" node created in CreateDatasourceProgressNodesForLoad.
				this.ProgressTreeMoveNext();
				// The saved scope is read into dsinfo only for a merge; a newly created document
				// skips it.
				if (shouldMerge)
				{
					CFile scopefile = GetDatasourceScopeFile(dsfolder, false);
					Stream scopestream = WrapWithStreamForRead(scopefile);
					try
					{
						using (XmlTextReader xmlreader = CreateXmlReader(scopestream))
						{
							dsinfo.SynchronizationInfo.Scope.Deserialize(xmlreader, result.Parent.UalSession, result);
						}
					}
					finally { CloseStream(scopefile); }
				}
			}
			if (shouldMerge)
			{
				// The temporary datasource read from the file is disposed once its content has
				// been merged into the existing document.
				DataSourceDocument.MergeDatasources(result, dsinfo, SSID, true, true);
				dsinfo.Datasource.Dispose();
			}
			_ism.SCMAP.End(SSID, dsinfo.DID);
		}
		#endregion

		#region Progress Tree
		protected ProgNode CreateDatasourceProgNode(ProgNode parent, string dsTitle, string caption)
		{
            return parent.CreateChild(caption, dsTitle, ReportNodeType_Datasource, PROGRESS_DS_TAG);
        }

		/// <summary>
		/// Nodes for loading: "(Cache)" and "(Raw Data)" always, "(Scope)" only when the scope file
		/// exists, and "(Metadata)" only when the repository is imported. The matching moves are
		/// made in TryImportDatasource and LoadDataHost.
		/// </summary>
		private void CreateDatasourceProgressNodesForLoad(CFolder dsfolder, DatasourceInfo dsinfo, bool shouldImportRepository)
		{
            this.ProgressTree_CreateNode("(Cache)", dsinfo.Title, ReportNodeType_Datasource);
            this.ProgressTree_CreateNode("(Raw Data)", dsinfo.Title, ReportNodeType_Datasource);
			if (dsfolder.CFiles.Contains(FILENAME_DSScope))
				this.ProgressTree_CreateNode("(Scope)", dsinfo.Title, ReportNodeType_Datasource);
			if (shouldImportRepository)
				this.ProgressTree_CreateNode("(Metadata)", dsinfo.Title, ReportNodeType_Datasource);
		}
		/// <summary>
		/// Saving always creates all four nodes, because WriteDatasource moves past all four
		/// whatever the data source contains.
		/// </summary>
		private void CreateDatasourceProgressNodesForSave(DataSourceDocument dsdoc)
		{
            this.ProgressTree_CreateNode("(Cache)", dsdoc.Title, ReportNodeType_Datasource);
            this.ProgressTree_CreateNode("(Raw Data)", dsdoc.Title, ReportNodeType_Datasource);
            this.ProgressTree_CreateNode("(Scope)", dsdoc.Title, ReportNodeType_Datasource);
            this.ProgressTree_CreateNode("(Metadata)", dsdoc.Title, ReportNodeType_Datasource);
		}
		#endregion
		#region Properties
		/// <summary>
		/// Read by WriteInfosource at write time; it does not affect documents already written.
		/// </summary>
		public bool SaveLogin
		{
			get { return _saveLogin; }
			set { _saveLogin = value; }
		}
		/// <summary>
		/// Read by WriteDatasource for each data source.
		/// </summary>
		public bool SaveRawData
		{
			get { return _saveRawData; }
			set { _saveRawData = value; }
		}
		/// <summary>
		/// Read by WriteDatasource for each data source.
		/// </summary>
		public bool SavePrismMetadata
		{
			get { return _savePrismMetadata; }
			set { _savePrismMetadata = value; }
		}
		#endregion

		#region Read/Write DataHost
		public bool IsValidISMStorage()
		{
			return this.CFolders.Contains(FOLDER_ISMRoot);
		}
		/// <summary>
		/// A source file is valid only when the base check passes and the ISM root folder exists.
		/// </summary>
		public override bool IsValidSourceFile()
		{
			return base.IsValidSourceFile() && IsValidISMStorage();
		}
		/// <summary>
		/// Resolves the folder without the create flag and returns a descriptor whose Datasource
		/// has been deserialized on a new connection.
		/// </summary>
		public DatasourceInfo GetDatasource(string infosourceId, string datasourceId)
		{
			CFolder dsfolder = GetDatasourceFolder(infosourceId, datasourceId, false);
			return TryGetDatasource(dsfolder);
		}
		/// <summary>
		/// Writes with a consumers map built without collecting members.
		/// </summary>
		protected void WriteDataHost(IDataHost datahost)
		{
			WriteDataHost(datahost, null);
		}
		/// <summary>
		/// Requires a connected storage. Writes every information source and data source in the
		/// map, then prunes in two passes: first information-source folders, then data-source
		/// folders, keeping those written in this run or whose stored id the map still contains.
		/// </summary>
		protected void WriteDataHost(IDataHost datahost, ConsumersMap consumersmap)
		{
			PrismNullArgumentException.VerifyNotNull(datahost, "datahost");
			if (!this.Connected)
				throw new InvalidOperationException("Cannot Write data-host to disconnected storage");
			if (consumersmap == null)
				consumersmap = new ConsumersMap(datahost, false);

			string foldername;
			Dictionary<string, DataSourceDocument> writtenDatasources = new Dictionary<string, DataSourceDocument>();
			Dictionary<string, InformationSourceDocument> writtenInfosources = new Dictionary<string, InformationSourceDocument>();
			// Information sources are written before data sources, and their folder names are
			// recorded for the first pruning pass.
			foreach (InformationSourceDocument isdoc in consumersmap.Infosources)
			{
				foldername = WriteInfosource(isdoc);
				writtenInfosources[foldername] = isdoc;
			}

			SerializationContext scontext = null;
			foreach (DataSourceDocument dsdoc in consumersmap.Datasources)
			{
				CreateDatasourceProgressNodesForSave(dsdoc);
				try
				{
					// Each data source is written inside its own SCMAP session, which is ended in
					// finally even if the write throws.
					scontext = _ism.SCMAP.Begin(SSID, dsdoc.DID);
					foldername = WriteDatasource(dsdoc, scontext, null);
				}
				finally { _ism.SCMAP.End(SSID, dsdoc.DID); }
				writtenDatasources[foldername] = dsdoc;
				this.ProgressTreeMoveNext();
			}

			CFolder ismroot = ISMRoot;
			List<CFolder> obsoleteFolders = new List<CFolder>();
			// An unwritten folder is marked obsolete when its descriptor yields null or an id the
			// map does not contain.
			for (int i = 0; i < ismroot.CFolders.Count; i++)
			{
				if (!writtenInfosources.ContainsKey(ismroot.CFolders[i].Name))
				{
					InfosourceInfo isinfo = TryGetInfosourceInfo(ismroot.CFolders[i]);
					if (isinfo == null || !consumersmap.ContainsInfosource(isinfo.ID))
						obsoleteFolders.Add(ismroot.CFolders[i]);
				}
			}
			// Removal happens after the scan, so the folder list is not changed while it is being
			// indexed.
			for (int i = 0; i < obsoleteFolders.Count; i++)
				RemoveInfosource(obsoleteFolders[i]);
			obsoleteFolders.Clear();

			// The second pass walks data-source folders in the information-source folders that
			// survived the first pass.
			for (int i = 0; i < ismroot.CFolders.Count; i++)
			{
				for (int j = 0; j < ismroot.CFolders[i].CFolders.Count; j++)
				{
					CFolder dsfolder = ismroot.CFolders[i].CFolders[j];
					if (!writtenDatasources.ContainsKey(dsfolder.Name))
					{
						DatasourceInfo dsinfo = TryGetDatasourceInfo(dsfolder);
						if (dsinfo == null || !consumersmap.ContainsDatasource(dsinfo.DID))
							obsoleteFolders.Add(dsfolder);
					}
				}
			}
			for (int i = 0; i < obsoleteFolders.Count; i++)
				RemoveDatasource(obsoleteFolders[i]);
		}
		/// <summary>
		/// Clears the whole ISM tree, then writes just this data source and its parent information
		/// source, with a newly generated context.
		/// </summary>
		public void RewriteDatasource(DataSourceDocument dsdoc)
		{
			PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
			if (!this.Connected)
				throw new InvalidOperationException("Cannot Write datasource to disconnected storage");
			RemoveISM();
			WriteInfosource(dsdoc.Parent);
			WriteDatasource(dsdoc, _ism.SCMAP.GenerateSC(), null);
		}
		/// <summary>
		/// Imports every information source and its data sources in folder order. It returns false
		/// and sets Canceled when a document cannot be produced, and returns false without setting
		/// Canceled when a progress move reports it should stop.
		/// </summary>
		public bool LoadDataHost(ISMLoadArgs args, IDataHost datahost)
		{
			PrismNullArgumentException.VerifyNotNull(args, "args");
			if (!this.Connected)
				throw new InvalidOperationException("Cannot Write datasource to disconnected storage");

			CFolder ismroot = ISMRoot;
			for (int i = 0; i < ismroot.CFolders.Count; i++)
			{
				// The root is read again through the property on each pass.
				CFolder isfolder = ISMRoot.CFolders[i];
				InformationSourceDocument isdoc;
				TryImportInfosource(isfolder, args, out isdoc);
				if (isdoc == null)
				{
					args.Canceled = true;
					return false;
				}
				for (int j = 0; j < isfolder.CFolders.Count; j++)
				{
					CFolder dsfolder = isfolder.CFolders[j];
					// Asked once per data source, before its progress nodes are created, so the
					// optional "(Metadata)" node matches the later import decision.
					bool shouldImportRepository = args.ShouldImportRepository();
					DatasourceInfo dsinfo = TryGetDatasourceInfo(dsfolder);
					CreateDatasourceProgressNodesForLoad(dsfolder, dsinfo, shouldImportRepository);
					DataSourceDocument dsdoc;
					TryImportDatasource(isdoc, dsfolder, args, dsinfo, out dsdoc);
					if (dsdoc == null)
					{
						args.Canceled = true;
						return false;
					}
					if (shouldImportRepository)
					{
						if (!this.ProgressTreeMoveNext())
							return false;
						// Loads repository objects from this data source's folder with default
						// load arguments.
						new RepositoryStorage(this, dsfolder).LoadRepositoryObjects(new RepositoryStorage.RepositoryLoadArgs());
					}
					if (!this.ProgressTreeMoveNext())
						return false;
				}
			}
			return true;
		}
		#endregion

		#region Nested Types
		/// <summary>
		/// Index of the data sources of a host, keyed by DID, and of their parent information
		/// sources. An information source appears only through one of its data sources. When asked,
		/// it also caches the non-calculated members each data source's consumers use.
		/// </summary>
		public class ConsumersMap
		{
			private Dictionary<string, DataSourceDocument> _dsdocs;
			private Dictionary<string, InformationSourceDocument> _isdocs;
			private Dictionary<string, AssignableDictionary> _dsdidToMembers;

			public ConsumersMap(IDataHost dataHost, bool collectMembers)
			{
				PrismNullArgumentException.VerifyNotNull(dataHost, "dataHost");
				DataHost = dataHost;
				IsMemberCollected = collectMembers;
				_dsdocs = new Dictionary<string, DataSourceDocument>();
				_isdocs = new Dictionary<string, InformationSourceDocument>();
				_dsdidToMembers = new Dictionary<string, AssignableDictionary>();
				// A parent shared by several data sources is stored once, because entries are
				// overwritten by DID.
				foreach (DataSourceDocument dsdoc in dataHost.DataSources)
				{
					_dsdocs[dsdoc.DID] = dsdoc;
					_isdocs[dsdoc.Parent.DID] = dsdoc.Parent;
				}
				if (collectMembers)
					CollectMembers();
			}
			/// <summary>
			/// Groups the assignables of each consumer by the DID of its data source. It then
			/// drills each group with CheckMember to build one member dictionary per data source.
			/// </summary>
			private void CollectMembers()
			{
				Dictionary<string, AssignableCollection> assignablesByDatasource = new Dictionary<string, AssignableCollection>();
				DataSourceDocument dsdoc;
				AssignableCollection assignables;
				IAssignableEnumerator consumerAssignables;
				foreach (IDatasourceConsumer consumer in DataHost.DatasourceConsumers)
				{
					// Consumers with no data-source DID are skipped.
					if (string.IsNullOrEmpty(consumer.DataSourceDID))
						continue;
					dsdoc = consumer.DataSourceDocument;
					if (!assignablesByDatasource.TryGetValue(dsdoc.DID, out assignables))
					{
						assignables = new AssignableCollection();
						assignablesByDatasource.Add(dsdoc.DID, assignables);
					}
					consumerAssignables = CollectMetadata(consumer);
					if (consumerAssignables != null)
					{
						foreach (IAssignable assignable in (IEnumerable<IAssignable>)consumerAssignables)
						{
							// An assignable from another data source is reported and left out of
							// the group.
							if (DataSourceDocument.GetDatasourceId(assignable) != dsdoc.DID)
								ErrorReporting.Assert(false, "ISMStorage.ctor", "ISMStorage", "ctor",
									consumer.GetType().Name + " has data from two different datasources",
									"it's defined with " + dsdoc.DID + " but also has data from " + DataSourceDocument.GetDatasourceId(assignable));
							else
								assignables.Add(assignable);
						}
					}
				}

				// The seeker passes the group's member dictionary to CheckMember as its first
				// extra argument.
				IAssignableSeeker<IMember> seeker = new IAssignableSeeker<IMember>(new GenericHandler<IMember>(CheckMember), true);
				foreach (KeyValuePair<string, AssignableCollection> entry in assignablesByDatasource)
				{
					AssignableDictionary members = new AssignableDictionary();
					seeker.Drill(entry.Value, new object[] { members });
					_dsdidToMembers.Add(entry.Key, members);
				}
			}
			/// <summary>
			/// Returns null when reading the consumer's assignables throws; the exception is
			/// reported, and collection moves on to the other consumers.
			/// </summary>
			private IAssignableEnumerator CollectMetadata(IDatasourceConsumer dsconsumer)
			{
				IAssignableEnumerator result = null;
				try
				{
					result = dsconsumer.AssignablesEnumerator;
				}
				catch (Exception ex)
				{
					ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "ConsumersMap.CollectMembers." + dsconsumer.GetType().Name));
				}
				return result;
			}

			public bool IsMemberCollected { get; private set; }
			public IDataHost DataHost { get; private set; }
			public IEnumerable<InformationSourceDocument> Infosources
			{
				get { return _isdocs.Values; }
			}
			public IEnumerable<DataSourceDocument> Datasources
			{
				get { return _dsdocs.Values; }
			}

			/// <summary>
			/// Begins one serialization session per data source under the given id, seeded with
			/// that data source's cached members.
			/// </summary>
			public void BeginSerializationSession(string ssid, bool addDatasourceMetadata)
			{
				InformationSourceManagerDocument ism = InformationSourceManagerDocument.GetManager();
				PrismNullArgumentException.VerifyNotNullOrEmpty(ssid, "ssid");
				foreach (KeyValuePair<string, DataSourceDocument> entry in _dsdocs)
					ism.SCMAP.Begin(ssid, entry.Value.DID, addDatasourceMetadata, GetCachedMembers(entry.Key));
			}
			/// <summary>
			/// Gives an empty dictionary when no members were collected for the DID, so callers
			/// never receive null.
			/// </summary>
			public AssignableDictionary GetCachedMembers(string dsdid)
			{
				AssignableDictionary members = null;
				if (!_dsdidToMembers.TryGetValue(dsdid, out members))
					members = new AssignableDictionary();
				return members;
			}
			public bool ContainsInfosource(string isdid)
			{
				return _isdocs.ContainsKey(isdid);
			}
			public bool ContainsDatasource(string dsdid)
			{
				return _dsdocs.ContainsKey(dsdid);
			}
			/// <summary>
			/// Adds a member once, by UniqueID. Null and calculated members are skipped, and so is
			/// a member whose data source differs from that of the first member already stored,
			/// which is reported.
			/// </summary>
			private static void CheckMember(IMember member, params object[] args)
			{
				if (!ShouldCacheMember(member))
					return;
				AssignableDictionary members = args[0] as AssignableDictionary;
				if (members.Contains(((IAssignable)member).UniqueID))
					return;
				if (((DictionaryBase)members).Count > 0 &&
					((IMetadataElement)(IMember)members[0]).ParentDataSource != ((IMetadataElement)member).ParentDataSource)
				{
					ErrorReporting.Assert(false, "ISMStorage.CheckMember", "ISMStorage", "CheckMember",
						"member from different datasource was requested for cache.",
						string.Concat("already defined with ", ((IMetadataElement)(IMember)members[0]).ParentDataSource.TableSchema,
							" and requested to add ", ((IMetadataElement)member).ParentDataSource.Tag));
					return;
				}
				members.Add((IAssignable)member);
			}
			private static bool ShouldCacheMember(IMember member)
			{
				if (member == null)
					return false;
				return !(member is CalculatedMember);
			}
		}

		/// <summary>
		/// Options and state for LoadDataHost: the host title, the repository load arguments, the
		/// cancel flag, and the answers to import prompts.
		/// </summary>
		public class ISMLoadArgs
		{
			private string _hostTitle;
			private bool _canceled;
			private RepositoryStorage.RepositoryLoadArgs _repargs;
			/// <summary>
			/// Read by ShouldImportRepository; PromptImportNewDatasource sets it to true.
			/// </summary>
			private bool _importRepository = true;

			public ISMLoadArgs(string hostTitle, RepositoryStorage.RepositoryLoadArgs repargs)
			{
				PrismNullArgumentException.VerifyNotNull(repargs, "repargs");
				PrismNullArgumentException.VerifyNotNullOrEmpty(hostTitle, "_hostTitle");
				_hostTitle = hostTitle;
				_repargs = repargs;
			}
			public bool Canceled
			{
				get { return _canceled; }
				internal set { _canceled = value; }
			}
			public RepositoryStorage.RepositoryLoadArgs RepArgs
			{
				get { return _repargs; }
			}
			public string HostTitle
			{
				get { return _hostTitle; }
			}
			internal bool ShouldImportRepository()
			{
				return _importRepository;
			}
			internal bool PromptImportNewInfosource(InfosourceInfo isinfo)
			{
				return true;
			}
			internal bool PromptImportNewDatasource(DatasourceInfo dsinfo)
			{
				_importRepository = true;
				return true;
			}
			/// <summary>
			/// Returns true without asking when there is no active environment; otherwise it shows
			/// the NewerDatasourceAttached dialog modally and returns true only for Yes.
			/// </summary>
			internal bool PromptAttachedIsNewer(NewerDatasourceAttached.Args args)
			{
				if (ApplicationInstance.Instance.ActiveEnvironment == null)
					return true;
				return ApplicationInstance.Instance.ActiveEnvironment.FrameManager.ShowFloatingModal(
					typeof(NewerDatasourceAttached), new object[] { args }).DialogResult == System.Windows.Forms.DialogResult.Yes;
			}
		}

		/// <summary>
		/// Folder-not-found exception specific to information-source folders.
		/// </summary>
		public class ExpectedInfosourceFolderNotFound : CFolderNotFoundException
		{
			public ExpectedInfosourceFolderNotFound()
			{ }
			public ExpectedInfosourceFolderNotFound(string msg)
				: base(msg)
			{ }
		}

		/// <summary>
		/// Folder-not-found exception specific to data-source folders.
		/// </summary>
		public class ExpectedDatasourceFolderNotFound : CFolderNotFoundException
		{
			public ExpectedDatasourceFolderNotFound()
			{ }
			public ExpectedDatasourceFolderNotFound(string msg)
				: base(msg)
			{ }
		}
		#endregion
	}
}
