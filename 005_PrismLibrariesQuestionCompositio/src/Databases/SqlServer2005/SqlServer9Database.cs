/*
 * Database type for the sql2005 provider key. Through attributes it registers runners for table,
 * table-where-column and raw SQL queries, with TableQuery as the default query. It inherits the
 * SqlServer8Database behaviour, but supplies a 2005 script generator and reports that the rank
 * function is supported.
 */
using System.Data.SqlClient;

using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.SqlServer;
using Prism.Libraries.QuestionComposition.Databases.SqlServer2005.Translation;
using Prism.Libraries.QuestionComposition.Databases.Translation;

namespace Prism.Libraries.QuestionComposition.Databases.SqlServer2005
{	
	[QueryRunnerAttribute(
		typeof(TableQuery),
		typeof(TableQueryRunner<SqlServer9Database>))]
	
	[QueryRunnerAttribute(
		typeof(TableWhereColumnQuery),
		typeof(TableWhereColumnQueryRunner<SqlServer9Database>))]
		
	[QueryRunnerAttribute(
		typeof(SqlQuery),
		typeof(SqlQueryRunner))]
	
	[DefaultQueryAttribute(typeof(TableQuery))]
	public class SqlServer9Database : SqlServer8Database
	{
		public const string PROVIDER = "sql2005";

        /// <summary>
        /// A new generator is created on every call.
        /// </summary>
        public override ISqlScripter GetSqlScripter()
        {
            return new SqlServer2005ScriptGenerator();
        }

		protected override bool SupportsSqlRankFunction
		{
			get { return true; }
		}

		/// <summary>
		/// Forwards the server, database, user name and password from the properties object to the
		/// four-string constructor.
		/// </summary>
		public SqlServer9Database(DatabaseConnectionProperties cp) :
			this(cp.Server, cp.Database, cp.UserName, cp.Password)
		{ }

		public SqlServer9Database(string serverName, string databaseName, string userName, string password) :
			base(serverName, databaseName, userName, password)
		{ }
	}
}
