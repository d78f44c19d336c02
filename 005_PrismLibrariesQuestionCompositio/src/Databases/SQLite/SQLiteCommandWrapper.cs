/*
 * Adapts an existing IDbCommand so it can be used wherever an IDbCommand is expected. Text,
 * timeout, command type, parameters, preparation, execution, cancellation and disposal are
 * delegated to the wrapped command. On the read path, both ExecuteReader overloads hand back the
 * inner reader wrapped in SQLiteReaderWrapper, while ExecuteNonQuery and ExecuteScalar return the
 * inner results unchanged.
 */
using System;
using System.Data;

namespace Prism.Libraries.QuestionComposition.Databases.SQLite
{
    public class SQLiteCommandWrapper : IDbCommand
    {
        /// <summary>
        /// Set once by the constructor, which rejects null, so the members below can call it
        /// without a null check.
        /// </summary>
        private IDbCommand internalCommand = null;
        public SQLiteCommandWrapper(IDbCommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command");
            this.internalCommand = command;
        }

        #region IDbCommand Members

        public void Cancel()
        {
            internalCommand.Cancel();
        }

        public string CommandText
        {
            get
            {
                return internalCommand.CommandText;
            }
            set
            {
                internalCommand.CommandText = value;
            }
        }

        public int CommandTimeout
        {
            get
            {
                return internalCommand.CommandTimeout;
            }
            set
            {
                internalCommand.CommandTimeout = value;
            }
        }

        public CommandType CommandType
        {
            get
            {
                return internalCommand.CommandType;
            }
            set
            {
                internalCommand.CommandType = value;
            }
        }

        public IDbConnection Connection
        {
            get
            {
                return internalCommand.Connection;
            }
            set
            {
            }
        }

        public IDbDataParameter CreateParameter()
        {
            // The parameter comes from the wrapped command, so its type matches the inner provider
            // and it belongs in the collection that Parameters returns.
            return internalCommand.CreateParameter();
        }

        public int ExecuteNonQuery()
        {
            return internalCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Both ExecuteReader overloads wrap the command's reader, so the stored null marker reads
        /// back as null.
        /// </summary>
        public IDataReader ExecuteReader(CommandBehavior behavior)
        {
            return new SQLiteReaderWrapper(internalCommand.ExecuteReader(behavior));
        }

        public IDataReader ExecuteReader()
        {
            return new SQLiteReaderWrapper(internalCommand.ExecuteReader());
        }

        public object ExecuteScalar()
        {
            // Returns the inner command's value directly; it does not go through the
            // SQLiteReaderWrapper step that the ExecuteReader overloads add.
            return internalCommand.ExecuteScalar();
        }

        public IDataParameterCollection Parameters
        {
            get
            {
                // This is the wrapped command's own collection, so parameters added through the
                // wrapper are seen by the inner command when it executes.
                return internalCommand.Parameters;
            }
        }

        public void Prepare()
        {
            internalCommand.Prepare();
        }

        public IDbTransaction Transaction
        {
            get
            {
                return internalCommand.Transaction;
            }
            set
            {
            }
        }

        public UpdateRowSource UpdatedRowSource
        {
            get
            {
                return internalCommand.UpdatedRowSource;
            }
            set
            {
                internalCommand.UpdatedRowSource = value;
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Disposes the wrapped command itself, so the command passed to the constructor cannot
            // be reused afterwards.
            internalCommand.Dispose();
        }

        #endregion
    }
}
