/*
 * Describes a configuration collection of authentication providers: each element carries a name
 * and an enabled flag, and the collection itself carries a default attribute. Elements are keyed
 * by the Name getter, which lower-cases the configured value, so an element named "Ldap" is stored
 * under the key "ldap". The string indexer and Remove look elements up by that key, while the int
 * indexer replaces elements by position.
 */
using System.Configuration;

namespace Prism.PAS.Configuration
{
    public sealed class AuthenticationProviders : ConfigurationElement
    {
        [ConfigurationProperty("name")]
        public string Name
        {
            get
            {
                var setting = ((string) base["name"]);
                // Lower-casing keeps the element key independent of the casing used in the config
                // file; a null value stays null.
                return setting != null ? setting.ToLower() : null;
            }
            set { base["name"] = value; }
        }

        [ConfigurationProperty("enabled")]
        public bool Enabled
        {
            get { return ((bool)(base["enabled"])); }
            set { base["enabled"] = value; }
        }

    }

    [ConfigurationCollection(typeof(AuthenticationProviders))]
    public sealed class AuthenticationProvidersCollection : ConfigurationElementCollection
    {
        [ConfigurationProperty("default", IsKey = false, IsDefaultCollection = false)]
        public string Default
        {
            get { return ((string)(base["default"])); }
            set { base["default"] = value; }
        }

        public void Add(AuthenticationProviders Settings)
        {
            BaseAdd(Settings);
        }
        public void Clear()
        {
            BaseClear();
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new AuthenticationProviders();
        }



        /// <summary>
        /// The key is the lower-cased Name, so two elements whose names differ only in case produce
        /// the same key.
        /// </summary>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((AuthenticationProviders)element).Name;
        }

        public void Remove(string name)
        {
            BaseRemove(name);
        }



        public AuthenticationProviders this[string key]
        {
            get
            {
                return ((AuthenticationProviders)(BaseGet(key)));
            }
        }

        public AuthenticationProviders this[int index]
        {
            get
            {
                return (AuthenticationProviders)BaseGet(index);
            }
            set
            {
                // An element already at that index is removed first, so the new one takes its
                // place instead of pushing it along.
                if (BaseGet(index) != null)
                    BaseRemoveAt(index);
                BaseAdd(index, value);
            }
        }
    }

}
