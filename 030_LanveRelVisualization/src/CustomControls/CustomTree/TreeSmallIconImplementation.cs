/*
 * Lays out, paints and handles mouse input for a single tree row made of an optional
 * expand/collapse indicator, a 16-pixel image and a caption. Layout properties derive every
 * position from the owning control's row height and the node's caption width. Draw and the
 * hit-testing in the mouse handlers use those same positions. Mouse handlers update two hover
 * flags, for the node area and the expansion box. They call Invalidate only when a flag changes,
 * and Draw reads the flags to choose highlight, focus and indicator states. Mouse-down toggles
 * expansion and reports whether it handled the click. Hints, tooltips and cursors are shown on the
 * owning control.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.AES.Host;

namespace LanveRel.Visualization.CustomControls.CustomTree
{
    public class TreeSmallIconImplementation : DefaultImplementationBase
    {
        /// <summary>
        /// Also used by LinkImplementation when it sizes node images.
        /// </summary>
        protected static int cImageSize = 16;

        private const int cCaptionVPadding = 1;
        private const int cImageHPadding = 4;
        private const int cHPadding = 2;
        private const int cExpandCollapseHPadding = 4;

        /// <summary>
        /// True while the mouse is inside ExpandCollapseRectangle; Draw passes it as the
        /// indicator's hover state and TriggerMouseDown treats it as a click on the indicator.
        /// </summary>
        protected bool oMouseOverExpansionRectangle = false;
        /// <summary>
        /// True while the mouse is inside the text-and-icon rectangle; it is updated only when the
        /// mouse-over highlight type is TextOnly or TextAndIcon, and cleared on mouse leave.
        /// </summary>
        protected bool oMouseOverNodeArea = false;
        protected Color oDefaultForeColor = Color.Black;
        protected bool oHighlightWhenMouseOverEntireRow = false;
        private NodeHighlightType oMouseOverHighlightType = NodeHighlightType.TextOnly;
        private NodeHighlightType oSelectedStateHighlightType = NodeHighlightType.TextOnly;
        protected bool oShowExpansionIndicator = true;
        protected bool oShowHandCursor = false;
        private bool _showCaptionHint = false;
        private bool _solidSelectionFill = false;
        private bool _expandOnDoubleClick = true;

        /// <summary>
        /// Never null, because the Font setter rejects null; CaptionLocation and Draw use its
        /// Height for vertical placement.
        /// </summary>
        private Font _font = DrawingConstants.DefaultFont;

        public TreeSmallIconImplementation()
        {
        }

        public bool ExpandOnDoubleClick
        {
            get { return _expandOnDoubleClick; }
            set { _expandOnDoubleClick = value; }
        }

        public bool MouseOverExpansionRectangle
        {
            get { return oMouseOverExpansionRectangle; }
        }

        public bool ShowCaptionHint
        {
            get { return _showCaptionHint; }
            set { _showCaptionHint = value; }
        }

        public bool SolidSelectionFill
        {
            get { return _solidSelectionFill; }
            set { _solidSelectionFill = value; }
        }

        public NodeHighlightType MouseOverHighlightType
        {
            get { return oMouseOverHighlightType; }
            set { oMouseOverHighlightType = value; }
        }
        
        public NodeHighlightType SelectedStateHighlightType
        {
            get { return oSelectedStateHighlightType; }
            set { oSelectedStateHighlightType = value; }
        }

        public bool HighlightWhenMouseOverEntireRow 
        {
            get { return oHighlightWhenMouseOverEntireRow; }
            set { oHighlightWhenMouseOverEntireRow = value; }
        }

        public bool ShowExpansionIndicator
        {
            get { return oShowExpansionIndicator; }
            set { oShowExpansionIndicator = value; }
        }

        public bool ShowHandCursor
        {
            get { return oShowHandCursor; }
            set { oShowHandCursor = value; }
        }

        /// <summary>
        /// Builds a node with an empty caption, transparent text and no hover or selection
        /// highlight, so the row draws as blank space.
        /// </summary>
        public static CustomTreeNode GetSeperatorItem()
        {
            TreeSmallIconImplementation impl = new TreeSmallIconImplementation();
            impl.ForeColor = Color.Transparent;
            impl.HighlightWhenMouseOverEntireRow = false;
            impl.MouseOverHighlightType = NodeHighlightType.None;
            impl.SelectedStateHighlightType = NodeHighlightType.None;
            return new CustomTreeNode(String.Empty) { Implementation = impl };
        }

        /// <summary>
        /// Does nothing when the same tooltip is already current, which avoids re-showing it on
        /// every call.
        /// </summary>
        protected virtual void ShowTooltip(Prism.Runtime.AES.Host.Environment env, TooltipData tooltip)
        {
            if (env == null || tooltip == null)
            {
                return;
            }
            if (Owner == null ||
                Owner.Owner == null)
            {
                return;
            }
            if (env.TooltipManager.CurrentTooltip == tooltip)
            {
                return;
            }
            // The tooltip sits just below the row, 8 pixels right of the caption start, converted
            // from control to screen coordinates.
            tooltip.Location = Owner.Owner.PointToScreen(new Point(
                Owner.Owner.CustomScrollPosition.X + Owner.X + CaptionLocation.X + 8,
                Owner.Y + Owner.Owner.RowHeight + 1));
            tooltip.HorizontalAlignment = TooltipHorizontallAlignment.Default;
            tooltip.VerticalAlignment = TooltipVerticalAlignment.Default;
            tooltip.SupportSwitch = false;
            tooltip.Source = this;
            env.TooltipManager.Show(tooltip);
        }

        /// <summary>
        /// Shrinking by one pixel keeps the right and bottom edges of the drawn outline inside the
        /// fill rectangle.
        /// </summary>
        protected Rectangle GetFocusRecByHighlightType(NodeHighlightType type)
        {
            Rectangle rect = GetRectangleByHighlightType(type);
            rect.Width -= 1;
            rect.Height -= 1;
            return rect;
        }

        /// <summary>
        /// Returns a node-relative rectangle, or Rectangle.Empty when there is no owner or the type
        /// is None or UnderLine.
        /// </summary>
        protected Rectangle GetRectangleByHighlightType(NodeHighlightType type)
        {
            Rectangle rect = Rectangle.Empty;

            if (Owner == null)
            {
                return rect;
            }

            int width;

            switch (type)
            {
                // X is −Owner.X, so the rectangle starts at the control's left edge whatever the
                // node's indent; the width gains one pixel when the vertical scrollbar is visible.
                case NodeHighlightType.EntireRow:
                    width = Owner.Owner.CustomClientSize.Width - cHPadding*2;
                    if (Owner.Owner.VerticalScrollbar.Visible)
                    {
                        width++;
                    }
                    rect = new Rectangle(-Owner.X, 0, width, Owner.Owner.RowHeight - 1);
                    break;

                // With the indicator shown, the x position is 18 − 2 = 16; for a node with an
                // image and a 100-pixel caption, the width is 16 + 4 + 100 + 4 = 124.
                case NodeHighlightType.TextAndIcon:
                    rect.Location = ImageLocation;
                    rect.X -= cHPadding;
                    rect.Y = 0;
                    rect.Height = Owner.Owner.RowHeight - 1;

                    if (Owner != null && Owner.Node != null && Owner.Node.Image != null)
                    {
                        rect.Width += rect.Width = cImageSize + (cHPadding*2);
                    }

                    rect.Width += Owner.Node.CaptionWidth + cHPadding*2;
                    break;

                // Example: caption at x 38 with width 100 gives x 36 and width 104, with the
                // height one pixel less than the row.
                case NodeHighlightType.TextOnly:
                    rect.Location = CaptionLocation;
                    rect.X -= cHPadding;
                    rect.Y = 0;
                    rect.Height = Owner.Owner.RowHeight - 1;
                    rect.Width = cHPadding*2 + Owner.Node.CaptionWidth;
                    break;
            }
            return rect;
        }

        /// <summary>
        /// Example: with the indicator shown, x = 2 + 8 + 4 + 4 = 18, and with a row height of 20,
        /// y = round((20 − 16) / 2) = 2; without the indicator, x is 6.
        /// </summary>
        protected Point ImageLocation
        {
            get
            {
                if (Owner == null)
                {
                    return Point.Empty;
                }
                int x = 2;
                if (oShowExpansionIndicator)
                {
                    x += 8 + cExpandCollapseHPadding;
                }
                return new Point(x + cImageHPadding, (int)Math.Round(((float)Owner.Owner.RowHeight - (float)cImageSize) / 2));
            }
        }

        /// <summary>
        /// Example: indicator and image both present gives x = 2 + 12 + 24 = 38; with a row height
        /// of 20 and a font height of 13, y = round(3.5) = 4.
        /// </summary>
        protected Point CaptionLocation
        {
            get
            {
				int x = 2;
                if (oShowExpansionIndicator)
                {
                    x += 8 + cExpandCollapseHPadding;
                }
                if (Owner != null && Owner.Node != null && Owner.Node.Image != null)
                {
                    x += cImageHPadding + cImageSize + cImageHPadding;
                }
                return new Point(x, (int)Math.Round(((float)(Owner.Owner.RowHeight - Font.Height)) / 2));
            }
        }

        protected Point ExpandCollapseLocation
        {
            get
            {
                return new Point(4, (Owner.Owner.RowHeight - 8) / 2);
            }
        }

        /// <summary>
        /// The hit rectangle starts one pixel up and left of the indicator and is 10 by 10; with a
        /// row height of 20 it is (3, 5, 10, 10).
        /// </summary>
        protected Rectangle ExpandCollapseRectangle
        {
            get
            {
                Point pt = ExpandCollapseLocation;
                pt.X -= 1;
                pt.Y -= 1;
                return new Rectangle(pt, new Size(10, 10));
            }
        }

        public virtual Font HighlightFont
        {
            get
            {
                return DrawingConstants.DefaultHighlightFont;
            }
        }

        public Color ForeColor
        {
            // RoyalBlue marks a node that has a non-empty filter term but is neither filtered nor
            // showing non-filtered nodes; otherwise the stored colour is returned.
            get
            {
                if (Node != null &&
                    !Node.IsFiltered &&
                    !Node.IsShowingNonFilterdNodes &&
                    !String.IsNullOrEmpty(Node.FilterTerm))
                {
                    return Color.RoyalBlue;
                }
                return oDefaultForeColor;
            }
            set
            {
                oDefaultForeColor = value;
            }
        }

        public override Font Font
        {
            get
            {
                return _font;
            }
            set
            {
                PrismNullArgumentException.VerifyNotNull(value, "Font");
                _font = value;
            }
        }

        /// <summary>
        /// Example: a 100-pixel caption gives 14 + 24 + 100 + 2 = 140. When the caption width is
        /// still 0, the node instead claims everything from its X to the client's right edge minus
        /// padding.
        /// </summary>
        public override int MinWidth
        {
            get
            {
                int w = 14;

                if (Owner != null && Owner.Node != null)
                {
                    w += cImageHPadding + cImageSize + cImageHPadding;

                    if (Owner.Node.CaptionWidth > 0)
                    {
                        w += Owner.Node.CaptionWidth;
                    }
                    else
                    {
                        return Owner.Owner.CustomClientSize.Width - Owner.X - cHPadding;
                    }
                }
                w += cHPadding;

                return w;
            }
        }

        public override object Clone()
        {
            TreeSmallIconImplementation impl = new TreeSmallIconImplementation();

            // The clone copies the display and interaction settings, including ShowCaptionHint,
            // SolidSelectionFill and ExpandOnDoubleClick.
            impl.oHighlightWhenMouseOverEntireRow = oHighlightWhenMouseOverEntireRow;
            impl._showCaptionHint = _showCaptionHint;
            impl._solidSelectionFill = _solidSelectionFill;
            impl._expandOnDoubleClick = _expandOnDoubleClick;
            impl.oMouseOverHighlightType = oMouseOverHighlightType;
            impl.oSelectedStateHighlightType = oSelectedStateHighlightType;

            impl.Font = this.Font;
            impl.ShowExpansionIndicator = ShowExpansionIndicator;
            impl.oDefaultForeColor = oDefaultForeColor;
            impl.oShowHandCursor = oShowHandCursor;

            if (Owner != null)
            {
                // The clone shares the same owner, so its layout and hit-testing use the same node
                // and control.
                impl.SetOwner(Owner);
            }

            return impl;
        }

        /// <summary>
        /// Paints back to front: hover or selection fill, then the focus outline, expansion
        /// indicator, image and caption, so later items appear over the fills.
        /// </summary>
        public override void Draw(PaintEventArgs e)
        {
            if (Owner.Node == null)
            {
                return;
            }
            OnBeforePaint(e);
            bool drawUnderline = false;
            bool drawAsHighlighted = false;
            if (MouseOver && oMouseOverHighlightType != NodeHighlightType.None)
            {
                // Reduces to "entire-row hover is enabled, or the mouse is inside the node area".
                if (oHighlightWhenMouseOverEntireRow ||
                    !oHighlightWhenMouseOverEntireRow && oMouseOverNodeArea)
                {
                    drawAsHighlighted = true;

                    if (oMouseOverHighlightType != NodeHighlightType.UnderLine)
                    {
                        // The UnderLine type paints no fill; it only marks the caption for the
                        // highlight font and colour.
                        CommonDrawingFunctions.FillGroupHighlightRectangleOffice2007(e.Graphics, this.GetRectangleByHighlightType(oMouseOverHighlightType));
                    }
                    else
                    {
                        drawUnderline = true;
                    }
                }
            }
            // The selection fill is skipped when a hover fill was painted, but kept when the hover
            // is only an underline.
            if (!drawAsHighlighted ||
                drawAsHighlighted && drawUnderline != false)
            {
                if (Owner.Node.Selected && oSelectedStateHighlightType != NodeHighlightType.None)
                {
                    bool drawAsFocused = true;
                    // A selected node is drawn in its unfocused style only when the control opts
                    // into that and does not have focus.
                    if (Owner.Owner.DrawUnfocusedSelection && !Owner.Owner.Focused)
                    {
                        drawAsFocused = false;
                    }
                    if (this.SolidSelectionFill)
                    {
                        CommonDrawingFunctions.FillGroupSolidSelectionRectangleOffice2007(e.Graphics, GetRectangleByHighlightType(oSelectedStateHighlightType), drawAsFocused);                
                    }
                    else
                    {
                        CommonDrawingFunctions.FillGroupSelectionRectangleOffice2007(e.Graphics, GetRectangleByHighlightType(oSelectedStateHighlightType), drawAsFocused);                
                    }
                }
            }
            // The focused node gets a rounded outline, or, for the UnderLine type, the highlighted
            // caption style instead.
            if (Owner.Owner.SelectedNodes.FocusedNode == Owner.Node)
            {
                if (oSelectedStateHighlightType == NodeHighlightType.UnderLine)
                {
                    drawUnderline = true;
                }
                else
                {
                    using (GraphicsPath rpc = CommonDrawingFunctions.GetRoundRectangle(GetFocusRecByHighlightType(
                        this.oSelectedStateHighlightType), 2))
                    {
                        e.Graphics.DrawPath(CPens.ItemFocusPen, rpc);
                    }
                }
            }
            if (ShowExpansionIndicator)
            {
                // The indicator appears when the node has children or the node forces it to show;
                // the glyph is chosen from the node's expanded state.
                if (!Owner.Node.Nodes.IsEmpty ||
                    (Owner.Node.ShowExpansionIndicator))
                {
                    CommonDrawingFunctions.DrawExpansionIndicator(e.Graphics, ExpandCollapseLocation, !Owner.Node.IsExpanded, oMouseOverExpansionRectangle ? MouseStatus.MouseOver : MouseStatus.Normal);
                }
            }
            if (Owner.Node.Image != null)
            {
                Rectangle rc1 = new Rectangle(ImageLocation, new Size(cImageSize, cImageSize));
                Rectangle rc2 = new Rectangle(new Point(0, 0), Owner.Node.Image.Size);
                if (Owner.Node.Enabled)
                {
                    e.Graphics.DrawImage(Owner.Node.Image, rc1, rc2, GraphicsUnit.Pixel);
                }
                else
                {
                    DrawingTools.DrawGrayscaleImage(e.Graphics, Owner.Node.Image, rc1, rc2, GraphicsUnit.Pixel);
                }
            }
            if (Owner.Node.Caption != null)
            {
                Rectangle captionRectangle = new Rectangle(CaptionLocation, Size.Empty);
                captionRectangle.Height = Font.Height;
                captionRectangle.Width = MinWidth;
                Font f = Font;
                Color c = this.ForeColor;
                // A disabled node stays dark grey even when underline highlighting is requested.
                if (!Owner.Node.Enabled)
                {
                    c = CColors.ControlDark;
                }
                else if (drawUnderline)
                {
                    f = HighlightFont;
                    c = CColors.HighlightForeColor;
                }
                TextRenderer.DrawText(e.Graphics, Owner.Node.Caption, f, captionRectangle, c, DrawingConstants.ListFormatFlags);
            }
            OnAfterPaint(e);
        }

        public override void TriggerMouseLeave(EventArgs e)
        {
            base.TriggerMouseLeave(e);

            // Hides the hint only under the same condition TriggerMouseEnter uses to show it,
            // namely the node extending past the client width.
            if (ShowCaptionHint)
            {
                if (Owner.X + MinWidth > Owner.Owner.CustomClientSize.Width)
                {
                    Owner.Owner.HideHint();
                }
            }

            oMouseOverNodeArea = false;
            if (oShowHandCursor && Owner != null && Owner.Owner != null)
            {
                Owner.Owner.Cursor = Cursors.Default;
            }
        }

        public override void TriggerMouseEnter(EventArgs e)
        {
            base.TriggerMouseEnter(e);

            if (Owner.Node == null)
            {
                return;
            }

            if (!Owner.Node.Enabled)
            {
                return;
            }

            // With horizontal scrolling disabled, a zero caption width is measured lazily here, so
            // MinWidth and the hint test below use the real width.
            if (Owner.Node.CaptionWidth == 0 && Owner.Owner.DisableHorizontalScrolling)
            {
                Owner.Node.CaptionWidth = Owner.Owner.GetCaptionWidth(Owner.Node);
            }

            if (ShowCaptionHint)
            {
                // The hint is shown only when the caption is cut off at the right edge; it is
                // placed near the caption, shifted 3 pixels right and up.
                if (Owner.X + MinWidth > Owner.Owner.CustomClientSize.Width)
                {
                    Point pt = this.CaptionLocation;
                    Owner.Owner.ShowHint(Owner.Node.Caption, new Point(Owner.X + pt.X + 3, Owner.Y + pt.Y - 3));
                }
            }
        }

        public override void TriggerMouseMove(MouseEventArgs e)
        {
            base.TriggerMouseMove(e);

            if (Owner == null || Owner.Node == null)
            {
                return;
            }

            if (!Owner.Node.Enabled)
            {
                return;
            }

            Rectangle rect;

            // Both TextOnly and TextAndIcon hit-test against the larger text-and-icon rectangle,
            // so hovering the image also counts as being over the node.
            if (oMouseOverHighlightType == NodeHighlightType.TextAndIcon ||
                oMouseOverHighlightType == NodeHighlightType.TextOnly)
            {
                rect = GetRectangleByHighlightType(NodeHighlightType.TextAndIcon);

                if (rect.Contains(e.X, e.Y))
                {
                    if (!oMouseOverNodeArea)
                    {
                        oMouseOverNodeArea = true;
                        Invalidate();
                    }
                    if (oShowHandCursor)
                    {
                        Owner.Owner.Cursor = Cursors.Hand;
                    }
                }
                else
                {
                    if (oMouseOverNodeArea)
                    {
                        oMouseOverNodeArea = false;
                        Invalidate();
                    }
                    if (oShowHandCursor)
                    {
                        Owner.Owner.Cursor = Cursors.Default;
                    }
                }
            }
            else if (oMouseOverHighlightType != NodeHighlightType.None && oHighlightWhenMouseOverEntireRow)
            {
                if (oShowHandCursor)
                {
                    Owner.Owner.Cursor = Cursors.Hand;
                }
            }

            // Repaints only when the pointer crosses the indicator's edge in either direction.
            bool st = ExpandCollapseRectangle.Contains(e.X, e.Y);
            if (st && !oMouseOverExpansionRectangle || !st && oMouseOverExpansionRectangle)
            {
                oMouseOverExpansionRectangle = st;
                Invalidate();
            }
        }

        public override bool TriggerMouseDown(MouseEventArgs e)
        {
            base.TriggerMouseDown(e);

            if (Owner == null || Owner.Node == null)
            {
                return false;
            }

            if (!Owner.Node.Enabled)
            {
                return false;
            }

            if (Owner != null && Owner.Node != null && e.Button == MouseButtons.Left)
            {
                // A left click on the indicator, or a left double-click when ExpandOnDoubleClick
                // is set, toggles the node; returning true tells the caller that the click was
                // consumed.
                if (oMouseOverExpansionRectangle ||
                    (_expandOnDoubleClick && e.Clicks == 2))
                {
                    if (Owner.Node.HasNodes || Owner.Node.ShowExpansionIndicator)
                    {
                        Owner.Node.Toggle();
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
