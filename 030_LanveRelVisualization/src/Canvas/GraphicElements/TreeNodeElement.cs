/*
 * Draws one tree node as a canvas graphic element and handles its mouse and drag-and-drop input.
 * Assigning the TreeNode property lays out the expansion box, check box, image and text rectangles
 * inside the element, mirrored for right-to-left. DrawObjectBody paints with those rectangles, and
 * the mouse handlers use them for hit testing. Mouse move sets hover flags, mouse down toggles
 * expansion or the check state, and mouse up applies plain, Ctrl, Shift or combo selection. A drag
 * starts when a pressed left button moves more than one pixel or leaves the element. The parent is
 * cast to SITree throughout, so the element relies on an SITree parent.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.DragAndDrop;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;

namespace LanveRel.Visualization.Canvas.GraphicElements
{
    /// <summary>
    /// Implements IDropable so the drag manager can ask whether dragged TreeNode arrays may land on
    /// this node and can then add them as children.
    /// </summary>
    public class TreeNodeElement:GraphicElementBase,IDropable
    {
        /// <summary>
        /// Side length of the check box in pixels, used both for layout width and for the default
        /// size of oCheckBox.
        /// </summary>
        internal const int cCheckBoxDimension = 12;
        /// <summary>
        /// Extra left margin that is added to X only in left-to-right layout.
        /// </summary>
        internal const int cDefaultNodeDistance = 4;
        internal const int cImageTextDistance = 4;
        internal const int cExpantionElementImageDistance = 4;
        /// <summary>
        /// True while the pointer's X lies over the image-to-text span; when the tree does not
        /// highlight whole rows, this flag decides whether the hover highlight is painted.
        /// </summary>
        private bool oMouseOverNode;
        internal static Color cExpansionIndicatorColor = Color.FromArgb(200, CColors.ControlDark);

        protected bool oMouseOverExpandBox;
        protected bool oMouseOverCheckBox;

        private TreeNode oNode;
        private Rectangle oImageRec;
        private Rectangle oTextRec;
        /// <summary>
        /// Only the size is fixed here; X and Y are assigned by the TreeNode setter.
        /// </summary>
        private Rectangle oCheckBox = new Rectangle(0, 0, cCheckBoxDimension, cCheckBoxDimension);
        private Rectangle oExpansionRec = new Rectangle(0, 0, 8, 8);
        /// <summary>
        /// Either cCheckBoxDimension or 0, depending on whether a check box is shown at this node's
        /// depth; it feeds both Width and the check box X position.
        /// </summary>
        private int oCheckBoxSize;
        /// <summary>
        /// Set in OnMouseEnter when the text's right edge runs past the tree's client width, and
        /// read in OnMouseLeave to decide whether to hide the hint.
        /// </summary>
        private bool _shouldHint = false;
        /// <summary>
        /// (-1,-1) is the sentinel for "no pending press"; the enter, leave and drag paths reset it
        /// to that value.
        /// </summary>
        private Point oMouseDownPoint;
        private bool oMouseDown;

        #region Construction/Initialization
        #region Construction (Canvas)
        /// <summary>
        /// A node element has no shadow, no border or hover pen, and never takes keyboard focus.
        /// </summary>
        internal TreeNodeElement(Canvas canvas) : base(canvas) 
        {
            oDrawShadow = false;
            oMouseOverPen = oBorderPen = null;
            this.AllowFocus = false;
        }
        #endregion Construction (Canvas)

        #region IDispose
        /// <summary>
        /// Returns early when already disposed, so base disposal runs once, and then drops the node
        /// reference.
        /// </summary>
        public override void Dispose() 
        {
            if (Disposed == true)
                return;

            base.Dispose();
            oNode = null;
        }
        #endregion IDispose
        #endregion Construction/Initialization

        #region Helper methods
        /// <summary>
        /// Static variant that draws a node's image and text into a row without an element
        /// instance. The text starts after the image in left-to-right layout. In right-to-left
        /// layout it is right-aligned: with totalWidth 200, image width 16 and textWidth 100, xPos
        /// = 200-16-100-4 = 80.
        /// </summary>
        internal static void DrawNodeData(Graphics g, TreeNode node, int textWidth, int totalWidth, int rowHeight, Font font, bool rtl, Size imageSize)
        {
            int xPos = ((rtl == true) ? totalWidth - imageSize.Width - textWidth - cImageTextDistance : imageSize.Width + cImageTextDistance);
            // Vertically centres the text with floor: a rowHeight of 20 and a font height of 13
            // give floor(3.5) = 3.
            int yPos = (int)Math.Floor((float)(rowHeight - font.Height) / 2f);

            if (node.HasImage == true)
            {
                // The image is drawn through an ImageAttributes colour matrix whose red, green and
                // blue diagonal entries are set to 1.
                ImageAttributes imgAttribs = new ImageAttributes();
                ColorMatrix cm = new ColorMatrix();
                cm.Matrix00 = cm.Matrix11 = cm.Matrix22 = 1.0f;
                cm.Matrix33 = 70;
                imgAttribs.SetColorMatrix(cm);

                // The image is centred vertically with rounding, and in right-to-left layout it is
                // placed flush against the right edge of totalWidth.
                int imageYPos = (int)Math.Round((float)(rowHeight - imageSize.Height) / 2f);
                int imageXPos = ((rtl == true) ? totalWidth - imageSize.Width : 0);
                g.DrawImage(node.Image, new Rectangle(imageXPos, imageYPos, imageSize.Width, imageSize.Height), 0, 0, node.Image.Width, node.Image.Height, GraphicsUnit.Pixel, imgAttribs);
            }

            // Text here is always black, whereas DrawNodeText uses the tree's ForeColor.
            using (SolidBrush textBrush = new SolidBrush(Color.Black))
            {
                g.DrawString(node.Text, font,
                             textBrush,
                             xPos,
                             yPos,
                             StringFormat.GenericTypographic);
            }

        }

        /// <summary>
        /// Returns -1 when either the node or the graphics is null; otherwise it measures with
        /// TextRenderer using the shared DrawingConstants size and flags.
        /// </summary>
        internal static int GetTextWidth(Graphics g, TreeNode node, Font font)
        {
            if (node == null || g == null)
                return -1;
            return TextRenderer.MeasureText(g, node.Text, font, DrawingConstants.MaxSize, DrawingConstants.ListFormatFlags).Width;
        }

        /// <summary>
        /// Total width including the depth indent. Example: textWidth 100, image width 16, no check
        /// boxes and depth 2 give nodeWidth = 100+4+16+8+8 = 136 and indent = (16+4)*2 = 40, so the
        /// result is 176. Returns -1 when the node or tree is null.
        /// </summary>
        internal static int GetNodeWidth(int textWidth, TreeNode node, SITree tree)
        {
            if (node == null || tree == null)
                return -1;
            int nodeWidth = textWidth + cImageTextDistance + tree.ImageSize.Width + cImageTextDistance * 2 + cExpantionElementImageDistance * 2;

            if (tree.DrawCheckBoxes)
                nodeWidth += cCheckBoxDimension;
            int imageIndent = (tree.ImageSize.Width + cExpantionElementImageDistance) * node.Depth;
            return imageIndent + nodeWidth;
        }


        /// <summary>
        /// Measures the text first and then applies the width formula of the other overload; -1
        /// comes back on any null argument.
        /// </summary>
        internal static int GetNodeWidth(Graphics g, TreeNode node, SITree tree, Font font)
        {
            if (node == null || g == null || tree == null)
                return -1;
            return GetNodeWidth(GetTextWidth(g, node, font), node, tree);
        }

        /// <summary>
        /// A highlight rectangle in element-local coordinates that spans the tree's whole row.
        /// Starting at -X+2 puts its left edge 2 px inside the tree. The width is the larger of the
        /// content width and the client width, minus 4, which leaves a 2 px margin on each side.
        /// </summary>
        protected Rectangle GetFullRowRectangle
        {
            get
            {
                int testW;
                Size s = ((SITree)Parent).RealSize;
                testW = Math.Max(s.Width, ((SITree)Parent).ClientSize.Width);
                testW -= 4;
                return new Rectangle(-this.X + 2, 0, testW, this.Height);
            }
        }
        #endregion Helper methods

        #region Properties
        /// <summary>
        /// Assigning a node recomputes all layout rectangles, Width and X. The TextChanged handler
        /// reassigns the same node, so unhooking the previous node first keeps exactly one
        /// subscription per node.
        /// </summary>
        internal TreeNode TreeNode 
        {
            get { return oNode; }
            set 
            {
                if (oNode != null)
                    oNode.TextChanged -= new EventHandler(oNode_TextChanged);

                oNode = value;
                _shouldHint = false;
                if (oNode != null)
                {
                    // The tree is taken from oParent with as; its ImageSize, Font and flags are
                    // read immediately afterwards.
                    SITree tree = oParent as SITree;
                    oImageRec = new Rectangle(Point.Empty, tree.ImageSize);
                    oNode.TextChanged += new EventHandler(oNode_TextChanged);

                    // A check box takes space only when the tree draws check boxes and the node's
                    // depth is at least MinDepthToDrawCheckBox; the relational test binds before
                    // == true.
                    oCheckBoxSize = (tree.DrawCheckBoxes == true && tree.MinDepthToDrawCheckBox <= oNode.Depth == true ? cCheckBoxDimension : 0);

                    bool rtl = IsRightToLeft();

                    // CaptionWidth is cached on the node and measured once on a temporary bitmap
                    // graphics. When horizontal scrolling is disabled the measurement is skipped,
                    // so the text width stays 0 until OnMouseEnter measures it.
                    if (oNode.CaptionWidth == 0 && tree.DisableHorizontalScrolling == false)
                    {
                        using (Bitmap bmp = new Bitmap(1024, 300))
                        {
                            using (Graphics g = Graphics.FromImage(bmp))
                            {
                                oNode.CaptionWidth = GetTextWidth(g, oNode, (oNode.Font == null ? tree.Font : oNode.Font));
                            }
                        }
                    }

                    // The text height comes from the tree font even when the node has its own
                    // font.
                    oTextRec = new Rectangle(0, 0, oNode.CaptionWidth, tree.Font.Height);
                    // Example: caption 100, no check box and image width 16 give 100+8+0+16+4+8 =
                    // 136.
                    Width = oTextRec.Width + cImageTextDistance * 2 + oCheckBoxSize + tree.ImageSize.Width + cImageTextDistance + cExpantionElementImageDistance * 2;

                    // Right-to-left layout anchors the element to the client's right edge: client
                    // 300, Width 136, NodeDistance 20 and depth 1 give X = 144. Left-to-right
                    // layout with the same values gives 20*1+4 = 24.
                    if (rtl == true) 
                        X = ((SITree)oParent).ClientSize.Width - Width - tree.NodeDistance * oNode.Depth;                   
                    else
                        X = tree.NodeDistance * oNode.Depth + cDefaultNodeDistance;

                    // The expansion box contributes 8 px of width, or 8+4 = 12 px of offset before
                    // the next item, and only when the node draws it.
                    int nodeExpansionElementWidth = 0;
                    if (oNode.DrawNodeExpansionbox == true)
                        nodeExpansionElementWidth += oExpansionRec.Width;

                    int nodeExpansionElementImageDistance = 0;
                    if (oNode.DrawNodeExpansionbox == true)
                        nodeExpansionElementImageDistance = oExpansionRec.Width + cExpantionElementImageDistance;

                    int checkBoxImageDistance = 0;
                    if (oCheckBoxSize > 0)
                        checkBoxImageDistance = oCheckBoxSize + cImageTextDistance;

                    // Text and expansion box are centred in the current Height using floor.
                    oTextRec.Y = (int)Math.Floor((float)(Height - oTextRec.Height) / 2f);
                    oExpansionRec.Y = (int)Math.Floor((double)(float)(Height - oExpansionRec.Height) / 2f);
                    oImageRec.Y = (int)Math.Floor((double)(float)(Height - tree.ImageSize.Height) / 2f);

                    // Mirrored order from the right: expansion box, check box, image, then text.
                    // Example: Width 136, expansion box shown, no check box, image 16 and text 100
                    // give expansion X 128, image X 112 and text X 8.
                    if (rtl == true)
                    {
                        oExpansionRec.X = Width - oExpansionRec.Width;
                        oCheckBox.X = Width - oCheckBoxSize - cImageTextDistance - 8;
                        oImageRec.X = Width - nodeExpansionElementWidth - tree.ImageSize.Width;
                        oTextRec.X = Width - (oCheckBoxSize == 0 ? 0 : cImageTextDistance + oCheckBoxSize) - nodeExpansionElementWidth -
                                     tree.ImageSize.Width - cImageTextDistance - oTextRec.Width; 
                    }
                    else
                    {
                        // Left-to-right order: expansion box at 0, then check box, image and text.
                        // With the expansion box, a check box and a 16 px image, the check box is
                        // at 12, the image at 28 and the text at 48.
                        oExpansionRec.X = 0;
                        oCheckBox.X = nodeExpansionElementImageDistance;
                        oImageRec.X = nodeExpansionElementImageDistance + checkBoxImageDistance;
                        oTextRec.X = nodeExpansionElementImageDistance + checkBoxImageDistance + cImageTextDistance + oImageRec.Width;
                    }

                    // The check box Y uses rounding rather than floor.
                    oCheckBox.Y = (int)Math.Round((float)(Height - cCheckBoxDimension) / 2f);
                }
                else
                {
                    // Without a node the element collapses to zero width at the origin.
                    Width = 0;
                    X = 0;
                }
            }
        }

        /// <summary>
        /// In element-local coordinates; the hint position and hover tests are based on it.
        /// </summary>
        public Rectangle TextRectangle
        {
            get { return oTextRec; }
        }
        #endregion Properties

        #region Helper drawing functions
        /// <summary>
        /// Draws at the origin, so the caller must translate to the box position first. Nothing is
        /// drawn for a node without children unless ForceExpansionBox is set; the collapsed glyph
        /// is shown while the node is not expanded.
        /// </summary>
        private void DrawExpansionIndicator(ExtendedGraphics eg)
        {
            if (oNode.ForceExpansionBox == false && oNode.HasNodes == false)
                return;

            CommonDrawingFunctions.DrawExpansionIndicator(eg.Graphics, 
                                                         new Point(0, 0),
                                                         oNode.IsExpanded == false, 
                                                         (oMouseOverExpandBox == true ? MouseStatus.Over : MouseStatus.Neutral));
        }

        /// <summary>
        /// Nothing is drawn when the user cannot check the node and it is unchecked. A checked node
        /// that the user cannot change gets a dark grey rounded fill underneath the check box.
        /// </summary>
        private void DrawCheckBox(ExtendedGraphics eg)
        {
            if (oNode.AllowUserCheck == false && oNode.Checked == false)
                return;
            if (oNode.AllowUserCheck == false)
            {
                using(GraphicsPath gp = CommonDrawingFunctions.GetRoundRectangle(oCheckBox, 2))
                    eg.Graphics.FillPath(Brushes.DarkGray, gp);
            }

            CommonDrawingFunctions.DrawCheckBox(eg.Graphics, 
                                                 (oMouseOverCheckBox == true ? MouseStatus.Over : MouseStatus.Neutral), 
                                                  oCheckBox.Location, 
                                                  oNode.Checked);
        }

        /// <summary>
        /// Draws only the first line of multiline text, in the node's font or the tree's font,
        /// clipped to the highlight area.
        /// </summary>
        private void DrawNodeText(ExtendedGraphics eg, bool rtl)
        {
            SITree tree = oParent as SITree;

            string strTextToDraw = oNode.Text;
            if (oNode.IsMultilineText == true)
                strTextToDraw = strTextToDraw.Substring(0, strTextToDraw.IndexOf('\n'));

            Font nodeFont = tree.Font;
            if (oNode.Font != null)
                nodeFont = oNode.Font;
            
            Rectangle highlightRectangle = ((tree.HighlightEntireRow == true) ? GetFullRowRectangle : new Rectangle(oTextRec.X - 1, oTextRec.Y, oTextRec.Width + 2, Height));

            // The clip is narrowed to the highlight rectangle so long text cannot paint past it,
            // and the saved clip is restored afterwards so later drawing is not clipped.
            Region r = eg.Graphics.Clip;
            eg.Graphics.SetClip(highlightRectangle, CombineMode.Intersect);

            // Settings are saved and restored around switching smoothing off, so the caller's
            // smoothing mode survives.
            eg.SaveSettings();
            eg.Graphics.SmoothingMode = SmoothingMode.None;
            using (SolidBrush foreBrush = new SolidBrush(tree.ForeColor))
            {
                eg.Graphics.DrawString(strTextToDraw,
                                       nodeFont,
                                       foreBrush,
                                       oTextRec.Location,
                                       StringFormat.GenericTypographic);
            }
            eg.RestoreSettings();

            eg.Graphics.SetClip(r, CombineMode.Replace);
        }

        /// <summary>
        /// Draws at X 0, so DrawObjectBody's transform decides the horizontal position; the image
        /// is centred vertically with rounding.
        /// </summary>
        private void DrawNodeImage(ExtendedGraphics eg)
        {
            SITree tree = Parent as SITree;
            
            if (oNode.HasImage == true)
            {
                int imageYPos = (int)Math.Round((float)(Height - tree.ImageSize.Height) / 2f);
                eg.Graphics.DrawImage(oNode.Image, new Rectangle(0, imageYPos, tree.ImageSize.Width, tree.ImageSize.Height),
                                      0, 0, 
                                      oNode.Image.Width, oNode.Image.Height, 
                                      GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// The hover highlight wins and returns early, so a hovered node never also shows its
        /// selection fill. Hovering needs a selectable node or one with children, either whole-row
        /// highlighting or the pointer over the node span, oMouseOver, and HighLightTreeNodes.
        /// </summary>
        private void DrawNodeBackground(ExtendedGraphics eg)
        {
            SITree tree = oParent as SITree;
            Rectangle highlightRectangle = ((tree.HighlightEntireRow == true) ? GetFullRowRectangle : new Rectangle(oTextRec.X - 1, oTextRec.Y, oTextRec.Width + 2, this.Height));

            if (oNode.Selectable == true || oNode.HasNodes == true)
            {             
                if (tree.HighlightEntireRow == true || (tree.HighlightEntireRow == false && oMouseOverNode == true))
                {
                    if (oMouseOver == true && tree.HighLightTreeNodes == true)
                    {
                        // Without a theme definition, the built-in Office 2007 style fill is used;
                        // otherwise the theme draws a rounded path with radius 4.
                        if (tree.MouseOverThemeDef == null)
                            CommonDrawingFunctions.FillGroupHighlightRectangleOffice2007(eg.Graphics, highlightRectangle);
                        else
                        {
                            using (GraphicsPath gp = CommonDrawingFunctions.GetRoundRectangle(highlightRectangle, 4))
                                tree.MouseOverThemeDef.Draw(eg.Graphics, gp);
                        }
                        return;
                    }
                }
            }
            // The selection fill is shown for the focused node or for a selected selectable node,
            // and only while the tree displays selection.
            if (tree.FocusedNode == oNode || (oNode.Selectable == true && oNode.Selected == true))
            {
                if (tree.DisplaySelection == true)
                {
                    if (tree.SelectionThemeDef == null)
                        CommonDrawingFunctions.FillGroupSolidSelectionRectangleOffice2007(eg.Graphics, highlightRectangle, true);
                    else
                    {
                        using (GraphicsPath gp = CommonDrawingFunctions.GetRoundRectangle(highlightRectangle, 4))
                            tree.SelectionThemeDef.Draw(eg.Graphics, gp);
                    }
                }
            }
        }
        #endregion Helper drawing functions

        /// <summary>
        /// With whole-row highlighting the full row is invalidated, converted to absolute
        /// coordinates and padded by a zoom-scaled margin. At zoom 1.5 the margin is ceil(15) = 15
        /// px on every side. Returns Empty when there is no canvas.
        /// </summary>
        public override Rectangle GetInvalidationRectangle()
        {
            if (oCanvas == null)
                return Rectangle.Empty;
            SITree tree = Parent as SITree;
            if (tree.HighlightEntireRow == true)
            {
                Point pt = Point.Empty;
                if (oParent != null)
                    pt = oParent.CanvasWorldLocation;
                Point result = oCanvas.ConvertCanvasToAbsolute(pt.X + 2, oLocation.Y + pt.Y);
                int space = (int)Math.Ceiling(10 * ZoomFactor);
                int testW;
                Size s = ((SITree)Parent).RealSize;
                testW = Math.Max(s.Width, ((SITree)Parent).ClientSize.Width);
                testW -= 4;
                return new Rectangle(result.X - space, result.Y - space,
                    oCanvas.Zoom((float)testW) + space * 2, oCanvas.Zoom(oPathBounds.Height) + space * 2);

            }
            else
                return base.GetInvalidationRectangle();
        }

        #region Event Handling
        /// <summary>
        /// Resets the hover and press state, measures the caption if it is still 0, and decides
        /// whether a hint is needed. Example: X 24 with text right 150 gives 174; against a client
        /// width of 160, the hint is shown.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            oMouseOverExpandBox = false;
            oMouseOverCheckBox = false;
            oMouseOverNode = false;
            oMouseDown = false;
            oMouseDownPoint = new Point(-1, -1);
            base.OnMouseEnter(e);

            if (oNode == null)
                return;
            SITree tree = Parent as SITree;
            if (oNode.CaptionWidth == 0)
            {
                using (Bitmap bmp = new Bitmap(1024, 300))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        oNode.CaptionWidth = GetTextWidth(g, oNode, (oNode.Font == null ? tree.Font : oNode.Font));
                    }
                }
                oTextRec.Width = oNode.CaptionWidth;
            }
            _shouldHint = oTextRec.Right + X > tree.ClientSize.Width;
           
            if (_shouldHint == true)
            {
                string sText = oNode.Text;
                // Hints for texts longer than 1024 characters use the first 1024 characters plus
                // "...", cached on the node in TrimmedHint.
                if (sText.Length > 1024)
                {
                    if (oNode.TrimmedHint == null)
                        oNode.TrimmedHint = oNode.Text.Substring(0, 1024) + "...";
                    sText = oNode.TrimmedHint;
                }
                Canvas.ShowHint(sText, this, new Point(oTextRec.X - 1, oTextRec.Y - 1));
            }

            Invalidate();
        }

        /// <summary>
        /// Leaving the element while the left button is still held after a press here starts a
        /// drag-out when the tree allows it; a null DragData skips the drag.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            //Do the drag that may be waiting to happen...
            if ((oParent as SITree).AllowDragOut == true && Control.MouseButtons == MouseButtons.Left && oMouseDown == true &&
                oMouseDownPoint != new Point(-1, -1))
            {
                DragData dragData = (oParent as SITree).CreateDragData();
                if (dragData != null)
                {
                    oCanvas.DragManager.StartDrag(dragData);
                    oMouseOver = false;
                }
            }

            // The hint is hidden only if this element asked for one and it is still visible;
            // afterwards all hover and press state is reset.
            if(_shouldHint == true && Canvas.IsHintVisible == true)
                Canvas.HideHint();
            oMouseOverExpandBox = false;
            oMouseOverCheckBox = false;
            oMouseOverNode = false;
            oMouseDown = false;
            oMouseDownPoint = new Point(-1, -1);
            base.OnMouseLeave(e);
            Invalidate();
       }
        /// <summary>
        /// While pressed with drag-out allowed, first makes sure the node is selected: Ctrl adds
        /// it, otherwise the selection is replaced. A drag then starts once movement exceeds 1 px
        /// on either axis, for example down at (10,10) and moved to (12,10).
        /// </summary>
        protected override void OnMouseMoveOnGE(MouseEventArgs e)
        {
            base.OnMouseMoveOnGE(e);

            SITree tree = oParent as SITree;

            if (tree.AllowDragOut == true && oMouseDown == true && oCanvas.DragManager.IsDragging == false)
            {
                if (tree.SelectedNodes.Contains(oNode) == false)
                {
                    if (Control.ModifierKeys == Keys.Control)
                        oNode.Select();
                    else
                        tree.Select(oNode); 
                }
                if (Control.MouseButtons == MouseButtons.Left &&
                    (Math.Abs(oMouseDownPoint.X - e.X) > 1 /* has horizontal move */ ||
                     (Math.Abs(oMouseDownPoint.Y - e.Y) > 1 /* has vertical move */)))
                {
                    oCanvas.DragManager.StartDrag(tree.CreateDragData());
                    oMouseOver = false;
                    oMouseDown = false;
                    oMouseDownPoint = new Point(-1, -1);
                    return;
                }

            }

            Point p = new Point(e.X, e.Y);
            // Hit tests use the box inflated by 1 px on each side.
            Rectangle r = new Rectangle(oCheckBox.X - 1, oCheckBox.Y - 1, oCheckBox.Width + 2, oCheckBox.Height + 2);

            // Check box hover requires a user-checkable node at a depth that shows check boxes;
            // AutoCheckOnClick makes the whole element count as the check box.
            if (tree.DrawCheckBoxes && oNode != null && oNode.AllowUserCheck == true && oNode.Depth >= tree.MinDepthToDrawCheckBox)
            {
                if (r.Contains(p) == true || oNode.AutoCheckOnClick == true)
                {
                    if (oMouseOverCheckBox == false)
                    {
                        oMouseOverCheckBox = true;
                        Invalidate();
                    }
                }
                else if (oMouseOverCheckBox == true)
                {
                    oMouseOverCheckBox = false;
                    Invalidate();
                }
            }
            else if (oMouseOverCheckBox == true)
            {
                oMouseOverCheckBox = false;
                Invalidate();
            }

            r = new Rectangle(oExpansionRec.X - 1, oExpansionRec.Y - 1, oExpansionRec.Width + 2, oExpansionRec.Height + 2);

            // Expansion hover applies only to nodes with children; AutoExpandOnSingleClick makes
            // the whole element count.
            if (oNode != null && oNode.Nodes.Count > 0)
            {
                if (r.Contains(p) == true || oNode.AutoExpandOnSingleClick == true)
                {
                    if (oMouseOverExpandBox == false)
                    {
                        oMouseOverExpandBox = true;
                        Invalidate();
                    }
                }
                else if (oMouseOverExpandBox == true)
                {
                    oMouseOverExpandBox = false;
                    Invalidate();
                }
            }
            else if (oMouseOverExpandBox == true)
            {
                oMouseOverExpandBox = false;
                Invalidate();
            }

            // The first test covers left-to-right layout, where the image lies left of the text;
            // the second covers the mirrored layout.
            if ((e.X > oImageRec.X && e.X < oTextRec.Right) || (e.X < oImageRec.Right && e.X > oTextRec.X))
            {
                if (oMouseOverNode == false)
                {
                    oMouseOverNode = true;
                    Invalidate();
                }
            }
            else if (oMouseOverNode == true)
            {
                oMouseOverNode = false;
                Invalidate();
            }
               
        }
        /// <summary>
        /// The press is recorded first, because move, leave and mouse up depend on oMouseDown and
        /// oMouseDownPoint.
        /// </summary>
        protected override void OnMouseDownOnGE(MouseEventArgs e)
        {
            base.OnMouseDownOnGE(e);
            oMouseDown = true;
            SITree tree = oParent as SITree;

            oMouseDownPoint = new Point(e.X, e.Y);
            // Away from the expansion box, or over the check box, only the left button acts.
            // Selectable nodes toggle expansion on a double click, or toggle the check state over
            // a checkable check box. Non-selectable nodes toggle on a single click.
            if (oMouseOverExpandBox == false || oMouseOverCheckBox == true)
            {
                if (oNode != null && e.Button == MouseButtons.Left)
                {
                    if (oNode.Selectable == true)
                    {
                        if (oMouseOverCheckBox == false)
                        {
                            if (oMouseOverNode == true)
                                oMouseDown = true;
                            if (e.Clicks == 2)
                                oNode.Toggle();
                        }
                        else if (oNode.AllowUserCheck == true && tree.DrawCheckBoxes && oNode.Depth >= tree.MinDepthToDrawCheckBox)
                        {
                            oNode.ToggleCheck();
                            Invalidate();
                        }
                    }
                    else if (oMouseOverCheckBox == false)
                    {
                        if (oMouseOverNode == true)
                            oMouseDown = true;
                        oNode.Toggle();
                    }
                }
            }
            else
            {
                // A press on the expansion box toggles the node with any button.
                if (oNode != null)
                    oNode.Toggle();
            }
        }
        /// <summary>
        /// For user-checkable nodes with check boxes drawn, mouse up never changes the selection; a
        /// release on the check box clears any existing selection.
        /// </summary>
        protected override void OnMouseUpOnGE(MouseEventArgs e)
        {
            base.OnMouseUpOnGE(e);

            SITree tree = oParent as SITree;
            Point p = new Point(e.X, e.Y);
            if (oNode != null && oNode.AllowUserCheck == true && tree.DrawCheckBoxes == true)
            {
                if (oMouseOverCheckBox == true && tree.SelectedNodes.Count > 0)
                    tree.ClearSelection();
                oMouseDown = false;
                return;
            }

            if (oNode != null && oNode.Selectable == true && e.Button == MouseButtons.Left && oMouseOverCheckBox == false && oMouseOverExpandBox == false)
            {
                bool allowMultipleSelection = tree.AllowMultipleSelection;

                #region Multiple Selection
                // Ctrl toggles this node's selection and repaints the previously focused node so
                // its highlight updates.
                if (Keys.Control == Control.ModifierKeys && allowMultipleSelection == true)
                {
                    TreeNodeElement ge = tree.GetElementByNode(tree.SelectedNodes.FocusedNode);
                    oNode.ToggleSelection();
                    if (ge != null)
                        ge.Invalidate();
                    Invalidate();
                }
                else if (Keys.Shift == Control.ModifierKeys && allowMultipleSelection == true)
                {
                    // Shift selects the visible range from the focused node, or the first root
                    // node, to this node. Clicking D after anchor A collects D, C and B while
                    // walking back, then appends A.
                    TreeNode first = tree.SelectedNodes.FocusedNode;
                    if (first == null)
                        first = tree.Nodes[0];

                    if (first != oNode)
                    {
                        // Combine
                        bool after = oNode.IsAfter(first);

                        SelectedNodesCollection coll = new SelectedNodesCollection();
                        TreeNode cur = oNode;

                        if (after == true)
                        {
                            while (cur != first)
                            {
                                coll.Add(cur);
                                cur = cur.PrevVisibleNode;
                            }
                        }
                        else
                        {
                            while (cur != first)
                            {
                                coll.Add(cur);
                                cur = cur.NextVisibleNode;
                            }
                        }

                        coll.Add(cur);

                        tree.OverrideSelect(coll);
                    }
                    else
                        tree.Select(oNode);
                }
                #endregion Multiple Selection
                else
                {
                    // Inside a combo, a press that started here selects the node and raises a
                    // single-item combo selection change, then returns before Invalidate. Only
                    // leaves qualify unless branch single selection is allowed.
                    if (oMouseDown == true && (tree.ParentCombo != null || tree.HostedWithinComboContainer == true))
                    {
                        if (!(tree.DrawCheckBoxes == true && oNode.AllowUserCheck == true) &&
                            ((tree.AllowComboBranchSingleSelection == false && oNode.HasNodes == false) ||
                             tree.AllowComboBranchSingleSelection == true))
                        {
                            tree.Select(oNode);

                            SIComboContainerItem[] items = new SIComboContainerItem[] 
                            {new SIComboContainerItem(oNode.Text, oNode.Image, oNode.Tag, oNode.Type, oNode)};

                            tree.OnComboSelectionChanged(new SIComboSelectionChangedEventArgs(items, true));
                            return;
                        }
                    }
                    tree.Select(oNode); 
                    Invalidate();
                }
            }
            else
            {
                // A plain click that does not select, away from both boxes and without modifier
                // keys, clears the selection.
                if (Keys.None == Control.ModifierKeys && oMouseOverCheckBox == false && oMouseOverExpandBox == false)
                    tree.ClearSelection();
            }
            oMouseDown = false;
        }

        /// <summary>
        /// The hit path is the element's local rectangle; its bounds supply the height used by
        /// GetInvalidationRectangle.
        /// </summary>
        protected override void RecalcGraphicsPath()
        {
            if(oGraphicsPath != null)
                oGraphicsPath.Dispose();
            oGraphicsPath = new GraphicsPath();
            oGraphicsPath.AddRectangle(LocalRectangle);
            oPathBounds = oGraphicsPath.GetBounds();
        }

        #endregion

        #region OnDraw
        /// <summary>
        /// OnBeforeDraw and OnAfterDraw always run, and UseCustomDrawing skips only the built-in
        /// painting. The background goes first, the text last, and the transform clone is restored
        /// before the check box and text are drawn.
        /// </summary>
        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            if (oNode == null)
                return;
            SITree tree = oParent as SITree;

            oNode.OnBeforeDraw(this, eg);
            if (oNode.UseCustomDrawing == false)
            {
                bool rtl = IsRightToLeft();
                Matrix m = eg.Graphics.Transform.Clone();

                DrawNodeBackground(eg);

                int checkBoxImageDistance = (oCheckBoxSize == 0 ? 0 :  oCheckBoxSize + cImageTextDistance);
                int nodeExpansionElementImageDistance = 0;
                if (oNode.DrawNodeExpansionbox == true)
                    nodeExpansionElementImageDistance = oExpansionRec.Width + cExpantionElementImageDistance;

                if (rtl == true)
                {
                    // In right-to-left layout the expansion box is drawn at its own X, and the
                    // origin then moves left by the image width plus the check box and expansion
                    // offsets before the image is drawn.
                    eg.Graphics.TranslateTransform(oExpansionRec.X, oExpansionRec.Y);
                    DrawExpansionIndicator(eg);
                    eg.Graphics.TranslateTransform(-tree.ImageSize.Width - checkBoxImageDistance - nodeExpansionElementImageDistance, -oExpansionRec.Y);
                }
                else
                {
                    // In left-to-right layout the image origin ends up at the expansion offset
                    // plus the check box offset, the same X the setter gives oImageRec.
                    eg.Graphics.TranslateTransform(0, oExpansionRec.Y);
                    DrawExpansionIndicator(eg);
                    eg.Graphics.TranslateTransform(nodeExpansionElementImageDistance + checkBoxImageDistance, -oExpansionRec.Y);
                }
                DrawNodeImage(eg);
                eg.Graphics.Transform = m;

                // Limited to depths that show check boxes; DrawCheckBox may still draw nothing for
                // an unchecked node the user cannot check.
                if (tree.DrawCheckBoxes == true && oNode != null && oNode.Depth >= tree.MinDepthToDrawCheckBox)
                    DrawCheckBox(eg);
                DrawNodeText(eg, rtl);
            }
            oNode.OnAfterDraw(this, eg);
        }

        #region IDropable
        /// <summary>
        /// Refuses the drop when the tree disallows drops, the element has no node, or the data is
        /// not a TreeNode array. It also refuses when any dragged node matches this node by Tag and
        /// Image references and equal Text.
        /// </summary>
        public bool AllowDrop(DragData dd, Point mousePos)
        {
            if ((oParent as SITree).AllowDragDrop == false)
                return false;
            if (oNode == null)
                return false;
            if (dd.IsTypeOf(typeof(TreeNode[])) == false)
                return false;
            TreeNode[] data = dd.Data as TreeNode[];

            // Check if any of the nodes matches this node by text, image and tag

            for (int i = 0; i < data.Length; i++)
            {
                if (data[i].Tag == oNode.Tag && data[i].Text == oNode.Text && data[i].Image == oNode.Image)
                    return false;
            }


            return true;
        }

        /// <summary>
        /// No per-position feedback is given while dragging over.
        /// </summary>
        public void DragOver(DragData dd, Point mousePos)
        {
        }

        /// <summary>
        /// Repaints so the node's appearance can reflect the drag entering.
        /// </summary>
        public void DragEnter(DragData dd)
        {
            Invalidate();
        }

        /// <summary>
        /// Repaints when the drag leaves the node.
        /// </summary>
        public void DragLeave()
        {
            Invalidate();
        }

        /// <summary>
        /// Appends the dropped nodes as children and expands this node so they become visible.
        /// </summary>
        public void DragDrop(DragData dd, Point mousePos)
        {
            oNode.Nodes.AddRange(dd.Data as TreeNode[]);
            oNode.Expand();
        }
        #endregion IDropable
        #endregion OnDraw

        /// <summary>
        /// Reassigning the same node reruns the setter's layout after its text changes.
        /// </summary>
        void oNode_TextChanged(object sender, EventArgs e)
        {
            TreeNode = oNode;
        }
    }
}
