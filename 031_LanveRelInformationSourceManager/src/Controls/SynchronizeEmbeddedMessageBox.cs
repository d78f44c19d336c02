/*
 * Asks whether to synchronize a data source document whose source data changed, in a fixed-size
 * dialog with localized texts. LoadView must receive the DataSourceDocument first; it builds the
 * message from the document's caption and stores the document for the Always button. Yes and
 * Always set the dialog result to Yes, while No leaves the default No set in the constructor.
 * Always also switches the document's synchronization mode to Always and saves it through
 * LocalManagerService.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Resources;
using LanveRel.InformationSourceManager.Documents;

namespace LanveRel.InformationSourceManager.Controls
{
	/// <summary>
	/// Summary description for SynchronizeEmbeddedMessageBox.
	/// </summary>
	public class SynchronizeEmbeddedMessageBox : FloatingView
	{
		private System.Windows.Forms.Button _yesButton;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.Button _noButton;
		private System.Windows.Forms.Button _alwaysButton;
		private System.Windows.Forms.Label _question;
		private DevComponents.DotNetBar.LabelX _content;

		/// <summary>
		/// Set by LoadView; the Always handler reads and saves it, so it is null until LoadView has
		/// run.
		/// </summary>
		private LanveRel.InformationSourceManager.Documents.DataSourceDocument _dsdoc;
		
		/// <summary>
		/// Sizes are pinned to the designer size so the dialog cannot be resized.
		/// </summary>
		public SynchronizeEmbeddedMessageBox(Prism.Runtime.AES.Host.Environment env) : base (env)
		{
			// Required for Windows Form Designer support
			InitializeComponent();
			this.FloatingFrameType = FloatingFrameType.Dialog;
			this.ViewDefaultSize = this.Size;
			this.MaxSize = this.Size;
			this.MinSize = this.Size;
			// Preset to No, so closing by the No button, Escape or the window itself reports No
			// unless Yes or Always replaced it.
			this.PrismDialogResult = new Prism.Runtime.Common.PrismDialogResultArgs(System.Windows.Forms.DialogResult.No);
			_question.Text = ResourceExtractor.GetString(InformationSourceManagerDocument.cISMResource,"SynchronizeEmbedded.Question");
			this.Title = ResourceExtractor.GetString(InformationSourceManagerDocument.cISMResource,"SynchronizeEmbedded.Title");
			this.SubTitle = "the source data was changed";
			
			_yesButton.Text =ResourceExtractor.GetString(ResourceNames.CommonResources,"YES");
			_noButton.Text = ResourceExtractor.GetString(ResourceNames.CommonResources,"NO");
			_alwaysButton.Text = ResourceExtractor.GetString(ResourceNames.CommonResources,"ALWAYS");
		}
		
		public SynchronizeEmbeddedMessageBox()
		{
			// Required for Windows Form Designer support
			InitializeComponent();
		}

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._yesButton = new System.Windows.Forms.Button();
			this._noButton = new System.Windows.Forms.Button();
			this._alwaysButton = new System.Windows.Forms.Button();
			this._question = new System.Windows.Forms.Label();
			this._content = new DevComponents.DotNetBar.LabelX();
			this.SuspendLayout();
			// 
			// _yesButton
			// 
			this._yesButton.Location = new System.Drawing.Point(228, 104);
			this._yesButton.Name = "_yesButton";
			this._yesButton.Size = new System.Drawing.Size(78, 23);
			this._yesButton.TabIndex = 1;
			this._yesButton.Text = "button1";
			this._yesButton.Click += new System.EventHandler(this._yesButton_Click);
			// 
			// _noButton
			// 
			this._noButton.Location = new System.Drawing.Point(312, 104);
			this._noButton.Name = "_noButton";
			this._noButton.Size = new System.Drawing.Size(78, 23);
			this._noButton.TabIndex = 2;
			this._noButton.Text = "button2";
			this._noButton.Click += new System.EventHandler(this._noButton_Click);
			// 
			// _alwaysButton
			// 
			this._alwaysButton.Location = new System.Drawing.Point(144, 104);
			this._alwaysButton.Name = "_alwaysButton";
			this._alwaysButton.Size = new System.Drawing.Size(78, 23);
			this._alwaysButton.TabIndex = 3;
			this._alwaysButton.Text = "button2";
			this._alwaysButton.Click += new System.EventHandler(this._alwaysButton_Click);
			// 
			// _question
			// 
			this._question.BackColor = System.Drawing.Color.Transparent;
			this._question.Location = new System.Drawing.Point(8, 72);
			this._question.Name = "_question";
			this._question.Size = new System.Drawing.Size(392, 16);
			this._question.TabIndex = 4;
			// 
			// _content
			// 
			this._content.AntiAlias = false;
			this._content.Location = new System.Drawing.Point(8, 8);
			this._content.Name = "_content";
			this._content.Size = new System.Drawing.Size(392, 61);
			this._content.TabIndex = 5;
			this._content.TextLineAlignment = System.Drawing.StringAlignment.Near;
			// 
			// SynchronizeEmbeddedMessageBox
			// 
			this.Controls.Add(this._content);
			this.Controls.Add(this._question);
			this.Controls.Add(this._alwaysButton);
			this.Controls.Add(this._noButton);
			this.Controls.Add(this._yesButton);
			this.Name = "SynchronizeEmbeddedMessageBox";
			this.Size = new System.Drawing.Size(408, 136);
			this.ResumeLayout(false);

		}
		#endregion

		
		/// <summary>
		/// Accepts exactly one DataSourceDocument; a null array, a wrong count, a null element or
		/// another type throws.
		/// </summary>
		public override bool LoadView(params object[] args)
		{
			// read args
			base.LoadView (args);
			if (args == null)
			{ throw Exceptions.NullReference("args"); }
			if (args.Length != 1)
			{ throw Exceptions.ArgumentException("args", "Expecting InformationSourceDocument"); }
			if (!(args[0] is DataSourceDocument))
			{ throw TypeErrorException.Generate(args[0].GetType(), typeof(DataSourceDocument)); }
			this._dsdoc = args[0] as DataSourceDocument;
			// The caption is wrapped in b tags ahead of the localized text, which is formatted
			// with the brand name as its first argument.
			this._content.Text = "<b>" + _dsdoc.Caption + "</b> " +
				String.Format(Prism.Runtime.Common.Resources.ResourceExtractor.GetString(InformationSourceManagerDocument.cISMResource,"SynchronizeEmbedded.Text"), Prism.Runtime.Common.Resources.Branding.Brand.Brand_prism);
			return true;
		}

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged (e);
			if (this.Parent != null)
			{
				// Enter presses Yes and Escape presses No once the view sits on a form.
				ParentForm.AcceptButton = _yesButton;
				ParentForm.CancelButton = _noButton;
				ParentForm.BackColor = CColors.Control;
			}
		}

		private void _yesButton_Click(object sender, System.EventArgs e)
		{
			this.PrismDialogResult = new Prism.Runtime.Common.PrismDialogResultArgs(System.Windows.Forms.DialogResult.Yes);
			this.FindForm().Close();
		}

		private void _noButton_Click(object sender, System.EventArgs e)
		{
			// Leaves the No result from the constructor in place.
			this.FindForm().Close();
		}

		private void _alwaysButton_Click(object sender, System.EventArgs e)
		{
			// Result is Yes, as for the Yes button, and the mode change is saved before the form
			// closes.
			this.PrismDialogResult = new Prism.Runtime.Common.PrismDialogResultArgs(System.Windows.Forms.DialogResult.Yes);
			this._dsdoc.SynchronizationInfo.SyncMode = SyncInfo.SynchronizationMode.Always;
			LocalManagerService.SaveDatasource(_dsdoc);
			this.FindForm().Close();
		}
	}
}
