/*
 * Keeps DataColumn objects in insertion order with lookup by column name, storing them through the
 * DictionaryBase B* methods over an ArrayList and a Hashtable. It answers size questions by
 * summing column sizes, either over all columns or only over character types. It can also copy the
 * date-time columns into a new dictionary. Explicit interface members forward to the public
 * indexers, so callers using IDataColumnDictionary, IDataColumnContainer or
 * ISerializableEnumerator see the same columns in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Collections;

using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition.Databases.Serialization;

namespace Prism.Libraries.QuestionComposition.Databases
{
	public class DataColumnDictionary : Prism.Runtime.Common.Collections.DictionaryBase, IDataColumnDictionary
	{
		#region intialization

		// Constructor
		public DataColumnDictionary()
		{
			list = new ArrayList();
			hashtable = new Hashtable();
			caseSensitive = false;
		}

		#endregion

		#region IEnumerable<DataColumn> Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			return list.GetEnumerator();
		}

		IEnumerator<DataColumn> IEnumerable<DataColumn>.GetEnumerator()
		{
			// OfType drops entries that are not DataColumn, so the typed enumeration can yield
			// fewer items than the untyped one over the same list.
			return list.OfType<DataColumn>().GetEnumerator();
		}

		#endregion

		#region Add

		public void Add(DataColumn column)
		{
			base.BAdd(column);
		}

		/// <summary>
		/// If given a DataColumnDictionary then the fast copy operation is performed.
		/// </summary>
		public void AddRange(IEnumerable<DataColumn> columns)
		{
			// A null sequence is ignored rather than rejected.
			if (columns == null)
				return;

			// A DataColumnDictionary source is appended at index Count from its backing list in
			// one insert. Any other sequence goes through BAdd one column at a time.
			if (columns is DataColumnDictionary)
				this.BInsertRange(this.Count, (columns as DataColumnDictionary).list);
			else
				foreach (DataColumn column in columns)
					this.BAdd(column);
		}

		public void Add(
			string columnName,
			SqlDbType dataType,
			int dataSize
			)
		{
			// columnName is passed as both of the first two DataColumn arguments.
			Add(new DataColumn(columnName, columnName, dataType, dataSize));
		}

		#endregion

		#region Insert/Remove

		public void Insert(int index, DataColumn column)
		{
			base.BInsert(index, column);
		}

		public void Remove(DataColumn column)
		{
			base.BRemove(column);
		}

		public void RemoveAt(int index)
		{
			base.BRemoveAt(index);
		}

		#endregion

		#region Clear

		public void Clear()
		{
			base.BClear();
		} 

		/// <summary>
		/// Builds a new dictionary with the columns whose IsDateTime is true, in their current
		/// order. If none match, it returns an empty dictionary.
		/// </summary>
		public DataColumnDictionary GetDateTimeColumns()
		{
			DataColumnDictionary retDict = new DataColumnDictionary();
			for (int i = 0; i < this.Count; i++)
			{
				DataColumn col = this[i];
				if (col.IsDateTime)
					retDict.Add(col);
			}
			return retDict;
		}

		#endregion

		#region Accessors

		public new DataColumn this[int index]
		{
			// The as cast yields null for an entry that is not a DataColumn instead of throwing.
			get { return base.BGetElementAt(index) as DataColumn; }
			set { base.BSetElementAt(index, value); }
		}

		public new DataColumn this[string columnName]
		{
			get { return base.BGetElementByKey(columnName) as DataColumn; }
			set { base.BSetElementByKey(columnName, value); }
		}

		IDataColumn IDataColumnDictionary.this[string columnName]
		{
			get { return this[columnName]; }
		}

		public bool Contains(string columnName)
		{
			return base.BContainsKey(columnName);
		}

		public bool Contains(IDataColumn column)
		{
			return base.BContains(column);
		}

		public int IndexOf(string columnName)
		{
			return base.BIndexOfKey(columnName);
		}

		public int IndexOf(IDataColumn column)
		{
			return base.BIndexOf(column);
		}

		/// <summary>
		/// Same key lookup as the string indexer, typed as IDataColumn. It returns null when the
		/// entry is not an IDataColumn.
		/// </summary>
		public IDataColumn GetItem(string tableName)
		{
			return base.BGetElementByKey(tableName) as IDataColumn;
		}

		/// <summary>
		/// The new column takes the old one's position because it is inserted at the index the old
		/// one was removed from. The cast throws InvalidCastException when newColumn is another
		/// IDataColumn implementation.
		/// </summary>
		public void Replace(IDataColumn oldColumn, IDataColumn newColumn)
		{
			int index = this.IndexOf(oldColumn);
			this.RemoveAt(index);
			this.Insert(index, (DataColumn)newColumn);
		}

		#endregion

		#region IDataColumnContainer Members

		IDataColumn IDataColumnContainer.this[int index]
		{
			get { return this[index]; }
		}

		/// <summary>
		/// Sums DataSize over all columns. For example, DbDictionary's default key and val columns
		/// of 2000 each give 4000.
		/// </summary>
		public int TotalSize
		{
			get
			{
				int size = 0;
				for (int i = 0; i < this.Count; i++)
					size += this[i].DataSize;
				return size;
			}
		}

		/// <summary>
		/// Same loop as TotalSize, summing DataRealSize instead.
		/// </summary>
		public int TotalRealSize
		{
			get
			{
				int realSize = 0;
				for (int i = 0; i < this.Count; i++)
					realSize += this[i].DataRealSize;
				return realSize;
			}
		}

		/// <summary>
		/// Only NChar, NText, NVarChar, Char, Text and VarChar columns count, and every other type
		/// adds nothing.
		/// </summary>
		public int TextSize
		{
			get
			{
				int size = 0;
				for (int i = 0; i < this.Count; i++)
				{
					DataColumn col = this[i];
					if (col.DataType == SqlDbType.NChar || col.DataType == SqlDbType.NText || col.DataType == SqlDbType.NVarChar || col.DataType == SqlDbType.Char || col.DataType == SqlDbType.Text || col.DataType == SqlDbType.VarChar)
						size += col.DataSize;
				}
				return size;
			}
		}

		/// <summary>
		/// Uses the same six-type filter as TextSize, summing DataRealSize.
		/// </summary>
		public int TextRealSize
		{
			get
			{
				int realSize = 0;
				for (int i = 0; i < this.Count; i++)
				{
					DataColumn col = this[i];
					if (col.DataType == SqlDbType.NChar || col.DataType == SqlDbType.NText || col.DataType == SqlDbType.NVarChar || col.DataType == SqlDbType.Char || col.DataType == SqlDbType.Text || col.DataType == SqlDbType.VarChar)
						realSize += col.DataRealSize;
				}
				return realSize;
			}
		}

		IDataColumnContainer IDataColumnContainer.GetDateTimeColumns()
		{
			return GetDateTimeColumns();
		}

		#endregion

		#region ISerializableEnumerator Members

		ISerializable ISerializableEnumerator.this[int index]
		{
			get { return this[index]; }
		}

		int ISerializableEnumerator.Count
		{
			get { return Count; }
		}

		#endregion
	}
}
