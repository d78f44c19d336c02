using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace LanveRel.InformationSharing.Tools.PDF
{
    /// <summary>
    /// Writes the PDF that Generator builds: one PDF page per Prism page, with the page background,
    /// the elements' bitmaps at their page locations, and a bookmark per titled page and element.
    /// Page coordinates are pixels at <see cref="Dpi"/> dots per inch (96 when not set).
    /// </summary>
    public class DocumentCreator
    {
        private readonly PdfDocument _document = new PdfDocument();
        private PdfPage _page;
        private XGraphics _graphics;
        private PdfOutline _pageOutline;
        private int _originX;
        private int _originY;

        public int Dpi { get; set; }

        public string FilePath { get; set; }

        private double ToPoints(int pixels)
        {
            return pixels * 72.0 / (Dpi > 0 ? Dpi : 96);
        }

        /// <summary>
        /// Starts a new page of the given pixel rectangle, filled with the background colour; a
        /// non-empty title becomes a top-level bookmark.
        /// </summary>
        public void AddPage(int x, int y, int width, int height, Color background, string title)
        {
            EndPage();
            _originX = x;
            _originY = y;
            _page = _document.AddPage();
            _page.Width = XUnit.FromPoint(ToPoints(width));
            _page.Height = XUnit.FromPoint(ToPoints(height));
            _graphics = XGraphics.FromPdfPage(_page);
            _graphics.DrawRectangle(new XSolidBrush(XColor.FromArgb(background.ToArgb())), 0, 0, ToPoints(width), ToPoints(height));
            _pageOutline = string.IsNullOrEmpty(title) ? null : _document.Outlines.Add(title, _page, true);
        }

        /// <summary>
        /// Draws a bitmap on the current page at the given pixel location and size; a non-empty
        /// bookmark is added under the page's bookmark.
        /// </summary>
        public void Add(Bitmap bitmap, int x, int y, int width, int height, string bookmark)
        {
            if (_page == null)
                throw new InvalidOperationException("AddPage must be called before elements are added.");
            if (bitmap == null)
                return;

            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                using (XImage image = XImage.FromStream(stream))
                {
                    _graphics.DrawImage(image, ToPoints(x - _originX), ToPoints(y - _originY), ToPoints(width), ToPoints(height));
                }
            }

            if (!string.IsNullOrEmpty(bookmark))
            {
                if (_pageOutline != null)
                    _pageOutline.Outlines.Add(bookmark, _page, true);
                else
                    _document.Outlines.Add(bookmark, _page, true);
            }
        }

        /// <summary>Writes the document to <see cref="FilePath"/>.</summary>
        public void Save()
        {
            EndPage();
            _document.Save(FilePath);
        }

        private void EndPage()
        {
            if (_graphics != null)
            {
                _graphics.Dispose();
                _graphics = null;
            }
        }
    }
}
