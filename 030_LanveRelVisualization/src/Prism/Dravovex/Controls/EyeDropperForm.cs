/*
 * A borderless form that takes a snapshot of all screens when it is built. Once shown, it covers
 * the union of those screens and paints a magnifier panel at the top-left of the screen under the
 * cursor. The panel holds a swatch of the pixel under the cursor and a 9x9 grid of enlarged pixels
 * around it, each 12 pixels square. Moving the mouse repaints only the panel. A click closes the
 * form and reports the color to the EyeDropper, while any key closes it without reporting. The
 * form stays fully transparent until its first paint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Prism.Runtime.Common.Drawing;

namespace Prism.Dravovex.Controls
{
	public class EyeDropperForm : Form
	{
		#region Consts

		private static readonly int pixelsize = 12;
		private static readonly int sepsize = 1;
		private static readonly int capturesize = 9;
		private static readonly int capturehalfsize = capturesize / 2;
		private static readonly int headersize = 36;
		private static readonly int headersepsize = 3;

		private static readonly int vpadding = 2;
		private static readonly int hpadding = 2;
		/// <summary>
		/// 12 * 9 + (9 - 1) = 116, so width = 120, height = 2 + 36 + 3 + 116 + 2 = 159, midwidth =
		/// 60 and midheight = 60 + 39 = 99, which is the centre of the middle grid cell.
		/// </summary>
		private static readonly int innerwidth = (pixelsize * capturesize) + ((sepsize * capturesize) - sepsize);


		private static readonly int width = (hpadding * 2) + innerwidth;
		private static readonly int height = vpadding + headersize + headersepsize + innerwidth + vpadding;

		private static readonly int midwidth = width / 2;
		private static readonly int midheight = midwidth + (headersize + headersepsize);

		private static readonly Pen FramePen = CPens.GetPen(0, CColors.ControlDarkDark);
		#endregion Consts

		private EyeDropper _model;
		private Color _color;
		private Bitmap _screencapture;
		private int desired_x;
		private int desired_y;
		private int desired_r;
		private int desired_b;

		private int disp_x;
		private int disp_y;

		internal EyeDropperForm(EyeDropper model)
		{
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, false);
			this.SetStyle(ControlStyles.ContainerControl, false);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.Opaque, true);

			this.SuspendLayout();

			this._model = model;

			this.FormBorderStyle = FormBorderStyle.None;
			this.Opacity = 0d;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Cursor = Cursors.Cross;

			this.AllowTransparency = true;
			this.ShowInTaskbar = false;
			this.Text = null;
			this.TopLevel = true;
			this.ShowIcon = false;
			// The form is parked far off-screen and at zero opacity until OnShown gives it its
			// real bounds.
			this.Location = new Point(-32000, -32000);
			this.DoubleBuffered = true;

			this.ResumeLayout(false);

			// The bounds must be computed first, because the capture uses them for the bitmap size
			// and source origin.
			this.CalculateDesiredBounds();
			this.CaptureEntireScreen();
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing && this._screencapture != null)
			{
				this._screencapture.Dispose();
				this._screencapture = null;
			}
		}

		public Color LastColor {  get { return this._color; } }


		private void CalculateDesiredBounds()
		{
			// Starting the left and top edges at MaxValue and the right and bottom edges at 0 lets
			// the min/max loop build the union of all screens. Screens (0,0)-(1920,1080) and
			// (-1280,0)-(0,1024) give x = -1280, y = 0, r = 1920, b = 1080.
			this.desired_x = Int32.MaxValue;
			this.desired_y = Int32.MaxValue;
			this.desired_b = 0;
			this.desired_r = 0;

			foreach (Screen s in Screen.AllScreens)
			{
				this.desired_x = Math.Min(s.Bounds.Left, this.desired_x);
				this.desired_y = Math.Min(s.Bounds.Top, this.desired_y);
				this.desired_r = Math.Max(s.Bounds.Right, this.desired_r);
				this.desired_b = Math.Max(s.Bounds.Bottom, this.desired_b);
			}

			Rectangle current = Screen.FromPoint(Cursor.Position).Bounds;
			// The offset of the cursor's screen inside the union. In the example above, a cursor
			// on the first screen gives disp_x = 1280.
			this.disp_x = current.Left - this.desired_x;
			this.disp_y = current.Top - this.desired_y;
		}

		private void CaptureEntireScreen()
		{
			this._screencapture = new Bitmap(this.desired_r - this.desired_x, this.desired_b - this.desired_y);
			using (Graphics g = Graphics.FromImage(this._screencapture))
			{
				g.CopyFromScreen(this.desired_x, this.desired_y, 0, 0, this._screencapture.Size, CopyPixelOperation.SourceCopy);
			}
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Hides the form at once while it closes.
			this.Opacity = 0d;
			base.OnClosing(e);
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			// Disposes the form right after closing, which also releases the screen capture, and
			// then processes pending window messages.
			base.Dispose();
			Application.DoEvents();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// Any key ends the session without raising Selected.
			this.Close();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// Only the panel is invalidated, so the clip is at most the panel's width; OnPaint
			// relies on this.
			this.Invalidate(new Rectangle(disp_x, disp_y, width, height));
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			this.Close();
			// Reports the color from the most recent paint.
			this._model.TriggerSessionEnded(this._color);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// A clip wider than the panel means a full repaint, so the snapshot is drawn again as
			// the backdrop behind the panel.
			if (e.ClipRectangle.Width > width) // it means that we're repainting the entire area (rare case)
			{
				e.Graphics.DrawImageUnscaled(this._screencapture, Point.Empty);
			}
			// Everything drawn after this point is placed relative to the top-left of the cursor's
			// screen.
			e.Graphics.TranslateTransform(this.disp_x, this.disp_y);

			int x, y;
			Point p = Cursor.Position;
			// Converts the cursor position to bitmap coordinates by subtracting the union's
			// origin.
			x = p.X - this.desired_x;
			y = Cursor.Position.Y - this.desired_y;

			this._color = this._screencapture.GetPixel(x, y);
			// Clamps the grid start so the 9x9 window stays inside the bitmap; x = 2 gives max(0,
			// -2) = 0. Near an edge the sampled pixel is then no longer under the crosshair.
			x = Math.Min(Math.Max(0, x - capturehalfsize), this._screencapture.Width - (capturesize + 1));
			y = Math.Min(Math.Max(0, y - capturehalfsize), this._screencapture.Height - (capturesize + 1));

			e.Graphics.CompositingMode = CompositingMode.SourceOver;
			e.Graphics.CompositingQuality = CompositingQuality.HighSpeed;
			e.Graphics.InterpolationMode = InterpolationMode.Low;
			e.Graphics.PixelOffsetMode = PixelOffsetMode.None;
			e.Graphics.SmoothingMode = SmoothingMode.None;
			e.Graphics.FillRectangle(Brushes.White, 0, 0, width, height);

			e.Graphics.DrawRectangle(FramePen, 0, 0, width - 1, height - 1);
			e.Graphics.DrawLine(FramePen, 0, vpadding + headersize + 1, width, vpadding + headersize + 1);
			e.Graphics.FillRectangle(CBrushes.GetSolidBrush(this._color), new Rectangle(hpadding, vpadding, innerwidth, headersize));

			int ypos, xpos;
			ypos = vpadding + headersize + headersepsize;
			for (int i = 0; i < capturesize; i++)
			{
				xpos = hpadding;
				for (int j = 0; j < capturesize; j++)
				{
					e.Graphics.FillRectangle(CBrushes.GetSolidBrush(this._screencapture.GetPixel(j + x, i + y)), new Rectangle(xpos, ypos, pixelsize, pixelsize));
					xpos += pixelsize + sepsize;
				}
				ypos += pixelsize + sepsize;
			}

			// The crosshair is white over dark colors and black otherwise, so it stays visible.
			Pen p1 = CPens.GetPen(0, CColors.IsDark(this._color) ? Color.White : Color.Black);
			e.Graphics.DrawLine(p1, midwidth - 8, midheight, midwidth - 3, midheight);
			e.Graphics.DrawLine(p1, midwidth + 3, midheight, midwidth + 8, midheight);
			e.Graphics.DrawLine(p1, midwidth, midheight - 8, midwidth, midheight - 3);
			e.Graphics.DrawLine(p1, midwidth, midheight + 3, midwidth, midheight + 8);


			// The first paint makes the form visible, after the snapshot and panel are drawn.
			if (this.Opacity != 1d)
			{
				this.Opacity = 1d;
			}
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// Covering the whole union lets the form receive the mouse anywhere, and aligns the
			// snapshot drawn at (0,0) with the real screens.
			this.Size = new Size(this.desired_r - this.desired_x, this.desired_b - this.desired_y);
			this.DesktopLocation = new Point(this.desired_x, this.desired_y);
			this.Opacity = 0d;
			this.BringToFront();
			this.Activate();
			this.Focus();
		}
	}
}
