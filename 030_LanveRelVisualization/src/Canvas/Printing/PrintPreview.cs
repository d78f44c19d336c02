/*
 * Shows a print preview of an IPrintable in a WinForms PrintPreviewControl under a DotNetBar
 * toolbar, with page navigation, zoom, page layout, page setup and printing. Navigation always
 * goes through the page-number text box: the buttons write a number, its TextChanged handler
 * clamps it to 1..NumberOfItems and sets the preview's zero-based StartPage, and checkButtons then
 * enables or disables the buttons. The systemChange flag is shared by the text and zoom handlers
 * so they ignore text the code writes itself. setZoom records zoom choices in the form-management
 * control's extras, and LoadDefaults reads them back together with margins and orientation; it
 * needs that control and a print document set first.
 */
namespace LanveRel.Visualization.Canvas.Printing
{
	using System;
	using System.Drawing.Printing;
	using System.ComponentModel;
	using DevComponents.DotNetBar;
	using System.Windows.Forms;
	using DevComponents.Editors;
	using System.Drawing;
	using Prism.Runtime.Common.Controls.Forms;
	using Prism.Runtime.Base.Branding;
	using Prism.Runtime.AES.Documents;
	using Prism.Runtime.Common.Resources.Branding;
	using Prism.Runtime.AES.Commands;

	public class PrintPreview : TopLevelFormOffice
	{
		private PrintDocument oPrintDocument;
		private IPrintable oPrintable;
		private ucFormManagement ucfm;
		/// <summary>
		/// Set true around text the code writes, so the page and zoom handlers skip it; without it
		/// the page handler's own write-back would re-enter itself.
		/// </summary>
		private bool systemChange;
		private bool isLandscape;
		/// <summary>
		/// Reset to zero when printing begins.
		/// </summary>
		private int oCurrentItem;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Recomputed on every key press in number_KeyPress.
		/// </summary>
		private bool isDesign = true;

		private DevComponents.DotNetBar.DotNetBarManager oBarManager;
		private DevComponents.DotNetBar.DockSite dockSite7;
		private DevComponents.DotNetBar.Bar _topbar;
		private DevComponents.DotNetBar.ButtonItem PrintButton;
		private DevComponents.DotNetBar.ButtonItem tsbPrint;
		private DevComponents.DotNetBar.ButtonItem tsbPrintProperties;
		private DevComponents.DotNetBar.LabelItem tstZoom;
		private DevComponents.DotNetBar.ComboBoxItem tscmbZoom;
		private DevComponents.DotNetBar.ButtonItem tsbSinglePage;
		private DevComponents.DotNetBar.ButtonItem tsbTwoPages;
		private DevComponents.DotNetBar.ButtonItem tsbMultiplePages;
		private DevComponents.DotNetBar.LabelItem tstSpacer;
		private DevComponents.DotNetBar.LabelItem tslblPage;
		private DevComponents.DotNetBar.ButtonItem tsbFirstPage;
		private DevComponents.DotNetBar.ButtonItem tsbPrevPage;
		private DevComponents.DotNetBar.TextBoxItem tstxtPageNo;
		private DevComponents.DotNetBar.ButtonItem tsbNextPage;
		private DevComponents.DotNetBar.ButtonItem tsbLastPage;
		private DevComponents.DotNetBar.ButtonItem PrintPropertiesButton;
		/// <summary>
		/// The zoom box offers 500% down to 10% and "Fit"; its text is parsed by setZoom.
		/// </summary>
		private DevComponents.DotNetBar.ComboBoxItem ZoomComboBoxItem;
		private DevComponents.DotNetBar.ButtonItem SinglePageButton;
		private DevComponents.DotNetBar.ButtonItem DoublePageButton;
		private DevComponents.DotNetBar.ButtonItem MultiPageButton;
		private DevComponents.DotNetBar.ButtonItem FirstPageButtonItem;
		private DevComponents.DotNetBar.ButtonItem PrevPageButtonItem;
		private DevComponents.DotNetBar.TextBoxItem PageNoTextBoxItem;
		private DevComponents.DotNetBar.ButtonItem NextButtonItem;
		private DevComponents.DotNetBar.ButtonItem LastPageButtonItem;
		/// <summary>
		/// Can be replaced or cleared through PreviewControl, which is why the methods below check
		/// it for null.
		/// </summary>
		private System.Windows.Forms.PrintPreviewControl oPrintPreview;
		private DevComponents.Editors.ComboItem comboItem1;
		private DevComponents.Editors.ComboItem comboItem2;
		private DevComponents.Editors.ComboItem comboItem3;
		private DevComponents.Editors.ComboItem comboItem4;
		private DevComponents.Editors.ComboItem comboItem5;
		private DevComponents.Editors.ComboItem comboItem6;
		private DevComponents.Editors.ComboItem comboItem7;
		private DevComponents.Editors.ComboItem comboItem8;
		private DevComponents.Editors.ComboItem comboItem9;
		private DevComponents.Editors.ComboItem comboItem10;
		private DevComponents.Editors.ComboItem comboItem11;
		private DevComponents.DotNetBar.ButtonItem FitToPageButton;


