using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanveRel.Visualization.Canvas;

namespace LanveRel.Visualization.Canvas.GraphicElements
{
    /// <summary>
    /// Ordered item storage. Each item's Index must equal its position, and every mutation
    /// renumbers items to keep that true.
    /// </summary>
    public class TextualListItems : IDisposable, IEnumerable<TextualListItem>
    {
        private SIList oList;
        private List<TextualListItem> oItems;

        internal TextualListItems()
        {
            oItems = new List<TextualListItem>();
        }
        internal TextualListItems(SIList list)
        {
            oItems = new List<TextualListItem>();
            this.oList = list;
        }

        /// <summary>
        /// Adds clones, so the source items stay in their own list.
        /// </summary>
        internal TextualListItems(SIList list, IEnumerable<TextualListItem> c) : this(list)
        {
            foreach (TextualListItem i in c)
                Add((TextualListItem)i.Clone());
        }

        /// <summary>
        /// Swaps the item with its neighbour and fixes both indices. The first item throws; an item
        /// not in the list gives index -1 and is then re-inserted at index -2, which throws.
        /// </summary>
        internal void MoveUp(TextualListItem item)
        {
            if (item == null) throw new NullReferenceException("No null item");
            int index = this.IndexOf(item);
            if (index == 0)
                throw new ArgumentException("Cannot move up the topmost item in the list");
            oItems.Remove(item);
            oItems.Insert(index - 1, item);
            item.SetIndex(index - 1);
            // After the swap, this slot holds the item that was displaced.
            this[index].SetIndex(index);
        }

        internal void MoveDown(TextualListItem item)
        {
            if (item == null) throw new NullReferenceException("No null item");
            int index = this.IndexOf(item);
            if (index == this.Count - 1)
                throw new ArgumentException("Cannot move up the topmost item in the list");
            oItems.Remove(item);
            oItems.Insert(index + 1, item);
            item.SetIndex(index + 1);
            this[index].SetIndex(index);
        }

        /// <summary>
        /// Adds the specified text to the listView.
        /// </summary>
        /// <param name="text">Text for the new item</param>
        public void Add(string text)
        {
            if (text == null) throw new NullReferenceException();
            Add(new TextualListItem(text));
        }
        /// <summary>
        /// Adds the specified text to the listView.
        /// </summary>
        /// <param name="text">Text for the new item</param>
        /// <param name="tag">Tag for the new item</param>
        public void Add(string text, object tag)
        {
            if (text == null || tag == null) throw new NullReferenceException();
            Add(new TextualListItem(text, tag));
        }
        /// <summary>
        /// Adds the specified text to the listView.
        /// </summary>
        /// <param name="text">Text for the new item</param>
        /// <param name="image">Image for the new item</param>
        /// <param name="tag">Tag for the new item</param>
        public void Add(string text, Image image, object tag)
        {
            if (text == null || tag == null || image == null) throw new NullReferenceException();
            Add(new TextualListItem(text, image, tag));
        }

        /// <summary>
        /// Adds the specified textual list item to the list.
        /// </summary>
        /// <param name="item">Item that is to be added to the list</param>
        public void Add(TextualListItem item)
        {
            if (item == null) throw new NullReferenceException();
            // A sorted list ignores the append order and places the item by its text.
            if (oList != null && oList.Sorted)
            {
                AddSorted(item);
                return;
            }
            item.SetListView(oList);
            item.SetIndex(oItems.Count);
            oItems.Add(item);
            if (oList != null)
                oList.TriggerUpdateVisibleItems(item);
        }
        private void AddSorted(TextualListItem item)
        {
            if (item == null) throw new NullReferenceException();
            int i = 0;
            // Linear search with a culture-sensitive CompareTo; items with equal text go before
            // existing ones.
            while (i < oItems.Count && item.Text.CompareTo(this[i].Text) > 0)
                i++;
            this.Insert(i, item);
        }

        /// <summary>
        /// Inserts a new list- item at the specified index.
        /// </summary>
        /// <param name="index">The index of the new item</param>
        /// <param name="item">The item that is to be inserted</param>
        public void Insert(int index, TextualListItem item)
        {
            if (item == null) throw new NullReferenceException();
            // An index equal to Count is allowed and appends.
            if (index < 0 || index > Count) throw new ArgumentException();
            item.SetListView(oList);
            item.SetIndex(index);
            oItems.Insert(index, item);
            // Every item after the insert point shifts by one.
            for (int i = index + 1; i < oItems.Count; i++) oItems[i].SetIndex(i);
            if (oList != null)
                oList.TriggerUpdateVisibleItems(item);
        }

