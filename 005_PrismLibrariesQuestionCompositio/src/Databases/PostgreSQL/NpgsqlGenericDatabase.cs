/*
 * Concrete database that declares, through attributes, which runner handles SqlQuery, TableQuery
 * and TableWhereColumnQuery, and supplies connections and commands. GetPreparedConnection returns
 * an unopened NpgsqlConnection built from the stored server, database, port and credentials,
 * always with SSL required.
 */
using Npgsql;
using System.Data.SqlClient;
using System.Data;

namespace Prism.Libraries.QuestionComposition.Databases.PostgreSQL
{   
    [QueryRunner(typeof(SqlQuery), typeof(SqlQueryRunner))]
	[QueryRunner(typeof(TableQuery), typeof(TableQueryRunner<NpgsqlGenericDatabase>))]
	[QueryRunner(typeof(TableWhereColumnQuery), typeof(TableWhereColumnQueryRunner<NpgsqlGenericDatabase>))]
    public class NpgsqlGenericDatabase :NpgsqlDatabase
    {
        public NpgsqlGenericDatabase(NpgsqlConnectionProperties cp)
            : this(cp.Server, cp.Database, cp.UserName, cp.Password,cp.Provider)
        {
            // Runs after the chained constructor, so the caller's timeout replaces the default of
            // 30 set there.
            ConnectionTimeOut = cp.TimeOut;

        }


        public NpgsqlGenericDatabase(string serverName, string databaseName, string userName, string password,string provider)
            : base(serverName, databaseName, userName, password, false, provider)
        {
            ConnectionTimeOut = 30;
        }

        public override IDbConnection GetPreparedConnection()
        {
            NpgsqlConnectionStringBuilder sb = new NpgsqlConnectionStringBuilder();
            sb.Username = UserName;
            sb.Database = DatabaseName;
            sb.Port = Port;
            sb.Host = ServerName;
            // The builder only holds values that are then formatted into the string by hand; the
            // returned connection is left closed for the caller to open.
            string connStr = string.Format("Server={0};Database={1};UID={2};PWD={3};Port={4};SSL=true;Sslmode=Require", sb.Host, sb.Database,sb.Username,password,sb.Port);
            var cs = new NpgsqlConnection(connStr);
            return cs;
        }

        public override IDbCommand CreateCommand()
        {
            // The cast assumes the base command is a SqlCommand; any other type throws
            // InvalidCastException.
            return new NpgsqlGenericCommand((SqlCommand)base.CreateCommand());
        }
    }
}
