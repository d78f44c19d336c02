/*
 * Presents a queue of AdWords reports, one per client email, as one forward-only IDataReader whose
 * rows are the comma-separated lines of each report in turn. Before a report is dequeued, it is
 * fetched synchronously into memory unless it already reports DataFetched. After the dequeue, the
 * new head of the queue is started asynchronously into a file stream, so the next client's data
 * can download while the current one is read. Read parses one line into the shared values array,
 * converting Money and Date fields, and moves to the next report when the current one runs out.
 * Values can be read only by name or by ordinal; typed getters throw NotSupportedException.
 */
using System.Data;
using System.IO;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
namespace Prism.Libraries.QuestionComposition.Databases.Google.Adwords {
    public class AdwordsDataReader : IDataReader, IDataRecord {
        
        const string NODE_REPORT = "report";
        const string NODE_TABLE = "table";
        const string NODE_COLUMNS = "columns";
        const string NODE_COLUMN = "column";
        const string NODE_ROWS = "rows";
        const string NODE_ROW = "row";
        const string ATTR_COLUMNNAME = "name";
        /// <summary>
        /// Maps each lower-cased field name to its index in xfields, so name lookups ignore case.
        /// Null fields and null names are skipped, and when two names collide the later index wins.
        /// </summary>
        Dictionary<string, int> columnOrdinals;
        Dictionary<string, string> columnNameMapper;

        XmlFieldCollection xfields = null;
        ConcurrentQueue<AdwordsAsyncReport> awReportsQueueBuffer;
        AdwordsAsyncReport currentAdwordsAsyncReport;
        /// <summary>
        /// Holds one slot per field and is reused for every row. Setting it to null is what marks
        /// the reader closed.
        /// </summary>
        object[] values = null;
        string[] clientEmails = null;
        /// <summary>
        /// Index of the next line in ReportContents for an in-memory report. It goes back to 0
        /// whenever the reader moves to another report.
        /// </summary>
        int currentPathOrdinal;

        /// <summary>
        /// All three arguments must be non-null and non-empty, and the queue must hold exactly one
        /// report per email; otherwise an ArgumentNullException or ArgumentException is thrown. The
        /// constructor ends by dequeuing the first report, so a current report is set before the
        /// first Read.
        /// </summary>
        internal AdwordsDataReader(ConcurrentQueue<AdwordsAsyncReport> awReportsQueueBuffer, string[] clientEmails, XmlFieldCollection xfields) {
            if (awReportsQueueBuffer == null) {
                throw new ArgumentNullException("paths");
            }
            if (xfields == null) {
                throw new ArgumentNullException("xfields");
            }
            if (clientEmails == null) {
                throw new ArgumentNullException("clientEmails");
            }
            if (awReportsQueueBuffer.Count == 0) {
                throw new ArgumentException("paths.Length == 0");
            }
            if (clientEmails.Length == 0) {
                throw new ArgumentException("clientEmails.Length == 0");
            }
            if (xfields.Count == 0) {
                throw new ArgumentException("xfields.Count == 0");
            }
            if (awReportsQueueBuffer.Count != clientEmails.Length) {
                throw new ArgumentException("paths and client emails must contains the same number of elements.");
            }
            this.xfields = xfields;
            this.awReportsQueueBuffer = awReportsQueueBuffer;
            this.clientEmails = clientEmails;
            this.values = new object[this.xfields.Count];
            this.columnOrdinals = new Dictionary<string, int>();
            for (int i = 0; i < this.xfields.Count; i++) {
                if (this.xfields[i] != null && this.xfields[i].Name != null)
                    this.columnOrdinals[this.xfields[i].Name.ToLower()] = i;
            }
            this.currentPathOrdinal = 0;
            DequeueNewReports();

        }

        /// <summary>
        /// This function keep the next report awaiting in queue
        /// </summary>
        /// <param name="Sync">able to switch tp full sync operation</param>
        private void FetchData(bool Sync)
        {
            // Only the head of the queue is touched, which is the report after the current one,
            // and only while it has not fetched. The synchronous path keeps rows in memory and the
            // asynchronous path writes to a file stream. An empty queue does nothing.
            if (awReportsQueueBuffer.IsEmpty)
                return;
            if (!awReportsQueueBuffer.First().DataFetched)
            {
                if (Sync)
                    awReportsQueueBuffer.First().FetchDataSync(ReportStorageType.InMemory);
                else
                    awReportsQueueBuffer.First().FetchDataASync(ReportStorageType.FileStream);
            }
        }
        void WrongFormatAbort(string message) {
            throw new Exception("Stream was not in the expected XML format (additional info: " + message + ")");
        }

