using System;
using System.Linq;
using System.Net;
using System.DirectoryServices.Protocols;
using Prism.PAS.Configuration;

namespace Prism.PAS.Ldap.Mapping
{
    /// <summary>
    /// Makes the connections of a DirectoryContext.
    /// </summary>
    public interface ILdapConnectionFactory
    {
        LdapConnection GetConnection(string userName, string password);
    }

    /// <summary>
    /// LDAP set-up from the securityConfiguration ldap settings: building one installs its
    /// connection factory and the default naming context for every later DirectoryContext.
    /// </summary>
    public class LdapConfiguration
    {
        public LdapConfiguration(LdapSettings settings)
        {
            ConnectionFactory = new LdapConnectionFactory(settings);
            DefaultNamingContext = GetUsersNamingContext(settings);
        }

        public static ILdapConnectionFactory ConnectionFactory { get; private set; }

        /// <summary>
        /// The users folder followed by the LDAP root of the connection domain
        /// (Users and test.com give CN=Users,DC=test,DC=com).
        /// </summary>
        public static string DefaultNamingContext { get; private set; }

        private static string GetUsersNamingContext(LdapSettings settings)
        {
            var root = string.Join(",", settings.ConnectionDomain.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries).Select(dc => "DC=" + dc));
            var folder = settings.UsersRootFolder;
            if (folder.IsNullOrEmptyString())
                return root;
            return (folder.Contains("=") ? folder : "CN=" + folder) + "," + root;
        }

        private sealed class LdapConnectionFactory : ILdapConnectionFactory
        {
            private readonly LdapSettings _settings;

            public LdapConnectionFactory(LdapSettings settings)
            {
                _settings = settings;
            }

            public LdapConnection GetConnection(string userName, string password)
            {
                var connection = new LdapConnection(new LdapDirectoryIdentifier(_settings.ServerName, _settings.ServerPort),
                                                    new NetworkCredential(userName, password, _settings.ConnectionDomain),
                                                    _settings.AuthenticationType);
                connection.SessionOptions.ProtocolVersion = 3;
                return connection;
            }
        }
    }
}
