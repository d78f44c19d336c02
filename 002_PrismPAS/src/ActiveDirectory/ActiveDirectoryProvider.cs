/*
 * Validates users against Active Directory using System.DirectoryServices. ValidateUser first
 * opens a service connection with the configured LDAP credentials through Connect, then binds a
 * second entry with the caller's user name and password, and its finally block disconnects whether
 * or not that second bind succeeds. Connect and Disconnect share the _directoryEntry field, and
 * Connect and ValidateUser read their LDAP path and credentials from _adConfig.
 */
using System;
using System.DirectoryServices;
using System.Linq;

// ReSharper disable CheckNamespace
namespace Prism.PAS.ActiveDirectory
// ReSharper restore CheckNamespace
{
    public class ActiveDirectoryProvider : IUserProvider
    {

        #region Public Methods

        /// <summary>
        /// Service connection that Connect creates and Disconnect closes.
        /// </summary>
        private DirectoryEntry _directoryEntry;
        private ADProviderConfiguration _adConfig;

        public void Init()
        {
        }

        /// <summary>
        /// Retrieves a new configuration for the active directory provider.
        /// </summary>
        /// <returns>Provider configuration</returns>
        public IPasConfiguration GetConfiguration()
        {
            // Returns a new, empty configuration on each call rather than the settings held in
            // _adConfig.
            return new ADProviderConfiguration();
        }

        public bool UpdateConfiguration(IPasConfiguration pasConfig)
        {
            var config = new ADProviderConfiguration();
            try
            {
                return true;
            }
            catch { return false; }
        }

        public bool Connect()
        {
            try
            {
                _directoryEntry = new DirectoryEntry(_adConfig.LDAPPath, _adConfig.LDAPUser,
                    _adConfig.LDAPPassword, AuthenticationTypes.Secure);

                // Reading Properties makes the DirectoryEntry bind, so a bad path or bad
                // credentials throw here; a bound entry with no properties also counts as a failed
                // connection.
                return _directoryEntry.Properties.Count > 0;
            }
            catch (DirectoryServicesCOMException error)
            {
                error.Message.ToString();
            }
            // Reached when binding threw a DirectoryServicesCOMException; other exception types
            // propagate to the caller.
            return false;
        }

        /// <summary>
        /// Disconnects from the directory.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                // The null check lets Disconnect run before Connect has ever been called.
                if (_directoryEntry != null)
                {
                    _directoryEntry.Close();
                    _directoryEntry.Dispose();
                }
            }
            catch (DirectoryServicesCOMException error)
            {
                error.Message.ToString();
            }
        }

        public bool ValidateUser(string userName, string password, string dbPassword)
        {
            // Returning here means a blank password is never sent to the directory as a bind
            // attempt.
            if (string.IsNullOrEmpty(password))
            {
                return false;
            }

            if (Connect())
            {
                try
                {
                    var entry = new DirectoryEntry(_adConfig.LDAPPath, userName, password);
                    // Reading NativeObject forces a bind with the supplied user name and password;
                    // a failed bind throws DirectoryServicesCOMException, which is caught, and the
                    // method then returns false.
                    return entry.NativeObject != null; //Login Successful
                }
                catch (DirectoryServicesCOMException) { }
                finally
                {
                    Disconnect();
                }
            }

            return false;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Copies only Id and EmailAddress into the User; every other member keeps its default.
        /// </summary>
        private User ConvertToUserObject(ADUserDetail adUserDetail)
        {
            return new User
            {
                Id = adUserDetail.Id,
                Email = adUserDetail.EmailAddress
            };
        }

        public bool ValidateUser(string userName, string password, string dbpassword, string salt)
        {
            // The salted overload is not available for this provider.
            throw new NotSupportedException();
        }

        #endregion
    }
}
