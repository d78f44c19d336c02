using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using LumenWorks.Framework.IO.Csv;
using Prism.Runtime.Base.Exceptions;
using System.Xml.Linq;


namespace Prism.Service.UDD
{
	/// <summary>
	/// defines a user header for data file
	/// CSV or similar (tab, ';' etc.)
	/// </summary>

	public class FileDataSetHeader : IUserDefinedHeader
	{
		/// <summary>
		/// Built lazily by GetColumn from Columns, keyed by lower-cased name; Columns is set only
		/// while the header is created, so the cached map does not go stale.
		/// </summary>
		IDictionary<string, DatasetColumnInfo> _colmap;

		protected FileDataSetHeader()
		{
		}

		#region public/protected members	

		public string FileName { get; private set; }
		public string DataSetFile { get; private set; }


		/// <summary>
		/// returns the column descriptor by the name of the column
		/// </summary>
		/// <param name="name">the name of the column, the CASE INSCENSITIVE</param>
		/// <returns>the column reference or null if the column is not defined in header of file</returns>
		public DatasetColumnInfo GetColumn(string name)
		{
			if (_colmap==null)
			{
				_colmap = new Dictionary<string, DatasetColumnInfo>();
				// ToDictionary throws on two columns whose names are equal ignoring case; a header
				// with no Columns element keeps the empty map.
				if (Columns != null)
				{
					_colmap = Columns.ToDictionary(c => c.Name.ToLower());
				}
			}

			DatasetColumnInfo column;
			// A missing column leaves column as null, which is what the caller gets back.
			_colmap.TryGetValue(name.ToLower(), out column);
			return column;
		}

		/// <summary>
		/// return all the known columns in the file
		/// </summary>
		public DatasetColumnInfo[] Columns { get; private set; }

		/// <summary>
		/// the first column marked for export in the header
		/// </summary>
		public DatasetColumnInfo Export { get; private set; }

		public bool CaseSensitiveKeys { get; private set; }

		public string Format { get; private set; }

		public string Name { get; private set; }

		/// <summary>
		/// dimensions that this instance is set on
		/// </summary>
		public string[] Dimensions { get; private set; }

		/// <summary>
		/// panels that this instance is set on
		/// </summary>
		public string[] Panels { get; private set; }

		/// <summary>
		/// a C# format expression that defines a key
		/// </summary>
		public string Key { get; private set; }

		/// <summary>
		/// a C# format expression of the value
		/// </summary>
		public string Value { get; private set; }

		#endregion


		/// <summary>
		/// returns the filename's name without extension 
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		public static string GetName(string filename)
		{
			return Path.GetFileNameWithoutExtension(filename);
		}

		/// <summary>
		/// create a user defined dataset header from an xml definition header
		/// </summary>
		/// <param name="filename">the xml header filename</param>
		/// <returns>UDD instance</returns>
		public static FileDataSetHeader CreateFromXml(string filename)
		{
			// The data file path is derived from the header path, so an empty name is rejected
			// before any file lookup.
			PrismNullArgumentException.VerifyNotNullOrEmpty(filename, "filename");

			if (!File.Exists(filename))
			{
				throw new FileNotFoundException(string.Format("the header file, {0}, was not found", filename));
			}

			string path = null;
			string format = null;

			//load the xml header file to an xelement
			XElement xml = XElement.Load(filename);

			//get the data format (should be a valid extension for filename, i.e. csv, txt)
			var formatXml = xml.Element(@"Format");
			if (formatXml == null || string.IsNullOrEmpty((format = formatXml.Value)))
			{
				throw new InvalidDataException(string.Format("Error loading data-set (file: {0}), Format xml element wasn't found or has empty value", filename));
			}
			// By default the data file sits beside the header with its extension swapped for the
			// format, e.g. "sales.xml" with format "csv" gives "sales.csv".
			path = Path.ChangeExtension(filename, format);

			//override data filename if it is in the LOC and it has a filename
			var dataFileXml = xml.Element(@"DataFile");
			if (dataFileXml!=null && !string.IsNullOrEmpty(dataFileXml.Value))
			{
				// A DataFile element overrides that name and is resolved relative to the header's
				// own folder.
				path = Path.Combine(Path.GetDirectoryName(filename), dataFileXml.Value);
			}

			if (!File.Exists(path))
			{
				throw new FileNotFoundException(string.Format("the data file, {0}, was not found", path));
			}

			FileDataSetHeader header = null;
			// Only "csv" (any case) is accepted, and this check runs after the data file is found,
			// so a missing file is reported first.
			if (format.Equals("csv", StringComparison.InvariantCultureIgnoreCase))
			{
				header = new CsvDataSetHeader();
			}
			else
			{
				throw new InvalidDataException(string.Format("Error loading data-set (file: {0}), Format is unsupported", format));
			}

			//columns element
			var columnsXml = xml.Element(@"Columns");
			if (columnsXml!=null)
			{
				// Each column's ColumnIndex is its position among the Columns child elements, and
				// that position is used to index into each CSV record.
				header.Columns = columnsXml.Elements().Select((node, index) => new DatasetColumnInfo(index, node.GetAttString(@"Name"), node.GetAttBool(@"Export"))).ToArray();
				header.Export = header.Columns.FirstOrDefault(c => c.Export);
			}

			// These must be set before Load runs, since Load uses FileName in its error messages.
			header.Format = format; 
			header.Name = GetName(filename);
			header.FileName = filename;
			header.DataSetFile = path;

			//give specialized header object the ability to parse its xml
			header.Load(xml);

			return header;
		}

