/*
 * Paints a multi-column list and lets a click toggle check-box cells. Columns and rows live in two
 * collections owned by the list, and each row holds one cell per column that existed when the row
 * was made. Setting a cell's text or check state, or adding a row through Items.Add, invalidates
 * the list so that OnPaint redraws it. Painting and mouse hit-testing share one geometry: rows
 * start at Top0 and are ItemHeight tall, and columns sit side by side by their widths.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace LanveRel.Visualization.CustomControls.GlacialList
{
	public enum GLActivatedEmbeddedTypes { None, Normal }

	public enum GLControlStyles { Normal, SuperFlat, XP, Explorer }

	public enum GLGridLines { None, Both, Horizontal, Vertical }

	public enum GLGridLineStyles { Solid, Dashed }

	public enum GLGridTypes { Normal, Both }

	public enum SortTypes { None, SortByIndex, InsertionSort, MergeSort, QuickSort }

	/// <summary>
	/// A column of a <see cref="GlacialList"/>: its width, caption, and whether its cells show a check box.
	/// </summary>
	public class GLColumn
	{
		public GLColumn()
		{
			// A new column is 100 pixels wide, and its caption alignment is middle-left.
			Width = 100;
			ImageIndex = -1;
			TextAlignment = ContentAlignment.MiddleLeft;
		}

		public string Name { get; set; }
		public string Text { get; set; }
		public int Width { get; set; }
		public int ImageIndex { get; set; }
		public bool CheckBoxes { get; set; }
		public bool CenteredCheckboxes { get; set; }
		public bool CheckAndComboBoxes { get; set; }
		public bool NumericSort { get; set; }
		public ContentAlignment TextAlignment { get; set; }
		public GLActivatedEmbeddedTypes ActivatedEmbeddedType { get; set; }
	}

	/// <summary>
	/// One cell of a row: its text and, in a check-box column, whether it is checked.
	/// </summary>
	public class GLSubItem
	{
		private readonly GLItem _owner;
		private string _text = string.Empty;
		private bool _checked;

		internal GLSubItem(GLItem owner)
		{
			_owner = owner;
		}

		public string Text
		{
			get { return _text; }
			// Null is stored as an empty string, so painting and readers never see null. Every
			// change repaints the whole list through the owning row.
			set { _text = value ?? string.Empty; _owner.Changed(); }
		}

		public bool Checked
		{
			get { return _checked; }
			set { _checked = value; _owner.Changed(); }
		}
	}

	/// <summary>
	/// A row of a <see cref="GlacialList"/>, with one sub item per column the list has when the row is made.
	/// </summary>
	public class GLItem
	{
		private readonly GlacialList _list;
		private readonly List<GLSubItem> _subItems = new List<GLSubItem>();

		public GLItem(GlacialList list)
		{
			_list = list;
			// Cells are created only here, one per column and at least one, so Text always has a
			// cell. With 3 columns a row gets 3 cells; with 0 columns it gets 1. Columns added
			// later get no cell in existing rows, so painting and clicks skip them there.
			for (int i = 0; i < Math.Max(1, list.Columns.Count); i++)
				_subItems.Add(new GLSubItem(this));
		}

		public string Text
		{
			// The row's text is the text of its first cell.
			get { return _subItems[0].Text; }
			set { _subItems[0].Text = value; }
		}

		public IList<GLSubItem> SubItems { get { return _subItems; } }

		public object Tag { get; set; }

		internal void Changed()
		{
			_list.Invalidate();
		}
	}

	public class GLColumnCollection : List<GLColumn>
	{
	}

	public class GLItemCollection : List<GLItem>
	{
		private readonly GlacialList _list;

		internal GLItemCollection(GlacialList list)
		{
			_list = list;
		}

		/// <summary>
		/// This hides List.Add, so only calls made through this collection type repaint the list.
		/// Calls made through a List&lt;GLItem&gt; reference, or through Insert or AddRange, do not
		/// invalidate.
		/// </summary>
		public new void Add(GLItem item)
		{
			base.Add(item);
			_list.Invalidate();
		}
	}

	/// <summary>
	/// A multi-column list drawn row by row; a click on a cell of a check-box column toggles it.
	/// </summary>
	public class GlacialList : Control
	{
		private readonly GLColumnCollection _columns = new GLColumnCollection();
		private readonly GLItemCollection _items;
		private int _itemHeight = 17;

		public GlacialList()
		{
			_items = new GLItemCollection(this);
			// With UserPaint and double buffering, OnPaint draws the whole control. ResizeRedraw
			// repaints it on every resize.
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			HeaderVisible = true;
			HeaderHeight = 22;
		}

		public GLColumnCollection Columns { get { return _columns; } }
		public GLItemCollection Items { get { return _items; } }

		public int ItemHeight
		{
			get { return _itemHeight; }
			// The height is clamped to at least 1, so the row arithmetic in painting and
			// hit-testing never divides by zero.
			set { _itemHeight = Math.Max(1, value); Invalidate(); }
		}

		public bool HeaderVisible { get; set; }
		public int HeaderHeight { get; set; }
		public bool AllowColumnResize { get; set; }
		public bool AllowMultiselect { get; set; }
		public Color AlternateBackground { get; set; }
		public bool AlternatingColors { get; set; }
		public bool AutoHeight { get; set; }
		public bool BackgroundStretchToFit { get; set; }
		public GLControlStyles ControlStyle { get; set; }
		public bool FullRowSelect { get; set; }
		public Color GridColor { get; set; }
		public GLGridLines GridLines { get; set; }
		public GLGridLineStyles GridLineStyle { get; set; }
		public GLGridTypes GridTypes { get; set; }
		public bool HeaderWordWrap { get; set; }
		public bool HotColumnTracking { get; set; }
		public bool HotItemTracking { get; set; }
		public Color HotTrackingColor { get; set; }
		public bool HoverEvents { get; set; }
		public int HoverTime { get; set; }
		public ImageList ImageList { get; set; }
		public bool ItemWordWrap { get; set; }
		public bool Selectable { get; set; }
		public Color SelectedTextColor { get; set; }
		public Color SelectionColor { get; set; }
		public bool ShowBorder { get; set; }
		public bool ShowFocusRect { get; set; }
		public SortTypes SortType { get; set; }
		public Color SuperFlatHeaderColor { get; set; }

		/// <summary>
		/// This is where the first row begins: below the header when HeaderVisible is set, even if
		/// the header is not painted because HeaderHeight is zero or less.
		/// </summary>
		private int Top0 { get { return HeaderVisible ? HeaderHeight : 0; } }

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			using (Brush fore = new SolidBrush(ForeColor))
			{
				int x = 0;
				if (HeaderVisible && HeaderHeight > 0)
					foreach (GLColumn column in _columns)
					{
						g.DrawString(column.Text ?? string.Empty, Font, fore, new RectangleF(x, 0, column.Width, HeaderHeight));
						x += column.Width;
					}
				for (int row = 0; row < _items.Count; row++)
				{
					// With a 22-pixel header and 17-pixel rows, row 2 starts at y = 22 + 34 = 56.
					int y = Top0 + row * _itemHeight;
					if (AlternatingColors && row % 2 == 1)
						using (Brush alt = new SolidBrush(AlternateBackground))
							g.FillRectangle(alt, 0, y, Width, _itemHeight);
					x = 0;
					// Drawing stops at the smaller of the column count and the row's cell count.
					for (int col = 0; col < _columns.Count && col < _items[row].SubItems.Count; col++)
					{
						GLColumn column = _columns[col];
						GLSubItem cell = _items[row].SubItems[col];
						Rectangle bounds = new Rectangle(x, y, column.Width, _itemHeight);
						if (column.CheckBoxes)
						{
							// The box is at most 13 pixels and 2 less than the row height. The
							// default height of 17 gives 13, and a height of 10 gives 8.
							int size = Math.Min(13, _itemHeight - 2);
							// When centred in a 100-pixel column, a 13-pixel box starts 43 pixels
							// in; otherwise it starts 2 pixels in.
							int left = column.CenteredCheckboxes ? bounds.Left + (bounds.Width - size) / 2 : bounds.Left + 2;
							ControlPaint.DrawCheckBox(g, left, bounds.Top + (bounds.Height - size) / 2, size, size,
								cell.Checked ? ButtonState.Checked : ButtonState.Normal);
						}
						else
							g.DrawString(cell.Text, Font, fore, bounds);
						x += column.Width;
					}
				}
			}
			if (ShowBorder)
				ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// With Y = 60, Top0 = 22 and rows 17 pixels tall, the row is 38 / 17 = 2. Integer
			// division truncates toward zero, so clicks just above Top0 would also give row 0; the
			// Y check below rejects them.
			int row = (e.Y - Top0) / _itemHeight;
			if (e.Y < Top0 || row >= _items.Count)
				return;
			int x = 0;
			for (int col = 0; col < _columns.Count; col++)
			{
				// The column is found by adding up widths from the left. A click right of the last
				// column does nothing.
				if (e.X >= x && e.X < x + _columns[col].Width)
				{
					if (_columns[col].CheckBoxes && col < _items[row].SubItems.Count)
						_items[row].SubItems[col].Checked = !_items[row].SubItems[col].Checked;
					return;
				}
				x += _columns[col].Width;
			}
		}
	}
}
