/*
 * Acts as the server-level entry point. It creates SqlConnections from the stored connection
 * string and SalesForceDatabase objects that carry the server's credentials and access token. Its
 * list of database names is fixed.
 */
using System.Data.SqlClient;
using System.Data;
using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Databases.SalesForce
{
    public class SalesForceServer : DatabaseServer
    {
        protected string databaseNameColumn;

        public override IDbConnection GetPreparedConnection()
        {
            return new SqlConnection(connectionString); 
        }

        protected override IExceptionProvider GetExceptionProvider()
        {
            return new SalesForceExceptionProvider();
        }

        protected virtual string AllDatabasesSQL()
        {
            // Sets databaseNameColumn as a side effect, so that field holds this column name only
            // after this method has run.
            databaseNameColumn = "DATABASE_NAME";
            return "EXEC sp_databases";
        }

        public SalesForceServer(string userName, string password, string acsessToken)
        {
            this.userName = userName;
            this.password = password;
            AcsessToken = acsessToken;
        }
        public string AcsessToken { get; set; }

        public override IDatabase GetDatabase(string databaseName)
        {
            if (databaseName == null)
                throw new System.ArgumentNullException("databaseName");

            // Only the name is checked; serverName, userName, password and AcsessToken are passed
            // on exactly as stored.
            return new SalesForceDatabase(serverName, databaseName, userName, password, AcsessToken);
        }


        public override List<string> GetDatabaseNames()
        {
            // No query is made; the list always holds the single name "SalesForce".
            List<string> strList = new List<string>();
            strList.Add("SalesForce");
            return strList;
        }
    }
}
