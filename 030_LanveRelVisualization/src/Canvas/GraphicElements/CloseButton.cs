using System.Drawing;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas.Common;
namespace LanveRel.Visualization.Canvas.GraphicElements
{
	/// <summary>
	/// CloseButton.Customizable close button.
	/// </summary>
	public class CloseButton:ControlBoxButtonBase
	{
		private Pen oXPen;
		public CloseButton(Canvas c):base(c)
		{
			this.oXPen=CPens.GetPen(2.0f,Color.White);
		}
		/// <summary>
		/// Gets or sets the pen used to draw the cross in this button.
		/// </summary>
		public Pen XPen
		{
			get
			{
				return this.oXPen;
			}
			set
			{
				this.oXPen=value;
			}
		}
		/// <summary>
		/// Draw the content of this button;
		/// </summary>
		/// <param name="eg"></param>
		protected override void DrawObjectBody(ExtendedGraphics eg)
		{
			// Setting XPen to null draws the button without a cross.
			if(this.oXPen!=null)
			{
				// The cross is inset 3 pixels from each corner; with a 16 by 16 button the lines
				// run from (3,3) to (13,13) and from (3,13) to (13,3).
				eg.Graphics.DrawLine(this.oXPen,3,3,this.Width-3,this.Height-3);
				eg.Graphics.DrawLine(this.oXPen,3,this.Height-3,this.Width-3,3);
			}
			base.DrawObjectBody (eg);
		}

	}
}
