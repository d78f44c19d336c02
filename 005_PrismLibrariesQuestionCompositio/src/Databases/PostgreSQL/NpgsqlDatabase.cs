/*
 * Connects the question-composition storage layer to a PostgreSQL-family server through Npgsql. It
 * builds connections from "host:port" server strings and reads table, column and foreign-key
 * schemas from information_schema. It also reads whole tables into Table objects and converts cell
 * values between .NET types. The nested SqlGenerator turns table names, columns and filter values
 * into bracket-quoted SQL text, which the protected *SQL overrides return as statement lists.
 * InsertSQL writes rows to a UTF-16 temp file and returns a statement that loads that file, so the
 * file has to exist when the statement runs. The nested metadata provider opens a connection for
 * each call, lends it to a provider chosen by ProviderName, and closes it afterwards.
 */
using Npgsql;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

using Prism.Libraries.QuestionComposition.Databases.PostgreSQL.Translation;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base;
using Prism.Runtime.Common;


namespace Prism.Libraries.QuestionComposition.Databases.PostgreSQL
{
    /// <summary>
    /// Each QueryRunner attribute pairs a query type with the runner type registered for it on this
    /// database, and DefaultQuery marks TableQuery.
    /// </summary>
    [QueryRunner(typeof(TableWhereColumnQuery), typeof(TableWhereColumnQueryRunner<NpgsqlDatabase>))]
    [QueryRunner(typeof(SqlQuery), typeof(SqlQueryRunner))]
    [QueryRunner(typeof(TableQuery), typeof(TableQueryRunner<NpgsqlDatabase>))]
    [DefaultQuery(typeof(TableQuery))]
    public class NpgsqlDatabase : StorageDatabase, IStorageDatabase
    {
        public const string PROVIDER = "PostgreSQL";
        public const string PROVIDER_REDSHIFT = "RedShift";
        public const string PROVIDER_HEROKU_POSTGRES = "HerokuPostgres";  
              
        /// <summary>
        /// Chooses between the two connection strings in GetPreparedConnection and is carried into
        /// the ConnectionProperties copy.
        /// </summary>
        public bool SslEnable;
        public string NpgsqlFileName { get; private set; }
        /// <summary>
        /// PROVIDER is only the initializer: every constructor ends in the one that overwrites this
        /// field with its providerName argument, null included.
        /// </summary>
        private readonly string _providerName = PROVIDER;
        protected readonly string localMachine = System.Environment.MachineName;
        /// <summary>
        /// Fixed culture built from LCID 1033 with user overrides off, so date text in generated
        /// SQL and in the bulk-insert file does not follow the machine's regional settings.
        /// </summary>
        protected readonly CultureInfo culture = new CultureInfo(1033, false);

        #region MetadataProvider

        /// <summary>
        /// Adapts the database to IMetadataProvider. Each member wraps the caller's callbacks in a
        /// consumer and walks from the given member, level or dimension up to its data source. It
        /// then opens a connection through the owning database, sets it on the provider's
        /// Connection property, delegates the lookup and closes the connection. The provider object
        /// is shared by all calls on one instance, so its Connection keeps pointing at whatever the
        /// most recent call set.
        /// </summary>
        private class NpgsqlMetadataProvider : IMetadataProvider
        {
            private NpgsqlDatabase database;
            private Prism.Runtime.UAS.Providers.IProvider metadataProvider;

            public NpgsqlMetadataProvider(NpgsqlDatabase database)
            {
                if (database == null)
                {
                    throw new ArgumentNullException("database");
                }

                this.database = database;
                // Looked up once per instance from the database's ProviderName, so a database
                // built with RedShift or HerokuPostgres as provider name gets whatever provider is
                // registered under that name.
                this.metadataProvider = Prism.Runtime.UAS.Providers.ProviderInfo.GetProvider(this.database.ProviderName);
            }

            #region IMetadataProvider Members

            /// <summary>
            /// The member's own level is passed to the provider as nextLevel, and the level
            /// argument goes alongside it unchanged.
            /// </summary>
            public void GetAncestorMember(Member member, Level level, Prism.Libraries.QuestionComposition.Data.MetaDataConsumers.MemberConsumerMethod callback1, Prism.Libraries.QuestionComposition.Data.MetaDataConsumers.TimeMemberConsumerMethod callback2)
            {
                Prism.Libraries.QuestionComposition.Data.MetaDataConsumers.MemberConsumer consumer = new Prism.Libraries.QuestionComposition.Data.MetaDataConsumers.MemberConsumer(callback1, callback2);

                DataSource source = member.ParentDimension.ParentDataSource;
                Dimension dimension = (Dimension)member.ParentDimension;
                Level nextLevel = (Level)member.ParentLevel;

                // The lookup call takes no connection argument, so the provider's Connection must
                // be set first; the connection is closed once the provider call has returned.
                SqlConnection sqlConnection = (SqlConnection)database.GetOpenConnection();
                metadataProvider.Connection = sqlConnection;
                metadataProvider.GetAncestorMember(source, dimension, nextLevel, member, level, consumer);

                database.CloseConnection(sqlConnection);
            }

            public void GetDefaultMember(Dimension dimension, Prism.Libraries.QuestionComposition.Data.MetaDataConsumers.MemberConsumerMethod callback1, Prism.Libraries.QuestionComposition.Data.MetaDataConsumers.TimeMemberConsumerMethod callback2)
            {
                Prism.Libraries.QuestionComposition.Data.MetaDataConsumers.MemberConsumer consumer = new Prism.Libraries.QuestionComposition.Data.MetaDataConsumers.MemberConsumer(callback1, callback2);

                // Same sequence as GetAncestorMember, starting from the dimension's data source
                // instead of a member.
                DataSource source = dimension.ParentDataSource;

                SqlConnection sqlConnection = (SqlConnection)database.GetOpenConnection();
                metadataProvider.Connection = sqlConnection;
                metadataProvider.GetDefaultMemberForDimension(source, dimension, consumer);

                database.CloseConnection(sqlConnection);
            }

            public void GetDefaultMeasure(Dimension dimension, Prism.Libraries.QuestionComposition.Data.MetaDataConsumers.MeasureConsumerMethod callback)
            {
                Prism.Libraries.QuestionComposition.Data.MetaDataConsumers.MeasureConsumer consumer = new Prism.Libraries.QuestionComposition.Data.MetaDataConsumers.MeasureConsumer(callback);

                // Same sequence for the measure dimension; only the provider method differs.
                DataSource source = dimension.ParentDataSource;

                SqlConnection sqlConnection = (SqlConnection)database.GetOpenConnection();
                // Like the other members, this call gives the provider the new connection.
                metadataProvider.Connection = sqlConnection;
                metadataProvider.GetDefaultMemberForMeasureDimension(source, dimension, consumer);

                database.CloseConnection(sqlConnection);
            }

            public void GetLevelAttributes(Level level, Prism.Libraries.QuestionComposition.Data.MetaDataConsumers.MemberAttributeConsumerMethod callback)
            {
                Prism.Libraries.QuestionComposition.Data.MetaDataConsumers.MemberAttributeConsumer consumer = new Prism.Libraries.QuestionComposition.Data.MetaDataConsumers.MemberAttributeConsumer(callback);

                // The dimension comes from the level itself, so the caller supplies only the
                // level.
                DataSource source = level.ParentDimension.ParentDataSource;
                Dimension dimension = (Dimension)level.ParentDimension;

                SqlConnection sqlConnection = (SqlConnection)database.GetOpenConnection();
                metadataProvider.Connection = sqlConnection;
                metadataProvider.GetAvailableMemberAttributesForLevel(source, dimension, level, consumer);

                database.CloseConnection(sqlConnection);
            }

            public void GetMemberAttributes(Member member, Prism.Libraries.QuestionComposition.Data.MetaDataConsumers.MemberAttributeConsumerMethod callback)
            {
                Prism.Libraries.QuestionComposition.Data.MetaDataConsumers.MemberAttributeConsumer consumer = new Prism.Libraries.QuestionComposition.Data.MetaDataConsumers.MemberAttributeConsumer(callback);

                // Dimension and level are both taken from the member before the provider is
                // called.
                DataSource source = member.ParentDimension.ParentDataSource;
                Dimension dimension = (Dimension)member.ParentDimension;
                Level level = (Level)member.ParentLevel;

                SqlConnection sqlConnection = (SqlConnection)database.GetOpenConnection();
                metadataProvider.Connection = sqlConnection;
                metadataProvider.GetMemberAttributes(source, dimension, level, member, consumer);

                database.CloseConnection(sqlConnection);
            }

            #endregion IMetadataProvider Members
        }

        #endregion

        #region Sql Generator

        /// <summary>
        /// Holds only static helpers, and being abstract it cannot be instantiated. Generators that
        /// put a table name into a FROM, INTO or ON position quote it with GetQualifiedTableName,
        /// while catalog lookups compare names as escaped literals. Callers therefore pass raw,
        /// unquoted names.
        /// </summary>
        protected abstract class SqlGenerator
        {
            #region Static methods

