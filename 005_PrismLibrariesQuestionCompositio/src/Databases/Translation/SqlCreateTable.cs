/*
 * Read-only description of a create-table statement: a table name and the ITableSchema it should
 * follow, both stored as given without null checks.
 */
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
	internal class SqlCreateTable : ISqlCreateTable
	{
		private string tableName;
		private ITableSchema tableSchema;

		public SqlCreateTable(string tableName, ITableSchema tableSchema)
		{
			this.tableName = tableName;
			this.tableSchema = tableSchema;
		}
		public string TableName
		{
			get { return tableName; }
		}
		public ITableSchema TableSchema
		{
			get { return tableSchema; }
		}
	}

}
