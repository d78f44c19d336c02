/*
 * Describes an insert into a named table of the values supplied by an IDbReader.
 */
using System;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
	/// <summary>
	/// Represents SQL Insert clause.
	/// </summary>
	internal class SqlInsert : ISqlInsert
	{
		private string tableName;
		private IDbReader values;

		public SqlInsert(string tableName, IDbReader values)
		{
			// Both arguments are required: either being null throws ArgumentNullException before
			// any field is set.
			if (tableName == null)
				throw new ArgumentNullException("tableName");
			if (values == null)
				throw new ArgumentNullException("values");
			this.tableName = tableName;
			this.values = values;
		}

		public string TableName
		{
			get { return tableName; }
		}

		public IDbReader Values
		{
			get { return values; }
		}
	}
}
