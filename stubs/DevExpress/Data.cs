// Stand-in for DevExpress pivot data core (namespaces DevExpress.Data.PivotGrid, DevExpress.XtraPivotGrid.Data):
// the data controller sorts the list rows by the row/column fields, groups equal values and computes the
// summaries of the data fields for each row group x column group.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.Data;
using DevExpress.XtraPivotGrid;
using DevExpress.XtraPivotGrid.Data;

namespace DevExpress.Data.PivotGrid
{
	/// <summary>Rows or columns of the pivot: the list rows sorted and grouped by the area's fields.</summary>
	public abstract class PivotDataControllerArea
	{
		protected PivotDataControllerArea(PivotDataController controller)
		{
			Controller = controller;
			Fields = new List<PivotGridFieldBase>();
		}

		public PivotDataController Controller { get; private set; }
		public List<PivotGridFieldBase> Fields { get; private set; }
		/// <summary>List-source row indexes in sorted order.</summary>
		public int[] SortedRows { get; private set; }
		/// <summary>Top of the group tree (level -1, holding every row).</summary>
		public GroupRowInfo Root { get; private set; }

		internal void Build()
		{
			int n = Controller.ListRowCount;
			SortedRows = Enumerable.Range(0, n).ToArray();
			DoSortRows();
			Root = new GroupRowInfo(null, -1, 0, n);
			if (Fields.Count > 0 && n > 0) DoGroupRowsCore(0, n, Root);
		}

		/// <summary>Stable sort of the rows by the area's fields, each in its sort order (or the grid's custom compare).</summary>
		protected virtual void DoSortRows()
		{
			var rows = SortedRows.ToList();
			var sorted = rows.OrderBy(r => r, Comparer<int>.Create((a, b) =>
			{
				foreach (var f in Fields)
				{
					int c = Controller.CompareRows(f, a, b);
					if (c != 0) return c;
				}
				return a.CompareTo(b);
			})).ToArray();
			SortedRows = sorted;
		}

		/// <summary>Groups the rows [controllerRow, controllerRow + rowCount) by the field of the next level.</summary>
		protected virtual void DoGroupRowsCore(int controllerRow, int rowCount, GroupRowInfo parentGroupRow)
		{
			int level = parentGroupRow.Level + 1;
			if (level >= Fields.Count) return;
			var field = Fields[level];
			var column = Controller.GetColumnInfo(field);
			int start = controllerRow, end = controllerRow + rowCount;
			while (start < end)
			{
				int i = start + 1;
				object v = Controller.GetValue(SortedRows[start], field);
				while (i < end && Controller.IsEqualGroupValuesInternal(v, Controller.GetValue(SortedRows[i], field), SortedRows[start], SortedRows[i], column)) i++;
				var g = new GroupRowInfo(parentGroupRow, level, start, i - start) { Value = v };
				parentGroupRow.Children.Add(g);
				DoGroupRowsCore(start, i - start, g);
				start = i;
			}
		}

		/// <summary>The list rows of a group.</summary>
		public IEnumerable<int> GetRows(GroupRowInfo group)
		{
			for (int i = 0; i < group.ChildControllerRowCount; i++) yield return SortedRows[group.ChildControllerRow + i];
		}

		/// <summary>The values of the group and its parents, outermost first.</summary>
		public object[] GetGroupValues(GroupRowInfo group)
		{
			var values = new List<object>();
			for (var g = group; g != null && g.Level >= 0; g = g.ParentGroup) values.Insert(0, g.Value);
			return values.ToArray();
		}
	}

	public class RowPivotDataControllerArea : PivotDataControllerArea
	{
		public RowPivotDataControllerArea(PivotDataController controller, PivotDataControllerArea columns) : base(controller)
		{
			Columns = columns;
		}

		public PivotDataControllerArea Columns { get; private set; }
	}

	public class ColumnPivotDataControllerArea : PivotDataControllerArea
	{
		public ColumnPivotDataControllerArea(PivotDataController controller) : base(controller) { }
	}

	/// <summary>Reads the list source (a DataTable) and holds the row and column areas.</summary>
	public class PivotDataController
	{
		private RowPivotDataControllerArea rowArea;
		private DataTable _table;

		public PivotDataController()
		{
			ColumnArea = new ColumnPivotDataControllerArea(this);
			rowArea = new RowPivotDataControllerArea(this, ColumnArea);
		}

		public PivotDataControllerArea RowArea { get { return rowArea; } }
		public PivotDataControllerArea ColumnArea { get; private set; }
		public List<PivotGridFieldBase> DataFields { get; private set; }
		public int ListRowCount { get { return _table == null ? 0 : _table.Rows.Count; } }

		/// <summary>Compares two list rows by a field; set by the grid for custom sorting.</summary>
		internal Func<PivotGridFieldBase, int, int, int?> CustomCompare;

		internal void SetData(DataTable table, IEnumerable<PivotGridFieldBase> fields)
		{
			_table = table;
			var visible = fields.Where(f => f.Visible).ToList();
			RowArea.Fields.Clear();
			ColumnArea.Fields.Clear();
			RowArea.Fields.AddRange(visible.Where(f => f.Area == PivotArea.RowArea).OrderBy(f => f.AreaIndex < 0 ? int.MaxValue : f.AreaIndex));
			ColumnArea.Fields.AddRange(visible.Where(f => f.Area == PivotArea.ColumnArea).OrderBy(f => f.AreaIndex < 0 ? int.MaxValue : f.AreaIndex));
			DataFields = visible.Where(f => f.Area == PivotArea.DataArea).OrderBy(f => f.AreaIndex < 0 ? int.MaxValue : f.AreaIndex).ToList();
			RowArea.Build();
			ColumnArea.Build();
		}

