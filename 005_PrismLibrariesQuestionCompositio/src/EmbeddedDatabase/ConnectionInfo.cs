/*
 * Carries the settings needed to reach one table: server, database and table name, which are
 * required, plus an optional user name and password. The values cannot change once the object is
 * built.
 */
using System;

namespace Prism.Libraries.QuestionComposition.EmbeddedDatabase
{
	public class ConnectionInfo
	{
		#region Private member variables.

		private string server;
		private string database;
		private string username;
		private string password;
		private string tableName;

		#endregion

		#region Constructors.

		public ConnectionInfo(string server, string database, string tableName)
		{
			// A null server, database or table name throws. User name and password are not
			// checked, and they stay null when omitted.
			if (server == null) throw new ArgumentNullException("server");
			if (database == null) throw new ArgumentNullException("database");
			if (tableName == null) throw new ArgumentNullException("tableName");
			this.server = server;
			this.database = database;
			this.tableName = tableName;
		}

		public ConnectionInfo(string server, string database, string tableName, string userName, string password)
			: this(server, database, tableName)
		{
			this.username = userName;
			this.password = password;
		}

		/// <summary>
		/// Chains with a null password, so only the user name is set.
		/// </summary>
		public ConnectionInfo(string server, string database, string tableName, string userName)
			: this(server, database, tableName, userName, null)
		{
		}

		#endregion

		#region Public read-only properties.

		public string Server
		{
			get { return server; }
		}

		public string Database
		{
			get { return database; }
		}

		public string TableName
		{
			get { return tableName; }
		}

		public string UserName
		{
			get { return username; }
		}

		public string Password
		{
			get { return password; }
		}
 
		#endregion
	}
}
