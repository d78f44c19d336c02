/*
 * Repository for psm_app rows. GetCurrent returns the first row the store yields, with no
 * ordering, or null when the table is empty.
 */
using System.Linq;
using ValvaRo.Configuration;

namespace ValvaRo.Repository
{
    public class AppRepository<TManager> : BaseRepository<psm_app, TManager> where TManager : ObjectContextManager<PrismEntities>
    {
        public psm_app GetCurrent()
        {
            return ObjectContext.psm_app.FirstOrDefault();
        }
    }
}
