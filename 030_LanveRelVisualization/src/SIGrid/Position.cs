using System;

namespace LanveRel.Visualization.SIGrid
{
	/// <summary>
	/// A cell of a grid: row and column index. Empty is (-1, -1).
	/// </summary>
	public struct Position
	{
		public static readonly Position Empty = new Position(-1, -1);

		private int _row;
		private int _column;

		public Position(int row, int column)
		{
			_row = row;
			_column = column;
		}

		public int Row { get { return _row; } }
		public int Column { get { return _column; } }

		public bool IsEmpty()
		{
			return _row < 0 || _column < 0;
		}

		public override bool Equals(object obj)
		{
			return obj is Position && ((Position)obj)._row == _row && ((Position)obj)._column == _column;
		}

		public override int GetHashCode()
		{
			return (_row * 397) ^ _column;
		}

		public static bool operator ==(Position a, Position b) { return a.Equals(b); }
		public static bool operator !=(Position a, Position b) { return !a.Equals(b); }

		public override string ToString()
		{
			return "Row:" + _row + ", Column:" + _column;
		}

		/// <summary>x = column, y = row.</summary>
		public System.Drawing.Point ToPoint()
		{
			return new System.Drawing.Point(_column, _row);
		}
	}

	/// <summary>
	/// A rectangular block of grid cells from Start (top-left) to End (bottom-right), both included.
	/// </summary>
	public struct Range
	{
		public static readonly Range Empty = new Range(Position.Empty, Position.Empty);

		private Position _start;
		private Position _end;

		public Range(int top, int left, int bottom, int right)
			: this(new Position(top, left), new Position(bottom, right))
		{
		}

		/// <summary>
		/// Range of a rectangle in cell units (X = column, Y = row, Width/Height in cells).
		/// </summary>
		public Range(System.Drawing.Rectangle cells)
			: this(cells.Top, cells.Left, cells.Bottom - 1, cells.Right - 1)
		{
		}

		/// <summary>
		/// The two corners may come in any order; the range is normalized to top-left / bottom-right.
		/// </summary>
		public Range(Position p1, Position p2)
		{
			if (p1.IsEmpty() || p2.IsEmpty())
			{
				_start = p1;
				_end = p2;
				return;
			}
			_start = new Position(Math.Min(p1.Row, p2.Row), Math.Min(p1.Column, p2.Column));
			_end = new Position(Math.Max(p1.Row, p2.Row), Math.Max(p1.Column, p2.Column));
		}

		public Position Start { get { return _start; } }
		public Position End { get { return _end; } }
		public int Top { get { return _start.Row; } }
		public int Left { get { return _start.Column; } }
		public int Bottom { get { return _end.Row; } }
		public int Right { get { return _end.Column; } }

		public bool IsEmpty()
		{
			return _start.IsEmpty() || _end.IsEmpty();
		}

		public bool Contains(Position p)
		{
			return !IsEmpty() && !p.IsEmpty() && p.Row >= Top && p.Row <= Bottom && p.Column >= Left && p.Column <= Right;
		}

		public bool Contains(Range r)
		{
			return !r.IsEmpty() && Contains(r.Start) && Contains(r.End);
		}

		public System.Drawing.Point TopLeftPoint { get { return new System.Drawing.Point(Left, Top); } }

		public bool ContainsRow(int row)
		{
			return Top <= row && row <= Bottom;
		}

		public bool ContainsColumn(int column)
		{
			return Left <= column && column <= Right;
		}

		public bool IntersectsWith(Range r)
		{
			return !Intersect(r).IsEmpty();
		}

		/// <summary>
		/// The smallest range covering both; an empty one gives the other.
		/// </summary>
		public static Range Union(Range a, Range b)
		{
			if (a.IsEmpty())
				return b;
			if (b.IsEmpty())
				return a;
			return new Range(Math.Min(a.Top, b.Top), Math.Min(a.Left, b.Left), Math.Max(a.Bottom, b.Bottom), Math.Max(a.Right, b.Right));
		}

		/// <summary>
		/// Clips End to the last row/column of a grid of the given size.
		/// </summary>
		public void FitTo(int rowsCount, int columnsCount)
		{
			_end = new Position(Math.Min(_end.Row, rowsCount - 1), Math.Min(_end.Column, columnsCount - 1));
		}

		/// <summary>Grid-space rectangle of the range.</summary>
		public System.Drawing.Rectangle GetBounds(GridVirtual grid)
		{
			return grid.ConvertIndexToGrid(this);
		}

		/// <summary>
		/// Writes the four indexes as attributes prefix+"T", "L", "B", "R" of the current element.
		/// </summary>
		public void Serialize(System.Xml.XmlTextWriter writer, string prefix)
		{
			writer.WriteAttributeString(prefix + "T", Top.ToString());
			writer.WriteAttributeString(prefix + "L", Left.ToString());
			writer.WriteAttributeString(prefix + "B", Bottom.ToString());
			writer.WriteAttributeString(prefix + "R", Right.ToString());
		}

		/// <summary>
		/// Reads the attributes Serialize wrote on the current element into this range.
		/// </summary>
		public void Deserialize(System.Xml.XmlTextReader reader, string prefix)
		{
			_start = new Position(int.Parse(reader.GetAttribute(prefix + "T")), int.Parse(reader.GetAttribute(prefix + "L")));
			_end = new Position(int.Parse(reader.GetAttribute(prefix + "B")), int.Parse(reader.GetAttribute(prefix + "R")));
		}

		/// <summary>
		/// The cells both ranges hold, or Empty.
		/// </summary>
		public Range Intersect(Range r)
		{
			if (IsEmpty() || r.IsEmpty())
				return Empty;
			int top = Math.Max(Top, r.Top), left = Math.Max(Left, r.Left);
			int bottom = Math.Min(Bottom, r.Bottom), right = Math.Min(Right, r.Right);
			if (top > bottom || left > right)
				return Empty;
			return new Range(top, left, bottom, right);
		}

		public override bool Equals(object obj)
		{
			return obj is Range && ((Range)obj)._start == _start && ((Range)obj)._end == _end;
		}

		public override int GetHashCode()
		{
			return _start.GetHashCode() ^ (_end.GetHashCode() << 7);
		}

		public override string ToString()
		{
			return _start + " -> " + _end;
		}
	}

	/// <summary>Which panel of a grid a cell is on.</summary>
	public enum CellPositionType { Empty, FixedTop, Scrollable }

	/// <summary>How a grid column is sorted.</summary>
	public enum GridSortMode { None, Ascending, Descending }
}
