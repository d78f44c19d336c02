/*
 * Server type that lists databases from SYS.DATABASES and creates SqlServer9Database objects
 * carrying this server's name and credentials.
 */
using System;
using Prism.Libraries.QuestionComposition.Databases.SqlServer;

namespace Prism.Libraries.QuestionComposition.Databases.SqlServer2005
{
	public class SqlServer9Server : SqlServer8Server
	{
		/// <summary>
		/// Besides returning the query, this sets the inherited databaseNameColumn to NAME, the
		/// SYS.DATABASES column that holds database names.
		/// </summary>
		protected override string AllDatabasesSQL()
		{
			this.databaseNameColumn = "NAME";
			return "SELECT * FROM SYS.DATABASES";
		}

		public SqlServer9Server(string serverName, string userName, string password) :
			base(serverName, userName, password)
		{ }

		public override IDatabase GetDatabase(string databaseName)
		{
			// A null name throws here, while an empty name passes through unchecked.
			if(databaseName == null)
				throw new ArgumentNullException("databaseName");
			return new SqlServer9Database(this.serverName, databaseName, this.userName, this.password);
		}
	}
}
