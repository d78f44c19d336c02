using System;
using System.Collections.Generic;

namespace LanveRel.Visualization.SIGrid
{
	/// <summary>Start index and count of rows (or columns) that were added.</summary>
	public class IndexRangeEventArgs : EventArgs
	{
		public IndexRangeEventArgs(int startIndex, int count)
		{
			StartIndex = startIndex;
			Count = count;
		}
		public int StartIndex { get; private set; }
		public int Count { get; private set; }
	}

	public delegate void IndexRangeEventHandler(object sender, IndexRangeEventArgs e);

	/// <summary>
	/// Row of the grid: its height, and its top taken from the heights of the rows above.
	/// </summary>
	public class RowInfo
	{
		private readonly RowInfoCollection m_Owner;
		private int m_Height;
		internal int m_Top;

		internal RowInfo(RowInfoCollection owner, int height)
		{
			m_Owner = owner;
			m_Height = height;
		}

		public int Index { get { return m_Owner.IndexOf(this); } }

		public int Height
		{
			get { return m_Height; }
			set
			{
				if (value < 0)
					value = 0;
				if (m_Height == value)
					return;
				m_Height = value;
				m_Owner.OnSizeChanged();
			}
		}

		public int Top { get { return m_Top; } }
		public int Bottom { get { return m_Top + m_Height; } }

		/// <summary>
		/// Rows in order. Tops are recalculated after every change while AutoCalculateTop is on;
		/// turning it off lets many heights change at once and turning it back on recalculates.
		/// </summary>
		public class RowInfoCollection
		{
			private readonly GridVirtual m_Grid;
			private readonly List<RowInfo> m_List = new List<RowInfo>();
			private bool m_AutoCalculateTop = true;

			public RowInfoCollection(GridVirtual grid)
			{
				m_Grid = grid;
			}

			public event IndexRangeEventHandler RowsAdded;
			public event IndexRangeEventHandler RowsRemoved;

			public int Count { get { return m_List.Count; } }
			public RowInfo this[int index] { get { return m_List[index]; } }
			public GridVirtual Grid { get { return m_Grid; } }
			public int IndexOf(RowInfo row) { return m_List.IndexOf(row); }

			public bool AutoCalculateTop
			{
				get { return m_AutoCalculateTop; }
				set
				{
					m_AutoCalculateTop = value;
					if (value)
						CalculateTops();
				}
			}

			/// <summary>Bottom of the last row, that is the total height.</summary>
			public int Bottom
			{
				get { return m_List.Count == 0 ? 0 : m_List[m_List.Count - 1].Bottom; }
			}

			public void InsertRange(int startIndex, int count)
			{
				for (int i = 0; i < count; i++)
					m_List.Insert(startIndex + i, new RowInfo(this, CanvasGrid.DEFAULT_ROW_HEIGHT));
				OnSizeChanged();
				if (RowsAdded != null)
					RowsAdded(this, new IndexRangeEventArgs(startIndex, count));
			}

			public void RemoveRange(int startIndex, int count)
			{
				m_List.RemoveRange(startIndex, count);
				OnSizeChanged();
				if (RowsRemoved != null)
					RowsRemoved(this, new IndexRangeEventArgs(startIndex, count));
			}

			/// <summary>
			/// Index of the row holding y. Outside the rows: the nearest row (first above, last
			/// below) when fitToGrid, otherwise -1.
			/// </summary>
			public int RowAtPoint(int y, bool fitToGrid)
			{
				int lo = 0, hi = m_List.Count - 1;
				while (lo <= hi)
				{
					int mid = (lo + hi) / 2;
					RowInfo r = m_List[mid];
					if (y < r.Top)
						hi = mid - 1;
					else if (y >= r.Bottom)
						lo = mid + 1;
					else
						return mid;
				}
				if (!fitToGrid || m_List.Count == 0)
					return -1;
				return y < 0 ? 0 : m_List.Count - 1;
			}

			internal void OnSizeChanged()
			{
				if (m_AutoCalculateTop)
					CalculateTops();
			}

			private void CalculateTops()
			{
				int top = 0;
				foreach (RowInfo r in m_List)
				{
					r.m_Top = top;
					top += r.m_Height;
				}
				if (m_Grid != null && m_Grid.Redraw)
					m_Grid.OnGridSizeChanged(EventArgs.Empty);
			}
		}
	}
}