        bool ReadMemRow()
        {
            // Read checks the index against TotalResults before calling here.
            string row = currentAdwordsAsyncReport.ReportContents[currentPathOrdinal];
            return ReadStreamRow(row);
        }
        CultureInfo culture = new CultureInfo("en-us");
        /// <summary>
        /// Returns false for a totals line, and Read treats that as the end of the current report.
        /// Columns are matched to SelectedFieldsNames by position.
        /// </summary>
        bool ReadStreamRow(string row){
            var columns = row.Split(',');
            // A "Total" line with two or fewer columns stops the report. With more columns it
            // stops only when the second column is " --"; any other "Total" line is parsed as
            // data.
            if (columns[0].Equals("Total"))
            {
                if (columns.Length > 2)
                {
                    if (columns[1].Equals(" --"))
                        return false;
                }else
                    return false;
            }
            // Handlind field fix, concatenated fields with ','
            if(columns.Length > currentAdwordsAsyncReport.SelectedFieldsNames.Count()){
                // Applied only when splitting gave more columns than there are selected fields.
                // For example, a,"1,234",b splits on quotes into a, then 1,234, then ,b; the inner
                // piece loses its comma, and rejoining gives a,1234,b, which is three columns.
                string [] temp = row.Split('\"');
                if(temp.Length > 1){
                    // Handling only expected cases
                    for(int i = 1;i<temp.Length -1;i++)
                        temp[i] = temp[i].Replace(",","");  
                }
                columns = string.Concat(temp).Split(',');
            }

            for (int i = 0; i < columns.Length; i++)
            {
                string content = columns[i];
                if (currentAdwordsAsyncReport.IsFieldTypeOf(currentAdwordsAsyncReport.SelectedFieldsNames[i], "Money"))
                // convert the number to conversion units
                {
                    double d;
                    // NumberStyles.None accepts digits only, with no sign, decimal point or
                    // separators. So 1230000 micro units becomes 1.23, and any other text gives
                    // null.
                    if (double.TryParse(content, NumberStyles.None, culture, out d))
                        // convert from Micro currency to persitable value
                        values[i] = d / Math.Pow(10, 6);// converting from micro dollar -> 10^(-6)
                    else
                        // Got non number cell
                        values[i] = null;
                }
                else if (currentAdwordsAsyncReport.IsFieldTypeOf(currentAdwordsAsyncReport.SelectedFieldsNames[i], "Date"))
                {
                    // Expects yyyy-MM-dd: the year is read from offset 0, the month from 5 and the
                    // day from 8, skipping the separators. Non-digits make Int32.Parse throw
                    // FormatException, and an impossible month or day makes the DateTime
                    // constructor throw.
                    if (content.Length != 10)
                    {
                        throw new InvalidOperationException("Unexpected date format (" + content + ")");
                    }
                    int y = Int32.Parse(content.Substring(0, 4));
                    int m = Int32.Parse(content.Substring(5, 2));
                    int d = Int32.Parse(content.Substring(8, 2));
                    values[i] = new System.DateTime(y, m, d);
                }
                else
                    values[i] = content;
            }
            return true;
        }

        #region IDataReader Members
        /// <summary>
        /// The lookup is case-insensitive through columnOrdinals. An unknown name throws
        /// KeyNotFoundException. The value returned belongs to the row last read.
        /// </summary>
        public object GetValue(string name) { return values[columnOrdinals[name.ToLower()]]; }

        /// <summary>
        /// Closing only drops the values array; IsClosed and Read rely on that null.
        /// </summary>
        public void Close() {
            if (values != null)
                values = null;
        }

        int IDataReader.Depth {
            get { throw new NotSupportedException(); }
        }

        DataTable IDataReader.GetSchemaTable() { throw new NotSupportedException(); }

        public bool IsClosed {
            get { return values == null; }
        }

        bool IDataReader.NextResult() { throw new NotSupportedException(); }

