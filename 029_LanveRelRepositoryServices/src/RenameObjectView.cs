/*
 * A fixed-size floating view that shows a message with Continue and Cancel buttons, with its
 * title, message and button labels taken from resource strings. Continue starts disabled, and in
 * the code shown only the selection-change handler enables it. Once the view is placed in a form,
 * Enter and Escape map to Continue and Cancel. PrismDialogResult starts as No.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.AES.Views;
using LanveRel.Repository.Interfaces;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Drawing;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.RepositoryServices
{
	/// <summary>
	/// View used to prompt user which Datasource to use when working directly from the Repository.
	/// </summary>
	public class RenameObjectView : FloatingView
	{
		private Label _content;
		private Button _cancelBtn;
		private System.ComponentModel.Container components = null;
		private Button _continueBtn;

		public RenameObjectView(Environment env)
			: base(env)
		{
			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();

			// Setting the default, maximum and minimum sizes to the designer size of 408 by 129
			// keeps the view from being resized.
			this.ViewDefaultSize = this.Size;
			this.MaxSize = this.Size;
			this.MinSize = this.Size;
			// Closing the view without choosing a button leaves the result at No.
			this.PrismDialogResult = new PrismDialogResultArgs(DialogResult.No);

			Title = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.QuestionComposition.Messages", "DefineDatasourceView.Title");
			_content.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.QuestionComposition.Messages", "DefineDatasourceView.Text");

			_cancelBtn.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "CANCEL");
			_continueBtn.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "CONTINUE");
			this.ResumeLayout(false);

			VisualStylesPainter.SetVisualStyleSupport(_cancelBtn, true);
			VisualStylesPainter.SetVisualStyleSupport(_continueBtn, true);
		}
		/// <summary>
		/// Designer-only constructor: it has no environment and loads no resource text, so the
		/// buttons keep their placeholder labels.
		/// </summary>
		public RenameObjectView()
		{
			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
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

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			_content = new Label();
			_cancelBtn = new Button();
			_continueBtn = new Button();
			this.SuspendLayout();
			// 
			// _content
			// 
			_content.BackColor = Color.Transparent;
			_content.Location = new System.Drawing.Point(8, 8);
			_content.Name = "_content";
			_content.Size = new Size(392, 44);
			_content.TabIndex = 0;
			_content.Text = "In order to continue, the Question must be defined with a Data Source. Please select a Data Source or Cancel.";
			// 
			// _cancelBtn
			// 
			_cancelBtn.Location = new System.Drawing.Point(306, 99);
			_cancelBtn.Name = "_cancelBtn";
			_cancelBtn.Size = new Size(78, 23);
			_cancelBtn.TabIndex = 1;
			_cancelBtn.Text = "button1";
			// 
			// _continueBtn
			// 
			_continueBtn.Enabled = false;
			_continueBtn.Location = new System.Drawing.Point(220, 99);
			_continueBtn.Name = "_continueBtn";
			_continueBtn.Size = new Size(78, 23);
			_continueBtn.TabIndex = 2;
			_continueBtn.Text = "button2";
			// 
			// DefineDatasourceView
			// 
			this.Controls.Add(_continueBtn);
			this.Controls.Add(_cancelBtn);
			this.Controls.Add(_content);
			this.Name = "DefineDatasourceView";
			this.Size = new Size(408, 129);
			this.ResumeLayout(false);

		}
		#endregion

		public override bool LoadView(params object[] args)
		{
			base.LoadView(args);

			return true;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// The separator line runs 8 pixels in from each side and 8 pixels above the buttons.
			// At the designer size it spans x 8 to 400 at y 91.
			CommonDrawingFunctions.DrawHorizontalXPLine(e.Graphics, 8, this.Width - 8, _continueBtn.Top - 8);
		}
		protected override void OnParentChanged(System.EventArgs e)
		{
			base.OnParentChanged (e);
			// Parent becomes null when the view is removed, so the form settings are applied only
			// when the view is attached.
			if (this.Parent != null)
			{
				this.ParentForm.AcceptButton = _continueBtn;
				this.ParentForm.CancelButton = _cancelBtn;
				this.ParentForm.BackColor = CColors.Control;
			}
		}

		private void _combo_SelectedDatasourceChanged(object sender, EventArgs e)
		{
			_continueBtn.Enabled = true;
		}
	}
}
