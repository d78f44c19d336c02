using System.ComponentModel;
using System.Windows.Forms;

namespace Prism.Runtime.AES.Windows
{
	/// <summary>
	/// Summary description for Form_TrayIcon.
	/// </summary>
	public class TrayIconForm : Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

        #region Constructors and Initialization

		/// <summary>
		/// Basic constructor.
		/// </summary>
		public TrayIconForm()
		{
			InitializeComponent();

			// The form stays invisible, out of the taskbar and without a caption or buttons.
			this.ShowInTaskbar = false;
			this.Visible = false;
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.ControlBox = false;
			this.ShowIcon = false;
			// Clears the title set by InitializeComponent, which must run first.
			this.Text = string.Empty;
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "TrayIconForm";
        }
        #endregion // Windows Form Designer generated code

        #endregion // Constructors and Initialization
    }
}
