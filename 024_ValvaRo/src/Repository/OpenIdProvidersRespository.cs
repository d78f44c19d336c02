/*
 * Looks up an OpenID provider row whose provider value equals the given string exactly. It returns
 * the first match, or null when there is none.
 */
using System.Linq;
using System.Web;

namespace ValvaRo.Repository
{
	public class OpenIdProvidersRespository<TManager> : CatalogBaseRepository<psm_openid_providers, TManager> where TManager : ObjectContextManager<PrismEntities>
	{
		public OpenIdProvidersRespository()
		{
		}

		public OpenIdProvidersRespository(PrismEntities oContext)
			: base(oContext)
		{
		}

		public psm_openid_providers FindByProvider(string provider)
		{
			psm_openid_providers user = ObjectContext.psm_openid_providers.Where(u => u.provider == provider).FirstOrDefault();
			return user;
		}


	}

}
