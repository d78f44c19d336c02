using System;
using System.Collections.Generic;

namespace LanveRel.Visualization.Canvas.GraphicElements
{
    /// <summary>
    /// Represents collection of TreeNodes objects
    /// </summary>
    public class TreeNodes : IDisposable, ICloneable
    {
        /// <summary>
        /// Internal Collection for storing nodes
        /// </summary>
        private List<TreeNode> oItems;
        /// <summary>
        /// Specifies the owner of the collection
        /// </summary>
        private TreeNode oOwner;
        /// <summary>
        /// Specifies the SITree owner
        /// </summary>
        private SITree oTree;

        /// <summary>
        /// Default constructor - inits private members
        /// </summary>
        internal TreeNodes()
        {
            // The owner and tree stay null until SetOwner and SetTree are called; Add and the
            // Insert overloads read the owner, so SetOwner must come first.
            oItems = new List<TreeNode>();
        }
        /// <summary>
        /// Copy Constructor - copies the nodes in input parameter
        /// </summary>
        /// <param name="c">Collection with nodes to be copied</param>
        internal TreeNodes(TreeNodes c) : this()
        {
            // Each child is cloned, so the copy shares no nodes with the source collection.
            for (int i = 0; i < c.Count; i++)
            {
                TreeNode node = (TreeNode)c[i].Clone();
                node.SetIndex(i);
                oItems.Add(node);
            }
        }

        /// <summary>
        /// Adds node
        /// </summary>
        /// <param name="node">Node to be added</param>
        public void Add(TreeNode node)
        {
            if (node == null)
            {
                return;
            }
            // Visible-node counts are only kept along shown branches, so a node added under a
            // hidden owner leaves the counts unchanged.
            if (oOwner.IsVisible || oOwner is RootNode)
            {
                node.SetVisibility(oOwner.IsExpanded);
                if (oOwner.IsExpanded)
                {
                    // The owner's visible count grows by the whole subtree of the new node, not
                    // just by one.
                    oOwner.UpdateVisibleNodes(node.VisibleNodesCount);
                }
            }
            node.SetParent(oOwner);
            node.SetTree(oTree);
            // Index is set before the list add, so it equals the node's final position in the
            // list.
            node.SetIndex(oItems.Count);
            oItems.Add(node);
            if (oTree != null)
            {
                // Registering checked and selected nodes only happens once a tree is attached; a
                // collection without a tree leaves those lists untouched.
                RecursivlyAddCheckAndSelection(node);
                oTree.TriggerUpdateVisibleNodes();
            }
        }

        /// <summary>
        /// Adds nodes
        /// </summary>
        /// <param name="nodes">Array with nodes to ne added</param>
        public void AddRange(TreeNode[] nodes)
        {
            if (nodes == null)
            {
                return;
            }
            for (int i = 0; i < nodes.Length; i++)
            {
                // A null entry stops the loop, so the nodes before it stay added and the ones
                // after it are skipped, with no exception.
                if (nodes[i] == null)
                {
                    return;
                }
                if (oOwner.IsVisible || oOwner is RootNode)
                {
                    nodes[i].SetVisibility(oOwner.IsExpanded);
                    if (oOwner.IsExpanded)
                    {
                        oOwner.UpdateVisibleNodes(nodes[i].VisibleNodesCount);
                    }
                }
                nodes[i].SetParent(oOwner);
                nodes[i].SetTree(oTree);
                nodes[i].SetIndex(oItems.Count);
                oItems.Add(nodes[i]);
                if (oTree != null)
                {
                    RecursivlyAddCheckAndSelection(nodes[i]);
                }
            }
            if (oTree != null)
            {
                // The tree refresh runs once after the whole batch rather than once per node.
                oTree.TriggerUpdateVisibleNodes();
            }
        }