		/// <summary>
		/// Handlers are wired here, after InitializeComponent has created the items. Zoom 1 means
		/// 100%.
		/// </summary>
		public PrintPreview(IPrintable printable)
		{
			InitializeComponent();
			this.Text = BrandStringFormatter.Convert(new string[] { "{0} Print Preview", Brand.Brand_prism });
			oPrintDocument = new PrintDocument();
			oPrintable = printable;
			this.ZoomComboBoxItem.ComboBoxEx.SelectedIndexChanged += new System.EventHandler(this.ZoomComboBoxItem_SelectedIndexChanged);
			this.oPrintPreview.Zoom = 1;
			this.SinglePageButton.Click += new System.EventHandler(this.SinglePageButton_Click);
			this.DoublePageButton.Click += new System.EventHandler(this.DoublePageButton_Click);
			this.MultiPageButton.Click += new System.EventHandler(this.MultiPageButton_Click);
			this.FirstPageButtonItem.Click += new System.EventHandler(this.tsbFirstPage_Click);
			this.PrevPageButtonItem.Click += new System.EventHandler(this.tsbPrevPage_Click);
			this.PageNoTextBoxItem.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.number_KeyPress);
			this.PageNoTextBoxItem.TextBox.TextChanged += new System.EventHandler(this.PageNoTextBoxItem_TextChanged);
			this.NextButtonItem.Click += new System.EventHandler(this.tsbNextPage_Click);
			this.LastPageButtonItem.Click += new System.EventHandler(this.tsbLastPage_Click);
			this.ZoomComboBoxItem.LostFocus += new System.EventHandler(this.ZoomComboBoxItem_Leave);
			this.ZoomComboBoxItem.TextChanged += new System.EventHandler(this.ZoomComboBoxItem_TextUpdate);
			this.PrintPropertiesButton.Click += new System.EventHandler(this.tsbPrintProperties_Click);
			this.PrintButton.Click += new System.EventHandler(this.tsbPrint_Click);
			this.FitToPageButton.Click += new System.EventHandler(this.FitToPageButton_Click);
			this.FitToPageButton.Checked = oPrintable.PrintManager.FitToPage;
			// The page handler is already attached at this point, so writing "1" moves the preview
			// to StartPage 0 and refreshes the buttons. With zero items, the clamp takes it to 0
			// and then back up to 1.
			if (PageNoTextBoxItem.TextBox != null)
			{
				PageNoTextBoxItem.TextBox.Text = "1";
			}
		}

		#region Events

		/// <summary>
		/// Writing the text raises PageNoTextBoxItem_TextChanged, which does the actual page move.
		/// </summary>
		private void tsbFirstPage_Click(object sender, EventArgs e)
		{
			PageNoTextBoxItem.TextBox.Text = "1";
			checkButtons();
		}

		private void tsbLastPage_Click(object sender, EventArgs e)
		{
			PageNoTextBoxItem.TextBox.Text = oPrintable.PrintManager.NumberOfItems.ToString();
			checkButtons();
		}

		/// <summary>
		/// Unparseable text falls back to the one-based page now shown (StartPage + 1). The result
		/// is not range-checked here: "5" becomes "6", and the TextChanged handler clamps it to
		/// NumberOfItems.
		/// </summary>
		private void tsbNextPage_Click(object sender, EventArgs e)
		{
			int i;
			if (!int.TryParse(PageNoTextBoxItem.TextBox.Text, out i))
			{
				i = oPrintPreview.StartPage + 1;
			}
			i ++;
			PageNoTextBoxItem.TextBox.Text =  i.ToString();
			checkButtons();
		}

		/// <summary>
		/// Mirrors next-page; "1" becomes "0", which the TextChanged handler clamps back to 1.
		/// </summary>
		private void tsbPrevPage_Click(object sender, EventArgs e)
		{
			int i;
			if (!int.TryParse(PageNoTextBoxItem.TextBox.Text, out i))
			{
				i = oPrintPreview.StartPage + 1;
			}
			i --;
			PageNoTextBoxItem.TextBox.Text =  i.ToString();
			checkButtons();
		}

		/// <summary>
		/// The dialog is bound to oPrintDocument, so the printer and page range the user picks
		/// apply to that document. Any exception, whether from the dialog or from printing, ends in
		/// the same message box.
		/// </summary>
		private void tsbPrint_Click(object sender, EventArgs e)
		{
			try
			{
				PrintDialog oPrintDialog = new PrintDialog();

				oPrintDialog.AllowSomePages = true;
				oPrintDialog.AllowPrintToFile = true;
				oPrintDialog.AllowSelection = false;
				oPrintDialog.AllowCurrentPage = true;
				oPrintDialog.Document = oPrintDocument;

				if (oPrintDialog.ShowDialog() == DialogResult.OK)
				{
					oPrintDocument.PrintController = new PsmPrintController();
					oPrintDocument.Print();
				}
			}
			catch (Exception)
			{
				MessageBox.Show("Error printing document, Please check that you have a printer installed.", "Printing error!");
			}
		}

