/*
 * Repository for psm_widget rows. FindByTypeID returns the first widget whose widget type has the
 * given id, or null when none does.
 */
using System;
using System.Linq;

namespace ValvaRo.Repository
{
    public class WidgetRepository<TManager> : BaseRepository<psm_widget, TManager> where TManager : ObjectContextManager<PrismEntities>
    {
        public psm_widget FindByTypeID(Int32 wtypeId)
        {
            return ObjectContext.psm_widget.FirstOrDefault(w => w.psm_widget_type.id == wtypeId);
        }
    }
}
