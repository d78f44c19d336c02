namespace Prism.PAS.Configuration
{
    using System.Configuration;

    /// <summary>
    /// LdapSettings collection
    /// </summary>
    [ConfigurationCollection(typeof(LdapSettings))]
    public class LdapSettingsCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// Adds the specified LDAP settings.
        /// </summary>
        /// <param name="ldapSettings">The LDAP settings.</param>
        public void Add(LdapSettings ldapSettings)
        {
            // Appends the element at the end of the collection.
            this.BaseAdd(ldapSettings);
        }


        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            this.BaseClear();
        }


        /// <summary>
        /// Creates the new element.
        /// </summary>
        /// <returns>A new <see cref="LdapSettings"/> instance.</returns>
        protected override ConfigurationElement CreateNewElement()
        {
            // Called by the configuration system for each element it reads, before the element's
            // attributes are filled in.
            return new LdapSettings();
        }


        /// <summary>
        /// Gets the element key.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>The element's server name.</returns>
        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((LdapSettings)element).ServerName;
        }

        /// <summary>
        /// Removes the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        public void Remove(string name)
        {
            this.BaseRemove(name);
        }


        /// <summary>
        /// Gets a <see cref="LdapSettings"/> instance from the collection.
        /// </summary>
        /// <param name="key">The key.</param>
        public new LdapSettings this[string key]
        {
            get
            {
                // Returns null when no element has the given key.
                return (LdapSettings)BaseGet(key);
            }
        }


        /// <summary>
        /// Gets a <see cref="LdapSettings"/> instance or set the value of the <see cref="LdapSettings"/> at the specified index from the collection.
        /// </summary>
        /// <param name="index">The index.</param>
        public LdapSettings this[int index]
        {
            get
            {
                return (LdapSettings)BaseGet(index);
            }

            set
            {
                // The old element is removed first, so the new one takes its place at index
                // instead of pushing it one position down.
                if (BaseGet(index) != null)
                {
                    BaseRemoveAt(index);
                }
                // Inserts at index; when the slot was empty this is a plain insert.
                BaseAdd(index, value);
            }
        }
    }
}
