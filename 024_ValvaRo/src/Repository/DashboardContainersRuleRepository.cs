/*
 * Finds dashboard container rules for a user by loading every rule of one container. It then walks
 * those rules, loading each rule's user on demand, until one matches by user id or by login name.
 * Rules without a linked user are skipped, and null means that nothing matched.
 */
namespace ValvaRo.Repository
{
	using System.Collections.Generic;
	using System.Linq;

	public class DashboardContainersRuleRepository<TManager> : BaseRepository<psm_dsb_container_dsb_user_rule, TManager> where TManager : ObjectContextManager<PrismEntities>
	{
		public psm_dsb_container_dsb_user_rule FindForUser(int UserId, int ContainerId)
		{
			List<psm_dsb_container_dsb_user_rule> ContainerList = ObjectContext.psm_dsb_container_dsb_user_rule.Where(c => c.psm_dsb_container.id == ContainerId).ToList();
			foreach (psm_dsb_container_dsb_user_rule rule in ContainerList)
			{
				// Loads the user reference only when it is not yet loaded, so repeated lookups do
				// not query it again.
				if (!rule.psm_usersReference.IsLoaded)
				{
					rule.psm_usersReference.Load();
				}

				if (rule.psm_users != null)
				{
					if (rule.psm_users.id == UserId)
					{
						return rule;
					}
				}
			}
			return null;
		}

		public psm_dsb_container_dsb_user_rule FindForUser(string Email, int ContainerId)
		{
			List<psm_dsb_container_dsb_user_rule> ContainerList = ObjectContext.psm_dsb_container_dsb_user_rule.Where(c => c.psm_dsb_container.id == ContainerId).ToList();
			foreach (psm_dsb_container_dsb_user_rule rule in ContainerList)
			{
				if (!rule.psm_usersReference.IsLoaded)
				{
					rule.psm_usersReference.Load();
				}

				if (rule.psm_users != null)
				{
					// The authentication collection is reloaded on every call, and only its first
					// record is compared, using case-sensitive equality.
					rule.psm_users.psm_users_authentication.Load();
					var authentication = rule.psm_users.psm_users_authentication.FirstOrDefault();
					if (authentication != null && authentication.user_name == Email)
					{
						return rule;
					}
				}
			}
			return null;
		}
		public psm_dsb_container_dsb_user_rule FindByID(int id)
		{
			return ObjectContext.psm_dsb_container_dsb_user_rule.Where(c => c.id == id).FirstOrDefault();
		}

		public List<psm_dsb_container_dsb_user_rule> FindByContainerID(int id)
		{
			// Returns every rule of the container, or an empty list when it has none.
			return ObjectContext.psm_dsb_container_dsb_user_rule.Where(c => c.psm_dsb_container.id == id).ToList();
			
		}
	}
}
