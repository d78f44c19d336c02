/*
 * A scrollable container that lists one MVMemberEntry per visible dimension of a data source,
 * stacked top to bottom with a fixed gap, and gives the combined selection back as an
 * AssignableCollection. LoadEditor rebuilds the list: it filters out the given dimensions, sorts
 * the entries by caption, lays them out, and pre-fills them from an existing assignment. The
 * editor keeps the content height in oRealHeight and feeds it to a vertical scroll bar, which is
 * created the first time UpdateScrollBars runs. Drawing, hit testing and mouse routing all shift
 * by the scroll offset, and in right-to-left layout they shift by the bar width too. When an entry
 * changes height, the entries below it move, the scroll bar updates, and the parent popup
 * recalculates its own height.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.ScrollBars;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Common.Drawing;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.IntelliAppServices.Query;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements
{
    public class MVMembersEditor : GraphicElementContainer, IScrollable
    {
        /// <summary>
        /// Shared width for the dimension column of every entry. It starts at 156 and can only
        /// grow, through UpdateMaximalDimension.
        /// </summary>
        private int oMaxDimWidth = 156;
        /// <summary>
        /// Vertical gap between two entries. It is also added after the last entry, so oRealHeight
        /// includes one trailing gap.
        /// </summary>
        private const int cVDistance = 6;
        /// <summary>
        /// Stays null until the first UpdateScrollBars call. Many members branch on it, and
        /// ScrollBarSize is 0 while it is null.
        /// </summary>
        private LanveRel.Visualization.Canvas.GraphicElements.ScrollBars.VerticalScrollBar oVScroll;
        /// <summary>
        /// Entries in display order, which is sorted by caption. GetMemberEntry indexes this list,
        /// and layout walks it in this order.
        /// </summary>
        private List<MVMemberEntry> oMemberEntries;
        /// <summary>
        /// Total content height: the bottom of the last entry plus cVDistance, or 0 when there are
        /// no entries. The scroll bar uses it as ScrollSize.
        /// </summary>
        private int oRealHeight;
        private QueryThread _queryThread;
        /// <summary>
        /// Only stored and returned by ShowFilterButton; nothing in this class reads it for drawing
        /// or behaviour.
        /// </summary>
        private bool _showFilterBtn;

        public MVMembersEditor(QueryThread queryThread, Canvas canvas)
            : base(canvas)
        {
            // The query thread is required and is handed to every MVMemberEntry that LoadEditor
            // creates.
            PrismNullArgumentException.VerifyNotNull(queryThread, "queryThread");
            _queryThread = queryThread;
            
            // The editor draws no border or background of its own; only the entries and the scroll
            // bar are visible.
            oBorderPen = oMouseOverPen = null;

            oFocusedBackColor = oMouseOverBackColor = oBackColor = Color.Transparent;

            oMemberEntries = new List<MVMemberEntry>();
        }

        protected void UpdateMembersLocations()
        {
            UpdateMembersLocations(0);
        }

        /// <summary>
        /// Restacks the entries from startIndex to the end and recomputes oRealHeight; entries
        /// before startIndex keep their positions. Example with heights 20, 30 and 20 from index 0:
        /// Y values 0, 26 and 62, and oRealHeight = 82 + 6 = 88.
        /// </summary>
        protected void UpdateMembersLocations(int startIndex)
        {
            int tmpY = 0;
            if (startIndex > 0)
            {
                // startIndex - 1 must be a valid index, otherwise GetMemberEntry throws. In
                // me_SizeChanged this holds because startIndex is one past a found index, or 0.
                tmpY = this.GetMemberEntry(startIndex - 1).Bottom + cVDistance;
            }

            for (int i = startIndex; i < oMemberEntries.Count; i++)
            {
                MVMemberEntry entry = GetMemberEntry(i);
                entry.Y = tmpY;

                tmpY = entry.Bottom + cVDistance;
            }

            // Set only after the loop, so the height reflects the last entry restacked. With an
            // empty list and startIndex 0 it becomes 0.
            oRealHeight = tmpY;
        }

        internal int MaximalDimensionWidth
        {
            get { return oMaxDimWidth; }
        }

        /// <summary>
        /// Widens the shared dimension column when an entry reports a wider value. Smaller widths
        /// are ignored, so the column never shrinks. Every entry is then restacked and has its
        /// sub-elements rebuilt, but oRealHeight and the scroll bar are left unchanged here.
        /// </summary>
        internal void UpdateMaximalDimension(int width)
        {
            if (width <= this.oMaxDimWidth)
            {
                return;
            }

            this.oMaxDimWidth = width;
            for (int i = 0; i < this.oMemberEntries.Count; i++)
            {
                if (i > 0)
                {
                    // Each entry is placed cVDistance below the bottom of the entry above it.
                    this.oMemberEntries[i].Y = this.GetMemberEntry(i - 1).Bottom + cVDistance;
                }
                this.oMemberEntries[i].UpdateSubElements();
            }
        }

        /// <summary>
        /// A null filter dimension produces an empty dictionary, which filters nothing. Otherwise
        /// the single dimension is keyed by UniqueID, matching the lookup in the main overload.
        /// </summary>
        internal void LoadEditor(DataSource dSource, AssignableCollection ass, IDimension filteredDimension)
        {
            Dictionary<string, IDimension> filteredDimensions = new Dictionary<string, IDimension>(1);
            if (filteredDimension != null)
            {
                filteredDimensions.Add(filteredDimension.UniqueID, filteredDimension);
            }
            LoadEditor(dSource, ass, filteredDimensions);
        }

        /// <summary>
        /// Replaces all entries with a fresh set built from the visible dimensions of dSource. Any
        /// dimension whose UniqueID is a key in filteredDimensions is skipped; a null dictionary
        /// skips none. Entries that match a dimension in ass are then pre-filled, and the scroll
        /// bar is refreshed. ParentMeasuredValueElement must already be set, because its waiting
        /// handler is used first.
        /// </summary>
        internal void LoadEditor(DataSource dSource, AssignableCollection ass, Dictionary<string, IDimension> filteredDimensions)
        {
            // Shows the parent environment's waiting state for the whole rebuild; ReleaseWaiting
            // at the end clears it.
            ParentMeasuredValueElement.Env.WaitingHandler.SetWaiting(true, false, false);
            oRealHeight = 0;
            // Both the entry list and the inherited child collection are emptied, so the old
            // entries are neither drawn nor hit-tested; Add below refills the child collection.
            oMemberEntries.Clear();
            oObjects.Clear();

            List<IDimension> dimensions = Orgenizer.GetVisibleDimensions(dSource, delegate(IDimension d) 
            {
                // The filter is checked against UniqueID, the key both callers use.
                return (filteredDimensions == null || (filteredDimensions != null && !filteredDimensions.ContainsKey(d.UniqueID)));
            }).ToList();
            // Captions are resolved for the whole filtered set at once, and every dimension in the
            // list is then looked up by key when its entry is created.
            Dictionary<IDimension, string> uniqueDimensionscaptions = MetadataCaptions.ResolveUniqueDimensionsCaptions(dimensions);

            List<MVMemberEntry> tempEntry = dimensions.Select(d => new MVMemberEntry(_queryThread, oCanvas, this, d, uniqueDimensionscaptions[d])).ToList();
            // The sort uses string.CompareTo, which compares with the current culture, so the
            // display order follows the culture's collation for captions.
            tempEntry.Sort(delegate(MVMemberEntry a, MVMemberEntry b) { return a.DimensionCaption.CompareTo(b.DimensionCaption); });
            foreach (MVMemberEntry entry in tempEntry)
            {
                entry.Anchor = AnchorType.Left | AnchorType.Right | AnchorType.Top;
                if (this.oMemberEntries.Count > 0)
                {
                    entry.Y = this.GetMemberEntry(this.oMemberEntries.Count - 1).Bottom + cVDistance;
                }
                // Adds each entry's height as it is before UpdateSubElements runs, plus one gap;
                // for two entries 20 and 30 high this gives 62.
                oRealHeight += entry.Height + cVDistance;
                Add(entry);
                this.oMemberEntries.Add(entry);
                entry.UpdateSubElements();
                // The handler is attached only after UpdateSubElements, so size changes from that
                // first build do not trigger me_SizeChanged.
                entry.SizeChanged += new SizeChangedHandler(me_SizeChanged);
            }

            if (ass != null)
            {
                // Every entry is checked against every assignable. A multi-level entry matches
                // through the assignable's multi-level dimension, and any other entry matches its
                // dimension by reference. Every match calls UpdateEntry, in collection order.
                for (int i = 0; i < this.oMemberEntries.Count; i++)
                {
                    MVMemberEntry mvm = GetMemberEntry(i);
                    for (int j = 0; j < ass.Count; j++)
                    {
                        IDimension dim = DataSourceDocument.GetDimensionality(ass[j]);
                        if (dim != null)
                        {
                            if (mvm.IsMultiLevel)
                            {
                                if (mvm.Dimension == DataSourceDocument.GetMultiLevelDimension(dim))
                                {
                                    mvm.UpdateEntry(ass[j]);
                                }
                            }
                            else if (mvm.Dimension == dim)
                            {
                                mvm.UpdateEntry(ass[j]);
                            }
                        }
                    }
                }
            }

            // The scroll bar is recalculated only after all entries and oRealHeight are final, and
            // this also resizes the entries to leave room for the bar.
            UpdateScrollBars();
            ParentMeasuredValueElement.Env.WaitingHandler.ReleaseWaiting();
        }

        internal bool ShowFilterButton
        {
            get { return _showFilterBtn; }
            set { _showFilterBtn = value; }
        }

        /// <summary>
        /// True as soon as any entry reports a change; false for an empty list.
        /// </summary>
        public bool WasChanged
        {
            get
            {
                for (int i = 0; i < this.oMemberEntries.Count; i++)
                {
                    if (GetMemberEntry(i).WasChanged)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Builds a new collection on each read, in display order. Entries whose Assignable is null
        /// contribute nothing, so the result can be empty.
        /// </summary>
        public AssignableCollection Selection
        {
            get
            {
                AssignableCollection asC = new AssignableCollection();

                for (int i = 0; i < this.oMemberEntries.Count; i++)
                {
                    IAssignable ass = GetMemberEntry(i).Assignable;
                    if (ass != null)
                    {
                        asC.Add(ass);
                    }
                }

                return asC;
            }
        }

        public int RealHeight
        {
            get { return this.oRealHeight; }
        }

        /// <summary>
        /// Null when the parent is not a MeasuredValueMembersPopup. LoadEditor, DataSourceDocument
        /// and me_SizeChanged dereference it without checking.
        /// </summary>
        public MeasuredValueMembersPopup ParentMeasuredValueElement
        {
            get { return oParent as MeasuredValueMembersPopup; }
        }

        public DataSourceDocument DataSourceDocument
        {
            get { return ParentMeasuredValueElement.ParentSummeryElement.DatasourceDocument; }
        }

        public bool IsAssigned
        {
            get
            {
                for (int i = 0; i < oMemberEntries.Count; i++)
                {
                    if (GetMemberEntry(i).IsAssigned)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Compares by reference with the last entry; with no entries the answer is false.
        /// </summary>
        public bool IsLast(MVMemberEntry entry)
        {
            if (oMemberEntries.Count == 0)
            {
                return false;
            }

            return entry == this.oMemberEntries[this.oMemberEntries.Count - 1];
        }

        /// <summary>
        /// Out-of-range indexes raise IndexOutOfRangeException instead of the exception List would
        /// throw.
        /// </summary>
        public MVMemberEntry GetMemberEntry(int index)
        {
            if (index < 0 || index >= this.oMemberEntries.Count)
            {
                throw new System.IndexOutOfRangeException();
            }

            return this.oMemberEntries[index];
        }

        /// <summary>
        /// Maps a point into content coordinates by adding the vertical scroll offset. In
        /// right-to-left layout the scroll bar strip sits on the left, so its zoomed width is
        /// removed from x first.
        /// </summary>
        protected override Point ConvertToLocal(int x, int y)
        {
            Point p = ScrollPosition;
            if (IsRightToLeft())
            {
                if (oVScroll != null)
                {
                    x -= ScrollBarLengthInZoomedWorld();
                }
                p.X = -p.X;
            }

            return new Point(p.X + x, p.Y + y);
        }

        /// <summary>
        /// Draws only the entries that intersect the visible band of content. Everything is clipped
        /// to ClientSize, so entries never paint over the scroll bar strip. The caller's clip and
        /// transform are restored afterwards.
        /// </summary>
        protected override void DrawElements(ExtendedGraphics eg)
        {
            Region clip = eg.Graphics.Clip;
            eg.Graphics.SetClip(new Rectangle(new Point(0, 0), this.ClientSize), CombineMode.Replace);

            // Save the current transform.
            Matrix originalMatrix = eg.Graphics.Transform.Clone();
            // Apply paning translation
            int scrollYPos = ScrollPosition.Y;
            eg.Graphics.TranslateTransform(0, -scrollYPos);
            Matrix scrollMatrix = eg.Graphics.Transform;
            // The viewport is expressed in content coordinates: scrolled down by 40 with height
            // 100, it covers Y 40 to 140.
            Rectangle viewPortRect = new Rectangle(0, scrollYPos, this.Width, this.Height);
            // Entries are drawn from last to first, so where entries overlap, an earlier entry
            // paints over a later one.
            for (int i = this.oMemberEntries.Count - 1; i > -1; i--)
            {
                MVMemberEntry entry = GetMemberEntry(i);
                if(entry.Rectangle.IntersectsWith(viewPortRect))
                {
                    eg.Graphics.TranslateTransform(0, entry.Y);
                    entry.Draw(eg);
                    // Resets to the scrolled matrix instead of stacking offsets, because each
                    // entry is positioned by its own absolute Y.
                    eg.Graphics.Transform = scrollMatrix;
                }
            }
            eg.Graphics.SetClip(clip, CombineMode.Replace);
            eg.Graphics.Transform = originalMatrix;
        }

        /// <summary>
        /// Tests the path bounds placed at this element's location. When a shadow is drawn, the
        /// bounds are widened by the shadow offsets, rounded up, so a shadow that still shows
        /// counts as an intersection.
        /// </summary>
        public override bool IntersectWith(Rectangle r)
        {
            if (!oVisible)
            {
                return false;
            }

            Matrix m = new Matrix();
            Point p = base.Bounds.Location;
            m.Translate(p.X, p.Y);

            GraphicsPath gp = this.GraphicsPath.Clone() as GraphicsPath;
            gp.Transform(m);
            Rectangle rect = Rectangle.Round(gp.GetBounds());

            if (oDrawShadow)
            {
                rect.Width += (int)System.Math.Ceiling((float)oShadowXOffset);
                rect.Height += (int)System.Math.Ceiling((float)oShadowYOffset);
            }

            return rect.IntersectsWith(r);
        }

        /// <summary>
        /// Hit-tests against the rectangular path moved to oLocation. An invisible element or one
        /// with zero width or height never reports a hit.
        /// </summary>
        public override bool IsOver(Point p, MouseStatus reason)
        {
            if (!oVisible)
            {
                return false;
            }
            if (oSize.Width == 0 || oSize.Height == 0)
            {
                return false;
            }

            GraphicsPath gp = this.GraphicsPath.Clone() as GraphicsPath;

            Matrix m = new Matrix();
            Point lp = oLocation;
            m.Translate(lp.X, lp.Y);

            gp.Transform(m);
            return gp.IsVisible(p);
        }

        /// <summary>
        /// Counts the pointer as over the editor when it is over the editor itself or over its
        /// scroll bar. It is always false while rendering or when the editor has no canvas.
        /// </summary>
        public override bool MouseOver
        {
            get
            {
                if (IsRendering)
                {
                    return false;
                }

                if (oCanvas == null)
                {
                    return false;
                }

                bool mouseOver = oMouseOver || (oVScroll != null && oVScroll.MouseOver);

                return mouseOver;
            }
        }

        /// <summary>
        /// The parent's world location plus this element's position, minus the scroll offset, so
        /// children that add their own Y land at their on-screen spot.
        /// </summary>
        public override Point CanvasWorldLocation
        {
            get
            {
                int x = 0;
                int y = 0;
                Point p;
                if (oParent != null)
                {
                    p = oParent.CanvasWorldLocation;
                    x = p.X;
                    y = p.Y;
                }

                Point scrollPos = ScrollPosition;
                // Return (X, Y)
                if (IsRightToLeft())
                {
                    if (oVScroll != null)
                    {
                        // In right-to-left layout the content starts after the left-hand bar; at
                        // zoom 2 this adds 16 / 2 = 8.
                        x += (int)System.Math.Round(ScrollBarSize / (double)ZoomFactor);
                    }
                    scrollPos.X = -scrollPos.X;
                }

                return new Point(X + (x - scrollPos.X), Y + (y - scrollPos.Y));
            }
        }

        /// <summary>
        /// Draws the content first, clipped to the client area and shifted right past the bar in
        /// right-to-left layout. The clip and transform are then restored, and the scroll bar is
        /// drawn last so it stays on top.
        /// </summary>
        public override void Draw(ExtendedGraphics eg)
        {
            if (!oVisible)
            {
                return;
            }
            if (oSize.Width <= 0 || oSize.Height <= 0)
            {
                return;
            }

            this.OnBeforeDraw(eg);

            // Save the current transform.
            Matrix origMatrix = eg.Graphics.Transform.Clone();

            // Save the current clip
            RectangleF origClip = eg.Graphics.ClipBounds;
            Size cSize = this.ClientSize;
            // ox is the width of the left scroll bar strip in right-to-left layout, and 0
            // otherwise.
            int ox = this.IsRightToLeft() && this.oVScroll != null ? this.ScrollBarLengthInZoomedWorld() : 0;
            // Draw content
            eg.Graphics.SetClip(new Rectangle(ox, 0, cSize.Width, cSize.Height), CombineMode.Intersect);
            eg.Graphics.TranslateTransform(ox, 0);
            DrawElements(eg);

            // Restore tranform
            eg.Graphics.Transform = origMatrix;
            // Restore clip so we can draw the scroll bars
            eg.Graphics.SetClip(origClip, CombineMode.Replace);

            if(oVScroll != null)
            {
                eg.Graphics.TranslateTransform(oVScroll.X, oVScroll.Y);
                // The bar's height is kept in zoomed pixels (Height * ZoomFactor in
                // UpdateScrollBars), so scaling by 1 / ZoomFactor makes it fill the editor's
                // height.
                eg.Graphics.ScaleTransform(1 / this.ZoomFactor, 1 / this.ZoomFactor);
                oVScroll.Draw(eg);
                // Restore tranform
                eg.Graphics.Transform = origMatrix;
            }

            // Restore clip
            eg.Graphics.SetClip(origClip, CombineMode.Replace);

            this.OnAfterDraw(eg);
        }

        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);

            if (base.Layout)
            {
                UpdateScrollBars();

                if (oVScroll != null)
                {
                    // Keeps the same relative scroll position when the height changes: position
                    // 100 with height going from 200 to 300 becomes ceil(100 / 200 * 300) = 150.
                    oVScroll.CurrentPosition = (int)System.Math.Ceiling((float)oVScroll.CurrentPosition / e.PreviousSize.Height * e.NewSize.Height);
                }
            }
        }

        /// <summary>
        /// Any hovered child gets a leave first, because the content under the pointer moves. If
        /// the bar actually scrolled, a move event is replayed at the current pointer position, in
        /// editor-local coordinates, so hover state follows the new content.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (oCurrentObject != null)
            {
                oCurrentObject.TriggerMouseLeave(new System.EventArgs());
                oCurrentObject = null;
            }

            if (oVScroll != null)
            {
                // Negated so that a positive wheel delta moves the bar backward.
                bool changed = oVScroll.MoveForward(-base.Canvas.GetScrollValue(e.Delta), true);

                if (changed)
                {
                    Point p = Canvas.ConvertAbsoluteToCanvas(Canvas.PointToClient(Control.MousePosition));
                    Point cp = this.CanvasWorldLocation;
                    MouseEventArgs ne = new MouseEventArgs(e.Button, e.Clicks, p.X - cp.X, p.Y - cp.Y, e.Delta);
                    OnMouseMoveOnGE(ne);
                    this.Invalidate();
                }
            }
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// The base handling runs first, and then the bar that the pointer tracking last entered
        /// also receives the release.
        /// </summary>
        protected override void OnMouseUpOnGE(MouseEventArgs e)
        {
            base.OnMouseUpOnGE(e);

            if (oCurrScrollBar != null)
            {
                oCurrScrollBar.TriggerMouseUp(e);
            }
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            if (oCurrScrollBar != null)
            {
                oCurrScrollBar.TriggerMouseLeave(new System.EventArgs());
                oCurrScrollBar = null;
            }

            if(oCurrentObject != null)
            {
                oCurrentObject.TriggerMouseLeave(new System.EventArgs());
                oCurrentObject = null;
            }

            base.OnMouseLeave(e);
        }

        /// <summary>
        /// A press over the scroll bar strip goes only to the bar; the base container never sees
        /// it.
        /// </summary>
        protected override void OnMouseDownOnGE(MouseEventArgs e)
        {
            // Check for scroll bars
            ScrollBarBase sbb = GetScrollBarByMousePos(new System.Drawing.Point(e.X, e.Y));
            if (sbb != null)
            {
                sbb.TriggerMouseDown(e);
                return;
            }

            base.OnMouseDownOnGE(e);
        }

        ScrollBarBase oCurrScrollBar = null;

        /// <summary>
        /// Tracks which scroll bar the pointer is over, so enter and leave events go to the bar and
        /// the hovered child in the right order. While the pointer is over a bar, base move
        /// handling is skipped.
        /// </summary>
        protected override void OnMouseMoveOnGE(MouseEventArgs e)
        {
            // Check for scroll bars
            ScrollBarBase sbb = GetScrollBarByMousePos(new System.Drawing.Point(e.X, e.Y));
            if (sbb != null)
            {
                if (oCurrScrollBar != sbb)
                {
                    if (oCurrScrollBar != null)
                    {
                        oCurrScrollBar.TriggerMouseLeave(new System.EventArgs());
                    }
                    if (oCurrentObject != null)
                    {
                        oCurrentObject.TriggerMouseLeave(new System.EventArgs());
                    }
                    oCurrScrollBar = sbb;
                    oCurrScrollBar.TriggerMouseEnter(e);
                    return;
                }
                else
                {
                    oCurrScrollBar.TriggerMouseMove(e);
                    return;
                }
            }
            else
            {
                if (oCurrScrollBar != null)
                {
                    oCurrScrollBar.TriggerMouseLeave(new System.EventArgs());
                    oCurrScrollBar = null;
                }
            }

            base.OnMouseMoveOnGE(e);
        }

        /// <summary>
        /// Page Up and Page Down scroll by one LargeChange, but only when nothing earlier in the
        /// chain has handled the key and the bar exists.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (e.Handled)
            {
                return;
            }

            if (oVScroll != null)
            {
                switch (e.KeyCode)
                {
                    case Keys.Prior: // page up
                        oVScroll.MoveBack(oVScroll.LargeChange, false);
                        e.Handled = true;
                        break;

                    case Keys.Next: // page down
                        oVScroll.MoveForward(oVScroll.LargeChange, false);
                        e.Handled = true;
                        break;
                }
            }
        }

        /// <summary>
        /// The bar keeps its own canvas reference, so it is moved to the new canvas and then
        /// recalculated against that canvas's zoom.
        /// </summary>
        public override void SetCanvas(Canvas canvas)
        {
            base.SetCanvas(canvas);

            if (oVScroll != null)
            {
                oVScroll.SetCanvas(canvas);
                UpdateScrollBars();
            }
        }

        /// <summary>
        /// Left empty because the editor has no body of its own to paint.
        /// </summary>
        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
        }

        /// <summary>
        /// The hit-test and intersection path is simply the local rectangle. The old path is
        /// disposed before it is replaced.
        /// </summary>
        protected override void RecalcGraphicsPath()
        {
            if (oGraphicsPath != null)
            {
                oGraphicsPath.Dispose();
            }

            oGraphicsPath = new GraphicsPath();
            oGraphicsPath.AddRectangle(this.LocalRectangle);
            oPathBounds = oGraphicsPath.GetBounds();
        }

        #region IScrollable implementation
        public bool CanScroll
        {
            get { return oVScroll != null && oVScroll.Visible; }
        }

        public int MaxVerticalValue
        {
            get
            {
                if (oVScroll == null)
                {
                    return 0;
                }

                return oVScroll.Maximum;
            }
        }

        /// <summary>
        /// Always 0: this editor scrolls only vertically.
        /// </summary>
        public int MaxHorizontalValue
        {
            get
            {
                return 0;
            }
        }

        #endregion

        /// <summary>
        /// Hit-tests only horizontally: any point inside the bar strip matches, whatever its Y. The
        /// strip is on the right in left-to-right layout and on the left in right-to-left layout.
        /// </summary>
        protected ScrollBarBase GetScrollBarByMousePos(Point mousePos)
        {
            ScrollBarBase sbb = null;
            int sbLength = ScrollBarLengthInZoomedWorld();
            bool rtl = IsRightToLeft();
            float pos = mousePos.Y - (this.Height -  sbLength);
            if(rtl)
            {
                pos = sbLength - mousePos.X;                
            }
            else
            {
                // For example, Width 200 at zoom 1 makes the strip 16 wide, so X of 184 or more
                // gives pos >= 0 and selects the bar.
                pos = mousePos.X - (this.Width - sbLength);
            }

            if (oVScroll != null && pos >= 0)
            {
                sbb = oVScroll;
            }
           
            return sbb;
        }

        protected Point VSBarLocation
        {
            get
            {
                int x = 0;
                int y = 0;

                // In right-to-left layout the bar stays at x 0, the left edge.
                if (!IsRightToLeft())
                {
                    x = this.Width - ScrollBarLengthInZoomedWorld();
                }
                return new Point(x, y);
            }
        }

        protected int ScrollBarSize
        {
            get
            {
                int sbSize = 0;

                if (oVScroll != null)
                {
                    // Screen-pixel width of the bar; it is 0 until the bar exists, so ClientSize
                    // and the hit tests reserve no strip before that.
                    sbSize = 16;
                }
                return sbSize;
            }
        }

        /// <summary>
        /// Converts the bar width into element units, rounding up: 16 becomes 8 at zoom 2, 6 at
        /// zoom 3 and 32 at zoom 0.5.
        /// </summary>
        internal int ScrollBarLengthInZoomedWorld()
        {
            return (int)System.Math.Ceiling(this.ScrollBarSize / (double)this.ZoomFactor);
        }

        /// <summary>
        /// Repaints only the vertical bar's area on the canvas; it does nothing when there is no
        /// canvas or for any other bar type.
        /// </summary>
        public void InvalidateScrollBars(ScrollBarType type)
        {
            if (base.Canvas == null)
            {
                return;
            }

            ScrollBarBase sbb = null;
            switch (type)
            {
                case ScrollBarType.Horizontal:
                    return;

                case ScrollBarType.Vertical:
                    sbb = this.oVScroll;
                    break;

                default:
                    return;
            }

            // calc position in canvas
            Rectangle r = this.Bounds;
            Rectangle sbr = sbb.Rectangle;
            sbr.X += r.X;
            sbr.Y += r.Y;
            // The bar's rectangle is kept in zoomed pixels, so dividing by ZoomFactor turns it
            // back into canvas units before the canvas converts it to absolute coordinates.
            sbr.Width = (int)System.Math.Ceiling(sbr.Width / ZoomFactor);
            sbr.Height = (int)System.Math.Ceiling(sbr.Height / ZoomFactor);
            oCanvas.Invalidate(oCanvas.ConvertCanvasToAbsolute(sbr));
        }

        /// <summary>
        /// The width always reflects the element's width; the setter keeps only the height and
        /// ignores the given width.
        /// </summary>
        public Size RealSize
        {
            get
            {
                return new Size(Width, oRealHeight);
            }
            set
            {
                oRealHeight = value.Height;
            }
        }

        public Point ScrollPosition
        {
            get
            {
                int y = 0;

                // Reports 0 whenever the bar is missing or hidden, or its position is outside
                // Minimum to Maximum, so hidden scroll state never shifts the drawing.
                if (oVScroll != null && oVScroll.Visible && oVScroll.CurrentPosition >= oVScroll.Minimum && oVScroll.CurrentPosition <= oVScroll.Maximum)
                {
                    y = oVScroll.CurrentPosition;
                }

                return new Point(0, y);
            }
            set
            {
                if (oVScroll == null)
                {
                    return;
                }
                oVScroll.CurrentPosition = value.Y;
            }
        }

        /// <summary>
        /// Creates the bar on first use and raises ScrollBarsChanged once when it is added. It then
        /// sizes the bar to the current height and content, narrows the entries to leave room for
        /// it, and enables the bar only when the content is taller than the editor.
        /// </summary>
        public void UpdateScrollBars()
        {
            int ssize = ScrollBarSize;
            // Read before the bar may be created. On the first call it is therefore 0 in the
            // comparison below, while the assignment there calls ScrollBarLengthInZoomedWorld
            // again and gets the non-zero length.
            int sbl = ScrollBarLengthInZoomedWorld();

            if (oVScroll == null)
            {
                oVScroll = new VerticalScrollBar(oCanvas, this);
                OnScrollBarsChanged(new ScrollbarStatusChangedEventArgs(ScrollBarType.Vertical, ScrollBarChangeType.Added));
            }
            oVScroll.SuspendLayout();
            // Layout is suspended so the bar recalculates once for the new height, location, page
            // size and scroll size together.
            oVScroll.Height = (int)System.Math.Ceiling(this.Height * this.ZoomFactor);
            oVScroll.Location = VSBarLocation;
            oVScroll.PageSize = oSize.Height;
            oVScroll.ScrollSize = oRealHeight;
            oVScroll.ResumeLayout();
            
            for (int i = 0; i < oMemberEntries.Count; i++)
            {
                MVMemberEntry mvme = GetMemberEntry(i);
                if (mvme.Width != this.Width - sbl)
                {
                    mvme.Width = this.Width - ScrollBarLengthInZoomedWorld();
                }
            }
            // For example, an oRealHeight of 88 in a 60-high editor enables the bar; 88 in a
            // 100-high editor disables it.
            oVScroll.Enabled = oRealHeight > this.Height;
        }

        /// <summary>
        /// Only a visible bar reduces the usable width; the height is always the full element
        /// height.
        /// </summary>
        public Size ClientSize
        {
            get
            {
                int w = oSize.Width;
                int sbl = ScrollBarLengthInZoomedWorld();

                if(oVScroll != null && oVScroll.Visible)
                {
                    w -= sbl;
                }
                return new Size(w, this.Height);
            }
        }

        public void TriggerScrollPositionChanged(ScrollBarType type, bool silent)
        {
            OnScrollPositionChanged(new ScrollChangedEventArgs(ScrollPosition, type, silent));
        }

        public event ScrollbarStatusChangedHandler ScrollBarsChanged;
        protected virtual void OnScrollBarsChanged(ScrollbarStatusChangedEventArgs e)
        {
            if (ScrollBarsChanged != null)
            {
                ScrollBarsChanged(this, e);
            }
        }

        public event ScrollHandler ScrollPositionChanged;
        /// <summary>
        /// A silent change notifies listeners without invalidating this element.
        /// </summary>
        protected virtual void OnScrollPositionChanged(ScrollChangedEventArgs e)
        {
            if (!e.Silent)
            {
                Invalidate();
            }

            if (ScrollPositionChanged != null)
            {
                ScrollPositionChanged(this, e);
            }
        }

        /// <summary>
        /// Reacts only to height changes of an entry; a change in width alone returns early. Only
        /// the entries below the resized one are moved. The scroll bar is then updated and the
        /// parent popup recalculates its height to fit.
        /// </summary>
        private void me_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            int startIndex;
            Size s = e.NewSize;
            if (s.Height == e.PreviousSize.Height)
            {
                return;
            }
            // If the sender is not in the list, IndexOf gives -1, so the whole list is restacked
            // from index 0.
            startIndex = this.oMemberEntries.IndexOf(sender as MVMemberEntry);
            this.UpdateMembersLocations(startIndex + 1);
            this.UpdateScrollBars();
            ParentMeasuredValueElement.RecalcHeight();
            this.Invalidate();
        }
    }
}
