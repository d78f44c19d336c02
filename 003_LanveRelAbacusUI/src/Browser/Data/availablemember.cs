/*
 * Named member entries, each holding an arbitrary object and a reference back to the collection
 * that created it. The collection is observable and keyed by name case-insensitively. Add(name,
 * object) first removes any entry of the same name, so the string-based Add keeps names unique.
 */
using System;

using System.Collections.ObjectModel;
using Prism.Dravovex;

namespace LanveRel.Abacus.UI.Browser.Data
{
    public class AvailableMember
    {
        #region Construction

        public AvailableMember(string name, object member, AvailableMembers members)
        {
            Name = name;
            Member = member;
            Members = members;
        }

        #endregion Construction
        #region Properties
        public string Name { get; set; }

        public object Member { get; set; }

        public AvailableMembers Members { get; set; }

        #endregion Properties        
    }

    public class AvailableMembers : ObservableCollection<AvailableMember>
    {

        #region Construction
        public AvailableMembers(object parent)
        {
            Parent = parent;
        }
        #endregion Construction
        #region Properties
        public object Parent { get; set; }

        #endregion Properties        
        #region Methods

        /// <summary>
        /// The old entry is removed rather than overwritten. If "foo" exists, adding "Foo" drops it
        /// and appends the new entry at the end.
        /// </summary>
        public AvailableMember Add(string memberName, object memberObject)
        {
            Remove(memberName);

            AvailableMember add = new AvailableMember(memberName, memberObject, this);

            Add(add);

            return add;
        }

        /// <summary>
        /// No-op when no name matches. Otherwise the first case-insensitive match is removed
        /// through the base item overload.
        /// </summary>
        public void Remove(string memberName)
        {
            if (this[memberName] == null)
                return;

            Remove(this[memberName]);
        }
        #endregion Methods
        #region Indexers

        /// <summary>
        /// The getter returns the first case-insensitive match or null. The setter does nothing
        /// when the name is absent and otherwise replaces that position.
        /// </summary>
        public AvailableMember this[string memberName]
        {
            get
            {
                foreach (AvailableMember member in this)
                    if (member.Name.Equals(memberName, StringComparison.InvariantCultureIgnoreCase))
                        return member;

                return null;
            }

            set
            {
                if (this[memberName] == null)
                    return;

                this[this.IndexOf(this[memberName])] = value;
            }
        }
        #endregion Indexers        
    }
}
