/*
 * Describes an index on a table: its name, the owning table's name, the clustered and unique
 * flags, and a dictionary of its columns. The name is fixed at construction, defaults to a new
 * GUID, and is the key the index is stored under in dictionaries. Serialize hands the index to
 * TableIndexWriter.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases
{
	/// <summary>
	/// Describes an index defined on the columns of a table.
	/// </summary>
	public class TableIndex : ITableIndex, Prism.Runtime.Common.Collections.IDictionaryElement, Prism.Libraries.QuestionComposition.Databases.Serialization.ISerializable
	{
		private string name;
		private string tableName;
		private bool isClustered;
		private bool isUnique;
		private DataColumnDictionary columns;

		public TableIndex(string name, string tableName, bool isClustered, bool isUnique)
		{
			// A null name is replaced by a GUID, so every index still has a dictionary key.
			if(name == null)
				this.name = Guid.NewGuid().ToString();
			else
				this.name = name;
			this.tableName = tableName;
			this.isClustered = isClustered;
			this.isUnique = isUnique;
			this.columns = new DataColumnDictionary();
		}

		/// <summary>
		/// The shorter overloads default to clustered and not unique.
		/// </summary>
		public TableIndex(string name, string tableName) : this(name, tableName, true, false) {}

		public TableIndex(string tableName, bool isClustered, bool isUnique) : this(Guid.NewGuid().ToString(), tableName, isClustered, isUnique) {}

		public TableIndex(string tableName) : this(Guid.NewGuid().ToString(), tableName, true, false) {}

		/// <summary>
		/// Gets the columns that make up this index.
		/// </summary>
		public DataColumnDictionary Columns
		{
			get { return this.columns; }
		}

		/// <summary>
		/// Creates a copy of this index including copies of its columns.
		/// </summary>
		public TableIndex Clone()
		{
			// The constructor assigns a fresh GUID name, which is overwritten below so the copy
			// keeps this index's name. Columns are added as clones, so editing them leaves the
			// original untouched.
			TableIndex index = new TableIndex(this.tableName);
			index.isClustered = this.isClustered;
			index.isUnique = this.isUnique;
			index.name = this.name;
			for(int i = 0; i < this.Columns.Count; i++)
				index.Columns.Add(this.Columns[i].Clone());
			return index;
		}

		public string Name
		{
			get { return this.name; }
		}

		public string TableName
		{
			get { return this.tableName; }
		}

		public bool IsClustered
		{
			get { return this.isClustered; }
			set { this.isClustered = value; }
		}

		public bool IsUnique
		{
			get { return this.isUnique; }
			set { this.isUnique = value; }
		}

		IDataColumnDictionary ITableIndex.Columns
		{
			get { return this.Columns; }
		}

		public string Serialize()
		{
			return new Prism.Libraries.QuestionComposition.Databases.Serialization.TableIndexWriter().Write((object)this);
		}

		object Prism.Runtime.Common.Collections.IDictionaryElement.Key
		{
			// The dictionary key is Name, so lookups by index name find this element.
			get { return this.Name; }
		}
	}
}
