using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;


using Prism.Libraries.QuestionComposition.Databases.CSV;
using Prism.Runtime.Common;
using System.Globalization;

namespace Prism.Libraries.QuestionComposition.Databases.ZohoCRM
{
    /// <summary>
    /// An implementation of DBReader for reading Zoho CRM content.
    /// </summary>
    public class ZohoCRMDataReader : IDataReader
    {
        /// <summary>
        /// Delegate used for parsing functions.
        /// </summary>
        /// <param name="value">The value to be parsed.</param>
        /// <returns>The parsed value.</returns>
        private delegate object ParserMethod(string value);

        /// <summary>Indicates the maximum number of simultanious connections allowed per server.</summary>
        private const int MAX_MULTIPLE_CONNECTIONS = 10;
        /// <summary>Indicates how long (in seconds) to wait when a stream is busy before checking if a vacant one is available.</summary>
        private const int STREAM_ACQUISITION_WAIT = 2;
        /// <summary>Indicates the total amount of seconds after which there's give
        /// up waiting for a vacant stream and an exception is thrown.</summary>
        private const int STREAM_ACQUISITION_TIMEOUT = 120;
        /// <summary>The size in bytes to allocate by default for the read buffers.</summary>
        private const int BYTES_TO_READ = 4096;


        private static List<CSVTokenDef> tokenDefinitions;
        private static CultureInfo enusCulture;

        private ZohoCRMConnection iConnection;
        private ZohoCRMHelper crmHelper = null;

        private List<string> logPaths;
        private string bucket;
        private ITableSchema schema;
        private int logOrdinal;
        private int streamOrdinal; // the number of the current stream that was taken
        private int streamLineCount; // number of lines in current stream
        private int busyStreamCount; // number of busy streams
        private DateTime streamStartTime; // the time a stream opened/new day was determined/no vacant streams were found for the requested line/etc - depends on procedure

        private List<KeyValuePair<string, string>> values;
        private CSVTokenReader tokenReader;
        private ParserMethod[] parserMethods;

        private List<Stream> streams;


        private Dictionary<string, int> columnOrdinals;



        /// <summary>
        /// The token definitions and the en-US culture are shared by all readers and built once.
        /// </summary>
        static ZohoCRMDataReader()
        {
            tokenDefinitions = null;
            tokenDefinitions = new List<CSVTokenDef>();
            tokenDefinitions.Add(new CSVTokenDef("\"", "\"", CSVTokenDefType.String));
            tokenDefinitions.Add(new CSVTokenDef("[", "]", CSVTokenDefType.String));
            tokenDefinitions.Add(new CSVTokenDef("(", ")", CSVTokenDefType.Delimiter));
            tokenDefinitions.Add(new CSVTokenDef(' ', CSVTokenDefType.Separator));
            tokenDefinitions.Add(new CSVTokenDef(',', CSVTokenDefType.Separator));
            // en-US is fixed so that dates and numbers parse the same way whatever the machine
            // culture is.
            enusCulture = new CultureInfo("en-US");
        }




        /// <summary>
        /// Converts a string into DateTime
        /// </summary>
        /// <param name="obj">The string.</param>
        /// <returns>The converted value.</returns>
        private object ToDateTime(string obj)
        {
            // Support empty dates
            if ((obj == null) || obj.Equals("-") || obj.Equals(string.Empty))
            {
                return null;
            }

            // The search goes back from the end to the last space, which splits the date part from
            // the time part.
            int timeSeperatorIndex = obj.Length - 1;

            for (; timeSeperatorIndex >= 0; timeSeperatorIndex--)
            {
                char c = obj[timeSeperatorIndex];
                if (c.Equals(' '))
                {
                    break;
                }
            }

            // With no space the input is returned as is, a string and not a DateTime.
            if (timeSeperatorIndex < 0)
            {
                return obj;
            }

            string datePart = obj.Substring(0, timeSeperatorIndex);
            int dateSplit = 0;

            for (; dateSplit < datePart.Length; dateSplit++)
            {
                if (datePart[dateSplit].Equals(':'))
                {
                    break;
                }
            }

            // Only the first colon in the date part is changed to a space before parsing; with no
            // colon dateSplit equals the date part length, and then the input is returned
            // unparsed.
            if (dateSplit >= obj.Length)
            {
                return obj;
            }

            if (dateSplit >= timeSeperatorIndex)
            {
                return obj;
            }

            string dateTimeStamp = datePart.Substring(0, dateSplit) + ' ' + datePart.Substring(dateSplit + 1, datePart.Length - dateSplit - 1);

            DateTime tempResult;
            // If parsing fails the raw string comes back, so callers can get either a DateTime or
            // a string.
            if (DateTime.TryParse(dateTimeStamp, enusCulture, DateTimeStyles.None, out tempResult))
            {
                return tempResult;
            }

            return obj;
        }

        /// <summary>
        /// Converts a string into string.
        /// </summary>
        /// <param name="obj">The string.</param>
        /// <returns>The converted value.</returns>
        private object ToString(string obj)
        {
            // Support empty string.
            if ((obj == null) || obj.Equals("-") || obj.Equals(string.Empty))
            {
                return null;
            }

            return obj;
        }

        /// <summary>
        /// Converts a string into double.
        /// </summary>
        /// <param name="obj">The string.</param>
        /// <returns>The converted value.</returns>
        private object ToDouble(string obj)
        {
            // Support empty double fields.
            if ((obj == null) || obj.Equals("-") || obj.Equals(string.Empty))
            {
                return null;
            }

