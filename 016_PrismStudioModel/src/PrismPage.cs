using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Tools.PDF;
using LanveRel.IntelliAppServices;
using Prism.Runtime.Base.Exceptions;

namespace Prism.StudioModel {
    /// <summary>
    /// A PrismPage is a node in a PrismDocument. It corresponds to a sheet.
    /// It has a title, an ID property, and a collection of PrismWidgets.
    /// </summary>
    public sealed class PrismPage : ModelWrapBase<SheetDocument> {
        // Content of the page
        private List<PrismWidget> _widgets = new List<PrismWidget>();

        internal PrismPage(SheetDocument sheet)
            : base(sheet) {
            PrismNullArgumentException.VerifyNotNull(sheet, "sheet");
            // Only children that implement IWidget become widgets, one wrapper each, in child
            // order, created through the factory.
            foreach(var iwidget in sheet.Children.OfType<IWidget>()) {
                _widgets.Add(PrismWidgetFactory.Create(iwidget));
            }
        }

        /// <summary>
        /// The collection of widgets.
        /// </summary>
        public IEnumerable<PrismWidget> Widgets {
            get {
                VerifyNotDisposed();
                // The live internal list is returned; callers can cast it back and change it.
                return _widgets;
            }
        }

        /// <summary>
        /// The ID of the page.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">Calling Dispose has already been called.</exception>
        public string ID {
            get {
                VerifyNotDisposed();
                return UnderlyingModel.DID;
            }
        }

        /// <summary>
        /// The title of the page.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">Calling Dispose has already been called.</exception>
        public string Title {
            get {
                VerifyNotDisposed();
                return UnderlyingModel.Title;
            }
        }

        /// <summary>
        /// Updates the UI elements so we don't timeout waiting for something and so we don't rely
        /// on a background thread to process a render pass.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">Calling Dispose has already been called.</exception>
        internal override void UpdateUI() {
            VerifyNotDisposed();
            ((Form)UnderlyingModel.GetEnvironment().GetEnvironmentWindow()).Refresh(); //Force rerender for Exchange Data(otherwise queries might timeout)
            Application.DoEvents();
        }

        /// <summary>
        /// Refreshes the page by regenerating all source queries for each project
        /// and related child object in this PrismDocument.
        /// </summary>
        /// <exception cref="System.ObjectDisposedException">Calling Dispose has already been called.</exception>
        public void Refresh() {
            VerifyNotDisposed();
            // The refresh command is run on this sheet only, then the UI is updated so the
            // regenerated queries render.
            UnderlyingModel.CreateContextCommand("IntelliApp_RefreshElement").Execute();
            UpdateUI();
        }

        /// <summary>
        /// Exports this page to PDF
        /// </summary>
        /// <param name="filename">Name of the file.</param>
        /// <exception cref="System.ObjectDisposedException">Calling Dispose has already been called.</exception>
        /// <exception cref="PrismNullArgumentException"><paramref name="filename"/> is not specified</exception>
        public void SaveAsPdf(string filename) {
            VerifyNotDisposed();
            PrismNullArgumentException.VerifyNotNullOrEmpty(filename, "filename");
            // Export runs against the parent document, with only this sheet selected, so the PDF
            // contains just this page.
            var args = new ExportToPdfViewArgs(UnderlyingModel.ParentPrismDocument, false);
            args.FileName = filename;
            args.SelectedPages = new List<PageDocument>();
            args.SelectedPages.Add(UnderlyingModel);
            new Generator(args).Generate();
        }

        /// <summary>
        /// Dispose of the page and its widgets.
        /// </summary>
        public override void Dispose() {
            if (IsDisposed)
                return;
            // Each widget is disposed before the list is set to null; a second Dispose returns
            // early on IsDisposed.
            _widgets.ForEach(w=>w.Dispose());
            _widgets=null;
            base.Dispose();
        }
    }
}
