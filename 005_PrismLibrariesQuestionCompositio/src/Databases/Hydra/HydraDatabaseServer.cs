/*
 * Represents a server reached by a DSN. The DSN becomes serverName, each prepared connection is a
 * HydraConnection for it, and each requested database name produces a HydraDatabase built from
 * that name alone. GetDatabaseNames runs a query over an open connection, collects the first
 * column of every row, and then disposes the command and closes the connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Odbc;
using System.Data;

namespace Prism.Libraries.QuestionComposition.Databases.Hydra
{
    public class HydraDatabaseServer : DatabaseServer
    {
        /// <summary>
        /// A null DSN is rejected at once, while an empty string is accepted and passed on
        /// unchanged.
        /// </summary>
        public HydraDatabaseServer(string dsn)
        {
            if (dsn == null)
            {
                throw new ArgumentNullException("dsn");
            }
            serverName = dsn;
        }

        public override System.Data.IDbConnection GetPreparedConnection()
        {
            return new HydraConnection(serverName);
        }

        protected override IExceptionProvider GetExceptionProvider()
        {
            throw new NotSupportedException();
        }

        public override IDatabase GetDatabase(string databaseName)
        {
            return new HydraDatabase(databaseName);
        }

        /// <summary>
        /// Rows are read in order until Read returns false; the finally block disposes the command
        /// and hands the connection back to CloseConnection whether or not the query succeeded.
        /// </summary>
        public override List<string> GetDatabaseNames()
        {
            DataSet dataSet = new DataSet();
            HydraConnection con = (HydraConnection)GetOpenConnection();
            HydraCommand commmand = null;
            HydraDataReader reader = null;
            List<string> DBNames = new List<string>();
            try
            {
                commmand = (HydraCommand)con.CreateCommand();
                commmand.CommandText = "Select * from sys.databases";
                reader = (HydraDataReader)commmand.ExecuteReader();
                while (reader.Read())
                {
                    // The string cast throws InvalidCastException when the first column holds
                    // DBNull or any non-string value.
                    DBNames.Add((string)reader.GetValue(0));
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
            finally
            {
                commmand.Dispose();
                CloseConnection(con);
            }
            return DBNames;
        }        
    }
}
