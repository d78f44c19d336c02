/*
 * Reads a user's role links as rows or as role names, or tests one role for a login name.
 */
namespace ValvaRo.Repository
{
	using System.Collections.Generic;
	using System.Linq;

	public class UsersInRolesRepository<TManager> : BaseRepository<psm_users_roles, TManager> where TManager : ObjectContextManager<PrismEntities>
	{
		public IList<psm_users_roles> FindAllForUser(int userId)
		{
			return ObjectContext.psm_users_roles.Where(u => u.psm_users.id == userId).ToList();
		}

		public string[] FindAllNamesForUser(int userId)
		{
			// Joins each link to its role by role id, keeps this user's links and returns the role
			// names.
			string[] userInRoleArray = ObjectContext.psm_users_roles
														.Join(ObjectContext.psm_roles,
													   ur => ur.psm_roles.id,
													   r => r.id,
													   (ur, r) => new { ur = ur, r = r })
													.Where(h => h.ur.psm_users.id.Equals(userId)).Select(h => h.r.name).ToArray();

			return userInRoleArray;
		}

		public bool FindUserInRole(string username, int rId)
		{
			// Takes the id of the first matching link, or 0 when none match, so the result is true
			// only for a positive id. Only the name on each user's first authentication record is
			// compared.
			int iCount = ObjectContext.psm_users_roles.Where(ur => ur.psm_users.psm_users_authentication.FirstOrDefault().user_name.Equals(username) && ur.psm_roles.id == rId).
													Select(ur => ur.id).FirstOrDefault();

			if (iCount > 0)
				return true;
			else
				return false;
		}
	}
}
