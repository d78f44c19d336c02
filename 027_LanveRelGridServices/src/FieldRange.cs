using System.Linq;

namespace LanveRel.GridServices
{
	/// <summary>
	/// Represents a field range. 	/// </summary>
	public class FieldRange :
		 LanveRel.GridServices.MatrixRangeBase
	{
		/// <summary>
		/// Base header range. Every constructor starts it at 1×1 with auto-size on.
		/// </summary>
		protected FieldRangeType type;
		protected ReportRow parentRow;
		/// <summary>
		/// Represents the position of this range, determines its ordering in layout</summary>
		protected int position;
		/// <summary>
		/// Represents the parent dimension field range, defaults to null. Used to create nested field ranges.		/// </summary>
		protected DimensionFieldRange dFieldRange;
		/// <summary>
		/// Represents the span default style, defaults to null</summary>
		protected Style spanDefaultStyle;
		/// <summary>
		/// Represents the span highlight style, defaults to null</summary>
		protected Style spanHighlightStyle;
		protected bool autoSize;
		protected bool isModified;
		protected bool groupedMembers;
		/// <summary>
		/// Represents the span selected style, defaults to null</summary>
		protected Style spanSelectedStyle;
		/// <summary>
		/// Determines whether this field range is visible.		/// </summary>
		protected bool visible = true;
		/// <summary>
		/// Holds the maximum text of all children members if applicable		/// </summary>
		protected string maximumText = "";
		/// <summary>
		/// Constructs a field range and initializes default values</summary>
		public FieldRange()
		{
			width = 1;
			height = 1;
			this.autoSize = true;
		}
		/// <summary>
		/// Constructs a field range with the specified value passed.		/// </summary>
		/// <param name="value">The value.</param>
		public FieldRange(string value) : base(value)
		{
			width = 1;
			height = 1;
			this.autoSize = true;
			this.key = this.key;
		}
		/// <summary>
		/// Constructs a field range with the specified value and key passed.		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="key">The key.</param>
		public FieldRange(string value, string key) : base(value, key)
		{
			width = 1;
			height = 1;
			this.autoSize = true;
			this.key = this.key;
		}
		/// <summary>
		/// Constructs a field range with the specified value, key, and parent parentRange passed.		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="key">The key.</param>
		/// <param name="parent">The parent FieldRange.</param>
		public FieldRange(string value, string key, FieldRange parent) : base(value, key)
		{
			this.width = 1;
			this.height = 1;
			// Attaching to a parent adds this range to the parent's children; a dimension parent
			// is also remembered as the parent field range.
			parent.Children.Add(this);
			if (parent is DimensionFieldRange)
			{
				this.dFieldRange = parent as DimensionFieldRange;
			}
			this.autoSize = true;
			this.key = this.key;
		}
		/// <summary>
		/// Gets or sets grouped members value.		/// </summary>
		public bool GroupedMembers
		{
			get
			{
				return this.groupedMembers;
			}
			set
			{
				this.groupedMembers = value;
			}
		}
		/// <summary>
		/// Gets the parent field parentRange.		/// </summary>
		public LanveRel.GridServices.DimensionFieldRange ParentFieldRange
		{
			get
			{
				return this.dFieldRange;
			}
		}
		/// <summary>
		/// Gets or sets type FieldRangeType.		/// </summary>
		/// <returns>An enum FieldRangeType.</returns>
		public FieldRangeType Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}
		/// <summary>
		/// Gets or sets visible variable.		/// </summary>
		/// <returns>Whether this field range is visible or not</returns>
		public bool Visible
		{
			get
			{
				return this.visible;
			}
			set
			{
				this.visible = value;
				//CALCULATE ROW POSITIONS
				this.parentRow.ReCalculatePositions();
			}
		}
		/// <summary>
		/// Gets or sets value.		/// </summary>
		public override string Value
		{
			get
			{
				return base.Value;
			}
			set
			{
				//Difficult workaround, but need the years fixed. This meas all the cells re drawn.
				if (value == "Years")
				{
					rangeValue = value;
				}
				base.Value = value;

				// Keeps the longest text assigned so far, for example "Q1" then "Quarter 1" leaves
				// "Quarter 1". A null value will throw when it is longer-checked.
				if (this.maximumText == null)
				{
					this.maximumText = value;
				}
				else
				{
					if (this.maximumText.Length < value.Length)
					{
						this.maximumText = value;
					}
				}
			}
		}
		/// <summary>
		/// Gets or sets maximum text of all children ranges		/// </summary>
		public string MaximumText
		{
			get
			{
				return this.maximumText;
			}
			set
			{
				this.maximumText = value;
			}
		}
		/// <summary>
		/// Gets or sets position.		/// </summary>
		public int Position
		{
			get
			{
				return this.position;
			}
			set
			{
				this.position = value;
			}
		}
		internal ReportRow ParentRow
		{
			get
			{
				return this.parentRow;
			}
			set
			{
				this.parentRow = value;
			}
		}
		/// <summary>
		/// Gets or sets span selection style</summary>
		public Style SpanSelectionStyle
		{
			get
			{
				return this.spanSelectedStyle;
			}
			set
			{
				this.spanSelectedStyle = value;
			}
		}
		/// <summary>
		/// Gets or sets span highlight style</summary>
		public Style SpanHighlightStyle
		{
			get
			{
				return this.spanHighlightStyle;
			}
			set
			{
				this.spanHighlightStyle = value;
			}
		}
		/// <summary>
		/// Gets or sets span default style</summary>
		public Style SpanDefaultStyle
		{
			get
			{
				return this.spanDefaultStyle;
			}
			set
			{
				this.spanDefaultStyle = value;
			}
		}
		/// <summary>
		///		Gets or sets auto-size variable</summary>
		public bool AutoSize
		{
			get
			{
				return this.autoSize;
			}
			set
			{
				this.autoSize = value;
			}
		}
		public bool IsModified
		{
			get
			{
				return this.isModified;
			}
			set
			{
				this.isModified = value;
			}
		}
		/// <summary>
		/// This method counts the number of visible children that are currently held within this field range.		/// </summary>
		/// <param name="nested">Whether to count nested children ranges, passing true means counting all children</param>
		/// <returns>The number of visible children</returns>
		public int CountVisibleChildren(bool nested)
		{
			int count = 0;
			LanveRel.GridServices.FieldRange fr = null;
			for (int i = 0; i < this.Children.Count; i ++)
			{
				fr = this.Children[i] as LanveRel.GridServices.FieldRange;
				if (nested && fr.Children.Count > 0)
				{
					count += fr.CountVisibleChildren(nested);
				}
				else
				{
					if (fr.Visible)
					{
						count ++;
					}
				}
			}
			return count;
		}
	}
	/// <summary>
	/// Represents a field range of type dimension. Used to represent the current dimension.	/// </summary>
	public class DimensionFieldRange :
		 LanveRel.GridServices.FieldRange
	{
		/// <summary>
		///Represents the current dimensionality that this field range belongs to
		/// </summary>
		protected Prism.Libraries.QuestionComposition.Data.IDimension dimensionality;
		/// <summary>
		/// Constructs a field range and initializes its dimension with the passed dimension</summary>
		/// <param name="dimension">The dimensionality to associate this field range with</param>
		/// <param name="value">The value.</param>
		public DimensionFieldRange(Prism.Libraries.QuestionComposition.Data.IDimension dimension, string value) : base(value)
		{
			this.dimensionality = dimension;
		}
		/// <summary>
		///  Constructs a field range and initializes its dimension with the passed dimension and key</summary>
		/// <param name="dimension">The dimensionality to associate this field range with</param>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		public DimensionFieldRange(Prism.Libraries.QuestionComposition.Data.IDimension dimension, string value, string key) : base(value, key)
		{
			this.dimensionality = dimension;
		}
		/// <summary>
		/// Gets boolean value indicating whether this field range is a row header</summary>
		public bool IsRowHeader
		{
			get
			{
				return this.Direction == LayoutDirection.vertical;
			}
		}
		/// <summary>
		/// Gets the dimensionality.		/// </summary>
		public Prism.Libraries.QuestionComposition.Data.IDimension Dimensionality
		{
			get
			{
				return this.dimensionality;
			}
		}
		/// <summary>
		/// This method returns whether this field range has any sorting applied		/// </summary>
		/// <param name="r">The current report</param>
		/// <returns>TupleSortType</returns>
		public LanveRel.GridServices.TupleSortType GetSortType(LanveRel.GridServices.Report r)
		{
			// Only row headers report a sort type; column headers always get None.
			if (this.Direction != LayoutDirection.vertical)
			{
				return TupleSortType.None;
			}

			LanveRel.GridServices.TupleSortType sortType = TupleSortType.None;
			LanveRel.GridServices.Sorting.SortingInformation sortinginfo = r.Matrix.SortingInfoCollection.Where(sort => sort.DimensionForTextualSort == this.Dimensionality).FirstOrDefault();
			if (sortinginfo != null && sortinginfo.Type != Prism.Runtime.Common.Sorting.SortingType.None)
			{
				// The sort kind depends on whether the dimension is numeric, time or neither, with
				// textual sorting as the fallback.
				if (LanveRel.InformationSourceManager.Dimensions.DimensionSettings.IsNumericDimension(this.Dimensionality))
				{
					sortType = sortinginfo.Type == Prism.Runtime.Common.Sorting.SortingType.Ascending ? LanveRel.GridServices.TupleSortType.NumericAscending : LanveRel.GridServices.TupleSortType.NumericDescending;
				}
				else if (LanveRel.InformationSourceManager.Dimensions.DimensionSettings.IsTimeDimension(this.Dimensionality))
				{
					sortType = sortinginfo.Type == Prism.Runtime.Common.Sorting.SortingType.Ascending ? LanveRel.GridServices.TupleSortType.TemporalAscending : LanveRel.GridServices.TupleSortType.TemporalDescending;
				}
				else
				{
					sortType = sortinginfo.Type == Prism.Runtime.Common.Sorting.SortingType.Ascending ? LanveRel.GridServices.TupleSortType.TextualAscending : LanveRel.GridServices.TupleSortType.TextualDescending;
				}
			}

			return sortType;
		}
		/// <summary>
		/// This method returns whether the dimensionality of this field range is filtered by a set.		/// </summary>
		/// <param name="r">The current report</param>
		/// <returns>true if a set that is neither a whole dimension nor a group exists for the dimensionality.</returns>
		public bool IsFiltered(LanveRel.GridServices.Report r)
		{
			Prism.Libraries.QuestionComposition.Data.Sets.Set set = r.FindSetByDimensionality(this.Dimensionality);			
			// A set covering the whole dimension or acting as a group does not count as a filter.
			return (set != null && !set.IsDimension && !set.IsGroup);
		}
		public LanveRel.GridServices.FieldRange FindLevelField(Prism.Libraries.QuestionComposition.Data.ILevel level)
		{
			return this.children[level.UniqueName] as LanveRel.GridServices.FieldRange;
		}
	}
}
