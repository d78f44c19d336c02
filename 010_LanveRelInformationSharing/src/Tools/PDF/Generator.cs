/*
 * Exports selected pages to a PDF file through a DocumentCreator configured with the resolution
 * and file name from the export arguments. Generate() walks the selected pages in order. For each
 * page it adds a PDF page with the page rectangle, theme background and title. It then renders
 * every element container on that page to a bitmap and places it at the element's location, with a
 * bookmark title for some element types. The file is saved once, after all pages are done.
 */
using System;
using System.Drawing;
using System.Linq;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.AES.IntelliTheme;

namespace LanveRel.InformationSharing.Tools.PDF
{
    public class Generator
    {
        private ExportToPdfViewArgs _args;
        private DocumentCreator _creator;

        private Generator()
        {
            _creator = new DocumentCreator();
        }
        public Generator(ExportToPdfViewArgs args) : this()
        {
            Args = args;
            _creator.Dpi = args.Resolution;
            _creator.FilePath = args.FileName;
        }

        public ExportToPdfViewArgs Args { get { return _args; } private set { _args = value; } }

        /// <summary>
        /// Only pivot, chart and indicator elements get a bookmark, named by their title. Every
        /// other element gets an empty string.
        /// </summary>
        private string GetBookmarkTitle(ElementDocument element)
        {
            if (element is PivotDocument || element is ChartDocument || element is IndicatorDocument)
            {
                return element.Title;
            }
            return string.Empty;
        }

        /// <summary>
        /// Uses the theme's PageBackground main colour when the page is themed, and white
        /// otherwise.
        /// </summary>
        private Color GetBackground(PageDocument page)
        {
            if (page is IThemed)
            {
                return (page as IThemed).Theme.GetColorDef(ThemeBodyColorDefs.PageBackground).MainColor;
            }
            return Color.White;
        }

        private void Generate(PageDocument pageDocument)
        {
            _creator.AddPage(pageDocument.SizeSettings.RectangleInPixels.X,
                             pageDocument.SizeSettings.RectangleInPixels.Y,
                             pageDocument.SizeSettings.RectangleInPixels.Width,
                             pageDocument.SizeSettings.RectangleInPixels.Height,
                             GetBackground(pageDocument), pageDocument.Title);

            GenerateElements(pageDocument);
        }

        private void GenerateElements(PageDocument pageDocument)
        {
            // Stays null for unthemed pages; that null is then passed to RenderToBitmap.
            Theme theme = null;
            if (pageDocument is IThemed)
            {
                theme = (pageDocument as IThemed).Theme;
            }
           var elementDocuments = pageDocument.Children.GetDocuments<ElementDocument>();
            // Visual elements are created only when the page has none yet and has element
            // documents, so each VisualHost exists before it is collected below.
            if (!pageDocument.Visual.HasElements && elementDocuments.Count > 0)
            {
                pageDocument.Visual.CreateElements();
            }
            
            var elements = new GraphicElementsCollection(elementDocuments.Count);
            elementDocuments.ForEach(ed => { elements.Add(ed.VisualHost as GraphicElementContainer); });
            for (int i = 0; i < elements.Count; i++)
            {
                // Each container's document is looked up again by its EID. The whole collection is
                // passed along with each single element.
                Generate(pageDocument.Children.GetDocument<ElementDocument>(elements[i].EID), elements, elements[i], theme);
            }
        }

        private void Generate(ElementDocument elementDocument, GraphicElementsCollection graphicElements, Ilmnt element, Theme theme)
        {
            // Elements whose document is not found, or that have no View, are skipped and add
            // nothing to the page.
            if (elementDocument == null || elementDocument.View == null)
            {
                return;
            }
            // The rendered bitmap's own width and height set its size in the PDF. The using block
            // disposes the image after it has been added.
            using (Image img = (element as GraphicElementContainer).RenderToBitmap(graphicElements,theme))
            {
                _creator.Add(img as Bitmap, elementDocument.Location.X, elementDocument.Location.Y, img.Width, img.Height, GetBookmarkTitle(elementDocument));
            }
        }
        /// <summary>
        /// Entry point. Pages are added in SelectedPages order, then Save writes the file once.
        /// </summary>
        public void Generate()
        {
            _args.SelectedPages.ForEach(p => { Generate(p); });
            Save();
        }

        private void Save()
        {
            _creator.Save();
        }
    }
}
