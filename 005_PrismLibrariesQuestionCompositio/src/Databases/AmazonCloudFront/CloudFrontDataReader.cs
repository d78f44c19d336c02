/*
 * Reads CloudFront log lines as IDataReader rows. The static constructor defines the tokenizing:
 * double quotes and square brackets enclose string tokens, parentheses are delimiters, and space
 * and comma separate tokens. The instance constructor picks one parser per schema column and maps
 * column names to ordinals. Read walks the log paths, opens each stream through ZipProvider, skips
 * header lines, and joins the first two tokens of each data line into one value. GetValue then
 * parses the token at a column's index with that column's parser. Each parser returns null for
 * null, empty or "-" input, and returns the raw string when parsing fails.
 */
using System;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Databases.CSV;
using Prism.Runtime.Base.Tools;
using System.Data;
using System.IO;
using System.Globalization;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Libraries.QuestionComposition.Databases.AmazonCloudFront
{
	public class CloudFrontDataReader : IDataReader
	{
		/// <summary>
		/// Built once and shared by every reader instance.
		/// </summary>
		private static List<CSVTokenDef> tokenDefinitions = null;
		static CloudFrontDataReader()
		{
			tokenDefinitions = new List<CSVTokenDef>();
			tokenDefinitions.Add(new CSVTokenDef("\"", "\"", CSVTokenDefType.String));
			tokenDefinitions.Add(new CSVTokenDef("[", "]", CSVTokenDefType.String));
			tokenDefinitions.Add(new CSVTokenDef("(", ")", CSVTokenDefType.Delimiter));
			tokenDefinitions.Add(new CSVTokenDef(' ', CSVTokenDefType.Separator));
			tokenDefinitions.Add(new CSVTokenDef(',', CSVTokenDefType.Separator));


			// A fixed culture makes number and date parsing independent of the thread's current
			// culture.
			enusCulture = new CultureInfo("en-US");
		}


		/// <summary>
		/// Drops everything after the last space, then replaces the first colon before that space
		/// with a space, and parses the result with en-US. For example, "day:hh:mm:ss zone" becomes
		/// "day hh:mm:ss". The zone part is discarded, not applied.
		/// </summary>
		private object ToDateTime(String obj)
		{
			if (obj == null || obj.Equals("-") || obj.Equals(String.Empty))
			{
				return null;
			}

			//get offset
			int indOffset = obj.Length - 1;
			for (; indOffset >= 0; indOffset--)
			{
				char c = obj[indOffset];
				if (c.Equals(' '))
				{
					break;
				}
			}

			// With no space in the input, the raw string is returned.
			if (indOffset < 0)
			{
				return obj;
			}

			string strangeFormatDate = obj.Substring(0, indOffset);

			//find gap to separate date time
			int indGap = 0;
			for (; indGap < strangeFormatDate.Length; indGap++)
			{
				if (strangeFormatDate[indGap].Equals(':'))
				{
					break;
				}
			}

			// With no colon before the last space, the scan stops at the end of the date part.
			// indGap then equals indOffset, so the raw string is returned.
			if (indGap >= obj.Length)
			{
				return obj;
			}

			if (indGap >= indOffset)
			{
				return obj;
			}

			string strangeFormatDateSub = strangeFormatDate.Substring(0, indGap) + ' ' + strangeFormatDate.Substring(indGap + 1, strangeFormatDate.Length - indGap - 1);
			DateTime date;
			// When parsing fails, the original text is returned. A date column can therefore yield
			// either a DateTime or a string.
			if (DateTime.TryParse(strangeFormatDateSub, enusCulture, DateTimeStyles.None, out date))
			{
				return date;
			}
			else
			{
				return obj;
			}
		}

		private object ToString(String obj)
		{
			if (obj == null || obj.Equals("-") || obj.Equals(String.Empty))
			{
				return null;
			}
			else
			{
				return obj;
			}
		}

		/// <summary>
		/// NumberStyles.Any accepts thousands separators, signs, currency symbols and exponents, so
		/// "1,024" gives 1024.0.
		/// </summary>
		private object ToDouble(String obj)
		{
			if (obj == null || obj.Equals("-") || obj.Equals(String.Empty))
			{
				return null;
			}

			double val;
			if (double.TryParse(obj, NumberStyles.Any, enusCulture, out val))
			{
				return val;
			}
			else
			{
				return obj;
			}
		}

		/// <summary>
		/// NumberStyles.Any lets "1,024" parse as 1024. Text that still fails, such as an
		/// out-of-range value, is returned as the string.
		/// </summary>
		private object ToInt(String obj)
		{
			if (obj == null || obj.Equals("-") || obj.Equals(String.Empty))
			{
				return null;
			}

			int val;
			if (int.TryParse(obj, NumberStyles.Any, enusCulture, out val))
			{
				return val;
			}
			else
			{
				return obj;
			}
		}



		private delegate object ParserMethod(String value);
		/// <summary>
		/// Holds one parser per schema column, at the same index that GetValue uses.
		/// </summary>
		private ParserMethod[] parserMethods;



		private void StreamAcquisitionThread(object parameters)
		{

		}

		private Stream GetStream()
		{
			return null;
		}

		/// <summary>
		/// Parsers are chosen in this order: DateTime, then text, then floating-point numeric. Any
		/// other column falls through to ToInt.
		/// </summary>
		public CloudFrontDataReader(CloudFrontConnection CloudFrontConnection, ITableSchema schema)
		{
			if (CloudFrontConnection == null)
			{
				throw new ArgumentNullException("CloudFrontConnection");
			}

			if (schema == null)
			{
				throw new ArgumentNullException("schema");
			}

			parserMethods = new ParserMethod[schema.DataColumns.Count];
			for (int i = 0; i < schema.DataColumns.Count; i++)
			{
				IDataColumn col = schema.DataColumns[i];
				if (col.IsDateTime)
				{
					parserMethods[i] = new ParserMethod(ToDateTime);
				}
				else if (col.IsText)
				{
					parserMethods[i] = new ParserMethod(ToString);
				}
				else if (col.IsNumeric && col.IsFloatingPoint)
				{
					parserMethods[i] = new ParserMethod(ToDouble);
				}
				else
				{
					parserMethods[i] = new ParserMethod(ToInt);
				}
			}

			iConnection = CloudFrontConnection;
			this.schema = schema;
			// Reading LogFiles here may trigger the connection's lazy fetch. The reader keeps the
			// list reference it receives at this point.
			this.logPaths = CloudFrontConnection.LogFiles;
			this.bucket = CloudFrontConnection.Bucket;
			// Starting at -1 makes the first Read advance to path 0.
			this.logOrdinal = -1;
			this.streamOrdinal = 0;
			this.values = null;
			this.tokenReader = null;
			busyStreamCount = 0;
			streams = new List<Stream>();

			columnOrdinals = new Dictionary<string, int>();
			for (int i = 0; i < schema.DataColumns.Count; i++)
			{
				IDataColumn column = schema.DataColumns[i];
				// Dictionary.Add throws ArgumentException if two columns share a name.
				columnOrdinals.Add(column.Name, i);
			}
		}

		private CloudFrontConnection iConnection;

		private List<String> logPaths;
		private String bucket;
		private ITableSchema schema;

		private int logOrdinal;
		private int streamOrdinal;
		private int streamLineCount;

		private int busyStreamCount;
		private DateTime streamStartTime;

		private List<CSVTokenInfo> values;
		private CSVTokenReader tokenReader;


		private const int MAX_MULTIPLE_CONNECTIONS = 10;
		private const int STREAM_ACQUISITION_WAIT = 2;
		private const int STREAM_ACQUISITION_TIMEOUT = 120;

		private const int BYTES_TO_READ = 4096;
		private List<Stream> streams;

		/// <summary>
		/// The reader field is nulled after closing, so later calls do nothing.
		/// </summary>
		public void Close()
		{
			if (tokenReader != null)
			{
				tokenReader.Close();
				tokenReader = null;
			}
		}

		public int Depth
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public DataTable GetSchemaTable()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public bool IsClosed
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public bool NextResult()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// The outer loop moves through the files and the inner loop opens the next one. It returns
		/// true only on a line that is not skipped.
		/// </summary>
		public bool Read()
		{
			while (true)
			{
				while (tokenReader == null)
				{
					logOrdinal++;
					// Once every path has been used, this and every later call returns false.
					if (logOrdinal >= logPaths.Count)
					{
						return false;
					}

					Stream str = GetStream();
					str = ZipProvider.GenerateStreamForRead(str);

					if (str == null)
					{
						throw new IOException("Error acquiring stream.");
					}

					tokenReader = new CSVTokenReader(str, tokenDefinitions);

					streamLineCount = 0;
					streamStartTime = DateTime.Now;
				}

				// At the end of a file, its reader is closed and the busy count drops. The loop
				// then moves to the next path.
				if (!tokenReader.Read())
				{
					tokenReader.Close();
					busyStreamCount--;
					tokenReader = null;
					continue;
				}
				streamLineCount++;

				// A line is skipped when it has exactly two tokens or when its first token is
				// "#fields:" in any letter case. Any other line is treated as a data row.
				if (tokenReader.CurrentTokens.Count != 2 && !tokenReader.CurrentTokens[0].Value.ToLower().Equals("#fields:"))
				{
					break;
				}
			}

			//Handle datetime time stamp.
			values = tokenReader.CurrentTokens;


			// Appends a space and the second token to the timeStamp token's value, then removes
			// the second token. The remaining tokens shift down one index to line up with the
			// schema's columns.
			CSVTokenInfo timeStamp = values[0];
			timeStamp.Value += " " + values[1].Value;
			values.RemoveAt(1);

			return true;
		}



		/// <summary>
		/// -1 is the IDataReader value for statements that change no rows.
		/// </summary>
		public int RecordsAffected
		{
			get { return -1; }
		}

		#region IDataRecord Members

		#region IDisposable Members

		public void Dispose()
		{
			Close();
		}

		#endregion

		/// <summary>
		/// The count comes from the schema, not from how many tokens the current line has.
		/// </summary>
		public int FieldCount
		{
			get { return schema.DataColumns.Count; }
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

		public short GetInt16(int i)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public int GetInt32(int i)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public long GetInt64(int i)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public string GetName(int i)
		{
			throw new Exception("The method or operation is not implemented.");
		}


		//for performance
		private Dictionary<String, int> columnOrdinals;
		/// <summary>
		/// Lookup uses the exact column name. An unknown name throws KeyNotFoundException.
		/// </summary>
		public int GetOrdinal(string name)
		{
			return columnOrdinals[name];
		}

		public string GetString(int i)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Uses the tokens from the last Read that returned true, parsed by the parser chosen for
		/// column i.
		/// </summary>
		public object GetValue(int i)
		{
			string strValue = values[i].Value;
			return parserMethods[i](strValue);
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
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public object this[int i]
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		#endregion

		private static CultureInfo enusCulture;
	}
}
