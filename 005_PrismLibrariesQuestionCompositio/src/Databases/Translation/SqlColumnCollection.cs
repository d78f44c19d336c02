/*
 * Holds an ordered set of SqlColumn objects for building SQL commands, with keyed lookup by column
 * key through the inherited dictionary base. Its queries and in-place edits sort or filter columns
 * by the level, dimension, base column, measure or aggregation each one carries. Two static
 * builders create level columns for a dimension, or constant-valued columns for a time member.
 * Remove and Keep methods edit this collection and return the removed columns as a new collection,
 * while Find and Get methods leave it unchanged. Many members read column.Level without a null
 * check and so expect every column to carry a level, while others pass level-less columns through
 * on purpose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Runtime.Common.Collections;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    /// <summary>
    /// Translate Database Tables to Sql Command
    /// </summary>
    public class SqlColumnCollection : DictionaryBase, ISqlColumnCollection
    {





        #region protected

        /// <summary>
        /// Find Dimension Columns in lastLevel Ordinals
        /// </summary>
        /// <param name="lastLevel"></param>
        /// <returns></returns>
        public static SqlColumnCollection GetDimensionColumns(SqlColumn baseColumn, ILevel lastLevel)
        {
            // Builds one column per level, from ordinal 1 through lastLevel's ordinal in ordinal
            // order, each derived from baseColumn by SqlColumn.GetLevelColumn. For a last level
            // with ordinal 3 the result holds the columns of levels 1, 2 and 3. An ordinal below 1
            // gives an empty collection.
            SqlColumnCollection output = new SqlColumnCollection();

            // Levels is indexed here by the long ordinal, starting at 1, and comes from
            // lastLevel's own dimension, so levels deeper than lastLevel are left out.
            for (long i = 1; i <= lastLevel.Ordinal; i++)
            {
                ILevel level = lastLevel.ParentDimension.Levels[i];
                SqlColumn col = SqlColumn.GetLevelColumn(baseColumn, level);
                output.Add(col);
            }
            return output;

        }

        /// <summary>
        /// Produces one column per level of the member's dimension, from ordinal 1 to its last
        /// level. Each column reads the time stamp column, whose alias becomes its Name, under a
        /// fresh GUID-based alias. Year, quarter, month and day levels become constants holding the
        /// matching part of member.DateTimeInfo, and a level of any other type stays a plain column
        /// over the time stamp. For a member whose DateTimeInfo.Quarter is 3, the quarter level's
        /// column becomes the constant 3.
        /// </summary>
        public static SqlColumnCollection GetTimeMemberColumns(SqlColumn timeStampColumn, IMember member)
        {
            SqlColumnCollection output = new SqlColumnCollection();

            for (long i = 1; i <= member.ParentDimension.LastLevel.Ordinal; i++)
            {
                ILevel level = member.ParentDimension.Levels[i];
                SqlColumn col = SqlColumn.GetLevelColumn(level);
                col.Name = timeStampColumn.Alias;
                // A new GUID per column gives each one a distinct alias even though all of them
                // share the same Name.
                col.Alias = Helpers.GetQualifiedName(Guid.NewGuid().ToString());

                if (level.LevelType == LevelTypes.Time_Years)
                {
                    col.IsConstant = true;
                    col.ConstantValue = member.DateTimeInfo.Year;
                }
                else if (level.LevelType == LevelTypes.Time_Quarters)
                {
                    col.IsConstant = true;
                    col.ConstantValue = member.DateTimeInfo.Quarter;
                }
                else if (level.LevelType == LevelTypes.Time_Months)
                {
                    col.IsConstant = true;
                    col.ConstantValue = member.DateTimeInfo.Month;
                }
                else if (level.LevelType == LevelTypes.Time_Days)
                {
                    col.IsConstant = true;
                    col.ConstantValue = member.DateTimeInfo.Day;
                }
                output.Add(col);
            }
            return output;
        }


        #endregion protected

        #region public


        /// <summary>
        /// New CMD
        /// </summary>
        public SqlColumnCollection()
        {
            // Each instance gets its own empty ArrayList and Hashtable in the inherited fields.
            // AddRange, InsertRange and UnderliyingArray read the list field directly, of this
            // collection or of the one passed in.
            list = new ArrayList();
            hashtable = new Hashtable();
        }



        /// <summary>
        /// Adds a column
        /// </summary>
        /// <param name="column"></param>
        public void Add(SqlColumn column)
        {
            BAdd(column);
        }

        /// <summary>
        /// Yields the items of the inherited list that are SqlColumn instances, lazily: nothing is
        /// read until enumeration. Changing this collection during that enumeration makes the
        /// ArrayList enumerator throw InvalidOperationException.
        /// </summary>
        public IEnumerable<SqlColumn> UnderliyingArray
        {
            get
            {
                return list.OfType<SqlColumn>();
            }
        }


        /// <summary>
        /// Adds a range
        /// </summary>
        /// <param name="columns"></param>
        public void AddRange(SqlColumnCollection columns)
        {
            // Appends by inserting the other collection's list at position Count, so the added
            // columns keep their order after the existing ones.
            BInsertRange(Count, columns.list);
        }

        public void InsertRange(int index, SqlColumnCollection columns)
        {
            // Inserts the other collection's columns in their order starting at index; columns at
            // or after index move back by columns.Count.
            BInsertRange(index, columns.list);
        }

        public void InsertRange(int index, List<SqlColumn> columns)
        {
            // The list is first wrapped in a temporary collection so the insert can reuse the
            // collection-based overload, which needs that collection's inner list.
            SqlColumnCollection temp = new SqlColumnCollection();
            temp.AddRange(columns);
            this.InsertRange(index, temp);
        }



        public void Insert(int index, SqlColumn column)
        {
            BInsert(index, column);
        }

        public void AddRange(IEnumerable<SqlColumn> collection)
        {
            // Adds the columns one at a time in enumeration order, whereas the SqlColumnCollection
            // overload inserts the whole range in a single base call.
            foreach (SqlColumn column in collection)
            {
                BAdd(column);
            }
        }

        /// <summary>
        /// Remove Columns
        /// </summary>
        /// <param name="column"></param>
        public void Remove(SqlColumn column)
        {
            BRemove(column);
        }

        public void Remove(string columnName)
        {
            // Removes by key rather than by column object, the same key lookup that
            // Contains(string) and the string indexer use.
            BRemoveKey(columnName);
        }

        /// <summary>
        /// Remove Range of Columns
        /// </summary>
        /// <param name="index"></param>
        /// <param name="count"></param>
        public void RemoveRange(int index, int count)
        {
            BRemoveRange(index, count);
        }

        /// <summary>
        /// Remove Columns At
        /// </summary>
        /// <param name="index"></param>
        public void RemoveAt(int index)
        {
            BRemoveAt(index);
        }

        public SqlColumnCollection RemoveMeasures()
        {
            SqlColumnCollection output = new SqlColumnCollection();
            // Moves every column whose level is the measures level into the returned collection
            // and removes it here; columns without a level stay. After RemoveAt(i) the index steps
            // back one, so the column that shifted into slot i is still checked. Without the i--,
            // two adjacent measure columns would leave the second one behind. The later Remove and
            // Keep loops use the same step-back.
            for (int i = 0; i < Count; i++)
            {
                SqlColumn column = this[i];
                if (column.Level != null && column.Level.LevelType == LevelTypes.Measures_Level)
                {
                    output.Add(column);
                    RemoveAt(i); i--;
                }
            }
            return output;
        }

        /// <summary>
        /// Returns the last column after removing it, or null for an empty collection.
        /// </summary>
        public SqlColumn RemoveLast()
        {
            if (Count == 0)
                return null;
            SqlColumn retVal = this.Last;
            this.RemoveAt(Count - 1);

            return retVal;
        }

        /// <summary>
        /// Reorders the columns in place. Columns without a level come first, then each listed
        /// dimension's columns in the argument's order with levels ascending by ordinal, then
        /// measure columns. Last, any column whose dimension is not in the argument is put back at
        /// the front. Nothing changes when either the argument or this collection is empty.
        /// </summary>
        public void OrderColumns(IDimensionEnumerator dimensions)
        {
            if (dimensions.Count == 0)
                return;
            if (Count == 0)
                return;

            //order inner dimensions
            Dictionary<IDimension, SqlColumnCollection> split = new Dictionary<IDimension, SqlColumnCollection>();
            // splits keeps the groups in the order their dimensions first appear, and split maps
            // each dimension to its group for the lookup below. Both refer to the same group
            // objects, so sorting through splits also sorts what split returns.
            List<SqlColumnCollection> splits = new List<SqlColumnCollection>();
            SqlColumnCollection tables = new SqlColumnCollection();
            SqlColumnCollection measures = new SqlColumnCollection();

            // Partitions in a single pass, so the order inside tables, inside measures and inside
            // each dimension group is the current order.
            for (int i = 0; i < Count; i++)
            {
                SqlColumn col = this[i];
                if (col.Level == null)
                {
                    tables.Add(col);
                }
                else if (col.Level.LevelType == LevelTypes.Measures_Level)
                {
                    measures.Add(col);
                }
                else
                {
                    SqlColumnCollection colCol;

                    if (!split.TryGetValue(col.Level.ParentDimension, out colCol))
                    {
                        colCol = new SqlColumnCollection();
                        splits.Add(colCol);
                        split.Add(col.Level.ParentDimension, colCol);
                    }

                    colCol.Add(col);
                }
            }
            for (int i = 0; i < splits.Count; i++)
            {
                SqlColumnCollection colCol = splits[i];
                // A group with one column is already sorted.
                if (colCol.Count == 1)
                    continue;

                // Bubble sort on level ordinal, repeated until a full pass makes no swap. Removing
                // previous at j-1 shifts now down into j-1, and inserting previous at j puts it
                // just after now, which swaps the pair. Ordinals 3, 1, 2 become 1, 3, 2 and then
                // 1, 2, 3 in the first pass, and a second pass confirms nothing moves. Equal
                // ordinals are never swapped, so they keep their relative order.
                bool hot;
                do
                {
                    hot = false;
                    for (int j = 1; j < colCol.Count; j++)
                    {
                        SqlColumn previous = colCol[j - 1];
                        SqlColumn now = colCol[j];
                        if (previous.Level.Ordinal > now.Level.Ordinal)
                        {
                            colCol.RemoveAt(j - 1);
                            colCol.Insert(j, previous);
                            hot = true;
                        }
                    }
                } while (hot);
            }

            // The full current order is copied before Clear, so columns that fit none of the
            // groups rebuilt below can still be restored.
            SqlColumnCollection previousOrder = GetRange(0, Count);
            Clear();

            AddRange(tables);

            // Listed dimensions that have no columns here are skipped. Lookup relies on the
            // dictionary's key equality for IDimension.
            for (int i = 0; i < dimensions.Count; i++)
            {
                IDimension dimension = dimensions[i];
                if (split.ContainsKey(dimension))
                {
                    SqlColumnCollection colCol = split[dimension];
                    AddRange(colCol);
                }
            }

            AddRange(measures);



            // Restores columns absent from the rebuilt order, such as those of dimensions missing
            // from the argument, testing presence by key string. Each one is inserted at index 0,
            // so they end up at the front in reverse of their previous order. Left-over columns A
            // then B come out as B, A, followed by the rest.
            for (int i = 0; i < previousOrder.Count; i++)
            {
                SqlColumn column = previousOrder[i];
                if (!this.Contains(column.Key.ToString()))
                    this.Insert(0, column);
            }
        }


        /// <summary>
        /// find a column representing level
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public SqlColumn RemoveLevel(ILevel level)
        {
            // Removes only the first column whose Level is this exact level object and returns it,
            // or returns null when none matches.
            SqlColumn output = null;
            for (int i = 0; i < Count; i++)
            {
                SqlColumn column = this[i];
                if (column.Level == level)
                {
                    RemoveAt(i); i--;
                    output = column;
                    break;
                }
            }
            return output;
        }

        /// <summary>
        /// find a column with the level type and ordinal
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public SqlColumnCollection RemoveLevelTypeAndOrdinal(ILevel level)
        {
            // Removes every column whose level has the same dimension base column, ordinal and
            // level type as the given level, even when it belongs to a different dimension object.
            // The given level itself need not be in this collection. Every column here is expected
            // to have a level, and the removed ones are returned in their former order.
            SqlColumnCollection output = new SqlColumnCollection();
            for (int i = 0; i < Count; i++)
            {
                SqlColumn column = this[i];
                if (column.Level.ParentDimension.BaseColumn == level.ParentDimension.BaseColumn &&
                    column.Level.Ordinal == level.Ordinal &&
                    column.Level.LevelType == level.LevelType)
                {
                    output.Add(column);
                    RemoveAt(i); i--;
                }
            }
            return output;
        }

        /// <summary>
        /// Remove columns with specified dimension
        /// </summary>
        /// <param name="dimension"></param>
        public SqlColumnCollection RemoveDimension(IDimension dimension)
        {
            // Matches dimensions by UniqueID rather than by reference, so an equivalent dimension
            // object also matches. Columns without a level are kept, and a null dimension removes
            // nothing.
            SqlColumnCollection output = new SqlColumnCollection();
            if (dimension == null)
                return output;
            for (int i = 0; i < Count; i++)
            {
                SqlColumn column = this[i];
                if (column.Level != null && column.Level.ParentDimension.UniqueID == dimension.UniqueID)
                {
                    this.RemoveAt(i);
                    i--;

                    output.Add(column);
                }
            }
            return output;
        }

        public SqlColumnCollection RemoveDimensions(IDimensionEnumerator dimensions)
        {
            // Concatenates the removals for each dimension in argument order. A column can be
            // removed at most once, since it is gone before the next dimension is checked.
            SqlColumnCollection output = new SqlColumnCollection();
            for (int i = 0; i < dimensions.Count; i++)
                output.AddRange(RemoveDimension(dimensions[i]));
            return output;
        }

        /// <summary>
        /// Remove columns with specified dimension and its attribute dimensions
        /// </summary>
        /// <param name="dimension"></param>
        public SqlColumnCollection RemoveDimensionAndAttributes(IDimension dimension)
        {
            if (!(dimension is ITimeDimension))
                return RemoveDimension(dimension);
            else
                throw new NotImplementedException();
        }

        public SqlColumnCollection RemoveDimensionExcept(IDimension dimension, ILevel level)
        {
            // Removes the dimension's columns except the one whose Level is the given level
            // object. The dimension is compared by reference, and columns without a level stay.
            SqlColumnCollection output = new SqlColumnCollection();
            for (int i = 0; i < this.Count; i++)
            {
                var column = this[i];
                if (column.Level != null && column.Level.ParentDimension == dimension && column.Level != level)
                {
                    RemoveAt(i);
                    i--;
                    output.Add(column);
                }
            }
            return output;
        }

        /// <summary>
        /// Remove columns with specified dimension
        /// </summary>
        /// <param name="dimension"></param>
        public SqlColumnCollection RemoveButDimension(IDimension dimension)
        {
            // Removes and returns every column whose level's dimension is not this exact object,
            // leaving only that dimension's columns. Every column here is expected to carry a
            // level.
            SqlColumnCollection output = new SqlColumnCollection();
            for (int i = 0; i < Count; i++)
            {
                SqlColumn column = this[i];
                if (column.Level.ParentDimension != dimension)
                {
                    output.Add(column);
                    this.RemoveAt(i);
                    i--;
                }
            }
            return output;
        }

        /// <summary>
        /// Remove columns with keys
        /// </summary>
        /// <param name="dimension"></param>
        public SqlColumnCollection RemoveKeys(SqlColumnCollection keys)
        {
            // Removes and returns the columns whose key string is present in keys. The two
            // collections need not share column objects, only keys.
            SqlColumnCollection output = new SqlColumnCollection();
            for (int i = 0; i < Count; i++)
            {
                SqlColumn column = this[i];
                if (keys.Contains(column.Key.ToString()))
                {
                    this.RemoveAt(i);
                    i--;
                    output.Add(column);
                }
            }
            return output;
        }

        /// <summary>
        /// Keep columns with keys
        /// </summary>
        /// <param name="dimension"></param>
        public SqlColumnCollection KeepKeys(SqlColumnCollection keys)
        {
            // The opposite of RemoveKeys: removes and returns each column whose key is absent from
            // keys. An empty keys collection removes everything.
            var output = new SqlColumnCollection();
            for (int i = 0; i < Count; i++)
            {
                var column = this[i];
                if (!keys.Contains(column.Key.ToString()))
                {
                    this.RemoveAt(i);
                    i--;
                    output.Add(column);
                }
            }
            return output;
        }

        /// <summary>
        /// Keep columns with dimensions
        /// </summary>
        /// <param name="dimension"></param>
        public SqlColumnCollection KeepDimensions(SqlColumnCollection dimensions)
        {
            // Collects, by UniqueID, the distinct dimensions of the given columns that have a
            // level. The dictionary's values are never read, so it serves as a set.
            Dictionary<string, object> dimensionsUnique = new Dictionary<string, object>(dimensions.Count);
            for (int i = 0; i < dimensions.Count; i++)
            {
                if (dimensions[i].Level != null)
                {
                    var dim = dimensions[i].Level.ParentDimension;
                    if (!dimensionsUnique.ContainsKey(dim.UniqueID)) dimensionsUnique.Add(dim.UniqueID, dim);
                }                
            }
            SqlColumnCollection output = new SqlColumnCollection();
            // Removes and returns columns without a level and columns of any dimension not
            // collected above. Given columns of Time and Product, a Geography column or a
            // level-less column is removed, while every Time or Product column stays whatever its
            // level.
            for (int i = 0; i < this.Count; i++)
            {
                SqlColumn column = this[i];
                if (column.Level == null || !dimensionsUnique.ContainsKey(column.Level.ParentDimension.UniqueID))
                {
                    this.RemoveAt(i);
                    i--;
                    output.Add(column);
                }
            }
            return output;
        }

        /// <summary>
        /// Keep columns with dimensions
        /// </summary>
        /// <param name="dimension"></param>
        public SqlColumnCollection KeepDimensions(IDimensionEnumerator dimensions)
        {
            // A null argument is treated as no dimensions, which removes every column.
            if (dimensions == null)
                dimensions = new DimensionReadOnlyCollection();
            SqlColumnCollection columns = new SqlColumnCollection();
            for (int i = 0; i < dimensions.Count; i++)
            {
                // Each dimension is wrapped in a throwaway column that carries its last level
                // under a GUID name, only so the column-based overload can read the dimension from
                // it.
                columns.Add(new SqlColumn(Guid.NewGuid().ToString(), null, dimensions[i].LastLevel));
            }
            return KeepDimensions(columns);
        }

        /// <summary>
        /// Find keys
        /// </summary>
        /// <param name="keys"></param>
        /// <returns></returns>
        public SqlColumnCollection FindKeys(SqlColumnCollection keys)
        {
            // Uses the same key test as RemoveKeys but leaves this collection unchanged.
            SqlColumnCollection output = new SqlColumnCollection();
            for (int i = 0; i < this.Count; i++)
            {
                SqlColumn column = this[i];
                if (keys.Contains(column.Key.ToString()))
                {
                    output.Add(column);
                }
            }
            return output;
        }

        /// <summary>
        /// return a collection of columns groupby dimension
        /// </summary>
        /// <returns>a list of dimensions that has columns</returns>
        public Dictionary<IDimension, SqlColumnCollection> GetByDimension()
        {
            // Groups the columns that have a level by their level's dimension, keeping each group
            // in current order; columns without a level are left out.
            Dictionary<IDimension, SqlColumnCollection> output = new Dictionary<IDimension, SqlColumnCollection>();
            for (int i = 0; i < this.Count; i++)
            {
                SqlColumn column = this[i];
                if (column.Level != null)
                {
                    SqlColumnCollection cols;
                    if (!output.TryGetValue(column.Level.ParentDimension, out cols))
                    {
                        cols = new SqlColumnCollection();
                        output.Add(column.Level.ParentDimension, cols);
                    }
                    cols.Add(column);
                }
            }
            return output;
        }

        /// <summary>
        /// Remove columns with specified dimension base column
        /// </summary>
        /// <param name="dimension"></param>
        public void RemoveDimension(string baseColumn)
        {
            // Removes, without returning them, the columns whose dimension base column equals the
            // string exactly, case included. Every column is expected to carry a level.
            for (int i = 0; i < this.Count; i++)
            {
                SqlColumn column = this[i];
                if (column.Level.ParentDimension.BaseColumn == baseColumn)
                {
                    this.RemoveAt(i);
                    i--;
                }
            }
        }

        public void RemoveContantNulls()
        {
            // Removes only constant columns whose ConstantValue is null; non-constant columns are
            // kept whatever their value.
            for (int i = 0; i < this.Count; i++)
            {
                SqlColumn column = this[i];
                if (column.IsConstant && column.ConstantValue == null)
                {
                    this.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Clear
        /// </summary>
        public void Clear()
        {
            BClear();
        }

        public void NullifyLevels()
        {
            // Clears the Level of each column object. The level-based queries here then treat
            // those columns as level-less; for example, OrderColumns puts them with the tables
            // group.
            for (int i = 0; i < this.Count; i++)
            {
                this[i].Level = null;
            }
        }

        public void MakeConstant(object value)
        {
            // Replaces each column's NumericExpression with a constant column built from the
            // column's level and the given value; the columns stay in place.
            for (int i = 0; i < this.Count; i++)
            {
                SqlColumn col = this[i];
                col.NumericExpression = SqlColumn.GetConstantColumn(col.Level, value);
            }
        }

        /// <summary>
        /// Get Range of Columns
        /// </summary>
        /// <param name="index"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public SqlColumnCollection GetRange(int index, int count)
        {
            // The base helper fills the new collection with count columns starting at index, and
            // this collection is unchanged.
            SqlColumnCollection output = new SqlColumnCollection();
            BGetRange(index, count, output);
            return output;
        }

        public SqlColumnCollection GetMeasureColumns()
        {
            // Applies the same test as RemoveMeasures, without removing anything.
            SqlColumnCollection output = new SqlColumnCollection();
            for (int i = 0; i < Count; i++)
            {
                SqlColumn column = this[i];
                if (column.Level != null && column.Level.LevelType == LevelTypes.Measures_Level)
                {
                    output.Add(column);
                }
            }
            return output;
        }

        /// <summary>
        /// If column is contained in the collection
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public bool Contains(SqlColumn column)
        {
            return BContains(column);
        }

        /// <summary>
        /// If column key is contained in the collection
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public bool Contains(string columnKey)
        {
            return BContainsKey(columnKey);
        }

        /// <summary>
        /// True if columns contain measures
        /// </summary>
        public bool ContainsMeasures
        {
            get
            {
                for (int i = 0; i < Count; i++)
                {
                    // True at the first column whose level is the measures level; columns without
                    // a level are ignored.
                    if (this[i].Level != null && this[i].Level.LevelType == LevelTypes.Measures_Level)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// True if columns have aggregations
        /// </summary>
        public bool ContainsAggregations
        {
            get
            {
                // A column counts as aggregated when it has its own aggregation, or when its
                // NumericExpression is itself a SqlColumn with an aggregation. Only that one level
                // of nesting is checked, and other expression types never count.
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].Aggregation != ColumnAggregation.None)
                        return true;

                    if (this[i].NumericExpression != null &&
                        this[i].NumericExpression is SqlColumn &&
                        (this[i].NumericExpression as SqlColumn).Aggregation != ColumnAggregation.None)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns true when no column is aggregated at all. Otherwise it collects the distinct
        /// entries of the array that the columns use, and returns true only when at least one was
        /// found but fewer than the array's length. With aggregations {Sum, Count}, columns using
        /// only Sum give 1 of 2, so true. Sum and Count together give 2, so false, and only Max
        /// gives 0, so false.
        /// </summary>
        public bool ContainsJustAggregations(ColumnAggregation[] aggregations)
        {
            if (!ContainsAggregations)
                return true;

            var exitingAggs = new Dictionary<ColumnAggregation, object>();
            for (int i = 0; i < Count; i++)
            {
                var column = this[i];
                // Takes the column's own aggregation first and falls back to a nested SqlColumn's,
                // the same rule ContainsAggregations applies.
                var colAgg = ColumnAggregation.None;
                if (column.Aggregation != ColumnAggregation.None)
                    colAgg = column.Aggregation;
                else if (column.NumericExpression != null &&
                    column.NumericExpression is SqlColumn &&
                    (column.NumericExpression as SqlColumn).Aggregation != ColumnAggregation.None)
                    colAgg = (column.NumericExpression as SqlColumn).Aggregation;

                // Each array aggregation is recorded once, so several columns with the same
                // aggregation count a single time. None entries in the array are never counted.
                if (colAgg != ColumnAggregation.None)
                    for (int k = 0; k < aggregations.Length; k++)
                        if (aggregations[k] != ColumnAggregation.None && aggregations[k] == colAgg && !exitingAggs.ContainsKey(aggregations[k]))
                        {
                            exitingAggs.Add(aggregations[k], null);
                            break;
                        }

            }
            return exitingAggs.Count > 0 && exitingAggs.Count < aggregations.Length;
        }


        /// <summary>
        /// True if columns have calculations
        /// </summary>
        public bool ContainsCalculatedColumns
        {
            get
            {
                for (int i = 0; i < Count; i++)
                {
                    // Any non-null NumericExpression counts, whether or not it is a SqlColumn.
                    if (this[i].NumericExpression != null)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// True if columns have constants
        /// </summary>
        public bool ContainsConstantColumns
        {
            get
            {
                for (int i = 0; i < Count; i++)
                {
                    SqlColumn column = this[i];
                    if (column.IsConstant)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// True if columns have DateTimeModifiers
        /// </summary>
        public bool ContainsDateTimeModifiers
        {
            get
            {
                for (int i = 0; i < Count; i++)
                {
                    // Reads DateTimeModifiers.Count on each column, so every column's
                    // DateTimeModifiers must be non-null.
                    if (this[i].DateTimeModifiers.Count > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Return index of column
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public int IndexOf(SqlColumn column)
        {
            return BIndexOf(column);
        }

        /// <summary>
        /// Return index of column
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public int IndexOf(string columnKey)
        {
            // Looks the position up by column key rather than by column object.
            return BIndexOfKey(columnKey);
        }



        /// <summary>
        /// Builds a new collection, in the same order, from each column's own Clone for the given
        /// table; this collection is unchanged.
        /// </summary>
        public SqlColumnCollection Clone(SqlTable table)
        {
            SqlColumnCollection output = new SqlColumnCollection();
            for (int i = 0; i < this.Count; i++)
            {
                SqlColumn column = this[i].Clone(table);
                output.Add(column);
            }
            return output;
        }



        /// <summary>
        /// Groups columns by their level's dimension like GetByDimension, but with interface-typed
        /// values and without skipping level-less columns, so every column must carry a level. The
        /// cast back to SqlColumnCollection holds because every value is created as one here.
        /// </summary>
        public Dictionary<IDimension, ISqlColumnCollection> DimensionToColumns()
        {
            Dictionary<IDimension, ISqlColumnCollection> output = new Dictionary<IDimension, ISqlColumnCollection>();
            for (int i = 0; i < Count; i++)
            {
                SqlColumn column = this[i];
                IDimension dimension = column.Level.ParentDimension;
                if (output.ContainsKey(dimension))
                    ((SqlColumnCollection)output[dimension]).Add(column);
                else
                {
                    SqlColumnCollection cols = new SqlColumnCollection();
                    cols.Add(column);
                    output.Add(dimension, cols);
                }
            }
            return output;
        }


        /// <summary>
        /// Returns a collection of ILevels
        /// </summary>
        /// <returns></returns>
        public LevelReadOnlyCollection GetLevels()
        {
            // Returns distinct levels grouped by dimension. keys records the dimensions in
            // first-appearance order for the final pass, and within each dimension the levels are
            // distinct by UniqueName and sorted by ordinal. Columns for City (ordinal 3) of
            // Geography, Year (1) of Time and Country (1) of Geography give Country, City, Year.
            // Every column must carry a level.
            LevelReadOnlyCollection output = new LevelReadOnlyCollection();
            Dictionary<IDimension, LevelReadOnlyCollection> tempDims = new Dictionary<IDimension, LevelReadOnlyCollection>();
            List<IDimension> keys = new List<IDimension>();
            for (int i = 0; i < Count; i++)
            {
                SqlColumn column = this[i];
                LevelReadOnlyCollection tempDim;
                if (tempDims.ContainsKey(column.Level.ParentDimension))
                {
                    tempDim = tempDims[column.Level.ParentDimension];
                }
                else
                {
                    tempDim = new LevelReadOnlyCollection();
                    tempDims.Add(column.Level.ParentDimension, tempDim);
                    keys.Add(column.Level.ParentDimension);
                }

                if (!tempDim.Contains(column.Level.UniqueName))
                {
                    tempDim.Add(column.Level);
                }
            }

            for (int i = 0; i < keys.Count; i++)
            {
                output.AddRange(tempDims[keys[i]].SortByOrdinal());
            }
            return output;
        }

        /// <summary>
        /// Returns a collection of IDimensions
        /// </summary>
        /// <returns></returns>
        public DimensionReadOnlyCollection GetDimensions()
        {
            // Returns the distinct dimensions of columns that have a level, in order of first
            // appearance.
            DimensionReadOnlyCollection output = new DimensionReadOnlyCollection();
            for (int i = 0; i < Count; i++)
            {
                SqlColumn column = this[i];
                if (column.Level != null && !output.Contains(column.Level.ParentDimension))
                {
                    output.Add(column.Level.ParentDimension);
                }
            }
            return output;
        }

        /// <summary>
        /// Returns a collection of table names
        /// </summary>
        /// <returns></returns>
        public List<string> GetTableNames()
        {
            // Returns the non-null table names in column order; a table used by several columns
            // appears once per column.
            List<string> output = new List<string>();
            for (int i = 0; i < Count; i++)
            {
                string tableName = this[i].TableName;
                if (tableName != null)
                {
                    output.Add(tableName);
                }
            }
            return output;
        }

        /// <summary>
        /// Find deepest level in a hierarchy
        /// </summary>
        /// <param name="dimension"></param>
        /// <returns></returns>
        public ILevel FindDeepestHierarchyLevel(IDimension dimension)
        {
            // Returns the deepest level by ordinal among columns whose dimension shares this
            // dimension's base column and forms the same hierarchy. Returns null for a null
            // dimension or when nothing matches.
            if (dimension == null)
                return null;

            ILevel output = null;
            for (int i = 0; i < this.Count; i++)
            {
                SqlColumn column = this[i];
                if (column.Level != null && column.Level.ParentDimension.BaseColumn == dimension.BaseColumn)
                {
                    // A different dimension object on the same base column counts only if its
                    // level types agree position by position over the shorter level list. bigDim
                    // always ends up as the dimension with fewer or equal levels, so the loop runs
                    // over the shorter list. With this dimension holding Year, Month, Day and a
                    // column's dimension holding Year, Quarter, the second position differs and
                    // the column is skipped.
                    if (column.Level.ParentDimension != dimension)
                    {
                        IDimension bigDim;
                        IDimension smaDim;

                        if (column.Level.ParentDimension.Levels.Count < dimension.Levels.Count)
                        {
                            bigDim = column.Level.ParentDimension;
                            smaDim = dimension;
                        }
                        else
                        {
                            bigDim = dimension;
                            smaDim = column.Level.ParentDimension;
                        }

                        bool sameHierarchy = true;
                        for (int j = 0; j < bigDim.Levels.Count; j++)
                        {
                            ILevel lBig = bigDim.Levels[j];
                            ILevel lSma = smaDim.Levels[j];

                            if (lBig.LevelType != lSma.LevelType)
                            {
                                sameHierarchy = false;
                                break;
                            }
                        }
                        if (!sameHierarchy)
                            continue;
                    }
                    // Keeps the highest ordinal seen; with equal ordinals, the level of the first
                    // such column wins.
                    if (output == null || output.Ordinal < column.Level.Ordinal)
                        output = column.Level;
                }

            }
            return output;
        }


        /// <summary>
        /// Find deepest level in a hierarchy when the dimenion matches
        /// </summary>
        /// <param name="dimension"></param>
        /// <returns></returns>
        public ILevel FindDeepestLevel(IDimension dimension)
        {
            // Works like FindDeepestHierarchyLevel, but only columns of this exact dimension
            // object count; returns null when none match.
            ILevel output = null;
            for (int i = 0; i < this.Count; i++)
            {
                SqlColumn column = this[i];
                if (column.Level != null && column.Level.ParentDimension == dimension)
                {
                    if (output == null || output.Ordinal < column.Level.Ordinal)
                        output = column.Level;
                }

            }
            return output;
        }

        /// <summary>
        /// find a column with column name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public SqlColumn FindByName(string name)
        {
            // Returns the first column whose Name equals name, with a case-sensitive comparison,
            // or null.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Name == name)
                {
                    return this[i];
                }
            }
            return null;
        }


        /// <summary>
        /// find a column with column alias
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public SqlColumn FindByAlias(string alias)
        {
            // Returns the first column whose alias matches, or null.
            for (int i = 0; i < Count; i++)
            {
                SqlColumn column = this[i];
                if (column.Alias == alias)
                {
                    return this[i];
                }
            }
            return null;
        }

        /// <summary>
        /// find a columns in tablename
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public SqlColumnCollection FindByTableName(string tableName)
        {
            // Returns all columns in the table, in order; passing null returns the columns that
            // have no table name.
            SqlColumnCollection output = new SqlColumnCollection();
            for (int i = 0; i < Count; i++)
            {
                if (this[i].TableName == tableName)
                {
                    output.Add(this[i]);
                }
            }
            return output;
        }

        /// <summary>
        /// find a column representing level
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public SqlColumn FindByLevelRef(ILevel level)
        {
            // Compares level references, so an equivalent level from another dimension object does
            // not match.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Level == level)
                {
                    return this[i];
                }
            }
            return null;
        }

        /// <summary>
        /// find a column representing level with base column
        /// </summary>
        /// <param name="db"></param>
        /// <param name="table"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        public SqlColumn FindByLevelType(string baseColumn, LevelTypes type)
        {
            // Returns the first column whose dimension base column and level type both match,
            // across any dimension object on that base column.
            for (int i = 0; i < Count; i++)
            {
                SqlColumn column = this[i];
                if (column.Level != null &&
                    column.Level.ParentDimension.BaseColumn == baseColumn &&
                    column.Level.LevelType == type)
                {
                    return column;
                }
            }
            return null;
        }

        /// <summary>
        /// find a column representing level in dimension
        /// </summary>
        /// <param name="db"></param>
        /// <param name="table"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        public SqlColumn FindByLevelType(IDimension dimension, LevelTypes type)
        {
            // Works like the base-column overload, except the dimension must be this exact object.
            for (int i = 0; i < Count; i++)
            {
                SqlColumn column = this[i];
                if (column.Level != null &&
                    column.Level.ParentDimension == dimension &&
                    column.Level.LevelType == type)
                {
                    return column;
                }
            }
            return null;
        }

        public SqlColumn FindByLevelType(IDimension dimension, ILevel level)
        {
            // Matches by the dimension's base column plus the level's ordinal and type, not by
            // level reference. The DimensionType test involves only the arguments, so when the
            // dimension and the level's dimension differ in type no column matches and the result
            // is null.
            for (int i = 0; i < Count; i++)
            {
                var column = this[i];
                if (column.Level != null &&
                    dimension.DimensionType == level.ParentDimension.DimensionType &&
                    column.Level.ParentDimension.BaseColumn == dimension.BaseColumn &&
                    column.Level.Ordinal == level.Ordinal &&
                    column.Level.LevelType == level.LevelType)
                {
                    return column;
                }
            }
            return null;
        }


        /// <summary>
        /// Finds a column with specified level type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public SqlColumn FindByLevelType(LevelTypes type)
        {
            // Returns the first column with this level type in any dimension, or null.
            for (int i = 0; i < Count; i++)
            {
                SqlColumn column = this[i];
                if (column.Level != null && column.Level.LevelType == type)
                {
                    return column;
                }
            }
            return null;
        }

        /// <summary>
        /// find a column representing level in dimension with specified ordinal
        /// </summary>
        /// <param name="db"></param>
        /// <param name="table"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        public SqlColumn FindByLevelOrdinal(string baseColumn, long ordinal)
        {
            // Returns the first column at this ordinal on the base column, or null.
            for (int i = 0; i < Count; i++)
            {
                SqlColumn column = this[i];
                if (column.Level != null && column.Level.ParentDimension.BaseColumn == baseColumn &&
                    column.Level.Ordinal == ordinal)
                {
                    return column;
                }
            }
            return null;
        }


        /// <summary>
        /// find a column representing measure
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        public SqlColumn FindByMeasure(IMember member)
        {
            // Compares the Measure member by reference.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Measure == member)
                {
                    return this[i];
                }
            }
            return null;
        }


        /// <summary>
        /// find the first column representing a level in the dimension
        /// </summary>
        /// <param name="dimension"></param>
        /// <returns></returns>
        public SqlColumn FindByDimension(IDimension dimension)
        {
            // Returns the first column of this dimension object, or null.
            for (int i = 0; i < Count; i++)
            {
                if (this[i].Level != null && this[i].Level.ParentDimension == dimension)
                {
                    return this[i];
                }
            }
            return null;
        }

        public SqlColumn FindByDimensionName(string dimensionName)
        {
            // A null name returns null at once; otherwise each dimension's UniqueName is compared
            // with case-sensitive Equals.
            if (dimensionName == null)
                return null;

            for (int i = 0; i < Count; i++)
            {
                if (this[i].Level != null && this[i].Level.ParentDimension.UniqueName.Equals(dimensionName))
                {
                    return this[i];
                }
            }
            return null;
        }


        /// <summary>
        /// find the a collection of all columns representing all levels in the dimension
        /// </summary>
        /// <param name="dimension"></param>
        /// <returns></returns>
        public SqlColumnCollection FindAllByDimension(IDimension dimension)
        {
            SqlColumnCollection output = new SqlColumnCollection();
            for (int i = 0; i < Count; i++)
            {
                SqlColumn column = this[i];
                if (column.Level != null && column.Level.ParentDimension == dimension)
                {
                    output.Add(column);
                }
            }
            return output;
        }

        /// <summary>
        /// Looks up each level of the dimension, from ordinal 1 to the last level, using its
        /// UniqueID as a column key. The result is therefore in ordinal order and holds only
        /// columns keyed by their level's UniqueID. For levels 1 to 3 with only level 2 present, it
        /// holds one column.
        /// </summary>
        public SqlColumnCollection FindByDimensionLevelNames(IDimension dimension)
        {
            SqlColumnCollection output = new SqlColumnCollection();
            for (long i = 1; i <= dimension.LastLevel.Ordinal; i++)
            {
                ILevel level = dimension.Levels[i];
                if (Contains(level.UniqueID))
                    output.Add(this[level.UniqueID]);
            }

            return output;
        }

        /// <summary>
        /// find the a collection of all columns representing all levels in the hierarchy
        /// </summary>
        /// <param name="dimension"></param>
        /// <returns></returns>
        public SqlColumnCollection FindAllByDimensionHierarchy(IDimension dimension)
        {
            // A null dimension gives an empty collection.
            SqlColumnCollection output = new SqlColumnCollection();
            if (dimension == null)
                return output;

            // Base columns are compared case-insensitively here, unlike the exact comparison in
            // FindByDimensionBaseColumn.
            var lowerBaseColumn = dimension.BaseColumn.ToLower();

            for (int i = 0; i < Count; i++)
            {
                SqlColumn column = this[i];
                if (column.Level.ParentDimension.BaseColumn.ToLower() != lowerBaseColumn)
                    continue;

                // Level types are compared over the shorter of the two level lists, and lengs
                // doubles as a flag set to -1 on the first mismatch so the column is skipped. A
                // column dimension with Year, Quarter checked against Year, Quarter, Month matches
                // over two levels and is kept. Every column must carry a level.
                int lengs = Math.Min(column.Level.ParentDimension.Levels.Count, dimension.Levels.Count);
                for (int j = 0; j < lengs; j++)
                {
                    if (column.Level.ParentDimension.Levels[j].LevelType != dimension.Levels[j].LevelType)
                    {
                        lengs = -1;
                        break;
                    }
                }
                if (lengs >= 0)
                    output.Add(column);
            }
            return output;
        }

        /// <summary>
        /// find the a collection of all columns representing all levels in the dimension
        /// </summary>
        /// <param name="dimension"></param>
        /// <returns></returns>
        public SqlColumnCollection FindByDimensionBaseColumn(string baseColumn)
        {
            // Matches the base column exactly, case included; every column must carry a level.
            SqlColumnCollection output = new SqlColumnCollection();
            for (int i = 0; i < Count; i++)
            {
                var column = this[i];
                if (column.Level.ParentDimension.BaseColumn == baseColumn)
                {
                    output.Add(column);
                }
            }
            return output;
        }

        /// <summary>
        /// find the a collection of all columns representing all levels in the dimension
        /// </summary>
        /// <param name="dimension"></param>
        /// <returns></returns>
        public SqlColumnCollection FindByDimensionMaxOrdinal(IDimension dimension, long maxOrdinal)
        {
            // Inclusive upper bound: a maxOrdinal of 2 keeps levels 1 and 2 of this dimension
            // object.
            SqlColumnCollection output = new SqlColumnCollection();
            for (int i = 0; i < Count; i++)
            {
                SqlColumn column = this[i];
                if (column.Level != null && column.Level.ParentDimension == dimension && column.Level.Ordinal <= maxOrdinal)
                {
                    output.Add(column);
                }
            }
            return output;
        }


        /// <summary>
        /// find the a collection of all columns representing all levels in the dimension
        /// </summary>
        /// <param name="dimension"></param>
        /// <returns></returns>
        public SqlColumnCollection FindByDimensionMinOrdinal(IDimension dimension, long minOrdinal)
        {
            // Inclusive lower bound: a minOrdinal of 2 keeps level 2 and every deeper level of
            // this dimension object.
            SqlColumnCollection output = new SqlColumnCollection();
            for (int i = 0; i < Count; i++)
            {
                SqlColumn column = this[i];
                if (column.Level != null && column.Level.ParentDimension == dimension && column.Level.Ordinal >= minOrdinal)
                {
                    output.Add(column);
                }
            }
            return output;
        }

        /// <summary>
        /// Fetch a collection of columns where the columns of a time dimension with date time members will be represented by a single time stamp column
        /// </summary>
        /// <returns>Returns a collection of columns</returns>
        public SqlColumnCollection GetSingleColumnPerDimension()
        {
            // Columns without a level, or whose dimension has at most two levels, pass through.
            // For a time dimension with date-time members and more than two levels, its first
            // column is replaced by one time stamp column built from all of that dimension's
            // columns. Its later columns are dropped because processed then holds the dimension.
            // Other dimensions with more than two levels pass every column through, since they
            // never enter processed. Year, Month, Day columns of such a time dimension thus become
            // one column at the position of the first of them.
            SqlColumnCollection output = new SqlColumnCollection();
            Dictionary<IDimension, object> processed = new Dictionary<IDimension, object>();
            for (int i = 0; i < this.Count; i++)
            {
                SqlColumn column = this[i];
                if (column.Level == null || column.Level.ParentDimension.Levels.Count <= 2)
                {
                    output.Add(column);
                }
                else if (!processed.ContainsKey(column.Level.ParentDimension) && column.Level.ParentDimension.Levels.Count > 2)
                {
                    if (column.Level.ParentDimension is ITimeDimension && (column.Level.ParentDimension as ITimeDimension).HasDateTimeMembers)
                    {
                        SqlColumnCollection dtCols = FindAllByDimension(column.Level.ParentDimension);
                        SqlColumn timeStampColumn = SqlColumn.GetTimeStampColumn(dtCols);
                        output.Add(timeStampColumn);
                        processed.Add(column.Level.ParentDimension, null);
                    }
                    else
                        output.Add(column);
                }
            }
            return output;
        }

        /// <summary>
        /// find the Ordinal of the last level in the hierarchy
        /// </summary>
        /// <param name="dimension"></param>
        /// <returns></returns>
        public long FindLastOrdinalByDimensionBaseColumn(string baseColumn)
        {
            // Returns the highest ordinal among columns on the base column, or -1 when there are
            // none; every column must carry a level.
            long output = -1;
            for (int i = 0; i < Count; i++)
            {
                SqlColumn column = this[i];
                if (column.Level.ParentDimension.BaseColumn == baseColumn)
                {
                    if (column.Level.Ordinal > output)
                        output = column.Level.Ordinal;
                }
            }
            return output;
        }

        #endregion public

        #region Properites

        public SqlColumn Last
        {
            get
            {
                // Returns null for an empty collection.
                if (Count == 0)
                    return null;
                return this[Count - 1];
            }
        }

        public SqlColumn this[int index]
        {
            get
            {
                // The as cast yields null for an element that is not a SqlColumn.
                return BGetElementAt(index) as SqlColumn;
            }
        }

        public SqlColumn this[string columnKey]
        {
            get
            {
                // Looks up by column key; the as cast yields null for an element that is not a
                // SqlColumn.
                return BGetElementByKey(columnKey) as SqlColumn;
            }
        }


        #endregion Properites

        #region ISqlColumnCollection Members

        /// <summary>
        /// The explicit ISqlColumnCollection members forward to the same base helpers and indexers
        /// that the public members use.
        /// </summary>
        bool ISqlColumnCollection.Contains(ISqlColumn column)
        {
            return this.BContains(column);
        }

        int ISqlColumnCollection.IndexOf(ISqlColumn column)
        {
            return this.BIndexOf(column);
        }

        ISqlColumn ISqlColumnCollection.this[int index]
        {
            get { return this[index]; }
        }

        ISqlColumn ISqlColumnCollection.this[string columnKey]
        {
            get { return this[columnKey]; }
        }

        int ISqlColumnCollection.Count
        {
            get { return this.Count; }
        }

        #endregion
    }
}