            double tempResult;
            // NumberStyles.Any accepts signs, thousands separators, currency symbols and exponents
            // in en-US form.
            if (double.TryParse(obj, NumberStyles.Any, enusCulture, out tempResult))
            {
                return tempResult;
            }

            // An unparsed value is returned as the raw string and not as null, so the result type
            // of this column is not fixed.
            return obj; // It's garbage if we couldn't parse it.
        }

        /// <summary>
        /// Converts a string into integer.
        /// </summary>
        /// <param name="obj">The string.</param>
        /// <returns>The converted value.</returns>
        private object ToInt(string obj)
        {
            // Support empty integers.
            if ((obj == null) || obj.Equals("-") || obj.Equals(string.Empty))
            {
                return null;
            }

            Int32 tempResult;
            // A value with a fraction or one out of the Int32 range fails here and comes back as a
            // string.
            if (Int32.TryParse(obj, NumberStyles.Any, enusCulture, out tempResult))
            {
                return tempResult;
            }

            return obj; // It's garbage if we couldn't parse it.
        }

        private void StreamAcquisitionThread(object parameters)
        {
        }

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ZohoCRMDataReader"/> class.
        /// </summary>
        /// <param name="zohoCRMConnection">The Zoho CRM connection.</param>
        /// <param name="schema">The dataset that is the data source.</param>
        public ZohoCRMDataReader(ZohoCRMConnection zohoCRMConnection, ITableSchema schema)
        {
            // Check arguments.
            if (zohoCRMConnection == null)
            {
                throw new ArgumentNullException("zohoCRMConnection");
            }
            if (schema == null)
            {
                throw new ArgumentNullException("schema");
            }

            // Prepare types.
            this.parserMethods = new ParserMethod[schema.DataColumns.Count];
            // One parser per column is chosen from its type: date first, then text, then floating
            // point, and int for all the rest.
            for (int columnIndex = 0; columnIndex < schema.DataColumns.Count; columnIndex++)
            {
                IDataColumn dataColumn = ((IDataColumnContainer)schema.DataColumns)[columnIndex];
                if (dataColumn.IsDateTime == true)
                {
                    // declare date
                    this.parserMethods[columnIndex] = new ParserMethod(this.ToDateTime);

                }
                else if (dataColumn.IsText == true)
                {
                    // declare string
                    this.parserMethods[columnIndex] = new ParserMethod(this.ToString);

                }
                else if (dataColumn.IsNumeric == true && dataColumn.IsFloatingPoint == true)
                {
                    // declare double
                    this.parserMethods[columnIndex] = new ParserMethod(this.ToDouble);
                }
                else
                {
                    // declare null/int
                    this.parserMethods[columnIndex] = new ParserMethod(this.ToInt);
                }
            }

            this.iConnection = zohoCRMConnection;
            this.schema = schema;
            // The reader makes its own helper from the connection keys and does not use the
            // connection's inner connection.
            this.crmHelper = new ZohoCRMHelper(
                zohoCRMConnection.PbKey,
                zohoCRMConnection.PvtKey,
                ZohoCRMHelper.GetModule(zohoCRMConnection.Module));

            this.bucket = zohoCRMConnection.Module;
            this.logOrdinal = -1;
            this.streamOrdinal = 0;
            this.values = null;
            this.tokenReader = null;
            this.busyStreamCount = 0;

            this.streams = new List<Stream>();

            this.columnOrdinals = new Dictionary<string, int>();
            for (int columnIndex = 0; columnIndex < schema.DataColumns.Count; columnIndex++)
            {
                IDataColumn dataColumn = ((IDataColumnContainer)schema.DataColumns)[columnIndex];
                // Add throws if two columns have the same name.
                this.columnOrdinals.Add(dataColumn.Name, columnIndex);
            }
        }
        #endregion

        /// <summary>
        /// Only the token reader is closed; the CRM helper is left open.
        /// </summary>
        public void Close()
        {
            if (this.tokenReader != null)
            {
                this.tokenReader.Close();
                this.tokenReader = null;
            }
        }

        public int Depth
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public DataTable GetSchemaTable()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool IsClosed
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public bool NextResult()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Each call moves the helper on by one record; after the end, values is null and GetValue
        /// throws.
        /// </summary>
        public bool Read()
        {
            bool hasData = crmHelper.ReadNext();
            if (hasData == true)
            {
                this.values = crmHelper.CurrentRow;
            }
            else
            {
                this.values = null;
            }
            return hasData;
        }

        public int RecordsAffected
        {
            get
            {
                return -1;
            }
        }

        public void Dispose()
        {
            Close();
        }

        public int FieldCount
        {
            get
            {
                return schema.DataColumns.Count;
            }
        }

        public bool GetBoolean(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public byte GetByte(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public char GetChar(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IDataReader GetData(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public string GetDataTypeName(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public DateTime GetDateTime(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public decimal GetDecimal(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public double GetDouble(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public Type GetFieldType(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public float GetFloat(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public Guid GetGuid(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public Int16 GetInt16(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public Int32 GetInt32(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public Int64 GetInt64(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public string GetName(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public int GetOrdinal(string name)
        {
            // An unknown name throws KeyNotFoundException rather than IndexOutOfRangeException.
            return this.columnOrdinals[name];
        }

        public string GetString(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// The raw string is converted by the parser chosen for its column in the constructor. The
        /// row is read by position, so it must hold its fields in schema column order.
        /// </summary>
        public object GetValue(int i)
        {
            string value = this.values[i].Value;

            return this.parserMethods[i](value);
        }

        public int GetValues(object[] values)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool IsDBNull(int i)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public object this[string name]
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public object this[int i]
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }
    }
}
