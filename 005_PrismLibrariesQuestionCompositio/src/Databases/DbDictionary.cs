/*
 * Stores string key/value pairs in a two-column database table, one row per pair. The constructor
 * builds a schema with a unique index on the key and creates the table only when it is missing.
 * TryGetValue selects the value column for a matching key, Add inserts a row, and Remove deletes
 * by key. Add does not look for an existing key first.
 */
using System;
using System.Text;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using System.Data;

namespace Prism.Libraries.QuestionComposition.Databases
{
	public class DbDictionary
	{
		private const string KEY_COLUMN = "key";
		private const string VALUE_COLUMN = "val";

		private IStorageDatabase database;
		private TableSchema tableSchema;
		private string tableName;
		private int maxKeyLen;
		private int maxValueLen;


		private void CreateTableSchema(int maxKeyLen, int maxValueLen)
		{
			tableSchema = new TableSchema();
			tableSchema.TableName = this.tableName;

			// Column sizes are twice the character limits, e.g. 1000 characters gives size 2000
			// for NVarChar.
			tableSchema.DataColumns.Add(KEY_COLUMN, SqlDbType.NVarChar, maxKeyLen * 2);
			tableSchema.DataColumns.Add(VALUE_COLUMN, SqlDbType.NVarChar, maxValueLen * 2);

			// The name is 'a' plus the GUID's 32 hex digits with the hyphens removed, 33
			// characters in all, so each schema build gets a distinct index name.
			string indName = "a" + Guid.NewGuid().ToString().Replace("-", "");
			TableIndex ind = new TableIndex(indName, this.tableName);
			ind.IsUnique = true;
			ind.Columns.Add(tableSchema.DataColumns[KEY_COLUMN]);
			tableSchema.Indexes.Add(ind);
		}


		/// <summary>
		/// Defaults to 1000 characters for keys and values, which gives columns of size 2000.
		/// </summary>
		public DbDictionary(IStorageDatabase database, string tableName) : this(database, tableName, 1000, 1000) {}

		public DbDictionary(IStorageDatabase database, string tableName, int maxKeyLen, int maxValueLen)
		{
			if (database == null)
				throw new ArgumentNullException("database");
			if (tableName == null)
				throw new ArgumentNullException("tableName");

			this.tableName = tableName;
			this.database = database;
			this.maxValueLen = maxValueLen;
			this.maxKeyLen = maxKeyLen;

			CreateTableSchema(maxKeyLen, maxValueLen);
			// The schema is built even when the table already exists because Add shapes its rows
			// from it. An existing table's columns are not compared against it.
			if (!this.database.TableExists(this.tableName))
			{
				DBStatistics stats;
				this.database.CreateTable(this.tableName, tableSchema, out stats);
			}
		}


		public bool TryGetValue(string key, out string value)
		{
			if (key == null)
				throw new ArgumentNullException(KEY_COLUMN);
			// A maxKeyLen of zero or less turns the length check off.
			if (this.maxKeyLen > 0 && key.Length > this.maxKeyLen)
				throw new ArgumentException("Key is longer than '" + this.maxKeyLen.ToString() + "' characters.");

			SqlTable table = SqlTable.WhereColumnEqualsValue(this.tableName, null, KEY_COLUMN, key);
			table.Columns.Add(new SqlColumn(VALUE_COLUMN, table, null));

			IDbReader dbReader = database.ExecuteTableReader(this.tableName, table);
			value = null;
			bool found = false;
			try
			{
				// Only the first matching row is read. found is true even when that row's value is
				// null, so the indexer gives null both for a missing key and for a stored null.
				if (dbReader.Read())
				{
					found = true;
					if (!dbReader.IsNull(VALUE_COLUMN))
						value = dbReader.GetString(VALUE_COLUMN);
				}
			}
			finally
			{
				// The reader is closed whether or not Read or GetString threw.
				dbReader.Close();
			}
			return found;
		}

		public void Add(string key, string value)
		{
			if (key == null)
				throw new ArgumentNullException(KEY_COLUMN);

			DbTable table = new DbTable(tableSchema);
			// Row items follow the schema's column order, key first and then value.
			table.Rows.Add(new object[] { key, value });

			DBStatistics stats;
			database.InsertTable(tableName, table, null, out stats);
		}

		public void Remove(string key)
		{
			database.DeleteRows(tableName, KEY_COLUMN, key);
		}

		/// <summary>
		/// Read-only. Returns null when the key is absent or its stored value is null.
		/// </summary>
		public string this[string key]
		{
			get
			{
				string value;
				if (TryGetValue(key, out value))
					return value;
				return null;
			}
		}
	}
}
