/*
 * Reads role rows from PrismEntities: all roles, a single role by id or by name, or the full list
 * of role names.
 */
namespace ValvaRo.Repository
{
	using System;
	using System.Linq;

	public class RoleRepository<TManager> : BaseRepository<psm_roles, TManager> where TManager : ObjectContextManager<PrismEntities>
	{
		public IQueryable<psm_roles> FindAll()
		{
			var rolesEndpoints = ObjectContext.psm_roles;
			return rolesEndpoints.AsQueryable();
		}

		public psm_roles Find(string roleName)
		{
			// Find and FindByName run the same exact-name query and return the first match or
			// null.
			psm_roles role = ObjectContext.psm_roles.Where(roles => roles.name.Equals(roleName)).FirstOrDefault();
			return role;
		}

		public psm_roles FindById(int id)
		{
			psm_roles role = ObjectContext.psm_roles.Where(roles => roles.id.Equals(id)).FirstOrDefault();
			return role;
		}

		public psm_roles FindByName(string name)
		{
			psm_roles role = ObjectContext.psm_roles.Where(roles => roles.name.Equals(name)).FirstOrDefault();
			return role;
		}
		
		public string[] FindAllNames()
		{
			// Trims each name, so a stored "admin  " comes back as "admin".
			string[] roles = ObjectContext.psm_roles.Select(r => r.name.Trim()).ToArray();
			return roles;
		}
	}
}
