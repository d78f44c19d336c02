// Stand-in for Devart dotConnect (Devart.Common.DbCommandBase): a command run through the inner connection of its DbConnectionBase.
using System;
using System.Data;
using System.Data.Common;

namespace Devart.Common
{
    public abstract class DbCommandBase : DbCommand
    {
        private DbConnectionBase connection;

        protected DbCommandBase(string commandText, DbConnectionBase connection)
        {
            CommandText = commandText;
            CommandTimeout = 30;
            CommandType = CommandType.Text;
            this.connection = connection;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout { get; set; }

        public override CommandType CommandType { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        public override bool DesignTimeVisible { get; set; }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set { connection = (DbConnectionBase)value; }
        }

        protected override DbTransaction DbTransaction { get; set; }

        /// <summary>The callers pass no parameters; this stand-in carries none.</summary>
        protected override DbParameterCollection DbParameterCollection
        {
            get { throw new NotSupportedException("Command parameters are not carried by this provider stand-in."); }
        }

        protected override DbParameter CreateDbParameter()
        {
            throw new NotSupportedException("Command parameters are not carried by this provider stand-in.");
        }

        /// <summary>Wraps a reader of the inner provider in this provider's reader type.</summary>
        protected abstract DbDataReader CreateReader(DbDataReader inner, DbConnectionBase connection);

        private DbCommand CreateInnerCommand()
        {
            if (connection == null)
                throw new InvalidOperationException("The command has no connection.");
            DbCommand inner = connection.RequireOpen().CreateCommand();
            inner.CommandText = CommandText;
            inner.CommandType = CommandType;
            inner.CommandTimeout = CommandTimeout;
            if (DbTransaction != null)
                inner.Transaction = DbTransaction;
            return inner;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            DbCommand inner = CreateInnerCommand();
            try
            {
                return CreateReader(inner.ExecuteReader(behavior), connection);
            }
            catch (Exception ex)
            {
                throw connection.TranslateException(ex);
            }
        }

        public override int ExecuteNonQuery()
        {
            using (DbCommand inner = CreateInnerCommand())
            {
                try
                {
                    return inner.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    throw connection.TranslateException(ex);
                }
            }
        }

        public override object ExecuteScalar()
        {
            using (DbCommand inner = CreateInnerCommand())
            {
                try
                {
                    return inner.ExecuteScalar();
                }
                catch (Exception ex)
                {
                    throw connection.TranslateException(ex);
                }
            }
        }

        /// <summary>
        /// Prepare and Cancel do nothing in this stub: a running command is not stopped, whereas in
        /// an ADO.NET provider such as dotConnect, Cancel tries to stop the command that is
        /// executing.
        /// </summary>
        public override void Prepare()
        {
        }

        public override void Cancel()
        {
        }
    }
}
