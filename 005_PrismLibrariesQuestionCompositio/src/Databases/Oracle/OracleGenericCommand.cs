/*
 * Adapts a Devart OracleCommand to IDbCommand with no state of its own, so every property read or
 * write goes straight to the driver command. The readers it returns are the driver's own, not
 * wrapped in a GenericDataReader.
 */
using System.Data;
using Devart.Data.Oracle;

namespace Prism.Libraries.QuestionComposition.Databases.Oracle
{
    /// <summary>
    /// Command handed out by OracleDatabase.CreateCommand: exposes the Oracle driver command
    /// through the plain IDbCommand interface; every member forwards to the wrapped command,
    /// which the wrapper owns (Dispose disposes it).
    /// </summary>
    public class OracleGenericCommand : IDbCommand
    {
        /// <summary>
        /// Set once in the constructor and readonly, so the wrapper always works on the same driver
        /// command.
        /// </summary>
        private readonly OracleCommand command;

        public OracleGenericCommand(OracleCommand command)
        {
            this.command = command;
        }

        public string CommandText { get { return command.CommandText; } set { command.CommandText = value; } }
        public int CommandTimeout { get { return command.CommandTimeout; } set { command.CommandTimeout = value; } }
        public CommandType CommandType { get { return command.CommandType; } set { command.CommandType = value; } }
        /// <summary>
        /// The setter casts to OracleConnection, so assigning a connection from another provider
        /// throws InvalidCastException, while null passes through.
        /// </summary>
        public IDbConnection Connection { get { return command.Connection; } set { command.Connection = (OracleConnection)value; } }
        public IDataParameterCollection Parameters { get { return command.Parameters; } }
        /// <summary>
        /// The setter casts to DbTransaction, so an IDbTransaction that is not a DbTransaction
        /// throws InvalidCastException.
        /// </summary>
        public IDbTransaction Transaction { get { return command.Transaction; } set { command.Transaction = (System.Data.Common.DbTransaction)value; } }
        public UpdateRowSource UpdatedRowSource { get { return command.UpdatedRowSource; } set { command.UpdatedRowSource = value; } }

        public void Cancel() { command.Cancel(); }
        public IDbDataParameter CreateParameter() { return command.CreateParameter(); }
        public int ExecuteNonQuery() { return command.ExecuteNonQuery(); }
        public IDataReader ExecuteReader() { return command.ExecuteReader(); }
        public IDataReader ExecuteReader(CommandBehavior behavior) { return command.ExecuteReader(behavior); }
        public object ExecuteScalar() { return command.ExecuteScalar(); }
        public void Prepare() { command.Prepare(); }
        /// <summary>
        /// Disposing the wrapper also disposes the driver command, so neither may be used
        /// afterwards.
        /// </summary>
        public void Dispose() { command.Dispose(); }
    }
}
