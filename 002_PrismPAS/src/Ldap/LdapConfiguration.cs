using Prism.PAS.Configuration;

namespace Prism.PAS.Ldap
{
    /// <summary>
    /// LDAP set-up from a server, the connection domain and the users folder a user typed in (to
    /// try them before they are saved); like the settings-based form it installs the connection
    /// factory and naming context for the DirectoryContexts that follow.
    /// </summary>
    public class LdapConfiguration : Mapping.LdapConfiguration
    {
        public LdapConfiguration(LdapSettings settings)
            : base(settings)
        {
        }

        public LdapConfiguration(string server, string domain, string usersRoot)
            : base(CreateSettings(server, domain, usersRoot))
        {
        }

        private static LdapSettings CreateSettings(string server, string domain, string usersRoot)
        {
            var settings = new LdapSettings();
            settings.ServerName = server;
            settings.ConnectionDomain = domain;
            settings.UsersRootFolder = usersRoot;
            return settings;
        }
    }
}
