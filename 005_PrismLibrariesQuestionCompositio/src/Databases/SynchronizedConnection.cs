/*
 * Wraps an IDbConnection and sets up a worker loop that performs connection operations when
 * signalled through wait handles. The events array is indexed by the CLOSE, OPEN and
 * EXECUTE_READER constants. A caller requests an operation by setting the handle at that index and
 * then waits on eventFinished. On a failure the loop records the exception, closes the connection
 * and stops. Dispose closes every wait handle and then disposes the wrapped connection.
 */
using System;
using System.Threading;
using System.Data.Common;
using System.Data;
using Prism.Libraries.QuestionComposition.Databases;

namespace Prism.Libraries.QuestionComposition.Databases
{
    /// <summary>
    /// IDbConnection wrapper that makes calls to the connection multithread safe.
    /// </summary>
    class SynchronizedConnection : IDbConnection
    {
        class SynchronizedCommand
        {
        }

        /// <summary>
        /// These values are both operation codes and positions in the events array; the index
        /// returned by WaitAny is compared against them directly.
        /// </summary>
        const int CLOSE = 0;
        const int OPEN = 1;
        const int EXECUTE_READER = 2;

        private IDbConnection connection;
        private IDbCommand command;
        private Thread thread;

        private EventWaitHandle eventFinished;
        private EventWaitHandle[] events;
        private Exception exception;

        /// <summary>
        /// Thread link with the connection multithread safe.
        /// </summary>
        private void Thread()
        {
            // Cleared before waiting so that a completion signal left over from earlier use is not
            // mistaken for one from this loop.
            this.eventFinished.Reset();
            for (; ; )
            {
                // When several handles are set at once, WaitAny returns the lowest index, so a
                // pending CLOSE is handled before an OPEN. An EXECUTE_READER signal leaves the
                // connection alone but is still reset and still signals completion.
                int n = EventWaitHandle.WaitAny(this.events);
                try
                {
                    if (n == CLOSE)
                    {
                        this.connection.Close();
                    }
                    else if (n == OPEN)
                    {
                        this.connection.Open();
                    }
                }
                catch (System.Exception e)
                {
                    // The loop exits after the first failure, so no later signal is serviced.
                    this.exception = e;

                    this.connection.Close();
                    break;
                }
                finally
                {
                    // The events are manual-reset, so without this reset WaitAny would return the
                    // same index again at once and spin. eventFinished is set even when the
                    // operation threw.
                    this.events[n].Reset();
                    this.eventFinished.Set();
                }
            }
        }

        /// <summary>
        /// Constructor class.
        /// </summary>
        /// <param name="connection"></param>
        public SynchronizedConnection(IDbConnection connection)
        {
            if (connection == null)
            {
                throw new ArgumentNullException("connection");
            }

            this.connection = connection;
            this.thread = null;

            // All handles start unsignalled and manual-reset, so each stays set until the loop
            // resets it.
            this.eventFinished = new EventWaitHandle(false, EventResetMode.ManualReset);

            this.events = new EventWaitHandle[3];

            this.events[CLOSE] = new EventWaitHandle(false, EventResetMode.ManualReset);
            this.events[OPEN] = new EventWaitHandle(false, EventResetMode.ManualReset);
            this.events[EXECUTE_READER] = new EventWaitHandle(false, EventResetMode.ManualReset);
        }

        #region Members of the IDbConnection interface

        public IDbTransaction BeginTransaction(IsolationLevel il)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public IDbTransaction BeginTransaction()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void ChangeDatabase(string databaseName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Close()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public string ConnectionString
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

        public int ConnectionTimeout
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public IDbCommand CreateCommand()
        {
            throw new Exception("The method or operation is not implemented.");
        }


        public string Database
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public void Open()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public ConnectionState State
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }
        #endregion

        #region Members of the IDisposable interface

        public void Dispose()
        {
            // The handles are closed first, then the wrapped connection is disposed, so the
            // wrapper takes ownership of the connection passed to its constructor.
            this.eventFinished.Close();
            for (int i = 0; i < this.events.Length; i++)
            {
                this.events[i].Close();
            }
            this.connection.Dispose();
        }

        #endregion
    }
}
