// Stand-in for LumenWorks.Framework.IO.Csv (LumenWorks CSV reader): reads delimited records with
// quoted fields, the field count fixed by the first record; only the members the suite calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LumenWorks.Framework.IO.Csv
{
	/// <summary>What to do when a record has fewer fields than the first one.</summary>
	public enum MissingFieldAction
	{
		ParseError = 0,
		ReplaceByEmpty = 1,
		ReplaceByNull = 2
	}

	/// <summary>What to do when a record cannot be parsed.</summary>
	public enum ParseErrorAction
	{
		RaiseEvent = 0,
		AdvanceToNextLine = 1,
		ThrowException = 2
	}

	public class MalformedCsvException : Exception
	{
		public MalformedCsvException(string message) : base(message) { }
	}

	public class CsvReader : IDisposable
	{
		private TextReader _reader;
		private readonly bool _hasHeaders;
		private readonly char _delimiter;
		private string[] _headers;
		private string[] _fields;
		private int _fieldCount = -1;

		public const char DefaultDelimiter = ',';
		public const char DefaultQuote = '"';

		public CsvReader(TextReader reader, bool hasHeaders, char delimiter)
		{
			if (reader == null) throw new ArgumentNullException("reader");
			_reader = reader;
			_hasHeaders = hasHeaders;
			_delimiter = delimiter;
			MissingFieldAction = MissingFieldAction.ParseError;
			DefaultParseErrorAction = ParseErrorAction.RaiseEvent;
			SkipEmptyLines = true;
		}

		public MissingFieldAction MissingFieldAction { get; set; }

		public ParseErrorAction DefaultParseErrorAction { get; set; }

		public bool SkipEmptyLines { get; set; }

		/// <summary>Number of fields of a record (from the header or the first record).</summary>
		public int FieldCount
		{
			get
			{
				EnsureInitialized();
				// Without headers this is 0 until the first ReadNextRecord, since
				// EnsureInitialized reads nothing then. LumenWorks reads the first record on first
				// use, so its FieldCount already gives that record's field count.
				return _fieldCount < 0 ? 0 : _fieldCount;
			}
		}

		private bool _initialized;

		private void EnsureInitialized()
		{
			if (_initialized) return;
			_initialized = true;
			if (_hasHeaders)
			{
				string[] h = ReadRawRecord();
				if (h != null)
				{
					_headers = h;
					_fieldCount = h.Length;
				}
			}
		}

		public bool ReadNextRecord()
		{
			EnsureInitialized();
			while (true)
			{
				string[] raw;
				try
				{
					raw = ReadRawRecord();
				}
				catch (MalformedCsvException ex)
				{
					if (HandleParseError(ex)) continue;
					throw;
				}
				if (raw == null)
				{
					_fields = null;
					return false;
				}
				if (_fieldCount < 0) _fieldCount = raw.Length;

				if (raw.Length < _fieldCount)
				{
					string[] full = new string[_fieldCount];
					Array.Copy(raw, full, raw.Length);
					if (MissingFieldAction == MissingFieldAction.ParseError)
					{
						var ex = new MalformedCsvException("The record has " + raw.Length + " fields, " + _fieldCount + " expected.");
						if (HandleParseError(ex)) continue;
						throw ex;
					}
					for (int i = raw.Length; i < _fieldCount; i++)
						full[i] = MissingFieldAction == MissingFieldAction.ReplaceByEmpty ? string.Empty : null;
					raw = full;
				}
				else if (raw.Length > _fieldCount)
				{
					var ex = new MalformedCsvException("The record has " + raw.Length + " fields, " + _fieldCount + " expected.");
					if (HandleParseError(ex)) continue;
					throw ex;
				}
				_fields = raw;
				return true;
			}
		}

		// true: skip the record and go on (no ParseError handler here, so RaiseEvent throws)
		private bool HandleParseError(MalformedCsvException ex)
		{
			return DefaultParseErrorAction == ParseErrorAction.AdvanceToNextLine;
		}

		public void CopyCurrentRecordTo(string[] array)
		{
			CopyCurrentRecordTo(array, 0);
		}

		public void CopyCurrentRecordTo(string[] array, int index)
		{
			if (_fields == null) throw new InvalidOperationException("No current record.");
			if (array == null) throw new ArgumentNullException("array");
			Array.Copy(_fields, 0, array, index, _fields.Length);
		}

		// one record (may span lines inside quotes); null at end of input
		private string[] ReadRawRecord()
		{
			string line;
			while (true)
			{
				if (_reader == null) return null;
				line = _reader.ReadLine();
				if (line == null) return null;
				// Only empty lines are skipped here. LumenWorks also skips lines starting with its
				// default comment character '#', which this stub returns as ordinary records.
				if (line.Length == 0 && SkipEmptyLines) continue;
				break;
			}

			var fields = new List<string>();
			var sb = new StringBuilder();
			bool quoted = false, wasQuoted = false;
			int i = 0;
			while (true)
			{
				if (i >= line.Length)
				{
					if (quoted)
					{
						string next = _reader.ReadLine();
						if (next == null) throw new MalformedCsvException("Unterminated quoted field.");
						// A quoted field that spans lines gets a bare '\n' between them, whereas
						// LumenWorks keeps the line break as it stood in the input, such as
						// "\r\n".
						sb.Append('\n');
						line = next;
						i = 0;
						continue;
					}
					fields.Add(wasQuoted ? sb.ToString() : sb.ToString().Trim());
					break;
				}
				char c = line[i];
				if (quoted)
				{
					if (c == DefaultQuote)
					{
						if (i + 1 < line.Length && line[i + 1] == DefaultQuote) { sb.Append(c); i += 2; continue; }
						quoted = false;
					}
					else sb.Append(c);
				}
				else if (c == _delimiter)
				{
					fields.Add(wasQuoted ? sb.ToString() : sb.ToString().Trim());
					sb.Length = 0;
					wasQuoted = false;
				}
				else if (c == DefaultQuote && sb.ToString().Trim().Length == 0 && !wasQuoted)
				{
					sb.Length = 0;
					quoted = true;
					wasQuoted = true;
				}
				else sb.Append(c);
				i++;
			}
			return fields.ToArray();
		}

		public void Dispose()
		{
			if (_reader != null) _reader.Dispose();
			_reader = null;
		}
	}
}
