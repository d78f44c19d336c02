/*
 * Carries the table name and file name for a create-table-from-dump statement, both fixed once
 * constructed.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
	public class SqlCreateTableFromDump : ISqlCreateTableFromDump
	{
		private string tableName;
		private string fileName;

		/// <summary>
		/// Both values stay null here, because neither property has a setter.
		/// </summary>
		public SqlCreateTableFromDump()
		{
			tableName = null;
			fileName = null;
		}

		public SqlCreateTableFromDump(string tableName, string fileName)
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
