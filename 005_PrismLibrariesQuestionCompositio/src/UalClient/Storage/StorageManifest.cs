using System;
using System.Collections.Generic;

using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Translation;


namespace Prism.Libraries.QuestionComposition.UalClient.Storage
{
	/// <summary>
	/// The StorageManifest is an entity designed to hold physical table information
	/// for the user physical and general manifest tables.
	/// </summary>
	public partial class StorageManifest
	{
		private string name;
		private IStorageDatabase database;
		private DataColumnDictionary dataColumns;

		/// <summary>
		/// Returns a string array of column names in the specified collection of columns
		/// </summary>
		/// <param name="dataColumns">The IDataColumn array</param>
		/// <returns>An array of strings containing the column names</returns>
		private string [] GetColumnNamesArray (IDataColumn[] dataColumns)
		{
			string [] names = new string [dataColumns.Length];
			for (int count = 0; count < dataColumns.Length; count++)
			{
				IDataColumn dataColumn = dataColumns[count];
				names[count] = dataColumn.Name;
			}

			return names;
		}

		/// <summary>
		/// Creates an instance of the StorageManifest
		/// </summary>
		/// <param name="name">The table name</param>
		/// <param name="database">An IStorageServer holding the storage manifest</param>
		public StorageManifest(string name, IStorageDatabase database)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			if (database == null)
				throw new ArgumentNullException("database");

			this.database = database;
			this.name = name;
			this.dataColumns = new DataColumnDictionary();
		}

		/// <summary>
		/// The attribute columns defining the table
		/// </summary>
		public DataColumnDictionary DataColumns
		{
			get { return this.dataColumns; }
		}

		/// <summary>
		/// Validates the manifest's table schema and if needed
		/// creates it.
		/// </summary>
		public void Validate()
		{
			if (!this.database.TableExists(this.name))
			{
				TableSchema schema = new TableSchema();
				schema.TableName = this.name;
				// Columns must be added to DataColumns before Validate is called, because the
				// schema is copied from them at creation.
				schema.DataColumns.AddRange(this.DataColumns);

				DBStatistics stats;
				// The statistics returned by the database are discarded.
				this.database.CreateTable(this.name, schema, out stats);
			}
		}
	}
}
