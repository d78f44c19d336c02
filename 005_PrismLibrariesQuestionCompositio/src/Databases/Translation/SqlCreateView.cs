/*
 * Describes a create-view statement: the view's name, the ISqlTable it is built from, and a
 * temporary flag.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
	internal class SqlCreateView : ISqlCreateView
	{
		private string tableName;
		private ISqlTable sqlTable;
		private bool temporary;

		public SqlCreateView(string tableName, ISqlTable sqlTable, bool temporary)
		{
			this.tableName = tableName;
			this.sqlTable = sqlTable;
			this.temporary = temporary;
		}

		public string TableName
		{
			get { return tableName; }
		}

		public ISqlTable SqlTable
		{
			get { return sqlTable; }
		}

		/// <summary>
		/// Temporary is the only member that can change after construction.
		/// </summary>
		public bool Temporary
		{
			get { return temporary; }
			set { temporary = value; }
		}
	}
}
