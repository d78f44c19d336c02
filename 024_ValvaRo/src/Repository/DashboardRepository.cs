/*
 * Looks up, lists and deletes dashboards through the Entity Framework object context, using a
 * precompiled query for lookups by id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.Objects;

namespace ValvaRo.Repository {
    public class DashboardRepository<TManager> : BaseRepository<psm_dsb, TManager> where TManager : ObjectContextManager<PrismEntities> {
        /// <summary>
        /// Static, so the query is compiled once per closed generic type and reused; FirstOrDefault
        /// makes a missing id yield null.
        /// </summary>
        static readonly System.Func<PrismEntities, int, psm_dsb> FindByIdQuery =
            CompiledQuery.Compile<PrismEntities, int, psm_dsb>((db, DashboardId) =>
                (from d in db.psm_dsb where d.id == DashboardId select d).FirstOrDefault()
            );

        public IList<psm_dsb> FindAll() {
            return ObjectContext.psm_dsb.ToList();
        }

        public psm_dsb GetDashboard(int id) {
            return FindByID(id);
        }

        public psm_dsb FindByID(int did) {
            return FindByIdQuery.Invoke(ObjectContext,did);
        }

        public void Delete(int Id) {
            var dashboard = ObjectContext.psm_dsb.FirstOrDefault(d => d.id == Id);
            base.Delete(dashboard);
            // Saving here commits the removal within this call.
            base.SaveAllObjectChanges();
        }
    }
}
