/*
 * Holds the tree nodes that are currently selected, in the order they were added. Public callers
 * can only read it; internal code adds, removes and clears. The last node added is reported as
 * FocusedNode. Clear tells each node to drop its selection before it replaces the list, while
 * SilentRestart replaces the list without touching the nodes. After Dispose the list is null, so
 * any later member call on the collection throws.
 */
using System;
using System.Collections;

namespace LanveRel.Visualization.Canvas.GraphicElements
{
    public class SelectedNodesCollection : ICollection, IDisposable
    {
        private ArrayList oItems;

        internal SelectedNodesCollection()
        {
            oItems = new ArrayList();
        }

        internal SelectedNodesCollection(ICollection c)
        {
            oItems = new ArrayList();
            // Each item is cast to TreeNode, so a source holding any other type throws
            // InvalidCastException partway through the copy.
            foreach (TreeNode node in c)
            {
                Add(node);
            }
        }

        internal void Add(TreeNode node)
        {
            oItems.Add(node);
        }

        internal void AddRange(SelectedNodesCollection nodes)
        {
            // Duplicates are not checked, so adding a node that is already selected lists it
            // twice.
            oItems.AddRange(nodes);
        }

        internal void AddRange(TreeNode[] nodes)
        {
            oItems.AddRange(nodes);
        }

        internal void Remove(TreeNode node)
        {
            // Only the first match is removed. A node that is not in the list is ignored.
            oItems.Remove(node);
        }

        internal void Clear()
        {
            // Each node is told it is no longer selected before the list is dropped, so the nodes'
            // own selection state stays in step with the collection.
            for(int i=0;i<oItems.Count;i++)
            {
                ((TreeNode)oItems[i]).SetSelection(false);
            }
            SilentRestart();
        }

        internal void SilentRestart()
        {
            // A fresh list is created instead of emptying the old one, so an enumerator already
            // taken from the old list still sees the old items.
            oItems = new ArrayList();
        }

        /// <summary>
        /// Get Last selected node from selected nodes collection
        /// </summary>
        public TreeNode FocusedNode
        {
            get
            {
                TreeNode node = null;
                if (Count > 0)
                {
                    // The focused node is the last one added. For example, with three nodes it is
                    // the one at index 2, and with none the result is null.
                    node = this[Count - 1];
                }
                return node;
            }
        }

        /// <summary>
        /// Get an Element stored at the index of the SelectedNodes collection
        /// </summary>
        /// <param name="index">Index of the node in the collection</param>
        /// <returns>Node stored at specified index</returns>
        public TreeNode this[int index]
        {
            get
            {
                // An index outside 0 to Count-1 throws ArgumentOutOfRangeException from the
                // ArrayList.
                return (TreeNode)oItems[index];
            }
        }

        public bool Contains(TreeNode node)
        {
            // A null node throws here instead of returning false or -1.
            if (node == null)
            {
                throw new NullReferenceException();
            }
            return oItems.Contains(node);
        }

        public int IndexOf(TreeNode node)
        {
            if (node == null)
            {
                throw new NullReferenceException();
            }
            return oItems.IndexOf(node);
        }

        #region ICollection Members

        public void Dispose()
        {
            for (int i = 0; i < oItems.Count; i++)
            {
                // Each slot is cleared, then the list itself, and the field is set to null, which
                // ends any further use of this instance.
                oItems[i] = null;
            }
            oItems.Clear();
            oItems = null;
        }

        public bool IsSynchronized
        {
            get { return oItems.IsSynchronized; }
        }

        /// <summary>
        /// Get Number of selected nodes
        /// </summary>
        public int Count
        {
            get
            {
                return oItems.Count;
            }
        }

        public void CopyTo(Array array, int index)
        {
            if (array == null)
            {
                throw new NullReferenceException("non null array at TreeNodex.CopyTo ");
            }
            // The array must have room from index onward for every item. For example, length 5
            // with index 3 and 3 items needs 6 slots, so it throws.
            if (array.Length < index + Count)
            {
                throw new NullReferenceException("Array doenst have enough capacity");
            }
            oItems.CopyTo(array, index);
        }

        public object SyncRoot
        {
            get { return oItems.SyncRoot; }
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            // This enumerates the live list. Adding or removing while enumerating makes the
            // enumerator throw InvalidOperationException.
            return oItems.GetEnumerator();
        }

        #endregion
    }
}
