using System.Drawing.Printing;
using System.Drawing;

namespace LanveRel.Visualization.Canvas.Printing
{
    /// <summary>
    /// Print controller that requests high printer resolution for every page.
    /// </summary>
    public class PsmPrintController : StandardPrintController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PsmPrintController"/> class.
        /// </summary>
        public PsmPrintController()
        {
        }

        /// <summary>
        /// When overridden in a derived class, completes the control sequence that determines when and how to print a page of a document.
        /// </summary>
        /// <param name="document">The <see cref="T:System.Drawing.Printing.PrintDocument"/> that is printing the page.</param>
        /// <param name="e">A <see cref="T:System.Drawing.Printing.PrintPageEventArgs"/> that provides data for the <see cref="E:System.Drawing.Printing.PrintDocument.EndPage"/> event.</param>
        public override void OnEndPage(PrintDocument document, PrintPageEventArgs e)
        {
            // Only OnStartPage adds behavior. This and the other overrides forward to the base
            // unchanged.
            base.OnEndPage(document, e);
        }

        /// <summary>
        /// When overridden in a derived class, completes the control sequence that determines when and how to print a document.
        /// </summary>
        /// <param name="document">The <see cref="T:System.Drawing.Printing.PrintDocument"/> that is printing the document.</param>
        /// <param name="e">A <see cref="T:System.Drawing.Printing.PrintEventArgs"/> that provides data for the <see cref="E:System.Drawing.Printing.PrintDocument.EndPrint"/> event.</param>
        public override void OnEndPrint(PrintDocument document, PrintEventArgs e)
        {
            base.OnEndPrint(document, e);
        }

        /// <summary>
        /// When overridden in a derived class, begins the control sequence that determines when and how to print a page in a document.
        /// </summary>
        /// <param name="document">The <see cref="T:System.Drawing.Printing.PrintDocument"/> that is printing the page.</param>
        /// <param name="e">A <see cref="T:System.Drawing.Printing.PrintPageEventArgs"/> that provides data for the <see cref="E:System.Drawing.Printing.PrintDocument.BeginPage"/> event.</param>
        /// <returns>
        /// A <see cref="T:System.Drawing.Graphics"/> object, or null for no preview.
        /// </returns>
        public override Graphics OnStartPage(PrintDocument document, PrintPageEventArgs e)
        {
            // Runs for every page, before the base call that applies e.PageSettings to the printer
            // and creates the page Graphics. Set afterwards, this page would print with the
            // earlier resolution.
            e.PageSettings.PrinterResolution.Kind = PrinterResolutionKind.High;
            Graphics g;

            // The base Graphics is returned as is, so drawing goes straight to the printer page.
            g = base.OnStartPage(document, e);

            return g;
        }

        /// <summary>
        /// When overridden in a derived class, begins the control sequence that determines when and how to print a document.
        /// </summary>
        /// <param name="document">The <see cref="T:System.Drawing.Printing.PrintDocument"/> that is printing the document.</param>
        /// <param name="e">A <see cref="T:System.Drawing.Printing.PrintEventArgs"/> that provides data for the <see cref="E:System.Drawing.Printing.PrintDocument.BeginPrint"/> event.</param>
        public override void OnStartPrint(PrintDocument document, PrintEventArgs e)
        {
            base.OnStartPrint(document, e);
        }
    }
}
