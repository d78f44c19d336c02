/*
 * Paints the cells of a grid view. For each range, DrawCachedRange either copies a cached bitmap
 * of the cell or repaints it directly through FillRange, DrawText and DrawAdorners, and it may
 * also register a data bar cell with barPainter. CacheRange builds those bitmaps at the current
 * zoom by running the same three drawing steps against an image-caching paint event. The bitmaps
 * are stored with UpdateRangeImage and looked up with ExtractCachedImage, keyed by matrix range
 * and top-left position. Selection, mouse highlight, resizing and partial visibility all bypass
 * the cache. Ending a zoom session clears the cache, and ending a scroll session forces a repaint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Reflection;

using LanveRel.Repository;

using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;

using Prism;
using LanveRel;
using LanveRel.GridServices;
using LanveRel.GridServices.Matrix;
using LanveRel.InformationSourceManager;

using LanveRel.InformationSharing;
using LanveRel.InformationSharing.Widgets.DataFormatting;
using LanveRel.InformationSharing.CanvasViews;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Widgets;
using LanveRel.InformationSharing.Widgets.DataFormatting;

using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;

using LanveRel.Visualization;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.SIGrid;
using LanveRel.Visualization.Widgets;

using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Win32;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliTheme;

using Microsoft.Win32;



using Utility = Prism.Runtime.Common.Styles.AlignmentManager;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    using Range = LanveRel.Visualization.SIGrid.Range; // PivotRanges.cs declares a LanveRel.InformationSharing.Range
    public partial class GridView : CanvasGrid, ITitledElement, LanveRel.Visualization.Canvas.Interfaces.IElementVisual, Prism.Runtime.AES.IntelliTheme.IThemedVisual
    {
        /// <summary>
        /// Only runs the base constructor. Fields keep their initializers, and neither Initialize
        /// nor AttachReport is called, so no document or report is bound.
        /// </summary>
        protected GridView()
            : base()
        {

        }

        protected bool drawDataBars = true;
        /// <summary>
        /// Set to true by DrawCachedRange each time it paints a value range whose style has
        /// ShowDataBars enabled.
        /// </summary>
        protected bool atLeastOneDataBarCreated = true;
        private System.Drawing.Rectangle previouslyBufferedRangeRect = System.Drawing.Rectangle.Empty;
        protected LanveRel.Visualization.SIGrid.Range alreadyCalculatedCells= LanveRel.Visualization.SIGrid.Range.Empty;
        protected System.Drawing.Rectangle alreadyBufferedCells=System.Drawing.Rectangle.Empty;
        protected int constMinIdentFactor = 8;
        /// <summary>
        /// Read by FillMouseHighlight: a header cell gets the hover fill only when its range start
        /// lies inside this range.
        /// </summary>
        private LanveRel.Visualization.SIGrid.Range _currRangeUnderCursor = LanveRel.Visualization.SIGrid.Range.Empty;
        private bool isFirstPage = true;
        private System.Drawing.Rectangle populatedRectangle = System.Drawing.Rectangle.Empty;


        public GridView(GridDocument doc, LanveRel.Visualization.Canvas.Canvas c)
            : base()
        {
            // These behaviour flags are assigned before Initialize runs, so initialization already
            // sees the grid configured this way.
            hoverOverRange = false;
            singleDimensionality = false;
            HasGlobalRowHeight = true;
            resizeVertically = true;
            resizeHorizontally = true;
            resizeHorizontallyRowsRestricted = false;
            showVerticalFields = true;
            showHorizontalFields = false;
            keepSelectionAfterRefresh = false;

            // The handler is attached before Initialize and AttachReport, so rows added from that
            // point on reach newRowsPopulated.
            this.m_Rows.RowsAdded += newRowsPopulated;

            // Keeps an already assigned report and falls back to the document's report only when
            // none is set.
            if (report == null)
            {
                report = doc.Report;
            }

            Initialize(doc, c);
            AttachReport(doc.Report);
            _wasSizeChanged = true;
        }


        /// <summary>
        /// Copies a cached cell bitmap into the current cell bounds. It returns at once for a null
        /// bitmap or one with zero width or height.
        /// </summary>
        private void DrawCachedImage(GridPaintEvent e, System.Drawing.Image img)
        {
            if (img == null)
                return;

            if (img.Width == 0 || img.Height == 0)
                return;

            // The size the bitmap would have if it had been rendered at the current zoom. For
            // example, bounds of 100x20 at zoom 1.5 give 150x30.
            System.Drawing.Size imgZoomed = GridPaintEvent.ZoomSize(
                e.CurrBounds.Size, Host.Canvas.ZoomFactor);

            // если картинка имеет уже другое расширение, которое было запамятовано
            // если размер не совпадает с текущим
            if (imgZoomed.Width != img.Width || imgZoomed.Height != img.Height)
            {
                // When the sizes differ, for example a bitmap cached at another zoom, it is
                // stretched into the bounds grown by one pixel on each side, which covers the cell
                // edges. The pixel-aligned path below is skipped.
                Rectangle src = new Rectangle(Point.Empty, img.Size);
                Rectangle dest = e.CurrBounds;
                dest.Inflate(1, 1);

                e.Graphics.DrawImage(
                     img,
                     dest,
                     src,
                     GraphicsUnit.Pixel);

                return;
            }

            // The graphics state is saved because the transform and clip are changed below. It is
            // restored after the draw whether or not the draw throws.
            System.Drawing.Drawing2D.GraphicsState gs =
                            e.Graphics.Save();

            // выполняем попиксельный перенос в ячекйке
            e.Graphics.TranslateTransform(
                    e.CurrBounds.X,
                    e.CurrBounds.Y);

            // Clips to the cell in cell-local coordinates, so the bitmap cannot paint outside its
            // cell.
            e.Graphics.SetClip(
                new Rectangle(Point.Empty, e.CurrBounds.Size),
                CombineMode.Intersect);

            // квантцифицируем слегка смещение
            Point cloc = new Point(
                    (int)Math.Ceiling(e.Graphics.Transform.OffsetX),
                    (int)Math.Ceiling(e.Graphics.Transform.OffsetY));

            // на счет смещения для того, чтобы смещение выравнялось до пикселя
            // для текущего масштаба

            e.Graphics.ResetTransform();

            //quantified location translation
            e.Graphics.TranslateTransform(cloc.X, cloc.Y);

            try
            {

                e.Graphics.DrawImageUnscaled(img, Point.Empty);
                
            }
            catch (Exception exception)
            {
                // A failed draw is reported together with the bitmap size and offset, and then
                // swallowed. The cell is left undrawn, but the paint pass continues.
                ErrorReporting.ReportException(new PrismExceptionWrap(exception,true,"Grid.DrawCached")
                                                   {AdditionalInfo = "Size " + img.Size + " Location " + cloc});
            }
            e.Graphics.Restore(gs);
        }
        
        /// <summary>
        /// Draws the whole image at the graphics origin at its own pixel size, using the same
        /// rectangle as source and destination.
        /// </summary>
        private void DrawClippedImage(Graphics g, System.Drawing.Image img, Point cloc)
        {
            System.Drawing.RectangleF rd = new System.Drawing.Rectangle(Point.Empty, img.Size);

            g.DrawImage(
                img,
                rd,
                rd,
                GraphicsUnit.Pixel);

            return ;
        }
       


        //проверяет, было ли производиться заполнение фоном и уже
        //выполняет заполнение фона, нарисовав курсор
        private bool FillMouseHighlight(GridPaintEvent e)
        {
            // выделяем под курсором
            if (!IsHeader(e.CurrMatrixRange)) return false;

            // Caching events render the neutral look of a cell, so hover effects must never end up
            // in a cached bitmap.
            if (e.IsCachingEvent) return false;

            // Rendering to a canvas other than the hosting one gets no hover effects.
            if (oOwner.IsRendering && !oOwner.IsRenderingUsingHostingCanvas) return false;

            // Only the cell whose start position lies under the cursor range is highlighted.
            if (!_currRangeUnderCursor.Contains(e.CurrRange.Start))
                return false;

            // выделение уже производилось заливкой,
            // поэтому нарисовываем просто курсор

            if (e.IsRangeInDataSelection) return false;

            // Translucent backgrounds get no hover fill. A true return tells DrawCachedRange to
            // skip both the normal background and the cached image.
            if (e.CurrStyle.BackColor.A < _SelectionBackgroundAlpha)
                return false;

            // The fill uses the same path as a normal background, but with MouseHighlight status,
            // which changes the header gradient drawn by FillRange.
            FillRange(e, Prism.Runtime.Common.Drawing.AreaStatus.MouseHighlight);

            return true;
        }

        //заполняет фон выделенных ячеек
        private bool FillSelection(GridPaintEvent e)
        {
            // Returns true only when it actually painted a selection. DrawCachedRange then
            // suppresses its own background fill and the cached image.
            if (!e.IsValidRange)
                return false;

            if (oOwner.IsRendering && !oOwner.IsRenderingUsingHostingCanvas) return false;

            if (!DrawSelection) return false;

            if (!e.IsRangeSelected) return false;

            if (e.IsCachingEvent) return false;

            if (e.IsRangeInDataSelection) return false;

            // The base fill is drawn first with Selected status, and a translucent tint is laid
            // over it.
            FillRange(e, Prism.Runtime.Common.Drawing.AreaStatus.Selected);

           

            // The tint is picked for contrast against the cell background: a darker shade of the
            // theme origin colour on light backgrounds, and a very light one on dark backgrounds.
            System.Drawing.Color trueSelectionColor=Color.Black;

            if (CColors.IsLight(e.CurrStyle.BackColor))
            {
                trueSelectionColor = ControlPaint.Dark(Theme.Origin);
            }
            else
            {
                trueSelectionColor = ControlPaint.LightLight(Theme.Origin);
            }

            // Alpha 150 out of 255 keeps the underlying fill partly visible under the tint.
            e.Graphics.FillRectangle(
                    CBrushes.GetSolidBrush(
                        Color.FromArgb(150, trueSelectionColor)), e.CurrBounds);
            
            return true;
        }

        //отображает текст ячейки
        private void DrawText(GridPaintEvent e, bool useSelectedStyle)
        {
            // Draws the cell text with its style's font, brush and string format.
            if (!e.IsValidRange)
                return;

            // Below 35% zoom no text is drawn. DrawAdorners uses the same threshold.
            if(this.Host.Canvas.ZoomFactor < 0.35)
                return;

            // The text is not drawn when the column is 4 pixels wide or less, or when the indented
            // text bounds are 1 pixel or less in either direction.
            Rectangle cellBounds = e.CurrIdentedTextBounds; 

            //отображать ничего не будем, если отрицательная или нулевая ширина
            if (Columns[e.CurrPosition.Column].Width > 4 && cellBounds.Width > 1 && cellBounds.Height > 1)
            {
                // Smoothing and the text hint are changed only for this call and are restored
                // after DrawString.
                System.Drawing.Drawing2D.SmoothingMode previousSmoothingMode = e.Graphics.SmoothingMode;
                System.Drawing.Text.TextRenderingHint previousTextRenderingHint = e.Graphics.TextRenderingHint;

                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;

                // Translucent backgrounds use single-bit grid-fitted glyphs and opaque ones use
                // ClearType. The choice follows the same alpha threshold used for caching and
                // selection.
                if (e.CurrStyle.BackColor.A < _SelectionBackgroundAlpha)
                    e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                else
                    e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                Brush textBrush = e.CurrForegroundBrush;

                // Text in a data selection is drawn in white, except while caching, so cached
                // bitmaps always hold the normal foreground colour.
                if (!e.IsCachingEvent && e.IsRangeInDataSelection)
                    textBrush = Brushes.White;

                e.Graphics.DrawString(
                        e.CurrText,
                        e.CurrFont,
                        textBrush,
                        cellBounds,
                        e.CurrStringFormat);

                e.Graphics.SmoothingMode = previousSmoothingMode;
                e.Graphics.TextRenderingHint = previousTextRenderingHint;
            }
        }

        private void DrawAdorners(GridPaintEvent e)
        {
            // Draws the icons that sit on a cell: the OLAP expand/collapse indicator, sort and
            // filter markers, and an image from the data-bound style.
            if (!e.IsValidRange)
                return;

            if (this.Host.Canvas.ZoomFactor < 0.35)
                return;

            Rectangle cellBounds = e.CurrIdentedTextBounds; 

            // Only member ranges whose connection is OLAP can show the expand/collapse indicator,
            // and only members that have children get an image.
            if (e.CurrMatrixRange is MemberRange &&
                (e.CurrMatrixRange as MemberRange).Member.ParentDataSource.ParentConnection.IsOlap)
            {
                System.Drawing.Image adorner = null;

                if ((e.CurrMatrixRange as MemberRange).Member.HasChildren)
                {
                    string parentDimensionName = ((e.CurrMatrixRange as MemberRange).Member as Prism.Libraries.QuestionComposition.Data.Calculations.IMemberExpression).ParentDimension.UniqueName;
                    // The indicator shows the expanded state only when the member's key is in the
                    // expandable collection for its parent dimension. A missing collection or a
                    // missing key means collapsed.
                    if (report.Matrix.ExpandableMemberRangeCollections.ContainsKey(parentDimensionName))
                    {
                        MemberRangeCollection mrc =
                                    report.Matrix.ExpandableMemberRangeCollections[parentDimensionName] as MemberRangeCollection;

                        if (mrc.ContainsKey(e.CurrMatrixRange.Key))
                            adorner = GetExpandImage();
                        else
                            adorner = GetCollapseImage();
                    }
                    else
                        adorner = GetCollapseImage();

                    // For left-aligned text the layout box moves 5 pixels right, leaving room for
                    // the indicator in front of the text.
                    if (Utility.IsLeft(e.CurrStringFormat))
                    {
                        cellBounds = new Rectangle(cellBounds.Left + 5,
                                               cellBounds.Top,
                                               cellBounds.Width,
                                               cellBounds.Height);
                    }
                }

                Rectangle imageBounds = Rectangle.Empty;

                if (adorner != null)
                {
                    if (this.g == null)
                        this.g = this.CreateGraphics();

                    // Measures the member text with GDI on the target device context. The device
                    // context is released right away, before any further GDI+ drawing on this
                    // Graphics.
                    IntPtr hdc = e.Graphics.GetHdc();
                    Size tSize = Win32GDI.GetTextExtent(hdc, e.CurrMatrixRange.Value);
                    e.Graphics.ReleaseHdc(hdc);

                    // Finds where the measured text box starts inside the cell under the current
                    // alignment. The indicator is then centred vertically on the text.
                    PointF p = Utility.CalculateObjAlignment(Utility.StringFormaToContentAlignment(e.CurrStringFormat),
                        cellBounds.Left, cellBounds.Top, cellBounds.Width, cellBounds.Height,
                      tSize.Width, tSize.Height);

                    p = new PointF(p.X, p.Y + tSize.Height / 2f - adorner.Height / 2f);

                    // The indicator ends 4 pixels left of the text. For example, text starting at
                    // x=50 with a 9-pixel image gives x=37.
                    imageBounds = new Rectangle((int)p.X - 4 - adorner.Width, (int)p.Y, adorner.Width, adorner.Height);

                    // The indicator is drawn only when its right edge is left of the cell's right
                    // edge.
                    if (imageBounds.Right < e.CurrBounds.Right)
                    {
                        // These checks compare references against the static images returned by
                        // GetExpandImage and GetCollapseImage. The drawn glyph comes from
                        // DrawExpansionIndicator, not from the bitmap itself.
                        if (adorner == expandImage)
                        {
                            Prism.Runtime.Common.Drawing.CommonDrawingFunctions.DrawExpansionIndicator(e.Graphics, new Point(imageBounds.X, imageBounds.Y), false, MouseStatus.Normal);
                        }
                        else if (adorner == collapseImage)
                        {
                            Prism.Runtime.Common.Drawing.CommonDrawingFunctions.DrawExpansionIndicator(e.Graphics, new Point(imageBounds.X, imageBounds.Y), true, MouseStatus.Normal);
                        }
                    }
                }
            }

            Rectangle bg = e.CurrBounds;
            // Markers stack downward from one pixel below the cell top along the right edge. Each
            // one drawn moves this position below itself.
            int topPosition = bg.Top + 1;

            TupleSortType sortType = TupleSortType.NoSorting;
            if (e.CurrMatrixRange is MemberRange)
            {
                // Member ranges need their row and column to find their sort state, while
                // dimension field ranges need only the report.
                sortType = (e.CurrMatrixRange as MemberRange).GetSortType(report, e.CurrPosition.Row, e.CurrPosition.Column);
            }
            else if (e.CurrMatrixRange is LanveRel.GridServices.DimensionFieldRange)
            {
                sortType = ((LanveRel.GridServices.DimensionFieldRange)e.CurrMatrixRange).GetSortType(report);
            }


            if (sortType != LanveRel.GridServices.TupleSortType.NoSorting)
            {
                System.Drawing.Image sortIndicator = null;

                switch (sortType)
                {
                    case LanveRel.GridServices.TupleSortType.Number:
                        sortIndicator = Prism.Runtime.Common.Resources.ResourceExtractor.GetImage("sort-number.png");
                        break;
                    case LanveRel.GridServices.TupleSortType.NumberDescending:
                        sortIndicator = Prism.Runtime.Common.Resources.ResourceExtractor.GetImage("sort-number-descending.png");
                        break;
                    case LanveRel.GridServices.TupleSortType.Date:
                        sortIndicator = Prism.Runtime.Common.Resources.ResourceExtractor.GetImage("sort-date.png");
                        break;
                    case LanveRel.GridServices.TupleSortType.DateDescending:
                        sortIndicator = Prism.Runtime.Common.Resources.ResourceExtractor.GetImage("sort-date-descending.png");
                        break;
                    case LanveRel.GridServices.TupleSortType.Alphabetical:
                        sortIndicator = Prism.Runtime.Common.Resources.ResourceExtractor.GetImage("sort-alphabet.png");
                        break;
                    case LanveRel.GridServices.TupleSortType.AlphabeticalDescending:
                        sortIndicator = Prism.Runtime.Common.Resources.ResourceExtractor.GetImage("sort-alphabet-descending.png");
                        break;
                }

                // Puts the sort icon 2 pixels in from the cell's right edge, at its natural size.
                Rectangle bound = new Rectangle(e.CurrBounds.Right - sortIndicator.Width - 2,
                    topPosition,
                    sortIndicator.Width,
                    sortIndicator.Height);

                e.Graphics.DrawImage(
                    sortIndicator
                    , bound
                    , new Rectangle(Point.Empty, sortIndicator.Size), GraphicsUnit.Pixel);

                // Moves the next marker down by the icon height plus one pixel, so a filter funnel
                // sits below the sort icon.
                topPosition += sortIndicator.Height + 1;
            }

            // A funnel is drawn only on dimension field headers that the report reports as
            // filtered.
            if ( e.CurrMatrixRange is LanveRel.GridServices.DimensionFieldRange  &&
                    ((DimensionFieldRange)e.CurrMatrixRange).IsFiltered(report) )
            {
                System.Drawing.Image filterIndicator = Prism.Runtime.Common.Resources.ResourceExtractor.GetImage("funnel_16.png");

                Rectangle bg1 = e.CurrBounds;
                Rectangle bound = new Rectangle(bg1.Right - filterIndicator.Width - 2,
                    topPosition,
                    filterIndicator.Width,
                    filterIndicator.Height);

                e.Graphics.DrawImage(
                    filterIndicator
                    , bound
                    , new Rectangle(Point.Empty, filterIndicator.Size), GraphicsUnit.Pixel);
                
            }

            // An image URI in the data-bound style is drawn 4 pixels from the left edge and
            // centred vertically. For example, a cell 20 pixels high with a 16-pixel image places
            // it 2 pixels below the top.
            if (e.CurrMatrixRange.DataBoundStyle != null)
            {
                if ( e.CurrMatrixRange.DataBoundStyle.TryGetValue( 
                            LanveRel.InformationSourceManager.DataFormatting.StyleProperties.ImageUriProperty,
                            out object o) 
                   )
                {
                    System.Drawing.Image img = Prism.Runtime.Common.Resources.ResourceExtractor.GetImage((System.Uri)o);

                    e.Graphics.DrawImage(
                                img,
                                new Rectangle(
                                    e.CurrBounds.Left + 4,
                                    e.CurrBounds.Top + ((e.CurrBounds.Height - img.Height) / 2),
                                    img.Width,
                                    img.Height),
                                new Rectangle(Point.Empty, img.Size), GraphicsUnit.Pixel);

                }
            }

        }



        /// <summary>
        /// Paints the cell background and outline, then a header gradient and any data-bound
        /// graphics. areaStatus is used only by the header gradient.
        /// </summary>
        private void FillRange(
                GridPaintEvent e,
                Prism.Runtime.Common.Drawing.AreaStatus areaStatus)
        {
            if (!e.IsValidRange)
                return;
            

            // Smoothing is turned off so the fill and outline land on whole pixels. It is restored
            // before the data graphics are drawn.
            System.Drawing.Drawing2D.SmoothingMode DC = e.Graphics.SmoothingMode;
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;

            e.Graphics.FillRectangle(
                e.CurrBackBrush,
                e.CurrBounds);

            e.Graphics.DrawRectangle(e.CurrBackPen, e.CurrBounds);

            // The header gradient is drawn only for header ranges whose background alpha exactly
            // equals the selection alpha. Translucent headers keep the flat fill.
            if (e.CurrStyle.BackColor.A == _SelectionBackgroundAlpha &&
                    IsHeader(e.CurrMatrixRange) )
            {
                Prism.Runtime.Common.Drawing.DrawingTools.FillGridHeader(
                            e.Graphics,
                            e.CurrBounds,
                            e.CurrStyle.BackColor,
                            areaStatus);
            }
            
            
            e.Graphics.SmoothingMode = DC;

            // Data bar, square and circle metadata are checked independently, so one cell can show
            // more than one. None is drawn when the report result set is empty.
            if (e.CurrMatrixRange.DataBoundStyle != null)
            {
                if (e.CurrMatrixRange.DataBoundStyle.TryGetValue<LanveRel.InformationSourceManager.DataFormatting.DataBarMetadata>(
                                    LanveRel.InformationSourceManager.DataFormatting.DataBarFormat.DataBarMetadataProperty,
                                    out var dataBarMetadata) 

                    && !e.Document.Report.IsEmptyResultSet)
                {
                    // The data bar colour comes from the theme's cell outline and decoration
                    // border entry, not from the cell style.
                    LanveRel.InformationSharing.Widgets.DataFormatting.Renderer.RenderDatabar(
                                e.Graphics,
                                dataBarMetadata,
                                e.CurrBounds,
                                Theme[
                                        Prism.Runtime.AES.IntelliTheme.ThemeBorderDefs.Cells_Outline
                                        ,
                                        Prism.Runtime.AES.IntelliTheme.ThemeBorderDefs.Cells_Decoration_2
                                    ].Color
                                );

                }


                if (e.CurrMatrixRange.DataBoundStyle.TryGetValue<LanveRel.InformationSourceManager.DataFormatting.DataSquareMetadata>(
                                    LanveRel.InformationSourceManager.DataFormatting.DataSquareFormat.DataSquareMetadataProperty,
                                    out var dataSquareMetadata)

                    && !e.Document.Report.IsEmptyResultSet)
                {
                    LanveRel.InformationSharing.Widgets.DataFormatting.Renderer.RenderSquare(
                                e.Graphics,
                                dataSquareMetadata,
                                e.CurrBounds
                                );
                }

                if (e.CurrMatrixRange.DataBoundStyle.TryGetValue<LanveRel.InformationSourceManager.DataFormatting.DataCircleMetadata>(
                                    LanveRel.InformationSourceManager.DataFormatting.DataCircleFormat.DataCircleMetadataProperty,
                                    out var dataCircleMetadata)

                    && !e.Document.Report.IsEmptyResultSet)
                {
                    LanveRel.InformationSharing.Widgets.DataFormatting.Renderer.RenderCircle(
                                e.Graphics,
                                dataCircleMetadata,
                                e.CurrBounds
                                );
                }

            }
        }

        /// <summary>
        /// Returns null when there is nothing to cache. Otherwise it returns a new bitmap that the
        /// caller takes ownership of; DrawCachedRange stores it with UpdateRangeImage.
        /// </summary>
        private System.Drawing.Image CacheRange(GridPaintEvent e)
        {
            if (!e.IsValidRange)
                return null;

            // Caps the unzoomed cell area at 524288 pixels, for example 1024x512. Larger cells
            // return null, and DrawCachedRange then paints them directly.
            const int MAX_IMAGE_SIZE = 524288;

            if (e.CurrBounds.Width * e.CurrBounds.Height > MAX_IMAGE_SIZE)
                return null;

            float zoom = oOwner.Canvas.ZoomFactor;

            // The bitmap size is the bounds scaled by zoom, rounded up. For example, 100x20 at
            // zoom 1.25 gives a 125x25 bitmap.
            System.Drawing.Image img = new Bitmap(
                    (int)Math.Ceiling(e.CurrBounds.Width * zoom),
                    (int)Math.Ceiling(e.CurrBounds.Height * zoom));

            Graphics g = Graphics.FromImage(img);

            try
            {
                // The bitmap graphics copy the canvas quality settings, so a cached cell looks the
                // same as one painted directly.
                g.PageUnit = GraphicsUnit.Pixel;

                g.SetClip(DrawingConstants.MaxsizeRectangle);

                g.SmoothingMode = Canvas.CanvasSmoothingMode;
                g.CompositingMode = Canvas.CanvasCompositingMode;
                g.PixelOffsetMode = Canvas.CanvasPixelOffsetMode;
                g.CompositingQuality = Canvas.CanvasCompositionQuality;
                g.TextRenderingHint = Canvas.CanvasTextRenderingHint;

                // Scaling by zoom lets the drawing code work in unzoomed cell coordinates while
                // filling the zoomed bitmap.
                g.ScaleTransform(zoom, zoom);

                // A caching event makes FillRange, DrawText and DrawAdorners skip selection, hover
                // and data-selection effects. If no event is created, the blank bitmap is still
                // returned.
                GridPaintEvent ge =
                        GridPaintEvent.CreateImageCachingEvent(
                                this,
                                g,
                                DrawingConstants.MaxsizeRectangle,
                                e.CurrRange);

                if (ge != null)
                {
                    FillRange(ge, Prism.Runtime.Common.Drawing.AreaStatus.Normal);
                    DrawText(ge, false);
                    DrawAdorners(ge);
                }

            }
            finally
            {
                if (g != null)
                    g.Dispose();
            }

            return img;
        }

        /// <summary>
        /// Paints one range. It starts by assuming the cached bitmap can be shown, then each
        /// condition below switches to direct painting of background and/or text.
        /// </summary>
        protected void DrawCachedRange(GridPaintEvent e)
        {
            if (!e.IsValidRange)
                return;

            // A range only partly inside the visible range counts as a mismatch. For example, rows
            // 3–8 with rows 5–20 visible are trimmed to rows 5–8, and that part is painted
            // directly.
            LanveRel.Visualization.SIGrid.Range imageCachingRange = e.CurrRange.Intersect(
                            
                            e.VisibleRange);

            bool rangePositionMismatch = (imageCachingRange.Equals(e.CurrRange) == false);

            // The cache key is the matrix range plus the range's top-left cell.
            System.Drawing.Image cachedImage = ExtractCachedImage(
                                                            e.CurrMatrixRange,
                                                            e.CurrRange.TopLeftPoint); ;

            if (cachedImage == null)
            {
                Color c = e.CurrStyle.BackColor;

                // A missing bitmap is created only for backgrounds whose alpha equals the
                // selection alpha, and never during a scroll session. The result, even null, is
                // stored. Scrolled cells are cached later, after the repaint that ends the
                // session.
                if ( c.A == _SelectionBackgroundAlpha && !oOwner.IsInScrollSession)
                {
                    cachedImage = CacheRange(e);
                    UpdateRangeImage(e.CurrMatrixRange, e.CurrRange.TopLeftPoint,
                            cachedImage);
                }
            }

            // Default state: show the cached bitmap and paint nothing directly.
            bool showCachedRange = true;
            bool drawText = false;
            bool drawBackground = false;



            //данного диапазона не кешировалось
            if (cachedImage == null)
            {
                drawText = true;
                drawBackground = true;
                showCachedRange = false;
            }

            //если выбран прозрачный фон
            if (e.CurrStyle.BackColor.A < _SelectionBackgroundAlpha)
            {
                drawText = true;
                drawBackground = true;
                showCachedRange = false;
            }

            //если происходит рендеринг и хост холста не один и тот же,
            // то не используем буферизированные ячейки

            if (this.oOwner.IsRendering && !oOwner.IsRenderingUsingHostingCanvas)
            {
                drawText = true;
                drawBackground = true;
                showCachedRange = false;
            }

            //несовпадение текущего диапазона позиций и кэшированного
            if (rangePositionMismatch)
            {
                drawText = true;
                drawBackground = true;
                showCachedRange = false;

                e.UpdateCurrentBounds(
                                this.ConvertIndexToControl(imageCachingRange));
            }

            // During a column or row resize, any range covering the row or column being resized is
            // painted live, because its size keeps changing.
            if(this._resizer.IsActive )
            {
                if (e.CurrRange.Start.Row <= this._resizer.ResizingRow &&
                    e.CurrRange.End.Row >= this._resizer.ResizingRow)
                {
                    drawText = true;
                    drawBackground = true;
                    showCachedRange = false;
                }

                if (e.CurrRange.Start.Column <= this._resizer.ResizingColumn &&
                    e.CurrRange.End.Column >= this._resizer.ResizingColumn)
                {
                    drawText = true;
                    drawBackground = true;
                    showCachedRange = false;
                }
            }

            bool selectionFilled = false;
            // A selection fill already covers the background, so the background fill is skipped.
            // Text is redrawn for every selected cell except the one whose top-left cell is in
            // edit mode, which is left to the editor.
            if (FillSelection(e))
            {
                selectionFilled = true;
                drawText = isInEditMode ? cellInEditMode.GetRectangle().Location != e.CurrRange.TopLeftPoint 
                    : true; // if current cell is in editmode, not redrawing text and background of it, cells with same text are updated
                drawBackground = false;
                showCachedRange = false;
            }


            // Hover highlighting is skipped while a resize is running or can start, while the
            // document selector is active, or when a selection was just filled.
            if (!this._resizer.IsActive && !this._resizer.CanStart && !e.Document.Selector.IsActive)
            {
                if (!selectionFilled && FillMouseHighlight(e))
                {
                    drawText = true;
                    drawBackground = false;
                    showCachedRange = false;
                }
            }
            
            // Cells in a data selection always get direct text and no normal background fill.
            if ( e.IsRangeInDataSelection )
            {
                drawText = true;
                drawBackground = false;
                showCachedRange = false;
            }


            // заливку производим только если нет необходимости в отрисовке
            // из кэшированного изображения

            if (drawBackground) FillRange(e, Prism.Runtime.Common.Drawing.AreaStatus.Normal);
            // Order matters: background first, then text and adorners on top, then the cached
            // bitmap when it is still in use.
            if (drawText)
            {
                DrawText(e, selectionFilled);
                DrawAdorners(e);
            }


            // отображать кэшированное изображение
            if (showCachedRange)
                DrawCachedImage(e, cachedImage);

            // если является примечательным слоем, то рисуем ячейки
            if (e.CurrMatrixRange is LanveRel.GridServices.ValueRange && e.CurrStyle.ShowDataBars)
            {
                // Data bars are painted only for value ranges whose style enables them.
                this.atLeastOneDataBarCreated = true;

                // The style's bar type and bar style are converted to the widget enums by member
                // name, so the names must match in both enums.
                this.barPainter.PainterType = (LanveRel.Visualization.Widgets.BarType)Enum.Parse(typeof(LanveRel.Visualization.Widgets.BarType), (e.CurrStyle.BarType).ToString());
                this.barPainter.PainterStyle = (LanveRel.Visualization.Widgets.BarStyle)Enum.Parse(typeof(LanveRel.Visualization.Widgets.BarStyle), (e.CurrStyle.BarStyle).ToString());

                // Reset its alignment if necessary

                if (this.report.Appearance.DataBarsDirection == LanveRel.GridServices.LayoutDirection.horizontal)
                {
                    this.barPainter.PainterAlignment = LanveRel.Visualization.Widgets.BarAlignment.Horizontal;
                }
                else if(this.report.Appearance.DataBarsDirection == LanveRel.GridServices.LayoutDirection.vertical)
                {
                    this.barPainter.PainterAlignment = LanveRel.Visualization.Widgets.BarAlignment.Vertical;
                }

                double maximum, minimum;
                if (this.barPainter.PainterAlignment == LanveRel.Visualization.Widgets.BarAlignment.Horizontal)
                {
                    maximum = (Report.Matrix.ColumnHeaders[e.CurrRange.Start.Column]).MaximumValue;
                    minimum = (Report.Matrix.ColumnHeaders[e.CurrRange.Start.Column]).MinimumValue;
                }
                else
                {
                    maximum = Report.Matrix.RowHeaders[e.CurrRange.Start.Row].MaximumValue;
                    minimum = Report.Matrix.RowHeaders[e.CurrRange.Start.Row].MinimumValue;
                }

                double dValue = 0;

                // The unmasked value is parsed with the serialization culture and exponents are
                // allowed. Non-numeric cells get no bar.
                bool success = Double.TryParse(((ValueRange)e.CurrMatrixRange).UnMaskedValue,
                        System.Globalization.NumberStyles.Number | System.Globalization.NumberStyles.AllowExponent, CommonConstants.Serialization_Culture.NumberFormat, out dValue);
                if (success) //  calculations only
                {
                    // The bar is registered with the left half of the cell. For example, an
                    // 80-pixel-wide cell gives a 40-pixel bar area scaled between the header's
                    // minimum and maximum.
                    this.barPainter.AddCell(new Rectangle(e.CurrBounds.Location.X, e.CurrBounds.Location.Y, e.CurrBounds.Width / 2, e.CurrBounds.Height),
                       e.CurrStyle.DataBarColor, (float)dValue, (float)minimum, (float)maximum, true);
                }
            }
        }

        protected override void InvokeScrollSessionEnded()
        {
            base.InvokeScrollSessionEnded();
            // Cells skipped for caching during the scroll session are repainted here, and that
            // repaint can now cache them.
            this.Invalidate();
        }

        protected override void InvokeZoomSessionEnded()
        {
            base.InvokeZoomSessionEnded();
            // Cached bitmaps were rendered at the previous zoom and would otherwise be stretched
            // by DrawCachedImage. Clearing them makes the next paint render them again at the new
            // zoom.
            InvalidateAllCache();
        }

        #region Painter

        /// <summary>
        /// Loads the embedded bitmap on first call into a static field that all grid instances
        /// share, and returns the same instance afterwards.
        /// </summary>
        static public System.Drawing.Image GetFilterFieldImage()
        {
            if (filterFieldImage == null)
            {
                Assembly A = Assembly.GetAssembly(typeof(GridView));
                filterFieldImage = new Bitmap(A.GetManifestResourceStream(
                        "LanveRel.InformationSharing.Resources.Grid.filterField.bmp"));
            }

            return filterFieldImage;
        }

        /// <summary>
        /// DrawAdorners compares against this static instance by reference, so the image must come
        /// from here and must not be replaced.
        /// </summary>
        static public System.Drawing.Image GetExpandImage()
        {
            if (expandImage == null)
            {
                Assembly A = Assembly.GetAssembly(typeof(GridView));
                expandImage = new Bitmap(A.GetManifestResourceStream(
                        "LanveRel.InformationSharing.Resources.Grid.expanded.bmp"));
            }

            return expandImage;
        }

        /// <summary>
        /// Loaded lazily like the expand image. It is also compared by reference in DrawAdorners.
        /// </summary>
        static public System.Drawing.Image GetCollapseImage()
        {
            if (collapseImage == null)
            {
                Assembly A = Assembly.GetAssembly(typeof(GridView));
                collapseImage = new Bitmap(A.GetManifestResourceStream(
                        "LanveRel.InformationSharing.Resources.Grid.collapsed.bmp"));
            }

            return collapseImage;
        }

        #endregion
    }
}
