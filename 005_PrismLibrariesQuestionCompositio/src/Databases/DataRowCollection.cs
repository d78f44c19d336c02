/*
 * Ordered list of DataRow objects stored through the CollectionBase B* methods, and also its own
 * cursor over those rows. The explicit IEnumerator members keep the position and current row on
 * the collection itself. That allows one walk at a time per instance, and Reset is needed before
 * walking again. IDataRow overloads cast to DataRow and forward to the typed methods.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using Prism.Libraries.QuestionComposition.Databases.Serialization;

namespace Prism.Libraries.QuestionComposition.Databases
{
	public class DataRowCollection : Prism.Runtime.Common.Collections.CollectionBase, IDataRowContainer, IDataRowEnumerator, ISerializableEnumerator
	{
		#region Initialization

		public DataRowCollection()
		{
			list = new ArrayList();
			iteratorIndex = -1;
			iteratorCurrentItem = null;
		} 

		#endregion

		#region Iterators

		/// <summary>
		/// A value of -1 means before the first row. MoveNext increments it and caches the row at
		/// the new position.
		/// </summary>
		private int iteratorIndex;
		private IDataRow iteratorCurrentItem;
		#endregion
		#region Add

		public void Add(object[] rowItems)
		{
			if (rowItems == null)
				throw new ArgumentNullException("items");
			this.Add(new DataRow(rowItems));
		}

		public void Add(DataRow row)
		{
			base.BAdd(row);
		}

		/// <summary>
		/// Appends the other collection's backing list in one insert at the end. A null argument
		/// fails with NullReferenceException.
		/// </summary>
		public void AddRange(DataRowCollection rows)
		{
			base.BInsertRange(this.Count, rows.list);
		}

		public void Insert(int index, DataRow row)
		{
			base.BInsert(index, row);
		}

		#endregion

		#region Remove

		public void Remove(DataRow row)
		{
			base.BRemove(row);
		}


		public void RemoveAt(int index)
		{
			base.BRemoveAt(index);
		}

		public void Clear()
		{
			base.BClear();
		}

		#endregion

		#region Accessors

		public bool Contains(DataRow row)
		{
			return base.BContains(row);
		}

		public int IndexOf(DataRow row)
		{
			return base.BIndexOf(row);
		}

		public DataRow this[int index]
		{
			get
			{
				return this.BGetElementAt(index) as DataRow;
			}
		}

		#endregion

		#region IDataRowContainer Members

		IDataRow IDataRowContainer.this[int index]
		{
			get { return this[index]; }
		}

		public void Add(IDataRow row)
		{
			// The cast throws InvalidCastException for any IDataRow that is not a DataRow.
			Add((DataRow)row);
		}

		public void Insert(int index, IDataRow row)
		{
			Insert(index, (DataRow)row);
		}

		public void Remove(IDataRow row)
		{
			Remove((DataRow)row);
		}

		#endregion

		#region IDataRowEnumerator Members

		IDataRow IDataRowEnumerator.CurrentRow
		{
			get { return this.iteratorCurrentItem; }
		}

		#endregion

		#region IEnumerator Members

		void IEnumerator.Reset()
		{
			this.iteratorIndex = -1;
			this.iteratorCurrentItem = null;
		}

		object IEnumerator.Current
		{
			get { return this.iteratorCurrentItem; }
		}

		bool IEnumerator.MoveNext()
		{
			// Example: with 3 rows the index moves through 0, 1 and 2, then the fourth call sees
			// 2+1 equal to 3 and returns false. An empty collection returns false on the first
			// call.
			if (this.iteratorIndex + 1 == this.Count)
			{
				this.iteratorCurrentItem = null;
				return false;
			}
			this.iteratorIndex++;
			iteratorCurrentItem = this[iteratorIndex];

			return true;
		}

		#endregion

		#region ISerializableEnumerator Members

		ISerializable ISerializableEnumerator.this[int index]
		{
			get { return this[index]; }
		}

		int IDataRowContainer.Count
		{
			get { return Count; }
		}

		int ISerializableEnumerator.Count
		{
			get { return Count; }
		}

		#endregion
	}
}
