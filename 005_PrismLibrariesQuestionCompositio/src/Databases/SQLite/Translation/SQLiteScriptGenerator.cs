/*
 * Translates the abstract SqlTable model into a SQLite script by overriding translation hooks of
 * the SqlScripter base class for columns, tables, joins, unions, numeric and date-time functions,
 * and literals. Optimizations can be on, and a subquery can nest deeper than maxNestedLevel, join
 * two subqueries, or appear in a union. In those cases the generated select is materialized as a
 * temporary table, its CREATE statement is appended to preStatments, and the tree refers to the
 * table by name instead. Literal text for dates, decimals, doubles and strings is memoized per
 * instance. Time-level columns recorded by ColumnBasicTranslator in two base-column maps are later
 * read by ColumnCollectionTranslator to add extra columns. The static helpers build a fresh
 * instance per call, so every cache, map and pre-statement list starts empty for each script.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.UAS.Providers;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace Prism.Libraries.QuestionComposition.Databases.SQLite.Translation
{
    /// <summary>
    ///  This class is responsible for translating SqlTables to SQLite statments.
    /// </summary>
    public class SQLiteScriptGenerator : SqlScripter
    {
        #region Members

        /// <summary>
        /// Maps a time dimension's base column to the level types already recorded for it; it
        /// serves only to stop the same level type from being added twice to baseColumnToLevels.
        /// </summary>
        private Dictionary<string, List<LevelTypes>> baseColumnToLevelsTypes;
        /// <summary>
        /// Maps a time dimension's base column to one level per distinct level type, in first-seen
        /// order. Both maps are filled together in ColumnBasicTranslator, so they always hold the
        /// same keys. ColumnCollectionTranslator emits an extra column for each non-All level in a
        /// list.
        /// </summary>
        private Dictionary<string, List<ILevel>> baseColumnToLevels;

        /// <summary>
        /// Memo of formatted date-time literals keyed by ticks, taken after the pre-1900
        /// adjustment, so each distinct instant is formatted once per generator.
        /// </summary>
        private Dictionary<long, string> dateTimeStrings;
        /// <summary>
        /// Memo of decimal literals keyed by value. Decimals that compare equal, such as 1.0 and
        /// 1.00, share one entry, so the text first formatted is reused for both.
        /// </summary>
        private Dictionary<decimal, string> decimalStrings;
        /// <summary>
        /// Memo of double literals keyed by value, filled by
        /// GetNumericWithFloatingPointValue(double).
        /// </summary>
        private Dictionary<double, string> doubleStrings;
        /// <summary>
        /// Memo of quoted and escaped string literals keyed by the raw string.
        /// </summary>
        private Dictionary<string, string> stringStrings;


        /// <summary>
        /// When false, InnerSqlTableTranslator, JoinTranslator and UnionWithTranslator never
        /// materialize temporary tables and defer to the base class. The constructor sets it to
        /// true, and TranslateSqlTableNonOptimized clears it before generating.
        /// </summary>
        private bool useOptimizations;
        /// <summary>
        /// When false, ColumnCollectionTranslator and the time-level branch of
        /// ColumnBasicTranslator fall through to the base class behaviour.
        /// </summary>
        private bool useTimeLevelCols;
        #endregion

        #region Constructores

        /// <summary>
        /// Intializes a new SQLiteScriptGenerator.
        /// </summary>
        public SQLiteScriptGenerator()
            : base() {
            this.useOptimizations = true;
            // Every named element created below, such as "Column", "Table", "TempTable",
            // "CreateIndex" or "Coalesce", comes from this factory, which determines the Tags and
            // Parameters slots the code writes into.
            this.elementFactory = SQLiteElementFactory.getSqliteServerElementFactory();
            this.sqlType = SqlType.SqlServer;
            this.baseColumnToLevelsTypes = new Dictionary<string, List<LevelTypes>>();
            this.baseColumnToLevels = new Dictionary<string, List<ILevel>>();
            // InnerSqlTableTranslator materializes a subquery once nestedLevel exceeds this value,
            // so with 6 a table at level 7 becomes a temporary table.
            this.maxNestedLevel = 6;   // The default maximum nesting level
            // Collects the CREATE TEMP TABLE and CREATE INDEX statements produced during
            // translation, in creation order; the "; " delimiter separates them when rendered.
            this.preStatments = new SqlElementsCollection();
            ((SqlElementsCollection)this.preStatments).Delimiter = "; ";
            // Base columns are cast to Double unless a TranslationInfo supplies another cast.
            defualtBaseColumnCastInfo = new BaseColumnCastInfo(BaseColumnCast.Double);
            this.dateTimeStrings = new Dictionary<long, string>();
            this.decimalStrings = new Dictionary<decimal, string>();
            this.stringStrings = new Dictionary<string, string>();
            this.doubleStrings = new Dictionary<double, string>();
        }

        #endregion

        #region Methods

        #region ColumnTranslator Methods
        /// <summary>
        /// Translates the collection of SqlColumns to a SQLite statment (ColumnCollection element).
        /// </summary>
        /// <param name="columns">The collection of SqlColumns to translate.</param>
        /// <param name="useAlias">Set to true if aliases should be used.</param>
        /// <param name="info">TranslationInfo instance.</param>
        /// <returns></returns>
        protected override ElementCollection ColumnCollectionTranslator(ISqlColumnCollection columns, bool useAlias, TranslationInfo info)
        {
            // With time-level columns off, the base translation is used unchanged.
            if (!this.useTimeLevelCols)
            {
                return base.ColumnCollectionTranslator(columns, useAlias, info);
            }

            ElementCollection columnCollection = new ElementCollection();

            // Each column's own translation is added first. Time-dimension columns from a
            // non-local source in a base table with no date-time modifiers are then followed by
            // one extra column per level recorded for the dimension's base column. AllLevel
            // entries are skipped.
            for (int i = 0; i < columns.Count; i++)
            {
                ISqlColumn column = columns[i];
                IElement colElement = this.ColumnTranslator(column, useAlias, info);
                columnCollection.Add(colElement);
                if (column.Level != null)
                {

                    // Both the dimension lookup and the condition below cast the level to
                    // ILevelExpression, so the level object must implement that interface.
                    IDimension dimension = ((ILevelExpression)column.Level).ParentDimension;
                    if (!column.Level.ParentDataSource.Local && ((ILevelExpression)column.Level).ParentDimension.DimensionType == DimensionTypes.Time
                        && this.baseColumnToLevels.ContainsKey(dimension.BaseColumn) && info.IsBaseTable() && column.DateTimeModifiers.Count == 0)
                    {
                        // The list comes from earlier ColumnBasicTranslator calls. Only levels
                        // recorded before this collection is translated produce extra columns.
                        for (int j = 0; j < this.baseColumnToLevels[dimension.BaseColumn].Count; j++)
                        {
                            ILevel level = this.baseColumnToLevels[dimension.BaseColumn][j];
                            if (!(level is AllLevel))
                            {
                                // The extra column reads the level's own base column and keeps the
                                // source column's table qualifier, when there is one, in parameter
                                // slot 1.
                                IElement col = this.ElementFactory.CreateElement("Column");
                                col.Tags[0].Value = level.BaseColumn;
                                if (column.TableName != null)
                                {
                                    IElement qualifiedTable = this.ElementFactory.CreateElement("Table");
                                    qualifiedTable.Tags[0].Value = column.TableName;
                                    col.Parameters[1].Value = qualifiedTable;
                                }

                                // Wrapped as a calculated column named after the level's base
                                // column, so that enclosing queries can refer to it by that name.
                                ICalculatedColumn timeCol = (ICalculatedColumn)this.ElementFactory.CreateElement("CalculatedColumn");
                                timeCol.Value = col;
                                timeCol.Name = level.BaseColumn;

                                columnCollection.Add(timeCol.DeclarationColumn());
                            }
                        }
                    }

                }
            }

            return columnCollection;
        }

        /// <summary>
        /// Checks run in order. A timestamp column in a base table is wrapped in TimeStampCast. A
        /// local source uses the base translation. So does any column when time-level columns are
        /// off. Year-to-second unit columns without modifiers get special handling. Everything else
        /// uses the base translation.
        /// </summary>
        protected override IElement ColumnBasicTranslator(ISqlColumn sqlColumn, TranslationInfo info)
        {

            // This check comes before the local-source check, so a timestamp column is cast even
            // when its source is local.
            if (sqlColumn.Level != null && ((ILevelExpression)sqlColumn.Level).ParentDimension.DimensionType == DimensionTypes.TimeStamp && info.IsBaseTable())
            {
                IElement tsColElement = base.ColumnBasicTranslator(sqlColumn, info);
                IElement TimeStampCast = this.ElementFactory.CreateElement("TimeStampCast");
                TimeStampCast.Parameters[0].Value = tsColElement;
                return TimeStampCast;
            }

            // Here the level is cast to IQuery to reach its data source, unlike the
            // ILevelExpression casts elsewhere.
            if (sqlColumn.Level != null && ((IQuery)sqlColumn.Level).DataSource.Local)
            {
                return base.ColumnBasicTranslator(sqlColumn, info);
            }

            if (!this.useTimeLevelCols)
            {
                return base.ColumnBasicTranslator(sqlColumn, info);
            }

            // Only these seven time-unit column types take the time-level path. A column with
            // date-time modifiers falls through to the base translation at the end.
            if (sqlColumn.Type == ColumnType.Years || sqlColumn.Type == ColumnType.Quarters || sqlColumn.Type == ColumnType.Months
                || sqlColumn.Type == ColumnType.Days || sqlColumn.Type == ColumnType.Hours || sqlColumn.Type == ColumnType.Minutes || sqlColumn.Type == ColumnType.Seconds)
            {

                if (sqlColumn.DateTimeModifiers.Count ==0)
                {
                 
                    // If the FROM table has a column with the same alias that carries date-time
                    // modifiers, the value was already computed there. This column then refers to
                    // it by name and applies only ColumnTimeFunctionsTranslator. The first
                    // matching column wins.
                    if (info.FromtTable != null)
                    {
                        for (int i = 0; i < info.FromtTable.Columns.Count; i++)
                        {
                            // Alias.Equals is called on each FROM-table column, so those aliases
                            // must not be null.
                            if (info.FromtTable.Columns[i].Alias.Equals(sqlColumn.Name) && info.FromtTable.Columns[i].DateTimeModifiers.Count > 0)
                            {
                                IElement col = this.ElementFactory.CreateElement("Column");
                                col.Tags[0].Value = sqlColumn.Name;
                                if (sqlColumn.TableName != null)
                                {
                                    IElement qualifiedTable = this.ElementFactory.CreateElement("Table");
                                    qualifiedTable.Tags[0].Value = sqlColumn.TableName;
                                    col.Parameters[1].Value = qualifiedTable;
                                }

                                IElement timeColumn = this.ColumnTimeFunctionsTranslator(sqlColumn, col);

                                return timeColumn;
                            }
                        }
                    }
                    

                    // The first time a dimension's base column is seen, both map entries are
                    // created together.
                    if (!this.baseColumnToLevelsTypes.ContainsKey(((ILevelExpression)sqlColumn.Level).ParentDimension.BaseColumn))
                    {
                        this.baseColumnToLevelsTypes.Add(((ILevelExpression)sqlColumn.Level).ParentDimension.BaseColumn, new List<LevelTypes>());
                        this.baseColumnToLevels.Add(((ILevelExpression)sqlColumn.Level).ParentDimension.BaseColumn, new List<ILevel>());

                    }

                    // Duplicate level types are ignored. For example, two Months columns on the
                    // same dimension leave a single entry, holding the first level seen.
                    if (!this.baseColumnToLevelsTypes[((ILevelExpression)sqlColumn.Level).ParentDimension.BaseColumn].Contains(sqlColumn.Level.LevelType))
                    {
                        this.baseColumnToLevelsTypes[((ILevelExpression)sqlColumn.Level).ParentDimension.BaseColumn].Add(sqlColumn.Level.LevelType);
                        this.baseColumnToLevels[((ILevelExpression)sqlColumn.Level).ParentDimension.BaseColumn].Add(sqlColumn.Level);
                    }


                    // The column reads the level's base column directly. It then gets the forced
                    // cast, the member-function modifiers and the aggregation, in that order, so
                    // the aggregation wraps the already-modified value.
                    IElement column = this.ElementFactory.CreateElement("Column");
                    column.Tags[0].Value = sqlColumn.Level.BaseColumn;
                    if (sqlColumn.TableName != null)
                    {
                        IElement qualifiedTable = this.ElementFactory.CreateElement("Table");
                        qualifiedTable.Tags[0].Value = sqlColumn.TableName;
                        column.Parameters[1].Value = qualifiedTable;
                    }

                    column = this.ElementForcedCast(column,info.BaseElementCastInfo);
                    
                
                    column = this.ColumnMemberFunctionModifiersTranslator(sqlColumn, column);
                    column = this.ColumnAggregationTranslator(sqlColumn, column);

                    return column;
                

                  
                }
            }
            return base.ColumnBasicTranslator(sqlColumn, info);
        }

        /// <summary>
        /// Quarter levels get their own element. The distance is multiplied by three before it goes
        /// into DateTimeAddQuarter's first parameter, so a distance of -1 gives -3 and 2 gives 6.
        /// Other level types use the base translation.
        /// </summary>
        protected override IElement MemberFunctionTranslator(ILevel modifierLevel, int distance, IElement column)
        {

            if (modifierLevel.LevelType == LevelTypes.Time_Quarters)
            {
                IStaticNumericElement numb = (IStaticNumericElement)this.ElementFactory.CreateElement("StaticNumericElement");
                numb.Value = distance * 3;

                IElement datetimeAddQuarter = this.ElementFactory.CreateElement("DateTimeAddQuarter");

                datetimeAddQuarter.Parameters[0].Value = numb;
                datetimeAddQuarter.Parameters[1].Value = column;
                return datetimeAddQuarter;
            }
            else
            {
                return base.MemberFunctionTranslator(modifierLevel, distance, column);
            }
        }

        #endregion

        #region TableTranslator Methods

        /// <summary>
        /// Translates an SqlTable to SQLite statment (Select element).
        /// </summary>
        /// <param name="sqlTable">The SqlTable to translate.</param>
        /// <param name="asNumericExpression">Set to true to treat the SqlTable as native SQLite nummeric type.</param>
        /// <param name="nestedLevel">Holds the current nested level.</param>
        /// <returns>An IElement instance.</returns>
        protected override IElement InnerSqlTableTranslator(ISqlTable sqlTable, bool asNumericExpression, int nestedLevel)
        {
            // Within the depth limit, or with optimizations off, the base translation runs at the
            // given depth.
            if (nestedLevel <= maxNestedLevel || !this.useOptimizations)
            {
                return base.InnerSqlTableTranslator(sqlTable, asNumericExpression, nestedLevel);
            }
            else
            {
                //There is no more place in the syntax tree. materlize as a temp table.
                nestedLevel = 0;
                // The table is translated again from depth 0, giving its subtree a fresh nesting
                // budget. Tables this call materializes are added to preStatments before this
                // table's own CREATE, so dependencies come first.
                IElement tableTranslation = base.InnerSqlTableTranslator(sqlTable, asNumericExpression, nestedLevel);
                // Only a table with a FROM table or columns, whose translation is a "TempTable"
                // element, is materialized. Any other translation is returned as produced at depth
                // 0.
                if (sqlTable.FromTable != null || sqlTable.Columns.Count != 0)
                {
                    if (tableTranslation.Name.Equals("TempTable"))
                    {
                        // The unique name is "Temp" followed by the 32 hex digits of a new GUID
                        // with its dashes removed.
                        string name = "Temp" + Guid.NewGuid().ToString().Replace("-", "");
                        SqlElementsCollection columnDefCollection = new SqlElementsCollection();
                        ((SqlElementsCollection)columnDefCollection).Delimiter = ", ";

                        // One column definition per SqlColumn alias, bracket-quoted and declared
                        // NUMBER COLLATE NOCASE whatever the column holds.
                        for (int i = 0; i < sqlTable.Columns.Count; i++)
                        {
                            IElement varCol = this.ElementFactory.CreateElement("TableVarColumn");
                            varCol.Tags[0].Value = "[" + GetElementName(sqlTable.Columns[i].Alias) + "]";
                            varCol.Tags[2].Value = "NUMBER COLLATE NOCASE";
                            columnDefCollection.Add(varCol);
                        }

                        IElement createTable = ElementFactory.CreateElement("CreateTempTableWithDefinition");
                        createTable.Tags[0].Value = name;
                        createTable.Parameters[0].Value = columnDefCollection;
                        // The TempTable element's first parameter supplies the query that fills
                        // the new table. Its second parameter's string becomes the second tag of
                        // the TableWithName reference returned below.
                        createTable.Parameters[1].Value = tableTranslation.Parameters[0].Value;
                        this.preStatments.Add(createTable);

                        IElement tableWithName = this.ElementFactory.CreateElement("TableWithName");
                        tableWithName.Tags[0].Value = name;
                        tableWithName.Tags[1].Value = tableTranslation.Parameters[1].Value.StringValue();

                        return tableWithName;
                    }
                }
                return tableTranslation;
            }
        }

        /// <summary>
        /// Translates a SqlTableJoinInfo to SQLite statment (Join element).
        /// </summary>
        /// <param name="joinInfo">The SqlTableJoinInfo to translate</param>
        /// <param name="leftTable">The left SqlTable.</param>
        /// <param name="rightTable">The right SqlTable.</param>
        /// <param name="joinedTables">SqlElementsCollection instance for joined tables .</param>
        /// <param name="nestedLevel">Holds the current nested level.</param>
        /// <returns>An IElement instance.</returns>
        protected override IElement JoinTranslator(ISqlTableJoinInfo joinInfo, ISqlTable leftTable, ISqlTable rightTable,
                                                   SqlElementsCollection joinedTables, int nestedLevel)
        {
            // Materialization applies only when optimizations are on, the join is not a cross
            // join, and both sides are subqueries with a FROM table and at least one column.
            if (rightTable.FromTable != null && rightTable.Columns.Count > 0 && joinInfo.Type != SqlTableJoinType.Cross && this.useOptimizations
                && leftTable.FromTable != null && leftTable.Columns.Count > 0)
            {
                // There is no more place in the syntax tree. materlize as a temp table
                nestedLevel = 0;

                //Create the regular join.
                IElement tableJoin = base.JoinTranslator(joinInfo, leftTable, rightTable, joinedTables, nestedLevel);
                // After the base join translation, the last entry in joinedTables is taken as the
                // left side. If it is a TempTable, it is materialized and replaced in place.
                IElement lastJoinedTable = joinedTables[joinedTables.Count - 1];
                if (lastJoinedTable.Name.Equals("TempTable"))
                {
                    string nameLeft = "Temp" + Guid.NewGuid().ToString().Replace("-", "");
                    SqlElementsCollection columnDefCollectionLeft = new SqlElementsCollection();
                    ((SqlElementsCollection)columnDefCollectionLeft).Delimiter = ", ";

                    for (int i = 0; i < leftTable.Columns.Count; i++)
                    {
                        IElement varCol = this.ElementFactory.CreateElement("TableVarColumn");
                        varCol.Tags[0].Value = "[" + GetElementName(leftTable.Columns[i].Alias) + "]";
                        varCol.Tags[2].Value = "NUMBER COLLATE NOCASE";
                        columnDefCollectionLeft.Add(varCol);
                    }

                    IElement createTableLeft = this.ElementFactory.CreateElement("CreateTempTableWithDefinition");
                    createTableLeft.Tags[0].Value = nameLeft;
                    createTableLeft.Parameters[0].Value = columnDefCollectionLeft;
                    createTableLeft.Parameters[1].Value = lastJoinedTable.Parameters[0].Value;
                    this.preStatments.Add(createTableLeft);

                    SqlElementsCollection columnNamesLeft = new SqlElementsCollection();
                    ((SqlElementsCollection)columnNamesLeft).Delimiter = ", ";
                    // Only plain join columns get an index, meaning those with no numeric
                    // expression and no aggregation whose table name matches the left table. If
                    // none qualify, no index is created. TableName.Equals requires a non-null
                    // table name.
                    for (int i = 0; i < joinInfo.JoinLeftColumns.Count; i++)
                    {
                        if (joinInfo.JoinLeftColumns[i].NumericExpression == null && joinInfo.JoinLeftColumns[i].Aggregation == ColumnAggregation.None && joinInfo.JoinLeftColumns[i].TableName.Equals(leftTable.Name))
                        {
                            IElement col = this.ElementFactory.CreateElement("Column");
                            col.Tags[0].Value = GetElementName(joinInfo.JoinLeftColumns[i].Alias);
                            columnNamesLeft.Add(col);
                        }
                    }
                    if (columnNamesLeft.Count > 0)
                    {
                        // Index names take the form "[Temp<hex>Index]", tied to the table they
                        // index.
                        string indexName = "[" + nameLeft + "Index]";
                        IElement createIndex = this.ElementFactory.CreateElement("CreateIndex");
                        createIndex.Tags[0].Value = indexName;
                        createIndex.Tags[1].Value = nameLeft;
                        createIndex.Parameters[0].Value = columnNamesLeft;
                        this.preStatments.Add(createIndex);
                    }


                    IElement tableWithName = this.ElementFactory.CreateElement("TableWithName");
                    tableWithName.Tags[0].Value = nameLeft;
                    tableWithName.Tags[1].Value = lastJoinedTable.Parameters[1].Value.StringValue();

                    // The entry is replaced in place, so the FROM list renders the named temporary
                    // table instead of the inline subquery.
                    joinedTables[joinedTables.Count - 1] = tableWithName;
                }


                // The right side is read from the join element's second parameter. Its
                // Parameters[0] and Parameters[1] are used as for a TempTable, with no check on
                // the element name.
                IElement rightTableElement = tableJoin.Parameters[1].Value;


                string nameRight = "Temp" + Guid.NewGuid().ToString().Replace("-", "");
                SqlElementsCollection columnDefCollection = new SqlElementsCollection();
                ((SqlElementsCollection)columnDefCollection).Delimiter = ", ";

                for (int i = 0; i < rightTable.Columns.Count; i++)
                {
                    IElement varCol = this.ElementFactory.CreateElement("TableVarColumn");
                    varCol.Tags[0].Value = "[" + GetElementName(rightTable.Columns[i].Alias) + "]";
                    varCol.Tags[2].Value = "NUMBER COLLATE NOCASE";
                    columnDefCollection.Add(varCol);
                }

                IElement createTable = this.ElementFactory.CreateElement("CreateTempTableWithDefinition");
                createTable.Tags[0].Value = nameRight;
                createTable.Parameters[0].Value = columnDefCollection;
                createTable.Parameters[1].Value = rightTableElement.Parameters[0].Value;
                this.preStatments.Add(createTable);

                SqlElementsCollection columnNames = new SqlElementsCollection();
                ((SqlElementsCollection)columnNames).Delimiter = ", ";
                // Index columns for the right side are chosen the same way as for the left,
                // matched against the right table's name.
                for (int i = 0; i < joinInfo.JoinRightColumns.Count; i++)
                {
                    if (joinInfo.JoinRightColumns[i].NumericExpression == null && joinInfo.JoinRightColumns[i].Aggregation == ColumnAggregation.None && joinInfo.JoinRightColumns[i].TableName.Equals(rightTable.Name))
                    {
                        IElement col = this.ElementFactory.CreateElement("Column");
                        col.Tags[0].Value = GetElementName(joinInfo.JoinRightColumns[i].Alias);
                        columnNames.Add(col);
                    }
                }
                if (columnNames.Count > 0)
                {
                    string indexName = "[" + nameRight + "Index]";
                    IElement createIndex = this.ElementFactory.CreateElement("CreateIndex");
                    createIndex.Tags[0].Value = indexName;
                    createIndex.Tags[1].Value = nameRight;
                    createIndex.Parameters[0].Value = columnNames;
                    this.preStatments.Add(createIndex);
                }


                IElement rightTableWithName = this.ElementFactory.CreateElement("TableWithName");
                rightTableWithName.Tags[0].Value = nameRight;
                rightTableWithName.Tags[1].Value = rightTableElement.Parameters[1].Value.StringValue();

                // The join now references the materialized right table. Its CREATE and any index
                // statement are already queued in preStatments.
                tableJoin.Parameters[1].Value = rightTableWithName;
                return tableJoin;
            }
            else
            {
                IElement tableJoin = base.JoinTranslator(joinInfo, leftTable, rightTable, joinedTables, nestedLevel);
                return tableJoin;
            }
        }

        /// <summary>
        /// Translates the creation on the join condition when comparing 2 columns.
        /// </summary>
        /// <param name="leftSqlColumn">The left column.</param>
        /// <param name="rightSqlColumn">The right column.</param>
        /// <returns>An IElement instance.</returns>
        protected override IElement JoinOnConditionColumnsEqualityTranslator(ISqlColumn leftSqlColumn, ISqlColumn rightSqlColumn, bool nullEquality)
        {
            // Whatever the caller requests, the base equality is built with nullEquality set to
            // false.
            return base.JoinOnConditionColumnsEqualityTranslator(leftSqlColumn, rightSqlColumn, false);
        }


        /// <summary>
        /// Builds a native SQLite null check statments.
        /// </summary>
        /// <param name="leftColumn">The left column.</param>
        /// <param name="comparisonExpression">The ComparisonExpression.</param>
        /// <returns>An IElement instance.</returns>
        protected override IElement ColumnNullTranslator(IElement leftColumn, IComparisonExpression comparisonExpression)
        {
            // Besides the native null check, the column is compared with the null-marker literal
            // from GetNullValue, because DateTimeFunctionTranslator writes that marker in place of
            // NULL. For NotEqualTo the two checks are joined with AND, otherwise with OR. So "is
            // null" matches either a real NULL or the marker.
            IStaticStringElement stringConstant = (IStaticStringElement)this.ElementFactory.CreateElement("StaticStringElement");
            ((IStaticStringElement)stringConstant).UseQuat = false;
            ((IStaticStringElement)stringConstant).Value =
                this.GetNullValue();
            IElement comparionElement = this.ComparisonOperatorTranslator(comparisonExpression.Operator);
            comparionElement.Parameters[0].Value = leftColumn;
            comparionElement.Parameters[1].Value = stringConstant;

            IElement nativeNullNess = base.ColumnNullTranslator(leftColumn, comparisonExpression);

            IElement bExp;
            if (comparisonExpression.Operator == ComparisonOperator.NotEqualTo)
            {
                bExp = this.ElementFactory.CreateElement("And");
            }
            else
            {
                bExp = this.ElementFactory.CreateElement("Or");
            }
            bExp.Parameters[0].Value = comparionElement;
            bExp.Parameters[1].Value = nativeNullNess;
            return bExp;
        }
        #endregion

        #region Non Trivial Translations
        /// <summary>
        /// A column whose NumericExpression2 is a NumericFunction is translated through
        /// NumericFunctionTranslator; all other columns use the base translation.
        /// </summary>
        protected override IElement ColumnTranslator(ISqlColumn sqlColumn, bool useAlias, TranslationInfo info)
        {
            if (sqlColumn.NumericExpression2 != null && sqlColumn.NumericExpression2 is NumericFunction)
            {
                IElement numFun = this.NumericFunctionTranslator((NumericFunction)sqlColumn.NumericExpression2, info);
                // This reduces to: no alias, or aliases not wanted. Only when both an alias exists
                // and useAlias is true is the function wrapped as a named calculated column.
                if (sqlColumn.Alias == null || ((sqlColumn.Alias != null) && !useAlias))
                {
                    return numFun;
                }
                else
                {
                    ICalculatedColumn calc = (ICalculatedColumn)this.ElementFactory.CreateElement("CalculatedColumn");
                    calc.Value = numFun;
                    calc.Name = sqlColumn.Alias;
                    return calc.DeclarationColumn();

                }
            }
            return base.ColumnTranslator(sqlColumn, useAlias, info);
        }


        /// <summary>
        /// The base date-time expression is wrapped as COALESCE(expression, marker), so a NULL
        /// result becomes the null-marker string that ColumnNullTranslator recognises.
        /// </summary>
        protected override IElement DateTimeFunctionTranslator(IDateTimeFunction dateTimeFunction, TranslationInfo info)
        {
            IElement msSqlDateTimeFunction = base.DateTimeFunctionTranslator(dateTimeFunction, info);


            IStaticStringElement stringConstant = (IStaticStringElement)this.ElementFactory.CreateElement("StaticStringElement");
            ((IStaticStringElement)stringConstant).UseQuat = false;
            ((IStaticStringElement)stringConstant).Value = this.GetNullValue();
            IElement nullElement = this.ElementFactory.CreateElement("Coalesce");
            SqlElementsCollection collection = new SqlElementsCollection();
            ((SqlElementsCollection)collection).Delimiter = ", ";
            collection.Add(msSqlDateTimeFunction);
            collection.Add(stringConstant);
            nullElement.Parameters[0].Value = collection;

            return nullElement;
        }


        /// <summary>
        /// Rank and RunningAggregation read positional parameters: [1] partition columns, [3] inner
        /// ordering, [4] outer partitioning and [5] outer ordering. As a side effect, ORDER BY
        /// entries are appended to info.Table and to its FromTable, so both must be present.
        /// </summary>
        protected override IElement NumericFunctionTranslator(INumericFunction numericFunction, TranslationInfo info)
        {
            if (numericFunction.Type == NumericFunctionType.Rank)
            {
                ISqlTable table = (ISqlTable)numericFunction.Parameters[0]; // IMaterializedList (for materialization).
                ISqlTable parentTable = info.Table;

                ISqlColumnCollection innerPartitioning = (ISqlColumnCollection)numericFunction.Parameters[1];
                OrderByColumn innerOrdering = (OrderByColumn)numericFunction.Parameters[3];

                ISqlColumnCollection outerPartitioning = (ISqlColumnCollection)numericFunction.Parameters[4];
                OrderByColumn outerOrdering = (OrderByColumn)numericFunction.Parameters[5];

                SqlElementsCollection innerPartitions = GetPartitionElements(innerPartitioning);

                IElement innerOrderingExpression = this.ColumnTranslator(innerOrdering.Column, false, new TranslationInfo());
                // Tag slot 2 of the ordering expression receives the direction's enum name.
                innerOrderingExpression.Tags[2].Value = innerOrdering.Direction.ToString();

                // The parent's ORDER BY gets each inner partition column, then the inner ordering,
                // so rows are sorted by partition and then by the ranking key.
                for (int i = 0; i < innerPartitioning.Count; i++)
                {
                    SqlColumn col = (SqlColumn)innerPartitioning[i];
                    OrderByColumn ordC = new OrderByColumn(col, innerOrdering.Direction);
                    parentTable.OrderBy.Add(ordC);
                }
                parentTable.OrderBy.Add(innerOrdering);

                // The outer partition columns also use the inner ordering's direction; the outer
                // ordering is appended after them.
                for (int i = 0; i < outerPartitioning.Count; i++)
                {
                    SqlColumn col = (SqlColumn)outerPartitioning[i];
                    OrderByColumn ordC = new OrderByColumn(col, innerOrdering.Direction);
                    parentTable.FromTable.OrderBy.Add(ordC);
                }
                parentTable.FromTable.OrderBy.Add(outerOrdering);

                IElement rankingFunction = null;
                // Rank is chosen only when there are exactly seven parameters and the seventh is a
                // boolean true. For example, six parameters, or a false seventh parameter, give
                // DenseRank.
                if (numericFunction.Parameters.Count == 7 && numericFunction.Parameters[6] is bool && (bool)numericFunction.Parameters[6])
                {
                    rankingFunction = this.ElementFactory.CreateElement("Rank");
                }
                else
                {
                    rankingFunction = this.ElementFactory.CreateElement("DenseRank");
                }

                // The partition slot is filled only when partitions exist, leaving the element's
                // default for an unpartitioned ranking.
                if (innerPartitions.Count > 0)
                {
                    rankingFunction.Parameters[0].Value = innerPartitions;
                }
                rankingFunction.Parameters[1].Value = innerOrderingExpression;

                return rankingFunction;

            }
            else if (numericFunction.Type == NumericFunctionType.RunningAggregation)
            {
                // RunningAggregation uses the same layout as Rank, plus [2] ranking columns and
                // [6] the ColumnAggregation to apply.
                ISqlTable table = (ISqlTable)numericFunction.Parameters[0]; // IMaterializedList (for materialization).
                ISqlTable parentTable = info.Table;

                ISqlColumnCollection partitionByColumns = (ISqlColumnCollection)numericFunction.Parameters[1];
                ISqlColumnCollection rankingByColumns = (ISqlColumnCollection)numericFunction.Parameters[2];
                OrderByColumn innerOrdering = (OrderByColumn)numericFunction.Parameters[3];

                ISqlColumnCollection outerPartitioning = (ISqlColumnCollection)numericFunction.Parameters[4];
                OrderByColumn outerOrdering = (OrderByColumn)numericFunction.Parameters[5];

                ColumnAggregation aggregation = (ColumnAggregation)numericFunction.Parameters[6];

                SqlElementsCollection rankingBycols = GetRankingElements(rankingByColumns);

                SqlElementsCollection partitionElements = GetPartitionElements(partitionByColumns);

                // The inner ordering's column becomes the ordering parameter of the running
                // aggregate.
                IElement partitionByColumnsExpression = this.ColumnTranslator(innerOrdering.Column, false, new TranslationInfo());

                // ORDER BY entries are added to the parent and its FROM table exactly as in the
                // Rank branch.
                for (int i = 0; i < partitionByColumns.Count; i++)
                {
                    SqlColumn col = (SqlColumn)partitionByColumns[i];
                    OrderByColumn ordC = new OrderByColumn(col, innerOrdering.Direction);
                    parentTable.OrderBy.Add(ordC);
                }
                parentTable.OrderBy.Add(innerOrdering);

                for (int i = 0; i < outerPartitioning.Count; i++)
                {
                    SqlColumn col = (SqlColumn)outerPartitioning[i];
                    OrderByColumn ordC = new OrderByColumn(col, innerOrdering.Direction);
                    parentTable.FromTable.OrderBy.Add(ordC);
                }
                parentTable.FromTable.OrderBy.Add(outerOrdering);

                // The aggregation kind from parameter 6 selects the running-aggregate element.
                IElement aggFun = this.RunningAggregationTypeTranslator(aggregation);

                if (partitionElements.Count > 0)
                {
                    aggFun.Parameters[0].Value = partitionElements;
                }
                aggFun.Parameters[1].Value = partitionByColumnsExpression;

                return aggFun;

            }
            else
            {
                return base.NumericFunctionTranslator(numericFunction, info);
            }
        }

        /// <summary>
        /// With no union tables, the base select is returned unchanged. Otherwise the base select
        /// comes first, followed by each union table translated from nesting level 0.
        /// </summary>
        protected override IElement UnionWithTranslator(ISqlTable sqlTable, IElement baseTableSelect)
        {
            List<ISqlTable> unionTable = sqlTable.UnionWith;
            if (unionTable.Count == 0)
            {
                return baseTableSelect;
            }

            AccumelatedUnion accumelatedUnion = new AccumelatedUnion(this.SqlType);

            accumelatedUnion.Add(baseTableSelect);

            for (int i = 0; i < unionTable.Count; i++)
            {
                IElement tableElement = CreateSqlTableScriptElements(unionTable[i], 0);

                // A union member is materialized only when it is a select whose structured table
                // is named "TempTable" and optimizations are on. Other members are added as
                // translated.
                if ((tableElement is ISelect && ((ISelect)tableElement).SructedTableName.Name != null) && ((ISelect)tableElement).SructedTableName.Name.Equals("TempTable") && this.useOptimizations)
                {
                    // Union temporary tables use the prefix "UNIONTemp" plus a dash-free GUID.
                    string name = "UNIONTemp" + Guid.NewGuid().ToString().Replace("-", "");
                    SqlElementsCollection columnDefCollection = new SqlElementsCollection();
                    ((SqlElementsCollection)columnDefCollection).Delimiter = ", ";

                    // Column definitions come from the union table's FromTable columns, so that
                    // FromTable must be present.
                    for (int j = 0; j < unionTable[i].FromTable.Columns.Count; j++)
                    {
                        IElement varCol = this.ElementFactory.CreateElement("TableVarColumn");
                        varCol.Tags[0].Value = "[" + GetElementName(unionTable[i].FromTable.Columns[j].Alias) + "]";
                        varCol.Tags[2].Value = "NUMBER COLLATE NOCASE";
                        columnDefCollection.Add(varCol);
                    }

                    IElement createTable = this.ElementFactory.CreateElement("CreateTempTableWithDefinition");
                    createTable.Tags[0].Value = name;
                    createTable.Parameters[0].Value = columnDefCollection;
                    createTable.Parameters[1].Value = ((ISelect)tableElement).SructedTableName.Parameters[0].Value;
                    this.preStatments.Add(createTable);

                    IElement tableWithName = this.ElementFactory.CreateElement("TableWithName");
                    tableWithName.Tags[0].Value = name;
                    tableWithName.Tags[1].Value = ((ISelect)tableElement).SructedTableName.Parameters[1].Value.StringValue();

                    ((ISelect)tableElement).SructedTableName = tableWithName;
                    // The member keeps its select but now reads from the named temporary table,
                    // whose CREATE has already been queued.
                    accumelatedUnion.Add(tableElement);
                }
                else
                {
                    accumelatedUnion.Add(tableElement);
                }
            }


            return accumelatedUnion;
        }

        /// <summary>
        /// Max and Min inputs are wrapped in CaseNotNull before the base aggregation, so the
        /// aggregate is applied to the wrapped expression.
        /// </summary>
        protected override IElement ColumnAggregationTranslator(ISqlColumn sqlColumn, IElement column)
        {
            if (sqlColumn.Aggregation == ColumnAggregation.Max || sqlColumn.Aggregation == ColumnAggregation.Min)
            {
                IElement nullToZero = this.ElementFactory.CreateElement("CaseNotNull");
                nullToZero.Parameters[0].Value = column;
                column = nullToZero;
            }
            return base.ColumnAggregationTranslator(sqlColumn, column);
        }


        #endregion

        #region Overrides

        /// <summary>
        /// Returns a fixed single-quoted literal used as a null marker. DateTimeFunctionTranslator
        /// writes it through COALESCE and ColumnNullTranslator compares against it; both call this
        /// method, so they stay in agreement.
        /// </summary>
        protected override string GetNullValue()
        {
            return "'" + "A56A9FC261A143a48F6019F602ABF409" + "'";
        }

        protected override string GetDateTimeValue(DateTime dt)
        {
            // Years before 1900 are raised to 1900, keeping month, day and time. Sub-second
            // precision is dropped on that path. A 29 February in such a year becomes 28
            // February, since 1900 is not a leap year.
            dt = Helpers.RaiseTo1900(dt);
            string dateTimeString;
            // The lookup uses the adjusted value's ticks. DateTimes with equal ticks but different
            // Kind therefore share one cached string.
            if (!this.dateTimeStrings.TryGetValue(dt.Ticks, out dateTimeString))
            {
                System.Globalization.CultureInfo culture =
           new System.Globalization.CultureInfo("en-GB");
                // The "u" format yields "yyyy-MM-dd HH:mm:ssZ". The trailing Z is trimmed and the
                // result single-quoted, giving 'yyyy-MM-dd HH:mm:ss' with no fractional seconds.
                dateTimeString = "'" + dt.ToString("u",culture).TrimEnd(new char[] { 'Z' }) + "'";
                this.dateTimeStrings.Add(dt.Ticks, dateTimeString);
            }
            return dateTimeString;
        }


        protected override string GetNumericWithFloatingPointValue(decimal decimalValue, int numericSacle)
        {
            string decimalString;
            if (!this.decimalStrings.TryGetValue(decimalValue, out decimalString))
            {
                System.Globalization.CultureInfo culture =
         new System.Globalization.CultureInfo("en-GB");
                // Formatting with the en-GB culture gives a '.' decimal separator regardless of
                // the current thread culture. The result is not quoted, so it renders as a numeric
                // literal.
                decimalString = decimalValue.ToString(culture);
                this.decimalStrings.Add(decimalValue,decimalString);
            }
            return decimalString;
        }

        protected override string GetNumericWithFloatingPointValue(double doubleValue)
        {
            string doubleString;
            if (!this.doubleStrings.TryGetValue(doubleValue, out doubleString))
            {
                System.Globalization.CultureInfo culture =
        new System.Globalization.CultureInfo("en-GB");
                // Uses the default format with the en-GB culture, giving '.' as the separator; the
                // result is left unquoted.
                doubleString = doubleValue.ToString(culture);
                this.doubleStrings.Add(doubleValue, doubleString);
            }
            return doubleString;
        }

        protected override string GetStringValue(string str)
        {
            string translatedString;
            if (!this.stringStrings.TryGetValue(str, out translatedString))
            {
                // Single quotes are doubled and the result wrapped in quotes, so it's becomes
                // 'it''s'. A null str throws from the dictionary lookup.
                translatedString = "'" + str.Replace("'", "''") + "'";
                this.stringStrings.Add(str, translatedString);
            }
            return translatedString;
        }
        #endregion

        #region Helpers

        private SqlElementsCollection GetPartitionElements(ISqlColumnCollection partitionByColumns)
        {
            // Partition columns are translated without aliases and with a fresh TranslationInfo,
            // then joined with ", " for use inside a window clause.
            ElementCollection partitionBycolumnsElements = this.ColumnCollectionTranslator(partitionByColumns, false, new TranslationInfo());

            SqlElementsCollection partitions = new SqlElementsCollection(partitionBycolumnsElements);
            partitions.Delimiter = ", ";
            return partitions;
        }

        private SqlElementsCollection GetRankingElements(ISqlColumnCollection rankingByColumns)
        {
            // Same translation as GetPartitionElements, applied to ranking columns.
            ElementCollection partitionBycolumnsElements = this.ColumnCollectionTranslator(rankingByColumns, false, new TranslationInfo());

            SqlElementsCollection partitions = new SqlElementsCollection(partitionBycolumnsElements);
            partitions.Delimiter = ", ";
            return partitions;
        }
        #endregion

        #region Statics

        /// <summary>
        /// This is a helper function to create an instance of SQLiteScriptGenerator and trasnlate an sqlTable to SQLite.
        /// </summary>
        /// <param name="sqlTable">The SqlTable to translate.</param>
        /// <returns>A SQLite Translation.</returns>
        static public string TranslateSqlTable(ISqlTable sqlTable)
        {
            // A new generator per call keeps caches, time-level maps and pre-statements from
            // carrying over between scripts. Optimizations stay on.
            SQLiteScriptGenerator sgs = new SQLiteScriptGenerator();
            return sgs.GenerateScript(sqlTable);
        }

        /// <summary>
        /// This is a helper function to create an instance of SQLiteScriptGenerator and trasnlate an sqlTable to SQLite, without the optimizations.
        /// </summary>
        /// <param name="sqlTable">The SqlTable to translate.</param>
        /// <returns>A SQLite Translation.</returns>
        static public string TranslateSqlTableNonOptimized(ISqlTable sqlTable)
        {
            SQLiteScriptGenerator sgs = new SQLiteScriptGenerator();
            // The flag must be cleared before GenerateScript, since every materialization decision
            // reads it during translation.
            sgs.useOptimizations = false;
            return sgs.GenerateScript(sqlTable);
        }

        #endregion
        #endregion
    }
}
