using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using LanveRel.InformationSharing.CanvasViews.Sheet;

namespace LanveRel.InformationSharing.Dialogs.Chart
{
	/// <summary>
	/// Base of the per-series tabs of the chart preferences dialog (data series, data labels,
	/// series markers): a series selector ("All Series" first) above the tab's own fields. Every
	/// change is written to the selected series (or to all of them) and the dialog's preview is
	/// refreshed.
	/// </summary>
	public class SeriesTabBase : ChartTabBase
	{
		protected readonly ComboBox SeriesComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 10), Width = 220 };
		protected bool Loading;
		private int _nextTop = 44;

		public SeriesTabBase()
		{
			Controls.Add(new System.Windows.Forms.Label { Text = "Series:", Location = new Point(10, 13), AutoSize = true });
			Controls.Add(SeriesComboBox);
			SeriesComboBox.SelectedIndexChanged += (s, e) => { if (!Loading) ShowSeries(); };
		}

		internal void ChangeChartReference(Dundas.Charting.WinControl.Chart chart)
		{
			oChart = chart;
		}

		internal void LoadView(Dundas.Charting.WinControl.Chart chart)
		{
			Loading = true;
			oChart = chart;
			SeriesComboBox.Items.Clear();
			if (oChart != null && oChart.Series.Count > 0)
			{
				SeriesComboBox.Items.Add(CreateAllSeries());
				foreach (Series s in oChart.Series)
					SeriesComboBox.Items.Add(new SeriesObject { key = s.Name, caption = s.Name, Value = s, seriesType = s.Type });
				SeriesComboBox.SelectedIndex = 0;
			}
			Loading = false;
			ShowSeries();
		}

		/// <summary>The series the tab edits: the selected one, or every series for "All Series".</summary>
		protected Series[] SelectedSeries
		{
			get
			{
				SeriesObject o = SeriesComboBox.SelectedItem as SeriesObject;
				if (oChart == null || o == null)
					return new Series[0];
				if (o.IsAllSeries)
				{
					Series[] all = new Series[oChart.Series.Count];
					oChart.Series.CopyTo(all, 0);
					return all;
				}
				return new Series[] { (Series)o.Value };
			}
		}

		/// <summary>The first edited series; its values are the ones shown.</summary>
		protected Series Shown
		{
			get
			{
				Series[] s = SelectedSeries;
				return s.Length > 0 ? s[0] : null;
			}
		}

		private void ShowSeries()
		{
			Loading = true;
			if (Shown != null)
				LoadSeries(Shown);
			Loading = false;
		}

		protected virtual void LoadSeries(Series series)
		{
		}

		/// <summary>Writes a change to the edited series and refreshes the preview.</summary>
		protected void Apply(Action<Series> change)
		{
			if (Loading)
				return;
			foreach (Series s in SelectedSeries)
				change(s);
			ChartPreferences prefs = ParentForm as ChartPreferences;
			if (prefs != null)
				prefs.UpdateChart();
		}

		protected T AddField<T>(string caption, T control) where T : Control
		{
			Controls.Add(new System.Windows.Forms.Label { Text = caption, Location = new Point(10, _nextTop + 3), AutoSize = true });
			control.Location = new Point(110, _nextTop);
			if (!(control is CheckBox))
				control.Width = 220;
			Controls.Add(control);
			_nextTop += 30;
			return control;
		}

		protected Button AddColorField(string caption, Action<Series, Color> change)
		{
			Button b = AddField(caption, new Button { Text = "..." });
			b.Click += (s, e) =>
			{
				using (ColorDialog d = new ColorDialog { Color = b.BackColor })
				{
					if (d.ShowDialog(this) != DialogResult.OK)
						return;
					b.BackColor = d.Color;
					Apply(series => change(series, d.Color));
				}
			};
			return b;
		}
	}

	/// <summary>
	/// Data series tab: chart type, color, border and legend entry of a series. It also switches a
	/// series' points between the pie form (one color and legend entry per point) and the series
	/// form.
	/// </summary>
	public class DataSeriesEditor : SeriesTabBase
	{
		private readonly ComboBox _type;
		private readonly Button _color;
		private readonly NumericUpDown _borderWidth;
		private readonly CheckBox _showInLegend;

		public DataSeriesEditor()
		{
			_type = AddField("Chart type:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
			_type.Items.AddRange(Enum.GetNames(typeof(SeriesChartType)));
			_type.SelectedIndexChanged += (s, e) =>
			{
				SeriesChartType t = (SeriesChartType)Enum.Parse(typeof(SeriesChartType), (string)_type.SelectedItem);
				Apply(series =>
				{
					bool wasPie = series.Type == SeriesChartType.Pie || series.Type == SeriesChartType.Doughnut;
					series.Type = t;
					bool isPie = t == SeriesChartType.Pie || t == SeriesChartType.Doughnut;
					if (wasPie != isPie)
						UpdatePieSeriesData(series, isPie, oChart as ChartView);
				});
			};
			_color = AddColorField("Color:", (series, c) => series.Color = c);
			_borderWidth = AddField("Border width:", new NumericUpDown { Minimum = 0, Maximum = 10 });
			_borderWidth.ValueChanged += (s, e) => Apply(series => series.BorderWidth = (int)_borderWidth.Value);
			_showInLegend = AddField("Show in legend:", new CheckBox());
			_showInLegend.CheckedChanged += (s, e) => Apply(series => series.ShowInLegend = _showInLegend.Checked);
		}

		protected override void LoadSeries(Series series)
		{
			_type.SelectedItem = series.Type.ToString();
			_color.BackColor = series.Color.IsEmpty ? SystemColors.Control : series.Color;
			_borderWidth.Value = Math.Max(_borderWidth.Minimum, Math.Min(_borderWidth.Maximum, series.BorderWidth));
			_showInLegend.Checked = series.ShowInLegend;
		}

		/// <summary>
		/// Puts a series' points in the pie form (pie = true: each point gets its own color from the
		/// view's palette and shows in the legend under its axis label) or back in the series form
		/// (the points take the series color and leave the legend to the series).
		/// </summary>
		internal static void UpdatePieSeriesData(Series series, bool pie, ChartView view)
		{
			if (series == null)
				return;
			Color[] colors = pie && view != null ? view.GetSeriesColors(series.Points.Count) : null;
			for (int i = 0; i < series.Points.Count; i++)
			{
				DataPoint p = series.Points[i];
				if (pie)
				{
					if (colors != null && i < colors.Length)
						p.Color = colors[i];
					p.LegendText = p.AxisLabel;
					p.ShowInLegend = true;
				}
				else
				{
					p.Color = Color.Empty;
					p.LegendText = string.Empty;
				}
			}
		}
	}

	/// <summary>Data labels tab: shows the values on the points, their number format and decimals, font color and angle.</summary>
	public class DataLabelsEditor : SeriesTabBase
	{
		private readonly CheckBox _show;
		private readonly ComboBox _format;
		private readonly NumericUpDown _decimals;
		private readonly Button _fontColor;
		private readonly NumericUpDown _angle;

		private static readonly string[] FormatNames = { "Number", "Currency", "Percent", "Scientific" };
		private static readonly string[] FormatLetters = { "N", "C", "P", "E" };

		public DataLabelsEditor()
		{
			_show = AddField("Show values:", new CheckBox());
			_show.CheckedChanged += (s, e) => Apply(series => series.ShowLabelAsValue = _show.Checked);
			_format = AddField("Format:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
			_format.Items.AddRange(FormatNames);
			_format.SelectedIndexChanged += (s, e) => ApplyFormat();
			_decimals = AddField("Decimals:", new NumericUpDown { Minimum = 0, Maximum = 10 });
			_decimals.ValueChanged += (s, e) => ApplyFormat();
			_fontColor = AddColorField("Font color:", (series, c) => series.FontColor = c);
			_angle = AddField("Angle:", new NumericUpDown { Minimum = -90, Maximum = 90 });
			_angle.ValueChanged += (s, e) => Apply(series => series.FontAngle = (int)_angle.Value);
		}

		private void ApplyFormat()
		{
			if (_format.SelectedIndex < 0)
				return;
			string format = FormatLetters[_format.SelectedIndex] + ((int)_decimals.Value).ToString(CultureInfo.InvariantCulture);
			Apply(series => series.LabelFormat = format);
		}

		protected override void LoadSeries(Series series)
		{
			_show.Checked = series.ShowLabelAsValue;
			string f = series.LabelFormat ?? string.Empty;
			_format.SelectedIndex = f.Length > 0 ? Math.Max(0, Array.IndexOf(FormatLetters, f.Substring(0, 1).ToUpperInvariant())) : 0;
			_decimals.Value = Math.Min(_decimals.Maximum, GetDecimals(f));
			_fontColor.BackColor = series.FontColor;
			_angle.Value = Math.Max(_angle.Minimum, Math.Min(_angle.Maximum, series.FontAngle));
		}

		/// <summary>
		/// Number of decimals a label format asks for. The format is the text itself or, for a
		/// label keyword such as "#VAL{N2}", the part in braces: the digits after a standard format
		/// letter ("P3" gives 3, "#JUSTPERCENT2" gives 2), else the digit places after the decimal
		/// point of a custom format ("#,##0.00" gives 2); 0 when there are none.
		/// </summary>
		internal static int GetDecimals(string format)
		{
			if (string.IsNullOrEmpty(format))
				return 0;
			string spec = FormatSpec(format);
			int end = spec.Length;
			int start = end;
			while (start > 0 && char.IsDigit(spec[start - 1]))
				start--;
			if (start < end && start > 0 && char.IsLetter(spec[start - 1]))
				return int.Parse(spec.Substring(start, end - start), CultureInfo.InvariantCulture);
			int dot = spec.IndexOf('.');
			if (dot < 0)
				return 0;
			int n = 0;
			for (int i = dot + 1; i < spec.Length && (spec[i] == '0' || spec[i] == '#'); i++)
				n++;
			return n;
		}

		/// <summary>
		/// The label format with its precision changed from oldDecimals to newDecimals, in the same
		/// place GetDecimals reads it: "#VAL{N2}" with ("3", "2") gives "#VAL{N3}", "P2" gives "P3",
		/// "#,##0.00" with ("1", "2") gives "#,##0.0".
		/// </summary>
		internal static string ReplaceDecimal(string labelText, string newDecimals, string oldDecimals)
		{
			if (string.IsNullOrEmpty(labelText))
				return labelText;
			int n = Math.Max(0, int.Parse(newDecimals, CultureInfo.InvariantCulture));
			int open = labelText.IndexOf('{');
			int close = open >= 0 ? labelText.IndexOf('}', open) : -1;
			bool braces = open >= 0 && close > open;
			string spec = braces ? labelText.Substring(open + 1, close - open - 1) : labelText;

			string result;
			int start = spec.Length;
			while (start > 0 && char.IsDigit(spec[start - 1]))
				start--;
			if (start > 0 && char.IsLetter(spec[start - 1]))
			{
				// standard format: letter followed by the precision digits (oldDecimals, or none for the default)
				result = spec.Substring(0, start) + n.ToString(CultureInfo.InvariantCulture);
			}
			else
			{
				// custom format: the 0/# places after the decimal point
				int dot = spec.IndexOf('.');
				int end = dot + 1;
				if (dot < 0)
				{
					dot = spec.LastIndexOfAny(new[] { '0', '#' }) + 1;
					end = dot;
				}
				else
				{
					while (end < spec.Length && (spec[end] == '0' || spec[end] == '#'))
						end++;
				}
				result = spec.Substring(0, dot) + (n > 0 ? "." + new string('0', n) : string.Empty) + spec.Substring(end);
			}
			return braces ? labelText.Substring(0, open + 1) + result + labelText.Substring(close) : result;
		}

		private static string FormatSpec(string format)
		{
			int open = format.IndexOf('{');
			int close = open >= 0 ? format.IndexOf('}', open) : -1;
			return open >= 0 && close > open ? format.Substring(open + 1, close - open - 1) : format;
		}
	}

	/// <summary>Series marker tab: marker style, size and colors of a series.</summary>
	public class DataSeriesMarkerEditor : SeriesTabBase
	{
		private readonly ComboBox _style;
		private readonly NumericUpDown _size;
		private readonly Button _color;
		private readonly Button _borderColor;

		public DataSeriesMarkerEditor()
		{
			_style = AddField("Marker style:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
			_style.Items.AddRange(Enum.GetNames(typeof(MarkerStyle)));
			_style.SelectedIndexChanged += (s, e) =>
			{
				MarkerStyle m = (MarkerStyle)Enum.Parse(typeof(MarkerStyle), (string)_style.SelectedItem);
				Apply(series => series.MarkerStyle = m);
			};
			_size = AddField("Marker size:", new NumericUpDown { Minimum = 1, Maximum = 30 });
			_size.ValueChanged += (s, e) => Apply(series => series.MarkerSize = (int)_size.Value);
			_color = AddColorField("Marker color:", (series, c) => series.MarkerColor = c);
			_borderColor = AddColorField("Border color:", (series, c) => series.MarkerBorderColor = c);
		}

		protected override void LoadSeries(Series series)
		{
			_style.SelectedItem = series.MarkerStyle.ToString();
			_size.Value = Math.Max(_size.Minimum, Math.Min(_size.Maximum, series.MarkerSize));
			_color.BackColor = series.MarkerColor.IsEmpty ? SystemColors.Control : series.MarkerColor;
			_borderColor.BackColor = series.MarkerBorderColor.IsEmpty ? SystemColors.Control : series.MarkerBorderColor;
		}
	}
}
