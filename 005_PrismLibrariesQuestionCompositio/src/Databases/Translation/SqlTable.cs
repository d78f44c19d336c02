/*
 * Models one SQL SELECT as a chain of SqlTable nodes. Each node holds its select columns,
 * group-by, where clause, joins and unions, plus a FromTable link to the query it reads from, and
 * the chain ends at a table with no FromTable. Static factories build small ready-made queries by
 * pairing an outer table with an inner table of the same name. Most public methods walk the
 * FromTable chain recursively to find deepest dimension levels, collect base tables, test for
 * grouping, unions or measures, or strip grouping. Join methods store column pairs and comparison
 * operators in JoinInfo keyed by the joined table, and GetSortedJoinPath later returns them
 * ordered by ordinal behind the FromTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Time;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
	/// <summary>
	/// Is an Expression as well as an ISqlTable, so a table can be cloned through
	/// INumericExpression; that Clone is forwarded to the deep Clone defined here.
	/// </summary>
	public class SqlTable : Expression, ISqlTable
	{
		/// <summary>
		/// Fixed column keys for dimension tables. CreateDimensionTable stores its key, value and
		/// time-level columns under these keys, and JoinWithDimensionTable looks them up. The
		/// Contains checks against them keep a reused dimension table from gaining the same column
		/// twice.
		/// </summary>
		internal const string DIMTABLE_KEY = "key_7690";
		internal const string DIMTABLE_VALUE = "value_7690";
		internal const string DIMTABLE_YEAR_TIMESTAMP = "year_ts_7690";
		internal const string DIMTABLE_YEAR_AGG = "year_7690";
		internal const string DIMTABLE_QUARTER_TIMESTAMP = "quarter_ts_7690";
		internal const string DIMTABLE_QUARTER_AGG = "quarter_7690";
		internal const string DIMTABLE_MONTH_TIMESTAMP = "month_ts_7690";
		internal const string DIMTABLE_MONTH_AGG = "month_7690";
		internal const string DIMTABLE_DAY_TIMESTAMP = "day_ts_7690";
		internal const string DIMTABLE_DAY_AGG = "day_7690";
		internal const string DIMTABLE_DAYOFWEEK_AGG = "dayofweek_7690";
		internal const string DIMTABLE_HOUR_AGG = "hour_7690";
		internal const string DIMTABLE_FISCALWEEK_AGG = "fiscalweek_7690";
		
		private string name;
		private string schemaName;
		/// <summary>
		/// Starts equal to the name in the constructor and is copied by Clone, but can be changed
		/// on its own through Key.
		/// </summary>
		private string key;
		private bool isDistinct;
		private bool isDimensionTable;
		private bool isBaseTable;
		private bool isConstantMeasureTable;
		private bool isManyToMany;
		private bool noFromClause;
		private bool isNestedQuery;
		private object valueIfNull;
		private IBooleanExpression whereClause;
		/// <summary>
		/// The nested query or base table this table selects from. Recursive methods walk these
		/// links until they reach null.
		/// </summary>
		private ISqlTable fromTable;
		private SqlColumnCollection columns;
		private SqlColumnCollection groupBy;
		private List<IOrderByColumn> orderBy;
		private List<IComparisonExpression> whereFilters;
		private List<BooleanOperator> whereFilterOperators;
		private List<IComparisonExpression> havingFilters;
		private List<BooleanOperator> havingFilterOperators;

		/// <summary>
		/// One entry per joined table, holding its left and right join columns and operators.
		/// Dictionary.Add throws ArgumentException if a key equal to an existing one is added, so a
		/// table can be joined only once.
		/// </summary>
		private Dictionary<ISqlTable, ISqlTableJoinInfo> joinInfo;

		private List<ISqlTable> unionWith;
		private List<ISqlTable> intersectWith;
		/// <summary>
		/// Starts as an empty DataRowCollection. Clone rewinds it and copies its rows into a new
		/// collection.
		/// </summary>
		private IDataRowEnumerator explicitValues;
		private List<IDimension> baseDimensions;
		private IDimension dimensionTableDim;
		private long restrictRows;
		/// <summary>
		/// Null means no paging. Clone builds a new PagingInfo with the same row count and offset.
		/// </summary>
		private PagingInfo pagingInfo;

		#region private

		/// <summary>
		/// This method literally goes through the columns in a where clause
		/// and literally pushes them down to the base table. This is used
		/// to quickly point to base columns when there is no design way of
		/// expressing the translation. This is a way of cheating at this
		/// point. But there should be a better way of doing this. Fix in
		/// later version.
		/// </summary>
		/// <param name="boolean"></param>
		private void OwnColumns(IBooleanExpression boolean)
		{
			// Walks the tree depth first. A binary node recurses into both operands and returns. A
			// comparison has only its left column replaced by Clone(this) and pointed at the
			// FromTable's name; the compared column or constant on the right is left alone. Any
			// other node kind throws InvalidOperationException. FromTable must be set, or the
			// rename throws.
			if (boolean is IBinaryBoolean)
			{
				IBinaryBoolean binOperator = boolean as IBinaryBoolean;
				this.OwnColumns(binOperator.LExpression);
				this.OwnColumns(binOperator.RExpression);
				return;
			}

			if (boolean is IComparisonExpression)
			{
				ComparisonExpression compExpression = boolean as ComparisonExpression;

				// Own the left column. Don't bother with the expression.
				// Because, current implementation (wring or otherwise) of
				// where clause per cube id does not allow joins on on another
				// table. That should be in the base query only.
				if (compExpression.LeftColumn != null)
				{
					compExpression.LeftColumn = compExpression.LeftColumn.Clone(this);
					compExpression.LeftColumn.TableName = this.FromTable.Name;
				}
			}
			else
			{
				throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Renames in place, unlike the where-clause path, which clones the left column first.
		/// Requires FromTable to be non-null.
		/// </summary>
		private void OwnColumn(SqlColumn column)
		{
			// Own the column for any expression of the from where ever
			// possible.

			column.TableName = this.FromTable.Name;

		}

		/// <summary>
		/// Returns the level with the highest Ordinal among currentLevel and every left or compared
		/// column in the tree that belongs to the dimension. A null expression returns currentLevel
		/// unchanged. Example: currentLevel ordinal 1, the left branch holds ordinal 3 and the
		/// right branch ordinal 2, so the result has ordinal 3.
		/// </summary>
		private ILevel FindDeepestLevel(IBooleanExpression booleanExpression, IDimension dimension, ILevel currentLevel)
		{
			if (booleanExpression == null)
			{
				return currentLevel;
			}
			else if (booleanExpression is BinaryBooleanOperator)
			{
				BinaryBooleanOperator operatorExpression = booleanExpression as BinaryBooleanOperator;
				// The left result is folded into currentLevel before the right branch runs, so the
				// right recursion starts from the deepest level found so far.
				ILevel leftLevel = this.FindDeepestLevel(operatorExpression.LExpression, dimension, currentLevel);

				if (leftLevel != null)
				{
					if (currentLevel == null || currentLevel.Ordinal < leftLevel.Ordinal)
					{
						currentLevel = leftLevel;
					}
				}

				ILevel rightLevel = this.FindDeepestLevel(operatorExpression.RExpression, dimension, currentLevel);

				if (rightLevel != null && (currentLevel == null || currentLevel.Ordinal < rightLevel.Ordinal))
				{
					currentLevel = rightLevel;
				}
			}
			else if (booleanExpression is ComparisonExpression)
			{
				ComparisonExpression compExpression = booleanExpression as ComparisonExpression;
				SqlColumn leftColumn = compExpression.LeftColumn;

				// Columns without a level are skipped. Dimension membership uses
				// Helpers.IsSameDimension rather than reference equality.
				if (leftColumn != null && leftColumn.Level != null && Helpers.IsSameDimension(leftColumn.Level.ParentDimension, dimension))
				{
					if (currentLevel == null || currentLevel.Ordinal < leftColumn.Level.Ordinal)
					{
						currentLevel = leftColumn.Level;
					}
				}

				// Only column-to-column comparisons carry a ComparedColumn. A comparison against a
				// constant contributes only its left column.
				if (compExpression.IsColumnComparison)
				{
					SqlColumn comparedColumn = compExpression.ComparedColumn;

					if (comparedColumn != null && comparedColumn.Level != null && Helpers.IsSameDimension(comparedColumn.Level.ParentDimension, dimension))
					{
						if (currentLevel == null || currentLevel.Ordinal < comparedColumn.Level.Ordinal)
						{
							currentLevel = comparedColumn.Level;
						}
					}
				}
			}

			return currentLevel;
		}

		/// <summary>
		/// returns list of Columns used in a where clause
		/// </summary>
		/// <param name="bExp"></param>
		/// <returns></returns>
		private void GetWhereClauseColumns(IBooleanExpression bExp,
															  SqlColumnCollection columns)
		{
			// Collects columns distinct by key string, left operand before right, so they keep
			// first-seen order. Node kinds other than binary and comparison are ignored here,
			// whereas OwnColumns throws on them. Every comparison must have a non-null left
			// column, because its Key is read.
			if (bExp is BinaryBooleanOperator)
			{
				BinaryBooleanOperator bOp = bExp as BinaryBooleanOperator;
				this.GetWhereClauseColumns(bOp.LExpression, columns);
				this.GetWhereClauseColumns(bOp.RExpression, columns);
			}
			else if (bExp is ComparisonExpression)
			{

				ComparisonExpression compExp = bExp as ComparisonExpression;

				//add left column if non-existent
				if (!columns.Contains(compExp.LeftColumn.Key.ToString()))
				{
					columns.Add(compExp.LeftColumn);
				}

				//add right column if non-existent
				if (compExp.IsColumnComparison)
				{
					if (!columns.Contains(compExp.ComparedColumn.Key.ToString()))
					{
						columns.Add(compExp.ComparedColumn);
					}
				}
			}
		}

		/// <summary>
		/// fills the group-by columns with all columns that are not Aggregations
		/// </summary>
		internal void FillGroupByColumns()
		{
			// Rebuilds GroupBy from scratch, visiting columns sorted by Name. Wrapping each column
			// in a one-element collection lets ContainsAggregations judge that column alone. The
			// column objects themselves are added, not copies. Example: columns Year, Sum(Sales),
			// Region give GroupBy Region, Year.
			this.GroupBy.Clear();

			//do not change the logic here...
			foreach (var col in this.Columns.UnderliyingArray.OrderBy(col => col.Name))
			{
				var columns = new SqlColumnCollection() { col };
				if (columns.ContainsAggregations == false)
				{
					//this column contains no aggregations, just add it to 
					//GroupBy and continue
					this.GroupBy.Add(col);
				}
			}
		}

		/// <summary>
		/// Rebuilds GroupBy in column order from columns with no aggregation. Calculated columns
		/// (NumericExpression set) are skipped when ignoreCalculatedColumns is true. Measure-level
		/// columns are given the passed aggregation instead of being grouped when
		/// aggregateMeasureColumns is true; when it is false they are grouped like any other
		/// column. Example: Year (None), Sales measure (None) and Qty (Sum) with Sum and true give
		/// Sales as Sum and GroupBy Year.
		/// </summary>
		internal void FillGroupByColumns(ColumnAggregation aggregation,
									   bool ignoreCalculatedColumns,
									   bool aggregateMeasureColumns)
		{
			this.GroupBy.Clear();

			for (int x = 0; x < this.Columns.Count; x++)
			{
				if (this.Columns[x].Aggregation == ColumnAggregation.None)
				{
					if (!ignoreCalculatedColumns || this.Columns[x].NumericExpression == null)
					{
						if (this.Columns[x].Level != null && this.Columns[x].Level.LevelType == LevelTypes.Measures_Level && aggregateMeasureColumns != false)
						{
							if (this.Columns[x].Aggregation == ColumnAggregation.None)
							{
								this.Columns[x].Aggregation = aggregation;
							}
						}
						else
						{
							// The group-by entry is a clone bound to this table. It takes the
							// source column's table name and is cleared of aggregation and
							// constant flags, so GROUP BY lists the plain column.
							SqlColumn column = this.Columns[x].Clone(this);
							column.TableName = this.Columns[x].TableName;
							column.Aggregation = ColumnAggregation.None;
							column.IsConstant = false;
							//don't add if it's an aggregation

							this.GroupBy.Add(column);
						}
					}
				}
			}

		}

		/// <summary>
		/// Removes a given column from all reference tables iteratively till the
		/// column is present on the reference table. This is not fully implemented 
		/// at this point and has a single use pattern where the Key column is added
		/// by the group by fill columns etc.
		/// 
		/// Should be used with a lot of care.
		/// </summary>
		/// <param name="key"></param>
		internal void RemoveColumnAllTheWayDown(string key)
		{
			// Walks down from this table and stops at the first table whose columns do not hold
			// the key. At each table it takes the key out of the columns and the group-by, so the
			// column disappears at every nesting level that still carries it.
			SqlTable current = this;

			while (current.Columns.Contains(key))
			{
				current.Columns.Remove(key);
				SqlColumn column = this.Columns.FindByAlias(key);

				if (column != null)
				{
					this.Columns.Remove(column.Key.ToString());
				}

				if (current.GroupBy.Contains(key))
				{
					current.GroupBy.Remove(key);
				}

				foreach (var join in this.JoinInfo)
				{
					var value = join.Value as SqlTableJoinInfo;
					if (value.JoinLeftColumns.Contains(key))
					{
						value.JoinLeftColumns.Remove(key);
					}

					if (value.JoinRightColumns.Contains(key))
					{
						value.JoinRightColumns.Remove(key);
					}
				}

				current = current.FromTable;
			}
		}

		/// <summary>
		/// Requires FromTable. Points every select and group-by column at the FromTable's name in
		/// place, then walks the where clause, where left columns are cloned rather than renamed.
		/// </summary>
		internal void OwnColumns()
		{
			if (this.FromTable == null)
			{
				throw new InvalidOperationException("Table does not have a FROM table.");
			}

			// own columns
			for (int x = 0; x < this.Columns.Count; x++)
			{
				SqlColumn column = this.Columns[x];
				this.OwnColumn(column);
			}


			// own group by columns
			for (int x = 0; x < this.GroupBy.Count; x++)
			{

				SqlColumn column = this.GroupBy[x];

				// base column or the right most get owned
				OwnColumn(column);
			}

			if (this.WhereClause != null)
			{
				OwnColumns(this.WhereClause);
			}

		}

		/// <summary>
		/// Inserts a clone bound to this table at the given position, but only when no column
		/// already has that key; a duplicate key is silently ignored.
		/// </summary>
		internal void AddColumn(SqlColumn column, int insertionIndex)
		{
			if (!this.Columns.Contains(column.Key.ToString()))
			{
				this.Columns.Insert(insertionIndex, column.Clone(this));
			}
		}

		/// <summary>
		/// A null clause does nothing. The new clause is cast to Expression, so it must derive from
		/// it, and is marked parenthesised so its operators stay grouped. If a clause already
		/// exists, it becomes the left operand of a new parenthesised binary node. Example:
		/// existing A, new B and And give (A AND (B)).
		/// </summary>
		internal void AddToWhereClause(IBooleanExpression whereClause, BooleanOperator opWithExistingClause)
		{
			if (whereClause == null)
			{
				return;
			}

			(whereClause as Expression).InParentheses = true;

			if (this.WhereClause == null)
			{
				this.WhereClause = whereClause;
				return;
			}

			BinaryBooleanOperator combined = new BinaryBooleanOperator(opWithExistingClause, this.WhereClause, whereClause);
			combined.InParentheses = true;
			this.WhereClause = combined;
		}

		/// <summary>
		/// Returns the keys of this table's columns that are absent from the given collection, in
		/// this table's column order.
		/// </summary>
		internal List<string> GetUniqueColumns(SqlColumnCollection columns)
		{
			List<string> uniqueColumns = new List<string>();

			for (int x = 0; x < this.Columns.Count; x++)
			{
				SqlColumn column = this.Columns[x];
				if (!columns.Contains(column.Key.ToString()))
				{
					uniqueColumns.Add(column.Key.ToString());
				}
			}

			return uniqueColumns;
		}

		/// <summary>
		/// Returns the keys of table1's columns that table2 also holds, in table1's order, reading
		/// each key back from table2's column.
		/// </summary>
		internal static List<string> GetCommonColumns(SqlTable table1, SqlTable table2)
		{
			List<string> commonColumns = new List<string>();

			for (int x = 0; x < table1.Columns.Count; x++)
			{
				string columnKey = table1.Columns[x].Key.ToString();
				if (table2.Columns.Contains(columnKey))
				{
					commonColumns.Add(table2.Columns[columnKey].Key.ToString());
				}
			}

			return commonColumns;
		}

		/// <summary>
		/// Exchanges the references held in the two caller variables; the tables themselves are
		/// untouched.
		/// </summary>
		internal static void Swap(ref SqlTable table1, ref SqlTable table2)
		{
			SqlTable temp = table1;
			table1 = table2;
			table2 = temp;
		}

		/// <summary>
		/// Walks down from this table and stops at the first table that groups, aggregates, unions
		/// or joins, so a filter added to the result sits at or above that table. The loop also
		/// ends when the next table's FromTable is missing or is a base table. Example: this → T1 →
		/// T2 → base, with none of those features, visits this and T1 and returns T1.
		/// </summary>
		internal SqlTable GetDeepestTableForWhereClause()
		{
			SqlTable deepest = null;
			SqlTable current = this;

			do
			{
				deepest = current;

				if (current.GroupBy.Count > 0 || current.Columns.ContainsAggregations || current.UnionWith.Count > 0 || current.JoinInfo.Count > 0)
				{
					break;
				}

				current = current.FromTable;
			} while (current.FromTable != null && !current.FromTable.IsBaseTable);

			if (deepest == null)
			{
				return this;
			}

			return deepest;
		}

		#endregion

		#region Constructor(s)

		/// <summary>
		/// A null name throws ArgumentNullException. The key starts as the name. Every collection
		/// starts empty rather than null, so callers can add to them directly. fromTable may be
		/// null for a table that reads from nothing nested.
		/// </summary>
		public SqlTable(string name, string schemaName, ISqlTable fromTable)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name");
			}

			this.name = name;
			this.key = name;
			this.schemaName = schemaName;
			this.isDistinct = false;
			this.isBaseTable = false;
			this.isConstantMeasureTable = false;
			this.isDimensionTable = false;
			this.isManyToMany = false;
			this.noFromClause = false;
			this.dimensionTableDim = null;

			this.fromTable = fromTable;
			this.whereClause = null;

			this.columns = new SqlColumnCollection();
			this.groupBy = new SqlColumnCollection();

			this.orderBy = new List<IOrderByColumn>();
			this.whereFilters = new List<IComparisonExpression>();
			this.whereFilterOperators = new List<BooleanOperator>();
			this.havingFilters = new List<IComparisonExpression>();
			this.havingFilterOperators = new List<BooleanOperator>();

			this.joinInfo = new Dictionary<ISqlTable, ISqlTableJoinInfo>();

			this.unionWith = new List<ISqlTable>();
			this.intersectWith = new List<ISqlTable>();

			this.explicitValues = new DataRowCollection();
			this.valueIfNull = null;
			this.baseDimensions = new List<IDimension>();
			this.pagingInfo = null;
			this.isNestedQuery = false;
		}

		public SqlTable(string name, string schemaName)
			: this(name, schemaName, null)
		{
		}

		/// <summary>
		/// Builds a table flagged as base that mirrors fromTable: same name and schema, and one
		/// column per source column. Each column is named and keyed by the source alias and key and
		/// reads from the source table's name.
		/// </summary>
		public SqlTable(ISqlTable fromTable)
			: this(fromTable.Name, fromTable.SchemaName)
		{
			this.fromTable = fromTable;

			for (int x = 0; x < fromTable.Columns.Count; x++)
			{
				ISqlColumn column = fromTable.Columns[x];
				SqlColumn sqlColumn = new SqlColumn(column.Alias, this, column.Level, column.Measure);
				sqlColumn.Key = column.Key;
				sqlColumn.Name = column.Alias;
				sqlColumn.TableName = fromTable.Name;

				this.Columns.Add(sqlColumn);
			}
			this.isBaseTable = true;
		}

		/// <summary>
		/// For each time dimension, adds a Max and a Min column over its BaseColumn, aliased "Max_"
		/// and "Min_" plus the column name. Each gets a fresh hyphen-free GUID key, so the pair
		/// stays distinct in the collection although both read the same source column. Example:
		/// OrderDate and ShipDate give four columns. The outer table reads from a column-less inner
		/// table of the same name.
		/// </summary>
		public static SqlTable TimeDimensionsFirstLastMembers(string tableName, string schemaName, List<ITimeDimension> timeDimensions)
		{
			SqlTable retVal = new SqlTable(tableName, schemaName);
			for (int t = 0; t < timeDimensions.Count; t++)
			{
				IDimension dim = timeDimensions[t];
				SqlColumn max = new SqlColumn(dim.BaseColumn, retVal, null);
				max.Alias = "Max_" + dim.BaseColumn;
				max.Aggregation = ColumnAggregation.Max;
				max.Key = Guid.NewGuid().ToString().Replace("-", string.Empty);
				retVal.Columns.Add(max);

				SqlColumn min = new SqlColumn(dim.BaseColumn, retVal, null);
				min.Alias = "Min_" + dim.BaseColumn;
				min.Aggregation = ColumnAggregation.Min;
				min.Key = Guid.NewGuid().ToString().Replace("-", string.Empty);
				retVal.Columns.Add(min);
			}

			SqlTable from = new SqlTable(tableName, schemaName);
			retVal.FromTable = from;
			return retVal;
		}

		/// <summary>
		/// Builds a single-column select of columnName from an inner table of the same name and
		/// schema.
		/// </summary>
		public static SqlTable ColumnValues(string tableName, string schemaName, string columnName)
		{
			SqlTable retVal = new SqlTable(tableName, schemaName);
			SqlColumn col = new SqlColumn(columnName, retVal, null);
			retVal.Columns.Add(col);

			SqlTable from = new SqlTable(tableName, schemaName);
			retVal.FromTable = from;

			return retVal;
		}

		/// <summary>
		/// Builds a select of the column filtered by column = value. The value travels in a column
		/// flagged IsConstant and named by a new GUID.
		/// </summary>
		public static SqlTable WhereColumnEqualsValue(string tableName, string schemaName, string columnName, object value)
		{
			SqlTable retVal = new SqlTable(tableName, schemaName);
			SqlColumn col = new SqlColumn(columnName, retVal, null);
			retVal.Columns.Add(col);

			SqlColumn constCol = new SqlColumn(Guid.NewGuid().ToString(), retVal, null);
			constCol.IsConstant = true;
			constCol.ConstantValue = value;
			retVal.WhereClause = new ComparisonExpression(ComparisonOperator.EqualTo, col, constCol);

			SqlTable from = new SqlTable(tableName, schemaName);
			retVal.FromTable = from;

			return retVal;
		}

		/// <summary>
		/// Chains one equality per value with Or, nested to the left, and reuses the same column
		/// object in each comparison. Example: values a, b, c give ((col = a OR col = b) OR col =
		/// c). An empty list leaves WhereClause null, so no filter applies.
		/// </summary>
		public static SqlTable WhereColumnEqualsValue(string tableName, string schemaName, string columnName, List<object> values)
		{
			SqlTable retVal = new SqlTable(tableName, schemaName);
			SqlColumn whereColumn = new SqlColumn(columnName, retVal, null);
			retVal.Columns.Add(whereColumn);


			for (int i = 0; i < values.Count; i++)
			{
				SqlColumn constCol = new SqlColumn(Guid.NewGuid().ToString(), retVal, null);
				constCol.IsConstant = true;
				constCol.ConstantValue = values[i];

				ComparisonExpression expression = new ComparisonExpression(ComparisonOperator.EqualTo, whereColumn, constCol);

				if (retVal.WhereClause == null)
				{
					retVal.WhereClause = expression;
				}
				else
				{
					retVal.WhereClause = new BinaryBooleanOperator(BooleanOperator.Or, retVal.WhereClause, expression);
				}
			}

			SqlTable from = new SqlTable(tableName, schemaName);
			retVal.FromTable = from;
			return retVal;
		}

		/// <summary>
		/// Wraps the table as the FromTable of a new table with the same name and no schema. Each
		/// column is re-exposed by its alias and keeps its key, level, measure and expression, so
		/// lookups by key still resolve on the outer table.
		/// </summary>
		public static SqlTable NestTable(SqlTable table)
		{
			SqlTable retVal = new SqlTable(table.Name, null, table);
			for (int c = 0; c < table.Columns.Count; c++)
			{
				SqlColumn column = table.Columns[c];
				SqlColumn selfColumn = new SqlColumn(column.Alias, retVal, column.Level, column.Measure);
				selfColumn.Key = column.Key;
				selfColumn.Name = column.Alias;
				selfColumn.TableName = table.Name;
				selfColumn.Expression = column.Expression;

				retVal.Columns.Add(selfColumn);
			}
			return retVal;
		}

		/// <summary>
		/// Creates a nested dimension table when retVal is null, or else extends the given one. The
		/// key column is always present under DIMTABLE_KEY. Each time level of the parent dimension
		/// adds its configured columns, and valColumn ends as the column of the last level matched.
		/// That column, or ValueColumn when no time column was chosen, is also exposed under
		/// DIMTABLE_VALUE. valColumn may come back null when neither applies.
		/// </summary>
		public static SqlTable CreateDimensionTable(DimensionTable dimensionTable, ILevel level, SqlTable retVal, out SqlColumn valColumn, ITranslationData tData)
		{
			if (retVal == null)
			{
				retVal = new SqlTable(dimensionTable.TableName, tData.SchemaName);
				retVal.IsBaseTable = true;

				retVal = SqlTable.NestTable(retVal);
				retVal.IsDimensionTable = true;
			}

			valColumn = null;

			// The key column is bound to the inner table, so it reads the raw key column. The
			// fixed key is what JoinWithDimensionTable finds.
			SqlColumn keyColumn = new SqlColumn(dimensionTable.KeyColumn, retVal.FromTable, null);
			keyColumn.Key = DIMTABLE_KEY;

			if (!retVal.Columns.Contains(DIMTABLE_KEY))
				retVal.Columns.Add(keyColumn);

			// Starts at index 1, so the first level never adds a column. Later levels overwrite
			// valColumn, so the deepest matching level wins. Example: levels 1 to 3 are Years,
			// Months, Days and only year and month columns are configured, so valColumn ends as
			// the month column.
			for (int l = 1; l < level.ParentDimension.Levels.Count; l++)
			{
				ILevel currentLevel = level.ParentDimension.Levels[l];
				if (currentLevel.LevelType == LevelTypes.Time_Years)
				{
					if (dimensionTable.YearDateColumn != null)
					{
						if (!retVal.Columns.Contains(DIMTABLE_YEAR_TIMESTAMP))
						{
							SqlColumn selfColumn = new SqlColumn(dimensionTable.YearDateColumn, retVal.FromTable, currentLevel);
							selfColumn.Key = DIMTABLE_YEAR_TIMESTAMP;

							retVal.Columns.Add(selfColumn);
						}

						// When both a timestamp and a numeric column are configured, both are
						// added. HasDateTimeMembers decides which one becomes the value column.
						if ((level.ParentDimension as ITimeDimension).HasDateTimeMembers)
						{
							valColumn = retVal.columns[DIMTABLE_YEAR_TIMESTAMP];
						}
					}

					if (dimensionTable.YearsColumn != null)
					{
						if (!retVal.Columns.Contains(DIMTABLE_YEAR_AGG))
						{
							SqlColumn selfColumn = new SqlColumn(dimensionTable.YearsColumn, retVal.FromTable, currentLevel);
							selfColumn.Key = DIMTABLE_YEAR_AGG;

							retVal.Columns.Add(selfColumn);
						}

						if (!(level.ParentDimension as ITimeDimension).HasDateTimeMembers)
						{
							valColumn = retVal.columns[DIMTABLE_YEAR_AGG];
						}
					}
				}
				else if (currentLevel.LevelType == LevelTypes.Time_Quarters && l == level.ParentDimension.Levels.Count - 1)
				{
					if (dimensionTable.QuarterDateColumn != null)
					{
						if (!retVal.Columns.Contains(DIMTABLE_QUARTER_TIMESTAMP))
						{
							SqlColumn selfColumn = new SqlColumn(dimensionTable.QuarterDateColumn, retVal.FromTable, currentLevel);
							selfColumn.Key = DIMTABLE_QUARTER_TIMESTAMP;

							retVal.Columns.Add(selfColumn);
						}

						if ((level.ParentDimension as ITimeDimension).HasDateTimeMembers)
						{
							valColumn = retVal.columns[DIMTABLE_QUARTER_TIMESTAMP];
						}
					}

					if (dimensionTable.QuarterColumn != null)
					{
						if (!retVal.Columns.Contains(DIMTABLE_QUARTER_AGG))
						{
							SqlColumn selfColumn = new SqlColumn(dimensionTable.QuarterColumn, retVal.FromTable, currentLevel);
							selfColumn.Key = DIMTABLE_QUARTER_AGG;

							retVal.Columns.Add(selfColumn);
						}

						if (!(level.ParentDimension as ITimeDimension).HasDateTimeMembers)
						{
							valColumn = retVal.columns[DIMTABLE_QUARTER_AGG];
						}
					}
				}
				else if (currentLevel.LevelType == LevelTypes.Time_Months)
				{

					if (dimensionTable.MonthDateColumn != null)
					{
						if (!retVal.Columns.Contains(DIMTABLE_MONTH_TIMESTAMP))
						{
							SqlColumn selfColumn = new SqlColumn(dimensionTable.MonthDateColumn, retVal.FromTable, currentLevel);
							selfColumn.Key = DIMTABLE_MONTH_TIMESTAMP;

							retVal.Columns.Add(selfColumn);

						}

						if ((level.ParentDimension as ITimeDimension).HasDateTimeMembers)
						{
							valColumn = retVal.columns[DIMTABLE_MONTH_TIMESTAMP];
						}
					}

					if (dimensionTable.MonthColumn != null)
					{
						if (!retVal.Columns.Contains(DIMTABLE_MONTH_AGG))
						{
							SqlColumn selfColumn = new SqlColumn(dimensionTable.MonthColumn, retVal.FromTable, currentLevel);
							selfColumn.Key = DIMTABLE_MONTH_AGG;

							retVal.Columns.Add(selfColumn);
						}

						if (!(level.ParentDimension as ITimeDimension).HasDateTimeMembers)
						{
							valColumn = retVal.columns[DIMTABLE_MONTH_AGG];
						}
					}
				}
				else if (currentLevel.LevelType == LevelTypes.Time_Days)
				{
					if (dimensionTable.DayDateColumn != null)
					{
						if (!retVal.Columns.Contains(DIMTABLE_DAY_TIMESTAMP))
						{
							SqlColumn selfColumn = new SqlColumn(dimensionTable.DayDateColumn, retVal.FromTable, currentLevel);
							selfColumn.Key = DIMTABLE_DAY_TIMESTAMP;
							retVal.Columns.Add(selfColumn);
						}

						if ((level.ParentDimension as ITimeDimension).HasDateTimeMembers)
						{
							valColumn = retVal.columns[DIMTABLE_DAY_TIMESTAMP];
						}
					}

					if (dimensionTable.DayColumn != null)
					{
						if (!retVal.Columns.Contains(DIMTABLE_DAY_AGG))
						{
							SqlColumn selfColumn = new SqlColumn(dimensionTable.DayColumn, retVal.FromTable, currentLevel);
							selfColumn.Key = DIMTABLE_DAY_AGG;
							retVal.Columns.Add(selfColumn);
						}

						if (!(level.ParentDimension as ITimeDimension).HasDateTimeMembers)
						{
							valColumn = retVal.columns[DIMTABLE_DAY_AGG];
						}
					}
				}
				else if (currentLevel.LevelType == LevelTypes.Time_Hours)
				{
					// Hour, day-of-week and week levels have one column each, which becomes the
					// value column whatever HasDateTimeMembers says. An existing column under the
					// key is reused instead of being created again.
					if (dimensionTable.HourColumn != null)
					{
						if (!retVal.Columns.Contains(DIMTABLE_HOUR_AGG))
						{
							valColumn = new SqlColumn(dimensionTable.HourColumn, retVal.FromTable, currentLevel);
							valColumn.Key = DIMTABLE_HOUR_AGG;
							retVal.Columns.Add(valColumn);
						}
						else
						{
							valColumn = retVal.columns[DIMTABLE_HOUR_AGG];
						}
					}
				}
				else if (currentLevel.LevelType == LevelTypes.Time_DaysOfWeek)
				{
					if (dimensionTable.DayOfWeekColumn != null)
					{
						if (!retVal.Columns.Contains(DIMTABLE_DAYOFWEEK_AGG))
						{
							valColumn = new SqlColumn(dimensionTable.DayOfWeekColumn, retVal.FromTable, currentLevel);
							valColumn.Key = DIMTABLE_DAYOFWEEK_AGG;
							retVal.Columns.Add(valColumn);
						}
						else
						{
							valColumn = retVal.columns[DIMTABLE_DAYOFWEEK_AGG];
						}
					}
				}
				else if (currentLevel.LevelType == LevelTypes.Time_Weeks)
				{
					if (dimensionTable.WeekOfYear != null)
					{
						if (!retVal.Columns.Contains(DIMTABLE_FISCALWEEK_AGG))
						{
							valColumn = new SqlColumn(dimensionTable.WeekOfYear, retVal.FromTable, currentLevel);
							valColumn.Key = DIMTABLE_FISCALWEEK_AGG;
							retVal.Columns.Add(valColumn);
						}
						else
						{
							valColumn = retVal.columns[DIMTABLE_FISCALWEEK_AGG];
						}
					}
				}
			}

			// Fallback when no time column was chosen: reads the dimension table's ValueColumn at
			// the requested level.
			if (dimensionTable.ValueColumn != null && valColumn == null)
			{
				valColumn = new SqlColumn(dimensionTable.ValueColumn, retVal.FromTable, level);
				valColumn.Alias = Helpers.GetQualifiedName(dimensionTable.ValueColumn);

				valColumn.Key = DIMTABLE_VALUE;

				if (!retVal.columns.Contains(valColumn.Key.ToString()))
				{
					retVal.Columns.Add(valColumn);
				}
			}
			else if (valColumn != null)
			{
				// The chosen time column is cloned with no table and re-keyed as DIMTABLE_VALUE.
				// The level column stays under its own key, and the copy carries the value,
				// aliased to the qualified ValueColumn name. If DIMTABLE_VALUE is already present,
				// the clone is not added but is still returned through valColumn.
				valColumn = valColumn.Clone(null);
				valColumn.Alias = Helpers.GetQualifiedName(dimensionTable.ValueColumn);

				valColumn.Key = DIMTABLE_VALUE;

				if (!retVal.columns.Contains(valColumn.Key.ToString()))
				{
					retVal.Columns.Add(valColumn);
				}
			}

			return retVal;
		}

		/// <summary>
		/// Each of the three lookup settings must be non-null and non-empty, or
		/// ArgumentNullException names it. The result is a nested table selecting the join column
		/// from the inner table and the result column on the outer table. The result column carries
		/// a DescriptiveJoinLevel built from the dimension and its level count, and a GUID key.
		/// </summary>
		public static SqlTable CreateLookupTable(IDimension dimension)
		{
			string lookupTableName = dimension.LookupTable;
			string onColumnName = dimension.LookupJoinColumn;
			string resColumnName = dimension.LookupResultColumn;

			if (string.IsNullOrEmpty(lookupTableName))
			{
				throw new ArgumentNullException("lookupTableName");
			}

			if (string.IsNullOrEmpty(onColumnName))
			{
				throw new ArgumentNullException("onColumnName");
			}

			if (string.IsNullOrEmpty(resColumnName))
			{
				throw new ArgumentNullException("resColumnName");
			}

			ILevel level = new DescriptiveJoinLevel(dimension, dimension.Levels.Count);

			SqlTable retVal = new SqlTable(lookupTableName, null, null);
			retVal = SqlTable.NestTable(retVal);
			SqlColumn joinCol = new SqlColumn(onColumnName, retVal.FromTable, null);
			SqlColumn resCol = new SqlColumn(resColumnName, retVal, level);
			resCol.Key = Guid.NewGuid().ToString();

			retVal.Columns.Add(joinCol);
			retVal.Columns.Add(resCol);

			return retVal;
		}
		#endregion

		/// <summary>
		/// cosmetic - removes all group by clauses from this table and all the tables in the "from" recursively.
		/// </summary>
		public void RemoveGrouping()
		{
			// Clears GroupBy on this table and on every table down the FromTable chain. Joined and
			// union tables are not touched.
			for (SqlTable table = this; table != null; table = table.FromTable)
			{
				table.GroupBy.Clear();
			}
		}

		/// <summary>
		/// addls tables to join with to this table
		/// for a sql query sense
		/// </summary>
		/// <param name="expression"></param>
		/// <param name="joinType"></param>
		public void JoinWith(SqlTable table, SqlTableJoinType joinType, bool nullComparison, ITranslationData tData)
		{
			// Pairs each of this table's columns whose level is also found in the other table. The
			// left side reads the column's name from the FromTable, the right side reads the
			// match's alias from the joined table. EqualTo is added per pair only when
			// nullComparison is false; otherwise the operator list stays empty.
			SqlTableJoinInfo newJoin = new SqlTableJoinInfo(table);

			for (int x = 0; x < this.Columns.Count; x++)
			{
				SqlColumn column = this.Columns[x];

				SqlColumn foundColumn = table.Columns.FindByLevelRef(column.Level);
				if (foundColumn != null)
				{
					newJoin.JoinLeftColumns.Add(new SqlColumn(column.Name, column.TableName, this.FromTable, column.Level));
					newJoin.JoinRightColumns.Add(new SqlColumn(foundColumn.Alias, table, foundColumn.Level));

					if (!nullComparison)
						newJoin.ComparisonOperators.Add(ComparisonOperator.EqualTo);
				}
			}

			// With no matching levels the join becomes a Cross join whatever type was requested.
			// Example: this has Year and Region and the other table has Region, so one pair is
			// made and joinType is kept.
			newJoin.Type = (newJoin.JoinLeftColumns.Count > 0) ? joinType : SqlTableJoinType.Cross;

			this.JoinInfo.Add(table, newJoin);
		}

		/// <summary>
		/// Joins the FromTable's key column to the dimension table's DIMTABLE_KEY alias with
		/// EqualTo. It then renames selfKeyColumn in place to read the value column's alias from
		/// the dimension table, so the select returns the dimension value instead of the raw key.
		/// dimTable must hold DIMTABLE_KEY and dimValueCol's key, as CreateDimensionTable provides.
		/// </summary>
		public void JoinWithDimensionTable(SqlTable dimTable, SqlColumn selfKeyColumn, SqlColumn dimValueCol)
		{
			SqlTableJoinInfo newJoin = new SqlTableJoinInfo(dimTable);

			newJoin.JoinLeftColumns.Add(new SqlColumn(selfKeyColumn.Name, this.FromTable, selfKeyColumn.Level));
			newJoin.JoinRightColumns.Add(new SqlColumn(dimTable.Columns[DIMTABLE_KEY].Alias, dimTable, selfKeyColumn.Level));
			newJoin.ComparisonOperators.Add(ComparisonOperator.EqualTo);

			this.JoinInfo.Add(dimTable, newJoin);

			selfKeyColumn.TableName = dimTable.Name;
			selfKeyColumn.Name = dimTable.Columns[dimValueCol.Key.ToString()].Alias;
		}

		public void JoinWithRangeTable(SqlTable rangeTable, IDimension dimension, ITranslationData tData)
		{
			//this assumption is being made that there will always be 3 columns in a time dimention bar graph
			//#1	dimension column
			//#2	Range Start
			//#3	Range End
			//and that's the order that they will be in
			SqlColumnCollection timeColumns = rangeTable.Columns.FindAllByDimension(dimension);
			// The range table must hold exactly three columns of the dimension, in the order key,
			// start, end; any other count throws InvalidOperationException.
			if (timeColumns.Count != 3)
			{
				throw new InvalidOperationException("Expecting Current column, Start column and End column in that order.");
			}

			SqlColumn keyCol = timeColumns[0];
			SqlColumn startRangeCol = timeColumns[1];
			SqlColumn endRangeCol = timeColumns[2];

			SqlColumn currCol = this.Columns.FindByDimension(dimension);

			// Drops the dimension's columns and re-adds the current one, which moves it to the end
			// of the select list.
			this.Columns.RemoveDimension(dimension);
			this.Columns.Add(currCol);

			SqlTableJoinInfo joinInfo = new SqlTableJoinInfo(rangeTable);

			// The current value, read from the FromTable, must be at least the range start and at
			// most the range end. Example: a value of 15 joins to the range row with start 10 and
			// end 20.
			SqlColumn cVal = new SqlColumn(currCol.Name, this.FromTable, currCol.Level);
			cVal.Key = Guid.NewGuid().ToString();
			SqlColumn foundStartInRangeCol = startRangeCol.Clone(rangeTable);

			foundStartInRangeCol.TableName = rangeTable.name;
			foundStartInRangeCol.Name = startRangeCol.Alias;

			joinInfo.JoinLeftColumns.Add(cVal);
			joinInfo.JoinRightColumns.Add(foundStartInRangeCol);
			joinInfo.ComparisonOperators.Add(ComparisonOperator.GreaterThanOrEqualTo);

			cVal = new SqlColumn(currCol.Name, this.FromTable, currCol.Level);
			cVal.Key = Guid.NewGuid().ToString();
			SqlColumn foundEndInRangeCol = endRangeCol.Clone(rangeTable);

			foundEndInRangeCol.TableName = rangeTable.name;
			foundEndInRangeCol.Name = endRangeCol.Alias;

			joinInfo.JoinLeftColumns.Add(cVal);
			joinInfo.JoinRightColumns.Add(foundEndInRangeCol);
			joinInfo.ComparisonOperators.Add(ComparisonOperator.LessThanOrEqualTo);

			// Columns of other dimensions in the range table that this table also has by level
			// become extra equality pairs. Their EqualTo operator is added only when the
			// translation data does not ask for null comparisons.
			for (int j = 0; j < rangeTable.Columns.Count; j++)
			{
				SqlColumn rangeCol = rangeTable.Columns[j];
				if (rangeCol.Level.ParentDimension != dimension)
				{
					//optimize the lookup
					SqlColumn rowCol = this.Columns.FindByLevelRef(rangeCol.Level);
					if (rowCol != null)
					{
						SqlColumn rowMappingColumn = new SqlColumn(rowCol.Name, this.FromTable, rowCol.Level);
						rowMappingColumn.Key = Guid.NewGuid().ToString();

						SqlColumn clonedRangeColumn = new SqlColumn(rangeCol.Alias, rangeTable, rangeCol.Level);
						clonedRangeColumn.Key = Guid.NewGuid().ToString();

						joinInfo.JoinLeftColumns.Add(rowMappingColumn);
						joinInfo.JoinRightColumns.Add(clonedRangeColumn);

						if (!tData.AddNullComparisonToJoins)
						{
							joinInfo.ComparisonOperators.Add(ComparisonOperator.EqualTo);
						}
					}
				}
			}

			SqlColumn columnToRename = currCol;
			// Follows NumericExpression links down to the column that names the source. A link
			// that is not a SqlColumn throws InvalidOperationException. That innermost column is
			// then made to read the range table's key column.
			while (columnToRename.NumericExpression != null)
			{
				if (columnToRename.NumericExpression as SqlColumn == null)
				{
					throw new InvalidOperationException("Unexpected numeric expression.");
				}

				columnToRename = columnToRename.NumericExpression as SqlColumn;
			}

			columnToRename.Name = keyCol.Alias;
			columnToRename.TableName = rangeTable.Name;

			// The group-by entry with the same key takes currCol's name and table, so GROUP BY
			// matches the select list after the rename.
			if (this.GroupBy.Contains(currCol.Key.ToString()))
			{
				SqlColumn groupBy = this.GroupBy[currCol.Key.ToString()];
				groupBy.Name = currCol.Name;
				groupBy.TableName = currCol.TableName;
			}

			this.JoinInfo.Add(rangeTable, joinInfo);
		}

		/// <summary>
		/// Adds one "column not equal to the null column" comparison per key, each chained onto the
		/// existing clause with withExistingOp as the left operand. Example: existing W, keys a and
		/// b, And give ((W AND a &lt;&gt; null) AND b &lt;&gt; null). Empty keys leave the clause
		/// unchanged.
		/// </summary>
		public void ApplyNoNulls(SqlColumnCollection keys, BooleanOperator withExistingOp)
		{
			for (int k = 0; k < keys.Count; k++)
			{
				SqlColumn col = keys[k];
				if (this.WhereClause == null)
				{
					this.WhereClause = new ComparisonExpression(ComparisonOperator.NotEqualTo,
																			  col,
																			  SqlColumn.GetNullColumn(null));

				}
				else
				{
					this.WhereClause = new BinaryBooleanOperator(withExistingOp, this.WhereClause, new ComparisonExpression(ComparisonOperator.NotEqualTo,
																			  col,
																			  SqlColumn.GetNullColumn(null)));
				}
			}
		}

		public bool RemoveSingleDimensionJoins(IDimension dimension)
		{
			// With no joins here, the search moves down the FromTable chain and returns false at
			// its end. Once a table has joins, only that table is examined.
			if (this.JoinInfo.Count == 0)
			{
				return (this.FromTable != null) ? this.FromTable.RemoveSingleDimensionJoins(dimension) : false;
			}

			List<ISqlTable> removeTables = new List<ISqlTable>();
			// Selects each joined table whose left join columns all have a level in the given
			// dimension, compared by reference. A join with no left columns, such as a cross join,
			// also qualifies because sameDimension starts true. Tables are collected first and
			// removed afterwards, because changing a Dictionary during foreach throws
			// InvalidOperationException.
			foreach (var info in this.JoinInfo)
			{
				SqlTableJoinInfo joinInfo = info.Value as SqlTableJoinInfo;
				bool sameDimension = true;
				for (int l = 0; l < joinInfo.JoinLeftColumns.Count; l++)
				{
					SqlColumn leftCol = joinInfo.JoinLeftColumns[l];
					if (leftCol.Level == null || leftCol.Level.ParentDimension != dimension)
					{
						sameDimension = false;
					}
				}

				if (sameDimension)
					removeTables.Add(info.Key);
			}
			if (removeTables.Count == 0)
			{
				return false;
			}

			for (int x = 0; x < removeTables.Count; x++)
			{
				this.JoinInfo.Remove(removeTables[x]);
			}

			return true;
		}

		/// <summary>
		/// gets a collection containing the name of all nested tables
		/// </summary>
		/// <returns></returns>
		public List<SqlTable> GetBaseTables()
		{
			// Returns the base tables reached through union members first, then this table if it
			// is a base table, or else those under its FromTable. Joined tables are not searched.
			List<SqlTable> baseTables = new List<SqlTable>();

			if (this.UnionWith.Count > 0)
			{
				for (int item = 0; item < this.UnionWith.Count; item++)
				{
					SqlTable child = this.UnionWith[item] as SqlTable;
					baseTables.AddRange(child.GetBaseTables());
				}
			}

			if (this.IsBaseTable)
			{
				baseTables.Add(this);
			}
			else if (this.FromTable != null)
			{
				baseTables.AddRange(this.FromTable.GetBaseTables());
			}

			return baseTables;
		}

		public SqlTable GetBaseTable()
		{
			// Stops at the table whose FromTable is a base table or missing, so it returns the
			// innermost non-base query rather than the base table. Example: this → T1 → base
			// returns T1, and a table reading directly from a base table returns itself.
			SqlTable baseTable = this;
			while (baseTable.FromTable != null && !baseTable.FromTable.IsBaseTable)
			{
				baseTable = baseTable.FromTable;
			}
			return baseTable;
		}

		/// <summary>
		/// Creates a clone of the current SqlTable. Does not clone the IsBaseTable flag inside out
		/// </summary>
		/// <returns>Cloned SqlTable</returns>
		public SqlTable Clone()
		{
			// Deep-copies the table: flags, paging, select and group-by columns, unions, the where
			// clause, the whole FromTable chain, joins, explicit value rows and the base-dimension
			// list. The dimension objects in that list are shared, not copied. Select-column
			// clones keep the original Table and TableName, while group-by clones are bound to the
			// new table. Fields not assigned here keep their constructor defaults.
			SqlTable newTable = new SqlTable(this.name, this.schemaName);
			newTable.key = this.key;
			newTable.isDistinct = this.isDistinct;
			newTable.isBaseTable = this.isBaseTable;
			newTable.isConstantMeasureTable = this.isConstantMeasureTable;
			newTable.isDimensionTable = this.isDimensionTable;
			newTable.restrictRows = this.restrictRows;
			newTable.dimensionTableDim = this.dimensionTableDim;
			newTable.isManyToMany = this.isManyToMany;
			newTable.noFromClause = this.noFromClause;
			newTable.isNestedQuery = this.isNestedQuery;

			if (this.pagingInfo != null)
			{
				newTable.pagingInfo = new PagingInfo(this.pagingInfo.RowCount, this.pagingInfo.RowOffset);
			}

			for (int c = 0; c < this.Columns.Count; c++)
			{
				SqlColumn column = this.Columns[c];
				SqlColumn newColumn = column.Clone(null);
				newColumn.Table = column.Table;
				newColumn.TableName = column.TableName;

				newTable.Columns.Add(newColumn);
			}

			for (int c = 0; c < this.GroupBy.Count; c++)
			{
				SqlColumn column = this.GroupBy[c];
				SqlColumn newColumn = column.Clone(newTable);
				newColumn.TableName = column.TableName;
				newTable.GroupBy.Add(newColumn);
			}

			for (int u = 0; u < this.UnionWith.Count; u++)
			{
				newTable.UnionWith.Add((this.UnionWith[u] as SqlTable).Clone());
			}

			if (this.WhereClause != null)
			{
				newTable.WhereClause = this.WhereClause.Clone() as IBooleanExpression;
			}

			if (this.FromTable != null)
			{
				newTable.FromTable = this.FromTable.Clone();
			}

			#region Joins
			foreach (var info in JoinInfo)
			{
				var value = info.Value as SqlTableJoinInfo;
				SqlTableJoinInfo newInfo = value.Clone();
				// The join is keyed by the cloned info's JoinedTable rather than by the original
				// dictionary key.
				newTable.JoinInfo.Add(newInfo.JoinedTable, newInfo);
			}
			#endregion

			// Reset rewinds the source enumerator so every row is added to the copy. After the
			// loop the source is left positioned past its last row.
			this.explicitValues.Reset();
			DataRowCollection explicitValuesCopy = new DataRowCollection();
			while (this.explicitValues.MoveNext())
			{
				explicitValuesCopy.Add(this.explicitValues.CurrentRow);
			}

			newTable.explicitValues = explicitValuesCopy;
			newTable.BaseDimensions.AddRange(this.BaseDimensions);

			return newTable;
		}

		/// <summary>
		/// Takes the highest Ordinal among three sources: this table's columns of the dimension,
		/// its where clause, and the recursive result from the FromTable. Returns null when none
		/// has one. Every column here must have a Level, because its parent dimension is read.
		/// Example: a Year column (1), a Month filter (2) and a Day column below (3) give Day.
		/// </summary>
		public ILevel FindDeepestLevel(IDimension dimension)
		{
			ILevel deepestLevel = null;

			SqlColumnCollection dimensionColumns = new SqlColumnCollection();
			for (int col = 0; col < this.Columns.Count; col++)
			{
				SqlColumn column = this.Columns[col];
				if (Helpers.IsSameDimension(column.Level.ParentDimension, dimension))
				{
					dimensionColumns.Add(column);
				}
			}

			if (dimensionColumns.Count > 0)
			{
				deepestLevel = dimensionColumns[0].Level;
				for (int x = 1; x < dimensionColumns.Count; x++)
				{
					SqlColumn column = dimensionColumns[x];
					if (deepestLevel.Ordinal < column.Level.Ordinal)
					{
						deepestLevel = column.Level;
					}
				}
			}

			//check deepest level in where clause
			ILevel deepestWhereClauseLevel = this.FindDeepestLevel(this.WhereClause, dimension, deepestLevel);

			ILevel deepestLevelInFrom = null;
			if (this.FromTable != null)
			{
				deepestLevelInFrom = this.FromTable.FindDeepestLevel(dimension);
			}

			if (deepestLevel == null)
			{
				deepestLevel = deepestWhereClauseLevel;
			}
			else if (deepestWhereClauseLevel != null && deepestLevel.Ordinal < deepestWhereClauseLevel.Ordinal)
			{
				deepestLevel = deepestWhereClauseLevel;
			}

			if (deepestLevel == null)
			{
				deepestLevel = deepestLevelInFrom;
			}
			else if (deepestLevelInFrom != null && deepestLevel.Ordinal < deepestLevelInFrom.Ordinal)
			{
				deepestLevel = deepestLevelInFrom;
			}

			return deepestLevel;
		}

		/// <summary>
		/// Considers only the where clauses down the FromTable chain; the highest Ordinal wins, and
		/// null is returned when none mentions the dimension.
		/// </summary>
		public ILevel FindDeepestWhereClauseLevel(IDimension dimension)
		{
			ILevel deepestWhereClauseLevel = this.FindDeepestLevel(this.WhereClause, dimension, null);

			if (this.FromTable != null)
			{
				ILevel deepestLevelInFrom = this.FromTable.FindDeepestWhereClauseLevel(dimension);
				if (deepestWhereClauseLevel == null)
				{
					deepestWhereClauseLevel = deepestLevelInFrom;
				}
				else if (deepestLevelInFrom != null && deepestWhereClauseLevel.Ordinal < deepestLevelInFrom.Ordinal)
				{
					deepestWhereClauseLevel = deepestLevelInFrom;
				}
			}

			return deepestWhereClauseLevel;
		}

		/// <summary>
		/// Takes this table's column levels in column order, then appends levels from the FromTable
		/// chain whose UniqueName is not already present. Recursion stops at a FromTable with no
		/// columns.
		/// </summary>
		public LevelReadOnlyCollection GetLevels()
		{
			LevelReadOnlyCollection levels = new LevelReadOnlyCollection();

			for (int l = 0; l < this.Columns.Count; l++)
			{
				levels.Add(this.Columns[l].Level);
			}

			if (this.FromTable != null && this.FromTable.Columns.Count > 0)
			{
				LevelReadOnlyCollection fromLevels = this.FromTable.GetLevels();
				for (int l = 0; l < fromLevels.Count; l++)
				{
					ILevel level = fromLevels[l];

					if (!levels.Contains(level.UniqueName))
						levels.Add(level);
				}
			}

			return levels;
		}

		/// <summary>
		/// Returns the first non-empty column collection going down the chain, or the last table's
		/// empty collection. The live collection is returned, so changes to it alter that table.
		/// </summary>
		public SqlColumnCollection GetBaseColumns()
		{
			if (this.Columns.Count == 0)
			{
				if (this.FromTable == null)
				{
					return this.Columns;
				}
				else
				{
					return this.FromTable.GetBaseColumns();
				}
			}
			else
			{
				return this.Columns;
			}
		}

		/// <summary>
		/// Returns a new collection on each call, empty when there is no where clause.
		/// </summary>
		public ISqlColumnCollection GetWhereClauseColumns()
		{
			if (this.WhereClause == null)
			{
				return new SqlColumnCollection();
			}

			SqlColumnCollection columns = new SqlColumnCollection();

			this.GetWhereClauseColumns(this.WhereClause, columns);

			return columns;
		}

		/// <summary>
		/// Returns true if a column of this dimension (reference comparison) carries date-time
		/// modifiers here, in any joined table, or anywhere down the FromTable chain. Joined tables
		/// are cast to SqlTable for the recursive check.
		/// </summary>
		public bool HasDateTimeModifiers(IDimension dimension)
		{
			for (int c = 0; c < this.Columns.Count; c++)
			{
				SqlColumn column = this.Columns[c];
				if (column.Level != null && column.Level.ParentDimension == dimension && column.DateTimeModifiers.Count > 0)
				{
					return true;
				}
			}

			if (this.JoinInfo.Count > 0)
			{
				foreach (var info in JoinInfo)
				{
					if ((info.Key as SqlTable).HasDateTimeModifiers(dimension))
					{
						return true;
					}
				}
			}

			if (this.FromTable != null)
			{
				return this.FromTable.HasDateTimeModifiers(dimension);
			}

			return false;
		}

		#region Properties

		public string Name
		{
			get
			{
				return this.name;
			}
			internal set
			{
				this.name = value;
			}
		}

		public string SchemaName
		{
			get
			{
				return this.schemaName;
			}
			internal set
			{
				this.schemaName = value;
			}
		}

		public string Key
		{
			get
			{
				return this.key;
			}
			set
			{
				this.key = value;
			}
		}

		public bool IsDistinct
		{
			get
			{
				return this.isDistinct;
			}
			internal set
			{
				this.isDistinct = value;
			}
		}

		public bool IsBaseTable
		{
			get
			{
				return this.isBaseTable;
			}
			set
			{
				this.isBaseTable = value;
			}
		}

		public bool IsDimensionTable
		{
			get
			{
				return this.isDimensionTable;
			}
			set
			{
				this.isDimensionTable = value;
			}
		}

		public bool IsManyToMany
		{
			get
			{
				return this.isManyToMany;
			}
			set
			{
				this.isManyToMany = value;
			}
		}

		public bool NoFromClause
		{
			get
			{
				return this.noFromClause;
			}
			set
			{
				this.noFromClause = value;
			}
		}

		public bool IsConstantMeasureTable
		{
			get
			{
				return this.isConstantMeasureTable;
			}
			set
			{
				this.isConstantMeasureTable = value;
			}
		}

		public IDimension DimensionTableDim
		{
			get
			{
				return this.dimensionTableDim;
			}
			set
			{
				this.dimensionTableDim = value;
			}
		}

		/// <summary>
		/// Searches down the chain but stops at a FromTable with no columns, such as the empty
		/// inner tables the factories create.
		/// </summary>
		public bool ContainsMeasures
		{
			get
			{
				bool containsMeasure = this.Columns.ContainsMeasures;

				if (containsMeasure)
					return true;

				if (this.FromTable == null || this.FromTable.Columns.Count == 0)
					return false;

				return this.FromTable.ContainsMeasures;
			}
		}

		/// <summary>
		/// True if this table or any table down the FromTable chain has union members.
		/// </summary>
		public bool ContainsUnions
		{
			get
			{
				if (this.UnionWith.Count > 0)
				{
					return true;
				}

				return (this.FromTable == null) ? false : this.FromTable.ContainsUnions;
			}
		}

		/// <summary>
		/// True if this table or any table down the FromTable chain has group-by columns.
		/// </summary>
		public bool IsGrouped
		{
			get
			{
				if (this.GroupBy.Count > 0)
				{
					return true;
				}
				return (this.FromTable == null) ? false : this.FromTable.IsGrouped;
			}
		}

		public bool IsNestedQuery
		{
			get { return this.isNestedQuery; }
			set { this.isNestedQuery = value; }
		}

		/// <summary>
		/// The getter casts the stored ISqlTable, so a non-SqlTable set through the interface
		/// setter makes it throw InvalidCastException.
		/// </summary>
		public SqlTable FromTable
		{
			get
			{
				return (SqlTable)fromTable;
			}
			set
			{
				this.fromTable = value;
			}
		}

		public SqlColumnCollection Columns
		{
			get
			{
				return columns;
			}
		}

		public SqlColumnCollection GroupBy
		{
			get
			{
				return groupBy;
			}
		}

		public List<IOrderByColumn> OrderBy
		{
			get
			{
				return orderBy;
			}
		}

		public IBooleanExpression WhereClause
		{
			get
			{
				return whereClause;
			}
			set
			{
				whereClause = value;
			}
		}

		public List<IDimension> BaseDimensions
		{
			get
			{
				return baseDimensions;
			}
		}

		public List<IComparisonExpression> WhereFilters
		{
			get
			{
				return whereFilters;
			}
		}

		public List<BooleanOperator> WhereFilterOperators
		{
			get
			{
				return whereFilterOperators;
			}
		}

		public List<IComparisonExpression> HavingFilters
		{
			get
			{
				return havingFilters;
			}
		}

		public List<BooleanOperator> HavingFilterOperators
		{
			get
			{
				return havingFilterOperators;
			}
		}

		public Dictionary<ISqlTable, ISqlTableJoinInfo> JoinInfo
		{
			get
			{
				return joinInfo;
			}
		}

		/// <summary>
		/// returns table joins in a ordered order
		/// </summary>
		/// <param name="joinInfos"></param>
		/// <returns></returns>
		public List<ISqlTable> GetSortedJoinPath(out List<ISqlTableJoinInfo> joinInfos)
		{
			// Copies the dictionary entries into parallel table and info lists in enumeration
			// order, bubble-sorts them by join Ordinal, then puts FromTable first. The out list
			// has no entry for FromTable, so info i belongs to table i + 1. Example: ordinals 3,
			// 1, 2 sort to 1, 2, 3.
			List<ISqlTable> joinTables = new List<ISqlTable>();
			joinInfos = new List<ISqlTableJoinInfo>();

			foreach (var info in joinInfo)
			{
				joinTables.Add(info.Key);
				joinInfos.Add(info.Value);
			}

			// apply super basic bubble sort on ordinals within joinInfo
			bool retry;
			if (joinTables.Count > 1)
			{
				do
				{
					retry = false;
					for (int r = 1; r < joinTables.Count; r++)
					{
						int p = r - 1;
						ISqlTableJoinInfo pInfo = joinInfos[p];
						ISqlTableJoinInfo cInfo = joinInfos[r];

						ISqlTable pSqlTable = joinTables[p];
						ISqlTable cSqlTable = joinTables[r];

						// Strict less-than keeps joins with equal ordinals in their enumeration
						// order. Each move is applied to both lists so they stay aligned.
						if (cInfo.Ordinal < pInfo.Ordinal)
						{
							joinInfos.RemoveAt(r);
							joinInfos.Insert(p, cInfo);

							joinTables.RemoveAt(r);
							joinTables.Insert(p, cSqlTable);

							retry = true;
						}
					}
				} while (retry);
			}

			joinTables.Insert(0, this.FromTable);

			return joinTables;
		}

		public List<ISqlTable> UnionWith
		{
			get
			{
				return unionWith;
			}
		}

		public List<ISqlTable> IntersectWith
		{
			get
			{
				return intersectWith;
			}
		}

		public IDataRowEnumerator ExplicitValues
		{
			get
			{
				return explicitValues;
			}
			set
			{
				explicitValues = value;
			}
		}

		public long RestrictRows
		{
			get { return this.restrictRows; }
			set { this.restrictRows = value; }
		}

		public object ValueIfNull
		{
			get
			{
				return this.valueIfNull;
			}
			set
			{
				this.valueIfNull = value;
			}
		}

		public PagingInfo PagingInfo
		{
			get
			{
				return pagingInfo;
			}
			set { pagingInfo = value; }
		}
		#endregion

		#region ISqlTable, INumericExpression Members
		/// <summary>
		/// Forwards to the deep Clone, so interface callers get the full copied chain.
		/// </summary>
		INumericExpression INumericExpression.Clone()
		{
			return this.Clone() as INumericExpression;
		}

		/// <summary>
		/// Accepts any ISqlTable, while the class-level FromTable getter requires a SqlTable.
		/// </summary>
		ISqlTable ISqlTable.FromTable
		{
			get
			{
				return fromTable;
			}
			set
			{
				this.fromTable = value;
			}
		}


		/// <summary>
		/// Returns the same live collections as the class properties, so edits made through the
		/// interface change this table.
		/// </summary>
		ISqlColumnCollection ISqlTable.Columns
		{
			get
			{
				return this.Columns;
			}
		}

		ISqlColumnCollection ISqlTable.GroupBy
		{
			get
			{
				return this.GroupBy;
			}
		}
		#endregion
	}
}
