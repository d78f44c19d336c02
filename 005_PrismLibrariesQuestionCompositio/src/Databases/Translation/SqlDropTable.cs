/*
 * Describes a drop-table statement by table name and optional schema name, both read-only.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
	/// <summary>
	/// Represents SQL Drop Table clause.
	/// </summary>
	internal class SqlDropTable : ISqlDropTable
	{
		private string tableName;
		private string schemaName;

		public SqlDropTable(string tableName, string schemaName)
		{
			// A null table name throws ArgumentNullException; a null schema name is stored as is.
			if (tableName == null)
				throw new ArgumentNullException("tableName");
			this.tableName = tableName;
			this.schemaName = schemaName;
		}

		public string TableName
		{
			get { return tableName; }
		}

		public string SchemaName
		{
			get { return schemaName; }
		}
	}
}
