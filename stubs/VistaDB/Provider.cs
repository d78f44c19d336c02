// Stand-in for VistaDB 4 (VistaDB.Provider): VistaDBConnection and VistaDBCommand, handing on to
// a SQLite database file through Microsoft.Data.Sqlite.
using System;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace VistaDB.Provider
{
    /// <summary>
    /// Connection to a database file, e.g. <c>Data Source="C:\logs\log.vdb4";</c>.
    /// </summary>
    public class VistaDBConnection : DbConnection
    {
        private static readonly object _providerLock = new object();
        private static bool _providerSet;

        private readonly SqliteConnection _inner;

        public VistaDBConnection() : this(string.Empty)
        {
        }

        /// <summary>
        /// The connection string goes to SQLite unchanged, so it takes Microsoft.Data.Sqlite
        /// keywords rather than VistaDB's own, and commands on this connection run in SQLite's SQL
        /// dialect, not VistaDB's.
        /// </summary>
        public VistaDBConnection(string connectionString)
        {
            EnsureProvider();
            _inner = new SqliteConnection(connectionString);
        }

        /// <summary>
        /// Uses the system sqlite3 library (on Mono "sqlite3" maps to libsqlite3.so.0).
        /// </summary>
        internal static void EnsureProvider()
        {
            lock (_providerLock)
            {
                if (!_providerSet)
                {
                    SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_sqlite3());
                    _providerSet = true;
                }
            }
        }

        internal SqliteConnection Inner
        {
            get { return _inner; }
        }

        public override string ConnectionString
        {
            get { return _inner.ConnectionString; }
            set { _inner.ConnectionString = value; }
        }

        public override string Database
        {
            get { return _inner.Database; }
        }

        public override string DataSource
        {
            get { return _inner.DataSource; }
        }

        public override string ServerVersion
        {
            get { return _inner.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return _inner.State; }
        }

        public override void ChangeDatabase(string databaseName)
        {
            _inner.ChangeDatabase(databaseName);
        }

        public override void Open()
        {
            _inner.Open();
        }

        public override void Close()
        {
            _inner.Close();
        }

        public override DataTable GetSchema()
        {
            return _inner.GetSchema();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return _inner.BeginTransaction(isolationLevel);
        }

        protected override DbCommand CreateDbCommand()
        {
            return new VistaDBCommand { Connection = this };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A command on a VistaDBConnection. <c>CREATE DATABASE 'path', ...</c> creates an empty
    /// database file at path and needs no open connection; other text runs as SQL.
    /// </summary>
    public class VistaDBCommand : DbCommand
    {
        private static readonly Regex CreateDatabase = new Regex(@"^\s*CREATE\s+DATABASE\s+'((?:[^']|'')*)'", RegexOptions.IgnoreCase);

        private readonly SqliteCommand _inner = new SqliteCommand();
        private VistaDBConnection _connection;

        public override string CommandText
        {
            get { return _inner.CommandText; }
            set { _inner.CommandText = value; }
        }

        public override int CommandTimeout
        {
            get { return _inner.CommandTimeout; }
            set { _inner.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return _inner.CommandType; }
            set { _inner.CommandType = value; }
        }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return _inner.UpdatedRowSource; }
            set { _inner.UpdatedRowSource = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
            set
            {
                _connection = (VistaDBConnection)value;
                _inner.Connection = _connection == null ? null : _connection.Inner;
            }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return _inner.Parameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return _inner.Transaction; }
            set { _inner.Transaction = (SqliteTransaction)value; }
        }

        public override void Cancel()
        {
            _inner.Cancel();
        }

        /// <summary>
        /// Only the quoted path of CREATE DATABASE is used: options after it are ignored and an
        /// empty SQLite file is made, unlike VistaDB, which applies them; a doubled quote stands
        /// for one, so 'C:\it''s.vdb4' gives C:\it's.vdb4.
        /// </summary>
        public override int ExecuteNonQuery()
        {
            Match create = CreateDatabase.Match(CommandText ?? string.Empty);
            if (create.Success)
            {
                string path = create.Groups[1].Value.Replace("''", "'");
                VistaDBConnection.EnsureProvider();
                var builder = new SqliteConnectionStringBuilder { DataSource = path, Mode = SqliteOpenMode.ReadWriteCreate };
                using (var connection = new SqliteConnection(builder.ToString()))
                {
                    connection.Open();
                }
                return 0;
            }
            return _inner.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            return _inner.ExecuteScalar();
        }

        public override void Prepare()
        {
            _inner.Prepare();
        }

        protected override DbParameter CreateDbParameter()
        {
            return _inner.CreateParameter();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return _inner.ExecuteReader(behavior);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