		/// <summary>
		/// The page-setup dialog edits oPrintDocument.DefaultPageSettings directly. Only on OK are
		/// margins, orientation and paper copied into the PrintManager, the printable's
		/// DocumentPrintPropertiesChanged command run if registered, and the preview regenerated.
		/// </summary>
		public void ShowPrintPropertiesPage()
		{
			PageSetupDialog oDialog = new PageSetupDialog();
			oDialog.Document = oPrintDocument;
			oDialog.EnableMetric = true;
			if (oDialog.ShowDialog() == DialogResult.OK)
			{
				oPrintable.PrintManager.LeftMargin = oPrintDocument.DefaultPageSettings.Margins.Left;
				oPrintable.PrintManager.RightMargin = oPrintDocument.DefaultPageSettings.Margins.Right;
				oPrintable.PrintManager.TopMargin = oPrintDocument.DefaultPageSettings.Margins.Top;
				oPrintable.PrintManager.BottomMargin = oPrintDocument.DefaultPageSettings.Margins.Bottom;
				oPrintable.PrintManager.IsLandscape = oPrintDocument.DefaultPageSettings.Landscape;
				oPrintable.PrintManager.PageSize = new Size(oPrintDocument.DefaultPageSettings.PaperSize.Width,
						oPrintDocument.DefaultPageSettings.PaperSize.Height);
				oPrintable.PrintManager.PrintPaperKind = oPrintDocument.DefaultPageSettings.PaperSize.Kind;
				oPrintable.PrintManager.PaperName = oPrintDocument.DefaultPageSettings.PaperSize.PaperName;

				ContextDocument cd = oPrintable as ContextDocument;
				if (cd.ContextCommands.ContainsKey("DocumentPrintPropertiesChanged"))
				{
					Command cmd = cd.CreateContextCommand("DocumentPrintPropertiesChanged") as Command;
					cmd.Execute();
				}

				// Makes the preview control rebuild its pages with the new settings.
				oPrintPreview.InvalidatePreview();
			}
		}

		private void tsbPrintProperties_Click(object sender, EventArgs e)
		{
			ShowPrintPropertiesPage();
		}

		/// <summary>
		/// Text that does not parse, such as an empty box while typing, leaves the preview where it
		/// is. Example: "7" with 5 items is rewritten as "5" and gives StartPage 4. The write-back
		/// is made under systemChange so this handler does not run for it.
		/// </summary>
		private void PageNoTextBoxItem_TextChanged(object sender, EventArgs e)
		{
			if (!systemChange)
			{
				int ipage;
				if (!int.TryParse(PageNoTextBoxItem.TextBox.Text, out ipage))
				{
					return;
				}
				systemChange = true;
				if (ipage > oPrintable.PrintManager.NumberOfItems) 
				{
					ipage = oPrintable.PrintManager.NumberOfItems;
				}
				if (ipage < 1) 
				{
					ipage = 1;
				}
				PageNoTextBoxItem.TextBox.Text = ipage.ToString();
				systemChange = false;
				oPrintPreview.StartPage = ipage - 1;
				checkButtons();
			}
		}

		/// <summary>
		/// The three layout buttons act as a group, so each handler sets all three Checked states.
		/// Rows by Columns is 1x1 here, 1x2 for double and 2x2 for multi.
		/// </summary>
		private void SinglePageButton_Click(object sender, EventArgs e)
		{
			SinglePageButton.Checked = true;
			DoublePageButton.Checked = false;
			MultiPageButton.Checked = false;
			oPrintPreview.Rows = 1;
			oPrintPreview.Columns = 1;
			checkButtons();
		}

		/// <summary>
		/// Toggles the setting, stores it in the PrintManager and regenerates the preview so the
		/// pages are laid out again.
		/// </summary>
		private void FitToPageButton_Click(object sender, EventArgs e)
		{
			FitToPageButton.Checked = !FitToPageButton.Checked;
			oPrintable.PrintManager.FitToPage = FitToPageButton.Checked;
			oPrintPreview.InvalidatePreview();
		}

		private void DoublePageButton_Click(object sender, EventArgs e)
		{
			SinglePageButton.Checked = false;
			DoublePageButton.Checked = true;
			MultiPageButton.Checked = false;
			oPrintPreview.Rows = 1;
			oPrintPreview.Columns = 2;
			checkButtons();
		}

		private void MultiPageButton_Click(object sender, EventArgs e)
		{
			SinglePageButton.Checked = false;
			DoublePageButton.Checked = false;
			MultiPageButton.Checked = true;
			oPrintPreview.Rows = 2;
			oPrintPreview.Columns = 2;
			checkButtons();
		}

		/// <summary>
		/// Zoom is applied while the user types, except when the code itself writes the text.
		/// </summary>
		private void ZoomComboBoxItem_TextUpdate(object sender, EventArgs e)
		{
			if (!systemChange)
			{
				setZoom();
			}
		}

