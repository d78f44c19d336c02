/*
 * A preview window for an IPrintable that builds its own PrintDocument, with orientation and
 * margins taken from the printable's print manager, and shows it in a PrintPreviewControl under a
 * print bar. The document's page handler draws nothing and only counts pages until the number of
 * DidArray entries is reached. Each change reported by the print bar replaces the preview control
 * with a new one bound to the same document.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources;
using LanveRel.Visualization.Canvas.Printing;

namespace LanveRel.InformationSharing.Printing
{
    /// <summary>
    /// Prism internal print preview implementation.
    /// </summary>
    public class PrismPrintPreview : Form
    {
        private const int PRINT_DPI = 300;
        PrintPreviewControl oPreview;
        PrintDocument oPrintDocument;
        IPrintable _printable;
        /// <summary>
        /// Page count for the document, taken from DidArray; while it is 0 the page handler still
        /// produces exactly one page.
        /// </summary>
        int oNoOfItems = 0;
        int oCurrentItem;
        string[] oDidArray;
        private System.ComponentModel.IContainer components;
        private ucPrintBar ucPrintBar1;
        private ucFormManagement ucFormManagement1;

        /// <summary>
        /// Constructor that accepts <see cref="IPrintable"/> element.
        /// </summary>
        /// <param name="printable"><see cref="IPrintable"/> element.</param>
        public PrismPrintPreview(IPrintable printable)
        {
            // Null is rejected before any controls are created.
            if (printable == null)
                throw Exceptions.NullReference("printable");

            InitializeComponent();

            this.Text = BrandStringFormatter.Convert(new string[] { "{0} Print Preview", Brand.Brand_prism });

            ShowInTaskbar = false;
            _printable = printable;
            oPrintDocument = new PrintDocument();
            // Orientation and the four margins are copied once, here, onto the document's default
            // page settings.
            oPrintDocument.DefaultPageSettings.Landscape = _printable.PrintManager.IsLandscape;

            oPrintDocument.DefaultPageSettings.Margins.Bottom = _printable.PrintManager.BottomMargin;
            oPrintDocument.DefaultPageSettings.Margins.Top = _printable.PrintManager.TopMargin;
            oPrintDocument.DefaultPageSettings.Margins.Left = _printable.PrintManager.LeftMargin;
            oPrintDocument.DefaultPageSettings.Margins.Right = _printable.PrintManager.RightMargin;

            // Handlers are attached before SetDefaultProperties binds the document to a preview
            // control.
            oPrintDocument.PrintPage += new PrintPageEventHandler(oPrintDocument_PrintPage);
            oPrintDocument.BeginPrint += new PrintEventHandler(oPrintDocument_BeginPrint);
            ucPrintBar1.PrintPropertiesChanged += new printPropertiesChanged(ucPrintBar1_PrintPropertiesChanged);
            SetDefaultProperties();
        }

        /// <summary>
        /// Gets/ sets array of dids to print.
        /// </summary>
        public string[] DidArray
        {
            get { return oDidArray; }
            set
            {
                // A null value throws at value.Length, and oNoOfItems follows the new array's
                // length.
                oDidArray = value;
                oNoOfItems = value.Length;
            }
        }

        /// <summary>
        /// The counter is reset at the start of each print or preview pass so the page count starts
        /// again.
        /// </summary>
        void oPrintDocument_BeginPrint(object sender, PrintEventArgs e)
        {
            oCurrentItem = 0;
        }

        /// <summary>
        /// With three entries, the first two calls leave HasMorePages true and the third sets it
        /// false, giving three pages.
        /// </summary>
        void oPrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            oCurrentItem++;
            e.HasMorePages = oCurrentItem < oNoOfItems;
        }

        void ucPrintBar1_PrintPropertiesChanged()
        {
            // The old preview is taken off the form and a new one is built in its place.
            Controls.Remove(oPreview);
            SetDefaultProperties();
        }

        #region MyReg
        /// <summary>
        /// Any exception from printing is caught and reported in a message box instead of being
        /// passed to the caller.
        /// </summary>
        internal void Print()
        {
            try
            {
                oPrintDocument.Print();
            }
            catch
            {
                MessageBox.Show("Error printing document, Please check that you have a printer installed.", "Printing error!");
            }
        }

        /// <summary>
        /// Creates a fresh preview at zoom 1, docks it under the top-docked print bar, and gives
        /// the bar the new preview and the document before loading its defaults.
        /// </summary>
        internal void SetDefaultProperties()
        {
            oPreview = new PrintPreviewControl();
            oPreview.Document = oPrintDocument;
            ucPrintBar1.Dock = DockStyle.Top;
            oPreview.Dock = DockStyle.Fill;
            oPreview.Location = new Point(0, 25);
            oPreview.Zoom = 1;
            oPreview.Name = "preview";
            ucPrintBar1.PreviewControl = oPreview;
            Controls.Add(oPreview);
            oPreview.SendToBack();
            ucPrintBar1.Document = oPrintDocument;
            ucPrintBar1.loadDefaults();
        }

        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ucPrintBar1 = new LanveRel.InformationSharing.Printing.ucPrintBar();
            this.ucFormManagement1 = new LanveRel.Visualization.Canvas.Printing.ucFormManagement();
            this.SuspendLayout();
            // 
            // ucPrintBar1
            // 
            this.ucPrintBar1.Document = null;
            this.ucPrintBar1.FormManagement = this.ucFormManagement1;
            this.ucPrintBar1.Location = new System.Drawing.Point(0, 0);
            this.ucPrintBar1.Name = "ucPrintBar1";
            this.ucPrintBar1.PreviewControl = null;
            this.ucPrintBar1.Size = new System.Drawing.Size(869, 25);
            this.ucPrintBar1.TabIndex = 0;
            this.ucPrintBar1.Text = "ucPrintBar1";
            this.ucPrintBar1.Zoom = 0D;
            // 
            // ucFormManagement1
            // 
            this.ucFormManagement1.Extras = null;
            this.ucFormManagement1.Location = new System.Drawing.Point(32, 46);
            this.ucFormManagement1.MaximumSize = new System.Drawing.Size(1, 1);
            this.ucFormManagement1.MinimumSize = new System.Drawing.Size(1, 1);
            this.ucFormManagement1.Name = "ucFormManagement1";
            this.ucFormManagement1.NamePrepend = "";
            this.ucFormManagement1.Size = new System.Drawing.Size(1, 1);
            this.ucFormManagement1.TabIndex = 1;
            // 
            // PrismPrintPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(869, 683);
            this.Controls.Add(this.ucFormManagement1);
            this.Controls.Add(this.ucPrintBar1);
            this.Name = "PrismPrintPreview";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Print Preview";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #endregion
    }
}
