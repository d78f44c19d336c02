/*
 * Exercises DocumentCreator: pages are added, bitmaps are placed on the current page with a title,
 * and Save writes the file at FilePath. The first test scans the saved bytes for the page box, an
 * image object and an outline tree. The second shows that adding an element before any page throws
 * InvalidOperationException.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using LanveRel.InformationSharing.Tools.PDF;
using Xunit;

namespace LanveRel.InformationSharing.Tests
{
    public class PdfExportTests
    {
        // Job: export to PDF — one PDF page per Prism page, element bitmaps placed on it, bookmarks kept.
        [Fact]
        public void DocumentCreator_WritesPagesImagesAndBookmarks()
        {
            // A GUID name keeps runs apart, and the finally block deletes the file whether or not
            // the asserts pass.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pdf");
            try
            {
                var creator = new DocumentCreator { Dpi = 96, FilePath = path };
                // Adds a 960x480 pixel page at 0,0 with a white background, titled for its
                // bookmark.
                creator.AddPage(0, 0, 960, 480, Color.White, "Sales page");
                using (var bmp = new Bitmap(20, 10))
                {
                    // The inner using disposes the Graphics before the bitmap is passed to Add.
                    using (var g = Graphics.FromImage(bmp)) g.Clear(Color.Red);
                    creator.Add(bmp, 100, 50, 20, 10, "Revenue chart");
                }
                creator.Save();

                // ASCII decoding is enough to find the PDF's textual keywords, and binary stream
                // bytes just become noise.
                string pdf = Encoding.ASCII.GetString(File.ReadAllBytes(path));
                Assert.StartsWith("%PDF", pdf);
                Assert.Contains("/MediaBox[0 0 720 360]", pdf);   // 960x480 px at 96 dpi = 720x360 pt
                Assert.Contains("/Subtype/Image", pdf);
                Assert.Contains("/Outlines", pdf);
            }
            finally
            {
                if (File.Exists(path)) File.Delete(path);
            }
        }

        [Fact]
        public void DocumentCreator_RejectsElementsBeforeAPage()
        {
            var creator = new DocumentCreator();
            using (var bmp = new Bitmap(2, 2))
                Assert.Throws<InvalidOperationException>(() => creator.Add(bmp, 0, 0, 2, 2, ""));
        }
    }
}
