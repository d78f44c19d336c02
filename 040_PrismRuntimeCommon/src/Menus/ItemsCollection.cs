using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.Common.Menus
{
    /// <summary>   A collection of context menu items. </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ItemsCollection : Prism.Runtime.Common.Collections.CollectionBase
    {
        /// <summary>   Initializes a new instance of the ItemsCollection class. </summary>
        public ItemsCollection()
        {
            list = new ArrayList();
        }

        /// <summary>   Removes the by caption described by caption. </summary>
        ///
        /// <param name="caption">  The caption. </param>
        public void RemoveByCaption(string caption)
        {
            // The index moves on only when nothing was removed. This way the element that shifts
            // into slot i after a removal is still checked.
            for (int i = 0; i < Count; )
            {
                // The comparison uses the Caption getter, which includes any coming-soon markup,
                // so decorated items do not match their plain caption.
                if (this[i].Caption.Equals(caption))
                {
                    this.BRemoveAt(i);
                }
                else
                {
                    i++;
                }
            }
        }


        /// <summary>   Updates the item described by item. </summary>
        ///
        /// <exception cref="PrismNullArgumentException">   Thrown when a Prism Null Argument error
        ///                                                 condition occurs. </exception>
        ///
        /// <param name="item"> The item. </param>
        public void UpdateItem(PrismContextMenuItem item)
        {
            // parameters
            PrismNullArgumentException.VerifyNotNull(item, "item");

            // impl
            for (int i = 0; i < this.Count; i++)
            {
                // The first entry with a matching key is replaced in place, keeping its position.
                // If none matches, the item is appended at the end.
                if (this[i].Key.Equals(item.Key))
                {
                    this.list[i] = item;
                    return;
                }
            }
            this.Add(item);
        }

        /// <summary>   Gets the zero-based index of the given. </summary>
        ///
        /// <param name="item"> The item. </param>
        ///
        /// <returns>   The index of the given. </returns>
        public int IndexOf(PrismContextMenuItem item)
        {
            return this.BIndexOf(item);
        }

        /// <summary>   Query if this object contains the given key. </summary>
        ///
        /// <param name="key">  The key. </param>
        ///
        /// <returns>   true if the object is in this collection, false if not. </returns>
        public bool ContainsKey(string key)
        {
            return this.GetByKey(key).Count > 0;
        }

        #region Insert/Add/Remove/Clear/Contains

        /// <summary>   Clears this object to its blank/initial state. </summary>
        public virtual void Clear()
        {
            this.BClear();
        }

        /// <summary>   Adds an item. </summary>
        ///
        /// <param name="item"> The item. </param>
        public virtual void Add(PrismContextMenuItem item)
        {
            // A null item is ignored here, but the bulk Add overloads and Insert pass entries
            // through without this check.
            if (null == item)
            {
                return;
            }
            this.BAdd(item);
        }

        /// <summary>   Insert an item. </summary>
        ///
        /// <param name="index">    Zero-based index of the. </param>
        /// <param name="item">     The item. </param>
        public virtual void Insert(int index, PrismContextMenuItem item)
        {
            this.BInsert(index, item);
        }


        /// <summary>   Adds items. </summary>
        ///
        /// <param name="items">    [in,out] If non-null, the items. </param>
        public void Add(ItemsCollection items)
        {
            if (null == items)
            {
                return;
            }
            IEnumerator it = items.GetEnumerator();
            while (it.MoveNext())
            {
                this.BAdd(it.Current as PrismContextMenuItem);
            }
        }

        /// <summary>   Adds an items. </summary>
        ///
        /// <param name="items">    The items. </param>
        public void Add(IEnumerable<PrismContextMenuItem> items)
        {
            if (null == items)
            {
                return;
            }
            foreach (PrismContextMenuItem i in items)
            {
                this.BAdd(i);
            }
        }

        /// <summary>   Adds an items. </summary>
        ///
        /// <param name="items">    The items. </param>
        public void Add(PrismContextMenuItem[] items)
        {
            if (null == items)
            {
                return;
            }
            for (int i = 0; i < items.Length; i++)
            {
                this.BAdd(items[i]);
            }
        }




        /// <summary>   Adds an as first in group. </summary>
        ///
        /// <param name="items">    The items. </param>
        public void AddAsFirstInGroup(ItemsCollection items)
        {
            if (null == items)
            {
                return;
            }
            if (items.Count > 0)
            {
                // This sets the flag on the caller's item object, so the source collection sees
                // the change too.
                items[0].IsFirstInGroup = true;
            }
            for (int i = 0; i < items.Count; i++)
            {
                this.BAdd(items[i]);
            }
        }

        /// <summary>   Removes the at. </summary>
        ///
        /// <param name="index">    Zero-based index of the. </param>
        public void RemoveAt(int index)
        {
            this.BRemoveAt(index);
        }

        /// <summary>   Removes this object from its parent. </summary>
        ///
        /// <param name="item"> The item. </param>
        public void Remove(PrismContextMenuItem item)
        {
            this.BRemove(item);
        }

        /// <summary>   Gets by key. </summary>
        ///
        /// <param name="key">  The key. </param>
        ///
        /// <returns>   The by key. </returns>
        PrismCustomContextMenuItems GetByKey(string key)
        {
            // The matches are collected into a new collection, so RemoveByKey can remove from this
            // list while it loops over the copy.
            PrismCustomContextMenuItems item = new PrismCustomContextMenuItems("Result", "Result");
            for (int i = 0; i < list.Count; i++)
            {
                if ((list[i] as PrismContextMenuItem).Key.Equals(key))
                {
                    item.Add(list[i] as PrismContextMenuItem);
                }
            }
            return item;
        }

        /// <summary>   Removes the by key described by key. </summary>
        ///
        /// <param name="key">  The key. </param>
        public void RemoveByKey(string key)
        {
            PrismCustomContextMenuItems items = GetByKey(key);
            for (int i = 0; i < items.Count; i++)
            {
                this.Remove(items[i]);
            }
        }

        /// <summary>   Query if this object contains the given item. </summary>
        ///
        /// <param name="item"> The item. </param>
        ///
        /// <returns>   true if the object is in this collection, false if not. </returns>
        public bool Contains(PrismContextMenuItem item)
        {
            return this.BContains(item);
        }


        /// <summary>
        /// Returns one flag per entry in list order, for a later comparison with IsCheckedAs.
        /// </summary>
        public List<bool> GenerateCheckedList()
        {
            List<bool> result = new List<bool>(this.list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                result.Add(this[i].Checked);
            }
            return result;
        }

        public bool IsCheckedAs(List<bool> checkedstates)
        {
            // A null list or a different count never matches, even when all the shared positions
            // would agree.
            if (checkedstates == null || checkedstates.Count != list.Count)
            {
                return false;
            }

            List<bool> current = this.GenerateCheckedList();
            for (int i = 0; i < checkedstates.Count; i++)
            {
                if (current[i] != checkedstates[i])
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
        #region properties

        #region IsEmpty
        /// <summary>   Gets a value indicating whether this object is empty. </summary>
        ///
        /// <value> true if this object is empty, false if not. </value>
        public virtual bool IsEmpty
        {
            get
            {
                return this.Count == 0;
            }
        }
        #endregion
        #region LastItem
        /// <summary>   Gets the last item. </summary>
        ///
        /// <value> The last item. </value>
        public PrismContextMenuItem LastItem
        {
            get
            {
                // On an empty collection this asks for index -1, so callers should check IsEmpty
                // first.
                return (PrismContextMenuItem)this.BGetElementAt(Count - 1);
            }
        }

        #endregion
        #region FirstItem

        /// <summary>   Gets the first item. </summary>
        ///
        /// <value> The first item. </value>
        public PrismContextMenuItem FirstItem
        {
            get
            {
                return (PrismContextMenuItem)this.BGetElementAt(0);
            }
        }

        #endregion
        #region Indexer
        /// <summary>   Gets the element at. </summary>
        ///
        /// <value> . </value>
        public PrismContextMenuItem this[int index]
        {
            get
            {
                return (PrismContextMenuItem)this.BGetElementAt(index);
            }
        }

        /// <summary>   Gets an item with a caption. </summary>
        ///
        /// <value> . </value>
        public PrismContextMenuItem this[string key]
        {
            get
            {
                PrismCustomContextMenuItems items = GetByKey(key);
                if (items.Count > 0)
                {
                    // If several entries share the key, the first one in list order is returned.
                    // If none match, the result is null rather than an exception.
                    return items[0];
                }
                return null;
            }
        }


        /// <summary>   Gets the items. </summary>
        ///
        /// <param name="key">  The key. </param>
        ///
        /// <returns>   The items. </returns>
        public PrismCustomContextMenuItems Items(string key)
        {
            return GetByKey(key);
        }

        #endregion
        #endregion
    }
}