        /// <summary>
        /// Appends checked and selected nodes to proper collections of SITree owner
        /// </summary>
        /// <param name="node">Node to be appended</param>
        protected void RecursivlyAddCheckAndSelection(TreeNode node)
        {
            if (oTree == null)
            {
                return;
            }
            if (node == null)
            {
                return;
            }
            for (int i = 0; i < node.Nodes.Count; i++)
            {
                // Children are handled before the node itself, so a whole subtree is registered.
                RecursivlyAddCheckAndSelection(node.Nodes[i]);
            }
            if (node.Checked == true)
            {
                oTree.CheckedNodes.Add(node);
            }
            if (node.Selected == true)
            {
                oTree.SelectedNodes.Add(node);
            }
        }

        /// <summary>
        /// Inserts node at specific position in the list
        /// </summary>
        /// <param name="index">Specifies the index at which to insert</param>
        /// <param name="node">Node to be inserted</param>
        public void Insert(int index, TreeNode node)
        {
            if (node == null)
            {
                // Unlike Add, a null node throws here instead of being ignored.
                throw (new NullReferenceException());
            }
            // Index equal to Count is allowed and appends at the end.
            if (index < 0 || index > Count)
            {
                throw (new ArgumentException());
            }
            if (oOwner.IsVisible || oOwner is RootNode)
            {
                // As in Add, the inserted node is shown and counted only when the owner is
                // expanded.
                node.SetVisibility(oOwner.IsExpanded);
                if (oOwner.IsExpanded)
                {
                    oOwner.UpdateVisibleNodes(node.VisibleNodesCount);
                }
            }
            node.SetParent(oOwner);
            node.SetTree(oTree);
            node.SetIndex(index);
            oItems.Insert(index, node);
            // Every node after the insertion point shifts by one, so its stored index is
            // rewritten.
            for (int i = index + 1; i < oItems.Count; i++)
            {
                oItems[i].SetIndex(i);
            }
            if (oTree != null)
            {
                RecursivlyAddCheckAndSelection(node);
                oTree.TriggerUpdateVisibleNodes();
            }
        }

        /// <summary>
        /// Inserts nodes at specific position in the list
        /// </summary>
        /// <param name="index">Specifies the index at which to insert</param>
        /// <param name="nodes">Array with nodes to be inserted</param>
        public void Insert(int index, TreeNode[] nodes)
        {
            if (nodes == null)
            {
                return;
            }
            if (index < 0 || index > Count)
            {
                throw (new ArgumentException());
            }
            for (int i = 0; i < nodes.Length; i++)
            {
                if (nodes[i] == null)
                {
                    throw (new NullReferenceException());
                }
                if (oOwner.IsVisible || oOwner is RootNode)
                {
                    nodes[i].SetVisibility(oOwner.IsExpanded);
                    if (oOwner.IsExpanded)
                    {
                        oOwner.UpdateVisibleNodes(nodes[i].VisibleNodesCount);
                    }
                }
                nodes[i].SetParent(oOwner);
                nodes[i].SetTree(oTree);
                // Nodes keep their array order, so nodes[i] lands at index + i.
                nodes[i].SetIndex(index + i);
                oItems.Insert(index + i, nodes[i]);
                if (oTree != null)
                {
                    RecursivlyAddCheckAndSelection(nodes[i]);
                }
            }
            // Only nodes after the inserted block need renumbering. For example, inserting 2 nodes
            // at index 1 into 5 renumbers positions 3 to 6.
            for (int i = index + nodes.Length; i < oItems.Count; i++)
            {
                oItems[i].SetIndex(i);
            }
            if (oTree != null)
            {
                oTree.TriggerUpdateVisibleNodes();
            }
        }

        /// <summary>
        /// Remove node from the collection
        /// </summary>
        /// <param name="node">Node to be removed</param>
        public void Remove(TreeNode node)
        {
            if (node == null)
            {
                return;
            }
            // The index is read before removal because it marks the first slot whose later nodes
            // must be renumbered.
            int index = node.Index;
            // Visible counts only shrink when the owner is shown and expanded, which matches how
            // Add counted them.
            if ((oOwner.IsVisible && oOwner.IsExpanded) || oOwner is RootNode)
            {
                oOwner.UpdateVisibleNodes(-node.VisibleNodesCount);
            }
            // Removal goes by reference; if the node is not in this list, nothing is removed but
            // the counts above were still changed.
            oItems.Remove(node);
            // The node that followed the removed one now sits at the old index and is renumbered
            // from there.
            for (int i = index; i < oItems.Count; i++)
            {
                oItems[i].SetIndex(i);
            }
            if (oTree != null)
            {
                RecursivlyRemoveCheckAndSelection(node);
                oTree.TriggerUpdateVisibleNodes();
            }
        }

