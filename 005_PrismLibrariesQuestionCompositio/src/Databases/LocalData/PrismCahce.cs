/*
 * Keeps an in-memory catalogue of cached table manifests grouped by parent data source, plus a
 * list of those data sources in the order they were first seen. AddDataSourceCahcedTableManifest
 * files a manifest under its ParentDataSource, creating the group on first use, and then has the
 * manifest create its physical table. RemoveataSourceCahcedTableManifest only takes it out of its
 * group.
 */
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases.LocalData.Manifests;
using Prism.Libraries.QuestionComposition.Databases.LocalData.SQLiteEmbedded;
using RenneTia.Shared;

namespace Prism.Libraries.QuestionComposition.Databases.LocalData
{
    public class PrismCahce
    { 
        //This is the cached datasources table.
        private System.Collections.Generic.List<DataSource> dataSources;

        private System.Collections.Generic.Dictionary<DataSource, System.Collections.Generic.List<IDataSourceCahcedTableManifest>> dataSourceCahcedTableManifests;

        public PrismCahce ()
        {
            dataSourceCahcedTableManifests = new System.Collections.Generic.Dictionary<DataSource, List<IDataSourceCahcedTableManifest>>();
            dataSources = new System.Collections.Generic.List<DataSource>();
        }

        /// <summary>
        /// The setter replaces the whole dictionary but leaves dataSources unchanged.
        /// </summary>
        public System.Collections.Generic.Dictionary<DataSource, System.Collections.Generic.List<IDataSourceCahcedTableManifest>> DataSourceCahceManifests
        {
            get
            {
                return dataSourceCahcedTableManifests;
            }
            set
            {
                dataSourceCahcedTableManifests = value; 
            }
        }

        public void AddDataSourceCahcedTableManifest (IDataSourceCahcedTableManifest dataSourceCahcedTableManifest)
        {
            System.Collections.Generic.List<IDataSourceCahcedTableManifest> manifests = null;
            // A data source joins dataSources only when it has no group yet. For example, adding
            // manifests A and then B that share source S leaves one entry S in both collections,
            // with the list [A, B].
            if (!dataSourceCahcedTableManifests.TryGetValue(dataSourceCahcedTableManifest.ParentDataSource, out manifests))
            {
                manifests = new System.Collections.Generic.List<IDataSourceCahcedTableManifest>();
                dataSources.Add(dataSourceCahcedTableManifest.ParentDataSource);
                dataSourceCahcedTableManifests.Add(dataSourceCahcedTableManifest.ParentDataSource, manifests);
            }
            manifests.Add(dataSourceCahcedTableManifest);

            // The physical table is created after the manifest is recorded, so if creation throws,
            // the manifest stays registered.
            dataSourceCahcedTableManifest.CreatePhysicalTable(); 
           
        }

        public void RemoveataSourceCahcedTableManifest (IDataSourceCahcedTableManifest dataSourceCahcedTableManifest)
        {
            System.Collections.Generic.List<IDataSourceCahcedTableManifest> manifests = null;
            // An unknown source is ignored. The data source and its list stay in place even when
            // the list becomes empty, and no physical table is touched.
            if (dataSourceCahcedTableManifests.TryGetValue(dataSourceCahcedTableManifest.ParentDataSource, out manifests))
            {
                manifests.Remove(dataSourceCahcedTableManifest); 
            }
        }
    }
}
