#region Using Directives

using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Base.Exceptions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

#endregion

namespace LanveRel.Visualization.CustomControls.CustomTree
{
    /// <summary>
    /// This root node is always invisible, has -1 for depth and manages visible nodes properly
    /// </summary>
    internal class CustomRootNode : CustomTreeNode
    {
        #region Constructors

        /// <summary>
        /// Constructes CustomRootNode for "Tree"
        /// </summary>
        /// <param name="tree">tree</param>
        internal CustomRootNode(CustomTree tree)
        {
            // The tree must be set on the node and its child collection before nodes are added,
            // since adds pass the tree on to each child.
            this.SetTree(tree);
            base.Nodes.SetTree(tree);
            // The root is always expanded, so its children are shown as soon as they are added.
            oExpanded = true;
        }
        #endregion

        #region Public/Internal Properties


        /// <summary>
        /// Hides node from visible nodes count as it is not visible
        /// </summary>
        public override int VisibleNodesCount
        {
            get
            {
                // The base count includes this node; the root is never drawn, so one is
                // subtracted. With three visible children the result is 3, not 4.
                return base.VisibleNodesCount - 1;
            }
        }

        /// <summary>
        /// Return -1 as global index
        /// </summary>
        public override int GlobalIndex
        {
            get
            {
                // -1 keeps the hidden root ahead of every real node, which start at global index
                // 0.
                return -1;
            }
        }
        /// <summary>
        /// Return -1 as depth - internal node hack
        /// </summary>
        public override int Depth
        {
            get
            {
                // With depth -1, top-level children get depth 0 and sit at X = 0 in
                // CustomTreeNodeElement.Node.
                return -1;
            }
        }

        #endregion
        #region Public/Internal Methods



        /// <summary>
        /// Return clone
        /// </summary>
        /// <returns>clone of node</returns>
        public override Object Clone()
        {
            // The clone is bound to the same tree as this root.
            CustomRootNode node = new CustomRootNode(TreeView);
            if (HasNodes)
                node.oNodes= (CustomTreeNodes) oNodes.Clone();
            return (node);
        }
        #endregion
    }

    /// <summary>
    /// A base for CustomTreeNodes - list of treenodes with some extra sugar 
    /// </summary>
    public class CustomTreeNodeCollection : IDisposable, ICloneable, System.Collections.Generic.IEnumerable<CustomTreeNode>
    {
        #region Fields

        /// <summary>
        /// Underlying list
        /// </summary>
        protected List<CustomTreeNode> oItems;
        #endregion

        #region Constructors
        /// <summary>
        /// Contructs default CustomTreeNodeCollection
        /// </summary>
        public CustomTreeNodeCollection()
        {
            oItems = new List<CustomTreeNode>();
        }
        /// <summary>
        /// Constructs CustomTreeNodeCollection that wraps a list. Each item from the list is enlisted in CustomTreeNodeCollection
        /// </summary>
        /// <param name="c">list</param>
        public CustomTreeNodeCollection(List<CustomTreeNode> c)
            : this()
        {
            // Items go through Add, so a derived collection's own Add rules apply to each one.
            if (c == null)
                throw Exceptions.NullReference("c");
            for (int i = 0; i < c.Count; i++)
                Add(c[i]);
        }
        /// <summary>
        /// Constructs CustomTreeNodeCollection that wraps another collection. Each item from the list is enlisted in CustomTreeNodeCollection
        /// </summary>
        /// <param name="c">collection</param>
        public CustomTreeNodeCollection(CustomTreeNodeCollection c)
            : this()
        {
            if (c == null)
                throw Exceptions.NullReference("c");
            for (int i = 0; i < c.Count; i++)
                Add(c[i]);
        }
        /// <summary>
        /// Constructs CustomTreeNodeCollection that wraps a selected node collection. Each item from the list is enlisted in CustomTreeNodeCollection
        /// </summary>
        /// <param name="c">selected nodes</param>
        public CustomTreeNodeCollection(CustomSelectedNodes c)
            : this()
        {
            if (c == null)
                throw Exceptions.NullReference("c");
            for (int i = 0; i < c.Count; i++)
                Add(c[i]);
        }
        /// <summary>
        /// Constructs CustomTreeNodeCollection that wraps a single CustomTreeNode
        /// </summary>
        /// <param name="node">CustomTreeNode to wrap</param>
        public CustomTreeNodeCollection(CustomTreeNode node)
            : this()
        {
            if (node == null)
                throw Exceptions.NullReference("node");
            Add(node);
        }
        #endregion

