using System.Web;
using Maestro.Core;

namespace Prism.Web.Server
{
    /// <summary>
    /// Paths are rooted with a leading slash so they compare directly against request paths.
    /// </summary>
    public static class ApplicationUrls
    {
        public static readonly string DashboardsPath = '/' + "dashboards";

        public static readonly string LoginPath = '/' + "account/login";

        public static readonly string LicenseExpiredPath = '/' + "error/license/expired";

        public static readonly string NoLicensePath = '/' + "startup";


        /// <summary>
        /// Gets the application root url (must be application://)
        /// </summary>
        public static string Root
        {
            // Root comes from a separate UrlManager call from the full application url used by the
            // links below.
            get { return UrlManager.GetApplicationUrlRoot(); }
        }

        /// <summary>
        /// Gets the application startup url
        /// </summary>
        public static string Startup
        {
            // Each link is built on every read, so a change in UrlManager's result shows up at
            // once.
            get { return UrlManager.GetApplicationUrl() + "/startup"; }
        }

        /// <summary>
        /// Gets the application login url
        /// </summary>
        public static string Login
        {
            get { return UrlManager.GetApplicationUrl() + "/account/login"; }
        }

        /// <summary>
        /// Gets the application active directory login url
        /// </summary>
        public static string ActiveDirectoryLogin
        {
            get { return UrlManager.GetApplicationUrl() + "/account/login/active_directory"; }
        }

        /// <summary>
        /// Gets the local web application that has support to the dashboard enviroment
        /// always an external node to create a special URI scheme.
        /// </summary>
        public static string DashboardEnviroment
        {
            // The trailing slash is part of the value, so callers append the dashboard path
            // without adding one.
            get { return UrlManager.GetSupportLocalApplicationUrl() + "/dashboards/"; }
        }

        /// <summary>
        /// Gets an sharing link including a uri suffix to be resolved according to tokens
        /// </summary>
        public static string ShareWithInvitationLink(string hash,string rawUrl)
        {
            // The raw url goes after the hash mark, so it is left out of the request sent to the
            // server and is not encoded here.
            return UrlManager.GetApplicationUrl() + "/resolve/invitation/" + hash + "/#" + rawUrl;
        }

        /// <summary>
        /// Gets an sharing link including a uri suffix to be resolved according to tokens
        /// </summary>
        public static string ShareLink(string rawUrl)
        {
            // The raw url is appended as path text without encoding, so it must already be url
            // safe.
            return UrlManager.GetApplicationUrl() + "/resolve/collaboration/" + rawUrl;
        }
    }
}
