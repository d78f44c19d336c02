// Stand-in for Dundas Chart for Windows Forms (Dundas.Charting.WinControl): series, data points,
// legends, titles and the axis parts (grids, tick marks, labels, strip lines, custom labels), as
// plain settable objects that the chart keeps, serializes and paints from.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Text;

namespace Dundas.Charting.WinControl
{
	/// <summary>Base of the named chart objects (series, legends, titles, areas).</summary>
	public class ChartElement
	{
		public string Name { get; set; }

		public override string ToString()
		{
			return Name ?? base.ToString();
		}
	}

	/// <summary>Appearance shared by a series and its data points; custom attributes are "name=value" pairs.</summary>
	public class DataPointAttributes : ChartElement
	{
		private readonly Dictionary<string, string> _attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public DataPointAttributes()
		{
			SetDefault(true);
		}

		/// <summary>Restores every appearance value to the chart default.</summary>
		public void SetDefault(bool clearLabelFontMarkerAndEmptyPoint)
		{
			Color = Color.Empty;
			BorderColor = Color.Empty;
			BorderWidth = 1;
			BorderStyle = ChartDashStyle.Solid;
			BackGradientType = GradientType.None;
			BackGradientEndColor = Color.Empty;
			BackHatchStyle = ChartHatchStyle.None;
			FontColor = Color.Black;
			LabelBackColor = Color.Empty;
			LabelBorderColor = Color.Empty;
			LabelBorderStyle = ChartDashStyle.Solid;
			LabelBorderWidth = 1;
			MarkerStyle = MarkerStyle.None;
			MarkerSize = 5;
			MarkerColor = Color.Empty;
			MarkerBorderColor = Color.Empty;
			MarkerBorderWidth = 1;
			ShowInLegend = true;
			if (clearLabelFontMarkerAndEmptyPoint)
			{
				Label = string.Empty;
				LabelFormat = string.Empty;
				AxisLabel = string.Empty;
				LegendText = string.Empty;
				Font = new Font("Microsoft Sans Serif", 8F);
				FontAngle = 0;
				ShowLabelAsValue = false;
				_attributes.Clear();
			}
		}

		public Color Color { get; set; }
		public Color BorderColor { get; set; }
		public int BorderWidth { get; set; }
		public ChartDashStyle BorderStyle { get; set; }
		public GradientType BackGradientType { get; set; }
		public Color BackGradientEndColor { get; set; }
		public ChartHatchStyle BackHatchStyle { get; set; }
		public Font Font { get; set; }
		public Color FontColor { get; set; }
		public int FontAngle { get; set; }
		public string Label { get; set; }
		public string LabelFormat { get; set; }
		public Color LabelBackColor { get; set; }
		public Color LabelBorderColor { get; set; }
		public ChartDashStyle LabelBorderStyle { get; set; }
		public int LabelBorderWidth { get; set; }
		public string LegendText { get; set; }
		public string AxisLabel { get; set; }
		public string ToolTip { get; set; }
		public MarkerStyle MarkerStyle { get; set; }
		public int MarkerSize { get; set; }
		public Color MarkerColor { get; set; }
		public Color MarkerBorderColor { get; set; }
		public int MarkerBorderWidth { get; set; }
		public bool ShowInLegend { get; set; }
		public bool ShowLabelAsValue { get; set; }

		/// <summary>The custom attributes as one "name=value, name=value" string.</summary>
		public string CustomAttributes
		{
			get
			{
				StringBuilder b = new StringBuilder();
				foreach (KeyValuePair<string, string> kv in _attributes)
				{
					if (b.Length > 0)
						b.Append(", ");
					b.Append(kv.Key).Append('=').Append(kv.Value);
				}
				return b.ToString();
			}
			set
			{
				_attributes.Clear();
				if (string.IsNullOrEmpty(value))
					return;
				foreach (string pair in value.Split(','))
				{
					int eq = pair.IndexOf('=');
					if (eq > 0)
						_attributes[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
				}
			}
		}

		public string this[string name]
		{
			get { return GetAttribute(name); }
			set { SetAttribute(name, value); }
		}

		public string GetAttribute(string name)
		{
			string v;
			return _attributes.TryGetValue(name, out v) ? v : string.Empty;
		}

		public void SetAttribute(string name, string value)
		{
			_attributes[name] = value;
		}

		public void DeleteAttribute(string name)
		{
			_attributes.Remove(name);
		}

		public bool IsAttributeSet(string name)
		{
			return _attributes.ContainsKey(name);
		}
	}

