/*
 * Reads the stored LDAP settings and uses them to search Active Directory for users and to check
 * user credentials. The settings hold a tree of folders, each with a distinguished name, an
 * isChecked flag and child folders. A checked folder is searched as one subtree, while an
 * unchecked folder only leads to its children. LdapFolder turns that tree into typed objects,
 * searches it under one shared result limit and caches the raw folder list. LdapLogin holds the
 * server, domain, user and password from the settings' login section and caches them the same way.
 * Each cache is cleared by its reset method, so the next read loads the settings again.
 */
using System.Diagnostics.CodeAnalysis;
using System.DirectoryServices;
using System.IO;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace Prism.Web.AppServices.ActiveDirectory
{
    // ReSharper disable once InconsistentNaming
    public class LdapFolder
    {
        public string name { get; set; }
        public string distinguishedname { get; set; }
        /// <summary>
        /// Private, so only code inside this class can set or read it; GetLdapFolders fills it from
        /// each entry's isChecked value.
        /// </summary>
        private bool? isChecked { get; set; }
        public string type { get; set; }
        public List<LdapFolder> folders { get; set; }

        /// <summary>
        /// Returns the whole folder tree from the settings as LdapFolder objects, or an empty list
        /// when the custom config file does not exist. It reads the settings again on every call
        /// instead of using the cached Folders.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope",
            Justification = "The Ldapconnection is handled inside the Ldapcontroller")]
        public static List<ActiveDirectory.LdapFolder> GetLdapFolders()
        {
            var f = new List<LdapFolder>();
            if (File.Exists(LdapController.CustomLDAPConfigPath))
            {
                dynamic ldapResult = StreamIn(LdapController.LoadLdapSettings());
                var folderslist = dobject.Get(ldapResult, "folders") as IEnumerable<object>;
                f = GetLdapFolders(folderslist);
            }

            return f;
        }

        /// <summary>
        /// Searches the cached folder tree for users whose account name, mail, given name or
        /// surname contains the term, and returns an empty list when no folders are loaded. Spaces
        /// become wildcards before escaping, so "john smith" turns into the filter part
        /// sAMAccountName=*john*smith*.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope",
            Justification = "The Ldapconnection is handled inside the Ldapcontroller")]
        public static List<SearchResult> FindUsers(string term, int limit)
        {
            if (Folders == null)
                return Enumerable.Empty<SearchResult>().ToList();

            term = term.Replace(" ", "*");
            return FindUsers(term, Folders, limit);
        }

        private static readonly object Locker = new object();
        /// <summary>
        /// Client timeout for each directory search, in milliseconds: 5 * 1000 gives five seconds.
        /// </summary>
        public static readonly long ServerTimeOut = 5 * 1000;

        /// <summary>
        /// Raw folder list from the settings, loaded once by Folders with double-checked locking.
        /// The field is volatile, so a thread that skips the lock still sees a fully assigned
        /// reference.
        /// </summary>
        private static volatile IEnumerable _folders;
        public static IEnumerable Folders
        {
            get
            {
                // A null result from GetFoldersObj is not kept, so while the config file is
                // missing every read checks the file again.
                if (_folders == null)
                {
                    lock (Locker)
                    {
                        if (_folders == null)
                        {
                            _folders = GetFoldersObj();
                        }
                    }
                }
                return _folders;
            }
        }

        private static IEnumerable GetFoldersObj()
        {
            IEnumerable ldapFolders;

            if (File.Exists(LdapController.CustomLDAPConfigPath))
            {
                dynamic ldapResult = StreamIn(LdapController.LoadLdapSettings());
                ldapFolders = dobject.Get(ldapResult, "folders") as IEnumerable<object>;
            }
            else
            {
                ldapFolders = null;

            }
            return ldapFolders;
        }


        /// <summary>
        /// Clears the cache under the same lock the loader uses, so the next Folders read loads the
        /// settings again.
        /// </summary>
        public static void ForclyResetFoldersObj()
        {
            lock (Locker)
            {
                _folders = null;
            }
        }

        /// <summary>
        /// Runs one subtree search below a single folder, bound with the stored login connection
        /// credentials. It returns at most limit users, sorted by mail, and loads only four
        /// attributes. The term keeps its wildcards, but backslash, parentheses and NUL are escaped
        /// so they cannot end the filter early.
        /// </summary>
        private static SearchResultCollection GetFolderUsers(string term, string dName, int limit)
        {
            term = EscapeLdapFilterValue(term, true);
            string adPath = LdapController.ActiveDirectoryPath(LdapController.LoginConnection, dName);
            // The caller owns the returned collection and disposes it.
            using (var searchRoot = new DirectoryEntry(adPath, LdapController.LoginConnection.user, LdapController.LoginConnection.password, AuthenticationTypes.Secure))
            using (DirectorySearcher mySearch = new DirectorySearcher(LdapController.LdapConnection)
            {
                SearchScope = SearchScope.Subtree,
                Filter = "(&(objectClass=user)(|(sAMAccountName=*" + term + "*)(mail=*" + term + "*)(givenName=*" + term + "*)(sn=*" + term + "*)))",
                SizeLimit = limit,
                ClientTimeout = TimeSpan.FromMilliseconds(ServerTimeOut),
                Sort = new SortOption("Mail", SortDirection.Ascending),
                SearchRoot = searchRoot
            })
            {
                mySearch.PropertiesToLoad.Clear();
                mySearch.PropertiesToLoad.AddRange(new[] { "sAMAccountName", "mail", "givenName", "sn" });
                return mySearch.FindAll();
            }
        }

        /// <summary>
        /// Walks the folder tree depth first: it searches each checked folder and goes down into
        /// the children of each unchecked one, sharing one limit across the whole walk. Each search
        /// gets the remaining limit as its size limit. With limit 10, a first folder that returns 4
        /// users leaves 6 for the next folder, and the loop stops once the limit reaches zero. A
        /// null folder list or a limit below 1 gives an empty list.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope",
            Justification = "The DirectoryEntry is handled inside the LdapController")]
        private static List<SearchResult> FindUsers(string term, IEnumerable folderObj, int limit)
        {
            if (folderObj == null || limit < 1)
                return Enumerable.Empty<SearchResult>().ToList();

            var results = new List<SearchResult>();
            foreach (var k in folderObj)
            {
                var name = dobject.GetString(k, "distinguishedname");
                var isCkd = dobject.GetBool(k, "isChecked");
                // A checked folder's children are not visited on their own, because the subtree
                // search already covers them.
                if (isCkd != null && isCkd.HasValue && isCkd.Value)
                {
                    using (var searchRes = GetFolderUsers(term, name, limit))
                    {
                        if (searchRes != null && searchRes.Count > 0)
                        {
                            results.AddRange(searchRes.Cast<object>().Cast<SearchResult>());
                            limit -= searchRes.Count;
                        }
                    }
                }
                else
                {
                    // Child folders are passed back in as the
                    // folder enumeration for the recursive call.
                    var ldapLs = dobject.Get(k, "folders") as IEnumerable<object>;

                    var result = FindUsers(term, ldapLs, limit);
                    if (result != null && result.Count > 0)
                    {
                        results.AddRange(result);
                        limit -= result.Count;
                    }
                }
                // Stops as soon as the hits use up the limit, so the remaining folders are not
                // searched.
                if (limit < 1)
                    break;
            }

            return results;
        }


        /// <summary>
        /// Checks a user name and password against the folders in the stored settings, reading them
        /// again instead of using the Folders cache. It returns false with a null result when the
        /// config file is missing.
        /// </summary>
        public static bool IsUserExists(string user, string password, out SearchResult serachResult)
        {
            bool isUserExists = false;
            serachResult = null;
            if (File.Exists(LdapController.CustomLDAPConfigPath))
            {
                dynamic ldapResult = StreamIn(LdapController.LoadLdapSettings());
                var folderslist = dobject.Get(ldapResult, "folders") as IEnumerable<object>;
                isUserExists = IsUserExists(user, password, folderslist, out serachResult);
            }
            return isUserExists;
        }

        /// <summary>
        /// For each checked folder, binds with the supplied credentials and looks up that exact
        /// account name; wildcards in the name are escaped, so "a*" cannot match other accounts.
        /// The first folder that finds the account ends the walk with true and its search result.
        /// Unchecked folders are searched through their children in the same way.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope",
            Justification = "The Directoryentry is handled inside the LdapController")]
        private static bool IsUserExists(string userName, string password, IEnumerable folderObj, out SearchResult searchResult)
        {
            searchResult = null;
            if (folderObj == null)
                return false;

            foreach (var k in folderObj)
            {
                var name = dobject.GetString(k, "distinguishedname");
                var isCkd = dobject.GetBool(k, "isChecked");
                if (isCkd != null && isCkd.HasValue && isCkd.Value)
                {
                    using (DirectoryEntry entry = new DirectoryEntry(LdapController.ActiveDirectoryPath(LdapController.LoginConnection, name),
                         userName, password, AuthenticationTypes.Secure))
                    {
                        var mySearch = new DirectorySearcher(entry)
                        {
                            SearchScope = SearchScope.Subtree,
                            Filter = "(sAMAccountName=" + EscapeLdapFilterValue(userName, false) + ")"
                        };
                        mySearch.PropertiesToLoad.Clear();
                        mySearch.PropertiesToLoad.AddRange(new[] { "sAMAccountName", "mail", "givenName" });
                        // FindOne returns null when nothing matches, so the loop goes on to the
                        // next folder.
                        searchResult = mySearch.FindOne();
                        if (searchResult != null)
                            return true;
                    }
                }
                else
                {
                    var ldapLs = dobject.Get(k, "folders") as IEnumerable<object>;
                    var isExists = IsUserExists(userName, password, ldapLs, out searchResult);
                    if (isExists)
                        return isExists;
                }

            }
            return false;
        }


        /// <summary>
        /// Recursively copies each folder entry and its children into LdapFolder objects. A null
        /// list, such as a leaf's missing children, gives an empty list, so folders is never null.
        /// </summary>
        private static List<ActiveDirectory.LdapFolder> GetLdapFolders(IEnumerable folderObj)
        {
            if (folderObj == null)
                return Enumerable.Empty<LdapFolder>().ToList();

            var ldapLs = new List<LdapFolder>();
            foreach (var k in folderObj)
            {
                string path = dobject.GetString(k, "distinguishedname");
                string name = dobject.GetString(k, "name");
                bool? isCkd = dobject.GetBool(k, "isChecked");
                string type = dobject.GetString(k, "type");
                List<ActiveDirectory.LdapFolder> innr = GetLdapFolders(dobject.Get(k, "folders") as IEnumerable<object>);
                ldapLs.Add(new ActiveDirectory.LdapFolder { distinguishedname = path, isChecked = isCkd, name = name, type = type, folders = innr });
            }
            return ldapLs;
        }

        /// <summary>
        /// Escapes the characters that have meaning in an LDAP search filter as a backslash plus
        /// two hex digits, so "a(b" becomes "a\28b". An asterisk stays a wildcard only when
        /// keepWildcards is true. Null or empty input is returned unchanged.
        /// </summary>
        private static string EscapeLdapFilterValue(string value, bool keepWildcards)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            var sb = new System.Text.StringBuilder(value.Length);
            foreach (char ch in value)
            {
                switch (ch)
                {
                    case '\\':
                        sb.Append("\\5c");
                        break;
                    case '(':
                        sb.Append("\\28");
                        break;
                    case ')':
                        sb.Append("\\29");
                        break;
                    case '\0':
                        sb.Append("\\00");
                        break;
                    case '*':
                        sb.Append(keepWildcards ? "*" : "\\2a");
                        break;
                    default:
                        sb.Append(ch);
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads the settings stream as a dynamic object; without a stream it returns
        /// Nothing.Instance, so later lookups do not run on null.
        /// </summary>
        private static dynamic StreamIn(Stream stream)
        {
            if (stream == null)
                return Nothing.Instance;

            return stream.ReadDynamic();
        }
    }

    // ReSharper disable once InconsistentNaming
    public class LdapLogin
    {
        public LdapLogin(string host, string domain, string user, string password)
        {
            this.domain = domain;
            this.host = host;
            this.user = user;
            this.password = password;
        }

        public string host { get; set; }
        public string domain { get; set; }
        public string user { get; set; }
        public string password { get; set; }

        /// <summary>
        /// Returns a copy whose password is the Base64 of its UTF-8 bytes, for example "abc"
        /// becomes "YWJj". This is the form LoadLoginDetails decodes.
        /// </summary>
        public LdapLogin GetEncriptedLoginDetails()
        {
            var passwordBytes = System.Text.Encoding.UTF8.GetBytes(password);
            var passwordEncode = System.Convert.ToBase64String(passwordBytes);
            return new LdapLogin(this.host, this.domain, this.user, passwordEncode);
        }

        private static readonly object Locker = new object();

        /// <summary>
        /// Cached login from the settings, loaded lazily under Locker in the same way as
        /// LdapFolder.Folders. A null load is not kept, so reads try again until the config file
        /// exists.
        /// </summary>
        private static volatile LdapLogin _loginDetails;
        public static LdapLogin LoginDetails
        {
            get
            {
                if (_loginDetails == null)
                {
                    lock (Locker)
                    {
                        if (_loginDetails == null)
                        {
                            _loginDetails = LoadLoginDetails();
                        }
                    }
                }
                return _loginDetails;
            }
        }

        /// <summary>
        /// Builds the login from the settings' login section, taking the host from its server value
        /// and decoding the Base64 password back to text. FromBase64String throws on a value that
        /// is not valid Base64, and the getter then leaves nothing cached.
        /// </summary>
        private static LdapLogin LoadLoginDetails()
        {
            if (File.Exists(LdapController.CustomLDAPConfigPath))
            {
                dynamic ldapResult = StreamIn(LdapController.LoadLdapSettings());
                dynamic login = dobject.Get(ldapResult, "login");

                string user = dobject.GetString(login, "user");

                string password = dobject.GetString(login, "password");
                byte[] bytes = Convert.FromBase64String(password);
                password = System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);

                return new LdapLogin(
                    dobject.GetString(login, "server"),
                    dobject.GetString(login, "domain"),
                    user,
                    password);
            }
            return null;
        }

        /// <summary>
        /// Clears the cached login so the next LoginDetails read loads the settings again.
        /// </summary>
        public static void ForclyResetLoginDetails()
        {
            lock (Locker)
            {
                _loginDetails = null;
            }
        }

        private static dynamic StreamIn(Stream stream)
        {
            if (stream == null)
                return Nothing.Instance;

            return stream.ReadDynamic();
        }
    }
}
