/*
 * Shows a scaled-down preview of a page: a hatched background, the page as a rounded white
 * rectangle fitted inside a 24-pixel margin, a bracketed caption in the bottom-right corner, and a
 * one-pixel frame. Setting PageSize computes the scale factor once into _ratio and repaints, and
 * OnPaint derives the page rectangle from that cached factor. The Caption setter measures its text
 * up front, so painting can place it without measuring again. Images assigned through Elements are
 * disposed along with the control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas;

namespace LanveRel.InformationSharing.Views.PageSettings
{
	public class PageSizePreview : UserControl
	{
		// Fields...
		private Image _elementsScaled = null;
		private Image _elements = null;
		private Size _pageSize;
		private Size _captionSize;

		/// <summary>
		/// Page pixels per preview pixel, cached from Ratio by the PageSize setter.
		/// </summary>
		private float _ratio = 1.0f;

		private const int _Padding = 24;

		private string _caption = string.Empty;
		private static readonly Font _CaptionFont = new Font("Microsoft Sans Serif", 10, FontStyle.Bold);

		// Constructor...
		public PageSizePreview()
		{
			// Since all painting happens in WM_PAINT, OnPaint must cover the whole client area,
			// which the hatch fill does.
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		}

		// Properties...
		private float Ratio
		{
			get
			{
				// The larger of the two page-to-space ratios is taken so that both sides fit.
				// Example: a 248x198 control leaves 200x150. An 800x600 page gives X=4 and Y=4, so
				// the ratio is 4 and the page rectangle is 200x150. A 400x600 page gives 2 and 4,
				// so the ratio is 4 and the rectangle is 100x150.
				float controlX = this.Width - (_Padding * 2f);
				float controlY = this.Height - (_Padding * 2f);

				float X, Y;

				X = PageSize.Width / controlX;
				Y = PageSize.Height / controlY;

				return (float)Math.Max(X, Y);
			}
		}

		private Rectangle CanvasRectangle
		{
			get
			{
				return new Rectangle(_Padding, _Padding, (int)Math.Floor(this.PageSize.Width / _ratio), (int)Math.Floor(this.PageSize.Height / _ratio));
			}
		}

		internal string Caption
		{
			get
			{
				return _caption;
			}
			set
			{
				_caption = "[" + value + "]";

				using (Graphics graphics = CreateGraphics())
				{
					// The caption is measured with the same font and typographic format that
					// OnPaint uses, so it can be placed 4 pixels in from the right and bottom
					// edges.
					_captionSize = Size.Ceiling(graphics.MeasureString(_caption, _CaptionFont, Point.Empty, StringFormat.GenericTypographic));
				}
			}
		}

		internal Size PageSize
		{
			get
			{
				return _pageSize;
			}
			set
			{
				_pageSize = value;
				_ratio = Ratio;

				Invalidate();
			}
		}

		internal Image Elements
		{
			get
			{
				return _elements;
			}
			set
			{
				_elements = value;
			}
		}

		// Methods ...
		protected override void Dispose(bool disposing)
		{
			// Disposing the control also disposes any image given to Elements, so callers hand
			// over ownership of that image.
			base.Dispose(disposing);

			if (disposing == true)
			{
				if (_elements != null)
				{
					_elements.Dispose();
					_elements = null;
				}

				if (_elementsScaled != null)
				{
					_elementsScaled.Dispose();
					_elementsScaled = null;
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			using(HatchBrush brush = new HatchBrush(HatchStyle.DashedVertical, Canvas.CanvasBackgroundLight, Canvas.CanvasBackgroundDark))
			{
				e.Graphics.FillRectangle(brush, 0, 0, Width, Height);
			}

			Rectangle canvasRectangle = CanvasRectangle;

			// If a side rounds down to zero, the page and caption are skipped and only the
			// background and frame are drawn.
			if (canvasRectangle.Width != 0 && canvasRectangle.Height != 0)
			{
				using (GraphicsPath path = CommonDrawingFunctions.GetRoundRectangle(canvasRectangle, 4))
				{
					e.Graphics.FillPath(Brushes.WhiteSmoke, path);
					e.Graphics.DrawPath(System.Drawing.Pens.Black, path);
				}

				if (_caption != null)
				{
					int x = (this.Width - _captionSize.Width - 4);
					int y = (this.Height - _captionSize.Height - 4);

					e.Graphics.DrawString(_caption, _CaptionFont, Brushes.Black, x, y, StringFormat.GenericTypographic);
				}
			}

			Pen pen = CPens.GetPen(1, ThemedColors.XPButtonBorder);

			e.Graphics.DrawRectangle(pen, 0, 0, this.Width - 1, this.Height - 1);
		}
	}
}
