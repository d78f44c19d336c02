using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Prism.Runtime.Common.Drawing;

namespace Prism.Runtime.Common.Controls
{
	/// <summary>
	/// Summary description for XPPanel.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
	public class XPPanel : Panel
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Initializes a new instance of the <b>XPPanel</b> class.
		/// </summary>
		public XPPanel()
		{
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

		/// <summary>
		/// Forces the control to invalidate its client area and immediately redraw itself and any child controls.
		/// </summary>
		/// <param name="e">A PaintEventArgs that contains information about the control to paint.</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// The fill covers the full Width and Height, not just ClientRectangle, and runs before
			// base painting, so Paint handlers draw on top of it.
			CommonDrawingFunctions.FillRectangleWithXPPanel(e.Graphics, new Rectangle(0, 0, Width, Height));
			base.OnPaint(e);
		}


	}
}
