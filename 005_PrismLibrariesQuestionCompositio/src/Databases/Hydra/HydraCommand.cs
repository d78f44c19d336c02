/*
 * Sends query text through a HydraWrap handle and returns the results as a data reader. The
 * connection that creates the command passes in its own wrapper. Setting CommandText and then
 * calling the parameterless ExecuteReader sends the text to runQuery. The query handle that comes
 * back is wrapped in a HydraDataReader together with the same wrapper. The other IDbCommand
 * members only store values or return fixed ones, and start no work.
 */
using System;
using HydraWrapper;
using System.Data;

namespace Prism.Libraries.QuestionComposition.Databases.Hydra 
{
    public class HydraCommand : IDbCommand
    {
        private int commandTimeout;

        /// <summary>
        /// Belongs to the HydraConnection that made this command, which disposes it on Close;
        /// Dispose here leaves it alone.
        /// </summary>
        HydraWrap wrap;
        IntPtr currentChunk = IntPtr.Zero;
        /// <summary>
        /// Holds the handle from the latest runQuery call; each ExecuteReader call overwrites it.
        /// </summary>
        IntPtr currentQuery = IntPtr.Zero;

        public HydraCommand(HydraWrap wrapper)
        {
            wrap = wrapper;            
        }
                

        public void Dispose()
        {
        }

        public string CommandText
        {
            get;
            set;
        }

        public int CommandTimeout
        {
            get
            {
                return 0;
            }
            set
            {
                commandTimeout = value;
            }
        }

        public CommandType CommandType
        {
            get;
            set;
        }

        public IDbConnection Connection
        {
            get;
            set;
        }

        public IDataParameterCollection Parameters
        {
            get { return null; }
        }

        public IDbTransaction Transaction
        {
            get;
            set;
        }

        public UpdateRowSource UpdatedRowSource
        {
            get;
            set;
        }

        public void Cancel()
        {
        }

        public IDbDataParameter CreateParameter()
        {
            return null;
        }

        public int ExecuteNonQuery()
        {
            return 0;
        }

        public IDataReader ExecuteReader()
        {
            // CommandText goes to runQuery unchanged, so it must already be complete query text;
            // CreateCommand has made sure the wrapper's context is initialized.
            currentQuery = wrap.runQuery(CommandText);
            return new HydraDataReader(currentQuery, wrap);
        }

        public IDataReader ExecuteReader(CommandBehavior behavior)
        {
            return null;
        }

        public object ExecuteScalar()
        {
            return null;
        }

        public void Prepare()
        {
            
        }
    }
}
