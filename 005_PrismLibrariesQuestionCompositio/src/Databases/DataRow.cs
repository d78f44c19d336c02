/*
 * Holds one row as an object array, which can also be read as a tuple of IMember values and
 * serialised through DataRowWriter. The constructor records whether any item is an
 * ErroneousRowItem. ResizeRow can set that flag when shrinking, and the indexer setter never
 * updates it. IsEmpty returns true for a row built with no items, or when every item is null or
 * DBNull.
 */
using System;
using Prism.Libraries.QuestionComposition.Databases.Serialization;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Databases
{
	public class DataRow : IDataRow, ITuple, Prism.Libraries.QuestionComposition.Databases.Serialization.ISerializable
	{
		/// <summary>
		/// IMember[] reaches the base as object[] through array covariance, so assigning a
		/// non-IMember through the row indexer throws ArrayTypeMismatchException. The members field
		/// refers to that same array.
		/// </summary>
		internal class DataRowTuple : DataRow
		{
			private IMember[] members;


			public DataRowTuple(IMember[] members) : base(members)
			{
				this.members = members;
			}

			public DataRowTuple(int dimensionCount) : this(new IMember[dimensionCount]) { }

			/// <summary>
			/// Leaves items null and the row marked empty, as the internal DataRow constructor
			/// does.
			/// </summary>
			public DataRowTuple() {}
		}


		private object[] items;
		private bool containsErrors;
		private bool isEmpty;

		#region Resize

		/// <summary>
		/// Requires a non-null items array. A positive delta copies the items into a longer array
		/// whose new slots are null. A negative delta keeps the first Length+delta items, so 5
		/// items with delta -2 keeps items 0 to 2.
		/// </summary>
		internal void ResizeRow(int delta)
		{
			if (delta == 0)
				return;

			object[] newItems;
			int i;
			if (delta > 0)
			{
				newItems = new object[items.Length + delta];
				for (i = 0; i < items.Length; i++)
					newItems[i] = items[i];
				for (i = 0; i < delta; i++)
					newItems[items.Length + delta - 1] = null;
				items = newItems;
			}
			else
			{
				newItems = new object[items.Length + delta];
				for (int j = 0; j < newItems.Length; j++)
				{
					newItems[j] = items[j];
					// This only ever sets the flag, so an error item dropped by the shrink does
					// not clear it.
					if (newItems[j] is ErroneousRowItem)
						containsErrors = true;
				}
				items = newItems;
			}
		}

		#endregion

		#region Properties

		#region Empty

		/// <summary>
		/// Each access builds a new instance, so two reads of Empty are different references.
		/// </summary>
		public static DataRow Empty
		{
			get
			{
				return new DataRow();
			}
		} 

		#endregion

		#endregion constructors

		#region constructors

		internal DataRow()
		{
			isEmpty = true;
			containsErrors = false;
		}

		public DataRow(object[] items)
		{
			if (items == null)
				throw new ArgumentNullException("items");

			this.items = items;
			// Here the flag only marks a zero-length array, and IsEmpty also checks the item
			// values.
			this.isEmpty = items.Length == 0;
			this.containsErrors = false;
			for (int i = 0; i < items.Length; i++)
				if (items[i] is ErroneousRowItem)
				{
					this.containsErrors = true;
					break;
				}
		}

		/// <summary>
		/// Items start null, so IsEmpty is true until a value is set.
		/// </summary>
		public DataRow(int itemCount) : this(new object[itemCount]) { }

		#endregion

		#region Item Count

		public int ItemCount
		{
			get
			{
				// Returns zero for rows built without items, whose array stays null.
				return items == null ? 0 : items.Length;
			}
		}

		#endregion

		#region Indexers

		public object this[int index]
		{
			get
			{
				return items[index];
			}
			set
			{
				items[index] = value;
			}
		} 

		#endregion

		#region IsEmpty

		public bool IsEmpty
		{
			get
			{
				if (isEmpty)
					return true;
				for (int i = 0; i < items.Length; i++)
					if (items[i] != DBNull.Value && items[i] != null)
						return false;
				return true;
			}
		} 

		#endregion

		#region Contains Errors

		public bool ContainsErrors
		{
			get
			{
				return containsErrors;
			}
		} 

		#endregion

		public object[] Items
		{
			get
			{
				return items;
			}
		}

		#region Serialization

		public string Serialize()
		{
			return new DataRowWriter().Write(this);
		}

		#endregion

		#region ITuple Members

		IMember ITuple.this[int index]
		{
			// Throws InvalidCastException when the item is not an IMember.
			get { return (IMember)items[index]; }
		}

		int ITuple.DimensionCount
		{
			get { return items.Length; }
		}

		#endregion
	}
}
