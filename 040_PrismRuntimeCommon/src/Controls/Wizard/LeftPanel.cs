using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Prodige.Drawing;
using Rectangle = System.Drawing.Rectangle;
using Prism.Runtime.Common.Drawing;

namespace Prism.Runtime.Common.Controls.Wizard
{
	/// <summary>
	/// Summary description for LeftPanel.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
	public class LeftPanel : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Default width
		/// </summary>
		public const int _DefaultWidth = 182;
		WizardLeftPanel _pic;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Initializes a new instance of the <b>LeftPanel</b> class.
		/// </summary>
		public LeftPanel()
		{
			BackColor = Color.White;
			_pic = new WizardLeftPanel();
			// The picture exists before InitializeComponent, so the designer's size assignment
			// already reaches it through OnSizeChanged.
			_pic.Control = this;
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Raises the PaintBackground event.
		/// </summary>
		/// <param name="e">A PaintEventArgs that contains information about the control to paint.</param>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// Background painting is skipped; OnPaint fills the whole control with white itself,
			// so the area is painted only once.
			return;
		}

		/// <summary>
		/// Forces the control to invalidate its client area and immediately redraw itself and any child controls.
		/// </summary>
		/// <param name="e">A PaintEventArgs that contains information about the control to paint.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.FillRectangle(Brushes.White, new Rectangle(Point.Empty, Size));
			base.OnPaint(e);
		}

		/// <summary>
		/// Processes Windows messages.
		/// </summary>
		/// <param name="m">The Windows Message to process.</param>
		protected override void WndProc(ref Message m)
		{
			// Message 0x14 is rewritten to 0x00 before the base handler sees it, so the base class
			// never acts on that message.
			if (m.Msg == Win32.WM.ERASEBKGND)
			{
				m.Msg = 0x00;
			}
			base.WndProc(ref m);
		}

		/// <summary>
		/// Raises the SizeChanged event. To use Windows Forms, override this method in a derived class and call the base class's method.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			if (_pic != null)
			{
				// The picture always matches the full control size. The null check covers size
				// changes after Dispose has released it.
				_pic.Size = new FSize(Size);
			}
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
				if (_pic != null)
				{
					_pic.Dispose();
					_pic = null;
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// This method is required for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// LeftPanel
			// 
			this.Name = "LeftPanel";
			this.Size = new System.Drawing.Size(280, 421);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
