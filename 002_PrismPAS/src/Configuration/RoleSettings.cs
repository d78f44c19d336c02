namespace Prism.PAS.Configuration
{
    using System;
    using System.Configuration;
    using System.Security.Permissions;

    /// <summary>
    /// Element representing a Role setting in the configuration file.
    /// </summary>
    public sealed class RoleSettings : ConfigurationElement
    {

        /// <summary>
        /// Gets the name of the role.
        /// </summary>
        [ConfigurationProperty("name")]
        public String Name
        {
            get
            {
                string name = (String)this["name"];
                // Lowercased on every read so the case used in the file does not matter; the
                // stored value keeps its original case, and null stays null.
                return (name == null) ? null : name.ToLower();
            }
            set
            {
                this["name"] = value;
            }
        }


        /// <summary>
        /// Gets the role id.
        /// </summary>
        [ConfigurationProperty("id")]
        public int Id
        {
            get
            {
                return (int)this["id"];
            }
            set
            {
                this["id"] = value;
            }
        }


        /// <summary>
        /// Gets the permission.
        /// </summary>
        [ConfigurationProperty("permission")]
        public PermissionState Permission
        {
            get
            {
                // Only PermissionState.Unrestricted makes IsRoleUnrestricted return true; any
                // other value counts as restricted.
                return ((PermissionState)this["permission"]);
            }
            set
            {
                this["permission"] = value;
            }
        }
    }

}
