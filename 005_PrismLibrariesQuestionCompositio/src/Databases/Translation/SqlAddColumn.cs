namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
	/// <summary>
	/// Represents SQL Add Column clause of the Alter Table clause.
	/// </summary>
	internal class SqlAddColumn : ISqlAddColumn
	{
		private string tableName;
		private IDataColumn column;

		/// <summary>
		/// Neither argument is checked, so a null table name or column reaches whoever renders the
		/// statement.
		/// </summary>
		public SqlAddColumn(string tableName, IDataColumn column)
		{
			this.tableName = tableName;
			this.column = column;
		}

		public string TableName
		{
			get { return tableName; }
		}

		public IDataColumn Column
		{
			get { return column; }
		}
	}
}
