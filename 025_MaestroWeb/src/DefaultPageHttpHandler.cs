/*
 * Sends a request to the first page that applies, checking in this order: the no-license page, a
 * login page, the license-expired page, or the dashboards list for the site root. Because of that
 * order, expiry is only tested for logged-in users.
 */
using Newtonsoft.Json;
using Prism.PAS;
using Prism.Runtime.AES;
using Prism.Web.AppServices;
using Prism.Web.AppServices.Http.Security;
using Prism.Web.AppServices.StorageLogic;
using IDictionary = System.Collections.Generic.IDictionary<string, string>;
using IDictionaryInternal = System.Collections.Generic.IDictionary<string, object>;
using Prism.Web.AppServices.ActiveDirectory;
using Prism.Web;
using Prism.Web.Server;
using Prism.Web.Server.Routing;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Dynamic;
using System.Web;
using System.Web.UI;

namespace Maestro.Web
{
	public class DefaultPageHttpHandler : HttpHandlerBase, IHttpHandlerBase, IHttpHandler
	{
		#region IHttpHandler Members

		public void ProcessRequest(HttpContext context)
		{
			if (!License.HasLicense) {
				context.RedirectIfNotCurrent(ApplicationUrls.NoLicensePath);
				return;
			}

			if (!Prism.Web.AppServices.Http.Session.CurrentUser.CheckLoggedIn()) {
				// The Active Directory login is chosen only when LDAP is enabled and the default
				// provider is exactly "Ldap". Any other value, or other casing, gets the normal
				// login page.
				if (LdapController.IsEnabled && Prism.PAS.Configuration.SecurityConfigHelper.Handler.AuthenticationProviders.Default == "Ldap") {
					context.RedirectIfNotCurrent(ApplicationUrls.ActiveDirectoryLogin);
				} else {
					context.RedirectIfNotCurrent(ApplicationUrls.LoginPath);
				}
				return;
			} else if (License.IsExpired) {
				context.RedirectIfNotCurrent(ApplicationUrls.LicenseExpiredPath);
				return;
			}

			if (context.Request.Path.Length == 0 || context.Request.Path == "/")
				context.RedirectIfNotCurrent(ApplicationUrls.DashboardsPath);
		}

		#endregion
	}
}
