/*
 * Defines one named connection-string element and the collection that holds them, keyed by name.
 * Because Name is returned lower-cased, keys are stored lower-cased too, and the string indexer
 * needs lower-case input to find an element.
 */
using System;
using System.Configuration;

namespace ValvaRo.Configuration
{
    /// <summary>
    /// The Name getter returns lower-cased text, so names compare without regard to case.
    /// </summary>
    public sealed class ConnectionString : ConfigurationElement
    {
        [ConfigurationProperty("name")]
        public String Name
        {
            get
            {
                String s = (String)this["name"];
                if(s != null)
                {
                    return s.ToLower();
                }
                return null;
            }
            set
            {
                this["name"] = value;
            }
        }

        [ConfigurationProperty("connectionString")]
        public String connectionString
        {
            // The connection string is returned as written, values included.
            get
            {
                return (String)this["connectionString"];
            }
            set
            {
                this["connectionString"] = value;
            }
        }
    }

    [ConfigurationCollection(typeof(ConnectionString))]
    public sealed class ConnectionStringsCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// BaseGet returns null when no element has this key. With a configured name
        /// "PrismEntities" the stored key is "prismentities", so that is the text to pass.
        /// </summary>
        public ConnectionString this[String key]
        {
            get { 
                return (ConnectionString)BaseGet(key); 
            }
        }

        public ConnectionString this[int index]
        {
            get { 
                return (ConnectionString)BaseGet(index); 
            }
            // Replaces the element in place: the old element at this index is removed first, then
            // the new one is inserted at the same position.
            set {
                if (BaseGet(index) != null)
                {
                    BaseRemoveAt(index);
                }
                this.BaseAdd(index, value);
            }
        }

        public void Add(ConnectionString cString)
        {
            this.BaseAdd(cString);
        }

        public void Clear()
        {
            BaseClear();
        }

        protected override ConfigurationElement CreateNewElement()
        {
            return new ConnectionString();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // Using the lower-casing getter as the key means names that differ only in letter
            // case, such as "Main" and "main", map to the same key.
            return ((ConnectionString)element).Name;
        }

        /// <summary>
        /// Removal goes by key, so the name given must match the stored lower-cased key.
        /// </summary>
        public void Remove(String name)
        {
            BaseRemove(name);
        }
    }
}
