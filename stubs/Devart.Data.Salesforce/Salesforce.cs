// Stand-in for Devart dotConnect for Salesforce (Devart.Data.Salesforce): ADO.NET types whose connection is refused (no Salesforce sign-in here).
using System;
using System.Collections.Generic;
using System.Data.Common;
using Devart.Common;

namespace Devart.Data.Salesforce
{
    public class SalesforceConnection : DbConnectionBase
    {
        public SalesforceConnection(string connectionString) : base(connectionString)
        {
            Cache = new SalesforceCache();
        }

        /// <summary>The local metadata and data cache of the connection.</summary>
        public SalesforceCache Cache { get; private set; }

        public new SalesforceCommand CreateCommand()
        {
            return new SalesforceCommand(null, this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        /// <summary>The Salesforce service cannot be reached from this build, so signing in always fails.</summary>
        protected override DbConnection CreateInnerConnection()
        {
            // Every attempt to open the connection ends here in a SalesforceException in this
            // stub, unlike dotConnect for Salesforce, which signs in to the Salesforce service
            // with the connection string's credentials.
            throw SalesforceException.NotConnected();
        }
    }

    /// <summary>The connection's cache; it is filled from the service, which is never signed in here.</summary>
    public class SalesforceCache
    {
        /// <summary>
        /// Each member of this cache throws the same not-signed-in SalesforceException in this stub
        /// instead of reading or changing cached data.
        /// </summary>
        public void RefreshMetadata()
        {
            throw SalesforceException.NotConnected();
        }

        public List<string> GetCachedTables()
        {
            throw SalesforceException.NotConnected();
        }

        public void Disable(string tableName)
        {
            throw SalesforceException.NotConnected();
        }
    }

    public class SalesforceCommand : DbCommandBase
    {
        public SalesforceCommand(string commandText, SalesforceConnection connection) : base(commandText, connection)
        {
        }

        protected override DbDataReader CreateReader(DbDataReader inner, DbConnectionBase connection)
        {
            return new SalesforceDataReader(inner, connection);
        }
    }

    public class SalesforceDataReader : DbDataReaderBase
    {
        internal SalesforceDataReader(DbDataReader inner, DbConnectionBase connection) : base(inner, connection)
        {
        }
    }

    public class SalesforceDataAdapter : DbDataAdapter
    {
        public SalesforceDataAdapter()
        {
        }

        public SalesforceDataAdapter(string selectCommandText, SalesforceConnection connection)
        {
            SelectCommand = new SalesforceCommand(selectCommandText, connection);
        }
    }

    /// <summary>Builds a dotConnect for Salesforce connection string from typed settings.</summary>
    public class SalesforceConnectionStringBuilder : DbConnectionStringBuilder
    {
        private T Get<T>(string key, T fallback)
        {
            object value;
            return TryGetValue(key, out value) ? (T)Convert.ChangeType(value, typeof(T)) : fallback;
        }

        public string Host { get { return Get("Host", string.Empty); } set { this["Host"] = value; } }
        public string UserId { get { return Get("User Id", string.Empty); } set { this["User Id"] = value; } }
        public string Password { get { return Get("Password", string.Empty); } set { this["Password"] = value; } }
        public string SecurityToken { get { return Get("Security Token", string.Empty); } set { this["Security Token"] = value; } }
        public bool SystemObjects { get { return Get("System Objects", false); } set { this["System Objects"] = value; } }
        public int ConnectionTimeout { get { return Get("Connection Timeout", 15); } set { this["Connection Timeout"] = value; } }
    }

    public class SalesforceException : DbException
    {
        public SalesforceException(string message) : base(message)
        {
        }

        internal static SalesforceException NotConnected()
        {
            return new SalesforceException("Not signed in: the Salesforce service cannot be reached from this build.");
        }
    }
}