		internal virtual void Load(XElement xml)
		{
			//case sensitive keys attribute - optional
			var csk = xml.Element("CaseSensitiveKeys");
			bool sensitive;
			if (csk != null && !string.IsNullOrEmpty(csk.Value))
			{
				// An unparsable value leaves sensitive false, so keys fall back to being
				// case-insensitive.
				bool.TryParse(csk.Value, out sensitive);
				this.CaseSensitiveKeys = sensitive;
			}

			//key element
			var keyx = xml.Element("Key");
			// The assignment inside the condition stores Key even when it then turns out empty and
			// the load throws.
			if (keyx == null || string.IsNullOrEmpty(Key = keyx.Value))
			{
				throw new InvalidDataException(string.Format("Error loading data-set (file: {0}), Key xml element wasn't found or has empty value", FileName));
			}

			//value element
			var vaux = xml.Element("Value");
			if (vaux == null || string.IsNullOrEmpty(Value = vaux.Value))
			{
				throw new InvalidDataException(string.Format("Error loading data-set (file: {0}), Value xml element wasn't found or has empty value", FileName));
			}

			//dimensions element - optional
			var dims = xml.Element("Dimensions");
			if (dims != null)
			{
				// Dimensions and Panels stay null when their elements are absent, and
				// UDDManager.Get checks for that null.
				Dimensions = dims.Elements().Select(dim => dim.Value).ToArray();
			}

			//panels element - optional
			var panels = xml.Element("Panels");
			if (panels != null)
			{
				Panels = panels.Elements().Select(panel => panel.Value).ToArray();
			}
		}
	}

	/// <summary>
	/// CSV user header implementation
	/// </summary>
	public class CsvDataSetHeader : FileDataSetHeader
	{
		#region public/protected members
	
		public char Delimiter { get; private set; }

		/// <summary>
		/// the number of start rows to skip while parsing the csv file
		/// </summary>
		public int SkipStartRows { get; private set; }

		#endregion


		internal CsvDataSetHeader()
		{
			//default values
			SkipStartRows = 1;
			Delimiter = ',';
		}

		internal override void Load(XElement xml)
		{
			// The base load runs first, so a missing Key or Value is reported before a bad
			// delimiter.
			base.Load(xml);

			//delimiter element - required, single character
			var delm = xml.Element("Delimiter");
			// Delimiter is required even though the constructor sets a comma default, because the
			// element must be present and one character long.
			if (delm == null || string.IsNullOrEmpty(delm.Value) || delm.Value.Length!=1)
			{
				throw new InvalidDataException(string.Format("Error loading data-set (file: {0}), CSV delimiter must be of single character only", FileName));
			}
			this.Delimiter = delm.Value[0];

			//skip rows element - optional
			var skip = xml.Element("SkipStartRows");
			if (skip != null && !string.IsNullOrEmpty(skip.Value))
			{
				int rows;
				// An unparsable value yields 0, meaning no rows are skipped, rather than keeping
				// the default of 1.
				int.TryParse(skip.Value, NumberStyles.Any, Culture.Invariant, out rows);
				this.SkipStartRows = rows;
			}
		}
	}
}
