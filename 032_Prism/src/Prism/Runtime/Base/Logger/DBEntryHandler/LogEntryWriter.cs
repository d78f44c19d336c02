/*
 * Writes LogEntries rows through one ADO.NET connection that the constructor opens and keeps until
 * Dispose. LogEntryAdoWriter inserts at once. It stamps each entry with a running counter as
 * LOGID, takes the insert text from VistaDBLogEntryProvider and binds Details to the "param1"
 * parameter. LogEntryBuffAdoWriter instead queues entries and writes them in Flush, which a
 * System.Timers.Timer calls every FlushInterval milliseconds after Start; Stop and Dispose write
 * what is left. Queue access and flushing are guarded by separate locks, because the timer fires
 * on a pool thread.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prism.Runtime.Base.Logger.EntryProviders;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using System.Data.Common;
using System.Timers;
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base.Logger.DBEntryHandler
{
    #region Abstracts
    public abstract class LogEntryWriter : DBEntryWriter<LogEntries>
    {
    }
    #endregion

    #region Writer Ado.Net
    public class LogEntryAdoWriter : LogEntryWriter, IDisposable
    {
        #region Members: protected
        /// <summary>
        /// Next LOGID to assign. It starts at 1 for each writer instance and is not read from the
        /// table, so every new writer numbers again from 1.
        /// </summary>
        protected int _countLogs;
        /// <summary>
        /// Opened in the constructor and shared by every insert until Dispose.
        /// </summary>
        protected IDbConnection _conn;
        protected IEntryADOProvider<LogEntries> _logEntryProvider;
        #endregion


        #region ctors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LogEntryAdoWriter()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LogEntryAdoWriter(string connectionString, DBBase dbBase)
        {
            _countLogs=1;
            
            _DBBase=dbBase;
            
            // Opening here makes a connection failure surface from the constructor; the
            // parameterless constructor opens nothing and leaves _DBBase, _conn and the provider
            // unset.
            _conn = _DBBase.GetAdoConnection();
            _conn.Open();
            _logEntryProvider= new VistaDBLogEntryProvider();
        }
        #endregion


        #region Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InsertEntry(LogEntries entry)
        {
            // Any LOGID the caller set is overwritten with the counter.
            entry.LOGID = _countLogs;
            try
            {
                NullHandler nHandler;

                using (IDbCommand cmd = _conn.CreateCommand())
                {
                    nHandler = delegate
                    {
                        // The provider's text contains the @param1 placeholder; adding a parameter
                        // named "param1" passes Details as a bound value instead of splicing it
                        // into the SQL.
                        cmd.CommandText = _logEntryProvider.GetInsertSQL(entry);
                        IDbDataParameter param = cmd.CreateParameter();
                        param.ParameterName = "param1";
                        param.Value = entry.Details;
                        cmd.Parameters.Add(param);
                        cmd.ExecuteNonQuery();
                    };
                    // The delegate builds and executes the command inside AppTools.RunCultureSafe,
                    // and the command is disposed after that call returns.
                    AppTools.RunCultureSafe(nHandler, false);
                }
            }
            catch (Exception)
            {
                throw;
            }

            // Reached only when the insert did not throw, so a failed insert leaves the counter
            // unchanged and the next entry reuses that ID.
            _countLogs++;
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Dispose()
        {
            _conn.Dispose();
        }
        #endregion
    }


    public class LogEntryBuffAdoWriter : LogEntryAdoWriter, IBuffWriter
    {
        #region Members: protected
        /// <summary>
        /// Milliseconds, because the value becomes Timer.Interval.
        /// </summary>
        protected const int DEFAULT_FLUSHINTERVAL = 1000;
        protected Queue<LogEntries> _entryQueue;
        protected System.Timers.Timer _timer;
        #endregion

        #region Members: private
        private object _flushLock = new object();
        /// <summary>
        /// True while InternalFlush drains the queue, so a timer tick or another call arriving
        /// mid-flush returns at once.
        /// </summary>
        private bool _isFlushing = false;
        private bool _stopped = true;
        #endregion

        #region Properties: Public
        public double FlushInterval
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        #endregion

        #region ctor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LogEntryBuffAdoWriter(string connectionString, DBBase dbBase, double flushInterval) : base(connectionString, dbBase)
        {
            _entryQueue = new Queue<LogEntries>();
            FlushInterval=flushInterval;
            // The timer is created stopped, so nothing is flushed automatically until Start;
            // Timer.Interval rejects values of zero or less, so such a flushInterval throws here.
            _timer = new Timer();
            _timer.Interval = FlushInterval;
            _timer.Elapsed += new ElapsedEventHandler(_timer_Elapsed);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LogEntryBuffAdoWriter(string connectionString, DBBase dbBase) : this(connectionString, dbBase, DEFAULT_FLUSHINTERVAL) { }
        #endregion

        #region Methods: private
        [MethodImpl(MethodImplOptions.NoInlining)]
        void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // A quick check without the lock; InternalFlush repeats it under _flushLock.
            if(!_isFlushing)
            {
                Flush();
            }
        }
        #endregion

        #region Methods: Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Start()
        {
            _timer.Start();
            _stopped=false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Stop()
        {
            _timer.Stop();
            _stopped=true;
            // Writes whatever is still queued on the calling thread once the timer is stopped.
            Flush();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Flush()
        {
            InternalFlush();
        }
      
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InternalFlush()
        {
            // The timer thread and callers of Flush, Stop or Dispose serialize here; Monitor locks
            // are reentrant, so Dispose can call Flush while it already holds _flushLock.
            lock(_flushLock)
            {
                if(_isFlushing)
                {
                    return;
                }
                _isFlushing=true;
                try
                {
                    while(true)
                    {
                        LogEntries entry;
                        // The queue lock is held only for a single dequeue, so InsertEntry can
                        // keep adding while rows are written; entries added during a pass are
                        // written in that same pass.
                        lock(_entryQueue)
                        {
                            if(_entryQueue.Count == 0)
                            {
                                break;
                            }
                            entry = _entryQueue.Dequeue();
                        }

                        // IDs are assigned at write time in queue order, not when InsertEntry was
                        // called.
                        entry.LOGID = _countLogs;
                        NullHandler nHandler;

                        using (IDbCommand cmd = _conn.CreateCommand())
                        {
                            nHandler = delegate
                            {
                                cmd.CommandText = _logEntryProvider.GetInsertSQL(entry);
                                IDbDataParameter param = cmd.CreateParameter();
                                param.ParameterName = "param1";
                                param.Value = entry.Details;
                                cmd.Parameters.Add(param);
                                cmd.ExecuteNonQuery();
                            };
                            AppTools.RunCultureSafe(nHandler);
                        }

                        _countLogs++;
                    }
                }
                catch(Exception ex)
                {
                    // An insert error ends the whole pass. The failing entry is already dequeued
                    // and is not requeued, the counter is not advanced, and the entries behind it
                    // wait for the next flush; the error is logged, not rethrown.
                    Tools.Logger.Instance.AppendException(ex, "LogEntryBuffAdoWriter.InternalFlush()");
                }
                finally
                {
                    // Reset on success and after an exception, so later flushes still run.
                    _isFlushing=false;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InsertEntry(LogEntries entry)
        {
            // The queue is locked here, because the timer flushes on a pool thread.
            lock(_entryQueue)
            {
                // Only queues the entry and sets no LOGID; nothing reaches the database until a
                // flush.
                _entryQueue.Enqueue(entry);
            }
        }



        /// <summary>
        /// Unhooks the timer handler, then flushes and closes the connection while holding
        /// _flushLock, so a flush already running finishes first; any exception here is swallowed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
            try
            {
                _timer.Elapsed-= new ElapsedEventHandler(_timer_Elapsed);
                _timer = null;
                lock(_flushLock)
                {
                    Flush();
                    _conn.Close();
                    _conn.Dispose();
                }
            }
            catch(Exception)
            {
            }
        }
        #endregion
    }
    #endregion
}
