/*
 * Looks up widget containers by id through a precompiled Entity Framework query.
 */
using System;
using System.Linq;
using System.Data.Objects;

namespace ValvaRo.Repository {
    public class WidgetContainerRepository<TManager> : BaseRepository<psm_widget_container, TManager> where TManager : ObjectContextManager<PrismEntities> {
        /// <summary>
        /// Static, so compilation happens once per closed generic type; a missing id gives null
        /// through FirstOrDefault.
        /// </summary>
        static readonly Func<PrismEntities, int, psm_widget_container> FindByIdQuery =
            CompiledQuery.Compile<PrismEntities, int, psm_widget_container>((db, Id) =>
                (from w in db.psm_widget_container where w.id == Id select w).FirstOrDefault()
            );

        public psm_widget_container FindByID(int id) {
            return FindByIdQuery.Invoke(ObjectContext, id);
        } 
    }
}
