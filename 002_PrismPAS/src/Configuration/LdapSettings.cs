namespace Prism.PAS.Configuration
{
    using System;
    using System.Configuration;
    using System.DirectoryServices.Protocols;

    /// <summary>
    /// Element representing an LDAP setting in the configuration file.
    /// </summary>
    public class LdapSettings : ConfigurationElement
    {
        /// <summary>
        /// Gets or sets the authentication to use for the connection.
        /// </summary>
        /// <returns>The authentication to use.</returns>
        [ConfigurationProperty("authenticationType", IsRequired = false)]
        public AuthType AuthenticationType
        {
            get
            {
                return ((AuthType)(this["authenticationType"]));
            }
            set
            {
                this["authenticationType"] = value;
            }
        }


        /// <summary>
        /// Gets or sets the domain to use when connecting with credentials.
        /// </summary>
        [ConfigurationProperty("connectionDomain", DefaultValue = "", IsRequired = true)]
        public String ConnectionDomain
        {
            get
            {
                // Because the attribute is required, the element fails to load when it is absent;
                // the empty default does not satisfy that check.
                return ((String)(this["connectionDomain"]));
            }
            set
            {
                this["connectionDomain"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the password to use when connecting with credentials.
        /// </summary>
        [ConfigurationProperty("connectionPassword", DefaultValue = "", IsRequired = true)]
        public String ConnectionPassword
        {
            get
            {
                // Read as plain text from the configuration file.
                return ((String)(this["connectionPassword"]));
            }
            set
            {
                this["connectionPassword"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the username to use when connecting with credentials.
        /// </summary>
        [ConfigurationProperty("connectionUsername", DefaultValue = "", IsRequired = true)]
        public String connectionUsername
        {
            get
            {
                // Required as well, so a missing connectionUsername attribute fails the load like
                // connectionDomain does.
                return ((String)(this["connectionUsername"]));
            }
            set
            {
                this["connectionUsername"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the root folder for the inetOrgPerson items.
        /// </summary>
        /// <remarks>
        /// The LDAP root name (i.e dc=test,dc=com) is added after this folder.
        /// </remarks>
        [ConfigurationProperty("usersRootFolder", DefaultValue = "Users", IsRequired = true)]
        public String UsersRootFolder
        {
            get
            {
                // Required even though a default exists, so the attribute must still appear in the
                // file.
                return ((String)(this["usersRootFolder"]));
            }
            set
            {
                this["usersRootFolder"] = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to connect with the logon credentials.
        /// </summary>
        [ConfigurationProperty("connectWithLogOnCredentials", DefaultValue = false)]
        public bool ConnectWithLogOnCredentials
        {
            get
            {
                // Defaults to false when the attribute is absent.
                return ((bool)(this["connectWithLogOnCredentials"]));
            }
            set
            {
                this["connectWithLogOnCredentials"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the max returned role count.
        /// </summary>
        [ConfigurationProperty("maxReturnedRoles", DefaultValue = 0, IsRequired = false)]
        public int MaxReturnedRoles
        {
            get
            {
                // Defaults to 0 when the attribute is absent.
                return ((int)(this["maxReturnedRoles"]));
            }
            set
            {
                this["maxReturnedRoles"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the max returned user count.
        /// </summary>
        [ConfigurationProperty("maxReturnedUsers", DefaultValue = 0, IsRequired = false)]
        public int MaxReturnedUsers
        {
            get
            {
                // Defaults to 0 when the attribute is absent.
                return ((int)(this["maxReturnedUsers"]));
            }
            set
            {
                this["maxReturnedUsers"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        [ConfigurationProperty("password")]
        public String Password
        {
            get
            {
                return ((String)(this["password"]));
            }
            set
            {
                this["password"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the server name.
        /// </summary>
        [ConfigurationProperty("serverName", IsRequired = true)]
        public String ServerName
        {
            get
            {
                // Required and has no default, so an element without serverName fails to load.
                return ((String)(this["serverName"]));
            }
            set
            {
                this["serverName"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the port the LDAP server is listening on.
        /// </summary>
        [ConfigurationProperty("serverPort", DefaultValue = 389, IsRequired = false)]
        public int ServerPort
        {
            get
            {
                // Defaults to 389, the standard LDAP port; a directory reached over LDAPS normally
                // listens on 636 and must be configured explicitly.
                return ((int)(this["serverPort"]));
            }
            set
            {
                this["serverPort"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        [ConfigurationProperty("userName")]
        public String UserName
        {
            get
            {
                return ((String)(this["userName"]));
            }
            set
            {
                this["userName"] = value;
            }
        }

        /// <summary>
        /// Gets or sets a user search filter.
        /// </summary>
        [ConfigurationProperty("userFilter", IsRequired = false, DefaultValue = "(&(!(objectClass=computer))(objectClass=person))")]
        public string UserFilter
        {
            get
            {
                // The default filter matches person entries and drops computer entries, because in
                // Active Directory computer objects also carry objectClass=person.
                return (String)this["userFilter"];
            }
            set
            {
                this["userFilter"] = value;
            }
        }
    }
}
