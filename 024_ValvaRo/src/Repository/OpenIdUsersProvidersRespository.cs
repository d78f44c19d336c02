/*
 * Finds the link between a user and an OpenID provider whose provider token equals the given token
 * exactly. It returns the first such row, or null when none match.
 */
using System.Linq;
using System.Web;

namespace ValvaRo.Repository
{
	public class OpenIdUsersProvidersRespository<TManager> : CatalogBaseRepository<psm_users_psm_openid_providers, TManager> where TManager : ObjectContextManager<PrismEntities>
	{
		public OpenIdUsersProvidersRespository()
		{
		}

		public OpenIdUsersProvidersRespository(PrismEntities oContext)
			: base(oContext)
		{
		}

		public psm_users_psm_openid_providers FindByToken(string token)
		{
			psm_users_psm_openid_providers user = ObjectContext.psm_users_psm_openid_providers.Where(u => u.provider_token == token ).FirstOrDefault();
			return user;
		}
	}

}
