// Stand-in for ComponentArt.Web.Visualization.Gauges: the gauge object model (scales, ranges, tick marks,
// pointers, annotations, styles, palettes); only the members the suite calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ComponentArt.Web.Visualization.Gauges
{
	public enum GaugeKind
	{
		Circular, HalfCircleN, HalfCircleE, HalfCircleS, HalfCircleW,
		QuarterCircleN, QuarterCircleNE, QuarterCircleE, QuarterCircleSE,
		QuarterCircleS, QuarterCircleSW, QuarterCircleW, QuarterCircleNW,
		LinearHorizontal, LinearVertical, Numeric,
		Donut4 = 64, Odometer3 = 128, Odometer5 = 256
	}

	public enum RangeSideKind { None, Inner, Outer, Both }

	public enum LabelOrientation { Horizontal, Radial, Tangential }

	public enum NumericDisplayKind { Simple, Book, Mechanical, LCD }

	public enum MarkerStyleKind { Rectangle, Circle, Triangle, Chevron }

	public struct Size2D
	{
		public Size2D(float width, float height) { Width = width; Height = height; }
		public float Width;
		public float Height;
	}

	/// <summary>A point in percent of the gauge's width and height.</summary>
	public struct Point2D
	{
		public Point2D(float x, float y) { X = x; Y = y; }
		public float X;
		public float Y;
	}

	/// <summary>Named members created on demand by name.</summary>
	public class NamedCollection<T> : List<T> where T : INamed
	{
		private readonly Func<string, T> _create;

		internal NamedCollection(Func<string, T> create) { _create = create; }

		public T this[string name]
		{
			get
			{
				var m = this.FirstOrDefault(x => x.Name == name);
				if (m == null && _create != null) Add(m = _create(name));
				return m;
			}
		}

		public T AddNewMember(string name)
		{
			var m = _create(name);
			Add(m);
			return m;
		}
	}

	public interface INamed { string Name { get; } }

	public class TextStyle : INamed
	{
		public TextStyle(string name)
		{
			Name = name;
			FontSizePerc = 5;
			FontColor = Color.Black;
			FontStyle = FontStyle.Regular;
		}

		public string Name { get; private set; }
		/// <summary>Font size in percent of the gauge's smaller side.</summary>
		public double FontSizePerc { get; set; }
		public FontStyle FontStyle { get; set; }
		public Color FontColor { get; set; }
		public bool DrawShadow { get; set; }
		public bool DrawOutline { get; set; }
	}

	public class GaugePalette : INamed
	{
		public GaugePalette(string name)
		{
			Name = name;
			MajorTickmarkBaseColor = MinorTickmarkBaseColor = FrameBaseColor = Color.Gray;
			BackgroundBaseColor = Color.White;
			NumericColor = AnnotationBaseColor = PointerBaseColor = HubBaseColor = Color.Black;
		}

		public string Name { get; private set; }
		public Color MajorTickmarkBaseColor { get; set; }
		public Color MinorTickmarkBaseColor { get; set; }
		public Color FrameBaseColor { get; set; }
		public Color BackgroundBaseColor { get; set; }
		public Color NumericColor { get; set; }
		public Color AnnotationBaseColor { get; set; }
		public Color PointerBaseColor { get; set; }
		public Color HubBaseColor { get; set; }
	}

	public class MarkerStyle : INamed
	{
		public MarkerStyle(string name) { Name = name; LineColor = Color.Gray; }
		public string Name { get; private set; }
		public Color LineColor { get; set; }
	}

	public class PointerStyle : INamed
	{
		public PointerStyle(string name) { Name = name; BarStartWidth = 1; BarEndWidth = 1; }
		public string Name { get; private set; }
		public MarkerStyleKind MarkerStyleKind { get; set; }
		public double MarkerOffset { get; set; }
		public double BarStartWidth { get; set; }
		public double BarEndWidth { get; set; }
	}

	public class ThemeSettings
	{
		public string TextStyleName { get; set; }
		public string PaletteName { get; set; }
	}

	public class AnnotationStyle
	{
		public string TextStyleName { get; set; }
		public LabelOrientation LabelOrientation { get; set; }
	}

	public class SkinSettings
	{
		public SkinSettings() { ScaleAnnotationStyle = new AnnotationStyle(); }
		public AnnotationStyle ScaleAnnotationStyle { get; private set; }
		/// <summary>
		/// CoverName, BackgroundName, FrameName and NumericDisplayKind are only stored in this stub
		/// and nothing is drawn from them, whereas the real gauge draws its skin parts and numeric
		/// display style from these settings.
		/// </summary>
		public string CoverName { get; set; }
		public string BackgroundName { get; set; }
		public string FrameName { get; set; }
		public NumericDisplayKind NumericDisplayKind { get; set; }
		/// <summary>.NET format string of the value shown by numeric gauges.</summary>
		public string NumericFormattingString { get; set; }
	}

	public class TickMarkSet
	{
		public TickMarkSet() { Visible = true; Size = new Size2D(1f, 4f); MaxValue = double.NaN; MinValue = double.NaN; }
		public string MarkerStyleName { get; set; }
		public Size2D Size { get; set; }
		public double Offset { get; set; }
		public bool Visible { get; set; }
		/// <summary>Tick positions in percent of the range (NaN: the range's own ends).</summary>
		public double MinValue { get; set; }
		public double MaxValue { get; set; }
	}

	public class Annotation
	{
		public Annotation() { Visible = true; }
		public string ScaleAnnotationStyleName { get; set; }
		public string Format { get; set; }
		public bool Visible { get; set; }
	}

	public class RangeLayout
	{
		public double StartWidth { get; set; }
		public double EndWidth { get; set; }
		public double Offset { get; set; }
		public RangeSideKind SideKind { get; set; }
	}

	public class Range : INamed
	{
		public Range(string name)
		{
			Name = name;
			Visible = true;
			MajorTickMarks = new TickMarkSet();
			MinorTickMarks = new TickMarkSet { Size = new Size2D(1f, 2f) };
			MainAnnotation = new Annotation();
			Annotations = new List<Annotation> { MainAnnotation };
			RangeLayout = new RangeLayout();
			MinValue = MaxValue = double.NaN;
			Color = Color.Empty;
		}

		public string Name { get; private set; }
		public bool Visible { get; set; }
		public bool StripVisible { get; set; }
		public TickMarkSet MajorTickMarks { get; private set; }
		public TickMarkSet MinorTickMarks { get; private set; }
		public Annotation MainAnnotation { get; private set; }
		public List<Annotation> Annotations { get; private set; }
		public RangeLayout RangeLayout { get; private set; }
		public double StartWidth { get { return RangeLayout.StartWidth; } set { RangeLayout.StartWidth = value; } }
		public double EndWidth { get { return RangeLayout.EndWidth; } set { RangeLayout.EndWidth = value; } }
		/// <summary>NaN: the scale's own ends.</summary>
		public double MinValue { get; set; }
		public double MaxValue { get; set; }
		public Color Color { get; set; }
	}

	public class ScaleLayout
	{
		/// <summary>Radius (circular) or offset (linear) of the scale in percent.</summary>
		public double Position { get; set; }
	}

	public class Scale : INamed
	{
		public Scale(string name)
		{
			Name = name;
			Visible = true;
			ScaleLayout = new ScaleLayout { Position = 70 };
			Ranges = new NamedCollection<Range>(n => new Range(n));
			MaxValue = 100;
		}

		public string Name { get; private set; }
		public bool Visible { get; set; }
		public ScaleLayout ScaleLayout { get; private set; }
		public NamedCollection<Range> Ranges { get; private set; }
		public double MinValue { get; set; }
		public double MaxValue { get; set; }
	}

	public class Pointer
	{
		public Pointer() { Visible = true; StyleName = "Needle"; }
		public bool Visible { get; set; }
		public string StyleName { get; set; }
	}

	public class TextAnnotation : INamed
	{
		public TextAnnotation(string name)
		{
			Name = name;
			Visible = true;
			TextStyle = new TextStyle(name);
			RelativeLocation = new Point2D(50, 50);
		}

		public string Name { get; private set; }
		public string Text { get; set; }
		public bool Visible { get; set; }
		public Point2D RelativeLocation { get; set; }
		/// <summary>Named style from the gauge's TextStyles; TextStyle holds the overrides of this annotation.</summary>
		public string TextStyleName { get; set; }
		public TextStyle TextStyle { get; private set; }
	}
}
