/*
 * Reads catalog databases through the Entity Framework object context, either through the cloud
 * that owns them or by alias across the whole set. The override makes sure a cloud's related
 * database collection is loaded before the cloud is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Objects;

using VistaDB.DDA;

namespace ValvaRo.Repository {
    public class CatalogDatabaseRepository<TManager> : CatalogBaseRepository<psm_ctlg_database, TManager> where TManager : ObjectContextManager<PrismEntities> {
        #region Constructor
        public CatalogDatabaseRepository(PrismEntities oContext): base(oContext) {}
        #endregion

        #region Override Methods
        public override psm_ctlg_cloud GetPreparedCloud(psm_ctlg_cloud rCloud) {
            // Load queries the store only when the collection is not yet filled, so checking
            // IsLoaded avoids repeating that round trip.
            if (!rCloud.psm_ctlg_database.IsLoaded) { rCloud.psm_ctlg_database.Load(); }
            return rCloud;
        }
        #endregion

        #region Custom Methods
        public psm_ctlg_database GetDatabase(string id) {
            psm_ctlg_cloud rCloud = GetPreparedCloud(id);
            // Null when no cloud matches id; otherwise the first related database, or null if the
            // cloud has none.
            return rCloud == null ? null : rCloud.psm_ctlg_database.FirstOrDefault();
        }

        /// <summary>
        /// The query is deferred, and a null alias matches no database when it is enumerated.
        /// </summary>
        public IEnumerable<psm_ctlg_database> GetDatabasesByAlias(string alias) {
            return ObjectContext.psm_ctlg_database.Where(db => db.alias.ToUpper() == alias.ToUpper());
        }
        #endregion

        public IEnumerable<psm_ctlg_database> GetEnumerable() {
            return ObjectContext.psm_ctlg_database.AsEnumerable();
        }
    }
}
