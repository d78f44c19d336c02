namespace Prism.PAS.Local
{
    using Prism.PAS.Users;

    /// <summary>
    /// Provides an abstraction of the source for our user data. In this case the source is our Prism database.
    /// </summary>
    public class LocalProvider : IUserProvider
    {
        /// <summary>
        /// Inits this instance.
        /// </summary>
        public void Init()
        {
        }

        /// <summary>
        /// The Prism database needs no connection of its own.
        /// </summary>
        public bool Connect()
        {
            return true;
        }

        public void Disconnect()
        {
        }

        /// <summary>
        /// Validate a user
        /// </summary>
        /// <returns>True if the credentials are valid.</returns>
        public bool ValidateUser(string username, string password, string dbPassword)
        {
            // All checking is done by the shared UserManager instance; all three arguments are
            // passed through unchanged.
            return UserManager.Instance.ValidateUser(username, password, dbPassword);
        }

        /// <summary>
        /// Validate a user with a salted password. Not supported; always returns false.
        /// </summary>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <returns>Always false.</returns>        
        public bool ValidateUser(string userName, string password, string dbpassword, string salt)
        {         
            // The salted overload is not supported by this provider and rejects every credential,
            // whatever the input.
            return false;
        }
    }
}