        public bool Read()
        {
            // Called on every Read, so the queued report behind the current one starts downloading
            // while the current one is consumed.
            FetchData(false);
            if (values == null)
                throw new InvalidOperationException("Reader is closed.");
            // A report whose storage is still Unknown is fetched synchronously into memory before
            // any line is read.
            if (currentAdwordsAsyncReport.ReportStorageType == ReportStorageType.Unknown)
                currentAdwordsAsyncReport.FetchDataSync(ReportStorageType.InMemory);
            bool r;
            string row;
            bool readSuccessfuly = true;
            // A null TotalResults makes the lifted comparison false, so such a report counts as
            // exhausted. A totals line from ReadMemRow also ends the report, even when lines
            // remain.
            if (currentAdwordsAsyncReport.ReportStorageType == ReportStorageType.InMemory)
            {
                r = true;
                // Once a report's rows run out, the next report is taken and its first row is read.
                if (currentPathOrdinal < currentAdwordsAsyncReport.TotalResults && currentAdwordsAsyncReport.TotalResults.HasValue)
                {
                    r = ReadMemRow();
                    currentPathOrdinal++;
                }
                else
                    r = false;

                if (!r)
                {
                    currentPathOrdinal = 0;
                    if (!DequeueNewReports())
                        return false;
                    // Each report that yields no row adds one level of recursion. Read returns
                    // false only once DequeueNewReports finds the queue empty.
                    return Read();
                }
            }
            else
            {
                // A null from ReadLine means end of stream. The report is closed before the reader
                // moves on.
                row = currentAdwordsAsyncReport.StreamReportReader.ReadLine();
                readSuccessfuly = true;
                readSuccessfuly = row == null ? false : ReadStreamRow(row);
                if (!readSuccessfuly)
                {
                    currentAdwordsAsyncReport.close();
                    currentPathOrdinal = 0;
                    if (!DequeueNewReports())
                        return false;
                    return Read();
                }
            }

            return true;
        }
        /// <summary>
        /// This function dequeue the new report from queue
        /// </summary>
        private bool DequeueNewReports()
        {
            // Waiting for new report
            FetchData(true);
            AdwordsAsyncReport tempReport;
            // Returns false only when TryDequeue fails and the queue is empty. The FetchData(true)
            // call above makes the head synchronous before it becomes current, and the
            // FetchData(false) call below starts the new head asynchronously.
            bool dequeueRes = awReportsQueueBuffer.TryDequeue(out tempReport);
            if (dequeueRes)
            {
                currentAdwordsAsyncReport = tempReport;
            }
            else if (awReportsQueueBuffer.IsEmpty)
                return false;
            // Replacing the dequeued report
            FetchData(false);
            return true;

        }

        #region IDataReader Unsupported Members
        int IDataReader.RecordsAffected {
            get { throw new NotSupportedException(); }
        }
        void IDisposable.Dispose() {
            Close();
        }
        #endregion

        #endregion

        #region IDataRecord Members
        public int FieldCount {
            // Counts the defined fields, not the columns of the current line.
            get { return xfields.Count; }
        }

        bool IDataRecord.GetBoolean(int i) { throw new NotSupportedException(); }

        byte IDataRecord.GetByte(int i) { throw new NotSupportedException(); }

        long IDataRecord.GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length) {
            throw new NotSupportedException();
        }

        char IDataRecord.GetChar(int i) { throw new NotSupportedException(); }

        long IDataRecord.GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length) {
            throw new NotSupportedException();
        }

        IDataReader IDataRecord.GetData(int i) { throw new NotSupportedException(); }

        string IDataRecord.GetDataTypeName(int i) { throw new NotSupportedException(); }

        DateTime IDataRecord.GetDateTime(int i) { throw new NotSupportedException(); }

        decimal IDataRecord.GetDecimal(int i) { throw new NotSupportedException(); }

        double IDataRecord.GetDouble(int i) { throw new NotSupportedException(); }

        Type IDataRecord.GetFieldType(int i) { throw new NotSupportedException(); }

        float IDataRecord.GetFloat(int i) { throw new NotSupportedException(); }

        Guid IDataRecord.GetGuid(int i) { throw new NotSupportedException(); }

        Int16 IDataRecord.GetInt16(int i) { throw new NotSupportedException(); }

        Int32 IDataRecord.GetInt32(int i) { throw new NotSupportedException(); }

        Int64 IDataRecord.GetInt64(int i) { throw new NotSupportedException(); }

        public string GetName(int ordinal) {
            // Returns the name as defined, not the lower-cased key.
            return xfields[ordinal].Name;
        }
        /// <summary>
        /// Returns the column value based on the ordinal
        /// </summary>
        public object GetValue(int ordinal)
        {
            return values[ordinal];
        }

        int IDataRecord.GetOrdinal(string name) {
            // Case-insensitive, like GetValue(string). An unknown name throws
            // KeyNotFoundException.
            return columnOrdinals[name.ToLower()];
        }

        String IDataRecord.GetString(int i) { throw new NotSupportedException(); }

        public int GetValues(object[] values) {
            // Copies as many values as the caller's array holds and returns that length. An array
            // longer than FieldCount makes Array.Copy throw ArgumentException.
            Array.Copy(this.values, values, values.Length);
            return values.Length;
        }

        bool IDataRecord.IsDBNull(int i) { throw new NotSupportedException(); }
        /// <summary>
        /// Returns the column value based on the name
        /// </summary>
        public object this[string name] { get { return GetValue(name); } }
        /// <summary>
        /// Returns the column value based on the ordinal
        /// </summary>
        public object this[int i] { get { return GetValue(i); } }
        #endregion
    }
}
