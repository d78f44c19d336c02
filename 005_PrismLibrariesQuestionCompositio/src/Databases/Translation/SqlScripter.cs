/*
 * Turns the library's abstract descriptions of queries, tables and rows into SQL text. It builds
 * trees of named dialect elements from elementFactory and renders them with StringValue. Public
 * GenerateScript overloads cover selects, views, tables, indexes, added columns, deletes and
 * drops, per-row INSERTs and COPY statements for dump files, and most of them go through the
 * protected translators, which recurse from tables to joins, expressions and columns. Column
 * translation is the hub: it substitutes known row values, then applies forced casts, date
 * offsets, time-part extraction, aggregation and aliases in that order. TranslationInfo carries
 * the forced cast and any column-to-value map down the recursion, while the errors field collects
 * row errors during one batched insert call. The class is abstract; it reads the factory, SqlType
 * and default cast from protected fields it never assigns, and most steps are virtual.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Data;

using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public abstract class SqlScripter : ISqlScripter
    {
        /// <summary>
        /// Passed to the reader's GetDateTime in TranslateRow when date/time cells are parsed;
        /// nothing else here reads it.
        /// </summary>
        protected CultureInfo culture;
        /// <summary>
        /// Creates every named dialect element ("Table", "Select", "Equal" and so on). This class
        /// never assigns it, so it must be set before any translation runs, or the first
        /// CreateElement call throws NullReferenceException.
        /// </summary>
        protected ISqlElementFactory elementFactory;
        /// <summary>
        /// Passed to the AccumelatedUnion and AccumelatedAnd builders so that unions and ON
        /// conditions are rendered for the same dialect as everything else.
        /// </summary>
        protected SqlType sqlType;
        protected int maxNestedLevel;
        /// <summary>
        /// Cast copied into the current TranslationInfo whenever a division is translated; see
        /// BinaryNumericTranslator.
        /// </summary>
        protected BaseColumnCastInfo defualtBaseColumnCastInfo;
        /// <summary>
        /// Optional statements that GenerateScript(ISqlTable) places before and after the main
        /// select; null means none.
        /// </summary>
        protected SqlElementsCollection preStatments;
        protected SqlElementsCollection postStatments;
        /// <summary>
        /// Raised only while NumericExpressionTranslator translates a subquery used as a number, so
        /// overridden translators called during that work can tell they are inside one.
        /// </summary>
        protected bool inNumericExpression = false;
        /// <summary>
        /// Rows that failed conversion during one batched insert call; replaced at the start of
        /// each such call and filled by HandleSyncError.
        /// </summary>
        private List<ErroneousRowItem> errors;
        /// <summary>
        /// When true, GetElementName returns names unchanged.
        /// </summary>
        private bool nameingConventionEnforcmentDisabled = false;

        #region Public ISqlScripter Members

        public CultureInfo Culture
        {
            get
            {
                return this.culture;
            }
            set
            {
                this.culture = value;
            }
        }

        public SqlType SqlType
        {
            get { return this.sqlType; }
        }

        public ISqlElementFactory ElementFactory
        {
            get { return this.elementFactory; }
        }

        /// <summary>
        /// Builds the select for the table at nesting level 0 and joins the pre-statements, the
        /// select and the post-statements with "; " into one string. Example: one pre-statement P
        /// and no post-statements give "P; SELECT ...". This method does not clear the pre and post
        /// collections, so they are repeated on every call.
        /// </summary>
        public virtual string GenerateScript(ISqlTable sqlTable)
        {
            IElement sqlTableElements = CreateSqlTableScriptElements(sqlTable, 0);

            SqlElementsCollection sqlElementsCollection = new SqlElementsCollection();
            sqlElementsCollection.Delimiter = "; ";            
            
            // Should call pre statment.
            if (this.preStatments != null)
            {
                for (int i = 0; i < this.preStatments.Count; i++)
                {
                    sqlElementsCollection.Add(preStatments[i]);
                }
            }
            sqlElementsCollection.Add(sqlTableElements);

            // Should call post statment.
            if (this.postStatments != null)
            {
                for (int i = 0; i < this.postStatments.Count; i++)
                {
                    sqlElementsCollection.Add(postStatments[i]);
                }
            }

            return sqlElementsCollection.StringValue();
        }

        /// <summary>
        /// Returns a one-element list holding the DELETE built from the table name (cleaned by
        /// GetElementName) and the translated where clause. A null WhereClause translates to a null
        /// element, and the factory's Delete element decides how that renders.
        /// </summary>
        public List<string> GenerateScript(ISqlDelete sqlDelete)
        {
            List<string> scriptList = new List<string>();

            // Create table element
            IElement tableElement = elementFactory.CreateElement("Table");
            tableElement.Tags[0].Value = GetElementName(sqlDelete.TableName);

            // Create where element
            IElement whereElement = ExpressionTranslator(sqlDelete.WhereClause, new TranslationInfo());

            // Create final delete statement
            IElement deleteElement = elementFactory.CreateElement("Delete");
            deleteElement.Parameters[0].Value = tableElement;
            deleteElement.Parameters[1].Value = whereElement;

            scriptList.Add(deleteElement.StringValue());

            return scriptList;
        }

        /// <summary>
        /// Returns a one-element list with the DROP TABLE statement; the table name is cleaned by
        /// GetElementName.
        /// </summary>
        public List<string> GenerateScript(ISqlDropTable sqlDropTable)
        {
            List<string> scriptList = new List<string>();

            // Create table element
            IElement tableElement = elementFactory.CreateElement("Table");
            tableElement.Tags[0].Value = GetElementName(sqlDropTable.TableName);

            // Create final drop table element
            IElement dropTableElement = elementFactory.CreateElement("DropTable");
            dropTableElement.Parameters[0].Value = tableElement;

            scriptList.Add(dropTableElement.StringValue());

            return scriptList;
        }

        /// <summary>
        /// The view name is placed in a "Table" element, so it is cleaned and rendered exactly like
        /// a table name.
        /// </summary>
        public List<string> GenerateScript(ISqlDropView sqlDropView)
        {
            List<string> scriptList = new List<string>();

            // Create view name element
            IElement viewElement = elementFactory.CreateElement("Table");
            viewElement.Tags[0].Value = GetElementName(sqlDropView.ViewName);

            // Create final drop view element
            IElement dropViewElement = elementFactory.CreateElement("DropView");
            dropViewElement.Parameters[0].Value = viewElement;

            scriptList.Add(dropViewElement.StringValue());

            return scriptList;
        }

        public List<string> GenerateScript(ISqlUpdate sqlUpdate)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Renders one data row as an INSERT into tableName. Literals are chosen by runtime type:
        /// null or DBNull gives NULL, and DateTime, decimal (with the column's NumericScale),
        /// double, long, int and short get their own formats. Anything else is written with
        /// ToString and its quotes doubled. ISqlColumn values are expressions and are rendered in a
        /// second pass through ColumnTranslator, with a map from data column to value, so a
        /// reference to another column of the same row becomes that column's constant. Example: if
        /// column A holds 3, an expression A*2 in the same row is rendered with the constant 3 in
        /// place of A.
        /// </summary>
        public string GenerateScript(string tableName, ITableSchema tableSchema, IDataRow row)
        {
            Dictionary<IDataColumn, object> dataColumnsToValues = new Dictionary<IDataColumn, object>();

            string result = null;
            // One slot per schema column; row[i] is read by position, so the row must hold at
            // least as many values as the schema has columns.
            object[] rowValues = new object[tableSchema.DataColumns.Count];
            for (int i = 0; i < tableSchema.DataColumns.Count; i++)
            {
                object valueObject = row[i];
                if (valueObject == null || valueObject.Equals(System.DBNull.Value))
                {
                    rowValues[i] = GetNullValue();
                    // The map stores null, the raw value or the string form, which
                    // ColumnTranslator turns into NULL, numeric or quoted constants. Expression
                    // values are never entered, so a reference from one expression to another
                    // expression column is not replaced by a value.
                    dataColumnsToValues.Add(tableSchema.DataColumns[i], null);
                }
                else if (valueObject is DateTime)
                {
                    DateTime dt = (DateTime)valueObject;

                    rowValues[i] = GetDateTimeValue(dt);
                    dataColumnsToValues.Add(tableSchema.DataColumns[i], valueObject);
                }
                else if (valueObject is decimal)
                {
                    decimal myValueObject = (decimal)valueObject;
                    int management = tableSchema.DataColumns[i].NumericScale;

                    rowValues[i] = GetNumericWithFloatingPointValue(myValueObject, management);
                    dataColumnsToValues.Add(tableSchema.DataColumns[i], valueObject);
                }
                else if (valueObject is double)
                {
                    double myValueObject = (double)valueObject;

                    rowValues[i] = GetNumericWithFloatingPointValue(myValueObject);
                    dataColumnsToValues.Add(tableSchema.DataColumns[i], valueObject);
                }
                else if (valueObject is long)
                {
                    rowValues[i] = GetNumericValue((long)valueObject);
                    dataColumnsToValues.Add(tableSchema.DataColumns[i], valueObject);
                }
                else if (valueObject is int)
                {
                    rowValues[i] = GetNumericValue((int)valueObject);
                    dataColumnsToValues.Add(tableSchema.DataColumns[i], valueObject);
                }
                else if (valueObject is short)
                {
                    rowValues[i] = GetNumericValue((short)valueObject);
                    dataColumnsToValues.Add(tableSchema.DataColumns[i], valueObject);
                }
                else if (valueObject is ISqlColumn)
                {
                    // Kept as the expression object for the second pass below, once every plain
                    // value is in the map.
                    rowValues[i] = valueObject;
                }
                else
                {
                    rowValues[i] = GetStringValue(valueObject.ToString());
                    dataColumnsToValues.Add(tableSchema.DataColumns[i], valueObject.ToString());
                }
            }

            StringBuilder values = new StringBuilder();
            for (int i = 0; i < rowValues.Length; i++)
            {
                // Second pass: expressions can now see the values of columns both before and after
                // them in the row.
                if (rowValues[i] is ISqlColumn)
                {
                    ISqlColumn myValues = (ISqlColumn)rowValues[i];

                    
                    // Each expression gets a fresh TranslationInfo holding the full map, so no
                    // cast state carries over from one expression to the next.
                    TranslationInfo myInfo = new TranslationInfo();
                    myInfo.DataColumnsToValues = dataColumnsToValues;

                    IElement element = ColumnTranslator(myValues, false, myInfo);
                    values.Append(element.StringValue());
                }
                else
                {
                    values.Append(rowValues[i].ToString());
                }

                // ", " goes only between values; three values give "a, b, c".
                if (i < rowValues.Length - 1)
                {
                    values.Append(", ");
                }
            }

            // tableName is bracketed by GetInsertIntoClause as given; it does not go through
            // GetElementName.
            result = GetInsertIntoClause(tableName, values.ToString());

            return result;
        }

        /// <summary>
        /// Builds a COPY INTO statement that loads the dump file into the table, with '|' between
        /// fields and the quoted token after NULL AS as the text read as a null field. Each
        /// backslash in the path becomes four and each single quote becomes two, so C:\d\it's.txt
        /// is written as C:\\\\d\\\\it''s.txt inside the quotes. Only the table name goes through
        /// GetElementName.
        /// </summary>
        public string GenerateScript(ISqlCreateTableDump sqlCreateTableDump)
        {
            string tableName, fileName;
            tableName = sqlCreateTableDump.TableName;
            fileName = sqlCreateTableDump.FileName;
            fileName = fileName.Replace("\\", "\\\\\\\\").Replace("'", "''");

            string result = "COPY INTO "
                + GetElementName(tableName)
                + " FROM '"
                + fileName
                + "' USING DELIMITERS '|' NULL AS 'A56A9FC261A143a48F6019F602ABF409';";

            return result;
        }

        /// <summary>
        /// The reverse direction: COPY SELECT * FROM the table INTO the file, with '|' delimiters.
        /// Here each backslash is doubled (one becomes two) rather than quadrupled, and single
        /// quotes are doubled. The table name is used as given, neither cleaned nor bracketed, and
        /// no NULL AS clause is added.
        /// </summary>
        public string GenerateScript(ISqlCreateTableFromDump sqlCreateTableFromDump)
        {
            string tableName, fileName;
            tableName = sqlCreateTableFromDump.TableName;
            fileName = sqlCreateTableFromDump.FileName;

            fileName = fileName.Replace("\\", "\\\\").Replace("'", "''");

            string result = "COPY SELECT * FROM  "
                + tableName                
                + " INTO '"
                + fileName 
                + "' USING DELIMITERS '|';";

            return result;
        }

        /// <summary>
        /// Produces INSERT statements for up to maxCount rows from sqlInsert.Values, with one
        /// TranslateRow call per row. TranslateRow gets HandleSyncError instead of the caller's
        /// callback, so each failed row is marked Skip, yields no statement and is not counted. The
        /// failures collect in the errors field and reach errorsCallback once, after the loop. If
        /// the caller marks any of them Cancel, cancelled is set, but the statements already built
        /// are still returned. Example: maxCount 2 with rows good, bad, good, good returns two
        /// statements, reports one error and sets hasMoreRows.
        /// </summary>
        public List<string> GenerateScript(ISqlInsert sqlInsert, InsertTableCallback errorsCallback, int maxCount, out bool cancelled, out bool hasMoreRows)
        {
            IDbReader tableReader = sqlInsert.Values;
            List<string> result = new List<string>();
            string sql;
            int currentCount = 0;

            // Because this wrapper forces Skip before TranslateRow looks at behaviours,
            // TranslateRow never reports cancel during this method's loop.
            InsertTableCallback syncError = HandleSyncError;

            errors = new List<ErroneousRowItem>();

            // Set only when the loop stops at maxCount; stopping because the reader ran out leaves
            // it false. It can be true even when no rows remain, since the reader is not read
            // again to check.
            hasMoreRows = false;

            while (TranslateRow(tableReader, sqlInsert.TableName, currentCount, syncError, out sql, out cancelled))
            {
                if (cancelled)
                {
                    result.Clear();
                    return result;
                }

                if (sql != null)
                {
                    result.Add(sql);
                    currentCount++;

                    // A maxCount of 0 or less still lets one statement through, because the check
                    // comes after the first add.
                    if (currentCount >= maxCount)
                    {
                        hasMoreRows = true;
                        break;
                    }
                }
            }

            // The caller's callback sees each error with Behaviour already set to Skip and may
            // change it; only Cancel is acted on, and only by setting cancelled.
            if (errors.Count > 0)
            {
                errorsCallback(errors);
                for (int i = 0; i < errors.Count; i++)
                {
                    ErroneousRowItem item = errors[i];
                    if (item.Behaviour == InsertionErrorBehaviour.Cancel)
                    {
                        cancelled = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds one CREATE TABLE from the schema's columns, in schema order, joined with ",".
        /// isKey is shared by ref across all columns, so TableColumnTranslator throws
        /// ArgumentException if a second primary-key column appears.
        /// </summary>
        public List<string> GenerateScript(ISqlCreateTable sqlCreateTable)
        {
            List<string> scriptList = new List<string>();

            IElement tableElement = elementFactory.CreateElement("Table");
            tableElement.Tags[0].Value = GetElementName(sqlCreateTable.TableName);

            bool isKey = false;
            SqlElementsCollection tableColumnElements = new SqlElementsCollection();
            tableColumnElements.Delimiter = ",";
            for (int i = 0; i < sqlCreateTable.TableSchema.DataColumns.Count; i++)
            {
                IDataColumn column = sqlCreateTable.TableSchema.DataColumns[i];
                IElement tableColumnElement = TableColumnTranslator(ref isKey, column);

                tableColumnElements.Add(tableColumnElement);
            }
            IElement createTableElement = elementFactory.CreateElement("CreateTable");
            createTableElement.Parameters[0].Value = tableElement;
            createTableElement.Parameters[1].Value = tableColumnElements;

            scriptList.Add(createTableElement.StringValue());
            return scriptList;
        }

        public List<string> GenerateScript(ISqlCreateView sqlCreateView)
        {
            List<string> scriptList = new List<string>();

            IElement viewElement = elementFactory.CreateElement("Table");
            viewElement.Tags[0].Value = GetElementName(sqlCreateView.TableName);

            IElement sqlTableElements = CreateSqlTableScriptElements(sqlCreateView.SqlTable, 0);
                        
            IElement createViewElement = new Element();
            if (sqlCreateView.Temporary == true)
            {
                createViewElement.Expression = "CREATE TEMPORARY VIEW @Param1 AS @Param2";
            }
            else
            {
                createViewElement.Expression = "CREATE VIEW @Param1 AS @Param2";
            }
            createViewElement.Parameters.Add(new Parameter("Param1", "select"));
            createViewElement.Parameters.Add(new Parameter("Param2", "select"));
            createViewElement.NumberOfParameters = 2;
            createViewElement.Parameters[0].Value = viewElement;
            createViewElement.Parameters[1].Value = sqlTableElements;

            scriptList.Add(createViewElement.StringValue());

            return scriptList;
        }

        /// <summary>
        /// Produces one CREATE INDEX per index, in dictionary order; an empty dictionary gives an
        /// empty list.
        /// </summary>
        public List<string> GenerateScript(ITableIndexDictionary indexes)
        {
            List<string> result = new List<string>();

            for (int i = 0; i < indexes.Count; i++)
            {
                ITableIndex index = indexes[i];
                IElement element = CreateIndexTranslator(index);
                result.Add(element.StringValue());
            }

            return result;
        }

        /// <summary>
        /// Builds ALTER TABLE ... ADD COLUMN with the column definition from TableColumnTranslator.
        /// A fresh isKey of false means a key column gets PRIMARY KEY with no check against the
        /// table's existing key.
        /// </summary>
        public List<string> GenerateScript(ISqlAddColumn sqlAddColumn)
        {
            List<string> result = new List<string>();

            IElement tableElement = elementFactory.CreateElement("Table");
            tableElement.Tags[0].Value = GetElementName(sqlAddColumn.TableName);
            IDataColumn column = sqlAddColumn.Column;
            bool key = false;
            IElement columnScript = TableColumnTranslator(ref key, column);

            IElement addColumnElement = new Element();
            addColumnElement.Expression = "ALTER TABLE @Param1 ADD COLUMN @Param2";
            addColumnElement.Parameters.Add(new Parameter("Param1", "Column"));
            addColumnElement.Parameters.Add(new Parameter("Param2", "TableColumn"));
            addColumnElement.NumberOfParameters = 2;
            addColumnElement.Parameters[0].Value = tableElement;
            addColumnElement.Parameters[1].Value = columnScript;
            result.Add(addColumnElement.StringValue());

            return result;
        }
        #endregion

        #region Protected Virtual Members
        /// <summary>
        /// When true, GetElementName passes names through unchanged, brackets and parentheses
        /// included.
        /// </summary>
        public bool NameingConventionEnforcmentDisabled
        {
            get
            {
                return nameingConventionEnforcmentDisabled;
            }
            set
            {
                nameingConventionEnforcmentDisabled = value;
            }
        }
        #region Script Generation Sql Translation

        /// <summary>
        /// Builds one column definition: Tags[0] is the cleaned name, Tags[1] the type, Tags[2] an
        /// optional collation and Tags[3] an optional PRIMARY KEY, with Parameters[0] holding an
        /// optional precision/scale element. Bit columns get the NChar type name; every other data
        /// type gets NUMBER here. Precision above zero wins over the text collation, so a text
        /// column gets COLLATE NOCASE only when it has no precision.
        /// </summary>
        protected virtual IElement TableColumnTranslator(ref bool isKey, IDataColumn column)
        {
            IElement tableColumnElement = elementFactory.CreateElement("TableColumn");
            tableColumnElement.Tags[0].Value = GetElementName(column.Name);
            if (column.DataType == SqlDbType.Bit) // Special case for bit
            {
                tableColumnElement.Tags[1].Value = SqlDbType.NChar.ToString();
            }
            else
            {
                tableColumnElement.Tags[1].Value = "NUMBER";
            }

            if (column.NumericPrecision > 0)
            {
                IElement numericPrecisionElement = elementFactory.CreateElement("NumericPrecision");
                numericPrecisionElement.Tags[0].Value = column.NumericPrecision.ToString();
                numericPrecisionElement.Tags[1].Value = column.NumericScale.ToString();

                tableColumnElement.Parameters[0].Value = numericPrecisionElement;
            }
            else if(column.IsText)
            {
                tableColumnElement.Tags[2].Value = "COLLATE NOCASE";
            }

            // isKey belongs to the caller and is carried across columns. Example: if columns A and
            // B are both primary keys, A sets isKey and B throws, so composite keys are rejected.
            if (column.IsPrimaryKey == true)
            {
                if (isKey == true)
                {
                    throw new ArgumentException("Cannot assign two columns as primary keys.");
                }
                else
                {
                    tableColumnElement.Tags[3].Value = "PRIMARY KEY";
                    isKey = true;
                }
            }
            return tableColumnElement;
        }

        /// <summary>
        /// Reads one row and turns it into an INSERT into insertToTableName, returning the Read
        /// result; false means the reader is exhausted and sql stays null. Schema columns with an
        /// Expression are not read from the reader; the reader position (tableColumnCounter)
        /// advances only for the other columns, while values is indexed by schema position.
        /// Expression columns are then translated using the map of read values. When a conversion
        /// fails, the callback decides what happens: Cancel sets cancel, Skip returns with sql
        /// null, and Retry translates the row again from a one-row table.
        /// </summary>
        protected bool TranslateRow(IDbReader tableReader, string insertToTableName, int rowCounter, InsertTableCallback errorsCallback, out string sql, out bool cancel)
        {
            cancel = false;
            sql = null;

            // This local list hides the errors field; it holds only this row's failures and is
            // what errorsCallback receives.
            List<ErroneousRowItem> errors = new List<ErroneousRowItem>();

            bool result = tableReader.Read();
            object[] values = new object[tableReader.TableSchema.DataColumns.Count];
            Dictionary<IDataColumn, object> dataColumnsToValues = new Dictionary<IDataColumn, object>();

            List<IDataColumn> expressionColumns = new List<IDataColumn>();

            if (result == true)
            {
                // Example of the two positions: for schema (A, E with an expression, B), reader
                // column 0 goes to values[0], E is skipped, and reader column 1 goes to values[2];
                // E is filled into values[1] afterwards.
                int tableColumnCounter = 0;
                for (int i = 0; i < tableReader.TableSchema.DataColumns.Count; i++)
                {
                    IDataColumn column = tableReader.TableSchema.DataColumns[i];
                    if (column.Expression != null)
                    {
                        expressionColumns.Add(column);
                    }
                    else
                    {
                        // Read before the null test so that its text can go into the error if the
                        // typed read below throws.
                        object oldValue = tableReader.GetValue(tableColumnCounter);

                        if (tableReader.IsNull(tableColumnCounter))
                        {
                            values[i] = null;
                        }
                        else if (column.IsDateTime)
                        {
                            // Each typed read is attempted. A failure records an InvalidCast error
                            // with the column, schema index, row number, original text and a
                            // target type name, and leaves values[i] null.
                            try
                            {
                                DateTime myValue = tableReader.GetDateTime(tableColumnCounter, this.Culture);
                                values[i] = myValue;
                            }
                            catch
                            {
                                errors.Add(ErroneousRowItem.InvalidCast(column, i, rowCounter, oldValue.ToString(), "Date/Time"));
                            }
                        }
                        else if (column.DataType == SqlDbType.BigInt)
                        {
                            try
                            {
                                Int64 myValue = tableReader.GetInt64(tableColumnCounter);
                                values[i] = myValue;
                            }
                            catch
                            {
                                errors.Add(ErroneousRowItem.InvalidCast(column, i, rowCounter, oldValue.ToString(), "Int64"));
                            }
                        }
                        else if (column.DataType == SqlDbType.Int)
                        {
                            try
                            {
                                Int32 myValue = tableReader.GetInt32(tableColumnCounter);
                                values[i] = myValue;
                            }
                            catch
                            {
                                errors.Add(ErroneousRowItem.InvalidCast(column, i, rowCounter, oldValue.ToString(), "Int32"));
                            }
                        }
                        else if (column.DataType == SqlDbType.SmallInt)
                        {
                            try
                            {
                                Int16 myValue = tableReader.GetInt16(tableColumnCounter);
                                values[i] = myValue;
                            }
                            catch
                            {
                                errors.Add(ErroneousRowItem.InvalidCast(column, i, rowCounter, oldValue.ToString(), "Int16"));
                            }
                        }
                        else if (column.IsNumeric == true && column.IsFloatingPoint == false)
                        {
                            try
                            {
                                Int32 myValue = tableReader.GetInt32(tableColumnCounter);
                                values[i] = myValue;
                            }
                            catch
                            {
                                errors.Add(ErroneousRowItem.InvalidCast(column, i, rowCounter, oldValue.ToString(), "Int16"));
                            }
                        }
                        else if (column.IsNumeric == true && column.IsFloatingPoint == true)
                        {
                            try
                            {
                                double myValue = tableReader.GetDouble(tableColumnCounter);
                                values[i] = myValue;
                            }
                            catch
                            {
                                errors.Add(ErroneousRowItem.InvalidCast(column, i, rowCounter, oldValue.ToString(), "Decimal"));
                            }
                        }
                        else
                        {
                            // Every remaining column type is read as a string and later written
                            // quoted.
                            try
                            {
                                string myValue = tableReader.GetString(tableColumnCounter);
                                values[i] = myValue;
                            }
                            catch
                            {
                                errors.Add(ErroneousRowItem.InvalidCast(column, i, rowCounter, oldValue.ToString(), "Text"));
                            }
                        }
                        // Every plain column is entered, including one whose read failed and so
                        // holds null; expressions that reference it then get NULL.
                        dataColumnsToValues.Add(column, values[i]);
                        tableColumnCounter++;
                    }
                }

                // Expression columns are translated only after all plain columns are read, because
                // their column references are resolved through the map. IndexOf puts each result
                // back at its own schema position, and the IElement branch below renders it.
                for (int i = 0; i < expressionColumns.Count; i++)
                {
                    IDataColumn expColumn = expressionColumns[i];
                    int index = tableReader.TableSchema.DataColumns.IndexOf(expColumn);
                    ISqlColumn sqlColumn = expColumn.Expression;
                    TranslationInfo translationInfo = new TranslationInfo();
                    translationInfo.DataColumnsToValues = dataColumnsToValues;
                    IElement element = ColumnTranslator(sqlColumn, false, translationInfo);

                    values[index] = element;
                }

                if (errors.Count > 0)
                {
                    // Only the first error whose behaviour is Cancel, Skip or Retry decides the
                    // outcome. Errors with any other behaviour are passed over, and if none
                    // decides, the method returns with sql null.
                    errorsCallback(errors);
                    for (int i = 0; i < errors.Count; i++)
                    {
                        ErroneousRowItem item = errors[i];
                        if (item.Behaviour == InsertionErrorBehaviour.Cancel)
                        {
                            cancel = true;
                            return result;
                        }
                        else if (item.Behaviour == InsertionErrorBehaviour.Skip)
                        {
                            return result;
                        }
                        else if (item.Behaviour == InsertionErrorBehaviour.Retry)
                        {
                            // Retry: the row's current values, with failed cells left null, go
                            // into a one-row DbTable on the same schema. That table is translated
                            // again through this method with the same callback and row number, and
                            // its outputs become this call's outputs.
                            DbTable table = new DbTable((TableSchema)tableReader.TableSchema);
                            table.Rows.Add(values);

                            return TranslateRow(table, insertToTableName, rowCounter, errorsCallback, out sql, out cancel);
                        }
                    }                    
                }
                else
                {
                    // Builds the value list in schema order using the same type-based literal
                    // rules as the single-row GenerateScript. decimal values use that column's
                    // NumericScale, and IElement values are expression results rendered as SQL.
                    StringBuilder valuesBuilder = new StringBuilder();
                    for (int i = 0; i < values.Length; i++)
                    {
                        object value = values[i];

                        // if the object is null
                        if (value == null || value.Equals(System.DBNull.Value))
                        {
                            valuesBuilder.Append(GetNullValue());
                        }
                        else if (value is DateTime) // if the value is a date time object
                        {
                            DateTime dt = (DateTime)value;

                            valuesBuilder.Append(GetDateTimeValue(dt));
                        }
                        else if (value is decimal) // if the value is a decimal object
                        {
                            decimal decimalValue = (decimal)value;
                            int numericSacle = tableReader.TableSchema.DataColumns[i].NumericScale;

                            valuesBuilder.Append(GetNumericWithFloatingPointValue(decimalValue, numericSacle));
                        }
                        else if (value is double) // if the value is a double object
                        {
                            double doubleValue = (double)value;


                            valuesBuilder.Append(GetNumericWithFloatingPointValue(doubleValue));
                        }
                        else if (value is long) // if the value is a long object
                        {
                            valuesBuilder.Append(GetNumericValue((long)value));
                        }
                        else if (value is int) // if the value is a int object
                        {
                            valuesBuilder.Append(GetNumericValue((int)value));
                        }
                        else if (value is short) // if the value is a short object
                        {
                            valuesBuilder.Append(GetNumericValue((short)value));
                        }
                        else if (value is IElement) // if the value is a sql element
                        {
                            valuesBuilder.Append(((IElement)value).StringValue());
                        }
                        else
                        {
                            valuesBuilder.Append(GetStringValue(value.ToString()));
                        }

                        if (i < values.Length - 1)
                        {
                            valuesBuilder.Append(", ");
                        }
                    }

                    // Only a row with no conversion errors produces SQL.
                    sql = this.GetInsertIntoClause(insertToTableName, valuesBuilder.ToString());
                }
            }

            return result;

        }

     

        /// <summary>
        /// NULL literal used for null and DBNull cells in INSERT values and in GenerateScript for a
        /// single row.
        /// </summary>
        protected virtual string GetNullValue()
        {
            return "NULL";
        }

        protected virtual string GetDateTimeValue(DateTime dt)
        {
            // Dates before 1900 are moved up to the year 1900, keeping their month, day and time;
            // the milliseconds are dropped. February 29 of a leap year before 1900 becomes February
            // 28, because 1900 is not a leap year.
            dt = Helpers.RaiseTo1900(dt);
            // The "u" pattern gives yyyy-MM-dd HH:mm:ssZ without converting the time zone.
            // Trimming the Z and adding single quotes gives a literal of the form 'yyyy-MM-dd
            // HH:mm:ss', which is why ColumnConstantTranslator adds no further quotes.
            return "'" + dt.ToString("u").TrimEnd(new char[] { 'Z' }) + "'";
        }

        /// <summary>
        /// The scale is ignored here. The decimal is written in the invariant culture's format, so
        /// the decimal separator is always a period. Derived
        /// classes may override this.
        /// </summary>
        protected virtual string GetNumericWithFloatingPointValue(decimal decimalValue, int numericSacle)
        {
            return decimalValue.ToString(CultureInfo.InvariantCulture);
        }

        protected virtual string GetNumericWithFloatingPointValue(double doubleValue)
        {
            // Written in the invariant culture like the decimal overload; it may use exponent
            // form, as in 1E+20.
            return doubleValue.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Plain ToString of the integer with no quotes; the int and short overloads below do the
        /// same.
        /// </summary>
        protected virtual string GetNumericValue(long intValue)
        {
            return intValue.ToString();
        }

        protected virtual string GetNumericValue(int intValue)
        {
            return intValue.ToString();
        }

        protected virtual string GetNumericValue(short intValue)
        {
            return intValue.ToString();
        }

        /// <summary>
        /// Doubling each single quote keeps the value inside one SQL string literal; "it's" becomes
        /// 'it''s'. A null str throws at Replace.
        /// </summary>
        protected virtual string GetStringValue(string str)
        {
            // Escape a quat if exists
            str = str.Replace("'", "''");
            
            return "'" + str + "'";
        }

        /// <summary>
        /// Example: tableName t with values "1, 'a', NULL" gives INSERT INTO [t] VALUES (1, 'a',
        /// NULL). The table name goes between brackets as given.
        /// </summary>
        protected virtual string GetInsertIntoClause(string tableName, string values)
        {
            return "INSERT INTO [" + tableName + "] VALUES (" + values + ")";
        }

        /// <summary>
        /// Applies only the column's time-part function (year, month and so on) to an already built
        /// value element; aggregation and date offsets are not applied here.
        /// </summary>
        protected virtual IElement InsertColumnValueTranslation(ISqlColumn sqlColumn, IElement valueElement)
        {
            IElement timedTranslatedColumn = ColumnTimeFunctionsTranslator(sqlColumn, valueElement);
            return timedTranslatedColumn;
        }

        /// <summary>
        /// The batched insert passes this to TranslateRow in place of the caller's callback. It
        /// overwrites each row error's behaviour with Skip, so the row is dropped, and appends the
        /// same objects to the errors field, where the caller's callback sees them later.
        /// </summary>
        private void HandleSyncError(List<ErroneousRowItem> errors)
        {
            // transform the behavour to be SKIP
            for (int i = 0; i < errors.Count; i++)
            {
                errors[i].Behaviour = InsertionErrorBehaviour.Skip;
            }

            this.errors.AddRange(errors);
        }

        /// <summary>
        /// Column names are cleaned and joined with ", " into Parameters[0]. Tags[0] holds the
        /// index name wrapped as "[ name]" and Tags[1] the table name already rendered to text, so
        /// the table part is fixed before the CreateIndex element renders.
        /// </summary>
        protected virtual IElement CreateIndexTranslator(ITableIndex tableIndex)
        {
            SqlElementsCollection columnNamesCollection = new SqlElementsCollection();
            columnNamesCollection.Delimiter = ", ";
            for (int i = 0; i < tableIndex.Columns.Count; i++)
            {
                IDataColumn column = tableIndex.Columns[i];

                IElement columnElement = elementFactory.CreateElement("Column");
                columnElement.Tags[0].Value = GetElementName(column.Name);

                columnNamesCollection.Add(columnElement);
            }

            IElement tableNameElement = elementFactory.CreateElement("Table");
            tableNameElement.Tags[0].Value = GetElementName(tableIndex.TableName);

            IElement createIndexElement = elementFactory.CreateElement("CreateIndex");
            createIndexElement.Parameters[0].Value = columnNamesCollection;
            createIndexElement.Tags[0].Value = "[ " + GetElementName(tableIndex.Name) + "]";
            createIndexElement.Tags[1].Value = tableNameElement.StringValue();

            return createIndexElement;
        }

        /// <summary>
        /// A table with no FromTable and no columns is a plain reference to a stored table and
        /// becomes a Table element; anything else becomes a Select. The select is filled in this
        /// order: TOP from RestrictRows, DISTINCT, select list with aliases, GROUP BY without
        /// aliases, ORDER BY, WHERE, FROM (unless NoFromClause), paging, and finally UNION with any
        /// UnionWith tables. nestedLevel is passed on only to the FROM translation.
        /// </summary>
        protected virtual IElement CreateSqlTableScriptElements(ISqlTable sqlTable, int nestedLevel)
        {
            if (sqlTable.FromTable == null && sqlTable.Columns.Count == 0)
            {
                IElement tableElement = elementFactory.CreateElement("Table");
                // With a schema, the Table element gets the schema in Parameters[0], the cleaned
                // name in Tags[0], and the text of a second, schema-less Table element in Tags[1].
                // The schema name is used as given here, whereas InnerSqlTableTranslator cleans it
                // with GetElementName.
                if(sqlTable.SchemaName != null && sqlTable.SchemaName != "")
                {
                    IStaticStringElement schemaElement = (IStaticStringElement)elementFactory.CreateElement("StaticStringElement");
                    schemaElement.UseQuat = false;
                    schemaElement.Value = sqlTable.SchemaName;
                    tableElement.Parameters[0].Value = schemaElement;
                    tableElement.Tags[0].Value = GetElementName(sqlTable.Name);

                    IElement name = elementFactory.CreateElement("Table");
                    name.Tags[0].Value = GetElementName(sqlTable.Name);
                    tableElement.Tags[1].Value = name.StringValue();
                }
                else
                {
                    tableElement.Tags[0].Value = GetElementName(sqlTable.Name);
                }
                return tableElement;
            }

            ISelect resultSelect = (ISelect)elementFactory.CreateElement("Select");
            // A RestrictRows of 0 or less means no TOP.
            if (sqlTable.RestrictRows > 0)
            {
                resultSelect.UseTop = true;
                resultSelect.Top = (long)sqlTable.RestrictRows;
            }

            resultSelect.Distinct = sqlTable.IsDistinct;

            // The select list and GROUP BY each get their own new TranslationInfo built from
            // sqlTable, so cast state changed while translating one does not reach the other.
            resultSelect.Columns = ColumnCollectionTranslator(sqlTable.Columns, true, new TranslationInfo(sqlTable));

            resultSelect.GroupBy = ColumnCollectionTranslator(sqlTable.GroupBy, false, new TranslationInfo(sqlTable));

            OrderByUpdate(sqlTable.OrderBy, resultSelect);

            // The where clause uses a TranslationInfo with no table; a null WhereClause yields a
            // null element.
            resultSelect.WhereClause = ExpressionTranslator(sqlTable.WhereClause, new TranslationInfo());

            if (sqlTable.NoFromClause == false)
            {
                resultSelect.SructedTableName = SelectFromTableTranslator(sqlTable, nestedLevel);
            }

            if (sqlTable.PagingInfo != null)
            {
                // Paging applies only with RowCount above 0 and RowOffset of 0 or more, and then
                // replaces any TOP from RestrictRows. Example: RestrictRows 100 with paging count
                // 20 and offset 40 gives TOP 20 with OFFSET 40; a paging count of 0 leaves TOP
                // 100.
                if(sqlTable.PagingInfo.RowCount > 0 && sqlTable.PagingInfo.RowOffset > -1)
                {
                    resultSelect.UseTop = true;
                    resultSelect.Top = (long)sqlTable.PagingInfo.RowCount;
                    resultSelect.UseOffset = true;
                    resultSelect.Offset = (long)sqlTable.PagingInfo.RowOffset;
                }
            }

            // Returns the select itself when there is nothing to union with.
            IElement helper = UnionWithTranslator(sqlTable, resultSelect);
            return helper;
        }

        /// <summary>
        /// UnionWith must not be null. Each member is translated afresh at nesting level 0 and
        /// added after the base select, in list order, to an AccumelatedUnion for the current
        /// SqlType. A member with its own UnionWith list nests through
        /// CreateSqlTableScriptElements.
        /// </summary>
        protected virtual IElement UnionWithTranslator(ISqlTable sqlTable, IElement baseTableSelect)
        {
            List<ISqlTable> tablesToUnion = sqlTable.UnionWith;
            if (tablesToUnion.Count == 0)
            {
                return baseTableSelect;
            }

            // If we are in a union, use the additional union element
            AccumelatedUnion result = new AccumelatedUnion(SqlType);

            result.Add(baseTableSelect);

            for (int i = 0; i < tablesToUnion.Count; i++)
            {
                IElement tableSelect = CreateSqlTableScriptElements(tablesToUnion[i], 0);
                
                result.Add(tableSelect);
            }

            return result;
        }

        /// <summary>
        /// The FROM source is FromTable translated one level deeper. Without joins that element is
        /// the whole FROM; with joins, each joined table is appended after it, separated by single
        /// spaces. GetSortedJoinPath returns the tables in join order and fills allJoins; join i
        /// uses allTables[i + 1] as its right table, so the path must hold at least one more table
        /// than there are joins.
        /// </summary>
        protected virtual IElement SelectFromTableTranslator(ISqlTable sqlTable, int nestedLevel)
        {
            IElement fromExpression = InnerSqlTableTranslator(sqlTable.FromTable, false, nestedLevel + 1);

            if (sqlTable.JoinInfo.Count == 0)
            {
                return fromExpression;
            }
            SqlElementsCollection joinedTables = new SqlElementsCollection();
            joinedTables.Delimiter = " ";
            joinedTables.Add(fromExpression);

            // The left table is FromTable for the first join and the previous join's right table
            // after that.
            ISqlTable lastJoinedTable = sqlTable.FromTable;
            
            //Get the joins of the table
            List<ISqlTableJoinInfo> allJoins;
            List<ISqlTable> allTables = sqlTable.GetSortedJoinPath(out allJoins);

            for (int i = 0; i < allJoins.Count; i++)
            {

                ISqlTable rightTable = allTables[i + 1];
                ISqlTableJoinInfo joinInfo = allJoins[i];

                // create the join
                IElement joinExpression = JoinTranslator(joinInfo, lastJoinedTable, rightTable, joinedTables, nestedLevel + 1);


                joinedTables.Add(joinExpression);


                lastJoinedTable = rightTable;
            }

            return joinedTables;
        }

        /// <summary>
        /// Each ORDER BY column is translated without its alias. Its direction goes to
        /// OrderByDirections and the column to OrderBy, so the two lists stay index-aligned.
        /// </summary>
        protected void OrderByUpdate(List<IOrderByColumn> orderByColumns, ISelect resultSelect)
        {
            for (int i = 0; i < orderByColumns.Count; i++)
            {
                IOrderByColumn orderByColumn = orderByColumns[i];


                IElement column = ColumnTranslator(orderByColumn.Column, false, new TranslationInfo());

                resultSelect.AscendingOrder = true;
                if (orderByColumn.Direction == OrderByDirection.Desc)
                {
                    resultSelect.AscendingOrder = false;
                }
                resultSelect.OrderByDirections.Add(orderByColumn.Direction);
                resultSelect.OrderBy.Add(column);
            }
        }

        /// <summary>
        /// Returns a select list of one unquoted " * " element, which selects every column.
        /// </summary>
        protected ElementCollection OptimizedColumnCollectionTranslator()
        {
            ElementCollection columns = new ElementCollection();

            columns.Add((IElement)(IStaticStringElement)elementFactory.CreateElement("StaticStringElement"));
            ((IStaticStringElement)columns[0]).UseQuat = false;
            ((IStaticStringElement)columns[0]).Value = " * ";
            return columns;
        }

        /// <summary>
        /// Translates each column in order with the same info object. The forced cast in info is
        /// saved before each column and restored after it, because translating a division
        /// overwrites it (see BinaryNumericTranslator). Without the restore, a division in one
        /// column would force the default cast onto every column after it.
        /// </summary>
        protected virtual ElementCollection ColumnCollectionTranslator(ISqlColumnCollection columns, bool useAlias, TranslationInfo info)
        {
            ElementCollection columnElemetsCollection = new ElementCollection();

            for (int i = 0; i < columns.Count; i++)
            {
                ISqlColumn column = columns[i];


                BaseColumnCast baseCast = info.BaseElementCastInfo.BaseElementCast;
                int precision = info.BaseElementCastInfo.Precision;
                int scale = info.BaseElementCastInfo.Scale;

                IElement element = ColumnTranslator(column, useAlias, info);

                info.BaseElementCastInfo.BaseElementCast = baseCast;
                info.BaseElementCastInfo.Precision = precision;
                info.BaseElementCastInfo.Scale = scale;
                
                columnElemetsCollection.Add(element);
            }
            return columnElemetsCollection;
        }

        /// <summary>
        /// Translates a table used inside another query; null gives null. As a numeric expression,
        /// the table's full select is wrapped in parentheses at level 0. A plain stored table (no
        /// FromTable, no columns) becomes a Table element, with the schema cleaned by
        /// GetElementName. Any other table becomes a TempTable element: Parameters[0] holds its
        /// select at the given level and Parameters[1] its cleaned name as an unquoted string.
        /// </summary>
        protected virtual IElement InnerSqlTableTranslator(ISqlTable sqlTable, bool asNumericExpression, int nestedLevel)
        {
            if (sqlTable == null)
            {
                return null;
            }

            if (asNumericExpression == true)
            {
                IElement parentheses = elementFactory.CreateElement("Parentheses");
                parentheses.Parameters[0].Value = CreateSqlTableScriptElements(sqlTable, 0);
                return parentheses;
            }

            if (sqlTable.FromTable == null && sqlTable.Columns.Count == 0)
            {
                IElement tableElement = elementFactory.CreateElement("Table");
                if (sqlTable.SchemaName != null && sqlTable.SchemaName != "")
                {
                    IStaticStringElement schemaElement = (IStaticStringElement)elementFactory.CreateElement("StaticStringElement");
                    schemaElement.UseQuat = false;
                    schemaElement.Value = GetElementName(sqlTable.SchemaName);
                    tableElement.Parameters[0].Value = schemaElement;
                    tableElement.Tags[0].Value = GetElementName(sqlTable.Name);

                    IElement name = elementFactory.CreateElement("Table");
                    name.Tags[0].Value = GetElementName(sqlTable.Name);
                    tableElement.Tags[1].Value = name.StringValue();
                }
                else
                {
                    tableElement.Tags[0].Value = GetElementName(sqlTable.Name);
                }
                return tableElement;
            }

            IStaticStringElement innerTableName = (IStaticStringElement)elementFactory.CreateElement("StaticStringElement");
            innerTableName.UseQuat = false;
            innerTableName.Value = GetElementName(sqlTable.Name);

            IElement innerTable = elementFactory.CreateElement("TempTable");
            innerTable.Parameters[0].Value = CreateSqlTableScriptElements(sqlTable, nestedLevel);
            innerTable.Parameters[1].Value = innerTableName;

            return innerTable;
        }

        /// <summary>
        /// Builds one join clause. For inner, left, right and full outer joins, Parameters[1] holds
        /// the right table and Parameters[2] the ON condition. A cross join gets only the right
        /// table; its condition is still built but not attached.
        /// </summary>
        protected virtual IElement JoinTranslator(ISqlTableJoinInfo joinInfo, ISqlTable leftTable, ISqlTable rightTable, SqlElementsCollection joinedTables, int nestedLevel)
        {

            // create the target table
            IElement rightElement = InnerSqlTableTranslator(rightTable, false, nestedLevel);
            
            // create comparison condition
            IElement joinCondition = JoinOnConditionTranslator(
                joinInfo.JoinLeftColumns,
                joinInfo.JoinRightColumns,
                joinInfo.ComparisonOperators);
            
            IElement result = null;

            if (joinInfo.Type == SqlTableJoinType.Inner)
            {
                result = elementFactory.CreateElement("InnerJoinNew");
            }
            else if (joinInfo.Type == SqlTableJoinType.LeftOuter)
            {
                result = elementFactory.CreateElement("LeftOuterJoin");
            }
            else if (joinInfo.Type == SqlTableJoinType.RightOuter)
            {
                result = elementFactory.CreateElement("RightOuterJoin");
            }
            else if (joinInfo.Type == SqlTableJoinType.FullOuter)
            {
                result = elementFactory.CreateElement("FullOuterJoin");
            }
            else if (joinInfo.Type == SqlTableJoinType.Cross)
            {
                result = elementFactory.CreateElement("CrossJoin");
                result.Parameters[1].Value = rightElement;
                return result;
            }

            result.Parameters[1].Value = rightElement;
            result.Parameters[2].Value = joinCondition;
            
            return result;
        }

        /// <summary>
        /// With no comparison operators the ON condition is derived from the columns' dimensions;
        /// otherwise each column pair uses its own operator.
        /// </summary>
        protected IElement JoinOnConditionTranslator(
            ISqlColumnCollection leftColumns,
            ISqlColumnCollection rightColumns,
            List<ComparisonOperator> comparisonOperators)
        {
            if (comparisonOperators.Count == 0)
            {
                return JoinOnConditionAutomatedTranslator(leftColumns, rightColumns);
            }
            else
            {
                return JoinOnConditionComparisonOperatorsTranslator(leftColumns, rightColumns, comparisonOperators);
            }
        }

        /// <summary>
        /// Pairs leftColumns[i], rightColumns[i] and comparisonOperators[i] by position, so all
        /// three lists need at least as many entries as leftColumns. Each pair becomes one
        /// parenthesised condition, and all are joined by AccumelatedAnd. A right side that is a
        /// null constant turns EqualTo into IS NULL and NotEqualTo into IS NOT NULL on the left
        /// column, since in SQL a comparison with NULL never evaluates to true.
        /// </summary>
        private IElement JoinOnConditionComparisonOperatorsTranslator(
            ISqlColumnCollection leftColumns,
            ISqlColumnCollection rightColumns,
            List<ComparisonOperator> comparisonOperators)
        {
            AccumelatedAnd result = new AccumelatedAnd(SqlType);
            for (int i = 0; i < leftColumns.Count; i++)
            {
                IElement leftColumnElement = ColumnTranslator(leftColumns[i], false, new TranslationInfo());

                IElement elementJoinOnCondtion = null;

                if(rightColumns[i].IsConstant && rightColumns[i].ConstantValue == null)
                {
                    if(comparisonOperators[i] == ComparisonOperator.EqualTo)
                    {
                        elementJoinOnCondtion = elementFactory.CreateElement("IsNull");
                        elementJoinOnCondtion.Parameters[0].Value = leftColumnElement;
                    }
                    else if(comparisonOperators[i] == ComparisonOperator.NotEqualTo)
                    {
                        elementJoinOnCondtion = elementFactory.CreateElement("IsNotNull");
                        elementJoinOnCondtion.Parameters[0].Value = leftColumnElement;
                    }
                }
                else
                {
                    IElement rightColumnElement = ColumnTranslator(rightColumns[i], false, new TranslationInfo());
                    elementJoinOnCondtion = ComparisonOperatorTranslator(comparisonOperators[i]);
                    elementJoinOnCondtion.Parameters[0].Value = leftColumnElement;
                    elementJoinOnCondtion.Parameters[1].Value = rightColumnElement;
                }

                IElement elementJoinOnConditionInParentheses = elementFactory.CreateElement("Parentheses");
                elementJoinOnConditionInParentheses.Parameters[0].Value = elementJoinOnCondtion;

                result.Add(elementJoinOnConditionInParentheses);
            }
            return result;
        }

        /// <summary>
        /// Groups each side's columns by dimension and builds one condition per dimension found on
        /// the left, joined by AccumelatedAnd. Every left dimension must also appear on the right,
        /// or the dictionary lookup throws KeyNotFoundException. The order of the conditions
        /// follows the dictionary's enumeration order.
        /// </summary>
        private IElement JoinOnConditionAutomatedTranslator(ISqlColumnCollection leftColumns, ISqlColumnCollection rightColumns)
        {
            AccumelatedAnd result = new AccumelatedAnd(SqlType);

            Dictionary<IDimension, ISqlColumnCollection> leftMap = leftColumns.DimensionToColumns();
            Dictionary<IDimension, ISqlColumnCollection> rightMap = rightColumns.DimensionToColumns();

            foreach (KeyValuePair<IDimension, ISqlColumnCollection> pair in leftMap)
            {
                IDimension dimension = pair.Key;
                ISqlColumnCollection leftDimensionalColumns = pair.Value;
                ISqlColumnCollection rightDimensionalColumns = rightMap[dimension];

                IElement dimensionalOnCondition = JoinDimensionalOnConditionTranslator(leftDimensionalColumns, rightDimensionalColumns);
                result.Add(dimensionalOnCondition);
            }
            return result;
        }

        /// <summary>
        /// Pairs the two lists by position within one dimension. The first pair must be equal or
        /// both null; each later pair must be equal or have a null left side. Example with Year and
        /// Month columns: (L.Year = R.Year OR (L.Year IS NULL AND R.Year IS NULL)) AND (L.Month =
        /// R.Month OR L.Month IS NULL), each pair in its own parentheses.
        /// </summary>
        protected IElement JoinDimensionalOnConditionTranslator(ISqlColumnCollection joinOnConditionLeftColumns, ISqlColumnCollection joinOnConditionRightColumns)
        {
            AccumelatedAnd result = new AccumelatedAnd(SqlType);

            for (int i = 0; i < joinOnConditionLeftColumns.Count; i++)
            {
                IElement joinOnCondition;
                if (i == 0)
                {
                    joinOnCondition = JoinOnConditionColumnsEqualityTranslator(joinOnConditionLeftColumns[i], joinOnConditionRightColumns[i], true);
                }
                else
                {
                    joinOnCondition = JoinOnCondtionMultiLevelTranslator(joinOnConditionLeftColumns[i], joinOnConditionRightColumns[i]);
                }
                IElement parentheses = elementFactory.CreateElement("Parentheses");
                parentheses.Parameters[0].Value = joinOnCondition;
                result.Add(parentheses);
            }
            return result;
        }

        /// <summary>
        /// Plain equality, without the both-null branch, OR-ed with the left column being null. A
        /// null left value therefore satisfies this pair and leaves the match to the other pairs.
        /// </summary>
        protected virtual IElement JoinOnCondtionMultiLevelTranslator(ISqlColumn leftSqlColumn, ISqlColumn rightSqlColumn)
        {
            IElement joinOnConditionColumns = JoinOnConditionColumnsEqualityTranslator(leftSqlColumn, rightSqlColumn, false);
            IElement leftElement = ColumnTranslator(leftSqlColumn, false, new TranslationInfo());
            IElement isNull = elementFactory.CreateElement("IsNull");
            isNull.Parameters[0].Value = leftElement;

            IElement or = elementFactory.CreateElement("Or");
            or.Parameters[0].Value = joinOnConditionColumns;
            or.Parameters[1].Value = isNull;
            return or;
        }

        /// <summary>
        /// The left and right elements built here are reused inside the IS NULL tests, so each
        /// column appears twice in the rendered condition. With nullEquality, two nulls count as
        /// equal, which plain = does not do in SQL.
        /// </summary>
        protected virtual IElement JoinOnConditionColumnsEqualityTranslator(ISqlColumn leftSqlColumn, ISqlColumn rightSqlColumn, bool nullEquality)
        {
            IElement leftElement = ColumnTranslator(leftSqlColumn, false, new TranslationInfo());
            IElement rightElement = ColumnTranslator(rightSqlColumn, false, new TranslationInfo());
            IElement equal = elementFactory.CreateElement("Equal");
            equal.Parameters[0].Value = leftElement;
            equal.Parameters[1].Value = rightElement;
            if (nullEquality == true)
            {
                IElement leftNull = elementFactory.CreateElement("IsNull");
                leftNull.Parameters[0].Value = leftElement;
                IElement rightNull = elementFactory.CreateElement("IsNull");
                rightNull.Parameters[0].Value = rightElement;
                IElement and = elementFactory.CreateElement("And");
                and.Parameters[0].Value = leftNull;
                and.Parameters[1].Value = rightNull;

                IElement innerAnd = elementFactory.CreateElement("Parentheses");
                innerAnd.Parameters[0].Value = and;

                IElement or = elementFactory.CreateElement("Or");
                or.Parameters[0].Value = equal;
                or.Parameters[1].Value = innerAnd;
                return or;
            }
            return equal;
        }


        /// <summary>
        /// Sends boolean and numeric expressions to their translators; any other expression,
        /// including null, gives null. An expression marked InParentheses is wrapped in a
        /// Parentheses element. Only numeric translation receives info; boolean translation starts
        /// its own.
        /// </summary>
        protected IElement ExpressionTranslator(IExpression expression, TranslationInfo info)
        {
            IElement expressionElement = null;

            if (expression is IBooleanExpression)
            {
                expressionElement = BooleanExpressionTranslator((IBooleanExpression)expression);
            }
            else if (expression is INumericExpression)
            {
                expressionElement = this.NumericExpressionTranslator((INumericExpression)expression, info);
            }
            if (expression != null && expression.InParentheses == true)
            {
                IExpression myExpression = (IExpression)expression;
                if (myExpression.InParentheses == true)
                {
                    IElement parantheses = elementFactory.CreateElement("Parentheses");
                    parantheses.Parameters[0].Value = expressionElement;
                    expressionElement = parantheses;
                }
            }

            return expressionElement;
        }

        /// <summary>
        /// Builds a date/time from up to six level columns in the order year, month, day, hour,
        /// minute, second. Only CreateFromLevels is handled; other types give null. Missing
        /// trailing parts are filled with constants: 1 for year, month and day, and 0 for the time
        /// parts. Example: parameters (year, month) become year, month, 1, 0, 0, 0.
        /// </summary>
        protected virtual IElement DateTimeFunctionTranslator(IDateTimeFunction dateTimeFunction, TranslationInfo info)
        {
            IElement element = null;

            if (dateTimeFunction.Type == DateTimeFunctionType.CreateFromLevels)
            {
                IElement dateTimeElement = elementFactory.CreateElement("DateTimeCreator");

                IElement year = null;
                IElement month = null;
                IElement day = null;
                IElement hour = null;
                IElement minute = null;
                IElement second = null;

                
                IElement[] parameters = new IElement[6] { year, month, day, hour, minute, second };

                for (int i = 0; i < dateTimeFunction.Parameters.Count; i++)
                {
                    if (((SqlColumn)dateTimeFunction.Parameters[i]).Type != ColumnType.Quarters)
                        parameters[i] = ColumnTranslator((ISqlColumn)dateTimeFunction.Parameters[i], false, info);
                    else if (dateTimeFunction.Parameters.Count == 2)   
                    {
                        IElement quarter = ColumnTranslator((ISqlColumn)dateTimeFunction.Parameters[i], false, info);
                        IElement toMonth = elementFactory.CreateElement("QuarterToFirstMonth");
                        toMonth.Parameters[0].Value = quarter;
                        parameters[i] = toMonth;
                    }
                }
                for (int i = dateTimeFunction.Parameters.Count; i < 6; i++)
                {
                    if(i < 3)
                        parameters[i] = ColumnConstantTranslator(1);
                    else
                        parameters[i] = ColumnConstantTranslator(0);

                }
                for (int i = 0; i < parameters.Length; i++)
                {
                    dateTimeElement.Parameters[i].Value = parameters[i];
                }
                element = dateTimeElement;
            }
            return element;
        }

        /// <summary>
        /// Dispatches on the expression's runtime type; unrecognised types give null. A table used
        /// as a number becomes a parenthesised subquery, with inNumericExpression raised only for
        /// the duration of that translation.
        /// </summary>
        protected virtual IElement NumericExpressionTranslator(INumericExpression numericExpression, TranslationInfo info)
        {
            IElement element = null;
            if (numericExpression is INumber)
            {
                element = NumberTranslator((INumber)numericExpression, info);
            }
            else if (numericExpression is IBinaryNumeric)
            {
                element = BinaryNumericTranslator((IBinaryNumeric)numericExpression, info);
            }
            else if (numericExpression is ISqlColumn)
            {
                element = ColumnTranslator((ISqlColumn)numericExpression, false, info);
            }
            else if (numericExpression is INumericFunction)
            {
                element = NumericFunctionTranslator((INumericFunction)numericExpression, info);
            }
            else if (numericExpression is IDateTimeFunction)
            {
                element = DateTimeFunctionTranslator((IDateTimeFunction)numericExpression, info);
            }

            else if (numericExpression is ISqlTable)
            {
                inNumericExpression = true;
                element = InnerSqlTableTranslator((ISqlTable)numericExpression, true, 0);
                inNumericExpression = false;
            }

            return element;
        }

        /// <summary>
        /// Handles Rank, DateDiff, RunningAggregation, Coalesce and ConditionalAggregation, reading
        /// each function's arguments from fixed positions in Parameters; other types give null.
        /// </summary>
        protected virtual IElement NumericFunctionTranslator(INumericFunction numericFunction, TranslationInfo info)
        {
            IElement result = null;

            if (numericFunction.Type == NumericFunctionType.Rank)
            {
                // Rank reads partitions from Parameters[1] and the ranking column with its
                // direction from Parameters[3]. A seventh parameter that is the boolean true
                // selects Rank; otherwise DenseRank is used. The partition list goes into
                // Parameters[0] only when it is not empty, and the ranking column, with the
                // direction's enum name in Tags[2], goes into Parameters[1].
                ISqlColumnCollection partitions = (ISqlColumnCollection)numericFunction.Parameters[1];

                OrderByColumn rankBy = (OrderByColumn)numericFunction.Parameters[3];


                ISqlColumnCollection desendingDenseRankPartitions = (ISqlColumnCollection)numericFunction.Parameters[4];
                OrderByColumn desendingDenseRankBy = (OrderByColumn)numericFunction.Parameters[5];

                ElementCollection partitionColumns = ColumnCollectionTranslator(partitions, false, info);
                SqlElementsCollection partitionColumnsElementCollection
                    = new SqlElementsCollection(partitionColumns);
                partitionColumnsElementCollection.Delimiter = ", ";

                IElement rankByElement = ColumnTranslator(rankBy.Column, false, new TranslationInfo());
                rankByElement.Tags[2].Value = rankBy.Direction.ToString();


             

                IElement rank;
                if (numericFunction.Parameters.Count == 7
                    && numericFunction.Parameters[6] is Boolean
                    && ((Boolean)numericFunction.Parameters[6]) == true)
                {
                    rank = elementFactory.CreateElement("Rank");
                }
                else
                {
                    rank = elementFactory.CreateElement("DenseRank");
                }

                if (partitionColumnsElementCollection.Count > 0)
                    rank.Parameters[0].Value = partitionColumnsElementCollection;

                rank.Parameters[1].Value = rankByElement;

                result = rank;
            }
            else if (numericFunction.Type == NumericFunctionType.DateDiff)
            {
                // DateDiff takes the other date from Parameters[0], the current date from [1] and
                // the LevelTypes unit from [2]. The unit picks the DateDiff element, from years
                // down to seconds, and the two dates fill that element's Parameters[0] and [1] in
                // that order.
                ISqlColumn otherDate = (ISqlColumn)numericFunction.Parameters[0];
                ISqlColumn currentDate = (ISqlColumn)numericFunction.Parameters[1];
                LevelTypes myLevelType = (LevelTypes)numericFunction.Parameters[2];
              
                IElement otherDateElement = ColumnTranslator(otherDate, false, info);
                IElement currentDateElement = ColumnTranslator(currentDate, false, info);

                IElement dateDiffElement = null;


                if (myLevelType == LevelTypes.Time_Years)
                {
                    dateDiffElement = elementFactory.CreateElement("DateDiffYear");
                }
                else if (myLevelType == LevelTypes.Time_Quarters)
                {
                    dateDiffElement = elementFactory.CreateElement("DateDiffQuarter");
                }
                else if (myLevelType == LevelTypes.Time_Months)
                {
                    dateDiffElement = elementFactory.CreateElement("DateDiffMonth");
                }
                else if (myLevelType == LevelTypes.Time_Days)
                {
                    dateDiffElement = elementFactory.CreateElement("DateDiffDay");
                }
                else if (myLevelType == LevelTypes.Time_Hours)
                {
                    dateDiffElement = elementFactory.CreateElement("DateDiffHour");
                }
                else if (myLevelType == LevelTypes.Time_Minutes)
                {
                    dateDiffElement = elementFactory.CreateElement("DateDiffMinute");
                }
                else if (myLevelType == LevelTypes.Time_Seconds)
                {
                    dateDiffElement = elementFactory.CreateElement("DateDiffSecond");
                }

                dateDiffElement.Parameters[0].Value = otherDateElement;
                dateDiffElement.Parameters[1].Value = currentDateElement;

                result = dateDiffElement;
            }
            else if (numericFunction.Type == NumericFunctionType.RunningAggregation)
            {
                // RunningAggregation takes partitions from Parameters[1], the ordering column from
                // [3] and the aggregation kind from [6]. The running element gets the ordering
                // column as the value to aggregate (Parameters[0]), the partitions when not empty
                // (Parameters[1]) and the same column with its direction as the ordering
                // (Parameters[2]).
                ISqlColumnCollection partitions = (ISqlColumnCollection)numericFunction.Parameters[1];
                ISqlColumnCollection additionalPartitions = (ISqlColumnCollection)numericFunction.Parameters[2];
                OrderByColumn rankBy = (OrderByColumn)numericFunction.Parameters[3];
               
                ISqlColumnCollection desendingDenseRankPartitions = (ISqlColumnCollection)numericFunction.Parameters[4];
                OrderByColumn desendingDenseRankBy = (OrderByColumn)numericFunction.Parameters[5];
                ColumnAggregation aggregationType = (ColumnAggregation)numericFunction.Parameters[6];

                ElementCollection additionalPartitionColumns = ColumnCollectionTranslator(additionalPartitions, false, info);
                
                SqlElementsCollection additionElementCollection
                    = new SqlElementsCollection(additionalPartitionColumns);
                additionElementCollection.Delimiter = ", ";

                ElementCollection partitionColumns = ColumnCollectionTranslator(partitions, false, info);

                SqlElementsCollection partitionColumnsElementCollection
                    = new SqlElementsCollection(partitionColumns);
                partitionColumnsElementCollection.Delimiter = ", ";

                IElement rankByElement = ColumnTranslator(rankBy.Column, false, new TranslationInfo());
                rankByElement.Tags[2].Value = rankBy.Direction.ToString();

                

                IElement runningFunction = RunningAggregationTypeTranslator(aggregationType);
                // A second, separate translation of the column is used here, so the direction tag
                // set on rankByElement does not appear in the aggregated value.
                runningFunction.Parameters[0].Value = ColumnTranslator(rankBy.Column, false, new TranslationInfo());

                if (partitionColumnsElementCollection.Count > 0)
                    runningFunction.Parameters[1].Value = partitionColumnsElementCollection;
                runningFunction.Parameters[2].Value = rankByElement;

                result = runningFunction;
            }
            else if (numericFunction.Type == NumericFunctionType.Coalesce)
            {
                // Coalesce translates every parameter as a numeric expression with the same info
                // and lists them in order, separated by ", ".
                result = elementFactory.CreateElement("Coalesce");

                SqlElementsCollection elementCollection = new SqlElementsCollection();
                elementCollection.Delimiter = ", ";
                for (int i = 0; i < numericFunction.Parameters.Count; i++)
                {
                    IElement element = NumericExpressionTranslator((INumericExpression)numericFunction.Parameters[i], info);
                    elementCollection.Add(element);
                }

                result.Parameters[0].Value = elementCollection;
            }
            else if (numericFunction.Type == NumericFunctionType.ConditionalAggregation)
            {
                // ConditionalAggregation reads the aggregation from Parameters[0], the condition
                // from [1] and the two numeric branches from [2] and [3]. Sum, Avg, Count, Max and
                // Min become an unquoted keyword in the element's first parameter. DistinctCount
                // uses its own element, which takes only the condition and the two branches.
                IElement boolExpression = ExpressionTranslator((IBooleanExpression)numericFunction.Parameters[1], info);
                IElement numericExpression1 = ExpressionTranslator((INumericExpression)numericFunction.Parameters[2], info);
                IElement numericExpression2 = ExpressionTranslator((INumericExpression)numericFunction.Parameters[3], info);

                result = elementFactory.CreateElement("ConditionalAggregation");

                IStaticStringElement aggregationType = (IStaticStringElement)elementFactory.CreateElement("StaticStringElement");
                aggregationType.UseQuat = false;

                if ((ColumnAggregation)numericFunction.Parameters[0] == ColumnAggregation.Sum)
                {
                    aggregationType.Value = "SUM";
                }
                else if ((ColumnAggregation)numericFunction.Parameters[0] == ColumnAggregation.Avg)
                {
                    aggregationType.Value = "AVG";
                }
                else if ((ColumnAggregation)numericFunction.Parameters[0] == ColumnAggregation.Count)
                {
                    aggregationType.Value = "COUNT";
                }
                else if ((ColumnAggregation)numericFunction.Parameters[0] == ColumnAggregation.Max)
                {
                    aggregationType.Value = "MAX";
                }
                else if ((ColumnAggregation)numericFunction.Parameters[0] == ColumnAggregation.Min)
                {
                    aggregationType.Value = "MIN";
                }
                else if ((ColumnAggregation)numericFunction.Parameters[0] == ColumnAggregation.DistinctCount)
                {
                    result = elementFactory.CreateElement("ConditionalAggregationDistinctCount");
                    result.Parameters[0].Value = boolExpression;
                    result.Parameters[1].Value = numericExpression1;
                    result.Parameters[2].Value = numericExpression2;
                    return result;
                }

                result.Parameters[0].Value = aggregationType;
                result.Parameters[1].Value = boolExpression;
                result.Parameters[2].Value = numericExpression1;
                result.Parameters[3].Value = numericExpression2;
            }

            return result;
        }

        /// <summary>
        /// Maps an aggregation kind to its running element; None or any other value gives null.
        /// </summary>
        protected IElement RunningAggregationTypeTranslator(ColumnAggregation aggregationType)
        {
            if(aggregationType == ColumnAggregation.Sum)
            {
                return elementFactory.CreateElement("RunningSum");
            }
            else if(aggregationType == ColumnAggregation.Avg)
            {
                return elementFactory.CreateElement("RunningAvg");
            }
            else if (aggregationType == ColumnAggregation.Count)
            {
                return elementFactory.CreateElement("RunningCount");
            }
            else if (aggregationType == ColumnAggregation.DistinctCount)
            {
                return elementFactory.CreateElement("RunningDistinctCount");
            }
            else if (aggregationType == ColumnAggregation.Max)
            {
                return elementFactory.CreateElement("RunningMax");
            }
            else if (aggregationType == ColumnAggregation.Min)
            {
                return elementFactory.CreateElement("RunningMin");
            }

            return null;
        }

        /// <summary>
        /// Division by a literal zero returns a NULL constant instead of a Division element, so 5 /
        /// 0 renders as NULL. Any other division overwrites the forced cast in info with the
        /// default cast before both sides are translated, so the operands are cast that way. The
        /// change stays in info after this returns, and ColumnCollectionTranslator restores the
        /// cast after each column. A null side leaves its operand slot null.
        /// </summary>
        protected virtual IElement BinaryNumericTranslator(IBinaryNumeric binaryNumeric, TranslationInfo info)
        {
            IElement result = null;

            IElement binaryNumericOperator = NumericOperatorTranslator(binaryNumeric.Operator);

            if (binaryNumeric.Operator == NumericOperator.Divide)
            {
                if (binaryNumeric.RExpression is INumber)
                {
                    INumber myNumber = (INumber)binaryNumeric.RExpression;
                    if (myNumber.Value == 0.0)
                    {
                        return ColumnConstantTranslator(null);
                    }
                }

                // Force the division onto the default cast.
                info.BaseElementCastInfo.BaseElementCast = defualtBaseColumnCastInfo.BaseElementCast;
                info.BaseElementCastInfo.Precision = defualtBaseColumnCastInfo.Precision;
                info.BaseElementCastInfo.Scale = defualtBaseColumnCastInfo.Scale;
            }

            IElement leftElement = null;
            if (binaryNumeric.LExpression != null)
            {
                leftElement = ExpressionTranslator(binaryNumeric.LExpression, info);
            }

            IElement rightElement = null;
            if (binaryNumeric.RExpression != null)
            {
                rightElement = ExpressionTranslator(binaryNumeric.RExpression, info);
            }

            binaryNumericOperator.Parameters[0].Value = leftElement;
            binaryNumericOperator.Parameters[1].Value = rightElement;

            result = binaryNumericOperator;

            return result;
        }

        /// <summary>
        /// Maps the four arithmetic operators to elements; anything else gives null.
        /// </summary>
        protected IElement NumericOperatorTranslator(NumericOperator numericOperator)
        {
            IElement operatorElement = null;

            if (numericOperator == NumericOperator.Plus)
            {
                operatorElement = elementFactory.CreateElement("Addition");

            }
            else if (numericOperator == NumericOperator.Minus)
            {
                operatorElement = elementFactory.CreateElement("Subtraction");
            }
            else if (numericOperator == NumericOperator.Multiply)
            {
                operatorElement = elementFactory.CreateElement("Multiplication");
            }
            else if (numericOperator == NumericOperator.Divide)
            {
                operatorElement = elementFactory.CreateElement("Division");
            }

            return operatorElement;
        }

        /// <summary>
        /// Wraps a numeric literal in the cast currently forced by info, so under a decimal cast
        /// the literal 2 becomes CastToDecimal(2).
        /// </summary>
        protected IElement NumberTranslator(INumber number, TranslationInfo info)
        {
            IStaticNumericElement result = (IStaticNumericElement)elementFactory.CreateElement("StaticNumericElement");
            result.Value = number.Value;

            IElement element = ElementForcedCast(result, info.BaseElementCastInfo);
            return element;
        }
        #endregion

        #region Boolean Expressions
        /// <summary>
        /// Sends binary, comparison, between and function expressions to their translators by
        /// runtime type; unrecognised types give null.
        /// </summary>
        protected IElement BooleanExpressionTranslator(IBooleanExpression booleanExpression)
        {
            IElement element = null;

            if (booleanExpression is IBinaryBoolean)
            {
                element = BinaryBooleanTranslator((IBinaryBoolean)booleanExpression);
            }
            else if (booleanExpression is IComparisonExpression)
            {
                element = ComparisonExpressionTranslator((IComparisonExpression)booleanExpression);
            }
            else if (booleanExpression is IBetweenExpression)
            {
                element = BetweenExpressionTranslator((IBetweenExpression)booleanExpression);
            }
            else if (booleanExpression is IBooleanFunction)
            {
                element = BooleanFunctionTranslator((IBooleanFunction)booleanExpression);
            }

            return element;
        }

        /// <summary>
        /// Parameters[0] says match or not-match, Parameters[1] is the column and Parameters[2] the
        /// text. Contains, BeginsWith and EndsWith, and their negations, get the text unquoted,
        /// leaving any pattern building to those elements. Equals and NotEqual quote it as a string
        /// literal. The column is translated with a fresh TranslationInfo.
        /// </summary>
        protected virtual IElement BooleanFunctionTranslator(IBooleanFunction booleanFunction)
        {
            ISqlColumn column = (ISqlColumn)booleanFunction.Parameters[1];
            bool isMatch = (bool)booleanFunction.Parameters[0];
            string match = booleanFunction.Parameters[2].ToString();

            IElement booleanFunctionElement = null;
            bool useQuat = false;

            if (isMatch)
            {
                if (booleanFunction.Type == BooleanFunctionType.Contains)
                {
                    booleanFunctionElement = elementFactory.CreateElement("Contains");
                }
                else if (booleanFunction.Type == BooleanFunctionType.BeginsWith)
                {
                    booleanFunctionElement = elementFactory.CreateElement("BeginsWith");
                }
                else if (booleanFunction.Type == BooleanFunctionType.EndsWith)
                {
                    booleanFunctionElement = elementFactory.CreateElement("EndsWith");
                }
                else if (booleanFunction.Type == BooleanFunctionType.Equals)
                {
                    booleanFunctionElement = elementFactory.CreateElement("Equal");
                    useQuat = true;
                }
            }
            else
            {
                if (booleanFunction.Type == BooleanFunctionType.Contains)
                {
                    booleanFunctionElement = elementFactory.CreateElement("NotContains");
                }
                else if (booleanFunction.Type == BooleanFunctionType.BeginsWith)
                {
                    booleanFunctionElement = elementFactory.CreateElement("NotBeginsWith");
                }
                else if (booleanFunction.Type == BooleanFunctionType.EndsWith)
                {
                    booleanFunctionElement = elementFactory.CreateElement("NotEndsWith");
                }
                else if (booleanFunction.Type == BooleanFunctionType.Equals)
                {
                    booleanFunctionElement = elementFactory.CreateElement("NotEqual");
                    useQuat = true;
                }
            }

            IElement columnFunction = ColumnTranslator(column, false, new TranslationInfo());
            IStaticStringElement matchResult = (IStaticStringElement)elementFactory.CreateElement("StaticStringElement");
            matchResult.UseQuat = useQuat;
            matchResult.Value = match;

            booleanFunctionElement.Parameters[0].Value = columnFunction;
            booleanFunctionElement.Parameters[1].Value = matchResult;

            return booleanFunctionElement;
        }

        protected IElement BetweenExpressionTranslator(IBetweenExpression betweenExpression)
        {
            // The column and both bounds each get a fresh TranslationInfo, so no forced cast from
            // an enclosing translation applies.
            IElement column = ColumnTranslator(betweenExpression.Column, false, new TranslationInfo());
            IElement lowerBound = ExpressionTranslator(betweenExpression.LowerBound, new TranslationInfo());
            IElement upperBound = ExpressionTranslator(betweenExpression.UpperBound, new TranslationInfo());

            IElement betweenElement = elementFactory.CreateElement("Between");
            betweenElement.Parameters[0].Value = column;
            betweenElement.Parameters[1].Value = lowerBound;
            betweenElement.Parameters[2].Value = upperBound;

            return betweenElement;
        }

        /// <summary>
        /// Turns = NULL into IS NULL and &lt;&gt; NULL into IS NOT NULL on the left column; any
        /// other operator gives null.
        /// </summary>
        protected virtual IElement ColumnNullTranslator(IElement leftColumn, IComparisonExpression comparisonExpression)
        {
            if(comparisonExpression.Operator == ComparisonOperator.EqualTo)
            {
                IElement isNullElement = elementFactory.CreateElement("IsNull");
                isNullElement.Parameters[0].Value = leftColumn;

                return isNullElement;
            }
            else if (comparisonExpression.Operator == ComparisonOperator.NotEqualTo)
            {
                IElement isNotNullElement = elementFactory.CreateElement("IsNotNull");
                isNotNullElement.Parameters[0].Value = leftColumn;

                return isNotNullElement;
            }

            return null;

        }

        /// <summary>
        /// The left side is always a column. The right side is checked in this order: another
        /// column, a string, an int, a decimal. A compared column that is a null constant returns
        /// IS NULL or IS NOT NULL at once. If no kind flag is set, the right operand stays null.
        /// The string goes into a StaticStringElement whose UseQuat is left at its default.
        /// </summary>
        protected IElement ComparisonExpressionTranslator(IComparisonExpression comparisonExpression)
        {
            IElement leftElement = ColumnTranslator(comparisonExpression.LeftColumn, false, new TranslationInfo());
            IElement rightElement = null;

            // Column comparision
            if (comparisonExpression.IsColumnComparison)
            {
                if(comparisonExpression.ComparedColumn.IsConstant && comparisonExpression.ComparedColumn.ConstantValue == null)
                {
                    return ColumnNullTranslator(leftElement, comparisonExpression);
                }
                rightElement = ColumnTranslator(comparisonExpression.ComparedColumn, false, new TranslationInfo());
            }
            //String Comparison
            else if (comparisonExpression.IsStringComparison)
            {
                IStaticStringElement comparedStr = (IStaticStringElement)elementFactory.CreateElement("StaticStringElement");
                comparedStr.Value = comparisonExpression.ComparedString;
                rightElement = comparedStr;
            }
            //Int Comparison
            else if (comparisonExpression.IsIntComparison)
            {
                IStaticNumericElement comparedInt = (IStaticNumericElement)elementFactory.CreateElement("StaticNumericElement");
                comparedInt.Value = comparisonExpression.ComparedInt;
                rightElement = comparedInt;
            }
            //double Comparison
            else if (comparisonExpression.IsDecimalComparison)
            {
                IStaticNumericElement comparedDouble = (IStaticNumericElement)elementFactory.CreateElement("StaticNumericElement");
                comparedDouble.Value = comparisonExpression.ComparedDecimal;
                rightElement = comparedDouble;
            }

            IElement comparisonOperatorElement = ComparisonOperatorTranslator(comparisonExpression.Operator);

            comparisonOperatorElement.Parameters[0].Value = leftElement;
            comparisonOperatorElement.Parameters[1].Value = rightElement;

            return comparisonOperatorElement;
        }

        /// <summary>
        /// Maps the six comparison operators to elements; anything else gives null.
        /// </summary>
        protected IElement ComparisonOperatorTranslator(ComparisonOperator comparisonOperator)
        {
            IElement comparisonOperatorElement = null;
            if (comparisonOperator == ComparisonOperator.EqualTo)
            {
                comparisonOperatorElement = elementFactory.CreateElement("Equal");
            }
            else if (comparisonOperator == ComparisonOperator.GreaterThan)
            {
                comparisonOperatorElement = elementFactory.CreateElement("GreaterThan");
            }
            else if (comparisonOperator == ComparisonOperator.GreaterThanOrEqualTo)
            {
                comparisonOperatorElement = elementFactory.CreateElement("GreaterThanEqual");
            }
            else if (comparisonOperator == ComparisonOperator.LessThan)
            {
                comparisonOperatorElement = elementFactory.CreateElement("LessThan");
            }
            else if (comparisonOperator == ComparisonOperator.LessThanOrEqualTo)
            {
                comparisonOperatorElement = elementFactory.CreateElement("LessThanEqual");
            }
            else if (comparisonOperator == ComparisonOperator.NotEqualTo)
            {
                comparisonOperatorElement = elementFactory.CreateElement("NotEqual");
            }
            return comparisonOperatorElement;
        }

        /// <summary>
        /// Both sides are translated with fresh TranslationInfo objects, and the operator element
        /// gets them as Parameters[0] and [1]; a null side stays null.
        /// </summary>
        protected IElement BinaryBooleanTranslator(IBinaryBoolean binaryBoolean)
        {
            IElement result = null;

            IElement leftElement = null;
            if (binaryBoolean.LExpression != null)
            {
                leftElement = ExpressionTranslator(binaryBoolean.LExpression, new TranslationInfo());
            }

            IElement rightElement = null;
            if (binaryBoolean.RExpression != null)
            {
                rightElement = ExpressionTranslator(binaryBoolean.RExpression, new TranslationInfo());
            }

            IElement binaryBooleanOperator = BooleanOperatorTranslator(binaryBoolean.Operator);
            binaryBooleanOperator.Parameters[0].Value = leftElement;
            binaryBooleanOperator.Parameters[1].Value = rightElement;

            result = binaryBooleanOperator;

            return result;
        }

        /// <summary>
        /// Only And and Or are mapped; anything else gives null.
        /// </summary>
        protected IElement BooleanOperatorTranslator(BooleanOperator booleanOperator)
        {
            IElement booleanOperatorElement = null;

            if (booleanOperator == BooleanOperator.And)
            {
                booleanOperatorElement = elementFactory.CreateElement("And");
            }
            else if (booleanOperator == BooleanOperator.Or)
            {
                booleanOperatorElement = elementFactory.CreateElement("Or");
            }

            return booleanOperatorElement;
        }
        #endregion

        #region Columns
        /// <summary>
        /// Central column translation. When info carries a value map, a column whose Name equals a
        /// mapped column's Name is first replaced by that value's constant, with no cast or
        /// aggregation. Otherwise, a column defined by a numeric expression is translated and
        /// wrapped in date offsets, then a time part, then aggregation. A constant is cast as info
        /// forces and then aggregated, and a plain column goes to ColumnBasicTranslator. The alias
        /// is applied, as a CalculatedColumn declaration, only when useAlias is true and Alias is
        /// set.
        /// </summary>
        protected virtual IElement ColumnTranslator(ISqlColumn sqlColumn, bool useAlias, TranslationInfo info)
        {
            IElement result = null;

            if (info.DataColumnsToValues != null)
            {
                foreach (KeyValuePair<IDataColumn, object> pair in info.DataColumnsToValues)
                {
                    IDataColumn column = pair.Key;
                    object value = pair.Value;
                    // string.Equals compares names case-sensitively, and the first match in the
                    // map's enumeration order wins.
                    if (sqlColumn.Name.Equals(column.Name))
                    {
                        return ColumnConstantTranslator(value);
                    }
                }
            }

        
            if (sqlColumn.NumericExpression != null)
            {
                IElement subExpression = ExpressionTranslator(sqlColumn.NumericExpression, info);

                IElement memberFunction = ColumnMemberFunctionModifiersTranslator(sqlColumn, subExpression);

                IElement timeFunction = ColumnTimeFunctionsTranslator(sqlColumn, memberFunction);

                result = ColumnAggregationTranslator(sqlColumn, timeFunction);
            }
            else if (sqlColumn.IsConstant)
            {
                IElement constantTranslation = ColumnConstantTranslator(sqlColumn.ConstantValue);
                constantTranslation = ElementForcedCast(constantTranslation, info.BaseElementCastInfo);

                result = ColumnAggregationTranslator(sqlColumn, constantTranslation);
            }
            else
            {
                result = ColumnBasicTranslator(sqlColumn, info);
            }

            if (sqlColumn.Alias == null || (sqlColumn.Alias != null && !useAlias))
            {
                return result;
            }

            ICalculatedColumn aliased = (ICalculatedColumn)elementFactory.CreateElement("CalculatedColumn");
            aliased.Value = result;
            aliased.Name = GetElementName(sqlColumn.Alias);
            return aliased.DeclarationColumn();
        }

        /// <summary>
        /// Builds a Column with the cleaned name in Tags[0] and, if TableName is set, a qualifying
        /// Table element in Parameters[1]. The wrappers are then applied innermost first: forced
        /// cast, date offsets, time part, aggregation. Example: a Years column D with Sum under a
        /// decimal cast gives Sum(Year(CastToDecimal(D))).
        /// </summary>
        protected virtual IElement ColumnBasicTranslator(ISqlColumn sqlColumn, TranslationInfo info)
        {
            IElement result = elementFactory.CreateElement("Column");
            result.Tags[0].Value = GetElementName(sqlColumn.Name);
            if (sqlColumn.TableName != null)
            {
                IElement tableNameTranslated = elementFactory.CreateElement("Table");
                tableNameTranslated.Tags[0].Value = GetElementName(sqlColumn.TableName);
                result.Parameters[1].Value = tableNameTranslated;
            }

            result = ElementForcedCast(result, info.BaseElementCastInfo);

            result = ColumnMemberFunctionModifiersTranslator(sqlColumn, result);

            result = ColumnTimeFunctionsTranslator(sqlColumn, result);

            result = ColumnAggregationTranslator(sqlColumn, result);

            return result;
        }

        /// <summary>
        /// Decimal and Double casts wrap the element; any other cast value returns it unchanged.
        /// </summary>
        protected virtual IElement ElementForcedCast(IElement resultColumn, BaseColumnCastInfo baseColumnCastInfo)
        {

            if (baseColumnCastInfo.BaseElementCast == BaseColumnCast.Decimal)
            {
                IElement castToDecimalElement = elementFactory.CreateElement("CastToDecimal");
                castToDecimalElement.Parameters[0].Value = resultColumn;
                return castToDecimalElement;
            }
            if (baseColumnCastInfo.BaseElementCast == BaseColumnCast.Double)
            {
                IElement castToDoubleElement = elementFactory.CreateElement("CastToDouble");
                castToDoubleElement.Parameters[0].Value = resultColumn;
                return castToDoubleElement;
            }

            return resultColumn;
        }

        /// <summary>
        /// Null becomes a bare NULL, and int, double and StaticNumber become numbers. DateTime uses
        /// GetDateTimeValue, which already adds quotes, so UseQuat is off. Everything else,
        /// including long, short and decimal, becomes a string element from ToString with default
        /// quoting.
        /// </summary>
        protected virtual IElement ColumnConstantTranslator(object constantValue)
        {
            IElement constantValueElement = null;
            if (constantValue == null)
            {
                IStaticStringElement staticString = (IStaticStringElement)elementFactory.CreateElement("StaticStringElement");
                staticString.UseQuat = false;
                staticString.Value = "NULL";
                constantValueElement = staticString;
            }
            else if (constantValue is int)
            {
                IStaticNumericElement staticNumber = (IStaticNumericElement)elementFactory.CreateElement("StaticNumericElement");
                staticNumber.Value = (int)constantValue;
                constantValueElement = staticNumber;
            }
            else if (constantValue is double)
            {
                IStaticNumericElement staticNumber = (IStaticNumericElement)elementFactory.CreateElement("StaticNumericElement");
                staticNumber.Value = (double)constantValue;
                constantValueElement = staticNumber;
            }
            else if (constantValue is StaticNumber)
            {
                IStaticNumericElement staticNumber = (IStaticNumericElement)elementFactory.CreateElement("StaticNumericElement");
                double valueStaticNumber = (double)(StaticNumber)constantValue;
                staticNumber.Value = valueStaticNumber;
                constantValueElement = staticNumber;
            }
            else if (constantValue is DateTime)
            {
                IStaticStringElement staticString = (IStaticStringElement)elementFactory.CreateElement("StaticStringElement");    
                staticString.UseQuat = false;
                staticString.Value = GetDateTimeValue((DateTime)constantValue);
                constantValueElement = staticString;
            }
            else
            {
                IStaticStringElement staticString = (IStaticStringElement)elementFactory.CreateElement("StaticStringElement");
                staticString.Value = constantValue.ToString();
                constantValueElement = staticString;
            }

            return constantValueElement;
        }

        
        /// <summary>
        /// Wraps the element in the function for the column's time part (year, quarter, month, day,
        /// hour, minute, second, day of week or week); other column types are returned unchanged.
        /// </summary>
        protected IElement ColumnTimeFunctionsTranslator(ISqlColumn sqlColumn, IElement resultColumn)
        {
            if(sqlColumn.Type == ColumnType.Years)
            {
                IElement yearElement = elementFactory.CreateElement("Year");
                yearElement.Parameters[0].Value = resultColumn;
                return yearElement;
            }
            else if (sqlColumn.Type == ColumnType.Quarters)
            {
                IElement quarterElement = elementFactory.CreateElement("Quarter");
                quarterElement.Parameters[0].Value = resultColumn;
                return quarterElement;
            }
            else if (sqlColumn.Type == ColumnType.Months)
            {
                IElement monthElement = elementFactory.CreateElement("Month");
                monthElement.Parameters[0].Value = resultColumn;
                return monthElement;
            }
            else if (sqlColumn.Type == ColumnType.Days)
            {
                IElement dayElement = elementFactory.CreateElement("Day");
                dayElement.Parameters[0].Value = resultColumn;
                return dayElement;

            }
            else if (sqlColumn.Type == ColumnType.Hours)
            {
                IElement hourElement = elementFactory.CreateElement("Hour");
                hourElement.Parameters[0].Value = resultColumn;
                return hourElement;

            }
            else if (sqlColumn.Type == ColumnType.Minutes)
            {
                IElement minuteElement = elementFactory.CreateElement("Minute");
                minuteElement.Parameters[0].Value = resultColumn;
                return minuteElement;
            }
            else if (sqlColumn.Type == ColumnType.Seconds)
            {
                IElement secondElement = elementFactory.CreateElement("Second");
                secondElement.Parameters[0].Value = resultColumn;
                return secondElement;
            }
            else if (sqlColumn.Type == ColumnType.DaysOfWeek)
            {
                IElement dayOfWeekElement = elementFactory.CreateElement("DaysOfWeek");
                dayOfWeekElement.Parameters[0].Value = resultColumn;
                return dayOfWeekElement;
            }
            else if (sqlColumn.Type == ColumnType.Weeks)
            {
                IElement weekElement = elementFactory.CreateElement("Week");
                weekElement.Parameters[0].Value = resultColumn;
                return weekElement;
            }
            return resultColumn;
        }

        protected IElement ColumnMemberFunctionModifiersTranslator(ISqlColumn sqlColumn, IElement column)
        {
            // Applies each date/time modifier in list order, each wrapping the result of the one
            // before, so the last modifier ends up outermost. Each step uses its own ParamDistance
            // and ParamLevel; with no modifiers the column is returned as it is.
            List<DateTimeModifier> modifiers = sqlColumn.DateTimeModifiers;
            
            if (modifiers.Count == 0)
            {
                return column;
            }

            ILevel currentLevel = sqlColumn.Level;

            for (int i = 0; i < modifiers.Count; i++)
            {
                int distance = 0;

                DateTimeModifier dateTimeModifier = modifiers[i];

                distance += dateTimeModifier.ParamDistance;

                currentLevel = dateTimeModifier.ParamLevel;

                column = MemberFunctionTranslator(currentLevel, distance, column);
            }
            return column;
        }

        /// <summary>
        /// The offset distance goes into Parameters[0] as a number and the column into
        /// Parameters[1], and the level picks the add function from years down to minutes. Example:
        /// a Time_Months level with distance -1 gives DateTimeAddMonth(-1, column).
        /// </summary>
        protected virtual IElement MemberFunctionTranslator(ILevel modifierLevel, int distance, IElement column)
        {
            IElement memberFunction = null;
            IStaticNumericElement paramNumber = (IStaticNumericElement)elementFactory.CreateElement("StaticNumericElement");
            paramNumber.Value = distance;

            if (modifierLevel.LevelType == LevelTypes.Time_Years)
            {
                memberFunction = elementFactory.CreateElement("DateTimeAddYear");
            }
            else if (modifierLevel.LevelType == LevelTypes.Time_Quarters)
            {
                memberFunction = elementFactory.CreateElement("DateTimeAddQuarter");
            }
            else if (modifierLevel.LevelType == LevelTypes.Time_Months)
            {
                memberFunction = elementFactory.CreateElement("DateTimeAddMonth");
            }
            else if (modifierLevel.LevelType == LevelTypes.Time_Days)
            {
                memberFunction = elementFactory.CreateElement("DateTimeAddDay");
            }
            else if (modifierLevel.LevelType == LevelTypes.Time_Hours)
            {
                memberFunction = elementFactory.CreateElement("DateTimeAddHour");
            }
            else if (modifierLevel.LevelType == LevelTypes.Time_Minutes)
            {
                memberFunction = elementFactory.CreateElement("DateTimeAddMinute");
            }
            memberFunction.Parameters[0].Value = paramNumber;
            memberFunction.Parameters[1].Value = column;

            return memberFunction;
        }

        /// <summary>
        /// Wraps the element in the aggregate for the column's Aggregation; None and unmatched
        /// values return it unchanged. Avg alone first casts its argument to decimal, so the
        /// average is taken over decimal values.
        /// </summary>
        protected virtual IElement ColumnAggregationTranslator(ISqlColumn sqlColumn, IElement column)
        {
            if (sqlColumn.Aggregation != ColumnAggregation.None)
            {
                if (sqlColumn.Aggregation == ColumnAggregation.Sum)
                {
                    IElement sum = elementFactory.CreateElement("Sum");
                    sum.Parameters[0].Value = column;
                    return sum;
                }
                else if (sqlColumn.Aggregation == ColumnAggregation.Avg)
                {
                    IElement castToDecimal = elementFactory.CreateElement("CastToDecimal");
                    castToDecimal.Parameters[0].Value = column;
                    IElement avg = elementFactory.CreateElement("Average");
                    avg.Parameters[0].Value = castToDecimal;
                    return avg;
                }
                else if (sqlColumn.Aggregation == ColumnAggregation.Max)
                {
                    IElement max = elementFactory.CreateElement("Maximum");
                    max.Parameters[0].Value = column;
                    return max;
                }
                else if (sqlColumn.Aggregation == ColumnAggregation.Min)
                {
                    IElement min = elementFactory.CreateElement("Minimum");
                    min.Parameters[0].Value = column;
                    return min;
                }
                else if (sqlColumn.Aggregation == ColumnAggregation.Count)
                {
                    IElement count = elementFactory.CreateElement("Count");
                    count.Parameters[0].Value = column;
                    return count;
                }
                else if (sqlColumn.Aggregation == ColumnAggregation.DistinctCount)
                {
                    IElement countDistinct = elementFactory.CreateElement("DistinctCount");
                    countDistinct.Parameters[0].Value = column;
                    return countDistinct;
                }
            }

            return column;

        }

        /// <summary>
        /// Unless enforcement is disabled, strips every [, ], ( and ) from the name; "[Sales
        /// (net)]" becomes "Sales net". A null name throws at Replace, but with enforcement
        /// disabled it is returned as null.
        /// </summary>
        protected virtual string GetElementName(string name)
        {
            if (NameingConventionEnforcmentDisabled)
                return name;
            name = name.Replace("[", string.Empty);
            name = name.Replace("]", string.Empty);
            name = name.Replace("(", string.Empty);
            name = name.Replace(")", string.Empty);

            return name;
        }


        #endregion
        #endregion
    }
}
