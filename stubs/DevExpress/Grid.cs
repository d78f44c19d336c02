// Stand-in for DevExpress ASPxPivotGrid (namespaces DevExpress.Web.ASPxPivotGrid, .Data, .HtmlControls): a web
// control that hands its DataTable and fields to the data controller and renders the result as an HTML table:
// column-value header rows, row-value cells, summary cells and grand totals, with the display-text, summary,
// sort and cell-prepared events and the header/value/cell templates.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Data;
using DevExpress.Data.PivotGrid;
using DevExpress.Web.ASPxClasses;
using DevExpress.Web.ASPxClasses.Internal;
using DevExpress.Web.ASPxPager;
using DevExpress.Web.ASPxPivotGrid.Data;
using DevExpress.Web.ASPxPivotGrid.HtmlControls;
using DevExpress.XtraPivotGrid;
using DevExpress.XtraPivotGrid.Data;

namespace DevExpress.Web.ASPxPivotGrid.Data
{
	public class PivotGridWebData : PivotGridData
	{
		public PivotGridWebData(ASPxPivotGrid owner) { Owner = owner; }
		public ASPxPivotGrid Owner { get; private set; }
	}
}

namespace DevExpress.Web.ASPxPivotGrid.HtmlControls
{
	/// <summary>The grid's main table.</summary>
	public class PivotGridHtmlTable : Table { }

	/// <summary>A cell showing a field's header (caption) in the header row.</summary>
	public class PivotGridHtmlRowHeaderContainer : TableCell
	{
		public PivotGridHtmlRowHeaderContainer(PivotGridField field) { Field = field; }
		public PivotGridField Field { get; private set; }
	}

	/// <summary>The top-left cell above the row values when no row headers are shown.</summary>
	public class PivotGridHtmlRowFieldCell : TableCell { }

	/// <summary>A cell showing a row or column value (or total).</summary>
	public abstract class PivotGridHtmlFieldValueCellBase : TableCell
	{
		protected PivotGridHtmlFieldValueCellBase(PivotGridField field, object value, PivotGridValueType valueType)
		{
			Field = field;
			Value = value;
			ValueType = valueType;
		}

		public PivotGridField Field { get; private set; }
		public object Value { get; private set; }
		public PivotGridValueType ValueType { get; private set; }

		public bool IsTotal() { return ValueType != PivotGridValueType.Value; }
	}

	public class PivotGridFieldValueHtmlCell : PivotGridHtmlFieldValueCellBase
	{
		public PivotGridFieldValueHtmlCell(PivotGridField field, object value, PivotGridValueType valueType) : base(field, value, valueType) { }
	}

	/// <summary>A summary cell.</summary>
	public class PivotGridHtmlDataCell : TableCell
	{
		public PivotGridField DataField { get; internal set; }
		public object Value { get; internal set; }
	}

	/// <summary>The row holding the pager (when paging is visible).</summary>
	public class PivotGridPagerContainer : TableCell { }
}

namespace DevExpress.Web.ASPxPivotGrid
{
	public class PivotGridField : PivotGridFieldBase
	{
		public PivotGridField() : base(null, PivotArea.FilterArea) { }
		public PivotGridField(string fieldName, PivotArea area) : base(fieldName, area) { }
		public string ID { get; set; }
	}

	public class PivotGridFieldCollection : List<PivotGridFieldBase>
	{
		public PivotGridField AddField(PivotGridField field)
		{
			if (field.AreaIndex < 0) field.AreaIndex = this.Count(f => f.Area == field.Area);
			Add(field);
			return field;
		}
	}

	public class PivotGridWebOptionsView
	{
		public PivotGridWebOptionsView()
		{
			ShowRowTotals = ShowColumnTotals = ShowRowGrandTotals = ShowColumnGrandTotals = true;
			ShowRowHeaders = ShowColumnHeaders = ShowDataHeaders = ShowFilterHeaders = true;
			ShowRowGrandTotalHeader = ShowColumnGrandTotalHeader = ShowGrandTotalsForSingleValues = ShowTotalsForSingleValues = true;
		}