            #region Helper methods

            /// <summary>
            /// Doubles each single quote so the value fits inside '...': O'Neil becomes O''Neil.
            /// Null stays null.
            /// </summary>
            private static string EscapeLiteral(string value)
            {
                return value == null ? null : value.Replace("'", "''");
            }

            /// <summary>
            /// Wraps a name in square brackets and doubles any closing bracket, so a]b becomes
            /// [a]]b]. A null name throws NullReferenceException from Replace.
            /// </summary>
            private static string QuoteIdentifier(string name)
            {
                return "[" + name.Replace("]", "]]") + "]";
            }

            /// <summary>
            /// Builds a "[column] = value" clause. Null and DBNull give "IS NULL". Numbers are
            /// written with ToString in the invariant culture. Dates are formatted with the given
            /// culture, or the current one when it is null. Any other value becomes a quoted,
            /// escaped N'...' string.
            /// </summary>
            private static string EqualsToValue(string columnName, object value, CultureInfo culture)
            {
                // now escape the string versions
                columnName = columnName.Replace("]", "]]");
                if (value == null || value == DBNull.Value)
                {
                    return "[" + columnName + "] IS NULL";
                }
                // The listed number types go out bare and culture-independent: int 42 on column
                // Age gives "[Age] = 42", and double 2.5 gives "[Age] = 2.5". Types not listed,
                // such as byte or bool, fall through to the quoted-string branch.
                if (value is short ||
                    value is int ||
                    value is long ||
                    value is double ||
                    value is decimal ||
                    value is double ||
                    value is float ||
                    value is short)
                {
                    return "[" + columnName + "] = " + Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                }
                if (value is DateTime)
                {
                    if (culture == null)
                    {
                        culture = CultureInfo.CurrentCulture;
                    }
                    DateTime val = (DateTime)value;
                    // Dates before 1900 keep their month, day and time but get the year 1900.
                    // Milliseconds are dropped.
                    // workaround of SQL Server 2000 limitation
                    val = Databases.Translation.Helpers.RaiseTo1900(val);
                    // The date text follows the culture's general date format, so the server must
                    // accept that same format for the CAST to succeed.
                    return "[" + columnName + "] = CAST(N'" + val.ToString(culture) + "' AS DATETIME)";
                }
                // Anything else is written through ToString and escaped: the string O'Neil on
                // column Name gives "[Name] = N'O''Neil'".
                return "[" + columnName + "] = N'" + EscapeLiteral(value.ToString()) + "'";
            }

            /// <summary>
            /// Quotes a table name by wrapping it in brackets and doubling each "]", so sales]2
            /// becomes [sales]]2]. A name of four or more characters that starts with ".sys", in
            /// any letter case, is returned untouched. A null name throws NullReferenceException.
            /// </summary>
            public static string GetQualifiedTableName(string tableName)
            {
                if( tableName.Length > 3  && tableName.Substring(0, 4).ToLower() == ".sys")
                {
                    return tableName;
                }
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < tableName.Length; i++)
                {
                    if (tableName[i] == ']')
                    {
                        builder.Append("]]");
                    }
                    else
                    {
                        builder.Append(tableName[i]);
                    }
                }
                return "[" + builder.ToString() + "]";
            }

            #endregion Helper methods

            /// <summary>
            /// Builds one CREATE TABLE statement that lists each column as its quoted name, the
            /// DataType's text and an optional size suffix. A precision above zero takes priority
            /// over text length: precision 10 with scale 2 appends "(10, 2)", while a text column
            /// with real size 50 appends "(50)". A second primary-key column throws MsdeException.
            /// An empty container yields "CREATE TABLE [name] ()".
            /// </summary>
            public static string CreateTable(string tableName, IDataColumnContainer columns)
            {
                StringBuilder builder = new StringBuilder();

                tableName = NpgsqlDatabase.SqlGenerator.GetQualifiedTableName(tableName);

                builder.Append("CREATE TABLE ");
                builder.Append(tableName);
                builder.Append(" (");

                bool hasPrimaryKeyBeenDefined = false;
                for (int i = 0; i < columns.Count; i++)
                {
                    IDataColumn column = columns[i];
                    builder.Append(QuoteIdentifier(column.Name));
                    builder.Append(" ");
                    builder.Append(column.DataType.ToString());
                    if (column.NumericPrecision > 0)
                    {
                        builder.Append("(" + column.NumericPrecision.ToString() + ", " + column.NumericScale.ToString() + ")");
                    }
                    else if (column.IsText)
                    {
                        builder.Append("(");
                        builder.Append(column.DataRealSize);
                        builder.Append(")");
                    }
                    if (column.IsPrimaryKey)
                    {
                        if (hasPrimaryKeyBeenDefined)
                        {
                            throw new MsdeException("Cannot assign two columns as primary keys.");
                        }
                        else
                        {
                            builder.Append(" PRIMARY KEY");
                            hasPrimaryKeyBeenDefined = true;
                        }
                    }
                    // The separator goes only between columns, so the list has no trailing comma.
                    if (i != columns.Count - 1)
                    {
                        builder.Append(", ");
                    }
                }

                builder.Append(")");
                return builder.ToString();
            }

            /// <summary>
            /// Emits CREATE [UNIQUE] [CLUSTERED] INDEX [name] ON [table] (...). Columns[0] is read
            /// unconditionally, so an index needs at least one column; columns a and b give "([a],
            /// [b])".
            /// </summary>
            public static string CreateIndex(string tableName, ITableIndex index)
            {
                tableName = NpgsqlDatabase.SqlGenerator.GetQualifiedTableName(tableName);
                int cnt;
                StringBuilder builder = new StringBuilder();
                builder.Append("CREATE");
                if (index.IsUnique)
                {
                    builder.Append(" UNIQUE");
                }
                if (index.IsClustered)
                {
                    builder.Append(" CLUSTERED");
                }
                builder.Append(" INDEX ");
                builder.Append(QuoteIdentifier(index.Name));
                builder.Append(" ON ");
                builder.Append(tableName);
                builder.Append(" (");
                builder.Append(QuoteIdentifier(index.Columns[0].Name));
                for (cnt = 1; cnt < index.Columns.Count; cnt++)
                {
                    builder.Append(", ");
                    builder.Append(QuoteIdentifier(index.Columns[cnt].Name));
                }
                builder.Append(")");
                return builder.ToString();
            }

            /// <summary>
            /// Removes every row: orders gives "DELETE [orders]".
            /// </summary>
            public static string DeleteTableContent(string tableName)
            {
                //NOTE: there is no attempt to prevent SQL injection attacks via the tableName parameter!!!
                tableName = NpgsqlDatabase.SqlGenerator.GetQualifiedTableName(tableName);

                return "DELETE " + tableName;
            }

            /// <summary>
            /// Returns SELECT * for the table, filtered by column = value pairs joined with AND. If
            /// both arrays are null, everything is selected; one null without the other, or arrays
            /// of different lengths, throw ArgumentException. Two empty arrays pass these checks
            /// and then throw IndexOutOfRangeException on element 0. A null value element throws,
            /// but DBNull.Value is accepted and becomes "IS NULL" through EqualsToValue.
            /// </summary>
            public static string SelectRows(string tableName, string[] columnNames, object[] columnValues, CultureInfo culture)
            {
                //NOTE: there is no attempt to prevent SQL injection attacks via the tableName parameter!!!
                if ((columnNames != null && columnValues == null) ||
                    (columnNames == null && columnValues != null))
                {
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
                }
                if (columnNames != null && columnNames.Length != columnValues.Length)
                {
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
                }

                tableName = NpgsqlDatabase.SqlGenerator.GetQualifiedTableName(tableName);
                if (columnNames == null)
                {
                    return "SELECT * FROM " + tableName;
                }
                else if (columnNames.Length == 1)
                {
                    if (columnNames[0] == null)
                    {
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    }
                    if (columnValues[0] == null)
                    {
                        throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
                    }
                    return "SELECT * FROM " + tableName + " WHERE " + NpgsqlDatabase.SqlGenerator.EqualsToValue(columnNames[0], columnValues[0], culture);
                }
                else
                {
                    StringBuilder builder = new StringBuilder();
                    if (columnNames[0] == null)
                    {
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    }
                    if (columnValues[0] == null)
                    {
                        throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
                    }
                    builder.Append("SELECT * FROM " + tableName + " WHERE " + NpgsqlDatabase.SqlGenerator.EqualsToValue(columnNames[0], columnValues[0], culture));
                    // Names {a, b} with values {1, "x"} give "SELECT * FROM [t] WHERE [a] = 1 AND
                    // [b] = N'x'".
                    for (int i = 1; i < columnNames.Length; i++)
                    {
                        if (columnNames[i] == null)
                        {
                            throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                        }
                        if (columnValues[i] == null)
                        {
                            throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
                        }
                        builder.Append(" AND " + NpgsqlDatabase.SqlGenerator.EqualsToValue(columnNames[i], columnValues[i], culture));
                    }
                    return builder.ToString();
                }
            }

