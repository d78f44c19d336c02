/*
 * Splits a page document's printable area into tiles the size of one sheet and prints one tile per
 * call to Render. Reset gathers the page's graphic elements and, for question documents, their
 * edges. It then works out the whole area, the first tile, the page count and, in fit-to-page
 * mode, a zoom factor. Render draws the elements that meet the current tile into an offscreen
 * bitmap, draws the edges over them, and copies the bitmap into the clipped printable area of the
 * printer graphics. MoveNext steps the tile left to right, then down a row, and Render, MoveNext
 * and TotalPages all throw until the base reports Initialized.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanveRel.Visualization.Canvas.Printing;
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Win32;
using Prism.Runtime.Common.Win32;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas.Edges;

namespace LanveRel.InformationSharing.Printing
{
    /// <summary>
    /// Print <see cref="PageDocument"/>. Renders all the <see cref="ElementBase"/> referenced by <see cref="ElementVisual"/>.
    /// It uses the <see cref="PageSizeSettings"/> <see cref="ElementBase.Margins"/> (referenced by <see cref="ElementBase.CanvasMargin"/>) and <see cref="IPrintManager"/> margins to know where to draw the <see cref="ElementBase"/>
    /// and to know what portion of the page is filled with <see cref="ElementBase"/> .
    /// <example>
    /// PageDocument will print in realtive coordinates, starting at (0,0), to get this correct you have to initialize first the PrinitingSystem that will
    /// impose coordinate correction, so Pages will be printed on their own respective position(they dont share perspective on the same sheet.)
    /// </example> 
    /// </summary>
    public class PageRenderer : IteratedRendererBase
    {
        /// <summary>
        /// Holds the Host of each visual from FetchElements, in the same order as _visuals; Render
        /// also hands it to the graphics as Layers while drawing elements.
        /// </summary>
        private GraphicElementsCollection _elements;
        List<IElementVisual> _visuals;
        /// <summary>
        /// _totalRec is the whole area to print and _currRec the tile for the current page, both in
        /// screen pixels.
        /// </summary>
        Rectangle _totalRec;
        Rectangle _currRec;
        /// <summary>
        /// Set to -1 at the start of Reset and to their real values at its end.
        /// </summary>
        int _totalPages;
        int _currPage;
        PageSizeSettings _sizeSettings;
        /// <summary>
        /// Stays 1.0 unless Reset runs with FitToPage, which replaces it with the FitTo result.
        /// </summary>
        private float _zoomFactor = 1.0f;
        /// <summary>
        /// Edge lists keyed by element EID; Reset fills this only when the renderable is a
        /// QuestionDocument.
        /// </summary>
        private Dictionary<string, List<Edge>> _edges;

        /// <summary>
        /// Intializes new instac of <see cref="PageRenderer"/>.
        /// </summary>
        /// <param name="printingSystem">Printing system <see cref="IPrintingSystem"/>.</param>
        /// <param name="page">Page to be rendered <see cref="PageDocument"/>(<see cref="IRenderable"/>).</param>
        public PageRenderer(IPrintingSystem printingSystem, PageDocument page)
            : base(printingSystem, page)
        {
        }

        /// <summary>
        /// Asks the page visual for the elements inside the size settings' pixel rectangle and
        /// keeps each one's Host, cast with as, in a collection sized to the visual count.
        /// </summary>
        private void FetchElements(PageDocument pdoc)
        {
            _sizeSettings = pdoc.SizeSettings;
            _visuals = pdoc.Visual.GetElements(_sizeSettings.RectangleInPixels);

            _elements = new GraphicElementsCollection(_visuals.Count);
            for (int i = 0; i < _visuals.Count; i++)
                _elements.Add(_visuals[i].Host as GraphicElementBase);
        }

        /// <summary>
        /// Get total count of pages that will be printed on printed media-sheet.
        /// </summary>
        public int TotalPages
        {
            get
            {
                if (!this.Initialized)
                    throw new InvalidOperationException("Cannot get total page count initializing object first!");

                return this._totalPages;
            }
        }

        /// <summary>
        /// Render current Page on given graphics context <paramref name="g"/>.
        /// </summary>
        /// <param name="g"><see cref="Graphics"/> context to render to.</param>
        public override void Render(Graphics g)
        {
            if (!this.Initialized)
                throw new InvalidOperationException("Cannot render without initializing object first!");

            if (g == null)
                throw Exceptions.NullReference("g");

            // A page index equal to TotalPages means MoveNext has already passed the last tile, so
            // rendering again is refused.
            if (this._currPage >= this.TotalPages)
                throw Exceptions.IndexOutOfRange("Current page", this._currPage, this.TotalPages);

            // With no theme, the background later falls back to white.
            Theme th = null;

            if (this.Renderable is IThemed)
                th = (this.Renderable as IThemed).Theme;

            // Margins are converted to screen pixels at the screen DPI so the translation below
            // matches the tile coordinates in _currRec.
            Point leftTopMargin = new Point(LeftMargin, TopMargin);
            Point leftTopMarginInPixels = PageSizeSettings.PixelsInHundInchRound((PointF)leftTopMargin, Win32GDI.GetScreenDPI());
            Size totalSize = NetSize;

            Size sheetSize = PageSize;
            Size sheetSizeInPixelsPrint = PageSizeSettings.PixelsInHundInchRound((SizeF)sheetSize, Win32GDI.GetScreenDPI());

            // Only this rectangle's X and Y are used below, as the tile origin moved to the
            // top-left of the printable area.
            Rectangle renderRec = this._currRec;
            if (!this.PrintingSystem.FitToPage)
            {
                renderRec.Width = sheetSizeInPixelsPrint.Width;
                renderRec.Height = sheetSizeInPixelsPrint.Height;
            }
            // Upper limit, in pixels, on the area of a bitmap drawn at printer resolution.
            const int MAXIMUM_IMAGE_SIZE = 50000000;

            Bitmap b = null;
            Graphics gb = null;
            try
            {
                Rectangle sourceRectangle;
                Rectangle destRectangle;

                // Scales the sheet size from screen DPI to the printer's DPI; for example, a width
                // of 850 at 96 screen DPI and DpiX 600 gives ceil(850*600/96) = ceil(5312.5) =
                // 5313.
                int nWidth = (int)Math.Ceiling(sheetSize.Width * g.DpiX / Win32GDI.GetScreenDPI());
                int nHeight = (int)Math.Ceiling(sheetSize.Height * g.DpiY / Win32GDI.GetScreenDPI());

                // With 850x1100 at 600 DPI the bitmap is 5313x6875, about 36.5 million pixels, so
                // it uses this branch and DrawImage scales it down to sheetSize. At 1200 DPI (146
                // million pixels) the else branch makes a sheet-sized bitmap at screen DPI, copied
                // 1:1.
                if (nHeight * nWidth < MAXIMUM_IMAGE_SIZE)
                {
                    b = new Bitmap(nWidth, nHeight, g);
                    sourceRectangle = new Rectangle(Point.Empty, b.Size);
                    destRectangle = new Rectangle(Point.Empty, sheetSize);
                }
                else
                {
                    b = new Bitmap(sheetSize.Width, sheetSize.Height);
                    b.SetResolution(Win32GDI.GetScreenDPI(), Win32GDI.GetScreenDPI());
                    sourceRectangle = new Rectangle(Point.Empty, sheetSize);
                    destRectangle = new Rectangle(Point.Empty, sheetSize);
                }
                gb = Graphics.FromImage(b);

                ExtendedGraphics gg = ExtendedGraphics.CreateForPrint(gb, DrawingConstants.MaxsizeRectangle, th);

                Color bkc = Color.White;
                if (th != null)
                    bkc = th.GetColorDef(ThemeBodyColorDefs.DocumentPage).MainColor;

                // Paints the page background with the theme's DocumentPage main colour before any
                // element is drawn.
                gg.Graphics.FillRectangle(CBrushes.GetSolidBrush(bkc), new Rectangle(Point.Empty, sheetSize));

                // Order matters: shift by the margin, then scale, then move the tile's origin to
                // that point, so tile coordinates land on the printable area.
                gg.Graphics.TranslateTransform(leftTopMarginInPixels.X, leftTopMarginInPixels.Y);
                // At zoom 1.0 this is 100/96 ≈ 1.0417; at a fit-to-page zoom of 0.5 it is about
                // 0.5208.
                float scaleF = (this._zoomFactor * 100) / 96; //96 - dpi of screen, 100% zoom
                gg.Graphics.ScaleTransform(scaleF, scaleF);
                gg.Graphics.TranslateTransform(-renderRec.X, -renderRec.Y);
                // Writes the scale into the static Canvas._renderingCanvas, which is state shared
                // outside this renderer.
                LanveRel.Visualization.Canvas.Canvas._renderingCanvas.ZoomFactor = scaleF;
                gg.Layers = this._elements;

                for (int i = 0; i < this._elements.Count; i++)
                {
                    GraphicElementBase ge = this._elements[i];
                    // Only elements meeting the current tile are drawn. Each one draws in its own
                    // local coordinates, so the translation by X and Y is undone after drawing to
                    // return the transform to the tile origin for the next element.
                    if (ge.IntersectWith(this._currRec))
                    {
                        int x = ge.X;
                        int y = ge.Y;
                        gg.Graphics.TranslateTransform(x, y);
                        ge.BeginRender(false);
                        ge.Draw(gg);
                        ge.EndRender();
                        gg.Graphics.TranslateTransform(-x, -y);
                    }
                }

                // Layers is cleared before the edges are drawn, and edges are drawn after every
                // element so they lie on top.
                gg.Layers = null;
                if (this._edges != null && this._edges.Count > 0)
                {
                    // Edges are drawn for every element whose EID has an entry, whether or not
                    // that element meets the current tile. No per-element translation is applied,
                    // so edges use tile coordinates.
                    for (int j = 0; j < this._elements.Count; j++)
                    {
                        if (this._edges.ContainsKey(this._elements[j].EID))
                        {
                            List<Edge> ges = this._edges[this._elements[j].EID];
                            for (int ej = 0; ej < ges.Count; ej++)
                            {
                                ges[ej].Draw(gg);
                            }
                        }
                    }
                }

                // The clip keeps the copied bitmap inside the margins, at the printable size, on
                // the printer graphics.
                g.SetClip(new Rectangle(leftTopMargin, totalSize));
                g.DrawImage(b, destRectangle, sourceRectangle, GraphicsUnit.Pixel);
            }
            finally
            {
                if (gb != null)
                {
                    gb.Dispose();
                }
                if (b != null)
                {
                    b.Dispose();
                }
            }
        }

        /// <summary>
        /// Moves renderer to next page.
        /// </summary>
        public override bool MoveNext()
        {
            if (!this.Initialized)
                throw new InvalidOperationException("Cannot move next without initializing object first!");

            // Once the last page has been passed, the index is not advanced again.
            if (this._currPage == this.TotalPages)
                return false;

            this._currPage++;
            // Steps one tile width to the right and wraps at the right edge. For example, with a
            // total width of 2000 and a tile width of 800, X goes 0, 800, 1600, then 2400 ≥ 2000,
            // so X returns to the left edge and Y moves down one tile height.
            this._currRec.X += this._currRec.Width;

            if (this._currRec.X >= this._totalRec.Right)
            {
                this._currRec.X = this._totalRec.X;
                this._currRec.Y += this._currRec.Height;
            }
            // Returns false after the last tile so the caller stops asking for pages.
            return this.HasMore;
        }

        /// <summary>
        /// Gets whether renderer has more pages
        /// </summary>
        public override bool HasMore
        {
            get
            {
                if (!this.Initialized)
                    throw new InvalidOperationException("Cannot get whether renderer has more pages before initializing object first!");

                return this._currPage < this._totalPages;
            }
        }

        /// <summary>
        /// Gets renderable object.
        /// </summary>
        public PageDocument Renderable
        {
            get { return (base.Renderable as PageDocument); }
        }

        /// <summary>
        /// Reset rendered.
        /// </summary>
        public override void Reset()
        {
            // Clears every piece of layout state before rebuilding it from the current renderable.
            this._elements = null;
            this._totalRec = Rectangle.Empty;
            this._currRec = Rectangle.Empty;
            this._totalPages = -1;
            this._currPage = -1;
            this._sizeSettings = null;

            this.FetchElements(this.Renderable);

            if (this._elements == null)
                return;

            if (this.Renderable is QuestionDocument)
                this._edges = (this.Renderable as QuestionDocument).CreateVisualEdges();

            // Margins in screen pixels, used only to shrink the print area below.
            int top = PageSizeSettings.PixelsInHundInchRound(this.TopMargin, Win32GDI.GetScreenDPI());
            int left = PageSizeSettings.PixelsInHundInchRound(this.LeftMargin, Win32GDI.GetScreenDPI());
            int right = PageSizeSettings.PixelsInHundInchRound(this.RightMargin, Win32GDI.GetScreenDPI());
            int bottom = PageSizeSettings.PixelsInHundInchRound(this.BottomMargin, Win32GDI.GetScreenDPI());
            Size totalSize = PageSizeSettings.PixelsInHundInchRound(NetSize, Win32GDI.GetScreenDPI());

            // Default area is the printable size at the origin, replaced when size settings are
            // present.
            this._totalRec = new Rectangle(Point.Empty, totalSize);

            if (this._sizeSettings != null)
            {
                this._totalRec = this._sizeSettings.GetPrintRect(Renderable.CanvasMargin);
                // When neither fit-to-page nor auto size is set, the margins are cut from the
                // print rectangle; for example, left 50 and right 50 turn a width of 1000 into 900
                // starting at X + 50.
                if (!PrintingSystem.FitToPage && !_sizeSettings.AutoSize)
                {
                    _totalRec.X += left;
                    _totalRec.Y += top;
                    _totalRec.Width -= left + right;
                    _totalRec.Height -= top + bottom;
                }
            }

            // The first tile starts at the print area's corner and is one printable area in size.
            this._currRec = new Rectangle(this._totalRec.Location, totalSize);

            // Pages are columns times rows, each rounded up; a 2000x2500 area with 800x1000 tiles
            // gives 3 * 3 = 9 pages.
            this._totalPages =
                (int)Math.Ceiling((float)this._totalRec.Width / (float)totalSize.Width) * (int)Math.Ceiling((float)this._totalRec.Height / (float)totalSize.Height);

            if (this.PrintingSystem.FitToPage)
            {
                // Fit-to-page scales the page rectangle into the printable size less one pixel
                // each way, then prints the whole area as a single tile on one page.
                this._zoomFactor = FitTo(this._sizeSettings.RectangleInPixels.Size, totalSize - new Size(1, 1));

                this._currRec = this._totalRec;
                this._totalPages = 1;
            }
            // Printing starts at the first page, and the base reset runs last, after the layout is
            // ready.
            this._currPage = 0;
            base.Reset();
        }
    }
}