		public bool ShowRowTotals { get; set; }
		public bool ShowColumnTotals { get; set; }
		public bool ShowRowGrandTotals { get; set; }
		public bool ShowColumnGrandTotals { get; set; }
		public bool ShowRowHeaders { get; set; }
		public bool ShowColumnHeaders { get; set; }
		public bool ShowDataHeaders { get; set; }
		public bool ShowFilterHeaders { get; set; }
		public bool ShowRowGrandTotalHeader { get; set; }
		public bool ShowColumnGrandTotalHeader { get; set; }
		public bool ShowGrandTotalsForSingleValues { get; set; }
		public bool ShowTotalsForSingleValues { get; set; }
		public bool DrawFocusedCellRect { get; set; }
		public PivotRowTotalsLocation RowTotalsLocation { get; set; }
		public PivotTotalsLocation ColumnTotalsLocation { get; set; }
	}

	public class PivotGridWebOptionsCustomization
	{
		public bool AllowExpand { get; set; }
		public bool AllowFilter { get; set; }
		public bool AllowPrefilter { get; set; }
		public bool AllowSort { get; set; }
		public bool AllowDrag { get; set; }
	}

	/// <summary>Where the data (measure) field headers go.</summary>
	public class PivotGridOptionsDataField
	{
		public PivotGridOptionsDataField() { AreaIndex = -1; }
		public PivotDataArea Area { get; set; }
		public int AreaIndex { get; set; }
	}

	/// <summary>The filter over the whole data source.</summary>
	public class PivotGridWebPrefilter
	{
		public PivotGridWebPrefilter() { Enabled = true; }
		public bool Enabled { get; set; }
	}

	public enum PivotGridPopupMenuType { HeaderMenu, FieldValueMenu, FieldListMenu }

	public class ASPxPivotGridPopupMenu : WebControl, ISkinOwner
	{
		public ASPxPivotGridPopupMenu(ASPxPivotGrid pivotGrid, PivotGridPopupMenuType menuType) : base(HtmlTextWriterTag.Div)
		{
			PivotGrid = pivotGrid;
			MenuType = menuType;
		}

		public ASPxPivotGrid PivotGrid { get; private set; }
		public PivotGridPopupMenuType MenuType { get; private set; }

		protected virtual StylesBase CreateStyles() { return new StylesBase(this); }
	}

	/// <summary>The grid's cells as chart data.</summary>
	public class PivotChartDataSourceView
	{
		public PivotChartDataSourceView(ASPxPivotGrid pivotGrid) { PivotGrid = pivotGrid; }
		public ASPxPivotGrid PivotGrid { get; private set; }
	}

	/// <summary>Holds what a template renders, with the item it renders.</summary>
	public abstract class TemplateContainerBase : Control, INamingContainer
	{
		protected TemplateContainerBase(object dataItem, string text)
		{
			DataItem = dataItem;
			HtmlText = text ?? string.Empty;
		}

		public object DataItem { get; private set; }
		/// <summary>The text the grid shows for the item.</summary>
		public string HtmlText { get; private set; }

		/// <summary>Key of the item (field name or value); empty when there is none.</summary>
		public virtual string GetId() { return string.Empty; }

		/// <summary>The text to show when the template rendered nothing; empty when it rendered controls.</summary>
		public string GetText() { return HasControls() ? string.Empty : HtmlText; }
	}

	public class PivotGridFieldValueTemplateItem
	{
		public PivotGridFieldValueTemplateItem(PivotGridField field, object value, PivotGridValueType valueType)
		{
			Field = field;
			Value = value;
			ValueType = valueType;
		}

		public PivotGridField Field { get; private set; }
		public object Value { get; private set; }
		public PivotGridValueType ValueType { get; private set; }
	}

