using System;
using System.Drawing.Printing;
using LanveRel.Visualization.Canvas.Printing;
using Prism.Runtime.AES.Host;

namespace LanveRel.InformationSharing.Printing
{
    /// <summary>
    /// Class that extend <see cref="PrintingSystem"/> to be able to print 
    /// different types of documents assembled in one <see cref="PrintDocument"/>.
    /// </summary>
    public class PrintingManger:PrintingSystem
    {
        /// <summary>
        /// Sheets already printed from the current document; 0 means the next call starts a new
        /// document.
        /// </summary>
        int oCurrentSubPage;
        IIteratedRenderer oCurrentDocumentRenderer;
        /// <summary>
        /// Default class constructor
        /// </summary>
        public PrintingManger():base()
        {
        }
        /// <summary>
        /// Constructor that accepts <see cref="IPrintable"/> element to print
        /// </summary>
        /// <param name="printable">Object to be printed</param>
        public PrintingManger(IPrintable printable):base(printable)
        {
        }
        /// <summary>
        /// Constructor that accepts <see cref="System.Xml.XmlTextReader"/> element to
        /// be printed
        /// </summary>
        public PrintingManger(System.Xml.XmlTextReader reader)
            : base(reader)
        { 
        }

        /// <summary>
        /// Sets new behaviour for starting of the printing
        /// </summary>
        /// <param name="sender"><see cref="Object"/>Event sender</param>
        /// <param name="e"><see cref="PrintEventArgs"></see>Print event parameters</param>
        protected override void oPrintDocument_BeginPrint(object sender, PrintEventArgs e)
        {
            // Counters are cleared after the base setup so each job starts at the first document.
            base.oPrintDocument_BeginPrint(sender, e);
            oCurrentSubPage = 0;
            oCurrentDocumentRenderer = null;
        }
        /// <summary>
        /// Sets new behaviour for printing of the page
        /// </summary>
        /// <param name="sender"><see cref="Object"/>Event sender</param>
        /// <param name="e"><see cref="PrintPageEventArgs"></see>Print event parameters</param>
        public override void oPrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            NumberOfItems++;
            // CurrntPage indexes documents in DidsToPrint, not sheets.
            if (CurrntPage < DidsToPrint.Length)
            {
                // FromPage and ToPage are 1-based and count documents; documents outside the range
                // are skipped before printing.
                while (e.PageSettings.PrinterSettings.PrintRange == PrintRange.SomePages && CurrntPage < DidsToPrint.Length &&
                    (CurrntPage < e.PageSettings.PrinterSettings.FromPage - 1 || CurrntPage > e.PageSettings.PrinterSettings.ToPage - 1))
                {
                    CurrntPage++;
                }
                if (CurrntPage >= DidsToPrint.Length)
                {
                    e.HasMorePages = false;
                    return;
                }
                // A renderer is fetched only at a document's first sheet and reused for its
                // remaining sheets.
                if (oCurrentSubPage == 0)
                {
                    IRenderable doc = ((IHierarchy)PrintableElement).GetEnvironment().RDT.GetDocument(DidsToPrint[CurrntPage]) as IRenderable;
                    oCurrentDocumentRenderer = doc.Renderer;
                }

                oCurrentDocumentRenderer.Render(e.Graphics);
                oCurrentSubPage++;

                // When the renderer has no more sheets, move on to the next document.
                if (!oCurrentDocumentRenderer.MoveNext())
                {
                    CurrntPage++;
                    oCurrentSubPage = 0;
                }
                // End the job once the range's last document is done, even if more documents
                // follow.
                if (e.PageSettings.PrinterSettings.PrintRange == PrintRange.SomePages &&
                    CurrntPage > e.PageSettings.PrinterSettings.ToPage - 1)
                {
                    e.HasMorePages = false;
                    return;
                }
                if (CurrntPage < DidsToPrint.Length)
                {
                    e.HasMorePages = true;
                }
                else
                {
                    e.HasMorePages = false;
                }
            }
            else
            {
                e.HasMorePages = false;
            }
        }
    }
}
