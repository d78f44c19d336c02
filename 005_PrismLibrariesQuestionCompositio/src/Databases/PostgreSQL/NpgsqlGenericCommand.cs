/*
 * Adapts a SqlCommand to the IDbCommand interface by forwarding every property and method to the
 * wrapped command. Behaviour is added only where types differ: both ExecuteReader overloads wrap
 * their result in NpgsqlGenericDataReader, and the Connection and Transaction setters cast the
 * incoming interface back to the SqlClient type.
 */
using Prism.Libraries.QuestionComposition.Data;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Prism.Libraries.QuestionComposition.Databases.PostgreSQL
{

    public class NpgsqlGenericCommand: IDbCommand
    {
        /// <summary>
        /// Stored as given and dereferenced by every member, so a command passed as null fails at
        /// first use rather than in the constructor.
        /// </summary>
        private SqlCommand command;

        public NpgsqlGenericCommand(SqlCommand command)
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

        public CommandType CommandType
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

        public IDbConnection Connection
        {
            get
            {
                return command.Connection;
            }
            // The cast accepts only a SqlConnection or null; any other IDbConnection throws
            // InvalidCastException.
            set
            {
                command.Connection = (SqlConnection) value;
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

        /// <summary>
        /// Both overloads return the SqlDataReader inside an NpgsqlGenericDataReader, so callers
        /// never see the raw reader type.
        /// </summary>
        public IDataReader ExecuteReader(CommandBehavior behavior)
        {
            return new NpgsqlGenericDataReader(command.ExecuteReader(behavior));
        }

        public IDataReader ExecuteReader()
        {
            return new NpgsqlGenericDataReader(command.ExecuteReader());
        }

        public object ExecuteScalar()
        {
            return command.ExecuteScalar();
        }

        /// <summary>
        /// Returns the wrapped command's own parameter collection, so parameters added through this
        /// property go straight onto that command.
        /// </summary>
        public IDataParameterCollection Parameters
        {
            get
            {
                return command.Parameters;
            }
        }

        public void Prepare()
        {
            command.Prepare();
        }

        public IDbTransaction Transaction
        {
            get
            {
                return command.Transaction;
            }
            // As with Connection, only a SqlTransaction or null is accepted; other transaction
            // types throw InvalidCastException.
            set
            {
                command.Transaction = (SqlTransaction) value;
            }
        }

        public UpdateRowSource UpdatedRowSource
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

        /// <summary>
        /// Disposing the wrapper disposes the wrapped command, so the wrapper owns it after
        /// construction.
        /// </summary>
        public void Dispose()
        {
            command.Dispose();
        }

        #endregion
    }
}