	public class PivotGridFieldValueTemplateContainer : TemplateContainerBase
	{
		public PivotGridFieldValueTemplateContainer(PivotGridFieldValueTemplateItem item, string text) : base(item, text) { }

		public PivotGridField Field { get { return ((PivotGridFieldValueTemplateItem)DataItem).Field; } }

		public override string GetId()
		{
			var item = (PivotGridFieldValueTemplateItem)DataItem;
			return item.Field == null ? string.Empty : (item.Field.FieldName ?? string.Empty);
		}
	}

	public class PivotGridHeaderTemplateContainer : TemplateContainerBase
	{
		public PivotGridHeaderTemplateContainer(PivotGridField field) : base(field, field.Caption) { }

		public PivotGridField Field { get { return (PivotGridField)DataItem; } }

		public override string GetId() { return Field.FieldName ?? string.Empty; }
	}

	public class PivotGridCellTemplateContainer : TemplateContainerBase
	{
		public PivotGridCellTemplateContainer(PivotGridField dataField, object value, string text) : base(value, text) { DataField = dataField; }

		public PivotGridField DataField { get; private set; }
	}

	public class PivotGridEmptyAreaTemplateContainer : TemplateContainerBase
	{
		public PivotGridEmptyAreaTemplateContainer() : base(null, null) { }
	}

	public class PivotFieldDisplayTextEventArgs : EventArgs
	{
		internal PivotFieldDisplayTextEventArgs(PivotGridField field, object value, PivotGridValueType valueType, string text)
		{
			Field = field;
			Value = value;
			ValueType = valueType;
			DisplayText = text;
		}

		public PivotGridField Field { get; private set; }
		public object Value { get; private set; }
		public PivotGridValueType ValueType { get; private set; }
		public string DisplayText { get; set; }
	}

	public class PivotSummaryValue
	{
		public object CustomValue { get; set; }
	}

	public class PivotGridCustomSummaryEventArgs : EventArgs
	{
		private readonly PivotDataController _controller;
		private readonly IEnumerable<int> _rows;

		internal PivotGridCustomSummaryEventArgs(PivotDataController controller, PivotGridField dataField, IEnumerable<int> rows)
		{
			_controller = controller;
			_rows = rows;
			DataField = dataField;
			SummaryValue = new PivotSummaryValue();
		}

		public PivotGridField DataField { get; private set; }
		public PivotSummaryValue SummaryValue { get; private set; }
		public object CustomValue { get { return SummaryValue.CustomValue; } set { SummaryValue.CustomValue = value; } }

		public PivotDrillDownDataSource CreateDrillDownDataSource() { return new PivotDrillDownDataSource(_controller, _rows); }
	}

	public class PivotGridCustomFieldSortEventArgs : EventArgs
	{
		private readonly PivotDataController _controller;

		internal PivotGridCustomFieldSortEventArgs(PivotDataController controller, PivotGridField field, int row1, int row2)
		{
			_controller = controller;
			Field = field;
			ListSourceRowIndex1 = row1;
			ListSourceRowIndex2 = row2;
			Value1 = controller.GetValue(row1, field);
			Value2 = controller.GetValue(row2, field);
			SortOrder = field.SortOrder;
		}

		public PivotGridField Field { get; private set; }
		public object Value1 { get; private set; }
		public object Value2 { get; private set; }
		public int ListSourceRowIndex1 { get; private set; }
		public int ListSourceRowIndex2 { get; private set; }
		public PivotSortOrder SortOrder { get; private set; }
		/// <summary>Comparison result in ascending terms; used when Handled.</summary>
		public int Result { get; set; }
		public bool Handled { get; set; }

		public object GetListSourceColumnValue(int listSourceRowIndex, string columnName)
		{
			return _controller.GetListSourceColumnValue(listSourceRowIndex, columnName);
		}
	}

	public class PivotHtmlFieldValuePreparedEventArgs : EventArgs
	{
		internal PivotHtmlFieldValuePreparedEventArgs(PivotGridFieldValueHtmlCell cell)
		{
			Cell = cell;
		}