        /// <summary>
        /// Removes the specified item from the list.
        /// </summary>
        /// <param name="item"></param>
        public void Remove(TextualListItem item)
        {
            if(item == null) throw new NullReferenceException();
            // Renumbering starts at the item's stored index, so that index must still be accurate.
            int removePos = item.Index;
            oItems.Remove(item);
            for (int i = removePos; i < oItems.Count; i++) oItems[i].SetIndex(i);
            if (oList != null)
                oList.TriggerItemRemove(item);
        }

        public void Remove(TextualListItem[] items)
        {
            if (items == null) throw new NullReferenceException();
            // Removing several items renumbers the whole list once.
            for (int i = 0; i < items.Length; i++)
                oItems.Remove(items[i]);
            for (int i = 0; i < oItems.Count; i++) oItems[i].SetIndex(i);
            if (oList != null)
                oList.TriggerItemsRemove(items);
        }

        public void Remove(SelectedItemsCollection items)
        {
            if (items == null) throw new NullReferenceException();
            for (int i = 0; i < items.Count; i++)
                oItems.Remove(items[i]);
            for (int i = 0; i < oItems.Count; i++) oItems[i].SetIndex(i);
            if (oList != null)
                oList.TriggerSelectedItemsRemove();
        }

        /// <summary>
        /// Clears the collection of all items.
        /// </summary>
        public void Clear()
        {
            // Only the selection is cleared; items keep their list and index.
            oItems.Clear();
            if (oList != null)
            {
                oList.SelectedItems.Clear();
                oList.TriggerUpdateVisibleItems();
            }
        }

        /// <summary>
        /// Returns a selected item collection. This means if some of the items in this
        /// collection are marked with the 'selected' flag, they will be added to the
        /// returned collection.
        /// </summary>
        public SelectedItemsCollection ItemsCollection
        {
            get { return new SelectedItemsCollection(this); }
        }

        /// <summary>
        /// Returns a reference to the listView that hosts this collection.
        /// </summary>
        public SIList ListView
        {
            get { return oList; }
        }

        #region Properties
        /// <summary>
        /// Returns the last item in the list. If the list does not contain any items null is returned.
        /// </summary>
        public TextualListItem LastItem
        {
            get { return IsEmpty ? null : this[Count - 1]; }
        }

        /// <summary>
        /// Returns the first item in the list. If the list does not contain any items null is returned.
        /// </summary>
        public TextualListItem FirstItem
        {
            get { return IsEmpty ? null : this[0]; }
        }

        /// <summary>
        /// Returns true if this collection has no items
        /// </summary>
        public bool IsEmpty
        {
            get { return Count == 0; }
        }

        /// <summary>
        /// Gets or sets the list item at the specified index.
        /// </summary>
        public TextualListItem this[int index]
        {
            get { return oItems[index]; }
            // The new item gets this list and the index. The replaced item is not detached.
            set
            {
                oItems[index] = value;
                value.SetListView(oList);
                value.SetIndex(index);
            }
        }

        #endregion

        /// <summary>
        /// Returns the index of the specified item.
        /// </summary>
        /// <param name="item">The item</param>
        /// <returns>The index of the item</returns>
        public int IndexOf(TextualListItem item)
        {
            return oItems.IndexOf(item);
        }

        #region IDisposable Member

        public void Dispose()
        {
            #region DIPSOSE all items and this collection
            // After disposal the collection cannot be used; oItems is null.
            for (int i = 0; i < oItems.Count; i++)
            {
                oItems[i].Dispose(); 
                oItems[i] = null;
            }
            oItems = null; 
            oList = null;
            #endregion
        } 
        #endregion

        #region IEnumerable<TextualListItem> Members

        /// <summary>
        /// Returns the number of items this collection holds.
        /// </summary>
        public int Count
        {
            get { return oItems.Count; }
        }

        #region IEnumerable<TextualListItem> Member

        public IEnumerator<TextualListItem> GetEnumerator()
        {
            return oItems.GetEnumerator();
        }

        #endregion

        #region IEnumerable Member

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)oItems).GetEnumerator();
        }

        #endregion

        #endregion
    }
}
