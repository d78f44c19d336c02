/*
 * Rebuilds data sources from a "Datasources" XML block, in the layout DataHostWriter produces, and
 * merges them into the manager document returned by GetManager. For each entry, ReadElement reads
 * the data source info, its information source info and login data, then optional Abacus view,
 * datasource object and sync scope elements, in that order. An information source already held by
 * the manager is reused; otherwise a new one is created. A new data source is built and saved
 * through LocalManagerService, while an existing one is merged only when its last-modified stamp
 * or Abacus update time differs.
 */
namespace LanveRel.InformationSourceManager.Serialization
{
    #region Using Directives

    using LanveRel.InformationSourceManager.Abacus;
    using LanveRel.InformationSourceManager.Abacus.Model;
    using LanveRel.InformationSourceManager.Documents;
    using LanveRel.InformationSourceManager.Serialization;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Serialization;
    using Prism.Libraries.QuestionComposition.UalClient;
    using Prism.Runtime.Common.Serialization;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Common.Collections;
    using System;
    using System.Xml;

    #endregion

    public class DataHostReader : AbstractReader
    {
        const string Cancel_EmbeddedDataNotExist = "DHReader.EmbeddedDataNotExist";

        /// <summary>
        /// Optional per-data-source member caches; when set, CreateSerializationContext adds the
        /// members cached for a data source id to the context it begins.
        /// </summary>
        ISMStorage.ConsumersMap _additionalMemebers = null;
        IDataHost _host = null;
        public DataHostReader(string ssid, IDataHost host) : base(ssid) {
            _host = host;
        }

        public DataHostReader(string ssid, IDataHost host, ISMStorage.ConsumersMap additionalMemebers)
            : this(ssid, host) {
            _additionalMemebers = additionalMemebers;
        }

        /// <summary>
        /// Begins a context in the manager's SCMAP for this reader's SSID and the given data source
        /// id; a consumers map with an empty cache for that id adds nothing.
        /// </summary>
        SerializationContext CreateSerializationContext(string dsdid) {
            SerializationContext result = InformationSourceManagerDocument.GetManager().SCMAP.Begin(base.SSID, dsdid);

            if (_additionalMemebers != null) {
                var dict = _additionalMemebers.GetCachedMembers(dsdid);
                if (dict.Count > 0) {
                    result.AddMembers(dict);
                }
            }
            return result;
        }

