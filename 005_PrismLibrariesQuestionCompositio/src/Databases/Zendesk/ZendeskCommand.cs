/*
 * Wraps an already filled Table in the IDbCommand interface so callers can read it through an
 * IDataReader. The constructor stores the table, and the parameterless ExecuteReader wraps it in a
 * ZendeskDataReader. No query text, parameters, connection or transaction is involved, and every
 * other member throws NotImplementedException.
 */
using System;
using System.Data;

namespace Prism.Libraries.QuestionComposition.Databases.Zendesk
{
    public class ZendeskCommand : IDbCommand
    {
        /// <summary>
        /// The rows behind every reader this command creates; the same Table is handed to each one.
        /// </summary>
        private Table dataTable;

        public ZendeskCommand(Table zendeskDataTable)
        {
            dataTable = zendeskDataTable;
        }

        #region IDbCommand Members

        public void Cancel()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Cannot be read or set; the command's data comes only from the Table given to the
        /// constructor.
        /// </summary>
        public string CommandText
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public int CommandTimeout
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public CommandType CommandType
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public IDbConnection Connection
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public IDbDataParameter CreateParameter()
        {
            throw new NotImplementedException();
        }

        public int ExecuteNonQuery()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The overload taking a CommandBehavior is not supported; callers must use the
        /// parameterless ExecuteReader.
        /// </summary>
        public IDataReader ExecuteReader(CommandBehavior behavior)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Each call creates a new reader over the same stored table; no rows are fetched again.
        /// </summary>
        public IDataReader ExecuteReader()
        {
            return new ZendeskDataReader(dataTable);
        }

        public object ExecuteScalar()
        {
            throw new NotImplementedException();
        }

        public IDataParameterCollection Parameters
        {
            get { throw new NotImplementedException(); }
        }

        public void Prepare()
        {
            throw new NotImplementedException();
        }

        public IDbTransaction Transaction
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public UpdateRowSource UpdatedRowSource
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Throws like the other members, so disposing the command, including at the end of a using
        /// block, raises NotImplementedException.
        /// </summary>
        public void Dispose()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
