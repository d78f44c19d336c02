/*
 * A restriction that answers HTTP 404 when AppStatics.IsFenbenoBrandHidden is true, so the app
 * looks absent rather than forbidden.
 */
using Prism.Runtime.Base;
using Prism.Web.AppServices.Http.Session;
using System.Net;


namespace Prism.Web.AppServices.Http.Restrictions {
	public class FenbenoIdentityRestriction : IAppRestriction {
		public void Verify(ClientApplicationManifest m) {
			if (AppStatics.IsFenbenoBrandHidden) {
				throw new WebProtocolException(System.Net.HttpStatusCode.NotFound);
			}
		}
	}
}