        public override void ReadElement(XmlTextReader reader)
        {
            InformationSourceManagerDocument ism = InformationSourceManagerDocument.GetManager();
            DataSourceDocument dsdoc = null;            
            InformationSourceDocument parent = null;
            DatasourceInfo dinfo;
            InfosourceInfo isinfo;
            bool refreshed;

            // The count attribute drives the loop; int.Parse throws if the attribute is absent or
            // not a number, and a count of zero skips straight to the final read.
            int datasources_count = int.Parse(reader.GetAttribute("count"));
            if (datasources_count > 0)
            {
                // Steps from the Datasources start element onto the first entry's data source
                // info.
                reader.Read();
                for (int i = 0; i < datasources_count; i++)
                {
                    // Per-entry state is reset so values from the previous entry cannot carry into
                    // this one.
                    dsdoc = null;
                    parent = null;
                    dinfo = null;
                    dinfo = null;
                    refreshed = false;

                    // Each Read between these constructors moves past the element just consumed,
                    // so data source info, information source info and login data must appear in
                    // this order.
                    dinfo = new DatasourceInfo(reader);

                    reader.Read();
                    isinfo = new InfosourceInfo(reader);

                    reader.Read();
                    isinfo.LoginData = new LoginData(reader);
                    
                    reader.Read();

                    // An information source already in the manager is reused so several data
                    // sources can share it; otherwise a new document is created under the manager
                    // from the read info.
                    if (ism.Children.ContainsKey(isinfo.ID))
                        parent = ism.GetInformationSource(isinfo.ID);
                    else
                        parent = new InformationSourceDocument(ism, isinfo);

                    if (reader.Name.Equals("Datasource.AbacusData"))
                    {
                        // The view is parsed from its own subtree, and only the first view of the
                        // resulting cloud is kept; the two reads after it step past the view and
                        // wrapper end tags.
                        reader.Read(); //Abacus.Data.AbacusView
                        using (XmlReader xreader = reader.ReadSubtree()) {
                            Cloud cloud = Cloud.Create(xreader);
                            dinfo.AbacusData = cloud.Views[0];
                        }
                        reader.Read(); //Endof Abacus.Data.AbacusView
                        reader.Read(); //Endof Datasource.AbacusData                        
                    }
                    
                    // A known data source id brings its existing parent and sets refreshed when
                    // the stamps differ or the incoming Abacus data is newer or absent locally;
                    // for example, a stored update time earlier than the incoming one gives true.
                    dsdoc = ism.GetDataSource(dinfo.DID);
                    if (dsdoc != null) {                      
                        parent = dsdoc.Parent;
                        refreshed = dsdoc.LastModified != dinfo.LastModified ||
                                    (dinfo.AbacusData != null && (dsdoc.AbacusData == null || dsdoc.AbacusData.LastUpdatedTime < dinfo.AbacusData.LastUpdatedTime));
                    }

                    //init ual connection
                    UalConnection ualcon = parent.UalConnection;
                    // A refresh uses a new connection built from the parent's connection info with
                    // its own new session, rather than the parent's connection.
                    if (refreshed) { //refresh session
                        ualcon = new UalConnection(parent.UalConnection.ConnectionInfo);
                        ualcon.Session = new UalSession();
                    }

                    //"reading" datasource from abacus data					 
                    if (dinfo.AbacusData != null)
                    {
                        // A datasource is built from Abacus data only for new or refreshed
                        // entries; an unchanged existing entry gets none here.
                        if (refreshed || dsdoc == null)
                            dinfo.Datasource = DatasourceTools.CreateDatasource(dinfo.AbacusData, ualcon, ISMNames.GetUniqueName(dinfo.AbacusData));                            
                    }
                    
                    //deserialize datasource object
                    if (reader.Name.Equals("DatasourceObject"))
                    {
                        // An explicit DatasourceObject element replaces any datasource built from
                        // Abacus data; it is read with definitions in a freshly generated context
                        // and tagged with its id.
                        reader.Read();
                        var dsr = new DataSourceReader(ualcon);
                        dsr.DeserializeDefinition = true;
                        dinfo.Datasource = dsr.Read(reader, ism.SCMAP.GenerateSC()) as DataSource;
                        dinfo.Datasource.Tag = dinfo.DID;
                        reader.Read();
                    }

                    if (dsdoc == null)
                    {//brand new datasource
                        // A brand new entry becomes a document under the parent and is saved
                        // before the sync scope is read, so the scope deserializer receives a
                        // non-null document.
                        dsdoc = new DataSourceDocument(parent, dinfo);
                        //persist
                        LocalManagerService.SaveDatasource(dsdoc);
                    }

                    //deserialize sync info
                    if (reader.Name.Equals("SyncScope"))
                    {
                        dinfo.SynchronizationInfo.Scope.Deserialize(reader, parent.UalSession, dsdoc);                        
                    }

                    //refresh
                    if (refreshed)
                    {
                        // The read info is merged into the existing document under this reader's
                        // SSID, after which the datasource held in dinfo is disposed.
                        DataSourceDocument.MergeDatasources(dsdoc, dinfo, base.SSID, true, true);
                        dinfo.Datasource.Dispose();
                    }

                    // Steps past the end tag of this entry onto the next one.
                    reader.Read(); //EndofDatasource
                }
            }
            // Steps past the Datasources end tag, also when the count was zero.
            reader.Read(); //Endof Datasources
        }
    }
}