        #region Public/Internal Methods
        /// <summary>
        /// Returns list of items of a particular type only, drilling parents and children 
        /// </summary>
        /// <typeparam name="T">type of element to return</typeparam>
        /// <param name="list">list of itemsof a particular type</param>
        public virtual void DrillFor<T>(List<T> list) where T : CustomTreeNode
        {
            for (int i = 0; i < oItems.Count; i++)
            {
                // Parents are listed before their children (pre-order), matching the order in
                // which the tree is walked.
                if (oItems[i] is T)
                    list.Add((T)oItems[i]);
                if (this[i].HasNodes)
                    this[i].Nodes.DrillFor<T>(list);
            }
        }
        /// <summary>
        /// Returns dictionary of items of a particular type only with key being of a particular type , drilling parents and children 
        /// </summary>
        /// <typeparam name="TKey">key type</typeparam>
        /// <typeparam name="TValue">type of element to return</typeparam>
        /// <param name="map">dictionary of keys to items of a particular type</param>
        public virtual void DrillFor<TKey, TValue>(Dictionary<TKey, TValue> map) where TValue : CustomTreeNode
        {
            for (int i = 0; i < oItems.Count; i++)
            {
                // A node is taken only when both the node type and its Key type match;
                // Dictionary.Add throws on a duplicate key anywhere in the subtree.
                if (oItems[i] is TValue && this[i].Key is TKey)
                    map.Add((TKey)this[i].Key, (TValue)oItems[i]);
                if (this[i].HasNodes)
                    this[i].Nodes.DrillFor<TKey, TValue>(map);
            }
        }
        /// <summary>
        /// Sorts the collection withing the root node
        /// </summary>
        /// <param name="c">comparison object</param>
        public virtual void Sort(Comparison<CustomTreeNode> c)
        {
            PrismNullArgumentException.VerifyNotNull(c, "c");
            // Only the list order changes; derived collections must renumber node indices
            // afterwards.
            oItems.Sort(c);
        }

        /// <summary>
        /// Sorts all nodes by caption.
        /// </summary>
        public void SortByCaption()
        {
            SortByCaption(0, this.Count);
        }

        /// <summary>
        /// Sorts by caption
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="count">count</param>
        public virtual void SortByCaption(int index, int count)
        {
            // A zero or negative count is a no-op even when index is out of range.
            if (count <= 0)
                return;
            // The range must lie inside the list. Example: Count 5, index 3, count 2 is allowed,
            // while index 3, count 3 throws.
            if (index < 0 || (index + count) > this.Count)
                throw new System.ArgumentException("Illegal index and Count values");
            this.oItems.Sort(index, count, new CaptionComparer());
            return;
        }

        /// <summary>
        /// Compares nodes by their captions
        /// </summary>
        internal class CaptionComparer : IComparer<CustomTreeNode>
        {
            internal CaptionComparer()
            { }

            public int Compare(CustomTreeNode x, CustomTreeNode y)
            {
                // Ordinal? No: string.CompareTo is culture-sensitive; a null caption on x throws.
                return (x.Caption.CompareTo(y.Caption));
            }


        }
        /// <summary>
        /// Add CustomTreeNode as a child
        /// </summary>
        /// <param name="node">node</param>
        public virtual void Add(CustomTreeNode node)
        {
            // Null is rejected in the base collection; the CustomTreeNodes override silently
            // ignores null instead.
            if (node == null)
                throw new NullReferenceException();
            oItems.Add(node);
        }

        /// <summary>
        /// Add array of CustomTreeNodes as children - null ignored - null entry exception
        /// </summary>
        /// <param name="nodes">CustomTreeNodes</param>
        public virtual void AddRange(CustomTreeNode[] nodes)
        {
            if (nodes == null)
            {
                return;
            }
            for (int i = 0; i < nodes.Length; i++)
            {
                // Entries before the null one stay added, so a failure leaves a partial add.
                if (nodes[i] == null)
                    throw new System.NullReferenceException();
                oItems.Add(nodes[i] as CustomTreeNode);
            }
        }

