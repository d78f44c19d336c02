using System;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    /// <summary>
    /// This class represents columns in the SELECT clause of the internal
    /// SQL query.
    /// </summary>
    public class SqlColumn : Expression, ISqlColumn, INumericExpression, IExpression, IDictionaryElement
    {
        #region Fields

        private string name;
        private string alias;
        private string key;
        private string tableName;
        private string expression;
        private bool isCurrent;
        private bool isConstant;
        private bool isDistinct;
        private bool fromCalculation;
        private bool mustBeNull;
        private object constantValue;
        private object valueIfNull;
        private int evaluationIndex;
        private SqlTable table;
        private SqlTable dimensionFilter;
        private ColumnAggregation aggregation;
        private ColumnType type;
        private ILevel level;
        private IMember measure;
        private INumericExpression numericExpression;
        private INumericExpression numericExpression2;
        private List<DateTimeModifier> dateTimeModifiers;

        #endregion

        #region Static Methods

        /// <summary>
        /// Each null or constant column gets a GUID name, so two such columns never share a name or
        /// key; the empty table gives them no qualifier since TableName is reset to null.
        /// </summary>
        internal static SqlColumn GetNullColumn (ILevel level)
        {
            return new SqlColumn (Guid.NewGuid ().ToString (), new SqlTable (string.Empty, string.Empty, null),
                                  level)
            {IsConstant = true, ConstantValue = null, TableName = null};
        }

        internal static SqlColumn GetConstantColumn (ILevel level, object constValue)
        {
            return new SqlColumn (Guid.NewGuid ().ToString (), new SqlTable (string.Empty, string.Empty, null),
                                  level)
            {IsConstant = true, ConstantValue = constValue, TableName = null};
        }

        internal static SqlColumn GetConstantMemberColumn (IMember member)
        {
            if (member == null) {
                throw new ArgumentNullException ("member");
            }

            // Dirty hack to handle unknown/NA members
            if ((member.Name == "B05AF705BB8D449bB44528D7B791A699") || (member.Name == "A56A9FC261A143a48F6019F602ABF409")) {
                // The parent dimension is a hard-coded dimension and for these, there is only one level.
                return GetNullColumn (member.ParentDimension.LastLevel);
            }
            // Time dimensions are handled first: members with date/time info become a timestamp
            // built from constant parts, others are parsed as integers like numeric dimensions.
            if (member.ParentDimension is ITimeDimension) {
                if ((member.ParentDimension as ITimeDimension).HasDateTimeMembers) {
                    SqlColumnCollection levelColumns = new SqlColumnCollection ();
                    // note that we can't start at zero because the first level is special.
                    for (int i = 1; i < member.ParentDimension.Levels.Count; ++i) {
                        // The null column is created with the last level and then switched to the
                        // current level, so GetNullColumn's constant setup is reused.
                        SqlColumn nullColumn = SqlColumn.GetNullColumn (member.ParentDimension.LastLevel);
                        nullColumn.Level = member.ParentDimension.Levels[i];
                        // we've set the constant value to null, so convert it to constant
                        nullColumn.IsConstant = true;
                        if (nullColumn.Level.LevelType == LevelTypes.Time_Years) {
                            nullColumn.ConstantValue = member.DateTimeInfo.Year;
                        } else if (nullColumn.Level.LevelType == LevelTypes.Time_Quarters) {
                            nullColumn.ConstantValue = member.DateTimeInfo.Quarter;
                        } else if (nullColumn.Level.LevelType == LevelTypes.Time_Months) {
                            nullColumn.ConstantValue = member.DateTimeInfo.Month;
                        } else if (nullColumn.Level.LevelType == LevelTypes.Time_Days) {
                            nullColumn.ConstantValue = member.DateTimeInfo.Day;
                        }
                        levelColumns.Add (nullColumn);
                    }
                    // May return null when the dimension has no years level, because
                    // GetTimeStampColumn returns null without one.
                    return GetTimeStampColumn (levelColumns);
                } else {
                    // Convert.ToInt32 throws FormatException if the member name is not an integer
                    // string.
                    return GetConstantColumn (member.ParentDimension.LastLevel, Convert.ToInt32 (member.Name));
                }
            }
            if (member.ParentDimension.IsNumeric == true) {
                return GetConstantColumn (member.ParentDimension.LastLevel, Convert.ToInt32 (member.Name));
            } else {
                // Non-numeric members are written as their name, which the constant rules treat as
                // a string literal.
                return GetConstantColumn (member.ParentDimension.LastLevel, member.Name);
            }
        }

        internal static SqlColumn GetConstantColumn (ILevel level, MemberDateTime dateTime)
        {
            if (level == null) {
                throw new ArgumentNullException ("level");
            }
            if (dateTime == null) {
                throw new ArgumentNullException ("dateTime");
            }

            if (level.LevelType == LevelTypes.Time_Years) {
                return GetConstantColumn (level, dateTime.Year);
            } else if (level.LevelType == LevelTypes.Time_Quarters) {
                return GetConstantColumn (level, dateTime.Quarter);
            } else if (level.LevelType == LevelTypes.Time_Months) {
                return GetConstantColumn (level, dateTime.Month);
            } else if (level.LevelType == LevelTypes.Time_Days) {
                return GetConstantColumn (level, dateTime.Day);
            } else if (level.LevelType == LevelTypes.Time_Hours) {
                return GetConstantColumn (level, dateTime.Hour);
            } else if (level.LevelType == LevelTypes.Time_Minutes) {
                return GetConstantColumn (level, dateTime.Minute);
            } else if (level.LevelType == LevelTypes.Time_Seconds) {
                return GetConstantColumn (level, dateTime.Second);
            } else {
                throw new ArgumentException ("Unexpected time level: " + level.LevelType);
            }
        }

        internal static SqlColumn GetLevelColumn (ILevel level)
        {
            if (level == null) {
                throw new ArgumentNullException ("level");
            }

            // the name of the column is just the ID of the base column from the parent dimension,
            // (eg. Dim1, etc.) and the table is null.
            SqlColumn retVal = new SqlColumn (level.ParentDimension.BaseColumn, null, level);
            retVal.TableName = null;

            if (level.ParentDimension.DimensionTable != null) {
                retVal.Name = level.ParentDimension.DimensionTable.ValueColumn;
            } else if (level.ParentDimension.DimensionFields.Count > 0) {
                retVal.Name = level.ParentDimension.DimensionFields[0].FieldName;
            }

            // A dedicated time-part column already holds the part as a number, so the column stays
            // Decimals; without it the column is typed by time part so the part is extracted from
            // the base value.
            if (level.LevelType == LevelTypes.Time_Years) {
                if ((level.ParentDimension.DimensionTable != null) &&
                    (level.ParentDimension.DimensionTable.YearsColumn != null)) {
                    retVal.Name = level.ParentDimension.DimensionTable.YearsColumn;
                    retVal.Type = ColumnType.Decimals;
                } else {
                    retVal.Type = ColumnType.Years;
                }
            } else if (level.LevelType == LevelTypes.Time_Quarters) {
                if ((level.ParentDimension.DimensionTable != null) &&
                    (level.ParentDimension.DimensionTable.QuarterColumn != null)) {
                    retVal.Name = level.ParentDimension.DimensionTable.QuarterColumn;
                    retVal.Type = ColumnType.Decimals;
                } else {
                    retVal.Type = ColumnType.Quarters;
                }
            } else if (level.LevelType == LevelTypes.Time_Months) {
                if ((level.ParentDimension.DimensionTable != null) &&
                    (level.ParentDimension.DimensionTable.MonthColumn != null)) {
                    retVal.Name = level.ParentDimension.DimensionTable.MonthColumn;
                    retVal.Type = ColumnType.Decimals;
                } else {
                    retVal.Type = ColumnType.Months;
                }
            } else if (level.LevelType == LevelTypes.Time_Days) {
                if ((level.ParentDimension.DimensionTable != null) &&
                    (level.ParentDimension.DimensionTable.DayColumn != null)) {
                    retVal.Name = level.ParentDimension.DimensionTable.DayColumn;
                    retVal.Type = ColumnType.Decimals;
                } else {
                    retVal.Type = ColumnType.Days;
                }
            } else if (level.LevelType == LevelTypes.Time_Hours) {
                if ((level.ParentDimension.DimensionTable != null) &&
                    (level.ParentDimension.DimensionTable.HourColumn != null)) {
                    retVal.Name = level.ParentDimension.DimensionTable.HourColumn;
                    retVal.Type = ColumnType.Decimals;
                } else {
                    retVal.Type = ColumnType.Hours;
                }
            } else if (level.LevelType == LevelTypes.Time_Weeks) {
                if ((level.ParentDimension.DimensionTable != null) &&
                    (level.ParentDimension.DimensionTable.WeekOfYear != null)) {
                    retVal.Name = level.ParentDimension.DimensionTable.WeekOfYear;
                    retVal.Type = ColumnType.Decimals;
                } else {
                    retVal.Type = ColumnType.Weeks;
                }
            } else if (level.LevelType == LevelTypes.Time_DaysOfWeek) {
                if ((level.ParentDimension.DimensionTable != null) &&
                    (level.ParentDimension.DimensionTable.DayOfWeekColumn != null)) {
                    retVal.Name = level.ParentDimension.DimensionTable.DayOfWeekColumn;
                    retVal.Type = ColumnType.Decimals;
                } else {
                    retVal.Type = ColumnType.DaysOfWeek;
                }
            }

            // A fresh key per call, so repeated calls for the same level yield columns with
            // distinct keys.
            retVal.key = Guid.NewGuid ().ToString ();
            return retVal;
        }

        internal static SqlColumn GetLevelColumn (SqlColumn baseColumn, ILevel level)
        {
            // This overload keeps the base column's name and forces the time-part type even when
            // the dimension table has a dedicated part column; the key is the level's unique ID,
            // so columns for the same level share a key.
            SqlColumn retVal = GetLevelColumn (level);
            retVal.Name = baseColumn.Name;
            retVal.Key = level.UniqueID;
            retVal.Alias = Helpers.GetQualifiedName (level.UniqueID);

            if (level.LevelType == LevelTypes.Time_Years) {
                retVal.Type = ColumnType.Years;
            } else if (level.LevelType == LevelTypes.Time_Quarters) {
                retVal.Type = ColumnType.Quarters;
            } else if (level.LevelType == LevelTypes.Time_Months) {
                retVal.Type = ColumnType.Months;
            } else if (level.LevelType == LevelTypes.Time_Days) {
                retVal.Type = ColumnType.Days;
            } else if (retVal.Level.LevelType == LevelTypes.Time_DaysOfWeek) {
                retVal.Type = ColumnType.DaysOfWeek;
            } else if (retVal.Level.LevelType == LevelTypes.Time_Weeks) {
                retVal.Type = ColumnType.Weeks;
            } else if (retVal.Level.LevelType == LevelTypes.Time_Hours) {
                retVal.Type = ColumnType.Hours;
            }

            return retVal;
        }

        internal static SqlColumn GetDateTimeColumn (ILevel level)
        {
            // the name of the column is just the ID of the base column from the parent dimension,
            // (eg. Dim1, etc.) and the table is null.

            string tableName;
            string schemaName;

            // The table comes from the table schema when present, else from the data source's
            // physical name with no schema.
            if (level.ParentDataSource.TableSchema != null) {
                tableName = level.ParentDataSource.TableSchema.TableName;
                schemaName = level.ParentDataSource.TableSchema.SchemaName;
            } else {
                tableName = level.ParentDataSource.PhysicalName;
                schemaName = null;
            }

            SqlTable table = new SqlTable (tableName, schemaName);

            SqlColumn retVal = new SqlColumn(level.ParentDimension.BaseColumn, table, level);

            retVal.Key = Guid.NewGuid ().ToString ();
            retVal.Alias = Helpers.GetQualifiedName (retVal.key);
            // TableName is cleared even though Table is set, so the column is written without a
            // qualifier.
            retVal.TableName = null;

            // for datetimes, we just need the date and time parts.
            if (level.LevelType == LevelTypes.Time_Years) {
                retVal.Type = ColumnType.Years;
            } else if (level.LevelType == LevelTypes.Time_Quarters) {
                retVal.Type = ColumnType.Quarters;
            } else if (level.LevelType == LevelTypes.Time_Months) {
                retVal.Type = ColumnType.Months;
            } else if (level.LevelType == LevelTypes.Time_Days) {
                retVal.Type = ColumnType.Days;
            } else if (level.LevelType == LevelTypes.Time_Hours) {
                retVal.Type = ColumnType.Hours;
            } else if (level.LevelType == LevelTypes.Time_Minutes) {
                retVal.Type = ColumnType.Minutes;
            } else if (level.LevelType == LevelTypes.Time_Seconds) {
                retVal.Type = ColumnType.Seconds;
            } else {
                // Weeks and days of week are rejected here, unlike in GetLevelColumn.
                throw new InvalidOperationException ("Unexpected level type: " + level.LevelType);
            }
            return retVal;
        }

        internal static bool Compare (ISqlColumn column1, ISqlColumn column2)
        {
            if (column1 == null) {
                throw new ArgumentNullException ("column1");
            }
            if (column2 == null) {
                throw new ArgumentNullException ("column2");
            }

            // Columns match on type, name and table name only; alias, key, level and constant
            // value are ignored.
            if (column1.Type != column2.Type) {
                return false;
            }

            if (column1.Name != column2.Name) {
                return false;
            }

            // column2 is allowed to have a null table if column1 has an empty string for the table name
            if ((column1.TableName == string.Empty && column2.TableName == null) ||
                (column1.TableName == null && column2.TableName == string.Empty)) {
                return true;
            }

            if (column1.TableName != column2.TableName) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// This is short-hand for creating a column with the Provider_Datetime function, where the parameters
        /// are the columns, and the column object to return is the timestamp itself.
        /// </summary>
        /// <param name="levelColumns">The columns of the time levels.</param>
        /// <returns>The timestamp column, or null if there is no year level.</returns>
        public static SqlColumn GetTimeStampColumn (SqlColumnCollection levelColumns)
        {
            // Parameters are added in a fixed order (year, month-like part, day, hour, minute,
            // second), so every branch below must add exactly one parameter per position or the
            // later parts shift into the wrong slots.
            DateTimeFunction function = new DateTimeFunction (DateTimeFunctionType.CreateFromLevels);

            // if there is no year level, then we don't have anything to return, so return null.
            SqlColumn yearColumn = levelColumns.FindByLevelType (LevelTypes.Time_Years);
            // A timestamp needs a year; without one the caller gets null rather than a column, so
            // callers must handle a null result.
            if (yearColumn == null) {
                return null;
            }

            ILevel level = yearColumn.level;
            // The direct cast throws InvalidCastException if the year column's level is not an
            // ILevelExpression; the "as" then yields null if the dimension is not a time
            // dimension, and dim.Levels below would then throw.
            ITimeDimension dim = ((ILevelExpression)yearColumn.Level).ParentDimension as ITimeDimension;

            // the years are always retrieved.
            function.Parameters.Add (yearColumn);

            // With exactly two level columns the second one is taken by position, whatever its
            // level type, and turned into the month-like parameter through an arithmetic
            // expression instead of a month lookup.
            if (levelColumns.Count == 2) {
                // the month is derived from the second level column
                SqlColumn secondDatePart = levelColumns.Last;
                if (secondDatePart != null) {
                    // note that we can't add the levels, because we want them to be ignored in the query.
                    SqlColumn secondLevel = new SqlColumn (secondDatePart.Name, null, secondDatePart.Level);
                    secondLevel.TableName = secondDatePart.TableName;
                    // The constants take the year level only as their nominal level; the numbers
                    // are what end up in the expression.
                    SqlColumn one = GetConstantColumn (level, 2);
                    SqlColumn three = GetConstantColumn (level, 3);

                    // Both operators are parenthesised so the generated SQL keeps this grouping
                    // regardless of how the surrounding expression is written.
                    BinaryNumericOperator firstExpression =
                        new BinaryNumericOperator (NumericOperator.Multiply, secondDatePart, three);
                    firstExpression.InParentheses = true;
                    BinaryNumericOperator expression =
                        new BinaryNumericOperator (NumericOperator.Minus, one, firstExpression);
                    expression.InParentheses = true;
                    secondLevel.NumericExpression = expression;

                    function.Parameters.Add (secondLevel);
                } else {
                    // Unreachable while Count is 2 unless the collection's Last can be null; it
                    // keeps the month position filled with 1.
                    function.Parameters.Add (GetConstantColumn (level, 1));
                }
            } else {
                // the month, or 1 if there is no month level
                SqlColumn monthColumn = levelColumns.FindByLevelType (LevelTypes.Time_Months);
                if (monthColumn != null) {
                    function.Parameters.Add (monthColumn);
                } else {
                    // Without a month level the timestamp falls on the first month, e.g. a
                    // year-only collection for 2015 yields year 2015, month 1, day 1, 00:00:00.
                    function.Parameters.Add (GetConstantColumn (level, 1));
                }
            }

            // the day, or 1 if there is no day level
            SqlColumn dayColumn = levelColumns.FindByLevelType (LevelTypes.Time_Days);
            if (dayColumn != null) {
                function.Parameters.Add (dayColumn);
            } else {
                function.Parameters.Add (GetConstantColumn (level, 1));
            }

            // the hour, or 0 if there is no hour level
            SqlColumn hourColumn = levelColumns.FindByLevelType (LevelTypes.Time_Hours);
            if (hourColumn != null) {
                function.Parameters.Add (hourColumn);
            } else {
                // Missing time-of-day parts default to 0, unlike the date parts, which default to
                // 1.
                function.Parameters.Add (GetConstantColumn (level, 0));
            }

            SqlColumn minuteColumn = levelColumns.FindByLevelType (LevelTypes.Time_Minutes);
            if (minuteColumn != null) {
                function.Parameters.Add (minuteColumn);
            } else {
                function.Parameters.Add (GetConstantColumn (level, 0));
            }

            SqlColumn secondColumn = levelColumns.FindByLevelType (LevelTypes.Time_Seconds);
            if (secondColumn != null) {
                function.Parameters.Add (secondColumn);
            } else {
                function.Parameters.Add (GetConstantColumn (level, 0));
            }

            // The timestamp column is named with a fresh qualified GUID so it never collides with
            // another column, and it is tied to the first level of the time dimension.
            SqlColumn retVal = new SqlColumn (Helpers.GetQualifiedName (Guid.NewGuid ().ToString ()), null, dim.Levels[0]);
            retVal.NumericExpression = function;
            return retVal;
        }
        #endregion

        #region Constructors

        /// <summary>
        /// This creates a new a new column in the SELECT clause, initializing the column
        /// with the name and table name.
        /// </summary>
        /// <param name="name">The name of the column</param>
        /// <param name="table">The qualifier for the column</param>
        /// <param name="level">The level whose data is found in this column</param>
        public SqlColumn (string name, SqlTable table, ILevel level)
        {
            // The name also becomes the default alias and key, so a null name is rejected up
            // front.
            if (name == null) {
                throw new ArgumentNullException ("name");
            }
            this.name = name;
            this.alias = name;
            this.level = level;
            this.isConstant = false;
            this.valueIfNull = null;
            this.expression = null;
            this.table = table;
            this.isCurrent = true;
            // int.MinValue marks an evaluation index that has not been assigned.
            this.evaluationIndex = int.MinValue;
            this.aggregation = ColumnAggregation.None;
            // New columns default to Decimals, which IsTimeColumn treats as not time data.
            this.type = ColumnType.Decimals;
            this.isConstant = false;
            this.fromCalculation = false;
            this.constantValue = null;
            this.key = name;
            this.numericExpression = null;
            this.numericExpression2 = null;
            this.dimensionFilter = null;
            this.dateTimeModifiers = new List<DateTimeModifier> ();
            // Without a table the table name stays null until set explicitly.
            if (table != null) {
                this.tableName = table.Name;
            }
        }

        public SqlColumn (string name, SqlTable table)
            : this (name, table, (ILevel)null)
        {
        }

        /// <summary>
        /// A column qualified only by a table name, with no table object behind it.
        /// </summary>
        public SqlColumn (string name, string tableName)
            : this (name, (SqlTable)null, (ILevel)null)
        {
            this.tableName = tableName;
        }

        public SqlColumn (string name, SqlTable table, ILevel level, ColumnType columnType)
            : this (name, table, level)
        {
            this.Type = columnType;
        }

        public SqlColumn (string name, string tableName, SqlTable table, ILevel level)
            : this (name, table, level)
        {
            // This overload lets the table name differ from the table's own name.
            if (tableName == null) {
                throw new ArgumentNullException ("tableName");
            }
            this.tableName = tableName;
        }
        public SqlColumn (string name, SqlTable table, ILevel level, IMember measure)
            : this (name, table, level)
        {
            this.measure = measure;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Clones the column with a possibly different table qualifier.
        /// If null is given, it creates a new column identical to the
        /// cloned column except table is set to null, and the query will
        /// therefore reference no table, this is useful when, for example,
        /// doing a PivotToColumns operation, which does not work on a subselect.
        /// </summary>
        /// <param name="table">The table whose name qualifies the cloned column.</param>
        /// <returns>The cloned column.</returns>
        public SqlColumn Clone ()
        {
            return this.Clone (null);
        }

        public SqlColumn Clone (SqlTable table)
        {
            // The table argument only changes the table name; the Table reference is always copied
            // from this column.
            SqlColumn retVal = new SqlColumn (this.name, null, this.level, this.measure);
            retVal.table = this.table;
            if (table != null) {
                retVal.tableName = table.Name;
            } else {
                retVal.tableName = this.tableName;
            }
            retVal.alias = this.alias;
            retVal.aggregation = this.aggregation;
            retVal.constantValue = this.constantValue;
            retVal.isConstant = this.isConstant;
            retVal.valueIfNull = this.valueIfNull;
            retVal.isCurrent = this.isCurrent;
            retVal.fromCalculation = this.fromCalculation;
            retVal.type = this.type;
            // Expressions are cloned so changing the clone's expressions leaves the source
            // untouched, while measure and the modifier entries are shared by reference in a new
            // list.
            if (this.numericExpression != null) {
                retVal.numericExpression = this.numericExpression.Clone ();
            }
            if (this.numericExpression2 != null) {
                retVal.numericExpression2 = this.numericExpression2.Clone ();
            }
            retVal.key = this.key;
            retVal.measure = this.measure;
            retVal.expression = this.expression;
            for (int i = 0; i < this.DateTimeModifiers.Count; ++i) {
                retVal.dateTimeModifiers.Add (this.dateTimeModifiers[i]);
            }
            return retVal;
        }

        /// <summary>
        /// Adjusts the column to the metadata type associated with the level.
        /// Generally, to prevent problems, the column type should match the
        /// metadata type, unless we are dealing with rollup which changes
        /// time to dates.
        /// </summary>
        /// <param name="levelType">The type of the level.</param>
        public void ApplyLevelType (LevelTypes levelType)
        {
            // Level types without a matching time part, such as minutes or seconds, leave the type
            // unchanged.
            if (levelType == LevelTypes.Time_Years) {
                this.Type = ColumnType.Years;
            } else if (levelType == LevelTypes.Time_Quarters) {
                this.Type = ColumnType.Quarters;
            } else if (levelType == LevelTypes.Time_Months) {
                this.Type = ColumnType.Months;
            } else if (levelType == LevelTypes.Time_Days) {
                this.Type = ColumnType.Days;
            } else if (levelType == LevelTypes.Time_Hours) {
                this.Type = ColumnType.Hours;
            } else if (levelType == LevelTypes.Time_Weeks) {
                this.Type = ColumnType.Weeks;
            } else if (levelType == LevelTypes.Time_DaysOfWeek) {
                this.Type = ColumnType.DaysOfWeek;
            }
        }
        #endregion

        /// <summary>
        /// The column name.
        /// </summary>
        public string Name {
            get { return name; }
            internal set { name = value; }
        }

        /// <summary>
        /// The column qualifier (table name/alias of the table) that this column belongs to.
        /// </summary>
        public string TableName {
            get { return tableName; }
            internal set { tableName = value; }
        }

        /// <summary>
        /// The column alias.
        /// </summary>
        public string Alias {
            get { return alias; }
            internal set { alias = value; }
        }

        /// <summary>
        /// If this column is for a calculation, then this is the expression that
        /// is written into the query verbatim instead of the column name.
        /// </summary>
        public string Expression {
            get { return expression; }
            set { expression = value; }
        }

        /// <summary>
        /// The table that this column references.
        /// </summary>
        public SqlTable Table {
            get { return table; }
            internal set { table = value; }
        }

        /// <summary>
        /// In the case of calculations, this is a table for the global filter evaluation time dimension.
        /// </summary>
        public SqlTable DimensionFilter {
            get { return dimensionFilter; }
            set { dimensionFilter = value; }
        }

        /// <summary>
        /// The column aggregation (average, min, max, etc.)
        /// </summary>
        public ColumnAggregation Aggregation {
            get { return aggregation; }
            internal set { aggregation = value; }
        }

        /// <summary>
        /// The column type (years, decimals, integers, etc.)
        /// </summary>
        public ColumnType Type {
            get { return type; }
            internal set { type = value; }
        }

        /// <summary>
        /// Whether this column is a constant.
        /// If a column is constant, then it is the ISqlColumn.ConstantValue
        /// that is written into the select clause.  That constant value could
        /// be a column name or any number or string (a string is assumed to
        /// be a literal).
        /// </summary>
        public bool IsConstant {
            get { return isConstant; }
            set { isConstant = value; }
        }

        /// <summary>
        /// Whether this column represents a distinct key column (for time this
        /// is often used to create a distinctized key of all the date parts.
        /// </summary>
        public bool IsDistinct {
            get { return isDistinct; }
            internal set { isDistinct = value; }
        }

        /// <summary>
        /// Whether this column represents data from a time dimension.
        /// </summary>
        public bool IsTimeColumn {
            get {
                // Weeks and days of week are not counted as time columns here, even though other
                // code gives them their own column types.
                return  (this.Type == ColumnType.Years)
                     || (this.Type == ColumnType.Quarters)
                     || (this.Type == ColumnType.Months)
                     || (this.Type == ColumnType.Days)
                     || (this.Type == ColumnType.Hours)
                     || (this.Type == ColumnType.Minutes)
                     || (this.Type == ColumnType.Seconds);
            }
        }

        /// <summary>
        /// Whether a time dimension column refers to the current_date/current_time columns..
        /// </summary>
        public bool IsCurrentColumn {
            get { return isCurrent; }
            set { isCurrent = value; }
        }

        /// <summary>
        /// Whether we should show as null, used for future periods in trend lines.
        /// </summary>
        public bool MustBeNull {
            get { return mustBeNull; }
            set { mustBeNull = value; }
        }

        /// <summary>
        /// In the context of calculations, this is the index of the expression that is in
        /// the results.
        /// </summary>
        public int EvaluationIndex {
            get { return evaluationIndex; }
            internal set { evaluationIndex = value; }
        }

        /// <summary>
        /// Whether this column was created in the context of a calculation.
        /// </summary>
        public bool FromCalculation {
            get { return fromCalculation; }
            internal set { fromCalculation = value; }
        }

        /// <summary>
        /// If this column is constant, this is the value that is written into the select clause.
        /// This could be a column name or any number or string (a string is assumed to be a literal).
        /// </summary>
        public object ConstantValue {
            get { return constantValue; }
            set { constantValue = value; }
        }

        /// <summary>
        /// An arithmetic expression that this column represents.
        /// </summary>
        public INumericExpression NumericExpression {
            get { return numericExpression; }
            set { numericExpression = value; }
        }

        /// <summary>
        /// Some functions can have two arithmetic parameters.
        /// </summary>
        public INumericExpression NumericExpression2 {
            get { return numericExpression2; }
            internal set { numericExpression2 = value; }
        }

        /// <summary>
        /// The level that this column represents.
        /// </summary>
        public ILevel Level {
            get { return level; }
            internal set { level = value; }
        }

        /// <summary>
        /// The metric that this column is associated with.  Very often the metric
        /// is the concrete object (like an expression) that the SQL column is built
        /// from.
        /// </summary>
        public IMember Measure {
            get { return measure; }
            set { measure = value; }
        }
        
        /// <summary>
        /// What the value should be if the value falls through during a trend.
        /// (Normally it is null, but this allows you to have another number,
        /// say zero.)
        /// </summary>
        public object ValueIfNull {
            get { return valueIfNull; }
            set { valueIfNull = value; }
        }

        /// <summary>
        /// Any datetime modifiers that are applied to the column value.
        /// </summary>
        public List<DateTimeModifier> DateTimeModifiers {
            get { return dateTimeModifiers; }
        }

        #region INumericExpression Members

        INumericExpression INumericExpression.Clone ()
        {
            // The interface clone keeps this column's table name, since a null table leaves it
            // unchanged.
            return this.Clone (null);
        }

        #endregion

        #region IDictionaryElement Members

        public object Key {
            get { return key; }
            // The key is stored as a string; setting null throws NullReferenceException from
            // ToString.
            internal set { key = value.ToString (); }
        }

        #endregion
    }
}