		public PivotGridFieldValueHtmlCell Cell { get; private set; }
		public PivotGridField Field { get { return Cell.Field; } }
		public object Value { get { return Cell.Value; } }
		public PivotGridValueType ValueType { get { return Cell.ValueType; } }
	}

	public class PivotHtmlCellPreparedEventArgs : EventArgs
	{
		internal PivotHtmlCellPreparedEventArgs(PivotGridHtmlDataCell cell, PivotGridValueType columnValueType, PivotGridValueType rowValueType)
		{
			Cell = cell;
			ColumnValueType = columnValueType;
			RowValueType = rowValueType;
		}

		public PivotGridHtmlDataCell Cell { get; private set; }
		public PivotGridField DataField { get { return Cell.DataField; } }
		public object Value { get { return Cell.Value; } }
		public PivotGridValueType ColumnValueType { get; private set; }
		public PivotGridValueType RowValueType { get; private set; }
	}

	public delegate void PivotFieldDisplayTextEventHandler(object sender, PivotFieldDisplayTextEventArgs e);
	public delegate void PivotGridCustomSummaryEventHandler(object sender, PivotGridCustomSummaryEventArgs e);
	public delegate void PivotGridCustomFieldSortEventHandler(object sender, PivotGridCustomFieldSortEventArgs e);
	public delegate void PivotHtmlFieldValuePreparedEventHandler(object sender, PivotHtmlFieldValuePreparedEventArgs e);
	public delegate void PivotHtmlCellPreparedEventHandler(object sender, PivotHtmlCellPreparedEventArgs e);

	/// <summary>Pivot grid over a DataTable.</summary>
	public class ASPxPivotGrid : ASPxWebControl
	{
		private PivotGridWebData _data;
		private int _updateLevel;

		public ASPxPivotGrid()
		{
			Fields = new PivotGridFieldCollection();
			OptionsView = new PivotGridWebOptionsView();
			OptionsCustomization = new PivotGridWebOptionsCustomization();
			OptionsDataField = new PivotGridOptionsDataField();
			OptionsPager = new PivotGridPagerSettings();
			Prefilter = new PivotGridWebPrefilter();
		}

		public PivotGridFieldCollection Fields { get; private set; }
		public object DataSource { get; set; }
		public PivotGridWebOptionsView OptionsView { get; private set; }
		public PivotGridWebOptionsCustomization OptionsCustomization { get; private set; }
		public PivotGridOptionsDataField OptionsDataField { get; private set; }
		public PivotGridPagerSettings OptionsPager { get; private set; }
		/// <summary>
		/// Stored only; nothing here reads it, so no layout is saved to cookies as DevExpress does
		/// when it is true.
		/// </summary>
		public bool SaveStateToCookies { get; set; }
		public bool CustomizationFieldsVisible { get; set; }
		public PivotGridWebPrefilter Prefilter { get; private set; }
		public ITemplate HeaderTemplate { get; set; }
		public ITemplate FieldValueTemplate { get; set; }
		public ITemplate CellTemplate { get; set; }

		/// <summary>Number of row groups (leaf rows) of the result.</summary>
		public int RowCount { get; private set; }
		/// <summary>Rows shown on the current page.</summary>
		public int VisibleRowsOnPage { get; private set; }

		public event PivotFieldDisplayTextEventHandler FieldValueDisplayText;
		public event PivotGridCustomSummaryEventHandler CustomSummary;
		public event PivotGridCustomFieldSortEventHandler CustomFieldSort;
		public event PivotHtmlFieldValuePreparedEventHandler HtmlFieldValuePrepared;
		public event PivotHtmlCellPreparedEventHandler HtmlCellPrepared;

		/// <summary>The rendered table; built by BeforeRender.</summary>
		protected PivotGridHtmlTable MainTable { get; private set; }

