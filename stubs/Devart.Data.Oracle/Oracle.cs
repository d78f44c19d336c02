// Stand-in for Devart dotConnect for Oracle (Devart.Data.Oracle): ADO.NET types whose connection cannot be opened here.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
using Devart.Common;

namespace Devart.Data.Oracle
{
    public class OracleConnection : DbConnectionBase
    {
        public OracleConnection(string connectionString) : base(connectionString)
        {
        }

        public new OracleCommand CreateCommand()
        {
            return new OracleCommand(null, this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        /// <summary>No Oracle client is available in this build, so no connection is ever made.</summary>
        protected override DbConnection CreateInnerConnection()
        {
            // Any attempt to open fails in this stub with code 0 and an empty Errors list, whereas
            // dotConnect for Oracle opens a real session with an Oracle server.
            throw new OracleException("dotConnect for Oracle is not available: no Oracle connection can be made.", 0);
        }
    }

    public class OracleCommand : DbCommandBase
    {
        public OracleCommand() : base(null, null)
        {
        }

        public OracleCommand(string commandText, OracleConnection connection) : base(commandText, connection)
        {
        }

        public new OracleDataReader ExecuteReader()
        {
            return (OracleDataReader)base.ExecuteReader();
        }

        protected override DbDataReader CreateReader(DbDataReader inner, DbConnectionBase connection)
        {
            return new OracleDataReader(inner, connection);
        }
    }

    public class OracleDataReader : DbDataReaderBase
    {
        internal OracleDataReader(DbDataReader inner, DbConnectionBase connection) : base(inner, connection)
        {
        }
    }

    public class OracleDataAdapter : DbDataAdapter
    {
        public OracleDataAdapter(string selectCommandText, OracleConnection connection)
        {
            SelectCommand = new OracleCommand(selectCommandText, connection);
        }
    }

    /// <summary>Builds a dotConnect for Oracle connection string from typed settings.</summary>
    public class OracleConnectionStringBuilder : DbConnectionStringBuilder
    {
        private T Get<T>(string key, T fallback)
        {
            object value;
            return TryGetValue(key, out value) ? (T)Convert.ChangeType(value, typeof(T)) : fallback;
        }

        public string Server { get { return Get("Server", string.Empty); } set { this["Server"] = value; } }
        public string UserId { get { return Get("User Id", string.Empty); } set { this["User Id"] = value; } }
        public string Password { get { return Get("Password", string.Empty); } set { this["Password"] = value; } }
        public bool Direct { get { return Get("Direct", false); } set { this["Direct"] = value; } }
        public string Sid { get { return Get("Sid", string.Empty); } set { this["Sid"] = value; } }
        public int Port { get { return Get("Port", 1521); } set { this["Port"] = value; } }
        public bool Pooling { get { return Get("Pooling", true); } set { this["Pooling"] = value; } }
        public int MinPoolSize { get { return Get("Min Pool Size", 0); } set { this["Min Pool Size"] = value; } }
        public int MaxPoolSize { get { return Get("Max Pool Size", 100); } set { this["Max Pool Size"] = value; } }
    }

    public class OracleError
    {
        public OracleError(int code, string message)
        {
            Code = code;
            Message = message;
        }

        public int Code { get; private set; }
        public string Message { get; private set; }
    }

    public class OracleErrorCollection : ReadOnlyCollection<OracleError>
    {
        public OracleErrorCollection(IList<OracleError> errors) : base(errors)
        {
        }
    }

    /// <summary>An Oracle error; Code is the ORA number and Errors lists the errors reported with it.</summary>
    public class OracleException : DbException
    {
        public OracleException(string message, int code) : base(message)
        {
            Code = code;
            Errors = new OracleErrorCollection(new List<OracleError>());
        }

        public int Code { get; private set; }

        public OracleErrorCollection Errors { get; private set; }
    }
}
