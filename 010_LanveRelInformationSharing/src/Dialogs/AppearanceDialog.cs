/*
 * Shows a fixed-size Appearance dialog whose tab control holds a Mask page on the Numbers tab, and
 * choices for values, data bars and indicators on the Display tab. The constructor builds the
 * controls, then creates the Mask page, stores it as the first entry of Pages and docks it into
 * the Numbers tab. Assigning CurrentStyle passes the style's mask to that page so it can build its
 * controls from it. The OK, Cancel and Apply buttons only record whether the style counts as
 * modified, which the caller reads through IsModified; OK and Cancel also close the form.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using LanveRel.GridServices;
using Prism.Runtime.Common;

namespace LanveRel.InformationSharing.Dialogs
{
	public class AppearanceDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TabPage borderTab;
		public System.Windows.Forms.Button ApplyButton;
		private System.Windows.Forms.Button CancelButton;
		private System.Windows.Forms.Button OKButton;
		private System.Windows.Forms.TabControl tabGroupValues;
		private System.Windows.Forms.TabPage databarsTab;
		private Mask valuesPage;
        private CheckBox checkDisplayAsValues;
        private ComboBox cboValuesSelector;
        private ComboBox cboDataBars;
        private ComboBox cboIndicators;
		private TabPage tabNumbers;
        private CheckBox checkDisplayAsIndicators;
        private CheckBox checkDisplayAsDataBars;
        private TabPage numbersTab;
        private TabPage indicatorsTab;
        private TabPage displayTab;
        private Label labelChooseDisplay;
		private System.ComponentModel.Container components;

		protected bool isModified;
		protected LanveRel.GridServices.Style style;
		protected IDialogPage[] pages;
		protected Hashtable modifiedObjects;

		public AppearanceDialog()
		{
			InitializeComponent();

            // This array must exist before the Mask page is created, because the assignment
            // through Pages below writes into it; only slot 0 is filled here.
            pages = new IDialogPage[3];

            valuesPage = new Mask();
            valuesPage.BackColor = System.Drawing.Color.Transparent;
            valuesPage.Location = new System.Drawing.Point(0, 0);
            valuesPage.Name = "ValuesDialogPageOld";
            valuesPage.Size = new System.Drawing.Size(356, 308);
            valuesPage.TabIndex = 0;
            this.Pages[0] = valuesPage;
            valuesPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.numbersTab.Controls.Add(valuesPage);
            valuesPage.Dock = System.Windows.Forms.DockStyle.Fill;

			VisualStylesPainter.SetVisualStyleSupport(OKButton,				true);
			VisualStylesPainter.SetVisualStyleSupport(CancelButton,			true);
			VisualStylesPainter.SetVisualStyleSupport(ApplyButton,			true);
            VisualStylesPainter.SetVisualStyleSupport(tabGroupValues,       true);
            VisualStylesPainter.SetVisualStyleSupport(databarsTab,          true);
            VisualStylesPainter.SetVisualStyleSupport(borderTab,            true);
            VisualStylesPainter.SetVisualStyleSupport(numbersTab,           true);
            VisualStylesPainter.SetVisualStyleSupport(valuesPage,           true);
            VisualStylesPainter.SetVisualStyleSupport(cboValuesSelector,    true);
            VisualStylesPainter.SetVisualStyleSupport(cboDataBars,          true);
            VisualStylesPainter.SetVisualStyleSupport(cboIndicators,        true);
            VisualStylesPainter.SetVisualStyleSupport(displayTab,           true);
            VisualStylesPainter.SetVisualStyleSupport(checkDisplayAsDataBars,     true);
            VisualStylesPainter.SetVisualStyleSupport(checkDisplayAsIndicators,    true);
            VisualStylesPainter.SetVisualStyleSupport(checkDisplayAsValues,        true);
            VisualStylesPainter.SetVisualStyleSupport(labelChooseDisplay,   true);
		}

        public AppearanceDialog(DialogModes mode) : this()
        {
            if (mode.Equals(DialogModes.Measures)) { }
            else if (mode.Equals(DialogModes.Members)) { }
        }

		/// <summary>
		/// The Indicators and Data Bars combos start disabled and the Numbers checkbox starts
		/// checked, so at first only the values combo can be used, until the user ticks another
		/// checkbox.
		/// </summary>
		private void InitializeComponent()
		{
            this.tabGroupValues = new System.Windows.Forms.TabControl();
            this.displayTab = new System.Windows.Forms.TabPage();
            this.cboIndicators = new System.Windows.Forms.ComboBox();
            this.cboDataBars = new System.Windows.Forms.ComboBox();
            this.cboValuesSelector = new System.Windows.Forms.ComboBox();
            this.checkDisplayAsIndicators = new System.Windows.Forms.CheckBox();
            this.checkDisplayAsDataBars = new System.Windows.Forms.CheckBox();
            this.checkDisplayAsValues = new System.Windows.Forms.CheckBox();
            this.labelChooseDisplay = new System.Windows.Forms.Label();
            this.numbersTab = new System.Windows.Forms.TabPage();
            this.databarsTab = new System.Windows.Forms.TabPage();
            this.indicatorsTab = new System.Windows.Forms.TabPage();
            this.borderTab = new System.Windows.Forms.TabPage();
            this.tabNumbers = new System.Windows.Forms.TabPage();
            this.ApplyButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.OKButton = new System.Windows.Forms.Button();
            this.tabGroupValues.SuspendLayout();
            this.displayTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabGroupValues
            // 
            this.tabGroupValues.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tabGroupValues.Controls.Add(this.numbersTab);
            this.tabGroupValues.Controls.Add(this.displayTab);
            this.tabGroupValues.Controls.Add(this.databarsTab);
            this.tabGroupValues.Controls.Add(this.indicatorsTab);
            this.tabGroupValues.Controls.Add(this.borderTab);
            this.tabGroupValues.Location = new System.Drawing.Point(6, 8);
            this.tabGroupValues.Name = "tabGroupValues";
            this.tabGroupValues.SelectedIndex = 0;
            this.tabGroupValues.Size = new System.Drawing.Size(368, 334);
            this.tabGroupValues.TabIndex = 0;
            // 
            // displayTab
            // 
            this.displayTab.Controls.Add(this.cboIndicators);
            this.displayTab.Controls.Add(this.cboDataBars);
            this.displayTab.Controls.Add(this.cboValuesSelector);
            this.displayTab.Controls.Add(this.checkDisplayAsIndicators);
            this.displayTab.Controls.Add(this.checkDisplayAsDataBars);
            this.displayTab.Controls.Add(this.checkDisplayAsValues);
            this.displayTab.Controls.Add(this.labelChooseDisplay);
            this.displayTab.Location = new System.Drawing.Point(4, 22);
            this.displayTab.Name = "displayTab";
            this.displayTab.Size = new System.Drawing.Size(360, 308);
            this.displayTab.TabIndex = 3;
            this.displayTab.Text = "Display";
            this.displayTab.UseVisualStyleBackColor = true;
            // 
            // cboIndicators
            // 
            this.cboIndicators.Enabled = false;
            this.cboIndicators.Items.AddRange(new object[] {
            "Arrow",
            "Circles",
            "Half Circles",
            "Buddies",
            "Weather"});
            this.cboIndicators.Location = new System.Drawing.Point(132, 100);
            this.cboIndicators.Name = "cboIndicators";
            this.cboIndicators.Size = new System.Drawing.Size(212, 21);
            this.cboIndicators.TabIndex = 7;
            this.cboIndicators.Text = "Arrows";
            // 
            // cboDataBars
            // 
            this.cboDataBars.Enabled = false;
            this.cboDataBars.Items.AddRange(new object[] {
            "Simple bars",
            "Big bars",
            "Circles",
            "Stars"});
            this.cboDataBars.Location = new System.Drawing.Point(132, 68);
            this.cboDataBars.Name = "cboDataBars";
            this.cboDataBars.Size = new System.Drawing.Size(212, 21);
            this.cboDataBars.TabIndex = 6;
            this.cboDataBars.Text = "Fussy & Focused";
            // 
            // cboValuesSelector
            // 
            this.cboValuesSelector.Items.AddRange(new object[] {
            "General",
            "Number",
            "Currency",
            "Accounting",
            "Percentage",
            "Scientific"});
            this.cboValuesSelector.Location = new System.Drawing.Point(132, 36);
            this.cboValuesSelector.Name = "cboValuesSelector";
            this.cboValuesSelector.Size = new System.Drawing.Size(212, 21);
            this.cboValuesSelector.TabIndex = 5;
            this.cboValuesSelector.Text = "General";
            // 
            // checkDisplayAsIndicators
            // 
            this.checkDisplayAsIndicators.BackColor = System.Drawing.SystemColors.Control;
            this.checkDisplayAsIndicators.Location = new System.Drawing.Point(8, 102);
            this.checkDisplayAsIndicators.Name = "checkDisplayAsIndicators";
            this.checkDisplayAsIndicators.Size = new System.Drawing.Size(118, 18);
            this.checkDisplayAsIndicators.TabIndex = 4;
            this.checkDisplayAsIndicators.Text = "Indicators";
            this.checkDisplayAsIndicators.UseVisualStyleBackColor = false;
            this.checkDisplayAsIndicators.CheckedChanged += new System.EventHandler(this.checkDisplayAsIndicators_CheckedChanged);
            // 
            // checkDisplayAsDataBars
            // 
            this.checkDisplayAsDataBars.BackColor = System.Drawing.SystemColors.Control;
            this.checkDisplayAsDataBars.Location = new System.Drawing.Point(8, 72);
            this.checkDisplayAsDataBars.Name = "checkDisplayAsDataBars";
            this.checkDisplayAsDataBars.Size = new System.Drawing.Size(118, 16);
            this.checkDisplayAsDataBars.TabIndex = 3;
            this.checkDisplayAsDataBars.Text = "Data Bars";
            this.checkDisplayAsDataBars.UseVisualStyleBackColor = false;
            this.checkDisplayAsDataBars.CheckedChanged += new System.EventHandler(this.checkDisplayAsDataBars_CheckedChanged);
            // 
            // checkDisplayAsValues
            // 
            this.checkDisplayAsValues.BackColor = System.Drawing.SystemColors.Control;
            this.checkDisplayAsValues.Checked = true;
            this.checkDisplayAsValues.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkDisplayAsValues.Location = new System.Drawing.Point(8, 36);
            this.checkDisplayAsValues.Name = "checkDisplayAsValues";
            this.checkDisplayAsValues.Size = new System.Drawing.Size(118, 22);
            this.checkDisplayAsValues.TabIndex = 2;
            this.checkDisplayAsValues.Text = "Numbers";
            this.checkDisplayAsValues.UseVisualStyleBackColor = false;
            this.checkDisplayAsValues.CheckedChanged += new System.EventHandler(this.checkDisplayAsValues_CheckedChanged);
            // 
            // labelChooseDisplay
            // 
            this.labelChooseDisplay.AutoSize = true;
            this.labelChooseDisplay.BackColor = System.Drawing.SystemColors.Control;
            this.labelChooseDisplay.Location = new System.Drawing.Point(8, 10);
            this.labelChooseDisplay.Name = "labelChooseDisplay";
            this.labelChooseDisplay.Size = new System.Drawing.Size(173, 13);
            this.labelChooseDisplay.TabIndex = 0;
            this.labelChooseDisplay.Text = "Choose how to display your values:";
            // 
            // numbersTab
            // 
            this.numbersTab.Location = new System.Drawing.Point(4, 22);
            this.numbersTab.Name = "numbersTab";
            this.numbersTab.Size = new System.Drawing.Size(360, 308);
            this.numbersTab.TabIndex = 4;
            this.numbersTab.Text = "Numbers";
            this.numbersTab.UseVisualStyleBackColor = true;
            // 
            // databarsTab
            // 
            this.databarsTab.Location = new System.Drawing.Point(4, 22);
            this.databarsTab.Name = "databarsTab";
            this.databarsTab.Size = new System.Drawing.Size(360, 308);
            this.databarsTab.TabIndex = 2;
            this.databarsTab.Text = "Data Bars";
            this.databarsTab.UseVisualStyleBackColor = true;
            // 
            // indicatorsTab
            // 
            this.indicatorsTab.Location = new System.Drawing.Point(4, 22);
            this.indicatorsTab.Name = "indicatorsTab";
            this.indicatorsTab.Size = new System.Drawing.Size(360, 308);
            this.indicatorsTab.TabIndex = 5;
            this.indicatorsTab.Text = "Indicators";
            this.indicatorsTab.UseVisualStyleBackColor = true;
            // 
            // borderTab
            // 
            this.borderTab.Location = new System.Drawing.Point(4, 22);
            this.borderTab.Name = "borderTab";
            this.borderTab.Size = new System.Drawing.Size(360, 308);
            this.borderTab.TabIndex = 1;
            this.borderTab.Text = "Borders";
            this.borderTab.UseVisualStyleBackColor = true;
            // 
            // tabNumbers
            // 
            this.tabNumbers.Location = new System.Drawing.Point(0, 0);
            this.tabNumbers.Name = "tabNumbers";
            this.tabNumbers.Size = new System.Drawing.Size(200, 100);
            this.tabNumbers.TabIndex = 0;
            // 
            // ApplyButton
            // 
            this.ApplyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ApplyButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ApplyButton.Location = new System.Drawing.Point(296, 348);
            this.ApplyButton.Name = "ApplyButton";
            this.ApplyButton.Size = new System.Drawing.Size(78, 22);
            this.ApplyButton.TabIndex = 1;
            this.ApplyButton.Text = "&Apply";
            this.ApplyButton.Click += new System.EventHandler(this.ApplyButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CancelButton.Location = new System.Drawing.Point(213, 348);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(78, 22);
            this.CancelButton.TabIndex = 2;
            this.CancelButton.Text = "&Cancel";
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // OKButton
            // 
            this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OKButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.OKButton.Location = new System.Drawing.Point(130, 348);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(78, 22);
            this.OKButton.TabIndex = 3;
            this.OKButton.Text = "&OK";
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // AppearanceDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(380, 378);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.ApplyButton);
            this.Controls.Add(this.tabGroupValues);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AppearanceDialog";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Appearance";
            this.Load += new System.EventHandler(this.ValueEditorDialog_Load);
            this.tabGroupValues.ResumeLayout(false);
            this.displayTab.ResumeLayout(false);
            this.displayTab.PerformLayout();
            this.ResumeLayout(false);

		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if (components != null) 
					components.Dispose();
			
			base.Dispose( disposing );
		}

		public bool IsModified
		{
			get{ return isModified; }
		}

		public IDialogPage[] Pages
		{
			get{ return pages; }
		}

		public LanveRel.GridServices.Style CurrentStyle
		{
			get{ return style; }
			// Stores the style and, when the first page is a Mask, rebuilds that page's controls
			// from style.Mask, so the assigned style must not be null at that point.
			set{ 
                style = value;
				if( pages.Length > 0 && pages[0] is Mask )
					(pages[0] as Mask).GenerateDialogUIFromGivenMask( style.Mask );
			}
		}

		private void ValueEditorDialog_Load(object sender, System.EventArgs e)
		{
		}
		
		/// <summary>
		/// Sets the flag read through IsModified before closing, so the caller sees true once the
		/// form has closed.
		/// </summary>
		private void OKButton_Click(object sender, System.EventArgs e)
		{
			isModified = true;
            Close();
		}

		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			isModified = false;
			Close();			
		}

		/// <summary>
		/// Marks the dialog modified but leaves it open; a later Cancel resets the flag to false.
		/// </summary>
		private void ApplyButton_Click(object sender, System.EventArgs e)
		{
			isModified = true;
		}

		private void label1_Click(object sender, System.EventArgs e)
		{
		
		}

        /// <summary>
        /// Each display checkbox enables its own combo, so a combo can be edited only while its
        /// checkbox is ticked.
        /// </summary>
        private void checkDisplayAsDataBars_CheckedChanged(object sender, System.EventArgs e)
        {
            this.cboDataBars.Enabled = checkDisplayAsDataBars.Checked;
        }

        private void checkDisplayAsIndicators_CheckedChanged(object sender, EventArgs e)
        {
            this.cboIndicators.Enabled = checkDisplayAsIndicators.Checked;
        }

        private void checkDisplayAsValues_CheckedChanged(object sender, EventArgs e)
        {
            this.cboValuesSelector.Enabled = checkDisplayAsValues.Checked;
        }
	}
}
