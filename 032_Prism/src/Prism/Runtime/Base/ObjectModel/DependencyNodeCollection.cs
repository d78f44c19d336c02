/*
 * Keeps an ordered collection of dependency nodes alongside a hash map that rejects duplicates and
 * answers ContainsHashed in constant time. Every insert, replace, remove and clear path also
 * updates the map.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Prism.Runtime.Base.ObjectModel
{
    public class DependencyNodeCollection : Collection<DependencyNode>
    {
        #region Fields

        /// <summary>
        /// Created on the first insert and dropped on clear, so it may be null while the collection
        /// is empty.
        /// </summary>
        private Dictionary<DependencyNode, DependencyNode> _map;
        
        #endregion Fields

        #region Public Methods

        public bool ContainsHashed(DependencyNode item)
        {
            return (_map != null && _map.ContainsKey(item));
        }

        #endregion Public Mehtods

        #region Protected Methods

        protected override void SetItem(int index, DependencyNode item)
        {
            // The replaced item leaves the map first, so setting a node back at its own index
            // passes the duplicate check.
            _map.Remove(this[index]);
            if (this._map.ContainsKey(item))
            {
                throw new InvalidOperationException(string.Format("Item alrady exists and cannot be added. {0}.", item.GetType()));
            }

            base.SetItem(index, item);
            _map.Add(item, item);
        }

        protected override void RemoveItem(int index)
        {
            _map.Remove(this[index]);
            base.RemoveItem(index);
        }        

        protected override void InsertItem(int index, DependencyNode item)
        {
            if (_map == null)
            {_map = new Dictionary<DependencyNode, DependencyNode>();}
                            
            // Duplicates are detected through DependencyNode's Equals and GetHashCode, and they
            // throw before the list changes.
            if (_map.ContainsKey(item))
            {
                throw new InvalidOperationException(string.Format("Item alrady exists and cannot be added. {0}.", item.GetType()));
            }
            _map.Add(item, item);
            base.InsertItem(index, item);
        }

        protected override void ClearItems()
        {
            _map = null;
            base.ClearItems();
        }
        
        #endregion Protected Methods
    }
}
