using Prism.Web.AppServices;
using System.Web;

namespace Prism.Web.Server
{
    /// <summary>
    /// Provides with URL redirection.
    /// </summary>
    public static class Redirect
    {
        #region Methods

        /// <summary>
        /// Redirects to the specified address.
        /// </summary>
        /// <param name="context">The Http context to redirect upon.</param>
        /// <param name="address">The address to redirect to.</param>
        public static void ToAddress(HttpContext context, string address)
        {
            // Unlike the other helpers, this one relies on the default behaviour of
            // RedirectIfNotCurrent rather than passing false.
            context.RedirectIfNotCurrent(address);
        }

        /// <summary>
        /// Redirects our current http context to our login web page with additional http parameters.
        /// </summary>
        /// <param name="context">Currently relevat http context to set new URI on.</param>
        /// <param name="parameters"> Parameters to add to login inside the new URI.</param>
        public static void ToLogin(HttpContext context, string parameters)
        {
            // Parameters are appended as given, so the caller supplies any leading "?" or "&". The
            // second argument false is passed the same way by every helper here except ToAddress.
            context.RedirectIfNotCurrent(ApplicationUrls.Login + parameters, false);
        }

        /// <summary>
        /// Redirects our current http context to login web page.
        /// </summary>
        /// <param name="context">The context.</param>
        public static void ToLogin(HttpContext context)
        {
            context.RedirectIfNotCurrent(ApplicationUrls.Login, false);
        }

        /// <summary>
        /// Redirects the current HTTP context to the active directory login page.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="parameters">The parameters.</param>
        public static void ToActiveDirectoryLogin(HttpContext context, string parameters)
        {
            // Same pattern as ToLogin but aimed at the directory login page; parameters are
            // concatenated without any encoding.
            context.RedirectIfNotCurrent(ApplicationUrls.ActiveDirectoryLogin + parameters, false);
        }

        /// <summary>
        /// Redirects the current HTTP context to the active directory login page.
        /// </summary>
        /// <param name="context">The context.</param>
        public static void ToActiveDirectoryLogin(HttpContext context)
        {
            context.RedirectIfNotCurrent(ApplicationUrls.ActiveDirectoryLogin, false);
        }

        /// <summary>
        /// Redirects our current http context to dashboards with additional http parameters
        /// </summary>
        /// <param name="context">Currently relevat http context to set new URI on</param>
        /// <param name="parameters">Parameters to add to user's default environment (probably URL parameters like "?skinid=1")</param>
        public static void ToDashboards(HttpContext context, string parameters)
        {
            // The parameters are appended to the dashboard address unchanged, e.g. "?skinid=1"
            // gives the dashboard URL followed by "?skinid=1".
            context.RedirectIfNotCurrent(ApplicationUrls.DashboardEnviroment + parameters, false);
        }

        /// <summary>
        /// Redirects our current http context to dashboards
        /// </summary>
        /// <param name="context">Currently relevat http context to set new URI on</param>
        public static void ToDashboards(HttpContext context)
        {
            context.RedirectIfNotCurrent(ApplicationUrls.DashboardEnviroment, false);
        }

        #endregion Methods
    }
}
