#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Text;

#endregion

namespace LanveRel.Visualization.CustomControls.CustomTree
{
	/// <summary>
	/// This element how would be formatted is completely dependent to tree itself but
	/// could also be done inside an implementation.
	/// </summary>
	public class CustomTreeNode : IDisposable, ICloneable
	{
		bool oAllowMultiSelection = true;
		private bool _isFiltered;
		private bool _isMatchedFilterTerm;
		private bool _isShowingNonFilterdNodes;
		private string _filterTerm;
		private string oSelectionFilter;
		private bool oAllowDrag = true;
		private bool oEnabled = true;
		private object oKey;
		object oReaderKey;
		#region Constructor(s)
		internal CustomTreeNode()
		{
			oImageIndex = -1;
			// A new node counts only itself until it has expanded children.
			oVisibleNodesCount = 1;
			oVisible = false;
		}

		public CustomTreeNode(string caption)
			: this()
		{
			Caption = caption;
		}

		public CustomTreeNode(string caption, object key)
			: this(caption)
		{
			oKey = key;
		}

		public CustomTreeNode(string caption, object tag, string description, object key)
			: this(caption, key)
		{
			oTag = tag;
			oDescription = description;
		}

		public CustomTreeNode(string caption, string description, object tag)
			: this(caption)
		{
			oTag = tag;
			oDescription = description;
		}
		#endregion

		#region Events
		/// <summary>
		/// Gets or sets a value indicating whether this node can be dragged.
		/// </summary>
		/// <value>The AllowDrag.</value>
        [DefaultValue(true)]
        public virtual bool AllowDrag
        {
            get { return this.oAllowDrag; }
            set { this.oAllowDrag = value; }
        }

        [DefaultValue(true)]
        public virtual bool Enabled
        {
            get { return this.oEnabled; }
            set 
            { 
                this.oEnabled = value;
                if (EnabledChanged != null) this.EnabledChanged(this, EventArgs.Empty);
            }
        }

		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets a value indicating whether the expansion indicator is shown for this <see cref="CustomTreeNode"/>.
		/// </summary>
		/// <value><c>true</c> if the indicator is shown; otherwise, <c>false</c>.</value>
		[DefaultValue(false)]
		public virtual bool ShowExpansionIndicator
		{
			get { return this.oShowExpansionIndicator; }
			set { this.oShowExpansionIndicator = value; }
		}