		/// <summary>
		/// Lets through digits and backspace (char 8) only. When the form is hosted in the designer
		/// overlay, detected by the parent form's ToString, every key is suppressed.
		/// </summary>
		private void number_KeyPress(object sender, KeyPressEventArgs e)
		{
			isDesign = (this.ParentForm != null && this.ParentForm.ToString().Equals("System.Windows.Forms.Design.DesignerFrame+OverlayControl", StringComparison.OrdinalIgnoreCase));

			if (isDesign) 
			{
				e.Handled = true;
				return;
			}

			bool entered = ((e.KeyChar >= '0') && (e.KeyChar <= '9')) || (e.KeyChar == 8);
			if (!entered)
			{
				e.Handled = true;
			}
		}

		private void ZoomComboBoxItem_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!systemChange)
			{
				setZoom();
			}
		}

		/// <summary>
		/// On leaving the box, a typed number gets a "%" appended, e.g. "150" becomes "150%". The
		/// write is under systemChange so setZoom is not run again. "fit" in any letter case is
		/// left alone.
		/// </summary>
		private void ZoomComboBoxItem_Leave(object sender, EventArgs e)
		{
			string s = (string)ZoomComboBoxItem.Text;
			if ((s.ToLower() != "fit") & ! s.EndsWith("%"))
			{
				systemChange = true;
				ZoomComboBoxItem.Text = ZoomComboBoxItem.Text + "%";
				systemChange = false;
			}
		}

		private void oPrintDocument_BeginPrint(object sender, PrintEventArgs e)
		{
			oCurrentItem = 0;
			oPrintable.PrintManager.NumberOfItems = 0;
		}

		#endregion 

		#region Properties

		/// <summary>
		/// The setter unhooks EndPrint from the old document before switching, so the old document
		/// no longer resets this form. It then hands the new one to the preview. value must be
		/// non-null because its EndPrint is subscribed.
		/// </summary>
		public PrintDocument Document
		{
			get 
			{
				return oPrintDocument;
			}

			set 
			{
				if (oPrintDocument != null) 
				{
					oPrintDocument.EndPrint -= new PrintEventHandler(value_EndPrint);
				}

				oPrintDocument = value;
				checkButtons();
				oPrintPreview.Document = value;
				value.EndPrint += new PrintEventHandler(value_EndPrint);
			}
		}

		/// <summary>
		/// PrintPreviewControl renders by printing the document, so this also runs after each
		/// preview render. It returns to page 1, reapplies zoom and refreshes the buttons.
		/// </summary>
		private void value_EndPrint(object sender, PrintEventArgs e)
		{
			oPrintPreview.StartPage = 0;
			PageNoTextBoxItem.TextBox.Text = "1";
			setZoom();
			checkButtons();
		}

		/// <summary>
		/// The getter returns the preview's factor (1.0 is 100%) or 0 when there is no preview. The
		/// setter writes a percentage, e.g. 1.5 becomes "150", and then applies it through setZoom.
		/// </summary>
		public double Zoom
		{
			get
			{
				if (oPrintPreview != null) 
				{
					return oPrintPreview.Zoom;
				}
				else
				{
					return 0;
				}
			}

			set
			{
				ZoomComboBoxItem.Text = System.Convert.ToString(value * 100);
				setZoom();
			}
		}

		/// <summary>
		/// Replaces only the reference, not the control on the form. It shows the new control's
		/// zoom as a percentage, e.g. 0.75 becomes "75%".
		/// </summary>
		public PrintPreviewControl PreviewControl
		{
			get 
			{
				return oPrintPreview;
			}

			set 
			{
				oPrintPreview = value;
				checkButtons();
				if (oPrintPreview != null)
				{
					double zoom;
					zoom = oPrintPreview.Zoom * 100;
					ZoomComboBoxItem.Text = zoom + "%";
				}
			}
		}

		public LanveRel.Visualization.Canvas.Printing.ucFormManagement FormManagement
		{
			get 
			{
				return ucfm;
			}
			set 
			{
				ucfm = value;
			}
		}

		#endregion 

		#region Private methods

		/// <summary>
		/// Print and Properties need a document, and zoom needs a preview. First/Prev are off on
		/// the first page (StartPage 0), and Next/Last are off when StartPage equals NumberOfItems
		/// - 1; e.g. with 3 items, StartPage 2 disables Next and Last. With no preview, all four
		/// navigation buttons are off.
		/// </summary>
		private void checkButtons()
		{
			bool isempty;
			isempty = oPrintDocument == null;
			this.PrintButton.Enabled = !isempty;
			this.PrintPropertiesButton.Enabled = !isempty;

			isempty = oPrintPreview == null;
			this.ZoomComboBoxItem.Enabled = !isempty;
			if (oPrintPreview != null)
			{
				if (oPrintPreview.StartPage == 0)
				{
					this.FirstPageButtonItem.Enabled = false;
					this.PrevPageButtonItem.Enabled = false;
				}
				else
				{
					this.FirstPageButtonItem.Enabled = true;
					this.PrevPageButtonItem.Enabled = true;
				}
				if (oPrintPreview.StartPage == oPrintable.PrintManager.NumberOfItems - 1)
				{
					this.NextButtonItem.Enabled = false;
					this.LastPageButtonItem.Enabled = false;
				}
				else
				{
					this.NextButtonItem.Enabled = true;
					this.LastPageButtonItem.Enabled = true;
				}
			}
			else
			{
				this.FirstPageButtonItem.Enabled = false;
				this.PrevPageButtonItem.Enabled = false;
				this.NextButtonItem.Enabled = false;
				this.LastPageButtonItem.Enabled = false;
			}
		}

		/// <summary>
		/// "Fit" switches the control to AutoZoom. Any other text has its "%" stripped and is
		/// divided by 100, so "150%" gives 1.5. Empty or "." text changes nothing. Each applied
		/// choice is also stored in ucfm's extras as ZoomFit and Zoom, which LoadDefaults reads
		/// back.
		/// </summary>
		private void setZoom()
		{
			if (oPrintPreview != null)
			{
				double z;
				z = 1;
				// A picked list entry takes precedence. Otherwise the whole typed text is used.
				string s = ZoomComboBoxItem.SelectedItem != null ? ZoomComboBoxItem.SelectedItem.ToString() : ZoomComboBoxItem.Text;
				if (s == "Fit")
				{
					oPrintPreview.AutoZoom = true;
					if (ucfm != null) 
					{
						ucfm.addExtra("ZoomFit", true);
					}
				}
				else if ((s != "") & (s != "."))
				{
					if (s.EndsWith("%"))
					{
						s = s.Substring(0, s.Length - 1);
					}
					// Text that is not a number yet, such as "F" while "Fit" is typed, changes nothing.
					if (!double.TryParse(s, out z))
						return;
					oPrintPreview.AutoZoom = false;
					z = z / 100;
					oPrintPreview.Zoom = z;
					if (ucfm != null) 
					{
						ucfm.addExtra("ZoomFit", false);
						ucfm.addExtra("Zoom", z);
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Throws unless both the form-management control and a print document are set. Margins
		/// default to 50 on each side, in hundredths of an inch as used by Margins, and orientation
		/// defaults to portrait. Stored extras override these values. If Extras is null, the
		/// document's page settings are left unchanged.
		/// </summary>
		public void LoadDefaults()
		{
			if (ucfm == null)
			{
				throw new Exception("No form management user control set.");
			}

			if (oPrintDocument == null)
			{
				throw new Exception("No pribt document set.");
			}

			int lm = 50;
			int rm = 50;
			int tm = 50;
			int bm = 50;
			isLandscape = false;
			if (ucfm.Extras != null)
			{
				if (ucfm.Extras.ContainsKey("LeftMargin"))
				{
					lm = System.Convert.ToInt32(ucfm.Extras["LeftMargin"]);
				}
				if (ucfm.Extras.ContainsKey("RightMargin"))
				{
					rm = System.Convert.ToInt32(ucfm.Extras["RightMargin"]);
				}
				if (ucfm.Extras.ContainsKey("TopMargin"))
				{
					tm = System.Convert.ToInt32(ucfm.Extras["TopMargin"]);
				}
				if (ucfm.Extras.ContainsKey("BottomMargin"))
				{
					bm = System.Convert.ToInt32(ucfm.Extras["BottomMargin"]);
				}
				if (ucfm.Extras.ContainsKey("IsLandscape"))
				{
					isLandscape = System.Convert.ToBoolean(ucfm.Extras["IsLandscape"]);
				}

				bool zf = false;
				double z = 100;
				if (ucfm.Extras.ContainsKey("ZoomFit"))
				{
					zf = System.Convert.ToBoolean(ucfm.Extras["ZoomFit"]);
				}

				// A stored fit takes precedence over a stored factor. A factor is shown as a
				// percentage with up to two decimals, e.g. 1.333 becomes "133.3%".
				if (zf)
				{
					ZoomComboBoxItem.Text = "Fit";
				}
				else if (ucfm.Extras.ContainsKey("Zoom"))
				{
					z = System.Convert.ToDouble(ucfm.Extras["Zoom"]) * 100;
					ZoomComboBoxItem.Text = z.ToString("0.##") + "%";
				}

				Margins m = new Margins(lm, rm, tm, bm);
				oPrintDocument.DefaultPageSettings.Margins = m;
				oPrintDocument.DefaultPageSettings.Landscape = isLandscape;
			}
		}

		private void PageLabelItem_Click(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Unhooks EndPrint so the document no longer calls back into this disposed form, then
		/// drops the references and disposes the designer components before the base form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (oPrintDocument != null) 
				{
					oPrintDocument.EndPrint -= new PrintEventHandler(value_EndPrint);
					oPrintDocument = null;
				}
				oPrintable = null;
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintPreview));
			this.oBarManager = new DevComponents.DotNetBar.DotNetBarManager(this.components);
			this.dockSite7 = new DevComponents.DotNetBar.DockSite();
			this._topbar = new DevComponents.DotNetBar.Bar();
			this.PrintButton = new DevComponents.DotNetBar.ButtonItem();
			this.PrintPropertiesButton = new DevComponents.DotNetBar.ButtonItem();
			this.ZoomComboBoxItem = new DevComponents.DotNetBar.ComboBoxItem();
			this.comboItem1 = new DevComponents.Editors.ComboItem();
			this.comboItem2 = new DevComponents.Editors.ComboItem();
			this.comboItem3 = new DevComponents.Editors.ComboItem();
			this.comboItem4 = new DevComponents.Editors.ComboItem();
			this.comboItem5 = new DevComponents.Editors.ComboItem();
			this.comboItem6 = new DevComponents.Editors.ComboItem();
			this.comboItem7 = new DevComponents.Editors.ComboItem();
			this.comboItem8 = new DevComponents.Editors.ComboItem();
			this.comboItem9 = new DevComponents.Editors.ComboItem();
			this.comboItem10 = new DevComponents.Editors.ComboItem();
			this.comboItem11 = new DevComponents.Editors.ComboItem();
			this.SinglePageButton = new DevComponents.DotNetBar.ButtonItem();
			this.DoublePageButton = new DevComponents.DotNetBar.ButtonItem();
			this.MultiPageButton = new DevComponents.DotNetBar.ButtonItem();
			this.FirstPageButtonItem = new DevComponents.DotNetBar.ButtonItem();
			this.PrevPageButtonItem = new DevComponents.DotNetBar.ButtonItem();
			this.PageNoTextBoxItem = new DevComponents.DotNetBar.TextBoxItem();
			this.NextButtonItem = new DevComponents.DotNetBar.ButtonItem();
			this.LastPageButtonItem = new DevComponents.DotNetBar.ButtonItem();
			this.FitToPageButton = new DevComponents.DotNetBar.ButtonItem();
			this.tsbPrintProperties = new DevComponents.DotNetBar.ButtonItem();
			this.tscmbZoom = new DevComponents.DotNetBar.ComboBoxItem();
			this.tstZoom = new DevComponents.DotNetBar.LabelItem();
			this.tslblPage = new DevComponents.DotNetBar.LabelItem();
			this.tsbFirstPage = new DevComponents.DotNetBar.ButtonItem();
			this.tsbPrevPage = new DevComponents.DotNetBar.ButtonItem();
			this.tstxtPageNo = new DevComponents.DotNetBar.TextBoxItem();
			this.tsbNextPage = new DevComponents.DotNetBar.ButtonItem();
			this.tsbLastPage = new DevComponents.DotNetBar.ButtonItem();
			this.tsbSinglePage = new DevComponents.DotNetBar.ButtonItem();
			this.tsbTwoPages = new DevComponents.DotNetBar.ButtonItem();
			this.tsbMultiplePages = new DevComponents.DotNetBar.ButtonItem();
			this.tstSpacer = new DevComponents.DotNetBar.LabelItem();
			this.oPrintPreview = new System.Windows.Forms.PrintPreviewControl();
			this.dockSite7.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._topbar)).BeginInit();
			this.SuspendLayout();
			// 
			// oBarManager
			// 
			this.oBarManager.AllowUserBarCustomize = false;
			this.oBarManager.AlwaysDisplayKeyAccelerators = true;
			this.oBarManager.AlwaysShowFullMenus = true;
			this.oBarManager.BottomDockSite = null;
			this.oBarManager.DefinitionName = "";
			this.oBarManager.EnableFullSizeDock = false;
			this.oBarManager.HideMdiSystemMenu = true;
			this.oBarManager.IgnoreF10Key = true;
			this.oBarManager.LeftDockSite = null;
			this.oBarManager.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
			this.oBarManager.ParentForm = this;
			this.oBarManager.RightDockSite = null;
			this.oBarManager.ShowCustomizeContextMenu = false;
			this.oBarManager.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.oBarManager.ToolbarTopDockSite = this.dockSite7;
			this.oBarManager.TopDockSite = null;
			this.oBarManager.UseGlobalColorScheme = true;
			// 
			// dockSite7
			// 
			this.dockSite7.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
			this.dockSite7.Controls.Add(this._topbar);
			this.dockSite7.Dock = System.Windows.Forms.DockStyle.Top;
			this.dockSite7.Location = new System.Drawing.Point(0, 0);
			this.dockSite7.Name = "dockSite7";
			this.dockSite7.Size = new System.Drawing.Size(934, 33);
			this.dockSite7.TabIndex = 6;
			this.dockSite7.TabStop = false;
			// 
			// _topbar
			// 
			this._topbar.AccessibleDescription = "Print Preview Toolbar";
			this._topbar.AccessibleName = "Toolbar";
			this._topbar.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
			this._topbar.CanAutoHide = false;
			this._topbar.CanCustomize = false;
			this._topbar.CanDockBottom = false;
			this._topbar.CanDockLeft = false;
			this._topbar.CanDockRight = false;
			this._topbar.CanDockTab = false;
			this._topbar.CanDockTop = false;
			this._topbar.CanReorderTabs = false;
			this._topbar.CanUndock = false;
			this._topbar.DockSide = DevComponents.DotNetBar.eDockSide.Top;
			this._topbar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
																																						this.PrintButton,
																																						this.PrintPropertiesButton,
																																						this.ZoomComboBoxItem,
																																						this.SinglePageButton,
																																						this.DoublePageButton,
																																						this.MultiPageButton,
																																						this.FirstPageButtonItem,
																																						this.PrevPageButtonItem,
																																						this.PageNoTextBoxItem,
																																						this.NextButtonItem,
																																						this.LastPageButtonItem,
																																						this.FitToPageButton});
			this._topbar.ItemSpacing = 2;
			this._topbar.Location = new System.Drawing.Point(0, 0);
			this._topbar.Name = "_topbar";
			this._topbar.PaddingBottom = 4;
			this._topbar.PaddingLeft = 4;
			this._topbar.PaddingRight = 4;
			this._topbar.PaddingTop = 4;
			this._topbar.RoundCorners = false;
			this._topbar.SaveLayoutChanges = false;
			this._topbar.Size = new System.Drawing.Size(424, 33);
			this._topbar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this._topbar.TabIndex = 0;
			this._topbar.TabStop = false;
			this._topbar.Text = "_topbar";
			this._topbar.WrapItemsDock = true;
			// 
			// PrintButton
			// 
			this.PrintButton.Image = ((System.Drawing.Image)(resources.GetObject("PrintButton.Image")));
			this.PrintButton.ImageFixedSize = new System.Drawing.Size(16, 16);
			this.PrintButton.ImagePaddingHorizontal = 8;
			this.PrintButton.Name = "PrintButton";
			this.PrintButton.Text = "Print";
			// 
			// PrintPropertiesButton
			// 
			this.PrintPropertiesButton.Image = ((System.Drawing.Image)(resources.GetObject("PrintPropertiesButton.Image")));
			this.PrintPropertiesButton.ImageFixedSize = new System.Drawing.Size(16, 16);
			this.PrintPropertiesButton.ImagePaddingHorizontal = 8;
			this.PrintPropertiesButton.Name = "PrintPropertiesButton";
			this.PrintPropertiesButton.Text = "Properties";
			// 
			// ZoomComboBoxItem
			// 
			this.ZoomComboBoxItem.BeginGroup = true;
			this.ZoomComboBoxItem.DropDownHeight = 106;
			this.ZoomComboBoxItem.ItemHeight = 16;
			this.ZoomComboBoxItem.Items.AddRange(new object[] {
																													this.comboItem1,
																													this.comboItem2,
																													this.comboItem3,
																													this.comboItem4,
																													this.comboItem5,
																													this.comboItem6,
																													this.comboItem7,
																													this.comboItem8,
																													this.comboItem9,
																													this.comboItem10,
																													this.comboItem11});
			this.ZoomComboBoxItem.Name = "ZoomComboBoxItem";
			this.comboItem1.Text = "500%";
			this.comboItem2.Text = "250%";
			this.comboItem3.Text = "200%";
			this.comboItem4.Text = "150%";
			this.comboItem5.Text = "100%";
			this.comboItem6.Text = "75%";
			this.comboItem7.Text = "50%";
			this.comboItem8.Text = "33%";
			this.comboItem9.Text = "25%";
			this.comboItem10.Text = "10%";
			this.comboItem11.Text = "Fit";
			// 
			// SinglePageButton
			// 
			this.SinglePageButton.BeginGroup = true;
			this.SinglePageButton.Checked = true;
			this.SinglePageButton.Image = ((System.Drawing.Image)(resources.GetObject("SinglePageButton.Image")));
			this.SinglePageButton.ImageFixedSize = new System.Drawing.Size(16, 16);
			this.SinglePageButton.ImagePaddingHorizontal = 8;
			this.SinglePageButton.Name = "SinglePageButton";
			this.SinglePageButton.Text = "Single";
			// 
			// DoublePageButton
			// 
			this.DoublePageButton.Image = ((System.Drawing.Image)(resources.GetObject("DoublePageButton.Image")));
			this.DoublePageButton.ImageFixedSize = new System.Drawing.Size(16, 16);
			this.DoublePageButton.ImagePaddingHorizontal = 8;
			this.DoublePageButton.Name = "DoublePageButton";
			this.DoublePageButton.Text = "Double";
			// 
			// MultiPageButton
			// 
			this.MultiPageButton.Image = ((System.Drawing.Image)(resources.GetObject("MultiPageButton.Image")));
			this.MultiPageButton.ImageFixedSize = new System.Drawing.Size(16, 16);
			this.MultiPageButton.ImagePaddingHorizontal = 8;
			this.MultiPageButton.Name = "MultiPageButton";
			this.MultiPageButton.Text = "Multi";
			// 
			// FirstPageButtonItem
			// 
			this.FirstPageButtonItem.BeginGroup = true;
			this.FirstPageButtonItem.Image = ((System.Drawing.Image)(resources.GetObject("FirstPageButtonItem.Image")));
			this.FirstPageButtonItem.ImageFixedSize = new System.Drawing.Size(16, 16);
			this.FirstPageButtonItem.ImagePaddingHorizontal = 8;
			this.FirstPageButtonItem.Name = "FirstPageButtonItem";
			this.FirstPageButtonItem.Text = "First";
			// 
			// PrevPageButtonItem
			// 
			this.PrevPageButtonItem.Image = ((System.Drawing.Image)(resources.GetObject("PrevPageButtonItem.Image")));
			this.PrevPageButtonItem.ImageFixedSize = new System.Drawing.Size(16, 16);
			this.PrevPageButtonItem.ImagePaddingHorizontal = 8;
			this.PrevPageButtonItem.Name = "PrevPageButtonItem";
			this.PrevPageButtonItem.Text = "Prev";
			// 
			// PageNoTextBoxItem
			// 
			this.PageNoTextBoxItem.Name = "PageNoTextBoxItem";
			this.PageNoTextBoxItem.TextBoxWidth = 30;
			// 
			// NextButtonItem
			// 
			this.NextButtonItem.Image = ((System.Drawing.Image)(resources.GetObject("NextButtonItem.Image")));
			this.NextButtonItem.ImageFixedSize = new System.Drawing.Size(16, 16);
			this.NextButtonItem.ImagePaddingHorizontal = 8;
			this.NextButtonItem.Name = "NextButtonItem";
			this.NextButtonItem.Text = "Next";
			// 
			// LastPageButtonItem
			// 
			this.LastPageButtonItem.Image = ((System.Drawing.Image)(resources.GetObject("LastPageButtonItem.Image")));
			this.LastPageButtonItem.ImageFixedSize = new System.Drawing.Size(16, 16);
			this.LastPageButtonItem.ImagePaddingHorizontal = 8;
			this.LastPageButtonItem.Name = "LastPageButtonItem";
			this.LastPageButtonItem.Text = "Last";
			// 
			// FitToPageButton
			// 
			this.FitToPageButton.BeginGroup = true;
			this.FitToPageButton.ImagePaddingHorizontal = 8;
			this.FitToPageButton.Name = "FitToPageButton";
			this.FitToPageButton.Text = "Fit to page";
			// 
			// tsbPrintProperties
			// 
			this.tsbPrintProperties.ImagePaddingHorizontal = 8;
			this.tsbPrintProperties.Name = "tsbPrintProperties";
			// 
			// tscmbZoom
			// 
			this.tscmbZoom.DropDownHeight = 106;
			this.tscmbZoom.ItemHeight = 12;
			this.tscmbZoom.Name = "tscmbZoom";
			// 
			// tstZoom
			// 
			this.tstZoom.Name = "tstZoom";
			// 
			// tslblPage
			// 
			this.tslblPage.Name = "tslblPage";
			// 
			// tsbFirstPage
			// 
			this.tsbFirstPage.ImagePaddingHorizontal = 8;
			this.tsbFirstPage.Name = "tsbFirstPage";
			// 
			// tsbPrevPage
			// 
			this.tsbPrevPage.ImagePaddingHorizontal = 8;
			this.tsbPrevPage.Name = "tsbPrevPage";
			// 
			// tstxtPageNo
			// 
			this.tstxtPageNo.Name = "tstxtPageNo";
			// 
			// tsbNextPage
			// 
			this.tsbNextPage.ImagePaddingHorizontal = 8;
			this.tsbNextPage.Name = "tsbNextPage";
			// 
			// tsbLastPage
			// 
			this.tsbLastPage.ImagePaddingHorizontal = 8;
			this.tsbLastPage.Name = "tsbLastPage";
			// 
			// tsbSinglePage
			// 
			this.tsbSinglePage.ImagePaddingHorizontal = 8;
			this.tsbSinglePage.Name = "tsbSinglePage";
			// 
			// tsbTwoPages
			// 
			this.tsbTwoPages.ImagePaddingHorizontal = 8;
			this.tsbTwoPages.Name = "tsbTwoPages";
			// 
			// tsbMultiplePages
			// 
			this.tsbMultiplePages.ImagePaddingHorizontal = 8;
			this.tsbMultiplePages.Name = "tsbMultiplePages";
			// 
			// tstSpacer
			// 
			this.tstSpacer.Name = "tstSpacer";
			// 
			// oPrintPreview
			// 
			this.oPrintPreview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.oPrintPreview.Location = new System.Drawing.Point(0, 33);
			this.oPrintPreview.Name = "oPrintPreview";
			this.oPrintPreview.Size = new System.Drawing.Size(934, 593);
			this.oPrintPreview.TabIndex = 8;
			// 
			// PrintPreview
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(934, 626);
			this.Controls.Add(this.oPrintPreview);
			this.Controls.Add(this.dockSite7);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "PrintPreview";
			this.Text = "Print Preview";
			this.dockSite7.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._topbar)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		public event printPropertiesChanged PrintPropertiesChanged;

	}
}
