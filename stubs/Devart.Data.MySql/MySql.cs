// Stand-in for Devart dotConnect for MySQL (Devart.Data.MySql): ADO.NET types over MySqlConnector.
using System;
using System.Data.Common;
using Devart.Common;

namespace Devart.Data.MySql
{
    public class MySqlConnection : DbConnectionBase
    {
        public MySqlConnection(string connectionString) : base(connectionString)
        {
        }

        private DbConnectionStringBuilder Builder
        {
            get { return new DbConnectionStringBuilder { ConnectionString = ConnectionString }; }
        }

        /// <summary>The server named by Host, Server or Data Source in the connection string.</summary>
        public string Host
        {
            get
            {
                DbConnectionStringBuilder builder = Builder;
                foreach (string key in new[] { "Host", "Server", "Data Source" })
                {
                    object value;
                    if (builder.TryGetValue(key, out value))
                        return Convert.ToString(value);
                }
                return string.Empty;
            }
        }

        /// <summary>The Port of the connection string (3306 when none is given); setting it writes it there.</summary>
        public int Port
        {
            get
            {
                object value;
                return Builder.TryGetValue("Port", out value) ? Convert.ToInt32(value) : 3306;
            }
            set
            {
                DbConnectionStringBuilder builder = Builder;
                builder["Port"] = value;
                ConnectionString = builder.ConnectionString;
            }
        }

        public new MySqlCommand CreateCommand()
        {
            return new MySqlCommand(null, this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        /// <summary>
        /// Passes the connection string to MySqlConnector, less the Devart keys it has no option for
        /// (it always talks Unicode and has no integrated security).
        /// </summary>
        protected override DbConnection CreateInnerConnection()
        {
            DbConnectionStringBuilder builder = Builder;
            builder.Remove("Unicode");
            builder.Remove("Integrated Security");
            return new MySqlConnector.MySqlConnection(builder.ConnectionString);
        }

        protected override Exception TranslateException(Exception exception)
        {
            MySqlConnector.MySqlException error = exception as MySqlConnector.MySqlException;
            return error == null ? exception : new MySqlException(error.Message, error.Number, error);
        }
    }

    public class MySqlCommand : DbCommandBase
    {
        public MySqlCommand() : base(null, null)
        {
        }

        public MySqlCommand(string commandText, MySqlConnection connection) : base(commandText, connection)
        {
        }

        public new MySqlDataReader ExecuteReader()
        {
            return (MySqlDataReader)base.ExecuteReader();
        }

        protected override DbDataReader CreateReader(DbDataReader inner, DbConnectionBase connection)
        {
            return new MySqlDataReader(inner, connection);
        }
    }

    public class MySqlDataReader : DbDataReaderBase
    {
        internal MySqlDataReader(DbDataReader inner, DbConnectionBase connection) : base(inner, connection)
        {
        }
    }

    public class MySqlDataAdapter : DbDataAdapter
    {
        public MySqlDataAdapter()
        {
        }

        public MySqlDataAdapter(string selectCommandText, MySqlConnection connection)
        {
            SelectCommand = new MySqlCommand(selectCommandText, connection);
        }
    }

    /// <summary>An error of the MySQL server or client; Code is the MySQL error number (e.g. 1045).</summary>
    public class MySqlException : DbException
    {
        public MySqlException(string message, int code, Exception innerException) : base(message, innerException)
        {
            Code = code;
        }

        public int Code { get; private set; }
    }
}
