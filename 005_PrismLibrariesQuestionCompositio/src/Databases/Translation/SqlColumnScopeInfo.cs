/*
 * Pairs a collection of required columns with a common where-clause expression; both can be
 * replaced through their setters.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
	internal class SqlColumnScopeInfo
	{
		private SqlColumnCollection reqColumns;
		private IBooleanExpression commonWhereClauseExpression;

		public SqlColumnScopeInfo(IBooleanExpression commonWhereClauseExpression)
		{
			// Each instance starts with its own empty collection, not a shared one.
			reqColumns = new SqlColumnCollection();
			this.commonWhereClauseExpression = commonWhereClauseExpression;
		}

		/// <summary>
		/// The parameterless form leaves the common where clause null.
		/// </summary>
		public SqlColumnScopeInfo()
			: this(null)
		{
		}

		public SqlColumnCollection ReqColumns
		{
			get { return reqColumns; }
			set { reqColumns = value; }
		}

		public IBooleanExpression CommonWhereClauseExpression
		{
			get { return commonWhereClauseExpression; }
			set { commonWhereClauseExpression = value; }
		}
	}
}