        /// <summary>
        /// Removes checked and selected nodes from proper collections of SITree owner
        /// </summary>
        /// <param name="node">Node to be removed</param>
        protected void RecursivlyRemoveCheckAndSelection(TreeNode node)
        {
            if (oTree == null)
            {
                return;
            }
            if (node == null)
            {
                return;
            }
            for (int i = 0; i < node.Nodes.Count; i++)
            {
                RecursivlyRemoveCheckAndSelection(node.Nodes[i]);
            }
            if (node.Checked == true)
            {
                // Only nodes flagged as checked or selected are removed from the tree lists,
                // mirroring how they were added.
                oTree.CheckedNodes.Remove(node);
            }
            if (node.Selected == true)
            {
                oTree.SelectedNodes.Remove(node);
            }
        }

        /// <summary>
        /// Sorts the nodes by caption in ascending order
        /// </summary>
        /// <param name="index">Specifies the starting index at which to sort</param>
        /// <param name="count">Specifies the count of the nodes to be sorted</param>
        public void SortByCaption(int index, int count)
        {
            // Sort throws if index and count overrun the list; only a non-positive count is
            // screened out here.
            if (count <= 0)
            {
                return;
            }
            oItems.Sort(index, count, new CaptionComparer());
            bool pushedUpdating = false;
            // BeginUpdate is called only when no update is already running, and EndUpdate is
            // paired with it, so an update opened by the caller is not closed early.
            if (oTree != null)
            {
                if (oTree.Updating == false)
                {
                    pushedUpdating = true;
                    oTree.BeginUpdate();
                }
            }
            // All nodes are renumbered, not just the sorted range; that is simpler and also
            // correct.
            for (int i = 0; i < Count; i++)
            {
                oItems[i].SetIndex(i);
            }
            if (pushedUpdating == true)
            {
                oTree.EndUpdate();
            }
        }

        /// <summary>
        /// Sorts the nodes by caption in ascending order
        /// </summary>
        /// <param name="index">Specifies the starting index at which to sort</param>
        public void SortByCaption(int index)
        {
            // Sorts from the index to the end; an index at or past Count does nothing.
            int count = Count - index;
            if (count <= 0)
            {
                return;
            }
            oItems.Sort(index, count, new CaptionComparer());
            bool pushedUpdating = false;
            if (oTree != null)
            {
                if (oTree.Updating == false)
                {
                    pushedUpdating = true;
                    oTree.BeginUpdate();
                }
            }
            for (int i = 0; i < Count; i++)
            {
                oItems[i].SetIndex(i);
            }
            if (pushedUpdating == true)
            {
                oTree.EndUpdate();
            }
        }

        /// <summary>
        /// Clears the list content
        /// </summary>
        public void Clear()
        {
            // Each node's Remove(true) is expected to take it out of this list; the loop relies on
            // that to end, since it always reads the first item.
            while (oItems.Count > 0)
            {
                TreeNode node = oItems[0];
                node.Remove(true);
            }
            // Clears anything still left after the per-node removals.
            oItems.Clear();
            if (oTree != null)
            {
                oTree.TriggerUpdateVisibleNodes();
            }
        }

        /// <summary>
        /// Sets the SITree member
        /// </summary>
        /// <param name="tree">SITree object to be set as holder of the collection</param>
        internal void SetTree(SITree tree)
        {
            // The tree is pushed down to every direct child; each child's SetTree passes it on
            // further.
            oTree = tree;
            for (int i = 0; i < oItems.Count; i++)
            {
                oItems[i].SetTree(tree);
            }
        }

