// Stand-in for the RSSBus ADO.NET Provider for QuickBooks (System.Data.RSSBus.QuickBooks): connection, command, reader, adapter, exception.
using System.Data.Common;

namespace System.Data.RSSBus.QuickBooks
{
    public class QuickBooksConnection : DbConnection
    {
        public QuickBooksConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString { get; set; }

        public override string Database { get { return string.Empty; } }

        public override string DataSource { get { return string.Empty; } }

        public override string ServerVersion { get { throw new InvalidOperationException("The connection is not open."); } }

        public override ConnectionState State { get { return ConnectionState.Closed; } }

        /// <summary>Connects to the QuickBooks connector at URL; it cannot be reached from this build.</summary>
        public override void Open()
        {
            // Open always throws in this stub, unlike the RSSBus provider, which connects to
            // QuickBooks; State therefore stays Closed.
            throw QuickBooksException.NotConnected();
        }

        public override void Close()
        {
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new InvalidOperationException("The connection is not open.");
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new InvalidOperationException("The connection is not open.");
        }

        public new QuickBooksCommand CreateCommand()
        {
            return new QuickBooksCommand(null, this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }
    }

    /// <summary>A command on a QuickBooksConnection; running it needs the connector, which cannot be reached here.</summary>
    public class QuickBooksCommand : DbCommand
    {
        private QuickBooksConnection connection;

        public QuickBooksCommand(string commandText, QuickBooksConnection connection)
        {
            CommandText = commandText;
            this.connection = connection;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public override bool DesignTimeVisible { get; set; }
        protected override DbTransaction DbTransaction { get; set; }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set { connection = (QuickBooksConnection)value; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            // Parameters are not supported in this stub, unlike the RSSBus provider, whose
            // commands carry parameters; reading Parameters or creating one throws
            // NotSupportedException.
            get { throw new NotSupportedException("Command parameters are not carried by this provider stand-in."); }
        }

        protected override DbParameter CreateDbParameter()
        {
            throw new NotSupportedException("Command parameters are not carried by this provider stand-in.");
        }

        public new QuickBooksDataReader ExecuteReader()
        {
            // Every Execute method throws the not-connected exception in this stub instead of
            // running the command against QuickBooks as the RSSBus provider does.
            throw QuickBooksException.NotConnected();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            throw QuickBooksException.NotConnected();
        }

        public override int ExecuteNonQuery()
        {
            throw QuickBooksException.NotConnected();
        }

        public override object ExecuteScalar()
        {
            throw QuickBooksException.NotConnected();
        }

        public override void Prepare()
        {
        }

        public override void Cancel()
        {
        }
    }

    /// <summary>Rows of a QuickBooks query; only an open connection gives one.</summary>
    public abstract class QuickBooksDataReader : DbDataReader
    {
    }

    public class QuickBooksDataAdapter : DbDataAdapter
    {
        public QuickBooksDataAdapter(string selectCommandText, QuickBooksConnection connection)
        {
            SelectCommand = new QuickBooksCommand(selectCommandText, connection);
        }
    }

    public class QuickBooksException : DbException
    {
        public QuickBooksException(string message) : base(message)
        {
        }

        internal static QuickBooksException NotConnected()
        {
            return new QuickBooksException("Not connected: the QuickBooks connector cannot be reached from this build.");
        }
    }
}
