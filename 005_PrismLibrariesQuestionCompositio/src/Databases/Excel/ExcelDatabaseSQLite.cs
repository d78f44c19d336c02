/*
 * Presents an Excel workbook file as a set of tables for a database derived from SQLiteDatabase.
 * Each worksheet's used range, and each named range that refers to cells, becomes a table whose
 * first row gives column aliases and whose later rows are data. Every public entry point loads the
 * workbook into the shared workbook field, resolves a table name into the shared range field, and
 * derives a schema by probing column types through Excel2003Range. A finally block then closes the
 * workbook and deletes any temporary copy, so each call rereads the file from disk. A
 * password-protected file is first re-saved without its password through Excel automation, and
 * that copy is what gets loaded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel;
using Prism.Libraries.QuestionComposition.Databases.SQLite;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using Prism.Runtime.Common.Office.Excel;
using Prism.Runtime.Common.Office.Excel.Automation;
namespace Prism.Libraries.QuestionComposition.Databases.Excel
{
    public class ExcelDatabaseSQLite : SQLiteDatabase
    {
        /// <summary>
        /// tempFileName is set only while an unprotected copy of a password-protected file exists;
        /// DeleteTempFile removes the copy and clears the field.
        /// </summary>
        private string fileName, filePassword,tempFileName;
        /// <summary>
        /// Loaded by SetWorkbook and released by ResetFields; null means no workbook is open, and
        /// the next SetWorkbook call reloads the file.
        /// </summary>
        private SpreadsheetGear.IWorkbook workbook = null;
        /// <summary>
        /// The region currently treated as a table. SetRange or one of its helpers sets it, and
        /// GetSchema and GetRawTable read it with row 0 as the header row, so it must be set before
        /// either of them runs.
        /// </summary>
        private SpreadsheetGear.IRange range = null;
        private const string PROVIDER = "Microsoft Excel";
        /// <summary>
        /// Opens the protected file through automation, saves an unprotected copy to a temporary
        /// path, then loads that copy with SpreadsheetGear. The path is kept in tempFileName so
        /// that ResetFields can delete the copy later.
        /// </summary>
        private SpreadsheetGear.IWorkbook GetPasswordProtectedWorkbookUsingAutomation(string fileName,string password)
        {
            using (ExcelApplication excelApplication = new ExcelApplication())
            {
                using (ExcelWorkbook excelWorkbook = excelApplication.OpenWorkbook(fileName,password))
                {
                    // GetTempFileName creates an empty file at the path it returns; deleting it
                    // leaves the path free for SaveWithoutPassword to write to.
                    tempFileName = System.IO.Path.GetTempFileName();
                    System.IO.File.Delete(tempFileName);
                    excelWorkbook.SaveWithoutPassword(tempFileName);
                    excelWorkbook.Close();

                }
            }
            // Both using blocks end, and the automation workbook is closed, before SpreadsheetGear
            // reads the copy.
            return SpreadsheetGear.Factory.GetWorkbook(tempFileName,CultureInfo.CurrentCulture);
        }
        /// <summary>
        /// The comparison is exact and case-sensitive. The caller must already have loaded
        /// workbook.
        /// </summary>
        private bool WorksheetExists(string name)
        {
            for (int i = 0; i < workbook.Worksheets.Count; i++)
            {
                SpreadsheetGear.IWorksheet sheet = workbook.Worksheets[i];
                if (sheet.Name == name) return true;
            }
            return false;
        }
        private bool NamedRangeExists(string name)
        {
            for (int i = 0; i < workbook.Names.Count; i++)
            {
                SpreadsheetGear.IName namedRange = workbook.Names[i];
                if (namedRange.Name == name) return true;
            }
            return false;
        }
        /// <summary>
        /// The file loads only while workbook is null. A null password loads it directly, and any
        /// other value goes through automation. The recalculation makes formula cells report
        /// current results before any value or text is read.
        /// </summary>
        private void SetWorkbook()
        {
            if (workbook == null)
            {
                if (filePassword == null)
                {
                    workbook = SpreadsheetGear.Factory.GetWorkbook(fileName, CultureInfo.CurrentCulture);
                }
                else
                {
                    workbook = GetPasswordProtectedWorkbookUsingAutomation(fileName,filePassword);
                }
                workbook.WorkbookSet.Calculate();
            }
        }
        /// <summary>
        /// A '$' always means sheet plus range, so a sheet whose name contains '$' can only be
        /// reached that way. A name that is not a sheet is looked up as a named range; if no name
        /// matches, range stays null and MissingTableException is thrown.
        /// </summary>
        private void SetRange(string rangeString)
        {
            //There are three possibilities
            // 1) worksheetName$Range - in case of a IRange and a specific worksheet
            // 2) worksheetName - in case of a worksheet
            // 3) rangeName - in case this string does not exist as either a worksheet or a range
            int pos = rangeString.IndexOf('$');
            string worksheetName = null;
            // The string is split at the first '$'. For example, "Sheet1$A1:C10" gives worksheet
            // "Sheet1" and address "A1:C10".
            if (pos > -1)
            {
                worksheetName = rangeString.Substring(0, pos);
                SetStaticRange(worksheetName, rangeString.Substring(pos + 1, rangeString.Length - pos - 1));
            }
            else {
                // Worksheet names are checked before named ranges, so a named range that shares a
                // worksheet's name is never reached through this branch.
                if (WorksheetExists(rangeString)) {
                    worksheetName = rangeString;
                    SetWorksheetUsedRange(worksheetName);
                }
                else {
                    SetNamedRangeRefersToRange(rangeString);
                }
            }
            if (range == null)
            {
                throw new MissingTableException(new Exception("Sheet/Name '" + rangeString + "' not found."));
            }
        }

        /// <summary>
        /// The whole used range is taken, including the header row.
        /// </summary>
        private void SetWorksheetUsedRange(string worksheetName)
        {
            SetWorkbook();
            range = workbook.Worksheets[worksheetName].UsedRange;
        }
        /// <summary>
        /// range is cleared first, so an unmatched name leaves it null for SetRange's check. If
        /// names repeat, the last match wins.
        /// </summary>
        private void SetNamedRangeRefersToRange(string namedRange)
        {
            SetWorkbook();
            range = null;
            for (int i = 0; i < workbook.Names.Count; i++)
            {
                if (workbook.Names[i].Name == namedRange)
                {
                    range = workbook.Names[i].RefersToRange;
                }
            }
        }
        /// <summary>
        /// The four arguments are the rectangle's first row, first column, last row and last
        /// column, each reduced by one. For example, Top=2, Height=3 covers rows 2..4 and passes 1
        /// and 3.
        /// </summary>
        private void SetStaticRange(string worksheetName, string range)
        {
            SetWorkbook();
            ExcelRectangle rect = Prism.Runtime.Common.Office.Excel.ExcelAssistant.ConvertExcelRangeToRectangle(range);
            this.range = workbook.Worksheets[worksheetName].Range[rect.Top - 1, rect.Left - 1, rect.Top + rect.Height - 2, rect.Left + rect.Width - 2];
        }
        /// <summary>
        /// Any failure to delete is swallowed, and the field is cleared either way, so a repeated
        /// call does nothing.
        /// </summary>
        private void DeleteTempFile()
        {
            try
            {
                if (tempFileName != null)
                {
                    System.IO.File.Delete(tempFileName);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                tempFileName = null;
            }
        }
        /// <summary>
        /// Closes the workbook, then removes the temporary copy. Afterwards SetWorkbook loads the
        /// file again from scratch.
        /// </summary>
        private void ResetFields()
        {
            range = null;
            if (workbook != null)
            {
                workbook.Close();
                workbook = null;
            }
            DeleteTempFile();
        }
        /// <summary>
        /// Builds the schema for the current range. Each column's name is the letter of its sheet
        /// column, its alias is the header text, and its type comes from the probes. Both
        /// timestamps come from the file. When withColumns is false, the header and the probes are
        /// still read, but no columns are added.
        /// </summary>
        private TableSchema GetSchema(string tableName, bool withColumns)
        {
            if (tableName == null)
            {
                throw new ArgumentNullException("tableName");
            }
            const int sampleRowCount = 10000;
            int i;
            int columnCount = range.ColumnCount;
            string[] defaultColumnName = new string[columnCount];
            for (i = 0; i < defaultColumnName.Length; i++)
            {
                // The sheet column of the header cell is used, so a range that starts in column C
                // names its first column "C", not "A".
                defaultColumnName[i] = GetExcelColumnName(range[0, i].Column);
            }
            string[] columnName = new string[columnCount];
            for (i = 0; i < columnCount; i++)
            {
                // Some column types may not allow us to call .Text
                string text;
                try
                {
                    text = range[0, i].Text;
                }
                catch
                {
                    text = null;
                }
                // A blank or unreadable header falls back to the letter name, so the alias and the
                // name are then the same.
                if ((text == null) || (text == string.Empty))
                {
                    columnName[i] = defaultColumnName[i];
                }
                else
                {
                    columnName[i] = text;
                }
            }
            bool[] hasStrings = new bool[columnCount];
            bool[] hasDoubles = new bool[columnCount];
            bool[] hasInts = new bool[columnCount];
            bool[] hasNulls = new bool[columnCount];
            bool[] hasDateTime = new bool[columnCount];
            for (i = 0; i < columnCount; i++)
            {
                // Each probe decides from the first non-blank cell below the header, so a single
                // row settles the column's type.
                GetExcelColumnDataType(i, 1, sampleRowCount, out hasStrings[i], out hasDoubles[i], out hasInts[i], out hasNulls[i], out hasDateTime[i]);
                // This is a column with all blanks (discard entire columnn from
                // being a candidate for an Int field)
                if (hasNulls[i] && (!hasStrings[i]) && (!hasDoubles[i]) && (!hasInts[i]) && !hasDateTime[i])
                {
                    GetExcelColumnDataType(i, 1, int.MaxValue, out hasStrings[i], out hasDoubles[i], out hasInts[i], out hasNulls[i], out hasDateTime[i]);
                }
            }
            // Every table gets the file's timestamps, and a missing file gives DateTime.MinValue.
            DateTime lastModified = TableLastModified(fileName);
            DateTime creationTime;
            if (System.IO.File.Exists(fileName))
            {
                creationTime = System.IO.File.GetCreationTime(fileName);
            }
            else
            {
                creationTime = DateTime.MinValue;
            }
            TableSchema tableSchema = new TableSchema(ProviderName, DatabaseName, tableName, lastModified, creationTime, string.Empty, null);
            if (withColumns)
            {
                for (i = 0; i < columnCount; i++)
                {
                    string colName = defaultColumnName[i];
                    string alias = columnName[i];
                    // Branches run in this order: date, then no type detected (hasNulls is true
                    // only when the other four are false), then string, then numeric. A first
                    // value of 3.0 in a formatted cell reports both ints and doubles and becomes
                    // Decimal; BigInt is chosen only when IsInteger holds and IsDouble does not.
                    if (hasDateTime[i])
                    {
                        DataColumn dataColumn = new DataColumn(colName, alias, System.Data.SqlDbType.DateTime, 8);
                        tableSchema.DataColumns.Add(dataColumn);
                    }
                    else if (hasNulls[i] && (!hasStrings[i]) && (!hasInts[i]) && (!hasDoubles[i]))
                    {
                        // A column whose type was not detected becomes NChar of length 1.
                        int maxLength = 1;
                        DataColumn dataColumn = new DataColumn(colName, alias, System.Data.SqlDbType.NChar, maxLength);
                        tableSchema.DataColumns.Add(dataColumn);
                    }
                    else if (hasStrings[i])
                    {
                        // The width is the longest display text from row 1 onward. For example,
                        // cells "ab" and "abcde" give 5. When Text throws, the string form of
                        // Value is measured instead, and null cells are skipped.
                        int maxLength = 0;
                        for (int j = 1; j < range.RowCount; j++)
                        {
                            SpreadsheetGear.IRange cell = range[j, i];
                            object value = cell.Value;
                            string val;
                            try
                            {
                                val = cell.Text;
                            }
                            catch
                            {
                                if (value == null)
                                {
                                    val = null;
                                }
                                else
                                {
                                    val = value.ToString();
                                }
                            }
                            if (val != null)
                            {
                                maxLength = Math.Max(maxLength, val.Length);
                            }
                        }
                        DataColumn dataColumn = new DataColumn(colName, alias, System.Data.SqlDbType.NChar, maxLength);
                        tableSchema.DataColumns.Add(dataColumn);
                    }
                    else
                    {
                        DataColumn dataColumn;
                        if (hasDoubles[i])
                        {
                            // Precision 15 and scale 5 allow up to 15 digits in total, 5 of them
                            // after the point.
                            dataColumn = new DataColumn(colName, alias, System.Data.SqlDbType.Decimal, DECIMAL_PRECISION, DECIMAL_SCALE);
                        }
                        else
                        {
                            dataColumn = new DataColumn(colName, alias, System.Data.SqlDbType.BigInt, 8);
                        }
                        tableSchema.DataColumns.Add(dataColumn);
                    }
                }
            }
            return tableSchema;
        }
        /// <summary>
        /// Turns a zero-based column index into letters. The increment and the decrement at the top
        /// of each pass make the digits run from A to Z with no zero digit: 0 gives "A", 25 gives
        /// "Z", 26 gives "AA", and 27 gives "AB".
        /// </summary>
        private string GetExcelColumnName(int column)
        {
            column++;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            do
            {
                column--;
                byte rem = (byte)(column % 26);
                char letter = (char)(rem + 0x41);
                sb.Insert(0, letter);
                column = column / 26;
            } while (column != 0);
            return sb.ToString();
        }
        private void GetExcelColumnDataType(
            int column, 
            int startRow, 
            int rowCount, 
            out bool hasStrings, 
            out bool hasDoubles, 
            out bool hasInts, 
            out bool hasNulls, 
            out bool hasDateTime)
        {
            hasStrings = false;
            hasDoubles = false;
            hasInts = false;
            hasNulls = false;
            hasDateTime = false;
            // The probes read the whole shared range from its second row onward (or its only row),
            // whatever arguments come in.
            Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.Excel2003.Excel2003Range irgRange = new Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel.Excel2003.Excel2003Range(range);
            hasStrings = irgRange.IsString(column);
            hasDoubles = irgRange.IsDouble(column);
            hasInts = irgRange.IsInteger(column);
            hasDateTime = irgRange.IsDateTime(column);
            // hasNulls means that no probe matched, not that the column contains blanks.
            hasNulls = ((!hasStrings) && (!hasDoubles) && (!hasInts) && (!hasDateTime));
        }
        internal override IExceptionProvider GetExceptionProvider() {
            return new ExcelExceptionProvider();
        }

        /// <summary>
        /// Loads the workbook, resolves the table name, builds the schema, and then copies each row
        /// after the header into an object array in column order.
        /// </summary>
        public override Prism.Libraries.QuestionComposition.Databases.Table GetRawTable(string tableName)
        {
            try
            {
                // The workbook must be loaded before SetRange, because WorksheetExists reads it
                // without loading it.
                SetWorkbook();
                SetRange(tableName);
                TableSchema tableSchema = GetSchema(tableName, true);
                Prism.Libraries.QuestionComposition.Databases.Table table = new Prism.Libraries.QuestionComposition.Databases.Table(tableSchema);
                int rowCount = range.RowCount;
                int columns = range.ColumnCount;
                for (int rowIndex = 1; rowIndex < rowCount; rowIndex++)
                {
                    object[] row = new object[columns];
                    for (int column = 0; column < columns; column++)
                    {
                        SpreadsheetGear.IRange cell = range[rowIndex, column];
                        object val = cell.Value;

                        // A string with leading whitespace that trims to nothing counts as blank.
                        // Any other string keeps its original value here.
                        if (val is string)
                        {
                            string str = val as string;
                            if (str.Length > 0 && char.IsWhiteSpace(str[0]))
                            {
                                str = str.Trim();
                                if (str.Equals(string.Empty))
                                {
                                    val = null;
                                }
                            }
                        }
                        string display;
                        try
                        {
                            display = cell.Text;
                        }
                        catch
                        {
                            display = null;
                        }
                        // Blanks become DBNull, and strings take their display text when it can be
                        // read. Error values become null rather than DBNull. Numbers, booleans and
                        // other values pass through unchanged.
                        if (val == null)
                        {
                            row[column] = DBNull.Value;
                        }
                        else if ((val is string) && (display != null))
                        {
                            row[column] = display;
                        }

                        else if (val is SpreadsheetGear.ValueError)
                        {
                            row[column] = null;
                        }
                        else
                        {
                            row[column] = val;
                        }
                    }
                    table.DataRows.Add(row);
                }
                return table;
            }
            finally
            {
                // Runs whether or not the read succeeded, so the workbook is closed and any
                // temporary copy is deleted after every call.
                ResetFields();
            }
        }

        /// <summary>
        /// Takes the same path as GetRawTable but stops after the schema.
        /// </summary>
        protected override TableSchema GetRawTableSchema(string tableName)
        {
            try
            {
                SetWorkbook();
                SetRange(tableName);
                return GetSchema(tableName, true);
            }
            finally
            {
                ResetFields();
            }
        }
        protected override TableSchema GetTableSchema2(string tableName) {
            return GetRawTableSchema(tableName);
        }
        /// <summary>
        /// Lists named ranges that refer to cells first, then every worksheet's used range. Each
        /// schema is tagged under RangeSource with its kind, and the workbook is released when the
        /// listing ends.
        /// </summary>
        protected override List<TableSchema> GetAllRawTables(bool fetchColumns,bool fetchIndexes)
        {
            SetWorkbook();
            try
            {
                List<TableSchema> list = new List<TableSchema>();
                for (int i = 0; i < workbook.Names.Count; i++)
                {
                    SpreadsheetGear.IName namedRange = workbook.Names[i];
                    // A name whose reference is not a cell range is skipped.
                    if (namedRange.RefersToRange != null)
                    {
                        SetNamedRangeRefersToRange(namedRange.Name);
                        TableSchema tableSchema = GetSchema(namedRange.Name, fetchColumns);
                        tableSchema.Properties.Add(PROPERTY_RANGETYPE, PROPERTYV_NAMED_RANGE);
                        list.Add(tableSchema);
                    }
                }
                for (int i = 0; i < workbook.Worksheets.Count; i++)
                {
                    SpreadsheetGear.IWorksheet sheet = workbook.Worksheets[i];
                    // Every worksheet is listed, even one that a named range already covers.
                    SetWorksheetUsedRange(sheet.Name);
                    TableSchema tableSchema = GetSchema(sheet.Name, fetchColumns);
                    tableSchema.Properties.Add(PROPERTY_RANGETYPE, PROPERTYV_WORKSHEET);
                    list.Add(tableSchema);
                }
                return list;
            }
            finally
            {
                ResetFields();
            }
        }
        private const string PROPERTY_RANGETYPE = "RangeSource";
        private const string PROPERTYV_NAMED_RANGE = "Named Cell Range";
        private const string PROPERTYV_WORKSHEET = "Worksheet";
        private const int SAMPLE_ROW_COUNT = 10000;
        /// <summary>
        /// Inherited by derived classes; GetSchema uses these two for every decimal column.
        /// </summary>
        protected const byte DECIMAL_PRECISION = 15;
        protected const byte DECIMAL_SCALE = 5;

        /// <summary>
        /// Null and DBNull succeed with DateTime.MinValue. DateTime values pass through. Numbers
        /// are read as OLE Automation dates, and strings are parsed with the given culture.
        /// Anything else fails.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToDateTime(object value, CultureInfo culture, out DateTime newValue)
        {
            newValue = DateTime.MinValue;
            if (value == null || value == DBNull.Value)
            {
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
            if (value is DateTime)
            {
                newValue = (DateTime)value;
                return AnalyticDatabase.DataTypeCastResult.Success;
            }

            // Wasn't sure since we have both invariant and current culture.
            // I thought it might be safer to default to current culture if
            // they weren't passed one.
            if (culture == null)
            {
                culture = CultureInfo.CurrentCulture;
            }
            // Since MS Excel stores DateTimes as double
            if (value is double)
            {
                try
                {
                    double dVal = (double)value;
                    newValue = DateTime.FromOADate(dVal);
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                catch
                { }
            }
            // Since MS Excel stores DateTimes as double
            if (value is decimal)
            {
                try
                {
                    decimal dVal = (decimal)value;
                    newValue = DateTime.FromOADate((double)dVal);
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                catch
                { }
            }

            // From my understanding of things...this is important since
            // the PRISM variable hosting is going to pass in a string...
            if ((value is string) &&
                (DateTime.TryParse((string)value, culture, DateTimeStyles.None, out newValue)))
            {
                return AnalyticDatabase.DataTypeCastResult.Success;
            }

            return AnalyticDatabase.DataTypeCastResult.Failure;
        }

        /// <summary>
        /// fileName is required. A null filePassword means the file is opened directly, without
        /// automation. The workbook is loaded only on first use.
        /// </summary>
        public ExcelDatabaseSQLite(string fileName,string filePassword) : base (Prism.Libraries.QuestionComposition.Databases.LocalData.PrismDatabase.Server, Prism.Libraries.QuestionComposition.Databases.LocalData.PrismDatabase.Database, Prism.Libraries.QuestionComposition.Databases.LocalData.PrismDatabase.UserName, Prism.Libraries.QuestionComposition.Databases.LocalData.PrismDatabase.Password)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }
            this.fileName = fileName;
            this.filePassword = filePassword;
            this.workbook = null;
        }

        /// <summary>
        /// The table name plays no part: every table reports the file's last write time, or
        /// DateTime.MinValue when the file does not exist.
        /// </summary>
        public override DateTime TableLastModified(string tableName)
        {
            if (System.IO.File.Exists(fileName))
            {
                return System.IO.File.GetLastWriteTime(fileName);
            }
            else
            {
                return DateTime.MinValue;
            }
        }
        public override string ProviderName
        {
            get
            {
                return PROVIDER;
            }
        }
    }
}
