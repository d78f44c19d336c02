/*
 * Looks up widget instances in the PrismEntities context supplied through TManager, returning the
 * first matching row or null.
 */
using System;
using System.Data.Objects;
using System.Linq;

using ValvaRo;

namespace ValvaRo.Repository
{
    public class WidgetInstanceRepository<TManager> : BaseRepository<psm_widget_instance, TManager> where TManager : ObjectContextManager<PrismEntities>
    {
        /// <summary>
        /// Compiled once per closed generic type and held statically; it takes the context and an
        /// id and returns the first match or null.
        /// </summary>
        private static readonly Func<PrismEntities, int, psm_widget_instance> FindByIdQuery = CompiledQuery.Compile<PrismEntities, int, psm_widget_instance>((db, Id) => db.psm_widget_instance.FirstOrDefault(w => w.id == Id));

        /// <summary>
        /// Creates an instance of this class
        /// </summary>
        public WidgetInstanceRepository()
        {
        }

        /// <summary>
        /// Returns an instance with given id
        /// </summary>
        /// <param name="id">id to search</param>
        /// <returns>instance</returns>
        public psm_widget_instance FindByID(int id)
        {
            // Builds a fresh LINQ query on each call; returns null when no row has this id.
            psm_widget_instance instance = (from wi in ObjectContext.psm_widget_instance
                                            where wi.id == id
                                            select wi).FirstOrDefault<psm_widget_instance>();
            return instance;
        }

        public psm_widget_instance FindByTypeAndContainerID(int type, int containerId)
        {
            // Filters through navigation properties, the widget's type id and the container id,
            // and returns null when no instance matches both.
            psm_widget_instance instance = (from wi in ObjectContext.psm_widget_instance
                                            where wi.psm_widget.psm_widget_type.id == type && wi.psm_widget_container.id == containerId
                                            select wi).FirstOrDefault<psm_widget_instance>();
            return instance;
        }

    }
}
