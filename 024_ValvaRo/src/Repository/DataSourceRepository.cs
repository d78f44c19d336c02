/*
 * Finds data sources by id or title and lists them or their titles, each call querying the object
 * context directly; the by-id lookup reuses a precompiled query.
 */
using System.Linq;
using System.Data.Objects;
using System;
namespace ValvaRo.Repository {
    public class DataSourceRepository<TManager> : BaseRepository<psm_datasource, TManager> where TManager : ObjectContextManager<PrismEntities> {
        public psm_datasource FindByID(int did) {
            return FindByIdQuery.Invoke(ObjectContext, did);
        }

        static readonly Func<PrismEntities, int, psm_datasource> FindByIdQuery =
            CompiledQuery.Compile<PrismEntities, int, psm_datasource>((db, DataSourceID) =>
                (from d in db.psm_datasource where d.id == DataSourceID select d).FirstOrDefault()
            );

        public psm_datasource FindByName(string dname) {
            // When several data sources share a title, whichever row the store returns first is
            // chosen, since no ordering is applied.
            return ObjectContext.psm_datasource.Where(d => d.title == dname).FirstOrDefault();
        }

        public string[] FindAllNames() {
            return ObjectContext.psm_datasource.Select(d => d.title).ToArray();
        }

        public psm_datasource[] FindAll() {
            // ToArray runs the query at once, so the rows are read at call time rather than on
            // enumeration.
            return ObjectContext.psm_datasource.AsQueryable<psm_datasource>().ToArray();
        }

        public void Delete(int Id) {
            
        }
    }
}
