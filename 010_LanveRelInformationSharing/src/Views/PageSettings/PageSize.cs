/*
 * Edits a page's size and orientation with live preview. Three settings slots hold the
 * Pre-defined, Custom and Auto choices (indexes 0, 1 and 2), and the checked radio button picks
 * the current slot, so switching type keeps each slot's edits. Each accepted change runs the
 * page's Page_UpdateSizeSettings command with undo off, so the page shows it at once. Cancel
 * re-runs that command with the snapshot taken in LoadData. Apply silently resets to that
 * snapshot, then silently executes the current settings. _isUpdating keeps the radio handlers from
 * reacting while the code itself sets the controls.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;
using System.Drawing.Drawing2D;
using LanveRel.Visualization.Canvas;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Commands;

namespace LanveRel.InformationSharing.Views.PageSettings
{
	/// <summary>
	/// Summary description for PageSize.
	/// </summary>
	public class PageSize : System.Windows.Forms.UserControl
	{
		#region - Fields -

        /// <summary>
        /// Snapshot of the page's settings taken by LoadData; Cancel and Apply both go back to it.
        /// </summary>
        private PageSizeSettings _sourceSettings;

		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.TextBox _customWidth;
		private System.Windows.Forms.TextBox _customHeight;
		private System.Windows.Forms.RadioButton _customSizeButton;
		private System.Windows.Forms.RadioButton _autoSizeButton;
		private System.Windows.Forms.RadioButton _predefinedButton;
		private System.Windows.Forms.Label _x;
		private System.Windows.Forms.Panel _pageSizePanel;
		private System.Windows.Forms.Panel _orientationPanel;
		private System.Windows.Forms.Label _pagesizeLabel;
		private System.Windows.Forms.Label _pageOrientation;
		private System.Windows.Forms.RadioButton _portraitButton;
		private System.Windows.Forms.RadioButton _landscapeButton;
		private PredefinedSizesCombo _predefinedCombo;
		/// <summary>
		/// One slot per size type, indexed the way CurrentType returns them: 0 pre-defined, 1
		/// custom, 2 auto.
		/// </summary>
		private PageSizeSettings[] _settings;
		/// <summary>
		/// Set by SetDirty; Cancel and Apply return at once while it is false.
		/// </summary>
		private bool _isDirty = false;
		/// <summary>
		/// True while UpdateElements or TriggerComboSelectionChanged set radio buttons, so their
		/// CheckedChanged handlers return early.
		/// </summary>
		private bool _isUpdating = false;
		private System.Windows.Forms.Button _setDefault;
        private PageSettingsView _parent;

		#endregion

		#region - Constructor -

		public PageSize()
		{
            // Must come before BackColor is set to Color.Transparent below, because a WinForms
            // control without this style throws on a transparent back colour.
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // This call is required by the Windows.Forms Designer.
			InitializeComponent();

            // Make background transparent
            // --------------------------
            this.BackColor = Color.Transparent;

            // Starting values for each slot, used until LoadData replaces some of them.
            this._settings = new PageSizeSettings[3];
            this._settings[2] = PageSizeSettings.DefaultAutoSize;
            this._settings[1] = PageSizeSettings.DefaultCustom;
            this._settings[0] = PageSizeSettings.A4;

            // Set visual style & theme support
            VisualStylesPainter.SetVisualStyleSupport(this._setDefault, true);
            this._pagesizeLabel.ForeColor = ThemedColors.GroupLabelText;
            this._pageOrientation.ForeColor = ThemedColors.GroupLabelText;
		}

        /// <summary>
        /// Only this constructor creates the pre-defined sizes combo, which needs this control, and
        /// sets the parent link; without a parent, SetDirty, Cancel, Apply and the default button
        /// leave the page alone.
        /// </summary>
        internal PageSize(PageSettingsView parent) : this()
        {
            this._predefinedCombo = new PredefinedSizesCombo(this);
            this._predefinedCombo.Location = new System.Drawing.Point(56, 88);
            this._predefinedCombo.Name = "_predefinedCombo";
            this._predefinedCombo.Width = 176;
            this._predefinedCombo.TabIndex = 3;

            // add to panel
            this._pageSizePanel.Controls.Add(this._predefinedCombo);

            this._parent = parent;
        }

		#endregion

		#region - Dispose -

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region - InitializeComponent -

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._customWidth = new System.Windows.Forms.TextBox();
			this._customHeight = new System.Windows.Forms.TextBox();
			this._customSizeButton = new System.Windows.Forms.RadioButton();
			this._autoSizeButton = new System.Windows.Forms.RadioButton();
			this._predefinedButton = new System.Windows.Forms.RadioButton();
			this._pagesizeLabel = new System.Windows.Forms.Label();
			this._pageOrientation = new System.Windows.Forms.Label();
			this._portraitButton = new System.Windows.Forms.RadioButton();
			this._landscapeButton = new System.Windows.Forms.RadioButton();
			this._x = new System.Windows.Forms.Label();
			this._pageSizePanel = new System.Windows.Forms.Panel();
			this._orientationPanel = new System.Windows.Forms.Panel();
			this._setDefault = new System.Windows.Forms.Button();
			this._pageSizePanel.SuspendLayout();
			this._orientationPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _customWidth
			// 
			this._customWidth.Location = new System.Drawing.Point(44, 144);
			this._customWidth.Name = "_customWidth";
			this._customWidth.Size = new System.Drawing.Size(64, 20);
			this._customWidth.TabIndex = 0;
			this._customWidth.TextChanged += new System.EventHandler(this._customWidth_TextChanged);
			// 
			// _customHeight
			// 
			this._customHeight.Location = new System.Drawing.Point(124, 144);
			this._customHeight.Name = "_customHeight";
			this._customHeight.Size = new System.Drawing.Size(64, 20);
			this._customHeight.TabIndex = 1;
			this._customHeight.TextChanged += new System.EventHandler(this._customHeight_TextChanged);
			// 
			// _customSizeButton
			// 
			this._customSizeButton.BackColor = System.Drawing.Color.Transparent;
			this._customSizeButton.Location = new System.Drawing.Point(24, 120);
			this._customSizeButton.Name = "_customSizeButton";
			this._customSizeButton.Size = new System.Drawing.Size(104, 24);
			this._customSizeButton.TabIndex = 0;
			this._customSizeButton.Text = "&Custom size";
			this._customSizeButton.UseVisualStyleBackColor = false;
			this._customSizeButton.CheckedChanged += new System.EventHandler(this._customSizeButton_CheckedChanged);
			// 
			// _autoSizeButton
			// 
			this._autoSizeButton.BackColor = System.Drawing.Color.Transparent;
			this._autoSizeButton.Location = new System.Drawing.Point(24, 32);
			this._autoSizeButton.Name = "_autoSizeButton";
			this._autoSizeButton.Size = new System.Drawing.Size(184, 24);
			this._autoSizeButton.TabIndex = 0;
			this._autoSizeButton.Text = "&Auto size";
			this._autoSizeButton.UseVisualStyleBackColor = false;
			this._autoSizeButton.CheckedChanged += new System.EventHandler(this._autoSizeButton_CheckedChanged);
			// 
			// _predefinedButton
			// 
			this._predefinedButton.BackColor = System.Drawing.Color.Transparent;
			this._predefinedButton.Location = new System.Drawing.Point(24, 64);
			this._predefinedButton.Name = "_predefinedButton";
			this._predefinedButton.Size = new System.Drawing.Size(128, 24);
			this._predefinedButton.TabIndex = 2;
			this._predefinedButton.Text = "&Pre-defined size";
			this._predefinedButton.UseVisualStyleBackColor = false;
			this._predefinedButton.CheckedChanged += new System.EventHandler(this._predefinedButton_CheckedChanged);
			// 
			// _pagesizeLabel
			// 
			this._pagesizeLabel.BackColor = System.Drawing.Color.Transparent;
			this._pagesizeLabel.Location = new System.Drawing.Point(8, 8);
			this._pagesizeLabel.Name = "_pagesizeLabel";
			this._pagesizeLabel.Size = new System.Drawing.Size(56, 16);
			this._pagesizeLabel.TabIndex = 0;
			this._pagesizeLabel.Text = "Page size";
			this._pagesizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _pageOrientation
			// 
			this._pageOrientation.BackColor = System.Drawing.Color.Transparent;
			this._pageOrientation.ForeColor = System.Drawing.SystemColors.InfoText;
			this._pageOrientation.Location = new System.Drawing.Point(8, 8);
			this._pageOrientation.Name = "_pageOrientation";
			this._pageOrientation.Size = new System.Drawing.Size(88, 16);
			this._pageOrientation.TabIndex = 5;
			this._pageOrientation.Text = "Page orientation";
			this._pageOrientation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _portraitButton
			// 
			this._portraitButton.BackColor = System.Drawing.Color.Transparent;
			this._portraitButton.Location = new System.Drawing.Point(24, 24);
			this._portraitButton.Name = "_portraitButton";
			this._portraitButton.Size = new System.Drawing.Size(64, 24);
			this._portraitButton.TabIndex = 6;
			this._portraitButton.Text = "P&ortrait";
			this._portraitButton.UseVisualStyleBackColor = false;
			this._portraitButton.CheckedChanged += new System.EventHandler(this._portraitButton_CheckedChanged);
			// 
			// _landscapeButton
			// 
			this._landscapeButton.BackColor = System.Drawing.Color.Transparent;
			this._landscapeButton.Location = new System.Drawing.Point(98, 24);
			this._landscapeButton.Name = "_landscapeButton";
			this._landscapeButton.Size = new System.Drawing.Size(80, 24);
			this._landscapeButton.TabIndex = 7;
			this._landscapeButton.Text = "&Landscape";
			this._landscapeButton.UseVisualStyleBackColor = false;
			this._landscapeButton.CheckedChanged += new System.EventHandler(this._landscapeButton_CheckedChanged);
			// 
			// _x
			// 
			this._x.BackColor = System.Drawing.Color.Transparent;
			this._x.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
			this._x.Location = new System.Drawing.Point(110, 150);
			this._x.Name = "_x";
			this._x.Size = new System.Drawing.Size(10, 8);
			this._x.TabIndex = 8;
			this._x.Text = "x";
			this._x.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// _pageSizePanel
			// 
			this._pageSizePanel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this._pageSizePanel.BackColor = System.Drawing.Color.Transparent;
			this._pageSizePanel.Controls.Add(this._customSizeButton);
			this._pageSizePanel.Controls.Add(this._autoSizeButton);
			this._pageSizePanel.Controls.Add(this._predefinedButton);
			this._pageSizePanel.Controls.Add(this._pagesizeLabel);
			this._pageSizePanel.Controls.Add(this._x);
			this._pageSizePanel.Controls.Add(this._customWidth);
			this._pageSizePanel.Controls.Add(this._customHeight);
			this._pageSizePanel.Location = new System.Drawing.Point(8, 4);
			this._pageSizePanel.Name = "_pageSizePanel";
			this._pageSizePanel.Size = new System.Drawing.Size(441, 176);
			this._pageSizePanel.TabIndex = 9;
			this._pageSizePanel.Paint += new System.Windows.Forms.PaintEventHandler(this._pageSizePanel_Paint);
			// 
			// _orientationPanel
			// 
			this._orientationPanel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this._orientationPanel.BackColor = System.Drawing.Color.Transparent;
			this._orientationPanel.Controls.Add(this._pageOrientation);
			this._orientationPanel.Controls.Add(this._portraitButton);
			this._orientationPanel.Controls.Add(this._landscapeButton);
			this._orientationPanel.Location = new System.Drawing.Point(8, 186);
			this._orientationPanel.Name = "_orientationPanel";
			this._orientationPanel.Size = new System.Drawing.Size(441, 54);
			this._orientationPanel.TabIndex = 10;
			this._orientationPanel.Paint += new System.Windows.Forms.PaintEventHandler(this._orientationPanel_Paint);
			// 
			// _setDefault
			// 
			this._setDefault.Anchor = ((System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this._setDefault.Location = new System.Drawing.Point(361, 250);
			this._setDefault.Name = "_setDefault";
			this._setDefault.Size = new System.Drawing.Size(88, 23);
			this._setDefault.TabIndex = 12;
			this._setDefault.Text = "Set as &default";
			this._setDefault.Click += new System.EventHandler(this._setDefault_Click);
			// 
			// PageSize
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this._setDefault);
			this.Controls.Add(this._pageSizePanel);
			this.Controls.Add(this._orientationPanel);
			this.Name = "PageSize";
			this.Size = new System.Drawing.Size(456, 280);
			this._pageSizePanel.ResumeLayout(false);
			this._pageSizePanel.PerformLayout();
			this._orientationPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		#region - Gui -

		/// <summary>
		/// Previews the current slot on the page without an undo record, then marks the edit dirty,
		/// even when there is no parent view.
		/// </summary>
		private void SetDirty()
		{
            if(this.ParentView != null)
            {
                UpdatePageSettingsCommand cmd = this.ParentView.Page.CreateContextCommand("Page_UpdateSizeSettings") as UpdatePageSettingsCommand;
                cmd.SupportUndo = false;
                cmd.Execute(this.CurrentSettings);
            }

            this._isDirty = true;
		}

        /// <summary>
        /// Undoes the preview by re-running the command with the LoadData snapshot, again without
        /// undo.
        /// </summary>
        internal void Cancel()
        {
            if(this._isDirty == false)
                return;

            if(this.ParentView == null)
                return;
            
            UpdatePageSettingsCommand cmd = this.ParentView.Page.CreateContextCommand("Page_UpdateSizeSettings") as UpdatePageSettingsCommand;
            cmd.SupportUndo = false;
            cmd.Execute(this._sourceSettings);
        }

        internal void Apply()
        {
            if(this._isDirty == false)
                return;

            if(this.ParentView == null)
                return;

            // Resetting the page to the snapshot first means the second command, whose SupportUndo
            // is left as created, starts from the original settings rather than the last preview.
            UpdatePageSettingsCommand cmd = this.ParentView.Page.CreateContextCommand("Page_UpdateSizeSettings") as UpdatePageSettingsCommand;
            cmd.SupportUndo = false;
            cmd.SilentExecute(this._sourceSettings);

            cmd = this.ParentView.Page.CreateContextCommand("Page_UpdateSizeSettings") as UpdatePageSettingsCommand;
            cmd.SilentExecute(this.CurrentSettings);

            this.ClearDirty();
        }

        private void ClearDirty()
        {
            if(this._isDirty == false)
                return;

            this._isDirty = false;
        }

		#endregion

		#region - Properties -

		internal PageSizeSettings CurrentSettings
		{
			get
			{
                return this._settings[this.CurrentType].Clone();
			}
		}

		/// <summary>
		/// Returns -1 when no size radio is checked; the text handlers test for that before
		/// indexing.
		/// </summary>
		private int CurrentType
		{
			get
			{
				if(this._predefinedButton.Checked)
					return 0;

				if(this._customSizeButton.Checked)
					return 1;

				if(this._autoSizeButton.Checked)
					return 2;

				return -1;
			}
		}

		internal PageSettingsView ParentView
		{
			get
			{
				return this._parent;
			}
		}

		#endregion

		#region - Combo -

		/// <summary>
		/// Takes settings chosen in the pre-defined sizes combo. It stores them in the current
		/// slot, checks the matching orientation radio with the handlers muted so the settings are
		/// not rotated again, then previews.
		/// </summary>
		internal void TriggerComboSelectionChanged(PageSizeSettings settings)
		{
            this._settings[this.CurrentType] = settings;

            this._isUpdating = true;
            if(settings.PageOrientation == PageOrientation.Landscape)
                this._landscapeButton.Checked = true;
            else
                this._portraitButton.Checked = true;
            this._isUpdating = false;

			this.SetDirty();
        }

		/// <summary>
		/// Syncs the radios and enabled state to one settings object: pre-defined enables the combo
		/// and orientation, custom enables the two size boxes, auto enables neither. The
		/// orientation radio is checked in every case, even when disabled.
		/// </summary>
		private void UpdateElements(PageSizeSettings settings)
		{
			this._isUpdating = true;
			// update controls from common settings
			// ------------------------------------
			switch(settings.Type)
			{
				case PageSizeType.PreDefined:
				{
					this._predefinedCombo.SelectNode(settings);
					this._predefinedButton.Checked = true;
					this._predefinedCombo.Enabled = true;
					this._customWidth.Enabled = false;
					this._customHeight.Enabled = false;
					this._landscapeButton.Enabled = true;
					this._portraitButton.Enabled = true;
					break;
				}
				case PageSizeType.Auto:
				{
					this._autoSizeButton.Checked = true;
					this._predefinedCombo.Enabled = false;
					this._customWidth.Enabled = false;
					this._customHeight.Enabled = false;
					this._landscapeButton.Enabled = false;
					this._portraitButton.Enabled = false;
					break;
				}
				case PageSizeType.Custom:
				{
					this._customWidth.Text = settings.RectangleInPixels.Width.ToString();
					this._customHeight.Text = settings.RectangleInPixels.Height.ToString();
					this._customSizeButton.Checked = true;
					this._predefinedCombo.Enabled = false;
					this._customWidth.Enabled = true;
					this._customHeight.Enabled = true;
					this._landscapeButton.Enabled = false;
					this._portraitButton.Enabled = false;
					break;
				}
			}

			switch(settings.PageOrientation)
			{
				case PageOrientation.Landscape:
				{
					this._landscapeButton.Checked = true;
					break;
				}
				case PageOrientation.Portrait:
				{
					this._portraitButton.Checked = true;
					break;
				}
			}

			this._isUpdating = false;
		}

		internal void LoadData(PageDocument pdoc)
		{
            if(pdoc == null)
                return;

            this._sourceSettings = pdoc.SizeSettings.Clone();

			// Indexes the slots by the enum's numeric value, so PageSizeType values must match
			// CurrentType's 0, 1 and 2; the other slots keep their defaults.
			this._settings[(int)pdoc.SizeSettings.Type] = pdoc.SizeSettings.Clone();
            // When the page is not auto-sized, the Auto slot is rebuilt from the page's pixel
            // rectangle and orientation, so choosing Auto starts from the current page size.
            if(pdoc.SizeSettings.Type != PageSizeType.Auto)
                this._settings[(int)PageSizeType.Auto] = new PageSizeSettings(GraphicsUnit.Pixel, pdoc.SizeSettings.PageOrientation, PageSizeType.Auto, pdoc.SizeSettings.RectangleInPixels, string.Empty);

			this.UpdateElements(pdoc.SizeSettings); // update page settings
		}

		#endregion

		#region - Background -

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);
			
			// draw Vista lines
			// ----------------
            CommonDrawingFunctions.DrawHorizontalVistaLine(pevent.Graphics, 16, this.Width - 8, this.Height - 2);
        }

		#endregion

		#region - EventHandlers -

		private void _predefinedButton_CheckedChanged(object sender, System.EventArgs e)
        {
			if(this._isUpdating)
				return;

			if(this._predefinedButton.Checked)
			{
				this.UpdateElements(this._settings[this.CurrentType]);
				this.SetDirty();
			}
		}

		private void _customSizeButton_CheckedChanged(object sender, System.EventArgs e)
        {
			if(this._isUpdating)
				return;

			if(this._customSizeButton.Checked)
			{
				this.UpdateElements(this._settings[this.CurrentType]);
				this.SetDirty();
			}
		}

		private void _autoSizeButton_CheckedChanged(object sender, System.EventArgs e)
        {
			if(this._isUpdating)
				return;

			if(this._autoSizeButton.Checked)
			{
				this.UpdateElements(this._settings[this.CurrentType]);
				this.SetDirty();
			}
		}

		private void _portraitButton_CheckedChanged(object sender, System.EventArgs e)
        {
			if(this._isUpdating)
				return;

			// Rotates only when the stored orientation differs. With a landscape slot, clicking
			// Portrait rotates once here, while the landscape handler sees Checked false and does
			// nothing.
			if((this._portraitButton.Checked) && (this._settings[CurrentType].PageOrientation != PageOrientation.Portrait))
			{
                this._settings[CurrentType] = this._settings[CurrentType].Rotate90();
                this.SetDirty();
			}
		}

		private void _landscapeButton_CheckedChanged(object sender, System.EventArgs e)
        {
			if(this._isUpdating)
				return;

			if((this._landscapeButton.Checked) && (this._settings[CurrentType].PageOrientation != PageOrientation.Landscape))
			{
                this._settings[CurrentType] = this._settings[CurrentType].Rotate90();
                this.SetDirty();
			}
		}

		/// <summary>
		/// Previews the current settings unless controls are being set by code.
		/// </summary>
		private void _customHeight_TimerTick(object sender, System.EventArgs e)
		{
			if(this._isUpdating) 
				return;

			this.SetDirty();
		}

		private void _customWidth_TimerTick(object sender, System.EventArgs e)
		{
			this.SetDirty();
		}

		private void _pageSizePanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
            // Draws from the label's right edge to the panel's width at the label's vertical
            // middle: y = 8 + 16/2 = 16.
            CommonDrawingFunctions.DrawHorizontalVistaLine(e.Graphics, this._pagesizeLabel.Right,  this._pageSizePanel.Width,  
                this._pagesizeLabel.Location.Y + this._pagesizeLabel.Height/2);
		}

		private void _orientationPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			CommonDrawingFunctions.DrawHorizontalVistaLine(e.Graphics, this._pageOrientation.Right,  this._orientationPanel.Width,  
				this._pageOrientation.Location.Y + this._pageOrientation.Height/2);
        }

        private void _customWidth_TextChanged(object sender, EventArgs e)
        {
            // CurrentType is -1 when no size radio is checked, which would be an invalid slot
            // index.
            if(this.CurrentType < 0)
                return;

            PageSizeSettings set = this._settings[CurrentType];
            // Only a Custom slot takes typed sizes; other types ignore the box.
            if(set.Type == PageSizeType.Custom)
            {
                double result = 0;
                // NumberStyles.Integer accepts an optional sign and surrounding whitespace but no
                // decimal point or group separator, so 800 parses and 800.5 does not.
                if(double.TryParse(this._customWidth.Text, System.Globalization.NumberStyles.Integer, null, out result) == true)
                {
                    Rectangle rect = set.RectangleInPixels;
                    this._customWidth.ForeColor = Color.Black;
					// Replaces the slot with the new width and keeps units, orientation, type,
					// position and height: a 600 by 400 rectangle with 800 typed gives 800 by 400.
					this._settings[CurrentType] = new PageSizeSettings(set.SizeUnits, set.PageOrientation, set.Type, new Rectangle(rect.X, rect.Y, (int)result, rect.Height), null);
                    this.SetDirty();
                    return;
                }
                // Unparsable text turns red and leaves the slot and the page unchanged.
                this._customWidth.ForeColor = Color.Red;
            }
        }

        private void _customHeight_TextChanged(object sender, EventArgs e)
        {
            if(this.CurrentType < 0)
                return;

            PageSizeSettings set = this._settings[CurrentType];
            if(set.Type == PageSizeType.Custom)
            {
                double result = 0;
                if(double.TryParse(this._customHeight.Text, System.Globalization.NumberStyles.Integer, null, out result) == true)
                {
                    Rectangle rect = set.RectangleInPixels;
                    this._customHeight.ForeColor = Color.Black;
					// Same steps as the width handler, with the height replaced instead.
					this._settings[CurrentType] = new PageSizeSettings(set.SizeUnits, set.PageOrientation, set.Type, new Rectangle(rect.X, rect.Y, rect.Width, (int)result), null);
                    this.SetDirty();
                    return;
                }
                this._customHeight.ForeColor = Color.Red;
            }
        }

        private void _setDefault_Click(object sender, EventArgs e)
        {
            // Does nothing without a parent view or page; otherwise it hands the selected slot to
            // PageDocument.SetDefaultSizeSettings together with the edited page.
            if(this._parent == null || this._parent.Page == null)
                return;

            PageDocument.SetDefaultSizeSettings(this._parent.Page, this.CurrentSettings);
        }

		#endregion
	}
}
