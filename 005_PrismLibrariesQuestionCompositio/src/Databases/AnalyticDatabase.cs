/*
 * Turns raw tables into typed analytic tables, builds pivot and flat result schemas from queries,
 * translates queries to SQL and runs them as wrapped readers. GetUniversalTable loads a raw table,
 * drops empty rows, caps text sizes and casts dimension and measure columns. Each conversion
 * problem is collected in a TableInfo. Query execution first builds a schema, then translates the
 * query to SQL through QueryTranslator and the SQL scripter, runs the command and wraps the data
 * reader. The executingCommand field and the cancel flag are shared by all execution methods, so
 * CancelExecution can reach whichever command is running.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.LocalData;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Data;

using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Time;

namespace Prism.Libraries.QuestionComposition.Databases {
  public abstract partial class AnalyticDatabase : Database, IAnalyticDatabase {

    /// <summary>
    /// Result holder for GetUniversalTable: the cleaned table, the list of cast and truncation
    /// errors found while converting it, the data source's metadata definition and a metadata
    /// mapping.
    /// </summary>
    private class TableInfo :
      ITableInfo {

      /// <summary>
      /// Table and definition must not be null. A null mapping is replaced by an empty dictionary,
      /// so DefinitionMapping never returns null. The error list starts empty.
      /// </summary>
      public TableInfo(Table table, MetaDataDefinition definition, Dictionary<IMetaData, IMetaData> definitionMapping) {
        if (table == null)
          throw new ArgumentNullException(nameof(table));

        if (definition == null)
          throw new ArgumentNullException(nameof(definition));

        this.table = table;
        this.conversionErrors = new List<ErroneousRowItem>();
        this.definition = definition;
        if (definitionMapping != null)
          this.definitionMapping = definitionMapping;
        else
          this.definitionMapping = new Dictionary<IMetaData, IMetaData>();
      }

      public Table Table {
        get { return table; }
      }
      private Table table;

      /// <summary>
      /// Explicit interface member that exposes the same Table instance typed as ITable.
      /// </summary>
      ITable ITableInfo.Table {
        get { return table; }
      }

      /// <summary>
      /// Returns the live list rather than a copy; GetUniversalTable adds its errors through this
      /// getter.
      /// </summary>
      public List<ErroneousRowItem> ConversionErrors {
        get {
          return conversionErrors;
        }
      }
      private List<ErroneousRowItem> conversionErrors;

      public MetaDataDefinition Definition {
        get {
          return definition;
        }
      }
      private MetaDataDefinition definition;

      public Dictionary<IMetaData, IMetaData> DefinitionMapping {
        get {
          return definitionMapping;
        }
      }
      private Dictionary<IMetaData, IMetaData> definitionMapping;
    }

    /// <summary>
    /// Name of the decimal column that GetQueryPivotSchema appends when a query involves measures.
    /// </summary>
    protected const string VALUE_COLUMN_NAME = "__Value__";
    /// <summary>
    /// Command currently being run. Execution methods set it, and it is disposed and cleared in
    /// their finally blocks. CancelExecution reads it to cancel the running query. It holds only
    /// one command at a time per instance.
    /// </summary>
    protected IDbCommand executingCommand = null;

    internal const string PIVOT_READER_ATTR_CAPTION = "Caption";
    internal const string PIVOT_READER_ATTR_LEVEL = "Level";

    /// <summary>
    /// Used as the default decimal precision, with scale 5, when a source column has no precision
    /// or scale, and as the precision of the value column.
    /// </summary>
    const int TEXT_COLUMN_AUTO_WIDEN_PERCENTAGE = 20;

    /// <summary>
    /// Reset to false at the start of most executions and set by CancelExecution. Execution methods
    /// check it before and after ExecuteReader and return null when it is set.
    /// </summary>
    protected bool cancel = false;

    protected delegate void AsynchronousExecutionCallback(IDataRowReader dataRowReader);

    /// <summary>
    /// Declared as flags, but the shown code only compares a result with == Failure. A combined
    /// value such as Success|Truncated is therefore not treated as a failure.
    /// </summary>
    [Flags]
    protected enum DataTypeCastResult {
      Success = 1,
      Failure = 2,
      Truncated = 4
    }

    /// <summary>
    /// Normalises a raw table to the column types the data source's dimensions and measures need.
    /// Values that cannot be converted become DBNull and are recorded as ConversionErrors instead
    /// of stopping the load. Any exception, including the null check on dataSource, is rethrown
    /// wrapped in SynchronizationException.
    /// </summary>
    public ITableInfo GetUniversalTable(string tableName, Data.DataSource dataSource) {
      try {
        if (dataSource == null)
          throw new ArgumentNullException(nameof(dataSource));


        Table table = GetRawTable(tableName);

        // Removes every row whose items are all null. After RemoveAt the index steps back, so the
        // row that moved into slot i is checked too. Example: rows [A, empty, B] remove slot 1, i
        // goes back to 0, and the next pass checks B at slot 1.
        for (int i = 0; i < table.DataRows.Count; i++) {
          IDataRow dr = table.DataRows[i];

          bool empty = true;
          // Only a true null counts as empty here. A DBNull.Value item makes the row non-empty and
          // keeps it.
          for (int j = 0; j < dr.ItemCount; j++)
            if (dr[j] != null) {
              empty = false;
              break;
            }

          if (empty) {
            table.DataRows.RemoveAt(i);
            i--;
          }
        }


        var ti = new TableInfo(table, dataSource.MetadataDefinition, new Dictionary<IMetaData, IMetaData>());

        // Caps text column sizes. A Unicode column is limited to min(MaxColumnSize, 600), other
        // text columns to min(MaxColumnSize, MAXIMUM_STRING_LENGTH). When DataRealSize exceeds the
        // cap, DataSize is set to the cap, halved for Unicode. Example: MaxColumnSize 4000,
        // Unicode, DataRealSize 1000 gives DataSize 300.
        for (int j = 0; j < table.DataColumns.Count; j++) {
          DataColumn column = table.DataColumns[j];

          if (column.IsText) {
            DataColumn x = column;

            x.DataSize = column.DataSize;

            int dimensionColumnSize;

            if (column.IsUnicode)
              dimensionColumnSize = Math.Min(MaxColumnSize, 600);
            else
              dimensionColumnSize = Math.Min(MaxColumnSize, MAXIMUM_STRING_LENGTH);

            if (column.DataRealSize > dimensionColumnSize)
              if (column.IsUnicode)
                column.DataSize = dimensionColumnSize / 2;
              else
                column.DataSize = dimensionColumnSize;
          }
        }

        // Converts each dimension's base column, trying the branches in this order: DateTime,
        // text, floating point, and otherwise integer. A dimension whose BaseColumn is absent from
        // the table is skipped.
        for (int i = 0; i < dataSource.Dimensions.Count; i++) {
          IDimension dimension = dataSource.Dimensions[i];

          if (table.DataColumns.Contains(dimension.BaseColumn)) {
            DataColumn column = table.DataColumns[dimension.BaseColumn];
            int columnPosition = table.DataColumns.IndexOf(column);

            // A time dimension forces the column to an 8-byte DateTime with zero precision and
            // scale, even when the source column is text.
            if (column.IsDateTime || dimension is ITimeDimension) {
              column.DataType = SqlDbType.DateTime;
              column.NumericPrecision = 0;
              column.NumericScale = 0;
              column.DataSize = 8;

              for (int j = 0; j < table.DataRows.Count; j++) {
                DataRow row = table.DataRows[j];
                object dimensionValue = row[columnPosition];

                // Error markers, DBNull, null and empty strings all become DBNull without adding a
                // conversion error.
                if (dimensionValue is ErroneousRowItem || dimensionValue == DBNull.Value || dimensionValue == null || dimensionValue.ToString() == string.Empty)
                  row[columnPosition] = DBNull.Value;
                else {
                  DateTime newValue;
                  // Parses using the metadata definition's culture. On failure the cell becomes
                  // DBNull and an InvalidCast error is logged. Its row index j refers to the table
                  // after empty rows were removed.
                  DataTypeCastResult castResult = CastToDateTime(dimensionValue, dataSource.MetadataDefinition.Culture, out newValue);

                  if (castResult == DataTypeCastResult.Failure) {
                    row[columnPosition] = DBNull.Value;
                    ErroneousRowItem variable = ErroneousRowItem.InvalidCast(column, columnPosition, j, dimensionValue.ToString(), "Date/Time");
                    ti.ConversionErrors.Add(variable);
                  }
                  else
                    row[columnPosition] = newValue;
                }
              }
            }
            else if (column.IsText) {
              column.NumericPrecision = 0;
              column.NumericScale = 0;

              for (int j = 0; j < table.DataRows.Count; j++) {
                DataRow row = table.DataRows[j];
                object dimensionValue = row[columnPosition];

                if (dimensionValue is ErroneousRowItem || dimensionValue == DBNull.Value || dimensionValue == null || dimensionValue.ToString() == string.Empty)
                  row[columnPosition] = DBNull.Value;
                else {
                  string newValue;
                  // Text values are converted to strings; DataSize was already capped by the
                  // earlier loop.
                  DataTypeCastResult castResult = CastToNChar(dimensionValue, out newValue);

                  if (castResult == DataTypeCastResult.Failure) {
                    ErroneousRowItem variable = ErroneousRowItem.InvalidCast(column, columnPosition, j, dimensionValue.ToString(), "Text");
                    ti.ConversionErrors.Add(variable);
                    row[columnPosition] = DBNull.Value;
                  }
                  else if (newValue.Length > column.DataSize) {
                    ErroneousRowItem variable = ErroneousRowItem.Truncation(column, columnPosition, j, newValue);
                    ti.ConversionErrors.Add(variable);
                    row[columnPosition] = newValue.Substring(0, column.DataSize);
                  }
                  else
                    row[columnPosition] = newValue;
                }
              }
            }
            else if (column.IsFloatingPoint) {
              // Floating-point dimension columns keep their declared type; only the cell values
              // become decimals.
              for (int j = 0; j < table.DataRows.Count; j++) {
                DataRow row = table.DataRows[j];
                object dimensionValue = row[columnPosition];

                if (dimensionValue is ErroneousRowItem || dimensionValue == DBNull.Value || dimensionValue == null || dimensionValue.ToString() == string.Empty)
                  row[columnPosition] = DBNull.Value;
                else {
                  decimal newValue;
                  DataTypeCastResult castResult = CastToDecimal(dimensionValue, out newValue);

                  if (castResult == DataTypeCastResult.Failure) {
                    ErroneousRowItem variable = ErroneousRowItem.InvalidCast(column, columnPosition, j, dimensionValue.ToString(), "Decimal");
                    ti.ConversionErrors.Add(variable);
                    row[columnPosition] = DBNull.Value;
                  }
                  else
                    row[columnPosition] = newValue;
                }
              }
            }
            else {
              // Any other dimension column is treated as integer and cast to long; failures are
              // labelled "Integer".
              for (int j = 0; j < table.DataRows.Count; j++) {
                DataRow row = table.DataRows[j];
                object dimensionValue = row[columnPosition];

                if (dimensionValue is ErroneousRowItem || dimensionValue == DBNull.Value || dimensionValue == null || dimensionValue.ToString() == string.Empty)
                  row[columnPosition] = DBNull.Value;
                else {
                  long newValue;
                  DataTypeCastResult castResult = CastToBigInt(dimensionValue, out newValue);

                  if (castResult == DataTypeCastResult.Failure) {
                    ErroneousRowItem variable = ErroneousRowItem.InvalidCast(column, columnPosition, j, dimensionValue.ToString(), "Integer");
                    ti.ConversionErrors.Add(variable);
                    row[columnPosition] = DBNull.Value;
                  }
                  else
                    row[columnPosition] = newValue;
                }
              }
            }
          }
        }

        // Only the members of the last level of the first measure dimension are processed. Each
        // member is cast to IMeasure, and its base column is looked up directly.
        for (int i = 0; i < dataSource.MeasureDimensions[0].LastLevel.Members.Count; i++) {
          IMeasure measure = (IMeasure)dataSource.MeasureDimensions[0].LastLevel.Members[i];

          DataColumn column = table.DataColumns[measure.BaseColumn];
          int columnPosition = table.DataColumns.IndexOf(column);

          // Floating-point measure columns become Decimal and other numeric ones become BigInt.
          // Non-numeric measure columns keep their type and values.
          if (column.IsFloatingPoint) {
            column.DataType = SqlDbType.Decimal;

            // For Count, Avg, Max and Min, error markers, null and empty values are blanked to
            // DBNull before casting. The other aggregation types take the else branch, which
            // behaves differently.
            if (measure.AggregationType == AggregationTypes.Count || measure.AggregationType == AggregationTypes.Avg || measure.AggregationType == AggregationTypes.Max || measure.AggregationType == AggregationTypes.Min) {
              for (int j = 0; j < table.DataRows.Count; j++) {
                DataRow row = table.DataRows[j];
                object measureValue = row[columnPosition];

                if (measureValue is ErroneousRowItem || measureValue == DBNull.Value || measureValue == null || measureValue.ToString() == string.Empty)
                  row[columnPosition] = DBNull.Value;
                else {
                  decimal newValue;
                  DataTypeCastResult castResult = CastToDecimal(measureValue, out newValue);

                  if (castResult == DataTypeCastResult.Failure) {
                    ErroneousRowItem variable = ErroneousRowItem.InvalidCast(column, columnPosition, j, measureValue.ToString(), "Decimal");
                    ti.ConversionErrors.Add(variable);
                    row[columnPosition] = DBNull.Value;
                  }
                  else
                    row[columnPosition] = newValue;
                }
              }
            }
            else {
              for (int j = 0; j < table.DataRows.Count; j++) {
                DataRow row = table.DataRows[j];
                object measureValue = row[columnPosition];

                // In this branch error markers and DBNull are left untouched rather than blanked.
                // Null and empty strings still go to the cast, and a failure is logged and the
                // cell set to DBNull.
                if (measureValue is ErroneousRowItem || measureValue == DBNull.Value)
                  continue;

                decimal newValue;
                DataTypeCastResult castResult = CastToDecimal(measureValue, out newValue);

                if (castResult == DataTypeCastResult.Failure) {
                  ErroneousRowItem variable = ErroneousRowItem.InvalidCast(column, columnPosition, j, measureValue.ToString(), "Decimal");
                  ti.ConversionErrors.Add(variable);
                  row[columnPosition] = DBNull.Value;
                }
                else
                  row[columnPosition] = newValue;
              }
            }
          }
          else if (column.IsNumeric) {
            column.DataType = SqlDbType.BigInt;

            if (measure.AggregationType == AggregationTypes.Count || measure.AggregationType == AggregationTypes.Avg || measure.AggregationType == AggregationTypes.Max || measure.AggregationType == AggregationTypes.Min) {
              for (int j = 0; j < table.DataRows.Count; j++) {
                DataRow row = table.DataRows[j];
                object measureValue = row[columnPosition];

                if (measureValue is ErroneousRowItem || measureValue == DBNull.Value || measureValue == null || measureValue.ToString() == string.Empty)
                  row[columnPosition] = DBNull.Value;
                else {
                  long newValue;
                  DataTypeCastResult castResult = CastToBigInt(measureValue, out newValue);

                  if (castResult == DataTypeCastResult.Failure) {
                    ErroneousRowItem variable = ErroneousRowItem.InvalidCast(column, columnPosition, j, measureValue.ToString(), "Numeric");
                    ti.ConversionErrors.Add(variable);
                    row[columnPosition] = DBNull.Value;
                  }
                  else
                    row[columnPosition] = newValue;
                }
              }
            }
            else {
              for (int j = 0; j < table.DataRows.Count; j++) {
                DataRow row = table.DataRows[j];
                object measureValue = row[columnPosition];

                // Same rule as the decimal branch: markers and DBNull stay as they are, and
                // everything else goes through CastToBigInt.
                if (measureValue is ErroneousRowItem || measureValue == DBNull.Value)
                  continue;

                long newValue;
                DataTypeCastResult castResult = CastToBigInt(measureValue, out newValue);

                if (castResult == DataTypeCastResult.Failure) {
                  ErroneousRowItem variable = ErroneousRowItem.InvalidCast(column, columnPosition, j, measureValue.ToString(), "Numeric");
                  ti.ConversionErrors.Add(variable);
                  row[columnPosition] = DBNull.Value;
                }
                else
                  row[columnPosition] = newValue;
              }
            }
          }
        }

        return ti;
      }
      catch (Exception ex) {
        // Every failure in the load or conversion surfaces as a SynchronizationException wrapping
        // the original exception.
        throw new Exceptions.SynchronizationException(ex);
      }
    }

    /// <summary>
    /// Overridable factory for the reader that turns flat query rows into the pivot layout
    /// described by the schema.
    /// </summary>
    protected virtual IDbReader CreatePivotReader(IDataReader dataReader, IPivotSchema schema, bool closeReader) {
      return new PivotDataReader(dataReader, schema, closeReader);
    }

    /// <summary>
    /// When closeReader is true, rows are buffered in memory; otherwise they are streamed from the
    /// live reader. The public table readers pass !useOnlineReader, so an online reader gives the
    /// streamed wrapper.
    /// </summary>
    protected virtual IDbReader CreateTableReader(IDataReader dataReader, ITableSchema schema, bool closeReader) {
      if (closeReader)
        return new InMemoryDataReaderWrapper(dataReader, schema, true);
      else
        return new StreamedDataReaderWrapper(dataReader, schema);
    }

    /// <summary>
    /// Runs a SELECT over the whole table. A schema with its own SqlExpression is run as is,
    /// ignoring filters and restrictRows. The returned reader belongs to the caller, while the
    /// command is disposed in finally.
    /// </summary>
    protected virtual IDataReader ExecuteSelectAllQuery(ITableSchema tableSchema, Prism.Libraries.QuestionComposition.Data.Slicers.SlicerCollection filters, int restrictRows) {
      if (connection == null)
        throw new InvalidOperationException("There is no open connection to the database.");

      executingCommand = CreateCommand(connection);

      if (tableSchema.SqlExpression == null) {
        SqlTable sqlTable = CreateFilteredSelectAllSqlTable(tableSchema, filters, restrictRows);
        executingCommand.CommandText = GetSqlScripter().GenerateScript(sqlTable);
      }
      else
        executingCommand.CommandText = tableSchema.SqlExpression;

      // A timeout of 0 means no time limit for ADO.NET commands, so long extracts are not cut off.
      executingCommand.CommandTimeout = 0;

      try {
        IDataReader dataReader = executingCommand.ExecuteReader();
        return dataReader;
      }
      catch (Exception ex) {
        // The provider maps driver errors to a DatabaseException. When it returns null, the
        // original exception is rethrown.
        Exceptions.DatabaseException dbException = GetExceptionProvider().QueryExecution(ex);

        if (dbException == null)
          throw ex;

        throw dbException;
      }
      finally {
        executingCommand.Dispose();
        executingCommand = null;
      }
    }

    protected virtual Prism.Libraries.QuestionComposition.Databases.Translation.SqlTable CreateSelectAllSqlTable(ITableSchema tableSchema) {
      return CreateFilteredSelectAllSqlTable(tableSchema, null, -1);
    }

    /// <summary>
    /// Builds an outer SqlTable over the physical table with every schema column in schema order. A
    /// null filters value becomes an empty collection. restrictRows is applied only when positive,
    /// so -1 or 0 leaves the row count unrestricted.
    /// </summary>
    protected virtual Prism.Libraries.QuestionComposition.Databases.Translation.SqlTable CreateFilteredSelectAllSqlTable(ITableSchema tableSchema, Prism.Libraries.QuestionComposition.Data.Slicers.SlicerCollection filters, int restrictRows) {
      if (filters == null)
        filters = new Prism.Libraries.QuestionComposition.Data.Slicers.SlicerCollection();

      Prism.Libraries.QuestionComposition.Databases.Translation.SqlTable tableSource = new Prism.Libraries.QuestionComposition.Databases.Translation.SqlTable(tableSchema.TableName, tableSchema.SchemaName);
      Prism.Libraries.QuestionComposition.Databases.Translation.SqlTable sqlTable = new Prism.Libraries.QuestionComposition.Databases.Translation.SqlTable(tableSource);

      if (restrictRows > 0)
        sqlTable.RestrictRows = restrictRows;

      for (int i = 0; i < tableSchema.DataColumns.Count; i++) {
        IDataColumn columnSchema = tableSchema.DataColumns[i];
        SqlColumn column = new SqlColumn(columnSchema.Name, tableSource, null);

        sqlTable.AddColumn(column, i);
      }
      return sqlTable;
    }

    /// <summary>
    /// Runs raw SQL on the open connection, with errors mapped the same way as elsewhere. The
    /// command comes straight from connection.CreateCommand rather than the overridable
    /// CreateCommand, and it is not stored in executingCommand, so CancelExecution cannot reach it.
    /// </summary>
    protected IDataReader ExecuteReader(string commandText) {
      if (commandText == null)
        throw new ArgumentNullException(nameof(commandText));
      try {
        IDbCommand cmd = connection.CreateCommand();
        cmd.CommandTimeout = 0;
        cmd.CommandText = commandText;
        return cmd.ExecuteReader();
      }
      catch (Exception ex) {
        Exceptions.DatabaseException dbException = GetExceptionProvider().QueryExecution(ex);
        if (dbException != null)
          throw dbException;
        throw (ex);
      }
    }

    protected void CloseDataReader(IDataReader dataReader) {
      dataReader.Close();
    }

    /// <summary>
    /// Overridable hook through which every execution path except ExecuteReader(string) obtains its
    /// command.
    /// </summary>
    protected virtual IDbCommand CreateCommand(IDbConnection connection) {
      return connection.CreateCommand();
    }

    /// <summary>
    /// Dialect capability flags, false by default. TranslateUalQuery copies them into the
    /// translation data so that subclasses can enable SQL features their engine supports.
    /// </summary>
    protected virtual bool SupportsSqlRankFunction {
      get {
        return false;
      }
    }

    protected virtual bool SupportsSqlRunningAggregationFunction {
      get {
        return false;
      }
    }

    protected virtual bool SupportsSqlConditionalAggregation {
      get {
        return false;
      }
    }

    protected virtual bool AddNullComparisonToNulls {
      get {
        return false;
      }
    }

    /// <summary>
    /// When removeLimitOffset is set, the query's PagingInfo is swapped for (0, 0) during
    /// translation and put back afterwards. This leaves paging out of the SQL so the Abacus command
    /// can apply offset and count itself.
    /// </summary>
    protected string TranslateUalQuery(Data.Query query, ITranslationData tData, bool removeLimitOffset) {
      Data.PagingInfo pagingInfo = null;

      if (removeLimitOffset) {
        pagingInfo = query.PagingInfo;
        query.PagingInfo = new Data.PagingInfo(0, 0);
      }

      string sql = TranslateUalQuery(query, tData);

      if (removeLimitOffset)
        query.PagingInfo = pagingInfo;

      return sql;
    }

    /// <summary>
    /// Copies the capability flags and the single-table setting into tData, translates the query
    /// into a SqlTable tree and scripts it to SQL. Any failure is wrapped in TranslationException.
    /// </summary>
    protected virtual string TranslateUalQuery(Data.Query query, ITranslationData tData) {
      try {
        tData.UseRankFunction = SupportsSqlRankFunction;
        tData.UseRunningSumFunction = SupportsSqlRunningAggregationFunction;
        tData.UseConditionalAggergation = SupportsSqlConditionalAggregation;
        tData.AddNullComparisonToJoins = AddNullComparisonToNulls;
        tData.IsSingleTable = !query.DataSource.ISMultiTable;

        var rootSqlTable = QueryTranslator.Translate(query, tData);
        var scripter = GetSqlScripter();
        string sqlExpression = scripter.GenerateScript(rootSqlTable);

        return sqlExpression;
      }
      catch (Exception ex) {
        throw new Prism.Libraries.QuestionComposition.Databases.Exceptions.TranslationException(ex);
      }
    }

    /// <summary>
    /// Scripts a SqlTable that was already built. Only the rank, running-sum and null-comparison
    /// flags are set here; conditional aggregation and IsSingleTable are left as tData has them.
    /// </summary>
    protected virtual string TranslateUalQuery(ISqlTable sqlTable, ITranslationData tData) {
      try {
        tData.UseRankFunction = SupportsSqlRankFunction;
        tData.UseRunningSumFunction = SupportsSqlRunningAggregationFunction;
        tData.AddNullComparisonToJoins = AddNullComparisonToNulls;

        ISqlScripter scripter = GetSqlScripter();
        string sqlExpression = scripter.GenerateScript(sqlTable);

        return sqlExpression;
      }
      catch (Exception ex) {
        throw new Exceptions.TranslationException(ex);
      }
    }

    /// <summary>
    /// Cancels the running command, if there is one, and ignores any error from Cancel. Setting
    /// cancel afterwards makes the execution method return null at its next check, even if
    /// cancelling the command did not take effect.
    /// </summary>
    public void CancelExecution() {
      if (executingCommand != null)
        try {
          executingCommand.Cancel();
        }
        catch {
        }
      cancel = true;
    }

    /// <summary>
    /// Returns the SQL a query would run, without executing it. The pivot schema is built only to
    /// supply the table and schema names.
    /// </summary>
    public string Translate(Data.Query query) {
      if (query == null)
        throw new ArgumentNullException(nameof(query));

      IPivotSchema schema = GetQueryPivotSchema(query);
      TranslationData tData = new TranslationData(schema.TableName, schema.SchemaName) {
        ReturnTimeLevelCols = query.ReturnTimeLevelColumns
      };

      return TranslateUalQuery(query, tData);
    }

    /// <summary>
    /// Builds the pivot result layout. For each axis slicer it adds one column per level above the
    /// deepest one, then one for the deepest level. Measures on an axis add a name column and, when
    /// the query involves measures, a shared __Value__ column. The source schema is chosen in this
    /// order: embedded data source, local data source, explicit TableSchema, then a lookup by
    /// physical name.
    /// </summary>
    public virtual IPivotSchema GetQueryPivotSchema(Data.Query query) {

      ITableSchema dataSourceSchema;

      if (query.DataSource is Data.EmbeddedDataSource) {
        dataSourceSchema = (query.DataSource as Data.EmbeddedDataSource).InternalSchema;
        if (dataSourceSchema == null) {
          IStorageDatabase db = PrismDatabase.GetStorageDatabase();
          db.OpenConnection();
          dataSourceSchema = db.GetTableSchema(query.DataSource.PhysicalName);
        }
        // Overwrites the table name on the source schema object itself with the physical name, so
        // the change is visible to whoever else holds that schema.
        dataSourceSchema.TableName = query.DataSource.PhysicalName;
      }
      else if (query.DataSource.Local) {
        dataSourceSchema = query.DataSource.InternalSchema;
      }
      else if (query.DataSource.TableSchema != null) {
        dataSourceSchema = query.DataSource.TableSchema;
      }
      else {
        dataSourceSchema = GetTableSchema2(query.DataSource.PhysicalName);
      }

      TableSchema tableSchema = new TableSchema() { TableName = dataSourceSchema.TableName, SchemaName = dataSourceSchema.SchemaName };
      bool containsMeasures = false;
      Data.Slicers.MemberSlicer measureSlicer = null;

      // Measure slicers in the scope only mark that measures are present, and the last
      // MemberSlicer among them is remembered. Other slicers become scope filters unless they
      // select just the AllMember, which filters nothing.
      for (int i = 0; i < query.Scope.Count; i++) {
        ISlicer slicer = query.Scope[i];
        if (slicer.Dimensionality.DimensionType == DimensionTypes.Measure) {
          containsMeasures = true;

          if (slicer is Data.Slicers.MemberSlicer)
            measureSlicer = (Data.Slicers.MemberSlicer)slicer;
        }
        else {
          if (slicer is Data.Slicers.MemberSlicer && (slicer as Data.Slicers.MemberSlicer).Members.Count == 1 && (slicer as Data.Slicers.MemberSlicer).Members[0] is AllMember)
            continue;
          else
            tableSchema.Scope.Add(query.Scope[i]);
        }
      }

      // Pass 0 handles Rows and pass 1 handles Columns. Only the first slicer of each axis entry
      // is used.
      for (int a = 0; a < 2; a++) {
        var section = a == 0 ? query.Rows : query.Columns;

        for (int i = 0; i < section.Count; i++) {
          ISlicer slicer = section[i].Slicers[0];
          // Levels are sorted by ordinal so the last one is the deepest level the slicer reaches.
          LevelReadOnlyCollection levels = slicer.GetLevels().SortByOrdinal();
          ILevel lastLevel = levels[levels.Count - 1];

          IDataColumn column;

          // The column that supplies type and size: a 4-byte Int for time dimensions, an NChar of
          // size 0 when the base column is missing from the source, otherwise the source column
          // itself.
          if (slicer.Dimensionality.DimensionType == Data.DimensionTypes.Time)
            column = new DataColumn(string.Empty, string.Empty, SqlDbType.Int, 4);
          else if (slicer.Dimensionality.DimensionType != Data.DimensionTypes.Measure)
            if (!dataSourceSchema.DataColumns.Contains(slicer.Dimensionality.BaseColumn))
              column = new DataColumn(slicer.Dimensionality.BaseColumn, slicer.Dimensionality.BaseColumn, SqlDbType.NChar, 0);
            else
              column = dataSourceSchema.DataColumns[slicer.Dimensionality.BaseColumn];
          else {
            // A measure slicer on an axis becomes an 80-character text column that holds the
            // measure name. Its axis, position and the axis dimension count are recorded so the
            // pivot reader can place values.
            containsMeasures = true;

            DataColumn measureDimensionColumn = new DataColumn(lastLevel.UniqueID, null, SqlDbType.NChar, 80);
            // A clash with an existing column name is resolved by giving the new column a GUID
            // name.
            if (tableSchema.DataColumns.Contains(measureDimensionColumn.Name))
              measureDimensionColumn.Name = Guid.NewGuid().ToString();

            tableSchema.DataColumns.Add(measureDimensionColumn);

            if (a == 0)
              tableSchema.RowsAxis.Add(measureDimensionColumn, slicer);
            else
              tableSchema.ColumnsAxis.Add(measureDimensionColumn, slicer);

            // If the scope also holds a measure slicer and the query filters measures, the
            // measures used are the intersection of both slicers. Otherwise the axis slicer
            // replaces it.
            if (measureSlicer != null && query.IsFilteringMeasures)
              measureSlicer = Data.Slicers.MemberSlicer.Intersection((Data.Slicers.MemberSlicer)slicer, measureSlicer);
            else
              measureSlicer = (Data.Slicers.MemberSlicer)slicer;

            if (a == 0)
              tableSchema.MeasuresAxis = Data.Axis.Rows;
            else
              tableSchema.MeasuresAxis = Data.Axis.Columns;

            tableSchema.MeasuresPositionInAxis = i;
            tableSchema.MeasuresAxisDimCount = section.Dimensions.Count;
            continue;
          }

          // Adds a column for each intermediate level, starting at index 1. Example: a deepest
          // level with Ordinal 3 gives columns for Levels[1] and Levels[2], and the block below
          // adds the third for the slicer itself.
          for (int j = 1; j < lastLevel.Ordinal; j++) {
            ILevel level = slicer.Dimensionality.Levels[j];

            DataColumn newColumn;

            // Floating-point columns copy the source precision and scale. When either is 0, they
            // default to precision 20 and scale 5; for example, decimal(18,4) stays (18,4), while
            // a source with scale 0 becomes (20,5).
            if (column.IsFloatingPoint) {
              int columnSize, scale;

              if (column.NumericScale == 0 || column.NumericPrecision == 0) {
                columnSize = TEXT_COLUMN_AUTO_WIDEN_PERCENTAGE;
                scale = 5;
              }
              else {
                columnSize = column.NumericPrecision;
                scale = column.NumericScale;
              }

              newColumn = new DataColumn(level.UniqueID, level.Caption, column.DataType, columnSize, scale);
            }
            else
              newColumn = new DataColumn(level.UniqueID, level.Caption, column.DataType, column.DataSize);

            if (tableSchema.DataColumns.Contains(newColumn.Name))
              newColumn.Name = Guid.NewGuid().ToString();

            tableSchema.DataColumns.Add(newColumn);

            if (a == 0)
              tableSchema.RowsAxis.Add(newColumn, level);
            else
              tableSchema.ColumnsAxis.Add(newColumn, level);

            tableSchema.Levels.Add(newColumn, level);
          }

          {
            DataColumn newColumn;

            if (column.IsFloatingPoint) {
              int columnSize, scale;

              if (column.NumericScale == 0 || column.NumericPrecision == 0) {
                columnSize = TEXT_COLUMN_AUTO_WIDEN_PERCENTAGE;
                scale = 5;
              }
              else {
                columnSize = column.NumericPrecision;
                scale = column.NumericScale;
              }

              // The deepest-level column is named by the slicer's UniqueID and mapped to lastLevel
              // in Levels.
              newColumn = new DataColumn(slicer.UniqueID, slicer.Caption, column.DataType, columnSize, scale);
            }
            else
              newColumn = new DataColumn(slicer.UniqueID, slicer.Caption, column.DataType, column.DataSize);

            tableSchema.DataColumns.Add(newColumn);

            if (a == 0)
              tableSchema.RowsAxis.Add(newColumn, slicer);
            else
              tableSchema.ColumnsAxis.Add(newColumn, slicer);

            tableSchema.Levels.Add(newColumn, lastLevel);

            // A dimension with a lookup table gets an extra 80-character caption column on the
            // same axis. This column is not entered in Levels.
            if (slicer.Dimensionality.LookupTable != null) {
              newColumn = new DataColumn("Caption_" + slicer.UniqueID, null, SqlDbType.NChar, 80);
              tableSchema.DataColumns.Add(newColumn);

              if (a == 0)
                tableSchema.RowsAxis.Add(newColumn, slicer);
              else
                tableSchema.ColumnsAxis.Add(newColumn, slicer);
            }
          }
        }
      }

      // Appends the shared decimal(20,5) value column and lists every member of the chosen measure
      // slicer by position and by UniqueID.
      if (containsMeasures) {
        string columnName = VALUE_COLUMN_NAME;
        tableSchema.DataColumns.Add(new DataColumn(columnName, columnName, SqlDbType.Decimal, TEXT_COLUMN_AUTO_WIDEN_PERCENTAGE, 5));

        for (int j = 0; j < measureSlicer.Members.Count; j++) {
          IMember measure = measureSlicer.Members[j];

          tableSchema.MeasuresList.Add(measure);
          tableSchema.MeasuresDictionary.Add(measure.UniqueID, measure);
        }
      }

      return tableSchema;
    }

    /// <summary>
    /// Builds the flat result layout. It selects the source schema and filters the scope the same
    /// way as the pivot version, but axis measure slicers are skipped instead of becoming a name
    /// column. When the query has measures and at least one column entry, each measure gets its own
    /// typed column instead of a shared value column.
    /// </summary>
    public virtual IFlatSchema GetQueryTableSchema(Data.Query query) {

      ITableSchema dataSourceSchema;

      if (query.DataSource is Data.EmbeddedDataSource) {
        dataSourceSchema = (query.DataSource as Data.EmbeddedDataSource).InternalSchema;
        if (dataSourceSchema == null) {
          IStorageDatabase db = PrismDatabase.GetStorageDatabase();
          db.OpenConnection();
          dataSourceSchema = db.GetTableSchema(query.DataSource.PhysicalName);
        }
        dataSourceSchema.TableName = query.DataSource.PhysicalName;
      }
      else if (query.DataSource.Local) {
        dataSourceSchema = query.DataSource.InternalSchema;
      }
      else if (query.DataSource.TableSchema != null) {
        dataSourceSchema = query.DataSource.TableSchema;
      }
      else {
        dataSourceSchema = GetTableSchema2(query.DataSource.PhysicalName);
      }

      TableSchema tableSchema = new TableSchema() { TableName = dataSourceSchema.TableName, SchemaName = dataSourceSchema.SchemaName };

      for (int i = 0; i < query.Scope.Count; i++) {
        ISlicer slicer = query.Scope[i];
        if (slicer.Dimensionality.DimensionType != DimensionTypes.Measure) {
          if (slicer is Data.Slicers.MemberSlicer && (slicer as Data.Slicers.MemberSlicer).Members.Count == 1 && (slicer as Data.Slicers.MemberSlicer).Members[0] is AllMember)
            continue;
          else
            tableSchema.Scope.Add(query.Scope[i]);
        }
      }

      for (int a = 0; a < 2; a++) {
        var section = a == 0 ? query.Rows : query.Columns;

        for (int i = 0; i < section.Count; i++) {
          ISlicer slicer = section[i].Slicers[0];

          if (slicer.Dimensionality.DimensionType != Data.DimensionTypes.Measure) {
            LevelReadOnlyCollection levels = slicer.GetLevels().SortByOrdinal();
            ILevel lastLevel = levels[levels.Count - 1];
            IDataColumn column;

            if (slicer.Dimensionality.DimensionType == Data.DimensionTypes.Time)
              column = new DataColumn(string.Empty, string.Empty, SqlDbType.Int, 4);
            else if (!dataSourceSchema.DataColumns.Contains(slicer.Dimensionality.BaseColumn))
              column = new DataColumn(slicer.Dimensionality.BaseColumn, slicer.Dimensionality.BaseColumn, SqlDbType.NChar, 0);
            else
              column = dataSourceSchema.DataColumns[slicer.Dimensionality.BaseColumn];

            // Intermediate-level columns follow the same index and precision rules as in the pivot
            // schema, but they are not entered in a Levels map.
            for (int j = 1; j < lastLevel.Ordinal; j++) {
              ILevel level = slicer.Dimensionality.Levels[j];

              DataColumn newColumn;

              if (column.IsFloatingPoint) {
                int columnSize, scale;

                if (column.NumericScale == 0 || column.NumericPrecision == 0) {
                  columnSize = TEXT_COLUMN_AUTO_WIDEN_PERCENTAGE;
                  scale = 5;
                }
                else {
                  columnSize = column.NumericPrecision;
                  scale = column.NumericScale;
                }

                newColumn = new DataColumn(level.UniqueID, level.Caption, column.DataType, columnSize, scale);
              }
              else
                newColumn = new DataColumn(level.UniqueID, level.Caption, column.DataType, column.DataSize);

              if (tableSchema.DataColumns.Contains(newColumn.Name))
                newColumn.Name = Guid.NewGuid().ToString();

              tableSchema.DataColumns.Add(newColumn);

              if (a == 0)
                tableSchema.RowsAxis.Add(newColumn, level);
              else
                tableSchema.ColumnsAxis.Add(newColumn, level);
            }

            {
              DataColumn newColumn;

              if (column.IsFloatingPoint) {
                int columnSize, scale;

                if (column.NumericScale == 0 || column.NumericPrecision == 0) {
                  columnSize = TEXT_COLUMN_AUTO_WIDEN_PERCENTAGE;
                  scale = 5;
                }
                else {
                  columnSize = column.NumericPrecision;
                  scale = column.NumericScale;
                }

                newColumn = new DataColumn(slicer.UniqueID, slicer.Caption, column.DataType, columnSize, scale);
              }
              else
                newColumn = new DataColumn(slicer.UniqueID, slicer.Caption, column.DataType, column.DataSize);

              if (tableSchema.DataColumns.Contains(newColumn.Name))
                newColumn.Name = Guid.NewGuid().ToString();

              tableSchema.DataColumns.Add(newColumn);

              if (a == 0)
                tableSchema.RowsAxis.Add(newColumn, slicer);
              else
                tableSchema.ColumnsAxis.Add(newColumn, slicer);


              if (slicer.Dimensionality.LookupTable != null) {
                newColumn = new DataColumn("Caption_" + slicer.UniqueID, null, SqlDbType.NChar, 80);
                tableSchema.DataColumns.Add(newColumn);

                if (a == 0)
                  tableSchema.RowsAxis.Add(newColumn, slicer);
                else
                  tableSchema.ColumnsAxis.Add(newColumn, slicer);
              }
            }
          }
        }
      }

      // Measure column types: for an IMeasure, a floating-point base gives the precision rule, a
      // numeric base gives the same type and size, and any other base gives Decimal with the
      // source size. A member that is not an IMeasure gets decimal(20,5).
      if (query.GetMeasures().Count > 0 && query.Columns.Count > 0) {
        var measures = query.GetMeasures();

        for (int j = 0; j < measures.Count; j++) {
          IMember measure = measures[j];
          DataColumn newColumn;

          if (measure is IMeasure) {
            IMeasure iM = measure as IMeasure;
            IDataColumn originalColumn = dataSourceSchema.DataColumns[iM.BaseColumn];

            if (originalColumn.IsFloatingPoint) {
              int columnSize, scale;

              if (originalColumn.NumericScale == 0 || originalColumn.NumericPrecision == 0) {
                columnSize = TEXT_COLUMN_AUTO_WIDEN_PERCENTAGE;
                scale = 5;
              }
              else {
                columnSize = originalColumn.NumericPrecision;
                scale = originalColumn.NumericScale;
              }

              newColumn = new DataColumn(measure.UniqueID, measure.Caption, originalColumn.DataType, columnSize, scale);
            }
            else if (originalColumn.IsNumeric)
              newColumn = new DataColumn(measure.UniqueID, measure.Caption, originalColumn.DataType, originalColumn.DataSize);
            else
              newColumn = new DataColumn(measure.UniqueID, measure.Caption, SqlDbType.Decimal, originalColumn.DataSize);
          }
          else
            newColumn = new DataColumn(measure.UniqueID, measure.Caption, SqlDbType.Decimal, TEXT_COLUMN_AUTO_WIDEN_PERCENTAGE, 5);

          if (tableSchema.DataColumns.Contains(newColumn.Name))
            newColumn.Name = Guid.NewGuid().ToString();

          tableSchema.DataColumns.Add(newColumn);
          tableSchema.Measures.Add(newColumn, measure);
        }
      }

      return tableSchema;
    }

    /// <summary>
    /// Validates the query, builds its pivot schema and runs it. An empty result gets an in-memory
    /// DbTable from the schema without touching the database. ActionNotSupportedException is
    /// rethrown unwrapped so the public overload can retry without paging. Other errors are mapped,
    /// or wrapped in QueryException when no mapping exists.
    /// </summary>
    private IDbReader ExecutePivotReader(Data.Query query, bool useLimitOffsetSQL) {

      query.Validate();
      cancel = false;
      executingCommand = CreateCommand(connection);

      bool emptyTable = false;

      if (query.ContainsEmptySlicers)
        emptyTable = true;

      IPivotSchema schema = GetQueryPivotSchema(query);

      // The result is treated as empty when measures sit on an axis but none were collected. For
      // example, MeasuresAxis Rows with an empty MeasuresDictionary skips the query.
      if (!emptyTable)
        emptyTable = schema.MeasuresDictionary.Count == 0 &&
          !(schema.MeasuresAxis == Data.Axis.None);

      if (!emptyTable) {
        TranslationData tData = new TranslationData(schema.TableName, schema.SchemaName);
        string tableName = query.DataSource.PhysicalName;
        tData.TableSchema = query.DataSource.InternalSchema;

        executingCommand.CommandText = TranslateUalQuery(query, tData, useLimitOffsetSQL);
        executingCommand.CommandTimeout = 0;
      }

      try {
        IDataReader dataReader;

        try {
          if (cancel)
            return null;

          if (!emptyTable) {
            // Only an Abacus command takes paging as arguments. The SQL was translated without
            // limit and offset, and a null PagingInfo sends offset 0 and count 0.
            if (useLimitOffsetSQL && (executingCommand is AbacusADO.AbacusCommand)) {
              ulong offset = 0, count = 0;

              if (query.PagingInfo != null) {
                offset = (ulong)query.PagingInfo.RowOffset;
                count = (ulong)query.PagingInfo.RowCount;
              }

              dataReader = ((AbacusADO.AbacusCommand)executingCommand).ExecuteReader(offset, count);
            }
            else
              dataReader = executingCommand.ExecuteReader();

            if (cancel)
              return null;

            return CreatePivotReader(dataReader, schema, true);
          }
          else
            return new DbTable((TableSchema)schema);
        }
        catch (System.ServiceModel.ActionNotSupportedException ex) {
          throw ex;
        }
        catch (Exception ex) {
          Exceptions.DatabaseException dbException = GetExceptionProvider().QueryExecution(ex);

          if (dbException == null)
            throw new Prism.Libraries.QuestionComposition.Databases.Exceptions.QueryException(ex);

          throw dbException;
        }
      }
      finally {
        // The command is disposed after the reader is created and the field is cleared, so a later
        // CancelExecution only sets the flag.
        executingCommand.Dispose();
        executingCommand = null;
      }
    }

    /// <summary>
    /// First tries passing paging to the Abacus command. If the service reports
    /// ActionNotSupportedException, it retries with paging translated into the SQL.
    /// </summary>
    public IDbReader ExecutePivotReader(Data.Query query) {
      if (connection == null)
        throw new InvalidOperationException("There is no open connection to the database.");


      IDbReader reader = null;
      try {
        reader = ExecutePivotReader(query, true);
      }
      catch (System.ServiceModel.ActionNotSupportedException) {
        reader = ExecutePivotReader(query, false);
      }

      return reader;
    }


    /// <summary>
    /// Runs a SqlTable that was already built, scripting it directly without setting translation
    /// flags. Once ExecuteReader succeeds, the field is cleared so finally does not dispose that
    /// command; if ExecuteReader fails, finally disposes it.
    /// </summary>
    public IDbReader ExecutePivotReader(Translation.ISqlTable query, IPivotSchema querySchema) {
      if (querySchema == null)
        throw new ArgumentNullException(nameof(querySchema));
      
      if (connection == null)
        throw new InvalidOperationException("There is no open connection to the database.");


      cancel = false;
      executingCommand = CreateCommand(connection);
      executingCommand.CommandText = GetSqlScripter().GenerateScript(query);
      executingCommand.CommandTimeout = 0;

      try {
        IDataReader dataReader;

        try {
          if (cancel)
            return null;

          dataReader = executingCommand.ExecuteReader();
          executingCommand = null;

          if (cancel)
            return null;

          return CreatePivotReader(dataReader, querySchema, true);
        }
        catch (Exception ex) {
          Exceptions.DatabaseException dbException = GetExceptionProvider().QueryExecution(ex);

          if (dbException == null)
            throw ex;

          throw dbException;
        }
      }
      finally {
        if (executingCommand != null)
          executingCommand.Dispose();
        executingCommand = null;
      }
    }

    /// <summary>
    /// Flat counterpart of the pivot execution. Empty slicers give an empty DbTable, and the
    /// query's paging stays in the translated SQL. The reader is created with rows buffered in
    /// memory.
    /// </summary>
    public IDbReader ExecuteTableReader(Data.Query query) {
      if (connection == null)
        throw new InvalidOperationException("There is no open connection to the database.");

      cancel = false;
      executingCommand = CreateCommand(connection);


      IFlatSchema schema = GetQueryTableSchema(query);
      bool emptyTable = query.ContainsEmptySlicers;

      if (!emptyTable) {
        TranslationData tData = new TranslationData(schema.TableName, schema.SchemaName);
        string tableName = query.DataSource.PhysicalName;

        executingCommand.CommandText = TranslateUalQuery(query, tData);
        executingCommand.CommandTimeout = 0;
      }

      try {
        IDataReader dataReader;

        try {
          if (cancel)
            return null;

          if (!emptyTable) {
            dataReader = executingCommand.ExecuteReader();

            if (cancel)
              return null;

            return CreateTableReader(dataReader, schema, true);
          }
          else
            return new DbTable((TableSchema)schema);
        }
        catch (Exception ex) {
          Exceptions.DatabaseException dbException = GetExceptionProvider().QueryExecution(ex);

          if (dbException == null)
            throw ex;

          throw dbException;
        }
      }
      finally {
        executingCommand.Dispose();
        executingCommand = null;
      }
    }

    /// <summary>
    /// Resolves the schema with GetTableSchema2 from the table name and reads every row.
    /// </summary>
    public IDbReader ExecuteTableReader(string schemaName, string tableName, bool useOnlineReader) {
      return ExecuteTableReader(GetTableSchema2(tableName), useOnlineReader);
    }

    public IDbReader ExecuteTableReader(string schemaName, string tableName, bool useOnlineReader, int restrictRows) {
      return ExecuteTableReader(GetTableSchema2(tableName), useOnlineReader, restrictRows);
    }

    /// <summary>
    /// Reports progress with -1 for the unknown totals, then selects all rows. Any failure is
    /// wrapped in SynchronizationException.
    /// </summary>
    public IDbReader ExecuteTableReader(ITableSchema tableSchema, bool useOnlineReader) {
      if (tableSchema == null)
        throw new ArgumentNullException(nameof(tableSchema));

      if (connection == null)
        throw new InvalidOperationException("There is no open connection to the database.");

      try {
        OnNotify?.Invoke(DatabaseNotification.OperationInProgress(DateTime.Now, "Requesting data", "from " + ProviderName, -1, -1));

        IDataReader dataReader = ExecuteSelectAllQuery(tableSchema, null, -1);

        return CreateTableReader(dataReader, tableSchema, !useOnlineReader);
      }
      catch (Exception ex) {
        throw new Exceptions.SynchronizationException(ex);
      }
    }

    /// <summary>
    /// Runs a caller-supplied SqlTable against the given schema. Translation runs before the try,
    /// so a TranslationException reaches the caller unwrapped. Unlike the other execution methods,
    /// this one does not reset cancel.
    /// </summary>
    public IDbReader ExecuteTableReader(ITableSchema tableSchema, Prism.Libraries.QuestionComposition.Databases.Translation.ISqlTable sqlTable) {
      if (tableSchema == null)
        throw new ArgumentNullException(nameof(tableSchema));

      if (connection == null)
        throw new InvalidOperationException("There is no open connection to the database.");

      this.OnNotify?.Invoke(DatabaseNotification.OperationInProgress(DateTime.Now, "Requesting data", "from " + ProviderName, -1, -1));

      executingCommand = CreateCommand(connection);

      TranslationData tData = new TranslationData(tableSchema.TableName, tableSchema.SchemaName)
      {
        TableSchema = tableSchema
      };

      executingCommand.CommandText = TranslateUalQuery(sqlTable, tData);
      executingCommand.CommandTimeout = 0;

      try {
        if (cancel)
          return null;

        IDataReader dataReader = executingCommand.ExecuteReader();

        return CreateTableReader(dataReader, tableSchema, true);
      }
      catch (Exception ex) {
        // DatabaseException passes through unchanged and anything else is wrapped in
        // QueryException; the exception provider is not consulted here.
        if (ex is Exceptions.DatabaseException)
          throw ex;
        else
          throw new Exceptions.QueryException(ex);
      }
      finally {
        executingCommand.Dispose();
        executingCommand = null;
      }
    }

    /// <summary>
    /// Same as the two-argument overload, but when restrictRows is positive it limits the rows the
    /// generated SELECT returns.
    /// </summary>
    public IDbReader ExecuteTableReader(ITableSchema tableSchema, bool useOnlineReader, int restrictRows) {
      if (tableSchema == null)
        throw new ArgumentNullException(nameof(tableSchema));

      if (connection == null)
        throw new InvalidOperationException("There is no open connection to the database.");

      try {
        this.OnNotify?.Invoke(DatabaseNotification.OperationInProgress(DateTime.Now, "Requesting data", "from " + ProviderName, -1, -1));

        IDataReader dataReader = ExecuteSelectAllQuery(tableSchema, null, restrictRows);

        return CreateTableReader(dataReader, tableSchema, !useOnlineReader);
      }
      catch (Exception ex) {
        throw new Exceptions.SynchronizationException(ex);
      }
    }

    /// <summary>
    /// Passes the filters through to ExecuteSelectAllQuery. A schema with its own SqlExpression
    /// runs that SQL regardless of the filters.
    /// </summary>
    public IDbReader ExecuteTableReader(ITableSchema tableSchema, Data.Slicers.SlicerCollection filters, bool useOnlineReader) {
      if (tableSchema == null)
        throw new ArgumentNullException(nameof(tableSchema));

      if (connection == null)
        throw new InvalidOperationException("There is no open connection to the database.");

      try {
        this.OnNotify?.Invoke(DatabaseNotification.OperationInProgress(DateTime.Now, "Requesting data", "from " + ProviderName, -1, -1));

        IDataReader dataReader = ExecuteSelectAllQuery(tableSchema, filters, -1);

        return CreateTableReader(dataReader, tableSchema, !useOnlineReader);
      }
      catch (Exception ex) {
        throw new Exceptions.SynchronizationException(ex);
      }
    }

    /// <summary>
    /// Default is false; subclasses whose engine can stop a running query cleanly may override
    /// this.
    /// </summary>
    public virtual bool SupportsGracefulCancellation {
      get {
        return false;
      }
    }
  }
}
