/*
 * Finds dashboard rules for users by id, by user and dashboard, or by user alone. Single-row
 * lookups go through compiled queries, while the list lookups build ordinary LINQ queries and
 * materialize them with ToList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Objects;

namespace ValvaRo.Repository {
    public class UserDashboardRuleRepository<TManager> : BaseRepository<psm_dsb_user_rule, TManager> where TManager : ObjectContextManager<PrismEntities> {
        /// <summary>
        /// Instance fields, unlike the static ones in the other repositories, so each repository
        /// instance compiles its own delegate.
        /// </summary>
        public readonly Func<PrismEntities, int, psm_dsb_user_rule> FindByIDQuery =
            CompiledQuery.Compile<PrismEntities, int, psm_dsb_user_rule>((db, id) =>
                (from u in db.psm_dsb_user_rule where u.id == id select u).FirstOrDefault()
            );

        public readonly Func<PrismEntities, int, int, psm_dsb_user_rule> FindByUserAndDashboardQuery =
            CompiledQuery.Compile<PrismEntities, int, int, psm_dsb_user_rule>((db, userId, did) =>
                (from u in db.psm_dsb_user_rule where u.psm_dsb.id == did && u.psm_users.id == userId select u).FirstOrDefault()
            );

        public psm_dsb_user_rule FindByID(int id) {
            return FindByIDQuery.Invoke(ObjectContext,id);
        }

        public psm_dsb_user_rule FindByUserAndDashboardID(int did, int userId) {
            // The method takes did first but the compiled query takes userId first, so the
            // arguments are swapped here to match.
            return FindByUserAndDashboardQuery.Invoke(ObjectContext, userId, did);
        }

        public IList<psm_dsb_user_rule> FindAllByUserAndDashboardID(int did, int userId) {
            return ObjectContext.psm_dsb_user_rule.Where(d => d.psm_users.id == userId && d.psm_dsb.id == did).ToList();
        }

        public IList<psm_dsb_user_rule> FindByUserID(int userId) {
            return ObjectContext.psm_dsb_user_rule.Where(d => d.psm_users.id ==userId).ToList();
        }
    }
}
