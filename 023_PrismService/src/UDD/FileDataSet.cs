using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using LumenWorks.Framework.IO.Csv;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Service.UDD
{
	/// <summary>
	/// implements file based user defined dataset
	/// </summary>
	public abstract class DataSetBase : IUserDefinedDataSet
	{
		/// <summary>
		/// The C# literal is three backslashes; a key containing them as a separator, e.g. "a\\\b",
		/// is stored as a tree path.
		/// </summary>
		public const string HierarchySep = "\\\\\\";

		private IUserDefinedHeader _header;
		private ConcurrentDictionary<string, object> _map;
		private ConcurrentDictionary<string, object> _tree;
		private ConcurrentDictionary<string, ConcurrentDictionary<string, object>> _indexed;


		#region public/protected members

		public abstract void Load();

		/// <summary>
		/// true if dataset has already been loaded, false otherwise (default)
		/// </summary>
		public virtual bool IsLoaded {get; protected set;}

		public virtual IUserDefinedHeader Header { get { return _header; } }

		#endregion



		protected DataSetBase(IUserDefinedHeader header)
		{
			PrismNullArgumentException.VerifyNotNull(header, "header");
			this._header = header;

			_map = new ConcurrentDictionary<string, object>();
			_tree = new ConcurrentDictionary<string, object>();
			_indexed = new ConcurrentDictionary<string, ConcurrentDictionary<string, object>>();
		}

		/// <summary>
		/// get a node from the tree by its path (tries to navigate up to leaf, returns null if failed)
		/// </summary>
		/// <param name="keys">array of keys, the path of the node (i.e. {"a", "b", "c"})</param>
		/// <returns>the node (value) or null if it doesn't exist in the tree</returns>
		private object TryGetNode(string[] keys)
		{
			if (keys == null || keys.Length==0)
			{
				return null;
			}

			string key;

			//get the container for the value
			object obj = null;
			ConcurrentDictionary<string, object> container = _tree;
			int index;
			// The loop walks every key except the last; the last one is looked up in the container
			// reached.
			for (index = 0; index < keys.Length - 1; index++)
			{
				key = keys[index];
				if (!Header.CaseSensitiveKeys)
				{
					key = key.ToLower();
				}
				if (!container.TryGetValue(key, out obj))
				{
					container = null;
					break;
				}
				// Reaching a plain value before the end of the path stops the walk, and the last
				// key is then looked up in the current container.
				if ((container = obj as ConcurrentDictionary<string, object>) == null)
				{
					break;
				}
			}

			//found out that node is partial, and path is incomplete
			if (container == null)
			{
				return null;
			}

			object value;
			// The leaf key is not lower-cased here or in MapNode, so it matches exactly as
			// written.
			container.TryGetValue(keys[keys.Length - 1], out value);

			return value;
		}

		/// <summary>
		/// maps a node into a tree (i.e. series of keys as a path)
		/// </summary>
		/// <param name="keys">the path of the node to map</param>
		/// <param name="value">the value to map</param>
		private void MapNode(string[] keys, object value)
		{
			if (keys == null || keys.Length == 0)
			{
				return;
			}

			string key;
			ConcurrentDictionary<string, object> children;

			//get the container for the value
			object obj = null;
			ConcurrentDictionary<string, object> container = _tree;
			int index;
			for (index = 0; index < keys.Length - 1; index++)
			{
				key = keys[index];
				if (!Header.CaseSensitiveKeys)
				{
					key = key.ToLower();
				}
				if (!container.TryGetValue(key, out obj))
				{
					children = new ConcurrentDictionary<string, object>();
					container[key] = children;
					container = children;

					continue;
				}
				// When an inner key already holds a value, that value is replaced by a new branch,
				// so later rows overwrite earlier leaves on the same path.
				if ((children = obj as ConcurrentDictionary<string, object>) == null)
				{
					children = new ConcurrentDictionary<string, object>();
					container[key] = children;
				}
				container = children;
			}
			container[keys[keys.Length - 1]] = value;
		}

		protected virtual void Map(IEnumerable<string> keys, object value)
		{
			if (keys == null)
			{
				return;
			}
			foreach (var key in keys)
			{
				Map(key, value);
			}
		}

		protected virtual void Map(string key, object value)
		{
			if (string.IsNullOrEmpty(key))
			{
				return;
			}

			// A separator at position 0 does not count, so such a key is stored flat in the map.
			if (key.IndexOf(HierarchySep)>0)
			{
				// Empty segments are dropped, so doubled or trailing separators do not make empty
				// levels.
				MapNode(key.Split(new string[] { HierarchySep }, StringSplitOptions.RemoveEmptyEntries), value);
				return;
			}

			if (!Header.CaseSensitiveKeys)
			{
				key = key.ToLower();
			}

			_map[key] = value;
		}

		protected virtual void Index(string[] keys, ConcurrentDictionary<string,object> values)
		{
			if (keys == null || values==null)
			{
				return;
			}
			for (int i=0;i<keys.Length;i++)
			{
				var key = keys[i];
				if (!string.IsNullOrEmpty(key))
				{
					if (!Header.CaseSensitiveKeys)
					{
						key = key.ToLower();
					}
					// Every key of a row points to the same shared dictionary of column values.
					_indexed[key] = values;
				}
			}
		}

		public object GetValue(string key, string column)
		{
			if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(column))
			{
				return null;
			}

			//make case INSENSITIVE
			if (!Header.CaseSensitiveKeys)
			{
				key = key.ToLower();
			}

			ConcurrentDictionary<string, object> container;
			if (!_indexed.TryGetValue(key, out container))
			{
				return null;
			}

			object value;
			// Column names are always lower-cased to match how CsvDataSet stores them, whatever
			// CaseSensitiveKeys says.
			container.TryGetValue(column.ToLower(), out value);

			return value;
		}

		public object GetValue(string[] keys)
		{
			return TryGetNode(keys);
		}

		public virtual object GetValue(string key)
		{
			if (key == null)
			{
				return null;
			}
			//make case-insensitive keys
			if (!Header.CaseSensitiveKeys)
			{
				key = key.ToLower();
			}
			object value;
			_map.TryGetValue(key, out value);
			
			return value;
		}
	}


	/// <summary>
	/// file based dataset
	/// </summary>
	public abstract class FileDataSet : DataSetBase
	{
		protected FileDataSet(FileDataSetHeader header) : base(header)
		{
		}

		/// <summary>
		/// static factory for data sets, will return an instance of the dataset
		/// </summary>
		/// <param name="header">the header of the dataset</param>
		/// <returns>dataset instance (not yet loaded)</returns>
		public static FileDataSet Create(FileDataSetHeader header)
		{
			PrismNullArgumentException.VerifyNotNull(header, "header");

			if (header is CsvDataSetHeader)
			{
				return new CsvDataSet((CsvDataSetHeader)header);
			}

			throw new NotImplementedException(string.Format("the header type ({0}) is not supported", header.GetType().Name));
		}
	}

	/// <summary>
	/// csv based file dataset
	/// </summary>
	public class CsvDataSet : FileDataSet
	{
		public CsvDataSet(CsvDataSetHeader header) : base(header)
		{
		}

		public override void Load()
		{
			// The cast holds because Create builds this type only from a CsvDataSetHeader.
			CsvDataSetHeader hdr = (CsvDataSetHeader)Header;

			string key = hdr.Key;
			string value = hdr.Value;
			string[] keys;

			// Only exported columns are indexed; a header with no Columns element indexes none.
			DatasetColumnInfo[] columns = (Header.Columns ?? new DatasetColumnInfo[0]).Where(c => c.Export).ToArray();
			
			using (var stream = File.OpenRead(hdr.DataSetFile))
			using (var sreader = new StreamReader(stream))
			using (CsvReader reader = new CsvReader(sreader, false, hdr.Delimiter))
			{
				// With ReplaceByNull, short rows give null fields, and those nulls are stored as
				// null column values below.
				reader.MissingFieldAction = MissingFieldAction.ReplaceByNull;
				reader.SkipEmptyLines = true;
				reader.DefaultParseErrorAction = ParseErrorAction.AdvanceToNextLine;

				int index;
				for (index = 0; index < hdr.SkipStartRows; index++)
				{
					reader.ReadNextRecord();
				}

				string[] cols;
				while (reader.ReadNextRecord())
				{
					cols = new string[reader.FieldCount];
					reader.CopyCurrentRecordTo(cols);

					//mapper from the given key format C# string
					keys = key.Split('|').Select(k => string.Format(k, cols)).ToArray();

					// Value is a format pattern over the row's fields, and a placeholder past the
					// field count throws FormatException.
					Map(keys, string.Format(value, cols));

					if (columns.Length > 0)
					{
						var values = new ConcurrentDictionary<string, object>();
						foreach (var column in columns)
						{
							// Values are lower-cased when stored, so column lookups return
							// lower-case text.
							values[column.Name.ToLower()] = cols[column.ColumnIndex] == null ? null : cols[column.ColumnIndex].ToLower();
						}
						Index(keys, values);
					}
				}
			}

			// This is set only after the whole file has been read; an exception leaves the dataset
			// not loaded.
			this.IsLoaded = true;
		}
	}
}