		protected PivotGridWebData Data { get { return _data ?? (_data = CreateData()); } }

		protected virtual PivotGridWebData CreateData() { return new PivotGridWebData(this); }
		protected virtual ASPxPivotGridPopupMenu CreateHeaderMenu() { return new ASPxPivotGridPopupMenu(this, PivotGridPopupMenuType.HeaderMenu); }
		protected virtual PivotChartDataSourceView CreateChartDataSourceView() { return new PivotChartDataSourceView(this); }
		protected virtual void CreateCrossAreaMenuItems(ASPxPivotGridPopupMenu menu, PivotArea area) { }
		protected virtual void CreatePrefilterPopup() { }

		public void BeginUpdate() { _updateLevel++; }

		/// <summary>
		/// Nothing reads the counter, so BeginUpdate and EndUpdate neither defer nor trigger a
		/// rebuild; in DevExpress the outermost EndUpdate applies the batched changes and refreshes
		/// the grid.
		/// </summary>
		public void EndUpdate() { if (_updateLevel > 0) _updateLevel--; }

		/// <summary>Groups and summarises the data source and builds MainTable.</summary>
		protected void BeforeRender()
		{
			// Any data source other than a DataTable renders as an empty grid in this stub;
			// DevExpress also binds lists and data views.
			var table = DataSource as DataTable ?? new DataTable();
			var controller = Data.ListSource.Controller;
			controller.CustomCompare = (f, r1, r2) =>
			{
				var wf = f as PivotGridField;
				if (f.SortMode != PivotSortMode.Custom || CustomFieldSort == null || wf == null) return null;
				var e = new PivotGridCustomFieldSortEventArgs(controller, wf, r1, r2);
				CustomFieldSort(this, e);
				if (!e.Handled) return null;
				return f.SortOrder == PivotSortOrder.Descending ? -e.Result : e.Result;
			};
			Data.Refresh(table, Fields);
			MainTable = new PivotGridHtmlTable();
			BuildTable(controller);
			PrepareControlHierarchy();
		}

		private static List<GroupRowInfo> Leaves(GroupRowInfo root)
		{
			var result = new List<GroupRowInfo>();
			if (root.Children.Count == 0) { result.Add(root); return result; }
			foreach (var c in root.Children) result.AddRange(Leaves(c));
			return result;
		}

