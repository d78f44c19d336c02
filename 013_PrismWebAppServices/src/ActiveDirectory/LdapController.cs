/*
 * Wraps Active Directory access for the web app: it checks a user's password through LdapFolder,
 * searches users and maps them to user models with negative ids, and browses containers,
 * organizational units and groups for a configured login. The configuration is one file in the
 * configuration folder. Saving or resetting it under Locker also clears the cached LdapFolder and
 * LdapLogin state, the IsEnabled flag and the shared DirectoryEntry, so the next access rebuilds
 * them from the new settings. Browsing methods first probe the host with an anonymous bind through
 * LdapOk, then build an LDAP path with ActiveDirectoryPath and run searches whose results are
 * enumerated lazily.
 */
using Maestro.Core;
using Prism.Web.AppServices.StorageLogic;
using Prism.Web.AppServices.StorageLogic.ORM.Models;
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.Protocols;
using System.Dynamic;
using System.IO;
using System.Linq;

namespace Prism.Web.AppServices.ActiveDirectory
{
    public static class LdapController
    {
        /// <summary>
        /// File name for LDAP configuration.
        /// </summary>
        public const string CustomLDAPConfigName = "ldap.config";

        /// <summary>
        /// Path to LDAP configuration.
        /// </summary>
        public static readonly string CustomLDAPConfigPath = Path.Combine(FileSystemProxy.ConfigurationFolder, CustomLDAPConfigName);

        /// <summary>
        /// Handles the connection to ldap server.
        /// </summary>
        private static volatile DirectoryEntry _ldapConnection;

        /// <summary>
        /// Used for thread-safe connections.
        /// </summary>
        private static readonly object Locker = new object();

        /// <summary>
        /// Cached value of whether LDAP is enabled.
        /// </summary>
        private static bool? _isEnable;

        /// <summary>
        /// The negative id value of the ldap folders and groups.
        /// </summary>
        private static int _idCounter = -2;

