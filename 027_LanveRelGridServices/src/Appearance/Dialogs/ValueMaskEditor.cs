using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Prism.Runtime.Common.ValueMasks;

using Prodige.Drawing;

namespace LanveRel.GridServices.Appearance.Dialogs
{
	/// <summary>
	/// Summary description for ValueMaskEditor.
	/// </summary>
	public class ValueMaskEditor : Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private Container components;

		/// <summary>
		/// The form only sets its size, name and title and contains no controls.
		/// </summary>
		public ValueMaskEditor()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Owned components are released only on an explicit dispose, not from the finalizer
			// path.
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
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(400, 374);
			this.Name = "ValueMaskEditor";
			this.Text = "ValueMaskEditor";
		}
		#endregion
	}
}
