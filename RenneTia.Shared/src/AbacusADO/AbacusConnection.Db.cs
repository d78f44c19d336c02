/*
 * Maps the IDbConnection members onto the connection. ConnectionString returns the server text and
 * cannot be set, Database is the cube's ID, and State follows IsOpen. Commands created here are
 * bound to this connection, and transactions are refused.
 */
using System;
using System.Data;
using RenneTia.Shared.Types;

namespace AbacusADO
{
    /// <summary>
    /// ADO.NET face of the connection: the question library opens it as an IDbConnection and runs
    /// AbacusCommand objects over the query service of the cube.
    /// </summary>
    public partial class AbacusConnection : IDbConnection
    {
        public string ConnectionString
        {
            get { return _server; }
            set { throw new NotSupportedException("The server is given when the connection is created."); }
        }

        /// <summary>
        /// No timeout value is held, so 0 is reported.
        /// </summary>
        public int ConnectionTimeout { get { return 0; } }

        public string Database { get { return Cube == null ? null : Cube.ID; } }

        public ConnectionState State { get { return IsOpen ? ConnectionState.Open : ConnectionState.Closed; } }

        public IDbTransaction BeginTransaction()
        {
            throw new NotSupportedException("Abacus queries run without transactions.");
        }

        public IDbTransaction BeginTransaction(IsolationLevel il)
        {
            return BeginTransaction();
        }

        public void ChangeDatabase(string databaseName)
        {
            // Replaces the cube with a new ECube built from the name, while the open channel stays
            // as it is. Commands query whichever cube is current when they execute.
            Cube = new ECube(databaseName);
        }

        public IDbCommand CreateCommand()
        {
            return new AbacusCommand(this);
        }

        public IDbCommand CreateCommand(string commandText)
        {
            return new AbacusCommand(this) { CommandText = commandText };
        }
    }
}
