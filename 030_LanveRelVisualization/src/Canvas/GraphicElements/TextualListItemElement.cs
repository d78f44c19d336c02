/*
 * Draws one row of an SIList on the canvas and turns mouse and drag events on that row into
 * selection and drag-and-drop calls on the parent list. Assigning Item subscribes to the item's
 * TextChanged, measures its caption once (cached in the item's CaptionWidth) and calls
 * RecalcItemRectangles, which sizes the row to the list and lays out the image and text
 * rectangles, mirrored for right-to-left. DrawObjectBody either hands painting to the item's
 * OwnerDrawHandler or paints background, image and clipped text in that order. The mouse handlers
 * share oMouseDown, oWasSelected and oMouseDownPoint, with (-1,-1) meaning no press; the drop
 * methods map the pointer to an insertion index and forward it to the list.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.DragAndDrop;

namespace LanveRel.Visualization.Canvas.GraphicElements
{
    public class TextualListItemElement : GraphicElementContainer, IDropable
    {
        internal const int cHorizPadding = 2;
        internal const int cImageTextDistance = 4;
        private TextualListItem oItem;
        private Rectangle oTextRec;
        private Rectangle oImageRec = Rectangle.Empty;

        private bool _shouldHint;

        private bool oMouseDown;
        private bool oWasSelected;
        private Point oMouseDownPoint;

        internal TextualListItemElement(Canvas canvas)
            : base(canvas)
        {
            // Rows draw no shadow, border or hover outline and cannot take focus; hover and
            // selection are shown by DrawBackground instead.
            this.oDrawShadow = false;
            this.oMouseOverPen = this.oBorderPen = null;
            this.AllowFocus = false;
            this.SuspendLayout();
        }

        public override void Dispose()
        {
            // A second Dispose returns early; the item reference is dropped after the base
            // cleanup.
            if (this.Disposed) return;

            base.Dispose();
            this.oItem = null;
        }

        /// <summary>
        /// Maps a local pointer position to an insertion index: this row's Y divided by RowHeight
        /// gives its index, plus one when the pointer is in the lower half. Example: RowHeight 20,
        /// row Y 60, pointer Y 12 gives 3 + 1 = 4. The parent must be an SIList.
        /// </summary>
        private int GetIndex(Point mousePos)
        {
            bool bottomHalf = mousePos.Y >= Height / 2 ? true : false;
            SIList siList = oParent as SIList;
            return Y / siList.RowHeight + (bottomHalf ? 1 : 0);
        }

        /// <summary>
        /// Paints an item without needing an element: the image is vertically centred at the
        /// leading edge and the text follows it after cImageTextDistance. Example, left-to-right,
        /// 16x16 image, rowHeight 20, font height 13: textX 20, textY floor(3.5) = 3, imgTop 2.
        /// Right-to-left with totalWidth 200 and textWidth 50: textX 130, imgLeft 184.
        /// </summary>
        internal static void DrawItemData(Graphics g, TextualListItem item, int textWidth, int totalWidth, int rowHeight, Font font, bool rtl, Size imgSize)
        {
            int textX = rtl ? totalWidth - imgSize.Width - textWidth - cImageTextDistance
                : imgSize.Width + cImageTextDistance;
            int textY = (int)Math.Floor((rowHeight - font.Height) / 2f);
            if (item.HasImage)
            {
                // The matrix keeps the colour channels at identity scale and sets only the alpha
                // scale, applied through ImageAttributes in DrawImage.
                ImageAttributes iAttributes = new ImageAttributes();
                ColorMatrix cMatrix = new ColorMatrix();
                cMatrix.Matrix00 = 1f;
                cMatrix.Matrix11 = 1f;
                cMatrix.Matrix22 = 1f;
                cMatrix.Matrix33 = 70f;
                iAttributes.SetColorMatrix(cMatrix);
                int imgTop = (int)Math.Round((rowHeight - imgSize.Height) / 2f);
                int imgLeft = rtl ? totalWidth - imgSize.Width : 0;
                g.DrawImage(item.Image, new Rectangle(imgLeft, imgTop, imgSize.Width, imgSize.Height), 0, 0,
                   item.Image.Width, item.Image.Height, GraphicsUnit.Pixel, iAttributes);
            }
            // Text here is always black, unlike DrawText, which uses the list's ForeColor.
            using (SolidBrush sBrush = new SolidBrush(Color.Black))
            {
                g.DrawString(item.Text, font, sBrush, textX, textY, StringFormat.GenericTypographic);
            }
        }

        internal static int GetTextWidth(Graphics g, string text, Font font)
        {
            // Returns -1 when the text or the Graphics is null, so callers can receive a negative
            // width.
            if (text == null || g == null) return -1;
            int w = TextRenderer.MeasureText(g, text, font, DrawingConstants.MaxSize, DrawingConstants.ListFormatFlags).Width;
            return w;
        }

        /// <summary>
        /// Content width of a row: text plus a gap, plus image width and another gap when there is
        /// an image. An image as tall as the row is clamped to rowHeight - cHorizPadding. Example:
        /// text 50, image 16, row 20 gives 50 + 4 + 20 = 74; image 24 becomes 18 and gives 76.
        /// </summary>
        internal static int GetItemWidth(Graphics g, string text, Font font, int imgWidth, int rowHeight)
        {
            int textWidth = GetTextWidth(g, text, font);
            if (imgWidth >= rowHeight) imgWidth = rowHeight - cHorizPadding;
            if (imgWidth > 0) imgWidth += cImageTextDistance;
            return textWidth + cImageTextDistance + imgWidth;
        }

        /// <summary>
        /// The row spans the list's RealSize width minus 4 and one RowHeight; with no item only
        /// this sizing happens. Example, Height 20, ImageSize 16x16: image at X 2, Y ceil(2) = 2;
        /// text X = 2 + 16 + 4 = 22. Right-to-left with Width 196 and text width 50 gives text X
        /// 124. Without ShowImages the text starts at 0.
        /// </summary>
        internal void RecalcItemRectangles()
        {
            bool rtl = IsRightToLeft();
            var lv = (SIList)oParent;
            Width = lv.RealSize.Width - 4;
            Height = lv.RowHeight;
            if (oItem == null) return;
            this.oImageRec.Size = lv.ImageSize;
            oTextRec.Y = (int)Math.Ceiling((Height - oTextRec.Height) / 2d);

            #region Now set the image rect
            // An image at least as tall as the row becomes a square of Height - cHorizPadding so
            // it fits with a margin.
            if (oImageRec.Height >= Height)
                oImageRec.Width = oImageRec.Height = Height - cHorizPadding;
            oImageRec.Y = (int)Math.Ceiling((Height - oImageRec.Height) / 2d);
            oImageRec.X = rtl ? Width - oImageRec.Width - 2 : 2;
            #endregion

            int imgRecMax = 0;
            if (lv.ShowImages) imgRecMax = cHorizPadding + oImageRec.Width + cImageTextDistance;
            oTextRec.X = rtl ? Width - imgRecMax - oTextRec.Width : imgRecMax;

            // True when the text runs past the list's visible width; this turns on the tooltip in
            // OnMouseEnter and turns off the hover highlight in DrawBackground.
            this._shouldHint = oTextRec.Right > lv.ClientSize.Width;
        }

        public bool IsDisplayingTextHint { get { return _shouldHint; } }

        internal TextualListItem Item
        {
            get { return oItem; }
            // The old item is unsubscribed first, so a reused element stops reacting to its former
            // item's text changes.
            set
            {
                if (oItem != null)
                    oItem.TextChanged -= oItem_TextChanged;
                oItem = value;
                this._shouldHint = false;
                #region Begin 
                if (oItem != null)
                {
                    oItem.TextChanged += oItem_TextChanged;
                    // Assigning an item makes a hidden row visible again.
                    if (!oVisible) oVisible = true;
                    SIList lv = (SIList)oParent;
                    // Measures only when CaptionWidth is 0; the item's Text setter resets it to 0,
                    // so changed text is measured again. A scratch bitmap supplies a Graphics for
                    // TextRenderer.
                    if (oItem.CaptionWidth == 0)
                    {
                        using (Bitmap bmp = new Bitmap(1024, 300))
                        {
                            using (Graphics g = Graphics.FromImage(bmp))
                            {
                                oItem.CaptionWidth = GetTextWidth(g, oItem.Text, lv.Font);
                            }
                        }
                    }
                    this.oTextRec = new Rectangle(0, 0, oItem.CaptionWidth, lv.Font.Height);
                }
                #endregion

                // Runs for a null item too, so an empty row still takes the list's width and row
                // height.
                RecalcItemRectangles();
            }
        }

        protected virtual void DrawText(ExtendedGraphics eg, bool rtl)
        {
            var lv = (oParent as SIList);


            // The clip covers only the visible strip of the list, starting at the horizontal
            // scroll offset, so long text does not paint past the client area. The previous clip
            // is restored afterwards so later drawing is not cut.
            Rectangle bounds = new Rectangle(lv.ScrollPosition.X, 0, lv.ClientSize.Width - 4, Height);

            Region oldClip = eg.Graphics.Clip;

            eg.Graphics.SetClip(bounds, CombineMode.Intersect);
            using (SolidBrush sBrush = new SolidBrush(lv.ForeColor))
            { 
                eg.Graphics.DrawString(oItem.Text, lv.Font, sBrush,
                oTextRec.Location, StringFormat.GenericTypographic);
            }

            eg.Graphics.SetClip(oldClip, CombineMode.Replace); 
        }

        protected virtual void DrawImage(ExtendedGraphics eg)
        {
            if (oItem.HasImage && ((SIList)oParent).ShowImages)
            {
                eg.Graphics.DrawImage(oItem.Image, oImageRec, 0, 0,
                    oItem.Image.Width, oItem.Image.Height, GraphicsUnit.Pixel);
            }
        }

        protected virtual void DrawBackground(ExtendedGraphics eg)
        {
            var lv = (oParent as SIList);


            Rectangle bounds = new Rectangle(lv.ScrollPosition.X, 0, lv.ClientSize.Width - 4, Height);

            // Hover highlight takes priority over the selection fill, but is skipped while the
            // text hint is shown; the selection fill needs DisplaySelection.
            if (lv.Enabled && oMouseOver && lv.HighLightItems && !this._shouldHint)
                CommonDrawingFunctions.FillGroupHighlightRectangleOffice2007(eg.Graphics, bounds);
            else
                if (oItem != null && oItem.Selected && lv.DisplaySelection)
                    CommonDrawingFunctions.FillGroupSolidSelectionRectangleOffice2007(eg.Graphics, bounds, true);
        }

        /// <summary>
        /// Returns the row's area in absolute coordinates across the full list width (the larger of
        /// content and client width, minus 4), widened on every side by 10 units scaled by zoom.
        /// Example: ZoomFactor 1.5 gives an offset of 15.
        /// </summary>
        public override Rectangle GetInvalidationRectangle()
        {
            if (oCanvas == null) return Rectangle.Empty;
            SIList lv = Parent as SIList;
            Point parentOffset = Point.Empty;
            if (oParent != null) parentOffset = oParent.CanvasWorldLocation;
            Point topLeft = oCanvas.ConvertCanvasToAbsolute(parentOffset.X + 2,
                oLocation.Y + parentOffset.Y);
            int offset = (int)Math.Ceiling(10f * ZoomFactor);
            int w = Math.Max(lv.RealSize.Width, lv.ClientSize.Width) - 4;
            return new Rectangle(topLeft.X - offset, topLeft.Y - offset, oCanvas.Zoom((float)w) + offset * 2,
                oCanvas.Zoom(oPathBounds.Height) + offset * 2);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            // Press state is reset so a press that began on another row is not continued here.
            oWasSelected = false;
            oMouseDown = false;
            oMouseDownPoint = new Point(-1, -1);
            if (oItem == null) return;

            // The hint shows the full text at the row's position shifted by the list's horizontal
            // scroll. Text over 1024 characters is cut to 1024 plus "..." and cached in
            // TrimmedHint so the cut is made once per item.
            if (_shouldHint)
            {
                Point hp = this.CanvasWorldLocation;
                hp.X = hp.X + ((SIList)(this.Parent)).ScrollPosition.X;

                string hint = oItem.Text;

                // Clip text hint to 1024 characters
                if (hint.Length > 1024)
                {
                    if (oItem.TrimmedHint == null)
                    {
                        oItem.TrimmedHint = oItem.Text.Substring(0, 1024) + "...";
                    }
                    hint = oItem.TrimmedHint;
                }
                Canvas.ShowHint(hint, hp);
            }

            base.OnMouseEnter (e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            SIList lv = (SIList)oParent;
            // Leaving the row with the left button still held after a press here starts a drag of
            // the list's drag data.
            if (lv.AllowDragOut && Control.MouseButtons == MouseButtons.Left && oMouseDown &&
                oMouseDownPoint != new Point(-1, -1))
            {
                oCanvas.DragManager.StartDrag(lv.CreateDragData());
                oMouseOver = false;
            }
            this.oWasSelected = false;
            this.oMouseDown = false;
            this.oMouseDownPoint = new Point(-1, -1);

            if (_shouldHint)
                Canvas.HideHint();

            base.OnMouseLeave (e);
        }

        /// <summary>
        /// A plain click on an already selected item only sets oWasSelected and returns, so a drag
        /// started from it carries the whole selection; the single-item select happens on mouse-up.
        /// Ctrl+left toggles this item, Shift+left selects a range, and any other click selects
        /// this item alone.
        /// </summary>
        protected override void OnMouseDownOnGE(MouseEventArgs e)
        {
            base.OnMouseDownOnGE(e);
            this.oWasSelected = false;
            this.oMouseDown = true;
            this.oMouseDownPoint = new Point(e.X, e.Y);
            SIList lv = oParent as SIList;
            if (lv == null) return;
            if (lv.AllowSelection)
            {
                if (oItem != null)
                {
                    if (oItem.Selected && Control.ModifierKeys != Keys.Control)
                    {
                        oWasSelected = true;
                        return;
                    }
                    else
                    {
                        bool allowsMultipleItemSelection = lv.AllowMultipleSelection;

                        #region Handle CTRL + Click
                        if (Control.ModifierKeys == Keys.Control)
                            if (allowsMultipleItemSelection && e.Button == MouseButtons.Left)
                            {
                                // The previously focused row is repainted too, since its look can
                                // change when this item is toggled.
                                TextualListItemElement el = lv.GetElementByItem(lv.SelectedItems.FocusedItem);
                                oItem.ToggleSelection();
                                if (el != null) el.Invalidate();
                                Invalidate();
                                return;
                            }
                        #endregion
                        
                        #region Handle SHIFT + Click
                        if (Control.ModifierKeys == Keys.Shift)
                            if (allowsMultipleItemSelection && e.Button == MouseButtons.Left)
                            {
                                TextualListItem item = lv.SelectedItems.FocusedItem;
                                // With no focused item the range starts at the first item.
                                // Example: focused index 2, clicked 5: IsAfter is true, so the
                                // walk back adds 5, 4 and 3, then 2, and OverrideSelect replaces
                                // the selection.
                                if (item == null) item = lv.Items[0];
                                if (item != oItem)
                                {
                                    bool itemIsAfterItem = oItem.IsAfter(item);
                                    SelectedItemsCollection selItems = new SelectedItemsCollection();
                                    #region Add items for selection
                                    if (itemIsAfterItem)
                                        for (TextualListItem cItem = oItem; cItem != item; cItem = cItem.PrevItem) selItems.Add(cItem);
                                    else
                                        for (TextualListItem cItem = oItem; cItem != item; cItem = cItem.NextItem) selItems.Add(cItem);
                                    #endregion
                                    selItems.Add(item);
                                    lv.OverrideSelect(selItems);
                                    return;
                                }
                                else
                                {
                                    // Exceptional case -- oItem == item
                                    // In this exceptional case no intermediate list items will be selected
                                    lv.Select(oItem);
                                    return;
                                }
                            }
                        #endregion

                        #region Select current item
                        lv.Select(oItem);
                        Invalidate();
                        #endregion
                    }
                }
            }
            // A press on a row with no item clears the selection when the list allows it.
            if (oItem == null && lv.ClearSelectionOnEmptyAreaClick)
                lv.ClearSelection();
        }

        protected override void OnMouseMoveOnGE(MouseEventArgs e)
        {
            base.OnMouseMoveOnGE (e);
            SIList lv = oParent as SIList;
            // While pressed, the item is first made part of the selection (Ctrl adds it, otherwise
            // it replaces the selection). Then any movement of one pixel or more from the press
            // point starts the drag and fires mouse leave to end hover and hint.
            if (oItem != null && oMouseDown && lv.AllowDragOut && !oCanvas.DragManager.IsDragging)
            {
                if (lv.AllowSelection && !lv.SelectedItems.Contains(oItem))
                {
                    if (Control.ModifierKeys == Keys.Control)
                        oItem.Select();
                    else
                        lv.Select(oItem);
                }
                if (lv.AllowDragOut && Control.MouseButtons == MouseButtons.Left)
                    if (Math.Abs(oMouseDownPoint.X - e.X) > 0 || Math.Abs(oMouseDownPoint.Y - e.Y) > 0)
                    {
                        oCanvas.DragManager.StartDrag(lv.CreateDragData());
                        TriggerMouseLeave(EventArgs.Empty);
                    }
            }
        }

        protected override void OnMouseUpOnGE(MouseEventArgs e)
        {
            base.OnMouseUpOnGE(e);
            SIList lv = oParent as SIList;
            // Completes the selection that OnMouseDownOnGE deferred, reducing it to this item when
            // no drag followed.
            if (oWasSelected)
            {
                bool extended = lv.AllowMultipleSelection;
                lv.Select(oItem);
            }
            oWasSelected = false;
            oMouseDown = false;
            oMouseDownPoint = new Point(-1, -1);
        }

        /// <summary>
        /// The hit-test path is the element's local rectangle; the old path is disposed before it
        /// is replaced.
        /// </summary>
        protected override void RecalcGraphicsPath()
        {
            if (oGraphicsPath != null)
                oGraphicsPath.Dispose();
            RectangleF rec = LocalRectangle;
            oGraphicsPath = new GraphicsPath();
            oGraphicsPath.AddRectangle(rec);
            oPathBounds = oGraphicsPath.GetBounds();
        }
        #region DrawObjectBody
        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            if (oItem == null) return;
            // An owner-draw handler replaces all default painting of the row.
            if (oItem.OwnerDrawHandler != null)
            {
                oItem.OwnerDrawHandler.Invoke(oItem, this, eg);
                return;
            }

            bool rtl = IsRightToLeft();

            // The transform is saved before the background and image are drawn and restored before
            // the text, so the text is drawn under the original transform.
            System.Drawing.Drawing2D.Matrix origMtx = eg.Graphics.Transform.Clone();

            DrawBackground(eg);

            DrawImage(eg);

            eg.Graphics.Transform = origMtx;

            DrawText(eg, rtl);
        }

        public bool AllowDrop(DragData dd, Point mousePos)
        {
            SIList lv = oParent as SIList;
            return lv.AllowDrop(dd, mousePos);
        }

        public void DragOver(DragData dd, Point mousePos)
        {
            SIList lv = oParent as SIList;
            int y = GetIndex(mousePos);
            lv.SetItem(y);
        }

        public void DragEnter(DragData dd)
        {
            // DragEnter gets no pointer position, so the current mouse position is converted from
            // screen to canvas client, then canvas, then local coordinates.
            Point canvasPos = CanvasToLocalCoordinate(oCanvas.ConvertAbsoluteToCanvas(oCanvas.PointToClient(Control.MousePosition)));
            int y = GetIndex(canvasPos);
            SIList lv = oParent as SIList;
            lv.SetItem(y);
        }

        public void DragLeave()
        {
            SIList lv = oParent as SIList;
            // Leaving clears the list's drop index so no drop marker remains.
            lv.ResetDropIndex();
        }

        public void DragDrop(DragData dd, Point mousePos)
        {
            SIList lv = oParent as SIList;
            int y = GetIndex(mousePos);
            lv.DropItems(dd, y, dd.Data);
        }
        #endregion


        void oItem_TextChanged(object sender, EventArgs e)
        {
            // Re-assigning the same item measures the text again, because the Text setter reset
            // CaptionWidth to 0, and redoes the layout.
            this.Item = this.oItem;
        }
    }
}
