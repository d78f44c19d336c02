// Stand-in for Edanmo.OleStorage: the elements of a storage, read when asked for.
using System.Collections;
using System.Collections.Generic;

namespace Edanmo.OleStorage
{
    public class StatStgCollection : IEnumerable<StatStg>
    {
        private readonly List<StatStg> items;

        internal StatStgCollection(List<StatStg> items)
        {
            this.items = items;
        }

        public int Count { get { return items.Count; } }

        public StatStg this[int index] { get { return items[index]; } }

        /// <summary>The element of that name, or null when the storage holds none.</summary>
        public StatStg this[string name]
        {
            get { return items.Find(s => string.Equals(s.Name, name, System.StringComparison.OrdinalIgnoreCase)); }
        }

        public IEnumerator<StatStg> GetEnumerator() { return items.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }
}
