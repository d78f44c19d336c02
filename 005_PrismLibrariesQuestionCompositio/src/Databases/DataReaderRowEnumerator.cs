/*
 * Wraps an IDataReader as a forward-only row enumerator, copying each record's values into a new
 * DataRow on MoveNext. Current is null before the first move and after the reader runs out. Reset
 * is allowed only until MoveNext has been called once.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Prism.Libraries.QuestionComposition.Databases
{
	internal class DataReaderRowEnumerator : IDataRowEnumerator
	{
		private IDataReader dataReader;
		private IDataRow currentRow;
		private bool validReset;


		public DataReaderRowEnumerator(IDataReader dataReader)
		{
			if (dataReader == null)
				throw new System.ArgumentNullException("dataReader");

			this.dataReader = dataReader;
			this.validReset = true;

			this.currentRow = null;
		}


		#region IDataRowEnumerator Members

		public IDataRow CurrentRow
		{
			get { throw new System.Exception("The method or operation is not implemented."); }
		}

		#endregion

		#region IEnumerator Members

		public object Current
		{
			get { return currentRow; }
		}

		public bool MoveNext()
		{
			// The flag is cleared before reading, so even a MoveNext that returns false makes a
			// later Reset throw.
			this.validReset = false;
			bool moved = dataReader.Read();
			if (moved)
			{
				object[] items = new object[dataReader.FieldCount];
				dataReader.GetValues(items);
				currentRow = new DataRow(items);
			}
			else
				currentRow = null;
			return moved;
		}

		public void Reset()
		{
			if (!validReset)
				throw new System.InvalidOperationException("Cannot reset the enumerator after it has begun reading.");
		}

		#endregion
	}
}
