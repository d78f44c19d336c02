using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;

namespace Prism.Libraries.QuestionComposition.Databases.SqlServer
{
    /// <summary>
    /// Adapts a SqlCommand to IDbCommand so that callers only see the generic interfaces, and every
    /// member forwards to the wrapped command.
    /// </summary>
    public class SqlServerGenericCommand : IDbCommand
    {
        /// <summary>Initializes a new instance of the
        /// Prism::Data::Library::Databases::SqlServer::SqlServerGenericCommand class.</summary>
        /// <param name="command">The internal SqlCommand instance that represents the command.</param>
        public SqlServerGenericCommand(SqlCommand command)
        {
            // The command is not checked for null, so a null here only fails on the first member
            // call.
            this.command = command;
        }

        /// <summary>Cancels the execution of a command.</summary>
        public void Cancel()
        {
            command.Cancel();
        }

        /// <summary>Gets or sets the Transact-SQL statement, table name or stored procedure to
        /// execute at the data source.</summary>
        /// <value>The Transact-SQL statement or stored procedure to execute. The default value
        /// is an empty string.</value>
        /// <remarks>When the CommandType property is set to TableDirect, set the
        /// CommandText to the name of the table to be accessed. You can set the CommandText to
        /// the name of a stored procedure. When the command is executed, pass the stored
        /// procedure name to the Execute method.</remarks>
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

        /// <summary>Gets or sets the wait time before terminating the attempt to execute a
        /// command and generating an error.</summary>
        /// <value>The time in seconds to wait for the command to execute. The default value is 30
        /// seconds.</value>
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

        /// <summary>Indicates or specifies how the CommandText property is
        /// interpreted.</summary>
        /// <value>One of the CommandType values. The default is Text.</value>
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

        /// <summary>Gets or sets the Connection used by this
        /// SqlServerGenericCommand.</summary>
        /// <value>The connection to the data source. The default value is null.</value>
        public IDbConnection Connection
        {
            set
            {
                // Only a SqlConnection may be assigned; any other IDbConnection throws
                // InvalidCastException in the cast.
                command.Connection = (SqlConnection)value;
            }
            get
            {
                return command.Connection;
            }
        }

        /// <summary>Creates a new instance of a IDbDataParameter
        /// object.</summary>
        /// <returns>A IDbDataParameter object.</returns>
        public IDbDataParameter CreateParameter()
        {
            return command.CreateParameter();
        }

        /// <summary>Executes a Transact-SQL statement against the Connection and returns the
        /// number of rows affected.</summary>
        /// <returns>The number of rows affected.</returns>
        public int ExecuteNonQuery()
        {
            return command.ExecuteNonQuery();
        }

        /// <summary>Sends the CommandText to the Connection and builds a
        /// IDataReader using one of the
        /// CommandBehavior values.</summary>
        /// <param name="behavior">One of the CommandBehavior values.</param>
        /// <returns>A IDataReader object.</returns>
        public IDataReader ExecuteReader(CommandBehavior behavior)
        {
            // Readers come back wrapped so callers stay on IDataReader; the generic adapter owns
            // the underlying SqlDataReader.
            return new SqlServerGenericDataReader(command.ExecuteReader(behavior));
        }

        /// <summary>Sends the CommandText to the Connection and builds a
        /// IDataReader.</summary>
        /// <returns>A IDataReader object.</returns>
        public IDataReader ExecuteReader()
        {
            return new SqlServerGenericDataReader(command.ExecuteReader());
        }

        /// <summary>Executes the query, and returns the first column of the first row in the
        /// result set returned by the query. Additional columns or rows are ignored.</summary>
        /// <returns>The first column of the first row in the result set, or a null reference (Nothing in Visual Basic) if the result set is empty.</returns>
        /// <remarks>
        /// Use the ExecuteScalar method to retrieve a single value (for example, an
        /// aggregate value) from a database. This requires less code than using the
        /// ExecuteReader method, and then performing the operations necessary to generate the
        /// single value using the data returned by a
        /// IDataReader.
        /// </remarks>
        public object ExecuteScalar()
        {
            return command.ExecuteScalar();
        }

        /// <summary>Gets the IDataParameterCollection of parameters for the
        /// Connection.</summary>
        /// <value>The parameters of the Transact-SQL statement or stored procedure. The default
        /// is an empty collection.</value>
        public IDataParameterCollection Parameters
        {
            get
            {
                return command.Parameters;
            }
        }


        /// <summary>Creates a prepared (or compiled) version of the command on the data
        /// source.</summary>
        public void Prepare()
        {
            command.Prepare();
        }

        /// <summary>Gets or sets the IDbTransaction within which the
        /// Connection executes.</summary>
        /// <value>The transaction within which a Connection object executes. The
        /// default value is a null reference (Nothing in Visual Basic).</value>
        public IDbTransaction Transaction
        {
            set
            {
                // Only a SqlTransaction may be assigned; another IDbTransaction implementation
                // fails the cast.
                command.Transaction = (SqlTransaction)value;
            }
            get
            {
                return command.Transaction;
            }
        }

        /// <summary>Gets or sets if and how command results are applied to the
        /// DataRow by the Update method
        /// of the IDbDataAdapter.</summary>
        /// <value>One of the UpdateRowSource values. The default is
        /// UpdateRowSource.Both.</value>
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

        #region IDisposable Members

        /// <summary>Releases all resources used by the Component.</summary>
        public void Dispose()
        {
            // Disposes the wrapped SqlCommand; the connection it uses is not disposed here.
            command.Dispose();
        }

        #endregion

        private SqlCommand command;
    }
}