            public static string AllColumnsNoRows(string tableName)
            {
                //NOTE: there is no attempt to prevent SQL injection attacks via the tableName parameter!!!
                // SELECT TOP 0 *
                // is an inlining of SqlCommand.SchemaOnly;
            
                tableName = NpgsqlDatabase.SqlGenerator.GetQualifiedTableName(tableName);
                return "SELECT TOP 0 * FROM " + tableName;
            }

            /// <summary>
            /// Uses the same null and length checks as SelectRows, but every value is written as an
            /// escaped N'...' string through ToString, whatever its type: int 5 on column Id gives
            /// "[Id] = N'5'". Null arrays give a DELETE with no WHERE, which removes all rows, and
            /// empty arrays throw IndexOutOfRangeException.
            /// </summary>
            public static string DeleteRowsAnd(string tableName, string[] columnNames, object[] columnValues)
            {
                //NOTE: there is no attempt to prevent SQL injection attacks via the tableName parameter!!!
                if ((columnNames != null && columnValues == null) ||
                    (columnNames == null && columnValues != null))
                {
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
                }
                if (columnNames != null && columnNames.Length != columnValues.Length)
                {
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
                }

                tableName = NpgsqlDatabase.SqlGenerator.GetQualifiedTableName(tableName);
                if (columnNames == null)
                {
                    return "DELETE " + tableName;
                }
                else if (columnNames.Length == 1)
                {
                    if (columnNames[0] == null)
                    {
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    }
                    if (columnValues[0] == null)
                    {
                        throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
                    }
                    return "DELETE " + tableName + " WHERE " + QuoteIdentifier(columnNames[0]) + " = N'" + EscapeLiteral(columnValues[0].ToString()) + "'";
                }
                else
                {
                    StringBuilder builder = new StringBuilder();
                    if (columnNames[0] == null)
                    {
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    }
                    if (columnValues[0] == null)
                    {
                        throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
                    }
                    builder.Append("DELETE " + tableName + " WHERE " + QuoteIdentifier(columnNames[0]) + " = N'" + EscapeLiteral(columnValues[0].ToString()) + "'");
                    for (int i = 1; i < columnNames.Length; i++)
                    {
                        if (columnNames[i] == null)
                        {
                            throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                        }
                        if (columnValues[i] == null)
                        {
                            throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
                        }
                        // Conditions are joined with AND, so a row is deleted only when every pair
                        // matches.
                        builder.Append(" AND " + QuoteIdentifier(columnNames[i]) + " = N'" + EscapeLiteral(columnValues[i].ToString()) + "'");
                    }
                    return builder.ToString();
                }
            }

            /// <summary>
            /// Drops the whole table: orders gives "DROP TABLE [orders]".
            /// </summary>
            public static string DeleteTable(string tableName)
            {
                //NOTE: there is no attempt to prevent SQL injection attacks via the tableName parameter!!!
                tableName = NpgsqlDatabase.SqlGenerator.GetQualifiedTableName(tableName);

                return "DROP TABLE " + tableName;
            }

            /// <summary>
            /// SET needs at least one column. A null or DBNull SET value is assigned NULL.
            /// Filter conditions are joined with OR, so a row
            /// matching any one filter is updated. The filter arrays' lengths are not checked
            /// against each other, so a shorter value array throws IndexOutOfRangeException.
            /// </summary>
            public static string UpdateTable(string tableName, string[] columnNames, object[] columnValues, string[] filterColumnNames, object[] filterColumnValues, CultureInfo culture)
            {
                if (columnNames == null)
                {
                    throw new ArgumentNullException("columnNames");
                }
                if (columnValues == null)
                {
                    throw new ArgumentNullException("columnValues");
                }
                if (columnNames.Length != columnValues.Length)
                {
                    throw new ArgumentException("Arguments 'columnNames' and 'columnValues' must have the same number of elements.");
                }
                if (columnNames.Length == 0)
                {
                    throw new ArgumentException("Arguments 'columnNames' and 'columnValues' must not be empty.");
                }
                if ( (filterColumnNames != null && filterColumnValues == null) ||
                     (filterColumnNames == null && filterColumnValues != null) )
                {
                    throw new ArgumentException("Arguments 'filterColumnNames' and 'filterColumnNames' must both be null or contain the same number of elements.");
                }

                //NOTE: there is no attempt to prevent SQL injection attacks via the tableName parameter!!!
                tableName = NpgsqlDatabase.SqlGenerator.GetQualifiedTableName(tableName);
                StringBuilder builder = new StringBuilder();

                builder.Append("UPDATE ");
                builder.Append(tableName);
                builder.Append(" SET ");
                if (columnNames[0] == null)
                {
                    throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                }
                // A null SET value is written as "[col] = NULL" directly, because EqualsToValue
                // would produce "IS NULL", which is a test, not an assignment. Other values reuse
                // the "[col] = value" form of EqualsToValue as the assignment, so Name set to "x"
                // gives "SET [Name] = N'x'".
                builder.Append((columnValues[0] == null || columnValues[0] == DBNull.Value) ? QuoteIdentifier(columnNames[0]) + " = NULL" : NpgsqlDatabase.SqlGenerator.EqualsToValue(columnNames[0], columnValues[0], culture));
                for (int i = 1; i < columnNames.Length; i++)
                {
                    if (columnNames[i] == null)
                    {
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    }
                    
                    builder.Append(", ");
                    builder.Append((columnValues[i] == null || columnValues[i] == DBNull.Value) ? QuoteIdentifier(columnNames[i]) + " = NULL" : NpgsqlDatabase.SqlGenerator.EqualsToValue(columnNames[i], columnValues[i], culture));
                }
                // Null filter arrays leave out the WHERE clause, so every row of the table is
                // updated. Here, unlike in the SET list, a null or DBNull filter value becomes "IS
                // NULL".
                if (filterColumnNames != null)
                {
                    builder.Append(" WHERE ");
                    if (filterColumnNames[0] == null)
                    {
                        throw new ArgumentException("Argument 'filterColumnNames' must not contain null elements.");
                    }
                    // Filter names {a, b} with values {1, 2} give "WHERE [a] = 1 OR [b] = 2".
                    builder.Append(NpgsqlDatabase.SqlGenerator.EqualsToValue(filterColumnNames[0], filterColumnValues[0], culture));
                    for (int i = 1; i < filterColumnNames.Length; i++)
                    {
                        builder.Append(" OR ");
                        if (filterColumnNames[i] == null)
                        {
                            throw new ArgumentException("Argument 'filterColumnNames' must not contain null elements.");
                        }

                        builder.Append(NpgsqlDatabase.SqlGenerator.EqualsToValue(filterColumnNames[i], filterColumnValues[i], culture));
                    }
                }
                return builder.ToString();
            }

            /// <summary>
            /// The table name is bracket-quoted first and then placed in OBJECT_ID as an escaped
            /// literal, so orders appears as OBJECT_ID('[orders]'). Only tableName and indexName
            /// are null-checked.
            /// </summary>
            public static string IndexProperty(string tableName, string indexName, string indexPropertyName)
            {
                //NOTE: there is no attempt to prevent SQL injection attacks via the tableName parameter!!!
                if (tableName == null)
                {
                    throw new ArgumentNullException("tableName");
                }
                if (indexName == null)
                {
                    throw new ArgumentNullException("indexName");
                }

                tableName = NpgsqlDatabase.SqlGenerator.GetQualifiedTableName(tableName);

                StringBuilder builder = new StringBuilder();

                builder.Append("SELECT INDEXPROPERTY (OBJECT_ID('");
                builder.Append(EscapeLiteral(tableName));
                builder.Append("'), N'");
                builder.Append(EscapeLiteral(indexName));
                builder.Append("', N'");
                builder.Append(EscapeLiteral(indexPropertyName));
                builder.Append("')");

                return builder.ToString();
            }

            /// <summary>
            /// Returns "EXEC sp_helpindex [table]" with the bracketed name.
            /// </summary>
            public static string IndexNames(string tableName)
            {
                //NOTE: there is no attempt to prevent SQL injection attacks via the tableName parameter!!!
                if (tableName == null)
                {
                    throw new ArgumentNullException("tableName");
                }

                tableName = NpgsqlDatabase.SqlGenerator.GetQualifiedTableName(tableName);

                StringBuilder builder = new StringBuilder();

                builder.Append("EXEC sp_helpindex ");
                builder.Append(tableName);
                
                

                return builder.ToString();
            }

