using System;
using Prism.Web.Server;

namespace System.Web
{
    public static class HttpResponseExtensions
    {

        /// <summary>
        /// Redirects to the login page
        /// </summary>
        public static void RedirectToLogin(this HttpContext context, bool endrequest)
        {
            // The full current url is encoded into src, for example a query string in it stays
            // inside the src value.
            string src = "?src=" + HttpUtility.UrlEncode(context.Request.Url.AbsoluteUri);
            context.Response.Redirect(ApplicationUrls.Login + src, endrequest);
        }

        /// <summary>
        /// Redirect if current url is not the same as the path required
        /// </summary>
        /// <param name="path"></param>
        public static bool RedirectIfNotCurrent(this HttpContext context, string path)
        {
            return RedirectIfNotCurrent(context, path, false);
        }

        /// <summary>
        /// Redirect if current url is not the same as the path required
        /// </summary>
        /// <param name="path"></param>
        public static bool RedirectIfNotCurrent(this HttpContext context, string path, bool endrequest)
        {
            // rooted url?
            if (path.Length > 0 && path[0] != '/' && path.StartsWith("http://") == false && path.StartsWith("https://") == false)
            {
                // Relative paths gain a leading slash, for example "dashboards" becomes
                // "/dashboards", while absolute http and https urls are left as given.
                path = '/' + path;
            }

            // An absolute url never equals the request path, so it always redirects.
            if (context.Request.Path.Equals(path, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // redirect
            context.Response.Redirect(path, endrequest);

            // True tells the caller a redirect was issued.
            return true;
        }
    }
}