	public class DataPoint : DataPointAttributes
	{
		public DataPoint() : this(0, 0) { }

		public DataPoint(double xValue, double yValue) : this(xValue, new double[] { yValue }) { }

		public DataPoint(double xValue, double[] yValues)
		{
			XValue = xValue;
			YValues = yValues;
		}

		public DataPoint(Series series) : this()
		{
			Series = series;
		}

		public double XValue { get; set; }
		public double[] YValues { get; set; }
		/// <summary>An empty point has no value; the chart draws it with the series' EmptyPointStyle.</summary>
		public bool Empty { get; set; }
		internal Series Series { get; set; }

		public double GetValueY(int index)
		{
			return YValues[index];
		}

		public void SetValueY(params object[] yValues)
		{
			double[] y = new double[yValues.Length];
			for (int i = 0; i < y.Length; i++)
				y[i] = Convert.ToDouble(yValues[i], CultureInfo.InvariantCulture);
			YValues = y;
		}

		public DataPoint Clone()
		{
			DataPoint p = (DataPoint)MemberwiseClone();
			p.YValues = YValues == null ? null : (double[])YValues.Clone();
			p.CustomAttributes = CustomAttributes;
			return p;
		}
	}

	public class DataPointCollection : Collection<DataPoint>
	{
		private readonly Series _series;

		internal DataPointCollection(Series series)
		{
			_series = series;
		}

		protected override void InsertItem(int index, DataPoint item)
		{
			item.Series = _series;
			base.InsertItem(index, item);
		}

		public int AddY(double yValue)
		{
			return AddXY(Count + 1, yValue);
		}

		public int AddY(params object[] yValues)
		{
			double[] y = new double[yValues.Length];
			for (int i = 0; i < y.Length; i++)
				y[i] = Convert.ToDouble(yValues[i], CultureInfo.InvariantCulture);
			Add(new DataPoint(Count + 1, y));
			return Count - 1;
		}

		public int AddXY(double xValue, double yValue)
		{
			Add(new DataPoint(xValue, yValue));
			return Count - 1;
		}

		/// <summary>A non numeric X becomes the point's axis label, its X the point's position.</summary>
		public int AddXY(object xValue, params object[] yValues)
		{
			int i = AddY(yValues);
			double x;
			if (xValue is IConvertible && !(xValue is string) && double.TryParse(Convert.ToString(xValue, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out x))
				this[i].XValue = x;
			else if (xValue != null)
				this[i].AxisLabel = xValue.ToString();
			return i;
		}

		public void AddRange(IEnumerable<DataPoint> points)
		{
			foreach (DataPoint p in points)
				Add(p);
		}
	}

	public class Series : DataPointAttributes
	{
		private readonly DataPointCollection _points;
		private readonly DataPointAttributes _emptyPointStyle = new DataPointAttributes();

		public Series() : this(string.Empty) { }

		public Series(string name)
		{
			Name = name;
			_points = new DataPointCollection(this);
			Type = SeriesChartType.Column;
			ChartArea = "Default";
			Legend = "Default";
			XAxisType = AxisType.Primary;
			YAxisType = AxisType.Primary;
			YValuesPerPoint = 1;
			Enabled = true;
		}

		public Series(string name, int yValues) : this(name)
		{
			YValuesPerPoint = yValues;
		}

