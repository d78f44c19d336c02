using System;
using System.Collections;
using Prism.Runtime.AES.Host;

namespace Prism.Runtime.AES.Views
{
    /// <summary>
    /// Holds an IView collection. See ViewManager.
    /// </summary>
    public class ViewCollection
    {
        /// <summary>
        /// Array list
        /// </summary>
        ArrayList _list;
        /// <summary>
        /// Hashed table by VID
        /// </summary>
        Hashtable _table;

        /// <summary>
        ///initialize list and table
        /// </summary>
        public ViewCollection()
        {
            _list = new ArrayList();
            _table = new Hashtable();
        }

        /// <summary>
        /// Add IView to collection
        /// </summary>
        public void Add(IView view)
        {
            _list.Add(view);
            // The VID must be unique; a duplicate throws from the table after the list has already
            // taken the view.
            _table.Add(view.VID, view);
        }

        /// <summary>
        /// List count
        /// </summary>
        public int Count
        {
            get { return _list.Count; }
        }
        /// <summary>
        /// Removed specific view from collection
        /// </summary>
        /// <param name="view"></param>
        public void Remove(IView view)
        {
            // Removing an absent view is ignored by both the list and the table.
            _list.Remove(view);
            _table.Remove(view.VID);
        }
        /// <summary>
        /// Removed IView from list at index
        /// </summary>
        /// <param name="index">IView index</param>
        public void RemoveAt(int index)
        {
            // The table entry is removed first because the index is no longer valid after the list
            // removal.
            _table.Remove(((IView)_list[index]).VID);
            _list.RemoveAt(index);
        }
        /// <summary>
        /// Returns index of IView in list
        /// </summary>
        /// <param name="view">view to look for</param>
        /// <returns></returns>
        public int IndexOf(IView view)
        {
            if (view == null)
                throw new NullReferenceException("Non null param");
            return _list.IndexOf(view);
        }
        /// <summary>
        /// Returns true if collection contains IView
        /// </summary>
        /// <param name="view">view to look for</param>
        /// <returns></returns>
        public bool Contains(IView view)
        {
            if (view == null)
                throw new NullReferenceException("Non null param");
            // Membership is decided by VID, while IndexOf uses the list's equality check.
            return _table.Contains(view.VID);
        }
        /// <summary>
		/// Returns true if collection contains IView key
        /// </summary>
        /// <param name="vid">view id</param>
        /// <returns></returns>
        public bool ContainsKey(string vid)
        {
            if (vid == null)
                throw new NullReferenceException("Non null param");
            return _table.Contains(vid);
        }
        /// <summary>
        /// Get
        /// </summary>
        public IView this[int index]
        {
            get
            {
                return (IView)_list[index];
            }
        }
        /// <summary>
        /// Get
        /// </summary>
        public IView this[string key]
        {
            get
            {
                // Returns null for an unknown key instead of throwing.
                return (IView)_table[key];
            }
        }

    }
}