            /// <summary>
            /// Lists the distinct column names of the named index by joining the sysindexes,
            /// sysindexkeys, sysobjects and syscolumns catalog views. Unlike most generators, this
            /// one does not bracket-quote the table name; it compares it as an escaped literal
            /// against sysobjects.name, so callers pass the bare name.
            /// </summary>
            public static string IndexColumns(string tableName, string indexName)
            {
                //NOTE: there is no attempt to prevent SQL injection attacks via the tableName parameter!!!
                if (tableName == null)
                {
                    throw new ArgumentNullException("tableName");
                }
                if (indexName == null)
                {
                    throw new ArgumentNullException("indexName");
                }

                StringBuilder builder = new StringBuilder();

                builder.Append("SELECT distinct dbo.syscolumns.name AS ColumnName ");
                    builder.Append("FROM dbo.sysindexes INNER JOIN ");
                        builder.Append("dbo.sysindexkeys ON dbo.sysindexes.id = dbo.sysindexkeys.id AND ");
                        builder.Append("dbo.sysindexes.indid = dbo.sysindexkeys.indid INNER JOIN ");
                            builder.Append("dbo.sysobjects ON dbo.sysindexkeys.id = dbo.sysobjects.id INNER JOIN ");
                            builder.Append("dbo.syscolumns ON dbo.sysobjects.id = dbo.syscolumns.id AND ");
                            builder.Append("dbo.sysindexkeys.colid = dbo.syscolumns.colid ");
                builder.Append("WHERE (dbo.sysindexes.name = N'");
                builder.Append(EscapeLiteral(indexName));
                builder.Append("'");

                builder.Append(" AND dbo.sysobjects.name = N'");
                builder.Append(EscapeLiteral(tableName));
                builder.Append("')");

                return builder.ToString();
            }

            /// <summary>
            /// Points at the temp file written by InsertSQL; DATAFILETYPE 'widechar' matches that
            /// file's UTF-16 encoding. Table t, file f, "|" and "^" give "BULK INSERT [t] FROM 'f'
            /// WITH (FIELDTERMINATOR = '|', ROWTERMINATOR = '^', DATAFILETYPE = 'widechar')".
            /// </summary>
            public static string BulkInsert(string tableName, string fileName, string fieldSeparator, string rowTerminator)
            {
                //NOTE: there is no attempt to prevent SQL injection attacks via the tableName parameter!!!
                tableName = NpgsqlDatabase.SqlGenerator.GetQualifiedTableName(tableName);
                return "BULK INSERT " + tableName + " FROM '" + EscapeLiteral(fileName) + "' WITH (FIELDTERMINATOR = '" + EscapeLiteral(fieldSeparator) + "', ROWTERMINATOR = '" + EscapeLiteral(rowTerminator) + "', DATAFILETYPE = 'widechar')";
            }

            /// <summary>
            /// Lists the tables of one catalog, narrowed to one table when tableName is non-null.
            /// SelectAllTableNamesSQL passes null and tells its caller to read the TABLE_NAME
            /// column.
            /// </summary>
            public static string TableSchema(string databaseName, string tableName)
            {
                string cmd = "SELECT DISTINCT [TABLE_NAME], [TABLE_TYPE], [TABLE_SCHEMA] FROM INFORMATION_SCHEMA.TABLES WHERE [TABLE_CATALOG] = N'" + EscapeLiteral(databaseName) + "'";
                if (tableName != null)
                {
                    cmd = cmd + " AND [TABLE_NAME] = N'" + EscapeLiteral(tableName) + "'";
                }

                return cmd;
            }

            /// <summary>
            /// Uses the same catalog and table filters as TableSchema, but returns one row per
            /// column with its type, maximum length, precision and scale.
            /// </summary>
            public static string ColumnSchema(string databaseName, string tableName)
            {
                string cmd = "SELECT DISTINCT [TABLE_NAME], [TABLE_SCHEMA], [COLUMN_NAME], [DATA_TYPE], [CHARACTER_MAXIMUM_LENGTH], [NUMERIC_PRECISION], [NUMERIC_SCALE] FROM INFORMATION_SCHEMA.COLUMNS WHERE [TABLE_CATALOG] = N'" + EscapeLiteral(databaseName) + "'";
                if (tableName != null)
                {
                    cmd = cmd + " AND [TABLE_NAME] = N'" + EscapeLiteral(tableName) + "'";
                }

                return cmd;
            }

            /// <summary>
            /// Returns the table's foreign keys as rows of constraint_name, table_name,
            /// column_name, foreign_table_name and foreign_column_name.
            /// GetTableSchemaWithChildTables reads the last three by name, so renaming these
            /// aliases breaks that grouping.
            /// </summary>
            public static string PublicForeignKeys(string tableName)
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(string.Format("SELECT tc.constraint_name, tc.table_name, kcu.column_name, " +
                            " ccu.table_name AS foreign_table_name," +
                            "ccu.column_name AS foreign_column_name " +
                            "FROM " +
                            " information_schema.table_constraints AS tc " +
                            " JOIN information_schema.key_column_usage AS kcu " +
                            "ON tc.constraint_name = kcu.constraint_name " +
                            "JOIN information_schema.constraint_column_usage AS ccu " +
                            "ON ccu.constraint_name = tc.constraint_name " +
                            "WHERE constraint_type = 'FOREIGN KEY' AND tc.table_name='{0}'", EscapeLiteral(tableName)));
                return builder.ToString();
            }

