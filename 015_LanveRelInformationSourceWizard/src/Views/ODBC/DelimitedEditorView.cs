/*
 * Dialog view for editing one TableQuery, either through the delimiter editor control or as a
 * typed query. LoadView takes the query from args[0] and assigns TableQueryEdited, which fills
 * both inputs and picks the starting mode. The radio buttons, the description labels and clicks on
 * either input all go through the QueryMode setter, which swaps the enabled group. Apply Table and
 * Apply All write the edits back into that TableQuery and return it with a ReturnedAction through
 * _dialogResult; Cancel only sets the Cancel result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;

namespace LanveRel.InformationSourceWizard.Views.ODBC
{
	public class DelimitedEditorView : FloatingView
	{
		public DelimitedEditorView()
		{ 
			InitializeComponent();
			txtBoxQuery.BackColor = Color.White;
		}

		public DelimitedEditorView(Prism.Runtime.AES.Host.Environment env)
			: base(env)
		{
			// frame
			base.FloatingFrameType = FloatingFrameType.Dialog;
			InitializeComponent();
			base.Title = "Edit Delimiter";

			// dialog buttons
			base.MinSize = base.MaxSize = this.Size;
			base.ViewDefaultSize = this.Size;
			base.OKButton = btnApplyAll;
			base.CancelButton = btnCancel;
		}

		/// <summary>
		/// Second element of the returned values. Close turns every value other than Table into
		/// All, so None is never returned from this view.
		/// </summary>
		public enum ReturnedAction
		{
			None,
			Table,
			All
		}

		private IContainer components;

		#region View Controls

		private Button btnApplyAll;
		private Button btnCancel;
		private DelimiterEditorControl editControl;
		private Button btnApplyTable;
		private RadioButton rdBtnQueryInput;
		private RadioButton rdBtnDelimiter;
		private Label lblAutoDescription;
		private Label lblManualDescription;
		private TextBox txtBoxQuery;
		private GroupBox grpQuery;
		private GroupBox grpDelimiter;
		private FlowLayoutPanel flowLayoutPanel1;
		private FlowLayoutPanel flowLayoutPanel2;

		#endregion

		#region Properties

		public TableQuery DelimitedQueryDisplayed
		{
			get { return editControl.TableQueryDisplayed; }
		}

		public string UserDefinedQuery
		{
			get { return txtBoxQuery.Text; }
		}
		
		public TableQuery.Mode QueryMode
		{
			get { return rdBtnDelimiter.Checked ? TableQuery.Mode.Delimited : TableQuery.Mode.User; }
			// Setting Checked raises rdBtn_CheckedChanged, which assigns the same mode again; that
			// nested call finds the button already checked, so no further event fires. User mode
			// disables Apply All, so a typed query can only be applied to the current table.
			set
			{
				var newValue = value;
				switch (newValue)
				{
					case TableQuery.Mode.Delimited:
						btnApplyAll.Enabled = true;
						rdBtnDelimiter.Checked = true;
						grpDelimiter.Enabled = true;
						grpQuery.Enabled = false;
						break;
					case TableQuery.Mode.User:
						btnApplyAll.Enabled = false;
						rdBtnQueryInput.Checked = true;
						grpDelimiter.Enabled = false;
						grpQuery.Enabled = true;
						txtBoxQuery.Focus();
						break;
					default:
						rdBtnDelimiter.Checked = true;
						break;
				}
			}
		}

		public TableQuery TableQueryEdited
		{
			get { return editControl.TableQuery; }
			// A null value, or one not in User mode, opens in Delimited mode.
			set
			{
				editControl.TableQuery = value;

				// user defined query setup
				txtBoxQuery.Text = value.UserDefinedQuery;

				// set properties of dialog
				if (value != null && value.IsUserDefined)
					QueryMode = TableQuery.Mode.User;
				else
					QueryMode = TableQuery.Mode.Delimited;
			}
		}

		#endregion

		#region General View Events

		/// <summary>
		/// Throws unless args[0] is a TableQuery. This replaces the constructor's title; a table
		/// named Orders gives "Orders Query Properties".
		/// </summary>
		public override bool LoadView(params object[] args)
		{
			if (args == null || args.Length == 0 || !(args[0] is TableQuery))
				throw new ArgumentException("No Table Query recieved to the Delimiter Editor View.");

			// set the data
			TableQueryEdited = args[0] as TableQuery;

			// set the view title
			base.Title = string.Format("{0} Query Properties", TableQueryEdited == null ? "Table" : TableQueryEdited.TableName);
			base.SubTitle = string.Empty;

			return base.LoadView(args);
		}

		#endregion

		#region Control Events

		/// <summary>
		/// The editor is saved first so that TableQueryEdited, read back from it, holds the current
		/// edits. Mode is written after the user text because that setter switches to User whenever
		/// the text is non-empty, so this order lets the dialog's choice win.
		/// </summary>
		private void Close(ReturnedAction result)
		{
			// save before closing
			editControl.Save();
			TableQueryEdited.UserDefinedQuery = txtBoxQuery.Text;
			TableQueryEdited.QueryMode = QueryMode;
			
			// return the data
			if (result == ReturnedAction.Table)
				_dialogResult.ReturnValues = new object[] { TableQueryEdited, ReturnedAction.Table };
			else
				_dialogResult.ReturnValues = new object[] { TableQueryEdited, ReturnedAction.All };

			_dialogResult.DialogResult = DialogResult.OK;
			ParentFrame.Close();
		}

		private void btnApplyTable_Click(object sender, EventArgs e)
		{
			Close(ReturnedAction.Table);
		}

		private void btnApplyAll_Click(object sender, EventArgs e)
		{
			Close(ReturnedAction.All);
		}

	 	/// <summary>
	 	/// Neither the typed text nor the mode is written back, and the editor is not saved.
	 	/// </summary>
	 	private void btnCancel_Click(object sender, EventArgs e)
		{
			_dialogResult.DialogResult = DialogResult.Cancel;
			ParentFrame.Close();
		}

		private void rdBtn_CheckedChanged(object sender, EventArgs e)
		{
			var rdbtn = sender as RadioButton;
			if (rdbtn == null || !rdbtn.Checked)
				return;

			if (rdbtn.Name == "rdBtnDelimiter")
				QueryMode = TableQuery.Mode.Delimited;
			else
				QueryMode = TableQuery.Mode.User;
		}

		/// <summary>
		/// The guard skips re-running the QueryMode setter when the clicked item's mode is already
		/// active.
		/// </summary>
		private void lblManualDescription_Click(object sender, EventArgs e)
		{
			if (QueryMode == TableQuery.Mode.User)
				return;
			
			QueryMode = TableQuery.Mode.User;
		}

		private void lblAutoDescription_Click(object sender, EventArgs e)
		{
			if (QueryMode == TableQuery.Mode.Delimited)
				return;
			
			QueryMode = TableQuery.Mode.Delimited;
		}

		private void editControl_Click(object sender, EventArgs e)
		{
			if (QueryMode == TableQuery.Mode.Delimited)
				return;
			
			QueryMode = TableQuery.Mode.Delimited;
		}

		private void txtBoxQuery_Click(object sender, EventArgs e)
		{
			if (QueryMode == TableQuery.Mode.User)
				return;
			
			QueryMode = TableQuery.Mode.User;
		}

		private void WhitenControl_EnabledChanged(object sender, EventArgs e)
		{
			(sender as Control).BackColor = Color.White;
		}

		#endregion

		#region Windows Designer

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Both radio buttons share flowLayoutPanel1 as parent, so WinForms makes them one
		/// exclusive pair. The button row flows right to left, which puts Cancel rightmost.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnApplyAll = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.grpDelimiter = new System.Windows.Forms.GroupBox();
			this.editControl = new LanveRel.InformationSourceWizard.Views.ODBC.DelimiterEditorControl();
			this.grpQuery = new System.Windows.Forms.GroupBox();
			this.txtBoxQuery = new System.Windows.Forms.TextBox();
			this.lblManualDescription = new System.Windows.Forms.Label();
			this.lblAutoDescription = new System.Windows.Forms.Label();
			this.rdBtnQueryInput = new System.Windows.Forms.RadioButton();
			this.rdBtnDelimiter = new System.Windows.Forms.RadioButton();
			this.btnApplyTable = new System.Windows.Forms.Button();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
			this.grpDelimiter.SuspendLayout();
			this.grpQuery.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.flowLayoutPanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnApplyAll
			// 
			this.btnApplyAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
			this.btnApplyAll.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnApplyAll.Location = new System.Drawing.Point(283, 3);
			this.btnApplyAll.Name = "btnApplyAll";
			this.btnApplyAll.Size = new System.Drawing.Size(75, 23);
			this.btnApplyAll.TabIndex = 6;
			this.btnApplyAll.Text = "Apply All";
			this.btnApplyAll.UseVisualStyleBackColor = true;
			this.btnApplyAll.Click += new System.EventHandler(this.btnApplyAll_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnCancel.Location = new System.Drawing.Point(461, 3);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 7;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// grpDelimiter
			// 
			this.grpDelimiter.Controls.Add(this.editControl);
			this.grpDelimiter.Location = new System.Drawing.Point(12, 61);
			this.grpDelimiter.Margin = new System.Windows.Forms.Padding(12, 3, 12, 3);
			this.grpDelimiter.Name = "grpDelimiter";
			this.grpDelimiter.Size = new System.Drawing.Size(539, 140);
			this.grpDelimiter.TabIndex = 0;
			this.grpDelimiter.TabStop = false;
			// 
			// editControl
			// 
			this.editControl.BackColor = System.Drawing.Color.White;
			this.editControl.EndingDelimiter = null;
			this.editControl.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.editControl.Location = new System.Drawing.Point(8, 14);
			this.editControl.Name = "editControl";
			this.editControl.Size = new System.Drawing.Size(525, 120);
			this.editControl.StartingDelimiter = null;
			this.editControl.TabIndex = 2;
			this.editControl.TableQuery = null;
			this.editControl.Click += new System.EventHandler(this.editControl_Click);
			// 
			// grpQuery
			// 
			this.grpQuery.Controls.Add(this.txtBoxQuery);
			this.grpQuery.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grpQuery.Location = new System.Drawing.Point(12, 243);
			this.grpQuery.Margin = new System.Windows.Forms.Padding(12, 3, 12, 3);
			this.grpQuery.Name = "grpQuery";
			this.grpQuery.Size = new System.Drawing.Size(539, 77);
			this.grpQuery.TabIndex = 0;
			this.grpQuery.TabStop = false;
			// 
			// txtBoxQuery
			// 
			this.txtBoxQuery.BackColor = System.Drawing.Color.White;
			this.txtBoxQuery.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtBoxQuery.Location = new System.Drawing.Point(7, 20);
			this.txtBoxQuery.Multiline = true;
			this.txtBoxQuery.Name = "txtBoxQuery";
			this.txtBoxQuery.Size = new System.Drawing.Size(523, 42);
			this.txtBoxQuery.TabIndex = 4;
			this.txtBoxQuery.Click += new System.EventHandler(this.txtBoxQuery_Click);
			this.txtBoxQuery.EnabledChanged += new System.EventHandler(this.WhitenControl_EnabledChanged);
			// 
			// lblManualDescription
			// 
			this.lblManualDescription.AutoSize = true;
			this.lblManualDescription.ForeColor = System.Drawing.SystemColors.GrayText;
			this.lblManualDescription.Location = new System.Drawing.Point(12, 227);
			this.lblManualDescription.Margin = new System.Windows.Forms.Padding(12, 0, 3, 0);
			this.lblManualDescription.Name = "lblManualDescription";
			this.lblManualDescription.Size = new System.Drawing.Size(231, 13);
			this.lblManualDescription.TabIndex = 9;
			this.lblManualDescription.Text = "Type your query at the text box below.\r\n";
			this.lblManualDescription.Click += new System.EventHandler(this.lblManualDescription_Click);
			// 
			// lblAutoDescription
			// 
			this.lblAutoDescription.AutoSize = true;
			this.lblAutoDescription.ForeColor = System.Drawing.SystemColors.GrayText;
			this.lblAutoDescription.Location = new System.Drawing.Point(12, 32);
			this.lblAutoDescription.Margin = new System.Windows.Forms.Padding(12, 0, 3, 0);
			this.lblAutoDescription.Name = "lblAutoDescription";
			this.lblAutoDescription.Size = new System.Drawing.Size(539, 26);
			this.lblAutoDescription.TabIndex = 0;
			this.lblAutoDescription.Text = "Set query identifies\' delimiters by selecting one of the available delimiter type" +
    "s \r\nor set your custom delimiters and watch the query preview as it displays the" +
    " resulting query.\r\n";
			this.lblAutoDescription.Click += new System.EventHandler(this.lblAutoDescription_Click);
			// 
			// rdBtnQueryInput
			// 
			this.rdBtnQueryInput.AutoSize = true;
			this.rdBtnQueryInput.ForeColor = System.Drawing.Color.RoyalBlue;
			this.rdBtnQueryInput.Location = new System.Drawing.Point(6, 207);
			this.rdBtnQueryInput.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
			this.rdBtnQueryInput.Name = "rdBtnQueryInput";
			this.rdBtnQueryInput.Size = new System.Drawing.Size(138, 17);
			this.rdBtnQueryInput.TabIndex = 3;
			this.rdBtnQueryInput.TabStop = true;
			this.rdBtnQueryInput.Text = "Manual Query Input";
			this.rdBtnQueryInput.UseVisualStyleBackColor = true;
			this.rdBtnQueryInput.CheckedChanged += new System.EventHandler(this.rdBtn_CheckedChanged);
			// 
			// rdBtnDelimiter
			// 
			this.rdBtnDelimiter.AutoSize = true;
			this.rdBtnDelimiter.ForeColor = System.Drawing.Color.RoyalBlue;
			this.rdBtnDelimiter.Location = new System.Drawing.Point(6, 12);
			this.rdBtnDelimiter.Margin = new System.Windows.Forms.Padding(6, 12, 3, 3);
			this.rdBtnDelimiter.Name = "rdBtnDelimiter";
			this.rdBtnDelimiter.Size = new System.Drawing.Size(147, 17);
			this.rdBtnDelimiter.TabIndex = 1;
			this.rdBtnDelimiter.TabStop = true;
			this.rdBtnDelimiter.Text = "Auto Query Structure";
			this.rdBtnDelimiter.UseVisualStyleBackColor = true;
			this.rdBtnDelimiter.CheckedChanged += new System.EventHandler(this.rdBtn_CheckedChanged);
			// 
			// btnApplyTable
			// 
			this.btnApplyTable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Right)));
			this.btnApplyTable.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.btnApplyTable.Location = new System.Drawing.Point(364, 3);
			this.btnApplyTable.Name = "btnApplyTable";
			this.btnApplyTable.Size = new System.Drawing.Size(91, 23);
			this.btnApplyTable.TabIndex = 5;
			this.btnApplyTable.Text = "Apply Table";
			this.btnApplyTable.UseVisualStyleBackColor = true;
			this.btnApplyTable.Click += new System.EventHandler(this.btnApplyTable_Click);
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Controls.Add(this.rdBtnDelimiter);
			this.flowLayoutPanel1.Controls.Add(this.lblAutoDescription);
			this.flowLayoutPanel1.Controls.Add(this.grpDelimiter);
			this.flowLayoutPanel1.Controls.Add(this.rdBtnQueryInput);
			this.flowLayoutPanel1.Controls.Add(this.lblManualDescription);
			this.flowLayoutPanel1.Controls.Add(this.grpQuery);
			this.flowLayoutPanel1.Controls.Add(this.flowLayoutPanel2);
			this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(563, 384);
			this.flowLayoutPanel1.TabIndex = 10;
			// 
			// flowLayoutPanel2
			// 
			this.flowLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.flowLayoutPanel2.AutoSize = true;
			this.flowLayoutPanel2.Controls.Add(this.btnCancel);
			this.flowLayoutPanel2.Controls.Add(this.btnApplyTable);
			this.flowLayoutPanel2.Controls.Add(this.btnApplyAll);
			this.flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.flowLayoutPanel2.Location = new System.Drawing.Point(12, 335);
			this.flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(12, 12, 12, 0);
			this.flowLayoutPanel2.Name = "flowLayoutPanel2";
			this.flowLayoutPanel2.Size = new System.Drawing.Size(539, 29);
			this.flowLayoutPanel2.TabIndex = 10;
			// 
			// DelimitedEditorView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.flowLayoutPanel1);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "DelimitedEditorView";
			this.Size = new System.Drawing.Size(563, 384);
			this.grpDelimiter.ResumeLayout(false);
			this.grpQuery.ResumeLayout(false);
			this.grpQuery.PerformLayout();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.flowLayoutPanel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

	}
}
