using System;
using System.Text;
using System.Drawing;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.Common;
namespace LanveRel.Visualization.Canvas.GraphicElements
{
  /// <summary>
  /// Represents a node of the Tree class
  /// </summary>
  public class TreeNode : IDisposable, ICloneable, IItem
  {
    //========================================================================
    //------------------------------------------------------------------------
    private bool _drawNodeExpansionbox = true;
    //------------------------------------------------------------------------
    private bool _forceExpansionBox;
    //------------------------------------------------------------------------
    private Font _font;
    //------------------------------------------------------------------------
    private bool _useCustomDrawing;
    //------------------------------------------------------------------------
    private bool oSelectable = true;
    //------------------------------------------------------------------------
    protected bool oFreezeCheckAndSelectEvents;
    //------------------------------------------------------------------------
    private int oType;
    //------------------------------------------------------------------------
    private bool oChecked;
    //------------------------------------------------------------------------
    private bool oSelected;
    //------------------------------------------------------------------------
    private SITree oTree;
    //------------------------------------------------------------------------
    private TreeNode oParent;
    //------------------------------------------------------------------------
    protected TreeNodes oNodes;
    //------------------------------------------------------------------------
    protected bool oExpanded;
    //------------------------------------------------------------------------
    private int oIndex;
    //------------------------------------------------------------------------
    private object oTag;
    //------------------------------------------------------------------------
    private string oText;
    //------------------------------------------------------------------------
    private object oKey;
    //------------------------------------------------------------------------
    private Image oImage;
    //------------------------------------------------------------------------
    private bool oVisible;
    //------------------------------------------------------------------------
    private int oVisibleNodesCount;
    //------------------------------------------------------------------------
    private int oImageIndex;
    //------------------------------------------------------------------------
    private int oCaptionWidth;
    //------------------------------------------------------------------------
    protected bool oAllowUserCheck = true;
    //------------------------------------------------------------------------
    protected bool oAutoExpandOnSingleClick;
    //------------------------------------------------------------------------
    protected bool oAutoCheckOnClick;
    //------------------------------------------------------------------------
    private string oTrimmedHint;
    //========================================================================
    //------------------------------------------------------------------------
    /// <summary>
    /// Returns an instance of the TreeNode class
    /// </summary>
    internal TreeNode()
    {
      // The child collection is created and owned here, so Nodes is never null until Dispose.
      this.oNodes = new TreeNodes();
      this.oNodes.SetOwner(this);
      this.oImageIndex = -1;
      // A node counts itself as one visible row; expanded children add their counts on top of
      // this.
      this.oVisibleNodesCount = 1;
      this.oVisible = false;
      this.oExpanded = false;
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns an instance of the TreeNode class with the specified label text
    /// </summary>
    /// <param name="text">Text for the new node</param>
    public TreeNode(string text)
      : this()
    {
      // A null caption is rejected up front so ToString and IsMultilineText can rely on a non-null
      // text.
      if (text == null)
        throw new System.NullReferenceException();
      this.oText = text;
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns an instance of the TreeNode class with the specified label text
    /// </summary>
    /// <param name="text">Text for the new node</param>
    /// <param name="tag">A TreeNode that contains data about the tree node. </param>
    public TreeNode(string text, object tag)
      : this(text)
    {
      this.oTag = tag;
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns an instance of the TreeNode class with the specified label text
    /// </summary>
    /// <param name="text">Text for the new node</param>
    /// <param name="image">Image used to display image for the node</param>
    public TreeNode(string text, Image image)
      : this(text)
    {
      this.oImage = image;
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns an instance of the TreeNode class with the specified label text
    /// </summary>
    /// <param name="text">Text for the new node</param>
    /// <param name="image">Image used to display image for the node</param>
    /// <param name="tag">An object that contains data about the tree node. </param>
    public TreeNode(string text, Image image, object tag)
      : this(text, tag)
    {
      // Unlike the (text, image) overload, this one refuses a null image.
      if (image == null)
        throw new System.NullReferenceException();
      this.oImage = image;
    }

    //------------------------------------------------------------------------
    protected void GetFullPath(StringBuilder str, string pathSep)
    {
      // Recurses up first so ancestor captions come out in root-to-leaf order.
      if (this.oParent != null)
      {
        this.oParent.GetFullPath(str, pathSep);
        // No separator follows a top-level node's parent, which keeps the root's caption from
        // leading with a separator; e.g. root > "A" > "B" gives root text + "A" + sep + "B".
        if (this.oParent.Parent != null)
          str.Append(pathSep);
      }
      str.Append(Text);
    }
    //========================================================================
    /// <summary>
    /// Represents a user defined key or name used to uniquely identify or find the TreeNode instance.
    /// </summary>
    public object Key
    {
      get { return this.oKey; }
      set { this.oKey = value; }
    }
    //------------------------------------------------------------------------
    /// <summary>
    /// Property for internal use.
    /// </summary>
    internal string TrimmedHint
    {
      get { return this.oTrimmedHint; }
      set { this.oTrimmedHint = value; }
    }
    //------------------------------------------------------------------------
    /// <summary>
    /// Returns or sets whether the node get checked or unchecked when mouse is clicked on node's caption.
    /// </summary>
    public bool AutoCheckOnClick
    {
      get { return this.oAutoCheckOnClick; }
      set { this.oAutoCheckOnClick = value; }
    }
    //------------------------------------------------------------------------
    /// <summary>
    /// Returns or sets whether the node will get expanded or collpased when mouse is clicked on node's caption.
    /// </summary>
    public bool AutoExpandOnSingleClick
    {
      get { return this.oAutoExpandOnSingleClick; }
      set { this.oAutoExpandOnSingleClick = value; }
    }
    //------------------------------------------------------------------------
    /// <summary>
    /// Returns or sets whether the node will show expansion box even if node has a child node.
    /// </summary>
    public bool ForceExpansionBox
    {
      get { return this._forceExpansionBox; }
      set { this._forceExpansionBox = value; }
    }
    //------------------------------------------------------------------------
    /// <summary>
    /// Returns or sets whether to draw node expansionbox or not.
    /// </summary>
    public bool DrawNodeExpansionbox
    {
      get { return this._drawNodeExpansionbox && (TreeView == null || TreeView.ShowExpansionIndicator); }
      set { this._drawNodeExpansionbox = value; }
    }
    //------------------------------------------------------------------------
    /// <summary>
    /// Returns or sets the font for the node
    /// </summary>
    public Font Font
    {
      get { return this._font; }
      // Clearing the cached caption width forces it to be measured again with the new font.
      set { this._font = value; this.CaptionWidth = 0; }
    }
    //------------------------------------------------------------------------
    /// <summary>
    /// Returns or sets captionwidth
    /// </summary>
    public int CaptionWidth
    {
      get { return this.oCaptionWidth; }
      internal set { this.oCaptionWidth = value; }
    }
    //------------------------------------------------------------------------
    public bool UseCustomDrawing
    {
      get { return this._useCustomDrawing; }
      set { this._useCustomDrawing = value; }
    }
    //------------------------------------------------------------------------
    /// <summary>
    /// Represents whether the node is selectable or not.
    /// </summary>
    public bool Selectable
    {
      get { return this.oSelectable; }
      set { this.oSelectable = value; }
    }
    //------------------------------------------------------------------------
    /// <summary>
    /// Represents whether the node has some child nodes or not.
    /// </summary>
    public bool HasNodes
    {
      get { return this.Nodes.Count > 0; }
    }
    //------------------------------------------------------------------------
    /// <summary>
    /// Returns the user defined type of the node
    /// </summary>
    public virtual int Type
    {
      get { return this.oType; }
      set { this.oType = value; }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns the global index of the node.
    /// </summary>
    public virtual int GlobalIndex
    {
      // Row position in the flat list of visible rows: the parent's row, plus one, plus the
      // visible rows of every earlier sibling. Example: parent at row 4, earlier siblings with
      // counts 1 and 3 give 4 + 1 + 1 + 3 = 9.
      get
      {
        // GlobalIndex is row index in flat list of visible nodes.
        int sibleIndex = 1; // Start adding siblings from the next index
        // Needs a parent; the top of the chain has to be an override that ends the recursion.
        for (int i = 0; i < this.Index; i++)
          sibleIndex += this.oParent.Nodes[i].VisibleNodesCount;
        return this.oParent.GlobalIndex + sibleIndex;
      }
    }
    //------------------------------------------------------------------------
    /// <summary>
    /// Returns or sets whether the node can be checked by user or not.
    /// </summary>
    public bool AllowUserCheck
    {
      get { return this.oAllowUserCheck; }
      set { this.oAllowUserCheck = value; }
    }
    //------------------------------------------------------------------------
    /// <summary>
    /// Represents whether the node is focused or not
    /// </summary>
    public bool Focused
    {
      get
      {
        return this.oTree != null && (this.oTree.SelectedNodes.FocusedNode == this);
      }
    }
    //------------------------------------------------------------------------
    /// <summary>
    /// Returns or sets whether the node is checked or not.
    /// </summary>
    public bool Checked
    {
      get { return this.oChecked; }
      set
      {
        // Only a real change goes through ToggleCheck, so setting the same value raises no event.
        if (this.oChecked != value)
          this.ToggleCheck();
      }
    }
    //------------------------------------------------------------------------
    /// <summary>
    /// Returns or sets whether the node is selected or not
    /// </summary>
    public bool Selected
    {
      get { return this.oSelected; }
      set
      {
        if (this.oSelected != value)
          this.ToggleSelection();
      }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns or sets the leaf state image index
    /// </summary>
    public int ImageIndex
    {
      get { return this.oImageIndex; }
      set
      {
        this.oImageIndex = value;
        // The image is refreshed from the tree's list only when the index is in range; otherwise
        // the old image stays, though the index is still stored.
        if (oTree != null && oImageIndex > -1 && oImageIndex < oTree.ImageList.Count)
          oImage = oTree.ImageList[value];
      }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns or sets tag for the tree node.
    /// </summary>
    public object Tag
    {
      get { return this.oTag; }
      set { this.oTag = value; }
    }
    //------------------------------------------------------------------------
    /// <summary>
    /// Represents whether the node image is present or not
    /// </summary>
    public bool HasImage
    {
      get { return this.oImage != null; }
    }
    //------------------------------------------------------------------------
    /// <summary>
    /// Represents whether the node is visible or not
    /// </summary>
    public bool IsVisible
    {
      get { return this.oVisible; }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns or sets the leaf state image
    /// </summary>
    public Image Image
    {
      get { return this.oImage; }
      set { this.oImage = value; }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns the depth of the node from the root node
    /// </summary>
    public virtual int Depth
    {
      // Recursive like GlobalIndex; the top of the chain must override Depth to stop it.
      get { return this.oParent.Depth + 1; }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns the full path of the node by appending all the ancestor nodes including self.
    /// </summary>
    public string FullPath
    {
      get
      {
        StringBuilder str = new StringBuilder();
        GetFullPath(str, this.oTree.PathSeparator);
        return str.ToString();
      }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns or sets the caption for the node
    /// </summary>
    public string Text
    {
      get { return this.oText; }
      set
      {
        if (value == null)
          oText = String.Empty;
        else
          oText = value;
        // Caption width is reset so it gets measured again for the new text.
        this.oCaptionWidth = 0;
        if (this.TextChanged != null)
          TextChanged(this, new System.EventArgs());
      }
    }
    //------------------------------------------------------------------------
    /// <summary>
    /// Indicates whether node's caption contains mutil-line text
    /// </summary>
    public bool IsMultilineText
    {
      // A newline at position 0 does not count as multi-line because the test is > 0, not >= 0.
      get { return this.oText.IndexOf('\n') > 0; }
    }
    //------------------------------------------------------------------------
    /// <summary>
    /// Represents whether the node is expanded of not
    /// </summary>
    public bool IsExpanded
    {
      get { return this.oExpanded; }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns the sibling index of the node
    /// </summary>
    public int Index
    {
      get { return this.oIndex; }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns the SITree instance to which the node belongs
    /// </summary>
    public SITree TreeView
    {
      get { return this.oTree; }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns the list of child nodes
    /// </summary>
    public TreeNodes Nodes
    {
      get { return this.oNodes; }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns the first node of this node
    /// </summary>
    public TreeNode FirstNode
    {
      get
      {
        TreeNode node = null;
        if (this.oNodes.Count > 0)
          node = this.oNodes[0];
        return node;
      }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns the last node of this node
    /// </summary>
    public TreeNode LastNode
    {
      get
      {
        TreeNode node = null;
        if (this.oNodes.Count > 0)
          node = this.oNodes[this.oNodes.Count - 1];
        return node;
      }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns the Parent node of the node
    /// </summary>
    public TreeNode Parent
    {
      get { return this.oParent; }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns the next sibling node
    /// </summary>
    public TreeNode NextNode
    {
      get
      {
        TreeNode node = null;
        if (this.oParent != null)
          if (this.oIndex < this.oParent.Nodes.Count - 1)
            node = this.oParent.Nodes[this.oIndex + 1];
        return node;
      }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns the previous sibling node
    /// </summary>
    public TreeNode PrevNode
    {
      get
      {
        TreeNode node = null;
        if (this.oParent != null)
          if (this.oIndex > 0)
            node = this.oParent.Nodes[this.oIndex - 1];
        return node;
      }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns the next visible node, regardless of level
    /// </summary>
    public TreeNode NextVisibleNode
    {
      get
      {
        TreeNode node = null;
        // An expanded node with children moves down to its first child; otherwise it climbs
        // ancestors until one has a next sibling, stopping at a RootNode or a null parent.
        if (oExpanded && oNodes.Count > 0)
          node = oNodes[0];
        else
        {
          node = NextNode;
          for (TreeNode parent = this;
            (node == null && !(parent is RootNode) && parent != null);
                  node = parent.NextNode, parent = parent.Parent)
            ;
        }
        return node;
      }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns the previous visible node, regardless of level
    /// </summary>
    public TreeNode PrevVisibleNode
    {
      get
      {
        TreeNode node = null;
        if (this.oParent != null)
        {
          if (this.oIndex > 0)
          {
            node = this.oParent.Nodes[this.oIndex - 1];
            // Goes down through the last child of each expanded node to reach the lowest visible
            // row above this one.
            while (node.IsExpanded)
              node = node.LastNode;
          }
          else
            node = this.oParent;
        }
        return node;
      }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns the visible nodes count of this node including all visible childrens.
    /// </summary>
    public virtual int VisibleNodesCount
    {
      get { return this.oVisibleNodesCount; }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns an array of nodes that represent the true of this node from its parent,
    /// back to top root
    /// </summary>
    /// <returns></returns>
    public TreeNode[] GetRootPath()
    {
      // Depth + 1 entries, from this node (index 0) up to the top ancestor.
      TreeNode[] path = new TreeNode[this.Depth + 1];
      TreeNode nd = this;
      for (int i = 0; i < path.Length; i++)
      {
        path[i] = nd;
        nd = nd.Parent;
      }
      return path;
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns whether this node is after the supplied node or not
    /// </summary>
    /// <param name="node">Node to check</param>
    public bool IsAfter(TreeNode node)
    {
      if (node == null)
        return false;
      TreeNode[] path1 = this.GetRootPath();
      TreeNode[] path2 = node.GetRootPath();

      // Compares sibling indexes from the top of both paths downward; the first branch point
      // decides the order.
      int path1Pos = path1.Length - 1;
      int path2Pos = path2.Length - 1;
      while (path1Pos > -1 && path2Pos > -1)
      {
        int path1Index = path1[path1Pos].Index;
        int path2Index = path2[path2Pos].Index;
        if (path1Index > path2Index)
          return true;
        else if (path2Index > path1Index)
          return false;

        path1Pos--;
        path2Pos--;
      }
      // If one path is a prefix of the other, the longer one, the descendant, counts as after.
      return path1Pos > path2Pos;
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns whether this node is before the supplied node or not
    /// </summary>
    /// <param name="node">Node to check</param>
    public bool IsBefore(TreeNode node)
    {
      // Also true when both nodes are the same node or node is null, because it is only the
      // negation of IsAfter.
      return !IsAfter(node);
    }

    //------------------------------------------------------------------------
    internal virtual void SetCheck(bool val)
    {
      // Cascading check used during syncing; it never raises events itself.
      if (val == this.Checked)
        return;
      if (this.oTree == null)
        return;
      this.oChecked = val;
      if (val)
        this.oTree.CheckedNodes.Add(this);
      else
        this.oTree.CheckedNodes.Remove(this);
      if (val)
      {
        // Checking moves down to every child.
        for (int i = 0; i < this.Nodes.Count; i++)
        {
          if (!this.Nodes[i].Checked)
            this.Nodes[i].SetCheck(true);
        }
      }
      else
      {
        for (int i = 0; i < this.Nodes.Count; i++)
          if (this.Nodes[i].Checked)
            this.Nodes[i].SetCheck(false);

        // Unchecking also clears a checked parent, but without recursing down, so the parent's
        // other children stay checked.
        if (this.oParent != null)
          if (this.oParent.Checked)
            this.oParent.SilentCheck(false);
      }
    }

    //------------------------------------------------------------------------
    internal virtual void SilentCheck(bool val)
    {
      if (val == this.Checked)
        return;

      if (this.oTree == null)
        return;
      this.oChecked = val;
      if (val)
        this.oTree.CheckedNodes.Add(this);
      else
        this.oTree.CheckedNodes.Remove(this);
    }

    //------------------------------------------------------------------------
    internal virtual void SetSelection(bool flag)
    {
      this.oSelected = flag;
    }

    //------------------------------------------------------------------------
    internal virtual void UpdateVisibleNodes(int count)
    {
      // Propagates the change up to every ancestor so each count keeps covering its visible
      // subtree. A collapsed ancestor stops the change, as its children are not counted in it.
      this.oVisibleNodesCount += count;
      if (this.oParent != null && (this.oParent.IsExpanded || this.oParent is RootNode))
        this.oParent.UpdateVisibleNodes(count);
    }

    //------------------------------------------------------------------------
    internal void SetVisibility(bool flag)
    {
      this.oVisible = flag;
    }

    //------------------------------------------------------------------------
    internal void SetIndex(int index)
    {
      this.oIndex = index;
    }

    //------------------------------------------------------------------------
    internal void SetTree(SITree tree)
    {
      if (tree == null)
        return;
      this.oTree = tree;
      this.oNodes.SetTree(tree);
      // A cached image from the tree's list replaces the node's image once the node joins a tree.
      if (this.oImageIndex > -1 && this.oImageIndex < oTree.ImageList.Count)
        if (this.oImage != oTree.ImageList[this.oImageIndex])
          this.oImage = oTree.ImageList[this.oImageIndex];
    }

    //------------------------------------------------------------------------
    internal void SetParent(TreeNode parent)
    {
      this.oParent = parent;
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Toggles the selection state of the node
    /// </summary>
    public void ToggleSelection()
    {
      if (this.oSelected)
        this.DeSelect();
      else
        this.Select();
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Toggles the checked state of the node
    /// </summary>
    public void ToggleCheck()
    {
      if (this.oChecked)
        this.UnCheck();
      else
        this.Check();
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Uncheck all child nodes
    /// </summary>
    /// <param name="notify">Indicates whether event shoud be raised for the child nodes.</param>
    public void UnCheckAllChildren(bool notify)
    {
      // Events are silenced only while this node is working on itself; each child sets and then
      // clears its own flag.
      oFreezeCheckAndSelectEvents = !notify;
      for (int i = 0; i < oNodes.Count; i++)
        oNodes[i].UnCheckAllChildren(notify);
      UnCheck();
      oFreezeCheckAndSelectEvents = false;
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Uncheck all child nodes
    /// </summary>
    /// <param name="notify">Indicates whether event shoud be raised for the child nodes.</param>
    public void UnCheckAndDeSelectAllChildren(bool notify)
    {
      oFreezeCheckAndSelectEvents = !notify;
      for (int i = 0; i < oNodes.Count; i++)
        oNodes[i].UnCheckAndDeSelectAllChildren(notify);
      UnCheck();
      DeSelect();
      oFreezeCheckAndSelectEvents = false;
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Deselect all child nodes
    /// </summary>
    /// <param name="notify">Indicates whether event shoud be raised for the child nodes.</param>
    public void DeSelectAllChildren(bool notify)
    {
      oFreezeCheckAndSelectEvents = !notify;
      for (int i = 0; i < oNodes.Count; i++)
        oNodes[i].DeSelectAllChildren(notify);
      DeSelect();
      oFreezeCheckAndSelectEvents = false;
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Checks a TreeNode.
    /// </summary>
    public void Check()
    {
      if (oChecked)
        return;
      // The state is set before the tree check, so a node outside any tree still becomes checked,
      // but it isn't listed and no event is raised.
      oChecked = true;
      if (oTree == null)
        return;
      oTree.CheckedNodes.Add(this);
      // AlwaysSync: children become checked, and the parent becomes checked once all of its
      // children are.
      if (oTree.CheckMethod == CheckMethod.AlwaysSync)
      {
        int i;
        for (i = 0; i < Nodes.Count; i++)
        {
          if (!Nodes[i].Checked)
          {
            Nodes[i].SetCheck(true);
          }
        }

        // The loop condition tests check first, so oParent is never dereferenced when it is null.
        bool check = oParent != null;

        for (i = 0; check && i < oParent.Nodes.Count; i++)
        {
          if (!oParent.Nodes[i].Checked)
          {
            check = false;
            break;
          }
        }

        if (check && !oParent.Checked)
        {
          oParent.SetCheck(true);
        }

      }
      if (!oFreezeCheckAndSelectEvents)
      {
        this.oTree.TriggerCheckChanged(SelectionChangedType.Add, this);
      }
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Unchecks a TreeNode.
    /// </summary>
    public void UnCheck()
    {
      if (!oChecked)
        return;
      // Like Check, the flag is cleared even when the node has no tree.
      oChecked = false;
      if (oTree == null)
        return;
      oTree.CheckedNodes.Remove(this);
      // AlwaysSync: children are unchecked, and a checked parent is cleared silently, so only this
      // node raises an event.
      if (oTree.CheckMethod == CheckMethod.AlwaysSync)
      {
        for (int i = 0; i < Nodes.Count; i++)
        {
          if (Nodes[i].Checked)
          {
            Nodes[i].SetCheck(false);
          }
        }
        if (oParent != null)
        {
          if (oParent.Checked)
          {
            oParent.SilentCheck(false);
          }
        }
      }
      if (!oFreezeCheckAndSelectEvents)
      {
        oTree.TriggerCheckChanged(SelectionChangedType.Remove, this);
      }
    }

    //------------------------------------------------------------------------
    ///<summary>
    /// Selects a node
    /// </summary>
    public void Select()
    {
      if (this.oSelected)
        return;
      this.oSelected = true;
      if (this.oTree == null)
        return;
      this.oTree.SelectedNodes.Add(this);
      if (!this.oFreezeCheckAndSelectEvents)
      {
        this.oTree.TriggerSelectionChanged(SelectionChangedType.Add);
      }
    }

    //------------------------------------------------------------------------
    ///<summary>
    /// De-selects a node
    /// </summary>
    public void DeSelect()
    {
      if (!this.oSelected)
        return;
      this.oSelected = false;
      if (this.oTree == null)
        return;
      this.oTree.SelectedNodes.Remove(this);
      if (!this.oFreezeCheckAndSelectEvents)
      {
        this.oTree.TriggerSelectionChanged(SelectionChangedType.Remove);
      }
    }

    //------------------------------------------------------------------------
    ///<summary>
    /// Removes a node from tree and its parent's collection.
    /// </summary>
    public void Remove()
    {
      this.Remove(true);
    }

    //------------------------------------------------------------------------
    ///<summary>
    /// Removes a node from tree and its parent's collection.
    /// </summary>
    /// <param name="flag">
    /// Indicates whether to actually remove the node or not. 
    /// </param>
    public void Remove(bool flag)
    {
      // False makes this call do nothing.
      if (!flag)
        return;
      if (this.oParent != null)
        if (this.oParent.Nodes != null)
          this.oParent.Nodes.Remove(this);
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Toggles the expanded state of the node
    /// </summary>
    public void Toggle()
    {
      if (this.oExpanded)
        this.Collapse();
      else
        this.Expand();
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Recursively expands all the subnodes of this node
    /// </summary>
    public void ExpandAll()
    {
      this.Expand();
      for (int i = 0; i < this.oNodes.Count; i++)
        this.oNodes[i].ExpandAll();
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Expands the node
    /// </summary>
    public void Expand()
    {
      // The before-expand event fires even for a childless node, which then returns without being
      // marked expanded.
      bool was = this.oExpanded;
      if (this.oTree != null)
        this.oTree.TriggerBeforeNodeExpand(this);
      if (this.oNodes.Count == 0)
        return;
      this.oExpanded = true;
      int count = 0;
      // Adds each child's own visible count, which already covers its expanded descendants.
      for (int i = 0; i < this.oNodes.Count; i++)
      {
        this.oNodes[i].SetVisibility(true);
        count += this.oNodes[i].VisibleNodesCount;
      }
      // Counts change only on a real collapsed-to-expanded change, so a second Expand can't count
      // the rows twice.
      if (!was)
        this.UpdateVisibleNodes(count);
      if (this.oTree != null)
        this.oTree.TriggerAfterNodeExpand(this);
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Collapses the node
    /// </summary>
    public void Collapse()
    {
      bool was = this.oExpanded;
      if (this.oTree != null)
        this.oTree.TriggerBeforeNodeCollapse(this);
      // Unlike Expand, a childless node is marked collapsed and its events still fire.
      this.oExpanded = false;
      int count = 0;
      for (int i = 0; i < this.oNodes.Count; i++)
      {
        this.oNodes[i].SetVisibility(false);
        count -= this.oNodes[i].VisibleNodesCount;
      }
      // The negative total is applied only when the node really was expanded.
      if (was)
        this.UpdateVisibleNodes(count);
      if (this.oTree != null)
        this.oTree.TriggerAfterNodeCollapse(this);
    }
    //========================================================================
    /// <summary>
    /// Raised when the Text property (node caption) is changed
    /// </summary>
    public event System.EventHandler TextChanged;

    //------------------------------------------------------------------------
    /// <summary>
    /// Raised before a node is drawn
    /// </summary>
    public event DrawHandler BeforeDraw;

    //------------------------------------------------------------------------
    internal virtual void OnBeforeDraw(TreeNodeElement sender,
                                       ExtendedGraphics eg)
    {
      if (this.BeforeDraw != null)
        this.BeforeDraw(sender, eg);
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Raised after a node is drawn
    /// </summary>
    public event DrawHandler AfterDraw;

    //------------------------------------------------------------------------
    internal virtual void OnAfterDraw(TreeNodeElement sender,
                                      ExtendedGraphics eg)
    {
      if (this.AfterDraw != null)
        this.AfterDraw(sender, eg);
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Returns the caption text of the node.
    /// </summary>
    public override string ToString()
    {
      return this.oText;
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Creates a copy of the node.
    /// </summary>
    public virtual object Clone()
    {
      // A deep copy of text, image, tag, type and children; key, check, selection and expansion
      // state are not copied.
      TreeNode n1 = new TreeNode(this.oText);
      n1.Image = this.oImage;
      n1.Tag = this.oTag;
      n1.Type = this.oType;
      for (int i = 0; i < this.oNodes.Count; i++)
        n1.Nodes.Add((TreeNode)this.oNodes[i].Clone());
      return n1;
    }

    //------------------------------------------------------------------------
    /// <summary>
    /// Releases the resources used by the node
    /// </summary>
    public void Dispose()
    {
      // The tree hears about the removal only while the node is visible and still attached.
      if (this.oVisible && this.oTree != null)
        this.oTree.TriggerNodeRemove(this);
      this.oTag = null;
      this.oTree = null;
      this.oImage = null;
      this.oParent = null;
      // Child nodes are disposed through the collection before the reference is dropped.
      if (this.oNodes != null)
        this.oNodes.Dispose();
      this.oNodes = null;
    }
  }
  //==========================================================================
  //==========================================================================
  //==========================================================================
  public class ConnectableTreeNode : TreeNode
  {
    private bool _canConnectTo = true;
    private bool _canConnectFrom = true;
    //========================================================================
    public ConnectableTreeNode(string text) : base(text) { }
    //========================================================================
    public ConnectableTreeNode(string text, object tag) : base(text, tag) { }
    //========================================================================
    public bool CanConnectTo
    {
      get { return _canConnectTo; }
      set { _canConnectTo = value; }
    }
    //========================================================================
    public bool CanConnectFrom
    {
      get { return _canConnectFrom; }
      set { _canConnectFrom = value; }
    }
    //========================================================================
  }
}

namespace LanveRel.Visualization.Canvas.GraphicElements
{
  /// <summary>
  /// Values of <see cref="TreeNode.Type"/> shared by the trees; owners number their own kinds apart
  /// from these.
  /// </summary>
  public static class TreeNodeType
  {
    /// <summary>A plain node, the type a new node has.</summary>
    public const int Node = 0;
  }
}
