using System;
using System.Collections.Generic;

namespace LanveRel.Visualization.SIGrid
{
	/// <summary>
	/// Column of the grid: its width, and its left taken from the widths of the columns before it.
	/// </summary>
	public class ColumnInfo
	{
		private readonly ColumnInfoCollection m_Owner;
		private int m_Width;
		internal int m_Left;

		internal ColumnInfo(ColumnInfoCollection owner, int width)
		{
			m_Owner = owner;
			m_Width = width;
		}

		public int Index { get { return m_Owner.IndexOf(this); } }

		public int Width
		{
			get { return m_Width; }
			set
			{
				if (value < 0)
					value = 0;
				if (m_Width == value)
					return;
				m_Width = value;
				m_Owner.OnSizeChanged();
			}
		}

		public int Left { get { return m_Left; } }
		public int Right { get { return m_Left + m_Width; } }

		/// <summary>
		/// Columns in order. Lefts are recalculated after every change while AutoCalculateLeft is on;
		/// turning it off lets many widths change at once and turning it back on recalculates.
		/// </summary>
		public class ColumnInfoCollection
		{
			private readonly GridVirtual m_Grid;
			private readonly List<ColumnInfo> m_List = new List<ColumnInfo>();
			private bool m_AutoCalculateLeft = true;

			public ColumnInfoCollection(GridVirtual grid)
			{
				m_Grid = grid;
			}

			public event IndexRangeEventHandler ColumnsAdded;
			public event IndexRangeEventHandler ColumnsRemoved;

			public int Count { get { return m_List.Count; } }
			public ColumnInfo this[int index] { get { return m_List[index]; } }
			public GridVirtual Grid { get { return m_Grid; } }
			public int IndexOf(ColumnInfo row) { return m_List.IndexOf(row); }

			public bool AutoCalculateLeft
			{
				get { return m_AutoCalculateLeft; }
				set
				{
					m_AutoCalculateLeft = value;
					if (value)
						CalculateLefts();
				}
			}

			/// <summary>Right of the last column, that is the total width.</summary>
			public int Right
			{
				get { return m_List.Count == 0 ? 0 : m_List[m_List.Count - 1].Right; }
			}

			public void InsertRange(int startIndex, int count)
			{
				for (int i = 0; i < count; i++)
					m_List.Insert(startIndex + i, new ColumnInfo(this, CanvasGrid.DEFAULT_COL_WIDTH));
				OnSizeChanged();
				if (ColumnsAdded != null)
					ColumnsAdded(this, new IndexRangeEventArgs(startIndex, count));
			}

			public void RemoveRange(int startIndex, int count)
			{
				m_List.RemoveRange(startIndex, count);
				OnSizeChanged();
				if (ColumnsRemoved != null)
					ColumnsRemoved(this, new IndexRangeEventArgs(startIndex, count));
			}

			/// <summary>
			/// Index of the column holding x. Outside the columns: the nearest column (first before,
			/// last after) when fitToGrid, otherwise -1.
			/// </summary>
			public int ColumnAtPoint(int x, bool fitToGrid)
			{
				int lo = 0, hi = m_List.Count - 1;
				while (lo <= hi)
				{
					int mid = (lo + hi) / 2;
					ColumnInfo r = m_List[mid];
					if (x < r.Left)
						hi = mid - 1;
					else if (x >= r.Right)
						lo = mid + 1;
					else
						return mid;
				}
				if (!fitToGrid || m_List.Count == 0)
					return -1;
				return x < 0 ? 0 : m_List.Count - 1;
			}

			internal void OnSizeChanged()
			{
				if (m_AutoCalculateLeft)
					CalculateLefts();
			}

			private void CalculateLefts()
			{
				int left = 0;
				foreach (ColumnInfo r in m_List)
				{
					r.m_Left = left;
					left += r.m_Width;
				}
				if (m_Grid != null && m_Grid.Redraw)
					m_Grid.OnGridSizeChanged(EventArgs.Empty);
			}
		}
	}
}
