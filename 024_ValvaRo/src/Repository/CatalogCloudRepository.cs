/*
 * Catalog cloud repository bound to a given context, adding lookups of clouds by description id
 * and by name and a sequence over all clouds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValvaRo.Repository
{
    public class CatalogCloudRepository<TManager> : CatalogBaseRepository<psm_ctlg_cloud, TManager>
        where TManager : ObjectContextManager<PrismEntities>
    {
        #region Constructor

        public CatalogCloudRepository(PrismEntities oContext) : base(oContext)
        {
            
        }

        #endregion

        #region Properties

        public override PrismEntities ObjectContext
        {
            get
            {
                return base.ObjectContext;
            }
        }

        #endregion

        #region Methods
    
        public override psm_ctlg_cloud GetPreparedCloud(psm_ctlg_cloud rCloud)
        {
            // Returns the cloud unchanged, so GetPreparedCloud(string) here yields the cloud found
            // by description id, or null.
            return rCloud;
        }
        #endregion

        public bool CloudExist(string id)
        {
            // Matches on cloud_desc_id, not on name.
            return (GetCloud(id) != null);
        }

        public psm_ctlg_cloud GetCloudByName(string name)
        {
            // A null name throws here. Both sides are lower-cased, so the store compares the
            // names without regard to case.
            string lowerName = name.ToLower();
            return ObjectContext.psm_ctlg_cloud.FirstOrDefault(c => c.name.ToLower() == lowerName);
        }
        public IEnumerable<psm_ctlg_cloud> GetEnumerable()
        {
            // AsEnumerable leaves the query unexecuted until enumeration, and any further LINQ on
            // the result filters in memory over all rows.
            return ObjectContext.psm_ctlg_cloud.AsEnumerable();
        }
    }
}
