/*
 * Path-style names of page manifests, where the no-license page maps to "startup" and error pages
 * sit under "error/".
 */
namespace Prism.Web.AppServices
{
    public static class ManifestNames
    {
        // Pages:
        public const string NoLicense = "startup";
        public const string LicenseExpired = "error/license/expired";
        public const string Dashboards = "dashboards";
        public const string Login = "account/login";
        public const string LoginPage = "account/login_page";
    }
}
