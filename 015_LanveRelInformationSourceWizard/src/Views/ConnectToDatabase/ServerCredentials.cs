/*
 * Holds one saved connection entry: provider, server address, login, several optional connection
 * settings and a flag marking the entry to restore. The full constructor fills every property
 * through its setter, while the parameterless one leaves strings null, Port at zero and both flags
 * false. Identity and display depend only on the server address, so two entries with different
 * users but the same address compare as equal.
 */
using System;

namespace LanveRel.InformationSourceWizard.Views.ConnectToDatabase
{
    public class ServerCredentials
    {
        private string _provider;
        private string _server;
        private string _user;
        private string _password;
        private bool _isLastToRestore;
        private bool _isUsingDirectConnection;
        private string _serviceId;
        private int _port;
        private string _version;
        private string _developerToken;
        private string _applicationKey;

        public ServerCredentials()
        {
        }

        /// <summary>
        /// Each argument is stored as given with no null or range checks; sid goes to ServiceId,
        /// dToken to DeveloperToken and appKey to ApplicationKey.
        /// </summary>
        public ServerCredentials(
            string provider,
            string server,
            string user,
            string pass,
            bool isUsingDirectConnection,
            string sid,
            int port,
            string version,
            string dToken,
            string appKey,
            bool isLastToRestore)
        {
            Provider = provider;
            Server = server;
            User = user;
            Pass = pass;
            IsUsingDirectConnection = isUsingDirectConnection;
            ServiceId = sid;
            Port = port;
            Version = version;
            DeveloperToken = dToken;
            ApplicationKey = appKey;
            IsLastToRestore = isLastToRestore;
        }

        public string Provider
        {
            get
            {
                return _provider;
            }
            set
            {
                _provider = value;
            }
        }

        public string Server
        {
            get
            {
                return _server;
            }
            set
            {
                _server = value;
            }
        }

        public string User
        {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
            }
        }

        public string Pass
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
            }
        }

        public bool IsLastToRestore
        {
            get
            {
                return _isLastToRestore;
            }
            set
            {
                _isLastToRestore = value;
            }
        }

        /// <summary>
        /// True only when both User and Pass are null or empty: User "" with Pass null gives true,
        /// while User "sa" with an empty Pass gives false.
        /// </summary>
        internal bool UseWindowsAuthentication
        {
            get
            {
                return string.IsNullOrEmpty(User) && string.IsNullOrEmpty(Pass);
            }
        }

        public bool IsUsingDirectConnection
        {
            get
            {
                return _isUsingDirectConnection;
            }
            set
            {
                _isUsingDirectConnection = value;
            }
        }

        public string ServiceId
        {
            get
            {
                return _serviceId;
            }
            set
            {
                _serviceId = value;
            }
        }

        /// <summary>
        /// Any int is accepted, including negatives, so callers can store a sentinel meaning no
        /// port was chosen.
        /// </summary>
        public int Port
        {
            get
            {
                return _port;
            }
            set
            {
                _port = value;
            }
        }

        public string Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }

        public string DeveloperToken
        {
            get
            {
                return _developerToken;
            }
            set
            {
                _developerToken = value;
            }
        }

        public string ApplicationKey
        {
            get
            {
                return _applicationKey;
            }
            set
            {
                _applicationKey = value;
            }
        }

        /// <summary>
        /// Returns the address alone, or null when Server was never set.
        /// </summary>
        public override string ToString()
        {
            return Server;
        }

        /// <summary>
        /// Checks run in order: DBNull, then another ServerCredentials, then a plain string; any
        /// other type returns false. Comparisons ignore case, so "LocalHost" equals "localhost".
        /// </summary>
        public override bool Equals(object obj)
        {
            // DBNull is checked first because it never matches a server address.
            if (obj is DBNull)
            {
                return false;
            }

            // Only the other entry's Server is compared; provider, user, password and port are
            // ignored.
            if (obj is ServerCredentials)
            {
                var cred = obj as ServerCredentials;
                return cred.Server.Equals(Server, StringComparison.OrdinalIgnoreCase);
            }

            // could possibly be a string
            return obj is string && ((string)obj).Equals(Server, StringComparison.OrdinalIgnoreCase);
        }
    }
}
