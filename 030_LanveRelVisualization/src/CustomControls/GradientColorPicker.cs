using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace LanveRel.Visualization.CustomControls
{
	/// <summary>
	/// Picks the two colours of a gradient (start and end swatch), or a single colour when
	/// OneColorState is set: then only the end swatch shows and a pick sets both ends. Clicking a
	/// swatch opens the colour dialog; with ShowTransparent its context menu also offers
	/// Transparent. SelectedColorChangedEvent is raised after every pick.
	/// </summary>
	public class GradientColorPicker : UserControl
	{
		public delegate void SelectedColorChanged(Color selectedColor);
		public event SelectedColorChanged SelectedColorChangedEvent;

		private Label _caption;
		private Panel _start, _end;
		private Color _startColor, _endColor, _selectedColor, _currentColor;
		private bool _oneColorState, _showTransparent;

		public GradientColorPicker()
		{
			_caption = new Label();
			_caption.AutoSize = true;
			_caption.Location = new Point(0, 3);
			_start = CreateSwatch(true);
			_end = CreateSwatch(false);
			Controls.Add(_caption);
			Controls.Add(_start);
			Controls.Add(_end);
			LayoutSwatches();
		}

		private Panel CreateSwatch(bool start)
		{
			Panel swatch = new Panel();
			swatch.Size = new Size(20, 16);
			swatch.BorderStyle = BorderStyle.FixedSingle;
			swatch.Cursor = Cursors.Hand;
			swatch.Click += delegate { PickColor(start); };
			swatch.Paint += delegate(object sender, PaintEventArgs e)
			{
				Color c = start ? _startColor : _endColor;
				if (c == Color.Transparent || c.IsEmpty)
				{
					using (HatchBrush b = new HatchBrush(HatchStyle.SmallCheckerBoard, Color.LightGray, Color.White))
						e.Graphics.FillRectangle(b, swatch.ClientRectangle);
				}
				else
				{
					using (SolidBrush b = new SolidBrush(c))
						e.Graphics.FillRectangle(b, swatch.ClientRectangle);
				}
			};
			ContextMenuStrip menu = new ContextMenuStrip();
			menu.Items.Add("Transparent", null, delegate { SetPicked(start, Color.Transparent); });
			menu.Opening += delegate(object sender, System.ComponentModel.CancelEventArgs e) { e.Cancel = !_showTransparent; };
			swatch.ContextMenuStrip = menu;
			return swatch;
		}

		private void LayoutSwatches()
		{
			int x = string.IsNullOrEmpty(_caption.Text) ? 0 : _caption.PreferredWidth + 4;
			_start.Location = new Point(x, 2);
			_start.Visible = !_oneColorState;
			_end.Location = new Point(_oneColorState ? x : x + _start.Width + 4, 2);
		}

		private void PickColor(bool start)
		{
			_currentColor = start ? _startColor : _endColor;
			using (ColorDialog dialog = new ColorDialog())
			{
				dialog.Color = _currentColor;
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					SetPicked(start, dialog.Color);
				}
			}
		}

		private void SetPicked(bool start, Color color)
		{
			if (_oneColorState || !start)
			{
				EndColor = color;
			}
			if (_oneColorState || start)
			{
				StartColor = color;
			}
			_selectedColor = color;
			_currentColor = color;
			if (SelectedColorChangedEvent != null)
			{
				SelectedColorChangedEvent(color);
			}
		}

		/// <summary>Opens the colour dialog of the end colour (the only swatch in one-colour state).</summary>
		public void ExpandEndColor()
		{
			PickColor(false);
		}

		public Color StartColor
		{
			get { return _startColor; }
			set { _startColor = value; _start.Invalidate(); }
		}

		public Color EndColor
		{
			get { return _endColor; }
			set { _endColor = value; _end.Invalidate(); }
		}

		public bool OneColorState
		{
			get { return _oneColorState; }
			set { _oneColorState = value; LayoutSwatches(); }
		}

		public bool ShowTransparent
		{
			get { return _showTransparent; }
			set { _showTransparent = value; }
		}

		/// <summary>The colour of the last pick.</summary>
		public Color SelectedColor
		{
			get { return _selectedColor; }
			set { _selectedColor = value; }
		}

		/// <summary>The colour being edited: the swatch's colour when its dialog opened, then the pick.</summary>
		public Color CurrentColor
		{
			get { return _currentColor; }
			set { _currentColor = value; }
		}

		public string Caption
		{
			get { return _caption.Text; }
			set { _caption.Text = value; LayoutSwatches(); }
		}
	}
}
