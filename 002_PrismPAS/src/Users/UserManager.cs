/*
 * Manages user accounts through the ValvaRo repositories: it creates users with an authentication
 * record and a role, changes passwords, deletes users together with their dashboard rules, looks
 * users up and checks passwords. Initialize copies the password policy from the security
 * configuration into static properties, and the static constructor runs it once, so later
 * configuration changes apply only if Initialize is called again. Passwords are stored as Base64
 * Triple DES ciphertext from SecurityHelper.EncryptData, and each check decrypts the stored value
 * with DecryptData and compares plaintext. All policy state is static, so every instance shares
 * it.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Data.Objects;
using System.Collections;
using System.Linq;

using Prism.PAS.Security;
using ValvaRo;
using VELTEVIK = ValvaRo;

namespace Prism.PAS.Users
{
    public class UserManager
    {
        private static UserManager _instance;

        /// <summary>
        /// Creates one shared instance on first access and returns that same instance on later
        /// accesses.
        /// </summary>
        public static UserManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new UserManager();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Policy values filled in by Initialize and read by ValidatePassword, ValidateParameters
        /// and ChangePassword.
        /// </summary>
        internal static int MinRequiredPasswordLength { get; set; }
        internal static int MinRequiredNonAlphanumericCharacters {get;set;}
        internal static bool EnablePasswordReset { get; set; }
        internal static bool RequiresUniqueEmail { get; set; }
        internal static string PasswordStrengthRegularExpression { get; set; }

        static UserManager()
        {
            // Runs before any static member is first used, so the policy is loaded before any
            // check reads it.
            Initialize();
        }

        /// <summary>
        /// Sets the security configuration options.
        /// </summary>
        protected internal static void Initialize()
        {
            UserManager.MinRequiredPasswordLength = Configuration.SecurityConfigHelper.Handler.MinRequiredPasswordLength;
            UserManager.MinRequiredNonAlphanumericCharacters = Configuration.SecurityConfigHelper.Handler.MinRequiredNonalphanumericCharacters;
            UserManager.EnablePasswordReset = Configuration.SecurityConfigHelper.Handler.EnablePasswordReset;
            UserManager.RequiresUniqueEmail = Configuration.SecurityConfigHelper.Handler.RequiresUniqueEmail;
            UserManager.PasswordStrengthRegularExpression = Configuration.SecurityConfigHelper.Handler.PasswordStrengthRegularExpression;
        }

        public bool ChangePassword(string username, string oldPassword, string newPassword, out PasswordChangeStatus status)
        {
            // Looks up the authentication record by user name; if no user is found, the overload
            // receives null and reports UserNotFound.
            return ChangePassword(VELTEVIK.RepositoryBase<MaestroObjectContextManager>.UserAuthenticationRepository.Find(username), oldPassword, newPassword, out status);
        }

        /// <summary>
        /// Runs its checks in a fixed order, and the first failure sets the status: missing user,
        /// reset disabled, new password failing the policy, wrong old password, then a new password
        /// equal to the old one. The encrypted password is written and saved only when every check
        /// passes.
        /// </summary>
        public bool ChangePassword(psm_users_authentication user, string oldPassword, string newPassword, out PasswordChangeStatus status)
        {
            if (user == null)
            {
                status = PasswordChangeStatus.UserNotFound;
                return false;
            }

            if (!EnablePasswordReset)
            {
                status = PasswordChangeStatus.PasswordResetIsNotEnabled;
                return false;
            }

            // The policy check runs before the old-password check, so a weak new password reports
            // InvalidPassword even when the old password is also wrong.
            if (!ValidatePassword(newPassword))
            {
                status = PasswordChangeStatus.InvalidPassword;
                return false;
            }

            // An account with no stored password accepts only a null or empty old password.
            // Otherwise, the stored ciphertext is decrypted and compared with oldPassword.
            if (string.IsNullOrEmpty(user.password) ? !string.IsNullOrEmpty(oldPassword) : !CheckPassword(oldPassword, user.password))
            {
                status = PasswordChangeStatus.InvalidPassword;
                return false;
            }

            // Ordinal equality; by this point the old password is known to be correct.
            if (newPassword == oldPassword)
            {
                status = PasswordChangeStatus.NewAndOldPasswordsAreEqual;
                return false;
            }

            // The new password is stored as Base64 ciphertext with a fresh IV.
            user.password = Security.SecurityHelper.Instance.EncryptData(newPassword);

            status = PasswordChangeStatus.Success;

            // Persists the modified authentication record through the repository; status is
            // already set to Success by this point.
            VELTEVIK.RepositoryBase<VELTEVIK.MaestroObjectContextManager>.UserAuthenticationRepository.SaveAllObjectChanges();
            return true;
        }

        public VELTEVIK.psm_users CreateUser(string username, string password, string email,
                                            string firstname, string lastname, string description, string info,
                                            ref UserCreateStatus status)
        {
            // The short form uses the provider record for UserProviderType.Default, which is id 1,
            // and the Viewer role.
            return CreateUser(username, password, email, firstname, lastname, description, info,
                GetUserProvider(UserProviderType.Default), UserRoleType.Viewer, ref status);
        }

        public VELTEVIK.psm_users CreateUser(string username, string password, string email, 
                                            string firstname, string lastname, string description, string info, 
                                            VELTEVIK.psm_users_provider provider, UserRoleType role,
                                            ref UserCreateStatus status)
        {
            // ValidateParameters may replace a null email with an empty string through ref. On
            // failure it sets the status, and null is returned.
            if (ValidateParameters(ref username, ref password, ref email, provider, out status))
            {
                VELTEVIK.psm_users user = new VELTEVIK.psm_users();
                // DateTime.Now records the server's local time.
                user.created_date = DateTime.Now;
                user.email = email;
                user.first_name = firstname;
                user.last_name = lastname;
                user.comment = info;

                VELTEVIK.psm_users_authentication userAuth = new VELTEVIK.psm_users_authentication();
                userAuth.user_name = username;
                // A null or empty password is stored as an empty string rather than as ciphertext;
                // ChangePassword treats that stored value as accepting only an empty old password.
                userAuth.password = string.IsNullOrEmpty(password) ? "" :
                    Prism.PAS.Security.SecurityHelper.Instance.EncryptData(password);
                userAuth.psm_users_provider = provider;

                VELTEVIK.psm_users_roles userRole = new VELTEVIK.psm_users_roles();
                // Looks up the role by the integer value of the enum, so UserRoleType values must
                // match the role ids in the repository.
                userRole.psm_roles = RepositoryBase<MaestroObjectContextManager>.RoleRepository.FindById((int)role);
                userRole.psm_users = user;

                // The authentication record and the role link are attached to the user object
                // before it is handed to UserRepository.Add.
                user.psm_users_authentication.Add(userAuth);
                user.psm_users_roles.Add(userRole);

                
                try
                {
                    RepositoryBase<MaestroObjectContextManager>.UserRepository.Add(user);
                    status = UserCreateStatus.Success;

                    // Reads the user back by name so the caller gets the stored entity. If Add
                    // throws, the status becomes InternalError and null is returned.
                    return FindUser(username);
                }
                catch (Exception)
                {
                    status = UserCreateStatus.InternalError;
                }
            }
            
            return null;
        }

        /// <summary>
        /// Loads the user's two dashboard rule collections and deletes them before the user, so the
        /// rule rows that refer to the user go first. Any exception is swallowed and reported as
        /// false.
        /// </summary>
        public bool DeleteUser(VELTEVIK.psm_users user)
        {
            try
            {
                // user dsb rules
                user.psm_dsb_container_dsb_user_rule.Load();
                user.psm_dsb_user_rule.Load();
                RepositoryBase<MaestroObjectContextManager>.UserDashboardRuleRepository.DeleteAll(user.psm_dsb_user_rule);
                RepositoryBase<MaestroObjectContextManager>.DashboardContainersRuleRepository.DeleteAll(user.psm_dsb_container_dsb_user_rule);

                // user
                RepositoryBase<MaestroObjectContextManager>.UserRepository.Delete(user);
                return true;
            }
            catch (Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// Deletes an users. The intention is to put any internal logic based often on security
        /// (referential integrity, secure deletes, checks, etc) in this central "DeleteUser" method.
        /// This way controllers themselves don't have to fire the custom logic needed for some
        /// VELTEVIK configurations.
        /// </summary>
        /// <param name="users">The users.</param>
        /// <returns></returns>
        public bool DeleteUsers(List<VELTEVIK.psm_users> users)
        {
            // All deletions share one try block. An exception on one user stops the loop and
            // returns false, and the users before it have already been passed to Delete.
            try
            {
                foreach (var user in users)
                {
                    // user dsb rules
                    user.psm_dsb_container_dsb_user_rule.Load();
                    user.psm_dsb_user_rule.Load();
                    RepositoryBase<MaestroObjectContextManager>.UserDashboardRuleRepository.DeleteAll(user.psm_dsb_user_rule);
                    RepositoryBase<MaestroObjectContextManager>.DashboardContainersRuleRepository.DeleteAll(user.psm_dsb_container_dsb_user_rule);

                    // user
                    RepositoryBase<MaestroObjectContextManager>.UserRepository.Delete(user);
                }

                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        public bool DeleteUser(int userId)
        {
            try
            {
                // An id with no matching user returns false without trying to delete anything.
                var user = FindUser(userId);
                if (user != null)
                {
                    return DeleteUser(user);
                }
            }
            catch (Exception)
            {

            }
            return false;
        }

        public VELTEVIK.psm_users FindUser(int id)
        {
            return RepositoryBase<MaestroObjectContextManager>.UserRepository.Find(id);
        }

        public VELTEVIK.psm_users FindUser(string username)
        {
            return RepositoryBase<MaestroObjectContextManager>.UserRepository.Find(username);
        }

        public IList<VELTEVIK.psm_users> FindUsers(string[] usernames)
        {
            // Adds whatever FindUser returns for each name, including any null, so the result has
            // the same length and order as usernames.
            List<VELTEVIK.psm_users> users = new List<VELTEVIK.psm_users>(usernames.Length);
            foreach (string username in usernames)
            {
                users.Add(FindUser(username));
            }

            return users;
        }

        public IQueryable<VELTEVIK.psm_users> GetAllUsersAsQueryable()
        {
            return RepositoryBase<MaestroObjectContextManager>.UserRepository.FindAllAsQueryable();
        }

        public IList<VELTEVIK.psm_users> GetAllUsers()
        {
            return RepositoryBase<MaestroObjectContextManager>.UserRepository.FindAll();
        }

        public bool UserExists(string userName)
        {
            return RepositoryBase<MaestroObjectContextManager>.UserRepository.UserExist(userName);
        }

        public bool EmailExists(string email)
        {
            return RepositoryBase<MaestroObjectContextManager>.UserRepository.EmailExist(email);
        }

        /// <summary>
        /// Validates an user by comparing his password to the decrypted dbpassword
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="dbPassword"></param>
        /// <returns></returns>
        public bool ValidateUser(string userName, string password, string dbPassword)
        {
            // Both passwords must be non-empty; userName is not used.
            if (!string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(dbPassword))
            {
                return CheckPassword(password, dbPassword);
            }

            return false;
        }

        /// <summary>
        /// Both arguments arrive as Base64-encoded UTF-8. Input that is not valid Base64 makes
        /// Convert.FromBase64String throw FormatException instead of returning false.
        /// </summary>
        public bool ValidateUserHashed(string userName, string password)
        {
            // convert base64 to string
            byte[] bt = Convert.FromBase64String(userName);
            string convertedUserName = Encoding.UTF8.GetString(bt);

            // convert base64 to string
            byte[] bt1 = Convert.FromBase64String(password);
            string convertedPassword = Encoding.UTF8.GetString(bt1);

            // get dbuser
            VELTEVIK.psm_users_authentication dbUser = VELTEVIK.RepositoryBase<VELTEVIK.MaestroObjectContextManager>.UserAuthenticationRepository.Find(convertedUserName);

            // if not found return false
            if (dbUser == null)
            {
                return false;
            }

            // compare the passwords
            if (!string.IsNullOrEmpty(convertedPassword) && !string.IsNullOrEmpty(dbUser.password))
            {
                return CheckPassword(convertedPassword, dbUser.password);
            }

            return false;
        }

        /// <summary>
        /// Validates the user.
        /// </summary>
        /// <param name="userName">The username.</param>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        public bool ValidateUser(string userName, string password)
        {
            // find the user
            VELTEVIK.psm_users_authentication dbUser = VELTEVIK.RepositoryBase<VELTEVIK.MaestroObjectContextManager>.UserAuthenticationRepository.Find(userName);
            // An unknown user name returns false before any decryption is attempted.
            if (dbUser == null)
            {
                return false;
            }

            // Unlike the other overloads, this one passes the values to CheckPassword without
            // first checking them for emptiness.
            return CheckPassword(password, dbUser.password);
        }

        /// <summary>
        /// Loads each role reference explicitly before reading its id and name, and copies them
        /// into new RoleInfo objects.
        /// </summary>
        public IList<RoleInfo> GetRolesForUser(int userid)
        {
            List<RoleInfo> roles = new List<RoleInfo>();

            IList<VELTEVIK.psm_users_roles> iList = RepositoryBase<MaestroObjectContextManager>.UsersInRolesRepository.FindAllForUser(userid);
            foreach (VELTEVIK.psm_users_roles userInRole in iList)
            {
                userInRole.psm_rolesReference.Load();
                RoleInfo role = new RoleInfo();
                role.Id = userInRole.psm_roles.id;
                role.Name = userInRole.psm_roles.name;
                roles.Add(role);
            }

            return roles;
        }

        public VELTEVIK.psm_users_provider GetUserProvider(UserProviderType type)
        {
            // Uses the enum's integer value as the provider id, so Default and its aliases give 1
            // and ActiveDirectory gives 2.
            return RepositoryBase<MaestroObjectContextManager>.UserProviderRepository.Find((int)type);
        }

        /// <summary>
        /// Decrypts the stored Base64 ciphertext into UTF-16 text and compares it by ordinal
        /// equality, so case matters.
        /// </summary>
        public bool CheckPassword(string password, string dbpassword)
        {
            string convertedDbPassword =
                    Encoding.Unicode.GetString(Security.SecurityHelper.Instance.DecryptData(Convert.FromBase64String(dbpassword)));
            return password == convertedDbPassword;
        }

        /// <summary>
        /// Decrypts the stored password and MD5-hashes that plaintext, then hashes password and
        /// compares the two hex digests ignoring case. Barring MD5 collisions, the result equals a
        /// case-sensitive comparison of password with the decrypted text.
        /// </summary>
        public bool CheckPasswordHashed(string password, string dbpassword)
        {
            string hashedDbPassword;

            hashedDbPassword = dbpassword;
            hashedDbPassword = Encoding.Unicode.GetString(Security.SecurityHelper.Instance.DecryptData(Convert.FromBase64String(hashedDbPassword)));

            using (MD5 md5Hash = MD5.Create())
            {
                string hash = GetMd5Hash(md5Hash, hashedDbPassword);

                // Verify the hash against stored version from database
                return VerifyMd5Hash(md5Hash, password, hash);
            }
        }

        private bool ValidateParameters(ref string userName, ref string password, ref string email,
                                            VELTEVIK.psm_users_provider provider, out UserCreateStatus status)
        {
            // Email uniqueness is checked before a null email is replaced, so EmailExists can
            // receive null.
            if (RequiresUniqueEmail && EmailExists(email))
            {
                status = UserCreateStatus.DuplicateEmail;
                return false;
            }

            if (email == null)
                email = string.Empty;

            // Existence is checked before emptiness. An empty name with no match gives
            // InvalidUserName, and an existing name gives DuplicateUserName. Password and provider
            // are not checked here.
            if (!UserExists(userName))
            {
                if (string.IsNullOrEmpty(userName))
                {
                    status = UserCreateStatus.InvalidUserName;
                    return false;
                }

                status = UserCreateStatus.Success;
                return true;
            }

            status = UserCreateStatus.DuplicateUserName;
            return false;
        }

        /// <summary>
        /// Applies three rules in order: the length must reach MinRequiredPasswordLength, the count
        /// of characters that are not letters or digits must reach
        /// MinRequiredNonAlphanumericCharacters, and the configured expression must match when it
        /// is non-empty. With the section defaults of 7 and 0, "abc12345" passes and "abc123" fails
        /// on length.
        /// </summary>
        private bool ValidatePassword(string password)
        {
            if (password.Length < MinRequiredPasswordLength)
            {
                return false;
            }

            int punctuationCount = 0;
            for (int i = 0; i < password.Length; i++)
            {
                // Spaces and symbols both count, so "pass word!" counts 2.
                if (!char.IsLetterOrDigit(password, i))
                {
                    punctuationCount++;
                }
            }
            if (punctuationCount < MinRequiredNonAlphanumericCharacters)
            {
                return false;
            }

            // Regex.IsMatch succeeds on a match anywhere in the password unless the expression is
            // anchored.
            if (PasswordStrengthRegularExpression.Length > 0 &&
                (!Regex.IsMatch(password, PasswordStrengthRegularExpression)))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// MD5 Hash a string.
        /// </summary>
        /// <param name="md5Hash"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        private static string GetMd5Hash(MD5 md5Hash, string input)
        {
            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                // "x2" writes two lowercase hex digits per byte, so the 16-byte MD5 digest becomes
                // 32 characters.
                sBuilder.Append(data[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        /// <summary>
        /// Verify a hash against a string.
        /// </summary>
        /// <param name="md5Hash"></param>
        /// <param name="input"></param>
        /// <param name="hash"></param>
        /// <returns></returns>
        private static bool VerifyMd5Hash(MD5 md5Hash, string input, string hash)
        {
            // Hash the input.
            string hashOfInput = GetMd5Hash(md5Hash, input);

            // Create a StringComparer an compare the hashes.
            StringComparer comparer = StringComparer.OrdinalIgnoreCase;

            // Ordinal ignore-case comparison; both strings come from GetMd5Hash and are already
            // lowercase.
            if (comparer.Compare(hashOfInput, hash) == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