		private void BuildTable(PivotDataController controller)
		{
			var rowFields = controller.RowArea.Fields.Cast<PivotGridField>().ToList();
			var colFields = controller.ColumnArea.Fields.Cast<PivotGridField>().ToList();
			var dataFields = controller.DataFields.Cast<PivotGridField>().ToList();
			bool dataInRows = OptionsDataField.Area == PivotDataArea.RowArea && dataFields.Count > 1;
			bool dataHeader = dataFields.Count > 1 || (dataFields.Count == 1 && colFields.Count == 0);

			var rowLeaves = controller.RowArea.Root.Children.Count == 0 ? new List<GroupRowInfo>() : Leaves(controller.RowArea.Root);
			var colLeaves = controller.ColumnArea.Root.Children.Count == 0 ? new List<GroupRowInfo>() : Leaves(controller.ColumnArea.Root);
			var rowItems = rowLeaves.Select(g => Tuple.Create(g, PivotGridValueType.Value)).ToList();
			var colItems = colLeaves.Select(g => Tuple.Create(g, PivotGridValueType.Value)).ToList();
			// Only leaf groups and the grand total become rows here, and columns below work the
			// same way. ShowRowTotals and ShowColumnTotals are never read, so no subtotals appear,
			// unlike DevExpress, which by default adds a total for each outer-level group.
			if (rowItems.Count == 0 || (OptionsView.ShowRowGrandTotals && rowFields.Count > 0 && (rowItems.Count > 1 || OptionsView.ShowGrandTotalsForSingleValues)))
				rowItems.Add(Tuple.Create(controller.RowArea.Root, rowItems.Count == 0 ? PivotGridValueType.Value : PivotGridValueType.GrandTotal));
			if (colItems.Count == 0 || (OptionsView.ShowColumnGrandTotals && colFields.Count > 0 && (colItems.Count > 1 || OptionsView.ShowGrandTotalsForSingleValues)))
				colItems.Add(Tuple.Create(controller.ColumnArea.Root, colItems.Count == 0 ? PivotGridValueType.Value : PivotGridValueType.GrandTotal));
			RowCount = rowItems.Count(r => r.Item2 == PivotGridValueType.Value);

			int leftCols = Math.Max(1, rowFields.Count + (dataInRows ? 1 : 0));
			var dataPerColumn = dataInRows ? new List<PivotGridField> { null } : (dataFields.Count == 0 ? new List<PivotGridField> { null } : dataFields);
			var dataPerRow = dataInRows ? dataFields : new List<PivotGridField> { null };

			// header rows: one per column field level, plus one for the data field captions
			int headerLevels = colFields.Count + (!dataInRows && dataHeader ? 1 : 0);
			for (int level = 0; level < Math.Max(1, headerLevels); level++)
			{
				var row = new TableRow();
				bool last = level == Math.Max(1, headerLevels) - 1;
				// Only row field headers are drawn, and only in the last header row. Column, data
				// and filter field headers never appear, whatever ShowColumnHeaders,
				// ShowDataHeaders and ShowFilterHeaders say, while DevExpress shows a header area
				// for each.
				if (last && OptionsView.ShowRowHeaders && rowFields.Count > 0)
				{
					foreach (var f in rowFields) row.Cells.Add(HeaderCell(f));
					if (dataInRows) row.Cells.Add(new PivotGridHtmlRowFieldCell());
				}
				else
				{
					row.Cells.Add(new PivotGridHtmlRowFieldCell { ColumnSpan = leftCols });
				}
				foreach (var col in colItems)
				{
					if (level < colFields.Count)
					{
						var values = col.Item2 == PivotGridValueType.Value ? controller.ColumnArea.GetGroupValues(col.Item1) : new object[0];
						bool total = col.Item2 != PivotGridValueType.Value;
						if (total && level > 0) continue;
						if (!total && level > 0 && IsRepeat(colItems, col, level, controller.ColumnArea)) continue;
						int span = total ? 1 : colItems.Count(c => c.Item2 == PivotGridValueType.Value && SamePrefix(controller.ColumnArea.GetGroupValues(c.Item1), values, level + 1));
						var cell = ValueCell(colFields[level], total ? null : values[level], col.Item2);
						cell.ColumnSpan = span * dataPerColumn.Count;
						if (total) cell.RowSpan = Math.Max(1, colFields.Count - level);
						row.Cells.Add(cell);
					}
					else
					{
						foreach (var df in dataPerColumn)
							if (df != null) row.Cells.Add(ValueCell(df, df.Caption, col.Item2));
					}
				}
				MainTable.Rows.Add(row);
			}

			// data rows
			int shown = 0;
			// Paging only skips value rows outside the current page; no pager control is rendered,
			// unlike DevExpress, which draws pager buttons when the pager is visible.
			int first = OptionsPager.Visible ? OptionsPager.PageIndex * OptionsPager.RowsPerPage : 0;
			int index = 0;
			foreach (var r in rowItems)
			{
				bool isValue = r.Item2 == PivotGridValueType.Value;
				if (OptionsPager.Visible && isValue && (index < first || index >= first + OptionsPager.RowsPerPage)) { index++; continue; }
				if (isValue) { index++; shown++; }
				var rowValues = isValue ? controller.RowArea.GetGroupValues(r.Item1) : new object[0];
				foreach (var rowDataField in dataPerRow)
				{
					var row = new TableRow();
					if (rowFields.Count == 0) row.Cells.Add(ValueCell(null, null, r.Item2 == PivotGridValueType.Value ? PivotGridValueType.GrandTotal : r.Item2));
					else if (!isValue) row.Cells.Add(new PivotGridFieldValueHtmlCell(rowFields[0], null, r.Item2) { ColumnSpan = rowFields.Count, Text = DisplayText(rowFields[0], null, r.Item2) });
					else for (int l = 0; l < rowFields.Count; l++) row.Cells.Add(ValueCell(rowFields[l], rowValues[l], PivotGridValueType.Value));
					if (dataInRows) row.Cells.Add(ValueCell(rowDataField, rowDataField.Caption, r.Item2));
					var rowRows = new HashSet<int>(controller.RowArea.GetRows(r.Item1));
					foreach (var c in colItems)
					{
						var rows = controller.ColumnArea.GetRows(c.Item1).Where(rowRows.Contains).ToList();
						foreach (var df in dataInRows ? new List<PivotGridField> { rowDataField } : dataPerColumn)
							row.Cells.Add(DataCell(controller, df, rows, c.Item2, r.Item2));
					}
					MainTable.Rows.Add(row);
				}
			}
			VisibleRowsOnPage = shown;
		}

