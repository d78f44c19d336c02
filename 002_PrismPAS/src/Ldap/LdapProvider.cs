namespace Prism.PAS.Ldap
{
    using System;
    using System.DirectoryServices.Protocols;
    using System.Linq;

    /// <summary>
    /// User provider that validates credentials against an LDAP directory.
    /// </summary>
    public class LdapProvider : IUserProvider
    {
        #region Inherited Methods

        /// <summary>
        /// Inits this instance.
        /// </summary>
        public void Init()
        {
        }

        /// <summary>
        /// Connects this instance.
        /// </summary>
        public bool Connect()
        {
            return true;
        }

        /// <summary>
        /// Finalizes the connection.
        /// </summary>
        public void Disconnect()
        {
        }

        #region Validate methods

        /// <summary> 
        /// Validate the User Credentials
        /// </summary>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="dbPassword">Not used.</param>
        /// <returns>True if the user was found with the given credentials.</returns>
        public bool ValidateUser(string userName, string password, string dbPassword)
        {
            if (string.IsNullOrEmpty(password))
            {
                return false;
            }

            // Any exception raised while building the context or running the query, including one
            // from a rejected user name or password, is reported as false rather than passed on.
            try
            {
                // The context is built from the caller's own user name and password and is
                // disposed before the result is returned.
                using (var context = new DirectoryContext(userName, password))
                {
                    context.Query<LdapUser>().FilterWith("(objectClass=user)").Where(u => u.Identifier.Equals(userName)).FirstOrDefault();
                    // True only when at least one user entry has an Identifier (userPrincipalName)
                    // equal to userName.
                    return context.Query<LdapUser>().FilterWith("(objectClass=user)").Where(u => u.Identifier.Equals(userName)).Count() > 0;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Salted passwords are not used with LDAP; always false.
        /// </summary>
        public bool ValidateUser(string userName, string password, string dbpassword, string salt)
        {
            return false;
        }

        #endregion Validate methods
        #endregion
    }
}
