namespace Prism.Web.AppServices
{
    using Prism.Web.AppServices.Configuration;
    using System;

    /// <summary>
    /// Prism Application related methods and functions
    /// </summary>
    public static class ApplicationInfo
    {
        private static string _serverUrl = null;

        /// <summary>
        /// Identifies Url/IP uniqly of the current server
        /// </summary>
        /// <returns>The configured server url, or the current machine IP when none is configured</returns>
        public static string ServerUrlOrIP()
        {
            if (string.IsNullOrEmpty(ServerUrl))
            {
                return Maestro.Core.UrlManager.GetCurrentUserMachineIP();
            }

            return ServerUrl;
        }

        /// <summary>
        /// Returns the configured server url
        /// </summary>
        public static string ServerUrl
        {
            get
            {
                // The first non-null configured value is cached for the process lifetime. While
                // the configured value is null, each call reads it again.
                if (_serverUrl == null)
                {
                    _serverUrl = SystemConfigHelper.Handler.ServerUrl;
                    if (_serverUrl != null)
                    {
                        _serverUrl = _serverUrl.Trim('/', ' ');
                    }
                }

                return _serverUrl;
            }
        }

        /// <summary>
        /// Convert to outer url
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns></returns>
        public static string GetOuter(string url)
        {
            if (string.IsNullOrEmpty(ServerUrl))
                return url;

            Uri uri;
            if (!Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out uri))
                return url;            
            
            return ServerUrl + (uri.IsAbsoluteUri ? uri.AbsolutePath : "/" + url.TrimStart('/'));
        }

        /// <summary>
        /// Gets the API token of the current Prism application.
        /// </summary>
        /// <returns>The machine id of the current license</returns>
        public static string APIToken()
        {
            return License.MachineId;
        }
    }
}