		private static bool SamePrefix(object[] a, object[] b, int length)
		{
			if (a.Length < length || b.Length < length) return false;
			for (int i = 0; i < length; i++) if (!Equals(a[i], b[i])) return false;
			return true;
		}

		// a column value already shown (spanning) by an earlier column of the same parent
		private static bool IsRepeat(List<Tuple<GroupRowInfo, PivotGridValueType>> cols, Tuple<GroupRowInfo, PivotGridValueType> col, int level, PivotDataControllerArea area)
		{
			int i = cols.IndexOf(col);
			if (i == 0) return false;
			var prev = cols[i - 1];
			if (prev.Item2 != PivotGridValueType.Value) return false;
			return SamePrefix(area.GetGroupValues(prev.Item1), area.GetGroupValues(col.Item1), level + 1);
		}

		private PivotGridHtmlRowHeaderContainer HeaderCell(PivotGridField field)
		{
			var cell = new PivotGridHtmlRowHeaderContainer(field);
			// field header table > outer table > caption, as the grid nests them
			var caption = new Table();
			var captionRow = new TableRow();
			var captionCell = new TableCell();
			if (HeaderTemplate != null)
			{
				var container = new PivotGridHeaderTemplateContainer(field);
				HeaderTemplate.InstantiateIn(container);
				captionCell.Controls.Add(container);
			}
			else captionCell.Controls.Add(new LiteralControl(System.Web.HttpUtility.HtmlEncode(field.Caption)));
			captionRow.Cells.Add(captionCell);
			caption.Rows.Add(captionRow);
			var header = new Table();
			var headerRow = new TableRow();
			var headerCell = new TableCell();
			headerCell.Controls.Add(caption);
			headerRow.Cells.Add(headerCell);
			header.Rows.Add(headerRow);
			cell.Controls.Add(header);
			return cell;
		}

		private string DisplayText(PivotGridField field, object value, PivotGridValueType type)
		{
			// The total captions are fixed English text in this stub; DevExpress takes them from
			// its localizer, so they follow the UI culture and any custom localizer.
			string text = type == PivotGridValueType.GrandTotal ? "Grand Total"
				: type == PivotGridValueType.Total ? Convert.ToString(value, CultureInfo.CurrentCulture) + " Total"
				: field != null && field.Area == PivotArea.DataArea ? Convert.ToString(value, CultureInfo.CurrentCulture)
				: field != null ? field.ValueFormat.GetDisplayText(value) : Convert.ToString(value, CultureInfo.CurrentCulture);
			if (FieldValueDisplayText != null)
			{
				var e = new PivotFieldDisplayTextEventArgs(field, value, type, text);
				FieldValueDisplayText(this, e);
				text = e.DisplayText;
			}
			return text;
		}

