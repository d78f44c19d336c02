/*
 * Finds a user's dashboard instances, the links between a user and a dashboard, by row id, by
 * dashboard and user, by dashboard alone, or by a string id plus user. The dashboard-and-user
 * lookup uses a precompiled query that also answers whether such an instance exists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.Objects;
using System;

namespace ValvaRo.Repository {
    public class UserDashboardRepository<TManager> : BaseRepository<psm_user_dsb, TManager> where TManager : ObjectContextManager<PrismEntities> {
        public psm_user_dsb FindByID(int id) {
            return ObjectContext.psm_user_dsb.Where(userdsb => userdsb.id == id).FirstOrDefault();
        }

        /// <summary>
        /// Compiled once per closed generic type; returns the first match or null.
        /// </summary>
        static readonly Func<PrismEntities, int, int, psm_user_dsb> FindByDashboardAndUserIdQuery =
            CompiledQuery.Compile<PrismEntities, int, int, psm_user_dsb>((db, dashboardId, userId) =>
                (from ud in db.psm_user_dsb where ud.psm_dsb.id == dashboardId && ud.psm_users.id == userId select ud).FirstOrDefault()
            );

        public psm_user_dsb FindByDashboardAndUserID(int id, int userId) {
            return FindByDashboardAndUserIdQuery.Invoke(ObjectContext, id, userId);
        }

        public IList<psm_user_dsb> FindByDashboardID(int did) {
           return ObjectContext.psm_user_dsb.Where(u => u.psm_dsb.id == did).ToList();
        }

        public IEnumerable<psm_user_dsb> Items {
            get {
                // The set is returned unfiltered and unmaterialized, so each enumeration runs a
                // fresh query.
                return ObjectContext.psm_user_dsb;
            }
        }

        public psm_user_dsb FindByDID(string did, int uid) {
            return ObjectContext.psm_user_dsb.Where(u => u.psm_users.id == uid && u.psmx_id == did).FirstOrDefault();
        }

        public bool? UserHasDashboardInstance(int did, int userId) {
            return FindByDashboardAndUserIdQuery.Invoke(ObjectContext, did, userId) != null;
        }
    }
}
