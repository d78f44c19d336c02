/*
 * Computes and paints a gradient frame around a canvas rectangle, plus a thin highlight line along
 * its top-left edges. Recalculate turns the canvas rectangle into stored geometry: an outer
 * rectangle grown by _Margin on each side, the ring-shaped region between outer and canvas, a
 * vertical gradient brush and a rounded path just outside the canvas. DrawFrame and DrawHighlight
 * only read that stored geometry. DrawFrame paints nothing until Recalculate has created the
 * brush. Dispose releases the brush, region and path and nulls them.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Drawing.Window;

namespace Prism.Applications.Desktop.Common.AppWindow.MainView
{
	/// <summary>
	/// The class draws in the invalidate area, dispose some stuff, and provides color for the drawing 
	/// </summary>
	public class CanvasFrame
	{
		#region internal consts
		/// <summary>
		/// Width in pixels of the frame band on each side of the canvas.
		/// </summary>
		internal const int _Margin = 9;
		#endregion

		#region Data
		/// <summary>
		/// Created, and re-created, by Recalculate; while it is null, DrawFrame returns without
		/// painting.
		/// </summary>
		private LinearGradientBrush _frameBrush;
		private Region _frameRegion;
		/// <summary>
		/// After Recalculate, this is the canvas rectangle grown by one pixel on every side.
		/// </summary>
		private Rectangle _innerrec;
		private Rectangle _outerrec;
		private GraphicsPath _innerPath;
		#endregion

		#region .ctor and Dispose
		internal CanvasFrame()
		{
			this._frameRegion = new Region();
		}

		internal void Dispose()
		{
			if (this._innerPath != null)
			{
				this._innerPath.Dispose();
				this._innerPath = null;
			}
			if (this._frameRegion != null)
			{
				this._frameRegion.Dispose();
				this._frameRegion = null;
			}
			if (this._frameBrush != null)
			{
				this._frameBrush.Dispose();
				this._frameBrush = null;
			}
		}

		#endregion .ctor and Dispose

		#region public

		/// <summary>
		/// Other themes fall through to Color.Empty.
		/// </summary>
		public static System.Drawing.Color HighlightPenColor
		{
			get
			{
				switch (Prism.Runtime.Common.Drawing.ThemedColors.CurrentTheme)
				{
					case Prism.Runtime.Common.Drawing.ThemeColor.Metallic:
					case Prism.Runtime.Common.Drawing.ThemeColor.Blue:
						return System.Drawing.Color.FromArgb(120, System.Drawing.Color.White);
					case Prism.Runtime.Common.Drawing.ThemeColor.Black:
						return System.Drawing.Color.FromArgb(12, System.Drawing.Color.White);
				}
				return System.Drawing.Color.Empty;
			}
		}

		public static System.Drawing.Color LightBody
		{
			get
			{
				return Prism.Runtime.Common.Drawing.Window.Colors.MainTabSelected2;
			}
		}

		/// <summary>
		/// Under Metallic and Blue this equals LightBody, so the frame gradient is a single flat
		/// color.
		/// </summary>
		public static System.Drawing.Color DarkBody
		{
			get
			{
				switch (Prism.Runtime.Common.Drawing.ThemedColors.CurrentTheme)
				{
					case Prism.Runtime.Common.Drawing.ThemeColor.Metallic:
					case Prism.Runtime.Common.Drawing.ThemeColor.Blue:
						return LightBody;
					case Prism.Runtime.Common.Drawing.ThemeColor.Black:
						return Prism.Runtime.Common.Drawing.Window.Colors.TopBackgroundDark;
				}
				return System.Drawing.Color.White;
			}
		}

		#endregion

		#region internal

		/// <summary>
		/// The points use only the size of _innerrec, not its position. The line runs from (0,
		/// Height) up to the origin and then right to (Width, 0) in g's current coordinates.
		/// </summary>
		internal void DrawHighlight(Graphics g)
		{
			System.Drawing.Point[] pline = new System.Drawing.Point[]{
				new System.Drawing.Point(0, this._innerrec.Height),
				new System.Drawing.Point(0, 0),
				new System.Drawing.Point(this._innerrec.Width, 0)
			};
			g.DrawLines(CPens.GetPen(0f, HighlightPenColor), pline);
		}
		internal void DrawFrame(Graphics g)
		{
			if (this._frameBrush == null)
				return;

			// Clipping is cleared so that the whole ring is filled, even when the paint event's
			// clip covers only part of it.
			g.ResetClip();
			g.PixelOffsetMode = PixelOffsetMode.None;
			g.CompositingMode = CompositingMode.SourceOver;
			g.FillRegion(this._frameBrush, this._frameRegion);
			g.DrawPath(CPens.GetPen(2f, Colors.ToolbarLightBorder), this._innerPath);

			
			// Traces the left, bottom and right sides with the two bottom corners cut by one
			// pixel, and leaves the top edge open.
			System.Drawing.Point[] pline = new System.Drawing.Point[]
			{
				new System.Drawing.Point(this._outerrec.X, this._outerrec.Y),
				new System.Drawing.Point(this._outerrec.X, this._outerrec.Bottom - 1),
				new System.Drawing.Point(this._outerrec.X + 1, this._outerrec.Bottom),
				new System.Drawing.Point(this._outerrec.Right - 1, this._outerrec.Bottom),
				new System.Drawing.Point(this._outerrec.Right, this._outerrec.Bottom - 1),
				new System.Drawing.Point(this._outerrec.Right, this._outerrec.Y),
			};
			g.DrawLines(CPens.GetPen(0, Colors.ToolbarDarkBorder), pline);
		}

		internal void Recalculate(Rectangle canvasRec)
		{
			// An empty or negative size keeps the previous geometry untouched.
			if (canvasRec.Width < 1 || canvasRec.Height < 1)
				return;

			this._innerrec = canvasRec;
			// Example: a canvas of (20,30,100,50) gives an outer rectangle of (11,21,119,69): 9
			// pixels per side plus one.
			this._outerrec = new Rectangle(canvasRec.X - _Margin, canvasRec.Y - _Margin,
				canvasRec.Width + (_Margin*2) + 1,
				canvasRec.Height + (_Margin*2) + 1);

			// A one-pixel-wide strip spanning the outer height plus one pixel above and below, so
			// the vertical gradient runs from top to bottom of the frame.
			Rectangle frameRect2 = new Rectangle(0, this._outerrec.Y - 1, 1, this._outerrec.Height + 2);
			if (this._frameBrush != null)
				this._frameBrush.Dispose();
			this._frameBrush = new LinearGradientBrush(frameRect2, LightBody, DarkBody, LinearGradientMode.Vertical);
			this._frameRegion.MakeEmpty();
			this._frameRegion.Union(this._outerrec);
			// The canvas lies inside the outer rectangle, so the XOR leaves only the ring around
			// it.
			this._frameRegion.Xor(canvasRec);

			this._innerrec.X -= 1;
			this._innerrec.Y -= 1;
			this._innerrec.Width += 2;
			this._innerrec.Height += 2;
			if (this._innerPath != null)
				this._innerPath.Dispose();
			this._innerPath = Prism.Runtime.Common.Drawing.CommonDrawingFunctions.GetRoundRectangle(this._innerrec, 4);

			// Shrunk by one so that Right and Bottom land on the last pixel for the border lines.
			// In the example, Right is 129 and Bottom is 89.
			this._outerrec.Width -= 1;
			this._outerrec.Height -= 1;
		}
		#endregion
	}
}