		private PivotGridFieldValueHtmlCell ValueCell(PivotGridField field, object value, PivotGridValueType type)
		{
			var cell = new PivotGridFieldValueHtmlCell(field, value, type);
			string text = DisplayText(field, value, type);
			if (FieldValueTemplate != null)
			{
				var container = new PivotGridFieldValueTemplateContainer(new PivotGridFieldValueTemplateItem(field, value, type), text);
				FieldValueTemplate.InstantiateIn(container);
				cell.Controls.Add(container);
			}
			else cell.Text = System.Web.HttpUtility.HtmlEncode(text);
			if (HtmlFieldValuePrepared != null) HtmlFieldValuePrepared(this, new PivotHtmlFieldValuePreparedEventArgs(cell));
			return cell;
		}

		private PivotGridHtmlDataCell DataCell(PivotDataController controller, PivotGridField dataField, List<int> rows, PivotGridValueType colType, PivotGridValueType rowType)
		{
			var cell = new PivotGridHtmlDataCell { DataField = dataField };
			if (dataField != null)
			{
				cell.Value = Summary(controller, dataField, rows);
				string text = dataField.CellFormat.GetDisplayText(cell.Value);
				if (CellTemplate != null)
				{
					var container = new PivotGridCellTemplateContainer(dataField, cell.Value, text);
					CellTemplate.InstantiateIn(container);
					cell.Controls.Add(container);
				}
				else cell.Text = System.Web.HttpUtility.HtmlEncode(text);
			}
			if (HtmlCellPrepared != null) HtmlCellPrepared(this, new PivotHtmlCellPreparedEventArgs(cell, colType, rowType));
			return cell;
		}

		/// <summary>The summary of a data field over list rows (null when there are none).</summary>
		private object Summary(PivotDataController controller, PivotGridField field, List<int> rows)
		{
			if (field.SummaryType == PivotSummaryType.Custom)
			{
				var e = new PivotGridCustomSummaryEventArgs(controller, field, rows);
				if (CustomSummary != null) CustomSummary(this, e);
				return e.CustomValue;
			}
			var values = rows.Select(r => controller.GetValue(r, field)).Where(v => v != null).ToList();
			if (field.SummaryType == PivotSummaryType.Count) return values.Count;
			if (values.Count == 0) return null;
			switch (field.SummaryType)
			{
				case PivotSummaryType.Min: return values.OrderBy(v => v, Comparer<object>.Create(PivotDataController.CompareValues)).First();
				case PivotSummaryType.Max: return values.OrderBy(v => v, Comparer<object>.Create(PivotDataController.CompareValues)).Last();
			}
			var numbers = values.Select(v => Convert.ToDouble(v, CultureInfo.InvariantCulture)).ToList();
			switch (field.SummaryType)
			{
				case PivotSummaryType.Average: return numbers.Average();
				case PivotSummaryType.StdDev:
				case PivotSummaryType.StdDevp:
				case PivotSummaryType.Var:
				case PivotSummaryType.Varp:
					{
						double mean = numbers.Average();
						double ss = numbers.Sum(x => (x - mean) * (x - mean));
						bool population = field.SummaryType == PivotSummaryType.StdDevp || field.SummaryType == PivotSummaryType.Varp;
						int n = population ? numbers.Count : numbers.Count - 1;
						if (n <= 0) return null;
						double var = ss / n;
						return field.SummaryType == PivotSummaryType.Var || field.SummaryType == PivotSummaryType.Varp ? var : Math.Sqrt(var);
					}
				default: return numbers.Sum();
			}
		}

		protected override void Render(HtmlTextWriter writer)
		{
			// The table is built once, on the first render; DevExpress also writes its client
			// scripts, styles and callback state around the table, which this stub leaves out.
			if (MainTable == null) BeforeRender();
			MainTable.RenderControl(writer);
		}

		public override void Dispose()
		{
			if (_data != null) _data.Dispose();
			_data = null;
			base.Dispose();
		}
	}
}