        /// <summary>
        /// Add another CustomTreeNodeCollection as children - null ignored - null entry exception
        /// </summary>
        /// <param name="nodes">CustomTreeNodeCollection</param>
        public virtual void AddRange(CustomTreeNodeCollection nodes)
        {
            if (nodes == null)
            {
                return;
            }
            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i] == null)
                    throw new System.NullReferenceException();
                oItems.Add(nodes[i]);
            }
        }

        /// <summary>
        /// Insert node at specified index
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="node">CustomTreeNode</param>
        public virtual void Insert(int index, CustomTreeNode node)
        {
            if (node == null)
                throw new NullReferenceException();
            // index == Count is rejected, so Insert cannot append at the end; the CustomTreeNodes
            // override allows it.
            if (index < 0 || index >= this.Count)
                throw new ArgumentException();
            oItems.Insert(index, node as CustomTreeNode);
        }

        /// <summary>
        /// Insert array of nodes at specified index
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="nodes">CustomTreeNodes</param>
        public virtual void Insert(int index, CustomTreeNode[] nodes)
        {
            if (nodes == null)
            {
                return;
            }
            if (index < 0 || index >= this.Count)
                throw new ArgumentException();
            for (int i = 0; i < nodes.Length; i++)
            {
                if (nodes[i] == null)
                    throw new System.NullReferenceException();
                // Each node goes at index + i, so the array keeps its order at the insertion
                // point. Example: index 2 with three nodes fills positions 2, 3, 4.
                oItems.Insert(i + index, nodes[i] as CustomTreeNode);
            }
        }

        /// <summary>
        /// Remove node
        /// </summary>
        /// <param name="node">CustomTreeNode</param>
        public virtual void Remove(CustomTreeNode node)
        {
            if (node == null)
                return;
            oItems.Remove(node);
        }
        /// <summary>
        /// Remove node at specified index
        /// </summary>
        /// <param name="index">index</param>
        public virtual void RemoveAt(int index)
        {
            // Checked here so an out-of-range index raises IndexOutOfRangeException instead of the
            // list's ArgumentOutOfRangeException.
            if (index < 0 || index >= this.Count)
                throw new IndexOutOfRangeException();
            oItems.RemoveAt(index);
        }
        /// <summary>
        /// Clear all nodes
        /// </summary>
        public virtual void Clear()
        {
            oItems.Clear();
        }
        /// <summary>
        /// Copies collection to the array
        /// </summary>
        /// <param name="array">array of items</param>
        /// <param name="index">index</param>
        public void CopyTo(CustomTreeNode[] array, int index)
        {
            if (array == null)
                throw new System.NullReferenceException("non null array at TreeNodex.CopyTo ");
            // The array needs room from index to index + Count; both failures are reported as
            // NullReferenceException.
            if (array.Length < index + Count)
                throw new System.NullReferenceException("Array doenst have enough capacity");

            oItems.CopyTo(array, index);
        }
        #endregion

        #region Public/Internal Properties
        /// <summary>
        /// Returns true if no children, false otherwise (getter only)
        /// </summary>
        public virtual bool IsEmpty
        {
            get
            {
                return (this.Count == 0);
            }
        }

        /// <summary>
        /// Returns CustomTreeNode by index
        /// </summary>
        public virtual CustomTreeNode this[int index]
        {
            get
            {
                return (oItems[index]);
            }
            set
            {
                oItems[index] = value;
            }
        }

        /// <summary>
        /// Returns true if one of child nodes has that key (getter only)
        /// </summary>
        public bool ContainsKey(object key)
        {
            if (key == null)
                return (false);
            for (int i = 0; i < oItems.Count; i++)
            {
                // Key.Equals is called on the argument, so a node with a null Key never matches
                // and never throws.
                if (key.Equals(this[i].Key))
                    return (true);
            }
            return (false);
        }

        /// <summary>
        /// Returns true if one of child nodes has that caption (getter only)
        /// </summary>
        public bool ContainsByNodeCaption(string caption)
        {
            for (int i = 0; i < oItems.Count; i++)
            {
                // Equals is called on each node's caption, so a node with a null caption throws
                // here.
                if (this[i].Caption.Equals(caption))
                    return (true);
            }
            return (false);
        }
        /// <summary>
        /// Returns true if the collection contains the node
        /// </summary>
        public bool Contains(CustomTreeNode node)
        {
            return (oItems.Contains(node));
        }
        /// <summary>
        /// Returns CustomTreeNode with indentical caption or null
        /// </summary>
        public CustomTreeNode GetNodeByCaption(string caption)
        {
            for (int i = 0; i < oItems.Count; i++)
            {
                if (this[i].Caption.Equals(caption))
                    return (this[i]);
            }
            return (null);
        }
        /// <summary>
        /// Returns CustomTreeNode with indentical caption ignoring case or null
        /// </summary>
        public CustomTreeNode GetNodeByCaptionNonCaseSensitive(string caption)
        {
            if (System.String.IsNullOrEmpty(caption))
                return (null);
            // Both sides are lower-cased with the current culture before comparison; null or empty
            // input returns null without searching.
            caption=caption.ToLower();
            for (int i = 0; i < oItems.Count; i++)
            {
                if (this[i].Caption.ToLower().Equals(caption))
                    return (this[i]);
            }
            return (null);
        }
        /// <summary>
        ///  Returns index of the node in Items list
        /// </summary>
        /// <param name="node">node</param>
        /// <returns>index</returns>
        public int IndexOf(CustomTreeNode node)
        {
            return (oItems.IndexOf(node));
        }


        /// <summary>
        /// Returns node by key or null otherwise
        /// </summary>
        /// <param name="key">key</param>
        /// <returns>CustomTreeNode</returns>
        public CustomTreeNode GetNodeByKey(object key)
        {
            if (key == null)
                return (null);
            for (int i = 0; i < oItems.Count; i++)
            {
                if (key.Equals(this[i].Key))
                    return (this[i]);
            }
            return (null);
        }
        /// <summary>
        /// Returns node by tag or null otherwise
        /// </summary>
        /// <param name="tag">tag</param>
        /// <returns>CustomTreeNode</returns>
        public CustomTreeNode GetNodeByTag(object tag)
        {
            if (tag == null)
                return (null);
            for (int i = 0; i < oItems.Count; i++)
            {
                if (tag.Equals(this[i].Tag))
                    return (this[i]);
            }
            return (null);
        }
        #endregion

        #region IDisposable Implementation
        /// <summary>
        /// Disposes all nodes and clears underlaying collection
        /// </summary>
        public virtual void Dispose()
        {
            for (int i = 0; i < oItems.Count; i++)
            {
                // Children are disposed before the list is cleared, so nodes must not be in use
                // elsewhere when this runs.
                oItems[i].Dispose();
            }
            oItems.Clear();
        }
        #endregion

        #region ICloneable Members
        /// <summary>
        /// Returns number of nodes
        /// </summary>
        public int Count
        {
            get
            {
                return oItems.Count;
            }
        }

        /// <summary>
        /// Returns a new CustomTreeNodeCollection holding the same nodes
        /// </summary>
        /// <returns></returns>
        public virtual object Clone()
        {
            // Shallow: the new collection holds the same node instances.
            return (new CustomTreeNodeCollection(this));
        }
        #endregion
        #region IEnumerable<CustomTreeNode> Members

        public IEnumerator<CustomTreeNode> GetEnumerator()
        {
            // Enumerates the live list; changing the collection while enumerating throws.
            return oItems.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return oItems.GetEnumerator();
        }

        #endregion
    }

    /// <summary>
    /// Holds information about a node of its layout in control client area
    /// </summary>
    public class CustomTreeNodeElement
    {
        #region Private Fields

        /// <summary>
        /// Holds default implementation found in CustomTree
        /// </summary>
        private ICustomTreeNodeImplementation oDefaultImplementation;
        /// <summary>
        /// Holds CustomTreeNode wrapped by the element
        /// </summary>
        private CustomTreeNode oNode;
        /// <summary>
        /// Holds CustomTree owner
        /// </summary>
        private CustomTree oOwner;
        /// <summary>
        /// Holds location of the element
        /// </summary>
        private Point oLocation;
        /// <summary>
        /// Holds a newest implementation - either from the node or default from CustomTree
        /// </summary>
        private ICustomTreeNodeImplementation oImplementation;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs CustomTreeNodeElement element with a specific CustomTree owner
        /// </summary>
        /// <param name="owner">owner</param>
        internal CustomTreeNodeElement(CustomTree owner)
        {
            oOwner = owner;
            oDefaultImplementation = owner.DefaultImplementation;
            // The element claims the tree's shared default implementation as its owner at
            // construction.
            oDefaultImplementation.SetOwner(this);
            oImplementation = oDefaultImplementation;
        }
        #endregion

        #region Internal Operations
        /// <summary>
        /// Updates default implementation 
        /// </summary>
        /// <param name="imp">implementation</param>
        internal void UpdateDefaultImplementation(ICustomTreeNodeImplementation imp)
        {
            oDefaultImplementation = imp;
            imp.SetOwner(this);
            // No node? then this automatically become an implementation as well
            if (oNode == null || (oNode!=null && oNode.Implementation==null))
                oImplementation = oDefaultImplementation;
        }
        #endregion

        #region Public/Internal Methods
        /// <summary>
        /// Invalidates Client Rectnagle that contains node
        /// </summary>
        public void Invalidate()
        {
            if (oOwner == null)
                return;
            // Only the rectangle covering this element is redrawn.
            oOwner.Invalidate(oOwner.RectangleFromElement(this));
        }
        #endregion

        #region Public/Internal Properties
        /// <summary>
        /// Returns true if wrapping an invisible element/node, false if a wrapper is visible(getter only)
        /// </summary>
        public bool IsEmpty
        {
            // An empty element is a layout slot that currently shows no node.
            get { return (oNode == null); }
        }
        /// <summary>
        /// Returns owner CustomTree (getter only)
        /// </summary>
        public CustomTree Owner
        {
            get { return (oOwner); }
        }
        /// <summary>
        /// Gets/Sets location of a node on client rectangle 
        /// </summary>
        public Point Location
        {
            get { return (oLocation); }
            set { oLocation = value; }
        }
        /// <summary>
        /// Gets/Sets X coordinate of a node on client rectangle 
        /// </summary>
        public int X
        {
            get { return (oLocation.X); }
            // Point is a struct, so the field is changed in place; going through the Location
            // property would change a copy only.
            set { oLocation.X = value; }
        }
        /// <summary>
        /// Gets or Sets Y coordinate of a node on client rectangle 
        /// </summary>
        public int Y
        {
            get { return (oLocation.Y); }
            set { oLocation.Y = value; }
        }
        /// <summary>
        /// Gets/Sets node that is either represented by this element or null.
        /// </summary>
        public CustomTreeNode Node
        {
            get { return (oNode); }
            set
            {
                // if element already has node wrapped - need to remove some events and clean out
                if (oNode != null)
                {
                    // Handlers from the previous node are removed first, otherwise the old node
                    // would keep invalidating this element.
                    oNode.CaptionChanged -= oNode_CaptionChanged;
                    oNode.DescriptionChanged -= oNode_DescriptionChanged;
                    oNode.EnabledChanged -= oNode_EnabledChanged;
                    oNode.ImageChanged -= oNode_ImageChanged;
                    oNode = null;
                    // Reset to the default implementation before the new node is applied, so an
                    // old node's own implementation never lingers.
                    oImplementation = oDefaultImplementation;
                    oImplementation.SetOwner(this);
                    oImplementation.SetNode(null);
                }
                oNode = value;
                // If element is not visible, then just notify implementation about owner node
                if (oNode == null)
                {
                    // A slot without a node still tells the implementation its owner.
                    oImplementation.SetOwner(this);
                    return;
                }
                // Set location of the node
                oLocation.X = oNode.Depth * Owner.HorizontalNodeMargin;
                // Force node use default implementation, if it wasnt set
                if (oNode.Implementation == null)
                    oImplementation = oDefaultImplementation;
                else
                    oImplementation=oNode.Implementation;
                // Let implementation know about the node
                oImplementation.SetOwner(this);
                // Setup events on the node to notify implementation if something changes - only needs to invalidate UI
                oNode.ImageChanged += oNode_ImageChanged;
                // Each change only needs a redraw of this element.
                oNode.CaptionChanged += oNode_CaptionChanged;
                oNode.DescriptionChanged += oNode_DescriptionChanged;
                oNode.EnabledChanged += oNode_EnabledChanged;
            }
        }
        /// <summary>
        /// Gets element's current implementation (getter only)
        /// </summary>
        public ICustomTreeNodeImplementation Implementation
        {
            get { return (oImplementation); }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Handler for CaptionChanged event on the node - if not suspended - will invalidate region
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">event</param>
        private void oNode_CaptionChanged(object sender, EventArgs e)
        {
            // While the tree is updating, redraws are skipped; the update's end is expected to
            // repaint.
            if (!oOwner.Updating)
                Invalidate();
        }
        /// <summary>
        /// Handler for DescriptionChanged event on the node - if not suspended - will invalidate region
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">event</param>
        private void oNode_DescriptionChanged(object sender, EventArgs e)
        {
            if (!oOwner.Updating)
                Invalidate();
        }
        /// <summary>
        /// Handler for EnabledChanged event on the node - if not suspended - will invalidate region
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">event</param>
        private void oNode_EnabledChanged(object sender, EventArgs e)
        {
            if (!oOwner.Updating)
                Invalidate();
        }


        /// <summary>
        /// Handler for ImageChanged event on the node - if not suspended - will invalidate region
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">event</param>
        private void oNode_ImageChanged(object sender, EventArgs e)
        {
            if (!oOwner.Updating)
                Invalidate();
        }
        #endregion
    }

    /// <summary>
    /// A wrapper for caching node layout for owner CustomTree - just a basic indexed list
    /// </summary>
    public class CustomTreeNodeElements : Prism.Runtime.Common.Collections.CollectionBase
    {
        #region Constructors
        /// <summary>
        /// Constructors default CustomTreeNodeElements
        /// </summary>
        internal CustomTreeNodeElements()
            : base()
        {
            // The element cache is a plain indexed list with no key table.
            list = new System.Collections.ArrayList();
        }
        #endregion
        #region Internal Operations

        /// <summary>
        /// Clears element cache
        /// </summary>
        internal void Clear()
        {
            base.BClear();
        }
        /// <summary>
        /// Adds a CustomTreeNodeElement to the collection
        /// </summary>
        /// <param name="element">element</param>
        internal void Add(CustomTreeNodeElement element)
        {
            base.BAdd(element);
        }
        /// <summary>
        /// Removes an element from the collection
        /// </summary>
        /// <param name="element">element to remove</param>
        internal void Remove(CustomTreeNodeElement element)
        {
            base.BRemove(element);
        }
        /// <summary>
        /// Removes an element at specified index
        /// </summary>
        /// <param name="index">index</param>
        internal void RemoveAt(int index)
        {
            base.BRemoveAt(index);
        }
        /// <summary>
        /// Finds exact index of a particular node element instance
        /// </summary>
        /// <param name="element">instance</param>
        /// <returns></returns>
        internal int IndexOf(CustomTreeNodeElement element)
        {
            return (base.BIndexOf(element));
        }
        /// <summary>
        /// Returns true if collections contains particular element
        /// </summary>
        internal bool Contains(CustomTreeNodeElement element)
        {
            return (base.BContains(element));
        }
        #endregion

        #region Indexers
        /// <summary>
        /// Gets/Sets CustomTreeNodeElement cached layout element at specific index
        /// </summary>
        public CustomTreeNodeElement this[int index]
        {
            get
            {
                return (base.BGetElementAt(index) as CustomTreeNodeElement);
            }
            internal set
            {
                base.BSetElementAt(index, value);
            }
        }
        #endregion
    }

    /// <summary>
    /// A base class for collection of nodes in tree
    /// </summary>
    public class CustomTreeNodes : CustomTreeNodeCollection
    {
        // Holds owner node
        private CustomTreeNode oOwner;
        // Holds owner tree
        private CustomTree oTree;

        /// <summary>
        /// Set during Clear so each removal skips renumbering the remaining nodes, since all are
        /// removed anyway.
        /// </summary>
        private bool _avoidUpdatingIndicies;
        
        /// <summary>
        /// Constructs default CustomTreeNodes 
        /// </summary>
        internal CustomTreeNodes()
            : base()
        {

        }
        /// <summary>
        /// Sorts the collection withing the root node
        /// </summary>
        /// <param name="c">comparison object</param>
        public override void Sort(Comparison<CustomTreeNode> c)
        {
            base.Sort(c);
            bool issuedUpdate = false;
            // Only opens an update if none is running, so an outer BeginUpdate/EndUpdate pair is
            // not closed early.
            if (oTree != null && oTree.Updating==false)
            {
                issuedUpdate = true;
                oTree.BeginUpdate();
            }
            // Node indices must match list positions after sorting, since removal uses node.Index
            // to renumber.
            for (int i = 0; i < oItems.Count; i++)
                oItems[i].SetIndex(i);
            if (issuedUpdate)
                oTree.EndUpdate();
        }
        /// <summary>
        /// Sorts by caption
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="count">count</param>
        public override void SortByCaption(int index, int count)
        {
            base.SortByCaption(index, count);
            bool issuedUpdate = false;
            if (oTree != null && oTree.Updating == false)
            {
                issuedUpdate = true;
                oTree.BeginUpdate();
            }
            // All nodes are renumbered, not only the sorted range, which keeps the whole list
            // consistent.
            for (int i = 0; i < this.Count; i++)
                oItems[i].SetIndex(i);
            if (issuedUpdate)
                oTree.EndUpdate();
        }
        public void SortByCaption(int index)
        {
            // Sorts from index to the end. Example: Count 5, index 2 sorts positions 2 to 4.
            base.SortByCaption(index, this.Count-index);
            bool issuedUpdate = false;
            if (oTree != null && oTree.Updating == false)
            {
                issuedUpdate = true;
                oTree.BeginUpdate();
            }
            for (int i = 0; i < this.Count; i++)
                oItems[i].SetIndex(i);
            if (issuedUpdate)
                oTree.EndUpdate();
        }
        /// <summary>
        /// Add CustomTreeNode as a child - this will trigger CustomTreeNodeAdded event on CustomTree
        /// </summary>
        /// <param name="node">CustomTreeNode</param>
        public override void Add(CustomTreeNode node)
        {
            if (node == null)
                return;
            // New nodes take on the owner's current filter before visibility is worked out.
            node.Filter(oOwner.FilterTerm, oOwner.FilterCore(oOwner.FilterTerm));
            // The hidden root counts as visible so top-level nodes are counted.
            if (oOwner.IsVisible || oOwner is CustomRootNode)
            {
                // A child shows only when its owner is expanded; the visible total grows only in
                // that case.
                node.SetVisibility(oOwner.IsExpanded);
                if (oOwner.IsExpanded)
                    oOwner.UpdateVisibleNodes(node.VisibleNodesCount);
            }
            node.SetParent(oOwner);
            node.SetTree(oTree);
            // The index is taken before the add, so it equals the new position. Example: with 3
            // items the node gets index 3.
            node.SetIndex(oItems.Count);
            oItems.Add(node);
            // The added event fires only when the node can be seen under an expanded owner.
            if (oTree != null && oOwner != null && oOwner.IsExpanded)
                oTree.TriggerNodeAdded(node);
        }

        /// <summary>
        /// Add array of CustomTreeNodes as children - null entry stops adding - will trigger CustomTreeNodeAdded event on CustomTree for each node added
        /// </summary>
        /// <param name="nodes">CustomTreeNodes</param>
        public override void AddRange(CustomTreeNode[] nodes)
        {
            if (nodes == null)
            {
                return;
            }
            for (int i = 0; i < nodes.Length; i++)
            {
                // A null entry ends the loop without an exception; earlier nodes stay added and no
                // added event is raised for them.
                if (nodes[i] == null)
                    return;
                nodes[i].Filter(oOwner.FilterTerm, oOwner.FilterCore(oOwner.FilterTerm));
                if (oOwner.IsVisible || oOwner is CustomRootNode)
                {
                    nodes[i].SetVisibility(oOwner.IsExpanded);
                    if (oOwner.IsExpanded)
                        oOwner.UpdateVisibleNodes(nodes[i].VisibleNodesCount);
                }
                nodes[i].SetParent(oOwner);
                nodes[i].SetTree(oTree);
                nodes[i].SetIndex(oItems.Count);
                oItems.Add(nodes[i] as CustomTreeNode);
            }
            // One event for the whole array, raised after all nodes are in place; it receives the
            // full array even if the loop stopped early.
            if (oTree != null && oOwner != null && oOwner.IsExpanded)
                oTree.TriggerNodesAdded(nodes);
        }

        /// <summary>
        /// Add another CustomTreeNodeCollection as children - null ignored - null entry stops adding - will trigger CustomTreeNodeAdded event on CustomTree for each node added
        /// </summary>
        /// <param name="nodes">CustomTreeNodeCollection</param>
        public override void AddRange(CustomTreeNodeCollection nodes)
        {
            if (nodes == null)
            {
                return;
            }
            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i] == null)
                    return;
                nodes[i].Filter(oOwner.FilterTerm, oOwner.FilterCore(oOwner.FilterTerm));
                if (oOwner.IsVisible || oOwner is CustomRootNode)
                {
                    nodes[i].SetVisibility(oOwner.IsExpanded);
                    if (oOwner.IsExpanded)
                        oOwner.UpdateVisibleNodes(nodes[i].VisibleNodesCount);
                }
                nodes[i].SetParent(oOwner);
                nodes[i].SetTree(oTree);
                nodes[i].SetIndex(oItems.Count);
                oItems.Add(nodes[i]);
            }
            if (oTree != null && oOwner != null && oOwner.IsExpanded)
                oTree.TriggerNodesAdded(nodes);
        }

        /// <summary>
        /// Insert node at specified index - will trigger CustomTreeNodeAdded event on CustomTree 
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="node">CustomTreeNode</param>
        public override void Insert(int index, CustomTreeNode node)
        {
            if (node == null)
                throw new NullReferenceException();
            // index == Count is allowed here, so inserting at the end is possible.
            if (index < 0 || index > this.Count)
                throw new ArgumentException();
            node.Filter(oOwner.FilterTerm, oOwner.FilterCore(oOwner.FilterTerm));
            if (oOwner.IsVisible || oOwner is CustomRootNode)
            {
                // A child shows only when its owner is expanded; the visible total grows only in
                // that case.
                node.SetVisibility(oOwner.IsExpanded);
                if (oOwner.IsExpanded)
                    oOwner.UpdateVisibleNodes(node.VisibleNodesCount);
            }
            node.SetParent(oOwner);
            node.SetTree(oTree);
            node.SetIndex(index);
            oItems.Insert(index, node as CustomTreeNode);
            // Nodes after the insertion point shift by one and are renumbered.
            for (int i = index + 1; i < this.oItems.Count; i++)
                oItems[i].SetIndex(i);
            if (oTree != null && oOwner != null && oOwner.IsExpanded)
                oTree.TriggerNodeAdded(node);
        }

        /// <summary>
        /// Insert array of nodes at specified index - will trigger CustomTreeNodeAdded event on CustomTree for each newly added CustomTreeNode
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="nodes">CustomTreeNodes</param>
        public override void Insert(int index, CustomTreeNode[] nodes)
        {
            if (nodes == null)
            {
                return;
            }
            if (index < 0 || index > this.Count)
                throw new ArgumentException();
            for (int i = 0; i < nodes.Length; i++)
            {
                if (nodes[i] == null)
                    throw new System.NullReferenceException();
                nodes[i].Filter(oOwner.FilterTerm, oOwner.FilterCore(oOwner.FilterTerm));
                if (oOwner.IsVisible || oOwner is CustomRootNode)
                {

                    nodes[i].SetVisibility(oOwner.IsExpanded);
                    if (oOwner.IsExpanded)
                        oOwner.UpdateVisibleNodes(nodes[i].VisibleNodesCount);
                }
                nodes[i].SetParent(oOwner);
                nodes[i].SetTree(oTree);
                nodes[i].SetIndex(index+i);
                oItems.Insert(i + index, nodes[i] as CustomTreeNode);
            }
            // Nodes after the inserted block shift by its length. Example: two nodes inserted at 1
            // renumber old items from position 3 on.
            for (int i = index + nodes.Length; i < this.oItems.Count; i++)
                oItems[i].SetIndex(i);
            if (oTree != null && oOwner != null && oOwner.IsExpanded)
                oTree.TriggerNodesAdded(nodes);
        }


        /// <summary>
        /// Remove node with particular caption.
        /// </summary>
        /// <param name="caption">caption</param>
        public void RemoveByCaption(string caption)
        {
            if (caption == null)
                return;
            // Removing shifts later items down while i still advances, so the next item after a
            // removed one is not checked.
            for (int i = 0; i < oItems.Count; i++)
            {
                if (this[i].Caption.Equals(caption))
                    this[i].Remove();
            }
        }
        /// <summary>
        /// Remove node with particular tag
        /// </summary>
        /// <param name="tag">tag</param>
        public void RemoveByTag(object tag)
        {
            if (tag == null)
                return;
            for (int i = 0; i < oItems.Count; i++)
            {
                if (this[i].Tag != null && this[i].Tag.Equals(tag))
                    this[i].Remove();
            }
        }
        /// <summary>
        /// Remove node at specified index
        /// </summary>
        /// <param name="index">index</param>
        public override void RemoveAt(int index)
        {
            // Removal goes through the node so its parent link and visible counts are updated
            // there.
            this[index].Remove();
        }
        /// <summary>
        /// Remove node
        /// </summary>
        /// <param name="node">CustomTreeNode</param>
        public override void Remove(CustomTreeNode node)
        {
            if (node == null)
                return;
            node.Remove();
        }
        /// <summary>
        /// Internal only version for recursing child nodes
        /// </summary>
        /// <param name="node">node</param>
        internal void Remove_Internal(CustomTreeNode node)
        {
            // The index is read before removal; later nodes are renumbered starting from it.
            int index = node.Index;
            if ((oOwner.IsVisible && oOwner.IsExpanded) || oOwner is CustomRootNode)
                oOwner.UpdateVisibleNodes(-node.VisibleNodesCount);
            oItems.Remove(node);
            if (!_avoidUpdatingIndicies)
            {
                for (int i = index; i < oItems.Count; i++)
                    oItems[i].SetIndex(i);
            }
        }
        
        /// <summary>
        /// Clear all nodes
        /// </summary>
        public override void Clear()
        {
            bool round = false;
            if (oTree != null && oTree.Updating == false)
            {
                oTree.BeginUpdate();
                round = true;
            }
            _avoidUpdatingIndicies = true;
            // Always removes the first item; each Remove(true) takes it out of oItems, so the loop
            // ends when the list is empty.
            while (oItems.Count > 0)
                oItems[0].Remove(true);
            _avoidUpdatingIndicies = false;
            // Makes sure the list is empty even if a removal left an entry behind.
            oItems.Clear();
            if (oTree != null)
                oTree.UpdateVisibleNodesWithScrollbars();
            if (round)
                oTree.EndUpdate();
        }
        /// <summary>
        /// Sets tree for this particular collection (reference) - recurses children trees as well
        /// </summary>
        /// <param name="tree">tree</param>
        internal void SetTree(CustomTree tree)
        {
            oTree = tree;
            for (int i = 0; i < oItems.Count; i++)
                oItems[i].SetTree(tree);
        }
        /// <summary>
        /// Sets parent (reference to parent)
        /// </summary>
        /// <param name="owner">owner</param>
        internal void SetOwner(CustomTreeNode owner)
        {
            oOwner = owner;
            for (int i = 0; i < oItems.Count; i++)
                oItems[i].SetParent(owner);
        }
        #region Public/Internal properties
        /// <summary>
        /// Returns CustomTree or null if not rooted to one (getter only)
        /// </summary>
        public CustomTree Tree
        {
            get { return (oTree); }
        }
       
        /// <summary>
        /// Returns CustomTreeNode located at particular index - this will recurse to get the node - no translation is required as this recursion only works at 1 level (getter only)
        /// </summary>
        public override CustomTreeNode this[int index]
        {
            get
            {
                return (oItems[index]);
            }
            set
            {
                oItems[index] = value;
                // Replacing a slot links the new node to this owner and tree with the slot's
                // index; visible counts and events are not updated.
                value.SetParent(oOwner);
                value.SetTree(oTree);
                value.SetIndex(index);
            }
        }
        #endregion

        #region IDisposable Implementation
        /// <summary>
        /// disposes all nodes and clears underlaying collection
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Returns a new CustomTreeNodes holding the same nodes
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Shallow: the new collection holds the same nodes; they are copied into its list
            // directly, which does not set parent, tree or index.
            CustomTreeNodes clone = new CustomTreeNodes();
            clone.oItems.AddRange(oItems);
            return clone;
        }
        #endregion
    }
}
