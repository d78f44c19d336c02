using System.Configuration;

namespace Prism.PAS.Configuration {
    /// <summary>
    /// Holds a collection of <see cref="RoleSettings">RoleSettings</see> definitions
    /// </summary>
    [ConfigurationCollection(typeof(RoleSettings))]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public sealed class RoleSettingsCollection : ConfigurationElementCollection {

        /// <summary>
        /// Adds a RoleSettings definition to the collection
        /// </summary>
        /// <param name="roleSetting"></param>
        public new void Add(RoleSettings roleSetting) {
            base.BaseAdd(roleSetting);
        }

        /// <summary>
        /// Clears the collection
        /// </summary>
        public new void Clear() {
            base.BaseClear();
        }

        /// <summary>
        /// Returns a new <see cref="RoleSettings">RoleSettings</see>
        /// </summary>
        /// <returns></returns>
        protected override ConfigurationElement CreateNewElement() {
            return new RoleSettings();
        }

        /// <summary>
        /// Returns the key from a given <see cref="RoleSettings">RoleSettings</see>
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        protected override object GetElementKey(ConfigurationElement element) {
            return ((RoleSettings)element).Name;
        }

        /// <summary>
        /// Removes a RoleSettings definition
        /// </summary>
        /// <param name="name">A role name.</param>
        public new void Remove(string name) {
            base.BaseRemove(name);
        }

        /// <summary>
        /// Provides key-based access to the RoleSettings
        /// </summary>
        public new RoleSettings this[string key] {
            get {
                return (RoleSettings)base.BaseGet(key);
            }
        }

        /// <summary>
        /// Provides index-based access to the RoleSettings
        /// </summary>
        public RoleSettings this[int index] {
            get {
                return (RoleSettings)BaseGet(index);
            }
            set {
                if (BaseGet(index) != null) {
                    BaseRemoveAt(index);
                }
                BaseAdd(index, value);
            }
        }
    }
}
