// Stand-in for DevExpress (namespaces DevExpress.XtraPivotGrid, DevExpress.Utils, DevExpress.Data): pivot field
// model, enums and cell formats; only the members the suite calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DevExpress.Utils
{
	public enum FormatType { None, Numeric, DateTime, Custom }

	/// <summary>How a value is turned into text: a .NET format string of the given kind.</summary>
	public class FormatInfo
	{
		public FormatType FormatType { get; set; }
		public string FormatString { get; set; }
		public IFormatProvider Format { get; set; }

		public string GetDisplayText(object value)
		{
			if (value == null) return string.Empty;
			// The format string goes straight to IFormattable.ToString, so only a bare pattern
			// such as n2 works; DevExpress also takes the composite form {0:n2}, which this stub
			// does not unwrap.
			if (FormatType != FormatType.None && !string.IsNullOrEmpty(FormatString))
			{
				var f = value as IFormattable;
				if (f != null) return f.ToString(FormatString, Format ?? CultureInfo.CurrentCulture);
			}
			return Convert.ToString(value, CultureInfo.CurrentCulture);
		}
	}
}

namespace DevExpress.Data
{
	/// <summary>A column of the list the data controller reads.</summary>
	public class DataColumnInfo
	{
		public DataColumnInfo(string name, int index) { Name = name; Index = index; }
		public string Name { get; private set; }
		public int Index { get; private set; }
	}

	/// <summary>A group of consecutive (sorted) list rows sharing the values of the grouped fields.</summary>
	public class GroupRowInfo
	{
		public GroupRowInfo(GroupRowInfo parent, int level, int childControllerRow, int childControllerRowCount)
		{
			ParentGroup = parent;
			Level = level;
			ChildControllerRow = childControllerRow;
			ChildControllerRowCount = childControllerRowCount;
			Children = new List<GroupRowInfo>();
		}

		public GroupRowInfo ParentGroup { get; private set; }
		public int Level { get; private set; }
		public int ChildControllerRow { get; private set; }
		public int ChildControllerRowCount { get; internal set; }
		public List<GroupRowInfo> Children { get; private set; }
		internal object Value;
	}
}

namespace DevExpress.XtraPivotGrid
{
	public enum PivotArea { RowArea = 0, ColumnArea = 1, FilterArea = 2, DataArea = 3 }

	public enum PivotDataArea { None = 0, ColumnArea = 1, RowArea = 2, Default = 3 }

	public enum PivotSortOrder { Ascending, Descending }

	public enum PivotSortMode { Default, Value, DisplayText, Custom, Key, None }

	public enum PivotSummaryType { Count, Sum, Min, Max, Average, StdDev, StdDevp, Var, Varp, Custom }

	public enum PivotTotalsVisibility { AutomaticTotals, CustomTotals, None }

	public enum PivotGridValueType { Value, Total, GrandTotal, CustomTotal }

	public enum PivotTotalsLocation { Near, Far }

	public enum PivotRowTotalsLocation { Near, Far, Tree }

	public class PivotGridFieldOptions
	{
		public PivotGridFieldOptions()
		{
			ShowTotals = ShowGrandTotal = true;
			AllowSort = AllowFilter = AllowExpand = AllowDrag = DevExpress.Utils.DefaultBoolean.True;
		}

		public bool ShowTotals { get; set; }
		public bool ShowGrandTotal { get; set; }
		public DevExpress.Utils.DefaultBoolean AllowSort { get; set; }
		public DevExpress.Utils.DefaultBoolean AllowFilter { get; set; }
		public DevExpress.Utils.DefaultBoolean AllowExpand { get; set; }
		public DevExpress.Utils.DefaultBoolean AllowDrag { get; set; }
	}

	/// <summary>Sort a field's values by the summary of another (data) field.</summary>
	public class PivotGridFieldSortBySummaryInfo
	{
		/// <summary>
		/// The data controller sorts by the fields' own values and never reads this, while
		/// DevExpress orders a field's values by the summary of the data field named here.
		/// </summary>
		public PivotGridFieldBase Field { get; set; }
	}

	/// <summary>A field of the pivot: a column of the data source placed in an area.</summary>
	public class PivotGridFieldBase
	{
		public PivotGridFieldBase(string fieldName, PivotArea area)
		{
			FieldName = fieldName;
			Area = area;
			Caption = fieldName;
			Visible = true;
			CellFormat = new DevExpress.Utils.FormatInfo();
			ValueFormat = new DevExpress.Utils.FormatInfo();
			Options = new PivotGridFieldOptions();
			SortBySummaryInfo = new PivotGridFieldSortBySummaryInfo();
			AreaIndex = -1;
			SummaryType = PivotSummaryType.Sum;
		}

		public string FieldName { get; set; }
		public string Caption { get; set; }
		public PivotArea Area { get; set; }
		public int AreaIndex { get; set; }
		public bool Visible { get; set; }
		public object Tag { get; set; }
		public PivotSummaryType SummaryType { get; set; }
		public PivotTotalsVisibility TotalsVisibility { get; set; }
		public PivotSortOrder SortOrder { get; set; }
		public PivotSortMode SortMode { get; set; }
		public DevExpress.Utils.FormatInfo CellFormat { get; private set; }
		public DevExpress.Utils.FormatInfo ValueFormat { get; private set; }
		public PivotGridFieldOptions Options { get; private set; }
		public PivotGridFieldSortBySummaryInfo SortBySummaryInfo { get; private set; }
	}
}

namespace DevExpress.Utils
{
	public enum DefaultBoolean { True, False, Default }
}
