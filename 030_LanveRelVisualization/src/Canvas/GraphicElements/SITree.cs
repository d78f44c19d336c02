/*
 * Shows a tree of nodes on the canvas as a scrolled list of fixed-height rows. After any change
 * that alters which nodes are visible or how big they are, TriggerUpdateVisibleNodes walks the
 * visible nodes in order and gives each one a reused TreeNodeElement row. It also sets the content
 * size that the scrollbars and a hosting combo container read. DrawElements then paints only the
 * rows inside the viewport. Selection, check state and expand or collapse are driven from the
 * nodes, which call back into the Trigger* methods to raise events and repaint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;
using LanveRel.Visualization.Canvas.Themes;
using Prism.Runtime.Common.DragAndDrop;
using ImageList = LanveRel.Visualization.Canvas.Common.ImageList;

namespace LanveRel.Visualization.Canvas.GraphicElements
{
	/// <summary>
	/// How checking a node spreads: AlwaysSync checks/unchecks the children and keeps the parent in
	/// step (TreeNode.Check/UnCheck); None checks only the node itself.
	/// </summary>
	public enum CheckMethod
	{
		None = 0,
		AlwaysSync = 1,
	}

	/// <summary>
	/// Tree element drawn on a canvas. The nodes hang under a hidden RootNode; every visible node
	/// gets one TreeNodeElement child, one row high, in visible order. The rows are scrolled by the
	/// ScrollableGraphicElement scrollbars; selection and check lists are kept by the nodes through
	/// SelectedNodes / CheckedNodes and reported through the Trigger* methods.
	/// </summary>
	public class SITree : ScrollableGraphicElement, IComboContainedElement
	{
		/// <summary>
		/// Padding in pixels. It is added once to the widest row's right edge, and four times (8
		/// pixels) to the combo sizes when no scrollbar takes that space.
		/// </summary>
		private const int cPadding = 2;
		private RootNode oRoot;
		private SelectedNodesCollection oSelectedNodes = new SelectedNodesCollection();
		private SelectedNodesCollection oCheckedNodes = new SelectedNodesCollection();
		/// <summary>
		/// Row elements by row index. They are kept across updates and reused, so expanding or
		/// collapsing does not create a new element for every row.
		/// </summary>
		private readonly List<TreeNodeElement> oRows = new List<TreeNodeElement>();
		/// <summary>
		/// Rebuilt from scratch on every TriggerUpdateVisibleNodes, so it only holds nodes that are
		/// visible right now.
		/// </summary>
		private readonly Dictionary<TreeNode, TreeNodeElement> oElementByNode = new Dictionary<TreeNode, TreeNodeElement>();
		private ImageList oImageList = new ImageList();
		private Size oImageSize = new Size(16, 16);
		private Font oFont = new Font("Microsoft Sans Serif", 8.25F);
		private Color oForeColor = Color.Black;
		private int oRowHeight;
		private int oNodeDistance = 16;
		/// <summary>
		/// While true, TriggerUpdateVisibleNodes does nothing. Property setters and expand or
		/// collapse then leave the rows stale until EndUpdate.
		/// </summary>
		private bool oUpdating;
		private bool oDrawCheckBoxes;
		private bool oHighlightEntireRow;
		private bool oDisableHorizontalScrolling;
		private bool oShowExpansionIndicator = true;
		private SIComboContainer oParentCombo;

		public SITree(Canvas canvas) : base(canvas)
		{
			// Row height follows the default font plus 4 pixels. A font 13 pixels high gives
			// 17-pixel rows.
			oRowHeight = oFont.Height + 4;
			DisplaySelection = true;
			HighLightTreeNodes = true;
			PathSeparator = "\\";
			// The root is created last. TriggerUpdateVisibleNodes returns early while oRoot is
			// still null.
			oRoot = new RootNode(this);
		}

		public override void Dispose()
		{
			// The Disposed guard makes a second Dispose call do nothing.
			if (Disposed)
				return;
			base.Dispose();
			oElementByNode.Clear();
			oRows.Clear();
			if (oRoot != null)
				oRoot.Nodes.Dispose();
			oSelectedNodes.Dispose();
			oCheckedNodes.Dispose();
		}

		#region Properties
		public TreeNodes Nodes { get { return oRoot.Nodes; } }
		public SelectedNodesCollection SelectedNodes { get { return oSelectedNodes; } }
		public SelectedNodesCollection CheckedNodes { get { return oCheckedNodes; } }
		public TreeNode FocusedNode { get { return oSelectedNodes.FocusedNode; } }
		public ImageList ImageList { get { return oImageList; } }
		public bool Updating { get { return oUpdating; } }
		public CheckMethod CheckMethod { get; set; }
		public string PathSeparator { get; set; }
		public bool DisplaySelection { get; set; }
		public bool HighLightTreeNodes { get; set; }
		public bool AllowMultipleSelection { get; set; }
		public bool AllowDragOut { get; set; }
		public bool AllowDragDrop { get; set; }
		public bool AllowComboBranchSingleSelection { get; set; }
		public bool HostedWithinComboContainer { get; set; }
		public ItemSelectionDefinition SelectionThemeDef { get; set; }
		public ItemMouseOverDefinition MouseOverThemeDef { get; set; }

		public int MinDepthToDrawCheckBox { get; set; }

		public Size ImageSize
		{
			get { return oImageSize; }
			set { oImageSize = value; TriggerUpdateVisibleNodes(); }
		}

		public Font Font
		{
			get { return oFont; }
			set
			{
				oFont = value;
				// Goes through the RowHeight setter so the rows are laid out again. A null font
				// throws when Height is read.
				RowHeight = oFont.Height + 4;
			}
		}

		public Color ForeColor
		{
			get { return oForeColor; }
			set { oForeColor = value; Invalidate(); }
		}

		public int RowHeight
		{
			get { return oRowHeight; }
			set
			{
				// A zero height is rejected, which also keeps the divisions by oRowHeight in
				// DrawElements from dividing by zero.
				if (value < 1)
					throw new ArgumentException("RowHeight value must be a Natural number");
				oRowHeight = value;
				TriggerUpdateVisibleNodes();
			}
		}

		/// <summary>Indent of one depth level.</summary>
		public int NodeDistance
		{
			get { return oNodeDistance; }
			set { oNodeDistance = value; TriggerUpdateVisibleNodes(); }
		}

		public bool DrawCheckBoxes
		{
			get { return oDrawCheckBoxes; }
			set { oDrawCheckBoxes = value; TriggerUpdateVisibleNodes(); }
		}

		/// <summary>Whether nodes draw their expand/collapse box; a flat list of nodes sets it off.</summary>
		public bool ShowExpansionIndicator
		{
			get { return oShowExpansionIndicator; }
			set { oShowExpansionIndicator = value; TriggerUpdateVisibleNodes(); }
		}

		public bool HighlightEntireRow
		{
			get { return oHighlightEntireRow; }
			set { oHighlightEntireRow = value; Invalidate(); }
		}

		/// <summary>Rows are never wider than the client area, so no horizontal scrollbar shows.</summary>
		public bool DisableHorizontalScrolling
		{
			get { return oDisableHorizontalScrolling; }
			set { oDisableHorizontalScrolling = value; TriggerUpdateVisibleNodes(); }
		}
		#endregion

		#region Update
		public void BeginUpdate()
		{
			// There is no nesting count: one EndUpdate ends any number of BeginUpdate calls.
			oUpdating = true;
		}

		public void EndUpdate()
		{
			oUpdating = false;
			TriggerUpdateVisibleNodes();
		}

		/// <summary>
		/// Rebinds the row elements to the visible nodes (expanded branches, in order) and sets the
		/// content size. Skipped between BeginUpdate and EndUpdate.
		/// </summary>
		public void TriggerUpdateVisibleNodes()
		{
			if (oUpdating || oRoot == null || Disposed)
				return;
			oElementByNode.Clear();
			int row = 0, maxRight = 0;
			// Starts at the first top-level node and follows NextVisibleNode, so children of
			// collapsed nodes are skipped.
			TreeNode node = oRoot.Nodes.Count > 0 ? oRoot.Nodes[0] : null;
			for (; node != null; node = node.NextVisibleNode, row++)
			{
				TreeNodeElement element;
				// Reuses the element already at this index. A new element is made only when there
				// are more visible nodes than rows.
				if (row < oRows.Count)
					element = oRows[row];
				else
				{
					element = new TreeNodeElement(oCanvas);
					oRows.Add(element);
					Add(element);
				}
				// Rows are stacked with no gap. Row 3 at 17 pixels per row sits at Y = 51.
				element.Y = row * oRowHeight;
				element.Height = oRowHeight;
				element.TreeNode = node;
				oElementByNode[node] = element;
				maxRight = Math.Max(maxRight, element.X + element.Width + cPadding);
			}
			// Rows past the last visible node are dropped.
			for (int i = oRows.Count - 1; i >= row; i--)
			{
				TreeNodeElement extra = oRows[i];
				oRows.RemoveAt(i);
				Remove(extra);
				extra.Dispose();
			}
			// A content width of zero leaves nothing to scroll sideways.
			if (oDisableHorizontalScrolling)
				maxRight = 0;
			// Content height is the row count times the row height. Ten visible nodes at 17 pixels
			// give 170.
			RealSize = new Size(maxRight, row * oRowHeight);
			// Both events fire on every update, even when the size did not change.
			OnMaximalWidthChanged(EventArgs.Empty);
			OnMaximalHeightChanged(EventArgs.Empty);
			Invalidate();
		}

		/// <summary>
		/// Measures every visible node with its own font and widens the content to the widest one.
		/// </summary>
		public void RecalcWidth()
		{
			int width = 0;
			// A 1×1 bitmap supplies a Graphics for text measuring, so no control or screen surface
			// is needed.
			using (Bitmap bmp = new Bitmap(1, 1))
			using (Graphics g = Graphics.FromImage(bmp))
			{
				TreeNode node = oRoot.Nodes.Count > 0 ? oRoot.Nodes[0] : null;
				for (; node != null; node = node.NextVisibleNode)
					width = Math.Max(width, TreeNodeElement.GetNodeWidth(g, node, this, node.Font ?? oFont) + TreeNodeElement.cDefaultNodeDistance);
			}
			// Only the width changes. The height from the last TriggerUpdateVisibleNodes is kept.
			RealSize = new Size(width, RealSize.Height);
			OnMaximalWidthChanged(EventArgs.Empty);
		}

		public TreeNodeElement GetElementByNode(TreeNode node)
		{
			TreeNodeElement element;
			// The null check comes first because a Dictionary throws on a null key.
			if (node == null || !oElementByNode.TryGetValue(node, out element))
				return null;
			return element;
		}
		#endregion

		#region Selection and check
		public void Select(TreeNode node)
		{
			if (node == null)
				return;
			// The old selection is dropped before the new node is added, so exactly one node ends
			// up selected and a single Change event is raised.
			oSelectedNodes.Clear();
			node.SetSelection(true);
			oSelectedNodes.Add(node);
			TriggerSelectionChanged(SelectionChangedType.Change);
		}

		/// <summary>Replaces the whole selection with the given nodes.</summary>
		public void OverrideSelect(SelectedNodesCollection nodes)
		{
			oSelectedNodes.Clear();
			foreach (TreeNode node in nodes)
			{
				node.SetSelection(true);
				oSelectedNodes.Add(node);
			}
			TriggerSelectionChanged(SelectionChangedType.Change);
		}

		public void ClearSelection()
		{
			// Returning early means no Clear event is raised when nothing was selected.
			if (oSelectedNodes.Count == 0)
				return;
			oSelectedNodes.Clear();
			TriggerSelectionChanged(SelectionChangedType.Clear);
		}

		public void ClearCheckedNodes()
		{
			if (oCheckedNodes.Count == 0)
				return;
			// Loops over a snapshot array, so any change SilentCheck makes to the collection does
			// not disturb the loop. One Clear event with a null node then reports the whole reset.
			TreeNode[] nodes = new TreeNode[oCheckedNodes.Count];
			oCheckedNodes.CopyTo(nodes, 0);
			foreach (TreeNode node in nodes)
				node.SilentCheck(false);
			oCheckedNodes.SilentRestart();
			TriggerCheckChanged(SelectionChangedType.Clear, null);
		}

		public void ClearAllNodes()
		{
			// Resets both lists silently and raises no SelectionChanged or CheckChanged event.
			oSelectedNodes.SilentRestart();
			oCheckedNodes.SilentRestart();
			oRoot.Nodes.Clear();
		}

		/// <summary>Depth-first search of the whole tree for the node carrying the tag.</summary>
		public TreeNode FindByTag(object tag)
		{
			return FindByTag(oRoot.Nodes, tag);
		}

		private static TreeNode FindByTag(TreeNodes nodes, object tag)
		{
			for (int i = 0; i < nodes.Count; i++)
			{
				// object.Equals is used, so a null tag matches the first node, in depth-first
				// order, whose Tag is null.
				if (Equals(nodes[i].Tag, tag))
					return nodes[i];
				TreeNode found = FindByTag(nodes[i].Nodes, tag);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>Expands the node's ancestors and scrolls its row into view.</summary>
		public void Show(TreeNode node)
		{
			if (node == null)
				return;
			// Walks upward from the nearest ancestor and stops at the hidden root, which is never
			// expanded here.
			for (TreeNode parent = node.Parent; parent != null && !(parent is RootNode); parent = parent.Parent)
				if (!parent.IsExpanded)
					parent.Expand();
			int row = 0;
			TreeNode cur = oRoot.Nodes.Count > 0 ? oRoot.Nodes[0] : null;
			// The row index is found by counting visible nodes from the top. If the node is never
			// reached, nothing is scrolled.
			for (; cur != null && cur != node; cur = cur.NextVisibleNode)
				row++;
			if (cur == null)
				return;
			Point pos = ScrollPosition;
			int top = row * oRowHeight;
			// Scrolls only when the row is partly outside the viewport, and then puts the row at
			// the top. With 17-pixel rows, row 20 has top 340. For a viewport at Y 100 that is 200
			// pixels high, 357 is past 300, so the view scrolls to 340.
			if (top < pos.Y || top + oRowHeight > pos.Y + ClientSize.Height)
				ScrollPosition = new Point(pos.X, top);
			Invalidate();
		}

		internal DragData CreateDragData()
		{
			// With nothing selected there is no drag data, and callers get null.
			if (oSelectedNodes.Count == 0)
				return null;
			TreeNode[] nodes = new TreeNode[oSelectedNodes.Count];
			oSelectedNodes.CopyTo(nodes, 0);
			return new DragData(nodes);
		}
		#endregion

		#region Events
		public event TreeSelectionChangedHandler SelectionChanged;
		public event TreeCheckChangedHandler CheckChanged;
		public event TreeNodeHandler BeforeNodeExpand;
		public event TreeNodeHandler AfterNodeExpand;
		public event TreeNodeHandler BeforeNodeCollapse;
		public event TreeNodeHandler AfterNodeCollapse;
		public event TreeNodeHandler NodeRemoved;
		public event SIComboSelectionChangedHandler ComboSelectionChanged;
		public event EventHandler MaximalWidthChanged;
		public event EventHandler MaximalHeightChanged;

		public void TriggerSelectionChanged(SelectionChangedType type)
		{
			// Listeners receive the live selection collection, not a copy. Invalidate runs even
			// when nobody listens.
			if (SelectionChanged != null)
				SelectionChanged(this, new TreeSelectionChangedArgs(type, oSelectedNodes));
			Invalidate();
		}

		public void TriggerCheckChanged(SelectionChangedType type, TreeNode node)
		{
			if (CheckChanged != null)
				CheckChanged(this, new TreeCheckChangedArgs(type, node));
			Invalidate();
		}

		public void TriggerNodeRemove(TreeNode node)
		{
			if (NodeRemoved != null)
				NodeRemoved(this, new TreeNodeEventArgs(node));
		}

		/// <summary>Listeners may fill the node's children here, before it expands.</summary>
		public void TriggerBeforeNodeExpand(TreeNode node)
		{
			if (BeforeNodeExpand != null)
				BeforeNodeExpand(this, new TreeNodeEventArgs(node));
		}

		public void TriggerAfterNodeExpand(TreeNode node)
		{
			// Rows are rebound before listeners run, so handlers already see the expanded rows
			// through GetElementByNode.
			TriggerUpdateVisibleNodes();
			if (AfterNodeExpand != null)
				AfterNodeExpand(this, new TreeNodeEventArgs(node));
		}

		public void TriggerBeforeNodeCollapse(TreeNode node)
		{
			if (BeforeNodeCollapse != null)
				BeforeNodeCollapse(this, new TreeNodeEventArgs(node));
		}

		public void TriggerAfterNodeCollapse(TreeNode node)
		{
			TriggerUpdateVisibleNodes();
			if (AfterNodeCollapse != null)
				AfterNodeCollapse(this, new TreeNodeEventArgs(node));
		}

		internal void OnComboSelectionChanged(SIComboSelectionChangedEventArgs e)
		{
			// Clears the hover state of the element under the mouse and of the tree itself before
			// listeners see the combo selection.
			if (oCurrentObject != null)
				oCurrentObject.TriggerMouseLeave(new EventArgs());
			OnMouseLeave(new EventArgs());
			if (ComboSelectionChanged != null)
				ComboSelectionChanged(this, e);
		}

		protected void OnMaximalWidthChanged(EventArgs e)
		{
			if (MaximalWidthChanged != null)
				MaximalWidthChanged(this, e);
		}

		protected void OnMaximalHeightChanged(EventArgs e)
		{
			if (MaximalHeightChanged != null)
				MaximalHeightChanged(this, e);
		}

		protected override void OnScrollPositionChanged(ScrollChangedEventArgs e)
		{
			base.OnScrollPositionChanged(e);
			Invalidate();
		}
		#endregion

		#region Drawing
		/// <summary>
		/// Draws only the rows inside the client area, each moved by the scroll offset.
		/// </summary>
		protected override void DrawElements(ExtendedGraphics eg)
		{
			Point scroll = ScrollPosition;
			// In right-to-left layout the horizontal scroll offset moves rows the other way.
			int dx = IsRightToLeft() ? scroll.X : -scroll.X;
			// First and last visible row indexes come from the scroll offset. With scroll Y 40,
			// 17-pixel rows and a 100-pixel client, rows 2 through 8 are drawn, capped at the last
			// row.
			int first = Math.Max(0, scroll.Y / oRowHeight);
			int last = Math.Min(oRows.Count - 1, (scroll.Y + ClientSize.Height) / oRowHeight);
			// Keeps a copy of the current transform and restores it after each row, so the
			// translations do not add up.
			Matrix m = eg.Graphics.Transform;
			for (int i = first; i <= last; i++)
			{
				eg.Graphics.TranslateTransform(oRows[i].X + dx, oRows[i].Y - scroll.Y);
				oRows[i].Draw(eg);
				eg.Graphics.Transform = m;
			}
		}
		#endregion

		#region IComboContainedElement
		public SIComboContainer ParentCombo
		{
			get { return oParentCombo; }
			set { oParentCombo = value; }
		}

		public void ResetBorderAndFill()
		{
			BackColor = Color.White;
			// The combo container draws its own frame, so the tree's border and mouse-over pen are
			// removed.
			MouseOverPen = BorderPen = null;
		}

		/// <summary>
		/// Counts only top-level nodes.
		/// </summary>
		public bool HasItems { get { return oRoot.Nodes.Count > 0; } }

		public bool EnforceMaximalWidth { get { return false; } }

		public int CurrentMaximalHeight
		{
			get
			{
				// Content height plus room below it: the scrollbar thickness when the horizontal
				// bar shows, otherwise 8 pixels. A 170-pixel content reports 178.
				int height = oRealSize.Height;
				if ((oHScroll != null) && (oHScroll.Visible))
					height += ScrollBarLengthInZoomedWorld();
				else
					height += cPadding * 4;
				return height;
			}
		}

		public int CurrentMaximalWidth
		{
			get
			{
				// Same rule as the height, using the vertical scrollbar for the extra width.
				int width = oRealSize.Width;
				if ((oVScroll != null) && (oVScroll.Visible))
					width += ScrollBarLengthInZoomedWorld();
				else
					width += cPadding * 4;
				return width;
			}
		}
		#endregion
	}
}