		private bool oShowExpansionIndicator; 
		
		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		[DefaultValue(null)]
		public virtual string Description
		{
			get { return this.oDescription; }
			set 
			{ 
				this.oDescription = value;
				if (this.DescriptionChanged != null) this.DescriptionChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Generic property to mark type of Node.
		/// </summary>
		/// <value>The type.</value>
        [DefaultValue(0)]
        public virtual int Type
        {
            get { return this.oType; }
            set { this.oType = value; }
        }

		/// <summary>
		/// Gets the display rectangle of the node inside the tree.
		/// </summary>
		/// <value>The display rectangle.</value>
		public Rectangle DisplayRect
		{
			get
			{
				if (this.oTree == null)
				{
					return Rectangle.Empty;
				}
				CustomTreeNodeElement element = this.oTree.GetElementByNode(this);
				if (element == null)
				{
					return Rectangle.Empty;
				}
				return this.oTree.RectangleFromElement(element);
			}
		}

		/// <summary>
		/// Gets the display rectangle of the node in screen coordinates.
		/// </summary>
		/// <value>The display rectangle in screen coordinates.</value>
		public Rectangle AbsDisplayRect
		{
			get
			{
				if (this.oTree == null)
				{
					return Rectangle.Empty;
				}
				Rectangle rect = this.DisplayRect;
				rect.Location = this.oTree.PointToScreen(rect.Location);
				return rect;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="CustomTreeNode"/> is focused.
		/// </summary>
		/// <value><c>true</c> if focused; otherwise, <c>false</c>.</value>
		public bool Focused
		{
			get { return this.oTree != null && this.oTree.SelectedNodes.FocusedNode == this; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="CustomTreeNode"/> is selected.
		/// </summary>
		/// <value><c>true</c> if selected; otherwise, <c>false</c>.</value>
		public bool Selected
		{
			get { return this.oSelected; }
			set
			{
				// Only a real change of state goes through ToggleSelection, so setting the current
				// value raises no selection events.
				if (this.oSelected != value)
				{
					this.ToggleSelection();
				}
			}
		}

		/// <summary>
		/// Get or sets the index of associated image.
		/// </summary>
		/// <value>The index of the image.</value>
		[DefaultValue(-1)]
		public int ImageIndex
		{
			get { return this.oImageIndex; }
			set
			{
				this.oImageIndex = value;
				// The image is taken from the tree's list only when a tree is attached and the
				// index is in range; otherwise only the index is stored, and SetTree loads the
				// image later.
				if (this.oTree != null && this.oImageIndex > -1 && this.oImageIndex < this.oTree.ImageList.Count)
				{
					this.oImage = this.oTree.ImageList[value];
					if (this.ImageChanged != null) this.ImageChanged(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the Tag.
		/// </summary>
		/// <value>The Tag.</value>
		[DefaultValue(0)]
		public object Tag
		{
			get { return this.oTag; }
			set { this.oTag = value; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance has image.
		/// </summary>
		/// <value><c>true</c> if this instance has image; otherwise, <c>false</c>.</value>
		public bool HasImage
		{
			get { return this.oImage != null; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is filtered.
		/// </summary>
		/// <value><c>true</c> if this instance is filtered; otherwise, <c>false</c>.</value>
		public bool IsFiltered
		{
			get
			{
				return this._isFiltered;
			}
		}

		public bool IsMatchedFilterTerm
		{
			get
			{
				return this._isMatchedFilterTerm;
			}
		}

		public bool IsShowingNonFilterdNodes
		{
			get
			{
				return this._isShowingNonFilterdNodes;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is visible.
		/// </summary>
		/// <value><c>true</c> if this instance is visible; otherwise, <c>false</c>.</value>
		public bool IsVisible
		{
			get { return this.oVisible; }
		}

		/// <summary>
		/// Gets or sets node's associated image.
		/// </summary>
		/// <value>The image.</value>
		public Image Image
		{
			get { return this.oImage; }
			set
			{
				this.oImage = value;
				if (this.ImageChanged != null) this.ImageChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets the depth of node registered in the tree.
		/// </summary>
		/// <value>The depth.</value>
		public virtual int Depth
		{
			get { return this.oParent.Depth + 1; }
		}

		/// <summary>
		/// Gets the full path of the node which concatenates this node and all its parents to the root.
		/// </summary>
		/// <value>The full path.</value>
		public string FullPath
		{
			get
			{
				var bld = new StringBuilder();
				GetFullPath(bld, this.oTree.PathSeparator);
				return bld.ToString();
			}
		}

		/// <summary>
		/// Gets or sets the caption of the node.
		/// </summary>
		/// <value>The caption.</value>
		public string Caption
		{
			get { return this.oCaption; }
			set
			{
				// A null caption is stored as empty. An empty caption gives a width of zero
				// instead of measuring it.
				if (value == null)
				{
					this.oCaption = string.Empty;
				}
				else
				{
					this.oCaption = value;
				}
				if (this.TreeView != null && !this.TreeView.DisableHorizontalScrolling && !String.IsNullOrEmpty(Caption))
				{
					this.oCaptionWidth = this.TreeView.GetCaptionWidth(this);
				}
				else
				{
					this.oCaptionWidth = 0;
				}

				if (this.CaptionChanged != null) this.CaptionChanged(this, EventArgs.Empty);
			}
		}

		public string SelectionFilter
		{
			get
			{
				return this.oSelectionFilter;
			}
			set
			{
				this.oSelectionFilter = value;
			} 
		}

		[DefaultValue(true)]
		public bool AllowMultiSelection
		{
			get
			{
				return this.oAllowMultiSelection;
			}
			set
			{
				this.oAllowMultiSelection = value;
			}
		}
		/// <summary>
		/// Gets a value indicating whether this instance is expanded.
		/// </summary>
		/// <value><c>true</c> if this instance is expanded; otherwise, <c>false</c>.</value>
		public bool IsExpanded
		{
			get { return this.oExpanded; }
		}

		/// <summary>
		/// Gets the index of the node.
		/// </summary>
		/// <value>The index.</value>
		[Browsable(false)]
		public int Index
		{
			get { return this.oIndex; }
		}

		/// <summary>
		/// Gets the tree.
		/// </summary>
		/// <value>The tree.</value>
		[Browsable(false)]
		public CustomTree TreeView
		{
			get { return this.oTree; }
		}

		public int CaptionWidth 
		{
			get { return this.oCaptionWidth; }
			internal set { this.oCaptionWidth = value; }
		}

		/// <summary>
		/// Gets CustomTreeNodes collection.
		/// </summary>
		/// <value>The nodes.</value>
		[Browsable(false)]
		public CustomTreeNodes Nodes
		{
			get
			{
				if (this.oNodes == null)
				{
					this.oNodes = new CustomTreeNodes();
					this.oNodes.SetOwner(this);
					if (this.oTree != null)
					{
						this.oNodes.SetTree(this.oTree);
					}
				}
				return this.oNodes;
			}
		}
		#region [ ApplyFilter ]
		/// <summary>
		/// Gets the filter term that is being matched on currently.
		/// </summary>
		/// <value>The filter term.</value>
		public string FilterTerm
		{
			get { return _filterTerm; }
		}

		#endregion

		/// <summary>
		/// Gets the index of the node.
		/// </summary>
		/// <value>The index.</value>
		public virtual int GlobalIndex
		{
			get
			{
				var gi = 0;
				if (this.Parent == null)
				{
					return gi;
				}
				// The position in the flattened visible list is the parent's position, plus one
				// for the parent itself, plus the visible counts of all earlier siblings. For
				// example, with a parent at 4 and earlier siblings counting 1 and 3, the result is
				// 4 + 1 + 1 + 3 = 9.
				for (var i = 0; i < this.Index; i++)
				{
					gi += this.Parent.Nodes[i].VisibleNodesCount;
				}
				return gi + this.Parent.GlobalIndex + 1;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance has nodes.
		/// </summary>
		/// <value><c>true</c> if this instance has nodes; otherwise, <c>false</c>.</value>
		[Browsable(false)]
		public bool HasNodes
		{
			get { return this.oNodes != null && this.Nodes.Count > 0; }
		}

		/// <summary>
		/// Gets the first node.
		/// </summary>
		/// <value>The first node.</value>
		[Browsable(false)]
		public CustomTreeNode FirstNode
		{
			get
			{
				CustomTreeNode flag = null;
				if (this.HasNodes)
				{
					flag = this.Nodes[0];
				}
				return flag;
			}
		}

		public CustomTreeNode FirstNonFilteredNode
		{
			get
			{
				CustomTreeNode flag = null;
				if (this.HasNodes)
				{
					for (int i = 0; i < this.oNodes.Count; i++)
					{
						if(this.oNodes[i].IsFiltered)
						{
							continue;
						}
						else
						{
							flag = this.oNodes[i];
							break;
						}
					}
					
				}
				return flag;
			}
		}

		public CustomTreeNode LastNonFilteredNode
		{
			get
			{
				CustomTreeNode flag = null;
				if (this.HasNodes)
				{
					for (int i = this.oNodes.Count - 1; i > -1; i--)
					{
						if(this.oNodes[i].IsFiltered)
						{
							continue;
						}
						else
						{
							flag = this.oNodes[i];
							break;
						}
					}
					
				}
				return flag;
			}
		}


		/// <summary>
		/// Gets the last node.
		/// </summary>
		/// <value>The last node.</value>
		[Browsable(false)]
		public CustomTreeNode LastNode
		{
			get
			{
				CustomTreeNode flag = null;
				if (this.HasNodes)
				{
					flag = this.Nodes[this.Nodes.Count - 1];
				}
				return flag;
			}
		}

		/// <summary>
		/// Gets the parent.
		/// </summary>
		/// <value>The parent.</value>
		[Browsable(false)]
		public CustomTreeNode Parent
		{
			get { return this.oParent; }
		}

		/// <summary>
		/// Gets the next node.
		/// </summary>
		/// <value>The next node.</value>
		[Browsable(false)]
		public CustomTreeNode NextNode
		{
			get
			{
				CustomTreeNode index = null;
				if (this.oParent != null && this.oIndex < this.oParent.Nodes.Count - 1)
				{
					index = this.oParent.Nodes[this.oIndex + 1];
				}
				return index;
			}
		}

		public CustomTreeNode PreviousNonFilteredNode
		{
			get
			{
				if(this.oParent == null)
				{
					return null;
				}
				CustomTreeNode index = null;
				for (var i = this.oIndex - 1; i > -1; i--)
				{
					if(this.oParent.Nodes[i].IsFiltered)
					{
						continue;
					}
					else
					{
						index = this.oParent.Nodes[i];
						break;
					}
				}
				return index;
			}
		}

		public CustomTreeNode NextNonFilteredNode
		{
			get
			{
				if(this.oParent == null)
				{
					return null;
				}
				CustomTreeNode index = null;
				for (var i = this.oIndex + 1; i < this.oParent.Nodes.Count; i++)
				{
					if(this.oParent.Nodes[i].IsFiltered)
					{
						continue;
					}
					else
					{
						index = this.oParent.Nodes[i];
						break;
					}
				}
				return index;
			}
		}
		/// <summary>
		/// Gets the prev node.
		/// </summary>
		/// <value>The prev node.</value>
		[Browsable(false)]
		public CustomTreeNode PrevNode
		{
			get
			{
				CustomTreeNode index = null;
				if (this.oParent != null && this.oIndex > 0)
				{
					index = this.oParent.Nodes[this.oIndex - 1];
				}
				return index;
			}
		}

		public CustomTreeNode NextVisibleNode
		{
			get
			{
				CustomTreeNode node = null;
				
				// check first child
				if(this.oExpanded && this.HasNodes)
				{
					node = this.oNodes.FirstOrDefault(n => n.IsFiltered == false);
				}
				// check next sibling
				if (node == null)
				{
					node = this.NextNonFilteredNode;
					CustomTreeNode p = this;
					// When there is no next sibling, the walk climbs the ancestors and takes the
					// first one that has an unfiltered next sibling. It stops at the root, which
					// gives null past the last visible node.
					while (node == null)
					{
						if (p == null || p is CustomRootNode) // reached root
						{
							break;
						}
						node = p.NextNonFilteredNode;
						p = p.Parent;
					}
				}
				return node;
			}
		}

		public CustomTreeNode PrevVisibleNode
		{
			get
			{
				CustomTreeNode node = null;
				
				if(this.oParent != null)
				{
					node = this.PreviousNonFilteredNode;
				
					if (node != null)
					{
						// The previous sibling is followed down its last unfiltered child for as
						// long as it is expanded, reaching the deepest visible node just before
						// this one.
						while (node.IsExpanded)
						{
							node = node.LastNonFilteredNode;
						}
					}
					else
					{
						node = this.oParent;
					}
				}
				return node;
			}
		}

		/// <summary>
		/// Gets the number of visible nodes according to its child item and their expanded or collapsed status.
		/// </summary>
		/// <value>The visible nodes count.</value>
		[Browsable(false)]
		public virtual int VisibleNodesCount
		{
			get { return this.oVisibleNodesCount; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Appends the captions of all parents and this node, separated by the path separator.
		/// </summary>
		/// <param name="str">The builder to append to.</param>
		/// <param name="pathSep">The path separator.</param>
		protected void GetFullPath(StringBuilder str, string pathSep)
		{
			if (this.oParent != null)
			{
				this.oParent.GetFullPath(str, pathSep);
				// No separator goes after the root's caption, so the path starts with the root
				// caption followed directly by the first-level caption.
				if (this.oParent.Parent != null)
				{
					str.Append(pathSep);
				}
			}
			str.Append(this.Caption);
		}

		/// <summary>
		/// Gets self plus all its parent from back to front.
		/// </summary>
		/// <returns></returns>
		public CustomTreeNode[] GetRootPath()
		{
			// Depth recurses through the parents, so this node must sit under a root type that
			// ends that recursion. The array holds this node first and the topmost node last.
			var arr = new CustomTreeNode[this.Depth + 1];
			CustomTreeNode node = this;
			for (var i = 0; i < arr.Length; i++)
			{
				arr[i] = node;
				node = node.Parent;
			}
			return arr;
		}

		/// <summary>
		/// Checks whether this node is after the passed node or not.
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		public bool IsAfter(CustomTreeNode node)
		{
			if (node == null)
			{
				return false;
			}
			CustomTreeNode[] myPath = this.GetRootPath();
			CustomTreeNode[] nodePath = node.GetRootPath();
			int myPathIndex = myPath.Length - 1;
			int nodePathIndex = nodePath.Length - 1;
			// The two root paths are compared from the root end. The first level where the sibling
			// indexes differ decides the order.
			for (; myPathIndex > -1 && nodePathIndex > -1; myPathIndex--, nodePathIndex--)
			{
				int myIndexInTree = myPath[myPathIndex].Index;
				int otherIndexInTree = nodePath[nodePathIndex].Index;
				if (myIndexInTree > otherIndexInTree)
				{
					return true;
				}
				if (otherIndexInTree > myIndexInTree)
				{
					return false;
				}
			}
			// If one path is a prefix of the other, the deeper node, a descendant, counts as after
			// its ancestor. Equal paths give false, so IsBefore returns true for the same node.
			return myPathIndex > nodePathIndex;
		}

		/// <summary>
		/// Determines whether this instance is before the specified node.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns>
		/// 	<c>true</c> if this instance is before the specified node; otherwise, <c>false</c>.
		/// </returns>
		public bool IsBefore(CustomTreeNode node)
		{
			return !this.IsAfter(node);
		}
		#endregion

		#region Methods (internal)
		internal virtual bool FilterCore(string term)
		{
			// An empty or null term matches everything, which is how the filter is cleared.
			if (string.IsNullOrEmpty(term))
			{
				return true;
			}

			// A term wrapped in double quotes with at least one character between them asks for an
			// exact caption match, ignoring case. A lone quote or two bare quotes falls through to
			// the substring test.
			if (term.Length > 2 && term[0].Equals('"'))
			{
				if (term[term.Length - 1].Equals('"'))
				{
					return this.Caption.Equals(term.Substring(1, term.Length - 2), StringComparison.OrdinalIgnoreCase);
				}
			}
			
			return this.Caption.IndexOf(term, StringComparison.OrdinalIgnoreCase) >= 0;
		}
		
		internal virtual bool Filter(string term, bool isParentMatchFilter)
		{
			// The term is kept for a node that matches, or when no ancestor matched. For a
			// non-matching node under a matching ancestor it is set to null.
			_filterTerm = term;
			this._isMatchedFilterTerm = this.FilterCore(term);
			this._isShowingNonFilterdNodes = false;
			bool isChildMatched = false;
			bool isMatched = false;

			if(!_isMatchedFilterTerm)
			{
				if (isParentMatchFilter)
				{
					_filterTerm = null;
				}
			}

			if(this.HasNodes)
			{
				foreach (var child in this.oNodes)
				{
					// A child under a matching node, or under any matching ancestor, is kept
					// visible even if it does not match itself, so whole subtrees under a hit stay
					// shown.
					isChildMatched |= child.Filter(term, _isMatchedFilterTerm ? true : isParentMatchFilter);
					
					// The parent expands only when a child is kept by its own match or by a
					// matching descendant. A child shown just because an ancestor matched does not
					// count.
					isMatched |= (isChildMatched && (child.IsMatchedFilterTerm || child.IsShowingNonFilterdNodes));
				}

				if (isMatched && !string.IsNullOrEmpty(term))
				{
					if (!IsExpanded)
					{
						this.Expand();
					}
				}
				else if (_isMatchedFilterTerm && this.IsExpanded)
				{
					this.Collapse();	
				}
			}

			if(this._isMatchedFilterTerm || isChildMatched || isParentMatchFilter)
			{
				this._isShowingNonFilterdNodes = isChildMatched && !_isMatchedFilterTerm;
				
				// A node coming back from being filtered out first drops back to zero, then adds
				// itself plus its expanded children. For example, one expanded node with two leaf
				// children goes from 0 to 1 + 1 + 1 = 3.
				if(this.IsFiltered)
				{
					this.UpdateVisibleNodes(0 - this.VisibleNodesCount);
					int lgth = 1;
					if(this.HasNodes && this.IsExpanded)
					{
						lgth += this.Nodes.Sum(c => c.VisibleNodesCount);
					}
					this.UpdateVisibleNodes(lgth);
				}
				_isFiltered = false;
			}
			else
			{
				// Only a node that is still visible removes its count. A node already filtered out
				// holds zero, so subtracting again would push the ancestors negative.
				if(!this.IsFiltered)
				{
					this.UpdateVisibleNodes(0 - this.VisibleNodesCount);
				}
				_isFiltered = true;
			}

			return !_isFiltered;
		}

		internal virtual void ResetSelectionRec()
		{
			this.oSelected = false;
			if (this.oTree != null && this.oTree.SelectedNodes.FocusedNode == this)
			{
				this.oTree.SelectedNodes.FocusedNode = null;
			}

			if(HasNodes)
			{
				for (int i = 0; i < this.Nodes.Count; i++)
				{
					this.Nodes[i].ResetSelectionRec();
				}
			}
		}

		internal virtual void SetCaptionWidth(int w)
		{
			this.oCaptionWidth = w;
		}

		/// <summary>
		/// Sets the selection.
		/// </summary>
		/// <param name="flag">if set to <c>true</c> [flag].</param>
		internal virtual void SetSelection(bool flag)
		{
			this.oSelected = flag;
		}

		/// <summary>
		/// Updates the visible nodes count.
		/// </summary>
		/// <param name="count">The count.</param>
		internal virtual void UpdateVisibleNodes(int count)
		{
			// The count bubbles up only while each parent is expanded; a collapsed parent already
			// excludes this subtree from its own count, so the change must stop there.
			this.oVisibleNodesCount += count;
			if (this.oParent != null && this.oParent.IsExpanded)
			{
				this.oParent.UpdateVisibleNodes(count);
			}
		}

		/// <summary>
		/// Sets the visibility.
		/// </summary>
		/// <param name="flag">if set to <c>true</c> [flag].</param>
		internal void SetVisibility(bool flag)
		{
			this.oVisible = flag;
			// A node that becomes hidden also drops out of the selection.
			if (!this.oVisible && this.oSelected)
			{
				this.DeSelect();
			}
		}

		/// <summary>
		/// Sets the index.
		/// </summary>
		/// <param name="index">The index.</param>
		internal void SetIndex(int index)
		{
			this.oIndex = index;
		}
		/// <summary>
		/// Sets the tree.
		/// </summary>
		/// <param name="tree">The tree.</param>
		internal void SetTree(CustomTree tree)
		{
			// When the node leaves a tree, its key and selection entry are removed from the old
			// tree before the reference is dropped.
			if (tree == null && this.oTree != null)
			{
				if (this.Key != null)
				{
					this.oTree.Keys.Remove(this.Key);
				}
				if (this.oTree.SelectedNodes.Contains(this))
				{
					this.oTree.SelectedNodes.Remove(this);
				}
			}
			// Reading Nodes here creates an empty collection when there is none, so this check is
			// always true and children always get the new tree.
			if (this.Nodes != null)
			{
				this.Nodes.SetTree(tree);
			}
			this.oTree = tree;
			if (this.oTree != null)
			{
				if (this.oKey != null)
				{
					// The key is added to the tree's key collection, so a key already registered
					// there may be rejected, depending on that collection.
					this.oTree.Keys.Add(this.oKey, this);
				}
				if (this.oImageIndex > -1 && this.oImageIndex < this.oTree.ImageList.Count && this.oImage != this.oTree.ImageList[this.oImageIndex])
				{
					this.oImage = this.oTree.ImageList[this.oImageIndex];
				}
				if (this.oCaptionWidth < 1 && !this.TreeView.DisableHorizontalScrolling && this.Caption != null && this.Caption.Length > 0)
				{
					this.oCaptionWidth = this.TreeView.GetCaptionWidth(this);
				}
			}
		}
		/// <summary>
		/// Sets the parent.
		/// </summary>
		/// <param name="parent">The parent.</param>
		internal void SetParent(CustomTreeNode parent)
		{
			this.oParent = parent;
		}
		#endregion
		#region Methods (public)
		/// <summary>
		/// Resets this instance.
		/// </summary>
		public void Reset()
		{
			if (this.IsExpanded)
			{
				this.Collapse();
			}
			if (this.HasNodes)
			{
				this.Nodes.Clear();
			}
		}
		#region Expand/Collapse
		/// <summary>
		/// Collapses all the nodes
		/// </summary>
		public void CollapseAll()
		{
			if (!this.HasNodes)
			{
				return;
			}
			// Children collapse first, so each one's count shrinks before this node subtracts its
			// children's totals.
			for (int i = 0; i < this.Nodes.Count; i++)
			{
				this.Nodes[i].CollapseAll();
			}
			if (!this.IsExpanded)
			{
				return;
			}
			this.Collapse();
		}
		#endregion

		/// <summary>
		/// Toggles the selection.
		/// </summary>
		public void ToggleSelection()
		{
			if (this.oSelected)
			{
				this.DeSelect();
				return;
			}
			this.Select();
		}
		/// <summary>
		/// Selects this instance.
		/// </summary>
		public void Select()
		{
			if (this.oSelected)
			{
				return;
			}
			if (this.oTree == null)
			{
				return;
			}
			this.oTree.SelectInternal(this);
		}
		/// <summary>
		/// DeSelects this instance.
		/// </summary>
		public void DeSelect()
		{
			if (!this.oSelected)
			{
				return;
			}
			if (this.oTree == null)
			{
				return;
			}
			this.oSelected = false;
			this.oTree.SelectedNodes.Remove(this);
			this.oTree.TriggerRemovedFromSelection(this);
		}
		/// <summary>
		/// Removes this instance.
		/// </summary>
		public void Remove()
		{
			this.Remove(true);
		}
		/// <summary>
		/// Removes the specified flag.
		/// </summary>
		/// <param name="flag">if set to <c>true</c> [flag].</param>
		public void Remove(bool flag)
		{
			if (!flag)
			{
				return;
			}
			this.DeSelect();
			// The parent reference is cleared before the node is detached from the parent's
			// collection, and the tree is cleared last, so the remove event still sees the tree.
			CustomTreeNode p = this.oParent;
			this.SetParent(null);
			if (p != null && p.HasNodes)
			{
				p.Nodes.Remove_Internal(this);
			}
			// Clears selection and focus across the whole removed subtree, not only on this node.
			this.ResetSelectionRec();
			if (this.oTree != null)
			{
				this.oTree.TriggerNodeRemove(this);
			}
			this.SetTree(null);
		}
		/// <summary>
		/// Toggles this instance.
		/// </summary>
		public void Toggle()
		{
			if (this.oExpanded)
			{
				this.Collapse();
				return;
			}
			this.Expand();
		}

		/// <summary>
		/// Expands all nodes
		/// </summary>
		public void ExpandAll()
		{
			if (!this.HasNodes)
			{
				return;
			}
			// The node expands before its children, so the children's counts are added to an
			// already open parent and bubble upward.
			this.Expand();
			for (var i = 0; i < this.oNodes.Count; i++)
			{
				this.Nodes[i].ExpandAll();
			}
		}

		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		public void Expand()
		{
			this.Expand(null);
		}

		/// <summary>
		/// Expands this instance.
		/// </summary>
		public void Expand(EventHandler callback)
		{
			if(_expanding) return;
			// A node already mid-expansion returns at once, so a handler that calls Expand again
			// on the same node is ignored rather than recursing; the flag is cleared on every exit
			// path inside the lock.
			lock(this)
			{
				_expanding = true;
				var isExpandedAlready = this.oExpanded;

				this.OnBeforeExpand();

				if (this.oTree != null)
				{
					this.oTree.TriggerBeforeNodeExpand(this, callback);
				}

				if (!this.HasNodes)
				{
					_expanding = false;
					return;
				}

				this.oExpanded = true;
				var flag = 0;
				for (var i = 0; i < this.Nodes.Count; i++)
				{
					this.Nodes[i].SetVisibility(true);
					flag += this.Nodes[i].VisibleNodesCount;
				}
				// Children are made visible on every call, but the counts only grow on the first
				// expansion, so a second Expand on an open node does not add its subtree to the
				// ancestors twice.
				if (!isExpandedAlready)
				{
					this.UpdateVisibleNodes(flag);
				}

				this.OnExpand();

				if (this.oTree != null)
				{
					this.oTree.TriggerAfterNodeExpand(this);
				}
				_expanding = false;
			}
		}

		private bool _expanding;
		/// <summary>
		/// Collapses this instance.
		/// </summary>
		public void Collapse()
		{
			if (!this.HasNodes)
			{
				return;
			}
			var isExpandedAlready = this.oExpanded;

			this.OnBeforeCollapse();

			if (this.oTree != null)
			{
				this.oTree.TriggerBeforeNodeCollapse(this);
			}

			this.oExpanded = false;
			var flag = 0;
			for (var i = 0; i < this.Nodes.Count; i++)
			{
				this.Nodes[i].SetVisibility(false);
				flag -= this.Nodes[i].VisibleNodesCount;
			}
			// Mirrors Expand: the subtree count is subtracted only if the node was open, so
			// collapsing a closed node leaves the ancestors' counts unchanged.
			if (isExpandedAlready)
			{
				this.UpdateVisibleNodes(flag);
			}

			this.OnCollapse();

			if (this.oTree != null)
			{
				this.oTree.TriggerAfterNodeCollapse(this);
			}
		}

		/// <summary>
		/// Occurs when the node image changes.
		/// </summary>
		public event EventHandler ImageChanged;

		/// <summary>
		/// Occurs when the node caption changes.
		/// </summary>
		public event EventHandler CaptionChanged;
		public event EventHandler EnabledChanged;
		public event EventHandler DescriptionChanged;
		#endregion

		#region Methods (protected)
		/// <summary>
		/// Called when [before expand].
		/// </summary>
		protected virtual void OnBeforeExpand()
		{
		}
		/// <summary>
		/// Called when [expand].
		/// </summary>
		protected virtual void OnExpand()
		{
		}
		/// <summary>
		/// Called when [before collapse].
		/// </summary>
		protected virtual void OnBeforeCollapse()
		{
		}
		/// <summary>
		/// Called when [collapse].
		/// </summary>
		protected virtual void OnCollapse()
		{
		}
		#endregion

		public override string ToString()
		{
			return this.oCaption;
		}

		public virtual object Clone()
		{
			// The clone gets no key, tree, parent or selection. Child nodes are cloned recursively
			// and the implementation is cloned when one is set.
			var ctn = new CustomTreeNode(this.oCaption);
			ctn.Image = this.oImage;
			ctn.Tag = this.oTag;
			ctn.Type = this.oType;
			ctn.Description = this.oDescription;
			if (this.Implementation != null)
			{
				ctn.Implementation = this.Implementation.Clone() as ICustomTreeNodeImplementation;
			}
			if (this.HasNodes)
			{
				for (int i = 0; i < this.oNodes.Count; i++)
				{
					ctn.Nodes.Add((CustomTreeNode) this.Nodes[i].Clone());
				}
			}
			return ctn;
		}

		#region IDisposable Interface
		public void Dispose()
		{
			// The remove event is raised only for a visible node that still belongs to a tree, and
			// it is raised before the references are cleared.
			if (this.oVisible && this.oTree != null)
			{
				this.oTree.TriggerNodeRemove(this);
			}
			this.oTag = null;
			this.oTree = null;
			this.oImage = null;
			this.oParent = null;
			if (this.oNodes != null)
			{
				this.oNodes.Dispose();
			}
			this.oNodes = null;
		}
		#endregion

		#region Key
		/// <summary>
		/// Gets or sets the key.
		/// </summary>
		/// <value>The key.</value>
		public object Key
		{
			get
			{
				return this.oKey;
			}
			set
			{
				// The old key is taken out of the tree's collection before the new one is
				// registered, so the tree never maps a stale key to this node.
				if (this.oKey != null)
				{
					if(this.oTree != null)
					this.oTree.Keys.Remove(this.oKey);
				}
				this.oKey = value;
				if (this.oKey != null)
				{
					if(this.oTree != null)
					this.oTree.Keys.Add(this.oKey, this);
				}
			}
		}

		public object ReaderKey
		{
			get { return this.oReaderKey; }
			set { this.oReaderKey = value; }
		}

		/// <summary>
		/// Gets or sets the custom tree node implementation.
		/// </summary>
		/// <value>The implementation.</value>
		public virtual ICustomTreeNodeImplementation Implementation
		{
			get
			{
				return this.oImplementation;
			}
			set
			{
				this.oImplementation = value;
				// The width is measured again because the implementation may change how the
				// caption is drawn.
				if (this.TreeView != null && !this.TreeView.DisableHorizontalScrolling && this.Caption != null && this.Caption.Length > 0)
				{
					this.oCaptionWidth = this.TreeView.GetCaptionWidth(this);
				}
				if (this.oImplementation != null)
				{
					this.oImplementation.SetNode(this);
				}
			}
		} 
		#endregion
		#region Fields
		private ICustomTreeNodeImplementation oImplementation;
		private CustomTree oTree;
		private CustomTreeNode oParent;
		protected CustomTreeNodes oNodes;
		protected bool oExpanded;
		private int oIndex;
		private string oCaption;
		private Image oImage;
		private object oTag;
		private bool oVisible;
		private int oVisibleNodesCount;
		private int oImageIndex ;
		bool oSelected;
		private int oType;
		private string oDescription;
		private int oCaptionWidth;
		#endregion
	}

	/// <summary>
	/// The placeholder child shown while a node's children are still loading.
	/// </summary>
	public class LoadingNode : CustomTreeNode
	{
		public LoadingNode() : this("Loading..") { }
		
		public LoadingNode(string caption) : base(caption) 
		{
			this.Image = Prism.Runtime.Common.Resources.ResourceExtractor.GetImage("Visualization.loading_label.png");
			this.Implementation = new LoadingNodeImp();
		}
	}
}
