/*
 * Queries data contexts from PrismEntities, either by datasource id or by a datasource id paired
 * with a user's login name. New contexts are stored through the inherited Add.
 */
namespace ValvaRo.Repository
{
	using System;
	using System.Linq;

	public class DataContextRepository<TManager> : CatalogBaseRepository<psm_data_context, TManager> where TManager : ObjectContextManager<PrismEntities>
	{
		public DataContextRepository() { }
 
		public DataContextRepository(PrismEntities oContext) : base(oContext) {
		}

		/// <summary>
		/// Loads the user's data contexts at most once and returns the same user.
		/// </summary>
		private psm_users GetPreparedDataContext(psm_users rUsers) {
			if (!rUsers.psm_data_context.IsLoaded) {
				rUsers.psm_data_context.Load();
			}
			return rUsers;
		}

		public IQueryable<psm_data_context> FindAll()
		{
			var dataEndpoints = ObjectContext.psm_data_context;
			return dataEndpoints.AsQueryable();
		}

		public IQueryable<psm_data_context> FindByDatasourceId(string dsid)
		{
			// Returns a deferred query, so rows are read only when the caller enumerates it.
			var dataContext = ObjectContext.psm_data_context.Cast<psm_data_context>().Where(d => d.dsid == dsid);
			return dataContext.AsQueryable<psm_data_context>();
		}

		public psm_data_context GetContext(string dsid, string uName)
		{
			// Lower-cases the login names on both sides, so "abc" matches "ABC". Any of the user's
			// authentication records may match, and the result is the first hit or null.
			return ObjectContext.psm_data_context.
				Where(rdc => rdc.dsid == dsid && rdc.psm_users.psm_users_authentication.Any(rua => rua.user_name.ToLower() == uName.ToLower())).
				FirstOrDefault();
		}

		public void SaveContext(psm_data_context rContext) {
			Add(rContext);
		}
	}
}