            /// <summary>
            /// Reads foreign keys from the sys.foreign_keys catalog views, one row per key column,
            /// giving the local column, the referenced table and the referenced column.
            /// </summary>
            public static string PublicForeignKeys2(string tableName)
            {
                StringBuilder builder = new StringBuilder();

                builder.Append("SELECT COL_NAME(fc.parent_object_id, fc.parent_column_id) AS FKColumnName ,OBJECT_NAME (f.referenced_object_id) AS PKTable, COL_NAME(fc.referenced_object_id, fc.referenced_column_id) AS PKColumnName ");
                builder.Append("FROM sys.foreign_keys AS f INNER JOIN ");
                builder.Append("sys.foreign_key_columns AS fc ");
                builder.Append("ON f.object_id = fc.constraint_object_id ");
                builder.Append("WHERE OBJECT_NAME(f.parent_object_id) = N'" + EscapeLiteral(tableName) + "'");

                return builder.ToString();
            }
            #endregion Static methods
        }

        #endregion Sql Generator

        /// <summary>
        /// Copies server, database, credentials, SSL flag and provider name out of the property
        /// object; a null cp throws NullReferenceException before the other constructor runs.
        /// </summary>
        public NpgsqlDatabase(NpgsqlConnectionProperties cp)
            : this(cp.Server, cp.Database, cp.UserName, cp.Password, cp.SSlEnable, cp.Provider)
        {            
        }

        /// <summary>
        /// Null server or database names become empty strings so that GetPort and getServerAddress
        /// can split them; user name and password are kept as given, null included. providerName
        /// replaces the PROVIDER default and becomes ProviderName.
        /// </summary>
        public NpgsqlDatabase(string serverName, string databaseName, string userName, string password, bool sslEnable, string providerName)
        {
            if (serverName == null)
            {
                serverName = string.Empty;
            }
            if (databaseName == null)
            {
                databaseName = string.Empty;
            }
            this.serverName = serverName;
            this.databaseName = databaseName;
            this.userName = userName;
            this.password = password;
            this.SslEnable = sslEnable;
            this._providerName = providerName;
        }


        private static readonly string cacheDir = Path.Combine(AppStatics.ResourcesFolder, "PostgreSQL");
        private static readonly string cache = Path.Combine(cacheDir, "cache.db");
        /// <summary>
        /// Table names that GetBasicSchemas skips; the list is empty, so no table is skipped.
        /// </summary>
        private static readonly List<string> ExecludedTables = new List<string>() 
        { 
             
        };

        public static bool RefreshCash = false;

        /// <summary>
        /// Returns the fixed storage width in bytes of fixed-size types, for example 8 for BigInt
        /// and 4 for SmallDateTime; any other type gives 0. AddColumnsToSchemas falls back to it
        /// for types that are neither text, Float, Real nor Decimal.
        /// </summary>
        private int GetDataTypeSize(SqlDbType dataType)
        {
            switch(dataType)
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
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Maps a decimal precision to a storage width: 1–9 digits take 5 bytes, 10–19 take 9,
        /// 20–28 take 13, and 29–38 take 17. Precision 18 gives 9, while 0 or anything above 38
        /// gives 0.
        /// </summary>
        private int GetDecimalDataSize(int precision)
        {
            if (precision >= 1 && precision <= 9)
            {
                return 5;
            }
            if (precision >= 10 && precision <= 19)
            {
                return 9;
            }
            if (precision >= 20 && precision <= 28)
            {
                return 13;
            }
            if (precision >= 29 && precision <= 38)
            {
                return 17;
            }
            return 0;
        }
        
        /// <summary>
        /// Real uses the same precision bands as Float.
        /// </summary>
        private int GetRealTypeDataSize(int precision)
        {
            return GetFloatDataSize(precision);
        }
        
        /// <summary>
        /// Precision 1–24 takes 4 bytes and 25–53 takes 8, so precision 53 gives 8; precision 0 or
        /// above 53 gives 0.
        /// </summary>
        private int GetFloatDataSize(int precision)
        {
            if (precision >= 1 && precision <= 24)
            {
                return 4;
            }
            if (precision >= 25 && precision <= 53)
            {
                return 8;
            }
            return 0;
        }

        /// <summary>
        /// Turns rows of information_schema.tables into column-less TableSchema objects that carry
        /// this database's provider and database names. The type column decides a property: "VIEW"
        /// in any case marks the schema as a view, a non-string value marks it "Unknown", and any
        /// other string, such as BASE TABLE, adds no TableType property.
        /// </summary>
        private List<TableSchema> GetBasicSchemas(DataTable dataTable)
        {
            List<TableSchema> schemas = new List<TableSchema>();
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                // DataRow lookup by name falls back to a case-insensitive match, so "TABLE_NAME"
                // finds the lower-case table_name column returned by information_schema.
                object tableName = dataTable.Rows[i][SCHEMA_TABLE_NAME_FIELD];
                object tableType = dataTable.Rows[i]["table_type"];
                object tableSchemaName = dataTable.Rows[i]["table_schema"];
                bool isIncluded = !ExecludedTables.Contains((string)tableName);
                if (isIncluded && tableName != null && tableName != DBNull.Value)
                {
                    TableSchema schema = new TableSchema(ProviderName, DatabaseName, tableName.ToString(), DateTime.MinValue, DateTime.MinValue, string.Empty, tableSchemaName.ToString());
                    string type = tableType as string;
                    if (type != null)
                    {
                        if (string.Equals(type, "VIEW", StringComparison.OrdinalIgnoreCase))
                        {
                            schema.Properties.Add(PROPERTY_TABLETYPE, "VIEW");
                        }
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
        /// Merges column rows into schemas that already exist. Each schema is keyed by its schema
        /// name and table name joined with no separator, so public plus orders gives
        /// "publicorders", and each row is matched by the same kind of key. Rows for tables not in
        /// the list are skipped, and two schemas yielding the same key make Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        private void AddColumnsToSchemas(List<TableSchema> schemas, DataTable dataTable)
        {
            Dictionary<string, TableSchema> schemasByName = new Dictionary<string, TableSchema>(schemas.Count);
            for (int i = 0; i < schemas.Count; i++)
            {
                TableSchema schema = schemas[i];
                string key;
                if (schema.SchemaName == null)
                {
                    key = schema.TableName;
                }
                else
                {
                    key = schema.SchemaName + schema.TableName;
                }
                schemasByName.Add(key, schema);
            }
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                System.Data.DataRow row = dataTable.Rows[i];
                object tableName = row["tablename"];
                object tableSchemaName = row["tableschema"];
                if (tableName != null && tableName != DBNull.Value && tableName is string)
                {
                    string name = tableName as string;
                    string schemaName = tableSchemaName as string;
                    string key;
                    if (schemaName == null)
                    {
                        key = name;
                    }
                    else
                    {
                        key = schemaName + name;
                    }
                    TableSchema schema;
                    if (schemasByName.TryGetValue(key, out schema))
                    {
                        string columnName = (string)row["ColumnName"];
                        string dataTypeName = (string)row["DataType"];
                        // If the mapper rejects a data type name, isKnownType stays false and the
                        // column is left out of the schema entirely.
                        bool isKnownType = true;
                        SqlDbType sqlType = SqlDbType.NVarChar;
                        try
                        {
                            sqlType = SqlDbTypeMapper.FromSqlDbTypeName(dataTypeName);
                        }
                        catch (Exception)
                        {
                            isKnownType = false;
                        }
                        if (isKnownType)
                        {
                            object maxLength = row["CHARACTER_MAXIMUM_LENGTH"];
                            object precision = row["NUMERIC_PRECISION"];
                            object scale = row["NUMERIC_SCALE"];
                            DataColumn column = new DataColumn(columnName, columnName, sqlType, 0);
                            // Text columns take their size from CHARACTER_MAXIMUM_LENGTH. Other
                            // columns take precision when it is boxed as a byte and scale when it
                            // is boxed as an int, then derive a byte size: Decimal with precision
                            // 12 gets 9, Float with precision 53 gets 8, and Int falls to
                            // GetDataTypeSize for 4.
                            if (column.IsText)
                            {
                                column.DataSize = (int)maxLength;
                            }
                            else
                            {
                                if (precision is byte)
                                {
                                    column.NumericPrecision = (byte)precision;
                                }
                                if (scale is int)
                                {
                                    column.NumericScale = (int)scale;
                                }
                                if (sqlType == SqlDbType.Float)
                                {
                                    column.DataSize = GetFloatDataSize(column.NumericPrecision);
                                }
                                else if (sqlType == SqlDbType.Real)
                                {
                                    column.DataSize = GetRealTypeDataSize(column.NumericPrecision);
                                }
                                else if (sqlType == SqlDbType.Decimal)
                                {
                                    column.DataSize = GetDecimalDataSize(column.NumericPrecision);
                                }
                                else
                                {
                                    column.DataSize = GetDataTypeSize(sqlType);
                                }
                            }
                            schema.DataColumns.Add(column);
                        }
                    }
                }
            }
        }

        private const string SQL_TABLE_SCHEMA = "SELECT * FROM SYS_TABLES";

        private const string SCHEMA_TABLE_NAME_FIELD = "TABLE_NAME";

        /// <summary>
        /// InsertSQL and the BULK INSERT statement both read these two constants, so the file
        /// layout and the statement stay in step.
        /// </summary>
        private const string BULK_INSERT_FIELD_SEPARATOR = "|";
        private const string BULK_INSERT_ROW_TERMINATOR = "^";
        /// <summary>
        /// Key of the schema property that GetBasicSchemas sets to "VIEW" or "Unknown".
        /// </summary>
        private const string PROPERTY_TABLETYPE = "TableType";
        /// <summary>
        /// GetRawTableSchema also uses this size when character_maximum_length is null or cannot be
        /// read as an int.
        /// </summary>
        private const int TEXT_COLUMN_MAX_SIZE = 100;       // the size assigned to an SQL Server 'text' column

        private const int SQL_SERVER_MAX_ROW_SIZE = 8060;       // the maximum size of a single row, in bytes, in an SQL Server 2000 table
        private const int SQL_SERVER_MAX_COL_SIZE = 8000;       // the maximum size of a single column, in bytes, in an SQL Server 2000 table
        private const int SQL_SERVER_MAX_INDEX_SIZE = 900;      // the maximum size of an index key, in bytes, in an SQL Server 2000 table
        private const int MAX_COLUMNS_PER_INDEX = 16;           // the maximum number of columns in an index, in an SQL Server 2000 table

        private const int MAX_ROW_SIZE = 7860;                  // MAX_ROW_SIZE is the SQL Server 2000 maximum row size (SQL_SERVER_MAX_ROW_SIZE) minus the size of a 'text' column
        private const int MAX_COLUMN_SIZE = 8000;               // MAX_COLUMN_SIZE is the SQL Server 2000 maximum column size
        private const int MAX_INDEX_SIZE = 900;                 // MAX_INDEX_SIZE is the SQL Server 2000 maximum index size


        #region IDatabase Members

        #region Protected methods

        /// <summary>
        /// Runs the PublicForeignKeys query for the table and returns the first result table. The
        /// connection is passed unopened, because DataAdapter.Fill opens a closed connection itself
        /// and closes it again afterwards.
        /// </summary>
        protected override DataTable GetSchemaRelationshipDataTable(string tableName)
        {
            NpgsqlDataAdapter adapter = new NpgsqlDataAdapter();
            DataSet ds = new DataSet();

            NpgsqlConnection cnn = (NpgsqlConnection)GetPreparedConnection();

            adapter.SelectCommand = cnn.CreateCommand();
            adapter.SelectCommand.CommandText = NpgsqlDatabase.SqlGenerator.PublicForeignKeys(tableName);
            adapter.Fill(ds);
            return ds.Tables[0];
        }

        #endregion Protected methods

        #region Public methods

        /// <summary>
        /// Builds, but does not open, a new Npgsql connection for this database's server, database
        /// and credentials; callers open it themselves or hand it to a DataAdapter. The server text
        /// is split at ":", so "dbhost:5433" gives host dbhost and port 5433. The two strings
        /// differ only in Sslmode=Require, which is present when SslEnable is true.
        /// </summary>
        public override IDbConnection GetPreparedConnection()
        {
            NpgsqlConnectionStringBuilder cnnStringBuilder = new NpgsqlConnectionStringBuilder();                       
            cnnStringBuilder.Username = this.UserName;
            cnnStringBuilder.Database = this.DatabaseName;
            cnnStringBuilder.Port = GetPort(this.ServerName);
            cnnStringBuilder.Host = getServerAddress(this.ServerName);
            cnnStringBuilder.SslMode = (this.SslEnable) ? SslMode.Require : SslMode.Prefer;
            cnnStringBuilder.SslMode = SslMode.Require;

            // The connection is opened with this hand-built string and not with the builder. The
            // builder is used only to split host and port. Both forms set a 400-second command and
            // connect timeout; pooled connections have no age limit.
            string cnnString = (this.SslEnable) ? string.Format("Server={0};Database={1};UID={2};PWD={3};Port={4};Sslmode=Require;;CommandTimeout=400;Timeout=400", cnnStringBuilder.Host, cnnStringBuilder.Database, userName, password, cnnStringBuilder.Port)
                : string.Format("Server={0};Database={1};UID={2};PWD={3};Port={4};CommandTimeout=400;Timeout=400", cnnStringBuilder.Host, cnnStringBuilder.Database, userName, password, cnnStringBuilder.Port);

            NpgsqlConnection cnn = new NpgsqlConnection(cnnString);
            
            return cnn;
        }

        /// <summary>
        /// Reads the part after the first ":" as the port. "dbhost:5433" gives 5433, while "dbhost"
        /// or "dbhost:abc" gives 0, because TryParse writes 0 when it fails.
        /// </summary>
        private static int GetPort(string server)
        {
            string[] parts = server.Split(':');
            int port = 0;
            if (parts.Length > 1)
            {
                string portString = parts[1];
                int.TryParse(portString, out port);
            }
            return port;
        }
        /// <summary>
        /// Returns the text before the first ":", or the whole string when it has none.
        /// </summary>
        private static string getServerAddress(string server)
        {
            string[] parts = server.Split(':');
            return parts[0];
        }


        /// <summary>
        /// Loads a whole table. The schema comes first, from GetRawTableSchema on its own
        /// connection. A second connection then runs SELECT * and adds each row as an object array
        /// of FieldCount values in reader order. An NpgsqlException is swallowed, so the caller
        /// gets the table with whichever rows were read before it, possibly none; other exception
        /// types propagate.
        /// </summary>
        public override Table GetRawTable(string tableName)
        {
            NpgsqlConnection cnn = (NpgsqlConnection)this.GetPreparedConnection();

            TableSchema tableSchema = GetRawTableSchema(tableName);
            Table table = new Table(tableSchema);

            try
            {
                IDbConnection connection = cnn;
                connection.Open();
                IDbCommand command = connection.CreateCommand();
                command.CommandText = NpgsqlDatabase.SqlGenerator.SelectRows(tableName, null, null, this.culture);
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        object[] dataValues = new object[reader.FieldCount];
                        reader.GetValues(dataValues);
                        table.DataRows.Add(dataValues);
                    }
                }
                connection.Close();
            }
            catch (NpgsqlException)
            {
            }
            
            return table;
        }

        /// <summary>
        /// Reads information_schema.columns for one table in one schema using bound parameters, so
        /// names need no escaping; a null schemaName is sent as an empty string. Each row becomes a
        /// DataColumn, with NVarChar as the type when the mapper rejects the type name. A column
        /// named maximum_cardinality, in any case, is skipped. An NpgsqlException comes from the
        /// connection or the query, which both run before the loop, so it returns the schema with
        /// no columns.
        /// </summary>
        public TableSchema GetRawTableSchema(string tableName, string schemaName)
        {
            if (tableName == null)
            {
                throw new ArgumentNullException("tableName");
            }

            TableSchema tableSchema = new Prism.Libraries.QuestionComposition.Databases.TableSchema(ProviderName, databaseName, tableName, DateTime.MinValue, DateTime.MinValue, "", schemaName);
            try
            {
                NpgsqlConnection cnn = (NpgsqlConnection)GetPreparedConnection();

                string sql = " SELECT * FROM information_schema.columns WHERE table_name = @tableName AND table_schema = @schemaName";
                NpgsqlDataAdapter adap = new NpgsqlDataAdapter(sql, cnn);
                adap.SelectCommand.Parameters.AddWithValue("@tableName", tableName);
                adap.SelectCommand.Parameters.AddWithValue("@schemaName", schemaName ?? string.Empty);
                DataTable dt = new DataTable();
                adap.Fill(dt);

                foreach (System.Data.DataRow myField in dt.Rows)
                {
                    string dbType = (string)myField["data_type"];
                    SqlDbType sqlType = SqlDbType.NVarChar;
                    try
                    {
                        sqlType = Prism.Libraries.QuestionComposition.Databases.SqlDbTypeMapper.FromPostgreSQLTypeName(dbType);
                    }
                    catch (Exception)
                    {
                    }
                    int colSize = TEXT_COLUMN_MAX_SIZE;
                    try
                    {
                        if (myField["character_maximum_length"] != null && !(myField["character_maximum_length"] is System.DBNull))
                        {
                            colSize = (int)myField["character_maximum_length"];
                        }
                    }
                    catch (Exception)
                    {
                    }
                    if(string.Equals("maximum_cardinality",myField["column_name"].ToString(),StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    DataColumn column = new DataColumn(myField["column_name"].ToString(), myField["column_name"].ToString(), sqlType, colSize);
                    tableSchema.DataColumns.Add(column);
                }

                cnn.Close();

            }
            catch (NpgsqlException ex)
            {
                
            }
            return tableSchema;
        }
        /// <summary>
        /// Works like the two-argument overload but matches the table name in every schema, so
        /// same-named tables in different schemas all add their columns to this one schema. The
        /// schema's name is left empty.
        /// </summary>
        protected override TableSchema GetRawTableSchema(string tableName)
        {
            if (tableName == null)
            {
                throw new ArgumentNullException("tableName");
            }

            TableSchema tableSchema = new Prism.Libraries.QuestionComposition.Databases.TableSchema(ProviderName, databaseName, tableName, DateTime.MinValue, DateTime.MinValue, "", string.Empty);
            try
            {
                NpgsqlConnection cnn = (NpgsqlConnection)GetPreparedConnection();

                string sql = " SELECT * FROM information_schema.columns WHERE table_name = @tableName";
                NpgsqlDataAdapter adap = new NpgsqlDataAdapter(sql, cnn);
                adap.SelectCommand.Parameters.AddWithValue("@tableName", tableName);
                DataTable dt = new DataTable();
                adap.Fill(dt);

                foreach (System.Data.DataRow myField in dt.Rows)
                {
                    string dbType = (string)myField["data_type"];
                    SqlDbType sqlType = SqlDbType.NVarChar;
                    try
                    {
                        sqlType = Prism.Libraries.QuestionComposition.Databases.SqlDbTypeMapper.FromPostgreSQLTypeName(dbType);
                    }
                    catch (Exception)
                    {
                    }
                    int colSize = TEXT_COLUMN_MAX_SIZE;
                    try
                    {
                        if (myField["character_maximum_length"] != null && !(myField["character_maximum_length"] is System.DBNull))
                        {
                            colSize = (int)myField["character_maximum_length"];
                        }
                    }
                    catch (Exception)
                    {
                    }
                    if (string.Equals("maximum_cardinality", myField["column_name"].ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    DataColumn column = new DataColumn(myField["column_name"].ToString(), myField["column_name"].ToString(), sqlType, colSize);
                    tableSchema.DataColumns.Add(column);
                }

                cnn.Close();

            }
            catch (NpgsqlException)
            {
            }
            return tableSchema;
        }

        /// <summary>
        /// Lists every row of information_schema.tables, with no schema filter, as column-less
        /// schemas built by GetBasicSchemas.
        /// </summary>
        protected override List<TableSchema> GetAllRawTables(bool fetchColumns, bool fetchIndexes)
        {
            NpgsqlConnection cnn = (NpgsqlConnection)this.GetPreparedConnection();

            string cmd = "SELECT * FROM information_schema.tables";
            NpgsqlDataAdapter da = new NpgsqlDataAdapter(cmd, cnn);
            DataTable dt = new DataTable();
            da.Fill(dt);

            List<TableSchema> schemas = GetBasicSchemas(dt);
            cnn.Close();
            return schemas;
        }

        /// <summary>
        /// The script generator is created with this instance's ProviderName.
        /// </summary>
        public override Prism.Libraries.QuestionComposition.Databases.Translation.ISqlScripter GetSqlScripter()
        {
            return new Prism.Libraries.QuestionComposition.Databases.PostgreSQL.Translation.SqlServerScriptGenerator(this.ProviderName);
        }

        internal override IExceptionProvider GetExceptionProvider()
        {
            return new NpgsqlExceptionProvider();
        }
        #endregion Public methods

        #region AnalyticDatabase Members

        #region Protected methods

        /// <summary>
        /// Converts a cell to long for a BigInt column. Null and DBNull report Success and leave
        /// long.MinValue in newValue. Whole-number types convert exactly. Double and decimal round
        /// to the nearest integer, halves to even, and are flagged Truncated when they had a
        /// fraction: 3.7 gives 4 with Truncated and 2.5 gives 2. Out-of-range values throw
        /// OverflowException. Strings are parsed with the current culture, and any other type,
        /// float included, fails.
        /// </summary>
        protected override DataTypeCastResult CastToBigInt(object value, out long newValue)
        {
            newValue = Int64.MinValue;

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
                double doubleValue = (double)value;
                newValue = Convert.ToInt64(doubleValue);
                if ((doubleValue - Math.Floor(doubleValue)) == 0)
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
                decimal decimalValue = (decimal)value;
                newValue = Convert.ToInt64(decimalValue);
                if ((decimalValue - Math.Floor(decimalValue)) == 0)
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
                long converted;
                if (long.TryParse(value.ToString(), out converted))
                {
                    newValue = converted;
                    return DataTypeCastResult.Success;
                }
                else
                {
                    return DataTypeCastResult.Failure;
                }
            }

            return DataTypeCastResult.Failure;
        }

        /// <summary>
        /// Null gives Success with newValue left null. An int passes through unchanged. Every other
        /// number type is converted and flagged Truncated whatever its value, so short 7 gives 7
        /// with Truncated. Doubles round half to even, and values beyond int range throw
        /// OverflowException. Strings must parse as int, otherwise the result is Failure, as it is
        /// for types not listed.
        /// </summary>
        protected override DataTypeCastResult CastToInt(object value, out object newValue)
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
                int converted;
                if (int.TryParse(value.ToString(), out converted))
                {
                    newValue = converted;
                    return DataTypeCastResult.Success;
                }
                else
                {
                    return DataTypeCastResult.Failure;
                }
            }

            return DataTypeCastResult.Failure;
        }

        /// <summary>
        /// Follows the same shape for short: long 40000 throws OverflowException, int 12 gives 12
        /// with Truncated, and the string "12" gives 12 with plain Success.
        /// </summary>
        protected override DataTypeCastResult CastToSmallInt(object value, out object newValue)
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
                short converted;
                if (short.TryParse(value.ToString(), out converted))
                {
                    newValue = converted;
                    return DataTypeCastResult.Success;
                }
                else
                {
                    return DataTypeCastResult.Failure;
                }
            }

            return DataTypeCastResult.Failure;
        }

        /// <summary>
        /// Null gives Success with 0M. Integral types widen with no flag. Doubles go through
        /// Convert.ToDecimal, which throws OverflowException for NaN, infinities or magnitudes
        /// beyond decimal. Strings are parsed with the current culture, so the decimal separator
        /// follows that culture.
        /// </summary>
        protected override DataTypeCastResult CastToDecimal(object value, out decimal newValue)
        {
            newValue = 0M;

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
                newValue = Convert.ToDecimal((double)value);
                return DataTypeCastResult.Success;
            }

            if (value is string)
            {
                decimal converted;
                if (decimal.TryParse((string)value, out converted))
                {
                    newValue = converted;
                    return DataTypeCastResult.Success;
                }
                else
                {
                    return DataTypeCastResult.Failure;
                }
            }

            return DataTypeCastResult.Failure;
        }

        /// <summary>
        /// Any non-null value becomes its ToString text, so this cast never reports Failure; null
        /// and DBNull give null.
        /// </summary>
        protected override DataTypeCastResult CastToNChar(object value, out string newValue)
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

            newValue = value.ToString();
            return DataTypeCastResult.Success;
        }

        /// <summary>
        /// Only a DateTime value is accepted, and it is passed through; strings and every other
        /// type report Failure. Null gives Success with DateTime.MinValue.
        /// </summary>
        protected override DataTypeCastResult CastToDateTime(object value, CultureInfo culture, out DateTime newValue)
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

            return DataTypeCastResult.Failure;
        }

        /// <summary>
        /// This provider reports the SQL RANK function as unsupported.
        /// </summary>
        protected override bool SupportsSqlRankFunction
        {
            get { return false; }
        }

        /// <summary>
        /// This provider reports running aggregation in SQL as unsupported.
        /// </summary>
        protected override bool SupportsSqlRunningAggregationFunction
        {
            get { return false; }
        }

        #endregion Public methods

        #region Protected methods

        /// <summary>
        /// Writes every row of the table to a new temp file in UTF-16 and returns one BULK INSERT
        /// statement that loads that file. Fields are separated by "|" and each row ends with "^"
        /// and no newline. With a "." decimal separator, a row of 1, "ab" and 2.5m in a scale-2
        /// column becomes "1|ab|2.50^". Dates are raised to 1900 and written with the fixed
        /// culture, and decimals use fixed-point with the column's NumericScale digits.
        /// </summary>
        protected override List<string> InsertSQL(string tableName, ITable table)
        {
            // first, load all the data in to a text file.
            table.DataRows.Reset();
            string fileName = Path.GetTempFileName();
            StreamWriter writer = new StreamWriter(fileName, false, Encoding.Unicode);
            while (table.DataRows.MoveNext())
            {
                IDataRow row = table.DataRows.CurrentRow;
                string seperator = String.Empty;
                for (int col = 0; col < table.DataColumns.Count; col++)
                {
                    writer.Write(seperator);
                    // Error markers, DBNull and null are all written as DBNull.Value, which the
                    // writer prints through its ToString.
                    if (row[col] is ErroneousRowItem || row[col] == DBNull.Value || row[col] == null)
                    {
                        writer.Write(DBNull.Value);
                    }
                    else if (row[col] is DateTime)
                    {
                        DateTime dt = (DateTime)row[col];
                        // Dates before 1900 keep their month, day and time but get the year 1900.
                        // Milliseconds are dropped. 0850-03-04 becomes 1900-03-04.
                        // workaround of SQL Server 2000 limitation
                        dt = Databases.Translation.Helpers.RaiseTo1900(dt);
                        writer.Write(dt.ToString(this.culture));
                    }
                    else if (row[col] is decimal)
                    {
                        decimal dec = (decimal)row[col];
                        writer.Write(dec.ToString("F" + table.DataColumns[col].NumericScale));
                    }
                    else if (row[col] != null)
                    {
                        string stringValue = row[col].ToString();
                        writer.Write(stringValue);
                    }

                    // The separator is set only after the first field, so it appears between
                    // fields and not before the first one.
                    seperator = NpgsqlDatabase.BULK_INSERT_FIELD_SEPARATOR;
                }
                writer.Write(NpgsqlDatabase.BULK_INSERT_ROW_TERMINATOR);
            }
            writer.Flush();
            writer.Close();

            // second, execute the bulk insert command
            return new List<string> { NpgsqlDatabase.SqlGenerator.BulkInsert(tableName, fileName, NpgsqlDatabase.BULK_INSERT_FIELD_SEPARATOR, NpgsqlDatabase.BULK_INSERT_ROW_TERMINATOR) };
        }

        /// <summary>
        /// Wraps the single CREATE TABLE statement built from the table's columns.
        /// </summary>
        protected override List<string> CreateTableSQL(string tableName, ITable table)
        {
            return new List<string> { NpgsqlDatabase.SqlGenerator.CreateTable(tableName, table.DataColumns) };
        }

        /// <summary>
        /// Produces one CREATE INDEX statement per index, in index order.
        /// </summary>
        protected override List<string> CreateIndexSQL(string tableName, ITableIndexDictionary indexes)
        {
            List<string> sql = new List<string>();
            for (int i = 0; i < indexes.Count; i++)
            {
                sql.Add(NpgsqlDatabase.SqlGenerator.CreateIndex(tableName, indexes[i]));
            }
            return sql;
        }

        /// <summary>
        /// Wraps the single DROP TABLE statement.
        /// </summary>
        protected override List<string> DropTableSQL(string tableName)
        {
            return new List<string> { NpgsqlDatabase.SqlGenerator.DeleteTable(tableName) };
        }

        /// <summary>
        /// Wraps a DELETE with no WHERE, so all rows go.
        /// </summary>
        protected override List<string> DeleteAllRowsSQL(string tableName)
        {
            return new List<string> { NpgsqlDatabase.SqlGenerator.DeleteTableContent(tableName) };
        }

        /// <summary>
        /// A single pair goes through DeleteRowsAnd, so a null value throws ArgumentException and
        /// any value is compared as text, such as "[col] = N'5'".
        /// </summary>
        protected override List<string> DeleteRowsByColumnValueSQL(string tableName, string columnName, object columnValue)
        {
            string[] columnNames = new string[] { columnName };
            object[] columnValues = new object[] { columnValue };
            return new List<string> { NpgsqlDatabase.SqlGenerator.DeleteRowsAnd(tableName, columnNames, columnValues) };
        }

        /// <summary>
        /// With one filter, the OR joining in UpdateTable has no effect; a null new value becomes
        /// "= NULL" and a null filter value becomes "IS NULL".
        /// </summary>
        protected override List<string> UpdateRowsByColumnValueSQL(string tableName, string columnName, object columnValue, string filterColumnName, object filterColumnValue)
        {
            string[] columnNames = new string[] { columnName };
            object[] columnValues = new object[] { columnValue };
            string[] filterColumnNames = new string[] { filterColumnName };
            object[] filterColumnValues = new object[] { filterColumnValue };
            return new List<string> { NpgsqlDatabase.SqlGenerator.UpdateTable(tableName, columnNames, columnValues, filterColumnNames, filterColumnValues, this.culture) };
        }

        /// <summary>
        /// A null filter value throws ArgumentException in SelectRows; pass DBNull.Value to select
        /// rows where the column is NULL.
        /// </summary>
        protected override string SelectRowsByColumnValueSQL(string tableName, string filterColumnName, object filterColumnValue)
        {
            string[] columnNames = new string[] { filterColumnName };
            object[] columnValues = new object[] { filterColumnValue };
            return NpgsqlDatabase.SqlGenerator.SelectRows(tableName, columnNames, columnValues, this.culture);
        }

        /// <summary>
        /// Null filter arrays make SelectRows return an unfiltered SELECT *.
        /// </summary>
        protected override string SelectAllRowsSQL(string tableName)
        {
            return NpgsqlDatabase.SqlGenerator.SelectRows(tableName, null, null, this.culture);
        }

        /// <summary>
        /// The out name "TABLE_NAME" matches the column that the TableSchema query selects.
        /// </summary>
        protected override string SelectAllTableNamesSQL(string database, out string tableColumnName)
        {
            tableColumnName = NpgsqlDatabase.SCHEMA_TABLE_NAME_FIELD;
            return NpgsqlDatabase.SqlGenerator.TableSchema(database, null);
        }
        #endregion Protected methods

        #endregion AnalyticDatabase Members

        #region SQL PostgreSQL Helper Methods

        /// <summary>
        /// Returns the table's column schema plus one TableRelation for each foreign table it
        /// references. Foreign-key rows are grouped by foreign table: tmp2ChildRelations holds the
        /// distinct table names, and tempChildRelations holds parallel lists of local and
        /// referenced columns. Rows orders.customer_id→customers.id and
        /// orders.region→customers.region_code give one relation (orders, customers, [customer_id,
        /// region], [id, region_code]). Rows with a null part or pointing back at the same table
        /// are skipped. If the relationship query fails, the schema has no relations.
        /// </summary>
        public virtual ITableSchema GetTableSchemaWithChildTables(string tableName)
        {
            TableSchema schema = GetRawTableSchema(tableName);

            DataTable dtSchemaRelation = new DataTable();
            try
            {
                dtSchemaRelation = GetSchemaRelationshipDataTable(tableName);
            }
            catch (Exception e)
            {
            }

            // Get a Temp dictionaly that groups the columns of each relationship together.
            Dictionary<string, KeyValuePair<List<string>, List<string>>> tempChildRelations = new Dictionary<string, KeyValuePair<List<string>, List<string>>>();
            Dictionary<string, object> tmp2ChildRelations = new Dictionary<string, object>();
            // Get Temp Dictionary of fields
            for (int i = 0; i < dtSchemaRelation.Rows.Count; i++)
            {
                string columnName = dtSchemaRelation.Rows[i]["column_name"] as string;
                string foreignTableName = dtSchemaRelation.Rows[i]["foreign_table_name"] as string;
                string foreignColumnName = dtSchemaRelation.Rows[i]["foreign_column_name"] as string;
                                
                if (columnName != null && foreignTableName != null && foreignColumnName != null && tableName != foreignTableName && foreignTableName != tableName)
                {
                    if (!tmp2ChildRelations.ContainsKey(foreignTableName))
                    {
                        tmp2ChildRelations.Add(foreignTableName, null);
                    }
                    KeyValuePair<List<string>, List<string>> child;
                    if (!tempChildRelations.TryGetValue(foreignTableName, out child))
                    {
                        child = new KeyValuePair<List<string>, List<string>>(new List<string>(), new List<string>());
                        tempChildRelations.Add(foreignTableName, child);
                    }

                    // KeyValuePair is a struct, but its Key and Value are list references, so
                    // these additions update the lists stored in the dictionary.
                    child.Key.Add(columnName);
                    child.Value.Add(foreignColumnName);
                }
            }
            // Create RelationshipSchema
            foreach (KeyValuePair<string, object> item in tmp2ChildRelations)
            {
                string childTable = item.Key;
                KeyValuePair<List<string>, List<string>> child = tempChildRelations[childTable];
                // Column arrays keep the order in which the foreign-key rows arrived, so local and
                // referenced columns stay paired by index.
                schema.ChildRelations.Add(new TableRelation(tableName, childTable, child.Key.ToArray(), child.Value.ToArray()));
            }
            return schema;
        }

        /// <summary>
        /// Groups relations the same way as the one-argument overload, but the columns come from
        /// the named schema; the foreign-key query still filters by table name alone, across all
        /// schemas.
        /// </summary>
        public ITableSchema GetTableSchemaWithChildTables(string tableName, string schemaName)
        {
            TableSchema schema = GetRawTableSchema(tableName, schemaName);

            DataTable dtSchemaRelation = new DataTable();
            try
            {
                dtSchemaRelation = GetSchemaRelationshipDataTable(tableName);
            }
            catch (Exception e)
            {
            }

            // Get a Temp dictionaly that groups the columns of each relationship together.
            Dictionary<string, KeyValuePair<List<string>, List<string>>> tempChildRelations = new Dictionary<string, KeyValuePair<List<string>, List<string>>>();
            Dictionary<string, object> tmp2ChildRelations = new Dictionary<string, object>();
            // Get Temp Dictionary of fields
            for (int i = 0; i < dtSchemaRelation.Rows.Count; i++)
            {
                string columnName = dtSchemaRelation.Rows[i]["column_name"] as string;
                string foreignTableName = dtSchemaRelation.Rows[i]["foreign_table_name"] as string;
                string foreignColumnName = dtSchemaRelation.Rows[i]["foreign_column_name"] as string;

                if (columnName != null && foreignTableName != null && foreignColumnName != null && tableName != foreignTableName && foreignTableName != tableName)
                {
                    if (!tmp2ChildRelations.ContainsKey(foreignTableName))
                    {
                        tmp2ChildRelations.Add(foreignTableName, null);
                    }
                    KeyValuePair<List<string>, List<string>> child;
                    if (!tempChildRelations.TryGetValue(foreignTableName, out child))
                    {
                        child = new KeyValuePair<List<string>, List<string>>(new List<string>(), new List<string>());
                        tempChildRelations.Add(foreignTableName, child);
                    }

                    child.Key.Add(columnName);
                    child.Value.Add(foreignColumnName);
                }
            }
            // Create RelationshipSchema
            foreach (KeyValuePair<string, object> item in tmp2ChildRelations)
            {
                string childTable = item.Key;
                KeyValuePair<List<string>, List<string>> child = tempChildRelations[childTable];
                schema.ChildRelations.Add(new TableRelation(tableName, childTable, child.Key.ToArray(), child.Value.ToArray()));
            }
            return schema;
        }


        /// <summary>
        /// Opens and immediately closes one connection with SSL required and no timeout settings,
        /// so Npgsql's defaults apply. Any connection or login failure surfaces as an exception
        /// from Open, and success returns nothing. Unlike GetPreparedConnection, this method
        /// requires SSL whatever the caller's preference.
        /// </summary>
        public static void TestPostgreyDatabase(string serverName, string databaseName, string userName, string password)
        {
            if (serverName == null)
            {
                serverName = string.Empty;
            }
            if (databaseName == null)
            {
                databaseName = string.Empty;
            }

            NpgsqlConnectionStringBuilder cnnStringBuilder = new NpgsqlConnectionStringBuilder();
            cnnStringBuilder.Username = userName;
            cnnStringBuilder.Database = databaseName;
            cnnStringBuilder.Port = GetPort(serverName);
            cnnStringBuilder.Host = getServerAddress(serverName);
            cnnStringBuilder.SslMode = SslMode.Require;
            cnnStringBuilder.SslMode = SslMode.Require;
                       
            string cnnString = string.Format("Server={0};Database={1};UID={2};PWD={3};Port={4};SSL=true;Sslmode=Require", cnnStringBuilder.Host, cnnStringBuilder.Database, userName, password, cnnStringBuilder.Port);
            NpgsqlConnection cnn = new NpgsqlConnection(cnnString);

            cnn.Open();
            cnn.Close();
        }

        #endregion SQL PostgreSQL Helper Methods

        #region Properties

        /// <summary>
        /// Returns the provider name given to the constructor, which also selects the metadata
        /// provider.
        /// </summary>
        public override string ProviderName
        {
            get
            {
                return _providerName;
            }
        }

        /// <summary>
        /// Rebuilds the base properties as NpgsqlConnectionProperties so that the SSL flag travels
        /// with them. If the base value is not a DatabaseConnectionProperties, dp is null and the
        /// property access throws NullReferenceException.
        /// </summary>
        public override ConnectionProperties ConnectionProperties
        {
            get
            {
                DatabaseConnectionProperties dp = base.ConnectionProperties as DatabaseConnectionProperties;
                return new NpgsqlConnectionProperties(dp.Provider, dp.Server, dp.Database, dp.UserName, dp.Password, this.SslEnable, dp.Culture);
            }
        }

        #endregion Properties

        #endregion IDatabase Members
    }

    
}
