/*
 * Drives a print preview from a tool bar: printing through the print dialog, editing margins and
 * orientation in the page setup dialog, and choosing a zoom. The host sets Document,
 * PreviewControl and FormManagement. Each tool bar action stores its settings in the form
 * management extras, and loadDefaults applies them to the document and the preview. Preview,
 * document and form management are each checked for null before use, except in loadDefaults, which
 * throws when form management or the document is missing.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.Printing;

namespace LanveRel.InformationSharing.Printing
{
    /// <summary>
    /// Tool bar of the Prism print preview: prints the document, opens the page setup and sets the
    /// zoom of the preview control. The page settings and the zoom are kept in the form management
    /// control's extras (LeftMargin, RightMargin, TopMargin, BottomMargin, IsLandscape, Zoom,
    /// ZoomFit) and read back by loadDefaults.
    /// </summary>
    public class ucPrintBar : UserControl
    {
        /// <summary>
        /// Choosing this item turns on the preview's AutoZoom instead of a fixed percentage.
        /// </summary>
        private const string FitZoom = "Fit";

        private readonly ToolStrip _bar = new ToolStrip();
        private readonly ToolStripButton _print = new ToolStripButton("Print");
        private readonly ToolStripButton _properties = new ToolStripButton("Page Setup");
        private readonly ToolStripComboBox _zoom = new ToolStripComboBox();
        private PrintDocument _document;
        private PrintPreviewControl _preview;
        private ucFormManagement _formManagement;

        /// <summary>Raised after the page setup changed the document's page settings.</summary>
        public event printPropertiesChanged PrintPropertiesChanged;

        public ucPrintBar()
        {
            // SetZoom parses every entry except Fit as a percentage.
            _zoom.Items.AddRange(new object[] { FitZoom, "25%", "50%", "75%", "100%", "150%", "200%" });
            _zoom.DropDownStyle = ComboBoxStyle.DropDownList;
            // This also fires when loadDefaults selects Fit, which stores ZoomFit again.
            _zoom.SelectedIndexChanged += (s, e) => SetZoom();
            _print.Click += (s, e) => PrintDocument();
            _properties.Click += (s, e) => ShowPageSetup();
            _bar.Items.AddRange(new ToolStripItem[] { _print, _properties, new ToolStripSeparator(), new ToolStripLabel("Zoom"), _zoom });
            _bar.Dock = DockStyle.Fill;
            Controls.Add(_bar);
        }

        public PrintDocument Document
        {
            get { return _document; }
            set
            {
                _document = value;
                // Setting PreviewControl later does not attach the document, so the preview has to
                // be set before the document.
                if (_preview != null)
                    _preview.Document = value;
            }
        }

        public PrintPreviewControl PreviewControl
        {
            get { return _preview; }
            set { _preview = value; }
        }

        public ucFormManagement FormManagement
        {
            get { return _formManagement; }
            set { _formManagement = value; }
        }

        /// <summary>The preview zoom as a fraction (1 is 100%); 0 when there is no preview.</summary>
        public double Zoom
        {
            get { return _preview != null ? _preview.Zoom : 0; }
            set
            {
                // Values of zero or less are ignored. AutoZoom is turned off first, because while
                // it is on the preview computes its own zoom.
                if (_preview == null || value <= 0)
                    return;
                _preview.AutoZoom = false;
                _preview.Zoom = value;
            }
        }

        /// <summary>
        /// Applies the stored margins (hundredths of an inch, 50 by default), orientation and zoom
        /// to the document and the preview.
        /// </summary>
        public void loadDefaults()
        {
            if (_formManagement == null)
                throw new InvalidOperationException("No form management user control set.");
            if (_document == null)
                throw new InvalidOperationException("No print document set.");

            var extras = _formManagement.Extras;
            // Without extras the document keeps its current page settings and the zoom is left
            // alone.
            if (extras == null)
                return;
            int lm = ExtraInt("LeftMargin", 50), rm = ExtraInt("RightMargin", 50);
            int tm = ExtraInt("TopMargin", 50), bm = ExtraInt("BottomMargin", 50);
            // Margins takes left, right, top and bottom in that order, in hundredths of an inch.
            _document.DefaultPageSettings.Margins = new Margins(lm, rm, tm, bm);
            // With no IsLandscape entry the page is portrait.
            _document.DefaultPageSettings.Landscape = extras.ContainsKey("IsLandscape") && Convert.ToBoolean(extras["IsLandscape"]);

            // ZoomFit takes precedence over Zoom. Setting Zoom directly does not change the
            // combo's selection.
            if (extras.ContainsKey("ZoomFit") && Convert.ToBoolean(extras["ZoomFit"]))
                _zoom.SelectedItem = FitZoom;
            else if (extras.ContainsKey("Zoom"))
                Zoom = Convert.ToDouble(extras["Zoom"]);
        }

        private int ExtraInt(string name, int defaultValue)
        {
            var extras = _formManagement.Extras;
            // A stored 75 returns 75, and a missing name returns the default.
            return extras.ContainsKey(name) ? Convert.ToInt32(extras[name]) : defaultValue;
        }

        private void SetZoom()
        {
            if (_preview == null || _zoom.SelectedItem == null)
                return;
            string text = _zoom.SelectedItem.ToString();
            if (text == FitZoom)
            {
                _preview.AutoZoom = true;
                if (_formManagement != null)
                    _formManagement.addExtra("ZoomFit", true);
                return;
            }
            // "150%" becomes 150 / 100 = 1.5.
            double zoom = Convert.ToDouble(text.TrimEnd('%')) / 100;
            Zoom = zoom;
            if (_formManagement != null)
            {
                // ZoomFit is stored as false so loadDefaults falls through to the stored Zoom.
                _formManagement.addExtra("ZoomFit", false);
                _formManagement.addExtra("Zoom", zoom);
            }
        }

        private void PrintDocument()
        {
            if (_document == null)
                return;
            // UseEXDialog requests the newer Windows print dialog; the document is printed only on
            // OK.
            using (var dialog = new PrintDialog { Document = _document, UseEXDialog = true })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    _document.Print();
            }
        }

        private void ShowPageSetup()
        {
            if (_document == null)
                return;
            using (var dialog = new PageSetupDialog { Document = _document })
            {
                // On Cancel nothing is stored and no event is raised.
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
            }
            // The page setup dialog wrote its choices into the document's DefaultPageSettings,
            // which are read back here in the same units loadDefaults uses.
            var settings = _document.DefaultPageSettings;
            if (_formManagement != null)
            {
                _formManagement.addExtra("LeftMargin", settings.Margins.Left);
                _formManagement.addExtra("RightMargin", settings.Margins.Right);
                _formManagement.addExtra("TopMargin", settings.Margins.Top);
                _formManagement.addExtra("BottomMargin", settings.Margins.Bottom);
                _formManagement.addExtra("IsLandscape", settings.Landscape);
            }
            // Raised after every accepted page setup, even when no form management is set.
            PrintPropertiesChanged?.Invoke();
        }
    }
}