        /// <summary>
        /// Validates the user credentials against active directory.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">Login Password.</param>
        /// <returns>True if successfully validated, false if user name / password combination is invalid.</returns>
        public static bool ValidateUserCredentials(string userName, string password, out string email, out string givenName)
        {
            email = String.Empty;
            givenName = string.Empty;
            // An empty password is rejected before any directory call, because an LDAP simple bind
            // with no password can succeed as an unauthenticated bind.
            if (String.IsNullOrEmpty(password))
            {
                return false;
            }
            try
            {
                SearchResult srch;

                // srch is only read when success is true; the mail and givenName attributes may be
                // absent, so each is checked by count and the out values stay empty when missing.
                bool success = LdapFolder.IsUserExists(userName, password, out srch);

                if (success)
                {                    
                    if (srch.Properties["mail"].Count > 0)
                    {
                        email = srch.Properties["mail"][0].ToString();
                    }
                    if (srch.Properties["givenName"].Count > 0)
                    {
                        givenName = srch.Properties["givenName"][0].ToString();
                    }

                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Search errors are swallowed and give an empty list, so callers cannot tell "no matches"
        /// from "directory unavailable".
        /// </summary>
        public static List<IUserModel> FindUsers(string term, int limit)
        {
            try
            {
                return LdapFolder.FindUsers(term, limit).ConvertAll(ConvertLdapUserLight);
            }
            catch
            {
                return new List<IUserModel>();
            }
        }

        private static IUserModel ConvertLdapUserLight(SearchResult userSearchResult)
        {
            IUserModel user = ConvertUserLight(userSearchResult);
            // Users without a mail attribute get a placeholder address built from the account
            // name, e.g. username "jdoe" gives "jdoe@ad".
            if (user != null && string.IsNullOrWhiteSpace(user.email))
            {
                user.email = String.Format("{0}@ad", user.username);
            }

            return user;
        }

        private static IUserModel ConvertUserLight(SearchResult userSearchResult)
        {
            if (userSearchResult == null)
                return null;

            // Missing attributes fall back: email to an empty string, and first and last name to
            // the account name. Each converted user takes a fresh negative id from GetId.
            dynamic user = new ExpandoObject();
            user.username = userSearchResult.Properties["sAMAccountName"].Count > 0 ? userSearchResult.Properties["sAMAccountName"][0] : String.Empty;
            user.email = userSearchResult.Properties["mail"].Count > 0 ? userSearchResult.Properties["mail"][0] : String.Empty;
            user.firstname = userSearchResult.Properties["givenName"].Count > 0 ? userSearchResult.Properties["givenName"][0] : user.username;
            user.lastname = userSearchResult.Properties["sn"].Count > 0 ? userSearchResult.Properties["sn"][0] : user.username;
            user.id = GetId;

            return new ORMUserModel(user);
        }

        /// <summary>
        /// Gets the groups of the ldap group that was provided.
        /// </summary>
        /// <param name="loginConnection">The ldap login details.</param>
        /// <param name="adGroup">The distinguished name of the group whose member groups are returned.</param>
        /// <returns>
        /// List of groups.
        /// </returns>
        public static List<LdapFolder> GetGroupChildren(LdapLogin loginConnection, string adGroup)
        {
            List<LdapFolder> results = new List<LdapFolder>();

            try
            {
                // LdapOk either returns true or throws, so the body runs only after the host
                // answered an anonymous bind.
                if (LdapOk(loginConnection.host))
                {
                    string ldapServer = ActiveDirectoryPath(loginConnection, null);
                    // This changes the Path of the shared cached DirectoryEntry, so every later
                    // user of LdapConnection searches from the domain root set here.
                    LdapConnection.Path = ldapServer;
                    results.AddRange(from res in GetMembers(LdapConnection, adGroup, "group")
                                     select new LdapFolder { name = res.Properties["name"][0].ToString(), distinguishedname = res.Properties["distinguishedname"][0].ToString(), type = "group" });
                }
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
                // The original exception is logged and replaced by a generic one, so callers get
                // only this message.
                throw new Exception("Failed to retrive folder groups");
            }

            return results;
        }

        public static bool LdapOk(string ldapserver)
        {
            // A one-second timeout keeps the probe short. The method never returns false: a failed
            // bind leaves by the rethrown LdapException.
            LdapConnection ldapConnection = new LdapConnection(new LdapDirectoryIdentifier(ldapserver));
            TimeSpan tm = new TimeSpan(0, 0, 0, 1);
            try
            {
                ldapConnection.AuthType = AuthType.Anonymous;
                ldapConnection.AutoBind = false;
                ldapConnection.Timeout = tm;
                ldapConnection.Bind();
                ldapConnection.Dispose();
            }
            catch (LdapException lEx)
            {
                throw lEx;
            }
            return true;
        }

        public static List<LdapFolder> GetContainerChildren(LdapLogin loginConnection, string container)
        {
            List<LdapFolder> results = new List<LdapFolder>();
            try
            {
                // With a container DN the path is used as given, without appending domain
                // components, so container must be a full distinguished name.
                string ldapServer = ActiveDirectoryPath(loginConnection, container);
                if (LdapOk(loginConnection.host))
                {
                    using (DirectoryEntry activeDirectoryContainer = new DirectoryEntry(ldapServer, loginConnection.user, loginConnection.password, AuthenticationTypes.Secure))
                    {
                        // GetTopOrganizationalunit yields lazily, and AddRange consumes it here
                        // while activeDirectoryContainer is still open inside the using block.
                        results.AddRange(from res in GetTopOrganizationalunit(activeDirectoryContainer)
                                         select new LdapFolder { name = res.Properties["name"][0].ToString(), distinguishedname = res.Properties["distinguishedname"][0].ToString(), type = "group" });
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
                throw new Exception("Failed to retrive folder groups");
            }

            return results;
        }

        /// <summary>
        /// Retrieves the containers in the closest 'layer' to the domain.
        /// </summary>
        /// <param name="loginConnection">The ldap login details.</param>
        /// <returns></returns>
        public static LdapFolder GetTopFolders(LdapLogin loginConnection)
        {
            // The returned root is named after the domain; its folders list is filled with the
            // one-level containers and organizational units under the domain root.
            LdapFolder ous = new LdapFolder { name = loginConnection.domain };
            try
            {
                string ldapServer = ActiveDirectoryPath(loginConnection);
                if (LdapOk(loginConnection.host))
                {
                    ous.folders = new List<LdapFolder>();
                    using (DirectoryEntry activeDirectoryContainer = new DirectoryEntry(ldapServer, loginConnection.user, loginConnection.password, AuthenticationTypes.Secure))
                    {
                        foreach (SearchResult res in GetTopOrganizationalunit(activeDirectoryContainer))
                        {
                            ous.folders.Add(new LdapFolder { name = res.Properties["name"][0].ToString(), distinguishedname = res.Properties["distinguishedname"][0].ToString(), type = "container" });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ous;
        }

        /// <summary>
        /// Deletes LDAP configuration file.
        /// </summary>
        public static void ResetActiveDirectorySettings()
        {
            // Holding Locker keeps the file delete and the cache resets atomic with respect to
            // SaveLdapConfiguration and the lazy getters. Clearing _ldapConnection forces a
            // rebuild with whatever login details are loaded next.
            lock (Locker)
            {
                if (File.Exists(CustomLDAPConfigPath))
                {
                    File.Delete(CustomLDAPConfigPath);
                }
                LdapFolder.ForclyResetFoldersObj();
                LdapLogin.ForclyResetLoginDetails();
                IsEnabled = false;
                _ldapConnection = null;
            }
        }

        public static void SaveLdapConfiguration(Stream ldapConfiguration)
        {
            lock (Locker)
            {
                // File.Create truncates an existing file. A null stream makes CopyStream do
                // nothing, which leaves an empty configuration file while IsEnabled is still set
                // to true.
                using (var fs = File.Create(CustomLDAPConfigPath))
                {
                    CopyStream(ldapConfiguration, fs);
                }
                LdapFolder.ForclyResetFoldersObj();
                LdapLogin.ForclyResetLoginDetails();
                IsEnabled = true;
                _ldapConnection = null;
            }
        }

        #region Setting Functions

        public static Stream GetLdapSettings()
        {
            return LoadLdapSettings();
        }

        public static Stream LoadLdapSettings()
        {
            try
            {
                // The existence check runs outside the lock, so the file can disappear before it
                // is opened and the open then throws.
                if (File.Exists(CustomLDAPConfigPath))
                {
                    lock (Locker)
                    {
                        using (FileStream fs = new FileStream(CustomLDAPConfigPath, FileMode.Open, FileAccess.Read))
                        {
                            // The contents are copied into a MemoryStream rewound to position 0,
                            // so the file handle is closed on return and the caller owns a
                            // readable stream. Null is returned when no configuration file exists.
                            var memStream = new MemoryStream();
                            CopyStream(fs, memStream);
                            memStream.Position = 0;
                            return memStream;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return null;
        }

        #endregion

        public static bool IsLoginEqual(string user, string password, string domain, string host)
        {
            bool success = false;
            try
            {
                if (LoginConnection != null)
                {
                    // Ordinal, case-sensitive comparison of user, host and domain. The result is
                    // false whenever no login details are loaded.
                    success = string.Equals(LoginConnection.user, user) && string.Equals(LoginConnection.host, host) && string.Equals(LoginConnection.domain, domain);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return success;
        }

        public static string ActiveDirectoryPath(LdapLogin loginConnection, string organizationalunit = null)
        {
            string ldapServer = string.IsNullOrEmpty(organizationalunit) ? $"LDAP://{loginConnection.host}/" : $"LDAP://{loginConnection.host}/{organizationalunit},";

            if (string.IsNullOrEmpty(organizationalunit))
            {
                var domainParts = loginConnection.domain.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var part in domainParts)
                {
                    ldapServer = $"{ldapServer}DC={part},";
                }
            }

            ldapServer = ldapServer.Trim(',');
            return ldapServer;
        }

        #region Props

        public static LdapLogin LoginConnection
        {
            get { return LdapLogin.LoginDetails; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        public static bool IsEnabled
        {
            get
            {
                // The flag is read lazily once from the existence of the configuration file, using
                // a double check under Locker. The setter overrides it without touching the file.
                if (!_isEnable.HasValue)
                {
                    lock (Locker)
                    {
                        if (!_isEnable.HasValue)
                        {
                            _isEnable = File.Exists(CustomLDAPConfigPath);
                        }
                    }
                }
                return _isEnable.Value;
            }
            set
            {
                _isEnable = value;
            }
        }

        public static DirectoryEntry LdapConnection
        {
            get
            {
                // Multithreaded safe creation
                if (_ldapConnection == null)
                {
                    lock (Locker)
                    {
                        if (_ldapConnection == null)
                        {
                            _ldapConnection = new DirectoryEntry(ActiveDirectoryPath(LoginConnection, ActiveDirectoryPath(LoginConnection)), LoginConnection.user,
                                                                 LoginConnection.password, AuthenticationTypes.Secure);
                        }
                    }
                }
                return _ldapConnection;
            }
        }

        private static int GetId
        {
            get
            {
                // The counter hands out -2, -3 and so on down to -9999. When the call after -9999
                // finds -10000, it wraps back to -2, so ids repeat after 9998 calls.
                if (_idCounter == -10000)
                {
                    _idCounter = -2;
                }
                return _idCounter--;
            }
        }

        #endregion

        #region Private Methods

        private static void CopyStream(Stream input, Stream output)
        {
            if (input == null || output == null)
                return;

            // Copies in 8 KB chunks until Read returns 0. Null input or output is a silent no-op.
            byte[] buffer = new byte[8192];

            int bytesRead;
            while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, bytesRead);
            }
        }

        private static string EscapeLdapFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            // Escapes filter metacharacters as in the LDAP filter string format. The backslash is
            // replaced first so the backslashes added by the later replacements are not escaped
            // again, e.g. "a*(b)" becomes "a\2a\28b\29".
            return value.Replace("\\", "\\5c").Replace("*", "\\2a").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00");
        }

        private static IEnumerable<SearchResult> GetMembers(DirectoryEntry searchRoot, string groupDn, string objectClass)
        {
            using (DirectorySearcher searcher = new DirectorySearcher(searchRoot))
            {
                // Example: objectClass "group" with no DN gives "(objectClass=group)"; with a DN
                // it gives "(&(objectClass=group)(memberOf=<escaped DN>))". Only direct members
                // match, because memberOf is compared as a plain value.
                searcher.Filter = string.IsNullOrEmpty(groupDn) ? "(objectClass=" + objectClass + ")" : "(&(objectClass=" + objectClass + ")(memberOf=" + EscapeLdapFilterValue(groupDn) + "))";
                searcher.PropertiesToLoad.Clear();
                searcher.PropertiesToLoad.AddRange(new[] { "name", "distinguishedname" });
                searcher.Sort = new SortOption("name", SortDirection.Ascending);
                // Setting PageSize makes the searcher use paged results, so more entries than one
                // server page can return are still enumerated. A SizeLimit of 0 adds no
                // client-side cap.
                searcher.PageSize = 1000;
                searcher.SizeLimit = 0;

                // Because of yield, the searcher is disposed only when the caller finishes or
                // disposes the enumeration, so results must be consumed while searchRoot is still
                // open.
                foreach (SearchResult result in searcher.FindAll())
                {
                    yield return result;
                }
            }
        }

        private static IEnumerable<SearchResult> GetTopOrganizationalunit(DirectoryEntry searchRoot)
        {
            using (DirectorySearcher searcher = new DirectorySearcher(searchRoot))
            {
                searcher.Filter = "(|(objectClass=organizationalUnit)(objectClass=container))";
                // OneLevel returns only the direct children of searchRoot, not the entry itself or
                // deeper descendants.
                searcher.SearchScope = System.DirectoryServices.SearchScope.OneLevel;
                searcher.PropertiesToLoad.Clear();
                searcher.PropertiesToLoad.AddRange(new[] { "name", "distinguishedname" });
                searcher.Sort = new SortOption("name", SortDirection.Ascending);
                searcher.PageSize = 1000;
                searcher.SizeLimit = 0;

                foreach (SearchResult result in searcher.FindAll())
                {
                    yield return result;
                }
            }
        }

        private static IEnumerable<SearchResult> GetUsersRecursively(DirectoryEntry searchRoot, string groupDn)
        {
            // The two lists are shared across the whole recursion, so a group or user reachable
            // through several paths is visited or yielded only once.
            List<string> searchedGroups = new List<string>();
            List<string> searchedUsers = new List<string>();

            return GetUsersRecursively(searchRoot, groupDn, searchedGroups, searchedUsers);
        }

        private static IEnumerable<SearchResult> GetUsersRecursively(DirectoryEntry searchRoot, string groupDn, List<string> searchedGroups, List<string> searchedUsers)
        {
            // Member groups are walked depth-first before the group's own users. Marking a group
            // as searched before recursing into it stops cycles where groups contain each other.
            foreach (SearchResult subGroup in GetMembers(searchRoot, groupDn, "group"))
            {
                // Groups and users are keyed by their upper-cased sAMAccountName, so names
                // differing only by case count as the same entry.
                string subGroupName = ((string)subGroup.Properties["sAMAccountName"][0]).ToUpperInvariant();

                if (!searchedGroups.Contains(subGroupName))
                {
                    searchedGroups.Add(subGroupName);

                    var subGroupDn = (string)subGroup.Properties["distinguishedName"][0];

                    foreach (SearchResult user in GetUsersRecursively(searchRoot, subGroupDn, searchedGroups, searchedUsers))
                    {
                        yield return user;
                    }
                }
            }

            foreach (SearchResult user in GetMembers(searchRoot, groupDn, "user"))
            {
                string userName = ((string)user.Properties["sAMAccountName"][0]).ToUpperInvariant();

                // The membership check on the list is a linear scan, so very large groups make
                // deduplication cost grow with the square of the user count.
                if (!searchedUsers.Contains(userName))
                {
                    searchedUsers.Add(userName);

                    yield return user;
                }
            }
        }

        #endregion
    }
}
