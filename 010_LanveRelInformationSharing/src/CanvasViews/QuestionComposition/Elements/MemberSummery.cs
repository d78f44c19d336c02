/*
 * Shows, on a query-composition canvas, a clickable box that lists assignable items (sets,
 * slicers, member expressions, data-bound variables) as rows, each row a bold dimension caption on
 * the left and a wrapped value label on the right. Refresh rebuilds the rows from an
 * AssignableCollection. A left click opens a MeasuredValueMembersPopup, for which this element
 * acts as popup owner and host, and applying a changed selection is reported through
 * IMemberSummeryHost.InvokeMembersUpdated. Dragging runs AllowDrop, which gathers acceptable items
 * into oNewDragItems, then DragEnter, which snapshots the current items and previews the merge.
 * DragDrop then reports the merged items to the host, while DragLeave restores the snapshot. When
 * a wrapped label changes height, the rows below it are moved to keep the layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices.Query;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.DragAndDrop;
using System.Windows.Forms;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements
{
    /// <summary>
    /// The element that summarizes the members assigned to dimensions.
    /// </summary>
    public class MemberSummery : GraphicElementContainer, IPopupOwner, IDropable, IMembersPopupHost
    {
        #region fields
        
        /// <summary>
        /// Maximal width of the box that contains the member name. When the member name is too long
        /// it is wrapped and continues on another line.
        /// </summary>
        internal const int cMaxLabelWidth = 256;

        #region padding

        /// <summary>
        /// cVMargin is only added to the member-list height limit below; cHMargin is the top offset
        /// of the first row, the gap below every row and the right inset of each value label.
        /// </summary>
        protected const int cVMargin = 4;
        protected const int cHMargin = 4;

        /// <summary>
        /// cHPadding adds to cHMargin to form the gap between the caption column and the value
        /// column.
        /// </summary>
        protected const int cVPadding = 4;
        protected const int cHPadding = 8;

        protected const int cMinWidth = 250;

        #endregion

        protected const int cMaxRowsPerDimension = 4;

        #region Return Values

        /// <summary>
        /// Row height used when no items are shown: Clear sets Height to cRowHeight + cHMargin, and
        /// Refresh with an empty collection ends at the same 4 + 21 = 25.
        /// </summary>
        protected const int cRowHeight = 21;

        /// <summary>
        /// Height given to the element by the constructor, before any Refresh.
        /// </summary>
        protected const int cEmptyElementHeight = 22;

        #endregion

        #region Color Values

        protected static Color cDefaultEntryColor = Color.Black;
        /// <summary>
        /// Foreground of captions and values for items that the current drag would add, so the
        /// preview stands out.
        /// </summary>
        protected static Color cNewEntryColor = Color.Navy;

        #endregion

        /// <summary>
        /// Sentinel caption written onto member slicers by AllowDrop to mark them for display as a
        /// comma-separated list of their members; AddSet and AddSlicer route any slicer carrying it
        /// to AddMemberSlicer, and DragLeave resets it.
        /// </summary>
        internal const string cMemberSlicerCaption = "MEASURED_VALUE_MEMBERSLICER";

        /// <summary>
        /// Height cap for a member-list value label, which grows with its wrapped text up to this
        /// value; the default allows two lines of the default font plus cVMargin.
        /// </summary>
        private int oMaxDimensionHeight = (DrawingConstants.DefaultFont.Height * 2) + cVMargin;

        /// <summary>
        /// True when the last Refresh received a non-empty collection; Clear resets it.
        /// </summary>
        protected bool oAssigned;

        /// <summary>
        /// The open popup, or null; DrawObjectBody treats a non-null value as the clicked state,
        /// and PopupClosed disposes and clears it.
        /// </summary>
        private MeasuredValueMembersPopup oMembersPopup;
        /// <summary>
        /// Collection currently displayed, held by reference; DragEnter merges dragged items into
        /// it and DragDrop hands it to the host.
        /// </summary>
        private AssignableCollection oItems;
        private QueryThread _queryThread;
        private IMemberSummeryHost _host;
        private string _emptyText;

        /// <summary>
        /// Items the current drag would add, built by AllowDrop; while it holds items the border is
        /// drawn thicker and matching rows use the new-entry color.
        /// </summary>
        private AssignableCollection oNewDragItems;
        /// <summary>
        /// Clone of oItems taken on DragEnter so DragLeave can show the pre-drag items again.
        /// </summary>
        private AssignableCollection oPreviousItems;

        #endregion

        #region ctor/dtor

        internal MemberSummery(IMemberSummeryHost host, QueryThread queryThread, Canvas canvas, string emptyText)
            : base(canvas)
        {
            // Host and query thread are required because the popup and every host callback
            // dereference them.
            PrismNullArgumentException.VerifyNotNull(queryThread, "queryThread");
            PrismNullArgumentException.VerifyNotNull(host, "host");

            _queryThread = queryThread;
            _host = host;
            _emptyText = emptyText;

            AllowFocus = false;
            oMouseOverPen = oBorderPen = null;
            Height = cEmptyElementHeight;
            // The hand cursor signals that a left click opens the member popup.
            Cursor = Cursors.Hand;
        }

        public override void Dispose()
        {
            // Disposing a second time does nothing.
            if (Disposed)
                return;
            // Children are removed from the front until none remain, each detached from the resize
            // handler before it is disposed.
            while (oObjects.Count > 0)
            {
                oObjects[0].SizeChanged -= new SizeChangedHandler(memSlicerElement_SizeChanged);
                oObjects[0].Dispose();
                oObjects.RemoveAt(0);
            }
            base.Dispose();
            oItems = null;
            _queryThread = null;
            _host = null;
        }
        #endregion

        #region public interface

        /// <summary>
        /// Clear all assigments that were made by the user.
        /// </summary>
        public void Clear()
        {
            // Each child is unhooked from memSlicerElement_SizeChanged before disposal so no
            // removed label stays subscribed to this container.
            while (oObjects.Count > 0)
            {
                oObjects[0].SizeChanged -= new SizeChangedHandler(memSlicerElement_SizeChanged);
                oObjects[0].Dispose();
                oObjects.RemoveAt(0);
            }

            oAssigned = false;
            oItems = null;


            // The emptied box shrinks to one row of 21 + 4 = 25 pixels; with no children left,
            // DrawObjectBody draws the empty text instead.
            Height = cRowHeight + cHMargin;

        }

        /// <summary>
        /// Refreshes the contents of this element to reflect a tiven set of <see cref="IMember"/>s.
        /// </summary>
        /// <param name="items">The set of <see cref="IMember"/>s assigned to a certain dimension.</param>
        public void Refresh(AssignableCollection items)
        {
            // Clear runs first, so every Refresh rebuilds all rows from scratch; oItems then
            // refers to the collection passed in, not a copy.
            Clear();
            oItems = items;
            oAssigned = items.Count > 0;

            // First pass: build one caption label per item showing the caption of the item's
            // dimension, and track the widest so the value column can start just right of it.
            GraphicElementsCollection objs = new GraphicElementsCollection();
            int maxw = 0;

            // One bold font is created per refresh and shared by all caption labels.
            Font boldfont =
                new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);

            for (int i = 0; i < items.Count; i++)
            {
                SITextElement el = new SITextElement(oCanvas);
                el.Cursor = Cursor;
                el.AutoScale = true;
                el.Font = boldfont;
                if (items[i] is Set)
                {
                    el.Text = ((Set)items[i]).Dimensionality.Caption;
                }
                else if (items[i] is ISlicer)
                {
                    el.Text = ((ISlicer)items[i]).Dimensionality.Caption;
                }
                else if (items[i] is IMemberExpression)
                {
                    IMemberExpression exp = items[i] as IMemberExpression;
                    // For member expressions the dimension is reached through the member's parent
                    // level.
                    el.Text = exp.ParentLevel.ParentDimension.Caption;
                }
                else if (items[i] is IDataboundVariable)
                {
                    IDataboundVariable var = items[i] as IDataboundVariable;
                    el.Text = var.Dimensionality.Caption;
                }

                maxw = Math.Max(maxw, el.Width);
                objs.Add(el);
            }

            // Value labels all start at maxw + 4 + 8; for example a widest caption of 60 pixels
            // puts every value at x = 72.
            int x = maxw + cHMargin + cHPadding;
            int y = cHMargin;
            // Second pass: each caption is added just before its value, so oObjects holds captions
            // at even and values at odd indices, a pairing memSlicerElement_SizeChanged relies on.
            for (int i = 0; i < items.Count; i++)
            {
                bool isNew = false;

                // An item counts as new only while a drag preview is active and the dragged items
                // contain it.
                if (oNewDragItems != null)
                {
                    isNew = oNewDragItems.Contains(items[i]);
                }

                objs[i].Y = y;
                if (isNew)
                {
                    (objs[i] as SITextElement).ForeColor = cNewEntryColor;
                }
                Add(objs[i]);
                // AddItem returns the bottom of the value label, so the next row starts 4 pixels
                // below it; the caption shares the top of its row.
                y = AddItem(items[i], new Point(x, y), isNew) + cHMargin;
            }

            // With no items y is still the top margin 4, so this gives the 25-pixel empty height.
            if (items.Count == 0)
            {
                y += cRowHeight;
            }

            // The final y, including the margin below the last row, becomes the element height.
            if (y != Height)
            {
                Height = y;
            }

            Invalidate();
        }

        /// <summary>
        /// The <see cref="IMemberSummeryHost"/> whose <see cref="Member"/>s this element displays.
        /// </summary>
        public IMemberSummeryHost Host
        {
            get { return _host; }
        }

        /// <summary>
        /// The empty text displayed if the combo box does not contain any members.
        /// </summary>
        public string EmptyText
        {
            get { return _emptyText; }
            set
            {
                // Null is stored as an empty string so the empty-state text drawn in
                // DrawObjectBody is never null.
                if (value == null)
                {
                    value = String.Empty;
                }

                _emptyText = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximal height of a dimension
        /// </summary>
        public int MaximalDimensionHeight
        {
            // Only read when AddMemberSlicer builds a label, so a new value affects rows created
            // by later Refresh calls.
            get { return oMaxDimensionHeight; }
            set { oMaxDimensionHeight = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this element has been assigned members or not.
        /// </summary>
        public bool IsAssigned
        {
            get { return oAssigned; }
        }

        #endregion

        #region helper methods

        protected int AddItem(IAssignable item, Point location, bool isNew)
        {
            // Dispatches on the item's runtime type and returns the bottom edge of the value label
            // it added; -1 is returned when none of the four kinds match and nothing is added.
            if (item is IMemberExpression)
            {
                return AddMember(item as IMemberExpression, location, isNew);
            }
            if (item is ISlicer)
            {
                return AddSlicer(item as ISlicer, location, isNew);
            }
            if (item is IDataboundVariable)
            {
                return AddVariable(item as IDataboundVariable, location, isNew);
            }
            if (item is Set)
            {
                return AddSet(item as Set, location, isNew);
            }
            return -1;
        }

        protected int AddMemberSlicer(MemberSlicer ms, Point location, bool isNew)
        {
            // just to be sure, we check this condition again.
            if (!ms.Caption.Equals(cMemberSlicerCaption))
            {
                // A slicer without the sentinel caption is shown like any other slicer; AddSlicer
                // only sends sentinel-tagged slicers here, so the two methods cannot call each
                // other in a loop.
                return AddSlicer(ms, location, isNew);
            }
            // show a comma seperated list of the member names in case of a member slicer
            StringBuilder txt = new StringBuilder();

            // The slicer's first parameter holds the selected members, each read as an IMember for
            // its caption.
            IAssignable[] mems = ms.Parameters[0].Value.AsIAssignableArray;
            for (int i = 0; i < mems.Length; i++)
            {
                txt.Append((mems[i] as IMember).Caption);
                txt.Append(", ");
            }
            // Each caption is followed by ", " and the last two characters are then removed,
            // turning "A, B, " into "A, B"; the parameter must therefore hold at least one member.
            txt.Remove(txt.Length - 2, 2);

            // draw a SITextElement just like in member or slicer case
            SITextElement slicerElement = new SITextElement(oCanvas);
            slicerElement.Cursor = Cursor;
            slicerElement.MaxWidth = cMaxLabelWidth;
            slicerElement.Location = location;
            // The label spans from its column start to 4 pixels short of the right edge and,
            // anchored left and right, stretches with the container.
            slicerElement.Width = Width - slicerElement.X - cHMargin;
            slicerElement.WrapText = true;
            // Unlike the other value labels, this one grows in height with its wrapped text, but
            // not past oMaxDimensionHeight.
            slicerElement.AutoScale = false;
            slicerElement.AutoScaleHeight = true;
            slicerElement.AutoScaleHeightMaxSize = oMaxDimensionHeight;
            slicerElement.Text = txt.ToString();
            slicerElement.Anchor = AnchorType.Left | AnchorType.Right | AnchorType.Top;
            // Height changes of this label move the later rows through
            // memSlicerElement_SizeChanged.
            slicerElement.SizeChanged += new SizeChangedHandler(memSlicerElement_SizeChanged);
            if (isNew)
            {
                slicerElement.ForeColor = cNewEntryColor;
            }

            Add(slicerElement);
            // The bottom edge tells Refresh where the next row starts.
            return slicerElement.Bottom;
        }

        protected int AddSet(Set set, Point location, bool isNew)
        {
            // A set whose slicer is a member slicer tagged with the sentinel caption is shown as
            // its member list; other sets show their own caption.
            if (set.Slicer is MemberSlicer && !string.IsNullOrEmpty(set.Slicer.Caption) && set.Slicer.Caption.Equals(cMemberSlicerCaption))
            {
                return AddMemberSlicer(set.Slicer as MemberSlicer, location, isNew);
            }

            SITextElement memSetElement = new SITextElement(oCanvas);
            memSetElement.Cursor = Cursor;
            memSetElement.MaxWidth = cMaxLabelWidth;
            memSetElement.Location = location;
            memSetElement.Width = Width - memSetElement.X - cHMargin;
            memSetElement.AutoScale = false;
            memSetElement.WrapText = true;
            memSetElement.Text = set.Caption;
            memSetElement.Anchor = AnchorType.Left | AnchorType.Right | AnchorType.Top;
            memSetElement.SizeChanged += new SizeChangedHandler(memSlicerElement_SizeChanged);
            if (isNew)
            {
                memSetElement.ForeColor = cNewEntryColor;
            }
            Add(memSetElement);
            return memSetElement.Bottom;
        }

        protected int AddSlicer(ISlicer slicer, Point location, bool isNew)
        {
            // A sentinel-tagged slicer is cast to MemberSlicer for the list display; other slicers
            // show their caption.
            if (slicer.Caption != null && slicer.Caption.Equals(cMemberSlicerCaption))
            {
                return AddMemberSlicer(slicer as MemberSlicer, location, isNew);
            }

            SITextElement slicerElement = new SITextElement(oCanvas);
            slicerElement.Cursor = Cursor;
            slicerElement.MaxWidth = cMaxLabelWidth;
            slicerElement.Location = location;
            slicerElement.Width = Width - slicerElement.X - cHMargin;
            slicerElement.AutoScale = false;
            slicerElement.WrapText = true;
            slicerElement.Text = slicer.Caption;
            slicerElement.Anchor = AnchorType.Left | AnchorType.Right | AnchorType.Top;
            slicerElement.SizeChanged += new SizeChangedHandler(memSlicerElement_SizeChanged);
            if (isNew)
            {
                slicerElement.ForeColor = cNewEntryColor;
            }

            Add(slicerElement);
            return slicerElement.Bottom;
        }

        protected int AddVariable(IDataboundVariable var, Point location, bool isNew)
        {
            SITextElement slicerElement = new SITextElement(oCanvas);
            slicerElement.Cursor = Cursor;
            slicerElement.MaxWidth = cMaxLabelWidth;
            slicerElement.Location = location;
            slicerElement.Width = Width - slicerElement.X - cHMargin;
            slicerElement.AutoScale = false;
            slicerElement.WrapText = true;
            // Variables show their caption followed by the shared parameter caption, with 20
            // pixels of horizontal padding leaving room for the parameter icon.
            slicerElement.Text = var.Caption + " " + GraphicEditorBase.cParameterCaption;
            slicerElement.HorizontalPadding = 20;
            slicerElement.Image = InformationSharingImages.GetImage(InformationSharingImageTypes.ParameterSmall);
            slicerElement.Anchor = AnchorType.Left | AnchorType.Right | AnchorType.Top;
            slicerElement.SizeChanged += new SizeChangedHandler(memSlicerElement_SizeChanged);

            Add(slicerElement);
            return slicerElement.Bottom;
        }


        protected int AddMember(IMemberExpression member, Point location, bool isNew)
        {
            SITextElement memberElement = new SITextElement(oCanvas);
            memberElement.Cursor = Cursor;
            memberElement.MaxWidth = cMaxLabelWidth;
            memberElement.Location = location;
            memberElement.Width = Width - memberElement.X - cHMargin;
            memberElement.AutoScale = false;
            memberElement.WrapText = true;
            memberElement.Text = member.Caption;
            memberElement.Anchor = AnchorType.Left | AnchorType.Right | AnchorType.Top;
            memberElement.SizeChanged += new SizeChangedHandler(memSlicerElement_SizeChanged);

            Add(memberElement);
            return memberElement.Bottom;
        }


        #endregion

        #region painting and drawing logic

        protected override void DrawObjectBorder(ExtendedGraphics eg)
        {
            // The host's scheme supplies the normal border; while a drag offers at least one item,
            // a 2-pixel black pen marks the element as a drop target.
            Pen pen = _host.Scheme.LineDark1;
            if (oNewDragItems != null && oNewDragItems.Count > 0)
            {
                pen = CPens.GetPen(2, Color.Black);
            }
            eg.Graphics.DrawPath(pen, oGraphicsPath);
        }

        #endregion

        #region mouse in graphic element logic

        public override bool MouseOver
        {
            get
            {
                // The element counts as hovered if its own flag is set or, unless it is rendering
                // or has no canvas, if the pointer is over any part of the container.
                if (oMouseOver)
                {
                    return oMouseOver;
                }

                if ((IsRendering) ||
                    (oCanvas == null))
                {
                    return false;
                }
                else
                {
                    return MouseOverContainer;
                }
            }
        }

        /// <summary>
        /// Drops are handled by this element as a whole, never by its labels.
        /// </summary>
        public override bool AllowDropOnChildren
        {
            get { return false; }
        }

        protected override void OnMouseDownOnContainer(MouseEventArgs e)
        {
            base.OnMouseDownOnContainer(e);
            // Only the left button opens the popup.
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            var ds = _host.Datasource.DataSource;
            // This element is passed as the popup's host; its IMembersPopupHost members forward
            // selection queries to the IMemberSummeryHost.
            oMembersPopup = new MeasuredValueMembersPopup(
                _queryThread,
                oCanvas,
                this,
                _host.Dimensionality,
                _host.Environment,
                true);

            // The handler is detached again in PopupClosed.
            oMembersPopup.ApplyClicked += new EventHandler(oMembersPopup_ApplyClicked);

            // The popup opens one pixel below the element's bottom edge, in canvas coordinates.
            Point loc = CanvasWorldLocation;
            loc.Y += Height + 1;
            // Repaints the element, which now shows the clicked state because oMembersPopup is
            // set.
            Invalidate();
            ElementContainer popupContainer = new ElementContainer(oMembersPopup);
            popupContainer.BackColor = Color.White;
            popupContainer.BorderPen = null;
            // This element is passed as owner; PopupClosed, its IPopupOwner member, tears the
            // popup down.
            oCanvas.ShowSubCanvas(popupContainer, loc, this, _host.MembersPopupCaption);
        }

        #endregion

        #region graphicspath logic

        #region graphics path logic

        protected override void RecalcGraphicsPath()
        {
            // The previous path is disposed before it is replaced so each recalculation releases
            // the old path's resources.
            if (oGraphicsPath != null)
            {
                oGraphicsPath.Dispose();
            }
            oGraphicsPath = new System.Drawing.Drawing2D.GraphicsPath();

            // Builds a rectangle with 2-pixel corner arcs, clockwise from the top-left: each
            // AddArc is joined to the previous one by a straight edge and CloseFigure adds the
            // left edge.
            int roundness = 2;
            Rectangle r = new Rectangle(0, 0, roundness, roundness);
            oGraphicsPath.AddArc(r, 180, 90);
            r.X = Width - roundness;
            oGraphicsPath.AddArc(r, 270, 90);
            r.Y = Height - roundness;
            oGraphicsPath.AddArc(r, 0, 90);
            r.X = 0;
            oGraphicsPath.AddArc(r, 90, 90);
            oGraphicsPath.CloseFigure();

            // Bounds of the new shape are cached with it.
            oPathBounds = oGraphicsPath.GetBounds();
        }

        #endregion

        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            // The transform is cloned so it can be restored after the drop-down arrow is drawn in
            // translated coordinates.
            System.Drawing.Drawing2D.Matrix m = eg.Graphics.Transform.Clone();
            MouseStatus ms = MouseStatus.Normal;
            eg.Graphics.FillPath(GraphicEditorBase.cElementsBackBrush, oGraphicsPath);

   
            if (Enabled)
            {
                // An open popup takes precedence and draws the arrow as clicked, hover alone draws
                // it as hovered, and a disabled element keeps the normal look.
                if (oMembersPopup != null || MouseOver)
                {
                    CommonDrawingFunctions.FillGroupHighlightPathOffice2007(eg.Graphics, oGraphicsPath);
                    ms = (oMembersPopup != null) ? MouseStatus.Clicked : MouseStatus.MouseOver;
                }
            }

            // With no rows, the empty text is drawn at the left margin, vertically centered; for a
            // 25-pixel element and a 13-pixel font it lands at (25 - 13) / 2 = 6.
            if (oObjects.Count == 0)
            {
                eg.SaveSettings();
                // Smoothing is switched off for the text and restored with the other saved
                // settings afterwards.
                eg.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                eg.Graphics.DrawString(
                    _emptyText, 
                    DrawingConstants.DefaultFont,
                    Brushes.Black, 
                    cHMargin, 
                    (Height - DrawingConstants.DefaultFont.Height) / 2, StringFormat.GenericTypographic);
                eg.RestoreSettings();
            }

            // The arrow is drawn relative to a point 8 pixels left of and 5 pixels above the
            // bottom-right corner, then the saved transform is put back.
            eg.Graphics.TranslateTransform(
                Width - 8,
                Height - 5);
            ExtendedGraphics.DrawDropDownArrow(Canvas, eg, ms);
            eg.Graphics.Transform = m;
        }

        #endregion

        #region IMembersPopupHost interface

        public bool CanSelect(IAssignable assignable)
        {
            // Selection rules and the current selection come from the host.
            return _host.CanSelect(assignable);
        }

        public AssignableCollection MemberSelection
        {
            get { return _host.MemberSelection; }
        }

        /// <summary>
        /// No custom aggregates, sets or expressions are offered to the popup; all three return
        /// null.
        /// </summary>
        public MemberCollection GetCustomAggs(IDimension dim)
        {
            return null;
        }

        public SetCollection GetCustomSets(IDimension dim)
        {
            return null;
        }

        public AssignableCollection GetCustomExpressions(IDimension dim)
        {
            return null;
        }

        public DataSourceDocument DatasourceDocument
        {
            get { return _host.Datasource; }
        }

        #endregion 

        #region IPopupOwner interface

        public Rectangle PopupBounds
        {
            // The element's own bounds serve as the popup's anchor rectangle.
            get { return Bounds; }
        }

        public void PopupClosed(EventHandler afterUpdateCallback)
        {
            // Detaches, disposes and forgets the popup, so the next paint no longer shows the
            // clicked state; the callback, if given, then runs with this element as sender.
            if (oMembersPopup != null)
            {
                oMembersPopup.ApplyClicked -= new EventHandler(oMembersPopup_ApplyClicked);
                oMembersPopup.Dispose();
                oMembersPopup = null;
            }

            if (afterUpdateCallback != null)
            {
                afterUpdateCallback(this, EventArgs.Empty);
            }
        }

        #endregion

        #region IDropable interface

        public void DragLeave()
        {
            // Only a drag that AllowDrop accepted has anything to undo.
            if (oNewDragItems != null)
            {

                // check whether the items need to be converted back to member slicers
                oItems = null;
                // Sentinel captions on the dragged slicers are reset to null, undoing the tagging
                // done in AllowDrop.
                for (int i = 0; i < oNewDragItems.Count; i++)
                {
                    if (oNewDragItems[i] is ISlicer)
                    {
                        ISlicer test = oNewDragItems[i] as ISlicer;
                        if (cMemberSlicerCaption.Equals(test.Caption))
                        {
                            test.Caption = null;
                        }
                    }
                }
                // The pre-drag snapshot is shown again, or an empty box if no items were shown
                // before the drag.
                if (oPreviousItems != null)
                {
                    Refresh(oPreviousItems);
                }
                else
                {
                    Refresh(new AssignableCollection());
                }

                // Emptying and then dropping the drag items returns the border to the host's
                // scheme pen.
                oNewDragItems.Clear();
            }
            oNewDragItems = null;
            oPreviousItems = null;
        }


        /// <summary>
        /// Each accepted item must belong to a non-measure dimension; returns true exactly when
        /// oNewDragItems was created, and DragEnter merges those items.
        /// </summary>
        public bool AllowDrop(DragData dd, Point mousePos)
        {
            if (dd.Data is Set)
            {
                Set s = dd.Data as Set;
                // A single set is accepted only for a dimension other than the host's; a custom
                // group contributes its slicer, tagged with the sentinel caption, instead of the
                // set.
                if (s.Dimensionality != null && s.Dimensionality != _host.Dimensionality && s.Dimensionality.DimensionType != DimensionTypes.Measure)
                {
                    oNewDragItems = new AssignableCollection();
                    if (s.IsCustomGroup)
                    {
                        s.Slicer.Caption = cMemberSlicerCaption;
                        oNewDragItems.Add(s.Slicer);
                    }
                    else
                    {
                        oNewDragItems.Add(s); ;
                    }
                }
            }
            else if (dd.Data is Set[])
            {
                Set[] ss = dd.Data as Set[];
                oNewDragItems = new AssignableCollection();
                // Each set outside a measure dimension contributes its slicer, and a set with no
                // caption is given the sentinel caption first; these sets are not compared with
                // the host dimension.
                for (int i = 0; i < ss.Length; i++)
                {
                    if (ss[i].Dimensionality != null)
                    {
                        IDimension dim1 = ss[i].Dimensionality;
                        IDimension dim2 = _host.Dimensionality;
                    }

                    if (ss[i].Dimensionality.DimensionType != DimensionTypes.Measure)
                    {
                        if (ss[i].Caption == null)
                        {
                            ss[i].Caption = cMemberSlicerCaption;
                        }
                        oNewDragItems.Add(ss[i].Slicer);
                    }
                }
                // A drag with no usable set is rejected.
                if (oNewDragItems.Count == 0)
                {
                    oNewDragItems = null;
                }
            }
            else if (dd.Data is ISlicer)
            {
                ISlicer s = dd.Data as ISlicer;
                if (s.Dimensionality != null &&
                    s.Dimensionality != _host.Dimensionality &&
                    s.Dimensionality.DimensionType != DimensionTypes.Measure)
                {
                    // Uncaptioned member slicers are tagged so they display as a member list.
                    if(s.Caption == null && s is MemberSlicer)
                    {
                        s.Caption = cMemberSlicerCaption;
                    }
                    oNewDragItems = new AssignableCollection();
                    oNewDragItems.Add(s);
                }
            }
            else if (dd.Data is ISlicer[])
            {
                ISlicer[] ss = dd.Data as ISlicer[];
                oNewDragItems = new AssignableCollection();
                // Same filter and tagging as the single-slicer case, applied to each slicer; an
                // empty result rejects the drag.
                for (int i = 0; i < ss.Length; i++)
                {
                    if (ss[i].Dimensionality != null &&
                        ss[i].Dimensionality != _host.Dimensionality &&
                        ss[i].Dimensionality.DimensionType != DimensionTypes.Measure)
                    {
                        if (ss[i].Caption == null && ss[i] is MemberSlicer)
                        {
                            ss[i].Caption = cMemberSlicerCaption;
                        }
                        oNewDragItems.Add(ss[i]);
                    }
                }
                if (oNewDragItems.Count == 0)
                {
                    oNewDragItems = null;
                }
            }
            else if (dd.Data is IMember)
            {
                IMember s = dd.Data as IMember;
                // A non-measure member is accepted but only added when it belongs to a dimension
                // other than the host's; a member of the host's own dimension still makes
                // AllowDrop return true, with nothing to merge.
                if (s.ParentDimension.DimensionType != DimensionTypes.Measure)
                {
                    oNewDragItems = new AssignableCollection();
                    if (s.ParentDimension != _host.Dimensionality)
                    {
                        oNewDragItems.Add(s);
                    }
                }
            }

            return (oNewDragItems != null);
        }

        /// <summary>
        /// Nothing depends on the pointer position while dragging over the element.
        /// </summary>
        public void DragOver(DragData dd, Point mousePos)
        {
        }

        public void DragDrop(DragData dd, Point mousePos)
        {
            // The preview already holds the merged items, so dropping ends the preview and reports
            // oItems to the host.
            oNewDragItems = null;
            _host.InvokeMembersUpdated(oItems);
        }

        /// <summary>
        /// The drag has entered the element and we need to apply the changes, if any
        /// </summary>
        public void DragEnter(DragData dd)
        {
            // The current items are cloned before any merge so DragLeave can restore them.
            if (oItems != null)
            {
                oPreviousItems = oItems.Clone();
            }
            if (oNewDragItems != null)
            {
                if (oItems == null)
                {
                    oItems = new AssignableCollection();
                }
                // Each dragged item replaces every existing item of the same dimensionality and is
                // appended at the end; with a Region slicer and a Product set shown, dragging a
                // Product member gives Region slicer, then Product member.
                for (int i = 0; i < oNewDragItems.Count; i++)
                {
                    //we have a match. remove it
                    IDimension toCompare = null;
                    IDimension transferDim = DataSourceDocument.GetDimensionality(oNewDragItems[i]);
                    for (int j = 0; j < oItems.Count; j++)
                    {
                        toCompare = DataSourceDocument.GetDimensionality(oItems[j]);
                        if (transferDim == toCompare)
                        {
                            oItems.RemoveAt(j);
                            // Stepping j back keeps the loop from skipping the item that moved
                            // into the removed slot.
                            j--;
                        }
                    }

                    oItems.Add(oNewDragItems[i]);
                }
                // Refresh draws the dragged items in the new-entry color because oNewDragItems is
                // still set.
                Refresh(oItems);
            }
 
        }

        #endregion

        private void oMembersPopup_ApplyClicked(object sender, EventArgs e)
        {
            // Does nothing once the popup has been cleared.
            if (oMembersPopup == null)
            {
                return;
            }

            bool isChanged = oMembersPopup.WasChanged;
            AssignableCollection membersList = oMembersPopup.MemberSelection;
            // The host is notified only when the popup reports a change, with the popup's
            // selection as the new items.
            if (isChanged)
            {
                _host.InvokeMembersUpdated(membersList);
            }
        }

        private void memSlicerElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only a change in a value label's height requires moving the rows below it.
            if (e.NewSize.Height != e.PreviousSize.Height)
            {
                GraphicElementBase el = sender as GraphicElementBase;
                int index = oObjects.IndexOf(el);
                int y = el.Bottom + cHMargin;

                if (index >= 0)
                {
                    if (oObjects.Count > 0)
                    {
                        // Captions sit at even and values at odd indices, so both children of a
                        // row get the same Y and y only advances past each value label; if the
                        // value at index 1 now ends at 40, indices 2 and 3 move to 44 and the next
                        // row starts 4 pixels below index 3.
                        for (int k = index + 1; k < oObjects.Count; k++)
                        {
                            el = oObjects[k];
                            el.Y = y;
                            if (k % 2 == 1)
                            {
                                y = el.Bottom + cHMargin;
                            }
                        }
                    }
                    else
                    {
                        y = cEmptyElementHeight;
                    }

                    // The container height becomes the last y; the size field is written directly
                    // and the size-change notification is raised with the old and new sizes.
                    if (y != Height)
                    {
                        Size oldSize = this.Size;
                        oSize.Height = y;
                        OnSizeChanged(new SizeChangedEventArgs(oldSize, Size));
                    }
                }
            }
        }
    }
}
