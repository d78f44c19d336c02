/*
 * Defines the shared types of the PAS layer: role records and the event arguments that carry a
 * role list, a minimal user with id and email, the user-provider contract, and the provider-type
 * enum. UsersProviderFactory maps a UserProviderType to a concrete provider and calls Init on it
 * before returning it, so callers get a provider that is already initialized. IPasConfiguration
 * pairs JSON round-tripping with a ProviderType, so a configuration can state which kind of
 * provider it targets.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Prism.PAS {

    public class RoleInfo {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Carries the role list after initialization; Items can be set only through the constructor.
    /// </summary>
    public class RolesInitializedArgs : EventArgs {
        private IList<RoleInfo> _items;

        public RolesInitializedArgs(IList<RoleInfo> items) {
            Items = items;
        }

        public IList<RoleInfo> Items {
            get { return _items; }
            private set { _items = value; }
        }
    }

    /// <summary>
    /// Carries the role list before initialization; Cancel is a writable flag that a handler can
    /// set, while Items is fixed at construction.
    /// </summary>
    public class RolesInitializingArgs : EventArgs {
        private bool _cancel;
        private IList<RoleInfo> _items;

        public RolesInitializingArgs(IList<RoleInfo> items) {
            Items = items;
        }

        public bool Cancel {
            get { return _cancel; }
            set { _cancel = value; }
        }

        public IList<RoleInfo> Items {
            get { return _items; }
            private set { _items = value; }
        }
    }
    public class User : IUser {
        private string _id;
        private string _email;

        #region IUser Members

        public string Id {
            get {
                return _id;
            }
            set {
                _id = value;
            }
        }

        public string Email {
            get {
                return _email;
            }
            set {
                _email = value;
            }
        }

        #endregion
    }
    public class UsersProviderFactory
    {
        /// <summary>
        /// Creates the provider for the given type and runs its Init before handing it back.
        /// </summary>
        public IUserProvider GetProvider(UserProviderType type)
        {
            IUserProvider provider = null;
            
            switch (type)
            {
                case UserProviderType.ActiveDirectory:
                    provider = new Ldap.LdapProvider();
                    break;
                case UserProviderType.Default:
                    provider = new Local.LocalProvider();
                    break;
            }
            provider.Init();
            
            return provider;
        }
    }

    /// <summary>
    /// OptOut makes Json.NET serialize every public member unless a member is marked to be ignored.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public interface IPasConfiguration {
        IPasConfiguration FromJson(string json);
        object ToJson(IPasConfiguration config);
        object ToJson();
        UserProviderType ProviderType { get; }
    }

    public interface IUser {
        string Id { get; set; }
        string Email { get; set; }
    }
    public interface IUserProvider
    {
        void Init();
        bool Connect();
        void Disconnect();
        bool ValidateUser(string userName, string password, string dbPassword);
        bool ValidateUser(string userName, string password, string dbpassword, string salt);
    }

    /// <summary>
    /// Default is 1, so ActiveDirectory is 2 and OpenId is 3. Prism and Standart equal 1 as well,
    /// so they compare equal to Default, and casting any of them to int gives 1, which
    /// UserManager.GetUserProvider uses as a repository id.
    /// </summary>
    public enum UserProviderType {
        Default = 1,
        ActiveDirectory,
        OpenId,
        // Other names callers use for the locally stored account.
        Prism = Default,
        Standart = Default
    }
}
