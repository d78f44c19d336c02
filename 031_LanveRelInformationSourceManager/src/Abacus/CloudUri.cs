using System;

namespace LanveRel.InformationSourceManager.Abacus
{
    /// <summary>
    /// Represents a Cube URI.
    /// </summary>
    /// <remarks>
    /// A URI containing a server, optional username and password and a cloud name.
    /// e.g: cube://server/username:password/cloudName.
    /// </remarks>
    public class CloudUri
    {
        public const char UriSeperator = '/';
        public const char CredentialsSeparator = ':';
        public const string CloudUriPrefix = "cube://";
        public const string ViewUriPrefix = "view://";

        public CloudUri(string server, string cloudName)
            : this(server, null, null, cloudName, null)
        {
        }

        public CloudUri(string server, string cloudName, string viewName)
            : this(server, null, null, cloudName, viewName)
        {
        }

        public CloudUri(string server, string userName, string password, string cloudName)
            : this(server, userName, password, cloudName, null)
        {
        }

        public CloudUri(string server, string userName, string password, string cloudName, string viewName)
        {
            this.Server = server;
            this.UserName = userName;
            this.Password = password;
            this.CloudName = cloudName;
            this.ViewName = viewName;
        }

        protected CloudUri()
        {
        }

        /// <summary>
        /// Returns an instance with every property null, never throwing, when the input is null,
        /// empty, has no "://" or holds fewer than two segments. Callers must check IsValid.
        /// </summary>
        public static CloudUri Parse(string uri)
        {
            var cloudUri = new CloudUri();
            if (string.IsNullOrEmpty(uri))
            {
                return cloudUri;
            }

            int startIndex = uri.IndexOf("://");
            if (startIndex < 0)
            {
                return cloudUri;
            }

            startIndex += 3;
            string uriPrefix = uri.Substring(0, startIndex);
            uri = uri.Substring(startIndex);
            if (uri.Length < 1)
            {
                return cloudUri;
            }

            // Segments are split on '/', so a server, user name, password or cloud name containing
            // '/' would shift every later segment.
            string[] uriPars = uri.Split(UriSeperator);
            if (uriPars.Length < 3)
            {
                if (uriPars.Length == 2 && uriPrefix.Equals(CloudUriPrefix, System.StringComparison.OrdinalIgnoreCase))
                {
                    cloudUri.Server = uriPars[0];
                    cloudUri.CloudName = uriPars[1];
                }

                return cloudUri;
            }

            cloudUri.Server = uriPars[0];

            // Only the first ':' ends the user name. A password containing ':' keeps every later
            // ':'. With no ':', the whole segment is the user name and Password stays null.
            var loginInfo = uriPars[1].Split(new[] { CredentialsSeparator }, 2);
            cloudUri.UserName = loginInfo[0];
            cloudUri.Password = loginInfo.Length > 1 ? loginInfo[1] : null;

            if (uriPrefix.Equals(CloudUriPrefix, StringComparison.OrdinalIgnoreCase))
            {
                cloudUri.CloudName = uriPars[uriPars.Length - 1];
            }
            else if (uriPrefix.Equals(ViewUriPrefix, StringComparison.OrdinalIgnoreCase))
            {
                cloudUri.CloudName = uriPars[uriPars.Length - 2];
                cloudUri.ViewName = uriPars[uriPars.Length - 1];
            }

            return cloudUri;
        }

        /// <summary>
        /// URI server.
        /// </summary>
        public string Server { get; set; }

        /// <summary>
        /// URI username.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// URI password.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Cloud name.
        /// </summary>
        public string CloudName { get; set; }

        /// <summary>
        /// View name.
        /// </summary>
        public string ViewName { get; set; }

        /// <summary>
        /// Represents current cloud URI.
        /// </summary>
        /// <remarks>
        /// Mainly used for viewing the Cloud URI in a string format, for storage or serialization.
        /// </remarks>
        public string CloudUriString
        {
            get
            {
                return IsValid ? string.Intern(CloudUriPrefix + Server + UriSeperator + UserName + CredentialsSeparator + Password + UriSeperator + CloudName) : string.Empty;
            }
        }

        /// <summary>
        /// Represents current view URI.
        /// </summary>
        /// <remarks>
        /// Mainly used for viewing the Cloud URI in a string format, for storage or serialization.
        /// </remarks>
        public string ViewUriString
        {
            get
            {
                return IsValidViewUri ? string.Intern(ViewUriPrefix + Server + UriSeperator + UserName + CredentialsSeparator + Password + UriSeperator + CloudName + UriSeperator + ViewName) : string.Empty;
            }
        }

        /// <summary>
        /// Whether URI is valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // Credentials are not required. Only the server and cloud name decide whether the
                // address can be written out.
                return !string.IsNullOrEmpty(Server) && !string.IsNullOrEmpty(CloudName);
            }
        }

        /// <summary>
        /// Whether view URI is valid.
        /// </summary>
        public bool IsValidViewUri
        {
            get
            {
                return !string.IsNullOrEmpty(Server) && !string.IsNullOrEmpty(CloudName) && !string.IsNullOrEmpty(ViewName);
            }
        }
    }
}
