#region

using System;
using System.Data;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases;

#endregion

namespace Prism.Libraries.QuestionComposition.UalClient
{
	/// <summary>
	/// Represents a command.
	/// </summary>
    public class UalCommand : IDbCommand
    {
        #region Fields
        ///<summary>
        /// The default time out value: 45.
        ///</summary>
        private const int DEFAULT_TIME_OUT = 45;

        ///<summary>
        /// Private field.
        ///</summary>
        private UalConnection connection;

        ///<summary>
        /// Private field.
        ///</summary>
        private Query query;

        ///<summary>
        /// Private field.
        ///</summary>
        private int timeOut;
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new <see cref="UalCommand"/> instance.
        /// </summary>
        public UalCommand()
        {
            connection = null;
            query = null;
        }

        /// <summary>
        /// Creates a new <see cref="UalCommand"/> instance.
        /// </summary>
        /// <param name="connection">Connection.</param>
        public UalCommand(UalConnection connection)
            : this()
        {
            this.connection = connection;
            // Only this constructor sets the time out; the parameterless one leaves it at zero.
            timeOut = DEFAULT_TIME_OUT;
        }
		#endregion

		/// <summary>
		/// Executes the query.
		/// </summary>
        /// <param name="query">Query.</param>
        /// <returns>A <see cref="UalDataReader"/> object.</returns>
        public UalDataReader ExecuteReader(Query query)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }
            if (connection == null)
            {
                // The parameter name reports the Connection property, since the connection is not
                // an argument of this method.
                throw new ArgumentNullException("Connection", "Property not set.");
            }
            
            // The database is the one that runs the query's data source (for a local source, its
            // store), as QueryBatch takes it, not the Connection property; that property only has to
            // be non-null.
            IAnalyticDatabase db = (IAnalyticDatabase)DatabaseManager.GetDatabase(query.DataSource.AnalyticDatabase.ConnectionProperties);
            try
            {
                // The connection is closed in the finally block even on success, so the returned
                // reader must not depend on the database connection staying open after this method
                // returns.
                db.OpenConnection();
                IDbReader reader = db.ExecutePivotReader(query);
                return new UalDataReader(reader, query);
            } 
            finally
            {
                db.CloseConnection();
            }
        }

        /// <summary>
        /// Executes the query.
        /// </summary>
        public UalDataReader ExecuteReader()
        {
            // The Query property must be set before this overload is used; the overload taking a
            // query ignores the property.
            if (Query == null)
            {
                throw new ArgumentNullException("Query", "Property not set.");
            }
            return ExecuteReader(Query);
        }

        /// <summary>
        /// Query property.
        /// </summary>
        public Query Query
        {
            get { return query; }
            set { query = value; }
        }

        /// <summary>
        /// Connection property,
        /// </summary>
        public UalConnection Connection
        {
            get { return connection; }
            set { connection = value; }
        }

        /// <summary>
        /// TimeOut property.
        /// </summary>
        public int TimeOut
        {
            get { return timeOut; }
            set
            {
                // Zero is accepted; only negative values are rejected.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                timeOut = value;
            }
        }

        #region Implemented IDbCommand
        /// <summary>
        /// Not supported.
        /// </summary>
        void IDbCommand.Cancel()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The connection used by this command.
        /// </summary>
        IDbConnection IDbCommand.Connection
        {
            get
            {
                return connection;
            }

            set
            {
                if (value != null)
                {
                    // The cast throws InvalidCastException when a connection of another type is
                    // assigned.
                    connection = (UalConnection)value;
                }
                else
                {
                    connection = null;
                }
            }
        }

        /// <summary>
        /// Executes the query.
        /// </summary>
        IDataReader IDbCommand.ExecuteReader()
        {
            // The interface call runs the property-based overload, so Query must be set.
            return ExecuteReader();
        }

        #region NotImplemented
        /// <summary>
        /// Not implemented.
        /// </summary>
        string IDbCommand.CommandText
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }

            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        /// <summary>
        /// The command time out; maps to <see cref="TimeOut"/>.
        /// </summary>
        int IDbCommand.CommandTimeout
        {
            // Reads and writes go through TimeOut, so the same negative-value check applies.
            get { return TimeOut; }
            set { TimeOut = value; }
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        CommandType IDbCommand.CommandType
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }

            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        IDbDataParameter IDbCommand.CreateParameter()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        int IDbCommand.ExecuteNonQuery()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        IDataReader IDbCommand.ExecuteReader(CommandBehavior behavior)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        object IDbCommand.ExecuteScalar()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        IDataParameterCollection IDbCommand.Parameters
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        void IDbCommand.Prepare()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        IDbTransaction IDbCommand.Transaction
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        UpdateRowSource IDbCommand.UpdatedRowSource
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        #endregion
        #endregion

        #region Implemented IDisposable
        /// <summary>
        /// Releases all resources used by UalCommand.
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        #endregion
    }
}
