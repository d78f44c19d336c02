/*
 * Shows synchronization errors in a fixed-size dialog and reports the user's choice through
 * PrismDialogResult. LoadView takes one SynchResultArgs, fills the list with up to 1024 errors
 * sorted by row number, and hooks the optional callback onto BeforeCancel. The three buttons close
 * the form with Retry, Yes or Cancel; Cancel first raises BeforeCancel so a subscriber can keep
 * the dialog open. The nested sorter orders items by their integer Tag, which LoadView sets to
 * each error's row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES;
using Prism.Runtime.Common;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.InformationSourceManager.Controls
{
	/// <summary>
	/// Summary description for SynchResultView.
	/// </summary>
	public class SynchResultView : FloatingView
	{
		/// <summary>
		/// Cap on listed errors; beyond it one extra marker row stands for the rest.
		/// </summary>
		private const int _MaxVisibleErrors = 1024;
		/// <summary>
		/// Raised by the Cancel button with Cancel preset to true; a handler that sets it to false
		/// keeps the dialog open.
		/// </summary>
		public event CancelableEventHandler BeforeCancel;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button _cancelBtn;
		private System.Windows.Forms.Button _continueBtn;
		private System.Windows.Forms.ListView _list;
		private System.Windows.Forms.Label _titleLbl;
		private System.Windows.Forms.ColumnHeader _rowHeader;
		private System.Windows.Forms.ColumnHeader _msgHeader;
		private System.Windows.Forms.Button _ignoreBtn;

		public SynchResultView(Prism.Runtime.AES.Host.Environment env) : base(env)
		{
			// Required for Windows Form Designer support
			InitializeComponent();
			this.Title = "Synchronization error";
			this.SubTitle = "errors occured while synchronizing";
			
			// Default, minimum and maximum size all equal the designer size, so the frame cannot
			// be resized.
			this.ViewDefaultSize = this.MaxSize = this.MinSize = this.Size;
			this.FloatingFrameType = FloatingFrameType.Dialog;
		}
		
		public SynchResultView()
		{
			// Required for Windows Form Designer support
			InitializeComponent();

			this.Title = "Synchronization error";
			// prevent designer from resizing this.
			this.MinSize = this.Size;
			this.ViewDefaultSize = this.Size;
		}
		#region Standard implementation

		/// <summary>
		/// Expects exactly one non-null SynchResultArgs argument and throws otherwise.
		/// </summary>
		public override bool LoadView(params object[] args)
		{
			// read args
			if (args.Length != 1)
			{ throw new ArgumentException("Expecting SynchResultArgs"); }
			PrismNullArgumentException.VerifyNotNull(args[0], "args[0]");
			TypeErrorException.CheckType<SynchResultArgs>(args[0]);
			SynchResultArgs errorArgs = (SynchResultArgs)args[0];
			if (errorArgs.Errors.Count == 0)
			{
				ParentFrame.Close();
			}
			// show results
			_list.BeginUpdate();
			_list.ListViewItemSorter = new ListViewColumnSorter();

			// Example: 1500 errors gives tooMuch true and 1024 listed rows plus the marker; 10
			// errors lists all 10.
			bool tooMuch = errorArgs.Errors.Count > _MaxVisibleErrors;
			int moreErrors = tooMuch? _MaxVisibleErrors : errorArgs.Errors.Count;
			for (int i = 0; i < moreErrors; i++)
			{
				ListViewItem item = new ListViewItem(new string[]{errorArgs.Errors[i].Row.ToString(), errorArgs.Errors[i].Message});
				item.Tag = errorArgs.Errors[i].Row;
				_list.Items.Add(item);
			}
			if (tooMuch)
			{
				// The marker row's Tag is int.MaxValue, so the sorter places it after every real
				// row.
				ListViewItem item = new ListViewItem(new string[]{int.MaxValue.ToString(), "Etc'"});
				item.ForeColor = Color.Navy;
				item.Tag = int.MaxValue;

				_list.Items.Add(item);
			}

			// Fills the rest of the list width with the message column; with the designer sizes,
			// 382 - 8 - 48 = 326.
			_msgHeader.Width = _list.Width - 8 - _rowHeader.Width;
			_list.Sort();
			_list.EndUpdate();

			if (errorArgs.BeforeCancelCallback != null)
			{
				BeforeCancel += errorArgs.BeforeCancelCallback;
			}

			return true;
		}

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged (e);
			if (this.Parent != null)
			{
				// Enter triggers this button, which is labelled Retry.
				this.ParentForm.AcceptButton = _ignoreBtn;
				this.ParentForm.BackColor = CColors.Control;
			}
		}
		#endregion
		#region Event handlers

		private void _list_SizeChanged(object sender, System.EventArgs e)
		{
			_msgHeader.Width = _list.Width - 8 - _rowHeader.Width;
		}

		private void _cancelBtn_Click(object sender, System.EventArgs e)
		{
			CancelableEventArgs args = new CancelableEventArgs(true);
			if (BeforeCancel != null)
			{
				BeforeCancel(this, args);
			}
			// A handler cleared Cancel, so the form is not closed.
			if (!args.Cancel)
			{
				return;
			}
			this.PrismDialogResult.DialogResult = DialogResult.Cancel;
			this.FindForm().Close();
		}

		private void _continueBtn_Click(object sender, System.EventArgs e)
		{
			// The Skip all button maps to Yes.
			this.PrismDialogResult.DialogResult = DialogResult.Yes;
			this.FindForm().Close();
		}
		private void _ignoreBtn_Click(object sender, System.EventArgs e)
		{
			// The button labelled Retry maps to Retry.
			PrismDialogResult.DialogResult = DialogResult.Retry ;
			this.FindForm().Close();
		}

		#endregion

		#region Dispose

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._cancelBtn = new System.Windows.Forms.Button();
			this._continueBtn = new System.Windows.Forms.Button();
			this._list = new System.Windows.Forms.ListView();
			this._rowHeader = new System.Windows.Forms.ColumnHeader();
			this._msgHeader = new System.Windows.Forms.ColumnHeader();
			this._titleLbl = new System.Windows.Forms.Label();
			this._ignoreBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _cancelBtn
			// 
			this._cancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._cancelBtn.Location = new System.Drawing.Point(314, 216);
			this._cancelBtn.Name = "_cancelBtn";
			this._cancelBtn.Size = new System.Drawing.Size(67, 23);
			this._cancelBtn.TabIndex = 2;
			this._cancelBtn.Text = "C&ancel";
			this._cancelBtn.UseVisualStyleBackColor = true;
			this._cancelBtn.Click += new System.EventHandler(this._cancelBtn_Click);
			// 
			// _continueBtn
			// 
			this._continueBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._continueBtn.Location = new System.Drawing.Point(241, 216);
			this._continueBtn.Name = "_continueBtn";
			this._continueBtn.Size = new System.Drawing.Size(67, 23);
			this._continueBtn.TabIndex = 1;
			this._continueBtn.Text = "&Skip all";
			this._continueBtn.UseVisualStyleBackColor = true;
			this._continueBtn.Click += new System.EventHandler(this._continueBtn_Click);
			// 
			// _list
			// 
			this._list.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._list.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._rowHeader,
            this._msgHeader});
			this._list.FullRowSelect = true;
			this._list.GridLines = true;
			this._list.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._list.HideSelection = false;
			this._list.LabelWrap = false;
			this._list.Location = new System.Drawing.Point(8, 24);
			this._list.Name = "_list";
			this._list.Size = new System.Drawing.Size(382, 186);
			this._list.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this._list.TabIndex = 0;
			this._list.UseCompatibleStateImageBehavior = false;
			this._list.View = System.Windows.Forms.View.Details;
			this._list.SizeChanged += new System.EventHandler(this._list_SizeChanged);
			// 
			// _rowHeader
			// 
			this._rowHeader.Text = "Row";
			this._rowHeader.Width = 48;
			// 
			// _msgHeader
			// 
			this._msgHeader.Text = "Message";
			this._msgHeader.Width = 326;
			// 
			// _titleLbl
			// 
			this._titleLbl.AutoSize = true;
			this._titleLbl.BackColor = System.Drawing.Color.Transparent;
			this._titleLbl.Location = new System.Drawing.Point(8, 6);
			this._titleLbl.Name = "_title";
			this._titleLbl.Size = new System.Drawing.Size(238, 13);
			this._titleLbl.TabIndex = 3;
			this._titleLbl.Text = "The following errors occured while synchronizing.";
			// 
			// _ignoreBtn
			// 
			this._ignoreBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._ignoreBtn.Location = new System.Drawing.Point(168, 216);
			this._ignoreBtn.Name = "_ignoreBtn";
			this._ignoreBtn.Size = new System.Drawing.Size(67, 23);
			this._ignoreBtn.TabIndex = 4;
			this._ignoreBtn.Text = "&Retry";
			this._ignoreBtn.UseVisualStyleBackColor = true;
			this._ignoreBtn.Click += new System.EventHandler(this._ignoreBtn_Click);
			// 
			// SynchResultView
			// 
            this.Controls.Add(this._ignoreBtn);
            this.Controls.Add(this._titleLbl);
            this.Controls.Add(this._list);
            this.Controls.Add(this._continueBtn);
            this.Controls.Add(this._cancelBtn);
            this.Margin = new System.Windows.Forms.Padding(4);
			this.Name = "SynchResultView";
			this.Padding = new System.Windows.Forms.Padding(4);
			this.Size = new System.Drawing.Size(396, 246);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		
		#region Nested classes

		/// <summary>
		/// Orders list items by row number; every Tag must be a boxed int or the cast throws.
		/// </summary>
		public class ListViewColumnSorter : IComparer
		{
			public ListViewColumnSorter()
			{

			}
	 
			/// <summary>
			/// Compares the row numbers held in the tags of the two list items.
			/// </summary>
			/// <param name="x">First object to be compared</param>
			/// <param name="y">Second object to be compared</param>
			/// <returns>The result of the comparison. "0" if equal, negative if 'x' is less than 'y' and 
			/// positive if 'x' is greater than 'y'</returns>
			public int Compare(object x, object y)
			{	
				object rowX = ((ListViewItem)x).Tag;
				object rowY = ((ListViewItem)y).Tag;
				int cResult = ((int)rowX).CompareTo((int)rowY);
				return(cResult);
			}
		}

		#endregion
	}
}
