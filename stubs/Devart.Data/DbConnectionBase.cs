// Stand-in for Devart dotConnect (Devart.Common.DbConnectionBase): a connection that hands the work on to an inner ADO.NET connection.
using System;
using System.Data;
using System.Data.Common;

namespace Devart.Common
{
    public abstract class DbConnectionBase : DbConnection
    {
        private ConnectionState state = ConnectionState.Closed;

        protected DbConnectionBase(string connectionString)
        {
            ConnectionString = connectionString ?? string.Empty;
        }

        public override string ConnectionString { get; set; }

        /// <summary>The open connection of the provider that does the work; null while closed.</summary>
        protected internal DbConnection InnerConnection { get; private set; }

        /// <summary>Makes the provider's connection for ConnectionString, or throws the provider's error when none can be had.</summary>
        protected abstract DbConnection CreateInnerConnection();

        /// <summary>Turns an error of the inner provider into this provider's exception type.</summary>
        protected internal virtual Exception TranslateException(Exception exception)
        {
            // The error comes back unchanged and SalesforceConnection does not override this, so
            // in this stub errors from the inner provider keep their own type instead of arriving
            // as a SalesforceException as in dotConnect.
            return exception;
        }

        public override void Open()
        {
            if (state == ConnectionState.Open)
                return;
            DbConnection inner = CreateInnerConnection();
            try
            {
                inner.Open();
            }
            catch (Exception ex)
            {
                inner.Dispose();
                throw TranslateException(ex);
            }
            InnerConnection = inner;
            state = ConnectionState.Open;
            OnStateChange(new StateChangeEventArgs(ConnectionState.Closed, ConnectionState.Open));
        }

        public override void Close()
        {
            if (InnerConnection == null)
                return;
            InnerConnection.Dispose();
            InnerConnection = null;
            state = ConnectionState.Closed;
            OnStateChange(new StateChangeEventArgs(ConnectionState.Open, ConnectionState.Closed));
        }

        internal DbConnection RequireOpen()
        {
            if (InnerConnection == null)
                throw new InvalidOperationException("The connection is not open.");
            return InnerConnection;
        }

        public override ConnectionState State { get { return state; } }

        public override string Database { get { return InnerConnection != null ? InnerConnection.Database : string.Empty; } }

        public override string DataSource { get { return InnerConnection != null ? InnerConnection.DataSource : string.Empty; } }

        public override string ServerVersion { get { return RequireOpen().ServerVersion; } }

        public override void ChangeDatabase(string databaseName)
        {
            RequireOpen().ChangeDatabase(databaseName);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return RequireOpen().BeginTransaction(isolationLevel);
        }

        public override DataTable GetSchema()
        {
            return RequireOpen().GetSchema();
        }

        public override DataTable GetSchema(string collectionName)
        {
            return RequireOpen().GetSchema(collectionName);
        }

        public override DataTable GetSchema(string collectionName, string[] restrictionValues)
        {
            return RequireOpen().GetSchema(collectionName, restrictionValues);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }
    }
}
