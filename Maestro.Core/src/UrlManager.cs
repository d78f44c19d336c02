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
    

        /// <summary>The application address (<see cref="ServerUrl"/>).</summary>
        public static string GetApplicationUrl()
        {
            return ServerUrl;
        }

        /// <summary>Scheme, host and port of the request, without the application path.</summary>
        public static string GetApplicationUrlRoot()
        {
            var context = HttpContext.Current;
            return context == null ? string.Empty : context.Request.Url.GetLeftPart(UriPartial.Authority);
        }

        /// <summary>
        /// Link of an account activation mail: route account/activate/{Token}; a '/' of the token
        /// travels as '*' so the token stays one segment (AccountActivationLinkHandler turns it back).
        /// </summary>
        public static string GetAccountActivationLinkUrl(string token)
        {
            return GetApplicationUrl() + "/account/activate/" + token.Replace('/', '*');
        }

        /// <summary>Activation form page: route account/activation/{*Token}, with the query string kept.</summary>
        public static string GetAccountActivationFormUrl(string path, string queryString)
        {
            return GetApplicationUrl() + "/account/activation/" + path + (string.IsNullOrEmpty(queryString) ? string.Empty : "?" + queryString);
        }

        /// <summary>
        /// Link of a password recovery mail: route account/recovery/{Token}, '/' sent as '*'
        /// (PasswordRecoveryLinkHandler turns it back).
        /// </summary>
        public static string GetPasswordRecoveryUrl(string token)
        {
            return GetApplicationUrl() + "/account/recovery/" + token.Replace('/', '*');
        }

        /// <summary>Password recovery form page: route account/recovery/{*Token}.</summary>
        public static string GetPasswordRecoveryFormUrl(string token)
        {
            return GetApplicationUrl() + "/account/recovery/" + token;
        }

        /// <summary>Address of the machine the current request comes from; empty outside a request.</summary>
        public static string GetCurrentUserMachineIP()
        {
            var context = HttpContext.Current;
            return context == null ? string.Empty : (context.Request.UserHostAddress ?? string.Empty);
        }

        /// <summary>The application address as the current (possibly local) request reached it.</summary>
        public static string GetSupportLocalApplicationUrl()
        {
            return GetApplicationUrl();
        }

        /// <summary>The default page (route "") of the application.</summary>
        public static string GetSupportLocalDefaultUrl()
        {
            return GetSupportLocalApplicationUrl() + "/";
        }
    }
}
