/*
 * Anonymous access is allowed only when both the security configuration and the license permit it;
 * if either one denies it, access is denied.
 */
using Prism.PAS.Configuration;
using LanveRel.InformationSharing;
using Prism.Web.AppServices;

namespace Prism.Web.AppServices.Http.Security
{
    public static class AppSecurity
    {
        public static bool AllowAnonymousAccess
        {
            get
            {
                return SecurityConfigHelper.Handler.AllowAnonymousAccess && License.AllowAnonymous;
            }
        }
    }
}
