/*
 * Abstract base that owns a PrintDocument and keeps page settings (paper, margins, orientation)
 * for printing, previewing and saving. The parameterless constructor reads the default printer's
 * paper size, falling back to A4 defaults, then copies margins and orientation into the document
 * and subscribes the PrintPage and BeginPrint handlers. Subclasses draw pages in the abstract
 * PrintPage handler, and BeginPrint resets the page counters before each run. Print and
 * PrintPreview store the ids to render, then hand the document to a dialog. Serialize and
 * Deserialize store settings as attributes of one element, and the XmlTextReader constructor loads
 * them before pushing them into the document.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;
using LanveRel.Visualization;
using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.Visualization.Canvas.Printing
{
	public abstract class PrintingSystem : IPrintingSystem, System.IDisposable
	{
        /// <summary>
        /// Element name written by Serialize and looked for by Deserialize.
        /// </summary>
        public const string _XmlRoot = "PS";
        private const string _XmlPrismPrintWidth = "PrintWidth";
        private const string _XmlPrismPrintHeight = "PrintHeight";
        private const string _XmlPrintMarginLeft = "PrintMarginLeft";
        private const string _XmlPrintMarginTop = "PrintMarginTop";
        private const string _XmlPrintMarginRight = "PrintMarginRight";
        private const string _XmlPrintMarginBottom = "PrintMarginBottom";
        private const string _XmlPrintLandscape = "PrintLandscape";
        private const string _XmlPrinterResolution = "PrinterResolution";
        private const string _XmlPrintPaperKind = "PrintPaperKind";
        private const string _XmlPrintPaperName = "PrintPaperName";

        /// <summary>
        /// Margins are in hundredths of an inch, the unit System.Drawing Margins use, so 21 is
        /// about 0.21 in; the values match the _Default constants below.
        /// </summary>
        private int oMarginsLeft = 21;
        private int oMarginsRight = 21;
        private int oMarginsTop = 40;
        private int oMarginsBottom = 40;
        private const int _DefaultPrintVMargin = 40;
        private const int _DefaultPrintHMargin = 21;
        /// <summary>
        /// Paper dimensions in hundredths of an inch, as PaperSize reports them; the A4 fallback
        /// below is 8.27 x 11.69 in.
        /// </summary>
        private Size oPageSize;
        private bool oPrintLandscape;
        private bool oFitToPage;
        private PaperKind oPaperKind;
        private string oPaperName;

        private IPrintable oPrintableElement;
        private PrintDocument oPrintDocument;

        /// <summary>
        /// Page and item counters, reset to zero by oPrintDocument_BeginPrint at the start of every
        /// print or preview run.
        /// </summary>
        private int oCurrntPage;
        private int oNumberOfItems;
        private int oFromPage;
        private int oToPage;
        private PrintRange oPrintRange;
        private int oNumberOfPages;
        private int oRenderdPages;
        private string[] oDidsToPrint;

        
        private const int SCREEN_DPI = 96;
		private const System.Drawing.Printing.PaperKind DEFAULT_PaperKind = PaperKind.A4;
        private const string DEFAULT_PaperName = "A4";
        private static readonly Size DEFAULT_PageSize = new Size(827,1169);

        
        /// <summary>
        /// Subscribed to PrintDocument.PrintPage in LoadProperties; each subclass draws one page
        /// per call here.
        /// </summary>
        public abstract void oPrintDocument_PrintPage(object sender, PrintPageEventArgs e);
       
		public PrintingSystem()
		{
			oPrintDocument = new PrintDocument( );

            Size lPageSize = DEFAULT_PageSize;
            string lPaperName = DEFAULT_PaperName;
            PaperKind lPaperKind = DEFAULT_PaperKind;
            // Querying page settings with no valid printer installed is skipped, leaving the A4
            // defaults; any exception while reading them also restores all three defaults
            // together.
            if (oPrintDocument.PrinterSettings.IsValid)
            {
                try
                {
                    System.Drawing.Printing.PageSettings lPageSettings = oPrintDocument.PrinterSettings.DefaultPageSettings;
                    lPageSize = new Size(lPageSettings.PaperSize.Width, lPageSettings.PaperSize.Height);
                    lPaperName = lPageSettings.PaperSize.PaperName;
                    lPaperKind = lPageSettings.PaperSize.Kind;
                }
                catch (Exception)
                {
                    lPageSize = DEFAULT_PageSize;
                    lPaperName = DEFAULT_PaperName;
                    lPaperKind = DEFAULT_PaperKind;
                }
            }
            oPageSize = lPageSize;
            oPaperName = lPaperName;
            oPaperKind = lPaperKind;
            // LoadProperties subscribes the event handlers, so it runs exactly once per instance,
            // here; each extra call would add another subscription.
            LoadProperties();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the document and handlers exist before the
        /// printable is stored.
        /// </summary>
        public PrintingSystem(IPrintable printable) : this()
        {
            oPrintableElement = printable;
        }

        public PrintingSystem(XmlTextReader reader) : this()
        {
            // Deserialize only updates fields (plus the paper size via the PaperName setter);
            // SetDocProperties then copies the loaded orientation and margins into the document,
            // which LoadProperties had filled with defaults.
            Deserialize(reader);
            SetDocProperties();
        }

        /// <summary>
        /// Reads the printer's default resolution from PrinterSettings, not the document's own
        /// DefaultPageSettings.
        /// </summary>
        public int DpiX
        { get { return oPrintDocument.PrinterSettings.DefaultPageSettings.PrinterResolution.X; } }

        public int DpiY
        { get { return oPrintDocument.PrinterSettings.DefaultPageSettings.PrinterResolution.Y; } }

        public IPrintable PrintableElement
        {
            get { return oPrintableElement; }
            set { oPrintableElement = value; }
        }

        public string[] DidsToPrint
        {
            get { return oDidsToPrint; }
            set { oDidsToPrint = value; }
        }

        public int CurrntPage
        {
            get { return oCurrntPage; }
            set { oCurrntPage = value; }
        }

        public int NumberOfItems
        {
            get { return oNumberOfItems; }
            set { oNumberOfItems = value; }
        }

        /// <summary>
		/// Return the number of pixels in screenXdpi (or screenYdpi) resolution
		/// </summary>
		/// <param name="length"></param>
		/// <returns></returns>
		public int GetScreenPixles(int length)
		{
            // Treats length as hundredths of an inch at 96 dpi, e.g. 827 -> 8.27 * 96 = 793.92,
            // rounded to 794.
            return (int)(Math.Round(length / 100.0f * SCREEN_DPI));
		}
		
		private void LoadProperties()
		{
            // At construction these properties still hold their field defaults (portrait, 21/40
            // margins).
            oPrintDocument.DefaultPageSettings.Landscape = IsLandscape;

            oPrintDocument.DefaultPageSettings.Margins.Bottom = BottomMargin;
            oPrintDocument.DefaultPageSettings.Margins.Top = TopMargin;
            oPrintDocument.DefaultPageSettings.Margins.Left = LeftMargin;
            oPrintDocument.DefaultPageSettings.Margins.Right = RightMargin;

            oPrintDocument.PrintPage += new PrintPageEventHandler(oPrintDocument_PrintPage);
            oPrintDocument.BeginPrint += new PrintEventHandler(oPrintDocument_BeginPrint);
		}

        public void SetDocProperties()
        {
            oPrintDocument.DefaultPageSettings.Landscape = IsLandscape;

            oPrintDocument.DefaultPageSettings.Margins.Bottom = BottomMargin;
            oPrintDocument.DefaultPageSettings.Margins.Top = TopMargin;
            oPrintDocument.DefaultPageSettings.Margins.Left = LeftMargin;
            oPrintDocument.DefaultPageSettings.Margins.Right = RightMargin;
            // Unlike the PaperName setter this loop has no break, so the last paper whose name
            // starts with oPaperName is assigned, and to PrinterSettings.DefaultPageSettings
            // rather than the document's DefaultPageSettings.
            foreach (PaperSize pageSize in oPrintDocument.PrinterSettings.PaperSizes)
            {
                if (pageSize.PaperName.StartsWith(oPaperName))
                {
                    oPrintDocument.PrinterSettings.DefaultPageSettings.PaperSize = pageSize;
                }
            }
        }

        protected virtual void oPrintDocument_BeginPrint(System.Object sender, System.Drawing.Printing.PrintEventArgs e)
        {
            // BeginPrint fires at the start of each Print or preview; overrides must call this
            // base version or the counters keep values from the previous run.
            oCurrntPage = 0;
            oRenderdPages = 0;
            this.NumberOfItems = 0;

        }

        /// <summary>
        /// Release unmanaged resources and perform other cleanup operations before the
        /// <see cref="PrintingSystem"/> is reclaimed by garbage collection.
        /// </summary>
        public void Dispose()
        {
            if (oPrintDocument != null)
            {
                // New delegates built from the same target and method compare equal, so these
                // removals undo the subscriptions made in LoadProperties.
                oPrintDocument.PrintPage -= new PrintPageEventHandler(oPrintDocument_PrintPage);
                oPrintDocument.BeginPrint -= new PrintEventHandler(oPrintDocument_BeginPrint);
                oPrintDocument.Dispose();
                // Nulling the document makes a second Dispose call skip this block; IsValid then
                // returns false.
                oPrintDocument = null;
            }
            oPrintableElement = null;
        }

        private int RenderDid(string did)
        {
            return 0;
        }

        public PaperKind PrintPaperKind
        {
            get { return oPaperKind; }
            set { oPaperKind = value; }
        }

        public string PaperName
        {
            get { return oPaperName; }
            set
            {
                oPaperName = value;
                // Picks the first paper whose name starts with the value and stops; if none
                // matches, the name is still stored but the document's paper is left unchanged.
                foreach (PaperSize lPageSize in oPrintDocument.PrinterSettings.PaperSizes)
                {
                    if (lPageSize.PaperName.StartsWith(value))
                    {
                        oPrintDocument.DefaultPageSettings.PaperSize = lPageSize;
                        break;
                    }
                }
            }
        }

        public Size PageSize
		{
            get { return oPageSize; }
			set
			{
                oPageSize = value;
                // The stored size is always kept, but the document is only updated when a valid
                // printer exists and the size differs from the printer's default paper.
                if (oPrintDocument.PrinterSettings.IsValid)
                {
                    if (oPrintDocument.PrinterSettings.DefaultPageSettings.PaperSize.Width != value.Width ||
                        oPrintDocument.PrinterSettings.DefaultPageSettings.PaperSize.Height != value.Height)
                    {
                        PaperSize lBestSize = null;
                        foreach (PaperSize lPageSize in oPrintDocument.PrinterSettings.PaperSizes)
                        {
                            // The first listed paper is the fallback; any paper named "Custom..."
                            // replaces it, the last one listed winning, and only its name is
                            // reused with the requested width and height, e.g. 850 x 1100.
                            if (lBestSize == null)
                                lBestSize = lPageSize;
                            if (lPageSize.PaperName.StartsWith("Custom"))
                            {
                                lBestSize = lPageSize;
                            }
                        }
                        oPrintDocument.DefaultPageSettings.PaperSize = new PaperSize(lBestSize.PaperName, value.Width,
                        value.Height);
                    }
                }
			}
		}

        public Size PrintableSize
		{
			get
			{
                // Page size minus margins, at least 50 per side; with A4 defaults 827-21-21 = 785
                // wide and 1169-40-40 = 1089 high. Orientation is not applied, so width stays the
                // paper's short side.
                return new Size(Math.Max(50, PageSize.Width - LeftMargin - RightMargin),
                    Math.Max(50, PageSize.Height - TopMargin - BottomMargin));
			}
		}

		public int TopMargin
		{
            get { return oMarginsTop; }
			// Margin and orientation setters only store the value; the document sees it after the
			// next SetDocProperties call.
			set
			{
				oMarginsTop = value;
			} 
		}

        public int LeftMargin
		{
			get
			{
				return oMarginsLeft;
			} 
			set
			{
				oMarginsLeft = value;
			} 
		}

        public int BottomMargin
        {
            get { return oMarginsBottom; }
            set
            {
                oMarginsBottom = value;
            }
        }

        public int RightMargin
        {
            get { return oMarginsRight; }
            set
            {
                oMarginsRight = value;
            }
        }

        public bool IsLandscape
        {
            get { return oPrintLandscape; }
            set { oPrintLandscape = value; }
        }

        public bool FitToPage
        {
            get { return oFitToPage; }
            set { oFitToPage = value; }
        }

        public bool IsValid
        {
            get
            {
                // False after Dispose or when no valid printer is configured.
                return oPrintDocument != null && oPrintDocument.PrinterSettings.IsValid;
            }
        }

        public void Print(string[] dids)
        {
            // oNumberOfPages takes the number of ids passed in, and the ids are kept for the
            // PrintPage handler.
            oNumberOfPages = dids.Length;
            oDidsToPrint = dids;
           
            PrintDialog dlg = new PrintDialog();

            dlg.Document = oPrintDocument;

            // The dialog offers page ranges, the current page and print-to-file, but not printing
            // a selection.
            dlg.AllowSomePages = true;
            dlg.AllowPrintToFile = true;
            dlg.AllowSelection = false;
            dlg.AllowCurrentPage = true;

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // Printing happens only after the user confirms, through the
                    // PsmPrintController; any exception from printing is reported in a message
                    // box, not rethrown.
                    oPrintDocument.PrintController = new PsmPrintController();
                    oPrintDocument.Print();
                }
                catch
                {
                    System.Windows.Forms.MessageBox.Show("Error printing document, Please check that you have a printer installed.",
                        "Printing error!");
                }
            }

        }

        public void PrintPreview(string[] dids)
        {
            this.oDidsToPrint = dids;
            this.oNumberOfPages = dids.Length;
            // The preview controller renders pages into images for the PrintPreview form instead
            // of sending them to a printer.
            oPrintDocument.PrintController = new PreviewPrintController();
            PrintPreview preview = new PrintPreview(oPrintableElement);
            preview.Document = oPrintDocument;
            // ShowDialog is modal, so the form is disposed only after the user closes it.
            preview.ShowDialog();
            preview.Dispose();
        }

        public void ShowPageProperties()
        {
            PrintPreview preview = new PrintPreview(oPrintableElement);
            preview.Document = oPrintDocument;
            // Opens the form's page properties view on the same document, so changes there act on
            // the PrintDocument that later prints.
            preview.ShowPrintPropertiesPage();
        }

        public void Serialize(XmlTextWriter writer)
        {
            PrismNullArgumentException.VerifyNotNull(writer, "writer");
            
            writer.WriteStartElement(_XmlRoot);
            // Width and height are written here but Deserialize does not read them back; on load
            // PageSize keeps the value found by the constructor.
            writer.WriteAttributeString(_XmlPrismPrintHeight, PageSize.Height.ToString());
            writer.WriteAttributeString(_XmlPrismPrintWidth, PageSize.Width.ToString());
            writer.WriteAttributeString(_XmlPrintMarginLeft, LeftMargin.ToString());
            writer.WriteAttributeString(_XmlPrintMarginTop, TopMargin.ToString());
            writer.WriteAttributeString(_XmlPrintMarginRight, RightMargin.ToString());
            writer.WriteAttributeString(_XmlPrintMarginBottom, BottomMargin.ToString());
            // bool.ToString writes "True"/"False", which bool.Parse in Deserialize accepts.
            writer.WriteAttributeString(_XmlPrintLandscape, IsLandscape.ToString());
            // PaperKind is stored as its integer enum value and cast back on load.
            writer.WriteAttributeString(_XmlPrintPaperKind, ((int)PrintPaperKind).ToString());
            writer.WriteAttributeString(_XmlPrintPaperName, PaperName);
            writer.WriteEndElement();
        }
        
        public void Deserialize(XmlTextReader reader)
        {
            PrismNullArgumentException.VerifyNotNull(reader, "reader");
            // Accepts a reader on the PS element, or on any element carrying PrintLandscape; in
            // the second case MoveToAttribute leaves the reader on that attribute.
            if (reader.Name.Equals(_XmlRoot) || reader.MoveToAttribute(_XmlPrintLandscape))
            {
                // A missing attribute gives null from GetAttribute, which makes int.Parse or
                // bool.Parse throw, so every attribute Serialize writes is expected.
                IsLandscape = bool.Parse(reader.GetAttribute(_XmlPrintLandscape));
                TopMargin = int.Parse(reader.GetAttribute(_XmlPrintMarginTop));
                BottomMargin = int.Parse(reader.GetAttribute(_XmlPrintMarginBottom));
                LeftMargin = int.Parse(reader.GetAttribute(_XmlPrintMarginLeft));
                RightMargin = int.Parse(reader.GetAttribute(_XmlPrintMarginRight));
                PrintPaperKind = (PaperKind) int.Parse(reader.GetAttribute(_XmlPrintPaperKind));
                // Goes through the PaperName setter, which also applies the matching printer paper
                // to the document.
                PaperName = reader.GetAttribute(_XmlPrintPaperName);
                // Advances past the element so the caller continues after it.
                reader.Read();
            }
            else
            {
                // Otherwise looks one node ahead for the PS element; if that node is not PS,
                // nothing is loaded and the reader stays one node further on.
                reader.Read();
                if (reader.Name.Equals(_XmlRoot))
                {
                    IsLandscape = bool.Parse(reader.GetAttribute(_XmlPrintLandscape));
                    TopMargin = int.Parse(reader.GetAttribute(_XmlPrintMarginTop));
                    BottomMargin = int.Parse(reader.GetAttribute(_XmlPrintMarginBottom));
                    LeftMargin = int.Parse(reader.GetAttribute(_XmlPrintMarginLeft));
                    RightMargin = int.Parse(reader.GetAttribute(_XmlPrintMarginRight));
                    PrintPaperKind = (PaperKind)int.Parse(reader.GetAttribute(_XmlPrintPaperKind));
                    PaperName = reader.GetAttribute(_XmlPrintPaperName);
                    reader.Read();
                }
            }
        }
	}
}
