/*
 * Exposes Zendesk views as tables to the question-composition data layer. Reads look up a table by
 * name in the catalog returned by ZenDeskTables.CreateZenDeskTables, then fetch rows or schema
 * through the cached connection's ZenDeskApi. The fetch uses the value that
 * ZendeskServer.DatabasesNamesandIdDics holds for DatabaseName, and the constructor fills that
 * shared dictionary. The write and definition overrides return T-SQL text built by the nested
 * SqlGenerator, and InsertSQL first stages rows in a UTF-16 temp file for a BULK INSERT. The cast
 * overrides turn incoming values into the target column types. The nested metadata provider passes
 * each request to a UAS provider, opening and closing a database connection around every call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;


using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.MetaDataConsumers;
using Prism.Libraries.QuestionComposition.Data.Slicers;

using Prism.Runtime.UAS.Providers;

using System.Data.SqlClient;
namespace Prism.Libraries.QuestionComposition.Databases.Zendesk
{
    /// <summary>
    /// The attributes name TableQuery as the default query type and register
    /// ZendeskTableQueryRunner as the runner for that query type.
    /// </summary>
    [DefaultQuery(typeof(TableQuery))]
    [QueryRunner(typeof(TableQuery), typeof(ZendeskTableQueryRunner))]
    public class ZendeskDatabase : StorageDatabase
    {
        #region Fields and properties

        /// <summary>
        /// ProviderName returns this value, and ZendesksMetadataProvider passes it to
        /// ProviderInfo.GetProvider to find its UAS provider.
        /// </summary>
        public const string PROVIDER = "Zendesk";
        /// <summary>
        /// InsertSQL writes this between fields in the staging file and passes it to BulkInsert as
        /// FIELDTERMINATOR, so both sides always use the same character.
        /// </summary>
        private const string BULK_INSERT_FIELD_SEPARATOR = "|";
        /// <summary>
        /// InsertSQL writes this after each row and passes it to BulkInsert as ROWTERMINATOR. Rows
        /// are not followed by a newline, so this character alone separates them.
        /// </summary>
        private const string BULK_INSERT_ROW_TERMINATOR = "^";
        protected readonly string localMachine = Environment.MachineName;

        /// <summary>
        /// Null until GetPreparedConnection first runs, then reused by every read in this class.
        /// The private setter means only this class replaces it.
        /// </summary>
        public ZendeskConnection ZendeskConnection
        {
            get; private set;
        }
        /// <summary>
        /// Set once from the constructor's serverName, with null turned into an empty string. It is
        /// passed to the connection, to ConnectionProperties and to SetViewNamesAndID.
        /// </summary>
        public string ServerLocation
        {
            get; private set;
        }

        /// <summary>
        /// A fixed culture built from LCID 1033 with user overrides turned off, so date text in
        /// InsertSQL and in the generated UPDATE and SELECT statements doesn't follow the machine's
        /// regional settings.
        /// </summary>
        protected readonly CultureInfo culture = new CultureInfo(1033, false);

        /// <summary>
        /// Maps a SQL type to its fixed storage size in bytes, for example Int to 4, SmallInt to 2
        /// and DateTime to 8. Types whose size depends on length or precision, such as NVarChar,
        /// Decimal and Float, return 0. The helpers below compute Decimal, Float and Real sizes
        /// from precision instead.
        /// </summary>
        int GetDataTypeSize(SqlDbType dataType)
        {
            switch (dataType)
            {
                case SqlDbType.BigInt:
                    return 8;

                // These cases fall through to the shared return of 0 below them, along with
                // DateTimeOffset.
                case SqlDbType.Binary:
                case SqlDbType.Bit:
                case SqlDbType.Char:

                case SqlDbType.Date:
                case SqlDbType.Time:
                case SqlDbType.DateTime2:

                case SqlDbType.DateTimeOffset:
                    return 0;

                case SqlDbType.DateTime:
                    return 8;

                case SqlDbType.Decimal:
                    return 0;

                case SqlDbType.Float:
                    return 0;

                case SqlDbType.Int:
                    return 4;

                case SqlDbType.Money:
                    return 8;

                case SqlDbType.NChar:
                case SqlDbType.NText:
                case SqlDbType.NVarChar:
                case SqlDbType.Real:
                    return 0;

                case SqlDbType.SmallDateTime:
                    return 4;

                case SqlDbType.SmallInt:
                    return 2;

                case SqlDbType.SmallMoney:
                    return 4;

                case SqlDbType.Timestamp:
                    return 8;

                case SqlDbType.TinyInt:
                    return 1;

                case SqlDbType.Udt:
                case SqlDbType.UniqueIdentifier:
                case SqlDbType.VarBinary:
                case SqlDbType.VarChar:
                case SqlDbType.Variant:
                case SqlDbType.Xml:
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns the storage size of a DECIMAL.
        /// </summary>
        /// <param name="precision">The DECIMAL precision.</param>
        int GetDecimalDataSize(int precision)
        {
            // Steps by precision band: a precision of 15 falls in 10 to 19 and gives 9 bytes. A
            // precision of 0 or of 39 or more matches no band and returns 0.
            if (precision >= 1 && precision <= 9)
                return 5;
            else if (precision >= 10 && precision <= 19)
                return 9;
            else if (precision >= 20 && precision <= 28)
                return 13;
            else if (precision >= 29 && precision <= 38)
                return 17;
            else
                return 0;
        }

        /// <summary>
        /// Real uses the same precision bands as Float, so a precision of 24 gives 4 bytes and a
        /// precision of 30 gives 8.
        /// </summary>
        int GetRealTypeDataSize(int precision)
        {
            return GetFloatDataSize(precision);
        }

        int GetFloatDataSize(int precision)
        {
            // Precisions 1 to 24 take 4 bytes and 25 to 53 take 8, so 53 gives 8. Anything outside
            // 1 to 53 returns 0.
            if (precision >= 1 && precision <= 24)
                return 4;
            else if (precision >= 25 && precision <= 53)
                return 8;
            else
                return 0;
        }



        #endregion        

        #region Core operations

        /// <summary>
        /// Returns the <c>ZendeskConnection</c> to this database, creating it on first use.
        /// </summary>
        /// <returns>The connection object.</returns>
        public override System.Data.IDbConnection GetPreparedConnection()
        {
            // The connection is built only on first use. Later calls return the same object, so
            // all reads in this class share one ZenDeskApi. ConnectionProperties returns a new
            // ZendeskConnectionProperties on each read, so the 'as' cast finds that type.
            if (ZendeskConnection == null)
                ZendeskConnection = new ZendeskConnection(ConnectionProperties as ZendeskConnectionProperties, ServerLocation);

            return ZendeskConnection;
        }

        /// <summary>
        /// Matches ViewName exactly, including case, against each catalog entry's name. It fetches
        /// the first match's rows with no column list, and returns an empty Table when no entry
        /// matches.
        /// </summary>
        public override Table GetRawTable(string ViewName)
        {
            // Called for its side effect of creating the cached connection, whose ZenDeskApi the
            // fetch needs.
            ZendeskConnection conn = (ZendeskConnection)this.GetPreparedConnection();
            ZenDeskTables zendeskAllTables = ZenDeskTables.CreateZenDeskTables();
            foreach (ZenDeskTable zendeskTable in zendeskAllTables.tables)
            {
                if (zendeskTable.name == ViewName)
                {
                    // Passes the value stored under DatabaseName in
                    // ZendeskServer.DatabasesNamesandIdDics, the connection's culture, the
                    // catalog's FieldsFixValue, no column list, and the fixed arguments 10 and
                    // false.
                    return zendeskTable.GetcTable(conn.ZenDeskApi, ZendeskServer.DatabasesNamesandIdDics[this.DatabaseName],
                        ConnectionProperties.Culture, zendeskAllTables.FieldsFixValue, null,10,false);
                }
            }
            // An unknown name yields an empty Table rather than null, so callers can't tell a
            // missing view from one with no rows.
            return new Table();
        }

        /// <summary>
        /// Builds the schema for tableName and adds one child relation for each distinct target
        /// table. The relations come from the catalog's Relationships whose source table equals
        /// tableName, ignoring case. For example, tickets.requester_id to users.id and
        /// tickets.assignee_id to users.id become one relation from tickets to users. Its source
        /// columns are [requester_id, assignee_id] and its target columns are [id, id].
        /// </summary>
        public override ITableSchema GetTableSchemaWithChildTables(string tableName)
        {
            ZendeskConnection conn = (ZendeskConnection)this.GetPreparedConnection();

            ZenDeskTables zendeskAllTables = ZenDeskTables.CreateZenDeskTables();

            TableSchema parentTableSchema;

            // GetRawTableSchema throws for a null or empty name and returns an empty schema for an
            // unknown one. In the unknown case, child relations are still added to that empty
            // schema when relationships name tableName as their source.
            parentTableSchema = GetRawTableSchema(tableName);

            // Maps each target table to a pair of lists. Position k in Key is a source column, and
            // position k in Value is the target column it joins to, so the two lists must grow
            // together.
            Dictionary<string, KeyValuePair<List<string>, List<string>>> intermediateRelations = new Dictionary<string, KeyValuePair<List<string>, List<string>>>();

            // Records each target table once. The loop at the end walks this set to emit one
            // TableRelation per table.
            Dictionary<string, object> tableNamesChecker = new Dictionary<string, object>();

            // Walks every relationship in catalog order. Order within each column list follows
            // that order.
            for (int i = 0; i < zendeskAllTables.Relationships.Count; i++)
            {
                string SourceColumn = zendeskAllTables.Relationships[i].SourceColumn;
                string destinationTable = zendeskAllTables.Relationships[i].TargetTable;
                string destinationColumn = zendeskAllTables.Relationships[i].TargetColumn;

                string sourceTable = zendeskAllTables.Relationships[i].SourceTable;

                // A relationship is used only when all three of its column and table names are
                // set, its target is not tableName itself (compared exactly), and its source
                // equals tableName ignoring case. Self-referencing relationships therefore add no
                // child relation.
                if (SourceColumn != null && destinationTable != null && destinationColumn != null
                    && !(tableName == destinationTable) && !(destinationTable == tableName)
                    && string.Equals(sourceTable,tableName,StringComparison.OrdinalIgnoreCase))
                {
                    if (!tableNamesChecker.ContainsKey(destinationTable))
                        tableNamesChecker.Add(destinationTable, null);

                    KeyValuePair<List<string>, List<string>> pair;

                    // KeyValuePair is a struct, so pair is a copy. Its Key and Value still point
                    // to the lists stored in the dictionary, so the Add calls below update the
                    // stored entry without writing it back.
                    if (!intermediateRelations.TryGetValue(destinationTable, out pair))
                    {
                        pair = new KeyValuePair<List<string>, List<string>>(new List<string>(), new List<string>());
                        intermediateRelations.Add(destinationTable, pair);
                    }

                    // The source column and target column are appended together, which keeps the
                    // two lists aligned by position.
                    pair.Key.Add(SourceColumn);
                    pair.Value.Add(destinationColumn);
                }
            }

            foreach (KeyValuePair<string, object> rel in tableNamesChecker)
            {
                string key = rel.Key;
                // Every key in tableNamesChecker was added together with an entry in
                // intermediateRelations, so this indexer lookup always finds one.
                KeyValuePair<List<string>, List<string>> childRelations = intermediateRelations[key];
                // The two lists become arrays, so the relation's source and target column arrays
                // have the same length and are matched by index.
                parentTableSchema.ChildRelations.Add(new TableRelation(tableName, key, childRelations.Key.ToArray(), childRelations.Value.ToArray()));
            
            }
            
            return parentTableSchema;
        }

        /// <summary>
        /// Like GetRawTable, but a non-null column list is forwarded to the fetch. An unknown name
        /// yields an empty Table.
        /// </summary>
        private Table GetRawTableWithColumns(string ViewName,IEnumerable<DataColumn> columns)
        {
            ZendeskConnection conn = (ZendeskConnection)this.GetPreparedConnection();
            ZenDeskTables zendeskAllTables = ZenDeskTables.CreateZenDeskTables();
            foreach (ZenDeskTable zendeskTable in zendeskAllTables.tables)
            {
                if (zendeskTable.name == ViewName)
                {
                    // With no columns, the call uses the same arguments as GetRawTable, so
                    // ExecuteReportReader without columns reads the same data GetRawTable returns.
                    if (columns == null)
                    {
                        return zendeskTable.GetcTable(conn.ZenDeskApi,
                            ZendeskServer.DatabasesNamesandIdDics[this.DatabaseName], ConnectionProperties.Culture, zendeskAllTables.FieldsFixValue, null,10,false);
                    }
                    else
                    {
                        // With columns, the fetch gets them as a lazily evaluated sequence of the
                        // same DataColumn objects, together with int.MaxValue and true in place of
                        // 10 and false.
                        return zendeskTable.GetcTable(conn.ZenDeskApi,
                            ZendeskServer.DatabasesNamesandIdDics[this.DatabaseName], ConnectionProperties.Culture, zendeskAllTables.FieldsFixValue, System.Linq.Enumerable.Select(columns, c => (System.Data.DataColumn)c),int.MaxValue,true);
                    }
                }
            }
            // Reached only when no catalog entry has exactly this name.
            return new Table();
        }

        /// <summary>
        /// The same lookup as GetRawTableSchema, but a non-null column list is passed to
        /// GetTableSchema as a sequence, and null stays null.
        /// </summary>
        protected TableSchema GetRawTableSchemaWithColumns(string tableName,IEnumerable<DataColumn> columns)
        {
            // An empty name throws ArgumentNullException as well, not only a null one.
            if (string.IsNullOrEmpty(tableName))
                throw new ArgumentNullException("tableName");
            ZenDeskTables zendeskAllTables = ZenDeskTables.CreateZenDeskTables();
            foreach (ZenDeskTable zendeskTable in zendeskAllTables.tables)
            {
                if (zendeskTable.name == tableName)
                {
                    // A column list is passed only when one was supplied.
                    return zendeskTable.GetTableSchema(zendeskAllTables.FieldsFixValue, columns == null ? null : System.Linq.Enumerable.Select(columns, c => (System.Data.DataColumn)c)); 
                }
            }
            return new TableSchema();
        }

        /// <summary>
        /// The first catalog entry whose name equals tableName exactly, including case, supplies
        /// the schema, with no column filter. An unknown name gives an empty TableSchema.
        /// </summary>
        protected override TableSchema GetRawTableSchema(string tableName)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                throw new ArgumentNullException("tableName");
            }

            ZenDeskTables zendeskAllTables = ZenDeskTables.CreateZenDeskTables();
            foreach (ZenDeskTable zendeskTable in zendeskAllTables.tables)
            {
                // The comparison is ordinal and case-sensitive, so "Tickets" doesn't match an
                // entry named "tickets".
                if (zendeskTable.name == tableName)
                {
                    return zendeskTable.GetTableSchema(zendeskAllTables.FieldsFixValue,null);
                }
            }
            return new TableSchema();
        }

        /// <summary>
        /// Returns one schema per catalog entry, in catalog order, each built with FieldsFixValue
        /// and no column filter. The two flags don't change the result.
        /// </summary>
        protected override List<TableSchema> GetAllRawTables(bool fetchColumns, bool fetchIndexes)
        {
            ZendeskConnection conn = (ZendeskConnection)this.GetPreparedConnection();

            List<TableSchema> tables = new List<TableSchema>();
            ZenDeskTables zendeskAllTables = ZenDeskTables.CreateZenDeskTables();
            // The catalog comes from CreateZenDeskTables on every call.
            foreach (ZenDeskTable zendesktable in zendeskAllTables.tables)
            {
                tables.Add(zendesktable.GetTableSchema(zendeskAllTables.FieldsFixValue,null));
            }
            return tables;
        }
        #endregion

        #region Analytic Database

        /// // ---------------------------------------------------------------------------------------------------
        /// <overloads>
        ///     <summary>Attempt to cast values to preset types.</summary>
        /// </overloads>
        /// <summary>
        ///     Attempt to cast a value to a <see cref="Prism.Libraries.QuestionComposition.Understanding.SqlDbType.BigInt"/>.
        /// </summary>
        /// <param name="value">The original value.</param>
        /// <param name="newValue">The cast value.</param>
        /// <returns>
        ///     <see cref="Prism.Libraries.QuestionComposition.Data.AnalyticDatabase.DataTypeCastResult.Success">DataTypeCastResult.Success</see> if the cast was made;
        ///     otherwise <see cref="Prism.Libraries.QuestionComposition.Data.AnalyticDatabase.DataTypeCastResult.Failure">DataTypeCastResult.Failure</see>.
        /// </returns>
        protected override AnalyticDatabase.DataTypeCastResult CastToBigInt(object value, out long newValue)
        {
            // Int64.MinValue is the starting value, so a null or DBNull input returns Success with
            // MinValue in newValue. Unsupported types and failed parses also leave MinValue.
            newValue = Int64.MinValue;

            // Empty value?
            if (value == null || value == System.DBNull.Value)
                return AnalyticDatabase.DataTypeCastResult.Success;

            // Already an Int64?
            if (value is Int64)
            {
                // An Int64 passes through unchanged.
                newValue = (Int64)value;
                return AnalyticDatabase.DataTypeCastResult.Success;
            }

            // Int32 can be converted safely
            if (value is Int32)
            {
                // Int32 and Int16 always fit in Int64, so these widenings report plain Success.
                newValue = Convert.ToInt64((Int32)value);
                return AnalyticDatabase.DataTypeCastResult.Success;
            }

            // Int16 can be converted safely
            if (value is Int16)
            {
                newValue = Convert.ToInt64((Int16)value);
                return AnalyticDatabase.DataTypeCastResult.Success;
            }

            // Double can be converted
            if (value is Double)
            {
                double doubleValue = (Double)value;
                // Convert.ToInt64 rounds to the nearest integer with ties to even, so 2.5 gives 2
                // and 3.7 gives 4. Values outside the Int64 range, and NaN, throw
                // OverflowException. The Math.Floor test then flags any fraction as Truncated:
                // -2.5 minus -3 is 0.5, so -2.5 is flagged too.
                newValue = Convert.ToInt64(doubleValue);

                // Does any decimal value appear?
                if (doubleValue - Math.Floor(doubleValue) == 0)
                    return AnalyticDatabase.DataTypeCastResult.Success;
                else
                    return (AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated);
            }

            // Decimal can be converted
            if (value is Decimal)
            {
                Decimal decimalValue = (Decimal)value;
                // Decimal follows the same rule: Convert.ToInt64 rounds 7.5m to 8 with ties to
                // even, and the nonzero difference from Math.Floor(7.5m) adds Truncated.
                newValue = Convert.ToInt64(decimalValue);

                // Does any decimal value appear?
                if (decimalValue - Math.Floor(decimalValue) == 0)
                    return AnalyticDatabase.DataTypeCastResult.Success;
                else
                    return (AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated);
            }

            // Check if we might parse the string
            if (value is String)
            {
                Int64 result;
                // Int64.TryParse uses the current culture and integer style: " 42 " and "-7"
                // parse, while "12.0" and "1e3" fail and return Failure.
                if (Int64.TryParse(value.ToString(), out result))
                {
                    newValue = result;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                else
                    return AnalyticDatabase.DataTypeCastResult.Failure;
            }

            // Any other type, such as Single, Boolean or DateTime, returns Failure with
            // Int64.MinValue left in newValue.
            return AnalyticDatabase.DataTypeCastResult.Failure;
        }

        /// // ---------------------------------------------------------------------------------------------------
        /// <summary>
        ///     Attempt to cast a value to a <see cref="Prism.Libraries.QuestionComposition.Understanding.SqlDbType.Int"/>.
        /// </summary>
        /// <param name="value">The original value.</param>
        /// <param name="newValue">The cast value.</param>
        /// <returns>
        ///     <see cref="Prism.Libraries.QuestionComposition.Data.AnalyticDatabase.DataTypeCastResult.Success">DataTypeCastResult.Success</see> if the cast was made;
        ///     otherwise <see cref="Prism.Libraries.QuestionComposition.Data.AnalyticDatabase.DataTypeCastResult.Failure">DataTypeCastResult.Failure</see>.
        /// </returns>
        protected override AnalyticDatabase.DataTypeCastResult CastToInt(object value, out object newValue)
        {
            // Null is the result for empty input, so null or DBNull returns Success with a null
            // newValue.
            newValue = null;

            if (value == null || value == System.DBNull.Value)
                return AnalyticDatabase.DataTypeCastResult.Success;

            // An Int32 keeps its boxed value unchanged.
            if (value is Int32)
            {
                newValue = value;
                return AnalyticDatabase.DataTypeCastResult.Success;
            }

            // Every numeric input that isn't Int32 is flagged Truncated, whether or not the value
            // changes. Int64 values outside the Int32 range, such as 3000000000, throw
            // OverflowException instead of returning Failure.
            if (value is Int64)
            {
                newValue = Convert.ToInt32((Int64)value);
                return (AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated);
            }

            // Int16 widens to Int32 without loss here and still carries the Truncated flag.
            if (value is Int16)
            {
                newValue = Convert.ToInt32((Int16)value);
                return (AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated);
            }

            if (value is Double)
            {
                // Convert.ToInt32 rounds to the nearest integer with ties to even, so 2.5 becomes
                // 2 and 2.6 becomes 3. Out-of-range values and NaN throw OverflowException.
                newValue = Convert.ToInt32((Double)value);
                return (AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated);
            }

            if (value is Decimal)
            {
                // Decimal rounds the same way; 2147483648m throws OverflowException.
                newValue = Convert.ToInt32((Decimal)value);
                return (AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated);
            }

            if (value is String)
            {
                Int32 result;
                // "2147483648" is one past Int32.MaxValue, so the parse fails and the method
                // returns Failure rather than throwing.
                if (Int32.TryParse(value.ToString(), out result))
                {
                    newValue = result;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                else
                    return AnalyticDatabase.DataTypeCastResult.Failure;
            }

            // Non-numeric, non-string types return Failure with newValue left null.
            return AnalyticDatabase.DataTypeCastResult.Failure;
        }

        /// // ---------------------------------------------------------------------------------------------------
        /// <summary>
        ///     Attempt to cast a value to a <see cref="Prism.Libraries.QuestionComposition.Understanding.SqlDbType.SmallInt"/>.
        /// </summary>
        /// <param name="value">The original value.</param>
        /// <param name="newValue">The cast value.</param>
        /// <returns>
        ///     <see cref="Prism.Libraries.QuestionComposition.Data.AnalyticDatabase.DataTypeCastResult.Success">DataTypeCastResult.Success</see> if the cast was made;
        ///     otherwise <see cref="Prism.Libraries.QuestionComposition.Data.AnalyticDatabase.DataTypeCastResult.Failure">DataTypeCastResult.Failure</see>.
        /// </returns>
        protected override AnalyticDatabase.DataTypeCastResult CastToSmallInt(object value, out object newValue)
        {
            // Follows CastToInt: a null result for empty input, Int16 passed through, every other
            // numeric type flagged Truncated.
            newValue = null;

            if (value == null || value == System.DBNull.Value)
                return AnalyticDatabase.DataTypeCastResult.Success;

            if (value is Int16)
            {
                newValue = value;
                return AnalyticDatabase.DataTypeCastResult.Success;
            }

            if (value is Int64)
            {
                // Convert.ToInt16 throws OverflowException for values outside -32768 to 32767, so
                // 40000 throws instead of returning Failure.
                newValue = Convert.ToInt16((Int64)value);
                return (AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated);
            }

            if (value is Int32)
            {
                newValue = Convert.ToInt16((Int32)value);
                return (AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated);
            }

            if (value is Double)
            {
                // Doubles round to nearest with ties to even before narrowing: 1.5 gives 2 and 2.5
                // gives 2.
                newValue = Convert.ToInt16((Double)value);
                return (AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated);
            }

            if (value is Decimal)
            {
                newValue = Convert.ToInt16((Decimal)value);
                return (AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated);
            }

            if (value is String)
            {
                Int16 result;
                // Int16.TryParse rejects "40000" as out of range, which returns Failure.
                if (Int16.TryParse(value.ToString(), out result))
                {
                    newValue = result;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                else
                    return AnalyticDatabase.DataTypeCastResult.Failure;
            }

            // Types not listed above return Failure.
            return AnalyticDatabase.DataTypeCastResult.Failure;
        }

        /// // ---------------------------------------------------------------------------------------------------
        /// <summary>
        ///     Attempt to cast a value to a <see cref="Prism.Libraries.QuestionComposition.Understanding.SqlDbType.Decimal"/>.
        /// </summary>
        /// <param name="value">The original value.</param>
        /// <param name="newValue">The cast value.</param>
        /// <returns>
        ///     <see cref="Prism.Libraries.QuestionComposition.Data.AnalyticDatabase.DataTypeCastResult.Success">DataTypeCastResult.Success</see> if the cast was made;
        ///     otherwise <see cref="Prism.Libraries.QuestionComposition.Data.AnalyticDatabase.DataTypeCastResult.Failure">DataTypeCastResult.Failure</see>.
        /// </returns>
        protected override AnalyticDatabase.DataTypeCastResult CastToDecimal(object value, out decimal newValue)
        {
            // Null or DBNull returns Success with 0, so an empty input and a real zero look the
            // same in newValue.
            newValue = 0;

            if (value == null || value == System.DBNull.Value)
                return AnalyticDatabase.DataTypeCastResult.Success;

            // No input converted by this method is flagged Truncated, because the integer types
            // convert to Decimal exactly.
            if (value is Decimal)
            {
                newValue = (Decimal)value;
                return AnalyticDatabase.DataTypeCastResult.Success;
            }

            if (value is Int64)
            {
                newValue = Convert.ToDecimal((Int64)value);
                return AnalyticDatabase.DataTypeCastResult.Success;
            }

            if (value is Int32)
            {
                newValue = Convert.ToDecimal((Int32)value);
                return AnalyticDatabase.DataTypeCastResult.Success;
            }

            if (value is Int16)
            {
                newValue = Convert.ToDecimal((Int16)value);
                return AnalyticDatabase.DataTypeCastResult.Success;
            }

            if (value is Double)
            {
                // Convert.ToDecimal keeps at most 15 significant digits of a double, so
                // 0.1234567890123456789 comes back rounded. NaN, infinities and magnitudes beyond
                // the Decimal range throw OverflowException.
                newValue = Convert.ToDecimal((Double)value);
                return AnalyticDatabase.DataTypeCastResult.Success;
            }

            if (value is String)
            {
                Decimal result;
                // Decimal.TryParse uses the current culture, not the culture field, so "1,5" means
                // one and a half only where comma is the decimal separator.
                if (Decimal.TryParse(value as string, out result))
                {
                    newValue = result;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                else
                    return AnalyticDatabase.DataTypeCastResult.Failure;
            }

            // Any other type returns Failure with newValue 0.
            return AnalyticDatabase.DataTypeCastResult.Failure;
        }

        /// // ---------------------------------------------------------------------------------------------------
        /// <summary>
        ///     Attempt to cast a value to a <see cref="Prism.Libraries.QuestionComposition.Understanding.SqlDbType.NChar"/>.
        /// </summary>
        /// <param name="value">The original value.</param>
        /// <param name="newValue">The cast value.</param>
        /// <returns>
        ///     <see cref="Prism.Libraries.QuestionComposition.Data.AnalyticDatabase.DataTypeCastResult.Success">DataTypeCastResult.Success</see> if the cast was made;
        ///     otherwise <see cref="Prism.Libraries.QuestionComposition.Data.AnalyticDatabase.DataTypeCastResult.Failure">DataTypeCastResult.Failure</see>.
        /// </returns>
        protected override AnalyticDatabase.DataTypeCastResult CastToNChar(object value, out string newValue)
        {
            // Always returns Success. Null and DBNull leave newValue null, and any other value
            // becomes its ToString text.
            newValue = null;

            if (value == null || value == System.DBNull.Value)
                return AnalyticDatabase.DataTypeCastResult.Success;

            if (value is string)
            {
                newValue = value.ToString();
                return AnalyticDatabase.DataTypeCastResult.Success;
            }

            // Non-strings use their own ToString, which for numbers follows the current culture:
            // 3.5 can become "3.5" or "3,5".
            newValue = value.ToString();

            return AnalyticDatabase.DataTypeCastResult.Success;
        }

        /// // ---------------------------------------------------------------------------------------------------
        /// <summary>
        ///     Attempt to cast a value to a <see cref="Prism.Libraries.QuestionComposition.Understanding.SqlDbType.DateTime"/>.
        /// </summary>
        /// <param name="value">The original value.</param>
        /// <param name="newValue">The cast value.</param>
        /// <returns>
        ///     <see cref="Prism.Libraries.QuestionComposition.Data.AnalyticDatabase.DataTypeCastResult.Success">DataTypeCastResult.Success</see> if the cast was made;
        ///     otherwise <see cref="Prism.Libraries.QuestionComposition.Data.AnalyticDatabase.DataTypeCastResult.Failure">DataTypeCastResult.Failure</see>.
        /// </returns>
        protected override AnalyticDatabase.DataTypeCastResult CastToDateTime(object value, CultureInfo culture, out DateTime newValue)
        {
            // Null or DBNull returns Success with DateTime.MinValue in newValue.
            newValue = DateTime.MinValue;

            // NULL?
            if (value == null || value == System.DBNull.Value)
                return AnalyticDatabase.DataTypeCastResult.Success;

            if (culture == null)
                culture = CultureInfo.CurrentCulture;

            // Only values already typed DateTime are accepted. A date string such as "2020-01-31"
            // falls through to Failure, so culture doesn't affect the outcome.
            if (value is DateTime)
            {
                newValue = (DateTime)value;
                return AnalyticDatabase.DataTypeCastResult.Success;
            }

            return AnalyticDatabase.DataTypeCastResult.Failure;
        }

        // ---------------------------------------------------------------------------------------------------
        protected override bool SupportsSqlRankFunction { get { return false; } }

        // ---------------------------------------------------------------------------------------------------
        protected override bool SupportsSqlRunningAggregationFunction { get { return false; } }
        #endregion



        #region ANSI code
        /// <summary>
        /// Writes every row of table to a temp file as UTF-16 text and returns one BULK INSERT
        /// statement that loads that file into tableName. The file is still on disk when this
        /// method returns, and the statement needs it there until it runs.
        /// </summary>
        protected override List<string> InsertSQL(string tableName, ITable table)
        {
            // Rewinds the row cursor so the loop starts from the first row even if the table was
            // enumerated before.
            table.DataRows.Reset();

            // Path.GetTempFileName creates an empty file with a unique name, and the writer below
            // overwrites it.
            string TEMP_FILE_NAME = Path.GetTempFileName();
            // Encoding.Unicode writes UTF-16, which is what DATAFILETYPE = 'widechar' in the
            // generated statement expects.
            StreamWriter writer = new StreamWriter(TEMP_FILE_NAME, false, Encoding.Unicode);

            // Each MoveNext advances to the next row, and the loop ends after the last one.
            while (table.DataRows.MoveNext())
            {
                IDataRow currentRow = table.DataRows.CurrentRow;
                // The separator is empty before the first field and "|" afterwards, so columns a,
                // b and c produce "a|b|c^".
                string separator = string.Empty;
                for (int i = 0; i < table.DataColumns.Count; i++)
                {

                    writer.Write(separator);

                    // Erroneous items, DBNull and null all go through Write(DBNull.Value), which
                    // writes DBNull's empty text. A null middle field becomes "a||c^".
                    if (currentRow[i] is ErroneousRowItem
                        || currentRow[i] == System.DBNull.Value
                        || currentRow[i] == null)
                        writer.Write(DBNull.Value);

                    else
                    {
                        if (currentRow[i] is DateTime)
                        {
                            DateTime time = (DateTime)currentRow[i];
                            // A date first passes through RaiseTo1900 and is then written as text
                            // in the fixed culture field.
                            time = Databases.Translation.Helpers.RaiseTo1900(time);
                            writer.Write(time.ToString(culture));
                        }
                        else if (currentRow[i] is decimal)
                        {
                            decimal dValue = (decimal)currentRow[i];
                            // The decimal is written with exactly the column's scale in digits.
                            // For example, 12.345 in a column with scale 2 is written as "12.35",
                            // and 7 is written as "7.00". The format string is used with the
                            // invariant culture, so the decimal separator is always a period.
                            writer.Write(dValue.ToString("F" + table.DataColumns[i].NumericScale, CultureInfo.InvariantCulture));
                        }
                        else if (currentRow[i] != null)
                        {
                            // Any other value is written as its ToString text. Numbers such as
                            // double follow the current thread culture.
                            string itemStr = currentRow[i].ToString();

                            writer.Write(itemStr);
                        }
                    }
                    // Set after the first column, so only columns after the first are preceded by
                    // the field separator.
                    separator = BULK_INSERT_FIELD_SEPARATOR;
                }
                // Every row, the last included, ends with the row terminator.
                writer.Write(BULK_INSERT_ROW_TERMINATOR);
            }

            // Flushing and closing before returning makes sure all rows are on disk before the
            // statement that reads the file is handed back.
            writer.Flush();
            writer.Close();

            // One statement using the same separator and terminator constants that the file was
            // written with.
            return new List<string>()
            {
                SqlGenerator.BulkInsert(tableName, TEMP_FILE_NAME,
                    BULK_INSERT_FIELD_SEPARATOR, BULK_INSERT_ROW_TERMINATOR)
            };
        }

        /// <summary>
        /// One CREATE TABLE statement built from the table's column definitions.
        /// </summary>
        protected override List<string> CreateTableSQL(string tableName, ITable table)
        {
            return new List<string>()
            {
                SqlGenerator.CreateTable(tableName, table.DataColumns)
            };
        }

        /// <summary>
        /// One CREATE INDEX statement per index, in index order. A dictionary with no indexes
        /// yields an empty list.
        /// </summary>
        protected override List<string> CreateIndexSQL(string tableName, ITableIndexDictionary indexes)
        {
            List<string> indexSQL = new List<string>();
            for (int i = 0; i < indexes.Count; i++)
            {
                indexSQL.Add(SqlGenerator.CreateIndex(tableName, indexes[i]));
            }
            return indexSQL;
        }

        /// <summary>
        /// One DROP TABLE statement for the qualified name.
        /// </summary>
        protected override List<string> DropTableSQL(string tableName)
        {
            return new List<string>()
            {
                SqlGenerator.DeleteTable(tableName)
            };
        }

        /// <summary>
        /// A DELETE with no WHERE clause, which removes every row.
        /// </summary>
        protected override List<string> DeleteAllRowsSQL(string tableName)
        {
            return new List<string>()
            {
                SqlGenerator.DeleteTableContent(tableName)
            };
        }

        /// <summary>
        /// Delegates with a single name and value pair. DeleteRowsAnd quotes the value as an N'...'
        /// string whatever its type.
        /// </summary>
        protected override List<string> DeleteRowsByColumnValueSQL(string tableName, string columnName, object columnValue)
        {
            return new List<string>()
            {
                SqlGenerator.DeleteRowsAnd(tableName,
                    new string[]{columnName},
                    new object[]{columnValue})
            };
        }

        /// <summary>
        /// One UPDATE that sets one column where one filter column equals the given value. Both
        /// values go through EqualsToValue, so null and DBNull values become NULL or IS NULL.
        /// </summary>
        protected override List<string> UpdateRowsByColumnValueSQL(string tableName,
            string columnName, object columnValue,
            string filterColumnName, object filterColumnValue)
        {
            return new List<string>()
                        {
                            SqlGenerator.UpdateTable(tableName,
                            new string[] {columnName},
                            new object[] {columnValue},
                            new string[]{filterColumnName},
                            new object[]{filterColumnValue}, culture)
                        };
        }

        protected override string SelectRowsByColumnValueSQL(string tableName,
            string filterColumnName, object filterColumnValue)
        {
            // Builds SELECT * with one equality condition. SelectRows rejects a null filter value
            // with ArgumentException.
            return SqlGenerator.SelectRows(tableName, new string[] { filterColumnName }, new object[] { filterColumnValue }, culture);
        }

        /// <summary>
        /// Null names and values make SelectRows return a plain SELECT * with no WHERE clause.
        /// </summary>
        protected override string SelectAllRowsSQL(string tableName)
        {
            return SqlGenerator.SelectRows(tableName, null, null, culture);
        }

        /// <summary>
        /// The out value names the result column that holds table names in the INFORMATION_SCHEMA
        /// query built by TableSchema.
        /// </summary>
        protected override string SelectAllTableNamesSQL(string database, out string tableColumnName)
        {
            tableColumnName = "TABLE_NAME";
            return SqlGenerator.TableSchema(database, null);
        }

        #endregion
        #region Constructors

        /// <summary>
        /// Copies the user name, password, location and database from the properties object, so the
        /// view name comes from cp.Database.
        /// </summary>
        public ZendeskDatabase(ZendeskConnectionProperties cp)
            : this(cp.UserName, cp.Password, cp.Location, cp.Database)
        {
        }

        #endregion

        // ---------------------------------------------------------------------------------------------------
        public ZendeskDatabase(string email, string password, string serverName, string viewName)
        {
            // A null server name becomes empty, so ServerLocation is never null, and an empty
            // location skips SetViewNamesAndID below.
            if (serverName == null)
            {
                serverName = string.Empty;
            }
            if (databaseName == null)
            {
                databaseName = string.Empty;
            }

            // userName, password, serverName and databaseName are fields declared outside this
            // class that the constructor assigns directly.
            userName = email;
            this.password = password;
            this.serverName = serverName;
            this.ServerLocation = serverName;
            // The view name is stored as the database name. GetRawTable and GetRawTableWithColumns
            // use it as the key into ZendeskServer.DatabasesNamesandIdDics.
            databaseName = viewName;

            // The shared name-to-id dictionary is filled only while it is still null, so the first
            // instance with a non-empty location loads it and later instances reuse it.
            if (ZendeskServer.DatabasesNamesandIdDics == null && !string.IsNullOrEmpty(ServerLocation))
            {
                ZendeskServer.SetViewNamesAndID(ServerLocation, userName, this.password);
            }
        }

        /// <summary>
        /// Fetches the table through GetRawTableWithColumns and wraps it in a ZendeskDataReader.
        /// Without columns, the fetch matches GetRawTable.
        /// </summary>
        public ZendeskDataReader ExecuteReportReader(string tableName, IEnumerable<DataColumn> columns = null)
        {
            return new ZendeskDataReader(GetRawTableWithColumns(tableName, columns));
        }

        /// <summary>
        /// Only the table name is used: the reader comes from ExecuteReportReader with the default
        /// column set, and filters and restrictRows are not passed on.
        /// </summary>
        protected override System.Data.IDataReader ExecuteSelectAllQuery(ITableSchema tableSchema, SlicerCollection filters, int restrictRows)
        {
            ZendeskDataReader reader = ExecuteReportReader(tableSchema.TableName);
            return reader;
        }

        #region Properties

        public override string ProviderName
        {
            get
            {
                return PROVIDER;
            }
        }

        /// <summary>
        /// Builds a new ZendeskConnectionProperties from the current values on each read, so two
        /// reads never return the same instance.
        /// </summary>
        public override ConnectionProperties ConnectionProperties
        {
            get
            {
                // Culture, UserName, Password and DatabaseName are read from members declared
                // outside this class.
                return new ZendeskConnectionProperties(ProviderName, ServerLocation, DatabaseName, UserName, Password, Culture);
            }
        }
        #endregion

        #region SQL Generation

        /// <summary>
        /// Holds only static methods that build T-SQL text. Identifiers go inside square brackets
        /// with ']' doubled, and text values go inside N'...' with single quotes doubled.
        /// </summary>
        protected abstract class SqlGenerator
        {
            /// <summary>
            /// Doubles every single quote so a value stays inside its N'...' literal: O'Brien
            /// becomes O''Brien. Null returns null, which string concatenation treats as empty.
            /// </summary>
            private static string EscapeLiteral(object value)
            {
                return value == null ? null : value.ToString().Replace("'", "''");
            }

            /// <summary>
            /// Builds one "column = value" term. Null and DBNull become IS NULL, numeric types are
            /// written unquoted in invariant form, dates become a CAST to DATETIME, and all other
            /// values become quoted Unicode text. For example, Price and 1.5 give "[Price] = 1.5",
            /// and Name and "x" give "[Name] = N'x'".
            /// </summary>
            private static string EqualsToValue(string columnName, object value, CultureInfo culture)
            {
                // Doubling ']' keeps a name such as a]b inside its brackets as [a]]b]. Callers
                // check names for null before calling, because Replace would throw on null.
                columnName = columnName.Replace("]", "]]");

                // SelectRows rejects null values before calling, so from there only DBNull reaches
                // this branch. UpdateTable's filter values reach it as null too.
                if (value == null || value == DBNull.Value)
                    return "[" + columnName + "] IS NULL";

                // Numbers are written unquoted using the invariant culture.
                if ((value is short) || (value is int) || (value is long) || (value is double)
                    || (value is decimal) || (value is Double) || (value is Single) || (value is Int16))
                    return "[" + columnName + "] = " + Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);

                if (value is DateTime)
                {
                    // Dates use the culture passed in, or the current culture when none is given.
                    if (culture == null)
                    {
                        culture = CultureInfo.CurrentCulture;
                    }
                    // The date passes through RaiseTo1900, then its culture text is escaped and
                    // wrapped as CAST(N'...' AS DATETIME).
                    DateTime time = (DateTime)value;
                    time = Databases.Translation.Helpers.RaiseTo1900(time);
                    return "[" + columnName + "] = CAST(N'" + EscapeLiteral(time.ToString(culture)) + "' AS DATETIME)";

                }

                // Any other type, such as a string or Guid, is compared as Unicode text using its
                // ToString output.
                return "[" + columnName + "] = N'" + EscapeLiteral(value) + "'";
            }

            /// <summary>
            /// Wraps a table name in square brackets and doubles each ']', so Order]s becomes
            /// [Order]]s] and an empty name becomes []. A name whose first four characters are
            /// ".sys", in any case, is returned unchanged.
            /// </summary>
            public static string GetQualifiedTableName(string tableName)
            {
                // The length test comes first so that Substring(0, 4) never runs on a name shorter
                // than four characters.
                if (tableName.Length >= 4
                    && tableName.Substring(0, 4).ToLower() == ".sys")
                {
                    return tableName;
                }

                // Copies the name character by character, writing "]]" for each ']' so the
                // bracketed identifier can't end early.
                StringBuilder buffer = new StringBuilder();
                for (int i = 0; i < tableName.Length; i++)
                {
                    if (tableName[i] == ']')
                        buffer.Append("]]");
                    else
                        buffer.Append(tableName[i]);
                }
                return "[" + buffer.ToString() + "]";
            }

            // ---------------------------------------------------------------------------------------------------
            // SQL generation functions
            // ---------------------------------------------------------------------------------------------------
            public static string CreateTable(string tableName, IDataColumnContainer columns)
            {
                // Produces a single CREATE TABLE statement with the columns in order, each
                // followed by its DataType text. For example, an Id column with IsPrimaryKey and
                // an Amount column with precision 10 and scale 2 give "CREATE TABLE [T] ([Id]
                // <type> PRIMARY KEY, [Amount] <type>(10, 2))".
                StringBuilder buffer = new StringBuilder();

                // Only the table name is escaped through GetQualifiedTableName. Column names are
                // put between brackets as they are.
                tableName = GetQualifiedTableName(tableName);
                buffer.Append("CREATE TABLE ");
                buffer.Append(tableName);
                buffer.Append(" (");
                // Records whether a primary key column has already been written.
                bool addedPK = false;
                for (int i = 0; i < columns.Count; i++)
                {
                    IDataColumn column = columns[i];

                    buffer.Append("[");
                    buffer.Append(column.Name);
                    buffer.Append("]");
                    buffer.Append(" ");
                    buffer.Append(column.DataType);

                    // A positive precision wins over the text size: a column reports either
                    // "(precision, scale)" or "(size)", never both.
                    if (column.NumericPrecision > 0)
                    {
                        buffer.Append("(" + column.NumericPrecision.ToString() + ", " + column.NumericScale.ToString() + ")");
                    }
                    else if (column.IsText)
                    {
                        buffer.Append("(");
                        buffer.Append(column.DataRealSize);
                        buffer.Append(")");
                    }

                    // Only one column may carry PRIMARY KEY. A second one throws MsdeException,
                    // and no statement is returned.
                    if (column.IsPrimaryKey)
                    {
                        if (addedPK)
                            throw new MsdeException("Cannot assign two columns as primary keys.");

                        buffer.Append(" PRIMARY KEY");
                        addedPK = true;
                    }

                    // A comma follows every column except the last, so nothing trails before the
                    // closing parenthesis.
                    if (i != columns.Count - 1)
                        buffer.Append(", ");
                }
                buffer.Append(")");

                return buffer.ToString();
            }

            // ---------------------------------------------------------------------------------------------------
            public static string CreateIndex(string tableName, ITableIndex index)
            {
                // Produces CREATE [UNIQUE] [CLUSTERED] INDEX [name] ON [table] (columns). A unique
                // index IX on columns A and B gives "CREATE UNIQUE INDEX [IX] ON [T] ([A], [B])".
                tableName = GetQualifiedTableName(tableName);
                int i;
                StringBuilder buffer = new StringBuilder();

                buffer.Append("CREATE");
                // UNIQUE comes before CLUSTERED, the order T-SQL expects when both apply.
                if (index.IsUnique)
                    buffer.Append(" UNIQUE");

                if (index.IsClustered)
                    buffer.Append(" CLUSTERED");

                buffer.Append(" INDEX [");
                buffer.Append(index.Name);
                buffer.Append("] ON ");
                buffer.Append(tableName);
                buffer.Append(" (");

                // The first column is written outside the loop, so the index must have at least
                // one column.
                buffer.Append("[");
                buffer.Append(index.Columns[0].Name);
                buffer.Append("]");
                // Each further column is preceded by ", ".
                for (i = 1; i < index.Columns.Count; i++)
                {
                    buffer.Append(", ");
                    buffer.Append("[");
                    buffer.Append(index.Columns[i].Name);
                    buffer.Append("]");
                }
                buffer.Append(")");

                return buffer.ToString();
            }

            // ---------------------------------------------------------------------------------------------------
            public static string DeleteTableContent(string tableName)
            {
                // DELETE without a WHERE clause removes all rows and keeps the table.
                tableName = GetQualifiedTableName(tableName);
                return "DELETE " + tableName;
            }

            // ---------------------------------------------------------------------------------------------------
            public static string SelectRows(string tableName, string[] columnNames, object[] columnValues, CultureInfo culture)
            {
                // Names and values must be both null or both present. Only when both are present
                // are their lengths compared below.
                if ((columnNames != null && columnValues == null)
                    || (columnNames == null && columnValues != null))
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");

                if (columnNames != null && columnNames.Length != columnValues.Length)
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");

                tableName = GetQualifiedTableName(tableName);
                // With no filter, every row is selected.
                if (columnNames == null)
                    return "SELECT * FROM " + tableName;

                // A single pair gives one WHERE term. A null name or a null value throws, so
                // filtering for NULL needs DBNull.Value.
                if (columnNames.Length == 1)
                {
                    if (columnNames[0] == null)
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    if (columnValues[0] == null)
                        throw new ArgumentException("Argument 'columnValues' must not contain null elements.");

                    return "SELECT * FROM " + tableName + " WHERE " + EqualsToValue(columnNames[0], columnValues[0], culture);
                }

                // Two or more pairs are joined with AND, so every condition must hold: names [A,
                // B] with values [1, "x"] give "SELECT * FROM [T] WHERE [A] = 1 AND [B] = N'x'".
                StringBuilder buffer = new StringBuilder();
                if (columnNames[0] == null)
                    throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                if (columnValues[0] == null)
                    throw new ArgumentException("Argument 'columnValues' must not contain null elements.");

                buffer.Append("SELECT * FROM " + tableName + " WHERE " + EqualsToValue(columnNames[0], columnValues[0], culture));
                // Pairs after the first are checked for null one at a time and appended in order.
                for (int i = 1; i < columnNames.Length; i++)
                {
                    if (columnNames[i] == null)
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    if (columnValues[i] == null)
                        throw new ArgumentException("Argument 'columnValues' must not contain null elements.");

                    buffer.Append(" AND " + EqualsToValue(columnNames[i], columnValues[i], culture));
                }

                return buffer.ToString();
            }

            // ---------------------------------------------------------------------------------------------------
            public static string AllColumnsNoRows(string tableName)
            {
                // TOP 0 returns the table's columns with no rows, which exposes its shape without
                // reading data.
                tableName = GetQualifiedTableName(tableName);
                return "SELECT TOP 0 * FROM " + tableName;
            }

            // ---------------------------------------------------------------------------------------------------
            public static string DeleteRowsAnd(string tableName, string[] columnNames, object[] columnValues)
            {
                // The same name and value checks as SelectRows, but every value is written as an
                // N'...' string whatever its type, and column names are inserted without brackets:
                // A and 5 give "DELETE [T] WHERE A = N'5'".
                if ((columnNames != null && columnValues == null)
                    || (columnNames == null && columnValues != null))
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");

                if (columnNames != null && columnNames.Length != columnValues.Length)
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");

                // With null names and values, the statement deletes every row.
                tableName = GetQualifiedTableName(tableName);
                if (columnNames == null)
                    return "DELETE " + tableName;

                if (columnNames.Length == 1)
                {
                    if (columnNames[0] == null)
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    if (columnValues[0] == null)
                        throw new ArgumentException("Argument 'columnValues' must not contain null elements.");

                    // The single-pair form: one unbracketed column compared with a quoted, escaped
                    // value.
                    return "DELETE " + tableName + " WHERE " + columnNames[0] + " = N'" + EscapeLiteral(columnValues[0]) + "'";
                }

                StringBuilder buffer = new StringBuilder();
                if (columnNames[0] == null)
                    throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                if (columnValues[0] == null)
                    throw new ArgumentException("Argument 'columnValues' must not contain null elements.");

                // Several pairs are joined with AND, so a row is deleted only if it matches every
                // pair.
                buffer.Append("DELETE " + tableName + " WHERE " + columnNames[0] + " = N'" + EscapeLiteral(columnValues[0]) + "'");
                for (int i = 1; i < columnNames.Length; i++)
                {
                    if (columnNames[i] == null)
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    if (columnValues[i] == null)
                        throw new ArgumentException("Argument 'columnValues' must not contain null elements.");

                    buffer.Append(" AND " + columnNames[i] + " = N'" + EscapeLiteral(columnValues[i]) + "'");
                }

                return buffer.ToString();
            }

            // ---------------------------------------------------------------------------------------------------
            public static string DeleteTable(string tableName)
            {
                // DROP TABLE removes the table itself, not just its rows.
                tableName = GetQualifiedTableName(tableName);
                return "DROP TABLE " + tableName;
            }

            // ---------------------------------------------------------------------------------------------------
            public static string UpdateTable(string tableName,
                string[] columnNames, object[] columnValues,
                string[] filterColumnNames, object[] filterColumnValues, CultureInfo culture)
            {
                // The assignment arrays are required, must not be empty, and must have matching
                // lengths. Filters are optional.
                if (columnNames == null)
                    throw new ArgumentNullException("columnNames");

                if (columnValues == null)
                    throw new ArgumentNullException("columnValues");

                if (columnNames.Length != columnValues.Length)
                    throw new ArgumentException("Arguments 'columnNames' and 'columnValues' must have the same number of elements.");

                if (columnNames.Length == 0)
                    throw new ArgumentException("Arguments 'columnNames' and 'columnValues' must not be empty.");

                // Filter names and values must be both null or both present.
                if ((filterColumnNames != null && filterColumnValues == null)
                    || (filterColumnNames == null && filterColumnValues != null))
                    throw new ArgumentException("Arguments 'filterColumnNames' and 'filterColumnNames' must both be null or contain the same number of elements.");

                // From here on, a null column name throws ArgumentException and no partial
                // statement is returned.
                tableName = GetQualifiedTableName(tableName);
                StringBuilder buffer = new StringBuilder();
                buffer.Append("UPDATE ");
                buffer.Append(tableName);
                buffer.Append(" SET ");
                if (columnNames[0] == null)
                    throw new ArgumentException("Argument 'columnNames' must not contain null elements.");

                // Assignments are built by EqualsToValue, except that a null or DBNull value is
                // assigned NULL.
                buffer.Append((columnValues[0] == null || columnValues[0] == DBNull.Value) ? "[" + columnNames[0].Replace("]", "]]") + "] = NULL" : EqualsToValue(columnNames[0], columnValues[0], culture));
                // Further assignments are separated by ", " and follow the same null-to-NULL rule
                // as the first.
                for (int j = 1; j < columnNames.Length; j++)
                {
                    buffer.Append(", ");

                    // Extra sanity check
                    if (columnNames[j] == null)
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");

                    buffer.Append((columnValues[j] == null || columnValues[j] == DBNull.Value) ? "[" + columnNames[j].Replace("]", "]]") + "] = NULL" : EqualsToValue(columnNames[j], columnValues[j], culture));
                }

                // Filter terms are joined with OR, so a row matching any filter is updated: SET
                // Status to "done" with filters Id 1 and Id 2 gives "UPDATE [T] SET [Status] =
                // N'done' WHERE [Id] = 1 OR [Id] = 2".
                if (filterColumnNames != null)
                {
                    buffer.Append(" WHERE ");

                    if (filterColumnNames[0] == null)
                        throw new ArgumentException("Argument 'filterColumnNames' must not contain null elements.");

                    // Filter values go through EqualsToValue unchanged, so a null or DBNull filter
                    // value becomes an IS NULL test.
                    buffer.Append(EqualsToValue(filterColumnNames[0], filterColumnValues[0], culture));

                    for (int j = 1; j < filterColumnNames.Length; j++)
                    {
                        buffer.Append(" OR ");

                        // Extra sanity check
                        if (filterColumnNames[j] == null)
                            throw new ArgumentException("Argument 'filterColumnNames' must not contain null elements.");

                        buffer.Append(EqualsToValue(filterColumnNames[j], filterColumnValues[j], culture));
                    }
                }

                return buffer.ToString();
            }

            // ---------------------------------------------------------------------------------------------------
            public static string IndexProperty(string tableName, string indexName, string indexPropertyName)
            {
                // Builds a SELECT that asks INDEXPROPERTY for one property of an index. The
                // bracketed table name is escaped into the OBJECT_ID string, so Sales becomes
                // OBJECT_ID('[Sales]').
                if (tableName == null)
                    throw new ArgumentNullException("tableName");

                if (indexName == null)
                    throw new ArgumentNullException("indexName");

                tableName = GetQualifiedTableName(tableName);
                StringBuilder buffer = new StringBuilder();

                // The property name isn't null-checked. A null property name is treated as empty
                // text, because EscapeLiteral returns null for it.
                buffer.Append("SELECT INDEXPROPERTY (OBJECT_ID('");
                buffer.Append(EscapeLiteral(tableName));
                buffer.Append("'), N'");
                buffer.Append(EscapeLiteral(indexName));
                buffer.Append("', N'");
                buffer.Append(EscapeLiteral(indexPropertyName));
                buffer.Append("')");

                return buffer.ToString();
            }

            // ---------------------------------------------------------------------------------------------------
            public static string IndexNames(string tableName)
            {
                // Produces "EXEC sp_helpindex [T]", a system procedure that lists the table's
                // indexes.
                if (tableName == null)
                    throw new ArgumentNullException("tableName");

                tableName = GetQualifiedTableName(tableName);
                StringBuilder buffer = new StringBuilder();

                buffer.Append("EXEC sp_helpindex ");
                buffer.Append(tableName);

                return buffer.ToString();
            }

            // ---------------------------------------------------------------------------------------------------
            public static string IndexColumns(string tableName, string indexName)
            {
                // Lists the names of the columns in one index by joining the older system tables.
                // Table and index names go into quoted literals, and the table name is compared
                // with sysobjects.name without brackets.
                if (tableName == null)
                    throw new ArgumentNullException("tableName");

                if (indexName == null)
                    throw new ArgumentNullException("indexName");

                // DISTINCT returns each column name once, even when the joins produce duplicate
                // rows.
                StringBuilder buffer = new StringBuilder();
                buffer.Append("SELECT distinct dbo.syscolumns.name AS ColumnName ");
                buffer.Append("FROM dbo.sysindexes INNER JOIN ");
                buffer.Append("dbo.sysindexkeys ON dbo.sysindexes.id = dbo.sysindexkeys.id AND ");
                buffer.Append("dbo.sysindexes.indid = dbo.sysindexkeys.indid INNER JOIN ");
                buffer.Append("dbo.sysobjects ON dbo.sysindexkeys.id = dbo.sysobjects.id INNER JOIN ");
                buffer.Append("dbo.syscolumns ON dbo.sysobjects.id = dbo.syscolumns.id AND ");
                buffer.Append("dbo.sysindexkeys.colid = dbo.syscolumns.colid ");
                buffer.Append("WHERE (dbo.sysindexes.name = N'");
                buffer.Append(EscapeLiteral(indexName));
                buffer.Append("'");
                buffer.Append(" AND dbo.sysobjects.name = N'");
                buffer.Append(EscapeLiteral(tableName));
                buffer.Append("')");

                return buffer.ToString();
            }

            // ---------------------------------------------------------------------------------------------------
            public static string BulkInsert(string tableName, string fileName,
                string fieldSeparator, string rowTerminator)
            {
                tableName = GetQualifiedTableName(tableName);
                return
                    "BULK INSERT " + tableName +
                    " FROM '" + fileName +
                    "' WITH (FIELDTERMINATOR = '" + fieldSeparator +
                    "', ROWTERMINATOR = '" + rowTerminator + "', DATAFILETYPE = 'widechar')";
            }

            // ---------------------------------------------------------------------------------------------------
            public static string TableSchema(string databaseName, string tableName)
            {
                // Lists tables from INFORMATION_SCHEMA.TABLES for one catalog. A null tableName
                // lists all of them, and a non-null one adds an exact name filter.
                string sqlStatement =
                    "SELECT DISTINCT [TABLE_NAME], [TABLE_TYPE], [TABLE_SCHEMA] " +
                    "FROM INFORMATION_SCHEMA.TABLES " +
                    "WHERE [TABLE_CATALOG] = N'" + EscapeLiteral(databaseName) + "'";

                if (tableName != null)
                    sqlStatement = sqlStatement + " AND [TABLE_NAME] = N'" + EscapeLiteral(tableName) + "'";

                return sqlStatement;
            }

            // ---------------------------------------------------------------------------------------------------
            public static string ColumnSchema(string databaseName, string tableName)
            {
                // The column counterpart of TableSchema: one row per column with its type, maximum
                // length, precision and scale, optionally limited to one table.
                string sqlStatement =
                    "SELECT DISTINCT [TABLE_NAME], [TABLE_SCHEMA], " +
                    "[COLUMN_NAME], [DATA_TYPE], [CHARACTER_MAXIMUM_LENGTH], " +
                    "[NUMERIC_PRECISION], [NUMERIC_SCALE] " +
                    "FROM INFORMATION_SCHEMA.COLUMNS " +
                    "WHERE [TABLE_CATALOG] = N'" + EscapeLiteral(databaseName) + "'";

                if (tableName != null)
                    sqlStatement = sqlStatement + " AND [TABLE_NAME] = N'" + EscapeLiteral(tableName) + "'";

                return sqlStatement;
            }

            /// <summary>
            /// Returns FKColumnName, PKTable and PKColumnName for each foreign-key column of the
            /// table, read from the older sysforeignkeys and syscolumns tables.
            /// </summary>
            public static string PublicForeignKeys(string tableName)
            {
                StringBuilder buf = new StringBuilder();
                buf.Append("SELECT c1.[name] AS 'FKColumnName', OBJECT_NAME(f.rkeyid) AS 'PKTable', c2.[name] AS 'PKColumnName' FROM sysforeignkeys f INNER JOIN syscolumns c1 ON f.fkeyid = c1.[id] AND f.fkey = c1.colid INNER JOIN syscolumns c2 ON f.rkeyid = c2.[id] AND f.rkey = c2.colid ");
                buf.Append("WHERE OBJECT_NAME(f.fkeyid) = N'" + EscapeLiteral(tableName) + "'");
                return buf.ToString();
            }

            /// <summary>
            /// Returns the same three columns as PublicForeignKeys, read from the sys.foreign_keys
            /// and sys.foreign_key_columns catalog views.
            /// </summary>
            public static string PublicForeignKeys2(string tableName)
            {
                StringBuilder buf = new StringBuilder();
                buf.Append("SELECT COL_NAME(fc.parent_object_id, fc.parent_column_id) AS FKColumnName ,OBJECT_NAME (f.referenced_object_id) AS PKTable, COL_NAME(fc.referenced_object_id, fc.referenced_column_id) AS PKColumnName FROM sys.foreign_keys AS f INNER JOIN sys.foreign_key_columns AS fc ON f.object_id = fc.constraint_object_id ");
                buf.Append("WHERE OBJECT_NAME(f.parent_object_id) = N'" + EscapeLiteral(tableName) + "'");
                return buf.ToString();
            }
        }
        #endregion

        #region Metadata provider implementation

        /// <summary>
        /// Represents a metadata provider for both a analytic database and
        /// for a provider-aware database.
        /// </summary>
        private class ZendesksMetadataProvider : IMetadataProvider
        {
            /// <summary>
            /// The database whose connections this provider opens and closes for each request.
            /// </summary>
            ZendeskDatabase database;
            /// <summary>
            /// The UAS provider that answers every request. Each method sets its Connection just
            /// before calling it.
            /// </summary>
            Runtime.UAS.Providers.IProvider metadataProvider;
            /// <summary>
            /// A null database throws ArgumentNullException, so every method can use the database
            /// field without checking it.
            /// </summary>
            public ZendesksMetadataProvider(ZendeskDatabase database)
            {
                if (database == null)
                    throw new ArgumentNullException("database");

                this.database = database;
                // The provider is found by the same PROVIDER name that
                // ZendeskDatabase.ProviderName returns.
                this.metadataProvider = ProviderInfo.GetProvider(ZendeskDatabase.PROVIDER);
            }


            // ---------------------------------------------------------------------------------------------------
            public void GetAncestorMember(Member member, Level level,
                MemberConsumerMethod callback1,
                TimeMemberConsumerMethod callback2)
            {
                // Wraps the two callbacks so the provider can report members and time members
                // through one consumer.
                MemberConsumer consumer = new MemberConsumer(callback1, callback2);
                DataSource dataSource = member.ParentDimension.ParentDataSource;

                // The member's dimension and level are cast to the Data types the provider call
                // expects.
                Prism.Libraries.QuestionComposition.Data.Dimension dim = (Dimension)member.ParentDimension;
                Prism.Libraries.QuestionComposition.Data.Level lvl = (Level)member.ParentLevel;


                // Each request opens a connection from the database, stores it on the shared
                // provider, calls the provider, then closes it. The provider holds only the latest
                // connection, so the steps must run in this order.
                SqlConnection connection = (SqlConnection)database.GetOpenConnection();
                this.metadataProvider.Connection = connection;

                // Results go to the callbacks through the consumer while the call runs, before the
                // connection is closed.
                metadataProvider.GetAncestorMember(dataSource, dim, lvl, member, level, consumer);

                // The connection goes back through the database's CloseConnection once the
                // provider call has returned.
                database.CloseConnection(connection);
            }

            // ---------------------------------------------------------------------------------------------------
            public void GetDefaultMember(Dimension dimension,
                MemberConsumerMethod callback1,
                TimeMemberConsumerMethod callback2)
            {
                // The same open, call and close sequence as above, asking for the dimension's
                // default member.
                MemberConsumer consumer = new MemberConsumer(callback1, callback2);
                DataSource dataSource = dimension.ParentDataSource;

                SqlConnection connection = (SqlConnection)database.GetOpenConnection();
                this.metadataProvider.Connection = connection;

                // The dimension's own ParentDataSource gives the provider its data source.
                metadataProvider.GetDefaultMemberForDimension(dataSource, dimension, consumer);

                database.CloseConnection(connection);
            }

            // ---------------------------------------------------------------------------------------------------
            public void GetDefaultMeasure(Dimension dimension,
                MeasureConsumerMethod callback)
            {
                // The same sequence, asking for the default member of a measure dimension through
                // a measure consumer.
                MeasureConsumer consumer = new MeasureConsumer(callback);
                DataSource dataSource = dimension.ParentDataSource;

                SqlConnection connection = (SqlConnection)database.GetOpenConnection();
                metadataProvider.Connection = connection;

                // The measure's default is reported to the callback through the consumer.
                metadataProvider.GetDefaultMemberForMeasureDimension(dataSource, dimension, consumer);

                database.CloseConnection(connection);
            }

            // ---------------------------------------------------------------------------------------------------
            public void GetLevelAttributes(Level level,
                MemberAttributeConsumerMethod callback)
            {
                // The same sequence, asking which member attributes the level offers.
                MemberAttributeConsumer consumer = new MemberAttributeConsumer(callback);
                DataSource dataSource = level.ParentDimension.ParentDataSource;
                Prism.Libraries.QuestionComposition.Data.Dimension dim = (Dimension)level.ParentDimension;

                SqlConnection connection = (SqlConnection)database.GetOpenConnection();
                this.metadataProvider.Connection = connection;

                // The level's parent dimension, cast to the Data type, is passed along with the
                // level.
                metadataProvider.GetAvailableMemberAttributesForLevel(dataSource, dim, level, consumer);

                database.CloseConnection(connection);
            }

            // ---------------------------------------------------------------------------------------------------
            public void GetMemberAttributes(Member member,
                MemberAttributeConsumerMethod callback)
            {
                // The same sequence, asking for the attribute values of one member.
                MemberAttributeConsumer consumer = new MemberAttributeConsumer(callback);
                DataSource dataSource = member.ParentDimension.ParentDataSource;

                Prism.Libraries.QuestionComposition.Data.Dimension dim = (Dimension)member.ParentDimension;
                Prism.Libraries.QuestionComposition.Data.Level lvl = (Level)member.ParentLevel;

                SqlConnection connection = (SqlConnection)database.GetOpenConnection();
                this.metadataProvider.Connection = connection;

                // The member's dimension and level are passed together with the member itself.
                metadataProvider.GetMemberAttributes(dataSource, dim, lvl, member, consumer);

                database.CloseConnection(connection);
            }
        }
        #endregion
    }
}
