/*
 * Owner-drawn, virtualized tree control. It keeps a pool of row elements (oElement), one per
 * visible row, and after any scroll, resize or tree change it binds them to consecutive visible
 * nodes, starting at the node that matches the scroll offset (FindTopElement, then LoadRows).
 * Vertical scrolling is counted in rows, not pixels: the scroll height is the root's
 * VisibleNodesCount, and topIndex is the negated Y scroll position. Mouse, keyboard and drag input
 * is mapped to the row under the cursor (oCurrElement) and forwarded to that row's implementation
 * and to the public node events. Selection passes through OnBeforeSelect, which picks the active
 * selection filter from SelectionFilters. Between BeginUpdate and EndUpdate the Trigger* methods
 * return early and caption widths are queued; EndUpdate measures the queued nodes, recomputes the
 * width and reloads the rows.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Threading;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Timers;

using Cursors = System.Windows.Forms.Cursors;

namespace LanveRel.Visualization.CustomControls.CustomTree
  {
  public class CustomTree : CustomScrollableControl
    {
    /// <summary>
    /// Sentinel meaning no mouse-down point is recorded. _mouseDownPoint is reset to it when a drag
    /// starts, on mouse enter and leave, and after mouse up.
    /// </summary>
    protected static readonly Point                 _OutOfBoundsPoint = new Point(-1, -1);

    /// <summary>
    /// Pixel inset used on both axes by row rectangles, hit tests, coordinate conversion and
    /// drawing. Row i starts at y = i * oRowHeight + cMargin.
    /// </summary>
    internal const int                          cMargin = 2;
    protected static int[]                      cRowHeights = new[] { 20, 36, 44, 18 };
    protected static int[]                      cImageSize = new[] { 16, 32, 32, 16 };
    /// <summary>
    /// Client coordinates of the last mouse press. OnMouseMove measures the drag distance from this
    /// point.
    /// </summary>
    protected Point                             _mouseDownPoint = _OutOfBoundsPoint;
    /// <summary>
    /// Created lazily by ShowHint. _isHintVisible records whether the hint was shown and not yet
    /// hidden, because the ToolTip is never asked for its state.
    /// </summary>
    private ToolTip                             _hint;
    private bool                                _isHintVisible;
    private int                                 oHorizontalNodeMargin = 17;
    /// <summary>
    /// Y of the drop-indication bar in client pixels, or -1 for no bar. OnDragOverNode sets it, and
    /// drag enter, leave and drop reset it.
    /// </summary>
    private int                                 oDragOverYCoordinate = -1;
    /// <summary>
    /// Row index where the mouse was pressed, or -1. A drag can start only while it is set.
    /// OnMouseUp compares it with oCurrElement to tell that the press and the release happened on
    /// the same row.
    /// </summary>
    protected int                               oCurrMouseDownElement = -1;
    private CustomTreeSelectionTypes            oSelectionType = CustomTreeSelectionTypes.Multiple;
    /// <summary>
    /// Index into oElement of the row under the cursor, or -1. Every change of this value goes
    /// through code that raises leave for the old row and enter for the new one.
    /// </summary>
    protected int                               oCurrElement = -1;
    /// <summary>
    /// Pixel height of every row. It is also the divisor that turns pixel offsets into row indexes.
    /// </summary>
    private int                                 oRowHeight = 20;
    private Canvas.Common.ImageList             oImageList = new Canvas.Common.ImageList();
    private CustomSelectedNodes                 oSelectedNodes = new CustomSelectedNodes();
    private CustomTreeMenuManager               oMenuManager;
    private ISelectionFilter                    oSelectionFilter;
    private ISelectionFilterCollection          oSelectionFilters;
    private IDataReaderCollection               oReaders;
    /// <summary>
    /// Drawn with a gradient underline in DrawElements. OnMouseMove clears it on the next mouse
    /// movement.
    /// </summary>
    private CustomTreeNode                      oHighlightedNode;
    /// <summary>
    /// Created on first use. It holds nodes whose caption could not be measured while oUpdating was
    /// set, and UpdateWidthForWaitingNodes empties it in EndUpdate.
    /// </summary>
    private CustomTreeNodeCollection            oNodesToCheckWidthFor;
    private ICustomTreeNodeImplementation       oImplementation;
    private string                              oPathSeparator = "\\";
    private StringFormat                        oStringFormat;
    private IDataObject                         oDraggedData;
    private bool                                _autoVScrollOnDrag = true;
    private bool                                _drawUnfocusedSelection = true;
    private bool                                oAllowDragOut = true;
    private bool                                oUseInternalMenuManager = true;
    /// <summary>
    /// Created on first use through Keys. ContainsKey, GetNodeByKey and the string indexer treat a
    /// null table as holding no keys.
    /// </summary>
    private Hashtable                           oKeys;
    private bool                                _showDragIndication = true;
    /// <summary>
    /// Pool of row elements, index i covering display row i. Each element's Y is fixed when
    /// RecalcRows creates it, so a change of row height needs the pool rebuilt.
    /// </summary>
    protected CustomTreeNodeElements            oElement;
    /// <summary>
    /// Rows that are at least partly visible. oFullVisibleRowsCount counts only rows that fit
    /// completely; both are set by UpdateVisibleRowsCount.
    /// </summary>
    private int                                 oVisibleRowsCount;
    private int                                 oFullVisibleRowsCount;
    /// <summary>
    /// Position of the first shown node in the flattened order of visible nodes. FindTopElement
    /// sets it to -CustomScrollPosition.Y.
    /// </summary>
    private int                                 topIndex;
    /// <summary>
    /// Widest row extent in pixels, used as the horizontal scroll width. It is 0 while horizontal
    /// scrolling is disabled.
    /// </summary>
    private int                                 oMaxWidth;
    private CustomRootNode                      oRoot;
    private UITimerWorker                       _dragScrollTimer;
    private UITimerWorker                       _mouseHoverTimer;
    /// <summary>
    /// Set by the hover tick, so the first mouse move after a hover does not restart the hover
    /// timer. Later moves restart it.
    /// </summary>
    private bool                                _ignoreNextMouseMoveTimer;
    /// <summary>
    /// While true, the Trigger* methods and the layout updates return early. BeginUpdate sets it
    /// and EndUpdate clears it.
    /// </summary>
    private bool                                oUpdating;
    private bool                                oIsDisposed;
    private bool                                oDraggingOver;
    private bool                                oDisableHorizontalScrolling;
    private string                              _filterTerm;

    /// <summary>
    /// The menu manager and the root node are created bound to this tree. The hover timer is
    /// created here and started by OnMouseMove; the drag-scroll timer is created only on the first
    /// drag-over.
    /// </summary>
    public CustomTree()
      {
      HandleKeyboardCharacters = true;
      oElement = new CustomTreeNodeElements();
      oMenuManager = new CustomTreeMenuManager(this);
      oRoot = new CustomRootNode(this);

      BackColor = Color.White;
      oReaders = new IDataReaderCollection();
      oSelectionFilters = new ISelectionFilterCollection();

      _mouseHoverTimer = new UITimerWorker(497);
      _mouseHoverTimer.Tick += _mouseHoverTimer_Elapsed;
      }

    /// <summary>
    /// The WasDisposed check makes a second Dispose a no-op, so fields that were already nulled are
    /// never touched again.
    /// </summary>
    protected override void Dispose(bool disposing)
      {
      if (disposing && !WasDisposed)
        {
        // The flag is set first, so any Trigger* or layout call that reaches the tree during the
        // teardown below returns at its oIsDisposed check.
        oIsDisposed = true;
        oMenuManager.Dispose();
        oMenuManager = null;
        oSelectionFilters.Clear();
        oSelectionFilters = null;
        oReaders.Clear();
        oReaders = null;
        if (_mouseHoverTimer != null)
          {
          // The handler is detached before the timer stops, so no further tick reaches a control
          // that is being torn down.
          _mouseHoverTimer.Tick -= _mouseHoverTimer_Elapsed;
          _mouseHoverTimer.Stop();
          _mouseHoverTimer = null;
          }
        if (_dragScrollTimer != null)
          {
          _dragScrollTimer.Tick -= _dragScrollTimer_Elapsed;
          _dragScrollTimer.Stop();
          _dragScrollTimer = null;
          }
        if (_hint != null)
          {
          _hint.Dispose();
          _hint = null;
          }
        if (oKeys != null)
          oKeys.Clear();
        // Each row element is detached from its node before the pool is cleared and the root is
        // disposed.
        foreach (CustomTreeNodeElement e in oElement.OfType<CustomTreeNodeElement>())
          e.Node = null;
        oElement.Clear();
        oElement = null;
        oRoot.Dispose();
        oSelectedNodes.Dispose();
        oRoot = null;
        oSelectedNodes = null;
        }

      base.Dispose(disposing);
      }

    #region Private handling methods
    /// <summary>
    /// Runs from EndUpdate after oUpdating is cleared, so GetCaptionWidth measures now instead of
    /// queuing again. One Graphics object serves every pending node. Only nodes whose CaptionWidth
    /// is still below 1 are measured, so a node queued twice is measured once if its first width
    /// came out at 1 or more.
    /// </summary>
    private void UpdateWidthForWaitingNodes()
      {
      if (DisableHorizontalScrolling)
        return;
      if (oNodesToCheckWidthFor == null)
        return;
      using (Graphics g = CreateGraphics())
        {
        for (int i = 0; i < oNodesToCheckWidthFor.Count; i++)
          if (oNodesToCheckWidthFor[i].CaptionWidth < 1)
            {
            int captionWidth = GetCaptionWidth(oNodesToCheckWidthFor[i], g);
            oNodesToCheckWidthFor[i].SetCaptionWidth(captionWidth);
            }
        }
      oNodesToCheckWidthFor.Clear();
      }

    /// <summary>
    /// Duplicates are not filtered here. The queue is skipped when horizontal scrolling is
    /// disabled, because widths are then never used.
    /// </summary>
    private void AddToNodesToCheck(CustomTreeNode n)
      {
      if (DisableHorizontalScrolling)
        return;
      if (oNodesToCheckWidthFor == null)
        oNodesToCheckWidthFor = new CustomTreeNodeCollection();
      oNodesToCheckWidthFor.Add(n);
      }

    /// <summary>
    /// During an update it queues the node and returns 0. Otherwise it creates a Graphics object
    /// for a single measurement.
    /// </summary>
    internal int GetCaptionWidth(CustomTreeNode n)
      {
      if (oUpdating)
        {
        AddToNodesToCheck(n);
        return 0;
        }
      int width = 0;
      using (Graphics g = CreateGraphics())
        width = GetCaptionWidth(n, g);

      return width;
      }

    /// <summary>
    /// Returns 0 without queuing when there is no Graphics object, no node, or a null or empty
    /// caption. The font comes from the node's own implementation, then from the tree-level
    /// Implementation, then from the default font. The width is the text width from
    /// TextRenderer.MeasureText, using DrawingConstants.MaxSize and ListFormatFlags.
    /// </summary>
    internal int GetCaptionWidth(CustomTreeNode n, Graphics g)
      {
      if (g == null)
        return 0;
      
      if (n == null)
        return 0;

      if (n.Caption == null)
        return 0;

      if (n.Caption.Length == 0)
        return 0;

      // Checked after the cheap null checks, so only nodes that have a caption are queued for
      // EndUpdate.
      if (oUpdating)
        {
        AddToNodesToCheck(n);
        return 0;
        }
      Font font = null;
      if (n.Implementation != null)
        font = n.Implementation.Font;
      else
        if (Implementation != null)
          {
          ICustomTreeNodeImplementation implementation = Implementation;
          // SetNode binds the tree-level Implementation object, which is shared and not a clone,
          // to this node before its Font is read.
          implementation.SetNode(n);
          font = Implementation.Font;
          }
        else
          font = DrawingConstants.DefaultFont;

      if (font == null)
        return 0;

      return TextRenderer.MeasureText(g, n.Caption, font, DrawingConstants.MaxSize, DrawingConstants.ListFormatFlags).Width;
      }

    /// <summary>
    /// Walks every visible node, starting from the first top-level node and following
    /// NextVisibleNode, and stores a fresh caption width on each. The DisableHorizontalScrolling
    /// setter calls it when horizontal scrolling is turned back on.
    /// </summary>
    private void RecalculateAllVisibleNodesWidth()
      {
      if (DisableHorizontalScrolling)
        return;
      if (Nodes.IsEmpty)
        return;

      using (Graphics g = CreateGraphics())
        {
        int width = 0;
        CustomTreeNode n = Nodes[0];
        while (n != null)
          {
          width = GetCaptionWidth(n, g);
          n.SetCaptionWidth(width);
          n = n.NextVisibleNode;
          }
        }
      }

    /// <summary>
    /// Each read returns a new TreeSmallIconImplementation instance.
    /// </summary>
    internal ICustomTreeNodeImplementation PreDefinedDefaultImplementation
      {
      get { return new TreeSmallIconImplementation(); }
      }

    /// <summary>
    /// Returns a clone of the tree's Implementation, so callers can bind it to an element without
    /// changing the shared instance. When no Implementation is set it returns a new small-icon
    /// implementation.
    /// </summary>
    internal ICustomTreeNodeImplementation DefaultImplementation
      {
      get
        {
        if (Implementation == null)
          return new TreeSmallIconImplementation();
        return Implementation.Clone() as ICustomTreeNodeImplementation;
        }
      }

    internal Hashtable Keys
      {
      get
        {
        if (oKeys == null)
          oKeys = new Hashtable();
        return oKeys;
        }
      }

    /// <summary>
    /// Row rectangle in client coordinates, across the full control width. Example: row height 20
    /// and index 3 give y = 3 * 20 + 2 = 62. A negative index gives Rectangle.Empty.
    /// </summary>
    internal Rectangle RectangleFromElement(int index)
      {
      if (index < 0)
        return Rectangle.Empty;
      return new Rectangle(0, index * oRowHeight + cMargin, Width, oRowHeight);
      }

    internal Rectangle RectangleFromElement(CustomTreeNodeElement element)
      {
      if (element == null)
        return Rectangle.Empty;
      // IndexOf gives -1 for an element that is not in the pool, and that leads to
      // Rectangle.Empty.
      return RectangleFromElement(oElement.IndexOf(element));
      }

    /// <summary>
    /// Linear scan of the row pool, so a node counts as visible only while some row is bound to it.
    /// </summary>
    private bool IsCurrentlyVisible(CustomTreeNode node)
      {
      if (node == null)
        return false;
      for (int i = 0; i < oElement.Count; i++)
        if (oElement[i].Node == node)
          return true;
      return false;
      }

    /// <summary>
    /// Returns null for a node that is scrolled out of the pool. Show relies on this to decide
    /// whether it has to scroll.
    /// </summary>
    internal CustomTreeNodeElement GetElementByNode(CustomTreeNode node)
      {
      if (node == null)
        return null;
      for (int i = 0; i < oElement.Count; i++)
        if (oElement[i].Node == node)
          return oElement[i];
      return null;
      }

    /// <summary>
    /// Turns the vertical scroll position into the node for the first row. It steps through the
    /// flattened tree, where VisibleNodesCount counts a node together with its visible descendants:
    /// a subtree that ends at or before topIndex is skipped whole, otherwise the walk steps into
    /// it. Example: A spans 3 rows (A, A1, A2) and B follows. topIndex 2 enters A (index 1 at A1),
    /// then skips A1 and returns A2; topIndex 3 skips A and returns B. Filtered nodes are never
    /// counted.
    /// </summary>
    private CustomTreeNode FindTopElement()
      {
      // Set before the empty check, so topIndex follows the scroll position even when there are no
      // nodes.
      topIndex = -CustomScrollPosition.Y;
      if (!oRoot.HasNodes)
        return null;
      if (!ErrorReporting.Assert(topIndex > -1, "CustomTree", "FindTopElement", "index < 0"))
        topIndex = 0;
      CustomTreeNode node = oRoot.FirstNonFilteredNode;
      if (node == null)
        return null;
      int nodeIndex = 0;
      while (nodeIndex != topIndex)
        {
        int l = nodeIndex + node.VisibleNodesCount;
        if (l > topIndex)
          {
          // Stepping in is only valid when the node has children. A failed assert falls back to
          // the top of the tree.
          if (!ErrorReporting.Assert(node.HasNodes, "CustomTree", "FindTopElement", "Expecting node with children"))
            {
            topIndex = 0;
            node = oRoot.FirstNonFilteredNode;
            break;
            }
          node = node.FirstNonFilteredNode;
          nodeIndex++;
          }
        else
          {
          nodeIndex += node.VisibleNodesCount;
          node = node.NextNonFilteredNode;
          }
        // Running off the end of the nodes resets the position to the first row instead of
        // returning null.
        if (node == null)
          {
          topIndex = 0;
          node = oRoot.FirstNonFilteredNode;
          break;
          }
        }
      return node;
      }

    /// <summary>
    /// Example: client height 105, margin 2, row 20 gives 103 / 20 = 5.15, so 6 partly visible rows
    /// and 5 full ones.
    /// </summary>
    private void UpdateVisibleRowsCount()
      {
      float count = (ClientSize.Height - cMargin) / (1f * oRowHeight);
      oVisibleRowsCount = (int)Math.Ceiling(count);
      oFullVisibleRowsCount = (int)Math.Floor(count);

      // A trailing sliver under a tenth of a row gets no row of its own. Example: 5.05 rows gives
      // a ceiling of 6, and 6 - 5.05 = 0.95 > 0.9, so the count stays at 5.
      if (oVisibleRowsCount - count > .9)
        oVisibleRowsCount = oFullVisibleRowsCount;
      }

    /// <summary>
    /// Measures the full extent of every visible node, not only the pooled rows. A single scratch
    /// element is rebound to each node, and the element's X plus the implementation's MinWidth is
    /// read after binding. Nodes with their own implementation are cloned, so SetOwner does not
    /// rebind the node's instance. All other nodes share one DefaultImplementation clone.
    /// </summary>
    private int GetVisibleNodesWidth()
      {
      if (DisableHorizontalScrolling)
        return 0;
      if (!oRoot.HasNodes)
        return 0;

      CustomTreeNode node = oRoot.Nodes[0];
      int maximumWidth = 0;
      ICustomTreeNodeImplementation defaultImplementation = DefaultImplementation;
      ICustomTreeNodeImplementation visualImplementation = null;
      CustomTreeNodeElement element = new CustomTreeNodeElement(this);

      while (node != null)
        {
        element.Node = node;
        if (node.Implementation != null)
          visualImplementation = node.Implementation.Clone() as ICustomTreeNodeImplementation;
        else
          visualImplementation = defaultImplementation;
        visualImplementation.SetOwner(element);

        maximumWidth = Math.Max(maximumWidth, element.X + visualImplementation.MinWidth);
        node = node.NextVisibleNode;
        }

      return maximumWidth;
      }

    /// <summary>
    /// Callers run this before UpdateVisibleNodesWithScrollbars, because the scroll width is taken
    /// from oMaxWidth.
    /// </summary>
    private void UpdateVisibleNodesWidth()
      {
      if (DisableHorizontalScrolling)
        return;
      oMaxWidth = GetVisibleNodesWidth();
      }
    #endregion

    #region Internal handling methods
    /// <summary>
    /// Binds consecutive visible nodes to the pooled rows, starting at the given node. Rows past
    /// the last node get null and are drawn as empty rows. If the pool size no longer matches
    /// oVisibleRowsCount, the pool is rebuilt from scratch through RecalcRows before binding. A
    /// null start leaves every row empty.
    /// </summary>
    private void LoadRows(CustomTreeNode node)
      {
      if (node == null)
        for (int i = 0; i < oElement.Count; i++)
          oElement[i].Node = null;

      if (oVisibleRowsCount < 1)
        return;

      if (oElement.Count != oVisibleRowsCount)
        {
        // Zeroing the counts makes RecalcRows treat the pool as new and recreate every element
        // with its Y for the current row height.
        oVisibleRowsCount = 0;
        oFullVisibleRowsCount = 0;
        oElement.Clear();
        RecalcRows();
        }

      for (int i = 0; i < oVisibleRowsCount; i++)
        {
        oElement[i].Node = node;
        if (node != null)
          node = node.NextVisibleNode;
        }
      }

    /// <summary>
    /// Grows or shrinks the pool to oVisibleRowsCount. New rows continue after the node in the last
    /// existing row; when the pool was empty they start after the root, because NextVisibleNode is
    /// taken before the first node is assigned, so the root itself is never shown. Example: growing
    /// from 4 to 6 rows gives rows 4 and 5 the two nodes after row 3's node. Shrinking removes rows
    /// from the end.
    /// </summary>
    private void RecalcRows()
      {
      int oldRows = oVisibleRowsCount;
      UpdateVisibleRowsCount();

      if (oVisibleRowsCount < 1)
        return;

      if (oVisibleRowsCount > oElement.Count)
        {
        CustomTreeNode node = oRoot;
        if (oldRows > 0)
          {
          if (oldRows <= oElement.Count)
            node = oElement[oldRows - 1].Node;
          else
            node = null;
          }

        for (int i = oldRows; i < oVisibleRowsCount; i++)
          {
          CustomTreeNodeElement element = new CustomTreeNodeElement(this);
          if (node != null)
            node = node.NextVisibleNode;
          // Y is fixed when the element is created. That is why RowHeight changes go through
          // UpdateVisibleNodesLayout, which clears the pool.
          element.Y = (i * oRowHeight) + cMargin;
          element.Node = node;
          oElement.Add(element);
          }
        }
      else
        if (oVisibleRowsCount < oElement.Count)
          for (int i = oVisibleRowsCount; i < oldRows; i++)
            oElement.RemoveAt(oElement.Count - 1);
      }

    /// <summary>
    /// Invokes itself on the UI thread when needed. The scroll size is the pixel width plus margins
    /// by the total count of visible rows. FindTopElement runs once to see whether the top row
    /// moved; if it did, the old hover row gets its leave event while it still shows its node.
    /// After that the rows are reloaded and the row under the cursor is worked out again.
    /// </summary>
    internal void UpdateVisibleNodesWithScrollbars()
      {
      if (oIsDisposed)
        return;

      if (oUpdating)
        return;

      if (InvokeRequired)
        {
        Invoke(new MethodInvoker(UpdateVisibleNodesWithScrollbars));
        return;
        }

      CustomScrollSize = new Size(oMaxWidth + cMargin + 2, oRoot.VisibleNodesCount);

      int oldTopIndex = topIndex;
      FindTopElement();
      bool topIndexChanged = (oldTopIndex != topIndex);

      if (topIndexChanged && oCurrElement > -1 && oCurrElement < oElement.Count)
        {
        var e = oElement[oCurrElement];
        if (e.Node != null && e.Node.Enabled)
          OnMouseLeaveNode(new CustomTreeNodeArgs(e.Node), e);
        oCurrElement = -1;
        }

      LoadRows(FindTopElement());
      UpdateCurrentElementUnderCursor();
      Invalidate(true);
      }

    /// <summary>
    /// Full rebuild. The pool is discarded and recreated, so every element gets its Y for the
    /// current row height. RowHeight and Implementation changes use it.
    /// </summary>
    internal void UpdateVisibleNodesLayout()
      {
      if (oIsDisposed)
        return;

      if (oUpdating)
        return;

      oVisibleRowsCount = 0;
      oFullVisibleRowsCount = 0;
      oElement.Clear();
      CustomScrollSize = new Size(oMaxWidth + cMargin + 2, oRoot.VisibleNodesCount);

      RecalcRows();

      LoadRows(FindTopElement());
      Invalidate(true);
      }

    /// <summary>
    /// The selection filter is told about the removal even while updating or disposed. Only the
    /// SelectionChanged event and the repaint are suppressed in those states.
    /// </summary>
    internal void TriggerRemovedFromSelection(CustomTreeNode removedNode)
      {
      if (oSelectionFilter != null)
        oSelectionFilter.RemovedFromSelection(removedNode);
      if (oIsDisposed)
        return;

      if (oUpdating)
        return;

      OnSelectionChanged(new CustomTreeSelectionChangedArgs(Canvas.Common.SelectionChangedType.Remove, oSelectedNodes), null);
      Invalidate();
      }

    /// <summary>
    /// Only Change and Clear repaint here.
    /// </summary>
    internal void TriggerSelectionChanged(Canvas.Common.SelectionChangedType type, CustomTreeNodeCollection newSelection)
      {
      if (oIsDisposed)
        return;

      if (oUpdating)
        return;

      OnSelectionChanged(new CustomTreeSelectionChangedArgs(type, oSelectedNodes), newSelection);
      if (type == Canvas.Common.SelectionChangedType.Change || type == Canvas.Common.SelectionChangedType.Clear)
        Invalidate();
      }

    /// <summary>
    /// The visible node list changed, so the rows under a stationary cursor may now show other
    /// nodes. Hover is worked out again only while the control is visible and the mouse is over it.
    /// </summary>
    internal void TriggerNodesAdded(CustomTreeNode[] nodes)
      {
      if (oIsDisposed)
        return;

      if (oUpdating)
        return;

      UpdateVisibleNodesWithScrollbars();
      if (Visible)
        {
        Point p = PointToClient(MousePosition);
        if (IsOverControl(p))
          UpdateCurrentElement(p.X, p.Y);
        }
      }

    internal void TriggerNodesAdded(CustomTreeNodeCollection nodes)
      {
      if (oIsDisposed)
        return;

      if (oUpdating)
        return;

      UpdateVisibleNodesWithScrollbars();
      if (Visible)
        {
        Point p = PointToClient(MousePosition);
        if (IsOverControl(p))
          UpdateCurrentElement(p.X, p.Y);
        }
      }

    internal void TriggerNodeAdded(CustomTreeNode node)
      {
      if (oIsDisposed)
        return;

      if (oUpdating)
        return;

      UpdateVisibleNodesWithScrollbars();
      UpdateCurrentElementUnderCursor();
      }

    /// <summary>
    /// The node is dropped from the pending width queue even during an update, so EndUpdate never
    /// measures a node that is gone.
    /// </summary>
    internal void TriggerNodeRemove(CustomTreeNode node)
      {
      if (oNodesToCheckWidthFor != null)
        {
        int indexOfNode = oNodesToCheckWidthFor.IndexOf(node);
        if (indexOfNode > -1)
          oNodesToCheckWidthFor.RemoveAt(indexOfNode);
        }

      if (oIsDisposed)
        return;

      if (oUpdating)
        return;

      UpdateVisibleNodesWidth();
      UpdateVisibleNodesWithScrollbars();
      UpdateCurrentElementUnderCursor();
      }

    /// <summary>
    /// There is no update or dispose check, so the lazy loading in OnBeforeNodeExpand runs even
    /// inside BeginUpdate.
    /// </summary>
    internal void TriggerBeforeNodeExpand(CustomTreeNode node, EventHandler callback)
      {
      OnBeforeNodeExpand(new CustomTreeNodeArgs(node), callback);
      }

    internal void TriggerBeforeNodeCollapse(CustomTreeNode node)
      {
      OnBeforeNodeCollapse(new CustomTreeNodeArgs(node));
      }

    internal void TriggerAfterNodeExpand(CustomTreeNode node)
      {
      if (oIsDisposed)
        return;

      if (oUpdating)
        return;

      // The width is recomputed first, because the scrollbar refresh reads oMaxWidth.
      UpdateVisibleNodesWidth();
      UpdateVisibleNodesWithScrollbars();
      OnAfterNodeExpand(new CustomTreeNodeArgs(node));
      }

    internal void TriggerAfterNodeCollapse(CustomTreeNode node)
      {
      if (oIsDisposed)
        return;

      if (oUpdating)
        return;

      UpdateVisibleNodesWidth();
      UpdateVisibleNodesWithScrollbars();
      OnAfterNodeCollapse(new CustomTreeNodeArgs(node));
      }

    /// <summary>
    /// Paints the pooled rows. Each row is translated to its own origin, that is its X plus the
    /// margin minus the horizontal scroll position, and row index times row height for y, so the
    /// row's implementation draws at 0,0. The transform is restored after every row.
    /// </summary>
    protected virtual void DrawElements(PaintEventArgs e)
      {
      System.Drawing.Drawing2D.Matrix transform = e.Graphics.Transform.Clone();
      ControlToScrollbars(e.ClipRectangle);

      int start = 0;
      // Rows are always painted from row 0; the clip rectangle only caps the last one. Example:
      // clip bottom 65 and row height 20 give end = 3, so rows 0 to 3 are painted.
      int end = Math.Min(e.ClipRectangle.Bottom / oRowHeight, oElement.Count - 1);

      Region oldClip = e.Graphics.Clip;
      bool mouseDown = IsMouseDown;
      // The clip is limited to the custom client area, so rows do not paint under the scrollbars.
      e.Graphics.IntersectClip(new Rectangle(Point.Empty, CustomClientSize));
      for (int i = start; i <= end; i++)
        {
        e.Graphics.TranslateTransform(-HorizontalScrollbar.Scrollbar.CurrentPosition + oElement[i].X + cMargin, i * oRowHeight + cMargin);
        oElement[i].Implementation.Draw(e);
        // Only the horizontal offset is undone, so the highlight underline is drawn at control x
        // and row-local y.
        e.Graphics.TranslateTransform(+HorizontalScrollbar.Scrollbar.CurrentPosition - oElement[i].X - cMargin, 0);
        if (oElement[i].Node != null && oHighlightedNode == oElement[i].Node)
          CommonDrawingFunctions.DrawGradientUnderline(e.Graphics, cMargin, RowHeight - 4, CustomClientSize.Width - cMargin - 1);

        e.Graphics.Transform = transform;
        }
      e.Graphics.Clip = oldClip;

      // The drop bar is drawn after the original clip is restored, across the width less an indent
      // of 3 on each side.
      if (_showDragIndication)
        if (oDraggingOver && oDragOverYCoordinate > -1)
          {
          int indent = 3;
          CommonDrawingFunctions.DrawListRelocationBar(e.Graphics, indent, oDragOverYCoordinate, CustomClientSize.Width - indent * 2 - 1);
          }
      }

    /// <summary>
    /// Turns a mouse press into a selection change. Single replaces the selection. Multiple without
    /// modifiers either only moves the focus or starts a new selection; Ctrl toggles one node;
    /// Shift and Shift+Ctrl replace the selection with the range from the focused node to the
    /// clicked one. Early returns leave the focus unchanged.
    /// </summary>
    internal void ManageSelectionOnMouseDown(MouseEventArgs e, CustomTreeNodeElement element)
      {
      switch (oSelectionType)
        {
        case CustomTreeSelectionTypes.Single:
          Select(element.Node);
          break;

        case CustomTreeSelectionTypes.Multiple:
          if (Control.ModifierKeys == System.Windows.Forms.Keys.None)
            if (element.Node.Selected)
              {
              // Mark node as focused node
              SelectedNodes.FocusedNode = element.Node;
              return;
              }
            else
              {
              // New selection
              Select(element.Node, false);
              }

          if (Control.ModifierKeys == System.Windows.Forms.Keys.Control)
            {
            // A node may be added when it is already selected (and then toggled off), when it
            // allows multi-selection, or when nothing is selected yet.
            if (element.Node.Selected || element.Node.AllowMultiSelection || SelectedNodes.IsEmpty)
              {
              if (element.Node.Selected)
                element.Node.DeSelect();
              else
                {
                // Single node selection
                CustomTreeNodeCollection nodes = new CustomTreeNodeCollection();
                nodes.Add(element.Node);
                CancelableNodesArgs args = new CancelableNodesArgs(nodes);
                OnBeforeSelect(args);
                if (!args.Cancel && !args.TreeNodes.IsEmpty)
                  {
                  element.Node.SetSelection(true);
                  // The node that is stored is args.TreeNodes[0], which the filter or a
                  // BeforeSelect handler may have replaced.
                  oSelectedNodes.Add(args.TreeNodes[0]);
                  TriggerSelectionChanged(Canvas.Common.SelectionChangedType.Add, nodes);
                  }
                }
              }
            else
              return;
            }
          else
            if (Control.ModifierKeys == System.Windows.Forms.Keys.Shift || Control.ModifierKeys == (System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control))
              {
              CustomTreeNode start = SelectedNodes.FocusedNode;
              if (start == null)
                start = Nodes[0];
              // The range replaces the selection and is restricted to the current filter key. If
              // it fails, the focus stays where it was.
              if (!Select(start, element.Node, true, true))
                return;
              }
          break;
        }

      // if everything is fine and selection type is not disabled, set focused node
      if (oSelectionType != CustomTreeSelectionTypes.Disabled)
        SelectedNodes.FocusedNode = element.Node;
      }

    /// <summary>
    /// Unmarks every selected node and empties the list without raising SelectionChanged; the
    /// callers raise it. With resetSelectionFiler set, the filter is deactivated and dropped.
    /// Without it, the filter is told about each removed node and stays active.
    /// </summary>
    private void ClearSelectionHelper(bool resetSelectionFiler)
      {
      for (int i = 0; i < oSelectedNodes.Count; i++)
        oSelectedNodes[i].SetSelection(false);
      if (oSelectionFilter != null)
        if (resetSelectionFiler)
          {
          oSelectionFilter.Deactivate();
          oSelectionFilter = null;
          }
        else
          {
          for (int i = 0; i < oSelectedNodes.Count; i++)
            oSelectionFilter.RemovedFromSelection(oSelectedNodes[i]);
          }
      oSelectedNodes.Clear();
      }

    /// <summary>
    /// Adds one node to the selection without clearing it and without checking SelectionType. K_Up
    /// and K_Down use it for nodes that allow multi-selection. OnBeforeSelect may cancel the
    /// addition or empty the list.
    /// </summary>
    internal void SelectInternal(CustomTreeNode node)
      {
      if (node == null)
        return;

      CustomTreeNodeCollection nodes = new CustomTreeNodeCollection();
      nodes.Add(node);
      CancelableNodesArgs args = new CancelableNodesArgs(nodes);
      OnBeforeSelect(args);
      if (args.Cancel || args.TreeNodes.IsEmpty)
        return;

      node.SetSelection(true);
      oSelectedNodes.Add(args.TreeNodes[0]);
      TriggerSelectionChanged(Canvas.Common.SelectionChangedType.Add, nodes);
      }

    internal bool SelectInternal(CustomTreeNodeCollection nodes, bool restrictToFilter)
      {
      if (nodes == null)
        return false;

      // When restricted, and the selection is not empty and a filter is active, one node with
      // another filter key rejects the whole batch.
      if (restrictToFilter)
        if (oSelectedNodes.Count > 0 && oSelectionFilter != null)
          for (int i = 0; i < nodes.Count; i++)
            if (!oSelectionFilter.Key.Equals(nodes[i].SelectionFilter))
              return false;

      CancelableNodesArgs args = new CancelableNodesArgs(nodes);
      OnBeforeSelect(args);
      if (args.Cancel || args.TreeNodes.IsEmpty)
        return false;

      // oUpdating is raised around the loop, so any Trigger* call made by the per-node work
      // returns early and a single SelectionChanged follows.
      oUpdating = true;
      for (int i = nodes.Count - 1; i > -1; i--)
        {
        nodes[i].SetSelection(true);
        oSelectedNodes.Add(nodes[i]);
        }
      oUpdating = false;
      TriggerSelectionChanged(Canvas.Common.SelectionChangedType.Add, nodes);

      return true;
      }

    /// <summary>
    /// Converts between control client coordinates and row-local coordinates using the row's Y and
    /// X, cMargin and the horizontal scroll position. ConvertElementToTree applies the same offsets
    /// with the opposite sign. Example: row Y 42, X 17, scroll 0 and point (50, 50) give (31, 6).
    /// </summary>
    public Point ConvertTreeToElement(CustomTreeNodeElement e, Point p)
      {
      int y = p.Y - e.Y - cMargin;
      int x = p.X - e.X - HorizontalScrollbar.Scrollbar.CurrentPosition - cMargin;
      return new Point(x, y);
      }

    public Point ConvertTreeToElement(CustomTreeNodeElement e, int x, int y)
      {
      y = y - e.Y - cMargin;
      x = x - e.X - HorizontalScrollbar.Scrollbar.CurrentPosition - cMargin;
      return new Point(x, y);
      }

    public Point ConvertElementToTree(CustomTreeNodeElement e, Point p)
      {
      int y = p.Y + e.Y + cMargin;
      int x = p.X + e.X + HorizontalScrollbar.Scrollbar.CurrentPosition + cMargin;
      return new Point(x, y);
      }

    public Point ConvertElementToTree(CustomTreeNodeElement e, int x, int y)
      {
      y = y + e.Y + cMargin;
      x = x + e.X + HorizontalScrollbar.Scrollbar.CurrentPosition + cMargin;
      return new Point(x, y);
      }

    /// <summary>
    /// Hit test for the rows. It excludes the margin band, the bottom two pixels and any visible
    /// scrollbar, and it fails while the wait cursor is shown during a synchronous node load.
    /// </summary>
    private bool IsOverTree(Point p)
      {
      if (Cursor == Cursors.WaitCursor)
        return false;
      if (p.X < cMargin || p.X >= Width - cMargin || p.Y < cMargin || p.Y >= Height - 2)
        return false;
      if ((VerticalScrollbar != null && VerticalScrollbar.Visible && p.X - cMargin > VerticalScrollbar.Location.X) ||
          (HorizontalScrollbar != null && HorizontalScrollbar.Visible && p.Y - cMargin > HorizontalScrollbar.Location.Y))
        return false;
      return true;
      }

    /// <summary>
    /// Looser than IsOverTree: the whole control area counts, edges included, except any visible
    /// scrollbar.
    /// </summary>
    private bool IsOverControl(Point p)
      {
      if (Cursor == Cursors.WaitCursor)
        return false;
      if (p.X < 0 || p.X > Width || p.Y < 0 || p.Y > Height)
        return false;
      if ((VerticalScrollbar != null && VerticalScrollbar.Visible && p.X > VerticalScrollbar.Location.X) ||
          (HorizontalScrollbar != null && HorizontalScrollbar.Visible && p.Y > HorizontalScrollbar.Location.Y))
        return false;
      return true;
      }

    /// <summary>
    /// Invokes itself on the UI thread when needed. It raises leave for the first row whose
    /// implementation reports MouseOver, then resets oCurrElement to -1, so UpdateCurrentElement
    /// sees a change and raises enter for the row now under the cursor.
    /// </summary>
    private void UpdateCurrentElementUnderCursor()
      {
      if (InvokeRequired)
        {
        Invoke(new MethodInvoker(UpdateCurrentElementUnderCursor));
        return;
        }

      if (!Visible || ParentForm == null)
        return;
      Point p = PointToClient(Control.MousePosition);
      if (!IsOverControl(p))
        return;

      for (int i = 0; i < oElement.Count; i++)
        if (oElement[i].Implementation != null && oElement[i].Implementation.MouseOver)
          {
          OnMouseLeaveNode(new CustomTreeNodeArgs(oElement[i].Node), oElement[i]);
          break;
          }
      oCurrElement = -1;
      UpdateCurrentElement(p.X, p.Y);
      }

    /// <summary>
    /// Row index is floor(y / row height), capped at the last row, or -1 when the point is outside
    /// the rows. Example: row height 20 and y 45 give row 2. Leave and enter are raised only for
    /// enabled nodes, and the control repaints only when one of them fired. Element and index are
    /// both compared, because a rebuilt pool can hold a different element at the same index.
    /// </summary>
    private CustomTreeNodeElement UpdateCurrentElement(int x, int y)
      {
      int oldIndex = oCurrElement;
      CustomTreeNodeElement oldElement = null;
      if (oldIndex > -1 && oldIndex < oElement.Count)
        oldElement = oElement[oldIndex];

      int index = Math.Min(oElement.Count - 1, (int)Math.Floor(1f * y / oRowHeight));
      if (!IsOverTree(new Point(x, y)))
        index = -1;

      // new element
      CustomTreeNodeElement currElement = null;
      if (index > -1 && index < oElement.Count)
        currElement = oElement[index];

      // current element
      if ((oldElement != currElement) || (oldIndex != index))
        {
        bool repaint = false;
        if (oldElement != null && oldElement.Node != null && oldElement.Node.Enabled)
          {
          repaint = true;
          OnMouseLeaveNode(new CustomTreeNodeArgs(oldElement.Node), oldElement);
          }
        oCurrElement = index;
        if (currElement != null && currElement.Node != null && currElement.Node.Enabled)
          {
          repaint = true;
          OnMouseEnterNode(new CustomTreeNodeArgs(currElement.Node), currElement);
          }
        if (repaint)
          Invalidate();
        }

      return currElement;
      }
    #endregion

    #region Internal keyboard operations
    /// <summary>
    /// Public way into the keyboard dispatch in OnKeyDown.
    /// </summary>
    public void TriggerKeyDown(KeyEventArgs e)
      {
      OnKeyDown(e);
      }

    /// <summary>
    /// The target is found by stepping forward one node from the focused node (or the first
    /// top-level node), then up to oVisibleRowsCount - 3 more. It stops at the last visible node.
    /// Example: 10 rows move 8 nodes down. Without modifiers the target is selected and focused and
    /// shown at the bottom. With Shift the range is added to the selection, keeping what was
    /// already selected.
    /// </summary>
    internal void K_PageDown(KeyEventArgs e)
      {
      if (SelectionType == CustomTreeSelectionTypes.Disabled)
        return;

      if (Nodes.IsEmpty)
        return;

      CustomTreeNode start = SelectedNodes.FocusedNode;
      if (start == null)
        if (!Nodes.IsEmpty)
          start = Nodes[0];
      CustomTreeNode focused = start.NextVisibleNode;
      if (focused == null)
        return;

      int visibleRows = oVisibleRowsCount - 3;
      for (int i = 0; i != visibleRows; i++)
        {
        CustomTreeNode n = focused.NextVisibleNode;
        if (n == null)
          break;
        focused = n;
        }

      if (Control.ModifierKeys == System.Windows.Forms.Keys.None)
        {
        JumpTo(focused, ShowNodeType.Bottom);
        e.Handled = true;
        return;
        }

      if (SelectionType != CustomTreeSelectionTypes.Disabled && Control.ModifierKeys == System.Windows.Forms.Keys.Shift)
        {
        if (Select(start, focused, false, true))
          {
          SelectedNodes.FocusedNode = focused;
          Show(focused, ShowNodeType.Bottom);
          Invalidate(true);
          }
        e.Handled = true;
        }
      }

    /// <summary>
    /// Mirror of K_PageDown, moving up. It stops before the root node, which PrevVisibleNode can
    /// return for the first top-level node.
    /// </summary>
    internal void K_PageUp(KeyEventArgs e)
      {
      if (SelectionType == CustomTreeSelectionTypes.Disabled)
        return;
      if (Nodes.IsEmpty)
        return;
      CustomTreeNode start = SelectedNodes.FocusedNode;
      if (start == null)
        if (!Nodes.IsEmpty)
          start = Nodes[0];
      CustomTreeNode focused = start.PrevVisibleNode;
      if (focused == null || focused is CustomRootNode)
        return;

      int visibleRows = oVisibleRowsCount - 3;
      for (int i = 0; i != visibleRows; i++)
        {
        CustomTreeNode n = focused.PrevVisibleNode;
        if (n == null || n is CustomRootNode)
          break;
        focused = n;
        }

      if (Control.ModifierKeys == System.Windows.Forms.Keys.None)
        {
        JumpTo(focused, ShowNodeType.Top);
        e.Handled = true;
        return;
        }

      if (SelectionType != CustomTreeSelectionTypes.Disabled && Control.ModifierKeys == System.Windows.Forms.Keys.Shift)
        {
        if (Select(focused, start, false, true))
          {
          SelectedNodes.FocusedNode = focused;
          Show(focused, ShowNodeType.Top);
          Invalidate(true);
          }
        e.Handled = true;
        }
      }

    /// <summary>
    /// Selects and focuses the first top-level node and shows it at the top.
    /// </summary>
    internal void K_Home(KeyEventArgs e)
      {
      if (SelectionType == CustomTreeSelectionTypes.Disabled)
        return;
      if (Nodes.IsEmpty)
        return;

      if (Nodes.IsEmpty)
        return;

      JumpTo(Nodes[0], ShowNodeType.Top);
      e.Handled = true;
      }

    internal void K_End(KeyEventArgs e)
      {
      if (SelectionType == CustomTreeSelectionTypes.Disabled)
        return;
      if (Nodes.IsEmpty)
        return;

      if (Nodes.IsEmpty)
        return;

      // Nodes[Count - 1] is the last top-level node. If it is expanded, its children lie below it.
      JumpTo(Nodes[Nodes.Count-1], ShowNodeType.Bottom);
      e.Handled = true;
      }

    /// <summary>
    /// Without a focused node it jumps to the first top-level node. Without modifiers it moves
    /// selection and focus to the previous visible node. Shift or Shift+Ctrl extends the selection
    /// to that node instead.
    /// </summary>
    internal void K_Up(KeyEventArgs e)
      {
      if (SelectionType == CustomTreeSelectionTypes.Disabled)
        return;
      if (Nodes.IsEmpty)
        return;

      CustomTreeNode start = SelectedNodes.FocusedNode;
      if (start == null)
        if (!Nodes.IsEmpty)
          {
          JumpTo(Nodes[0], ShowNodeType.Top);
          e.Handled = true;
          return;
          }

      CustomTreeNode focused = start.PrevVisibleNode;
      if (focused == null || focused is CustomRootNode)
        return;

      if (Control.ModifierKeys == System.Windows.Forms.Keys.None)
        {
        JumpTo(focused, ShowNodeType.Top);
        e.Handled = true;
        return;
        }

      if ((SelectionType != CustomTreeSelectionTypes.Disabled && Control.ModifierKeys == System.Windows.Forms.Keys.Shift) ||
         Control.ModifierKeys == (System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control))
        {
        // Assume success so that if we are in the context of group selection we do not break it 
        // if there is an issue with filter selection
        bool success = true;
        // A node that is already selected is deselected first, so adding it again goes through
        // OnBeforeSelect once more.
        if (focused.Selected)
          focused.DeSelect();
        // Nodes that allow multi-selection are added to the existing selection. Any other node
        // replaces it, restricted to the current filter key, and only that path can report
        // failure.
        if (focused.AllowMultiSelection)
          SelectInternal(focused);
        else
          success = Select(focused, true);
        e.Handled = true;

        if (success)
          {
          SelectedNodes.FocusedNode = focused;
          Show(focused, ShowNodeType.Top);
          Invalidate(true);
          }
        }
      }

    /// <summary>
    /// Mirror of K_Up for the next visible node, shown at the bottom.
    /// </summary>
    internal void K_Down(KeyEventArgs e)
      {
      if (SelectionType == CustomTreeSelectionTypes.Disabled)
        return;
      if (Nodes.IsEmpty)
        return;

      CustomTreeNode start = SelectedNodes.FocusedNode;
      if (start == null)
        if (!Nodes.IsEmpty)
          {
          JumpTo(Nodes[0], ShowNodeType.Top);
          e.Handled = true;
          return;
          }

      CustomTreeNode focused = start.NextVisibleNode;
      if (focused == null)
        return;

      if (Control.ModifierKeys == System.Windows.Forms.Keys.None)
        {
        JumpTo(focused, ShowNodeType.Bottom);
        e.Handled = true;
        return;
        }

      if ((SelectionType != CustomTreeSelectionTypes.Disabled && Control.ModifierKeys == System.Windows.Forms.Keys.Shift) ||
         Control.ModifierKeys == (System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control))
        {
        // Assume success so that if we are in the context of group selection we do not break it 
        // if there is an issue with filter selection
        bool success = true;
        if (focused.Selected)
          focused.DeSelect();
        if (focused.AllowMultiSelection)
          SelectInternal(focused);
        else
          success = Select(focused, true);
        e.Handled = true;

        if (success)
          {
          SelectedNodes.FocusedNode = focused;
          Invalidate(true);
          Show(focused, ShowNodeType.Bottom);
          }
        }
      }

    /// <summary>
    /// An expanded node collapses. Otherwise the focus moves to the parent, unless the parent is
    /// the root. Only plain Left is handled.
    /// </summary>
    internal void K_Left(KeyEventArgs e)
      {
      if (SelectionType == CustomTreeSelectionTypes.Disabled)
        return;
      if (Nodes.IsEmpty)
        return;

      CustomTreeNode focused = SelectedNodes.FocusedNode;
      if (focused == null)
        if (!Nodes.IsEmpty)
          focused = Nodes[0];

      if (Control.ModifierKeys == System.Windows.Forms.Keys.None)
        {
        if (focused.IsExpanded)
          {
          focused.Collapse();
          e.Handled = true;
          return;
          }

        // If parent is root, our node is top node and we should not select root.
        if (!(focused.Parent is CustomRootNode))
          {
          focused = focused.Parent;
          JumpTo(focused, ShowNodeType.Top);
          e.Handled = true;
          }
        }
      }

    /// <summary>
    /// A childless node that shows no expansion indicator is ignored. A collapsed node is expanded,
    /// which may load children through a reader. An expanded node moves the focus to its first
    /// child.
    /// </summary>
    internal void K_Right(KeyEventArgs e)
      {
      if (SelectionType == CustomTreeSelectionTypes.Disabled)
        return;
      if (Nodes.IsEmpty)
        return;

      CustomTreeNode focused = SelectedNodes.FocusedNode;
      if (focused == null)
        if (!Nodes.IsEmpty)
          focused = Nodes[0];

      if (!focused.HasNodes)
        if (!focused.ShowExpansionIndicator)
          return;

      if (Control.ModifierKeys == System.Windows.Forms.Keys.None)
        {
        if (!focused.IsExpanded)
          {
          focused.Expand();
          e.Handled = true;
          return;
          }
        if (focused.HasNodes)
          {
          focused = focused.Nodes[0];
          JumpTo(focused, ShowNodeType.Bottom);
          e.Handled = true;
          }
        }
      }

    /// <summary>
    /// Jumps to the parent of the focused node, or does nothing for top-level nodes.
    /// </summary>
    internal void K_Backspace(KeyEventArgs e)
      {
      if (SelectionType == CustomTreeSelectionTypes.Disabled)
        return;
      if (Nodes.IsEmpty)
        return;

      CustomTreeNode focused = SelectedNodes.FocusedNode;
      if (focused == null)
        if (!Nodes.IsEmpty)
          focused = Nodes[0];

      CustomTreeNode parent = focused.Parent;
      if (parent is CustomRootNode)
        return;

      if (Control.ModifierKeys == System.Windows.Forms.Keys.None)
        {
        JumpTo(parent, ShowNodeType.Top);
        e.Handled = true;
        }
      }

    /// <summary>
    /// Type-ahead search. Starting after the focused node, it looks through the visible nodes for
    /// the first caption whose first character matches the key, ignoring case. It wraps from the
    /// end to the first top-level node and stops when it comes back to the focus. Example: focus on
    /// "Beta", key A: the search runs past Beta, wraps and finds "Alpha".
    /// </summary>
    internal void K_Chars(KeyEventArgs e)
      {
      // If handling of keyboard characters is disabled, bail out.
      if (HandleKeyboardCharacters == false)
        return;
      // No selection allowed
      if (SelectionType == CustomTreeSelectionTypes.Disabled)
        return;
      if (Nodes.IsEmpty)
        return;

      CustomTreeNode focused = SelectedNodes.FocusedNode;
      if (focused == null)
        if (!Nodes.IsEmpty)
          focused = Nodes[0];
      if (focused == null)
        return;

      // For letters and digits the Keys code equals the uppercase character code, so the cast
      // gives the typed character.
      char key = Char.ToUpper((char)e.KeyValue);
      CustomTreeNode node = focused.NextVisibleNode;
      while (true)
        {
        if (node == null)
          node = Nodes[0];
        if (node == focused)
          {
          node = null;
          break;
          }
        if (node.Caption != null && node.Caption.Length > 0)
          {
          char nodeKey = Char.ToUpper(node.Caption[0]);
          if (key == nodeKey)
            break;
          }
        node = node.NextVisibleNode;
        }
      if (node != null)
        {
        e.Handled = true;
        JumpTo(node, ShowNodeType.Middle);
        }
      }

    /// <summary>
    /// Builds the context menu from the active selection filter. It needs a focused node, the
    /// internal menu manager and an active filter. The key counts as handled even when the menu is
    /// empty.
    /// </summary>
    internal void K_ContextMenu(KeyEventArgs e)
      {
      CustomTreeNode focused = SelectedNodes.FocusedNode;
      if (focused  != null && UseInternalMenuManager && SelectionFilter != null)
        {
        PrismCustomContextMenuItems menu = oMenuManager.GenerateMenu(SelectionFilter);
        if (!menu.IsEmpty)
          OnMenuGenerated(new CustomMenuArgs(menu));
        e.Handled = true;
        }
      }
    #endregion

    #region Public methods
    /// <summary>
    /// Filters every top-level node inside one update, so EndUpdate lays out the rows only once.
    /// </summary>
    public void Filter(string term)
      {
      _filterTerm = term;
      BeginUpdate();
      foreach (CustomTreeNode node in oRoot.Nodes)
        node.Filter(term, false);
      EndUpdate();
      }

    /// <summary>
    /// Only top-level nodes that have children and are expanded get CollapseAll. It is batched in
    /// one update.
    /// </summary>
    public void CollapseAll()
      {
      if (Nodes.IsEmpty)
        return;
      BeginUpdate();
      for (int index = 0; index < Nodes.Count; ++index)
        if (Nodes[index].HasNodes && Nodes[index].IsExpanded)
          Nodes[index].CollapseAll();
      EndUpdate();
      }

    /// <summary>
    /// Not counted: nested calls do not stack, and the first EndUpdate ends the update. Show and
    /// OnBeforeNodeExpand check whether an update is already running for this reason.
    /// </summary>
    public void BeginUpdate()
      {
      oUpdating = true;
      }

    /// <summary>
    /// Invokes itself on the UI thread when needed. oUpdating is cleared first, so the refresh
    /// calls below are not skipped by their own update checks.
    /// </summary>
    public void EndUpdate()
      {
      if (InvokeRequired)
        {
        Invoke(new MethodInvoker(EndUpdate));
        return;
        }

      oUpdating = false;

      // Selection changes made during the update raised no OnSelectionChanged, so the filter for
      // an empty selection is dropped here.
      if (SelectedNodes.IsEmpty)
        {
        // Remove previous selection filter
        if (oSelectionFilter != null)
            oSelectionFilter.Deactivate();
        oSelectionFilter = null;
        }
      // Order matters: pending caption widths, then the maximum width, then scroll size and rows,
      // then hover.
      UpdateWidthForWaitingNodes();
      UpdateVisibleNodesWidth();
      UpdateVisibleNodesWithScrollbars();
      UpdateCurrentElementUnderCursor();
      }

    #region ByKey
    /// <summary>
    /// False when no key was ever registered, because the table is created only on first use.
    /// </summary>
    public bool ContainsKey(object key)
      {
      if (oKeys == null)
        return false;

      return oKeys.ContainsKey(key);
      }

    public CustomTreeNode GetNodeByKey(object key)
      {
      if (!ContainsKey(key))
        return null;
      return oKeys[key] as CustomTreeNode;
      }
    #endregion

    #region Find
    /// <summary>
    /// Depth-first search, parent before children, over every node including collapsed and filtered
    /// ones. Each caption is compared with string.Equals, which is case-sensitive and ordinal. The
    /// first match wins.
    /// </summary>
    public CustomTreeNode Find(string text)
      {
      CustomTreeNode n;
      for (int i = 0; i < oRoot.Nodes.Count; i++)
        {
        n = Find(oRoot.Nodes[i], text);
        if (n != null)
          return n;
        }
      return null;
      }

    public CustomTreeNode Find(CustomTreeNode parent, string text)
      {
      if (parent.Caption.Equals(text))
        return parent;
      CustomTreeNode n;
      for (int i = 0; i < parent.Nodes.Count; i++)
        {
        n = Find(parent.Nodes[i], text);
        if (n != null)
          return n;
        }
      return null;
      }
    #endregion
    #endregion

    #region Public properties
    public bool HandleKeyboardCharacters { get; set; }

    public bool AutoVScrollOnDrag
      {
      get { return _autoVScrollOnDrag; }
      set { _autoVScrollOnDrag = value; }
      }

    public bool DrawUnfocusedSelection
      {
      get { return _drawUnfocusedSelection; }
      set { _drawUnfocusedSelection = value; }
      }

    public bool ShowDragIndication
      {
      get { return _showDragIndication; }
      set { _showDragIndication = value; }
      }

    /// <summary>
    /// True zeroes the scroll width. False measures every visible caption again and recomputes the
    /// width. The scrollbars take the new width at the next UpdateVisibleNodesWithScrollbars or
    /// layout rebuild.
    /// </summary>
    public bool DisableHorizontalScrolling
      {
      get { return oDisableHorizontalScrolling; }
      set
        {
        oDisableHorizontalScrolling = value;
        if (value)
          oMaxWidth = 0;
        else
          {
          RecalculateAllVisibleNodesWidth();
          UpdateVisibleNodesWidth();
          }
        }
      }

    [Browsable(false)]
    public CustomTreeMenuManager MenuManager
      {
      get { return oMenuManager; }
      }

    [Browsable(false)]
    public bool UseInternalMenuManager
      {
      get { return oUseInternalMenuManager; }
      set { oUseInternalMenuManager = value; }
      }

    [Browsable(false)]
    public bool WasDisposed
      {
      get { return oIsDisposed; }
      }

    [Browsable(false)]
    public ISelectionFilter SelectionFilter
      {
      get { return oSelectionFilter; }
      }

    [Browsable(false)]
    public ISelectionFilterCollection SelectionFilters
      {
      get { return oSelectionFilters; }
      }

    [Browsable(false)]
    public IDataReaderCollection Readers
      {
      get { return oReaders; }
      }

    [Browsable(false)]
    public CustomTreeNode this[string key]
      {
      get
        {
        if (!ContainsKey(key))
          return null;
        return Keys[key] as CustomTreeNode;
        }
      }

    [Browsable(false)]
    public ICustomTreeNodeImplementation Implementation
      {
      get { return oImplementation; }
      // The layout is rebuilt first, because that recreates the pool elements. Each new element
      // then gets its own clone, so rows do not share implementation state.
      set
        {
        oImplementation = value;
        UpdateVisibleNodesLayout();
        if (value != null)
          for (int i = 0; i < oElement.Count; i++)
            oElement[i].UpdateDefaultImplementation(value.Clone() as ICustomTreeNodeImplementation);
        }
      }

    [Browsable(false)]
    public CustomSelectedNodes SelectedNodes
      {
      get { return oSelectedNodes; }
      }

    /// <summary>
    /// Setting it repaints. The next mouse move over the control clears it.
    /// </summary>
    [Browsable(false)]
    public CustomTreeNode HighlightedNode
      {
      get { return oHighlightedNode; }
      set
        {
        oHighlightedNode = value;
        Invalidate();
        }
      }

    [Browsable(false)]
    public CustomTreeNode CurrentNodeUnderCursor
      {
      get
        {
        if (oCurrElement < 0)
          return null;
        if (oCurrElement >= oElement.Count)
          return null;
        CustomTreeNodeElement element = oElement[oCurrElement];
        return element.Node;
        }
      }

    [Browsable(false)]
    public int RowHeight
      {
      get { return oRowHeight; }
      // Values below 1 throw. A full layout rebuild follows, because element Y positions are fixed
      // when the elements are created.
      set
        {
        if (value < 1)
          throw new ArgumentException("Illegal row height");
        oRowHeight = value;
        UpdateVisibleNodesLayout();
        if (!oUpdating)
          Invalidate();
        }
      }

    [Browsable(false)]
    public CustomTreeNodes Nodes
      {
      get { return oRoot.Nodes; }
      }

    [Browsable(false)]
    public bool Updating
      {
      get { return oUpdating; }
      }

    [DefaultValue(17)]
    [Category("Common")]
    [Description("horizontal margin between a parent node and it's children")]
    public int HorizontalNodeMargin
      {
      get { return oHorizontalNodeMargin; }
      set { oHorizontalNodeMargin = value; }
      }

    [Description("Selection type used by the CustomTree")]
    [Category("Common")]
    [DefaultValue(CustomTreeSelectionTypes.Multiple)]
    public CustomTreeSelectionTypes SelectionType
      {
      get { return oSelectionType; }
      set { oSelectionType = value; }
      }

    [Category("Common")]
    [DefaultValue(true)]
    [Description("Indicate whether to allow a node Drag procedure ")]
    public bool AllowDragOut
      {
      get { return oAllowDragOut; }
      set { oAllowDragOut = value; }
      }

    [Description("Path seperator used by the tree for string representation of tree heirarchy")]
    [DefaultValue("\\")]
    [Category("Common")]
    public string PathSeparator
      {
      get { return oPathSeparator; }
      set { oPathSeparator = value; }
      }

    [Category("Common")]
    [Description("Set ImageList used by the Tree")]
    public Canvas.Common.ImageList ImageList
      {
      get { return oImageList; }
      set { oImageList = value; }
      }
    #endregion

    #region Public methods
    public override void ResetBackColor()
      {
      BackColor = Color.White;
      }

    /// <summary>
    /// Replaces the list with a new empty ImageList.
    /// </summary>
    public void ResetImageLits()
      {
      ImageList = new Canvas.Common.ImageList();
      }
    #endregion

    #region Events
    public event CustomMenuHandler MenuGenerated;

    protected void OnMenuGenerated(CustomMenuArgs e)
      {
      if (MenuGenerated != null)
        MenuGenerated(this, e);
      }

    public event CustomTreeNodeDragHandler DragDropOnNode;

    protected void OnDragDropOnNode(CustomTreeNodeDragArgs e)
      {
      if (DragDropOnNode != null)
        DragDropOnNode(this, e);
      }

    public event CustomTreeNodeDragHandler DragOverNode;

    /// <summary>
    /// Sets the drop bar position and drives drag auto-scroll. Over an empty row, the target moves
    /// up to the nearest row that holds a node and is marked as after it. Example: row height 20,
    /// nodes in rows 0 to 2, cursor in row 5: the target is row 2, with the bar at 3 * 20 - 1 = 59.
    /// Over a node row, the bar sits at the top of that row, never above cMargin. Returns true
    /// unless a handler cancelled.
    /// </summary>
    protected bool OnDragOverNode(CustomTreeNodeDragArgs e, Point mousePos)
      {
      if (!oDraggingOver)
        oDraggingOver = true;
      int yCoordinate = -1;
      if (oCurrElement > -1)
        {
        if (oElement[oCurrElement].Node == null)
          {
          if (AutoVScrollOnDrag)
            {
            if (CanScroll)
              {
              // Over an empty row the scroll timer runs whenever scrolling is possible, with the
              // latest mouse position in Tag for the tick handler.
              _dragScrollTimer.Tag = mousePos;
              if (!_dragScrollTimer.Enabled)
                _dragScrollTimer.Restart();
              }
            else
              _dragScrollTimer.Stop();
            }
          int n = oCurrElement;
          while (n > 0 && oElement[n].Node == null)
            {
            n--;
            e.SetBefore(false);
            e.SetNode(oElement[n].Node);
            yCoordinate = ((n + 1) * oRowHeight) - 1;
            }
          }
        else
          {
          yCoordinate = Math.Max(cMargin, (oCurrElement * oRowHeight) - 1);
          if (AutoVScrollOnDrag)
            {
            if (CanScroll)
              {
              // Over a node row it only auto-scrolls within half a row of the top or bottom edge.
              // Example: row height 20 means within 10 pixels.
              if (mousePos.Y <= oRowHeight / 2 || mousePos.Y >= CustomClientSize.Height - oRowHeight / 2)
                {
                _dragScrollTimer.Tag = mousePos;
                if (!_dragScrollTimer.Enabled)
                  _dragScrollTimer.Restart();
                }
              else
                _dragScrollTimer.Stop();
              }
            else
              _dragScrollTimer.Stop();
            }
          }
        }
      if (yCoordinate != oDragOverYCoordinate)
        oDragOverYCoordinate = yCoordinate;
      if (DragOverNode != null)
        DragOverNode(this, e);

      return !e.Cancel;
      }

    public event CustomTreeNodeCancelableHandler BeforeDragStart;

    /// <summary>
    /// Disabled or non-draggable nodes never start a drag. The default payload is the node. The
    /// active filter's drag command can replace it, and BeforeDragStart handlers can cancel or
    /// replace it again. A null payload also cancels.
    /// </summary>
    protected virtual void OnBeforeDragStart(CustomTreeNodeCancelableArgs e)
      {
      if (!e.TreeNode.AllowDrag)
        return;
      if (!e.TreeNode.Enabled)
        return;

      // Default generated data
      e.GeneratedData = e.TreeNode;
      // Attempt to override with Selection filter provided data, preserving custom default if SF does not support it
      if (SelectionFilter != null && SelectionFilter.CurrentDragCommand != null)
        e.GeneratedData = SelectionFilter.CurrentDragCommand.Execute(SelectionFilter);
      if (BeforeDragStart != null)
        BeforeDragStart(this, e);
      if (!e.Cancel && e.GeneratedData != null)
        {
        // Hover and press state are reset before DoDragDrop, which blocks until the drag ends, so
        // no stale row state is left afterwards.
        if (oCurrElement > -1 && oCurrElement < oElement.Count)
          {
          var element = oElement[oCurrElement];
          if (element.Node != null && element.Node.Enabled)
            OnMouseLeaveNode(new CustomTreeNodeArgs(element.Node), element);
          oCurrElement = -1;
          }
        oCurrMouseDownElement = -1;
        _mouseDownPoint = _OutOfBoundsPoint;
        DoDragDrop(e.GeneratedData, DragDropEffects.All);
        }
      }

    public event CustomTreeSelectionChangedHandler SelectionChanged;

    /// <summary>
    /// An empty selection drops the active filter before handlers run, so handlers see
    /// SelectionFilter as null.
    /// </summary>
    protected virtual void OnSelectionChanged(CustomTreeSelectionChangedArgs e, CustomTreeNodeCollection previousSelection)
      {
      if (SelectedNodes.IsEmpty)
        {
        if (oSelectionFilter != null)
          oSelectionFilter.Deactivate();
        oSelectionFilter = null;
        }

      if (SelectionChanged != null)
        SelectionChanged(this, e);
      }

    public event CancelableNodesHandler BeforeSelect;

    /// <summary>
    /// Chooses the active filter only when nothing is selected or none is active. The key comes
    /// from the first candidate's SelectionFilter, if that key is registered in SelectionFilters;
    /// moving to another key deactivates the old filter, and an unregistered or null key leaves no
    /// filter. Example: empty selection, first candidate with a registered key: that key's filter
    /// becomes active. The filter may then edit the candidate list before BeforeSelect handlers
    /// run.
    /// </summary>
    protected virtual void OnBeforeSelect(CancelableNodesArgs e)
      {
      if (!e.TreeNodes.IsEmpty)
        {
        if (SelectedNodes.IsEmpty || oSelectionFilter == null)
          {
          if (e.TreeNodes[0].SelectionFilter != null && oSelectionFilters.Contains(e.TreeNodes[0].SelectionFilter))
            {
            if (oSelectionFilter != null && !e.TreeNodes[0].SelectionFilter.Equals(oSelectionFilter.Key))
              oSelectionFilter.Deactivate();
            oSelectionFilter = oSelectionFilters[e.TreeNodes[0].SelectionFilter];
            }
          else
            {
            if (oSelectionFilter != null)
              oSelectionFilter.Deactivate();
            oSelectionFilter = null;
            }
          }
        if (oSelectionFilter != null)
          oSelectionFilter.FilterSelection(SelectedNodes, e.TreeNodes);
        }
      if (BeforeSelect != null)
        BeforeSelect(this, e);
      }

    public event CustomTreeNodeHandler DragLeaveNode;

    protected void OnDragLeaveNode(CustomTreeNodeArgs e)
      {
      if (DragLeaveNode != null)
        DragLeaveNode(this, e);
      }

    public event CustomTreeNodeHandler DragEnterNode;

    protected void OnDragEnterNode(CustomTreeNodeArgs e)
      {
      if (DragEnterNode != null)
        DragEnterNode(this, e);
      }

    public event CustomTreeNodeHandler MouseEnterNode;

    /// <summary>
    /// The row implementation is notified before the public handlers, for both enter and leave.
    /// </summary>
    protected virtual void OnMouseEnterNode(CustomTreeNodeArgs e, CustomTreeNodeElement element)
      {
      element.Implementation.TriggerMouseEnter(EventArgs.Empty);
      if (MouseEnterNode != null)
        MouseEnterNode(this, e);
      }

    public event CustomTreeNodeHandler MouseLeaveNode;

    protected virtual void OnMouseLeaveNode(CustomTreeNodeArgs e, CustomTreeNodeElement element)
      {
      element.Implementation.TriggerMouseLeave(EventArgs.Empty);
      if (MouseLeaveNode != null)
        MouseLeaveNode(this, e);
      }

    public event CustomTreeNodeMouseHandler MouseDownOnNode;

    /// <summary>
    /// The implementation's return value cancels selection handling: OnMouseDown skips
    /// ManageSelectionOnMouseDown when it is true.
    /// </summary>
    protected bool OnMouseDownOnNode(CustomTreeNodeMouseArgs e, CustomTreeNodeElement element)
      {
      bool cancel = element.Implementation.TriggerMouseDown(e);
      if (MouseDownOnNode != null)
        MouseDownOnNode(this, e);
      Invalidate(RectangleFromElement(oCurrElement));
      return cancel;
      }

    public event CustomTreeNodeMouseHandler MouseMoveOnNode;

    protected void OnMouseMoveOnNode(CustomTreeNodeMouseArgs e, CustomTreeNodeElement element)
      {
      element.Implementation.TriggerMouseMove(e);
      if (MouseMoveOnNode != null)
        MouseMoveOnNode(this, e);
      }

    public event CustomTreeNodeMouseHandler MouseUpOnNode;

    protected virtual void OnMouseUpOnNode(CustomTreeNodeMouseArgs e, CustomTreeNodeElement element)
      {
      element.Implementation.TriggerMouseUp(e);
      if (MouseUpOnNode != null)
        MouseUpOnNode(this, e);

      // A single right click without Alt shows the filter's context menu, when the internal
      // manager is in use and a filter is active.
      if (((Control.ModifierKeys & System.Windows.Forms.Keys.Alt) == 0) && ((e.Button == MouseButtons.Right) && (e.Clicks == 1)) &&
           UseInternalMenuManager && SelectionFilter != null)
        {
        PrismCustomContextMenuItems menu = oMenuManager.GenerateMenu(SelectionFilter);
        if (!menu.IsEmpty)
          OnMenuGenerated(new CustomMenuArgs(menu));
        }
      }

    public event CustomTreeNodeMouseHandler NodeClick;

    protected void OnNodeClick(CustomTreeNodeMouseArgs e, CustomTreeNodeElement element)
      {
      element.Implementation.TriggerMouseClick(e);
      if (NodeClick != null)
        NodeClick(this, e);
      Invalidate(RectangleFromElement(oCurrElement));
      }

    public event CustomTreeNodeMouseHandler NodeDoubleClick;

    protected void OnNodeDoubleClick(CustomTreeNodeMouseArgs e, CustomTreeNodeElement element)
      {
      if (NodeDoubleClick != null)
        NodeDoubleClick(this, e);
      Invalidate(RectangleFromElement(oCurrElement));
      }

    public event CustomTreeNodeHandler BeforeNodeExpand;

    /// <summary>
    /// Loads children on demand, only when the node has none and a reader is registered under its
    /// ReaderKey. An asynchronous reader gets the callback and returns at once. A synchronous
    /// reader fills the node inside an update with the wait cursor shown; the wait cursor also
    /// makes the hit tests fail. The cursor is restored in finally even if the reader throws, and
    /// EndUpdate runs only if this call started the update.
    /// </summary>
    protected void OnBeforeNodeExpand(CustomTreeNodeArgs e, EventHandler callback)
      {
      if (e.TreeNode.Nodes.Count == 0 && e.TreeNode.ReaderKey != null && Readers.Contains(e.TreeNode.ReaderKey))
        {
        IDataReader reader = Readers[e.TreeNode.ReaderKey];
        if (reader.Asynch)
          reader.CreateNodes(e.TreeNode, callback);
        else
          {
          bool alreadyUpdating = oUpdating;
          if (!alreadyUpdating)
            BeginUpdate();
          Cursor = Cursors.WaitCursor;
          try
            {
            reader.CreateNodes(e.TreeNode, null);
            }
          finally
            {
            Cursor = Cursors.Default;
            if (!alreadyUpdating)
              EndUpdate();
            }
          }
        }

      if (BeforeNodeExpand != null)
        BeforeNodeExpand(this, e);
      }

    public event CustomTreeNodeHandler AfterNodeExpand;

    protected void OnAfterNodeExpand(CustomTreeNodeArgs e)
      {
      if (AfterNodeExpand != null)
        AfterNodeExpand(this, e);
      }

    public event CustomTreeNodeHandler BeforeNodeCollapse;

    protected void OnBeforeNodeCollapse(CustomTreeNodeArgs e)
      {
      if (BeforeNodeCollapse != null)
        BeforeNodeCollapse(this, e);
      }

    public event CustomTreeNodeHandler AfterNodeCollapse;

    protected void OnAfterNodeCollapse(CustomTreeNodeArgs e)
      {
      if (AfterNodeCollapse != null)
        AfterNodeCollapse(this, e);
      }
    #endregion

    #region Public operational methods
    /// <summary>
    /// Null ends default to the first top-level node, and equal ends select a single node. The ends
    /// are put in order with IsAfter. The walk then follows NextVisibleNode from start to end, so
    /// end must be reachable that way. Example: start C and end A are swapped, and the walk covers
    /// A, B, C. Only nodes that allow multi-selection are collected. Under restriction, a node with
    /// a different non-null filter key aborts the whole call.
    /// </summary>
    public bool Select(CustomTreeNode start, CustomTreeNode end, bool clearSelection, bool restrictToFilter)
      {
      if (SelectionType == CustomTreeSelectionTypes.Disabled)
        return false;
      if (Nodes.IsEmpty)
        return false;

      if (start == null)
        start = Nodes[0];
      if (end == null)
        end = Nodes[0];
      if (start == end)
        return Select(start, restrictToFilter);

      if (start.IsAfter(end))
        {
        CustomTreeNode temp = start;
        start = end;
        end = temp;
        }

      CustomTreeNodeCollection nodes = new CustomTreeNodeCollection();
      for (CustomTreeNode node = start; node != end; node = node.NextVisibleNode)
        {
        if (restrictToFilter)
          if (oSelectionFilter != null && node.SelectionFilter != null && !oSelectionFilter.Key.Equals(node.SelectionFilter))
            return false;

        if (node.AllowMultiSelection)
          nodes.Add(node);
        }
      if (restrictToFilter)
        if (oSelectionFilter != null && end.SelectionFilter != null && !oSelectionFilter.Key.Equals(end.SelectionFilter))
          return false;

      if (end.AllowMultiSelection)
        nodes.Add(end);
      if (nodes.Count == 0)
        return false;

      // clearSelection chooses between replacing the selection and adding to it.
      if (clearSelection)
        return Select(nodes, restrictToFilter);
      return SelectInternal(nodes, restrictToFilter);
      }

    /// <summary>
    /// Expands every collapsed ancestor and scrolls only when the node is not in the row pool or
    /// its row reaches the bottom of the client area. The last EndUpdate reloads the rows from the
    /// new scroll position. A null node throws.
    /// </summary>
    public void Show(CustomTreeNode node, ShowNodeType type)
      {
      if (node == null)
        throw Exceptions.NullReference("node ");

      bool alreadyUpdating = oUpdating;
      if (!alreadyUpdating)
        BeginUpdate();

      CustomTreeNode[] path = node.GetRootPath();
      bool expanded = false;
      // Index 0 of the root path is skipped and never expanded.
      for (int index = 1; index < path.Length; index++)
        if (!path[index].IsExpanded)
          {
          expanded = true;
          path[index].Expand();
          }
      // Ending and restarting the update flushes the new expansion into the rows, so
      // GetElementByNode sees the current layout.
      if (expanded)
        {
        EndUpdate();
        BeginUpdate();
        }

      CustomTreeNodeElement element = GetElementByNode(node);
      if (element == null || element.Y + oRowHeight >= CustomClientSize.Height)
        {
        // Top puts the node in the first row, Middle near the middle and Bottom in the last full
        // row. Example Bottom: GlobalIndex 40, 10 full rows and 11 visible rows give topIndex 31.
        // The value is clamped to 0 to MaximumVScroll and negated as the scroll position. Without
        // a vertical scrollbar it is reset to 0.
        topIndex = node.GlobalIndex;
        if (type == ShowNodeType.Bottom)
          {
          topIndex -= (oFullVisibleRowsCount - 1);
          if (oFullVisibleRowsCount == oVisibleRowsCount)
            ++topIndex;
          }
        else
          if (type == ShowNodeType.Middle)
            topIndex -= oVisibleRowsCount / 2;

        if (VerticalScrollbar != null && VerticalScrollbar.Visible)
          {
          int value = -Math.Max(0, Math.Min(topIndex, MaximumVScroll));
          CustomScrollPosition = new Point(CustomScrollPosition.X, value);
          }
        else
          topIndex = 0;
        }

      if (!alreadyUpdating)
        EndUpdate();
      }

    /// <summary>
    /// Shows the node, replaces the selection with it without filter restriction, and focuses it
    /// unless selection is disabled.
    /// </summary>
    public void JumpTo(CustomTreeNode node, ShowNodeType type)
      {
      Show(node, type);
      Select(node, false);
      if (SelectionType != CustomTreeSelectionTypes.Disabled)
        SelectedNodes.FocusedNode = node;
      }

    /// <summary>
    /// A null key or an unknown key throws.
    /// </summary>
    public void JumpTo(string key, ShowNodeType type)
      {
      if (key == null)
        throw Exceptions.NullReference("key");
      if (!ContainsKey(key))
        throw KeyNotFoundException.Generate(key);
      JumpTo(this[key], type);
      }

    /// <summary>
    /// Does nothing for an empty selection, so no Clear event is raised. Otherwise the filter is
    /// deactivated.
    /// </summary>
    public void ClearSelection()
      {
      if (oSelectedNodes.IsEmpty)
        return;
      ClearSelectionHelper(true);
      TriggerSelectionChanged(Canvas.Common.SelectionChangedType.Clear, new CustomTreeNodeCollection());
      }

    public bool Select(CustomTreeNode node)
      {
      return Select(node, false);
      }

    /// <summary>
    /// A non-empty selection is replaced, and the event type is Change instead of Add. When the
    /// filter key differs and the call is restricted, it returns false and the selection stays as
    /// it was. Otherwise the old filter is deactivated, so OnBeforeSelect picks a new one. The
    /// clearing happens before OnBeforeSelect, so a BeforeSelect cancel leaves the selection empty
    /// and raises no event.
    /// </summary>
    public bool Select(CustomTreeNode node, bool restrictToFilter)
      {
      if (SelectionType == CustomTreeSelectionTypes.Disabled)
        return false;
      if (node == null)
        return false;

      Canvas.Common.SelectionChangedType type = Canvas.Common.SelectionChangedType.Add;
      if (oSelectedNodes.Count > 0)
        {
        var filterKeyChange = oSelectionFilter != null && !oSelectionFilter.Key.Equals(node.SelectionFilter);
        if (filterKeyChange)
          if (restrictToFilter)
            return false;

        ClearSelectionHelper(filterKeyChange);
        type = Canvas.Common.SelectionChangedType.Change;
        }
      CustomTreeNodeCollection nodes = new CustomTreeNodeCollection();
      nodes.Add(node);
      CancelableNodesArgs args = new CancelableNodesArgs(nodes);
      OnBeforeSelect(args);
      if (args.Cancel || args.TreeNodes.IsEmpty)
        return false;

      node.SetSelection(true);
      oSelectedNodes.Add(args.TreeNodes[0]);
      TriggerSelectionChanged(type, nodes);
      return true;
      }

    /// <summary>
    /// Same as the single-node overload, except that any node whose key differs from the active
    /// filter counts as a key change.
    /// </summary>
    public bool Select(CustomTreeNodeCollection nodes, bool restrictToFilter)
      {
      if (SelectionType == CustomTreeSelectionTypes.Disabled)
        return false;
      if (nodes == null)
        return false;

      Canvas.Common.SelectionChangedType type = Canvas.Common.SelectionChangedType.Add;
      if (oSelectedNodes.Count > 0)
        {
        bool filterKeyChange = false;
        if (oSelectionFilter != null)
          for (int i = 0; i < nodes.Count; i++)
            if (!oSelectionFilter.Key.Equals(nodes[i].SelectionFilter))
              {
              filterKeyChange = true;
              break;
              }
        if (filterKeyChange)
          if (restrictToFilter)
            return false;
        type = Canvas.Common.SelectionChangedType.Change;
        ClearSelectionHelper(filterKeyChange);
        }

      CancelableNodesArgs args = new CancelableNodesArgs(nodes);
      OnBeforeSelect(args);
      if (args.Cancel || args.TreeNodes.IsEmpty)
        return false;

      oUpdating = true;
      for (int i = nodes.Count - 1; i > -1; i--)
        {
        nodes[i].SetSelection(true);
        oSelectedNodes.Add(nodes[i]);
        }
      oUpdating = false;
      TriggerSelectionChanged(type, nodes);

      return true;
      }

    public bool IsHintVisible
      {
      get
        {
        return (_hint != null) && _isHintVisible;
        }
      }

    /// <summary>
    /// A null text throws. The ToolTip is built once with every delay at zero and no animation, so
    /// it appears as soon as this is called. X is shifted by the horizontal scroll position.
    /// </summary>
    public void ShowHint(string text, Point p)
      {
      PrismNullArgumentException.VerifyNotNull(text, "text");

      if (_hint == null)
        {
        _hint = new ToolTip();
        _hint.ShowAlways = false;
        _hint.StripAmpersands = false;
        _hint.UseAnimation = false;
        _hint.UseFading = false;
        _hint.ReshowDelay = 0;
        _hint.IsBalloon = false;
        _hint.InitialDelay = 0;
        _hint.AutomaticDelay = 0;
        }
      p.X = p.X + CustomScrollPosition.X;
      _hint.Show(text, this, p);
      _isHintVisible = true;
      }

    /// <summary>
    /// Does nothing when no hint is showing.
    /// </summary>
    public void HideHint()
      {
      if (!IsHintVisible)
        return;

      _isHintVisible = false;
      _hint.Hide(this);
      }

    /// <summary>
    /// Invokes itself on the UI thread when needed. The vertical bar shows when the full rows
    /// number fewer than the visible nodes; a hidden bar resets its position to 0. The horizontal
    /// bar shows when the client width is less than the scroll width. The second checks can only
    /// turn bars on, and they use DisplayRectangle as read after the first changes. The vertical
    /// page shrinks by one while the horizontal bar shows.
    /// </summary>
    protected override void RecalcCustomScrollBars()
    {
        if (InvokeRequired)
        {
            Invoke(new MethodInvoker(RecalcCustomScrollBars));
            return;
        }

        if (oFullVisibleRowsCount < CustomScrollSize.Height)
            VerticalScrollbar.Visible = true;
        else
        {
            VerticalScrollbar.Visible = false;
            VerticalScrollbar.Scrollbar.CurrentPosition = 0;
        }

        Size clientSize = CustomClientSize;
        if (clientSize.Width < CustomScrollSize.Width)
            HorizontalScrollbar.Visible = true;
        else
        {
            HorizontalScrollbar.Visible = false;
            HorizontalScrollbar.Scrollbar.CurrentPosition = 0;
        }

        Size before = DisplayRectangle.Size;

        // Do not move
        if (oFullVisibleRowsCount < CustomScrollSize.Height)
            VerticalScrollbar.Visible = true;

        if (before.Width < CustomScrollSize.Width)
            HorizontalScrollbar.Visible = true;

        RecalcVScrollBar();
        RecalcHScrollBar();
        if (HorizontalScrollbar.Visible)
            VerticalScrollbar.Scrollbar.PageSize -= 1;
    }

    /// <summary>
    /// Puts a 16-pixel-wide bar on the right edge (x = 1 for right-to-left), leaving out the
    /// horizontal bar's height. Page size is the number of full rows and scroll size is the number
    /// of visible nodes, so one scroll unit is one row. If the tree shrank below the current
    /// position, the position is clamped and the rows are reloaded.
    /// </summary>
    protected override void RecalcVScrollBar()
      {
      if (VerticalScrollbar != null)
        {
        if (Height < 1)
          {
          VerticalScrollbar.Visible = false;
          return;
          }

        int offset = 0;
        if (HorizontalScrollbar != null && HorizontalScrollbar.Visible)
          offset = HorizontalScrollbar.Height;

        int x = Width - VerticalScrollbar.Width - 1;
        if (RightToLeft == RightToLeft.Yes)
          x = 1;
        VerticalScrollbar.Width = 16;
        VerticalScrollbar.Location = new Point(x, cMargin / 2);
        VerticalScrollbar.Height = Height - offset - cMargin;
        VerticalScrollbar.Scrollbar.PageSize = oFullVisibleRowsCount;
        VerticalScrollbar.Scrollbar.ScrollSize = CustomScrollSize.Height;
        VerticalScrollbar.Scrollbar.LargeChange = 5;
        if (VerticalScrollbar.Scrollbar.CurrentPosition > MaximumVScroll)
          {
          VerticalScrollbar.Scrollbar.CurrentPosition = MaximumVScroll;
          LoadRows(FindTopElement());
          }
        }
      }

    /// <summary>
    /// Raises leave for the old hover row before the rows are rebound, lets the base update the
    /// position, and reloads the rows from the new top. The hover row is then worked out again as
    /// floor((y - margin) / row height), capped at the last row, and there is none while a mouse
    /// button is held or the cursor is outside the rows. Exceptions are reported, not thrown.
    /// </summary>
    protected override void OnScrollPositionChanged(Canvas.Common.ScrollChangedEventArgs e)
      {
      try
        {
        bool repaint = true;
        Point mousePos = PointToClient(MousePosition);
        if (oCurrElement > -1)
          {
          CustomTreeNodeElement e1 = oElement[oCurrElement];
          if (e1.Node != null && e1.Node.Enabled)
            {
            repaint = true;
            OnMouseLeaveNode(new CustomTreeNodeArgs(e1.Node), e1);
            }
          }

        base.OnScrollPositionChanged(e);
        LoadRows(FindTopElement());

        int i = (int)Math.Floor((mousePos.Y - cMargin) / (1f * oRowHeight));
        if (i >= oVisibleRowsCount)
          i = oVisibleRowsCount - 1;

        if (!IsOverTree(mousePos) || MouseButtons != MouseButtons.None)
          i = -1;

        oCurrElement = i;
        
        if (oCurrElement > -1)
          {
          CustomTreeNodeElement e1 = oElement[oCurrElement];
          if (e1.Node != null && e1.Node.Enabled)
            {
            repaint = true;
            OnMouseEnterNode(new CustomTreeNodeArgs(e1.Node), e1);
            }
          }
        if (repaint)
          {
          Invalidate(true);
          }
        }
      catch(Exception ex)
        {
        ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "CustomTree.OnScrollPositionChanged"));
        }
      }
    #endregion

    #region Event triggers
    /// <summary>
    /// Arrow keys, plain or with Shift, and Tab or Ctrl+Down are caught here, before the form's
    /// navigation handling would consume them. They go to OnKeyDown and are reported as handled.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
      {
      bool f_left = keyData == System.Windows.Forms.Keys.Left || keyData == (System.Windows.Forms.Keys.Left | System.Windows.Forms.Keys.Shift);
      bool f_right = keyData == System.Windows.Forms.Keys.Right || keyData == (System.Windows.Forms.Keys.Right | System.Windows.Forms.Keys.Shift);
      bool f_up = keyData == System.Windows.Forms.Keys.Up || keyData == (System.Windows.Forms.Keys.Up | System.Windows.Forms.Keys.Shift);
      bool f_down = keyData == System.Windows.Forms.Keys.Down || keyData == (System.Windows.Forms.Keys.Down | System.Windows.Forms.Keys.Shift);
      bool f_tab = keyData == System.Windows.Forms.Keys.Tab || keyData == (System.Windows.Forms.Keys.Down | System.Windows.Forms.Keys.Control);

      if (f_left || f_right || f_up || f_down || f_tab)
        {
        OnKeyDown(new KeyEventArgs(keyData));
        return true;
        }
      return base.ProcessCmdKey(ref msg, keyData);
      }

    /// <summary>
    /// Dispatches navigation keys to the K_ handlers. A letter or digit typed without modifiers
    /// that no handler took goes to type-ahead. Exceptions are reported, not thrown.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
        {
        try
            {
            base.OnKeyDown(e);
            switch (e.KeyCode)
                {
                case System.Windows.Forms.Keys.End:
                    K_End(e);
                    break;
                case System.Windows.Forms.Keys.Home:
                    K_Home(e);
                    break;
                case System.Windows.Forms.Keys.Apps:
                    K_ContextMenu(e);
                    break;
                case System.Windows.Forms.Keys.PageDown:
                    K_PageDown(e);
                    break;
                case System.Windows.Forms.Keys.PageUp:
                    K_PageUp(e);
                    break;
                case System.Windows.Forms.Keys.Up:
                    K_Up(e);
                    break;
                case System.Windows.Forms.Keys.Down:
                    K_Down(e);
                    break;
                case System.Windows.Forms.Keys.Back:
                    K_Backspace(e);
                    break;
                case System.Windows.Forms.Keys.Left:
                    K_Left(e);
                    break;
                case System.Windows.Forms.Keys.Right:
                    K_Right(e);
                    break;
                }
            if (!e.Handled)
                if (Char.IsLetterOrDigit((char)e.KeyValue) && (Control.ModifierKeys == System.Windows.Forms.Keys.None))
                    K_Chars(e);
            }
        catch (Exception ex)
            {
            ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "CustomTree.OnKeyDown"));
            }
        }

    protected override void OnDragEnter(DragEventArgs drgevent)
        {
        try
            {
            base.OnDragEnter(drgevent);
            if (!Enabled)
                return;
            // The payload is kept, because OnDragDrop passes this stored data to DragDropOnNode.
            oDraggedData = drgevent.Data;
            oDraggingOver = AllowDrop;
            oDragOverYCoordinate = -1;
            }
        catch (Exception ex)
            {
            ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "CustomTree.OnDragEnter"));
            }
        }

    /// <summary>
    /// Works out the row under the drag cursor, raises drag leave and enter per row, and asks
    /// OnDragOverNode whether the drop is accepted. The effect is All only when the answer is yes
    /// and AllowDrop is set; otherwise it is None and the bar is cleared.
    /// </summary>
    protected override void OnDragOver(DragEventArgs drgevent)
        {
        try
            {
            base.OnDragOver(drgevent);
            if (!Enabled)
                return;

            #region Updating

            if (AutoVScrollOnDrag && _dragScrollTimer == null)
                {
                _dragScrollTimer = new UITimerWorker(300);
                _dragScrollTimer.Tick += _dragScrollTimer_Elapsed;
                }

            bool repaint = false;
            Point mousePos = PointToClient(new Point(drgevent.X, drgevent.Y));
            // Controls offsets
            mousePos.X -= cMargin;
            mousePos.Y -= cMargin;

            // Index under the cursor
            int index = (int)Math.Round(1f * mousePos.Y / oRowHeight);
            if (index >= oVisibleRowsCount)
                index = oVisibleRowsCount - 1;
            if (!IsOverTree(mousePos))
                index = -1;

            // Process new element and issue leave/enter events
            if (index != oCurrElement)
                {
                if (((oCurrElement > -1) && (oCurrElement < oElement.Count)) &&
                   ((oElement[oCurrElement].Node != null) && (oElement[oCurrElement].Node.Enabled)))
                    OnDragLeaveNode(new CustomTreeNodeArgs(oElement[oCurrElement].Node));
                oCurrElement = index;
                if (((oCurrElement > -1) && (oCurrElement < oElement.Count)) &&
                  ((oElement[oCurrElement].Node != null) && (oElement[oCurrElement].Node.Enabled)))
                    OnDragEnterNode(new CustomTreeNodeArgs(oElement[oCurrElement].Node));
                repaint = true;
                }

            // Generate event
            bool result = false;
            // With no nodes, a handler that accepts a null target takes the drop onto the empty
            // tree. No bar is drawn for it.
            if (Nodes.Count == 0)
                {
                if (OnDragOverNode(new CustomTreeNodeDragArgs(null, true, false, drgevent.Data), mousePos))
                    {
                    // Managed node drop on tree (ie nodes were dropped)
                    oDraggingOver = false;
                    drgevent.Effect = DragDropEffects.All;
                    return;
                    }
                result = false;
                }
            else
                if (((oCurrElement > -1) && (oElement[oCurrElement].Node != null)))
                    {
                    if (OnDragOverNode(new CustomTreeNodeDragArgs(oElement[oCurrElement].Node, true, false, drgevent.Data), mousePos))
                        result = true;
                    else
                        result = false;
                    }
                else
                    if (oCurrElement > 0)
                        {
                        if (OnDragOverNode(new CustomTreeNodeDragArgs(oElement[oElement.Count - 1].Node, true, false, drgevent.Data), mousePos))
                            result = true;
                        else
                            result = false;
                        }
                    else
                        result = false;

            #endregion

            #region Actual Action Draw
            if (result && AllowDrop)
                {
                if (!oDraggingOver)
                    {
                    oDraggingOver = true;
                    repaint = true;
                    }
                drgevent.Effect = DragDropEffects.All;
                }
            else
                {
                if (oDraggingOver)
                    {
                    oDraggingOver = false;
                    oDragOverYCoordinate = -1;
                    repaint = true;
                    }
                drgevent.Effect = DragDropEffects.None;
                }
            #endregion

            if (repaint)
                Invalidate();
            }
        catch (Exception ex)
            {
            ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "CustomTree.OnDragOver"));
            }
        }

    protected override void OnDragDrop(DragEventArgs drgevent)
        {
        try
            {
            BorderColor = ThemedColors.ControlBorder;
            base.OnDragDrop(drgevent);

            if (!Enabled)
                return;

            if (_dragScrollTimer != null)
                _dragScrollTimer.Stop();
            // The current row counts as a drop target when it holds a node. An empty row right
            // below a node drops after that node.
            if (oCurrElement > -1 && oCurrElement < oElement.Count && oElement[oCurrElement].Node != null)
                OnDragDropOnNode(new CustomTreeNodeDragArgs(oElement[oCurrElement].Node, true, oDraggedData));
            else
                if (oCurrElement > 0 && oCurrElement < oElement.Count && oElement[oCurrElement - 1].Node != null)
                    OnDragDropOnNode(new CustomTreeNodeDragArgs(oElement[oCurrElement - 1].Node, false, oDraggedData));

            // Drag state is cleared, so the bar disappears and the next drag starts fresh.
            oDraggedData = null;
            oDraggingOver = false;
            oCurrMouseDownElement = -1;
            oDragOverYCoordinate = -1;
            Invalidate();
            }
        catch (Exception ex)
            {
            ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "CustomTree.OnDragDrop"));
            }
        }

    protected override void OnDragLeave(EventArgs e)
        {
        try
            {
            BorderColor = ThemedColors.ControlBorder;
            base.OnDragLeave(e);

            if (!Enabled)
                return;

            // Stops auto-scroll and clears every drag and hover index, so nothing stale remains
            // when the cursor comes back.
            if (_dragScrollTimer != null)
                _dragScrollTimer.Stop();
            oDraggedData = null;
            oCurrElement = -1;
            oDraggingOver = false;
            oCurrMouseDownElement = -1;
            oDragOverYCoordinate = -1;
            Invalidate();
            }
        catch (Exception ex)
            {
            ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "CustomTree.OnDragLeave"));
            }
        }

    protected override void OnPaint(PaintEventArgs e)
    {
      // Rows are drawn before base.OnPaint, so whatever the base paints goes on top of them.
      DrawElements(e);

      base.OnPaint(e);
    }

    protected override void OnMouseEnter(EventArgs e)
    {
      try
      {
        base.OnMouseEnter(e);
        // While a hint is showing, the press state is kept. Otherwise any mouse-down row and point
        // from before the cursor left are cleared.
        if (IsHintVisible)
          return;

        oCurrMouseDownElement = -1;
        _mouseDownPoint = _OutOfBoundsPoint;
      }
      catch (Exception ex)
      {
        ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "CustomTree.OnMouseEnter"));
      }
    }

    protected override void OnMouseLeave(EventArgs e)
        {
        try
            {
            _ignoreNextMouseMoveTimer = false;
            base.OnMouseLeave(e);

            // A leave reported while a hint is shown and the cursor is still inside the control is
            // ignored, so hover state and the hint survive.
            if (IsHintVisible && IsOverControl(PointToClient(Cursor.Position)))
                return;

            if (!Enabled)
                return;

            if (_mouseHoverTimer.Enabled)
                _mouseHoverTimer.Stop();

            _mouseDownPoint = _OutOfBoundsPoint;
            // Only the first row reporting MouseOver gets the leave event.
            for (int i = 0; i < oElement.Count; i++)
                if (oElement[i].Implementation != null && oElement[i].Implementation.MouseOver)
                    {
                    OnMouseLeaveNode(new CustomTreeNodeArgs(oElement[i].Node), oElement[i]);
                    break;
                    }
            oCurrMouseDownElement = -1;
            oCurrElement = -1;
            Invalidate();

            if (IsHintVisible)
                HideHint();
            }
        catch (Exception ex)
            {
            ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "CustomTree.OnMouseLeave"));
            }
        }

    protected override void OnMouseDown(MouseEventArgs e)
        {
        if (!Enabled)
            return;
        // Needs a hover row already set by mouse movement. The hit test is then repeated with
        // margin-adjusted coordinates. A press outside the rows, on an empty row or on a disabled
        // node clears the selection.
        if (oCurrElement < 0 || oElement == null || oCurrElement >= oElement.Count)
            return;
        try
            {
            base.OnMouseDown(e);

            if (_mouseHoverTimer.Enabled)
                _mouseHoverTimer.Stop();

            _ignoreNextMouseMoveTimer = false;
            _mouseDownPoint = new Point(e.X, e.Y);
            UpdateCurrentElement(e.X - cMargin, e.Y - cMargin);
            if (oCurrElement == -1)
                {
                ClearSelection();
                return;
                }

            oCurrMouseDownElement = oCurrElement;
            CustomTreeNodeElement my = oElement[oCurrElement];
            if (my.Node == null || !my.Node.Enabled)
                {
                ClearSelection();
                return;
                }
            Point p = ConvertTreeToElement(my, e.X, e.Y);
            bool dynCancel = OnMouseDownOnNode(new CustomTreeNodeMouseArgs(my.Node, e.Button, e.Clicks, p.X, p.Y, e.Delta), my);
            if (!dynCancel)
                ManageSelectionOnMouseDown(e, my);
            }
        catch (Exception ex)
            {
            ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "CustomTree.OnMouseDown"));
            }
        }

    protected override void OnMouseUp(MouseEventArgs e)
        {
        if (!Enabled || IsDisposed)
            return;
        if (oCurrElement < 0 || oCurrElement > oElement.Count)
            return;
        try
            {
            base.OnMouseUp(e);
            _ignoreNextMouseMoveTimer = false;
            if (_mouseHoverTimer.Enabled)
                _mouseHoverTimer.Stop();

            // Completes the deferral in ManageSelectionOnMouseDown. A plain left release on the
            // pressed row, when that node is part of a multi-selection, reduces the selection to
            // that node.
            if (e.Button == MouseButtons.Left && (Control.ModifierKeys == System.Windows.Forms.Keys.None))
                {
                CustomTreeNodeElement my = oElement[oCurrElement];
                if (my.Node != null && my.Node.Selected && oSelectedNodes.Count > 1 && oCurrMouseDownElement == oCurrElement)
                    {
                    // Single node selection
                    Select(my.Node, false);
                    if (SelectedNodes.FocusedNode != my.Node)
                        SelectedNodes.FocusedNode = my.Node;
                    }
                }
            oCurrMouseDownElement = -1;

            if (oCurrElement < 0)
                return;
            CustomTreeNodeElement e2 = oElement[oCurrElement];
            if (e2.Node == null || !e2.Node.Enabled)
                return;
            Point p = ConvertTreeToElement(e2, e.X, e.Y);
            CustomTreeNodeMouseArgs mes = new CustomTreeNodeMouseArgs(e2.Node, e.Button, e.Clicks, p.X, p.Y, e.Delta);
            OnMouseUpOnNode(mes, e2);
            _mouseDownPoint = _OutOfBoundsPoint;
            }
        catch (Exception ex)
            {
            ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "CustomTree.OnMouseUp"));
            }
        }

    /// <summary>
    /// Stops the hover timer and clears the highlight. Then it either starts a drag or updates
    /// hover and forwards the move to the row's node.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
        {
        if (!Enabled || IsDisposed)
            return;
        try
            {
            base.OnMouseMove(e);
            
            //Reset mouse hover timer
            if (_mouseHoverTimer.Enabled)
                _mouseHoverTimer.Stop();

            #region Node Highlight
            if (oHighlightedNode != null)
                {
                oHighlightedNode = null;
                Invalidate();
                }
            #endregion

            #region Check for drag
            int dx, dy;
            if (AllowDragOut && oCurrMouseDownElement > -1 && !oElement[oCurrMouseDownElement].IsEmpty && e.Button == MouseButtons.Left)
                {
                dx = Math.Abs(_mouseDownPoint.X - e.X);
                dy = Math.Abs(_mouseDownPoint.Y - e.Y);
                // A drag starts once the pointer is more than 3 pixels from the press point,
                // measured as a straight-line distance, with the left button down on a pressed row
                // that is not empty. Example: dx 2 and dy 3 give about 3.6, so the drag starts.
                if (Math.Sqrt(dx * dx + dy * dy) > 3)
                    {
                    // Start dragging
                    _mouseDownPoint = _OutOfBoundsPoint;
                    OnBeforeDragStart(new CustomTreeNodeCancelableArgs(oElement[oCurrMouseDownElement].Node));
                    oCurrMouseDownElement = -1;
                    return;
                    }
                }
            #endregion

            CustomTreeNodeElement my = UpdateCurrentElement(e.X - cMargin, e.Y - cMargin);
            if (my != null)
                {
                Point p2 = ConvertTreeToElement(my, e.X, e.Y);
                OnMouseMoveOnNode(new CustomTreeNodeMouseArgs(my.Node, e.Button, e.Clicks, p2.X, p2.Y, e.Delta), my);
                }

            if (_ignoreNextMouseMoveTimer == true)
                _ignoreNextMouseMoveTimer = false;
            else
                _mouseHoverTimer.Start();
            }
        catch(Exception ex)
            {
            ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "CustomTree.OnMouseMove"));
            }
        }

    protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
        if (!Enabled || IsDisposed)
            return;
        if (oCurrElement < 0 || oElement == null || oCurrElement >= oElement.Count)
            return;
        try
            {
            base.OnMouseDoubleClick(e);
            CustomTreeNodeElement element1 = oElement[oCurrElement];
            if (element1.Node == null || !element1.Node.Enabled)
                return;
            // Uses the current cursor position, not the event coordinates, for the row-local
            // point.
            Point p = ConvertTreeToElement(element1, PointToClient(Control.MousePosition));
            CustomTreeNodeMouseArgs mes = new CustomTreeNodeMouseArgs(element1.Node, e.Button, e.Clicks, p.X, p.Y, e.Delta);
            OnNodeDoubleClick(mes, element1);
            }
        catch (Exception ex)
            {
            ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "CustomTree.OnMouseDoubleClick"));
            }
        }

    protected override void OnMouseWheel(MouseEventArgs e)
        {
        try
            {
            // Without modifiers each notch scrolls SystemInformation.MouseWheelScrollLines rows,
            // clamped between -MaximumVScroll and 0. Example: position -10, 3 lines, positive
            // delta gives -7. With modifiers the base handles the wheel.
            if (Control.ModifierKeys == System.Windows.Forms.Keys.None)
                {
                if (VerticalScrollbar != null && VerticalScrollbar.Visible)
                    {
                    var location = this.CustomScrollPosition;
                    var newYValue = location.Y + SystemInformation.MouseWheelScrollLines * Math.Sign(e.Delta);
                    if (newYValue > 0) newYValue = 0;
                    if (newYValue < -1 * this.MaximumVScroll) newYValue = -1 * this.MaximumVScroll;
                    CustomScrollPosition = new Point(location.X, newYValue);
                    }
                }
            else
                base.OnMouseWheel(e);
            }
        catch (Exception ex)
            {
            ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "CustomTree.OnMouseWheel"));
            }
        }

    protected override void OnMouseClick(MouseEventArgs e)
        {
        if (!Enabled || IsDisposed)
            return;
        if (oCurrElement < 0 || oElement == null || oCurrElement >= oElement.Count)
            return;
        try
            {
            base.OnMouseClick(e);
            CustomTreeNodeElement element1 = oElement[oCurrElement];
            if (element1.Node == null || !element1.Node.Enabled)
                return;
            Point p = ConvertTreeToElement(element1, PointToClient(MousePosition));
            CustomTreeNodeMouseArgs mes = new CustomTreeNodeMouseArgs(element1.Node, e.Button, e.Clicks, p.X, p.Y, e.Delta);
            OnNodeClick(mes, element1);
            }
        catch (Exception ex)
            {
            ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "CustomTree.OnMouseClick"));
            }
        }

    protected override void OnSizeChanged(EventArgs e)
        {
        try
            {
            // Row counts are refreshed before the base handler runs, so any scrollbar work it does
            // sees the new counts. After that the pool is resized and reloaded.
            UpdateVisibleRowsCount();
            base.OnSizeChanged(e);
            RecalcRows();
            LoadRows(FindTopElement());
            Invalidate(true);
            }
        catch (Exception ex)
            {
            ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "CustomTree.OnSizeChanged"));
            }
        }

    protected override void OnGotFocus(EventArgs e)
      {
      base.OnGotFocus(e);
      Invalidate();
      }

    protected override void OnLostFocus(EventArgs e)
      {
      base.OnLostFocus(e);
      Invalidate();
      }
    #endregion

    /// <summary>
    /// Drag auto-scroll tick. It reads the last mouse position that OnDragOverNode stored in Tag
    /// and scrolls one row per tick: up within half a row of the top edge if not already at the
    /// minimum, down near the bottom edge if not at the maximum. Anywhere else it stops itself.
    /// Example: row height 20 and mouse y 8 scroll up.
    /// </summary>
    private void _dragScrollTimer_Elapsed(object sender, EventArgs e)
      {
      int step = 0;
      Point mousePos = (Point)_dragScrollTimer.Tag;
      if (mousePos.Y <= oRowHeight / 2 && VerticalScrollbar.Scrollbar.CurrentPosition > VerticalScrollbar.Scrollbar.Minimum)
        // Cursor is near top edge of tree
        step--;
      else if (mousePos.Y >= CustomClientSize.Height - oRowHeight / 2 && VerticalScrollbar.Scrollbar.CurrentPosition < VerticalScrollbar.Scrollbar.Maximum)
        // Cursor is near bottom edge of tree
        step++;
      else
        _dragScrollTimer.Stop();

      if (step != 0)
        {
        Point p = ScrollPosition;
        ScrollPosition = new Point(p.X, p.Y - step);
        }
      }

    /// <summary>
    /// The hover timer acts once per tick: it stops itself, checks again that the hover row is
    /// still valid, and sends a hover with the current buttons and zero coordinates. The flag it
    /// sets keeps the next mouse move from restarting the timer.
    /// </summary>
    private void _mouseHoverTimer_Elapsed(object sender, EventArgs e)
      {
      if (WasDisposed)
        return;
      _mouseHoverTimer.Stop();

      //The element may be no longer under the cursor position so check again
      if (oCurrElement < 0 || oCurrElement >= oElement.Count)
        return;

      _ignoreNextMouseMoveTimer = true;
      oElement[oCurrElement].Implementation.TriggerMouseHover(new MouseEventArgs(MouseButtons, 0, 0, 0, 0));
      }
    }
  }
