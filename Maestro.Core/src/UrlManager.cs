using System;
using System.Web;

namespace Maestro.Core
{
    /// <summary>
    /// Addresses of the running web application, taken from the current request.
    /// </summary>
    public static class UrlManager
    {
        /// <summary>
        /// The address the browser reached the application at: scheme, host, port and application
        /// path, without a trailing slash (e.g. "http://host:8080/prism"); empty outside a request.
        /// </summary>
        public static string ServerUrl
        {
            get
            {
                var context = HttpContext.Current;
                if (context == null)
                    return string.Empty;

                var request = context.Request;
                return request.Url.GetLeftPart(UriPartial.Authority) + (request.ApplicationPath ?? string.Empty).TrimEnd('/');
            }
        }
    }
}
