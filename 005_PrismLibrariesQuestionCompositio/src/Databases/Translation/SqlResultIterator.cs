/*
 * Implements IResultIterator and is constructed from an ADO.NET IDataReader, a Query and a
 * string-to-string dictionary passed as the calculated members cache.
 */
using System;
using System.Data;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
	public class SqlResultIterator : IResultIterator
	{
		public SqlResultIterator(IDataReader dataReader, Query givenQuery, System.Collections.Generic.Dictionary<string, string> calculatedMembersCache)
		{
		}

		public bool MoveNext()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public object[] GetValues()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public int FieldCount
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public bool HasRows
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public void Close()
		{
			throw new Exception("The method or operation is not implemented.");
		}
	}
}
