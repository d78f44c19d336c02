// Stand-in for ComponentArt.Web.Visualization.Gauges.Gauge: an ASP.NET WebControl that draws a circular,
// linear or numeric gauge with System.Drawing and renders it as an <img> with the PNG inline.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ComponentArt.Web.Visualization.Gauges
{
	public class Gauge : WebControl
	{
		public Gauge() : base(HtmlTextWriterTag.Img)
		{
			Theme = new ThemeSettings();
			Skin = new SkinSettings();
			TextStyles = new NamedCollection<TextStyle>(n => new TextStyle(n));
			Palettes = new NamedCollection<GaugePalette>(n => new GaugePalette(n));
			MarkerStyles = new NamedCollection<MarkerStyle>(n => new MarkerStyle(n));
			PointerStyles = new NamedCollection<PointerStyle>(n => new PointerStyle(n));
			Scales = new NamedCollection<Scale>(n => new Scale(n));
			TextAnnotations = new NamedCollection<TextAnnotation>(n => new TextAnnotation(n));
			MainScale = Scales.AddNewMember("Main");
			MainRange = MainScale.Ranges.AddNewMember("Main");
			MainPointer = new Pointer();
			MainAnnotation = MainRange.MainAnnotation;
			GaugeKind = GaugeKind.Circular;
			SaveImageOnDisk = true;
		}

		/// <summary>false: the image is rendered inline instead of as a file on disk.</summary>
		public bool SaveImageOnDisk { get; set; }
		public GaugeKind GaugeKind { get; set; }
		public string ThemeName { get; set; }
		public ThemeSettings Theme { get; private set; }
		public SkinSettings Skin { get; private set; }
		public NamedCollection<TextStyle> TextStyles { get; private set; }
		public NamedCollection<GaugePalette> Palettes { get; private set; }
		public NamedCollection<MarkerStyle> MarkerStyles { get; private set; }
		public NamedCollection<PointerStyle> PointerStyles { get; private set; }
		public NamedCollection<Scale> Scales { get; private set; }
		public NamedCollection<TextAnnotation> TextAnnotations { get; private set; }
		public Scale MainScale { get; private set; }
		public Range MainRange { get; private set; }
		public Pointer MainPointer { get; private set; }
		public Annotation MainAnnotation { get; private set; }

		public double MinValue { get { return MainScale.MinValue; } set { MainScale.MinValue = value; } }
		public double MaxValue { get { return MainScale.MaxValue; } set { MainScale.MaxValue = value; } }
		public double Value { get; set; }

		private GaugePalette Palette
		{
			get { return Palettes.FirstOrDefault(p => p.Name == Theme.PaletteName) ?? Palettes.FirstOrDefault() ?? new GaugePalette("Default"); }
		}

		private TextStyle Style(string name)
		{
			return TextStyles.FirstOrDefault(t => t.Name == (name ?? Theme.TextStyleName)) ?? new TextStyle("Default");
		}

		private bool IsLinear { get { return GaugeKind == GaugeKind.LinearHorizontal || GaugeKind == GaugeKind.LinearVertical; } }

		private bool IsNumeric { get { return GaugeKind == GaugeKind.Numeric || (GaugeKind & (GaugeKind.Odometer3 | GaugeKind.Odometer5)) != 0; } }

		/// <summary>Draws the gauge on a new bitmap of the given size.</summary>
		public Bitmap RenderBitmap(int width, int height)
		{
			if (width <= 0) width = 200;
			if (height <= 0) height = 200;
			var bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			using (var g = Graphics.FromImage(bmp))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				g.Clear(BackColor.IsEmpty ? Color.Transparent : BackColor);
				var pal = Palette;
				var rect = new RectangleF(2, 2, width - 4, height - 4);
				if (pal.BackgroundBaseColor.A > 0 && !IsNumeric)
					using (var b = new SolidBrush(pal.BackgroundBaseColor))
						if (IsLinear) g.FillRectangle(b, rect); else g.FillEllipse(b, Square(rect));
				if (!BorderColor.IsEmpty && BorderStyle != BorderStyle.None && BorderColor.A > 0)
					using (var p = new Pen(BorderColor)) g.DrawRectangle(p, 0, 0, width - 1, height - 1);

				double min = MainScale.MinValue, max = MainScale.MaxValue;
				if (max <= min) max = min + 1;
				if (IsNumeric)
				{
					string text = string.IsNullOrEmpty(Skin.NumericFormattingString) ? Value.ToString("n") : Value.ToString(Skin.NumericFormattingString);
					DrawText(g, text, Style(null), ForeColor.IsEmpty ? pal.NumericColor : ForeColor, rect, new Point2D(50, 50), 20);
				}
				else if (MainScale.Visible)
				{
					foreach (var range in MainScale.Ranges)
					{
						if (!range.Visible) continue;
						double rmin = double.IsNaN(range.MinValue) ? min : range.MinValue;
						double rmax = double.IsNaN(range.MaxValue) ? max : range.MaxValue;
						var color = range.Color.IsEmpty ? pal.FrameBaseColor : range.Color;
						float w = (float)Math.Max(1, Math.Max(range.StartWidth, range.EndWidth));
						if (range.StripVisible || range == MainRange)
							using (var p = new Pen(color, w)) DrawSpan(g, p, rect, Frac(rmin, min, max), Frac(rmax, min, max));
						// The stub draws 11 major and 40 minor ticks evenly over the whole scale,
						// ignoring the TickMarkSet MinValue, MaxValue, Offset and MarkerStyleName
						// that the real control applies.
						if (range.MajorTickMarks.Visible)
							using (var p = new Pen(pal.MajorTickmarkBaseColor, range.MajorTickMarks.Size.Width))
								for (int i = 0; i <= 10; i++) DrawTick(g, p, rect, i / 10.0, 0.08f);
						if (range.MinorTickMarks.Visible)
							using (var p = new Pen(pal.MinorTickmarkBaseColor, range.MinorTickMarks.Size.Width))
								for (int i = 0; i <= 50; i++) if (i % 5 != 0) DrawTick(g, p, rect, i / 50.0, 0.04f);
						if (range == MainRange && range.MainAnnotation.Visible && MainAnnotation.Visible)
						{
							var st = Style(Skin.ScaleAnnotationStyle.TextStyleName);
							string f = range.MainAnnotation.Format;
							foreach (var v in new[] { rmin, rmax })
							{
								var pt = Position(rect, Frac(v, min, max), 0.72f);
								DrawText(g, string.IsNullOrEmpty(f) ? v.ToString("n0") : v.ToString(f), st, pal.AnnotationBaseColor, rect,
									new Point2D((pt.X - rect.X) * 100f / rect.Width, (pt.Y - rect.Y) * 100f / rect.Height), st.FontSizePerc);
							}
						}
					}
					// The pointer is always a plain 3-pixel line here, whatever
					// MainPointer.StyleName or PointerStyles hold, unlike the styled pointers of
					// the real control.
					if (MainPointer.Visible)
						using (var p = new Pen(pal.PointerBaseColor, 3))
						{
							var c = Position(rect, 0, 0);
							var tip = Position(rect, Frac(Value, min, max), 0.9f);
							if (IsLinear) c = Position(rect, Frac(Value, min, max), 0.5f);
							g.DrawLine(p, c, tip);
						}
				}
				foreach (var a in TextAnnotations)
				{
					if (!a.Visible || string.IsNullOrEmpty(a.Text)) continue;
					var st = Style(a.TextStyleName);
					DrawText(g, a.Text, st, st.FontColor, rect, a.RelativeLocation, a.TextStyle.FontSizePerc);
				}
			}
			return bmp;
		}

		private static double Frac(double v, double min, double max)
		{
			return Math.Max(0, Math.Min(1, (v - min) / (max - min)));
		}

		private static RectangleF Square(RectangleF r)
		{
			float s = Math.Min(r.Width, r.Height);
			return new RectangleF(r.X + (r.Width - s) / 2, r.Y + (r.Height - s) / 2, s, s);
		}

		// start/sweep of the scale arc in degrees for the circular kinds
		private void Arc(out float start, out float sweep)
		{
			switch (GaugeKind)
			{
				case GaugeKind.HalfCircleN: case GaugeKind.HalfCircleS: case GaugeKind.HalfCircleE: case GaugeKind.HalfCircleW:
					start = 180; sweep = 180; break;
				case GaugeKind.QuarterCircleN: case GaugeKind.QuarterCircleNE: case GaugeKind.QuarterCircleE: case GaugeKind.QuarterCircleSE:
				case GaugeKind.QuarterCircleS: case GaugeKind.QuarterCircleSW: case GaugeKind.QuarterCircleW: case GaugeKind.QuarterCircleNW:
					start = 180; sweep = 90; break;
				default:
					start = 135; sweep = 270; break;
			}
		}

		// point at fraction t of the scale, at radius (circular, in parts of the scale radius) or across (linear)
		private PointF Position(RectangleF rect, double t, float radius)
		{
			if (IsLinear)
			{
				if (GaugeKind == GaugeKind.LinearVertical)
					return new PointF(rect.X + rect.Width * radius, rect.Bottom - (float)t * rect.Height);
				return new PointF(rect.X + (float)t * rect.Width, rect.Y + rect.Height * radius);
			}
			float start, sweep;
			Arc(out start, out sweep);
			var sq = Square(rect);
			float r = sq.Width / 2 * (float)(MainScale.ScaleLayout.Position / 100.0) * radius / 0.8f;
			double a = (start + sweep * t) * Math.PI / 180;
			return new PointF(sq.X + sq.Width / 2 + r * (float)Math.Cos(a), sq.Y + sq.Height / 2 + r * (float)Math.Sin(a));
		}

		private void DrawSpan(Graphics g, Pen p, RectangleF rect, double t0, double t1)
		{
			if (IsLinear)
			{
				g.DrawLine(p, Position(rect, t0, 0.5f), Position(rect, t1, 0.5f));
				return;
			}
			float start, sweep;
			Arc(out start, out sweep);
			var sq = Square(rect);
			float r = sq.Width / 2 * (float)(MainScale.ScaleLayout.Position / 100.0);
			if (r <= 0 || t1 <= t0) return;
			g.DrawArc(p, sq.X + sq.Width / 2 - r, sq.Y + sq.Height / 2 - r, 2 * r, 2 * r, start + sweep * (float)t0, sweep * (float)(t1 - t0));
		}

		private void DrawTick(Graphics g, Pen p, RectangleF rect, double t, float length)
		{
			g.DrawLine(p, Position(rect, t, 0.8f), Position(rect, t, 0.8f - length));
		}

		private static void DrawText(Graphics g, string text, TextStyle style, Color color, RectangleF rect, Point2D location, double sizePerc)
		{
			float size = Math.Max(6f, (float)(Math.Min(rect.Width, rect.Height) * sizePerc / 100.0) * 2);
			using (var font = new Font(FontFamily.GenericSansSerif, size, style.FontStyle, GraphicsUnit.Pixel))
			using (var brush = new SolidBrush(color.IsEmpty ? Color.Black : color))
			{
				var sz = g.MeasureString(text, font);
				float x = rect.X + rect.Width * location.X / 100f - sz.Width / 2;
				float y = rect.Y + rect.Height * location.Y / 100f - sz.Height / 2;
				if (style.DrawShadow)
					using (var sb = new SolidBrush(Color.FromArgb(80, Color.Black))) g.DrawString(text, font, sb, x + 1, y + 1);
				g.DrawString(text, font, brush, x, y);
			}
		}

		/// <summary>Renders an img element holding the PNG of the gauge.</summary>
		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			// SaveImageOnDisk is never read in this stub, so the PNG is always embedded as a
			// base64 data URI in src, while the real control writes the image to a file when that
			// property is true.
			base.AddAttributesToRender(writer);
			using (var bmp = RenderBitmap((int)Width.Value, (int)Height.Value))
			using (var ms = new MemoryStream())
			{
				bmp.Save(ms, ImageFormat.Png);
				writer.AddAttribute(HtmlTextWriterAttribute.Src, "data:image/png;base64," + Convert.ToBase64String(ms.ToArray()));
			}
		}
	}
}
