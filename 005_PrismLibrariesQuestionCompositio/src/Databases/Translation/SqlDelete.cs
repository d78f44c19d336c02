/*
 * Describes a delete statement on a named table, with an optional schema name and an optional
 * where clause assigned after construction.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
	/// <summary>
	/// Summary description for SqlDelete.
	/// </summary>
	internal class SqlDelete : ISqlDelete
	{
		private string tableName;
		private string schemaName;
		private IBooleanExpression whereClause;

		public SqlDelete(string tableName, string schemaName)
		{
			// The table name is required; a null schema name is accepted.
			if (tableName == null)
				throw new ArgumentNullException("tableName");
			this.tableName = tableName;
			this.schemaName = schemaName;
			// Starts with no where clause; WhereClause is the only settable member.
			whereClause = null;
		}

		public string TableName
		{
			get { return tableName; }
		}

		public string SchemaName
		{
			get { return schemaName; }
		}

		public IBooleanExpression WhereClause
		{
			get { return whereClause; }
			set { whereClause = value; }
		}
	}
}