		public SeriesChartType Type { get; set; }
		/// <summary>The chart type by name ("Column", "Line", ...), the same as Type.</summary>
		public string ChartType { get { return Type.ToString(); } set { Type = (SeriesChartType)Enum.Parse(typeof(SeriesChartType), value, true); } }
		public Color ShadowColor { get; set; }
		public int MarkerStep { get; set; }
		public string LabelToolTip { get; set; }
		public ChartColorPalette Palette { get; set; }
		public string ChartArea { get; set; }
		public string Legend { get; set; }
		public AxisType XAxisType { get; set; }
		public AxisType YAxisType { get; set; }
		public int YValuesPerPoint { get; set; }
		public bool Enabled { get; set; }
		public int ShadowOffset { get; set; }
		public DataPointCollection Points { get { return _points; } }
		public DataPointAttributes EmptyPointStyle { get { return _emptyPointStyle; } }
	}

	public class SeriesCollection : Collection<Series>
	{
		public Series this[string name]
		{
			get
			{
				foreach (Series s in this)
					if (s.Name == name)
						return s;
				throw new ArgumentException("Series '" + name + "' does not exist.");
			}
		}

		public Series Add(string name)
		{
			Series s = new Series(name);
			Add(s);
			return s;
		}

		/// <summary>List form: adds a series given as object (from an untyped list); returns its index.</summary>
		public int Add(object value)
		{
			base.Add((Series)value);
			return Count - 1;
		}