		public object GetValue(int listSourceRow, PivotGridFieldBase field)
		{
			if (_table == null || !_table.Columns.Contains(field.FieldName)) return null;
			object v = _table.Rows[listSourceRow][field.FieldName];
			return v == DBNull.Value ? null : v;
		}

		public object GetListSourceColumnValue(int listSourceRow, string columnName)
		{
			object v = _table.Rows[listSourceRow][columnName];
			return v == DBNull.Value ? null : v;
		}

		internal DataColumnInfo GetColumnInfo(PivotGridFieldBase field)
		{
			return new DataColumnInfo(field.FieldName, _table == null ? -1 : _table.Columns.IndexOf(field.FieldName));
		}

		internal bool IsEqualGroupValuesInternal(object v1, object v2, int r1, int r2, DataColumnInfo column)
		{
			return IsEqualGroupValues(v1, v2, r1, r2, column);
		}

		/// <summary>Whether two rows fall in one group.</summary>
		protected virtual bool IsEqualGroupValues(object val1, object val2, int listSourceRow1, int listSourceRow2, DataColumnInfo columnInfo)
		{
			return Equals(val1, val2);
		}

		internal int CompareRows(PivotGridFieldBase field, int row1, int row2)
		{
			if (field.SortMode == PivotSortMode.None) return 0;
			if (CustomCompare != null)
			{
				int? c = CustomCompare(field, row1, row2);
				if (c.HasValue) return c.Value;
			}
			int r = CompareValues(GetValue(row1, field), GetValue(row2, field));
			return field.SortOrder == PivotSortOrder.Descending ? -r : r;
		}

		internal static int CompareValues(object a, object b)
		{
			if (a == null) return b == null ? 0 : -1;
			if (b == null) return 1;
			var ca = a as IComparable;
			if (ca != null && a.GetType() == b.GetType()) return ca.CompareTo(b);
			return string.Compare(Convert.ToString(a), Convert.ToString(b), StringComparison.CurrentCulture);
		}
	}
}

namespace DevExpress.XtraPivotGrid.Data
{
	using DevExpress.Data.PivotGrid;

	public interface IPivotListDataSource
	{
		PivotDataController Controller { get; }
	}

	/// <summary>The list source over the grid's DataTable, with its data controller.</summary>
	public class PivotGridNativeDataSource : IPivotListDataSource
	{
		private PivotDataController _controller;

		public PivotGridNativeDataSource(PivotGridData data) { GridData = data; }

		public PivotGridData GridData { get; private set; }

		public PivotDataController Controller { get { return _controller ?? (_controller = CreateDataController()); } }

		protected virtual PivotDataController CreateDataController() { return new PivotDataController(); }
	}

	/// <summary>Data of a pivot for charts (series of the row/column values).</summary>
	public class PivotChartDataSourceBase
	{
		public PivotChartDataSourceBase(PivotGridData data) { Data = data; }
		public PivotGridData Data { get; private set; }
	}

	/// <summary>The pivot's data layer: the list source and its refresh.</summary>
	public abstract class PivotGridData : IDisposable
	{
		private IPivotListDataSource _listSource;

		public IPivotListDataSource ListSource { get { return _listSource ?? (_listSource = CreateListDataSource()); } }

		protected virtual IPivotListDataSource CreateListDataSource() { return new PivotGridNativeDataSource(this); }

		protected virtual PivotChartDataSourceBase CreateChartDataSource() { return new PivotChartDataSourceBase(this); }

		internal void Refresh(DataTable table, IEnumerable<PivotGridFieldBase> fields)
		{
			ListSource.Controller.SetData(table, fields);
			DoRefreshCore();
		}

		protected virtual void DoRefreshCore() { }

		protected virtual void Dispose(bool disposing) { _listSource = null; }

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}

namespace DevExpress.XtraPivotGrid
{
	using DevExpress.Data.PivotGrid;

	/// <summary>One list row behind a summary.</summary>
	public class PivotDrillDownDataRow
	{
		private readonly PivotDataController _controller;

		internal PivotDrillDownDataRow(PivotDataController controller, int listSourceRowIndex)
		{
			_controller = controller;
			ListSourceRowIndex = listSourceRowIndex;
		}

		public int ListSourceRowIndex { get; private set; }

		public object this[PivotGridFieldBase field] { get { return _controller.GetValue(ListSourceRowIndex, field); } }
	}

	/// <summary>The list rows behind a summary cell.</summary>
	public class PivotDrillDownDataSource : IEnumerable<PivotDrillDownDataRow>, IDisposable
	{
		private readonly List<PivotDrillDownDataRow> _rows;

		internal PivotDrillDownDataSource(PivotDataController controller, IEnumerable<int> rows)
		{
			_rows = rows.Select(r => new PivotDrillDownDataRow(controller, r)).ToList();
		}

		public int RowCount { get { return _rows.Count; } }

		public PivotDrillDownDataRow this[int index] { get { return _rows[index]; } }

		public IEnumerator<PivotDrillDownDataRow> GetEnumerator() { return _rows.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		public void Dispose() { _rows.Clear(); }
	}
}
