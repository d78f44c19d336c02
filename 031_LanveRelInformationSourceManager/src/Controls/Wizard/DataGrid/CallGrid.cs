using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace LanveRel.InformationSourceManager.Controls.Wizard.DataGrid
{
	/// <summary>
	/// Summary description for CallGrid.
	/// </summary>
	public class CallGrid : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Opens a separate GridReader window. This form keeps no reference to it, so the two
		/// windows are not linked.
		/// </summary>
		public CallGrid()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			GridReader gr = new GridReader();
			gr.Visible=true;
		
		}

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// CallGrid
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(534, 464);
			this.Name = "CallGrid";
			this.Text = "CallGrid";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
