/*
 * Stores each data source document as an XML element in Storage, keyed by the data source's DID,
 * and rebuilds documents from those elements at load. Writing serialises a DataSourceDocument
 * element into a memory stream and parses it back into an XElement for Storage, under a shared
 * lock. The element holds the data source info, the information source info with login data, then
 * either Abacus cloud XML or the serialised DataSource, then an optional sync scope. Loading walks
 * every stored id and reads the elements back in the same order. It reuses or creates the parent
 * information source document and reports each failure without stopping the rest. With Storage
 * unset, CanRead and CanWrite are false, so loading and saving do nothing.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.AES.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Serialization;

#endregion

namespace LanveRel.InformationSourceManager
{
    public static class LocalManagerService
    {
        static LocalManagerService()
        {
            // The single lock object serialises all writes to Storage. Reads do not take it.
            locker = new object();
        }

        /// <summary>
        /// False while Storage is null, which turns every write into a silent no-op.
        /// </summary>
        private static Boolean CanWrite
        {
            get 
            { 
                if (Storage == null)
                    return false;
                return Storage.CanWrite; 
            }
        }

        private static Boolean CanRead
        {
            get 
            { 
                if (Storage == null)
                    return false;
                return Storage.CanRead; 
            }
        }

        /// <summary>
        /// The element order written here is exactly what LoadDatasourceCore and
        /// ReadDatasourceInfoCore read back, so both must change together. When a view is given,
        /// its cloud XML is written and dsource is ignored.
        /// </summary>
        private static void WriteDatasourceBody(InfosourceInfo isinfo, LoginData loginData, DatasourceInfo dsinfo, View view, DataSource dsource, SyncInfo syncinfo, XmlTextWriter writer)
        {
            writer.WriteStartElement("DataSourceDocument");
            dsinfo.Serialize(writer);
            writer.WriteStartElement("InformationSource");
            isinfo.Serialize(writer);
            loginData.Serialize(writer);
            writer.WriteEndElement();
            if (view != null)
            {
                writer.WriteStartElement("Datasource.AbacusData");
                view.Cloud.GetXml().WriteTo(writer);
                writer.WriteEndElement();
            }
            else if (dsource != null)
            {
                writer.WriteStartElement("DatasourceObject");
                // Embedded data and the metadata declaration are left out, so only the data source
                // definition is stored.
                DataSourceWriter dsw = new Prism.Libraries.QuestionComposition.Serialization.DataSourceWriter();
                {
                    dsw.SerializeEmbeddedData = false;
                    dsw.SerializeMetadataDeclaration = false;
                }
                dsw.Write(dsource, writer, InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC(), Prism.Libraries.QuestionComposition.Serialization.SerializationType.CopyLocation);
                writer.WriteEndElement();
            }
            // The sync scope is written only when sync info exists. Loading checks for a SyncScope
            // element before reading one.
            if (syncinfo != null)
                syncinfo.Scope.Serialize(writer);
            writer.WriteEndElement();
            writer.Flush();
        }

        private static void WriteDatasource(DataSourceDocument dsdoc)
        {
            // A null document is ignored. All other parts come from the document and its parent
            // information source.
            if (dsdoc == null)
                return;
            WriteDatasource(dsdoc.Parent.ISDATA, dsdoc.Parent.LoginData, dsdoc.DSINFO, dsdoc.AbacusData, dsdoc.DataSource, dsdoc.SynchronizationInfo);
        }

        private static object locker;
        private static void WriteDatasource(InfosourceInfo isinfo, LoginData loginData, DatasourceInfo dsinfo, View view, DataSource dsource, SyncInfo syncinfo)
        {
            // Returns silently when Storage is missing or not writable.
            if (!CanWrite)
                return;
            lock (locker)
            {
                XElement element;
                XmlTextReader reader = null;
                XmlTextWriter writer = null;
                try
                {
                    // Storage takes an XElement, so the XML is written to memory and then parsed
                    // back into an element.
                    using (var memoryStream = new MemoryStream())
                    {
                        writer = memoryStream.CreateXmlWriter();
                        WriteDatasourceBody(isinfo, loginData, dsinfo, view, dsource, syncinfo, writer);
                        writer.Flush();
                        memoryStream.Position = 0;  //sometimes the stream is being read at position != 0
                        reader = memoryStream.CreateXmlReader();
                        element = XElement.Load(reader);
                    }

                    // Stored under the data source's DID, the same key LoadDatasource and
                    // RemoveCore use.
                    Storage.SetDatasource(dsinfo.DID, element);
                }
                catch (Exception exception)
                {
                    // Failures are reported and swallowed, so callers never learn that a save
                    // failed.
                    ErrorReporting.ReportException(new PrismExceptionWrap(exception, true, "LocalManagerService.WriteDatasourceCore"));
                }
                finally
                {
                    // Writer and reader are closed in finally, whether or not the write succeeded.
                    if (writer != null) writer.Close();
                    if (reader != null) reader.Close();
                }
            }
        }

        private static void WriteInfosourceCore(InformationSourceDocument isdoc)
        {
            // Only children that are data source documents are written; other child types are
            // skipped.
            for (Int32 i = 0; i < isdoc.Children.Count; i++)
            {
                DataSourceDocument dsdoc = isdoc.Children[i] as DataSourceDocument;

                if (dsdoc != null)
                {
                    WriteDatasource(dsdoc);
                }
            }
        }

        private static void WriteAllCore()
        {
            // Saves every data source of every information source under the manager.
            InformationSourceManagerDocument ism = InformationSourceManagerDocument.GetManager();

            for (Int32 i = 0; i < ism.Children.Count; i++)
            {
                InformationSourceDocument isdoc = ism.Children[i] as InformationSourceDocument;

                if (isdoc != null)
                {
                    WriteInfosourceCore(isdoc);
                }
            }
        }
        
        /// <summary>
        /// Reads in the same order WriteDatasourceBody writes: data source info, information source
        /// info, login data, then the Abacus or DatasourceObject payload, then an optional
        /// SyncScope. Each reader.Read() moves past the part just consumed.
        /// </summary>
        private static DataSourceDocument LoadDatasourceCore(InformationSourceManagerDocument ism, XmlTextReader reader)
        {
            DatasourceInfo dsinfo = new DatasourceInfo(reader);
            reader.Read();

            InfosourceInfo isinfo = new InfosourceInfo(reader);
            reader.Read();

            isinfo.LoginData = new LoginData(reader);
            reader.Read();

            // A DID that is already loaded throws. LoadDatasource reports the error and the
            // existing document is left as it is.
            if (ism.GetDataSource(dsinfo.DID) != null)
            {
                throw DataSourceAlreadyExistsException.Generate(dsinfo.DID);
            }

            DataSourceDocument dsdoc = null;
            InformationSourceDocument parentISDoc = null;

            // Data sources of one information source share a single parent document: the first
            // load creates it under the manager, and later loads with the same id reuse it.
            if (ism.Children.ContainsKey(isinfo.ID))
            {
                parentISDoc = ism.GetInformationSource(isinfo.ID);
            }
            else
            {
                parentISDoc = new InformationSourceDocument(ism, isinfo);
            }

            // Abacus data: only the first view of the stored cloud is used, and the data source is
            // rebuilt from it over the parent's UAL connection.
            if (reader.Name.Equals("Datasource.AbacusData"))
            {
                reader.Read();
                using (XmlReader subTreeReader = reader.ReadSubtree())
                {
                    Cloud cloud = Cloud.Create(subTreeReader);
                    dsinfo.AbacusData = cloud.Views[0];
                }
                dsinfo.Datasource = DatasourceTools.CreateDatasource(dsinfo.AbacusData, parentISDoc.UalConnection, dsinfo.DID);
                reader.Read();
                reader.Read();//step into the sync info as well
            }
            else if (reader.Name.Equals("DatasourceObject"))
            {
                reader.Read();
                var dsr = new DataSourceReader(parentISDoc.UalConnection);
                dsinfo.Datasource = dsr.Read(reader, Documents.InformationSourceManagerDocument.GetManager().SCMAP.GenerateSC()) as DataSource;

                reader.Read();
            }
            // The DID is put in the data source's Tag.
            dsinfo.Datasource.Tag = dsinfo.DID;


            dsdoc = new DataSourceDocument(parentISDoc, dsinfo);

            // The sync scope is read only when the next element is SyncScope; otherwise the
            // document keeps its default scope.
            if (reader.Name.Equals("SyncScope"))
                dsinfo.SynchronizationInfo.Scope.Deserialize(reader, parentISDoc.UalSession, dsdoc);

            reader.Read();
            return dsdoc;
        }

        private static DataSourceDocument LoadDatasource(String dsdid)
        {
            // An empty id, or an id with no stored element, gives null without any error.
            if (String.IsNullOrEmpty(dsdid)) return null;

            InformationSourceManagerDocument ism = 
                InformationSourceManagerDocument.GetManager();

            DataSourceDocument dsdoc = null;

            XmlTextWriter writer = null;
            XmlTextReader reader = null;
            try
            {
                XElement element = Storage.GetDatasource(dsdid);
                if (element == null)
                    return null;

                // The stored element is written back to memory so the reader-based parsing in
                // LoadDatasourceCore can run over it.
                using (var memoryStream = new MemoryStream())
                {
                    writer = memoryStream.CreateXmlWriter();
                    element.Save(writer);
                    writer.Flush();
                    memoryStream.Position = 0;  //sometimes the stream is being read at position != 0
                    reader = memoryStream.CreateXmlReader();
                    // Moves the reader onto the first node before parsing starts.
                    reader.Read();
                    dsdoc = LoadDatasourceCore(ism, reader);
                }
            }
            catch (Exception exception)
            {
                // On any error this reports and returns null, since dsdoc is assigned only after
                // LoadDatasourceCore succeeds.
                ErrorReporting.ReportException(new PrismExceptionWrap(exception, true, "LocalManagerService.LoadDatasourceCore"));
            }
            finally
            {
                if (writer != null) writer.Close();
                if (reader != null) reader.Close();
            }
            return dsdoc;
        }

        private static void LoadCore()
        {
            if (!CanRead) return;

            // One handler is used for all stored ids, so one failing entry does not stop the rest
            // from loading.
            ExceptionHandler exceptionHandler = new
                ExceptionHandler("Ism.Load", true, true);

            NullHandler handler = null;
            string dsdid = null;

            IEnumerator<String> enumerator = Storage.DatasourceIds.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    dsdid = enumerator.Current;

                    // The lambda is created once and reused. It captures the variable dsdid, not
                    // its value, and reads it when it runs, so each run loads the id set just
                    // before.
                    exceptionHandler.RunSafe(handler ?? (handler = () =>
                    {
                        LoadDatasource(dsdid);
                    }));
                }
            }
            finally
            {
                // The enumerator is disposed even if loading throws.
                enumerator.Dispose();
            }
        }

        #region Codes for quickly reading datasource DatasourceInfo and InformationSource
        /// <summary>
        /// Reads only the data source and information source info, plus Abacus data when present,
        /// without creating documents or checking for duplicates. It expects the same element order
        /// as LoadDatasourceCore.
        /// </summary>
        internal static void ReadDatasourceInfoCore(XmlTextReader reader, 
            out DatasourceInfo dsinfo, out InfosourceInfo isinfo)
        {
            dsinfo = null;
            isinfo = null;
            InformationSourceManagerDocument ism = InformationSourceManagerDocument.GetManager();

            dsinfo = new DatasourceInfo(reader);
            reader.Read();

            isinfo = new InfosourceInfo(reader);
            reader.Read();

            isinfo.LoginData = new LoginData(reader);
            reader.Read();

            if (reader.Name.Equals("Datasource.AbacusData"))
            {
                reader.Read();
                using (XmlReader subTreeReader = reader.ReadSubtree())
                {
                    Cloud cloud = Cloud.Create(subTreeReader);
                    dsinfo.AbacusData = cloud.Views[0];
                }
                reader.Read();
                reader.Read();//step into the sync info as well
            }
        }

        /// <summary>
        /// Every read, write and removal goes through this store. Leaving it null disables all of
        /// them.
        /// </summary>
        public static IISS Storage { get; set; }
        #endregion

        public static Boolean IsReadonly { get; set; }
        public static Boolean IsAvailable
        {
            get { return CanRead; }
        }

        #region Public Load/Save/Remove

        /// <summary>
        /// Retreives an Infosource from the InformationSourceManager (if any)
        /// </summary>
        public static InformationSourceDocument GetInfosource(String provider, String server, String database, String user)
        {
            if (String.IsNullOrEmpty(provider) || String.IsNullOrEmpty(database)) 
                return null;

            InformationSourceManagerDocument ism = InformationSourceManagerDocument.GetManager();
            var q = from infoSource in ism.Children.OfType<InformationSourceDocument>()
                    where infoSource.IsOf(provider, server, database, user)
                    select infoSource;
            return q.FirstOrDefault();
        }

        public static void Load()
        {
            // Skipped when Storage is missing or unreadable; otherwise runs LoadCore through
            // AppTools.RunCultureSafe.
            if (!CanRead)
                return;
            AppTools.RunCultureSafe(LoadCore);
        }

        public static void WriteToDatasourceFiles(Cloud cloud)
        {
            PrismNullArgumentException.VerifyNotNull(cloud, "cloud");

            // Each view of the cloud is stored as its own entry.
            for (int i = 0; i < cloud.Views.Count; i++)
            {
                WriteToDatasourceFile(cloud.Views[i]);
            }
        }

        public static void WriteToDatasourceFile(View view)
        {
            PrismNullArgumentException.VerifyNotNull(view, "view");
            // Both infos are built from the view alone. No DataSource or sync info is passed, so
            // the stored element holds only Abacus data and login data.
            var isinfo = DatasourceTools.CreateInfosourceInfo(view.Cloud);
            var dsinfo = DatasourceTools.CreateDatasourceInfo(view, null);

            AppTools.RunCultureSafe<object>(o =>
                WriteDatasource(isinfo, isinfo.LoginData, dsinfo, view, null, null), null, false);
        }

        public static void SaveDatasource(DataSourceDocument dsdoc)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
            AppTools.RunCultureSafe(WriteDatasource, dsdoc, false);
        }

        public static void SaveInfosource(InformationSourceDocument isdoc)
        {
            PrismNullArgumentException.VerifyNotNull(isdoc, "isdoc");
            AppTools.RunCultureSafe(WriteInfosourceCore, isdoc, false);
        }

        public static void Save()
        {
            AppTools.RunCultureSafe(WriteAllCore);
        }

        public static void Remove(InformationSourceDocument isource)
        {
            if (isource == null) return;

            if (isource.UalConnection.IsOpen)
            {
                isource.UalConnection.Close();
            }

            InformationSourceManagerDocument.GetManager().LDT.
                RemoveLoginData(isource.DID);

            // A snapshot of the child data sources is iterated. Each one is removed without
            // saving; the whole manager is saved once at the end.
            foreach(DataSourceDocument dsdoc in isource.Children.OfType<DataSourceDocument>().ToArray())
            {
                RemoveCore(dsdoc, false);
            }

            isource.Dispose();
            Save();
        }

        /// <summary>
        /// Steps in order: disconnect, remove repository data, dispose the data source, delete the
        /// stored entry when writable, dispose the document. An exception is passed to
        /// ErrorReporting.Assert and skips the remaining steps.
        /// </summary>
        private static void RemoveCore(DataSourceDocument dsdoc, bool saveManager)
        {
            if (dsdoc == null) return;

            try
            {
                if (dsdoc.DataSource.IsConnected)
                {
                    dsdoc.DataSource.Disconnect();
                }

                dsdoc.RemoveRepositoryData();
                dsdoc.DataSource.Dispose();

                if (Storage != null && CanWrite)
                {
                    Storage.Remove(dsdoc.DID);
                }

                dsdoc.Dispose();
            }
            catch (Exception exception)
            {
                ErrorReporting.Assert(false, new PrismExceptionWrap(exception, true, "LocalManagerService.Remove"));
            }
        }

        public static void Remove(DataSourceDocument dsdoc)
        {
            // Removes one data source and its stored entry. Unlike removing an information source,
            // this does not call Save.
            RemoveCore(dsdoc, true);
        }

        #endregion
    }
}
