/*
 * Static helpers that the SQL translation uses to turn question objects such as dimensions,
 * levels, measures and functions into SqlTable and SqlColumn structures. Column requests enter
 * through AddDimensionColumns or AddLevelColumn, which walk a table's chain of nested FROM tables
 * down to the base table. At the base table, single-table mode adds a plain base column through
 * AddTableBaseColumn. Otherwise AddViewBaseColumn rebuilds the base table's join path from the
 * data source's generated path, using AddJoinPathDimensions. The other helpers check slicers for
 * dead dimensions, strip names into aliases, build comparison strings and sorted keys, and map
 * functions and measures to column aggregations and numeric operators. No state is kept between
 * calls; every helper works only on the objects passed to it.
 */
#region References
using System;
using System.Text;
using System.Collections.Generic;

using Prism.Runtime.Common.Graphs;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Tools;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
#endregion

namespace Prism.Libraries.QuestionComposition.Databases.Translation {
    /// <summary>
    /// Abstract and made only of static members, so it is used through the type name and never
    /// instantiated.
    /// </summary>
    public abstract class Helpers {
        /// <summary>
        /// True when a column up to and including index last is valid; the dialects' column lists write a
        /// separator only after one.
        /// </summary>
        internal static bool HasValidColumn( Prism.Runtime.UAS.AbstractLanguage.ElementCollection columns, int last ) {
            // Checks indices 0 through last inclusive, so last must be below the column count; a
            // last of -1 skips the loop and gives false.
            for( int i = 0; i <= last; i++ ) {
                if( columns[i].Validation.Valid ) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Dates before 1900 keep their month, day and time of day but get the year 1900, and
        /// milliseconds are dropped. A 29 February becomes 28 February, because 1900 is not a leap
        /// year. Later dates are returned unchanged.
        /// </summary>
        internal static DateTime RaiseTo1900( DateTime d ) {
            if( d.Year < 1900 ) {
                // For example, 29 February 1896 at 14:30:05.250 becomes 28 February 1900 at
                // 14:30:05. The constructor used takes no millisecond argument, which is why
                // milliseconds are lost.
                d = new DateTime( 1900, d.Month, Math.Min( d.Day, DateTime.DaysInMonth( 1900, d.Month ) ), d.Hour, d.Minute, d.Second );
            }
            return d;
        }

        /// <summary>
        /// Copies the plain SELECT options (INTO, WITH CUBE, no FROM clause and the offset) from one
        /// select to another, as the dialects' Clone and ReferencesClone do. The INTO clause itself
        /// is not copied.
        /// </summary>
        internal static void CopySelectOptions( Common.ISelect from, Common.ISelect to ) {
            to.UseInTo = from.UseInTo;
            to.UseWithCube = from.UseWithCube;
            to.NoFromClause = from.NoFromClause;
            to.Offset = from.Offset;
            to.UseOffset = from.UseOffset;
        }

        /// <summary>
        /// Formats a static number for the SQL text. The value's invariant text is parsed as a
        /// decimal first, so exact digits are kept (0.1 stays "0.1"), then as a double for values
        /// outside the decimal range such as 1E+300; either result is written with en-GB, so the
        /// decimal separator is always a dot. Text that parses as neither is returned unchanged,
        /// and a null value throws NullReferenceException.
        /// </summary>
        internal static string FormatStaticNumber( object value ) {
            // en-GB formats numbers with a dot separator, so the output does not depend on the
            // server's current culture.
            System.Globalization.CultureInfo enGB = new System.Globalization.CultureInfo( "en-GB" );
            string text = Convert.ToString( value, System.Globalization.CultureInfo.InvariantCulture );
            decimal decimalValue;
            if( decimal.TryParse( text, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out decimalValue ) ) {
                return decimalValue.ToString( enGB );
            }
            double doubleValue;
            if( double.TryParse( text, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out doubleValue ) ) {
                return doubleValue.ToString( enGB );
            }
            // This fallback uses the value's own ToString, which may be culture-dependent, unlike
            // the invariant text parsed above.
            return value.ToString();
        }

        /// <summary>
        /// Returns true when no dimension anywhere in the slicer tree is flagged IsDeadDimension.
        /// This is the non-throwing form of ValidateDimensions.
        /// </summary>
        internal static bool CheckDimensions( ISlicer slicer ) {
            IDimension deadDimension = null;

            // The callback only records a dimension; the drill keeps going after a dead one is
            // found, so deadDimension ends up holding the last dead dimension visited.
            var seeker = new IAssignableSeeker<IDimension>( ( d, args ) => {
                if( d.IsDeadDimension ) {
                    deadDimension = d;
                }
            }, true );

            seeker.Drill( slicer );
            return deadDimension == null;
        }

        /// <summary>
        /// Walks the slicer the same way as CheckDimensions, but throws instead of returning false.
        /// </summary>
        internal static void ValidateDimensions( ISlicer slicer ) {
            IDimension deadDimension = null;

            var seeker = new IAssignableSeeker<IDimension>( ( d, args ) => {
                if( d.IsDeadDimension ) {
                    deadDimension = d;
                }
            }, true );

            seeker.Drill( slicer );
            if( deadDimension != null ) {
                // The message names the caption of the last dead dimension the drill met, even
                // when several are dead.
                throw new DeadDimensionException( String.Format( "Base column for '{0}' dimension is missing.", deadDimension.Caption ) );
            }
        }

        /// <summary>
        /// Removes every '[', ']' and '.' character and keeps all others, spaces and hyphens
        /// included. For example, "[dbo].[Sales]" becomes "dboSales". A null input throws
        /// NullReferenceException at the Length check.
        /// </summary>
        internal static string GetQualifiedName( string baseValue ) {
            var sb = new StringBuilder();
            for( int index = 0; index < baseValue.Length; index++ ) {
                if( baseValue[index] != '[' && baseValue[index] != ']' && baseValue[index] != '.' ) {
                    sb.Append( baseValue[index] );
                }
            }
            var result = sb.ToString();

            return result;

        }

        internal static string GetColumnKey( string name ) {
            // The suffix is the first five characters of a new GUID, so each call returns a
            // different key. For example, "Amount" could give "Amount_3f2a9", and two calls with
            // the same name do not match.
            return GetQualifiedName( name + "_" + Guid.NewGuid().ToString().Substring( 0, 5 ) );
        }

        /// <summary>
        /// Makes sure the columns of a dimension are reachable from baseTable. Single-table mode
        /// adds every level, and possibly a time stamp column. Otherwise only the last level is
        /// added, and its base column comes from AddViewBaseColumn.
        /// </summary>
        internal static void AddDimensionColumns( IDimension dimension, SqlTable baseTable, ColumnAggregation aggregation, ITranslationData tData ) {
            // If we are using a single table, we need to handle the
            // situation where there are multiple sources for the
            // dimension to ensure that we do not add reference the
            // first table and then reference a base column for the
            // next level of the same dimension.
            if( tData.IsSingleTable ) {
                // Having the first level's UniqueID among the columns counts as the whole
                // dimension already being added. The time stamp column below is keyed the same
                // way, so a repeated call stops here.
                if( baseTable.Columns.Contains( dimension.Levels[0].UniqueID ) ) {
                    return;
                }

                // The loop starts at index 1. Level 0 is never added by this loop; it serves only
                // as the presence check above and as the time stamp key.
                for( int index = 1; index < dimension.Levels.Count; index++ ) {
                    var level = dimension.Levels[index];
                    if( !baseTable.Columns.Contains( level.UniqueID ) ) {
                        AddLevelColumn( level, baseTable, level.UniqueID, tData );
                        // AddLevelColumn places a column under this key on baseTable itself, since
                        // its walk starts there. The alias is then replaced with a caption-based
                        // one carrying a random suffix, so it differs on every run.
                        baseTable.Columns[level.UniqueID].Alias = GetQualifiedName( level.Caption + "_" + Guid.NewGuid().ToString().Substring( 0, 5 ) );
                    }
                }
                // For time dimensions with date-time members, the dimension's columns in the
                // collection are replaced by one time stamp column. It is built from
                // RemoveDimension's result and keyed by level 0, so the check at the top detects
                // it on later calls.
                if( dimension is ITimeDimension && (dimension as ITimeDimension).HasDateTimeMembers ) {
                    var timeColumn = SqlColumn.GetTimeStampColumn( baseTable.Columns.RemoveDimension( dimension ) );
                    timeColumn.Level = dimension.LastLevel;
                    timeColumn.Key = dimension.Levels[0].UniqueID;
                    timeColumn.Alias = GetQualifiedName( dimension.Caption + "_" + Guid.NewGuid().ToString().Substring( 0, 5 ) );
                    baseTable.Columns.Add( timeColumn );
                }
                return;
            }

            // Otherwise, just grab the last level... dimension
            // foreign keys are always tied to the last level.
            var lastLevel = dimension.LastLevel;
            if( !baseTable.Columns.Contains( lastLevel.UniqueID ) ) {
                // stopAtBaseTable is false, so after the nested levels the base column is added
                // through AddViewBaseColumn, because this branch is not single-table.
                AddLevelColumn( lastLevel, baseTable, lastLevel.UniqueID, false, tData );
            }
        }

        internal static void AddDimensionColumns( IDimension dimension, SqlTable baseTable, ITranslationData tData ) {
            // Uses ColumnAggregation.None for callers that have no aggregation to pass.
            AddDimensionColumns( dimension, baseTable, ColumnAggregation.None, tData );
        }

        /// <summary>
        /// Adds a column for level under key to table and to every nested FROM table above the base
        /// table, outermost first. Union members get the same treatment. Unless stopAtBaseTable is
        /// set, the last table reached gets its base column from AddTableBaseColumn or
        /// AddViewBaseColumn. A null table or level returns false with nothing changed.
        /// </summary>
        internal static bool AddLevelColumn( ILevel level, SqlTable table, string key, bool stopAtBaseTable, ITranslationData tData ) {
            if( table == null || level == null ) {
                return false;
            }

            SqlTable traverse = table;
            // The walk stops at the table whose FromTable is a base table, or that has no
            // FromTable at all. That table is the one passed to the base-column helpers below.
            while( traverse.FromTable != null && !traverse.FromTable.IsBaseTable ) {
                if( !traverse.Columns.Contains( key ) ) {
                    string alias;
                    if( traverse.FromTable.Columns.Contains( key ) ) {
                        alias = traverse.FromTable.Columns[key].Alias;
                    }
                    else {
                        // On the first visit the inner table does not have the key yet. This alias
                        // is derived the same way the base-column helpers name their column,
                        // GetQualifiedName of the physical name, so the outer reference matches
                        // what the inner select later exposes.
                        alias = Helpers.GetQualifiedName( Runtime.Base.Tools.StringTools.GetPhysicalName( key ) );
                    }

                    // The column is built against traverse.FromTable, the same table that
                    // TableName is set from.
                    SqlColumn levelColumn = new SqlColumn( alias, traverse.FromTable, level );
                    levelColumn.Key = key;
                    levelColumn.TableName = traverse.FromTable.Name;

                    traverse.Columns.Add( levelColumn );

                    // A table that already groups or aggregates would become invalid SQL with a
                    // plain column that is not in GROUP BY, so the column is grouped as well, once
                    // per key.
                    if( traverse.GroupBy.Count > 0 || traverse.Columns.ContainsAggregations ) {
                        if( !traverse.GroupBy.Contains( key ) ) {
                            traverse.GroupBy.Add( levelColumn );
                        }
                    }
                }
                // Process the union columns just like the columns of the child.
                if( traverse.UnionWith.Count > 0 ) {
                    for( int index = 0; index < traverse.UnionWith.Count; index++ ) {
                        // Each union member is walked from its own top. An entry that is not a
                        // SqlTable becomes null through the as cast and hits the null guard, which
                        // returns false.
                        AddLevelColumn( level, traverse.UnionWith[index] as SqlTable, key, stopAtBaseTable, tData );
                    }
                }
                traverse = traverse.FromTable;
            }

            if( !stopAtBaseTable ) {
                if( tData.IsSingleTable ) {
                    AddTableBaseColumn( level, traverse, key );
                }
                else {
                    // In view mode the result is AddViewBaseColumn's result; single-table mode
                    // falls through to false.
                    return AddViewBaseColumn( level, traverse, key, tData );
                }
            }

            return false;
        }

        internal static bool AddLevelColumn( ILevel level, SqlTable table, string key, ITranslationData tData ) {
            return Helpers.AddLevelColumn( level, table, key, false, tData );
        }

        /// <summary>
        /// Adds the level's base column to the innermost table in single-table mode. It does
        /// nothing when the key is present and throws ArgumentNullException for a null level.
        /// baseTable.FromTable must be non-null because its name becomes the column's table name.
        /// </summary>
        internal static void AddTableBaseColumn( ILevel level, SqlTable baseTable, string key ) {
            if( level == null ) {
                throw new ArgumentNullException( "level" );
            }
            if( baseTable.Columns.Contains( key ) ) {
                return;
            }

            SqlColumn levelColumn = SqlColumn.GetLevelColumn( level );
            levelColumn.Key = key;
            levelColumn.TableName = baseTable.FromTable.Name;
            // This alias uses the same derivation AddLevelColumn uses for outer tables, so the
            // nested references resolve to this column.
            levelColumn.Alias = Helpers.GetQualifiedName( Runtime.Base.Tools.StringTools.GetPhysicalName( key ) );
            baseTable.Columns.Add( levelColumn );
        }

        private static Path<string,TablesConnector> GetPath( DimensionReadOnlyCollection baseDimensions ) {
            Path<string, TablesConnector> result = new Path<string,TablesConnector>();

            return result;
        }

        /// <summary>
        /// Rebuilds baseTable's joins from path. The existing FROM table takes the first edge's
        /// source name, and every other table on the path gets one join info of joinType. Each
        /// edge's key columns then become equality comparisons. Returns true when at least one
        /// table was added to the base table's joins.
        /// </summary>
        private static bool AddJoinPathDimensions( SqlTable baseTable, Path<string,TablesConnector> path, IDimensionEnumerator dimensions, SqlColumnCollection dimColKeys, SqlTableJoinType joinType, ITranslationData tData ) {
            if( baseTable.FromTable == null ) {
                throw new InvalidOperationException( "FromTable is null." );
            }
            if( path == null ) {
                throw new ArgumentNullException( "path" );
            }
            if( path.Edges.Count == 0 ) {
                throw new InvalidOperationException( "Path has no edges." );
            }

            // Setup the first table with special cases.
            baseTable.FromTable.Name = path.Edges[0].Source;
            baseTable.FromTable = SqlTable.NestTable( baseTable.FromTable );
            for( var index = 0; index < path.Edges[0].Tag.SourceColumns.Count; index++ ) {
                var name = path.Edges[0].Tag.SourceColumns[index];
                if( !baseTable.FromTable.Columns.Contains( name ) ) {
                    baseTable.FromTable.Columns.Add( new SqlColumn( name, baseTable.FromTable.FromTable, null ) );
                }
            }

            // Everything from here on out is a join.
            baseTable.Columns.Clear();

            // Remember whether we add any join info to the base table while creating
            // this collection and return true if we do.
            bool addedTableToBase = false;

            // Get the currently paths order.
            List<ISqlTableJoinInfo> currentBaseJoinInfo;
            // GetSortedJoinPath gives the tables with the root first, and join infos aligned to
            // tables 1 onward. That is why each join info is filed under currentBasePath[index +
            // 1].
            var currentBasePath = baseTable.GetSortedJoinPath( out currentBaseJoinInfo );

            // Get the ordinal for each table and the join info in one pass
            // since we will need to do another loop later.
            var baseJoinRef = new Dictionary<string,SqlTableJoinInfo>();
            var baseOrdinalRef = new Dictionary<string,int>();
            for( int index = 0; index < currentBaseJoinInfo.Count; index++ ) {
                var join = currentBaseJoinInfo[index] as SqlTableJoinInfo;
                // Dictionary.Add throws ArgumentException on a repeated key, so table names on the
                // current join path must be unique.
                baseJoinRef.Add( currentBasePath[index + 1].Name, join );
                baseOrdinalRef.Add( currentBasePath[index + 1].Name, join.Ordinal );
            }

            // Build a collection to access already created tables and add new ones
            // to both the base tables join info and this collection at the same time.
            var pathTableRef = new Dictionary<string,SqlTable>();
            for( int index = 0; index < currentBasePath.Count; index++ ) {
                var currentTable = currentBasePath[index] as SqlTable;
                pathTableRef.Add( currentTable.Name, currentTable );
            }
            if( !pathTableRef.ContainsKey( baseTable.FromTable.Name ) ) {
                pathTableRef.Add( baseTable.FromTable.Name, baseTable.FromTable );
            }
            // First pass: make sure every table named by an edge exists, exposes its edge columns
            // and, unless it is the FROM table, has a join info.
            for( int index = 0; index < path.Edges.Count; index++ ) {

                var edge = path.Edges[index];
                // Self-edges join nothing, so both passes skip them.
                if( edge.Source == edge.Target ) {
                    continue;
                }
                // Index 0 pairs the source table with the source columns and index 1 pairs the
                // target with the target columns, so one loop handles both ends of the edge.
                var tableList = new string[] { edge.Source, edge.Target };
                var colList = new List<string>[] { edge.Tag.SourceColumns, edge.Tag.TargetColumns };
                for( int listIndex = 0; listIndex < tableList.Length; listIndex++) {
                    SqlTable table;

                    // Determine if the table exists.
                    if( !pathTableRef.TryGetValue( tableList[listIndex], out table ) ) {

                        // If not, create it and add it to the collection.
                        table = new SqlTable( tableList[listIndex], tData.SchemaName );
                        table.IsBaseTable = true;
                        // New tables are base tables in tData.SchemaName. They are wrapped by
                        // NestTable so their columns are selected one level up, like the FROM
                        // table's.
                        table = SqlTable.NestTable( table );
                        pathTableRef.Add( tableList[listIndex], table );
                    }

                    // Create all columns.
                    for( int colListIndex = 0; colListIndex < colList[listIndex].Count; colListIndex++ ) {
                        string currentColumnName = colList[listIndex][colListIndex];
                        SqlColumn col;
                        if( !table.Columns.Contains( currentColumnName ) ) {
                            col = new SqlColumn( currentColumnName, table, null );
                            col.TableName = ( ( table.FromTable != null ) ? ( table.FromTable.Name ) : ( null ) );
                            table.Columns.Add( col );
                        }
                        else {
                            col = table.Columns[currentColumnName];
                        }
                    }

                    // If this is not the main table and it doesn't have a JoinInfo, create
                    // a proper SqlTableJoinInfo and add it to the join info and ref.
                    SqlTableJoinInfo joinInfo;
                    // Only tables other than the FROM table get a join info, and only once. The
                    // ordinal is the join count at that moment, so ordinals follow the order
                    // tables are first seen along the edges. For example, with a FROM table A and
                    // edges A to B and B to C, B gets ordinal n and C gets n + 1.
                    if( tableList[listIndex] != baseTable.FromTable.Name && !baseJoinRef.TryGetValue( tableList[listIndex], out joinInfo ) ) {

                        // Create JoinInfo, add ref and add the JoinInfo to base table.
                        string tableName = tableList[listIndex];
                        table.Name = tableName;
                        joinInfo = new SqlTableJoinInfo( table );
                        joinInfo.Type = joinType;
                        joinInfo.Ordinal = baseTable.JoinInfo.Count;
                        baseTable.JoinInfo.Add( table, joinInfo );
                        baseJoinRef.Add( tableName, joinInfo );
                        baseOrdinalRef.Add( tableName, joinInfo.Ordinal );
                        addedTableToBase = true;
                    }
                }
            }

            // All tables and join info has been taken care of. Now, each edge needs to have
            // the appropriate source and target join columns in their respective tables.  To
            // do this, use the ordinal information of the join info to determine what the best
            // JoinInfo is for the keys.
            for( int index = 0; index < path.Edges.Count; index++ ) {
                var edge = path.Edges[index];
                if( edge.Source == edge.Target ) {
                    continue;
                }
                // Second pass: put each edge's key equality on one join info. Both ends were
                // registered in pathTableRef by the first pass, so these lookups do not fail.
                var leftTable = pathTableRef[edge.Source];
                var rightTable = pathTableRef[edge.Target];
                SqlTableJoinInfo leftJoin;
                baseJoinRef.TryGetValue( edge.Source, out leftJoin );
                SqlTableJoinInfo rightJoin;
                baseJoinRef.TryGetValue( edge.Target, out rightJoin );

                // An edge must touch at least one joined table, because otherwise there is no join
                // info to hold its keys.
                if( leftJoin == null && rightJoin == null ) {
                    throw new InvalidOperationException( "Both edge tables have no join information." );
                }

                // Determines which join info to use for the keys, if giving the left
                // table join info the keys would break the sort order of the tables
                // for the base table, swap the join info around, else just use the
                // right's join info.
                SqlTableJoinInfo firstTableJoin;
                var joinFirst = edge.Tag.SourceColumns;
                var joinSecond = edge.Tag.TargetColumns;
                // The comparisons go on the join info of the table joined later, so its ON clause
                // refers only to tables already joined. For example, with left ordinal 2 and right
                // ordinal 1, the sides swap: the keys go on the left's join and the target columns
                // come first. When the right end is the FROM table, its join is null, so the
                // left's join is used the same way.
                if( rightJoin == null || (leftJoin != null && leftJoin.Ordinal > rightJoin.Ordinal) ) {
                    
                    // Swap.
                    SqlTable.Swap( ref leftTable, ref rightTable );
                    var tempList = joinFirst;
                    joinFirst = joinSecond;
                    joinSecond = tempList;
                    firstTableJoin = leftJoin;
                }
                else {
                    firstTableJoin = rightJoin;
                }
                int count = firstTableJoin.JoinLeftColumns.Count;
                // joinFirst and joinSecond are paired by index, one equality per position, so an
                // edge's source and target column lists need the same length.
                for( int colIndex = 0; colIndex < joinFirst.Count; colIndex++ ) {
                    string keyLeft = joinFirst[colIndex];
                    string keyRight = joinSecond[colIndex];
                    SqlColumn colLeft, colRight;
                    // ContainsComparison prevents a duplicate equality when several edges share a
                    // pair of keys. New key columns get random GUID keys, so they never clash with
                    // select-list keys.
                    if( !firstTableJoin.ContainsComparison( keyLeft, keyRight, out colLeft, out colRight ) ) {
                        colLeft = new SqlColumn( keyLeft, leftTable.FromTable, null );
                        colLeft.TableName = ( ( leftTable.FromTable != null ) ? ( leftTable.FromTable.Name ) : ( leftTable.Name ) );
                        colLeft.Key = Guid.NewGuid().ToString();
                        colRight = new SqlColumn( keyRight, rightTable.FromTable, null );
                        colRight.Key = Guid.NewGuid().ToString();
                        firstTableJoin.JoinLeftColumns.Add( colLeft );
                        firstTableJoin.JoinRightColumns.Add( colRight );
                        firstTableJoin.ComparisonOperators.Add( ComparisonOperator.EqualTo );
                    }
                }
            }
            
            // Return whether or not we added a table to the base table.
            return addedTableToBase;
        }

        /// <summary>
        /// Gives a view-mode base table a column for level under key, in one of three ways. With no
        /// columns and no dimension table, it selects the first dimension field directly. With no
        /// columns and a dimension table, it selects the dimension table's key or value column.
        /// Otherwise it regenerates the whole join path so it also reaches the new dimension. It
        /// returns false or throws on every path.
        /// </summary>
        private static bool AddViewBaseColumn( ILevel level, SqlTable baseTable, string key, ITranslationData tData ) {
            if( level == null ) {
                throw new ArgumentNullException( "level" );
            }
            if( baseTable.FromTable == null ) {
                throw new InvalidOperationException( "Base table's from statement is null." );
            }
            if( !baseTable.FromTable.IsBaseTable ) {
                throw new InvalidOperationException( "Base table's FROM expression must be a base table." );
            }
            if( baseTable.Columns.Contains( key ) ) {
                return false;
            }

            // Only the third case sets IsManyToMany from the generated path; the two simple cases
            // keep it false.
            baseTable.IsManyToMany = false;
            if( baseTable.Columns.Count == 0 && level.ParentDimension.DimensionTable == null ) {
                // Only the first dimension field is used here, so the dimension needs at least one
                // field.
                var column = level.ParentDimension.DimensionFields[0].FieldName;
                var prev = level.ParentDimension.DimensionFields[0].FieldTableName;
                baseTable.FromTable.Name = prev;
                // The FROM table is detached from any nested table so the FROM reads the field's
                // table directly.
                baseTable.FromTable.FromTable = null;
                var col = new SqlColumn( column, (SqlTable)null, level.ParentDimension.LastLevel );
                baseTable.FromTable.Name = level.ParentDimension.DimensionFields[0].FieldTableName;
                col.TableName = baseTable.FromTable.Name;
                col.Key = key;
                col.Alias = GetQualifiedName( Runtime.Base.Tools.StringTools.GetPhysicalName( key ) );
                // Replaces the last level passed to the constructor with the requested level, so
                // the column reports the level it was asked for.
                col.Level = level;
                baseTable.Columns.Add( col );
            } else if( baseTable.Columns.Count == 0 && level.ParentDimension.DimensionTable != null ) {
                SqlColumn keyColumn;
                // Only the dimension table's FROM and one of its columns are kept; the rest of its
                // columns are dropped after the copy.
                SqlTable table = SqlTable.CreateDimensionTable( level.ParentDimension.DimensionTable, level.ParentDimension.LastLevel, null, out keyColumn, tData );
                baseTable.FromTable = table.FromTable;
                baseTable.Columns.AddRange( table.Columns );
                SqlColumn lastColumn;
                // Time dimensions select the dimension table's value column and other dimensions
                // select its key column. The alias and key are then set the way the other
                // base-column helpers set them.
                if( level.ParentDimension is ITimeDimension ) {
                    lastColumn = baseTable.Columns[SqlTable.DIMTABLE_VALUE];
                }
                else {
                    lastColumn = baseTable.Columns[SqlTable.DIMTABLE_KEY];
                }
                lastColumn.Alias = Helpers.GetQualifiedName( Runtime.Base.Tools.StringTools.GetPhysicalName( key ) );
                lastColumn.Key = key;
                lastColumn.Level = level;
                baseTable.Columns.Clear();
                baseTable.Columns.Add( lastColumn );
            } else {
                // Copy all the existing columns to a new collection and parse
                // all of the tables connected to the base table in this first
                // pass to ensure that the table for a given column is referenced
                // when creating the path to the destination dimension.
                var copiedColumns = new SqlColumnCollection();
                // Insert(0) reverses the order. For example, columns c1, c2, c3 become c3, c2, c1,
                // and the destination column put in front gives dest, c3, c2, c1.
                for( int index = 0; index < baseTable.Columns.Count; index++ ) {
                    copiedColumns.Insert( 0, baseTable.Columns[index] );
                }
                var destinationColumn = new SqlColumn( key, (SqlTable)null, level );
                copiedColumns.Insert( 0, destinationColumn );
                List<ISqlTableJoinInfo> joinInfoList;
                var tableList = baseTable.GetSortedJoinPath( out joinInfoList );
                var tableListDict = new Dictionary<string,SqlTable>();
                for( int index = 0; index < tableList.Count; index++ ) {
                    tableListDict.Add( tableList[index].Name, (SqlTable) tableList[index] );
                }
                var dimList = new DimensionReadOnlyCollection();
                dimList.Add( level.ParentDimension );
                // Reading from the end lists the requested dimension first, then c1's, c2's and
                // c3's dimensions in their original order. Measures-level columns are skipped, and
                // dimensions are kept unique by UniqueID.
                for( int index = copiedColumns.Count - 1; index >= 0; index-- ) {
                    var column = copiedColumns[index];
                    if( column.Level != null && column.Level.LevelType != LevelTypes.Measures_Level && !dimList.Contains( column.Level.ParentDimension.UniqueID ) ) {
                        dimList.Add( column.Level.ParentDimension );
                    }
                }

                // The path must connect every dimension already used to the new one; an empty path
                // throws.
                var path = level.ParentDimension.ParentDataSource.GeneratePath( dimList );
                if( path.Edges.Count == 0 ) {
                    throw new InvalidOperationException( "No edges returned." );
                }

                // The base table is emptied and its FROM reset. The old layout stays reachable
                // through tableListDict and copiedColumns for the copy steps below.
                baseTable.Columns.Clear();
                baseTable.FromTable = tData.GetBaseTable();
                baseTable.GroupBy.Clear();
                baseTable.JoinInfo.Clear();

                baseTable.IsManyToMany = path.HasManyToManyRelationship;
                var baseEdge = path.Edges[0];

                // Determine appropriate pathing for the base table.
                // If the first edge does not start at one of the tables of the
                // destination dimension, the edge is reversed.
                bool reverse = true;
                // The loop ends at the first field whose table is the first edge's source.
                for( int edgeIndex = 0; reverse && edgeIndex < level.ParentDimension.DimensionFields.Count; edgeIndex++ ) {
                    if( baseEdge.Source == level.ParentDimension.DimensionFields[edgeIndex].FieldTableName ) {
                        reverse = false;
                    }
                }
                if( reverse ) {
                    // The reversed edge takes the first slot, so AddJoinPathDimensions treats the
                    // destination dimension's table as the FROM table.
                    baseEdge = DataSource.GetReversedEdge( baseEdge );
                    path.Edges.RemoveAt( 0 );
                    path.Edges.Insert( 0, baseEdge );
                }

                // All tables on the regenerated path are joined with inner joins.
                AddJoinPathDimensions( baseTable, path, null, null, SqlTableJoinType.Inner, tData );

                // Verify that all tables are being added with an inner join since partition
                // joins should not be affecting the path for the base table.
                var newPath = baseTable.GetSortedJoinPath( out joinInfoList );
                for( int jindex = 0; jindex < joinInfoList.Count; jindex++ ) {
                    if( joinInfoList[jindex].Type == SqlTableJoinType.Cross ) {
                        throw new InvalidOperationException( "Broken join path." );
                    }
                }

                // Map all tables from the original baseTable to the newly generated one.
                var newTableList = new Dictionary<string, SqlTable>();
                for( int index = 0; index < newPath.Count; index++ ) {
                    newTableList.Add( newPath[index].Name, (SqlTable)newPath[index] );
                }

                // Add every unique dimension column to the new base table
                // by looking up the table of the dimension field by name
                // and setting the IsBaseTable property of the FromTable to true.
                for( int index = 0; index < copiedColumns.Count; index++ ) {
                    var column = copiedColumns[index];
                    for( int dIndex = 0; dIndex < column.Level.ParentDimension.DimensionFields.Count; dIndex++ ) {
                        var dimField = column.Level.ParentDimension.DimensionFields[dIndex];
                        SqlTable table;
                        if( newTableList.TryGetValue( dimField.FieldTableName, out table ) ) {

                            // First, add the base table key for the new column.
                            if( !table.Columns.Contains( column.Key.ToString() ) ) {
                                // destinationColumn is reused here as a scratch variable for each
                                // field column added to a path table.
                                destinationColumn = new SqlColumn( dimField.FieldName, table.FromTable, column.Level );
                                destinationColumn.Key = column.Key;
                                destinationColumn.Alias = GetQualifiedName( Runtime.Base.Tools.StringTools.GetPhysicalName( column.Key.ToString() ) );
                                table.Columns.Add( destinationColumn );
                            }

                            // Create the new column.
                            var tableColumn = table.Columns[column.Key.ToString()];
                            var newColumn = new SqlColumn( tableColumn.Alias, table, column.Level );
                            newColumn.Key = column.Key;
                            newColumn.Alias = tableColumn.Alias;
                            baseTable.Columns.Add( newColumn );
                            // The base table's FROM is flagged as a base table so later
                            // AddLevelColumn walks stop above it.
                            baseTable.FromTable.IsBaseTable = true;
                            break;
                        }
                    }
                }

                // Now, map all the dependencies.  This is done with a foreach
                // because we want to map everything from the old tables onto the
                // new ones except the few entries that we created new entries
                // for in the first pass (one column for every new destination column).
                foreach( System.Collections.Generic.KeyValuePair<string, SqlTable> pair in tableListDict ) {
                    SqlTable oldTable;
                    if( newTableList.TryGetValue( pair.Key, out oldTable ) ) {
                        for( int index = 0; index < pair.Value.Columns.Count; index++ ) {
                            var oldColumn = pair.Value.Columns[index];
                            if( !oldTable.Columns.Contains( oldColumn.Key.ToString() ) ) {
                                oldTable.Columns.Add( oldColumn.Clone( oldTable.FromTable ) );
                            }
                            if( pair.Value.GroupBy.Contains( oldColumn.Key.ToString() ) && !oldTable.GroupBy.Contains( oldColumn.Key.ToString() ) ) {
                                oldTable.GroupBy.Add( oldColumn.Clone( oldTable.FromTable ) );
                            }
                            oldTable.Columns[oldColumn.Key.ToString()].Aggregation = oldColumn.Aggregation;
                            if( oldColumn.Aggregation != ColumnAggregation.None || pair.Value.GroupBy.Count > 0 ) {
                                oldTable.FillGroupByColumns();
                            }
                        }
                        oldTable.WhereClause = pair.Value.WhereClause;
                        foreach( System.Collections.Generic.KeyValuePair<ISqlTable, ISqlTableJoinInfo> joinPair in pair.Value.JoinInfo ) {
                            oldTable.JoinInfo.Add( joinPair.Key, joinPair.Value );
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gives mTable the base table's levels that it lacks by cross joining a fresh,
        /// twice-nested base table that holds those levels. On success retVal is an altered clone
        /// of mTable and the result is true. When nothing is missing, retVal is the same mTable
        /// instance and the result is false.
        /// </summary>
        internal static bool CrossjoinOverride( SqlTable baseTable, SqlTable mTable, ITranslationData tData, out SqlTable retVal ) {
            // create a new base table structure. Have to ad an extra nested level for oracle timestamp external nested refs.
            SqlTable tblbase = tData.GetBaseTable();
            tblbase = SqlTable.NestTable( tblbase );
            //check for additional cols and connect them in new table
            tblbase = SqlTable.NestTable( tblbase );
            // GetQualifiedName removes no hyphens, so this name is the GUID text with its hyphens,
            // different on every call.
            tblbase.Name = GetQualifiedName( Guid.NewGuid().ToString() );

            for( int ci = 0; ci < baseTable.Columns.Count; ci++ ) {
                // Only the levels that mTable has no column for are added to the new table.
                if( mTable.Columns.FindByLevelRef( baseTable.Columns[ci].Level ) == null ) {
                    // measure col not referenced in target measure table
                    Helpers.AddLevelColumn( baseTable.Columns[ci].Level, tblbase, baseTable.Columns[ci].Level.UniqueID, tData );
                }
            }
            retVal = mTable;
            if( tblbase.Columns.Count > 0 ) {
                retVal = mTable.Clone();
                // A clone that already groups or aggregates is wrapped first, so the cross join
                // and the new columns sit outside the grouped query rather than inside it.
                if( retVal.GroupBy.Count > 0 || retVal.Columns.ContainsAggregations ) {
                    retVal = SqlTable.NestTable( retVal );
                }

                tblbase.FillGroupByColumns();
                for( int i = 0; i < tblbase.Columns.Count; i++ ) {
                    SqlColumn c = tblbase.Columns[i];

                    // The outer columns refer to the nested table by alias and keep the same key,
                    // so lookups by key find them.
                    SqlColumn c1 = new SqlColumn( c.Alias, tblbase, c.Level );
                    c1.Key = c.Key;
                    retVal.Columns.Add( c1 );
                }
                SqlTableJoinInfo cross = new SqlTableJoinInfo( tblbase );
                cross.Type = SqlTableJoinType.Cross;
                retVal.JoinInfo.Add( tblbase, cross );
                // The columns are reordered to follow the base table's dimension order, so both
                // selects line up.
                retVal.Columns.OrderColumns( baseTable.Columns.GetDimensions() );
                return true;
            }
            return false;
        }

        /// <summary>
        /// Two dimensions are the same when they are the same object or share a BaseColumn
        /// (compared with ==). In the second case, both must be not real, or their level types must
        /// match position by position up to the shorter level count.
        /// </summary>
        internal static bool IsSameDimension( IDimension dimension1, IDimension dimension2 ) {
            if( dimension1 == dimension2 ) {
                return true;
            }

            if( dimension1.BaseColumn == dimension2.BaseColumn ) {
                if( !dimension1.IsRealDimension && !dimension2.IsRealDimension ) {
                    return true;
                }

                IDimension smaller, larger;

                // Only the shorter prefix is compared. For example, types T1, T2 against T1, T2,
                // T3 match, while T1, T3 against T1, T2, T3 fail at position 1. With equal counts,
                // dimension1 is treated as the larger.
                if( dimension1.Levels.Count < dimension2.Levels.Count ) {
                    smaller = dimension1;
                    larger = dimension2;
                }
                else {
                    larger = dimension1;
                    smaller = dimension2;
                }

                bool retVal = true;
                for( int index = 0; index < smaller.Levels.Count && retVal != false; index++ ) {
                    if( smaller.Levels[index].LevelType != larger.Levels[index].LevelType ) {
                        retVal = false;
                    }
                }

                return retVal;
            }

            return false;
        }

        /// <summary>
        /// Builds a string that is equal for assignables that translate to the same expression, so
        /// that identical expressions can be matched. The type checks run in order and the first
        /// match wins, so a type that implements several of these interfaces takes the earliest
        /// form.
        /// </summary>
        internal static string CreateHashCode( IAssignable assignable ) {
            // Elements that should match... (this might be better suited as an interface in the future).
            if( assignable is CalculatedMember ) {
                IAssignable assgn = (IAssignable)(assignable as CalculatedMember).EvaluatedFormula.NumericExpressionRootObject;
                return Helpers.CreateHashCode( assgn );
            }
            else if( assignable is StaticNumber ) {
                // The cast to double and ToString use the current culture, so 1.5 may read "1.5"
                // or "1,5" depending on the server.
                return ((double)(assignable as StaticNumber)).ToString();
            }
            else if( assignable is IMeasure ) {
                IMeasure m = assignable as IMeasure;
                // For example, a measure on column Amount with Sum aggregation gives "Amount_Sum",
                // so two measures on the same column with the same aggregation match.
                return m.BaseColumn + "_" + m.AggregationType.ToString();
            }
            else if( assignable is IDimension ) {
                IDimension d = assignable as IDimension;
                // The base column and UniqueID are joined with no separator.
                return d.BaseColumn + d.UniqueID;
            }
            else if( assignable is ILevel ) {
                ILevel level = assignable as ILevel;
                return level.ParentDimension.BaseColumn + level.LevelType.ToString();
            }
            else if( assignable is IMember ) {
                IMember member = assignable as IMember;
                if( member.HasDateTimeInfo ) {
                    return member.ParentDimension.BaseColumn + "." + member.DateTimeInfo.ToString();
                }
                else {
                    return member.ParentDimension.BaseColumn + "." + member.Name;
                }
            }
            else if( assignable is IFunction || assignable is ISlicer || assignable is OperatorBase ) {
                string funcType = assignable.Name;

                // Arithmetic and comparison operators use their symbols and the logical ones use
                // fixed words. Every other function, slicer or operator uses its Name.
                if( assignable is PlusOperator )
                    funcType = "+";
                else if( assignable is MinusOperator )
                    funcType = "-";
                else if( assignable is DivideOperator )
                    funcType = "/";
                else if( assignable is MultiplyOperator )
                    funcType = "*";
                else if( assignable is EqualsToOperator )
                    funcType = "=";
                else if( assignable is NotEqualsToOperator )
                    funcType = "<>";
                else if( assignable is GreaterThanOperator )
                    funcType = ">";
                else if( assignable is GreaterThanOrEqualToOperator )
                    funcType = ">=";
                else if( assignable is LessThanOperator )
                    funcType = "<";
                else if( assignable is LessThanOrEqualToOperator )
                    funcType = "<=";
                else if( assignable is AndOperator )
                    funcType = "AndOperator";
                else if( assignable is OrOperator )
                    funcType = "OrOperator";

                var sb = new StringBuilder();
                sb.Append( funcType );
                sb.Append( "(" );
                // Every function, slicer or operator reaching this point must implement
                // IParameterized; otherwise the cast gives null and Parameters throws
                // NullReferenceException.
                IParameterized pauseVar = assignable as IParameterized;
                for( int paramIndex = 0; paramIndex < pauseVar.Parameters.Count; paramIndex++ ) {
                    var parameter = pauseVar.Parameters[paramIndex];
                    if( parameter.IsAssigned ) {
                        var reader = parameter.Value.AsReadOnlyDictionary;
                        for( int readerIndex = 0; readerIndex < reader.Count; readerIndex++ ) {
                            // Values are appended with no separator, inside and across parameters.
                            // For example, a plus operator over two Sum measures on Amount and
                            // Cost gives "+(Amount_SumCost_Sum)". Unassigned parameters add
                            // nothing.
                            sb.Append( CreateHashCode( reader[readerIndex] ) );
                        }
                    }
                }
                sb.Append( ")" );
                return sb.ToString();
            }
            else if( assignable is MeasuredValue ) {
                MeasuredValue mv = assignable as MeasuredValue;

                var sb = new StringBuilder();
                sb.Append( "(" );
                foreach( Prism.Libraries.QuestionComposition.Data.Parameterization.Parameter parameter in mv.Parameters ) {
                    if( parameter.IsAssigned ) {
                        var reader = parameter.Value.AsReadOnlyDictionary;
                        for( int counter = 0; counter < reader.Count; counter++ ) {
                            // Commas separate values within one parameter, but nothing separates
                            // one parameter from the next.
                            sb.Append( CreateHashCode( reader[counter] ) );
                            if( counter < reader.Count - 1 ) {
                                sb.Append( "," );
                            }
                        }
                    }
                }
                sb.Append( ")" );
                return sb.ToString();
            }

            // Just give back matching unique id by default.
            return assignable.UniqueID;
        }

        /// <summary>
        /// Returns the distinct table names for the dimensions, in first-seen order, using the
        /// dictionary only as a set. A dimension with no fields contributes its data source's
        /// physical name. An empty enumerator gives an empty list and a null one throws.
        /// </summary>
        internal static List<string> GetDimensionsTableNames( IDimensionEnumerator dimensions ) {
            if( dimensions == null ) {
                throw new ArgumentNullException( "dimensions" );
            }

            List<String> retVal = new List<String>();
            Dictionary<string, object> references = new Dictionary<string, object>();

            for( int index = 0; index < dimensions.Count; index++ ) {
                IDimension dimension = dimensions[index];

                // With the update on "dimension joins to multiple tables", this must
                // be updated.  It needs to loop through every dimension, even after
                // it finds a database table so that it can add new tables to the
                // list.  Cyclic dimensions prevent any sort of early exit.
                if( dimension.DimensionFields != null && dimension.DimensionFields.Count > 0 ) {
                    for( int fieldIndex = 0; fieldIndex < dimension.DimensionFields.Count; fieldIndex++ ) {
                        string key = dimension.DimensionFields[fieldIndex].FieldTableName;
                        if( !references.ContainsKey( key ) ) {
                            retVal.Add( key );
                            references.Add( key, null );
                        }
                    }
                }
                else {
                    string key = dimension.ParentDataSource.PhysicalName;
                    if( !references.ContainsKey( key ) ) {
                        retVal.Add( key );
                        references.Add( key, null );
                    }
                }

            }

            return retVal;
        }

        internal static List<string> GetDimensionTableNames( IDimension dimension ) {
            // Wraps the single dimension in a collection so the same de-duplication applies.
            return Helpers.GetDimensionsTableNames( new DimensionReadOnlyCollection() { dimension } );
        }

        // Makes a more readable hashcode for tracking unique references for 
        // table joins based on list of table keys.
        internal static string CreateSortedUniqueStringKey( List<string> strings ) {
            // Zero entries give an empty string, and one entry is returned as is, without sorting.
            if( strings.Count == 0 ) {
                return string.Empty;
            }

            if( strings.Count == 1 ) {
                return strings[0];
            }

            // SortedDictionary with the default string comparer sorts and removes duplicates in
            // one step. For example, B, A, B becomes "A_B", and A, A becomes "A", the same as a
            // single A.
            SortedDictionary<string, object> sortingList = new SortedDictionary<string, object>();
            for( int index = 0; index < strings.Count; index++ ) {
                if( !sortingList.ContainsKey( strings[index] ) ) {
                    sortingList.Add( strings[index], null );
                }
            }

            StringBuilder sb = new StringBuilder();
            foreach( KeyValuePair<string, object> next in sortingList ) {
                sb.Append( next.Key );
                sb.Append( "_" );
            }

            // The trailing "_" is removed. At least two entries reach this point, so the builder
            // is never empty here.
            sb.Remove( sb.Length - 1, 1 );
            return sb.ToString();
        }

        /// <summary>
        /// Maps aggregate functions first, then a measure's AggregationType. A measure whose
        /// aggregation type is not listed, and any other assignable, gives None. CountDupFunction
        /// gives Count, and both CountFunction and DistinctCountFunction give DistinctCount.
        /// </summary>
        internal static ColumnAggregation GetColumnAggregation( IAssignable assignable ) {
            if( assignable is SumFunction ) {
                return ColumnAggregation.Sum;
            }
            if( assignable is AvgFunction ) {
                return ColumnAggregation.Avg;
            }
            if( assignable is CountDupFunction ) {
                return ColumnAggregation.Count;
            }
            if( assignable is DistinctCountFunction ) {
                return ColumnAggregation.DistinctCount;
            }
            if( assignable is CountFunction ) {
                return ColumnAggregation.DistinctCount;
            }
            if( assignable is MaxFunction ) {
                return ColumnAggregation.Max;
            }
            if( assignable is MinFunction ) {
                return ColumnAggregation.Min;
            }
            if( assignable is IMeasure ) {
                IMeasure meas = assignable as IMeasure;

                if( meas.AggregationType == AggregationTypes.Sum ) {
                    return ColumnAggregation.Sum;
                }

                if( meas.AggregationType == AggregationTypes.Avg ) {
                    return ColumnAggregation.Avg;
                }
                if( meas.AggregationType == AggregationTypes.Min ) {
                    return ColumnAggregation.Min;
                }
                if( meas.AggregationType == AggregationTypes.Max ) {
                    return ColumnAggregation.Max;
                }
                if( meas.AggregationType == AggregationTypes.Count ) {
                    return ColumnAggregation.Count;
                }
                if( meas.AggregationType == AggregationTypes.DistinctCount ) {
                    return ColumnAggregation.DistinctCount;
                }
            }

            return ColumnAggregation.None;
        }

        /// <summary>
        /// Only the four arithmetic operators map; comparison and logical operators give
        /// NotAnOperator.
        /// </summary>
        internal static NumericOperator GetNumericOperator( IAssignable assignable ) {
            if( assignable is PlusOperator ) {
                return NumericOperator.Plus;
            }
            if( assignable is MinusOperator ) {
                return NumericOperator.Minus;
            }
            if( assignable is DivideOperator ) {
                return NumericOperator.Divide;
            }
            if( assignable is MultiplyOperator ) {
                return NumericOperator.Multiply;
            }

            return NumericOperator.NotAnOperator;
        }

        /// <summary>
        /// An explicit dimension table wins. Next, a non-empty lookup table name produces a new
        /// DimensionTable on every call from the lookup join and result columns. Otherwise the
        /// result is null.
        /// </summary>
        internal static DimensionTable GetDimensionTable( IDimension dimension ) {
            if( dimension.DimensionTable != null ) {
                return dimension.DimensionTable;
            }
            else if( !String.IsNullOrEmpty( dimension.LookupTable ) ) {
                return new DimensionTable( dimension.LookupTable, dimension.LookupJoinColumn, dimension.LookupResultColumn );
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// Returns the column aggregation and, through dimension, the dimension being aggregated
        /// over, or null when there is none. dimension is cleared first, so every return leaves it
        /// set.
        /// </summary>
        internal static ColumnAggregation GetAggregation( IAssignable aggregation, out IDimension dimension ) {
            dimension = null;
            if( aggregation is CalculatedMember ) {
                // A calculated member is resolved through the root of its evaluated formula,
                // recursively.
                return  Helpers.GetAggregation((aggregation as CalculatedMember).EvaluatedFormula.NumericExpressionRootObject as IAssignable, out dimension);
            }
            else if( aggregation is MeasuredValue ) {
                IParameterized pv = aggregation as MeasuredValue;
                // The aggregation comes from the "Measured Value Measure" parameter. An assigned
                // second parameter clears the dimension found, so the result carries no
                // aggregation dimension.
                var columnAggregation = Helpers.GetAggregation(pv.Parameters["Measured Value Measure"].Value.AsIAssignable, out dimension);

                if (pv.Parameters[1].IsAssigned) {
                    dimension = null;
                }

                return columnAggregation;
            }
            else if( aggregation is SumFunction ) {
                var pv = aggregation as IParameterized;
                // The aggregate functions share one rule: their first parameter's value gives the
                // dimension when it is a dimension, or a DescendantsSlicer's Dimensionality. Any
                // other value leaves dimension null. The first parameter must have a value, or the
                // access throws.
                if( pv.Parameters[0].Value.AsIAssignable is IDimension ) {
                    dimension = pv.Parameters[0].Value.AsIAssignable as IDimension;
                }
                else if( pv.Parameters[0].Value.AsIAssignable is DescendantsSlicer ) {
                    dimension = (pv.Parameters[0].Value.AsIAssignable as DescendantsSlicer).Dimensionality;
                }
                return ColumnAggregation.Sum;
            }
            else if( aggregation is AvgFunction ) {
                var pv = aggregation as IParameterized;
                if( pv.Parameters[0].Value.AsIAssignable is IDimension ) {
                    dimension = pv.Parameters[0].Value.AsIAssignable as IDimension;
                }
                else if( pv.Parameters[0].Value.AsIAssignable is DescendantsSlicer ) {
                    dimension = (pv.Parameters[0].Value.AsIAssignable as DescendantsSlicer).Dimensionality;
                }
                return ColumnAggregation.Avg;
            }
            else if( aggregation is MinFunction ) {
                var pv = aggregation as IParameterized;
                if( pv.Parameters[0].Value.AsIAssignable is IDimension ) {
                    dimension = pv.Parameters[0].Value.AsIAssignable as IDimension;
                }
                else if( pv.Parameters[0].Value.AsIAssignable is DescendantsSlicer ) {
                    dimension = (pv.Parameters[0].Value.AsIAssignable as DescendantsSlicer).Dimensionality;
                }
                return ColumnAggregation.Min;
            }
            else if( aggregation is MaxFunction ) {
                var pv = aggregation as IParameterized;
                if( pv.Parameters[0].Value.AsIAssignable is IDimension ) {
                    dimension = pv.Parameters[0].Value.AsIAssignable as IDimension;
                }
                else if( pv.Parameters[0].Value.AsIAssignable is DescendantsSlicer ) {
                    dimension = (pv.Parameters[0].Value.AsIAssignable as DescendantsSlicer).Dimensionality;
                }
                return ColumnAggregation.Max;
            }
            else if( aggregation is CountDupFunction ) {
                var pv = aggregation as IParameterized;
                if( pv.Parameters[0].Value.AsIAssignable is IDimension ) {
                    dimension = pv.Parameters[0].Value.AsIAssignable as IDimension;
                }
                else if( pv.Parameters[0].Value.AsIAssignable is DescendantsSlicer ) {
                    dimension = (pv.Parameters[0].Value.AsIAssignable as DescendantsSlicer).Dimensionality;
                }
                return ColumnAggregation.Count;
            }
            else if( aggregation is CountFunction ) {
                var pv = aggregation as IParameterized;
                if( pv.Parameters[0].Value.AsIAssignable is IDimension ) {
                    dimension = pv.Parameters[0].Value.AsIAssignable as IDimension;
                }
                else if( pv.Parameters[0].Value.AsIAssignable is DescendantsSlicer ) {
                    dimension = (pv.Parameters[0].Value.AsIAssignable as DescendantsSlicer).Dimensionality;
                }
                return ColumnAggregation.DistinctCount;
            }
            else if( aggregation is DistinctCountFunction ) {
                var pv = aggregation as IParameterized;
                if( pv.Parameters[0].Value.AsIAssignable is IDimension ) {
                    dimension = pv.Parameters[0].Value.AsIAssignable as IDimension;
                }
                else if( pv.Parameters[0].Value.AsIAssignable is DescendantsSlicer ) {
                    dimension = (pv.Parameters[0].Value.AsIAssignable as DescendantsSlicer).Dimensionality;
                }
                return ColumnAggregation.DistinctCount;
            }
            else if( aggregation is IMeasure ) {
                // A plain measure takes its aggregation from GetColumnAggregation and reports no
                // dimension.
                return Helpers.GetColumnAggregation( aggregation );
            }

            return ColumnAggregation.None;
        }
    }
}
