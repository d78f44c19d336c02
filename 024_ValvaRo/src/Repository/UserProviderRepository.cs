/*
 * Looks up user provider records by provider name or by id through two queries compiled once per
 * closed generic type in the static constructor. It derives from BaseRepository directly, so it
 * uses the context supplied by ObjectContextProvider.
 */
#region

using System;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Objects;
using System.Data.Objects.SqlClient;

#endregion

namespace ValvaRo.Repository
{
    public class UserProviderRepository<TManager> : BaseRepository<psm_users_provider, TManager>
        where TManager : ObjectContextManager<PrismEntities>
    {
        #region Private Static Members

        static readonly Func<PrismEntities, string, psm_users_provider> FindByNameQuery;
        static readonly Func<PrismEntities, int, psm_users_provider> FindByIdQuery;

        #endregion
       
        #region Constructor

        static UserProviderRepository()
        {
            FindByNameQuery = CompiledQuery.Compile<PrismEntities, string, psm_users_provider>(
                (db, name) => db.psm_users_provider.FirstOrDefault(u => u.provider == name));

            FindByIdQuery = CompiledQuery.Compile<PrismEntities, int, psm_users_provider>(
                (db, id) => db.psm_users_provider.FirstOrDefault(u => u.id == id));
        }

        /// <summary>
        /// Takes no context; the context is resolved on each query through the inherited
        /// ObjectContext.
        /// </summary>
        public UserProviderRepository()
        {
        }

        #endregion

        #region Public methods

        public psm_users_provider Find(string name)
        {
            // Matches the provider column exactly and returns null when no record matches.
            return FindByNameQuery(ObjectContext, name);
        }

        public psm_users_provider Find(int id)
        {
            // Returns null when no record has this id.
            return FindByIdQuery(ObjectContext, id);
        }

        #endregion
    }
}
