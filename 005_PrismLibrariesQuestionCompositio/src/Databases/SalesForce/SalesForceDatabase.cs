namespace Prism.Libraries.QuestionComposition.Databases.SalesForce
{
    // references:

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    using System.Globalization;
    using System.IO;
    using System.Text;

    using Devart.Data.Salesforce;


    using Prism.Runtime.UAS.Providers;
    using Prism.Runtime.UAS.Providers.MetaDataConsumers;

    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
    using Prism.Libraries.QuestionComposition.Databases.Exceptions;

    using Prism.Libraries.QuestionComposition.Data.MetaDataConsumers;

    using Prism.Libraries.QuestionComposition.Databases;
    using Prism.Libraries.QuestionComposition.Databases.Translation;

    /// <summary>
    /// Provides the ability to read and write data tables through a Salesforce connection.
    /// </summary>
    [DefaultQuery(typeof(TableQuery))]
    [QueryRunner(typeof(TableQuery), typeof(TableQueryRunner<SalesForceDatabase>))]
    [QueryRunner(typeof(TableWhereColumnQuery), typeof(TableWhereColumnQueryRunner<SalesForceDatabase>))]
    [QueryRunner(typeof(SqlQuery), typeof(SqlQueryRunner))]
    public class SalesForceDatabase : StorageDatabase
    {
        /// <summary>
        /// Variable to make this datatabase PROVIDER name
        /// </summary>
        public const string PROVIDER = "SalesForce";

        /// <summary>
        /// Variable to hold a query to make all system tables known to us
        /// </summary>
        private const string SQL_TABLE_SCHEMA = "SELECT * FROM SYS_TABLES";

        /// <summary>
        /// Schema variable for the name of table field
        /// </summary>
        private const string SCHEMA_TABLE_NAME_FIELD = "TABLE_NAME";

        /// <summary>
        /// The bulk insert field separator
        /// </summary>
        private const string BULK_INSERT_FIELD_SEPARATOR = "|";

        /// <summary>
        /// The bulk insert row terminator
        /// </summary>
        private const string BULK_INSERT_ROW_TERMINATOR = "^";

        /// <summary>
        /// Schema variable for the name of table type property
        /// </summary>
        private const string PROPERTY_TABLETYPE = "TABLE_TYPE";

        /// <summary>
        /// Variable to hold max size of the text column
        /// </summary>
        private const int TEXT_COLUMN_MAX_SIZE = 100;

        /// <summary>
        /// The sql server max row size
        /// </summary>
        private const int SQL_SERVER_MAX_ROW_SIZE = 8060;

        /// <summary>
        /// The sql server max column size
        /// </summary>
        private const int SQL_SERVER_MAX_COL_SIZE = 8000;

        /// <summary>
        /// The sql server max index size
        /// </summary>
        private const int SQL_SERVER_MAX_INDEX_SIZE = 900;

        /// <summary>
        /// The max columns per index
        /// </summary>
        private const int MAX_COLUMNS_PER_INDEX = 16;

        /// <summary>
        /// The max row size
        /// </summary>
        private const int MAX_ROW_SIZE = 7860;

        /// <summary>
        /// Max column size
        /// </summary>
        private const int MAX_COLUMN_SIZE = 8000;

        /// <summary>
        /// Max index size
        /// </summary>
        private const int MAX_INDEX_SIZE = 900;


        #region IMetadataProvider

        #region Embedded classes

        /// <summary>
        /// Represents an adapter between <see cref="IMetadataProvider"/> and <see cref="IProvider"/>.
        /// </summary>
        private class SalesForceMetadataProvider : IMetadataProvider
        {
            /// <summary>
            /// Provides direct access to the database.
            /// </summary>
            private SalesForceDatabase database;

            /// <summary>
            /// Provides indirect access to the database.
            /// </summary>
            private IProvider metadataProvider;

            /// <summary>
            /// Initializes a new instance of the <see cref="SalesForceMetadataProvider"/> class.
            /// </summary>
            /// <param name="database">The database to use.</param>
            public SalesForceMetadataProvider(SalesForceDatabase database)
            {
                // Validate the parameters
                if (database == null) throw new ArgumentNullException("database");

                this.database = database;
                // The provider is looked up once by the SalesForce name and shared by every call
                // on this adapter.
                this.metadataProvider = ProviderInfo.GetProvider(PROVIDER);
            }

            #region IMetadataProvider Members

            /// <summary>
            /// Consumes the ancestor member of a specified member.
            /// </summary>
            /// <param name="member">The member to consume from.</param>
            /// <param name="level">The level of the ancestor member.</param>
            /// <param name="callback1">The callback for non time members.</param>
            /// <param name="callback2">The callback for time members.</param>
            public void GetAncestorMember(
                Member member,
                Level level,
                MemberConsumerMethod callback1,
                TimeMemberConsumerMethod callback2)
            {
                MemberConsumer consumer = new MemberConsumer(callback1, callback2);

                DataSource parendDataSource = member.ParentDimension.ParentDataSource as DataSource;
                Dimension parentDimension = member.ParentDimension as Dimension;
                Level parentLevel = member.ParentLevel as Level;

                // If the open connection is not a SqlConnection, the "as" cast gives null and null
                // is assigned to the provider's connection.
                SqlConnection openConnection = database.GetOpenConnection() as SqlConnection;
                this.metadataProvider.Connection = openConnection;
                this.metadataProvider.GetAncestorMember(
                    parendDataSource,
                    parentDimension,
                    parentLevel,
                    member as IMemberInfo,
                    level,
                    consumer);

                // The connection is closed only on the normal path. An exception from the provider
                // leaves it open.
                database.CloseConnection(openConnection);
            }

            /// <summary>
            /// Consumes the default members of a specified dimension.
            /// </summary>
            /// <param name="dimension">The dimension to consume from.</param>
            /// <param name="callback1">The callback for non time members.</param>
            /// <param name="callback2">The callback for time members.</param>
            public void GetDefaultMember(
                Dimension dimension,
                MemberConsumerMethod callback1,
                TimeMemberConsumerMethod callback2)
            {
                MemberConsumer consumer = new MemberConsumer(callback1, callback2);

                DataSource parendDataSource = dimension.ParentDataSource as DataSource;

                SqlConnection openConnection = database.GetOpenConnection() as SqlConnection;
                this.metadataProvider.Connection = openConnection;
                this.metadataProvider.GetDefaultMemberForDimension(
                    parendDataSource,
                    dimension as IDimensionInfo,
                    consumer);

                database.CloseConnection(openConnection);
            }

            /// <summary>
            /// Consumes the member of a measure dimension.
            /// </summary>
            /// <param name="dimension">The dimension to consume from.</param>
            /// <param name="callback">The callback for non time members.</param>
            public void GetDefaultMeasure(Dimension dimension, MeasureConsumerMethod callback)
            {
                MeasureConsumer consumer = new MeasureConsumer(callback);

                DataSource parendDataSource = dimension.ParentDataSource as DataSource;

                // Like the sibling methods, this one assigns the new connection to the provider.
                SqlConnection openConnection = database.GetOpenConnection() as SqlConnection;
                this.metadataProvider.Connection = openConnection;
                this.metadataProvider.GetDefaultMemberForMeasureDimension(
                    parendDataSource,
                    dimension as IDimensionInfo,
                    consumer);

                database.CloseConnection(openConnection);
            }

            /// <summary>
            /// Consumes the available attributes of a specified level.
            /// </summary>
            /// <param name="level">The level to consume from.</param>
            /// <param name="callback">The callback.</param>
            public void GetLevelAttributes(Level level, MemberAttributeConsumerMethod callback)
            {
                MemberAttributeConsumer consumer = new MemberAttributeConsumer(callback);

                DataSource parendDataSource = level.ParentDimension.ParentDataSource as DataSource;
                Dimension parentDimension = level.ParentDimension as Dimension;

                SqlConnection openConnection = database.GetOpenConnection() as SqlConnection;
                this.metadataProvider.Connection = openConnection;
                this.metadataProvider.GetAvailableMemberAttributesForLevel(
                    parendDataSource,
                    parentDimension,
                    level as ILevelInfo,
                    consumer);

                database.CloseConnection(openConnection);
            }

            /// <summary>
            /// Consumes the attributes of a specified member.
            /// </summary>
            /// <param name="member">The member.</param>
            /// <param name="callback">The callback.</param>
            public void GetMemberAttributes(Member member, MemberAttributeConsumerMethod callback)
            {
                MemberAttributeConsumer consumer = new MemberAttributeConsumer(callback);

                DataSource parendDataSource = member.ParentDimension.ParentDataSource as DataSource;
                Dimension parentDimension = member.ParentDimension as Dimension;
                Level parentLevel = member.ParentLevel as Level;

                SqlConnection openConnection = database.GetOpenConnection() as SqlConnection;
                this.metadataProvider.Connection = openConnection;
                this.metadataProvider.GetMemberAttributes(
                    parendDataSource,
                    parentDimension,
                    parentLevel,
                    member as IMemberInfo,
                    consumer);

                database.CloseConnection(openConnection);
            }

            #endregion
        }

        #endregion



        #endregion

        /// <summary>
        /// Restricts access to specific tables
        /// </summary>
        private static readonly List<string> ExecludedTables = new List<string>() { "AccountContactRole", "ActivityHistory", "EmailStatus", "Name", "NotesAndAttachment", "OpenActivity", "Vote", "AccountFeed" };

        #region SQL generator

        /// <summary>
        /// Contains methods to generate SQL for SqlServer databases.
        /// </summary>
        protected abstract class SqlGenerator
        {
            /// <summary>
            /// Returns a string that is equivalent to the specified column name is equal to the specified object.
            /// </summary>
            /// <param name="columnName">The name of the column.</param>
            /// <param name="value">The object.</param>
            /// <param name="culture">A culture-specific <see cref="CultureInfo"/>. This will typically be the
            /// culture of the database into which sql is written.</param>
            /// <returns>The derived string.</returns>
            private static string EqualsToValue(string columnName, object value, CultureInfo culture)
            {
                // Escape all "]"
                columnName = columnName.Replace("]", "]]");

                // A null or DBNull value becomes IS NULL; UpdateTable writes "= NULL" for a SET
                // clause itself.
                if ((value == null) || (value == DBNull.Value))
                {
                    return "[" + columnName + "] IS NULL";
                }

                // Numbers are written with the invariant culture, so 1.5 stays "1.5" under a
                // culture with a decimal comma.
                if ((value is short) || (value is int) || (value is long) || (value is double)
                    || (value is decimal) || (value is double) || (value is float) || (value is short))
                {
                    return "[" + columnName + "] = " + Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                }

                if (value is DateTime)
                {
                    // We must use invariant "YYYY-MM-DD HH:MM:SS[.sss]" format or and culture specified format:
                    // http://msdn2.microsoft.com/en-us/library/ms190977.aspx
                    // http://msdn2.microsoft.com/en-us/library/ms187819.aspx

                    if (culture == null)
                    {
                        culture = CultureInfo.CurrentCulture;
                    }

                    // We must take care of the 1753 limit.
                    DateTime dt = (DateTime)value;
                    // Years before 1900 are moved to 1900 while keeping month, day and time, so
                    // the value stays inside the DATETIME range. Milliseconds are dropped. For
                    // example, 1850-03-04 10:00 becomes 1900-03-04 10:00.
                    // 29 February moves to 28 February of the year 1900, because 1900 is not
                    // a leap year.
                    dt = Helpers.RaiseTo1900(dt);

                    // The date is formatted with the given culture, or the current culture if none
                    // is given. The same culture must be one SQL Server can read, or the CAST
                    // fails.
                    return "[" + columnName + "] = CAST(N'" + dt.ToString(culture) + "' AS DATETIME)";
                }

                // All other values become N-prefixed Unicode literals with their single quotes
                // doubled.
                return "[" + columnName + "] = N'" + EscapeLiteral(value.ToString()) + "'";
            }

            /// <summary>
            /// Escapes the single quotes of a value that is written inside a quoted SQL string literal.
            /// </summary>
            /// <param name="value">The value to escape.</param>
            /// <returns>The escaped value.</returns>
            public static string EscapeLiteral(string value)
            {
                if (value == null)
                {
                    return null;
                }

                return value.Replace("'", "''");
            }

            /// <summary>
            /// Gets the qualified name of a table.
            /// </summary>
            /// <param name="tableName">The name to qualify.</param>
            /// <returns>The qualified name.</returns>
            public static string GetQualifiedTableName(string tableName)
            {
                // This compares the first four characters with ".sys". Names that start that way
                // are returned unbracketed and unescaped. A name shorter than four characters
                // skips the check.
                if (tableName.Length >= 4 && tableName.Substring(0, 4).ToLower() == ".sys")
                {
                    return tableName;
                }

                // Escape all "]"
                StringBuilder result = new StringBuilder();
                for (int i = 0; i < tableName.Length; i++)
                {
                    if (tableName[i] == ']')
                    {
                        result.Append("]]");
                    }
                    else
                    {
                        result.Append(tableName[i]);
                    }
                }

                // Each "]" is doubled, so a name like a]b becomes [a]]b].
                return "[" + result.ToString() + "]";
            }

            /// <summary>
            /// Returns a string that specifies how a table is created in a SqlServer (MSDE) database.
            /// </summary>
            /// <param name="tableName">The name of the table to create.</param>
            /// <param name="columns">The columns to create.</param>
            /// <returns>The derived string.</returns>
            public static string CreateTable(string tableName, IDataColumnContainer columns)
            {
                StringBuilder result = new StringBuilder();
                
                tableName = GetQualifiedTableName(tableName);
                result.Append("CREATE TABLE ");
                result.Append(tableName);
                result.Append(" (");

                bool primaryKeyAssigned = false;
                for (int i = 0; i < columns.Count; i++)
                {
                    IDataColumn column = columns[i];

                    result.Append("[");
                    // Column names are inserted without "]" escaping, unlike the table name. A
                    // name containing "]" ends the bracket early.
                    result.Append(column.Name);
                    result.Append("]");
                    result.Append(" ");
                    result.Append(column.DataType.ToString());

                    // A positive precision takes priority over text length. A column reporting
                    // both gets "(p, s)".
                    if (column.NumericPrecision > 0)
                    {
                        result.Append("(" + column.NumericPrecision.ToString() + ", " + column.NumericScale.ToString() + ")");
                    }
                    else if (column.IsText)
                    {
                        result.Append("(");
                        result.Append(column.DataRealSize);
                        result.Append(")");
                    }

                    if (column.IsPrimaryKey)
                    {
                        // Only one PRIMARY KEY column is allowed. A second one throws
                        // MsdeException, so composite keys cannot be expressed here.
                        if (primaryKeyAssigned)
                        {
                            throw new MsdeException("Cannot assign two columns as primary keys.");
                        }
                        result.Append(" PRIMARY KEY");
                        primaryKeyAssigned = true;
                    }

                    if (i != (columns.Count - 1))
                    {
                        result.Append(", ");
                    }
                }

                result.Append(")");

                return result.ToString();
            }

            /// <summary>
            /// Returns a string that specifies how an index is created in a SqlServer (MSDE) database.
            /// </summary>
            /// <param name="tableName">The name of the table in which the index is made.</param>
            /// <param name="index">The index.</param>
            /// <returns>The derived string.</returns>
            public static string CreateIndex(string tableName, ITableIndex index)
            {
                int i;

                tableName = GetQualifiedTableName(tableName);

                StringBuilder result = new StringBuilder();

                result.Append("CREATE");

                if (index.IsUnique)
                {
                    result.Append(" UNIQUE");
                }

                if (index.IsClustered)
                {
                    result.Append(" CLUSTERED");
                }

                result.Append(" INDEX [");
                result.Append(index.Name);
                result.Append("] ON ");
                result.Append(tableName);
                result.Append(" (");

                result.Append("[");
                // This reads Columns[0] without a count check, so an index with no columns throws.
                result.Append(index.Columns[0].Name);
                result.Append("]");

                for (i = 1; i < index.Columns.Count; i++)
                {
                    result.Append(", ");
                    result.Append("[");
                    result.Append(index.Columns[i].Name);
                    result.Append("]");
                }

                result.Append(")");

                return result.ToString();
            }

            /// <summary>
            /// Returns a string that specifies how to delte all the rows of a certain table in a SqlServer (MSDE) database.
            /// </summary>
            /// <param name="tableName">The name of the table to delete rows from.</param>
            /// <returns>The derived string.</returns>
            public static string DeleteTableContent(string tableName)
            {
                tableName = GetQualifiedTableName(tableName);

                // With no WHERE clause, this statement removes every row in the table.
                return "DELETE " + tableName;
            }

            /// <summary>
            /// Returns a string that specifies how rows are selected from a table in a SqlServer (MSDE) database.
            /// </summary>
            /// <param name="tableName">The name of the table to create.</param>
            /// <param name="columnNames">An array of names of columns to select by.</param>
            /// <param name="columnValues">An array of values of columns to select by.</param>
            /// <param name="culture">A culture-specific <see cref="CultureInfo"/>. This will typically be the
            /// culture of the database into which sql is written.</param>
            /// <returns>The derived string.</returns>
            public static string SelectRows(
                string tableName,
                string[] columnNames,
                object[] columnValues,
                CultureInfo culture)
            {
                // Validate the parameters
                if ((columnNames != null) && (columnValues == null)
                    || (columnNames == null) && (columnValues != null))
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or" + 
                        " contain the same number of elements.");

                // When both arrays are null, this check is skipped and the method falls through to
                // the unfiltered SELECT.
                if ((columnNames != null) && (columnNames.Length != columnValues.Length))
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or" + 
                        " contain the same number of elements.");

                tableName = GetQualifiedTableName(tableName);

                if (columnNames == null)
                {
                    return "SELECT * FROM " + tableName;
                }

                if (columnNames.Length == 1)
                {
                    // Validate the parameters
                    if (columnNames[0] == null) throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    // This null check rejects null values before EqualsToValue is reached. The IS
                    // NULL branch there is therefore never reached from SelectRows, although
                    // DBNull.Value still passes.
                    if (columnValues[0] == null) throw new ArgumentException("Argument 'columnValues' must not contain null elements.");

                    return "SELECT * FROM " + tableName + " WHERE "+ EqualsToValue(columnNames[0], columnValues[0], culture);
                }
                else
                {
                    StringBuilder result = new StringBuilder();

                    // Validate the parameters
                    if (columnNames[0] == null) throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    if (columnValues[0] == null) throw new ArgumentException("Argument 'columnValues' must not contain null elements.");

                    // Conditions are joined with AND, so a row must match every name and value
                    // pair.
                    result.Append("SELECT * FROM " + tableName + " WHERE " + EqualsToValue(columnNames[0], columnValues[0], culture));

                    for (int i = 1; i < columnNames.Length; i++)
                    {
                        // Validate the parameters
                        if (columnNames[i] == null) throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                        if (columnValues[i] == null) throw new ArgumentException("Argument 'columnValues' must not contain null elements.");

                        result.Append(" AND " + EqualsToValue(columnNames[i], columnValues[i], culture));
                    }

                    return result.ToString();
                }
            }

            /// <summary>
            /// Returns a string that specifies how no rows from a certain table are selected from 
            /// a SqlServer (MSDE) database.
            /// </summary>
            /// <param name="tableName">The name of the table to not select rows from.</param>
            /// <returns>The derived string.</returns>
            public static string AllColumnsNoRows(string tableName)
            {
                tableName = GetQualifiedTableName(tableName);

                return "SELECT TOP 0 * FROM " + tableName;
            }

            /// <summary>
            /// Returns a string that specifies how rows are deleted from a table in a SqlServer (MSDE) database
            /// by a single logical condition (the rows must meet all conditions).
            /// </summary>
            /// <param name="tableName">The name of the table to delete rows from.</param>
            /// <param name="columnNames">An array of names of columns to delete by.</param>
            /// <param name="columnValues">An array of values of columns to delete by.</param>
            /// <returns>The derived string.</returns>
            public static string DeleteRowsAnd(string tableName, string[] columnNames, object[] columnValues)
            {
                // Validate the parameters
                if ((columnNames != null) && (columnValues == null)
                    || (columnNames == null) && (columnValues != null))
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or" + 
                        " contain the same number of elements.");

                if ((columnNames != null) && (columnNames.Length != columnValues.Length))
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or" + 
                        " contain the same number of elements.");

                tableName = GetQualifiedTableName(tableName);

                if (columnNames == null)
                {
                    return "DELETE " + tableName;
                }

                if (columnNames.Length == 1)
                {
                    // Validate the parameters
                    if (columnNames[0] == null) throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    if (columnValues[0] == null) throw new ArgumentException("Argument 'columnValues' must not contain null elements.");

                    // Here the column name is not bracketed or escaped. Every value, including
                    // numbers and dates, is compared as an N'' string after ToString.
                    return @"DELETE " + tableName + " WHERE " + columnNames[0] + " = N'" + EscapeLiteral(columnValues[0].ToString()) + @"'";
                }
                else
                {
                    StringBuilder result = new StringBuilder();

                    // Validate the parameters
                    if (columnNames[0] == null) throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    if (columnValues[0] == null) throw new ArgumentException("Argument 'columnValues' must not contain null elements.");

                    // Quotes in values are doubled by EscapeLiteral. Column names go in as given.
                    result.Append(@"DELETE " + tableName + " WHERE " + columnNames[0] + " = N'" + EscapeLiteral(columnValues[0].ToString()) + @"'");

                    for (int i = 1; i < columnNames.Length; i++)
                    {
                        // Validate the parameters
                        if (columnNames[i] == null) throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                        if (columnValues[i] == null) throw new ArgumentException("Argument 'columnValues' must not contain null elements.");

                        result.Append(" AND " + columnNames[i] + " = N'" + EscapeLiteral(columnValues[i].ToString()) + @"'");
                    }

                    return result.ToString();
                }
            }

            /// <summary>
            /// Returns a string that specifies how a certain table is deleted from a SqlServer (MSDE) database.
            /// </summary>
            /// <param name="tableName">The name of the table to delete.</param>
            /// <returns>The derived string.</returns>
            public static string DeleteTable(string tableName)
            {
                tableName = GetQualifiedTableName(tableName);

                return "DROP TABLE " + tableName;
            }

            /// <summary>
            /// Returns a string that specifies how rows are updated from a table in a SqlServer (MSDE) database.
            /// </summary>
            /// <param name="tableName">The name of the table to create.</param>
            /// <param name="columnNames">An array of names of columns to update.</param>
            /// <param name="columnValues">An array of values to update columns to.</param>
            /// <param name="filterColumnNames">An array of names of columns to update by.</param>
            /// <param name="filterColumnValues">An array of values of columns to update by.</param>
            /// <param name="culture">A culture-specific <see cref="CultureInfo"/>. This will typically be the
            /// culture of the database into which sql is written.</param>
            /// <returns>The derived string.</returns>
            public static string UpdateTable(string tableName, 
                string[] columnNames,
                object[] columnValues,
                string[] filterColumnNames,
                object[] filterColumnValues,
                CultureInfo culture)
            {
                // Validate the parameters
                if (columnNames == null) throw new ArgumentNullException("columnNames");
                if (columnValues == null) throw new ArgumentNullException("columnValues");
                if (columnNames.Length != columnValues.Length) throw new ArgumentException("Arguments 'columnNames' and 'columnValues' must have the same number of elements.");
                // An empty column set is rejected, because UPDATE needs at least one assignment.
                if (columnNames.Length == 0) throw new ArgumentException("Arguments 'columnNames' and 'columnValues' must not be empty.");

                if ((filterColumnNames != null) && (filterColumnValues == null)
                    || (filterColumnNames == null) && (filterColumnValues != null))
                    throw new ArgumentException("Arguments 'filterColumnNames' and 'filterColumnNames'" + 
                        " must both be null or contain the same number of elements.");

                tableName = GetQualifiedTableName(tableName);

                StringBuilder result = new StringBuilder();

                result.Append("UPDATE ");
                result.Append(tableName);
                result.Append(" SET ");

                // Validate the parameters
                if (columnNames[0] == null) throw new ArgumentException("Argument 'columnNames' must not contain null elements.");

                // EqualsToValue builds each assignment, except that null or DBNull is assigned NULL.
                result.Append((columnValues[0] == null || columnValues[0] == DBNull.Value) ? "[" + columnNames[0].Replace("]", "]]") + "] = NULL" : EqualsToValue(columnNames[0], columnValues[0], culture));
                for (int i = 1; i < columnNames.Length; i++)
                {
                    // Validate the parameters
                    if (columnNames[i] == null) throw new ArgumentException("Argument 'columnNames' must not contain null elements.");

                    // Consecutive assignments are separated by a comma.
                    result.Append(", ");
                    result.Append((columnValues[i] == null || columnValues[i] == DBNull.Value) ? "[" + columnNames[i].Replace("]", "]]") + "] = NULL" : EqualsToValue(columnNames[i], columnValues[i], culture));
                }

                if (filterColumnNames != null)
                {
                    result.Append(" WHERE ");

                    // Validate the parameters
                    if (filterColumnNames[0] == null) throw new ArgumentException("Argument 'filterColumnNames' must not contain null elements.");

                    // filterColumnValues is indexed by the names array. The two arrays are not
                    // checked for equal length, so a shorter values array throws
                    // IndexOutOfRangeException.
                    result.Append(EqualsToValue(filterColumnNames[0], filterColumnValues[0], culture));
                    for (int i = 1; i < filterColumnNames.Length; i++)
                    {
                        // Filters are joined with OR, so a row matching any one filter is updated.
                        // DeleteRowsAnd and SelectRows use AND instead.
                        result.Append(" OR ");

                        // Validate the parameters
                        if (filterColumnNames[i] == null) throw new ArgumentException("Argument 'filterColumnNames' must not contain null elements.");

                        result.Append(EqualsToValue(filterColumnNames[i], filterColumnValues[i], culture));
                    }
                }

                return result.ToString();
            }

            /// <summary>
            /// Returns a string that specifies how an index property is selected from a SqlServer (MSDE) database table.
            /// </summary>
            /// <param name="tableName">The name of the table.</param>
            /// <param name="indexName">The name of the index.</param>
            /// <param name="indexPropertyName">The name of the property.</param>
            /// <returns>The derived string.</returns>
            public static string IndexProperty(string tableName, string indexName, string indexPropertyName)
            {
                // Validate the parameters
                if (tableName == null) throw new ArgumentNullException("tableName");
                if (indexName == null) throw new ArgumentNullException("indexName");

                tableName = GetQualifiedTableName(tableName);

                StringBuilder result = new StringBuilder();

                result.Append("SELECT INDEXPROPERTY (OBJECT_ID('");
                // The table name is already bracketed here, so OBJECT_ID receives the bracketed
                // form.
                result.Append(EscapeLiteral(tableName));
                result.Append("'), N'");
                result.Append(EscapeLiteral(indexName));
                result.Append("', N'");
                result.Append(EscapeLiteral(indexPropertyName));
                result.Append("')");

                return result.ToString();
            }

            /// <summary>
            /// Returns a string that specifies how all index names are selected from a certain SqlServer (MSDE)
            /// database table.
            /// </summary>
            /// <param name="tableName">The name of the table to select the index names from.</param>
            /// <returns>The derived string.</returns>
            public static string IndexNames(string tableName)
            {
                if (tableName == null)
                {
                    throw new ArgumentNullException("tableName");
                }

                tableName = GetQualifiedTableName(tableName);

                StringBuilder result = new StringBuilder();

                result.Append("EXEC sp_helpindex ");
                result.Append(tableName);

                return result.ToString();
            }

            /// <summary>
            /// Returns a string that specifies how all column names are selected from a certain SqlServer (MSDE)
            /// database table and index.
            /// </summary>
            /// <param name="tableName">The name of the table to select the columns names from.</param>
            /// <param name="indexName">The name of the index to select the columns names from.</param>
            /// <returns>The derived string.</returns>
            public static string IndexColumns(string tableName, string indexName)
            {
                // Validate the parameters
                if (tableName == null) throw new ArgumentNullException("tableName");
                if (indexName == null) throw new ArgumentNullException("indexName");

                StringBuilder result = new StringBuilder();

                result.Append("SELECT distinct dbo.syscolumns.name AS ColumnName ");
                result.Append("FROM dbo.sysindexes INNER JOIN ");
                result.Append("dbo.sysindexkeys ON dbo.sysindexes.id = dbo.sysindexkeys.id AND ");
                result.Append("dbo.sysindexes.indid = dbo.sysindexkeys.indid INNER JOIN ");
                result.Append("dbo.sysobjects ON dbo.sysindexkeys.id = dbo.sysobjects.id INNER JOIN ");
                result.Append("dbo.syscolumns ON dbo.sysobjects.id = dbo.syscolumns.id AND ");
                result.Append("dbo.sysindexkeys.colid = dbo.syscolumns.colid ");
                result.Append("WHERE (dbo.sysindexes.name = N'");
                result.Append(EscapeLiteral(indexName));
                result.Append("'");
                result.Append(" AND dbo.sysobjects.name = N'");
                // The table name is used as given, without brackets, because it is compared with
                // sysobjects.name.
                result.Append(EscapeLiteral(tableName));
                result.Append("')");

                return result.ToString();
            }

            /// <summary>
            /// Method to make the sql for bulk insert
            /// </summary>
            /// <param name="tableName">Name of the table</param>
            /// <param name="fileName">Name of the file</param>
            /// <param name="fieldSeparator">Separator of the field</param>
            /// <param name="rowTerminator">Terminator for row</param>
            /// <returns>SQL for bulk insert</returns>
            public static string BulkInsert(string tableName, string fileName, string fieldSeparator, string rowTerminator)
            {
                tableName = GetQualifiedTableName(tableName);

                // The field separator and row terminator are inserted unescaped. They must not
                // contain a single quote. widechar matches the UTF-16 file that InsertSQL writes.
                return "BULK INSERT " + tableName + " FROM \'" + EscapeLiteral(fileName) + "\' WITH (FIELDTERMINATOR = \'" + fieldSeparator + "\', ROWTERMINATOR = \'" + rowTerminator + "\', DATAFILETYPE = 'widechar')";
            }

            /// <summary>
            /// Returns a string that specifies how selected schema columns from tables are selected from an SqlServer (MSDE).
            /// </summary>
            /// <param name="databaseName">The name of the database to select the columns from.</param>
            /// <param name="tableName">The name of a specific table to select columns from
            /// or <b>null</b> to select from al tables.</param>
            /// <returns>The derived string.</returns>
            public static string TableSchema(string databaseName, string tableName)
            {
                string sql = @"SELECT DISTINCT [TABLE_NAME], [TABLE_TYPE], [TABLE_SCHEMA] FROM INFORMATION_SCHEMA.TABLES WHERE [TABLE_CATALOG] = N'" + EscapeLiteral(databaseName) + "'";
                // Check if the parameters are ok
                if (tableName != null)
                {
                    // Specify the name of a certain table if we should only return information about that table
                    sql += @" AND [TABLE_NAME] = N'" + EscapeLiteral(tableName) + "'";
                }
                return sql;
            }

            /// <summary>
            /// Method to generate the schema of columns
            /// </summary>
            /// <param name="databaseName">Database to retrieve the columns from.</param>
            /// <param name="tableName">Name of the table to retrieve. If none is provided, all tables will be generated.</param>
            /// <returns>SQL for schema</returns>
            public static string ColumnSchema(string databaseName, string tableName)
            {
                string sql = @"SELECT DISTINCT [TABLE_NAME], [TABLE_SCHEMA], [COLUMN_NAME], [DATA_TYPE], [CHARACTER_MAXIMUM_LENGTH], [NUMERIC_PRECISION], [NUMERIC_SCALE] FROM INFORMATION_SCHEMA.COLUMNS WHERE [TABLE_CATALOG] = N'" + EscapeLiteral(databaseName) + "'";
                // Check if the parameters are ok
                if (tableName != null)
                {
                    // Specify the name of a certain table if we should only return information about that table
                    sql += @" AND [TABLE_NAME] = N'" + EscapeLiteral(tableName) + "'";
                }
                return sql;
            }

            /// <summary>
            /// Method to genrate the query SQL
            /// </summary>
            /// <param name="tableName">Name of the table to generate query for</param>
            /// <returns>The query SQL</returns>
            public static string PublicForeignKeys(string tableName)
            {
                StringBuilder sql = new StringBuilder();
                // This queries the Salesforce system tables for rows whose related object is this
                // table. GetTableSchemaWithChildTables reads the result columns by name.
                sql.Append(String.Format("SELECT DISTINCT RELATED_FIELD,TABLE_NAME,FIELD FROM SYS_TABLE_CONSTRAINTS AS C, SYS_REFERENTIAL_CONSTRAINTS AS R  WHERE C.CONSTRAINT_NAME = R.CONSTRAINT_NAME AND R.RELATED_OBJECT = '{0}'", EscapeLiteral(tableName)));
                return sql.ToString();
            }

            /// <summary>
            /// Method to genrate the query SQL
            /// </summary>
            /// <param name="tableName">Name of the table to generate query for</param>
            /// <returns>The query SQL</returns>
            public static string PublicForeignKeys2(string tableName)
            {
                StringBuilder sql = new StringBuilder();
                sql.Append(
                    @"SELECT COL_NAME(fc.parent_object_id, fc.parent_column_id) AS FKColumnName " +
                    @",OBJECT_NAME (f.referenced_object_id) AS PKTable, COL_NAME(fc.referenced_object_id, fc.referenced_column_id) AS PKColumnName " +
                    @"FROM sys.foreign_keys AS f INNER JOIN sys.foreign_key_columns AS fc ON f.object_id = fc.constraint_object_id ");
                sql.Append(@"WHERE OBJECT_NAME(f.parent_object_id) = N'" + EscapeLiteral(tableName) + "'");
                return sql.ToString();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the salesforce table
        /// </summary>
        public string SalesForceFileName { get; private set; }

        /// <summary>
        /// Gets the size of the data type.
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        /// <returns>Size of the type</returns>
        private int GetDataTypeSize(SqlDbType dataType)
        {
            switch (dataType)
            {
                case SqlDbType.BigInt:
                    return 8;
                case SqlDbType.Int:
                    return 4;
                case SqlDbType.SmallInt:
                    return 2;
                case SqlDbType.TinyInt:
                    return 1;
                case SqlDbType.Money:
                    return 8;
                case SqlDbType.SmallMoney:
                    return 4;
                case SqlDbType.DateTime:
                    return 8;
                case SqlDbType.SmallDateTime:
                    return 4;
                case SqlDbType.Timestamp:
                    return 8;
                // The default covers variable-size and unlisted types. They report 0 here, and
                // text columns get their size from their length instead.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Gets the decimal data size.
        /// </summary>
        /// <param name="precision">The precision.</param>
        /// <returns>Size of the Decimal data type</returns>
        private int GetDecimalDataSize(int precision)
        {
            // preccision defines everything on Decimal
            if ((precision >= 1) && (precision <= 9))
                return 5;
            if ((precision >= 10) && (precision <= 19))
                return 9;
            if ((precision >= 20) && (precision <= 28))
                return 13;
            if ((precision >= 29) && (precision <= 38))
                return 17;
            return 0;
        }

        /// <summary>
        /// Gets the size of the real type data.
        /// </summary>
        /// <param name="precision">The precision.</param>
        /// <returns>Size of Real data type</returns>
        private int GetRealTypeDataSize(int precision)
        {
            return GetFloatDataSize(precision);
        }

        /// <summary>
        /// Gets the size of the float data.
        /// </summary>
        /// <param name="precision">The precision.</param>
        /// <returns>Size of the data type float</returns>
        private int GetFloatDataSize(int precision)
        {
            // any size lower than 24 means it is REAL or FLOAT(24) - which is the same thing
            if ((precision >= 1) && (precision <= 24))
                return 4;
            if ((precision >= 25) && (precision <= 53))
                return 8;
            return 0;
        }

        /// <summary>
        /// Converts the raw data table to a collection of <see cref="TableSchema"/>
        /// </summary>
        /// <param name="dataTable">The collection of of DataRows (tables)</param>
        /// <returns>Usable schemas.</returns>
        private List<TableSchema> GetBasicSchemas(DataTable dataTable)
        {
            // Create a list of schemas
            List<TableSchema> schemas = new List<TableSchema>();

            // Check if we have to filter the table names
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                // Get the table name
                object tableName = dataTable.Rows[i][SCHEMA_TABLE_NAME_FIELD];
                // The cast to string throws InvalidCastException on DBNull, and that happens
                // before the null check below. Excluded names are matched case-sensitively.
                bool addTables = !ExecludedTables.Contains((string)tableName);

                // Get the table type
                object tableType = "TABLE"; // always which we want

                // Check if we got a valid table
                if (addTables && (tableName != null) && (tableName != DBNull.Value))
                {
                    // DatabaseName is passed as the schema's database. GetRawTableSchema passes
                    // PROVIDER in that position instead.
                    TableSchema schema = new TableSchema(ProviderName, DatabaseName, tableName.ToString(), DateTime.MinValue, DateTime.MinValue, string.Empty, string.Empty);

                    if (tableType is string)
                    {
                        schema.Properties.Add(PROPERTY_TABLETYPE, tableType as string);
                    }
                    else
                    {
                        schema.Properties.Add(PROPERTY_TABLETYPE, "Unknown");
                    }

                    schemas.Add(schema);
                }
            }

            return schemas;
        }

        /// <summary>
        /// Copies the columns from a datatable to a collection of schemas.
        /// </summary>
        /// <param name="schemas">The schemas to copy the columns to.</param>
        /// <param name="dataTable">The collection of DataRows (tables) to fetch the schema from.</param>
        private void AddColumnsToSchemas(List<TableSchema> schemas, DataTable dataTable)
        {
            // We do not want to make to many loops as this might take a lot of time.
            // Hence we are create a dictionary and search by table names from that.
            Dictionary<string, TableSchema> schemaLookup = new Dictionary<string, TableSchema>(schemas.Count);
            for (int i = 0; i < schemas.Count; i++)
            {
                TableSchema schema = schemas[i];
                string name;

                if (schema.SchemaName == null)
                {
                    name = schema.TableName as string;
                }
                else
                {
                    // Lookup keys are the schema name and the table name joined with no separator.
                    // For example, "dbo" with "Orders" gives "dboOrders", and so does "db" with
                    // "oOrders". Duplicate keys make Add throw.
                    name = schema.SchemaName + schema.TableName;
                }

                schemaLookup.Add(name, schema);
            }

            // Loop all columns
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                // Get the current row
                System.Data.DataRow dataRow = dataTable.Rows[i];

                object tableNameObject = dataRow["tablename"];
                object tableSchemaObject = dataRow["tableschema"];

                if ((tableNameObject != null) && (tableNameObject != DBNull.Value) && (tableNameObject is string))
                {
                    string tableName = tableNameObject as string;
                    string tableSchemaName = tableSchemaObject as string;
                    string name;

                    if (tableSchemaName == null)
                    {
                        name = tableName as string;
                    }
                    else
                    {
                        name = tableSchemaName + tableName;
                    }

                    TableSchema schema;

                    // Check if the dictionary got the table
                    if (schemaLookup.TryGetValue(name, out schema))
                    {
                        // Get the relevant data
                        string columnName = (string)dataRow["ColumnName"];
                        string columnDataType = (string)dataRow["DataType"];

                        // Parse the data type
                        bool isValid = true;
                        SqlDbType dataType = SqlDbType.NVarChar;
                        try
                        {
                            dataType = SqlDbTypeMapper.FromSqlDbTypeName(columnDataType);
                        }
                        catch (Exception)
                        {
                            // Columns with a type name that SqlDbTypeMapper cannot parse are left
                            // out of the schema silently.
                            isValid = false;
                        }

                        // Check if we found a valid data type and are able to parse it
                        if (isValid)
                        {
                            // Get the lenght of the column and the other relevant informations about the data
                            object maximumLengthObject = dataRow["CHARACTER_MAXIMUM_LENGTH"];
                            object precisionObject = dataRow["NUMERIC_PRECISION"];
                            object scaleObject = dataRow["NUMERIC_SCALE"];

                            // Create the data column
                            Databases.DataColumn column = new Databases.DataColumn(columnName, columnName, dataType, 0);

                            // Check if we are a text type and set the lenth
                            if (column.IsText)
                            {
                                // This unboxes the maximum length as int. A DBNull length on a
                                // text column throws.
                                column.DataSize = (int)maximumLengthObject;
                            }
                            else
                            {
                                // Set up additional properties
                                if (precisionObject is byte)
                                {
                                    // Precision is read only when the provider returns it boxed as
                                    // byte, and scale only when it is boxed as int. Otherwise they
                                    // keep their defaults, and the size lookups below then return
                                    // zero.
                                    column.NumericPrecision = (byte)precisionObject;
                                }

                                if (scaleObject is int)
                                {
                                    column.NumericScale = (int)scaleObject;
                                }

                                // Get the previously used data type
                                if (dataType == SqlDbType.Float)
                                {
                                    column.DataSize = GetFloatDataSize(column.NumericPrecision);
                                }
                                else if (dataType == SqlDbType.Real)
                                {
                                    column.DataSize = GetRealTypeDataSize(column.NumericPrecision);
                                }
                                else if (dataType == SqlDbType.Decimal)
                                {
                                    column.DataSize = GetDecimalDataSize(column.NumericPrecision);
                                }
                                else
                                {
                                    // Get the size of the default datatype
                                    column.DataSize = GetDataTypeSize(dataType);
                                }
                            }

                            // Add the newly created column to the schemas columns
                            schema.DataColumns.Add(column);
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets a prepared opened connection.
        /// </summary>
        /// <param name="isClearance">Not used.</param>
        /// <returns>Opened connection</returns>
        public IDbConnection GetPreparedConnection(bool isClearance)
        {
            SalesforceConnection prepairedConnection = GetPreparedConnection() as SalesforceConnection;

            // Setting RefreshCash here stops later prepared connections from refreshing metadata,
            // even if GetPreparedConnection had armed the refresh.
            RefreshCash = true;

            return prepairedConnection;
        }

        /// <summary>
        /// Method to get the prepared connection
        /// </summary>
        /// <returns>Prepared DB Connection</returns>
        public override IDbConnection GetPreparedConnection()
        {
            // Clean the connection string up and make it usable
            SalesforceConnectionStringBuilder connectionString = new SalesforceConnectionStringBuilder();

            // The login host is fixed. The server name held by this instance is never used to
            // build the connection.
            connectionString.Host = @"login.salesforce.com";
            connectionString.UserId = userName;
            connectionString.Password = password;
            connectionString.SecurityToken = accessToken;;

            connectionString.SystemObjects = true;
            // A timeout of zero removes the connect time limit, so a login that hangs blocks the
            // caller with no timeout.
            connectionString.ConnectionTimeout = 0;

            // The cache refresh is armed only when both the user name and the password differ from
            // the last pair seen. Changing just one of them leaves RefreshCash unchanged, so the
            // metadata refresh below is skipped.
            if (LastUserName != UserName && LastPassword != Password)
            {
                RefreshCash = false;
                LastUserName = UserName;
                LastPassword = Password;
            }

            // Create the object
            SalesforceConnection connection = new SalesforceConnection(connectionString.ToString());

            // Open the connection
            connection.Open();

            // RefreshCash is static and shared by every instance. The first connection in the
            // process, or after a credential change, refreshes the metadata once, and later
            // connections skip it.
            if (!RefreshCash)
            {
                connection.Cache.RefreshMetadata();
                RefreshCash = true;
            }

                // Disable all caching on a connection:

                // Get list of all cached tables
                List<string> cachedTables = connection.Cache.GetCachedTables();

                // iterate it
                foreach (string tableName in cachedTables)
                {
                    // Disable caching on the table
                    // Note: disabling cache will clear all cached data from your Cache store
                    connection.Cache.Disable(tableName);
                }

            // Close the new connection
            connection.Close();

            // The connection is returned already closed. Callers that read through it, such as the
            // data adapters used with it, either open it themselves or rely on Fill opening and
            // closing it.
            return connection;
        }


        public override Table GetRawTable(string tableName)
        {
            // Aqcuire a new connection
            SalesforceConnection connection = (SalesforceConnection)this.GetPreparedConnection();

            // Create a schema and table
            TableSchema schema = this.GetRawTableSchema(tableName);
            Table table = new Table(schema);

            // Read the raw Table
            try
            {
                IDbConnection conn = connection as IDbConnection;

                // We use a plain fashion with the column name now ignoring the existing ColumnAliases
                IDbCommand command = conn.CreateCommand();
                // With null names and values, SelectRows returns a plain SELECT * with no WHERE
                // clause and no culture-dependent formatting.
                command.CommandText = SqlGenerator.SelectRows(tableName, null, null, this.culture);

                conn.Open();
                using (IDataReader reader = command.ExecuteReader())
                {
                    // Loop the reader
                    while (reader.Read())
                    {
                        // Create an array of proper length
                        object[] rowData = new object[reader.FieldCount];

                        // Fetch the values and add them to the table
                        reader.GetValues(rowData);
                        table.DataRows.Add(rowData);
                    }
                }

                conn.Close();
                conn.Dispose();
                
                
            }
            catch (SalesforceException)
            {
            }


            return table;
        }

        /// <summary>
        /// Executes a SELECT TOP FROM WHERE query, 
        /// and returns the result, expected in records.
        /// </summary>
        /// <param name="tableSchema">The name of the table to execute the query for (if any).</param>
        /// <param name="filters">The slicers.</param>
        /// <param name="restrictRows">The number of rows to limit the query to or <b>0</b> to 
        /// not set a limit.</param>
        /// <returns>Result set from the query.</returns>
        protected override IDataReader ExecuteSelectAllQuery(ITableSchema tableSchema, SlicerCollection filters, int restrictRows)
        {
            // Validate the parameters
            if (connection == null) throw new InvalidOperationException("There is no open connection to the database.");

            executingCommand = this.CreateCommand(connection);

            if (tableSchema.SqlExpression == null)
            {
                // Get the sql table
                SqlTable table = this.CreateFilteredSelectAllSqlTable(tableSchema, filters, restrictRows);

                executingCommand.CommandText = this.GetSqlScripter().GenerateScript(table);
            }
            else
            {
                executingCommand.CommandText = tableSchema.SqlExpression;
            }

            try
            {
                IDataReader reader = executingCommand.ExecuteReader();

                return reader;
            }
            catch (Exception e)
            {
                DatabaseException exception = this.GetExceptionProvider().QueryExecution(e);
                if (exception == null)
                {
                    // "throw e" resets the stack trace of the original exception.
                    throw e;
                }
                throw exception;
            }
            finally
            {
                // The finally block disposes the command while the returned reader is still open.
                // Whether the reader stays usable depends on the provider.
                executingCommand.Dispose();
                executingCommand = null;
            }
        }

        /// <summary>
        /// Method to get Raw Table Schema 
        /// </summary>
        /// <param name="tableName">The name of the table to read the columns of.</param>
        /// <returns>The schema of the table.</returns>
        protected override TableSchema GetRawTableSchema(string tableName)
        {
            if (tableName == null)
            {
                throw new ArgumentNullException("tableName");
            }

            // Make a new schema from the scrap
            TableSchema schema = new TableSchema(this.ProviderName, PROVIDER, tableName, DateTime.MinValue, DateTime.MinValue, "", "");

            // Read the columns of the table from the database
            try
            {
                // Aqcuire a new connection
                SalesforceConnection connection = (SalesforceConnection)this.GetPreparedConnection();

                string sql = string.Format("SELECT  COLUMN_NAME,DB_TYPE,CHARACTER_MAXIMUM_LENGTH  FROM SYS_COLUMNS WHERE (TABLE_NAME = '{0}')", SqlGenerator.EscapeLiteral(tableName));

                SalesforceDataAdapter adapter = new SalesforceDataAdapter(sql,connection);

                // Create a table
                DataTable table = new DataTable();
                adapter.Fill(table);

                foreach (System.Data.DataRow row in table.Rows)
                {
                    // Convert the type if we are able to
                    bool sqlDbTypeConverted = true;

                    // DB_TYPE is unboxed straight to DbType, so it must hold a value of that enum
                    // type or an integer matching it. If it holds another boxed type, the cast
                    // throws InvalidCastException, which the SalesforceException handler below
                    // does not catch.
                    DbType datatype = (DbType)row["DB_TYPE"]; //example type
                    DbType type = datatype;
                    SqlParameter param = new SqlParameter();
                    try
                    {
                        // Setting DbType on a SqlParameter maps it to the matching SqlDbType.
                        // DbType values that have no SQL Server mapping throw, and those columns
                        // fall back to NVarChar.
                        param.DbType = type;
                    }
                    catch (Exception)
                    {
                        param.SqlDbType = SqlDbType.NVarChar;
                    }

                    SqlDbType sqlDbType = param.SqlDbType;



                    // Create the column
                    Databases.DataColumn column = new Databases.DataColumn(row["COLUMN_NAME"].ToString(), row["COLUMN_NAME"].ToString(), sqlDbType, (int)row["CHARACTER_MAXIMUM_LENGTH"]);

                    // Add the column to the schema
                    schema.DataColumns.Add(column);
                }

                connection.Close();
                connection.Dispose();
            }
            catch (SalesforceException)
            {
            }

            // Return the scheme
            return schema;
        }

        /// <summary>
        /// Closes the connection.
        /// </summary>
        public override void CloseConnection()
        {
            if (connection == null)
            {
                return;
            }

            connection.Close();
            connection.Dispose();
            connection = null;
            this.isConnected = false;
        }

        /// <summary>
        /// Gets all raw tables.
        /// </summary>
        /// <param name="fetchColumns">True to fetch columns.</param>
        /// <param name="fetchIndexes">True to fetch indexes.</param>
        /// <returns>A collection iof all tables.</returns>
        protected override List<TableSchema> GetAllRawTables(bool fetchColumns, bool fetchIndexes)
        {
            // Aequire a new connection
            SalesforceConnection connection = (SalesforceConnection)this.GetPreparedConnection();

            // Create the query to select the table schemas and populate it
            string sql =  string.Format("SELECT DISTINCT TABLE_NAME  FROM  SYS_COLUMNS");

            SalesforceDataAdapter adapter = new SalesforceDataAdapter(sql, connection);

            // Create a table
            DataTable tableSchemaTable = new DataTable();
            adapter.Fill(tableSchemaTable);

            // Convert the table into usable schemas
            List<TableSchema> returnValue = this.GetBasicSchemas(tableSchemaTable);

            connection.Close();
            connection.Dispose();

            return returnValue;
        }

        #region Get SqlSchemaprovider

        public override ISqlScripter GetSqlScripter()
        {
            return new Prism.Libraries.QuestionComposition.Databases.SalesForce.Translation.SqlServerScriptGenerator();
        }

        #endregion

        // It is not designed like a normal sql database
        internal override IExceptionProvider GetExceptionProvider()
        {
            return new SalesForceExceptionProvider();
        }

        #region AnalyticDatabase

        /// <summary>
        /// Casts a value to a big integer.
        /// </summary>
        /// <param name="value">The value to cast.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>The cast result.</returns>
        protected override AnalyticDatabase.DataTypeCastResult CastToBigInt(object value, out long newValue)
        {
            // Null and DBNull report Success while leaving long.MinValue, which stands in for null
            // here.
            newValue = long.MinValue;

            if (value == null || value == DBNull.Value)
            {
                return DataTypeCastResult.Success;
            }

            if (value is long)
            {
                newValue = (long)value;
                return DataTypeCastResult.Success;
            }

            if (value is int)
            {
                newValue = Convert.ToInt64((int)value);
                return DataTypeCastResult.Success;
            }

            if (value is short)
            {
                newValue = Convert.ToInt64((short)value);
                return DataTypeCastResult.Success;
            }

            if (value is double)
            {
                double casted = (double)value;
                newValue = Convert.ToInt64(casted);
                // Convert.ToInt64 rounds half to even, not truncates. 2.5 gives 2 and 3.7 gives 4,
                // yet both are flagged Truncated. Values outside the long range throw
                // OverflowException.
                if (casted - Math.Floor(casted) == 0)
                {
                    return DataTypeCastResult.Success;
                }
                else
                {
                    return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
                }
            }

            if (value is decimal)
            {
                decimal casted = (decimal)value;
                newValue = Convert.ToInt64(casted);
                if ((casted - Math.Floor(casted)) == 0)
                {
                    return DataTypeCastResult.Success;
                }
                else
                {
                    return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
                }
            }

            if (value is string)
            {
                long casted;
                if (long.TryParse(value.ToString(), out casted))
                {
                    newValue = casted;
                    return DataTypeCastResult.Success;
                }
                return DataTypeCastResult.Failure;
            }

            return DataTypeCastResult.Failure;
        }

        /// <summary>
        /// Casts a value to an integer.
        /// </summary>
        /// <param name="value">The value to cast.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>The cast result.</returns>
        protected override AnalyticDatabase.DataTypeCastResult CastToInt(object value, out object newValue)
        {
            newValue = null;

            if (value == null || value == DBNull.Value)
            {
                return DataTypeCastResult.Success;
            }

            if (value is int)
            {
                newValue = value;
                return DataTypeCastResult.Success;
            }

            if (value is long)
            {
                // Every widening or narrowing conversion is flagged Truncated, even when the value
                // fits exactly. A short is flagged as well. Values out of range throw
                // OverflowException instead of returning Failure.
                newValue = Convert.ToInt32((long)value);
                return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
            }

            if (value is short)
            {
                newValue = Convert.ToInt32((short)value);
                return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
            }

            if (value is double)
            {
                // Doubles round to the nearest even integer. For example, 2.5 gives 2.
                newValue = Convert.ToInt32((double)value);
                return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
            }

            if (value is decimal)
            {
                newValue = Convert.ToInt32((decimal)value);
                return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
            }

            if (value is string)
            {
                int casted;
                if (int.TryParse(value.ToString(), out casted))
                {
                    newValue = casted;
                    return DataTypeCastResult.Success;
                }
                return DataTypeCastResult.Failure;
            }

            return DataTypeCastResult.Failure;
        }

        /// <summary>
        /// Casts a value to a small integer.
        /// </summary>
        /// <param name="value">The value to cast.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>The cast result.</returns>
        protected override AnalyticDatabase.DataTypeCastResult CastToSmallInt(object value, out object newValue)
        {
            newValue = null;

            if (value == null || value == DBNull.Value)
            {
                return DataTypeCastResult.Success;
            }

            if (value is short)
            {
                newValue = value;
                return DataTypeCastResult.Success;
            }

            if (value is long)
            {
                // Conversions to short throw OverflowException outside -32768 to 32767.
                newValue = Convert.ToInt16((long)value);
                return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
            }

            if (value is int)
            {
                newValue = Convert.ToInt16((int)value);
                return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
            }

            if (value is double)
            {
                newValue = Convert.ToInt16((double)value);
                return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
            }

            if (value is decimal)
            {
                newValue = Convert.ToInt16((decimal)value);
                return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
            }

            if (value is string)
            {
                short casted;
                if (short.TryParse(value.ToString(), out casted))
                {
                    newValue = casted;
                    return DataTypeCastResult.Success;
                }
                return DataTypeCastResult.Failure;
            }

            return DataTypeCastResult.Failure;
        }

        /// <summary>
        /// Casts a value to a decimal.
        /// </summary>
        /// <param name="value">The value to cast.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>The cast result.</returns>
        protected override AnalyticDatabase.DataTypeCastResult CastToDecimal(object value, out decimal newValue)
        {
            newValue = 0;

            if (value == null || value == DBNull.Value)
            {
                return DataTypeCastResult.Success;
            }

            if (value is decimal)
            {
                newValue = (decimal)value;
                return DataTypeCastResult.Success;
            }

            if (value is long)
            {
                newValue = Convert.ToDecimal((long)value);
                return DataTypeCastResult.Success;
            }

            if (value is int)
            {
                newValue = Convert.ToDecimal((int)value);
                return DataTypeCastResult.Success;
            }

            if (value is short)
            {
                newValue = Convert.ToDecimal((short)value);
                return DataTypeCastResult.Success;
            }

            if (value is double)
            {
                // Convert.ToDecimal on a double keeps at most 15 significant digits. NaN,
                // infinity, and values beyond decimal range throw.
                newValue = Convert.ToDecimal((double)value);
                return DataTypeCastResult.Success;
            }

            if (value is string)
            {
                decimal casted;
                // This parses with the current culture, not the instance culture.
                if (decimal.TryParse(value as string, out casted))
                {
                    newValue = casted;
                    return DataTypeCastResult.Success;
                }
                return DataTypeCastResult.Failure;
            }

            return DataTypeCastResult.Failure;
        }

        /// <summary>
        /// Casts a value to a text.
        /// </summary>
        /// <param name="value">The value to cast.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>The cast result.</returns>
        protected override AnalyticDatabase.DataTypeCastResult CastToNChar(object value, out string newValue)
        {
            newValue = null;

            if (value == null || value == DBNull.Value)
            {
                return DataTypeCastResult.Success;
            }

            if (value is string)
            {
                newValue = value.ToString();
                return DataTypeCastResult.Success;
            }

            // Calling the ToString on a non-text data type might get us into trouble
            newValue = value.ToString();
            return DataTypeCastResult.Success;
        }

        /// <summary>
        /// Casts a value to a DateTime.
        /// </summary>
        /// <param name="value">The value to cast.</param>
        /// <param name="culture">A culture-specific <see cref="CultureInfo"/> that is used (explicit) when parsing
        /// strings.</param>
        /// <param name="newValue">The new value.</param>
        /// <returns>The cast result.</returns>
        protected override AnalyticDatabase.DataTypeCastResult CastToDateTime(
            object value,
            CultureInfo culture,
            out DateTime newValue)
        {
            newValue = DateTime.MinValue;

            if (value == null || value == DBNull.Value)
            {
                return DataTypeCastResult.Success;
            }

            if (culture == null)
            {
                culture = CultureInfo.CurrentCulture;
            }

            if (value is DateTime)
            {
                newValue = (DateTime)value;
                return DataTypeCastResult.Success;
            }

            // Strings are not parsed, even though a culture is resolved above. Only DateTime
            // values succeed.
            return DataTypeCastResult.Failure;
        }

        /// <summary>
        /// Gets a value indicating whether this analytic database supports the <b>SqlRank</b> SQL function.
        /// </summary>
        /// <value>A boolean value indicating whether this analytic database supports the <b>SqlRank</b> SQL function.</value>
        protected override bool SupportsSqlRankFunction
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this analytic database supports the <b>SqlRunningAggregation</b> SQL function.
        /// </summary>
        /// <value>A boolean value indicating whether this analytic database supports the <b>SqlRunningAggregation</b> SQL function.</value>
        protected override bool SupportsSqlRunningAggregationFunction
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Method to insert data
        /// </summary>
        /// <param name="tableName">Name of the table to insert the data to</param>
        /// <param name="table">The Data Table</param>
        /// <returns>Insert SQL</returns>
        protected override List<string> InsertSQL(string tableName, ITable table)
        {
            // Reset the cursor
            table.DataRows.Reset();

            // GetTempFileName creates the file on disk. Nothing shown deletes it after the BULK
            // INSERT runs. The SQL server must be able to read this path.
            string path = System.IO.Path.GetTempFileName();
            // Unicode encoding here means UTF-16, which matches DATAFILETYPE widechar in the
            // generated statement.
            StreamWriter writer = new StreamWriter(path, false, System.Text.Encoding.Unicode);

            while (table.DataRows.MoveNext())
            {
                IDataRow currentRow = table.DataRows.CurrentRow;

                string prependValue = string.Empty;
                for (int i = 0; i < table.DataColumns.Count; i++)
                {
                    writer.Write(prependValue);

                    if ((currentRow[i] is ErroneousRowItem) || (currentRow[i] == DBNull.Value) || (currentRow[i] == null))
                    {
                        // Writing DBNull.Value outputs its ToString, which is an empty string. An
                        // empty field loads as NULL.
                        writer.Write(DBNull.Value);
                    }
                    else if (currentRow[i] is DateTime)
                    {
                        DateTime dateTime = (DateTime)currentRow[i];
                        // Years before 1900 are clamped to 1900 in the same way as EqualsToValue,
                        // and milliseconds are dropped.
                        if (dateTime.Year < 1900)
                        {
                            dateTime = new DateTime(
                                1900,
                                dateTime.Month,
                                dateTime.Day,
                                dateTime.Hour,
                                dateTime.Minute,
                                dateTime.Second);
                        }
                        // Dates are formatted with the instance culture, which is en-US (LCID
                        // 1033) with user overrides off.
                        writer.Write(dateTime.ToString(this.culture));

                    }
                    else if (currentRow[i] is decimal)
                    {
                        decimal decimalValue = (decimal)currentRow[i];
                        // Decimals are written with the column's scale. For example, scale 2 turns
                        // 3.14159 into "3.14". The current culture supplies the decimal mark.
                        writer.Write(decimalValue.ToString("F" + table.DataColumns[i].NumericScale));
                    }
                    else
                    {
                        if (currentRow[i] != null)
                        {
                            // Values are written without escaping. A value that contains "|" or
                            // "^" shifts fields or splits rows in the file.
                            string toWrite = currentRow[i].ToString();
                            writer.Write(toWrite);
                        }
                    }

                    // The separator is written before every field except the first, so a row with
                    // n columns holds n-1 separators and ends with "^".
                    prependValue = BULK_INSERT_FIELD_SEPARATOR;
                }
                writer.Write(BULK_INSERT_ROW_TERMINATOR);
            }
            writer.Flush();
            writer.Close();

            // Create the query
            List<string> returnValue = new List<string>();
            returnValue.Add(SqlGenerator.BulkInsert(
                tableName,
                path,
                BULK_INSERT_FIELD_SEPARATOR,
                BULK_INSERT_ROW_TERMINATOR));

            // Return it
            return returnValue;
        }

        /// <summary>
        /// Method to create table
        /// </summary>
        /// <param name="tableName">Name of the table to create</param>
        /// <param name="table">The Data Table</param>
        /// <returns>Create Table SQL</returns>
        protected override List<string> CreateTableSQL(string tableName, ITable table)
        {
            // Create the query
            List<string> returnValue = new List<string>();
            returnValue.Add(SqlGenerator.CreateTable(tableName, table.DataColumns));

            // Return it
            return returnValue;
        }

        /// <summary>
        /// Method to create the index
        /// </summary>
        /// <param name="tableName">Name of the table to create</param>
        /// <param name="indexes">The index dictionary</param>
        /// <returns>The create table SQL</returns>
        protected override List<string> CreateIndexSQL(string tableName, ITableIndexDictionary indexes)
        {
            // Create the query
            List<string> returnValue = new List<string>();
            for (int i = 0; i < indexes.Count; i++)
            {
                returnValue.Add(SqlGenerator.CreateIndex(tableName, indexes[i]));
            }

            // Return it
            return returnValue;
        }

        /// <summary>
        /// Method to Drop Table
        /// </summary>
        /// <param name="tableName">Name of the table to drop</param>
        /// <returns>SQL to DROP the table</returns>
        protected override List<string> DropTableSQL(string tableName)
        {
            // Create the query
            List<string> returnValue = new List<string>();
            returnValue.Add(SqlGenerator.DeleteTable(tableName));

            // Return it
            return returnValue;
        }

        /// <summary>
        /// Method to Delete Table all rows
        /// </summary>
        /// <param name="tableName">Name of the table to delete rows from</param>
        /// <returns>SQL to delete all table rows</returns>
        protected override List<string> DeleteAllRowsSQL(string tableName)
        {
            // Create the query
            List<string> returnValue = new List<string>();
            returnValue.Add(SqlGenerator.DeleteTableContent(tableName));

            // Return it
            return returnValue;
        }

        /// <summary>
        /// Method to delete rows by column value
        /// </summary>
        /// <param name="tableName">Name of the table to delete rows from</param>
        /// <param name="columnName">Name of the column</param>
        /// <param name="columnValue">Value of the column</param>
        /// <returns>SQL for table row deletion</returns>
        protected override List<string> DeleteRowsByColumnValueSQL(
            string tableName,
            string columnName,
            object columnValue)
        {
            string[] columnNames = new string[] { columnName };
            object[] columnValues = new object[] { columnValue };

            // Create the query
            List<string> returnValue = new List<string>();
            returnValue.Add(SqlGenerator.DeleteRowsAnd(tableName, columnNames, columnValues));

            // Return it
            return returnValue;
        }

        /// <summary>
        /// Method to update rows SQL
        /// </summary>
        /// <param name="tableName">Name of the table to update rows for</param>
        /// <param name="columnName">Name of the column to updat</param>
        /// <param name="columnValue">Value of the column to update</param>
        /// <param name="filterColumnName">Name of the column to filter rows by</param>
        /// <param name="filterColumnValue">Value of the column to filter rows by</param>
        /// <returns>SQL to update the row</returns>
        protected override List<string> UpdateRowsByColumnValueSQL(
            string tableName,
            string columnName,
            object columnValue,
            string filterColumnName,
            object filterColumnValue)
        {
            string[] columnNames = new string[] { columnName };
            object[] columnValues = new object[] { columnValue };
            string[] filterColumnNames = new string[] { filterColumnName };
            object[] filterColumnValues = new object[] { filterColumnValue };

            // Create the query
            List<string> returnValue = new List<string>();
            returnValue.Add(SqlGenerator.UpdateTable(
                tableName,
                columnNames,
                columnValues,
                filterColumnNames,
                filterColumnValues,
                this.culture));

            // Return it
            return returnValue;
        }

        /// <summary>
        /// Method to select all rows by Column value
        /// </summary>
        /// <param name="tableName">Name of the table to make the SQL for</param>
        /// <param name="filterColumnName">Name of the column to filter rows by</param>
        /// <param name="filterColumnValue">Value of the column to filter rows by</param>
        /// <returns>Generated SQL</returns>
        protected override string SelectRowsByColumnValueSQL(string tableName, string filterColumnName, object filterColumnValue)
        {
            string[] columnNames = new string[] { filterColumnName };
            object[] columnValues = new object[] { filterColumnValue };

            return SqlGenerator.SelectRows(tableName, columnNames, columnValues, this.culture);
        }

        /// <summary>
        /// Method to select all the rows in the table
        /// </summary>
        /// <param name="tableName">Name of the table from which to select all the rows</param>
        /// <returns>SQL</returns>
        protected override string SelectAllRowsSQL(string tableName)
        {
            return SqlGenerator.SelectRows(tableName, null, null, this.culture);
        }

        /// <summary>
        /// Method to select all table names
        /// </summary>
        /// <param name="database">Name of the database from which to select all table name</param>
        /// <param name="tableColumnName">Name of the table column</param>
        /// <returns>SQL</returns>
        protected override string SelectAllTableNamesSQL(string database, out string tableColumnName)
        {
            tableColumnName = SCHEMA_TABLE_NAME_FIELD;
            return SqlGenerator.TableSchema(database, null);
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the SalesForceDatabase class.
        /// </summary>
        /// <param name="cp">A configuration object.</param>
        public SalesForceDatabase(SalesForceConnectionProperties cp)
            : this(cp.Server, cp.Database, cp.UserName, cp.Password, cp.AccessToken)
        {
        }

        /// <summary>
        /// Initializes a new instance of the SalesForceDatabase class.
        /// </summary>
        /// <param name="serverName">The name of the server.</param>
        /// <param name="databaseName">The name of the database.</param>
        /// <param name="userName">The user name.</param>
        /// <param name="password">The password.</param>
        /// <param name="accessToken">The security token.</param>
        public SalesForceDatabase(string serverName, string databaseName, string userName, string password, string accessToken)
        {
            // Validate the parameters
            if (serverName == null) serverName = "";
            if (databaseName == null) databaseName = "";

            this.serverName = serverName;
            this.databaseName = databaseName;

            this.userName = userName;
            this.password = password;
            this.accessToken = accessToken;

            // cacheDir is created per instance when it is missing. The static field initializes
            // before the constructor runs.
            if (!Directory.Exists(cacheDir))
                Directory.CreateDirectory(cacheDir);
        }

        #region GetSchemaRelationshipDataTable

        protected override DataTable GetSchemaRelationshipDataTable(string tableName)
        {
            SalesforceDataAdapter adapter = new SalesforceDataAdapter();
            DataSet ds = new DataSet();

            SalesforceConnection connection = (SalesforceConnection)this.GetPreparedConnection();
            adapter.SelectCommand = connection.CreateCommand();
            adapter.SelectCommand.CommandText = SalesForceDatabase.SqlGenerator.PublicForeignKeys(tableName);

            adapter.Fill(ds);

            connection.Close();
            connection.Dispose();

            // This assumes Fill produced at least one table.
            return ds.Tables[0];
        }

        #endregion

        #region GetSchemaRelationshipDataTable

        // Returns all child/foreign key relations into a table schema.
        public virtual ITableSchema GetTableSchemaWithChildTables(string tableName)
        {
            TableSchema schema = this.GetRawTableSchema(tableName);

            DataTable relationships = new DataTable();

            try
            {
                relationships = this.GetSchemaRelationshipDataTable(tableName);
            }
            catch (Exception)
            {
            }

            // Using lists in case childTable has multiple constraints to the same parent
            Dictionary<string, KeyValuePair<List<string>, List<string>>> relations = new Dictionary<string, KeyValuePair<List<string>, List<string>>>();
            Dictionary<string, object> uniqueChildTables = new Dictionary<string, object>();

            for (int i = 0; i < relationships.Rows.Count; i++)
            {
                string parent = relationships.Rows[i]["RELATED_FIELD"] as string;
                string childTable = relationships.Rows[i]["TABLE_NAME"] as string;
                string child = relationships.Rows[i]["FIELD"] as string;

                // Self-references are skipped. The last two conditions test the same thing.
                if (parent != null && childTable != null && child != null && tableName != childTable && childTable != tableName)
                {
                    // This records each child table once, in first-seen order, for the loop below.
                    if (!uniqueChildTables.ContainsKey(childTable)) uniqueChildTables.Add(childTable, null);

                    KeyValuePair<List<string>, List<string>> keyPair;
                    if (!relations.TryGetValue(childTable, out keyPair))
                    {
                        keyPair = new KeyValuePair<List<string>, List<string>>(new List<string>(), new List<string>());
                        relations.Add(childTable, keyPair);
                    }

                    // Parent and child field lists grow in step, so index k in each list forms one
                    // key pair.
                    keyPair.Key.Add(parent);
                    keyPair.Value.Add(child);
                }
            }

            foreach (KeyValuePair<string, object> kv in uniqueChildTables)
            {
                string childTable = kv.Key;
                KeyValuePair<List<string>, List<string>> keyPair = relations[childTable];
                schema.ChildRelations.Add(new TableRelation(tableName,
                    childTable,
                    keyPair.Key.ToArray(),
                    keyPair.Value.ToArray()));
            }

            return schema;
        }

        #endregion

        /// <summary>
        /// Tests the analytic database.
        /// </summary>
        /// <param name="serverName">SalesForce Server Name</param>
        /// <param name="databaseName">SalesForce Database Name</param>
        /// <param name="userName">SalesForce User Name</param>
        /// <param name="password">SalesForce Password</param>
        /// <param name="accessToken">SalesForce Token</param>
        public static void TestSalesForceDatabase(string serverName, string databaseName, string userName, string password, string accessToken)
        {
            // Validate the parameters
            if (serverName == null) serverName = "";
            if (databaseName == null) databaseName = "";

            SalesforceConnectionStringBuilder connectionString = new SalesforceConnectionStringBuilder();

            connectionString.Host = @"login.salesforce.com";
            connectionString.UserId = userName;
            connectionString.Password = password;
            connectionString.SecurityToken = accessToken;

            connectionString.ConnectionTimeout = 0;

            // Create the object
            SalesforceConnection connection = new SalesforceConnection(connectionString.ToString());

            // Open the connection
            connection.Open();

            // Create the query to select the table schemas and populate it
            string sql = string.Format("SELECT Top 1 ID FROM Account");

            SalesforceDataAdapter adapter = new SalesforceDataAdapter(sql, connection);

            // Create a table
            DataTable schemaTable = new DataTable();
            adapter.Fill(schemaTable);

            // Close the new connection
            connection.Close();
        }

        #region Properties

        /// <summary>
        /// The path to the folder containing cache information.
        /// </summary>
        private static readonly string cacheDir = Path.Combine(Prism.Runtime.Base.AppStatics.ResourcesFolder, "SalesForce");

        /// <summary>
        /// Absolute path the the cache.
        /// </summary>
        private static readonly string cache = Path.Combine(cacheDir, "cache.db");

        /// <summary>
        /// Gets the name of the provider to use to fetch data from this storage database.
        /// </summary>
        public override string ProviderName
        {
            get
            {
                return SalesForceDatabase.PROVIDER;
            }
        }

        /// <summary>
        /// Gets the connection properties object that is (currently) being used to connect to this storage database.
        /// </summary>
        public override Prism.Libraries.QuestionComposition.Databases.ConnectionProperties ConnectionProperties
        {
            get
            {
                // Make a safe copy of the connection properties and return it.
                DatabaseConnectionProperties points = base.ConnectionProperties as DatabaseConnectionProperties;
                // A new properties object is built on each read, so changes to the returned copy
                // do not affect this database.
                return new SalesForceConnectionProperties(points.Provider, points.Server, points.Database, points.UserName, points.Password, points.Culture, this.accessToken);
            }
        }

        #endregion
        /// <summary>
        /// These statics are shared across all instances and threads without locking.
        /// </summary>
        public static bool RefreshCash = false;
        public static string LastUserName = string.Empty;
        public static string LastPassword = string.Empty;

        /// <summary>
        /// Local Machine Name
        /// </summary>
        protected readonly string localMachine = Environment.MachineName;

        /// <summary>
        /// Provides the culture to create tables according to and to use for formatting numeric types as strings.
        /// </summary>
        protected readonly CultureInfo culture = new CultureInfo(1033, false);
    }
}
