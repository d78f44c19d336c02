/*
 * Read-only pair of a table name and a file name for a create-table-dump statement.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
	public class SqlCreateTableDump : ISqlCreateTableDump
	{
		private string tableName;
		private string fileName;

		/// <summary>
		/// Both stay null here, since the properties have no setters.
		/// </summary>
		public SqlCreateTableDump()
		{
			tableName = null;
			fileName = null;
		}

		public SqlCreateTableDump(string tableName, string fileName)
		{
			this.tableName = tableName;
			this.fileName = fileName;
		}

		public string TableName
		{
			get { return tableName; }
		}
		
		public string FileName
		{
			get { return fileName; }
		}
	}
}
