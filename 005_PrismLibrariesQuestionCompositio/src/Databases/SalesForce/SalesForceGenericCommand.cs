/*
 * Adapts a SqlCommand to IDbCommand by forwarding each member to the wrapped command. Readers it
 * returns are wrapped in SalesForceGenericDataReader, so callers get that type instead of a
 * SqlDataReader. The Connection and Transaction setters cast the interface values back to their
 * SqlClient types. Disposing the wrapper disposes the wrapped command.
 */
using System.Data.SqlClient;
using System.Data;
using System;


namespace Prism.Libraries.QuestionComposition.Databases.SalesForce
{
    public class SalesForceGenericCommand : IDbCommand
    {
        /// <summary>
        /// The wrapper keeps no state of its own, so every setting applied through it is stored on
        /// this SqlCommand.
        /// </summary>
        private SqlCommand command;
        public SalesForceGenericCommand(SqlCommand command)
        {
            this.command = command;
        }

        #region IDbCommand Members

        public void Cancel()
        {
            command.Cancel();
        }

        public string CommandText
        {
            get
            {
                return command.CommandText;
            }
            set
            {
                command.CommandText = value;
            }
        }

        public int CommandTimeout
        {
            get
            {
                return command.CommandTimeout;
            }
            set
            {
                command.CommandTimeout = value;
            }
        }

        public System.Data.CommandType CommandType
        {
            get
            {
                return command.CommandType;
            }
            set
            {
                command.CommandType = value;
            }
        }

        public System.Data.IDbConnection Connection
        {
            get
            {
                return command.Connection;
            }
            set
            {
                // The cast throws InvalidCastException for any IDbConnection that is not a
                // SqlConnection; null passes through unchanged.
                command.Connection = (SqlConnection)value;
            }
        }

        public IDbDataParameter CreateParameter()
        {
            return command.CreateParameter();
        }

        public int ExecuteNonQuery()
        {
            return command.ExecuteNonQuery();
        }

        public System.Data.IDataReader ExecuteReader(System.Data.CommandBehavior behavior)
        {
            // The behavior flags reach SqlCommand.ExecuteReader unchanged; only the returned
            // reader is wrapped.
            return new SalesForceGenericDataReader(command.ExecuteReader(behavior));
        }

        public System.Data.IDataReader ExecuteReader()
        {
            return new SalesForceGenericDataReader(command.ExecuteReader());
        }

        public object ExecuteScalar()
        {
            return command.ExecuteScalar();
        }

        public System.Data.IDataParameterCollection Parameters
        {
            get
            {
                // The command's own parameter collection is returned, so parameters added through
                // it belong to the wrapped command.
                return command.Parameters;
            }
        }

        public void Prepare()
        {
            command.Prepare();
        }

        public System.Data.IDbTransaction Transaction
        {
            get
            {
                return command.Transaction;
            }
            set
            {
                // As with Connection, only a SqlTransaction or null can be assigned without an
                // InvalidCastException.
                command.Transaction = (SqlTransaction)value;
            }
        }

        public System.Data.UpdateRowSource UpdatedRowSource
        {
            get
            {
                return command.UpdatedRowSource;
            }
            set
            {
                command.UpdatedRowSource = value;
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            command.Dispose();
        }

        #endregion
    }
}