        /// <summary>
        /// Sets the owner of the collection
        /// </summary>
        /// <param name="owner">Owner node for the collection</param>
        internal void SetOwner(TreeNode owner)
        {
            oOwner = owner;
            for (int i = 0; i < oItems.Count; i++)
            {
                oItems[i].SetParent(owner);
            }
        }

        /// <summary>
        /// Readonly property - gets the SITree owner
        /// </summary>
        public SITree Tree
        {
            get
            {
                return oTree;
            }
        }

        /// <summary>
        /// Gets or sets TreeNode object at specific position
        /// </summary>
        /// <param name="index">Position to be get or set</param>
        /// <returns>node at specified index</returns>
        public System.Collections.Generic.IEnumerator<TreeNode> GetEnumerator()
        {
            return oItems.GetEnumerator();
        }

        public TreeNode this[int index]
        {
            get
            {
                return oItems[index];
            }
            // The setter does not update visible counts or the tree's checked and selected lists,
            // and does not detach the node it replaces.
            set
            {
                oItems[index] = value;
                value.SetParent(oOwner);
                value.SetTree(oTree);
                value.SetIndex(index);
            }
        }

        /// <summary>
        /// Gets the node with certain tag
        /// </summary>
        /// <param name="tag">Tag of the node to be get</param>
        /// <returns>TreeNode object</returns>
        public TreeNode GetByTag(object tag)
        {
            if (tag == null)
            {
                return null;
            }
            for (int i = 0; i < Count; i++)
            {
                // Tags are compared by reference here, so an equal but separate object does not
                // match.
                if (tag == this[i].Tag)
                {
                    return this[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the node with certain caption
        /// </summary>
        /// <param name="caption">Caption of the node to be get</param>
        /// <returns>TreeNode object</returns>
        public TreeNode GetByCaption(string caption)
        {
            if (caption == null)
            {
                return null;
            }
            for (int i = 0; i < Count; i++)
            {
                // Caption lookup ignores case, while CaptionComparer sorting is culture and case
                // sensitive.
                if (this[i].Text.Equals(caption, StringComparison.OrdinalIgnoreCase))
                {
                    return this[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Checks does a node with certain caption exists in the collection 
        /// </summary> 
        /// <param name="caption">Caption of the node to be checked</param>
        /// <returns>boolean indicating operation</returns>
        public bool ContainsByCaption(string caption)
        {
            return GetByCaption(caption) != null;
        }

        /// <summary>
        /// Checks does a node with certain tag exists in the collection
        /// </summary>
        /// <param name="tag">Tag of the node to be checked</param>
        /// <returns>boolean indicating operation</returns>
        public bool ContainsByTag(object tag)
        {
            if (tag == null)
            {
                return false;
            }
            for (int i = 0; i < Count; i++)
            {
                if (tag == this[i].Tag)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Interface IDisposable - disposes private members
        /// </summary>
        public void Dispose()
        {
            // Nulling the collection makes any later call fail; the nodes themselves are not
            // disposed.
            for (int i = 0; i < oItems.Count; i++)
            {
                oItems[i] = null;
            }
            oItems = null;
            oTree = null;
            oOwner = null;
        }

        /// <summary>
        /// Readonly property - gets the count of the nodes in the collection
        /// </summary>
        /// <value>Integer count</value>
        public int Count
        {
            get
            {
                return oItems.Count;
            }
        }

        /// <summary>
        /// Interface ICloneable - creates copy of the TreeNodes object
        /// </summary>
        /// <returns>Object copy</returns>
        public object Clone()
        {
            return new TreeNodes(this);
        }
        /// <summary>
        /// Internal class for the sorting of the nodes by caption
        /// </summary>
        internal class CaptionComparer : IComparer<TreeNode>
        {
            /// <summary>
            /// Default constructor
            /// </summary>
            internal CaptionComparer() { }

            /// <summary>
            /// Comparison interface
            /// </summary>
            /// <param name="x">First object to be compared</param>
            /// <param name="y">Second object to be compared</param>
            /// <returns>Int indicating operation</returns>
            public int Compare(TreeNode x, TreeNode y)
            {
                // A null Text on x throws.
                return x.Text.CompareTo(y.Text);
            }
        }
    }
}