		public int GetIndex(string name)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].Name == name)
					return i;
			return -1;
		}
	}

	public class LegendItem : ChartElement
	{
		public Color Color { get; set; }
		public string SeriesName { get; set; }
		/// <summary>The legend that shows the item.</summary>
		public Legend Legend { get; set; }
		public int SeriesPointIndex { get; set; }
	}

	public class LegendItemsCollection : Collection<LegendItem> { }

	public class Legend : ChartElement
	{
		private readonly ElementPosition _position = new ElementPosition();
		private readonly LegendItemsCollection _customItems = new LegendItemsCollection();

		public Legend() : this("Default") { }

		public Legend(string name)
		{
			Name = name;
			Enabled = true;
			Alignment = StringAlignment.Near;
			AutoFitText = true;
			BackColor = Color.Empty;
			BorderColor = Color.Empty;
			BorderStyle = ChartDashStyle.Solid;
			BorderWidth = 1;
			Docking = LegendDocking.Right;
			DockInsideChartArea = true;
			DockToChartArea = "NotSet";
			Font = new Font("Microsoft Sans Serif", 8F);
			FontColor = Color.Black;
			LegendStyle = LegendStyle.Table;
		}

		public bool Enabled { get; set; }
		public StringAlignment Alignment { get; set; }
		public bool AutoFitText { get; set; }
		public Color BackColor { get; set; }
		public Color BackGradientEndColor { get; set; }
		public GradientType BackGradientType { get; set; }
		public ChartHatchStyle BackHatchStyle { get; set; }
		public Color BorderColor { get; set; }
		public ChartDashStyle BorderStyle { get; set; }
		public int BorderWidth { get; set; }
		public bool DockInsideChartArea { get; set; }
		public string DockToChartArea { get; set; }
		public LegendDocking Docking { get; set; }
		public Font Font { get; set; }
		public Color FontColor { get; set; }
		public LegendStyle LegendStyle { get; set; }
		public ElementPosition Position { get { return _position; } }
		public LegendItemsCollection CustomItems { get { return _customItems; } }
	}

	public class LegendCollection : Collection<Legend>
	{
		public Legend this[string name]
		{
			get
			{
				foreach (Legend l in this)
					if (l.Name == name)
						return l;
				throw new ArgumentException("Legend '" + name + "' does not exist.");
			}
		}

		public Legend Add(string name)
		{
			Legend l = new Legend(name);
			Add(l);
			return l;
		}
	}

	public class Title : ChartElement
	{
		public Title() : this(string.Empty) { }

		public Title(string text)
		{
			Text = text;
			Font = new Font("Microsoft Sans Serif", 8F);
			Color = Color.Black;
			Alignment = ContentAlignment.MiddleCenter;
			Visible = true;
		}

		public string Text { get; set; }
		public Font Font { get; set; }
		public Color Color { get; set; }
		public Color BackColor { get; set; }
		public ContentAlignment Alignment { get; set; }
		public Docking Docking { get; set; }
		public bool Visible { get; set; }
	}

	public enum Docking { Top, Right, Bottom, Left }

	public class TitleCollection : Collection<Title>
	{
		public Title Add(string text, Docking docking, Font font, Color color)
		{
			Title t = new Title(text) { Docking = docking, Font = font, Color = color };
			Add(t);
			return t;
		}

		public Title Add(string text)
		{
			Title t = new Title(text);
			Add(t);
			return t;
		}
	}

	/// <summary>Grid lines of an axis.</summary>
	public class Grid
	{
		public Grid()
		{
			Enabled = true;
			LineColor = Color.Black;
			LineStyle = ChartDashStyle.Solid;
			LineWidth = 1;
			Interval = double.NaN;
		}

		public bool Enabled { get; set; }
		public double Interval { get; set; }
		public double IntervalOffset { get; set; }
		public Color LineColor { get; set; }
		public ChartDashStyle LineStyle { get; set; }
		public int LineWidth { get; set; }
	}

	public class TickMark : Grid
	{
		public TickMark()
		{
			Size = 1F;
			Style = TickMarkStyle.Outside;
		}

		public float Size { get; set; }
		public TickMarkStyle Style { get; set; }
	}

	/// <summary>The labels of an axis (Axis.LabelStyle).</summary>
	public class LabelStyle
	{
		public LabelStyle()
		{
			Enabled = true;
			Font = new Font("Microsoft Sans Serif", 8F);
			FontColor = Color.Black;
			Format = string.Empty;
			Interval = double.NaN;
		}

		public bool Enabled { get; set; }
		public Font Font { get; set; }
		public int FontAngle { get; set; }
		public Color FontColor { get; set; }
		public string Format { get; set; }
		public double Interval { get; set; }
		public double IntervalOffset { get; set; }
		public bool OffsetLabels { get; set; }
		public bool ShowEndLabels { get; set; }
	}

	public class StripLine
	{
		public double Interval { get; set; }
		public double IntervalOffset { get; set; }
		public double StripWidth { get; set; }
		public Color BackColor { get; set; }
		public Color BorderColor { get; set; }
		public ChartDashStyle BorderStyle { get; set; }
		public int BorderWidth { get; set; }
		public string Title { get; set; }
		public GradientType BackGradientType { get; set; }
		public Color BackGradientEndColor { get; set; }
		public ChartHatchStyle BackHatchStyle { get; set; }
	}

	public class StripLinesCollection : Collection<StripLine> { }

	public class CustomLabel
	{
		public CustomLabel() { }

		public CustomLabel(double fromPosition, double toPosition, string text, LabelRow row, LabelMark markStyle)
		{
			From = fromPosition;
			To = toPosition;
			Text = text;
			Row = row;
			MarkStyle = markStyle;
		}

		public double From { get; set; }
		public double To { get; set; }
		public string Text { get; set; }
		/// <summary>The label row under the axis: the first (next to the axis) or the second.</summary>
		public LabelRow Row { get; set; }
		/// <summary>Index of the label's row when labels are stacked in more than two rows.</summary>
		public int RowIndex { get; set; }
		public LabelMark MarkStyle { get; set; }
		public Color TextColor { get; set; }
		public object Tag { get; set; }
		internal Axis Axis { get; set; }

		public Axis GetAxis()
		{
			return Axis;
		}
	}

	public enum LabelMark { None, SideMark, LineSideMark, Box }

	public enum LabelRow { First, Second }

	public class CustomLabelsCollection : Collection<CustomLabel>
	{
		private readonly Axis _axis;

		internal CustomLabelsCollection(Axis axis)
		{
			_axis = axis;
		}

		protected override void InsertItem(int index, CustomLabel item)
		{
			item.Axis = _axis;
			base.InsertItem(index, item);
		}

		/// <summary>Adds a label and returns its index.</summary>
		public new int Add(CustomLabel label)
		{
			base.Add(label);
			return Count - 1;
		}

		public CustomLabel Add(double fromPosition, double toPosition, string text)
		{
			CustomLabel l = new CustomLabel(fromPosition, toPosition, text, 0, LabelMark.None);
			Add(l);
			return l;
		}

		public CustomLabel Add(double fromPosition, double toPosition, string text, LabelRow row, LabelMark markStyle)
		{
			CustomLabel l = new CustomLabel(fromPosition, toPosition, text, row, markStyle);
			Add(l);
			return l;
		}
	}

	/// <summary>Base of a chart area that holds its 3D settings.</summary>
	public class ChartArea3D : ChartElement
	{
		private ChartArea3DStyle _area3DStyle = new ChartArea3DStyle();

		public ChartArea3DStyle Area3DStyle { get { return _area3DStyle; } set { _area3DStyle = value ?? new ChartArea3DStyle(); } }
	}

	/// <summary>3D settings of a chart area.</summary>
	public class ChartArea3DStyle
	{
		public ChartArea3DStyle()
		{
			XAngle = 30;
			YAngle = 30;
			PointDepth = 100;
			PointGapDepth = 100;
			WallWidth = 7;
			RightAngleAxes = true;
			Light = LightStyle.Simplistic;
		}

		public bool Enable3D { get; set; }
		public bool Clustered { get; set; }
		public int Perspective { get; set; }
		public int PointDepth { get; set; }
		public int PointGapDepth { get; set; }
		public bool RightAngleAxes { get; set; }
		public int WallWidth { get; set; }
		public int XAngle { get; set; }
		public int YAngle { get; set; }
		public LightStyle Light { get; set; }
	}

	/// <summary>Position of an element in percent of the chart (Auto while not set).</summary>
	public class ElementPosition
	{
		public ElementPosition()
		{
			Auto = true;
		}

		public float X { get; set; }
		public float Y { get; set; }
		public float Width { get; set; }
		public float Height { get; set; }
		public bool Auto { get; set; }

		public RectangleF ToRectangleF()
		{
			return new RectangleF(X, Y, Width, Height);
		}

		public void FromRectangleF(RectangleF rect)
		{
			X = rect.X;
			Y = rect.Y;
			Width = rect.Width;
			Height = rect.Height;
			Auto = false;
		}
	}

	public class Cursor
	{
		public bool UserEnabled { get; set; }
		public bool UserSelection { get; set; }
	}

	/// <summary>The visible part (zoom) of an axis; Size NaN shows the whole axis.</summary>
	public class AxisScaleView
	{
		public AxisScaleView()
		{
			Size = double.NaN;
			Position = double.NaN;
		}

		public double Size { get; set; }
		public double Position { get; set; }
	}

	public class HitTestResult
	{
		public ChartElementType ChartElementType { get; set; }
		public object Object { get; set; }
		public Series Series { get; set; }
		public int PointIndex { get; set; }
		public ChartArea ChartArea { get; set; }
		public Axis Axis { get; set; }
	}

	/// <summary>Graphics of a chart paint pass with the conversion from percent to pixels.</summary>
	public class ChartGraphics
	{
		private readonly Size _size;

		public ChartGraphics(Graphics graphics, Size size)
		{
			Graphics = graphics;
			_size = size;
		}

		public Graphics Graphics { get; private set; }

		public RectangleF GetAbsoluteRectangle(RectangleF relative)
		{
			return new RectangleF(relative.X * _size.Width / 100F, relative.Y * _size.Height / 100F,
				relative.Width * _size.Width / 100F, relative.Height * _size.Height / 100F);
		}

		public PointF GetAbsolutePoint(PointF relative)
		{
			return new PointF(relative.X * _size.Width / 100F, relative.Y * _size.Height / 100F);
		}
	}

	public class ChartPaintEventArgs : EventArgs
	{
		public ChartPaintEventArgs(Chart chart, ChartGraphics graphics, object element)
		{
			Chart = chart;
			ChartGraphics = graphics;
			ChartElement = element;
		}

		public Chart Chart { get; private set; }
		public ChartGraphics ChartGraphics { get; private set; }
		public object ChartElement { get; private set; }
	}

	/// <summary>Handler of Chart.PrePaint / PostPaint (named apart from System.Windows.Forms.PaintEventHandler, which the chart dialogs use beside this namespace).</summary>
	public delegate void ChartPaintEventHandler(object sender, ChartPaintEventArgs e);
}
