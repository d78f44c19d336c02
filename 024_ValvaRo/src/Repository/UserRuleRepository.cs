/*
 * Looks up the rule that links one user to one application.
 */
using System.Data.SqlClient;
using System.Linq;
using System.Web;

namespace ValvaRo.Repository
{
	public class UserRuleRepository<TManager> : BaseRepository<psm_app_user_rule, TManager> where TManager : ObjectContextManager<PrismEntities>
	{

		public psm_app_user_rule FindByID(int did)
		{
			return null;
		}

		public psm_app_user_rule FindBySiteAndUserID(int appId, int userId)
		{
			// Both the user id and the application id must match on the same rule; null means no
			// such rule exists.
			return ObjectContext.psm_app_user_rule.Where(r => r.psm_users.id == userId && r.psm_app.id == appId).FirstOrDefault();
		}

		public void Delete(int Id)
		{
		}
	}
}
