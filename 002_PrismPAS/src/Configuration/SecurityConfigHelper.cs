namespace Prism.PAS.Configuration
{
    using System;
    using System.Configuration;
    using System.Diagnostics.CodeAnalysis;
    using System.Security.Permissions;

    /// <summary>
    /// Helper class to retrieve configuration sections
    /// </summary>
    /// <remarks>All methods (except Handler) are threadsafe.
    /// The configuration files are loaded statically (since they're static).
    /// </remarks>
    public static class SecurityConfigHelper
    {


        static SecurityConfigHelper()
        {
            // A missing section returns null and errors while reading it are swallowed, so in
            // either case handler stays null.
            try { handler = (SecuritySectionHandler)ConfigurationManager.GetSection("securityConfiguration"); }
            catch {}
        }

        /// <summary>
        /// C# runs static field initializers before the static constructor body, so this assignment
        /// cannot overwrite the value loaded above.
        /// </summary>
        static SecuritySectionHandler handler = null;

        /// <summary>
        /// Gets the security configuration section of the current config file.
        /// </summary>
        /// <returns>A <see cref="SecuritySectionHandler"/> instance</returns>
        public static SecuritySectionHandler Handler
        {
            get { return handler; }
        }
        /// <summary>
        /// Determins if the input role is unrestricted.
        /// </summary>
        /// <remarks>role input is coerced to lowercase before evaluation.</remarks>
        /// <param name="role">The role name.</param>
        /// <returns>True if the role has unrestricted permission.</returns>
        public static bool IsRoleUnrestricted(string role)
        {
            // Lowercased to match RoleSettings.Name, which also returns lowercase; a null role
            // throws here before any lookup.
            RoleSettings roleSettings = SecurityConfigHelper.Handler.Roles[role.ToLower()];

            // A role that is not configured counts as restricted.
            return roleSettings != null && roleSettings.Permission == PermissionState.Unrestricted;

        }
    }
}
